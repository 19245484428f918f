using System;
using System.Management;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 電源操作系オペレーションの基底クラスです。
    /// </summary>
    public abstract class HyperVPowerOperation : HyperVMachineOperation
    {
        protected HyperVPowerOperation(Manager manager, Machine machine, int timeout)
            : base(manager, machine, timeout)
        {
        }

        protected HyperVPowerOperation(Manager manager, Machine machine)
            : base(manager, machine)
        {
        }
    }
}
