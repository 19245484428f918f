using System;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// Command constant attribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CommandConstantsAttribute : Attribute
    {
        /// <summary>
        /// Minimum parameter number.
        /// </summary>
        private int minParamNumber = -1;

        /// <summary>
        /// Minimum parameter number.
        /// </summary>
        public int MinParamNumber
        {
            // The default of -1 is left in place when the attribute does not set a minimum.
            get { return this.minParamNumber; }
            set { this.minParamNumber = value; }
        }

        /// <summary>
        /// Maximum parameter number.
        /// </summary>
        private int maxParamNumber = -1;

        /// <summary>
        /// Maximum parameter number.
        /// </summary>
        public int MaxParamNumber
        {
            // The default of -1 is left in place when the attribute does not set a maximum.
            get { return this.maxParamNumber; }
            set { this.maxParamNumber = value; }
        }

        /// <summary>
        /// Polling interval.
        /// </summary>
        private int pollingInterval = 3000;

        /// <summary>
        /// Polling interval.
        /// </summary>
        public int PollingInterval
        {
            // Defaults to 3000 unless the attribute sets another value.
            get { return this.pollingInterval; }
            set { this.pollingInterval = value; }
        }

        /// <summary>
        /// Option character strings.
        /// </summary>
        private string[] options;

        /// <summary>
        /// Option character strings.
        /// </summary>
        public string[] Options
        {
            get { return this.options; }
            set { this.options = value; }
        }
    }
}
