/*
 * Decides, one poll at a time, whether a virtual machine's guest OS has received IP addresses,
 * reading them through the guest tools. The registry setting read in the constructor chooses
 * between two rules. One accepts the VM's single reported address; the other requires an address
 * on every guest NIC.
 */
using System.Linq;
using Log = ZenvoNor.Provider.VM.VMware.VMwareLogger;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    class IpSettingGuestOsWatcher : IWatcherHelper
    {
        private VirtualMachine target;
        private readonly bool CheckAllNicAssignedIp;
        private string threadId = "No Thread ID";

        internal IpSettingGuestOsWatcher(VirtualMachine vm)
        {
            this.target = vm;
            CheckAllNicAssignedIp = RegistryUtility.EnableCheckAllNicAssignedIp;

            this.threadId = "parent thread = " + Thread.CurrentThread.ManagedThreadId;
            Log.Trace1.Log("parent thread = " + this.threadId);
        }

        public bool Check(VMwareOperation op)
        {
            Log.Trace5.Log(this.threadId);

            VimApi.VirtualMachineToolsStatus toolsStatus = target.RefreshToolsStatus();
            if (toolsStatus == VimApi.VirtualMachineToolsStatus.toolsNotInstalled)
            {
                Log.Trace5.Log("VMware Tools is not installed.");
                return true;
            }

            // With the all-NIC check off, any non-empty primary address is enough, and the NIC
            // list is not read.
            if (!CheckAllNicAssignedIp)
            {
                string deprecatedIpAddress = target.RefreshIPAddress();
                if (!string.IsNullOrEmpty(deprecatedIpAddress))
                {
                    Log.Trace5.Log("GuestInfo Ip Address:" + deprecatedIpAddress);
                    return true;
                }
            }

            VimApi.GuestNicInfo[] nicInfos = target.RefreshNicInfo();
            if (null == nicInfos || 0 >= nicInfos.Length)
            {
                Log.Trace5.Log("GuestNicInfo is not available.");
                return false;
            }

            // Every reported NIC must have an address array with no blank entries. A single NIC
            // with a null array or an empty entry fails the whole poll. A NIC with an empty array
            // passes this loop.
            foreach (VimApi.GuestNicInfo nicInfo in nicInfos)
            {
                if (nicInfo == null || nicInfo.ipAddress == null)
                {
                    return false;
                }
                if (nicInfo.ipAddress.Any(i => string.IsNullOrWhiteSpace(i)))
                {
                    return false;
                }
            }
            // This runs only after the checks above pass, so every ipAddress here is non-null.
            foreach (VimApi.GuestNicInfo nicInfo in nicInfos)
            {
                foreach (string st in nicInfo.ipAddress)
                {
                    Log.Trace5.Log("GuestNicInfo Ip Address:" + st);
                }
            }

            return true;
        }
    }
}
