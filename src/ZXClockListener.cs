/*
 * Adapts IClockListener calls to two optional delegate fields, so a caller assigns only the
 * callbacks it needs. Each call forwards its clock ID, plus seconds where given, and does nothing
 * while the matching delegate is null.
 */
using UnityEngine;

namespace MelneLix
{
    public class ZXClockListener : IClockListener
    {
        public delegate void OnSecondsChangedHandler(string clockID, int seconds);
        public OnSecondsChangedHandler ClockSecondsChangedCallback;

        public delegate void OnTimeOutHandler(string clockID);
        public OnTimeOutHandler ClockTimeOutCallback;

        public void OnSecondsChanged(string clockID, int seconds)
        {
            if (ClockSecondsChangedCallback != null)
            {
                ClockSecondsChangedCallback(clockID, seconds);
            }
        }

        public void OnTimeOut(string clockID)
        {
            if (ClockTimeOutCallback != null)
            {
                ClockTimeOutCallback(clockID);
            }
        }
    }
}
