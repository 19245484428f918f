namespace WebConsole.Web.Util
{
    /// <summary>
    /// Constants of the machine property page's action (MachinePropertySettingAction). Their values stand in no
    /// file: this tree's own, the plainest its callers admit.
    /// </summary>
    public static class VMConstants
    {
        /// <summary>The page's machineType request value of a virtual machine.</summary>
        public const string VMTYPE_VM = "VM";
        /// <summary>The location (slot number) of a machine's first NIC.</summary>
        public const string NIC_FIRST_NUM = "1";
    }
}
