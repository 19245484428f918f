using System;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// Command parameter attribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class CommandParameterAttribute : Attribute
    {
        /// <summary>
        /// Option name.
        /// </summary>
        private string optionName;

        /// <summary>
        /// Option name.
        /// </summary>
        public string OptionName
        {
            // The option this parameter entry describes; several entries may sit on one class.
            get { return this.optionName; }
            set { this.optionName = value; }
        }

        /// <summary>
        /// Location.
        /// </summary>
        private int location;

        /// <summary>
        /// Location.
        /// </summary>
        public int Location
        {
            // Settable per entry; the shown code never reads it.
            get { return this.location; }
            set { this.location = value; }
        }

        /// <summary>
        /// Length.
        /// </summary>
        private int length;

        /// <summary>
        /// Length.
        /// </summary>
        public int Length
        {
            // Settable per entry; the shown code never reads it.
            get { return this.length; }
            set { this.length = value; }
        }

        /// <summary>
        /// Parameter type.
        /// </summary>
        private string paramType;

        /// <summary>
        /// Parameter type.
        /// </summary>
        public string ParamType
        {
            // Holds a type name as a string, not as a Type.
            get { return this.paramType; }
            set { this.paramType = value; }
        }

        /// <summary>
        /// Subinformation.
        /// </summary>
        private string[] subInformation;

        /// <summary>
        /// Subinformation.
        /// </summary>
        public string[] SubInformation
        {
            // Extra strings for the entry; may be null when not set.
            get { return this.subInformation; }
            set { this.subInformation = value; }
        }
    }
}
