/*
 * String helpers for slash-separated paths that may begin with a lowercase scheme such as "http:".
 * Normalize is the core step: it trims, calls MapBackSlashToSlash, strips the scheme with
 * ExtractSchema, collapses slashes and then re-attaches the scheme. Join, TakePathComponents,
 * GetParentPath and GetBaseName all build on Normalize and Split, so a change to Normalize changes
 * every result here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Utils {
    public static class PathUtils {
        /// <summary>
        /// Matches lowercase letters followed by a colon only at the very start, so an uppercase
        /// drive letter such as "C:" is not treated as a scheme.
        /// </summary>
        private static readonly Regex SchemaRegex = new Regex(@"\A[a-z]+:");

        public static string ExtractSchema(string fullpath, out string schema) {
            var m = SchemaRegex.Match(fullpath);
            if (m.Success) {
                schema = m.Value;
                // The \A anchor makes the match start at index 0, and the schema keeps its colon:
                // "ftp:/x" gives schema "ftp:" and returns "/x".
                return fullpath.Substring(m.Index + m.Length);
            } else {
                schema = "";
                return fullpath;
            }
        }

        /// <summary>
        ///     /p1/p2//////p3/
        ///     normalized as /p1/p2/p3
        /// </summary>
        public static string Normalize(string fullpath) {
            if (string.IsNullOrEmpty(fullpath))
                return "";
            string schema = "";
            fullpath = ExtractSchema(fullpath.Trim().MapBackSlashToSlash(), out schema);
            // Trace: "a//b/" becomes "a/b/", then "a/b", then "/a/b". An all-blank input ends as
            // "/" because only the leading-slash step matches.
            var result = fullpath.RegexReplace("/+", "/").RegexReplace("/\\z", "").RegexReplace(@"\A/?", "/");
            return schema + result;
        }

        public static string Join(IEnumerable<string> paths) {
            return Normalize(paths.Join("/"));
        }

        /// <summary>
        ///     Join two path.
        /// </summary>
        public static string Join(string parent, string path) {
            if (string.IsNullOrEmpty(parent) && string.IsNullOrEmpty(path))
                return "";
            if (string.IsNullOrEmpty(parent))
                return Normalize(path);
            if (string.IsNullOrEmpty(path))
                return Normalize(parent);
            return Normalize(parent + "/" + path);
        }

        /// <summary>
        ///     Split the path.
        /// </summary>
        public static string[] Split(string fullpath) {
            return fullpath.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        ///     Split the path.
        /// </summary>
        /// <param name="count">Maximum count of components</param>
        public static string[] Split(string fullpath, int count) {
            return fullpath.Split(new[] {'/'}, count, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string[] TakePathComponents(string fullpath, int startIndex, int count) {
            var components = Split(Normalize(fullpath));
            // The fast path returns the split array itself. Otherwise the result always has count
            // slots, and unfilled slots stay null: "/a/b/c" with start 1 and count 3 gives [b, c,
            // null]. A start past the end gives all nulls.
            if (startIndex == 0 && components.Length == count)
                return components;
            var result = new string[count];
            var length = components.Length - startIndex;
            var n = Math.Min(count, length);
            if (n > 0)
                Array.Copy(components, startIndex, result, 0, n);
            return result;
        }

        /// <summary>
        ///     Get the parent path.
        /// </summary>
        public static string GetParentPath(string fullpath) {
            if (string.IsNullOrEmpty(fullpath))
                return "";
            string schema = "";
            fullpath = ExtractSchema(fullpath.Trim().MapBackSlashToSlash(), out schema);
            var components = Split(Normalize(fullpath));
            // The root "/" has no components, so its parent is "" rather than "/". A single
            // component keeps the scheme: "http:/a" yields "http:/".
            if (components.Length < 1)
                return "";
            return schema + Normalize("/" + components.Take(components.Length - 1).Join("/"));
        }

        /// <summary>
        ///     Get the parent name.
        /// </summary>
        public static string GetParentName(string fullpath) {
            // "/a/b/c" gives "b"; for "/a" the parent is "/", whose base name is "".
            return GetBaseName(GetParentPath(fullpath));
        }

        /// <summary>
        ///     Get the base name.
        /// </summary>
        public static string GetBaseName(string fullpath) {
            if (string.IsNullOrEmpty(fullpath))
                return "";
            string schema = "";
            fullpath = ExtractSchema(fullpath.Trim().MapBackSlashToSlash(), out schema);
            var components = Split(Normalize(fullpath));
            if (components.Length < 1)
                return "";
            return components.Last();
        }
    }
}
