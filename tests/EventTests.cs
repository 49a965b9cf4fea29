/*
 * Exercises ZXEventManager registration, dispatch and removal. Handlers run in registration order
 * for their event id, and an id nobody registered runs nothing. UnRegisterEvent with a handler, or
 * UnRegisterAllHandler, stops them from running.
 */
using System.Collections.Generic;
using MelneLix;
using Xunit;

namespace SanGuoTests
{
    // ZXEventManager: the bus Main waits on for SYS_RES_LOAD_FINISH.
    public class EventTests
    {
        [Fact]
        public void RunCallsTheRegisteredHandlersUntilUnregistered()
        {
            var bus = new ZXEventManager();
            var calls = new List<string>();
            ZXEventHandler first = (id, a) => calls.Add("first " + id);
            ZXEventHandler second = (id, a) => calls.Add("second " + id);
            bus.RegisterEvent("E", first);
            bus.RegisterEvent("E", second);
            bus.RunEvent("E");
            // An id with no registrations adds nothing to calls.
            bus.RunEvent("other");
            Assert.Equal(new[] { "first E", "second E" }, calls);

            bus.UnRegisterEvent("E", first);
            bus.RunEvent("E");
            Assert.Equal("second E", calls[2]);
            Assert.Equal(3, calls.Count);

            bus.UnRegisterAllHandler("E");
            bus.RunEvent("E");
            Assert.Equal(3, calls.Count);
        }

        [Fact]
        public void RegisteringWithoutAHandlerAgainKeepsTheEvent()
        {
            var bus = new ZXEventManager();
            var calls = new List<string>();
            bus.RegisterEvent("E", (id, a) => calls.Add("first"));
            // UnRegisterEvent without a handler drops the first handler. Registering the id again,
            // first bare and then with a handler, leaves only the second one to run.
            bus.UnRegisterEvent("E");
            bus.RegisterEvent("E");
            bus.RegisterEvent("E", (id, a) => calls.Add("second"));
            bus.RunEvent("E");
            Assert.Equal(new[] { "second" }, calls);
        }
    }
}
