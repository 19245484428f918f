namespace WebConsole.Web.Util
{
    using ZenvoNor.Model;

    /// <summary>
    /// This class represents a detail of virtual machine.
    /// </summary>
    public class VirtualMachineDetail
    {
        /// <summary>
        /// This field is used as a value of VM property.
        /// </summary>
        private MachineDetail VMField;

        /// <summary>
        /// This field is used as a value of VMS property.
        /// </summary>
        private MachineDetail VMSField;

        /// <summary>
        /// Gets or sets the value of VM.
        /// </summary>
        public MachineDetail VM
        {
            get
            {
                // Returns null until it is set. Table cells that read VM.Machine require it to be
                // set.
                return this.VMField;
            }

            set
            {
                this.VMField = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of VMS.
        /// </summary>
        public MachineDetail VMS
        {
            get
            {
                // May be null. CreateVMSCell checks both this and its Machine before use.
                return this.VMSField;
            }

            set
            {
                this.VMSField = value;
            }
        }
    }
}
