using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// KVM handles Dump request by injecting an NMI
    /// </summary>
    public class DumpRequest : KvmPowerOperation, IDumpRequest
    {
        /// <summary>
        /// Construct
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="machine">Target machine</param>
        public DumpRequest(Manager manager, Machine machine)
            : base(manager, machine)
        {
        }

        protected override void WorkerImpl()
        {
            CheckVM();

            SearchVM();

            // The interrupt is only meant for a machine in the On state.
            CheckPowerState(PowerStatus.On);

            // Ask the host first, so a host without NMI support ends the request with
            // NotSupportedException before anything is sent to the domain.
            if (!this.Connection.IsNmiSupported())
            {
                throw new NotSupportedException(Resources.MSG_NMI_NOT_SUPPORT);
            }
            this.Domain.InjectNmi();
        }
    }
}
