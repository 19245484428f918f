/*
 * Attaches a description text to any kind of member and reads it back: GetDescription finds the
 * named member on the given type and returns its description, or null when either the member or
 * the attribute is absent.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ZenvoNor.Gui.Models
{
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionAttribute : Attribute
    {
        public string Description { get; internal set; }
        public DescriptionAttribute(string desc)
        {
            this.Description = desc;
        }

        public static string GetDescription(Type enumType, string name)
        {
            // GetMember can return several members, such as overloads, and only the first is
            // examined.
            var member = enumType.GetMember(name).FirstOrDefault();
            if (member == null)
            {
                return null;
            }
            var attr = member
                .GetCustomAttributes(typeof(DescriptionAttribute), true)
                .OfType<DescriptionAttribute>()
                .FirstOrDefault();
            if (attr == null)
            {
                return null;
            }

            return attr.Description;
        }
    }
}
