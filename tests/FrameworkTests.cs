/*
 * Checks that ZXResourceManager pools objects by name: DespawnObj deactivates an object, the next
 * SpawnObj of that name reactivates and returns that same instance, and a further spawn with the
 * pool empty builds a new one.
 */
using MelneLix;
using UnityEngine;
using Xunit;

namespace SanGuoTests
{
    // The MelneLix framework: the object pool behind SpawnObj/DespawnObj.
    public class FrameworkTests
    {
        [Fact]
        public void ADespawnedObjectIsTheOneSpawnedNext()
        {
            ZXResourceManager res = Singleton<ZXResourceManager>.Instance;
            res.Init();
            GameObject first = res.SpawnObj("HurtText");
            GameObject second = res.SpawnObj("HurtText");
            Assert.NotSame(first, second);
            Assert.NotNull(first.GetComponent<UnityEngine.UI.Text>());

            res.DespawnObj(first);
            Assert.False(first.activeSelf);
            GameObject again = res.SpawnObj("HurtText");
            Assert.Same(first, again);
            Assert.True(again.activeSelf);
            Assert.NotSame(first, res.SpawnObj("HurtText"));
        }
    }
}
