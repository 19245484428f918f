using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Xml;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models;
using StringCollection = ZenvoNor.WebConnector.Models.Base.StringCollection;

namespace ZenvoNor.WebConnector.Base.Extensions
{
    /// <summary>
    /// Common extension methods of the web connector: string, collection, enum and value
    /// conversions of request fields. The conversions taking a paramName throw the matching
    /// Http...Exception (400) naming that request key.
    /// </summary>
    public static partial class Extensions
    {
        private static readonly char[] TagSeparators = { ' ', '\t', '\r', '\n' };

        // ---- strings

        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool IsBlank(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNotBlank(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        public static string With(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string Join<T>(this IEnumerable<T> values, string separator)
        {
            return string.Join(separator, values ?? Enumerable.Empty<T>());
        }

        public static string RegexReplace(this string value, string pattern, string replacement)
        {
            return Regex.Replace(value, pattern, replacement);
        }

        public static string MapBackSlashToSlash(this string path)
        {
            return path == null ? null : path.Replace('\\', '/');
        }

        public static string MapSlashToBackSlash(this string path)
        {
            return path == null ? null : path.Replace('/', '\\');
        }

        public static string SafeToString(this object value)
        {
            return value == null ? null : value.ToString();
        }

        public static int ToInt32(this string value, int fromBase)
        {
            return Convert.ToInt32(value, fromBase);
        }

        /// <summary>
        /// The number written in the given base (2, 8, 10 or 16).
        /// </summary>
        public static string ToString(this int value, int toBase)
        {
            return Convert.ToString(value, toBase);
        }

        /// <summary>
        /// Tag keywords separated by white space, de-duplicated and joined with one space.
        /// </summary>
        public static string NormalizeTag(this string tags)
        {
            return string.Join(" ", tags.ToTagCollection());
        }

        /// <summary>
        /// The tags of every element, de-duplicated and joined with one space.
        /// </summary>
        public static string NormalizeTag(this IEnumerable<string> tags)
        {
            if (tags == null) { return string.Empty; }
            return string.Join(" ", tags.SelectMany(e => e.ToTagCollection()).Distinct());
        }

        public static bool IsIPv4(this IPAddress address)
        {
            return address.AddressFamily == AddressFamily.InterNetwork;
        }

        public static bool IsIPv6(this IPAddress address)
        {
            return address.AddressFamily == AddressFamily.InterNetworkV6;
        }

        public static StringCollection ToTagCollection(this string tags)
        {
            var result = new StringCollection();
            if (tags == null) { return result; }
            result.AddRange(tags.Split(TagSeparators, StringSplitOptions.RemoveEmptyEntries).Distinct());
            return result;
        }

        // ---- ids

        public static bool IsEmpty(this Guid value)
        {
            return value == Guid.Empty;
        }

        public static bool IsNotEmpty(this Guid value)
        {
            return value != Guid.Empty;
        }

        // ---- collections

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return !source.IsEmpty();
        }

        public static IEnumerable<T> ToEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        public static IEnumerable<T> AsSafeEnumerable<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        public static TValue SafeGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            if (dictionary == null || key == null || !dictionary.TryGetValue(key, out value)) { return default(TValue); }
            return value;
        }

        public static Dictionary<TKey, T> SafeToDictionary<TKey, T>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var result = new Dictionary<TKey, T>();
            foreach (var e in source.ToEmptyIfNull()) { result[keySelector(e)] = e; }
            return result;
        }

        public static TCollection ToCollection<TCollection>(this IEnumerable source) where TCollection : IList, new()
        {
            var result = new TCollection();
            foreach (var e in source) { result.Add(e); }
            return result;
        }

        public static TCollection ToCollection<TCollection, T>(this IEnumerable<T> source) where TCollection : ICollection<T>, new()
        {
            var result = new TCollection();
            foreach (var e in source) { result.Add(e); }
            return result;
        }

        public static ScenarioRelationCollection ToCollection(this IEnumerable<ScenarioRelation> source)
        {
            return source.ToCollection<ScenarioRelationCollection, ScenarioRelation>();
        }

        /// <summary>
        /// Replaces the items of a model's list property (those have no public setter); null empties it.
        /// </summary>
        public static void SetItems<T>(this IList<T> list, IEnumerable<T> items)
        {
            var copy = items == null ? new List<T>() : items.ToList();
            list.Clear();
            foreach (var e in copy) { list.Add(e); }
        }

        // ---- enums and flags

        public static bool IsSet<T>(this T value, T flag) where T : struct, IConvertible
        {
            long f = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & f) == f;
        }

        public static bool IsNotSet<T>(this T value, T flag) where T : struct, IConvertible
        {
            return !value.IsSet(flag);
        }

        public static string ToLowerString(this Enum value)
        {
            return value.ToString().ToLowerInvariant();
        }

        public static string ToUpperString(this Enum value)
        {
            return value.ToString().ToUpperInvariant();
        }

        /// <summary>
        /// The name of a defined enum value of the given number, or null when none is defined.
        /// </summary>
        public static string ToEnumName<T>(this int value) where T : struct
        {
            return Enum.IsDefined(typeof(T), value) ? Enum.GetName(typeof(T), value) : null;
        }

