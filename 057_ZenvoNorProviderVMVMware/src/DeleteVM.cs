/*
 * Deletes a managed VM from vSphere and removes its CMDB and physical inventory records.
 * WorkerImpl connects and looks the VM up. If that lookup throws with force set, only the CMDB
 * records are removed. Otherwise DeleteNormalVM removes snapshots, powers the VM off when forced,
 * detaches disks, destroys the VM, removes the CMDB records and finally deletes datastore files.
 * With deleteVirtualDisk set, shared disks and disks with a storage-profile entry are detached and
 * kept out of file deletion. Without it, every virtual disk is detached and the partition list
 * stays empty. targetVM is refreshed after each change, so later steps read current device and
 * power state.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// VM使用削除
	/// </summary>
	public class DeleteVM : EntityOperation, IDeleteVM
	{
		/// <summary>
		/// 削除VM
		/// </summary>
		private Machine vm;
		
		/// <summary>
		/// デバイス削除フラグ
		/// </summary>
		private bool deleteVirtualDisk;
		
		/// <summary>
		/// 強制実行フラグ
		/// </summary>
		private bool force;

		/// <summary>
		/// 削除対象VM
		/// </summary>
		private VirtualMachine targetVM;

		/// <summary>
		/// 接続先情報
		/// </summary>
		private Connection connection;

		/// <summary>
		/// VM使用のパラメータを取得します。
		/// </summary>
		public Machine VM
		{ 
			get { return vm; }
		}

		/// <summary>
		/// VM使用のパラメータを取得します。
		/// </summary>
		public bool DeleteVirtualDisk
		{
			get { return deleteVirtualDisk; }
		}

		/// <summary>
		/// オブジェクトの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">削除VMのサーバ管理のパラメータ</param>
		/// <param name="vm">削除VM</param>
		/// <param name="deleteVirtualDisk">データストアファイル削除フラグ</param>
		public DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk) :
			this(manager, vm, deleteVirtualDisk, false)
		{
		}

		/// <summary>
		/// オブジェクトの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">削除VMのサーバ管理のパラメータ</param>
		/// <param name="vm">削除VM</param>
		/// <param name="deleteVirtualDisk">データストアファイル削除フラグ</param>
		/// <param name="force">キャッシュ情報削除フラグ</param>
		public DeleteVM (Manager manager, Machine vm, bool deleteVirtualDisk, bool force) :
			base(manager, VMwareOperation.GetTimeout("Delete", 380))
		{
			this.vm = vm;
			this.deleteVirtualDisk = deleteVirtualDisk;
			this.force = force;
		}

		/// <summary>
		/// 削除ワーカ
		/// </summary>
		protected override void WorkerImpl()
		{
			VMwareOperation.Trace.Log("called : " + VM.Name);

			// サーバ管理に紐付いている場合、VCに接続失敗したらアラートを出力して処理を中断する
			CheckManagerConnectionStatus();

			// The connection is kept in a field because DeleteNormalVM uses it again to look the
			// VM up after snapshot removal.
			this.connection = GetConnection(Manager);

			ProgressPercentage = 5;

			try
			{
				// 削除VMの検索
				this.targetVM = FindVirtualMachine(this.connection, this.VM);
			}
			catch (OperationException e)
			{
				// A failed lookup ends the operation unless force is set; with force, the VM is
				// treated as absent from vSphere and only the CMDB side is removed.
				if (force == false)
				{
					throw;
				}

				// VM情報が検索できないがforceの場合はCMDB情報のみ削除
				DateTime now = DateTime.Now;
				// now is taken before the shared VMwareMutex.Machine lock is requested, so
				// ExtendTimeout receives the moment the wait began.
				lock (VMwareMutex.Machine)
				{
					ExtendTimeout(now);
					VMwareOperation.Trace.Log(e.Message);
					CmdbUtility.DeleteVM(
						this.VM, new NotifyMessageDelegate(this.NotifyMessage));
				}

				ProgressPercentage = 100;

				VMwareOperation.Trace.Log("ok : " + VM.Name);
				return;
			}

			// Loads current state before DeleteNormalVM reads IsSnapshoted and PowerState.
			this.targetVM.RefreshAll();

			ProgressPercentage = 10;

			// 使用VM削除
			DeleteNormalVM();

			ProgressPercentage = 100;
			
			VMwareOperation.Trace.Log("ok : " + VM.Name);
		}

		/// <summary>
		/// 使用VM削除
		/// </summary>
		private void DeleteNormalVM()
		{
			VMwareOperation.Trace.Log("called NormalVM : " + VM.Name);

			//スナップショット状態である場合
			if (this.targetVM.IsSnapshoted)
			{
				//スナップショットがすべて削除されるまで待つ限界時間を設定
				ExtendTimeout(VMwareOperation.GetTimeout("DeleteSnapshot", 180));
				// After all snapshots are removed, the VM is searched again and refreshed, so
				// later device and power reads come from a fresh object.
				WaitFor(this.targetVM.RemoveAllSnapshots());
				//スナップショット削除完了
				//削除対象VMの再検索
				this.targetVM = FindVirtualMachine(this.connection, this.VM);
				this.targetVM.RefreshAll();
			}

			// 強制削除の場合は起動中のVMでも電源オフにして削除する
			if ((this.force == true) && (this.targetVM.PowerState == VirtualMachinePowerState.poweredOn))
			{
				// Only a forced delete powers off a running VM; ExpectedPowerOff is handed to
				// WaitFor along with the power-off task.
				WaitFor(this.targetVM.PowerOff(), new Func<MethodFault, bool>(ExpectedPowerOff));
				this.targetVM.RefreshAll();
			}

			DateTime now = DateTime.Now;
			List<DiskPartition> partitions;
			Dictionary<DiskPartition, DatastoreFile> pairs;
			// Detaching, destroying, partition filtering and CMDB removal all run inside one lock;
			// only the datastore file deletion runs after it is released.
			lock (VMwareMutex.Machine)
			{
				ExtendTimeout(now);

				// 物理インベントリ物理削除
				partitions = new List<DiskPartition>();
				List<DiskPartition> removed = new List<DiskPartition>();

				if (this.deleteVirtualDisk == true)
				{
					// CMDB情報からパーティション情報を取得し、仮想HDDの削除を行う
					partitions.AddRange(DbUtil.GetPartitions(this.VM));
					// removed starts with the shared partitions; RemoveSettingPartition appends
					// more, and every partition in it is later kept out of file deletion.
					removed.AddRange(DbUtil.GetSharedPartitions(partitions));
					VMwareOperation.Trace.Log("Shared Partitions : " + removed.Count);
					this.RemoveSharedPartition(removed.ToArray());
					this.RemoveSettingPartition(partitions.ToArray(), removed);
				}
				// CMDB情報を元にVMの仮想HDDオブジェクトをすべてデタッチ
				// データストアファイルはそのまま残す
				else
				{
					// With the flag off, the partition list stays empty, so GetPartitionPair
					// receives no partitions.
					this.RemoveAllVmdk();
				}

				// Destroy runs only after the active-task check and after the disks that must
				// survive have been detached.
				this.CheckNoActiveTask(this.targetVM);

				WaitFor(this.targetVM.Destroy());

				ProgressPercentage = 90;

				if (this.deleteVirtualDisk == true)
				{
					// 共有デバイスファイルはここでは削除しない
					partitions.RemoveAll(delegate(DiskPartition a)
					{
						// Matching is by Identifier. For example, partitions A, B and C with B in
						// removed leave A and C for file deletion.
						return removed.Exists(
							delegate(DiskPartition p)
							{
								return p.Identifier == a.Identifier;
							});
					});
				}

				// 不要になるSwapデバイスファイルの情報は残しておく
				// CMDB情報も物理インベントリと同時削除
			
				partitions.RemoveAll(delegate(DiskPartition a)
				{
					// Swap partitions are dropped here, so no datastore file is paired for them.
					return FileSystemType.Swap.Equals(a.FileSystem);
				});

				pairs = DbUtil.GetPartitionPair(partitions);

				CmdbUtility.DeleteVM(this.VM, new NotifyMessageDelegate(this.NotifyMessage));
			}

			// データストアファイル削除
			this.DeleteDatastoreFile(pairs);
		}

		/// <summary>
		/// 共有仮想デバイスへのデタッチ処理
		/// </summary>
		/// <param name="partitions">共有のハードディスク(クローン法面なし)</param>
		private void RemoveSharedPartition(DiskPartition[] partitions)
		{
			// Null or empty input means there is nothing shared to detach.
			if ((partitions == null) || (partitions.Length == 0))
			{
				return;
			}

			// VMが保持する仮想HDDオブジェクトを探し、削除対象である物は削除する
			VirtualDisk[] removes = GetVmdk(this.targetVM, partitions);;
			if (removes.Length != 0)
			{
				// Example: 2 shared partitions but only 1 matching disk means the inventory and
				// the VM disagree, and the deletion stops. 0 matching disks skips this block with
				// no error.
				if (partitions.Length != removes.Length)
				{
					// 物理インベントリはあるが、実際にVMの仮想HDDとして存在しない場合。
					throw new OperationException(
						string.Format(
							Resource.InvalidDB
							, this.targetVM.Name
						));
				}

				foreach (DiskPartition p in partitions)
				{
					string message =
						string.Format(
							Resource.StartDisconnectVirtualDisk
							, this.targetVM.Name
							, p.Name
						);
					this.NotifyMessage(EventHistoryLevel.Debug, message);
					VMwareOperation.Trace.Log(message);
				}

				// All matching disks are detached in one task, and the VM is refreshed so the next
				// device read sees the change.
				Task task = this.targetVM.RemoveDisk(removes);
				WaitFor(task);
				this.targetVM.RefreshAll();
			}
		}

		/// <summary>
		/// デバイスファイル情報を取得する
		/// </summary>
		/// <param name="vm">検索対象のVM</param>
		/// <param name="partitions">検索するデバイスファイルパス情報</param>
		/// <returns>見つかったデバイスファイル情報配列、見つからなかった場合は配列の数が0</returns>
		private VirtualDisk[] GetVmdk(VirtualMachine vm, DiskPartition[] partitions)
		{
			VirtualDisk[] disks = vm.GetVirtualDevices<VirtualDisk>();
			if (disks.Length == 0)
			{
				return disks;
			}

			return Array.FindAll(disks
				, delegate(VirtualDisk vDisk)
				{
					// A disk matches only when its backing is file-based with a non-empty fileName
					// that exactly equals a partition Name; other backings never match.
					if (vDisk.backing == null)
					{
						return false;
					}

				 	VirtualDeviceFileBackingInfo backing = vDisk.backing as VirtualDeviceFileBackingInfo;
					if (backing == null || string.IsNullOrEmpty(backing.fileName))
					{
						return false;
					}

					foreach (DiskPartition partition in partitions)
					{
						if (partition.Name == backing.fileName)
						{
							return true;
						}
					}
					
					return false;
				});
		}

		/// <summary>
		/// 設定用ハードディスクへのデタッチ処理
		/// </summary>
		/// <param name="all">すべての物理インベントリ情報</param>
		/// <param name="removed">物理インベントリ情報</param>
		private void RemoveSettingPartition(DiskPartition[] all, List<DiskPartition> removed)
		{
			VirtualDisk[] disks = this.targetVM.GetVirtualDevices<VirtualDisk>();
			if (disks.Length == 0)
			{
				return;
			}

			var removes = new List<VirtualDisk>();
			foreach(VirtualDisk vDisk in disks)
			{
				var filePath = VirtualDiskObject.GetDeviceFileName(vDisk);

				if (string.IsNullOrWhiteSpace(filePath))
				{
					continue;
				}

				// A disk whose file path has a storage-profile entry is detached instead of
				// deleted. Its partition, matched by exact Name, joins removed so its file
				// survives.
				if (DbUtil.GetStorageProfileByRequestedNameInRelatedTarget(filePath).Length != 0)
				{
					removes.Add(vDisk);
					var message =
						string.Format(
							Resource.NotDeleteVirtualDisk
							, filePath
						);
					this.NotifyMessage(EventHistoryLevel.Debug, message);
					VMwareOperation.Trace.Log(message);

					// 対応する物理インベントリ情報はデータストアファイル削除の対象外とする
					var partition = System.Linq.Enumerable.FirstOrDefault(all, p => string.Compare(p.Name, filePath) == 0);
					if (partition != null)
					{
						removed.Add(partition);
					}
				}
			}

			// 削除対象デバイスファイルのデタッチを実行し、完了を待ち合わせる
			if (removes.Count == 0)
			{
				return;
			}

			Task task = this.targetVM.RemoveDisk(removes.ToArray());
			WaitFor(task);
			this.targetVM.RefreshAll();
		}

		/// <summary>
		/// 仮想HDDオブジェクトをすべてデタッチ
		/// </summary>
		private void RemoveAllVmdk()
		{
			VirtualDisk[] disks = this.targetVM.GetVirtualDevices<VirtualDisk>();
			if (disks.Length == 0)
			{
				return;
			}

			foreach (VirtualDisk disk in disks)
			{
				string path = VirtualDiskObject.GetDeviceFileName(disk);

				if (string.IsNullOrEmpty(path) == false)
				{
					string message =
						string.Format(
							Resource.StartDisconnectVirtualDisk
							, this.targetVM.Name
							, path
						);
					this.NotifyMessage(EventHistoryLevel.Debug, message);
					VMwareOperation.Trace.Log(message);
				}
			}

			// Every disk is detached in one task, including disks without a file path. If any disk
			// is still attached afterwards, the operation throws before Destroy is reached.
			Task task = this.targetVM.RemoveDisk(disks);
			WaitFor(task);
			this.targetVM.RefreshAll();

			disks = targetVM.GetVirtualDevices<VirtualDisk>();
			if (disks.Length != 0)
			{
				throw new OperationException(
						string.Format(
							Resource.ExistVirtualDisk
							, this.targetVM.Name
						));
			}
		}
	}
}
