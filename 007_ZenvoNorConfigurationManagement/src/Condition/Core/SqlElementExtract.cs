/*
 * Replaces special tags embedded in SQL text with literal values that are read by reflection from
 * types loaded in the current application domain. Each tag kind is a SpecialTagElement subclass
 * with a begin and end tag, a regex built from them, and a MatchEvaluator that turns one tag body
 * into text. ConvertSpecialTags runs that evaluator over every match. SpecialTagToLiteralValue
 * passes text through four fixed elements in list order, and SpecialTagToCrossJoinSelects expands
 * a self-closing tag into UNION ALL selects from a list the caller supplies. Bodies name types by
 * full name, which GetTypeOnCurrentDomain resolves; most malformed bodies raise FormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    internal class SqlElementExtract
    {
        #region SpecialTagElement Definition

        /// <summary>
        /// Each element works on the output of the one before it, so text left by an earlier
        /// element is scanned by later ones, never the reverse. The cross-join element is absent
        /// here because it needs a list for each call.
        /// </summary>
        private static List<SpecialTagElement> _specialTagElementList
            = new List<SpecialTagElement>() {
                new SpecialTagElement_EnumAny() ,
                new SpecialTagElement_EnumAll() ,
                new SpecialTagElement_ConstStringSingle() ,
                new SpecialTagElement_ConstIntSingle() ,
            };

        private abstract class SpecialTagElement
        {
            public SpecialTagElement(string beginTag, string endTag)
            {
                _beginTag = beginTag;
                _endTag = endTag;
            }

            private string _beginTag = string.Empty;
            private string _endTag = string.Empty;
            /// <summary>
            /// Each subclass constructor sets this to its own matchEvaluatorMethod;
            /// ConvertSpecialTags hands it to Regex.Replace.
            /// </summary>
            protected internal MatchEvaluator _matchEvaluator;

            /// <summary>
            /// With both tags, the lazy (.*?) stops at the nearest end tag, so two tags in one
            /// string are replaced separately. Because '.' does not match a newline by default, a
            /// body spanning lines is not matched. If one tag is empty, the pattern is the other
            /// tag alone, as for the self-closing cross-join tag. Tags are inserted unescaped and
            /// must not contain regex metacharacters.
            /// </summary>
            public string RegxFormat
            {
                get
                {
                    if (string.IsNullOrEmpty(_beginTag) &&
                        string.IsNullOrEmpty(_endTag))
                    {
                        return string.Empty;
                    }
                    else if (string.IsNullOrEmpty(_beginTag))
                    {
                        return _endTag;
                    }
                    else if (string.IsNullOrEmpty(_endTag))
                    {
                        return _beginTag;
                    }
                    return string.Format("{0}(.*?){1}", _beginTag, _endTag);
                }
            }

            /// <summary>
            /// GetPureValue : Beginning of remove the ending tag.
            /// </summary>
            /// <param name="source">The string that exist the beginning or ending tag.</param>
            /// <returns>Removed a value of the beginning the ending tag </returns>
            protected internal string GetPureValue(
                string source)
            {
                Regex regex;

                // Every occurrence of each tag is removed, not only the outer pair, and then only
                // the ends are trimmed. Example: "<enum:any> Ns.E : A </enum:any>" becomes "Ns.E :
                // A".
                var pure = source;
                if (!string.IsNullOrEmpty(_beginTag))
                {
                    regex = new Regex(_beginTag);
                    pure = regex.Replace(pure, "");
                }

                if (!string.IsNullOrEmpty(_endTag))
                {
                    regex = new Regex(_endTag);
                    pure = regex.Replace(pure, "");
                }

                return pure.Trim();
            }

            public string ConvertSpecialTags(string source)
            {
                var ret = source;
                // Null or empty text is returned as it is; text with no match comes back unchanged
                // from Regex.Replace.
                if (string.IsNullOrEmpty(ret))
                {
                    return ret;
                }

                ret = Regex.Replace(ret, RegxFormat, _matchEvaluator);
                return ret;
            }

            /// <summary>
            /// Receives the whole match, tags included, and returns the text that replaces it.
            /// </summary>
            protected internal abstract string matchEvaluatorMethod(Match item);
        }

        /// <summary>
        /// Expands a "Type:Member" body to the numeric value of that enum member.
        /// </summary>
        private class SpecialTagElement_EnumAny : SpecialTagElement
        {
            public SpecialTagElement_EnumAny()
                : base("<enum:any>", "</enum:any>")
            {
                this._matchEvaluator = new MatchEvaluator(matchEvaluatorMethod);
            }

            protected internal override string matchEvaluatorMethod(Match item)
            {
                var value = item.Value;
                // An empty match is returned unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = this.GetPureValue(value);
                var splitValues = value.Split(':');
                // Parts are trimmed in place and checked for emptiness before the count is
                // checked, so "Ns.E:" fails on position 1 rather than on the part count.
                for (var pos = 0; pos < splitValues.Length; pos++)
                {
                    splitValues[pos] = splitValues[pos].Trim();
                    if (string.IsNullOrEmpty(splitValues[pos]))
                    {
                        var errMsg = string.Format(
                            "Each element encircled by tag is not omissible.({0} position of \"{1}\")",
                            pos, value);
                        throw new FormatException(errMsg);
                    }
                }
                if (splitValues.Length != 2)
                {
                    var errMsg = string.Format(
                        "Element encircled by tag is superfluous or lacks.(\"{0}\")",
                        value);
                    throw new FormatException(errMsg);
                }

                var type = SqlElementExtract.GetTypeOnCurrentDomain(splitValues[0]);
                if (type == null)
                {
                    var errMsg = string.Format(
                        "Specified data type does not exist.(\"{0}\")",
                        splitValues[0]);
                    throw new FormatException(errMsg);
                }

                // For a type that is not an enum, the tag is replaced by its body with the tags
                // removed. Example: if member A of Ns.E has value 3, "<enum:any>Ns.E:A</enum:any>"
                // becomes "3". Enum.Parse throws ArgumentException for a name that is not a
                // member, and Convert.ToInt32 overflows for values outside Int32.
                if (type.IsEnum == true)
                {
                    var target = Enum.Parse(type, splitValues[1]);
                    if (target != null)
                    {
                        value = Convert.ToInt32(target).ToString();
                    }
                }

                return value;
            }

        }

        /// <summary>
        /// Expands a "Type:Column[:Exclusions]" body into one SELECT row per enum member, each
        /// naming its value as Column.
        /// </summary>
        private class SpecialTagElement_EnumAll : SpecialTagElement
        {
            public SpecialTagElement_EnumAll()
                : base("<enum:all>", "</enum:all>")
            {
                this._matchEvaluator = new MatchEvaluator(matchEvaluatorMethod);
            }

            protected internal override string matchEvaluatorMethod(Match item)
            {
                var value = item.Value;
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = this.GetPureValue(value);
                var splitValues = value.Split(':');
                for (var pos = 0; pos < splitValues.Length; pos++)
                {
                    splitValues[pos] = splitValues[pos].Trim();
                    if (string.IsNullOrEmpty(splitValues[pos]))
                    {
                        var errMsg = string.Format(
                            "Each element encircled by tag is not omissible.({0} position of \"{1}\")",
                            pos, value);
                        throw new FormatException(errMsg);
                    }
                }
                // At least type and column are required; any part after the third is ignored.
                if (splitValues.Length < 2)
                {
                    var errMsg = string.Format(
                        "Element encircled by tag is superfluous or lacks.(\"{0}\")",
                        value);
                    throw new FormatException(errMsg);
                }

                var exceptName1 = new List<string>();
                if (splitValues.Length >= 3)
                {
                    // Exclusion names are compared exactly as written, with no trimming around the
                    // commas, so they must be given without spaces between them.
                    var exceptNames = splitValues[2].Split(',');
                    for (var pos = 0; pos < exceptNames.Length; pos++)
                    {
                        exceptName1.Add(exceptNames[pos]);
                    }
                }

                var type = SqlElementExtract.GetTypeOnCurrentDomain(splitValues[0]);
                if ((type == null) || (type.IsEnum == false))
                {
                    var errMsg = string.Format(
                        "Specified data type is not 'Enum'.(Type: \"{0}\")",
                        splitValues[0]);
                    throw new FormatException(errMsg);
                }

                // An enum with no members fails here, before exclusions are applied.
                var targetNames = Enum.GetNames(type);
                if (targetNames.Length == 0)
                {
                    var errMsg = string.Format(
                        "'Constant name' which can be used for specified Enum does not exist.(Type: \"{0}\")",
                        splitValues[0]);
                    throw new FormatException(errMsg);
                }

                var sqlElementWks = new List<string>();
                foreach (var n in targetNames)
                {
                    if (exceptName1.Contains(n))
                    {
                        continue;
                    }

                    var target = Enum.Parse(type, n);
                    if (target != null)
                    {
                        sqlElementWks.Add(Convert.ToInt64(target).ToString());
                    }
                }
                // Excluding every member is also an error, so the result always holds at least one
                // SELECT.
                if (sqlElementWks.Count == 0)
                {
                    var errMsg = string.Format(
                        "There is no constant name which can be enumerated and name rejection may have been carried out.(\"{0}\")",
                        value);
                    throw new FormatException(errMsg);
                }

                var workSql = string.Empty;
                foreach (var sei in sqlElementWks)
                {
                    if (!string.IsNullOrEmpty(workSql))
                    {
                        workSql += " UNION ALL ";
                    }
                    // Example: for members A = 0, B = 1 and C = 2 with the body "Ns.E:col:B", the
                    // result is "SELECT 0 AS col UNION ALL SELECT 2 AS col". The column name is
                    // inserted unquoted.
                    workSql += string.Format("SELECT {0} AS {1}", sei, splitValues[1]);
                }

                return workSql;

            }
        }

        /// <summary>
        /// Replaces a "Type:Field" body with the value of a string constant. The text is inserted
        /// as it is, without SQL quotes.
        /// </summary>
        private class SpecialTagElement_ConstStringSingle : SpecialTagElement
        {
            public SpecialTagElement_ConstStringSingle()
                : base("<const:string:single>", "</const:string:single>")
            {
                this._matchEvaluator = new MatchEvaluator(matchEvaluatorMethod);
            }

            protected internal override string matchEvaluatorMethod(Match item)
            {
                var value = item.Value;
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = this.GetPureValue(value);
                var splitValues = value.Split(':');
                for (var pos = 0; pos < splitValues.Length; pos++)
                {
                    splitValues[pos] = splitValues[pos].Trim();
                    if (string.IsNullOrEmpty(splitValues[pos]))
                    {
                        var errMsg = string.Format(
                            "Each element encircled by tag is not omissible.({0} position of \"{1}\")",
                            pos, value);
                        throw new FormatException(errMsg);
                    }
                }
                if (splitValues.Length != 2)
                {
                    var errMsg = string.Format(
                        "Element encircled by tag is superfluous or lacks.(\"{0}\")",
                        value);
                    throw new FormatException(errMsg);
                }

                var type = SqlElementExtract.GetTypeOnCurrentDomain(splitValues[0]);
                if (type == null)
                {
                    var errMsg = string.Format(
                        "Specified data type does not exist.(\"{0}\")",
                        splitValues[0]);
                    throw new FormatException(errMsg);
                }
                // Type.GetField(string) finds public fields only, so a non-public constant is
                // reported as missing.
                var field = type.GetField(splitValues[1]);
                if (field == null)
                {
                    var errMsg = string.Format(
                        "Specified Field does not exist.(\"{0}\" of \"{1}\")",
                        splitValues[1], splitValues[0]);
                    throw new FormatException(errMsg);
                }

                // Example: with const string Code = "AB" on Ns.K,
                // "<const:string:single>Ns.K:Code</const:string:single>" becomes AB. A field that
                // is not a string constant leaves the body without its tags.
                if ((field.IsLiteral == true) &&
                    (field.FieldType.Equals(typeof(string))))
                {
                    var target = field.GetValue(null);
                    if (target != null)
                    {
                        value = target.ToString();
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Same as the string element, but the field must be an Int16, Int32 or Int64 constant.
        /// </summary>
        private class SpecialTagElement_ConstIntSingle : SpecialTagElement
        {
            public SpecialTagElement_ConstIntSingle()
                : base("<const:int:single>", "</const:int:single>")
            {
                this._matchEvaluator = new MatchEvaluator(matchEvaluatorMethod);
            }

            protected internal override string matchEvaluatorMethod(Match item)
            {
                var value = item.Value;
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                value = this.GetPureValue(value);
                var splitValues = value.Split(':');
                for (var pos = 0; pos < splitValues.Length; pos++)
                {
                    splitValues[pos] = splitValues[pos].Trim();
                    if (string.IsNullOrEmpty(splitValues[pos]))
                    {
                        var errMsg = string.Format(
                            "Each element encircled by tag is not omissible.({0} position of \"{1}\")",
                            pos, value);
                        throw new FormatException(errMsg);
                    }
                }
                if (splitValues.Length != 2)
                {
                    var errMsg = string.Format(
                        "Element encircled by tag is superfluous or lacks.(\"{0}\")",
                        value);
                    throw new FormatException(errMsg);
                }

                var type = SqlElementExtract.GetTypeOnCurrentDomain(splitValues[0]);
                if (type == null)
                {
                    var errMsg = string.Format(
                        "Specified data type does not exist.(\"{0}\")",
                        splitValues[0]);
                    throw new FormatException(errMsg);
                }
                var field = type.GetField(splitValues[1]);
                if (field == null)
                {
                    var errMsg = string.Format(
                        "Specified Field does not exist.(\"{0}\" of \"{1}\")",
                        splitValues[1], splitValues[0]);
                    throw new FormatException(errMsg);
                }

                // Non-constant fields, and constants of any other numeric type, leave the body
                // without its tags. Example: const int Max = 10 becomes "10".
                if (field.IsLiteral == true)
                {
                    if ((field.FieldType.Equals(typeof(Int16))) ||
                        (field.FieldType.Equals(typeof(Int32))) ||
                        (field.FieldType.Equals(typeof(Int64))))
                    {
                        var target = field.GetValue(null);
                        if (target != null)
                        {
                            value = target.ToString();
                        }
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Replaces each "&lt;crossjointypes/&gt;" with text built entirely from the list; the
        /// matched text itself is not read.
        /// </summary>
        private class SpecialTagElement_CrossJoinTypes : SpecialTagElement
        {
            /// <summary>
            /// Each entry is a comma-separated set of "Type:Name:Column" items, and each entry
            /// produces one SELECT row.
            /// </summary>
            private List<string> _crossJoinTypes;

            public SpecialTagElement_CrossJoinTypes(List<string> crossJoinTypes)
                : base("<crossjointypes/>", "")
            {
                this._matchEvaluator = new MatchEvaluator(matchEvaluatorMethod);
                this._crossJoinTypes = crossJoinTypes;
            }

            /// <summary>
            /// Example: with E.A = 1, E.B = 2 and const N = 5, the entries "Ns.E:A:c1,Ns.K:N:c2"
            /// and "Ns.E:B:c1" give "SELECT 1 AS c1, 5 AS c2 UNION ALL SELECT 2 AS c1". The text is
            /// rebuilt for every occurrence of the tag.
            /// </summary>
            protected internal override string matchEvaluatorMethod(Match item)
            {
                var ret = new StringBuilder(string.Empty);
                foreach (var cji in this._crossJoinTypes)
                {
                    var crossJoinInfoItems = cji.Split(',');
                    var ssi = new StringBuilder(string.Empty);
                    foreach (var cii in crossJoinInfoItems)
                    {
                        if (ssi.Length > 0)
                        {
                            ssi.AppendFormat(", ");
                        }
                        ssi.Append(getCrossJoinTypeValue(cii));
                    }

                    if (ret.Length > 0)
                    {
                        ret.Append(" UNION ALL ");
                    }
                    ret.AppendFormat("SELECT {0}", ssi);
                }

                return ret.ToString();
            }

            private StringBuilder getCrossJoinTypeValue(string crossJoinInfoItem)
            {
                var ret = new StringBuilder(string.Empty);

                var splitValues = crossJoinInfoItem.Split(':');
                // Here the count is checked before trimming, so "A:B" reports a count error, while
                // "A::C" reports an empty position.
                if (splitValues.Length != 3)
                {
                    var errMsg = string.Format(
                        "Each element of 'CrossJoinTypes' information is superfluous or lacks.(\"{0}\")",
                        crossJoinInfoItem);
                    throw new FormatException(errMsg);
                }
                for (var pos = 0; pos < splitValues.Length; pos++)
                {
                    splitValues[pos] = splitValues[pos].Trim();
                    if (string.IsNullOrEmpty(splitValues[pos]))
                    {
                        var errMsg = string.Format(
                            "Each element of 'CrossJoinTypes' information is not omissible.({0} position of \"{1}\")",
                            pos, crossJoinInfoItem);
                        throw new FormatException(errMsg);
                    }
                }

                var targetFullTypeName = splitValues[0];
                var targetDefineName = splitValues[1];
                var resultColumnName = splitValues[2];

                var columnValue = convertToColumnValue(targetFullTypeName, targetDefineName);

                ret = new StringBuilder(string.Format("{0} AS {1}",
                    columnValue, resultColumnName));
                return ret;
            }

            /// <summary>
            /// An enum type yields the member's Int64 value, and Enum.Parse throws
            /// ArgumentException for unknown names. Any other type needs a public constant of type
            /// Int16, Int32, Int64 or String, and string values come back unquoted.
            /// </summary>
            private string convertToColumnValue(string targetFullTypeName, string targetDefineName)
            {
                var targetValue = string.Empty;

                var type = SqlElementExtract.GetTypeOnCurrentDomain(targetFullTypeName);
                if (type == null)
                {
                    var errMsg = string.Format(
                        "Specified data type does not exist.(\"{0}\")",
                        targetFullTypeName);
                    throw new FormatException(errMsg);
                }

                if (type.IsEnum == true)
                {
                    var target = Enum.Parse(type, targetDefineName);
                    if (target != null)
                    {
                        targetValue = Convert.ToInt64(target).ToString();
                    }
                }
                else
                {
                    var field = type.GetField(targetDefineName);
                    if (field == null)
                    {
                        var errMsg = string.Format(
                            "Specified Field does not exist.(\"{0}\" of \"{1}\")",
                            targetDefineName, targetFullTypeName);
                        throw new FormatException(errMsg);
                    }

                    if ((field.IsLiteral == true) &&
                        ((field.FieldType.Equals(typeof(Int16))) ||
                         (field.FieldType.Equals(typeof(Int32))) ||
                         (field.FieldType.Equals(typeof(Int64))) ||
                         (field.FieldType.Equals(typeof(String)))))
                    {
                        var target = field.GetValue(null);
                        if (target != null)
                        {
                            targetValue = target.ToString();
                        }
                    }
                    else
                    {
                        var errMsg = string.Format(
                            "Data type of specified numerical constant is not supported.(\"{0}\" of {1})",
                            targetDefineName, targetFullTypeName);
                        throw new FormatException(errMsg);
                    }

                }

                return targetValue;
            }
        }

        #endregion

        #region Util Methods

        /// <summary>
        /// GetTypeOnCurrentDomain : Convert a string to the type of the current domain.
        /// </summary>
        /// <param name="typeName">Type name</param>
        /// <returns>Before having been converted to the type</returns>
        internal static Type GetTypeOnCurrentDomain(
            string typeName)
        {
            // Type.GetType resolves assembly-qualified names, plus plain full names found in the
            // calling assembly or the core library; these results bypass the cache.
            Type type = Type.GetType(typeName);

            if (type != null)
            {
                return type;
            }

            // The lock is held for the whole scan, so concurrent lookups of uncached names wait
            // for each other.
            lock (_typeCash)
            {
                if (_typeCash.ContainsKey(typeName))
                {
                    return _typeCash[typeName];
                }

                // Acuire type from domain
                AppDomain currentDomain = AppDomain.CurrentDomain;
                System.Reflection.Assembly[] asms = currentDomain.GetAssemblies();
                foreach (System.Reflection.Assembly asm in asms)
                {
                    // Only public types are searched; dynamic assemblies, whose
                    // GetExportedTypes throws, are passed over.
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    try
                    {
                        types = asm.GetExportedTypes();
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    foreach (Type t in types)
                    {
                        // Full names are compared exactly and case-sensitively, so nested types
                        // must be written with '+'. The first match in GetAssemblies order wins
                        // and is cached.
                        if (t.FullName.Equals(typeName))
                        {
                            _typeCash.Add(typeName, t);
                            return t;
                        }
                    }
                }
            }

            // Names that are not found are not cached, so every failing lookup scans all loaded
            // assemblies again, and a type from an assembly loaded later can still be found.
            return null;
        }

        /// <summary>
        /// SpecialTagToLiteralValue : A special tag that is embedded in any string converted to under the value.
        /// </summary>
        /// <param name="source">Any string</param>
        /// <returns>Converted string</returns>
        internal static string SpecialTagToLiteralValue(string source)
        {
            var ret = source;
            if (string.IsNullOrEmpty(ret))
            {
                return ret;
            }

            // Applied in list order, with each step's output feeding the next.
            foreach (var ste in _specialTagElementList)
            {
                ret = ste.ConvertSpecialTags(ret);
            }

            return ret;
        }

        /// <summary>
        /// SpecialTagToCrossJoinSelects : A special tag that is embedded in any string converted to under the value.
        /// </summary>
        /// <param name="source">Any string</param>
        /// <returns>Converted string</returns>
        internal static string SpecialTagToCrossJoinSelects(string source,
            List<string> crossJoinTypes)
        {
            var ret = source;
            // crossJoinTypes must not be null, because its Count is read. An empty list leaves any
            // tag in the text as it is.
            if (string.IsNullOrEmpty(ret) || crossJoinTypes.Count == 0)
            {
                return ret;
            }

            var sctCjt = new SpecialTagElement_CrossJoinTypes(crossJoinTypes);

            ret = sctCjt.ConvertSpecialTags(ret);

            return ret;
        }

        /// <summary>
        /// Maps requested names to the types found by the assembly scan, and is read and written
        /// under its own lock in GetTypeOnCurrentDomain.
        /// </summary>
        internal static Dictionary<string, Type> _typeCash = new Dictionary<string, Type>();

        #endregion
    }
}
