/*
 * Converts size strings such as "512MB" or "2TB" into whole megabytes or gigabytes. Parse splits
 * and validates the string, and the numeric overloads scale by powers of 1024. Bad input is
 * reported as HttpInvalidArgumentException.
 */
using System;
using System.Text.RegularExpressions;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Utils {
    public static class UnitUtils {
        private static readonly Regex UnitRegex = new Regex(
            @"\A([0-9]+)([MGT]B)\z");

        public static long ToMegaByte(string v) {
            long number;
            string unit;
            Parse(v, out number, out unit);
            return ToMegaByte(number, unit);
        }

        public static long ToMegaByte(long number, string unit) {
            // A blank unit means the number is taken as already being in the target unit, so a
            // blank string passed through Parse yields 0.
            if (unit.IsBlank())
                return number;
            unit = unit.ToUpper();
            if (unit == "MB") {
                return number;
            } else if (unit == "GB") {
                return number*1024;
            } else if (unit == "TB") {
                return number*1024*1024;
            }
            throw new HttpInvalidArgumentException(String.Format("Unsupported unit: {0}", unit));
        }

        public static long ToGigaByte(string v) {
            long number;
            string unit;
            Parse(v, out number, out unit);
            return ToGigaByte(number, unit);
        }

        public static long ToGigaByte(long number, string unit) {
            if (unit.IsBlank())
                return number;
            unit = unit.ToUpper();
            if (unit == "MB") {
                // Integer division truncates: 1536 MB gives 1 GB, and 1023 MB gives 0.
                return number/1024;
            } else if (unit == "GB") {
                return number;
            } else if (unit == "TB") {
                return number*1024;
            }
            throw new HttpInvalidArgumentException(String.Format("Unsupported unit: {0}", unit));
        }

        private static void Parse(string v, out long number, out string unit) {
            number = 0;
            unit = null;
            if (v.IsBlank())
                return;
            Match m = UnitRegex.Match(v);
            if (!m.Success) {
                throw new HttpInvalidArgumentException(String.Format("Invalid unit format: {0}", v));
            }
            var nvalue = m.Groups[1].Value;
            var unitvalue = m.Groups[2].Value;
            long lnvalue = 0;
            // The regex already guarantees digits, so this fails only when the number exceeds the
            // range of long.
            if (!long.TryParse(nvalue, out lnvalue)) {
                throw new HttpInvalidArgumentException(String.Format("Invalid unit range: {0}", v));
            }
            number = lnvalue;
            unit = unitvalue;
        }
    }
}
