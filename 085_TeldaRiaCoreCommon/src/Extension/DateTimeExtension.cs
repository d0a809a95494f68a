/*
 * Converts a DateTime to whole Unix seconds; Local and Unspecified kinds are both treated as local
 * time before conversion to UTC.
 */
using System;

namespace TeldaRia.Core.Common.Extension
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static int ToUnixStamp(this DateTime time)
        {
            return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
