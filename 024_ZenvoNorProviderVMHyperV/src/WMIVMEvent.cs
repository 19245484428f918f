/*
 * Handles virtual machine resource events from the cluster. WMIVMEvent sends a notification
 * addressed to the VM record that the CMDB holds for the UUID the cluster reports for the event's
 * VmID and node. WMIVMMoveEvent sends nothing. It compares the VM's recorded host manager with the
 * manager of the reporting node, and when they differ it moves the VM in the CMDB and re-registers
 * it between node scopes.
 */
using System;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.HyperV
{
    class WMIVMEvent : WMIEvent
    {
        protected ResourceProperties resourceProperties;
        protected String nodename;

        public WMIVMEvent(System.Management.ManagementBaseObject ev, String id, HyperVCluster cluster, ResourceProperties rp)
            : base(ev, id, cluster) 
        {
            this.resourceProperties = rp;
            // The node name is passed with the VmID to GetVMUUID in both classes.
            this.nodename = ev[EVENT_NODE].ToString();
        }

        internal override Boolean ProcessEvent()
        {
            if (!HyperVEventManager.IsEnabled(this.eventId))
                return false;

            ResourceEvent ev = ToResourceEvent();
            // A VM missing from the CMDB is still reported, addressed by the target name.
            Model.Machine machine = DaoUtility.GetVMByUuid(this.cluster.Manager, cluster.GetVMUUID(resourceProperties.VmID, nodename));
            if (machine == null)
            {
                Logger.Debug.Log("Not found in CMDB:" + targetname);
                ev.Target = new HyperVTarget(targetname);
            }
            else
            {
                ev.Target = new HyperVTarget(machine);
            }
            ev.IsVM = true;
            ev.SendEvent();
            return true;
        }
        
    }

    class WMIVMMoveEvent : WMIVMEvent
    {
        public WMIVMMoveEvent(System.Management.ManagementBaseObject ev, String id, HyperVCluster cluster, ResourceProperties rp)
            : base(ev, id, cluster, rp)
        {
        }

        internal override Boolean ProcessEvent()
        {
            // No enable check applies here, and every path returns true, so callers cannot tell a
            // move from a skipped one.
            Model.Machine machine = DaoUtility.GetVMByUuid(cluster.Manager, cluster.GetVMUUID(resourceProperties.VmID, nodename));
            if (machine == null)
            {
                Logger.Debug.Log("Not found in CMDB:" + targetname);
                // CMDBに登録されていない場合は何もしない
                Logger.Info.Log("Target:" + targetname + " " + Resources.MSG_VM_CONF_ONLINE_EVENT);
                return true;
            }

            HyperVScope hostscope = cluster.GetNodeScope(nodename);
            Model.Manager hostmanager = null;
            Model.Manager vmmanager = null;
            try
            {
                hostmanager = DaoUtility.GetHostManagerByScope(hostscope);
                vmmanager = DaoUtility.GetHostManagerByVM(machine);
            }
            catch (Exception e)
            {
                Logger.Debug.Log("Failed to obtain VM's manager." + e.Message);
                // Managerが見つからない場合は何もしない
            }
            // A lookup exception leaves a manager null, and a null on either side ends processing
            // with no changes.
            if ((hostmanager == null) || (vmmanager == null))
            {
                return true;
            }

            if (vmmanager.Identifier != hostmanager.Identifier)
            {
                // The CMDB record is moved first. The VM is then registered under the new node's
                // scope with its CMDB UUID and VmID, and removed from the scope found by the old
                // manager's host name, if there is one.
                CmdbUtility.MoveVM(machine, hostmanager, hostmanager.Type);
                // 旧スコープに登録されているマルチパスⅠ（「ホストを移動する」）の対象VMのUUIDは
                // 旧ホストのUUIDになってしまう為、以下の処理でUUIDを更新する
                hostscope.RegisterVM(new HyperVVM(machine.Uuid, resourceProperties.VmID.ToString()));

                HyperVScope oldhostscope = cluster.GetNodeScope(vmmanager.HostName);
                if (oldhostscope != null)
                {
                    oldhostscope.UnregisterVM(machine.Uuid);
                }

                EventMonitor.Info.Log(string.Format(Resources.MSG_VM_MOVE_EVENT, machine.Name, vmmanager.HostName, hostmanager.HostName));
            }
            else
            {
                // Same manager on both sides means the VM did not change host, so only an info
                // line is logged.
                Logger.Info.Log("VM:" + machine.Name + " " + Resources.MSG_VM_CONF_ONLINE_EVENT);
            }

            return true;
        }

    }

}
