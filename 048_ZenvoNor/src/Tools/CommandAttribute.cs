using System;

namespace ZenvoNor.Tools
{
    /// <summary>
    /// Command attribute class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// Command name.
        /// </summary>
        private string name;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Command name.</param>
        public CommandAttribute(string name)
        {
            // The name may hold several space-separated words; lookup splits on spaces and
            // compares word by word.
            this.name = name;
        }

        /// <summary>
        /// Command name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Contents of the help.
        /// </summary>
        private string help;

        /// <summary>
        /// Contents of the help.
        /// </summary>
        public string Help
        {
            get { return this.help; }
            set { this.help = value; }
        }

        /// <summary>
        /// Alias name of the command name.
        /// </summary>
        private string alias;

        /// <summary>
        /// Alias name of the command name.
        /// </summary>
        public string Alias
        {
            // Alias is set on attributes but is not read by the command lookup in MainShell.
            get { return this.alias; }
            set { this.alias = value; }
        }

        /// <summary>
        /// Description of the command.
        /// </summary>
        private string description;

        /// <summary>
        /// Description of the command.
        /// </summary>
        public string Description
        {
            // Holds a resource key, not display text; only attributes with a description show in
            // the help table.
            get { return this.description; }
            set { this.description = value; }
        }
    }
}
