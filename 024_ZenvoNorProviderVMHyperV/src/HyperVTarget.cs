using System;
using System.Globalization;
using ZenvoNor.Core;
using ZenvoNor.Model;
namespace ZenvoNor.Provider.VM.HyperV
{
    internal class HyperVTarget : ITargetIdentifier
    {
        private string logMessage;
        /// <summary>
        /// Gets a  log message.
        /// </summary>
        public string LogMessage {
            get {
                return this.logMessage;
            }
        }

        private Guid guid;
        /// <summary>
        /// Gets or sets the Guid for Pvm Service.
        /// </summary>
        public Guid Guid {
            get {
                return this.guid;
            }
            set {
                // The Guid can be set only while it is still Guid.Empty, so the first non-empty
                // value stays. Assigning Guid.Empty leaves it unchanged.
                if (this.guid == Guid.Empty) {
                    this.guid = value;
                }
            }
        }

        private Guid uuid;
        /// <summary>
        /// Gets the uuid for Pvm Service.
        /// </summary>
        public Guid Uuid {
            get {
                return this.uuid;
            }
        }

        /// <summary>
        /// The constructor. Gets Machine instance.
        /// </summary>
        /// <param name="machine">Machine instance.</param>
        public HyperVTarget(Machine machine) {
            // A null machine still yields a usable identifier, labelled "Machine" with empty ids,
            // so logging does not fail.
            if (null == machine) {
                this.logMessage = "Machine";
                this.guid = Guid.Empty;
                this.uuid = Guid.Empty;
                return;
            }
            string strMachineType = "Machine";
            // The VM flag is checked first, so a type that has both the VM and PvM flags is
            // labelled "VM".
            if ((machine.Type & MachineType.VM) == MachineType.VM) {
                strMachineType = "VM";
            } else if ((machine.Type & MachineType.VMServer) == MachineType.VMServer) {
                strMachineType = "VMServer";
            }
            // Produces labels such as "VM[name]" or "VMServer[name]".
            this.logMessage = String.Format(CultureInfo.CurrentCulture, strMachineType + "[{0}]", machine.Name);
            this.guid = machine.ElementId;
            this.uuid = machine.Uuid;
        }

        /// <summary>
        /// The Constructor. Gets Manager instance.
        /// </summary>
        /// <param name="manager">Manager instance.</param>
        public HyperVTarget(Manager manager) {
            if (null == manager) {
                this.logMessage = "Manager";
                this.guid = Guid.Empty;
                this.uuid = Guid.Empty;
                return;
            }
            this.logMessage = String.Format(CultureInfo.CurrentCulture, "Manager[{0}]", manager.HostName);
            this.guid = manager.Identifier;
            // Managers carry no uuid, so it stays Guid.Empty.
            this.uuid = Guid.Empty;
        }

        // <summary>
        // The Constructor. Gets string for logMessage.
        // </summary>
        // <param name="name">Message string.</param>
        public HyperVTarget(string name) {
            // The name is used as the message text as given; a null name yields an empty message.
            this.logMessage = String.Format(CultureInfo.CurrentCulture, "{0}", name);
            this.guid = Guid.Empty;
            this.uuid = Guid.Empty;
        }
    }
}
