namespace ZenvoNor.Provider
{
    /// <summary>
    /// The operation names that the providers' start and end log lines print (062 Xen), and the
    /// power state that a refusal names.
    /// </summary>
    public static partial class OperationFactory
    {
        public const string DeleteVMMethod = "DeleteVM";
        public const string FailoverVMMethod = "FailoverVM";
        public const string MigrateMethod = "Migrate";
        public const string MigrateVMMethod = "MigrateVM";
        public const string VM_POWERSTATE_OFF = "Off";
    }
}
