/*
 * Single-poll check that counts one progress step and reports whether the virtual machine's MAC
 * addresses are filled in.
 */
using Log = ZenvoNor.Provider.VM.VMware.VMwareLogger;

namespace ZenvoNor.Provider.VM.VMware
{
    public class MacAddressConfigurationWatcher : IWatcherHelper
    {
        private VirtualMachine target;

        public MacAddressConfigurationWatcher(VirtualMachine vm)
        {
            this.target = vm;
        }

        public bool Check(VMwareOperation op)
        {
            op.IncrementProgress(1);

            return target.IsFilledMacAddress();
        }

    }
}
