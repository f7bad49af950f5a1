using System;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Converts between DateTime and the server's time stamps: milliseconds since 1970-01-01 UTC.
    /// </summary>
    public static class DateUtils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetTotalMilliseconds(DateTime date)
        {
            return (long) (date.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static DateTime FromTotalMilliseconds(long milliseconds)
        {
            return Epoch.AddMilliseconds(milliseconds);
        }
    }
}
