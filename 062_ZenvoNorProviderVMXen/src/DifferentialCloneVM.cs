/*
 * Makes a linked (differential) clone through the shared copy base, marking the new VM Managed
 * with the Linked_Clone subtype. IsCopy always answers false, and GetSRReference accepts the
 * target datastore only when every disk of the source VM is already on it. PreCheck adds a
 * required-datastore check to the base checks.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;


namespace ZenvoNor.Provider.VM.Xen
{
	public class DifferentialCloneVM : XenVMCopyOperation, ILinkedCloneVM
	{
		private static readonly string KEY_TIMEOUT = "DifferentialCloneTimeout";
		/// <summary>
		/// DifferentialCloneVMを初期化する
		/// </summary>
		public DifferentialCloneVM(
			Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, vm, sourceVM, null, machineProfile, vmServerManager, vmServerMachine, datastore, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
		{
			// Marks the new VM for customization and keeps the scenario the clone is made from.
			this.isCustomizeVM = true;
			this.template = template;
			OperationName = "DifferentialCloneVM";
		}

		#region IXenVMOperation メンバ

		protected override bool IsCopy(XenAPI.XenRef<XenAPI.VM> vmReference, XenAPI.XenRef<XenAPI.SR> srReference)
		{
			return false;
		}

		protected override XenAPI.XenRef<XenAPI.SR> GetSRReference(XenAPI.XenRef<XenAPI.VM> vmReference)
		{
			// The local Datastore holds the target repository reference; datastore is its resolved
			// record, compared by uuid below.
			XenAPI.XenRef<XenAPI.SR> Datastore = base.GetSRReference(vmReference);
			XenAPI.SR datastore = Factory.SR.GetApi(Datastore);
			// Each disk's repository must match the target: a source with disks on two
			// repositories fails unless both are the target.
			foreach (XenAPI.SR api in Factory.SR.GetApiListOnlyDisk(vmReference))
			{
				if (datastore.uuid != api.uuid)
				{
					throw new System.ArgumentException(Resources.XEN_DIFFCLONE_FAILURE_DIFFERENT_DATESTORE);
				}
			}
			return Datastore;
		}

		#endregion
		#region IHostOperation overrides

		/// <summary>
		/// VMに設定する管理情報を取得する
		/// </summary>
		protected override MachineSubType MachineMachineSubType
		{
			get { return MachineSubType.Linked_Clone; }
		}

		/// <summary>
		/// VMに設定する管理情報を取得する
		/// </summary>
		protected override ManagedStatus MachineManagedstatus
		{
			get { return ManagedStatus.Managed; }
		}


		#endregion
		#region IOperation overrides

		protected override void PreCheck()
		{
			base.PreCheck();

			if (Datastore == null)
			{
				throw new System.ArgumentException(Resources.XEN_DATASTORE_NOT_SPECIFIED);
			}
		}

		#endregion

	}
}
