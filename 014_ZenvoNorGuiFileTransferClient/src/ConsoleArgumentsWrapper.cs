/*
 * Extends ConsoleArguments so that every constructor, after the base one runs, forces fixed
 * MachineId, HostName and PortNo entries and then binds properties from the resulting argument
 * set.
 */
using System;
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.FileTransferClient
{
    abstract class ConsoleArgumentsWrapper : ConsoleArguments
    {
        public ConsoleArgumentsWrapper()
            : base()
        {
            SupplyBaseArguments();
        }

        public ConsoleArgumentsWrapper(Uri startupUri)
            : base(startupUri)
        {
            SupplyBaseArguments();
        }

        public ConsoleArgumentsWrapper(string[] arguments)
            : base(arguments)
        {
            SupplyBaseArguments();
        }

        /// <summary>
        /// These assignments overwrite any values the base constructor parsed for the same keys.
        /// BindProperties runs last so that it sees them.
        /// </summary>
        private void SupplyBaseArguments()
        {
            Arguments["MachineId"] = Guid.Empty.ToString();
            Arguments["HostName"] = "localhost";
            Arguments["PortNo"] = "1";
            BindProperties(Arguments);
        }
    }
}
