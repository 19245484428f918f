/*
 * Formats DateTime values as UTC RFC 3339 text with millisecond precision and parses such text
 * back into UTC DateTime values. Parse splits the input at 'T' and builds midnight of the date
 * with ParseDate. It then adds the time of day from ParseTime, which checks the offset with IsUtc
 * and converts the fractional seconds with ToMilliSec. Only UTC offsets are accepted. Blank input
 * throws ArgumentNullException, and malformed input throws ArgumentException carrying the
 * offending text.
 */
using System;
using System.Text.RegularExpressions;

namespace ZenvoNor.Core.Rescue.WebApi
{
    internal class Rfc3339
    {
        private const string fullDateFormat = @"^(?<year>\d{4})-(?<month>\d{2})-(?<day>\d{2})$";
        /// <summary>
        /// The offset group takes whatever follows the seconds and the fraction; its form is
        /// checked separately by IsUtc.
        /// </summary>
        private const string fullTimeFormat = @"^(?<hour>\d{2}):(?<minute>\d{2}):(?<second>\d{2})(\.(?<micro>\d+))?(?<offset>.+)$";
        private const string timeOffsetFormat = @"^((Z)|((?<flag>\+|-)(?<offhour>\d{2}):(?<offminute>\d{2})))$";
        private static Regex fullDateRegex = new Regex(fullDateFormat);
        private static Regex fullTimeRegex = new Regex(fullTimeFormat);
        private static Regex timeOffsetRegex = new Regex(timeOffsetFormat);

        internal static string ToString(DateTime date)
        {
            // ToUniversalTime treats a value of Unspecified kind as local time before converting.
            return date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }

        internal static DateTime ParseDate(string date)
        {
            if (string.IsNullOrWhiteSpace(date))
            {
                throw new ArgumentNullException("date");
            }

            var match = fullDateRegex.Match(date);
            if (!match.Success)
            {
                throw new ArgumentException(date);
            }
            // The DateTime constructor rejects impossible dates the regex lets through, such as
            // day 31 in month 04, with ArgumentOutOfRangeException.
            return new DateTime(int.Parse(match.Groups["year"].Value),
                                int.Parse(match.Groups["month"].Value),
                                int.Parse(match.Groups["day"].Value),
                                0,
                                0,
                                0,
                                DateTimeKind.Utc);
        }

        internal static TimeSpan ParseTime(string time)
        {
            if (string.IsNullOrWhiteSpace(time))
            {
                throw new ArgumentNullException("time");
            }

            var match = fullTimeRegex.Match(time);
            if (!match.Success)
            {
                throw new ArgumentException(time);
            }
            // A non-zero offset such as +09:00 is rejected rather than converted.
            if (!IsUtc(match.Groups["offset"].Value))
            {
                throw new ArgumentException(time);
            }

            var milli = 0;
            if (match.Groups["micro"].Success)
            {
                milli = ToMilliSec(match.Groups["micro"].Value);
            }
            return new TimeSpan(0,
                          int.Parse(match.Groups["hour"].Value),
                          int.Parse(match.Groups["minute"].Value),
                          int.Parse(match.Groups["second"].Value),
                          milli);
        }

        internal static DateTime Parse(string rfc3339)
        {
            if (string.IsNullOrWhiteSpace(rfc3339))
            {
                throw new ArgumentNullException("rfc3339");
            }

            // Only an uppercase T separates date and time; a lowercase t or a second T leaves a
            // part count other than 2.
            var dateAndTime = rfc3339.Split('T');
            if (dateAndTime.Length != 2)
            {
                throw new ArgumentException(rfc3339);
            }

            var date = ParseDate(dateAndTime[0]);
            var time = ParseTime(dateAndTime[1]);
            return date.Add(time);
        }

        internal static bool IsUtc(string offset)
        {
            if (string.IsNullOrWhiteSpace(offset))
            {
                throw new ArgumentNullException("offset");
            }

            var match = timeOffsetRegex.Match(offset);
            if (!match.Success)
            {
                throw new ArgumentException(offset);
            }
            if (!match.Groups["flag"].Success)
            {
                return true;
            }
            // Both +00:00 and -00:00 count as UTC.
            return match.Groups["offhour"].Value == "00"
                && match.Groups["offminute"].Value == "00";
        }

        internal static int ToMilliSec(string frac)
        {
            if (string.IsNullOrWhiteSpace(frac))
            {
                throw new ArgumentNullException("frac");
            }

            // Trailing zeros are dropped, then the digits are scaled to milliseconds. "5" gives
            // 5000/10 = 500, "123456" gives 123456000/10^6 = 123, and "000" becomes empty and
            // returns 0.
            var microSec = frac.TrimEnd('0');
            if (microSec.Length == 0)
            {
                return 0;
            }
            var result = int.Parse(microSec) * 1000;
            for (int i = 0; i < microSec.Length; i++)
            {
                result = result / 10;
            }
            return result;
        }
    }
}
