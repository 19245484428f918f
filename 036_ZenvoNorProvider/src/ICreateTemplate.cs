/*
 * Operation contract exposing the template, custom profile, source VM, VM server manager and
 * machine, and datastore; it does not extend ICreateVMOperation.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateTemplate : IOperation
    {
        Scenario Template { get; }
        CustomProfile CustomProfile { get; }
        Machine SourceVM { get; }
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
        DiskPartition Datastore { get; }
    }
}
