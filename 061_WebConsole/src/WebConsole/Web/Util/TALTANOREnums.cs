/*
 * Declares machine kinds by hardware and hypervisor, and software group kinds with fixed numbers.
 */
using ZenvoNor.DataAccess;

namespace WebConsole.Web.Util
{
    public enum TALTANORMachineType
    {
        /// <summary>
        /// Values are implicit from zero, so inserting a member renumbers every later one.
        /// </summary>
        Unknown, Unitary, Blade, Partition, SigmaBlade, VmwareVM, XenVM, HyperVVM, UnknownVM, VmwareVMS, XenVMS, HyperVVMS, UnknownVMS, VmwareLostVM, XenLostVM, HyperVLostVM, UnknownLostVM, KvmVM, KvmVMS, KvmLostVM
    };

    public enum SoftwareGroupType
    {
        Unknown = 0, OSImage = 1, Template = 2, BackupTask = 3, Script = 4, AppUpdate = 5, DeployFile = 6, BackupImage = 7
    };
}
