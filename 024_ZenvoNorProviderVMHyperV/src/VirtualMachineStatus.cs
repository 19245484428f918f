/*
 * Holds a VM's display name, ID, operating system status, power status, operational status and a
 * WMI management path, as properties over private fields. Each getter returns its field, and each
 * setter stores the value as given with no checks. Unset references therefore read as null, the
 * Guid as Guid.Empty, and the enum properties as their zero value.
 */
using System;
using System.Management;

using SSP = ZenvoNor;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// VM status Class
    /// </summary>
    internal class VirtualMachineStatus
    {
        private string elementName;
        private Guid name;
        private SSP.OperatingSystemStatus operatingSystemStatus;
        private SSP.PowerStatus powerStatus;
        private ManagementPath cspath;
        private OperationalStatus operationalStatus;

        /// <summary>
        /// Name showed in Hyper-V screen
        /// </summary>
        internal string ElementName
        {
            get { return this.elementName; }
            set { this.elementName = value; }
        }
        /// <summary>
        /// Unique Id in Hyper-V defined by Microsoft
        /// </summary>
        internal Guid Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        internal SSP.OperatingSystemStatus OperatingSystemStatus
        {
            get { return this.operatingSystemStatus; }
            set { this.operatingSystemStatus = value; }
        }
        
        internal SSP.PowerStatus PowerStatus
        {
            get { return this.powerStatus; }
            set { this.powerStatus = value; }
        }

        /// <summary>
        /// A WMI object path, null until a caller assigns it.
        /// </summary>
        internal ManagementPath CSPath
        {
            get { return this.cspath; }
            set { this.cspath = value; }
        }
        /// <summary>
        /// Virtual Machine Operating Status
        /// </summary>
        internal OperationalStatus OperationalStatus
        {
            get { return this.operationalStatus; }
            set { this.operationalStatus = value; }
        }
    }
}