        /// <summary>
        /// The enum member of that number; a number no member has gives default(T).
        /// </summary>
        public static T ToEnum<T>(this int value) where T : struct
        {
            return Enum.IsDefined(typeof(T), value) ? (T)Enum.ToObject(typeof(T), value) : default(T);
        }

        /// <summary>
        /// Parses an enum name (case-insensitive); a missing value and an unknown name are rejected.
        /// </summary>
        public static T ToEnum<T>(this string value, string paramName) where T : struct
        {
            if (value.IsBlank()) { throw new HttpArgumentNullException(paramName, value); }
            T result;
            if (!Enum.TryParse(value.Trim(), true, out result) || !Enum.IsDefined(typeof(T), result) || Regex.IsMatch(value.Trim(), @"\A[-+]?\d+\z"))
            {
                throw new HttpInvalidEnumException(paramName, value);
            }
            return result;
        }

        /// <summary>
        /// As ToEnum, but a missing value gives default(T).
        /// </summary>
        public static T SafeToEnum<T>(this string value, string paramName) where T : struct
        {
            return value.IsBlank() ? default(T) : value.ToEnum<T>(paramName);
        }

        public static ApiVersion ToApiVersion(this string value)
        {
            var text = value.Trim();
            if (!Regex.IsMatch(text, @"\A\d{8}\z")) { throw new HttpInvalidApiVersionException(value); }
            ApiVersion version;
            if (!Enum.TryParse("v" + text, out version)) { throw new HttpApiVersionNotSupportedException(value); }
            return version;
        }

        // ---- addresses, ids and times

        public static bool IsNone(this IPAddress address)
        {
            return address == null || address.Equals(IPAddress.None) || address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6None);
        }

        public static IPAddress ToIPAddress(this string value, string paramName, IpVersionType? version = null)
        {
            if (value.IsBlank()) { throw new HttpArgumentNullException(paramName, value); }
            IPAddress address;
            if (!IPAddress.TryParse(value.Trim(), out address)) { throw new HttpInvalidIPAddressException(paramName, value); }
            if (version.HasValue)
            {
                var actual = address.AddressFamily == AddressFamily.InterNetworkV6 ? IpVersionType.IPv6 : IpVersionType.IPv4;
                if (actual != version.Value) { throw new HttpInvalidIPVersionException(paramName, value, version.Value, actual); }
            }
            return address;
        }

        public static IPAddress SafeToIPAddress(this string value, string paramName, IpVersionType? version = null)
        {
            return value.IsBlank() ? null : value.ToIPAddress(paramName, version);
        }

        public static Guid SafeToGuid(this string value, string paramName)
        {
            if (value.IsBlank()) { return Guid.Empty; }
            try
            {
                return new Guid(value.Trim());
            }
            catch (FormatException ex)
            {
                throw new HttpInvalidGuidException(paramName, value, ex);
            }
        }

        public static Uri SafeToUri(this string value, string paramName)
        {
            if (value.IsBlank()) { return null; }
            try
            {
                return new Uri(value.Trim(), UriKind.Absolute);
            }
            catch (UriFormatException ex)
            {
                throw new HttpInvalidUriException(paramName, value, ex);
            }
        }

        /// <summary>
        /// An xs:duration ("PT5M") or a TimeSpan text ("00:05:00").
        /// </summary>
        public static TimeSpan ToTimeSpan(this string value, string paramName)
        {
            if (value.IsBlank()) { throw new HttpArgumentNullException(paramName, value); }
            var text = value.Trim();
            try
            {
                return text.StartsWith("P") || text.StartsWith("-P") ? XmlConvert.ToTimeSpan(text) : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                if (ex is FormatException || ex is OverflowException) { throw new HttpInvalidTimeSpanException(paramName, value, ex); }
                throw;
            }
        }

        public static TimeSpan? SafeToTimeSpan(this string value, string paramName)
        {
            return value.IsBlank() ? null : value.ToTimeSpan(paramName);
        }

        /// <summary>
        /// An RFC 3339 date and time; one without a zone is taken as UTC.
        /// </summary>
        public static DateTime ToDateTime(this string value, string paramName)
        {
            if (value.IsBlank()) { throw new HttpArgumentNullException(paramName, value); }
            DateTime result;
            if (!DateTime.TryParse(value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
            {
                throw new HttpInvalidDateTimeException(paramName, value, null);
            }
            return result;
        }

        public static DateTime TreatUnspecifiedAsUtc(this DateTime value)
        {
            return value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value;
        }

        public static string ToRfc3339String(this DateTime value)
        {
            return value.TreatUnspecifiedAsUtc().ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", CultureInfo.InvariantCulture);
        }

        public static SysmonEndPoint ToSysmonEndPoint(this string value, string paramName)
        {
            try
            {
                return SysmonEndPoint.Parse(value);
            }
            catch (Exception ex)
            {
                if (ex is ArgumentException || ex is FormatException || ex is OverflowException) { throw new HttpInvalidSysmonEndPointException(paramName, value, ex); }
                throw;
            }
        }
    }
}
