/*
 * Reports whether a virtualization host is powered on with its OS running, for a Machine
 * parameter. Invoke skips non-VM machines and takes the first manager of that machine whose type
 * is one of five virtualization manager types. It then reads the machine that manager is installed
 * on and has an InformationCollectors instance check it with IsAlive. Cancel and the progress
 * handler act on the same collector field.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.InformationCollect;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VM又はVMホスト装置の電源状態を取得する部品です。
    /// </summary>
    public class GetPowerStatus : PartBase
    {
        private const string MACHINE = "Machine";
        private const string POWERSTATUS = "PowerStatus";

        private InformationCollectors collectObj = new InformationCollectors();

        public GetPowerStatus()
		{
			base.PartsDescription = Resource.GetPowerStatus_PartsDescription;
            base.ParamKeyList.Add(new KeyValuePair<string, System.Type>(MACHINE, typeof(Machine)));
            base.ParamKeyList.Add(new KeyValuePair<string, System.Type>(POWERSTATUS , typeof(bool)));
            this.LockTarget.AddLockTargetKey(MACHINE, ActionSequence.ASLockManager.LockAction.SEARCH, true);
		}

        /// <summary>
		/// 部品を実行します。
		/// </summary>
		/// <exception cref="ZenvoNor.NotFoundFailStatusException">VMまたはVMホスト装置のデータが取得できなかった場合。</exception>
		/// <exception cref="ZenvoNor.TargetInformationException">VMまたはVMホスト装置が間違っているの場合。</exception>
		/// <exception cref="ZenvoNor.ConnectionException">VMまたはVMホスト装置の接続に失敗した場合。</exception>
		/// <exception cref="ZenvoNor.UnExpectedException">予想外の例外が発生したの場合。</exception>
		public override void Invoke()
		{
            Machine target = this.PartsParams[MACHINE] as Machine;
            if (target == null)
                ThrowArgumentNullException(MACHINE);

            // Type is treated as bit flags: any value with the VM bit set goes on; otherwise the
            // part logs and returns without setting PowerStatus.
            if (((int)target.Type & (int)MachineType.VM) == 0)
            {
                Logger(DLevel.INFO, "Operated except VM.");
                return;
            }

            ManagerCollection managers = DataAccess.Manager.Enumerate(target);
            if (managers == null || managers.Count <= 0)
            {
                ThrowFailStatusException(Resource.GetPowerStatus_NotFoundVMServerManager);
            }

            Manager targetManager = null;
            foreach (Manager manager in managers)
            {

                // Only the first manager of one of these five types is used; managers of other
                // types are passed over, and if none match the fail-status path below is taken.
                if (manager.Type == ManagerType.VIRTUAL_CENTER || manager.Type == ManagerType.MANAGEMENT_SERVER || manager.Type == ManagerType.HYPERV_MANAGER || manager.Type == ManagerType.HYPERV_JOINED_CLUSTER_MOD_MANAGER || manager.Type == ManagerType.XENSERVER_MANAGER)
                {
                    targetManager = manager;
                    Logger(DLevel.INFO, "Get Manager type :{0}", manager.Type);
                    break;
                }
            }

            if (targetManager == null)
            {
                ThrowFailStatusException(Resource.GetPowerStatus_NotFoundTargetManager);
            }

            // From here on the status checked is that of the machine the manager is installed on,
            // not of target itself.
            Machine vms = DataAccess.Machine.Read(targetManager.InstalledMachineId);
            if (vms == null)
            {
                ThrowFailStatusException(Resource.GetPowerStatus_NotFoundVirtualMachineServer);
            }

            Logger(DLevel.DEBUG, "Before IsAlive:vms={0}, PowerStatus={1}, OperatingSystemStatus={2}", vms.Name, vms.PowerStatus.ToString(), vms.OperatingSystemStatus.ToString());
            // Handlers are attached before IsAlive so its progress and messages are relayed while
            // it runs.
            this.collectObj.ProgressChanged += new System.EventHandler(this.ProgressChanged);
            this.collectObj.MessageNotified += new System.EventHandler<MessageEventArgs>(this.MessageNotified);

            this.collectObj.IsAlive(vms);

            // Checked after IsAlive returns, so a cancel requested during the check is reported
            // instead of a result.
            if (this.collectObj.IsCanceled)
                ThrowCancelException();

            Logger(DLevel.DEBUG, "After IsAlive:vms={0}, PowerStatus={1}, OperatingSystemStatus={2}", vms.Name, vms.PowerStatus.ToString(), vms.OperatingSystemStatus.ToString());

            // True only when both values read ON after IsAlive; power ON with the OS status
            // anything other than ON gives false.
            if (vms.PowerStatus == global::ZenvoNor.PowerStatus.ON && 
                vms.OperatingSystemStatus == global::ZenvoNor.OperatingSystemStatus.ON)
                SetReturnValue(POWERSTATUS, true);
            else
                SetReturnValue(POWERSTATUS, false);
		}

        /// <summary>
        /// Calls the base first, then forwards to the collector so a running IsAlive can see the
        /// request.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (this.collectObj != null)
                this.collectObj.Cancel();
        }

        private void ProgressChanged(object source, System.EventArgs args)
		{
			Logger(DLevel.DEBUG, "ProgressChanged[{0}]", this.collectObj.TotalProgress);
			// Copies the collector's TotalProgress into the part's own Progress each time the
			// collector raises the event.
			this.Progress = this.collectObj.TotalProgress;
		}
    }
}
