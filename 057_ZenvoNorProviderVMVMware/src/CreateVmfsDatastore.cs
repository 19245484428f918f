/*
 * Creates a VMFS datastore on a single unused LUN of one host. CreateCreateDatastoreSpec fills the
 * inherited spec from DatastoreInfo and adds a SCSI LUN address when one is known.
 * CreateDatastoreImpl then validates in order: no datastore with the same name, exactly one
 * matching disk after a storage refresh, no RDM partition recorded for it, and presence in the
 * host's VMFS-available disks. Only then does it take the first create option for the LUN, merge
 * it with the spec, wait for pending tasks, create the datastore and refresh the storage system.
 */
namespace ZenvoNor.Provider.VM.VMware
{
	using System;

	using ZenvoNor.Model;
	using ZenvoNor.Provider;
	using VimApi;

	/// <summary>
	/// VMFSデータストアを作成するオブジェクトをアクセスするクラス。
	/// </summary>
	internal class CreateVmfsDatastore : CreateDatastore<CreateVmfsDatastoreSpec>
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="manager">操作を行う VMware vCenter Server の管理情報</param>
		/// <param name="vmServerManager">操作を実行するサーバ仮想化を収容するサーバ仮想化管理情報</param>
		/// <param name="vmServerMachine">操作を実行するサーバ仮想化を提供するサーバ仮想化情報</param>
		/// <param name="datastoreInfo">データストアの情報</param>
		/// <param name="properties">独自オペレーション属性の配列</param>
		public CreateVmfsDatastore(ZenvoNor.Model.Manager manager,
			Manager vmServerManager, Machine vmServerMachine, 
			StorageProfile datastoreInfo, CustomProperty[] properties)
			: base(manager, vmServerManager, vmServerMachine, datastoreInfo, properties)
		{
		}

		/// <summary>
		/// DatastoreSpec を生成する。
		/// </summary>
		protected override void CreateCreateDatastoreSpec()
		{
			this.spec = new CreateVmfsDatastoreSpec();
			this.spec.DatastoreName = this.DatastoreInfo.Name;
			this.spec.DevicePath = this.DatastoreInfo.DevicePath;
			this.spec.UniqueId = this.DatastoreInfo.UniqueId;
			//ESXサーバとストレージサーバ間で存在しないLUNもあるのでアドレスを指定しておく
			if ((!String.IsNullOrEmpty(this.DatastoreInfo.Address))
				|| (!String.IsNullOrEmpty(this.DatastoreInfo.ExtendedAddress)))
			{
				// Either WWN alone is enough to attach the LUN spec; IndexId becomes the LUN
				// number, and an empty WWN is copied as is.
				var lun = new ScsiLunSpec();
				lun.LunNumber = this.DatastoreInfo.IndexId;
				lun.PortWorldWideName = this.DatastoreInfo.Address;
				lun.NodeWorldWideName = this.DatastoreInfo.ExtendedAddress;
				this.spec.ScsiLun = lun;
			}
            this.spec.IormSpec = this.CreateStorageIORMConfigSpec();
		}

		/// <summary>
		/// VMFSデータストア作成メソッドをコールする
		/// </summary>
		protected override void CreateDatastoreImpl()
		{
			// FindDatastore reports absence by throwing OperationException, so reaching the next
			// line means the name is taken; other exception types propagate.
			bool isFound = false;
			try
			{
				FindDatastore(this.conn, this.DatastoreInfo.Name);
				isFound = true;
			}
			catch (OperationException) { }

			if (isFound)
			{
				throw new OperationException(String.Format(Resource.DuplicateName, this.DatastoreInfo.Name));
			}

			this.targetHost.RefreshStorage();
			var lunList = this.targetHost.FindHostScsiDisks(this.spec);
			// Zero matches and several matches both fail, so an ambiguous spec never picks one
			// disk at random.
			if (lunList.Length != 1)
			{
				throw new OperationException(String.Format(Resource.NotFoundLun, spec));
			}
			var lun = lunList[0];
			var vmwareLun = VMwareLun.Convert(lun, true);
			var partitions = DbUtil.GetPartitions(this.VMServerMachine, new string[] { vmwareLun.Model.Name });
			var rdmPartition = partitions.Find(diskPartition => DbUtil.IsRdmDiskType(diskPartition));
			if (rdmPartition != null)
			{
				throw new OperationException(String.Format(Resource.LunIsRdm, this.spec));
			}
			var availableDisks = this.targetDatastoreSystem.QueryAvailableDisksForVmfs(null);
			// A disk missing from QueryAvailableDisksForVmfs is treated as already in use and is
			// reported by its device path.
			if (!ScsiLunObject.IsContains(lun, availableDisks))
			{
				throw new OperationException(String.Format(Resource.LunAlreadyUsed, lun.devicePath));
			}
			this.ProgressPercentage = 30;

			var options = this.targetDatastoreSystem.QueryVmfsDatastoreCreateOptions(lun);
			// 標準オプション(＝LUNすべてを使用するオプション)の取得
			var createOptions = VmfsDatastoreOptionObject.FindVmfsDatastoreSpecByUuid<VmfsDatastoreCreateSpec>(options, lun);
			// Only the first option found for the LUN is used; a null or empty result aborts.
			if (createOptions == null || createOptions.Length == 0)
			{
				throw new OperationException("Internal Error. VmfsDatastoreOption");
			}

			var createSpec = VmfsDatastoreOptionObject.CreateVmfsDatastoreCreateSpec(createOptions[0].spec as VmfsDatastoreCreateSpec, this.spec);
			if (createSpec == null)
			{
				throw new OperationException("Internal Error. VmfsDatastoreCreateSpec");
			}
			this.ProgressPercentage = 50;

			// 処理中の Task が存在する場合はここで終了を待つ。
			WaitForTaskCompletion(this.targetHost, this.TimeLeft);
			this.CreateDatastore(createSpec);
			this.ProgressPercentage = 80;

			// ストレージシステムを再取得する
			RefreshStorageSystem(this.targetHost, this.targetStorageSystem);
		}

		/// <summary>
		/// CreateVmfsDatastore() で取得した情報を基に、VMFSデータストアを作成する。
		/// </summary>
		/// <param name="createSpec"></param>
		private void CreateDatastore(VmfsDatastoreCreateSpec createSpec)
		{
			// On a timeout the call hands over to WaitForCreateVmfsDatastore; other exceptions are
			// rethrown.
			try
			{
				this.targetDatastoreSystem.CreateVmfsDatastore(createSpec);
			}
			catch (VMwareDotNetTimeoutException)
			{
				WaitForCreateVmfsDatastore(this.targetHost);
			}
			catch (Exception e)
			{
				throw;
			}
		}
	}
}
