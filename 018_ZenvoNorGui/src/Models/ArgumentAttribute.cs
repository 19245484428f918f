/*
 * Marks a property as a startup argument with a Required flag and a Default value; Get returns the
 * first such attribute on a property, inherited ones included, or null when there is none.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ZenvoNor.Gui.Models
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ArgumentAttribute : Attribute
    {
        public bool Required { get; set; }
        public Object Default { get; set; }

        internal static ArgumentAttribute Get(PropertyInfo prop)
        {
            return prop
                .GetCustomAttributes(typeof(ArgumentAttribute), true)
                .OfType<ArgumentAttribute>()
                .FirstOrDefault();
        }
    }
}
