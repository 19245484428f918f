/*
 * Moves a virtual machine to another host, another datastore, or both, choosing between vMotion,
 * storage vMotion and a combined relocation. WorkerImpl first resolves the machine, the source and
 * destination hosts, the resource pools and the destination datastore into fields.
 * ValidateAndSelectMigration then sets the three isNeed flags, the machine is optionally shut
 * down, and MigrateVirtualMachine runs the selected steps before the configuration database is
 * updated. The flag methods must run in the order ValidateAndSelectMigration calls them, because
 * each reads flags the previous one set. isPowerOn treats a machine that is about to be shut down
 * as already off.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware {
	public class MoveVM : EntityOperation, IMoveVM {

		private const int TIMEOUT = 1800;

		private Model.Machine targetVM;
		public Model.Machine VM
		{
			get { return targetVM; }
		}

		private Model.Manager destEsx;
		public Model.Manager VMServerManager
		{
			get { return destEsx; }
		}

		private Model.Machine destEsxMachine;
		public Model.Machine VMServerMachine
		{
			get { return destEsxMachine; }
		}

		private Model.DiskPartition datastore;
		public Model.DiskPartition Datastore
		{
			get { return datastore; }
		}

		private bool withShutdown;
		public bool WithShutdown
		{
			get { return withShutdown; }
		}

		private bool onlySystemDisk;
		public bool OnlySystemDisk
		{
			get { return onlySystemDisk; }
		}

		public MoveVM(Model.Manager manager,
			Model.Machine vm,
			Model.Manager vmServerManager,
			Model.Machine vmServerMachine,
			Model.DiskPartition datastore,
			bool withShutdown, bool onlySystemDisk)
			: base(manager, VMwareOperation.GetTimeout("Move", TIMEOUT))
		{
			this.targetVM = vm;
			this.destEsx = vmServerManager;
			this.destEsxMachine = vmServerMachine;
			this.datastore = datastore;
			this.withShutdown = withShutdown;
			this.onlySystemDisk = onlySystemDisk;
		}




		/// <summary>
		/// Migration flags: storage vMotion alone for a datastore change, vMotion alone for a host
		/// change, or one relocation that does both; after CorrectIsNeedFlag a true combined flag
		/// leaves the other two false.
		/// </summary>
		private bool isNeedStorageVMotion;
		private bool isNeedVmotion;
		private bool isNeedVmotionWithStorageVMotion;

		/// <summary>
		/// Also reports false while target has not yet been resolved by WorkerImpl.
		/// </summary>
		private bool isPowerOn
		{// WithShutdown=trueの場合、電源OFFに変更するので、PowerOnではないと判断する
			get
			{
				if (target == null)
				{
					return false;
				}

				if (WithShutdown)
				{
					return false;
				}

				return target.PowerState == VimApi.VirtualMachinePowerState.poweredOn;
			}
		}

		/// <summary>
		/// Resolved at the start of WorkerImpl and read by the validation and migration helpers, so
		/// those must not run before it is set.
		/// </summary>
		private VirtualMachine target;

		private HostSystem srcHostSystem;
		private ResourcePool srcResourcePool;

		private HostSystem dstHostSystem;
		private ResourcePool dstResourcePool;

		/// <summary>
		/// Destination datastore for the machine's files as chosen by GetDstDatastore; null means
		/// no datastore change, and InitIsNeedFalg only requests storage vMotion when it is
		/// non-null.
		/// </summary>
		private Datastore dstDatastoreWithVmx;

		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called");

			var conn = GetConnection(Manager);
			base.ProgressPercentage = 5;

			// vm

			target = FindVirtualMachine(conn, this.targetVM);
			target.RefreshAll();

			// srcHostSystem

			srcHostSystem = target.GetAssociatedHost();
			srcHostSystem.RefreshName();
			srcHostSystem.RefreshCapability(); // vMotionの可否の判定時に使用する。
			CheckSourceHostConnection(srcHostSystem);

			// srcResourcePool

			{
				var rp = target.Pool;
				srcResourcePool = new ResourcePool(conn, rp);
			}

			// リソースプールの階層を保存する。同じ名前のリソースプールを作成するために使用する。
			var srcResourcePoolStack = target.GetResourcePoolStack();

			// destEsx

			dstHostSystem = FindHostSystem(conn, this.destEsx);
			dstHostSystem.RefreshName();
			dstHostSystem.RefreshCapability(); // vMotionの可否の判定時に使用する。

			// destEsxのresourcepool

			var computeResource = FindComputeResource(conn, dstHostSystem);
			computeResource.RefreshRootPool();


			dstResourcePool = null;

			// Only OperationException is absorbed here; any other exception from the lookup still
			// aborts the move.
			try
			{
				// 同じ名前のリソースプールを作成するために渡す。
				dstResourcePool = FindCorrespondByName(conn, computeResource, srcResourcePoolStack);
			}
			catch (OperationException opex)
			{
				VMwareOperation.Trace.Log(opex.Message);

				// 作成できないので、ルートプールに設定する。
				dstResourcePool = new ResourcePool(conn, computeResource.RootPool);
			}

			// 移動先のデータストア

			dstDatastoreWithVmx = GetDstDatastore();
			if (dstDatastoreWithVmx != null)
			{
				// The refreshed summary supplies the datastore name used in the access errors
				// raised by CheckRelocateStatus.
				dstDatastoreWithVmx.RefreshSummary();
			}

			base.ProgressPercentage = 20;

			// ストレージVMotion,VMotion,同時実行有無の必要性の判定
			ValidateAndSelectMigration();

			// 仮想マシン停止
			if (WithShutdown == true && target.PowerState == VimApi.VirtualMachinePowerState.poweredOn)
			{
				// 管理系ノードか
				if (CheckMachineSubTypeIsMgmt(VM) == false)
				{
					// 管理系のノードではないため、処理を抜ける
					throw new OperationException(
						string.Format(Resource.NotSuportVm, VM.Name));
				}

				// ProgressPercentageの更新間隔を長くする。（停止時間が長いため）
				ProgressLimit = 40;   // ->50% +10%

				// 当該仮想サーバのポリシー認識に関わる情報をすべて「無効」に(メンテナンス中を指定)
				DbUtil.UpdateEventPolicyStatus(VM, EventPolicyStatus.MaintenanceMode, EventPolicyStatus.Valid);

				// A null task means there is nothing to wait on here; either way the following
				// wait blocks until the machine reports poweredOff.
				Task taskWaitFor = target.TryShutdownAndPowerOff();
				if (taskWaitFor != null)
				{
					WaitFor(taskWaitFor, ExpectedPowerOff);
				}
				WaitFor(target, VimApi.VirtualMachinePowerState.poweredOff);
				// Refreshing the state makes the ISO check below see the machine as off, so it
				// skips the unmount.
				target.RefreshPowerState();

				// 当該仮想サーバの情報の更新
				DbUtil.UpdateMachineStatus(VM, PowerStatus.Off, OperatingSystemStatus.Alive);

				// ProgressPercentageの更新間隔を元に戻す。
				base.ProgressPercentage = 40;   // ->40% +10%
			}

			// 移動元がpowerOnの場合は
			// 共有されていないISOをアンマウントしてから移動する
			if (target.PowerState == VimApi.VirtualMachinePowerState.poweredOn)
			{
				UnmountUnSharedIso(target, dstHostSystem);
			}

			// 仮想マシンの移動
			base.ProgressPercentage = 40;
			// The CMDB update depends on the migration having completed, and the datastore lookup
			// after it uses the datastore chosen earlier.
			MigrateVirtualMachine();
			UpdateCmdb();

			// 最新の状態でDatastoreを取得しなおす
			datastore = GetDiskPartition(dstDatastoreWithVmx);

			// done
			base.ProgressPercentage = 100;
			VMwareOperation.Trace.Log("ok");
		}

		/// <summary>
		///  Vmx配置データストアの情報をPartitionクラスへ変更して取得する
		/// </summary>
		private Model.DiskPartition GetDiskPartition(Datastore ds)
		{
			// A datastore given by the caller is returned unchanged, and null is returned when
			// none was given and none was chosen. Only a datastore picked by the recommender is
			// looked up by name among the destination machine's partitions.
			if (ds == null || this.datastore != null)
			{
				return this.datastore;
			}

			try
			{
				// ESXに含まれるデータストアから、ds.DatastoreInfo.nameと一致するデータストアを取得する。
				List<Model.DiskPartition> partitions = DbUtil.GetPartitions(destEsxMachine, ds.DatastoreInfo.name);
				// When several partitions share the name, the first is taken; with no match or a
				// lookup exception the field's current value is returned.
				if (partitions.Count != 0)
				{
					return partitions[0];
				}
			}
			catch (Exception)
			{
				return this.datastore;
			}
			return this.datastore;
		}

		private Datastore GetDstDatastore()
		{
			// A caller-named datastore is looked up on the destination host and returned unless
			// every datastore the machine now uses is the same physical store. Example: a machine
			// on stores A and B asked to move to A still returns A, because B differs; a machine
			// only on A returns null.
			if (this.datastore != null)// VMが配置されているデータストア取得
			{
				Datastore[] associatedDatastores = target.GetAssociatedDatastores();
				Datastore designated = dstHostSystem.FindDatastoreByName(this.datastore.Name);
				designated.RefreshAll();

				// The associated datastores are refreshed together so their data is current before
				// the IsSame comparison.
				ManagedObjectPack datastorePack = new ManagedObjectPack(dstHostSystem.Conn);
				Array.ForEach(associatedDatastores, datastorePack.Add);
				datastorePack.RefreshAll();

				//データストアが物理的に同一の場場合は、null（移動不要）
				if (Array.Exists(associatedDatastores, targetDs => !VMware.Datastore.IsSame(designated, targetDs)))
				{
					return designated;
				}
				else
				{
					return null;
				}
			}
			else
			{
				//ディスクのサイズが最大のデータストア（ただし、共有かつ、仮想マシンが配置可能なもの）
				DatastoreRecommender recommend = new DatastoreRecommender(VMServerMachine, dstHostSystem, target, false, true);
				var dstDatastore = recommend.GetRecommendDatastore();

				return dstDatastore;
			}
		}

		/// <summary>
		/// Flags start from what was requested. They are then rejected or rewritten for
		/// cross-datacenter cases, checked against host capabilities and access, and finally
		/// collapsed when the combined path is chosen. While the combined flag stays false, vMotion
		/// and storage vMotion can both remain set and run as two separate steps.
		/// </summary>
		private void ValidateAndSelectMigration()
		{
			// 初期化
			InitIsNeedFalg();

			// 判定処理
			CheckAndCorrentIsNeedFlag();

			CheckMigrateStatus();
			CheckRelocateStatus();
			CorrectIsNeedFlag();
		}

		/// <summary>
		/// Example: a running machine moving to a new host and a new datastore, where either host
		/// lacks combined support, ends with storage and vMotion true and combined false.
		/// </summary>
		private void InitIsNeedFalg()
		{
			if (dstDatastoreWithVmx != null)
				isNeedStorageVMotion = true;

			// Hosts are compared by managed object reference, so a move to the same host leaves
			// vMotion unset.
			if (!srcHostSystem.MorEquals(dstHostSystem.Self))
				isNeedVmotion = true;

			// 持っている情報的に同時に起動するしかない場合
			if (isNeedStorageVMotion && isNeedVmotion)
			{
				isNeedVmotionWithStorageVMotion = true;
			}

			if (isPowerOn)
			{// PowerOn状態(WithShutdown=trueの場合は、電源OFFに変更するので、PowerOnではないと判断する。)

				// VMotionWithStorageVmotionは、接続しているVMServerと配置先のVMServerでVMotionWithStorageVmotionがサポートしていない場合に
				// Vmotionは無効、StorageVmotionを有効にする。
				if (!srcHostSystem.Capability.vmotionWithStorageVMotionSupported
					|| !dstHostSystem.Capability.vmotionWithStorageVMotionSupported)
				{
					isNeedVmotionWithStorageVMotion = false;
				}
			}
		}

		/// <summary>
		/// Across datacenters, linked-clone and replica machines are refused any move when
		/// ValidateManagerVersion50Under is false. A running machine is refused any
		/// cross-datacenter move. A powered-off host change is turned into a combined relocation.
		/// </summary>
		private void CheckAndCorrentIsNeedFlag()
		{
			bool isInSameDatacenter = dstHostSystem.InSameDatacenter(target);

			if (isInSameDatacenter == false
				&& DbUtil.IsDiffVirtualMachine(targetVM) // DBの設定がLV構成の可能性
				&& !target.Conn.ValidateManagerVersion50Under(target.Conn.ServiceContent.about))
			{
				if (isNeedStorageVMotion || isNeedVmotion || isNeedVmotionWithStorageVMotion)
				{
					throw new Provider.OperationException(string.Format(Resource.TaltanorLinkedVM, target.Name));
				}
			}

			if (isInSameDatacenter == false
				&& DbUtil.IsDiffCloneReplica(targetVM) // DBの設定がクローン構成の可能性
				&& !target.Conn.ValidateManagerVersion50Under(target.Conn.ServiceContent.about))
			{
				if (isNeedStorageVMotion || isNeedVmotion || isNeedVmotionWithStorageVMotion)
				{
					throw new Provider.OperationException(string.Format(Resource.TaltanorReplicaVM, target.Name));
				}
			}

			if (isInSameDatacenter == false
				&& isPowerOn)
			{// 別のデータセンターを越えた場合
				// 電源ONの場合、他のデータセンターのデータストアに配置するのは保証できないので
				// 拒絶する。
				if (isNeedStorageVMotion || isNeedVmotion || isNeedVmotionWithStorageVMotion)
				{
					throw new NotSupportedException(Resource.CanNotMoveOverDatacenterWithPowerOn);
				}
			}

			// Example: a powered-off machine moving only its host into another datacenter becomes
			// a combined relocation with dstDatastoreWithVmx null, so MigrateVirtualMachine builds
			// a MigrateRelocateSpec.
			if (isInSameDatacenter == false
				&& !isPowerOn
				&& isNeedVmotion)
			{
				isNeedVmotion = false;
				isNeedStorageVMotion = true;
				isNeedVmotionWithStorageVMotion = true;
			}
		}

		/// <summary>
		/// A required vMotion of a running machine needs vmotionSupported on both hosts; the source
		/// is checked first, so its name is reported when both lack support.
		/// </summary>
		private void CheckMigrateStatus()
		{
			if (!isNeedVmotion)
			{
				return;
			}

			if (isPowerOn)
			{// PowerOn状態(WithShutdown=trueの場合は、電源OFFに変更するので、PowerOnではないと判断する。)

				if (!srcHostSystem.Capability.vmotionSupported)
				{
					throw new Provider.OperationException(
						string.Format(Resource.VMServerNotSupportedVMotion, srcHostSystem.Name));
				}

				if (!dstHostSystem.Capability.vmotionSupported)
				{
					throw new Provider.OperationException(
						string.Format(Resource.VMServerNotSupportedVMotion, dstHostSystem.Name));
				}
			}
		}

		/// <summary>
		/// Runs only when a datastore change is planned. RDM checks depend on the manager version
		/// and OnlySystemDisk, and a chosen destination datastore rules out replica and linked
		/// machines. For a running machine moving storage outside the combined path, the host
		/// access checks below apply.
		/// </summary>
		private void CheckRelocateStatus()
		{
			if (!isNeedStorageVMotion && !isNeedVmotionWithStorageVMotion)
			{
				return;
			}

			if (!isPowerOn && !OnlySystemDisk
				&& target.Conn.ValidateManagerVersion50Under(target.Conn.ServiceContent.about)) //Vspehere-55まで
			{
				CheckRdm(target);
			}

			if (target.Conn.ValidateManagerVersion50Under(target.Conn.ServiceContent.about)
				&& !OnlySystemDisk //Vspehere-55まで
				&& !isNeedVmotion && srcHostSystem.MorEquals(dstHostSystem.Self))
			{
				CheckRdm(target);
			}

			if (dstDatastoreWithVmx != null)
			{
				if (DbUtil.IsDiffCloneReplica(targetVM))
				{
					throw new NotSupportedException(
						string.Format(Resource.TaltanorReplicaVM, targetVM.Name));
				}

				if (DbUtil.IsDiffVirtualMachine(targetVM))
				{
					throw new NotSupportedException(
						string.Format(Resource.TaltanorLinkedVM, targetVM.Name));
				}
			}

			if (isPowerOn)
			{// PowerOn状態

				//VMotionを行わないでストレージVMotionを行う場合、ソースホストが
				//ターゲットデータストアへアクセス可能であることを
				//確認する。

				if (!isNeedVmotionWithStorageVMotion
					&& isNeedStorageVMotion
					&& (!srcHostSystem.HasDatastore(dstDatastoreWithVmx)))
				{
					throw new Provider.OperationException(
						string.Format(Resource.VMServerCannotAccessDatastore,
							srcHostSystem.Name,
							dstDatastoreWithVmx.Summary.name));
				}
				// ExtendedDiskについて


				// VMotionを行わないでストレージVMotionを行う場合、配置先のホストが
				// 拡張ディスク以外のターゲットデータストアへアクセス可能であることを
				// 確認する。
				if (OnlySystemDisk
					&& !isNeedVmotionWithStorageVMotion
					&& isNeedStorageVMotion)
				{
					IEnumerable<VimApi.VirtualDisk> disks = target.GetVirtualDevicesWithoutSnapshot<VimApi.VirtualDisk>();

					foreach (var disk in disks)
					{
						if (VirtualDiskObject.GetDiskType(disk, target, false) == DiskType.ExtendedDisk)
						{// 拡張ディスクは除く
							continue;
						}

						// プライマリ データストア上の仮想マシンのレイアウトへのパス。
						var fileBacking = disk.backing as VimApi.VirtualDeviceFileBackingInfo;
						// Disks without a datastore file backing are not checked.
						if (fileBacking == null || fileBacking.datastore == null)
						{
							continue;
						}

						// The check uses the disk's current datastore, not the destination one.
						var datastore = new Datastore(dstHostSystem.Conn, fileBacking.datastore);
						datastore.RefreshAll();
						if (!dstHostSystem.HasDatastore(datastore))
						{
							throw new Provider.OperationException(
							string.Format(Resource.VMServerCannotAccessDatastore,
								dstHostSystem.Name,
								datastore.Summary.name));
						}
					}
				}
			}
		}

		// ストレージVMotionとVMotionの同時実行が必要かの有無の判定
		private void CorrectIsNeedFlag()
		{
			if (!isNeedVmotionWithStorageVMotion)
			{
				return;
			}

			// ユーザが指定した値を上書きしてしまうが、ストレージやホストが
			// 指定していないデータストアやホストへの移行を同時に行うために必要な処理
			isNeedStorageVMotion = false;
			isNeedVmotion = false;
		}

		/// <summary>
		/// 仮想マシンの移動。
		/// </summary>
		private void MigrateVirtualMachine()
		{
			// Up to three steps run in a fixed order, combined relocation, then storage vMotion,
			// then vMotion, each waiting for its task. Progress is still pushed to 60, 70 and 80
			// when a step is skipped.
			Task task = null;

			// Relocate(VMotionWithStorageVMotion)実行
			if (isNeedVmotionWithStorageVMotion)
			{
				// ProgressPercentageの見積もり
				ProgressLimit = 60;   // ->20% +10%

				// 指定データストアがない場合はMigrateRelocateSpecに行いVMotionを行う。
				VirtualMachineRelocateSpecBuilderParam param = null;

				// Without a destination datastore, the combined step only changes the host and the
				// resource pool.
				if (dstDatastoreWithVmx == null)
				{
					param = new MigrateRelocateSpec(dstResourcePool, dstHostSystem, target);
				}
				else
				{
					if (OnlySystemDisk)
					{
						// 拡張ディスク以外をStorageVmotionする
						param = new ConsolidateExcludeExtendedDiskRelocateSpec(dstResourcePool, dstHostSystem, dstDatastoreWithVmx, target, false);
					}
					else
					{
						// VMに所属するファイルをStorageVmotionする
						param = new ConsolidateRelocateSpec(dstResourcePool, dstHostSystem, dstDatastoreWithVmx, target, false);
					}
				}

				VMwareOperation.Trace.Log(param.ToString());

				var vmRelocateSpecBuilder = new VirtualMachineRelocateSpecBuilder(param);
				task = target.Relocate(vmRelocateSpecBuilder.Create());
				WaitFor(task);
			}
			base.ProgressPercentage = 60;   // ->60% +10%

			if (isNeedStorageVMotion)
			{
				// ProgressPercentageの見積もり
				ProgressLimit = 70;   // ->10% +10%

				VirtualMachineRelocateSpecBuilderParam param = null;

				// Storage vMotion keeps the source host and pool; any host change is left to the
				// vMotion step that follows.
				if (OnlySystemDisk)
				{
					// O_ONLYSYSTEMDEVICE指定時は拡張ディスクは共有データストアに移動しない
					param = new ConsolidateExcludeExtendedDiskRelocateSpec(srcResourcePool, srcHostSystem, dstDatastoreWithVmx, target, false);
				}
				else
				{
					param = new ConsolidateRelocateSpec(srcResourcePool, srcHostSystem, dstDatastoreWithVmx, target, false);
				}

				VMwareOperation.Trace.Log(param.ToString());

				var vmRelocateSpecBuilder = new VirtualMachineRelocateSpecBuilder(param);
				task = target.Relocate(vmRelocateSpecBuilder.Create());
				WaitFor(task);
			}
			base.ProgressPercentage = 70;   // ->70% +10%

			// VMotionが必要な場合のみMigrateを実行。

			if (isNeedVmotion)
			{
				// ProgressPercentageの見積もり
				ProgressLimit = 80;   // ->10% +10%

				VMwareOperation.Trace.Log("migrate host : " + dstHostSystem.Name);

				// Moves the machine into the pool found or created under the destination compute
				// resource, or its root pool if that failed.
				task = target.Migrate(dstResourcePool, dstHostSystem);
				WaitFor(task);
			}
			base.ProgressPercentage = 80;   // ->80% +10%
		}

		private void UpdateCmdb()
		{
			// Passes the destination manager and the model's own power and OS status with the
			// moved machine.
			UpdateCmdb(this.target, this.VM, this.destEsx, this.VM.PowerStatus, this.VM.OperatingSystemStatus);
		}
	}
}
