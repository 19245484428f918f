using System;
using System.Collections.Generic;

namespace ZenvoNor.Gui.Models
{
    /// <summary>
    /// Startup arguments every console takes: the target machine (id, name, host and port) and the
    /// account it connects with. A console adds its own properties and checks (ValidateImpl).
    /// </summary>
    public abstract class ConsoleArguments : StartupArgumentsBase
    {
        [Argument(Required = true)]
        public string MachineId { get; set; }

        [Argument]
        public string MachineName { get; set; }

        [Argument(Required = true)]
        public string HostName { get; set; }

        [Argument]
        public int PortNo { get; set; }

        [Argument]
        public string DisplayAddress { get; set; }

        [Argument]
        public virtual string TargetId { get; set; }

        [Argument]
        public virtual string Account { get; set; }

        [Argument]
        public virtual string Password { get; set; }

        [Argument]
        public virtual Uri PvmBaseUri { get; set; }

        /// <summary>The password as the connection uses it; arguments carry it as given.</summary>
        public string ClearPassword
        {
            get { return Password; }
        }

        protected ConsoleArguments() : base() { }
        protected ConsoleArguments(Uri startupUri) : base(startupUri) { }
        protected ConsoleArguments(string[] arguments) : base(arguments) { }

        /// <summary>
        /// Checks that every required argument has a value, then the console's own checks.
        /// </summary>
        public void Validate()
        {
            foreach (var property in GetType().GetProperties())
            {
                var attribute = ArgumentAttribute.Get(property);
                if (attribute != null && attribute.Required)
                {
                    var value = property.GetValue(this, null);
                    if (value == null || (value is string && string.IsNullOrEmpty((string)value)))
                    {
                        throw new ConsoleArgumentNullException(property.Name);
                    }
                }
            }
            ValidateImpl();
        }

        protected virtual void ValidateImpl()
        {
        }

        protected void ValidateRange(string paramName, int value, int min, int max)
        {
            if (value < min || max < value)
            {
                throw new ConsoleArgumentOutOfRangeException(paramName, value, min, max);
            }
        }

        /// <summary>Takes the newer console information the server hands back (HostName).</summary>
        public virtual void UpdateConsoleInfo(Dictionary<string, string> consoleInfo)
        {
            string hostName;
            if (consoleInfo != null && consoleInfo.TryGetValue("HostName", out hostName))
            {
                HostName = hostName;
            }
        }
    }
}
