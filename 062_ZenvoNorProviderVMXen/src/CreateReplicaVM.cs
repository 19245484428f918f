/*
 * Creates a replica VM from a master VM and snapshot through the shared copy base, marking it
 * Managed with the Replica subtype. WorkerImpl opens its own session and factory, sets
 * AlreadyGetSessionByCreateReplica, and first looks for an existing VM with the new name. If one
 * exists, it is recycled through RecycleReplicaVM and the run ends at 100%, or an error is thrown.
 * Otherwise the base copy runs. PreCheck requires a datastore and records the target host's
 * product version, which GetSRReference uses to require fast-clone support whenever a snapshot is
 * given.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;


namespace ZenvoNor.Provider.VM.Xen
{
    public class CreateReplicaVM : XenVMCopyOperation, ICreateReplicaVM
    {
		/// <summary>
		/// Read with a default of 3600, multiplied by 1000 to 3600000 before reaching the base.
		/// </summary>
		private static readonly string KEY_TIMEOUT = "CreateReplicaTimeout";
		/// <summary>
		/// CreateReplicaVMを初期化する
		/// </summary>
		public CreateReplicaVM(Manager manager, Machine vm, Machine masterVM, Snapshot snapshot,
			Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
			: base(manager, vm, masterVM, snapshot, null, vmServerManager, vmServerMachine, datastore, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
		{
			OperationName = "CreateReplicaVM";
		}

		/// <summary>
		/// VMに設定する管理情報を取得する
		/// </summary>
		protected override ManagedStatus MachineManagedstatus
		{
			get { return ManagedStatus.Managed; }
		}

		protected override MachineSubType MachineMachineSubType
		{
			get { return MachineSubType.Replica; }
		}

		protected override void PreCheck()
		{
			base.PreCheck();

			if (Datastore == null)
			{
				throw new System.ArgumentException(Resources.XEN_DATASTORE_NOT_SPECIFIED);
			}

			XenAPI.Host vmServerApi = Factory.Host.GetApi(VMServerMachine);
			// productVersion set here is read by GetSRReference for the fast-clone check.
			productVersion = Mapper.GetManagerProductVersion(vmServerApi);
		}

		#region IXenVMOperation メンバ
		protected override XenAPI.XenRef<XenAPI.SR> GetSRReference(XenAPI.XenRef<XenAPI.VM> vmReference)
		{
			XenAPI.XenRef<XenAPI.SR> srReference = base.GetSRReference(vmReference);
			// Without a snapshot, any storage repository returned by the base is accepted.
			if(Snapshot == null)
			{
				return srReference;
			}
			if (!Factory.SR.IsFastCloneSupport(srReference, productVersion))
			{
				throw new System.NotSupportedException(string.Format(Resources.XEN_CANNNOT_FASTCLONE_SR, Datastore.Name));
			}
			return srReference;
		}

		#endregion

		/// <summary>
		/// マシンの作業内容を定義するプロキシメソッド
		/// </summary>
		protected override void WorkerImpl()
		{              
            GetSession();
            GetFactory();

            AlreadyGetSessionByCreateReplica = true;

            string vmName = GetNewVMName();
			if (string.IsNullOrEmpty(vmName))
			{
				throw new ArgumentException(string.Format(Resources.XEN_LOG_PARAMETER_EMPTY, "New VM name"));
			}
			// A non-empty match on the new name means the replica is reused rather than created
			// again.
			List<XenAPI.VM> vms = Factory.VM.GetApiListByVmName(vmName);
			if (vms != null && vms.Count > 0)
			{
				XenOperation.Debug.Log(string.Format("Found the virtual machine. start recycle-process. -> name:[{0}]", vmName) );
				NotifyMessage(EventHistoryLevel.Information, Resources.EXCUTE_RECYCLE_REPLICA, vmName);
				if (RecycleReplicaVM(vms))
				{
					ProgressPercentage = 100;
					return;
				}
				// Reached only when recycling reports failure; the message names the datastore and
				// the VM.
				throw new OperationException(string.Format(Resources.ERROR_RECYCLE_REPLICA, Datastore.Name, vmName));
			}

			XenOperation.Debug.Log( string.Format( "CreateReplicaVM start. -> Name:[{0}]", Machine.Name ) );
			NotifyMessage( EventHistoryLevel.Information, Resources.START_CREATE_REPLICA_VM, Machine.Name );
            base.WorkerImpl();
            XenOperation.Debug.Log( string.Format( "CreateReplicaVM end. -> Name:[{0}]", Machine.Name ) );
		}
	}
}
