/*
 * Polls a virtual machine until every expected IP address appears among the addresses its guest
 * tools report. The constructor copies the expected list and indexes the VM's virtual NICs by
 * device key. Each Check call counts one progress step and answers a single poll, returning true
 * once the target state is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Provider.VM.VMware
{
    public class IpConfigurationWatcher : IWatcherHelper
    {
        private VirtualMachine target;
        private readonly List<string> targetAddrs;
        private List<string> currentAddrs;
        /// <summary>
        /// Only its count is used, to tell whether guest NIC info should exist. A duplicate device
        /// key would make Add in the constructor throw.
        /// </summary>
        private Dictionary<int, VimApi.VirtualEthernetCard> nicDevices;

        public IpConfigurationWatcher(VirtualMachine vm, string[] addresses)
        {
            this.target = vm;
            this.targetAddrs = new List<string>(addresses);
            this.currentAddrs = new List<string>();

            VimApi.VirtualEthernetCard[] nics = vm.GetNicDeviceInfo();
            this.nicDevices = new Dictionary<int, VimApi.VirtualEthernetCard>(nics.Length);
            for (int i = 0; i < nics.Length; i++)
            {
                int key = nics[i].key;
                this.nicDevices.Add(key, nics[i]);
            }
        }

        public bool Check(VMwareOperation op)
        {
            op.IncrementProgress(1);
            VimApi.VirtualMachineToolsStatus toolsStatus = target.RefreshToolsStatus();
            // Without tools no guest addresses can be read, so the watch ends as satisfied. Tools
            // that are installed but not running return false, meaning the poll is not yet
            // satisfied.
            if (toolsStatus == VimApi.VirtualMachineToolsStatus.toolsNotInstalled)
            {
                VMwareLogger.Trace5.Log("VMware Tools is not installed.");
                return true;
            }
            if (toolsStatus == VimApi.VirtualMachineToolsStatus.toolsNotRunning)
            {
                VMwareLogger.Trace5.Log("VMware Tools is not available.");
                return false;
            }

            VimApi.GuestNicInfo[] nicInfos = target.RefreshNicInfo();
            // A VM that has virtual NICs but no reported guest NIC info is not ready yet. A VM
            // without NICs continues with an empty address list.
            if (nicDevices.Count > 0 && (null == nicInfos || 0 == nicInfos.Length))
            {
                VMwareLogger.Trace5.Log("Guest NIC info is not available.");
                return false;
            }

            currentAddrs.Clear();
            if (nicInfos != null)
            {
                foreach (VimApi.GuestNicInfo nic in nicInfos)
                {
                    if (nic != null && nic.ipAddress != null)
                    {
                        currentAddrs.AddRange(nic.ipAddress);
                    }
                }
            }

            foreach (string addr in targetAddrs)
            {
                if (!currentAddrs.Contains(addr))
                {
                    VMwareLogger.Trace5.Log("The specified IP address [" + addr + "] is not set.");
                    return false;
                }
                VMwareLogger.Trace5.Log("The specified IP address [" + addr + "] is set.");
            }
            VMwareLogger.Trace5.Log("All IP addresses are set.");

            return true;
        }

    }
}
