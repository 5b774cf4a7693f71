using System;
using System.Globalization;

namespace Starborne.Commons
{
    /// <summary>
    /// The game's clock. Times come from the assigned ITimeProvider (e.g. one kept in step with the
    /// game server); while none is assigned, the machine's UTC clock is used and a tick is a
    /// DateTime tick, so At(0) is DateTime.MinValue.
    /// </summary>
    public static class StarTime
    {
        private static ITimeProvider _provider;

        public static void AssignProvider(ITimeProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Releases only if this provider is still the assigned one, leaving any newer assignment
        /// untouched.
        /// </summary>
        public static void ReleaseProvider(ITimeProvider provider)
        {
            if (_provider == provider)
            {
                AssignProvider(null);
            }
        }

        public static DateTime Now
        {
            get { return _provider != null ? _provider.GetCurrentTime() : DateTime.UtcNow; }
        }

        public static DateTime At(long tick)
        {
            return _provider != null ? _provider.GetTimeAtTick(tick) : new DateTime(tick, DateTimeKind.Utc);
        }

        /// <summary>
        /// Now as day, date and time, the same on every machine, e.g. "Sunday, 13 December 2026 13:05:09".
        /// </summary>
        public static string NowLongFormat()
        {
            return Now.ToString("F", CultureInfo.InvariantCulture);
        }
    }
}
