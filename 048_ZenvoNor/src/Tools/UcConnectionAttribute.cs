using System;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// UC connection attribute class.
    /// </summary>

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class UcConnectionAttribute : Attribute
    {
        /// <summary>
        /// Do not connect UC flag.
        /// </summary>
        private bool inhibit;

        /// <summary>
        /// Do not connect UC flag.
        /// </summary>
        public bool Inhibit
        {
            // Defaults to false when not set.
            get { return this.inhibit; }
            set { this.inhibit = value; }
        }
    }
}
