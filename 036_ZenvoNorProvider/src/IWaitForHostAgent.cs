/*
 * Operation waiting for a host agent, exposing the VM server's manager and machine and the
 * physical group serving as datacenter.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ホストエージェントの立ち上がりを待機する操作を表します。
    /// </summary>
    public interface IWaitForHostAgent : IOperation
    {
        Manager VMServerManager
        {
            get;
        }
        Machine VMServerMachine
        {
            get;
        }
        PhysicalGroup Datacenter
        {
            get;
        }
    }
}
