/*
 * Builds operation objects for snapshot, datastore, datastore-file, machine-status, import/export
 * and template work by pairing a target with candidate managers and a factory call. Most public
 * methods first check their required arguments. They then get candidate managers in one of two
 * ways: from the target object through GetManagerList, or, for calls keyed by a management server,
 * from the CMDB through a GetInformation overload that also resolves the machine hosting that
 * server. That list, PrioritiesVMDefault and an anonymous delegate go to CreateOperation; the
 * delegate captures the caller's arguments and forwards them, with the factory and manager it is
 * handed, to the matching factory method. GetManagerListOfTemplate and the GetInformation
 * overloads each do their DAO reads inside one CMDB transaction and wrap unexpected failures in
 * CmdbOperationException, letting ArgumentException and ThreadAbortException pass unchanged.
 */
namespace ZenvoNor.Provider {
	using System;
	using System.Collections.Generic;
	using ZenvoNor;
	using ZenvoNor.ConfigurationManagement;
	using Dao = ZenvoNor.ConfigurationManagement.Dao;
	using ZenvoNor.Model;

	/// <summary>
	/// 仮想OSリソースを操作するためのオペレーションオブジェクトを生成します。
	/// </summary>
	public static partial class OperationFactory {
		#region スナップショット操作

		/// <summary>
		/// スナップショットを削除するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <param name="snapshot">削除するスナップショットを表すオブジェクト。</param>
		/// <returns>スナップショットを削除するオペレーション オブジェクト。</returns>
		/// <remarks>
		/// <paramref name="vm" /> がテンプレートの場合には、この操作は失敗します。
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/> または <paramref name="snapshot"/>がnullである。
		/// </exception>
		public static IDeleteSnapshot DeleteSnapshot(Machine vm, Snapshot snapshot) {
			// The checks run in parameter order and before any manager lookup, so a null vm or
			// snapshot is caught here before GetManagerList or CreateOperation is reached.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(snapshot, "snapshot");
			// CreateOperation gets the managers resolved from vm, the default VM priority table
			// and a delegate; the operation itself is built only when that delegate is called with
			// a factory and a manager, reading vm and snapshot through the closure.
			return CreateOperation<IDeleteSnapshotFactory, IDeleteSnapshot>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IDeleteSnapshotFactory factory, Manager manager) {
					return factory.DeleteSnapshot(manager, vm, snapshot);
				}
			);
		}

		/// <summary>
		/// 全スナップショットを削除するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <returns>全スナップショットを削除するオペレーション オブジェクト。</returns>
		/// <remarks>
		/// <paramref name="vm" /> がテンプレートの場合には、この操作が失敗します。
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/>がnullである。
		/// </exception>
		public static IDeleteAllSnapshots DeleteAllSnapshots(Machine vm) {
			// Only vm is required here, because the delete-all call takes no snapshot and the
			// factory receives just the manager and vm.
			CheckArgumentIsNotNull(vm, "vm");
			return CreateOperation<IDeleteAllSnapshotsFactory, IDeleteAllSnapshots>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IDeleteAllSnapshotsFactory factory, Manager manager) {
					return factory.DeleteAllSnapshots(manager, vm);
				}
			);
		}

		/// <summary>
		/// スナップショットを変更するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <param name="snapshot">変更するスナップショットを表すオブジェクト。</param>
		/// <param name="newSnapshot">変更を加えたスナップショットを表すオブジェクト。</param>
		/// <returns>スナップショットを変更するオペレーション オブジェクト。</returns>
		/// <remarks>
		/// <paramref name="vm" /> がテンプレートの場合には、この操作が失敗します。
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/>、<paramref name="snapshot"/>、
		/// または<paramref name="newSnapshot"/>がnullである。
		/// </exception>
		public static IModifySnapshot ModifySnapshot(Machine vm, Snapshot snapshot, Snapshot newSnapshot) {
			// All three objects are required: snapshot names the existing entry and newSnapshot
			// carries the changed values. Both have the same type, so swapping them at a call site
			// is not caught here.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(snapshot, "snapshot");
			CheckArgumentIsNotNull(newSnapshot, "newSnapshot");
			return CreateOperation<IModifySnapshotFactory, IModifySnapshot>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IModifySnapshotFactory factory, Manager manager) {
					// Argument order to the factory is old snapshot first, then the changed one.
					return factory.ModifySnapshot(manager, vm, snapshot, newSnapshot);
				}
			);
		}

		/// <summary>
		/// 仮想OSに属するスナップショットの情報を取得するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <returns>仮想OSに属するスナップショットの情報を取得するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/> がnullである。
		/// </exception>
		public static IGetSnapshots GetSnapshots(Machine vm) {
			// Read-only counterpart of the snapshot operations above; managers are still resolved
			// from vm with the same default priorities.
			CheckArgumentIsNotNull(vm, "vm");
			return CreateOperation<IGetSnapshotsFactory, IGetSnapshots>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IGetSnapshotsFactory factory, Manager manager) {
					return factory.GetSnapshots(manager, vm);
				}
			);
		}

		/// <summary>
		/// スナップショットにより仮想マシンの状態を復旧するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <param name="snapshot">復旧するスナップショットを表すオブジェクト。</param>
		/// <returns>
		/// スナップショットにより仮想マシンの状態を復旧するオペレーション オブジェクト。
		/// </returns>
		/// <remarks>
		/// <paramref name="vm" /> がテンプレートの場合には、この操作は失敗します。
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/> または<paramref name="snapshot"/>がnullである。
		/// </exception>
		public static IRevertVM RevertVM(Machine vm, Snapshot snapshot) {
			// Same shape as DeleteSnapshot: both vm and snapshot are required, and managers come
			// from vm.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(snapshot, "snapshot");
			return CreateOperation<IRevertVMFactory, IRevertVM>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IRevertVMFactory factory, Manager manager) {
					return factory.RevertVM(manager, vm, snapshot);
				}
			);
		}
		#endregion

		#region データストア上のファイル操作

		/// <summary>
		/// データストア上のファイルの情報を取得するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServer">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastore">仮想OS管理アプリケーションが操作するデータストアを表すオブジェクト。</param>
		/// <param name="folderPath">データストア上の親フォルダのパス。</param>
		/// <returns>データストア上のファイルの情報を取得するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServer"/>または<paramref name="datastore"/>がnullである。
		/// </exception>
		public static IGetDatastoreFiles GetDatastoreFiles(Manager vmServer, DiskPartition datastore, string folderPath) {
			// folderPath is not checked, so a null or empty path reaches the factory exactly as
			// given.
			CheckArgumentIsNotNull(vmServer, "vmServer");
			CheckArgumentIsNotNull(datastore, "datastore");
			List<Manager> managerList;
			Machine vmServerMachine;
			// In one CMDB transaction, GetInformation resolves the machine that hosts vmServer and
			// the managers registered for that machine. The candidates therefore come from the
			// server's machine, not from the datastore. The machine result is not passed on by
			// this method.
			GetInformation(vmServer, out managerList, out vmServerMachine);
			return CreateOperation<IGetDatastoreFilesFactory, IGetDatastoreFiles>(
				managerList,
				PrioritiesVMDefault,
				delegate(IGetDatastoreFilesFactory factory, Manager manager) {
					// The manager chosen by CreateOperation and the caller's vmServer are passed
					// separately and need not be the same object.
					return factory.GetDatastoreFiles(manager, vmServer, datastore, folderPath);
				}
			);
		}

		/// <summary>
		/// データストア上のファイルを削除するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServer">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastore">仮想OS管理アプリケーションが操作するデータストアを表すオブジェクト。</param>
		/// <param name="folderPath">データストア上の親フォルダのパス。</param>
		/// <param name="file">データストア上に存在するファイルを表すオブジェクト。</param>
		/// <returns>データストア上のファイルを削除するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServer"/>、<paramref name="datastore"/>または
		/// <paramref name="file"/>がnullである。
		/// </exception>
		public static IDeleteDatastoreFile DeleteDatastoreFile(Manager vmServer, DiskPartition datastore, string folderPath, DatastoreFile file) {
			// file is required but folderPath is not; a null path is forwarded unchanged, as in
			// GetDatastoreFiles.
			CheckArgumentIsNotNull(vmServer, "vmServer");
			CheckArgumentIsNotNull(datastore, "datastore");
			CheckArgumentIsNotNull(file, "file");
			List<Manager> managerList;
			Machine vmServerMachine;
			GetInformation(vmServer, out managerList, out vmServerMachine);
			return CreateOperation<IDeleteDatastoreFileFactory, IDeleteDatastoreFile>(
				managerList,
				PrioritiesVMDefault,
				delegate(IDeleteDatastoreFileFactory factory, Manager manager) {
					// The factory gets both the folder path and the file object, so the file is
					// identified relative to folderPath on datastore.
					return factory.DeleteDatastoreFile(manager, vmServer, datastore, folderPath, file);
				}
			);
		}
		#endregion

		#region 仮想OS操作

		/// <summary>
		/// 仮想OSのステータスを取得するオペレーション オブジェクトの配列を取得します。
		/// </summary>
		/// <param name="scope">情報を取得するScope。</param>
		/// <param name="machines">操作対象の仮想マシン オブジェクトの集合。</param>
		/// <returns>仮想OSのステータスを取得するオペレーション オブジェクトの配列。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="machines"/>がnullである。
		/// </exception>
		public static IGetMachineStatus[] GetMachineStatus(MachineStatusScope scope, ICollection<Machine> machines) {
			// This is the only check on machines; the overload without scope reaches it by
			// forwarding, so both overloads reject a null collection here.
			CheckArgumentIsNotNull(machines, "machines");
			// Unlike the single-target methods, CreateOperations receives the whole collection and
			// GetManagerList as a method group for resolving managers from each machine. The
			// delegate is handed a machine collection rather than one machine, so one operation
			// object can cover several machines, and the result is an array.
			return CreateOperations<IGetMachineStatusFactory, IGetMachineStatus, Machine>(
				machines,
				PrioritiesVMDefault,
				GetManagerList,
				delegate(IGetMachineStatusFactory factory, Manager manager, ICollection<Machine> machineCollection) {
					// scope is captured from this call, so every operation the delegate builds
					// uses the same scope value.
					return factory.GetMachineStatus(manager, scope, machineCollection);
				}
			);
		}

		/// <summary>
		/// 仮想OSのステータスを取得するオペレーション オブジェクトの配列を取得します。
		/// </summary>
        /// <remarks>
        /// アプリケーションサーバをまたがる検索を行う場合は、取得するオペレーション オブジェクトの
        /// 量が増加した り、各Managerごとのキャッシュができなかったり、パフォーマスがでなくなる可能性がある。
        /// <seealso cref="OperationFactory.GetMachineStatus(MachineStatusScope, ICollection&lt;Machine&gt;)"/>
        /// </remarks>
		/// <param name="machines">操作対象の仮想マシン オブジェクトの集合。</param>
		/// <returns>仮想OSのステータスを取得するオペレーション オブジェクトの配列。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="machines"/>がnullである。
		/// </exception>
		public static IGetMachineStatus[] GetMachineStatus(ICollection<Machine> machines) {
			// Forwards with MachineStatusScope.All; the null check on machines happens in the
			// called overload.
			return GetMachineStatus(MachineStatusScope.All, machines);
		}

		/// <summary>
		/// 指定仮想OS上のホスト エージェントが起動完了するまで待機するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="vmServerMachine">管理対象の仮想OSの仮想マシン情報。</param>
		/// <param name="datacenter">管理対象の仮想OSが属するデータセンタのグループ情報。</param>
		/// <returns>
		/// 指定仮想OS上のホスト エージェントが起動完了するまで待機するオペレーション オブジェクト。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>、<paramref name="vmServerMachine"/>または<paramref name="datacenter"/>が
		/// nullである。
		/// </exception>
		public static IWaitForHostAgent WaitForHostAgent(Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter) {
			// All three objects are required because each is passed on to the factory.
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			CheckArgumentIsNotNull(vmServerMachine, "vmServerMachine");
			CheckArgumentIsNotNull(datacenter, "datacenter");
			// Candidate managers are looked up from datacenter, not from vmServerManager or
			// vmServerMachine; those two are only passed through to the factory.
			return CreateOperation<IWaitForHostAgentFactory, IWaitForHostAgent>(
				GetManagerList(datacenter),
				PrioritiesVMDefault,
				delegate(IWaitForHostAgentFactory factory, Manager manager) {
					return factory.WaitForHostAgent(manager, vmServerManager, vmServerMachine, datacenter);
				}
			);
		}

		/// <summary>
		/// 参照可能なメディアイメージの一覧を取得するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <returns>参照可能なメディアイメージの一覧を取得するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/>がnullである。
		/// </exception>
		public static IGetAccessibleMediaImages GetAccessibleMediaImages(Machine vm) {
			// Managers come from vm, matching the snapshot operations.
			CheckArgumentIsNotNull(vm, "vm");
			return CreateOperation<IGetAccessibleMediaImagesFactory, IGetAccessibleMediaImages>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IGetAccessibleMediaImagesFactory factory, Manager manager) {
					return factory.GetAccessibleMediaImages(manager, vm);
				}
			);
		}

		/// <summary>
		/// 仮想OSが搭載する仮想機器の定義情報を取得するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <param name="requestType">一覧に表示するリソースのタイプ。</param>
		/// <returns>仮想OSが搭載する仮想機器の定義情報を取得するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/>がnullである。
		/// </exception>
		public static IGetDeviceProfiles GetDeviceProfiles(Machine vm,ResourceType requestType) {
			// requestType is not validated here and reaches the factory as given.
			CheckArgumentIsNotNull(vm, "vm");
			return CreateOperation<IGetDeviceProfilesFactory, IGetDeviceProfiles>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IGetDeviceProfilesFactory factory, Manager manager) {
					return factory.GetDeviceProfiles(manager,vm,requestType);
				}
			);
		}
		#endregion

		#region データストア操作
		/// <summary>
		/// データストアの一覧・容量情報を取得するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <returns>データストアの一覧・容量情報を取得するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>がnullである。
		/// </exception>
		public static IGetDatastoreInfo GetDatastoreInfo(Manager vmServerManager) {
			// vmServerMachine is only declared here and is assigned by GetInformation, so a null
			// vmServerManager is rejected before any CMDB read.
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			List<Manager> managerList;
			// The CMDB lookup happens when this method is called, not when the delegate runs; the
			// delegate reuses the machine read here through the closure.
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IGetDatastoreInfoFactory, IGetDatastoreInfo>(
				managerList,
				PrioritiesVMDefault,
				delegate(IGetDatastoreInfoFactory factory, Manager manager) {
					// The factory gets the manager chosen by CreateOperation, the caller's
					// management server and the hosting machine resolved above.
					return factory.GetDatastoreInfo(
						manager,
						vmServerManager,
						vmServerMachine);
				}
			);
		}

		/// <summary>
		/// データストアの一覧・容量情報を更新するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <returns>データストアの一覧・容量情報を更新するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>がnullである。
		/// </exception>
		public static IScanDatastore ScanDatastore(Manager vmServerManager) {
			// Same lookup as GetDatastoreInfo; the two differ only in which factory method the
			// delegate calls.
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			List<Manager> managerList;
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IScanDatastoreFactory, IScanDatastore>(
				managerList,
				PrioritiesVMDefault,
				delegate(IScanDatastoreFactory factory, Manager manager) {
					return factory.ScanDatastore(
						manager,
						vmServerManager,
						vmServerMachine);
				}
			);
		}

		/// <summary>
		/// データストアを作成するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastoreInfo">作成するデータストアの情報。</param>
		/// <param name="properties">データストアの初期化パラメータ。</param>
		/// <returns>データストアを作成するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>または<paramref name="datastoreInfo"/>がnullである。
		/// </exception>
		public static ICreateDatastore CreateDatastore(Manager vmServerManager, StorageProfile datastoreInfo, CustomProperty[] properties) {
			// properties is not checked, so null or an empty array can reach the factory.
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			CheckArgumentIsNotNull(datastoreInfo, "datastoreInfo");
			List<Manager> managerList;
			// The lookup runs after both checks, so invalid arguments never open a CMDB
			// transaction.
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<ICreateDatastoreFactory, ICreateDatastore>(
				managerList,
				PrioritiesVMDefault,
				delegate(ICreateDatastoreFactory factory, Manager manager) {
					return factory.CreateDatastore(
						manager, vmServerManager, vmServerMachine,
						datastoreInfo, properties);
				}
			);
		}

		/// <summary>
		/// データストアを削除するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastore">対象のデータストアを表すオブジェクト。</param>
		/// <returns>データストアを削除するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>または<paramref name="datastore"/>がnullである。
		/// </exception>
		public static IDeleteDatastore DeleteDatastore(Manager vmServerManager, DiskPartition datastore) {
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			// The datastore is passed only to the factory; managers still come from the machine
			// hosting vmServerManager.
			CheckArgumentIsNotNull(datastore, "datastore");
			List<Manager> managerList;
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IDeleteDatastoreFactory, IDeleteDatastore>(
				managerList,
				PrioritiesVMDefault,
				delegate(IDeleteDatastoreFactory factory, Manager manager) {
					return factory.DeleteDatastore(manager, vmServerManager, vmServerMachine, datastore);
				}
			);
		}

		/// <summary>
		/// データストアをディスクから分離するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="disk">対象のディスクのボリューム情報。</param>
		/// <returns>
		/// データストアをディスクから分離するオペレーション オブジェクト。
		/// この場合、分離前にディスク上にあるデータストアの情報をセットする。
		/// このデータストアの情報は<see cref="MountDatastore"/>の引数datastoreInfoにセットできる。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>または<paramref name="disk"/>がnullである。
		/// </exception>
		public static IDetachDatastore DetachDatastore(Manager vmServerManager, DiskVolume disk) {
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			// disk is a volume rather than a partition, unlike the other datastore calls.
			CheckArgumentIsNotNull(disk, "disk");
			List<Manager> managerList;
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IDetachDatastoreFactory, IDetachDatastore>(
				managerList,
				PrioritiesVMDefault,
				delegate(IDetachDatastoreFactory factory, Manager manager) {
					// No state here links this call to MountDatastore; the caller must carry the
					// datastore information from the returned operation into that method's
					// datastoreInfo.
					return factory.DetachDatastore(manager, vmServerManager, vmServerMachine, disk);
				}
			);
		}

		/// <summary>
		/// データストアのファイルシステムをマウントするオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastoreInfo">ファイルシステムをマウントするデータストアの情報。</param>
		/// <returns>データストアのファイルシステムをマウントするオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>または<paramref name="datastoreInfo"/>がnullである。
		/// </exception>
		public static IMountDatastore MountDatastore(Manager vmServerManager, StorageProfile datastoreInfo) {
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			// datastoreInfo has the same type as in CreateDatastore, so a value from either source
			// can be passed here.
			CheckArgumentIsNotNull(datastoreInfo, "datastoreInfo");
			List<Manager> managerList;
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IMountDatastoreFactory, IMountDatastore>(
				managerList,
				PrioritiesVMDefault,
				delegate(IMountDatastoreFactory factory, Manager manager) {
					return factory.MountDatastore(manager, vmServerManager, vmServerMachine, datastoreInfo);
				}
			);
		}

		/// <summary>
		/// データストアのファイルシステムをアンマウントするオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vmServerManager">仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastore">ファイルシステムをアンマウントするデータストアの情報。</param>
		/// <returns>
		/// データストアのファイルシステムをアンマウントするオペレーション オブジェクト。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vmServerManager"/>または<paramref name="datastore"/>がnullである。
		/// </exception>
		public static IUnmountDatastore UnmountDatastore(Manager vmServerManager, DiskPartition datastore) {
			Machine vmServerMachine;
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
			CheckArgumentIsNotNull(datastore, "datastore");
			List<Manager> managerList;
			// Same lookup and capture pattern as DeleteDatastore; only the factory method differs.
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IUnmountDatastoreFactory, IUnmountDatastore>(
				managerList,
				PrioritiesVMDefault,
				delegate(IUnmountDatastoreFactory factory, Manager manager) {
					return factory.UnmountDatastore(manager, vmServerManager, vmServerMachine, datastore);
				}
			);
		}

		/// <summary>
		/// 仮想マシンの変換形式の情報を取得するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="machine">操作対象としての仮想マシン オブジェクト。</param>
		/// <returns>
		/// 仮想マシンの変換形式の情報を取得するオペレーション オブジェクト。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="machine"/> がnullである。
		/// </exception>
		public static IGetVirtualMachineFormat GetVirtualMachineFormat(Machine machine) {
			// Managers are resolved from the machine itself, as in the snapshot operations.
			CheckArgumentIsNotNull(machine, "machine");
			return CreateOperation<IGetVirtualMachineFormatFactory, IGetVirtualMachineFormat>(
				GetManagerList(machine),
				PrioritiesVMDefault,
				delegate(IGetVirtualMachineFormatFactory factory, Manager manager) {
					return factory.GetVirtualMachineFormat(manager, machine);
				}
			);
		}

		/// <summary>
		/// 他の仮想OS形式から仮想マシン ファイルを取り込み、仮想OSを作成するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">作成する仮想OSを表すオブジェクト。</param>
		/// <param name="contents">取り込み元の仮想マシン ディレクトリ</param>
		/// <param name="machineProfile">仮想マシンの定義情報。</param>
		/// <param name="customProfile">OS毎に異なるパラメタの定義情報。</param>
		/// <param name="vmServerManager">データストアが属する仮想OS管理アプリケーションの管理情報を表すオブジェクト。</param>
		/// <param name="datastore">仮想マシン ディレクトリが置かれるデータストア。</param>
		/// <returns>
		/// 他の仮想OS形式から仮想マシン ファイルを取り込み、仮想OSを作成するオペレーション オブジェクト。
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm" />、<paramref name="contents" />または<paramref name="vmServerManager"/>
		/// がnullである。
		/// </exception>
		public static IImportVM ImportVM(Machine vm, ZenvoNor.Model.DirectoryContents contents, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, DiskPartition datastore) {
			Machine vmServerMachine;
			// machineProfile, customProfile and datastore are not checked and can reach the
			// factory as null.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(contents, "contents");
			CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

			List<Manager> managerList;
			// Candidate managers come from the machine hosting vmServerManager, not from vm.
			GetInformation(vmServerManager, out managerList, out vmServerMachine);
			return CreateOperation<IImportVMFactory, IImportVM>(
				managerList,
				PrioritiesVMDefault,
				delegate(IImportVMFactory factory, Manager manager) {
					// Several arguments share a type (manager and vmServerManager are both
					// Manager; vm and vmServerMachine are both Machine), so a wrong order here
					// would go undetected; it must follow the factory method's parameters.
					return factory.ImportVM(manager, vm, contents, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore);
				}
			);
		}

		/// <summary>
		/// 仮想マシン ファイルを書き出すオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <param name="format"> 変換したい仮想マシンの形式 </param>
		/// <param name="contents"> 変換した仮想マシンファイルを出力したいディレクトリ</param>
		/// <returns>仮想マシン ファイルを書き出すオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/>または<paramref name="format"/>または<paramref name="contents"/>がnullである。
		/// </exception>
		public static IExportVM ExportVM(Machine vm, VirtualMachineFormat  format, DirectoryContents contents, Snapshot snapshot) {
			// snapshot is not checked and is forwarded even when null.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(format, "format");
			CheckArgumentIsNotNull(contents, "contents");
			return CreateOperation<IExportVMFactory, IExportVM>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IExportVMFactory factory, Manager manager) {
					return factory.ExportVM(manager, vm, format ,contents ,snapshot);
				}
			);
		}
		/// <summary>
		/// テンプレート情報を表すオブジェクトを出力するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="template">テンプレートを表すオブジェクト。</param>
		/// <param name="format">テンプレートファイルの形式。</param>
		/// <param name="contents">テンプレートファイルの変換データ出力先。</param>
		/// <returns>テンプレート情報を表すオブジェクトを出力するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="template"/>、<paramref name="format"/>または<paramref name="contents"/>がnullである。
		/// </exception>
		public static IExportTemplate ExportTemplate(Scenario template, VirtualMachineFormat format, DirectoryContents contents) {
			CheckArgumentIsNotNull(template, "template");
			CheckArgumentIsNotNull(format, "format");
			CheckArgumentIsNotNull(contents, "contents");
			// Managers are resolved from the template object rather than from a machine.
			return CreateOperation<IExportTemplateFactory, IExportTemplate>(
				GetManagerList(template),
				PrioritiesVMDefault,
				delegate(IExportTemplateFactory factory, Manager manager) {
					return factory.ExportTemplate(manager, template, format, contents);
				}
			);
		}

		/// <summary>
		/// 仮想マシンをテンプレートに変換するオペレーション オブジェクトを取得します。
		/// </summary>
		/// <param name="vm">操作対象としての仮想マシン オブジェクト。</param>
		/// <param name="template">仮想マシンを変換するテンプレートのデータオブジェクト。</param>
		/// <param name="customProfile">OS毎に異なるパラメタの定義情報。</param>
		/// <returns>仮想マシンをテンプレートに変換するオペレーション オブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="vm"/>または<paramref name="template"/>がnullである。
		/// </exception>
		public static IConvertToTemplate ConvertToTemplate(Machine vm, Scenario template, CustomProfile customProfile) {
			// customProfile is not checked and may reach the factory as null.
			CheckArgumentIsNotNull(vm, "vm");
			CheckArgumentIsNotNull(template, "template");
			return CreateOperation<IConvertToTemplateFactory, IConvertToTemplate>(
				GetManagerList(vm),
				PrioritiesVMDefault,
				delegate(IConvertToTemplateFactory factory, Manager manager) {
					return factory.ConvertToTemplate(manager, vm, template, customProfile);
				}
			);
		}
		#endregion

		/// <summary>
		/// Unlike the other methods, this uses a CreateOperation overload with no manager list or
		/// priorities, and the delegate receives only a factory, so the job reference alone carries
		/// what the operation needs.
		/// </summary>
		public static IWaitForJobComplete WaitForJobComplete(JobReference reference) {
			CheckArgumentIsNotNull(reference, "reference");
			return CreateOperation<IWaitForJobCompleteFactory, IWaitForJobComplete>(
				delegate(IWaitForJobCompleteFactory factory) {
					return factory.WaitForJobComplete(reference);
				}
			);
		}

		#region Private Methods
		/// <summary>
		/// Collects the template's managers, plus the managers of each machine those managers are
		/// installed on, inside one CMDB transaction.
		/// </summary>
		private static List<Manager> GetManagerListOfTemplate(Scenario template) {
			try {
				// The using block disposes the transaction after the return value is built, and
				// also when a read throws.
				using (Transaction transaction = Cmdb.Default.GetTransaction()) {
					return GetManagers(
						template,
						transaction.GetDao<Dao.Manager>(),
						transaction.GetDao<Dao.Machine>());
				}
			}
			catch(ArgumentException) {
				// ArgumentException, including ArgumentNullException, is rethrown unchanged so
				// callers see an argument error rather than a CMDB failure.
				throw;
			}
			catch(System.Threading.ThreadAbortException) {
				// ThreadAbortException is kept out of the wrapper so a thread abort is not
				// reported as a CMDB error.
				throw;
			}
			catch(Exception ex) {
				// Any other failure is wrapped in CmdbOperationException built from the original.
				// This general clause must stay after the two pass-through clauses.
				throw new CmdbOperationException(ex);
			}
		}

		/// <summary>
		/// Resolves the machine hosting vmServerManager and that machine's managers from the same
		/// transaction.
		/// </summary>
		private static void GetInformation(Manager vmServerManager, out List<Manager> managerList, out Machine vmServerMachine) {
			try {
				using (Transaction transaction = Cmdb.Default.GetTransaction()) {
					// The machine must be read first, because the manager query below is keyed by
					// it.
					vmServerMachine = GetVMServerMachine(vmServerManager, transaction.GetDao<Dao.Machine>());
					managerList = GetManagers(vmServerMachine, transaction.GetDao<Dao.Manager>());
				}
			}
			catch(ArgumentException) {
				throw;
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(Exception ex) {
				throw new CmdbOperationException(ex);
			}
		}

		/// <summary>
		/// Like the previous overload, but vm also takes part in choosing managers, through a
		/// GetManagers overload that takes the VM, the server manager and its machine.
		/// </summary>
		private static void GetInformation(Machine vm, Manager vmServerManager, out List<Manager> managerList, out Machine vmServerMachine) {
			try {
				using (Transaction transaction = Cmdb.Default.GetTransaction()) {
					// The server machine is read before the manager query so it can be passed in.
					vmServerMachine = GetVMServerMachine(vmServerManager, transaction.GetDao<Dao.Machine>());
					managerList = GetManagers(
						vm,
						vmServerManager, vmServerMachine,
						transaction.GetDao<Dao.Manager>());
				}
			}
			catch(ArgumentException) {
				throw;
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(Exception ex) {
				throw new CmdbOperationException(ex);
			}
		}

		/// <summary>
		/// Takes the managers of vm and picks the first whose installation machine exists and is a
		/// VM server. If none qualifies, both out values are null while managerList stays filled.
		/// </summary>
		private static void GetInformation(Machine vm, out List<Manager> managerList, out Manager vmServerManager, out Machine vmServerMachine) {
			try {
				using (Transaction transaction = Cmdb.Default.GetTransaction()) {
					// managerList is assigned before the loop, so it is already set on both the
					// early-return path and the fall-through path.
					managerList = GetManagers(vm, transaction.GetDao<Dao.Manager>());

					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
					// Example: managers A (no installation machine), B (installed on a plain
					// machine M) and C (installed on server S) give vmServerManager C and
					// vmServerMachine S, while managerList still holds A, B and C.
					foreach (Manager manager in managerList) {
						// Guid.Empty marks a manager with no installation machine, and the machine
						// read is skipped.
						if (manager.InstalledMachineId != Guid.Empty) {
							vmServerMachine = machineDao.Read(manager.InstalledMachineId);
							// A missing or non-server machine moves on to the next manager;
							// vmServerMachine may meanwhile hold a non-server machine.
							if (vmServerMachine != null && IsVMServer(vmServerMachine)) {
								vmServerManager = manager;
								// Returning from inside the using block still disposes the
								// transaction.
								return;
							}
						}
					}
					// Reached only when no manager qualifies. Both out parameters must be assigned
					// on this path, and the reset clears any non-server machine read in the loop.
					vmServerManager = null;
					vmServerMachine = null;
				}
			}
			catch(ArgumentException) {
				throw;
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(Exception ex) {
				throw new CmdbOperationException(ex);
			}
		}

		/// <summary>
		/// Template variant: one manager DAO and one machine DAO are fetched and shared by both
		/// reads.
		/// </summary>
		private static void GetInformation(Scenario template, Manager vmServerManager, out List<Manager> managerList, out Machine vmServerMachine) {
			try {
				using (Transaction transaction = Cmdb.Default.GetTransaction()) {
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
					vmServerMachine = GetVMServerMachine(vmServerManager, machineDao);
					// This GetManagers overload takes the template, the server manager, its
					// machine and both DAOs.
					managerList = GetManagers(
						template,
						vmServerManager, vmServerMachine,
						managerDao, machineDao);
				}
			}
			catch(ArgumentException) {
				throw;
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(Exception ex) {
				throw new CmdbOperationException(ex);
			}
		}

		/// <summary>
		/// Same as the previous template overload, but it also returns the template's master VM
		/// from the same transaction.
		/// </summary>
		private static void GetInformation(
			Scenario template, Manager vmServerManager,
			out List<Manager> managerList, out Machine sourceVM, out Machine vmServerMachine) {
			try {
				using (Transaction transaction = Cmdb.Default.GetTransaction()) {
					Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
					Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
					// The master VM is read first; if that read throws, the later reads do not run
					// and the error goes through the catch clauses below.
					sourceVM = GetMasterVM(template, machineDao);
					vmServerMachine = GetVMServerMachine(vmServerManager, machineDao);
					managerList = GetManagers(
						template,
						vmServerManager, vmServerMachine,
						managerDao, machineDao);
				}
			}
			catch(ArgumentException) {
				throw;
			}
			catch(System.Threading.ThreadAbortException) {
				throw;
			}
			catch(Exception ex) {
				throw new CmdbOperationException(ex);
			}
		}

		/// <summary>
		/// Building a new list enumerates the DAO result at once, while the caller's transaction is
		/// still open, so the returned list does not depend on the DAO after disposal.
		/// </summary>
		private static List<Manager> GetManagers(Machine machine, Dao.Manager managerDao) {
			return new List<Manager>(managerDao.Enumerate(machine));
		}

		/// <summary>
		/// Merges the template's managers with the managers of each machine those managers are
		/// installed on, keyed by Identifier.
		/// </summary>
		private static List<Manager> GetManagers(Scenario template, Dao.Manager managerDao, Dao.Machine machineDao) {
			Dictionary<Guid, Manager> managers = new Dictionary<Guid, Manager>();
			foreach (Manager manager in managerDao.Enumerate(template)) {
				// Indexer assignment replaces an entry with the same Identifier instead of
				// throwing as Add would. Add would throw an ArgumentException, which the callers'
				// catch clauses would pass through as if it were an argument error.
				managers[manager.Identifier] = manager;
				if (manager.InstalledMachineId != Guid.Empty) {
					// A manager with no installation machine, or one whose machine is not found,
					// contributes only itself.
					Machine vmServerMachine = machineDao.Read(manager.InstalledMachineId);
					if (vmServerMachine !=null) {
						// Example: template managers T1 (installed on host H) and T2 (none), with
						// H's managers T1 and H1, give T1, T2 and H1, each Identifier once.
						foreach (Manager vmServerManager in managerDao.Enumerate(vmServerMachine)) {
							managers[vmServerManager.Identifier] = vmServerManager;
						}
					}
				}
			}
			// The list follows the dictionary's value order, which is not guaranteed to match the
			// order in which managers were enumerated.
			return new List<Manager>(managers.Values);
		}
		#endregion
	}
}
