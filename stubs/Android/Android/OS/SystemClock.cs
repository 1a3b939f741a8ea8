// Stand-in for android.os.SystemClock: the device's elapsed-realtime clock, the milliseconds since it booted (this machine's boot).
namespace Android.OS
{
    public static class SystemClock
    {
        public static long ElapsedRealtime() => System.Environment.TickCount64;
    }
}
