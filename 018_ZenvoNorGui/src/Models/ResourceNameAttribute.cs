/*
 * Tags enum members with the name of a resources property, so GetString can return that text or
 * else fall back to the member name.
 */
using System;
using ZenvoNor.Gui.Properties;

namespace ZenvoNor.Gui.Models {
    public class ResourceNameAttribute : Attribute {
        public string Name { get; internal set; }

        public ResourceNameAttribute(string name) {
            Name = name;
        }

        /// <summary>
        /// Falls back to e.ToString() whenever GetMember finds no member or the member has no
        /// attribute. It also falls back when Resources has no public static property with the
        /// given name.
        /// </summary>
        public static string GetString(Enum e) {
            var t = e.GetType();
            var info = t.GetMember(e.ToString());
            if (info != null && info.Length > 0) {
                var attrs = info[0].GetCustomAttributes(typeof (ResourceNameAttribute), false);
                if (attrs != null && attrs.Length > 0) {
                    var name = ((ResourceNameAttribute) attrs[0]).Name;
                    var get = typeof (Properties.Resources).GetProperty(name);
                    if (get != null) return (string) get.GetValue(null, null);
                }
            }
            return e.ToString();
        }
    }
}
