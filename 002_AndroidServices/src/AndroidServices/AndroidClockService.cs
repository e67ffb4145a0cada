/*
 * Reports milliseconds since device boot, including sleep, through the clock contract.
 */
using Android.OS;
using Contracts;

namespace AndroidServices
{
    public class AndroidClockService : IClockService
    {
        public long ElapsedRealtime
        {
            get { return SystemClock.ElapsedRealtime(); }
        }
    }
}
