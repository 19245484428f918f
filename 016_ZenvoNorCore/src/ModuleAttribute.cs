using System;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Class-level attribute, not inherited by subclasses, that tags a module with a fixed name and
    /// an optional settable license requirement.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ModuleAttribute : Attribute
    {
        public ModuleAttribute(string name)
        {
            this.name = name;
        }

        private readonly string name;

        public string Name
        {
            get { return name; }
        }

        private OptionLicenses requiredLicenses;

        public OptionLicenses RequiredLicenses
        {
            get { return requiredLicenses; }
            set { requiredLicenses = value; }
        }
    }
}
