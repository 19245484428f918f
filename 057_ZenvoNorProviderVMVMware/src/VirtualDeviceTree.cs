/*
 * Builds a lookup of a VM's virtual devices keyed by device key and links each device to its
 * controlling device. Construction first indexes every device, then a second pass attaches each
 * node to the node named by its CtrlDeviceKey, or treats it as a root; the snapshot flag is passed
 * to every node. The query methods scan the full set of nodes, not only the roots, and return
 * fresh arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 仮想デバイスのツリー
/// </summary>
namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 物理デバイスにマウントされている各種デバイスの状態管理クラス
    /// 
    /// コンストラクタにて渡された仮想デバイス情報をキー毎に保持し、
    /// 制御デバイスのキーを元に接続関係をツリー化する。
    /// </summary>
    class VirtualDeviceTree
    {
        /// <summary>
        /// 仮想デバイスの一覧
        /// </summary>
        internal VirtualDeviceTreeNode[] VirtualDevices
        {
            get
            {
                // Returns every node, roots and children alike, in a new array on each read, so
                // callers cannot change the dictionary through it.
                List<VirtualDeviceTreeNode> rootDevices = new List<VirtualDeviceTreeNode>(virtualDeviceList.Values);
                return rootDevices.ToArray();
            }
        }

        /// <summary>
        /// コンストラクタに渡されたVirtualDevice情報のコンテナ
        /// キー = VirtualDevice.key、値 = VirtualDeviceTreeNode
        /// </summary>
        private Dictionary<Int32, VirtualDeviceTreeNode> virtualDeviceList
            = new Dictionary<Int32, VirtualDeviceTreeNode>();
        
        /// <summary>
        /// ルートデバイス(制御デバイスを持たないデバイス)のリスト
        /// </summary>
        private List<VirtualDeviceTreeNode> rootDeviceList
            = new List<VirtualDeviceTreeNode>();

        /// <summary>
        /// スナップショットを使用しているか否かのフラグ
        /// </summary>
        private bool usedSnapshot;

        /// <summary>
        /// コンストラクタ
        /// VirtualDeviceオブジェクト配列からツリー構造を作成する
        /// </summary>
        /// <param name="virtualDevices">VirtualMachineが所有する各種デバイス情報</param>
        /// <param name="usedSnapshot">スナップショット使用有無</param>
        internal VirtualDeviceTree(VimApi.VirtualDevice[] virtualDevices, bool usedSnapshot)
        {
            // Stored before the device list is built, because every node receives it at creation.
            this.usedSnapshot = usedSnapshot;
            // Order matters: all nodes must exist before linking, since a controller may appear
            // after the devices it controls in the input array.
            CreateVirtualDeviceList(virtualDevices);
            //↑のリストを構造化する
            CreateRootDeviceList();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hardware">VirtualMachineのハードウェア情報</param>
        /// <param name="usedSnapshot">スナップショット使用有無</param>
        internal VirtualDeviceTree(VimApi.VirtualHardware hardware, bool usedSnapshot)
            : this(hardware.device, usedSnapshot)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info">VirtualMachineの構成情報</param>
        /// <param name="usedSnapshot">スナップショット使用有無</param>
        internal VirtualDeviceTree(VimApi.VirtualMachineConfigInfo info, bool usedSnapshot)
            : this(info.hardware, usedSnapshot)
        {
        }

        /// <summary>
        /// 仮想デバイスが取得されているリストを作成する
        /// </summary>
        /// <param name="virtualDevices">仮想デバイス情報</param>
        private void CreateVirtualDeviceList(VimApi.VirtualDevice[] virtualDevices)
        {
            if (virtualDevices == null)
            { 
                // A null device array leaves an empty tree, and every query then returns an empty
                // array or null.
                return; 
            }
            //デバイスのキー毎にノードを作成する。
            foreach (VimApi.VirtualDevice tempVirtualDevice in virtualDevices)
            {
                // Dictionary.Add throws on a duplicate device key, so the input must have unique
                // keys.
                virtualDeviceList.Add(tempVirtualDevice.key,
                    new VirtualDeviceTreeNode(tempVirtualDevice, this.usedSnapshot));
            }
        }

        /// <summary>
        /// ルート情報からデバイス構成をツリー化する
        /// </summary>
        private void CreateRootDeviceList()
        {
            //作ったリストを構造化する
            foreach (KeyValuePair<Int32, VirtualDeviceTreeNode> kvp in virtualDeviceList)
            {
                VirtualDeviceTreeNode vftn = kvp.Value;
                // Keys below 1 mean no controller; for example, a key of 0 or -1 makes the node a
                // root.
                if (vftn.CtrlDeviceKey < 1)
                {
                    //制御デバイスのキーを持たないものはルートデバイス
                    rootDeviceList.Add(vftn);
                    vftn.CtrlDevice = null;
                }
                else if(!this.virtualDeviceList.ContainsKey(vftn.CtrlDeviceKey))
                {
                    //制御デバイスが見つからないものもルートデバイス
                    rootDeviceList.Add(vftn);
                    // A controller key that is not in this device set also makes the node a root
                    // rather than failing.
                    vftn.CtrlDevice = null;
                }
                else
                {
                    //制御デバイスに接続デバイスとして登録する
                    vftn.CtrlDevice = virtualDeviceList[vftn.CtrlDeviceKey];
                    // Links both ways: the child points to its controller, and the controller
                    // records the child.
                    virtualDeviceList[vftn.CtrlDeviceKey].RegisterConnectedDevice(vftn);
                }
            }
        }

        /// <summary>
        /// 指定した型の仮想デバイスを列挙する
        /// </summary>
        /// <typeparam name="T">仮想デバイスの型</typeparam>
        /// <returns>対象のノードの配列</returns>
        internal VirtualDeviceTreeNode[] EnumerateVirtualDeviceTreeNodeByType<T>()
            where T : VimApi.VirtualDevice
        {
            return Array.FindAll<VirtualDeviceTreeNode>(this.VirtualDevices,
                delegate(VirtualDeviceTreeNode node)
                {
                    // The is test also matches subclasses of T.
                    return node.Device is T;
                });
        }

        /// <summary>
        /// 指定した型のバッキング情報を持つ仮想デバイスを列挙する
        /// </summary>
        /// <typeparam name="T">バッキング情報の型</typeparam>
        /// <returns>対象のノードの配列</returns>
        internal VirtualDeviceTreeNode[] EnumerateVirtualDeviceTreeNodeByBacking<T>()
            where T : VimApi.VirtualDeviceBackingInfo
        {
            return Array.FindAll<VirtualDeviceTreeNode>(this.VirtualDevices,
                delegate(VirtualDeviceTreeNode node)
                {
                    // The backing check is delegated to the node's IsBacking method.
                    return node.IsBacking<T>();
                });
        }

        /// <summary>
        /// 仮想デバイスツリーから、キーを元に取得する
        /// </summary>
        /// <param name="key">仮想デバイスを引くためのキー</param>
        /// <returns>該当するノード(無い場合はnull)</returns>
        internal VirtualDeviceTreeNode GetVirtualDeviceTreeNodeByKey(Int32 key)
        {
            return Array.Find(VirtualDevices, delegate(VirtualDeviceTreeNode node)
                    {
                        // Scans a fresh array linearly and returns null when no device has this
                        // key.
                        return node.Device.key == key;
                    });
        }
    }
}
