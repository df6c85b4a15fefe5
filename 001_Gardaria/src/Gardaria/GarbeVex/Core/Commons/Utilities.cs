using System;

namespace Gardaria.Commons.Utilities
{
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC (the platform's time stamps) as a UTC DateTime.
        /// </summary>
        public static DateTime FromUnixTime(this long unixTimeMilliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTimeMilliseconds).UtcDateTime;
        }
    }
}
