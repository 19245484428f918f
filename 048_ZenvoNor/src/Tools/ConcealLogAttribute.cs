using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// Conceal log attribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ConcealLogAttribute : Attribute
    {
        /// <summary>
        /// Target line number.
        /// </summary>
        public int[] Locations
        {
            get;
            set;
        }

        /// <summary>
        /// Check whether target line number is included.
        /// </summary>
        /// <param name="index">Log line number.</param>
        /// <returns>True if contains; false otherwise.</returns>
        public bool LocationContains(int index)
        {
            // A null list counts as containing nothing rather than throwing.
            return Locations == null ? false : new List<int>(Locations).Contains(index);
        }

        /// <summary>
        /// Target option.
        /// </summary>
        public string[] Options
        {
            get;
            set;
        }

        /// <summary>
        /// Check whether target option is included.
        /// </summary>
        /// <param name="option">Log option.</param>
        /// <returns>True if contains; false otherwise.</returns>
        public bool OptionContains(string option)
        {
            // Comparison is exact and case-sensitive; a null list contains nothing.
            return Options == null ? false : new List<string>(Options).Contains(option);
        }

        /// <summary>
        /// Print the original log flag.
        /// </summary>
        private bool original;

        /// <summary>
        /// Print the original log flag.
        /// </summary>
        public bool Original
        {
            // Defaults to false when not set.
            get { return this.original; }
            set { this.original = value; }
        }
    }
}
