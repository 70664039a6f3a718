using System;

namespace CYVANO.Common.Utilities
{
    public static class DateTimeUtils
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since the Unix epoch; a local time is converted to UTC first.
        /// </summary>
        public static long ToUnixTimestamp(DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - epoch).TotalSeconds;
        }

        /// <summary>
        /// The two largest units of a duration: "1d 2h", "3h 5m", "5m 3s".
        /// </summary>
        public static string DurationToFormattedString(int seconds)
        {
            var duration = TimeSpan.FromSeconds(Math.Max(seconds, 0));

            if (duration.Days > 0) return duration.Days + "d " + duration.Hours + "h";
            if (duration.Hours > 0) return duration.Hours + "h " + duration.Minutes + "m";
            return duration.Minutes + "m " + duration.Seconds + "s";
        }
    }
}
