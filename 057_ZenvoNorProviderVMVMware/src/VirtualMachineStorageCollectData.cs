namespace ZenvoNor.Provider.VM.VMware
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VimApi;

	/// <summary>
	/// VM機能のSnapshot対応においては、VMの現行情報を示す Snapshot == null のもの、
	/// Snapshotを取得したときのVMの配置情報を示す Snapshot != null のものに大別でき、
	/// Snapshotに関しては、VM生成後一回目数Snapshotを取得するときに取得するベースと
	/// 2回目以降のSnapshotに大別される。
	/// また、SnapshotのIDと現行情報との紐付けは、Snapshotに対応する Config の Device 要素の
	/// Key と現行情報の Device の Key を使ってKeyの一致で判断する。
	/// 上記より、NECVMMVMが管理しているVMに関しては以下の構成となる。
	/// 親子関係	＝	Parent	＝	Config の Device の Key が 1 のものが親
	/// BACKING情報	＝	Backing	＝	VirtualEthernetCardNetworkBackingInfo (未提供),
	/// 							VirtualDiskFlatVer2BackingInfo,
	/// 							VirtualDiskRawDiskMappingVer1BackingInfo (未提供),
	/// 							VirtualDeviceDeviceBackingInfo (未提供),
	/// 							VirtualDevicePipeBackingInfo (未提供),
	/// 							VirtualDeviceRemoteDeviceBackingInfo (未提供),
	/// 							VirtualFloppyDeviceBackingInfo (未提供),
	/// 							VirtualFloppyImageBackingInfo (未提供),
	/// 							VirtualFloppyRemoteDeviceBackingInfo (未提供),
	/// 							VirtualParallelPortDeviceBackingInfo (未提供),
	/// 							VirtualParallelPortFileBackingInfo (未提供),
	/// 							VirtualPCIPassthroughDeviceBackingInfo (未提供),
	/// 							VirtualPointingDeviceBackingInfo (未提供),
	/// 							VirtualSCSIPassthroughDeviceBackingInfo (未提供),
	/// 							VirtualSerialPortDeviceBackingInfo (未提供),
	/// 							VirtualSerialPortFileBackingInfo (未提供),
	/// 							VirtualSerialPortPipeBackingInfo (未提供),
	/// 							VirtualSerialPortURIBackingInfo (未提供),
	/// 							VirtualSriovEthernetCardSriovBackingInfo (未提供),
	/// 							VirtualUSBBackingInfo (未提供),
	/// 							VirtualUSBRemoteClientBackingInfo (未提供),
	/// 							VirtualUSBRemoteHostBackingInfo (未提供)
	/// </summary>
	internal class VirtualMachineStorageCollectData
	{
		private VirtualMachine targetVm;
		private VmFileUtil vmFileUtil;
		private VirtualMachineSnapshotTreeObject[] rootSnapshots;

		/// <summary>
		/// VM現行情報の VirtualDeviceTree とVM生成後のスナップショットの VirtualDeviceTree を
		/// Dictionary として纏める。
		/// DictionaryのKeyは、その VirtualDeviceTree に該当する VirtualMachineSnapshotTreeObject
		/// </summary>
		private Dictionary<VirtualMachineSnapshotTreeObject, VirtualDeviceTree> virtualDeviceList = new Dictionary<VirtualMachineSnapshotTreeObject, VirtualDeviceTree>();

		#region "Propaty"
		/// <summary>
		/// VMオブジェクトを取得する。
		/// </summary>
		internal VirtualMachine TargetVm { get { return this.targetVm; } }
		
		/// <summary>
		/// VmFileUtil を取得する
		/// </summary>
		internal VmFileUtil VmFileUtil { get { return this.vmFileUtil; } }

		/// <summary>
		/// rootSnapshot を返す
		/// </summary>
		internal VirtualMachineSnapshotTreeObject[] RootSnapshots { get { return this.rootSnapshots; } }

		/// <summary>
		/// virtualDeviceList の要素の配列を返す
		/// </summary>
		internal VirtualDeviceTree[] VirtualDeviceTrees
		{
			get
			{
				// Copies the values so callers get a fresh array and cannot change the dictionary
				// through it.
				var list = new List<VirtualDeviceTree>(this.virtualDeviceList.Values);
				return list.ToArray();
			}
		}
		#endregion

		/// <summary>
		/// VirtualMachineStorageCollectData オブジェクトを生成する
		/// </summary>
		/// <param name="targetVm">VMオブジェクト</param>
		/// <param name="browserUtils">HostDatastoreBrowserオブジェクト</param>
		internal VirtualMachineStorageCollectData(VirtualMachine targetVm, HostDatastoreBrowserUtils browserUtils)
		{
			// Built for one VM; when the VM has no snapshot tree the constructor stops early, the
			// device dictionary stays empty and VirtualDeviceTrees is an empty array.
			this.targetVm = targetVm;
			this.vmFileUtil = new VmFileUtil(browserUtils, targetVm.LayoutEx);
			this.rootSnapshots = targetVm.VirtualMachineSnapshotTreeObjects;
			if (this.rootSnapshots == null)
				return;

			// Each root is walked recursively, so every snapshot node and the current-state node
			// (Snapshot == null) get one VirtualDeviceTree before any links are made.
			foreach (VirtualMachineSnapshotTreeObject item in this.rootSnapshots)
				CreateVirtualDeviceList(item);
			// Linking needs the whole dictionary filled first, because parent lookups search every
			// tree, not just earlier ones.
			this.CreateParentChildRelation();
		}

		/// <summary>
		/// 引数の VirtualMachineSnapshotTreeObject を KeyにしてVirtualDeviceTreeオブジェクトを
		/// virtualDeviceList に登録する
		/// </summary>
		/// <param name="node">VirtualMachineSnapshotTreeObject</param>
		private void CreateVirtualDeviceList(VirtualMachineSnapshotTreeObject node)
		{
			// A node with a snapshot is read from that snapshot's Config; a node without one
			// stands for the VM as it is now and uses the live device list.
			VirtualDeviceTree virtualDevice = (node.Snapshot != null) ?
				new VirtualDeviceTree(node.Snapshot.Config, true) :
				new VirtualDeviceTree(node.Vm.Device, false); //Sanpshot無の場合はVM現行情報
			// Dictionary.Add throws if the same snapshot node is reached twice, so the tree must
			// not share children between parents.
			this.virtualDeviceList.Add(node, virtualDevice);
			foreach (VirtualMachineSnapshotTreeObject child in node.Children)
				CreateVirtualDeviceList(child);
		}

		/// <summary>
		/// 親子関係と、スナップショットと現行情報との紐付けを行う
		/// </summary>
		private void CreateParentChildRelation()
		{
			// File-name linking runs over every tree before key-based linking, so a disk that
			// already has a parent from its parent file name keeps it.
			foreach (var item in this.virtualDeviceList)
			{
				var node = item.Key;
				var deviceTree = item.Value;
				this.CreateParentNameDeviceRelation(deviceTree);
			}
			// Second pass: only devices still without a parent are linked to the same-key device
			// of an ancestor snapshot.
			foreach (var item in this.virtualDeviceList)
			{
				var node = item.Key;
				var deviceTree = item.Value;
				this.CreateSnapshotDeviceRelation(node, deviceTree);
			}
		}

		/// <summary>
		/// 安定度変更のため、親子関係を保持している「NameDevice」から親子関係を
		/// 設定(以前はDeviceから設定していた)
		/// </summary>
		/// <param name="deviceTree"></param>
		private void CreateParentNameDeviceRelation(VirtualDeviceTree deviceTree)
		{
			// VirtualDiskFlatVer2BackingInfo
			foreach (var node in deviceTree.EnumerateVirtualDeviceTreeNodeByBacking<VirtualDiskFlatVer2BackingInfo>())
			{
				// Flat and raw-mapping disks are linked by file name; other backing types stay
				// without a parent here.
				this.CreateParentNameDeviceRelation(node);
			}
			// VirtualDiskRawDiskMappingVer1BackingInfo
			foreach (var node in deviceTree.EnumerateVirtualDeviceTreeNodeByBacking<VirtualDiskRawDiskMappingVer1BackingInfo>())
			{
				this.CreateParentNameDeviceRelation(node);
			}
		}

		/// <summary>
		/// CreateParentNameDeviceRelation(VirtualDeviceTree) から呼ばれる
		/// 親の:NameDeviceから親子関係を設定する。
		/// </summary>
		/// <param name="node"></param>
		private void CreateParentNameDeviceRelation(VirtualDeviceTreeNode node)
		{
			// A parent set earlier is kept, so running the link twice on a node does nothing.
			if (node.ParentDevice != null)
				return;
			// A disk with no parent file name is a base disk and gets no parent.
			if (String.IsNullOrEmpty(node.ParentFileName))
				return;
			var result = this.GetParentDeviceByParentFileName(node);
			if (result != null)
			{
				node.ParentDevice = result;
					return;
			}
			this.CreateDummyParentDevice(node);
		}

		/// <summary>
		/// virtualDeviceList を順番に参照し、親NameDevice のディスク名により、親子関係を設定する。
		/// 無い場合(親が起動イメージなど)は親子関係を登録しない
		/// </summary>
		/// <param name="node">Virtual Device 情報</param>
		///<returns>親子関係に設定した Virtual Device 情報</returns>
		private VirtualDeviceTreeNode GetParentDeviceByParentFileName(VirtualDeviceTreeNode node)
		{
			return GetDeviceByFileName(node.ParentFileName);
		}


		/// <summary>
		/// 引数で受けたパス名(VMDK)の情報を virtualDeviceList から検索する。
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private VirtualDeviceTreeNode GetDeviceByFileName(string fileName)
		{
			// Returns the first disk whose file name matches exactly and case-sensitively,
			// searched across all trees in dictionary order; duplicates after the first are never
			// returned.
			foreach (var item in this.virtualDeviceList)
			{
				foreach (var node in item.Value.EnumerateVirtualDeviceTreeNodeByBacking<VirtualDeviceFileBackingInfo>())
				{
					if (String.Compare(fileName, node.FileName) == 0)
						return node;
				}
			}
			return null;
		}

		/// <summary>
		/// 親スナップショットの存在しない親スナップショット情報の作成
		/// </summary>
		/// <param name="node"></param>
		private void CreateDummyParentDevice(VirtualDeviceTreeNode node)
		{
			// The dummy node keeps the child's key and controller, so later key matching treats it
			// as the same device position.
			var disk = node.Device as VirtualDisk;
			var backing = VirtualDiskObject.GetParentDeviceFileBacking(disk);
			// Stops when the backing has no parent, which ends the recursion at the base disk.
			if (backing == null)
				return;
			// A copy is changed, so the child disk's own object keeps its backing.
			var parent = VirtualDiskObject.Copy(disk);
			parent.key = disk.key;
			parent.deviceInfo = disk.deviceInfo;
			parent.backing = backing;
			var dummyNode = new VirtualDeviceTreeNode(parent, true, true);
			dummyNode.CtrlDevice = node.CtrlDevice;
			node.ParentDevice = dummyNode;

			// 再帰呼び出し
			CreateParentNameDeviceRelation(dummyNode);
		}

		/// <summary>
		/// Snapshot と、現行情報との紐付けを行う。
		/// </summary>
		/// <param name="snapshotTree"></param>
		/// <param name="deviceTree"></param>
		private void CreateSnapshotDeviceRelation(VirtualMachineSnapshotTreeObject snapshotTree, VirtualDeviceTree deviceTree)
		{
			foreach (var node in deviceTree.VirtualDevices)
			{
				this.CreateSnapshotDeviceRelation(snapshotTree, node);
			}
		}

		/// <summary>
		/// CreateSnapshotDeviceRelation(VirtualMachineSnapshotTreeObject, VirtualDeviceTree) から呼ばれる
		/// virtualDeviceList を辿って引数の Key を元に Snapshot と現行情報の紐付けを行う。
		/// 紐付けは、Key を使ったベースイメージの作成として処理する。
		/// </summary>
		/// <param name="snapshotTree">スナップショットツリー</param>
		/// <param name="node">Virtual Device 情報</param>
		private void CreateSnapshotDeviceRelation(VirtualMachineSnapshotTreeObject snapshotTree, VirtualDeviceTreeNode node)
		{
			// Devices already given a parent by file name are skipped.
			if (node.ParentDevice != null)
				return;

			// A root snapshot has no earlier state, so its devices get no key-based parent.
			if (snapshotTree.Parent == null)
				return;

			var parent = GetParentDeviceByParentSnapshot(snapshotTree, node);

			if (parent == null)
				return;

			node.ParentDevice = parent;
		}

		/// <summary>
		/// CreateSnapshotDeviceRelation(VirtualMachineSnapshotTreeObject, VirtualDeviceTreeNode) から呼ばれる
		/// virtualDeviceList を辿って引数の Key を元に Snapshot と現行情報の紐付けを行う。
		/// 紐付けは、Key を使ったベースイメージの作成として処理する。
		/// </summary>
		/// <param name="snapshotTree">スナップショットツリー</param>
		/// <param name="node">Virtual Device 情報</param>
		/// <returns>ベースイメージの Virtual Device 情報</returns>
		private VirtualDeviceTreeNode GetParentDeviceByParentSnapshot(VirtualMachineSnapshotTreeObject snapshotTree, VirtualDeviceTreeNode node)
		{
			// Walks up the snapshot ancestors one level at a time and returns the nearest one that
			// has a device with the same key; null if none does.
			if (snapshotTree == null || node == null)
				return null;
			if (snapshotTree.Parent == null)
				return null;
			// An ancestor outside the dictionary ends the search with null instead of throwing.
			if (!this.virtualDeviceList.ContainsKey(snapshotTree.Parent))
				return null;
			var device = this.virtualDeviceList[snapshotTree.Parent].GetVirtualDeviceTreeNodeByKey(node.Key);
			if (device != null)
				return device;
			return GetParentDeviceByParentSnapshot(snapshotTree.Parent, node);
		}
	}
}
