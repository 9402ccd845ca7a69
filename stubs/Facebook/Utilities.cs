// Stand-in for Facebook.Unity.Utilities (Facebook SDK for Unity): the date helper the client calls.
using System;

namespace Facebook.Unity
{
    public static class Utilities
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Whole seconds from the unix epoch to the given time.</summary>
        public static long TotalSeconds(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }
    }
}
