/*
 * Makes a full clone through the shared copy base, marking the VM Managed with the Full_Clone
 * subtype. PreCheck requires the host of the source VM to be resolvable and live. IsCopy chooses a
 * full copy unless fast clone is enabled in the registry, the target repository is NFS, and all
 * source disks already sit on it.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;


namespace ZenvoNor.Provider.VM.Xen
{
	public class FullCloneVM : XenVMCopyOperation, IFullCloneVM
	{
		private static readonly string KEY_TIMEOUT = "FullCloneTimeout";
		const string FASTCLONE_ENABLE = "FastCloneEnable";
		bool fastCloneEnable;
		CustomProfile customProfile;

		protected bool FastCloneEnable { get { return this.fastCloneEnable; } }
		/// <summary>
		/// カスタマイズ情報を取得する
		/// </summary>
		public CustomProfile CustomProfile { get { return this.customProfile; } }

		/// <summary>
		/// FullCloneVMを初期化する
		/// </summary>
		public FullCloneVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile,
			MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, vm, sourceVM, null, machineProfile, vmServerManager, vmServerMachine, datastore, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
		{
			this.isCustomizeVM = true;
			this.customProfile = customProfile;

			// Only a registry value of exactly 1 enables fast clone; a missing value falls back to
			// 0 and leaves it disabled.
			this.fastCloneEnable = (int)XenOperation.registry.GetRegistryValue(FASTCLONE_ENABLE, 0) == 1;

			OperationName = "FullCloneVM";
		}

		#region IXenVMOperation メンバ

		protected override void PreCheck()
		{
			XenOperation.Debug.Log(string.Format("FullCloneVM -> NewVM:[{0}] sourceVM:[{1}]", Machine.Name, SourceVM.Name));
			base.PreCheck();

			// The host currently holding the source VM must be found and reported live, or the
			// clone is refused with the names of the VM, its host and the new machine.
			Machine sourceVMHost = SelectHost(SourceVM);

			XenRef<XenAPI.Host> vmHostReference = GetReference<XenAPI.Host>(sourceVMHost);
			if (null == vmHostReference)
			{
				throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, VMServerMachine.Name));
			}

			if (false == GetHostLiveState(vmHostReference))
			{
				throw new OperationException(string.Format( Resources.SRCHOST_NOT_LIVE_NOTFULLCLONEVM,SourceVM.Name, sourceVMHost.Name, Machine.Name));
			}
			
			XenOperation.Trace.Log("end.");
		}

		protected override bool IsCopy(XenAPI.XenRef<XenAPI.VM> vmReference, XenAPI.XenRef<XenAPI.SR> srReference)
		{
			// With fast clone disabled, the answer is always a full copy.
			if (this.FastCloneEnable == false)
			{
				return true;
			}

			XenAPI.SR sr = Factory.SR.GetApi(srReference);

			if (Factory.SR.IsNFS(sr) == false)
			{
				return true;
			}

			// One disk on another repository forces a copy. For example: fast clone enabled, NFS
			// target, disks on the target and one other repository, result true.
			foreach (XenAPI.SR api in Factory.SR.GetApiListOnlyDisk(vmReference))
			{
				if (sr.uuid != api.uuid)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
		#region IHostOperation overrides

		/// <summary>
		/// VMに設定する管理情報を取得する
		/// </summary>
		protected override MachineSubType MachineMachineSubType
		{
			get { return MachineSubType.Full_Clone; }
		}

		/// <summary>
		/// VMに設定する管理情報を取得する
		/// </summary>
		protected override ManagedStatus MachineManagedstatus
		{
			get { return ManagedStatus.Managed; }
		}
		#endregion

	}
}
