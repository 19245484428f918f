/*
 * Shared extension checks used by the request validators. Each method returns silently on success
 * or throws an HTTP-flavoured exception naming the parameter. The numeric checks funnel into the
 * long ValidateRange overload. The port, VLAN and IP checks layer split-and-parse steps on top of
 * the blank and range checks.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;

namespace ZenvoNor.WebConnector.Models.Validator
{
    public static class BaseValidator
    {
        public static void ValidateNotNull(this object v, string paramName)
        {
            if (v != null) { return; }
            // v is always null here and is passed along with the parameter name.
            throw new HttpArgumentNullException(paramName, v);
        }

        /// <summary>
        /// The inverse of ValidateNotBlank: it passes only when the value is blank.
        /// </summary>
        public static void ValidateBlank(this string v, string paramName)
        {
            if (v.IsBlank()) { return; }
            throw new HttpInvalidArgumentException(string.Format("{0} is not null", paramName));
        }

        public static void ValidateNotBlank(this string v, string paramName)
        {
            if (v.IsNotBlank()) { return; }
            throw new HttpArgumentNullException(paramName, v);
        }

        public static void ValidateNotEmpty<T>(this IEnumerable<T> v, string paramName)
        {
            if (v.IsNotEmpty()) { return; }
            throw new HttpArgumentEmptyException(paramName, v == null ? null : v.Cast<object>());
        }

        /// <summary>
        /// The null check must come first, because casting a null int? to long would throw
        /// InvalidOperationException instead of the HTTP error.
        /// </summary>
        public static void ValidateRange(this int? v, string paramName, int min, int max)
        {
            v.ValidateNotNull(paramName);
            ((long)v).ValidateRange(paramName, min, max);
        }

        public static void ValidateRange(this int v, string paramName, int min, int max)
        {
            ((long)v).ValidateRange(paramName, min, max);
        }

        /// <summary>
        /// Both bounds are inclusive. Example: ValidatePort allows 1..65535, so 0 and 65536 fail
        /// and 1 passes.
        /// </summary>
        public static void ValidateRange(this long v, string paramName, int min, int max)
        {
            if (min <= v && v <= max) { return; }
            throw new HttpInvalidArgumentException(string.Format("Invalid range: {0}={1} (min={2}, max={3})", paramName, v, min, max));
        }

        /// <summary>
        /// Relies on ToEnum throwing for an unparsable name. The converted value is discarded.
        /// </summary>
        public static void ValidateEnum<T>(this string v, string paramName) where T : struct
        {
            v.ToEnum<T>(paramName);
        }

        /// <summary>
        /// Parses first, so an unknown name fails inside ToEnum before the Add comparison is made.
        /// </summary>
        public static void ValidateRequestTypeIsAdd(this string v, string paramName)
        {
            var t = v.ToEnum<WebNetworkProfileRequest>(paramName);
            if (t == WebNetworkProfileRequest.Add)
            {
                return;
            }
            throw new HttpInvalidArgumentException(string.Format("{0} is not 'add': RequestType='{1}'", paramName, v));
        }

        /// <summary>
        /// Accepts comma-separated single ports and ranges. Example: "80,8000-8080" checks "80" as
        /// a single port and "8000-8080" as a range. Any HttpInvalidArgumentException from one part
        /// is rethrown with the whole value in the message.
        /// </summary>
        public static void ValidateMultiPort(this string v, string paramName)
        {
            v.ValidateNotBlank(paramName);

            var parts = v.Contains(',') ? v.Split(',') : new[] { v };

            foreach (var p in parts)
            {
                try
                {
                    if (p.Contains('-'))
                    {
                        ValidatePortRange(p, paramName);
                    }
                    else
                    {
                        p.ValidateSinglePort(paramName);
                    }
                }
                catch (HttpInvalidArgumentException e)
                {
                    throw new HttpInvalidArgumentException(string.Format("Invalid multi port format: {0}={1}", paramName, v), e);
                }
            }

            // Runs after every part is well formed, so the duplicate check only sees digit runs
            // from valid syntax.
            ValidateUniqPort(v, paramName);
        }

        internal static void ValidatePortRange(string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            // Exactly one '-' is allowed. "1-2-3" splits into three parts and is rejected.
            var pair = v.Trim().Split('-');
            if (pair.Length != 2)
            {
                throw new HttpInvalidArgumentException(string.Format("Invalid port range format: {0}={1}", paramName, v));
            }
            pair[0].ValidateSinglePort(paramName);
            pair[1].ValidateSinglePort(paramName);
            // The start must be strictly below the end. "8000-8080" passes, while "80-80" and
            // "8080-8000" fail.
            if (int.Parse(pair[0]) >= int.Parse(pair[1]))
            {
                throw new HttpInvalidArgumentException(string.Format("Invalid port range: {0}={1}", paramName, v));
            }
        }

        public static void ValidateSinglePort(this string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            int port;
            if (!int.TryParse(v.Trim(), out port))
            {
                throw new HttpInvalidArgumentException(string.Format("Invalid port number format: {0}={1}", paramName, v));
            }
            port.ValidatePort(paramName);
        }

        /// <summary>
        /// Zero is treated as "not set" and skipped. Any other value must lie in 1..65535.
        /// </summary>
        public static void ValidatePortIfNotZero(this int v, string paramName)
        {
            if (v != 0)
            {
                v.ValidatePort(paramName);
            }
        }

        public static void ValidatePort(this int v, string paramName)
        {
            v.ValidateRange(paramName, 1, 65535);
        }

        /// <summary>
        /// Extracts every run of digits, including both ends of ranges, and compares them as
        /// strings. "80,80-90" fails on "80", but "80" and "080" count as different.
        /// </summary>
        internal static void ValidateUniqPort(string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            var matches = Regex.Matches(v, @"[0-9]+");
            var dict = new Dictionary<string, bool>();
            for (var i = 0; i < matches.Count; i++)
            {
                var p = matches[i].Value;
                if (dict.ContainsKey(p))
                {
                    throw new HttpInvalidArgumentException(string.Format("Duplicated port number: {0}={1}", paramName, p));
                }
                dict[p] = true;
            }
        }

        public static void ValidateSingleVLANID(this string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            int id;
            if (!int.TryParse(v.Trim(), out id))
            {
                throw new HttpInvalidArgumentException(string.Format("Invalid VLAN ID format: {0}={1}", paramName, v));
            }
            // VLAN IDs are limited to 1..4094.
            id.ValidateRange(paramName, 1, 4094);
        }

        /// <summary>
        /// Allows one or two comma-separated IDs. "10,20" passes and "10,20,30" fails before any ID
        /// is parsed.
        /// </summary>
        public static void ValidateVLANID(this string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            var parts = v.Split(',');
            if (parts.Length > 2)
            {
                throw new HttpInvalidArgumentException(string.Format("Invalid VLAN ID format: {0}={1}", paramName, v));
            }

            foreach (var p in parts)
            {
                p.ValidateSingleVLANID(paramName);
            }
        }

        public static void ValidateCidrBlockIPAddress(this string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            var a = v.Split(new char[] { '/' }, StringSplitOptions.None);
            if (a.Length != 2)
            {
                throw new HttpInvalidCidrBlockIPAddressException(paramName, v);
            }

            try
            {
                a[0].ToIPAddress(paramName);
                a[1].ToInt32(10);
            }
            catch (Exception)
            {
                throw new HttpInvalidCidrBlockIPAddressException(paramName, v);
            }
        }

        public static void ValidateMultiIPAddress(this string v, string paramName)
        {
            v.ValidateNotBlank(paramName);
            var a = v.Split(new char[] { '-' }, StringSplitOptions.None);
            if (a.Length != 2)
            {
                throw new HttpInvalidIPAddressRangeException(paramName, v);
            }

            try
            {
                a[0].ToIPAddress(paramName);
                a[1].ToIPAddress(paramName);
            }
            catch (Exception)
            {
                throw new HttpInvalidIPAddressRangeException(paramName, v);
            }
        }

        public static void ValidateSingleIPAddress(this string v, string paramName)
        {
            v.ToIPAddress(paramName);
        }

        public static void ValidateIPAddressNotNone(this IPAddress v, string paramName)
        {
            if (v == null || v.Equals(IPAddress.None))
            {
                throw new HttpInvalidSubnetMaskException(paramName, v);
            }
        }
    }
}
