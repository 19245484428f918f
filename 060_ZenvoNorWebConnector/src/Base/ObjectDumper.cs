/*
 * Renders any object graph as indented, readable text. The public Dump overloads create a dumper
 * bound to a TextWriter and start the recursion. WriteObjectInternal dispatches on the runtime
 * type: scalars print inline, while dictionaries, sequences and other objects recurse into their
 * entries or public properties one indent level deeper. A seen table, created fresh for each Dump
 * call, stops an object that was already written from being expanded again. Values under property
 * names or dictionary keys containing Password, ProductKey or Secret are replaced by asterisks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// object dumper.
    /// </summary>
    public class ObjectDumper
    {
        /// <summary>
        /// Characters with a fixed C-style escape. EscapeString checks this map before the generic
        /// control-character rule, so a newline becomes \n rather than \x000a.
        /// </summary>
        private static readonly Dictionary<char, string> EscapeStringMap = new Dictionary<char, string>
        {
            { '\'', "\\'" },
            { '"', "\\\"" },
            { '\\', "\\\\" },
            { '\a', "\\a" },
            { '\b', "\\b" },
            { '\f', "\\f" },
            { '\n', "\\n" },
            { '\r', "\\r" },
            { '\t', "\\t" },
            { '\v', "\\v" },
            { '\0', "\\0" }
        };

        /// <summary>
        /// These substrings are matched case-sensitively against property names and dictionary
        /// keys. A name like AdminPassword matches, while adminpassword does not.
        /// </summary>
        private static readonly List<string> SecretKeyNames = new List<string>
        {
            "Password",
            "ProductKey",
            "Secret",
        };

        /// <summary>
        /// Dump to string.
        /// </summary>
        /// <param name="obj">dump target object.</param>
        /// <returns>dumped results.</returns>
        public static string DumpToString(object obj)
        {
            // The text is collected in a MemoryStream and decoded in one step as UTF-8, which is
            // also the StreamWriter's default encoding.
            using (var ms = new MemoryStream())
            using (var sw = new StreamWriter(ms))
            {
                Dump(obj, sw);
                // Closing the writer flushes its buffer into the stream; reading the bytes before
                // this could miss text. ToArray still works on a closed MemoryStream.
                sw.Close();
                ms.Close();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Dump to console.
        /// </summary>
        /// <param name="obj">dump target object.</param>
        public static void Dump(object obj)
        {
            Dump(obj, Console.Out);
        }

        /// <summary>
        /// Dump to TextWriter.
        /// </summary>
        /// <param name="obj">dump target object.</param>
        /// <param name="writer">dump write target.</param>
        public static void Dump(object obj, TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            var dumper = new ObjectDumper { Writer = writer };
            // Each Dump call gets a new dumper and seen table, so nothing carries over between
            // dumps. The root starts at indent 0.
            dumper.WriteObject(obj, 0, new Dictionary<object, bool>());
        }

        /// <summary>
        /// Writer.
        /// </summary>
        public TextWriter Writer { get; set; }

        /// <summary>
        /// Dump main
        /// </summary>
        /// <param name="obj">obj</param>
        /// <param name="indent">indent size</param>
        /// <param name="seen">seen</param>
        private void WriteObject(object obj, int indent, Dictionary<object, bool> seen)
        {
            // Only the root gets a leading indent and a trailing newline. Nested values are placed
            // by their containers.
            this.WriteIndent(indent);
            this.WriteObjectInternal(obj, indent, seen);
            this.NewLine();
        }

        /// <summary>
        /// Dump child
        /// </summary>
        /// <param name="key">property name</param>
        /// <param name="value">property value</param>
        /// <param name="indent">indent size</param>
        /// <param name="seen">seen</param>
        private void WriteObjectValueInternal(string key, object value, int indent, Dictionary<object, bool> seen)
        {
            // Masking happens only here. It covers property and dictionary values but not list
            // elements or the root object, and a masked value prints as "*****" even when it is
            // null.
            if (SecretKeyNames.Any(e => key.Contains(e)))
            {
                this.WriteString("*****");
                return;
            }
            
            // This extra level comes on top of the indent + 1 the callers already pass. For a bean
            // at indent 0, a nested bean's properties get 6 spaces and its closing > gets 4.
            this.WriteObjectInternal(value, indent + 1, seen);
        }

        /// <summary>
        /// Dump child
        /// </summary>
        /// <param name="obj">obj</param>
        /// <param name="indent">indent size</param>
        /// <param name="seen">seen</param>
        private void WriteObjectInternal(object obj, int indent, Dictionary<object, bool> seen)
        {
            // The type checks run in an order that matters: string comes before IEnumerable
            // because a string is also a sequence of chars. Guid comes before ValueType because
            // Guid is a struct, and IDictionary comes before IEnumerable.
            if (obj == null)
            {
                this.Write("null");
                return;
            }

            // string
            if (obj is string)
            {
                // Strings are quoted and escaped, so an empty string prints as a pair of quotes,
                // distinct from null.
                this.WriteString((string)obj);
                return;
            }

            // bool
            if (obj is bool)
            {
                // bool.ToString gives True or False, which is lowered to true or false.
                this.Write(obj.ToString().ToLower());
                return;
            }

            // guid
            if (obj is Guid)
            {
                // Guids print as their default hyphenated form inside braces.
                this.Write("{" + obj.ToString() + "}");
                return;
            }

            // value type
            if (obj is ValueType)
            {
                // Numbers, enums and other structs print through their own ToString, unquoted.
                this.Write(obj.ToString());
                return;
            }

            // IPAddress
            if (obj is System.Net.IPAddress)
            {
                this.Write(obj.ToString());
                return;
            }

            // Uri
            if (obj is Uri)
            {
                this.Write(obj.ToString());
                return;
            }

            // Stream
            if (obj is Stream)
            {
                // Streams are not read; only their ToString text is written.
                this.Write(obj.ToString());
                return;
            }

            // seen
            if (seen.ContainsKey(obj))
            {
                // An object already in the table prints only as its ToString text plus (seen),
                // which stops cycles from recursing forever.
                this.Write(obj + " (seen)");
                return;
            }
            // The object is marked before its children are written, so a back-reference from any
            // descendant is caught. Entries stay for the whole dump, so an object shared by two
            // branches is expanded only the first time. Matching uses the object's Equals and
            // GetHashCode.
            seen[obj] = true;

            // dictionary
            if (obj is IDictionary)
            {
                this.WriteDictionary((IDictionary)obj, indent, seen);
                return;
            }

            // enumerate
            if (obj is IEnumerable)
            {
                this.WriteEnumerable((IEnumerable)obj, indent, seen);
                return;
            }

            // Anything left is treated as a plain object and dumped by its public properties.
            this.WriteBean(obj, indent, seen);
        }

        private void WriteString(string obj)
        {
            this.Write("\"" + this.EscapeString(obj) + "\"");
        }

        private void WriteDictionary(IDictionary obj, int indent, Dictionary<object, bool> seen)
        {
            // An empty dictionary prints as {} inline, with no newline or indent.
            if (obj.Keys.Count == 0)
            {
                this.Write("{}");
                return;
            }

            // The keys decide the layout. When every key is null, a string, a value type or an
            // IPAddress, entries print as key => value; otherwise each entry is split into
            // numbered KeyN and ValueN lines.
            if (this.IsSimpleDictionary(obj))
            {
                this.WriteSimpleDictionary(obj, indent, seen);
                return;
            }

            this.WriteComplexDictionary(obj, indent, seen);
        }

        private void WriteSimpleDictionary(IDictionary obj, int indent, Dictionary<object, bool> seen)
        {
            this.Write("{");
            foreach (var key in obj.Keys)
            {
                this.NewLine();
                this.WriteIndent(indent + 1);
                this.WriteObjectInternal(key, indent + 1, seen);
                this.Write(" => ");
                // The key's ToString text is checked against the secret names, so a string key
                // "Password" masks its value. Every entry, the last one included, is followed by a
                // comma.
                this.WriteObjectValueInternal(key.ToString(), obj[key], indent + 1, seen);
                this.Write(",");
            }
            this.NewLine();
            this.WriteIndent(indent);
            this.Write("}");
        }

        private void WriteComplexDictionary(IDictionary obj, int indent, Dictionary<object, bool> seen)
        {
            var i = 0;
            this.Write("{");
            foreach (var key in obj.Keys)
            {
                this.NewLine();
                this.WriteIndent(indent + 1);
                // Pairs are numbered from 0, giving Key0/Value0, Key1/Value1 and so on. The
                // padding lines up the = signs for single-digit counts.
                this.Write(string.Format("Key{0}   = ", i));
                this.WriteObjectInternal(key, indent + 1, seen);
                this.Write(",");
                this.NewLine();
                this.WriteIndent(indent + 1);
                this.Write(string.Format("Value{0} = ", i));
                this.WriteObjectValueInternal(key.ToString(), obj[key], indent + 1, seen);
                this.Write(",");
                i++;
            }

            this.NewLine();
            this.WriteIndent(indent);
            this.Write("}");
        }

        private void WriteEnumerable(IEnumerable obj, int indent, Dictionary<object, bool> seen)
        {
            // The counter decides whether a separator and a closing newline are needed; an empty
            // sequence prints as [].
            var i = 0;
            this.Write("[");
            foreach (var elem in obj)
            {
                // The comma is written before moving to the next element, so the last element has
                // none, unlike dictionary entries and properties. For [1, 2] at indent 0 the
                // output is [, then "  1,", then "  2", then ].
                if (i > 0)
                {
                    this.Write(",");
                }

                this.NewLine();
                this.WriteIndent(indent + 1);
                this.WriteObjectInternal(elem, indent + 1, seen);
                i++;
            }

            if (i > 0)
            {
                this.NewLine();
                this.WriteIndent(indent);
            }

            this.Write("]");
        }

        private void WriteBean(object obj, int indent, Dictionary<object, bool> seen)
        {
            // Only public instance properties are listed, in the order reflection returns them.
            var properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

            // A type with no public properties falls back to its ToString text, without the <Type:
            // ...> wrapper.
            if (properties.Length == 0)
            {
                this.Write(obj.ToString());
                return;
            }

            // The header shows the runtime type's full name, not the declared type of the member
            // holding the object.
            this.Write(string.Format("<{0}:", obj.GetType()));
            foreach (var p in properties)
            {
                // Data-contract round-trip data held in ExtensionData is left out.
                if (p.Name == "ExtensionData" && p.PropertyType == typeof(System.Runtime.Serialization.ExtensionDataObject))
                {
                    continue;
                }

                object val;
                // A getter that throws is skipped silently instead of ending the whole dump. So is
                // an indexer, which cannot be read with a null index list.
                try
                {
                    val = p.GetValue(obj, null);
                }
                catch (Exception)
                {
                    continue;
                }

                this.NewLine();
                this.WriteIndent(indent + 1);
                this.Write(p.Name);
                this.Write(" = ");
                this.WriteObjectValueInternal(p.Name, val, indent + 1, seen);
                this.Write(",");
            }

            this.NewLine();
            this.WriteIndent(indent);
            this.Write(">");
        }

        /// <summary>
        /// Write.
        /// </summary>
        /// <param name="s">string.</param>
        private void Write(string s)
        {
            // A null string writes nothing.
            if (s == null)
            {
                return;
            }

            this.Writer.Write(s);
        }

        private void WriteIndent(int level)
        {
            // Two spaces per level, so level 3 writes 6 spaces.
            var s = new string(' ', level * 2);
            this.Writer.Write(s);
        }

        private void NewLine()
        {
            this.Writer.WriteLine();
        }

        private bool IsSimpleType(object obj)
        {
            // Guid and other structs count as simple because they are value types. Uri does not,
            // so a Uri key switches a dictionary to the numbered layout.
            return obj == null || obj is string || obj is ValueType || obj is System.Net.IPAddress;
        }

        private bool IsSimpleDictionary(IDictionary obj)
        {
            foreach (var k in obj.Keys)
            {
                if (!this.IsSimpleType(k))
                {
                    return false;
                }
            }

            return true;
        }

        private string EscapeString(string str)
        {
            var sb = new StringBuilder();
            foreach (var ch in str)
            {
                // Map hits are checked first, so the named escapes take precedence over the \x
                // form.
                if (EscapeStringMap.ContainsKey(ch))
                {
                    sb.Append(EscapeStringMap[ch]);
                    continue;
                }

                if (char.IsControl(ch))
                {
                    // Any other control character becomes \x plus four lowercase hex digits:
                    // U+001B gives \x001b.
                    sb.AppendFormat("\\x{0:x4}", (int)ch);
                    continue;
                }

                // default
                sb.Append(ch);
            }

            return sb.ToString();
        }
    }
}
