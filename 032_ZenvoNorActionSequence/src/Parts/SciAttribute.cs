using System;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>Names a part's action and the parts assembly it was shipped in.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class SciAttribute : Attribute
    {
        public SciAttribute(string name, string assembly)
        {
            Name = name;
            Assembly = assembly;
        }

        public string Name { get; private set; }

        public string Assembly { get; private set; }
    }
}
