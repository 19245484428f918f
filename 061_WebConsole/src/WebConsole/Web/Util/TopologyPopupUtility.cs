/*
 * Builds the content of a topology node popup in the web console: a summary with a status icon and
 * per-type detail rows, the set of tabs to show, a job table and a basic-information table. Each
 * public entry point takes a node id and an IntegratedTopologyNodeType, and a switch on that type
 * picks a private fetcher or table model, which asks a manager service (looked up by interface
 * name through TALTANORUtility.GetManagerByType) for the data. Rows that link to other pages read
 * topologyviewtype, parentId and related values from the current HTTP request, so those methods
 * only work while a request is being served. GetPopupOptions and GetPopupFromPage produce the
 * JavaScript parameter text that those links carry, and GetNodepath reads the same keys back when
 * the linked page is opened. Machine performance figures are fetched only when the virtual manager
 * and the host's VMS link both report Connected and the Popup.MachineSummary setting is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using ZenvoNor;
using WebConsole.Business;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using log4net;
using Resources;
using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// トポロジポップアップの情報取得・HTML作成を行うUtilityクラスです。
    /// </summary>
    public class TopologyPopupUtility
    {
        /// <summary>
        /// Signature shared by all GetPopup* fetchers below, so that GetPopupTopologyDataFunc can
        /// return whichever one matches the node type and InitTopologyPopupSummary can call it with
        /// just the node id. A fetcher may return null, meaning it has no extra detail rows.
        /// </summary>
        private delegate TALTANORPopupTopologyData[] PopupTopologyDataDelegate(Guid id);

        /// <summary>
        /// Bit flags, so several tabs can be combined with the | operator; each member is a
        /// distinct power of two. For example, a virtual machine gets Basic | Event | Job, which is
        /// 1 + 2 + 4 = 7, and None (0) means no tab at all.
        /// </summary>
        [Flags]
        public enum TopologyPopupTab
        {
            None = 0,
            Basic = 1,
            Event = 2,
            Job = 4,
            Pool = 8,
        }

        /// <summary>
        /// 概要情報リストの初期化を行います。
        /// </summary>
        /// <returns>パラメータ</returns>
        public static TALTANORPopupTopology InitTopologyPopupSummary(Guid id, IntegratedTopologyNodeType topologyNodeType)
        {
            // Managers are looked up by the simple name of their interface and cast; the same
            // lookup pattern is used for every manager in this class.
            IIntegratedTopologyManager manager = ((IIntegratedTopologyManager)TALTANORUtility.GetManagerByType(typeof(IIntegratedTopologyManager).Name));

            ZenvoNor.UniversalConnector.PopupTopology popupTopology = manager.GetPopupTopology(id, topologyNodeType);
            // The summary header is built from the node's name, a type-specific icon, the status
            // icon path, the localized status text and the status reason, all taken from the one
            // PopupTopology returned by the manager.
            TALTANORPopupTopology TALTANORPopuptopology = new TALTANORPopupTopology(popupTopology.Name,
                                                                                            IntegratedTopologyUtility.GetIntegratedTopologyIcon(topologyNodeType, popupTopology.NodeStatus, popupTopology.NodeType),
                                                                                            GetNodeStatusIcon(popupTopology.NodeStatus),
                                                                                            IntegratedTopologyUtility.GetNodeStatus(popupTopology.NodeStatus),
                                                                                            popupTopology.StatusReason);

            // Two steps in one expression: the node type selects the fetcher delegate, which is
            // then invoked with the id. Types not handled by GetPopupTopologyDataFunc, such as
            // LogicalMachine, throw NotSupportedException here, after the manager call above has
            // already run.
            TALTANORPopupTopologyData[] popupTopologyData = GetPopupTopologyDataFunc(topologyNodeType)(id);
            // PhysicalMachine and Rack fetchers return null, so for those nodes Datas keeps
            // whatever value the TALTANORPopupTopology constructor left in it.
            if (popupTopologyData != null)
            {
                TALTANORPopuptopology.Datas = popupTopologyData;
            }

            return TALTANORPopuptopology;
        }

        /// <summary>
        /// ジョブ情報リストの初期化を行います。
        /// </summary>
        /// <returns>パラメータ</returns>
        public static TALTANORTableView InitTopologyPopupJobTable(JobDetail[] jobs, Guid id, TALTANORPage page)
        {
            TALTANORTableView view = null;

            // Four columns, matching the four cases handled by JobListTableModel.ConvertToCell and
            // the four cells CreateActionRow puts in each detail row.
            JobListTableModel model = new JobListTableModel(page, 4);
            // A null or empty job array yields a table view with no rows rather than an error;
            // null entries inside the array are skipped.
            if (jobs != null && jobs.Length > 0)
            {
                for (int i = 0; i < jobs.Length; i++)
                {
                    if (jobs[i] != null)
                    {
                        CreateJobRow(jobs[i], model, page);
                    }
                }
            }

            // The model is converted to a view only after every job row (and its nested action
            // rows) has been added.
            view = TALTANORUtility.CreateTALTANORTableView(model);

            return view;
        }

        /// <summary>
        /// 基本情報テーブルを取得します。
        /// </summary>
        /// <returns>基本情報テーブル</returns>
        public static TALTANORObjectTableView InitTopologyPopupBasicTable(Guid id, IntegratedTopologyNodeType topologyNodeType, TALTANORPage page)
        {
            // Only the five node types that GetTabInfo marks with the Basic flag (VirtualMachine,
            // VirtualMachineServer, DiskArray, StoragePool, DiskVolume) are handled; any other
            // type throws NotSupportedException in GetBasicInfoTable.
            return GetBasicInfoTable(id, topologyNodeType, page);
        }

        /// <summary>
        /// TOPOLOGY_NODE_TYPE に対応した Tab 表示情報を提供します。
        /// </summary>
        /// <param name="topologyNodeType">IntegratedTopologyNodeType</param>
        /// <returns>
        /// TOPOLOGY_NODE_TYPE に対応した Tab の表示情報
        /// </returns>
        /// <exception cref="System.NotSupportedException"> 未知の値が指定された場合 </exception>
        public static TopologyPopupUtility.TopologyPopupTab GetTabInfo(IntegratedTopologyNodeType topologyNodeType)
        {
            // Starts from None and accumulates flags; every non-throwing branch ends by jumping to
            // the PhysicalMachine case, which returns the accumulated value.
            TopologyPopupUtility.TopologyPopupTab tab = TopologyPopupUtility.TopologyPopupTab.None;
            switch (topologyNodeType)
            {
                case IntegratedTopologyNodeType.Tenant:
                case IntegratedTopologyNodeType.Category:
                case IntegratedTopologyNodeType.OperationGroup:
                    tab |= TopologyPopupUtility.TopologyPopupTab.Pool;
                    // The goto jumps straight to the return, so it does not fall into the
                    // VirtualMachine branch. Tenant, Category and OperationGroup therefore get
                    // only the Pool tab (value 8), not Basic, Event or Job.
                    goto case IntegratedTopologyNodeType.PhysicalMachine;
                case IntegratedTopologyNodeType.VirtualMachine:
                case IntegratedTopologyNodeType.VirtualMachineServer:
                    tab |= TopologyPopupUtility.TopologyPopupTab.Basic;
                    tab |= TopologyPopupUtility.TopologyPopupTab.Event;
                    tab |= TopologyPopupUtility.TopologyPopupTab.Job;
                    // VirtualMachine and VirtualMachineServer get Basic | Event | Job (7) and then
                    // return through the PhysicalMachine case.
                    goto case IntegratedTopologyNodeType.PhysicalMachine;
                case IntegratedTopologyNodeType.DiskArray:
                case IntegratedTopologyNodeType.StoragePool:
                case IntegratedTopologyNodeType.DiskVolume:
                    tab |= TopologyPopupUtility.TopologyPopupTab.Basic;
                    tab |= TopologyPopupUtility.TopologyPopupTab.Event;
                    // Storage node types get Basic | Event (3); they have no Job tab.
                    goto case IntegratedTopologyNodeType.PhysicalMachine;
                case IntegratedTopologyNodeType.PhysicalSwitch:
                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomSwitch:
                case IntegratedTopologyNodeType.CustomDiskArray:
                case IntegratedTopologyNodeType.CustomOther:
                case IntegratedTopologyNodeType.FCSwitch:
                case IntegratedTopologyNodeType.UPS:
                case IntegratedTopologyNodeType.EMCard:
                    tab |= TopologyPopupUtility.TopologyPopupTab.Event;
                    // Switches, custom objects, FC switches, UPS and EM cards get only the Event
                    // tab (2).
                    goto case IntegratedTopologyNodeType.PhysicalMachine;
                case IntegratedTopologyNodeType.PhysicalMachine:
                case IntegratedTopologyNodeType.Rack:
                    // PhysicalMachine and Rack return the value as it stands; entered directly,
                    // that is None (0), so these nodes show no tab.
                    return tab;
                default:
                    // Types not listed, such as LogicalMachine and OperationTop, throw instead of
                    // returning None, so callers must pass only the types above.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// ポップアップ表示種別から遷移先の種別に変換します。
        /// </summary>
        /// <param name="type">ポップアップ表示種別</param>
        /// <returns>遷移先種別</returns>
        public static ElementType GetElementType(IntegratedTopologyNodeType type)
        {
            // Maps a topology node type to the element type used to choose a destination page.
            // Unlike GetTabInfo, it never throws: anything not listed falls to Unknown.
            switch (type)
            {
                case IntegratedTopologyNodeType.Tenant: // テナント
                case IntegratedTopologyNodeType.Category: // カテゴリ
                case IntegratedTopologyNodeType.OperationGroup: // 運用グループ
                    // Group-like nodes have no single element to open, so they share the Unknown
                    // result with the default branch.
                    return ElementType.Unknown;

                case IntegratedTopologyNodeType.PhysicalMachine: // マシン
                case IntegratedTopologyNodeType.VirtualMachine: // 仮想マシン
                case IntegratedTopologyNodeType.VirtualMachineServer: // VMサーバー
                case IntegratedTopologyNodeType.LogicalMachine: // 論理マシン
                    // Physical, virtual, VM server and logical machines all open as a Machine
                    // element.
                    return ElementType.Machine;

                case IntegratedTopologyNodeType.DiskVolume: // ディスク
                    return ElementType.DiskVolume;

                case IntegratedTopologyNodeType.StoragePool: // ストレージプール
                    return ElementType.StoragePool;

                case IntegratedTopologyNodeType.DiskArray: // ディスクアレイ
                    return ElementType.DiskArray;

                case IntegratedTopologyNodeType.PhysicalSwitch: // ネットワーク
                    return ElementType.NetworkDevice;


                // All custom-style devices, including Rack, open as a CustomObject element.
                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomSwitch:
                case IntegratedTopologyNodeType.CustomDiskArray:
                case IntegratedTopologyNodeType.CustomOther:
                case IntegratedTopologyNodeType.FCSwitch:
                case IntegratedTopologyNodeType.UPS:
                case IntegratedTopologyNodeType.EMCard:
                case IntegratedTopologyNodeType.Rack:
                    return ElementType.CustomObject;

                default:
                    return ElementType.Unknown;
            }
        }

        /// <summary>
        /// トポロジノードステータスに対応するアイコン画像のパスを返します。
        /// </summary>
        /// <param name="nodeStatus">トポロジノードステータス</param>
        /// <returns>トポロジノードステータスに対応するアイコン画像のパス</returns>
        private static string GetNodeStatusIcon(NodeStatus nodeStatus)
        {
            // Flags are tested in the order Normal, Error, Warning, so if several bits are set at
            // once the first match wins; for example a status holding both Error and Warning shows
            // the error icon.
            if ((nodeStatus & NodeStatus.Normal) == NodeStatus.Normal)
            {
                return "Images/normal.gif";
            }
            else if ((nodeStatus & NodeStatus.Error) == NodeStatus.Error)
            {
                return "Images/error.gif";
            }
            else if ((nodeStatus & NodeStatus.Warning) == NodeStatus.Warning)
            {
                return "Images/warning.gif";
            }
            else
            {
                // A status with none of the three flags yields an empty path, meaning no icon
                // image is given.
                return "";
            }
        }

        /// <summary>
        /// 使用するポップアップオブジェクトの詳細情報を取得するためのデリゲートを返します。
        /// </summary>
        /// <param name="topologyNodeType">ポップアップで表示するトポロジの機器種別</param>
        /// <returns>デリゲート関数</returns>
        private static PopupTopologyDataDelegate GetPopupTopologyDataFunc(IntegratedTopologyNodeType topologyNodeType)
        {
            // Tenant, Category and OperationGroup share one fetcher; the seven custom-style types
            // share GetPopupCustomObject. Any other type, including LogicalMachine, throws
            // NotSupportedException.
            switch (topologyNodeType)
            {
                case IntegratedTopologyNodeType.Tenant: // テナント
                case IntegratedTopologyNodeType.Category: // カテゴリ
                case IntegratedTopologyNodeType.OperationGroup: // 運用グループ
                    return GetPopupOperationGroup;

                case IntegratedTopologyNodeType.VirtualMachine: // 仮想マシン
                    return GetPopupVirtualMachine;

                case IntegratedTopologyNodeType.VirtualMachineServer: // VMサーバー
                    return GetPopupVirtualMachineServer;

                case IntegratedTopologyNodeType.PhysicalMachine: // マシン
                    return GetPopupPhysicalMachine;

                case IntegratedTopologyNodeType.DiskVolume: // ディスク
                    return GetPopupDiskVolume;

                case IntegratedTopologyNodeType.DiskArray: // ディスクアレイ
                    return GetPopupDiskArray;

                case IntegratedTopologyNodeType.StoragePool: // ストレージプール
                    return GetPopupStoragePool;

                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomSwitch:
                case IntegratedTopologyNodeType.CustomDiskArray:
                case IntegratedTopologyNodeType.CustomOther:
                case IntegratedTopologyNodeType.FCSwitch:
                case IntegratedTopologyNodeType.UPS:
                case IntegratedTopologyNodeType.EMCard:
                    return GetPopupCustomObject;

                case IntegratedTopologyNodeType.Rack:
                    return GetPopupRack;

                case IntegratedTopologyNodeType.PhysicalSwitch:
                    return GetPopupPhysicalSwitch;

                default:
                    // Unlisted types throw here, so InitTopologyPopupSummary fails for them before
                    // any detail row is built.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 運用グループ(テナント・カテゴリ・運用グループ)ポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupOperationGroup(Guid nodeId)
        {
            IIntegratedTopologyManager manager = ((IIntegratedTopologyManager)TALTANORUtility.GetManagerByType(typeof(IIntegratedTopologyManager).Name));
            // The group summary holds counts for the machines under this node; its Total, Error
            // and Warning values are used as format arguments {0}, {1} and {2} of the localized
            // message.
            GroupMachineSummary machineSummary = manager.GetMachineSummaryById(nodeId);

            // A group popup always has exactly one detail row, the machine count line.
            return new List<TALTANORPopupTopologyData>() {
				                    //所属機器数
				                    new TALTANORPopupTopologyData(
						                    Messages.Text_MachineNumber,
				                            //機器数
				                            String.Format(Messages.Text_MachineWarningErrorNumber,
                                                          machineSummary.Total.ToString(),
                                                          machineSummary.Error.ToString(),
                                                          machineSummary.Warning.ToString())
				                    )
			                    }.ToArray();
        }


        /// <summary>
        /// 仮想マシンポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupVirtualMachine(Guid nodeId)
        {
            // The OS name row always comes first, whatever happens with the IP address lookup
            // below.
            List<TALTANORPopupTopologyData> list = new List<TALTANORPopupTopologyData>();
            //OS名
            list.Add(new TALTANORPopupTopologyData(
                Messages.Text_OSName,
                MachineUtility.GetOperatingSystemName(nodeId)
                )
            );
            // Null is returned when the manager or VMS link is not Connected or when the
            // Popup.MachineSummary setting is false; in both cases the popup still shows an IP
            // address row with an empty value.
            MachineSummary machinesummary = GetMachineSummary(nodeId, MachineSummaryScope.IPAddress, IntegratedTopologyNodeType.VirtualMachine);

            //取得NULLチェック
            if (machinesummary == null)
            {
                list.Add(new TALTANORPopupTopologyData(
                     Messages.Text_IPAddress, ""));
                return list.ToArray();
            }
            // Even with a summary, the address array itself may be null; that case ends the same
            // way, with one empty IP address row.
            IPAddress[] ipAddressArr = machinesummary.IPAddresses;
            if (ipAddressArr == null)
            {
                list.Add(new TALTANORPopupTopologyData(
                     Messages.Text_IPAddress, ""));
                return list.ToArray();
            }
            //IPアドレスリストの取得
            List<TALTANORPopupTopologyData> ipList = new List<TALTANORPopupTopologyData>();
            // Every remaining address becomes its own row with an empty name, so each shows on a
            // separate line of the popup.
            foreach (IPAddress ipaddress in ipAddressArr)
            {
                //IPv6のリンクローカルアドレスは判断しない
                if (!ipaddress.IsIPv6LinkLocal)
                {
                    ipList.Add(new TALTANORPopupTopologyData(
                        "", ipaddress.ToString()
                       ));
                }
            }

            // If every address was IPv6 link-local, ipList is empty and the else branch still adds
            // one labelled empty row.
            if (ipList.Count > 0)
            {
                ipList[0].Name = Messages.Text_IPAddress;
                //1つ目と2つ目かつ以降が同じキーになるとポップアップで動作がおかしくなる。
                list.AddRange(ipList);                
            }
            else
            {
                //正常ではないが[IPアドレス]を必ず格納する。
                list.Add(new TALTANORPopupTopologyData(Messages.Text_IPAddress, ""));
            }
            return list.ToArray();            
        }

        /// <summary>
        /// MachineIdの指定でMachineSummaryを取得します。
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="machineSummaryScope">MachineSummaryの取得範囲</param>
        /// <returns></returns>
        private static MachineSummary GetMachineSummary(Guid nodeId, MachineSummaryScope machineSummaryScope, IntegratedTopologyNodeType nodeType)
        {
            // The machine manager is obtained before the connection check, even though it is used
            // only after that check passes.
            IMachineManager machineManager = ((IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name));
            //接続確認する
            if (!GetMachineSummaryConnection(nodeId, nodeType))
            {
                // Returning null here, instead of throwing, lets the callers render empty cells
                // for unreachable machines.
                return null;
            }
            
            // IntegratedTopologyConfig.xmlの設定を確認する
            // trueならMachineSummryを取得する
            bool _config = IntegratedTopologyConfigManager.Instance.GetBoolValue(
                "Topology",
                "Popup.MachineSummary",
                "true");
            // The configuration value defaults to "true", so the summary is fetched unless
            // IntegratedTopologyConfig explicitly turns it off; when it is off the method returns
            // null without calling the manager.
            try
            {
                return _config ? machineManager.GetMachineSummary(nodeId, machineSummaryScope) : null;
            }
            catch (Exception e)
            {
                // エラー
                string _error = Resources.Messages.Text_Failed_GetBasicInfo;
                
                // The inner exception's message, when present, is appended directly after the
                // localized failure text with no separator; the exception from the manager becomes
                // the inner exception of the thrown TALTANORWebException.
                if (e.InnerException != null)
                {
                    _error += e.InnerException.Message;
                }

                // The original exception is kept as the inner exception of the TALTANORWebException.
                throw new TALTANORWebException(_error, e);
            }
        }

        /// <summary>
        /// 以下のConnectionを取得し、Connected以外の場合、 falseを返します。
        /// ・Manager.ConnectionStatus
        /// ・VmsConnectionStatus
        /// </summary>
        /// <param name="nodeId">NodeId</param>
        /// <param name="nodeType">
        /// VirtualMachineServer or VirtualMachine以外は
        ///  MachineSummaryが取得されることはないので何でもよい。
        /// </param>
        /// <returns></returns>
        private static bool GetMachineSummaryConnection(Guid nodeId, IntegratedTopologyNodeType nodeType)
        {
            // Both managers are needed because the virtual manager and the host machine detail are
            // looked up differently depending on whether the node is a VM or a VM server.
            IVMManager vmManager = ((IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name));
            IMachineManager machineManager = ((IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name));
            Manager manager = null;
            MachineDetail machiineDetail = null;

            // For a VM the host server's detail is read through the VM id; for a VM server its own
            // detail is read. Other node types leave both values null and end in false below.
            switch (nodeType)
            {
                case IntegratedTopologyNodeType.VirtualMachine:
                    manager = machineManager.GetVirtualManagerByVMMachineId(nodeId);
                    machiineDetail = vmManager.GetVMServerMachineByVMMachineId(nodeId);
                    break;
                case IntegratedTopologyNodeType.VirtualMachineServer:
                    manager = machineManager.GetVirtualManagerByVMServerMachineId(nodeId);
                    machiineDetail = machineManager.GetMachineDetailByMachineId(nodeId);
                    break;
                default:
                    break;
            }

            // Either lookup returning null counts as not connected.
            if (manager == null || machiineDetail == null)
            {
                return false;
            }
            //Managerの接続状態判定
            if (manager.ConnectionStatus != ConnectionStatus.Connected)
            {
                return false;
            }

            //Vmsの接続状態判定
            if (machiineDetail.ExtendedParameters != null)
            {
                // A missing ExtendedParameters dictionary or a missing "VmsConnectionStatus" key
                // counts as not connected.
                if (machiineDetail.ExtendedParameters.ContainsKey("VmsConnectionStatus"))
                {
                    string vmsConnStatus = machiineDetail.ExtendedParameters["VmsConnectionStatus"];
                    // The stored text is converted by ManagerUtility; only a result of Connected
                    // lets the method return true, so both the manager and the VMS link must be
                    // connected.
                    ConnectionStatus connectionStatus = ManagerUtility.GetManagerConnectionStatus(vmsConnStatus);
                    if (connectionStatus == ConnectionStatus.Connected)
                    {
                        return true;
                    }
                }
            }
            // Reached for every case other than the one fully connected path above.
            return false;
        }

        /// <summary>
        /// Vmserverポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupVirtualMachineServer(Guid nodeId)
        {
            IMachineManager machineManager = ((IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name));
            // The machine record supplies the model name shown in the second row.
            Machine machine = machineManager.QueryMachine(nodeId);

            // A VM server popup always has two rows: OS name, then model name from ProductName.
            return new List<TALTANORPopupTopologyData>() {
				        //OS名
				        new TALTANORPopupTopologyData(
						        Messages.Text_OSName,
						        MachineUtility.GetOperatingSystemName(nodeId)
				        ),
				        //型式
				        new TALTANORPopupTopologyData(
						        Messages.Text_TopologyModelName,
						        machine.ProductName
				        )
			        }.ToArray();
        }

        /// <summary>
        /// ディスクポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupDiskVolume(Guid nodeId)
        {
            IStorageManager storageManager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
            // The volume is queried by the node id; its Size is read as a whole number and shown
            // with an MB or GB suffix.
            DiskVolume diskVolume = storageManager.QueryDiskVolume(nodeId);
            float size = (float)diskVolume.Size;
            // Sizes of 1024 or more are divided by 1024 and shown with two decimals plus "GB";
            // smaller sizes are shown as-is plus "MB". For example, 1536 gives "1.50GB" (the
            // decimal mark follows the current culture) and 512 gives "512MB".
            string sizeString = diskVolume.Size >= 1024 ? (string.Format("{0:f}", (size / 1024)) + "GB") : diskVolume.Size + "MB";
            return new List<TALTANORPopupTopologyData>() {
			            //容量
			            new TALTANORPopupTopologyData(
					            Messages.Text_Size,
					            sizeString
			            )
		            }.ToArray();
        }

        /// <summary>
        /// ディスクアレイポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupDiskArray(Guid nodeId)
        {
            IStorageManager storageManager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
            // The disk array detail provides both the pool count and the two volume counts.
            DiskArrayDetail diskArrayDetail = storageManager.GetDiskArrayDetail(nodeId);

            // The second row shows the total volume count followed by the managed volume count in
            // parentheses; for example 12 volumes, 5 of them managed, gives "12(5)".
            return new List<TALTANORPopupTopologyData>() {
			            //ストレージプール数
			            new TALTANORPopupTopologyData(
					            Messages.Text_NumberOf_StoragePool,
					            diskArrayDetail.StoragePoolCount.ToString()
			            ),
			            //ボリューム数(管理ボリューム数)
			            new TALTANORPopupTopologyData(
					            Messages.Text_VolumeNumberAndManagement,
                                diskArrayDetail.AllDiskVolumeCount.ToString() + "(" + diskArrayDetail.DiskVolumeCount.ToString() + ")"
			            )
		            }.ToArray();
        }


        /// <summary>
        /// ストレージプールポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupStoragePool(Guid nodeId)
        {
            IStorageManager storageManager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
            // The pool is looked up by the node id; its volume counts and RAID type fill the two
            // rows.
            StoragePool storagePool = storageManager.GetStoragePoolForResource(nodeId);
            // Same "total(managed)" volume format as the disk array popup, followed by the RAID
            // type string as stored on the pool.
            return new List<TALTANORPopupTopologyData>() {
			            //ボリューム数(管理ボリューム数)
			            new TALTANORPopupTopologyData(
					            Messages.Text_VolumeNumberAndManagement,
                                storagePool.AllDiskVolumeCount.ToString() + "(" + storagePool.DiskVolumeCount.ToString() + ")"
			            ),
			            //RAIDタイプ
			            new TALTANORPopupTopologyData(
					            Messages.Text_StoragePoolRaid,
					            storagePool.RaidType
			            )
		            }.ToArray();
        }

        /// <summary>
        /// 物理マシンポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupPhysicalMachine(Guid nodeId)
        {
            // Returns null, so a physical machine popup shows only the header built in
            // InitTopologyPopupSummary.
            return null;
        }

        /// <summary>
        /// ラックポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupRack(Guid nodeId)
        {
            // Returns null, so a rack popup shows only the header.
            return null;
        }

        /// <summary>
        /// 個別オブジェクトポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupCustomObject(Guid nodeId)
        {
            ICustomObjectManager customObjectManager = ((ICustomObjectManager)TALTANORUtility.GetManagerByType(typeof(ICustomObjectManager).Name));
            // One detail call supplies both the custom object's type and its address.
            CustomObjectDetail customObjectDetail = customObjectManager.QueryCustomObjectDetail(nodeId);

            // The first row's text comes from GetCustomObjectType, so it may be null for a type
            // that method does not list; the second row's value is the object's IPAddress
            // converted to a string.
            return new List<TALTANORPopupTopologyData>() {
			        //種別
			        new TALTANORPopupTopologyData(
					        Messages.Text_Type,
					        GetCustomObjectType(customObjectDetail.CustomObject.Type)
			        ),
			        //シリアルナンバー
			        new TALTANORPopupTopologyData(
					        Messages.Text_SerialNumber,
					        customObjectDetail.CustomObject.IPAddress.ToString()
			        )
		        }.ToArray();
        }

        /// <summary>
        /// 個別オブジェクトポップアップで使用する【Type】の文字列を取得するメソッドです。
        /// </summary>
        /// <param name="nodeType">IntegratedTopologyNodeType</param>
        /// <returns>type</returns>
        private static string GetCustomObjectType(IntegratedTopologyNodeType nodeType)
        {
            // Maps each custom-style node type to its localized label; CustomObject and
            // CustomOther share the "other" label.
            switch (nodeType)
            {
                case IntegratedTopologyNodeType.FCSwitch:
                    return Messages.Text_FCSwitch;
                case IntegratedTopologyNodeType.UPS:
                    return Messages.Text_UPS;
                case IntegratedTopologyNodeType.CustomDiskArray:
                    return Messages.Text_CustomDiskArray;
                case IntegratedTopologyNodeType.CustomSwitch:
                    return Messages.Text_CustomPhySwitch;
                case IntegratedTopologyNodeType.EMCard:
                    return Messages.Text_EMCard;
                case IntegratedTopologyNodeType.Rack:
                    return Messages.Text_Rack;
                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomOther:
                    return Messages.Text_CustomOther;
                default:
                    // Unlisted types give null, which becomes the displayed value of the type row.
                    return null;
            }
        }


        /// <summary>
        /// 物理スイッチポップアップで表示する詳細情報リストを取得します。
        /// </summary>
        /// <param name="nodeId">ポップアップで表示するトポロジオブジェクトのノードID</param>
        /// <returns>ポップアップ表示情報配列</returns>
        private static TALTANORPopupTopologyData[] GetPopupPhysicalSwitch(Guid nodeId)
        {
            INetworkDeviceManager networkDeviceManager = ((INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name));
            // The manager takes an array of ids; only the first result is used, and FirstOrDefault
            // gives null when nothing is found.
            NetworkDevice networkDevice = networkDeviceManager.QueryNetworkDevice(new Guid[] { nodeId }).FirstOrDefault();

            // A switch popup has a single row holding the device's IP address.
            return new List<TALTANORPopupTopologyData>() {
			            //IPアドレス
			            new TALTANORPopupTopologyData(
					            Messages.Text_IPAddress,
					            networkDevice.IpAddress.ToString()
			            )
		            }.ToArray();
        }
        #region ジョブ

        #region ジョブ作成
        /// <summary>
        /// ジョブ行を作成する処理を行います。
        /// </summary>
        /// <param name="job">JobDetail</param>
        /// <param name="model">ジョブ一覧モデル</param>
        /// <param name="page"></param>
        private static void CreateJobRow(JobDetail job, JobListTableModel model, TALTANORPage page)
        {
            // Guards direct calls; InitTopologyPopupJobTable already skips null entries before
            // calling here.
            if (job == null)
            {
                return;
            }
            // 詳細情報
            EventActionCollection jobdetails = job.EventActionList;
            List<TALTANORTableRow> detailrows = new List<TALTANORTableRow>();
            // Each non-null event action of the job becomes a nested row; a job with no actions is
            // still added, with an empty detail array.
            if (jobdetails != null && jobdetails.Count > 0)
            {
                //分割ジョブを作成
                foreach (EventAction detail in jobdetails)
                {
                    //分割ジョブ
                    if (detail != null)
                    {
                        TALTANORTableRow detailrow = CreateActionRow(detail, page);
                        //作成したジョブ行を格納する
                        detailrows.Add(detailrow);
                    }
                }
            }

            // The job object itself is passed as the row source, so its four visible cells are
            // produced later by JobListTableModel.ConvertToCell; JobNumber serves as the row key
            // and the action rows are attached beneath it.
            model.AddRow(job, job.JobNumber, false, detailrows.ToArray());
        }
        /// <summary>
        /// 分割ジョブ行を作成します。
        /// </summary>
        /// <param name="detail">EventAction</param>
        /// <param name="page">該当ページ1件</param>
        /// <returns>分割ジョブ行</returns>
        private static TALTANORTableRow CreateActionRow(EventAction detail, TALTANORPage page)
        {
            // The parent id and view type come from the current request, not from the job, so this
            // method needs an active HTTP request that carries them.
            Guid parentId = TALTANORUtility.StringToGuid(HttpContext.Current.Request["parentId"]);

            // Parsing ignores case; a missing or unknown topologyviewtype makes Enum.Parse throw,
            // which aborts building the whole job table.
            IntegratedTopologyNodeType topologyviewtype = (IntegratedTopologyNodeType)Enum.Parse(typeof(IntegratedTopologyNodeType), HttpContext.Current.Request["topologyviewtype"], true);

            // The options string and the "from" page name are spliced into the link below so the
            // event detail page can return to this topology view.
            string options = GetPopupOptions(topologyviewtype, parentId);
            string from = GetPopupFromPage(topologyviewtype);

            //最終扱った日時
            TALTANORTableCell cell1 = TALTANORTableCell.CreateDateTimeCell(detail.StartDate);
            //状態
            string statusValue = JobLogUtility.GetGlobalizedActionStatus(detail);
            TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(statusValue);
            //イベント番号
            TALTANORTableCell cell5 = new TALTANORTableCell();
            cell5.text = detail.EventNumber;
            cell5.SetSortValue(detail.EventNumber);
            cell5.type = "link";
            // The link opens the event detail page; parameters are sent on open and
            // actionParameters are sent to the action page. The event number is concatenated into
            // a JavaScript string without encoding, and actionParameters end with from:'joblist'.
            cell5.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',{onDataFailure : function(){ openDetailView(mainbody.lefttree.selected.id);} ," +
                                                                           "parameters:{'action':'show','id':'" + detail.EventNumber + "',from:'topology',eventFromPage:'" + from + "'," + options + "},actionParameters:{'action':'show','id':'" + detail.EventNumber + "',eventFromPage:'" + from + "'," + options + ",from:'joblist'}})";

            //説明
            TALTANORTableCell cell8 = TALTANORTableCell.CreateTextCell(JobLogUtility.GetSummaryText(detail));

            // Cell order is event number, start date, status, summary, the same column order
            // ConvertToCell uses for the parent job row, so action rows line up under the job's
            // columns.
            TALTANORTableCell[] cells = new TALTANORTableCell[] { cell5, cell1, cell2, cell8 };

            TALTANORTableRow row = new TALTANORTableRow(4);
            row.cells = cells;
            // The row id is the job number of the action, tying the nested row to its job.
            row.rowId = detail.JobNumber;
            return row;
        }

        /// <summary>
        /// [JobListModel] ジョブ一覧行のクラスです。
        /// </summary>
        private class JobListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Stored from the constructor; ConvertToCell does not read it.
            /// </summary>
            private TALTANORPage page;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="page">該当ページ</param>
            /// <param name="columnCount">列数</param>
            public JobListTableModel(TALTANORPage page, int columnCount)
                : base(columnCount)
            {
                this.page = page;
            }

            /// <summary>
            /// Table-bodyのCellを作成します。
            /// </summary>
            /// <param name="obj">テーブルに出すジョブオブジェクト</param>
            /// <param name="column">列番号</param>
            /// <returns></returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                // Request values are read again and the options recomputed for every cell
                // converted, not once per table, so each call needs the request to still carry
                // topologyviewtype and parentId.
                IntegratedTopologyNodeType topologyviewtype = (IntegratedTopologyNodeType)Enum.Parse(typeof(IntegratedTopologyNodeType), HttpContext.Current.Request["topologyviewtype"], true);
                Guid parentId = TALTANORUtility.StringToGuid(HttpContext.Current.Request["parentId"]);
                string options = TopologyPopupUtility.GetPopupOptions(topologyviewtype, parentId);
                string from = TopologyPopupUtility.GetPopupFromPage(topologyviewtype);

                TALTANORTableCell cell = new TALTANORTableCell();
                // Any object that is not a JobDetail, and any column outside 0 to 3, yields an
                // empty default cell.
                if (obj is JobDetail)
                {
                    JobDetail job = obj as JobDetail;
                    switch (column)
                    {
                        case 0://イベント番号
                            cell.text = job.EventNumber;
                            cell.SetSortValue(job.EventNumber);
                            cell.type = "link";
                            // Same event detail link as in CreateActionRow, except that
                            // actionParameters here have no from entry.
                            cell.href = "javascript:openSettingPageForErrorDialog('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',{onDataFailure:function(){openDetailView(mainbody.lefttree.selected.id);} ," +
                                        "parameters:{'action':'show','id':'" + job.EventNumber + "',from:'topology',eventFromPage:'" + from + "'," + options + "},actionParameters:{'action':'show','id':'" + job.EventNumber + "',eventFromPage:'" + from + "'," + options + "}})";
                            break;
                        case 1://最終更新日時
                            // While a job's Situation is exactly "Started" (case-sensitive), the
                            // update date cell is left blank text; any other value shows
                            // JobUpdateDate as a date cell.
                            if ("Started".Equals(job.Situation))
                            {
                                cell.text = "";
                                cell.type = "text";
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateDateTimeCell(job.JobUpdateDate);
                            }
                            break;
                        case 2://状態
                            // Status and description cells also set a sort value so that column
                            // sorting uses the raw text.
                            cell.text = job.Situation;
                            cell.SetSortValue(job.Situation);
                            cell.type = "text";
                            break;
                        case 3://説明
                            cell.text = job.Message;
                            cell.SetSortValue(job.Message);
                            cell.type = "text";
                            break;
                    }
                }
                // For a JobDetail whose column hits none of the cases, this is a new cell with
                // nothing set.
                return cell;
            }

            private static ILog logger = LogManager.GetLogger(typeof(JobListTableModel).Name);
        }

        #endregion

        #endregion

        # region 基本情報

        /// <summary>
        /// 基本情報テーブルを取得します。
        /// </summary>
        /// <returns>基本情報テーブル</returns>
        private static TALTANORObjectTableView GetBasicInfoTable(Guid id, IntegratedTopologyNodeType topologyNodeType, TALTANORPage page)
        {
            // Dispatches to one builder per node type; the set matches the types that receive the
            // Basic tab from GetTabInfo, and anything else throws NotSupportedException.
            switch (topologyNodeType)
            {
                case IntegratedTopologyNodeType.VirtualMachine:
                    return GetVirtualMachineBasicInfoTable(id, page);
                case IntegratedTopologyNodeType.VirtualMachineServer:
                    return GetVMServerBasicInfoTable(id, page);
                case IntegratedTopologyNodeType.DiskVolume:
                    return GetDiskVolumeBasicInfoTable(id);
                case IntegratedTopologyNodeType.DiskArray:
                    return GetDiskArrayBasicInfoTable(id);
                case IntegratedTopologyNodeType.StoragePool:
                    return GetStoragePoolBasicInfoTable(id);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 仮想マシン基本情報テーブルを取得します。
        /// </summary>
        /// <returns>仮想マシン基本情報テーブル</returns>
        private static TALTANORObjectTableView GetVirtualMachineBasicInfoTable(Guid id, TALTANORPage page)
        {
            MachineSummary machineSummary = null;

            string performanceHref = null;
            // May be null when the connection check fails or the setting is off; VMBasicTableModel
            // renders empty value cells in that case.
            machineSummary = GetMachineSummary(id, MachineSummaryScope.Standard, IntegratedTopologyNodeType.VirtualMachine);

            IVMManager vmManager = ((IVMManager)TALTANORUtility.GetManagerByType(typeof(IVMManager).Name));

            // The storage profiles of the VM, used for the system and extended disk rows, come
            // from its machine profile; Guid.Empty is passed as the third argument.
            MachineProfile machineProfile = vmManager.GetMachineProfile(ElementType.Machine, id, Guid.Empty);

            // The storage profile collection is turned into an array because the model stores and
            // iterates a StorageProfile[].
            VMBasicTableModel model = new VMBasicTableModel(page, id, machineSummary, machineProfile.StorageProfiles.ToArray());

            // performanceHref is always null here; VMBasicTableModel.ConvertToRows ignores its
            // argument, so the value set has no effect on the rows.
            model.SetObject(performanceHref);

            return new TALTANORObjectTableView() { tableModel = model };
        }

        /// <summary>
        /// VMサーバー基本情報テーブルを取得します。
        /// </summary>
        /// <returns>VMサーバー基本情報テーブル</returns>
        private static TALTANORObjectTableView GetVMServerBasicInfoTable(Guid id, TALTANORPage page)
        {
            IMachineManager machineManager = ((IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name));
            //モデル名
            Machine machine = machineManager.QueryMachine(id);

            // The summary may be null for the same reasons as for a VM; the UUID, CPU type and
            // processor rows still render because they come from other sources.
            MachineSummary machineSummary = GetMachineSummary(id, MachineSummaryScope.Standard, IntegratedTopologyNodeType.VirtualMachineServer);
            VMServerBasicTableModel model = new VMServerBasicTableModel(page, machineSummary, machine);

            // The hardware data becomes the model object; VMServerBasicTableModel.ConvertToRows
            // returns null unless it is a Hashtable.
            object performanceValue = MachineUtility.GetHardwareOfMachine(id);

            model.SetObject(performanceValue);

            return new TALTANORObjectTableView() { tableModel = model };
        }

        /// <summary>
        /// ディスク基本情報テーブルを取得します。
        /// </summary>
        /// <returns>ディスク基本情報テーブル</returns>
        private static TALTANORObjectTableView GetDiskVolumeBasicInfoTable(Guid id)
        {
            //基本情報
            IStorageManager manager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
            DiskVolume diskVolume = manager.QueryDiskVolume(id);
            // The partition found for this volume, if any, decides whether the datastore rows are
            // added.
            DiskPartition diskPartition = manager.GetDiskPartitionByVolumeId(id);
            
            // The partition goes to the constructor while the volume itself is the model object
            // passed to ConvertToRows.
            DiskVolumeBasicTableModel model = new DiskVolumeBasicTableModel(diskPartition);

			model.SetObject(diskVolume);
            return new TALTANORObjectTableView() { tableModel = model };
        }

        ///<summary>
        /// ストレージプール基本情報テーブルを取得します。
        /// </summary>
        /// <returns>ストレージプール基本情報テーブル</returns>
        private static TALTANORObjectTableView GetStoragePoolBasicInfoTable(Guid id)
        {
            //基本情報
            IStorageManager manager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
            
            //プール情報を取得
            StoragePool storagePool = manager.GetStoragePoolForResource(id);

            // The pool model keeps no state; all values come from the object set below.
            StoragePoolBasicTableModel model = new StoragePoolBasicTableModel();
            model.SetObject(storagePool);
            return new TALTANORObjectTableView() { tableModel = model };
        }

        /// <summary>
        /// ディスクアレイ基本情報テーブルを取得します。
        /// </summary>
        /// <returns>ディスクアレイ基本情報テーブル</returns>
        private static TALTANORObjectTableView GetDiskArrayBasicInfoTable(Guid id)
        {
            //基本情報
            IStorageManager manager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
            DiskArrayDetail diskArrayDetail = manager.GetDiskArrayDetail(id);
            // All pools belonging to the array are fetched by the array's Identifier so their
            // capacities can be added up.
            List<StoragePool> storagePools = manager.EnumerateStoragePoolForResourceByDiskArrayId(diskArrayDetail.Identifier);

            // Totals start at zero, so an array with no pools shows zero for every figure.
            long spoolsize = 0;
            long spoolusage = 0;
            long spoolphysicalsize = 0;
            long spoolconsumedsize = 0;

            // ストレージプールを種別関係なく総計する
            foreach (StoragePool pool in storagePools)
            {
                // 見やすくするために
                long size = pool.Size;
                long usage = pool.Usage;
                long physicalSize = pool.PhysicalSize;
                long consumedSize = pool.ConsumedSize;

                // 全てのプールを一つにみなして集約
                spoolsize += size;
                spoolusage += usage;
                spoolphysicalsize += physicalSize;
                spoolconsumedsize += consumedSize;                
            }  // foreach (StoragePool pool in storagePools)

            // The totals go to the constructor; the detail object set next is only type-checked by
            // ConvertToRows.
            DiskArrayBasicTableModel model = new DiskArrayBasicTableModel(spoolsize, spoolusage, spoolphysicalsize, spoolconsumedsize);

            model.SetObject(diskArrayDetail);

            return new TALTANORObjectTableView() { tableModel = model };
        }

        /// <summary>
        /// [VirtualMachineBasicTableModel] Table-Body 基本情報のベースクラスです。
        /// </summary>
        private class VMBasicTableModel : TALTANORObjectTableModel
        {
            /// <summary>
            /// Page and Id are kept from the constructor; ConvertToRows does not read them.
            /// </summary>
            private TALTANORPage Page
            {
                get;
                set;
            }

            private Guid Id
            {
                get;
                set;
            }

            #region マシンサマリ
            private StorageProfile[] StorageProfiles
            {
                get;
                set;
            }

            /// <summary>
            /// May be null; every use in ConvertToRows checks for null first.
            /// </summary>
            private MachineSummary machineSummary
            {
                get;
                set;
            }
            #endregion

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public VMBasicTableModel(TALTANORPage page, Guid id, MachineSummary MachineSummary, StorageProfile[] storageProfiles)
            {
                Page = page;
                Id = id;

                machineSummary = MachineSummary;

                StorageProfiles = storageProfiles;
            }

            /// <summary>
            /// [VirtualMachineBasicTableModel] Table-Bodyの行情報を作成します。
            /// </summary>
            /// <param name="obj">性能</param>
            /// <returns>Table-Body行</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                // 表示が崩れないように処理を継続
                //取得できなかった部分は""で表記する
                //表記文言
                string digit = Messages.Text_Format_F0;
                // digit is a localized format string; unit suffixes are appended to it so the
                // numbers and units share the same formatting.
                string performanceMemoryFormat = digit + " MB";
                string performaceCPUFormat = digit + " MHz";

                // パフォーマンス,
                List<TALTANORTableCell> tableCellList = new List<TALTANORTableCell>();
                // The same tableCellList is passed to CreateTALTANORTableRow for every row and is
                // never cleared in this method; each row's cells are added after the previous row
                // was created.
                List<TALTANORTableRow> tableRowList = new List<TALTANORTableRow>();



                //CPU情報表記
                TALTANORTableCell CPUNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_CPUUsage);
                // Column widths are set only on the first row's two cells.
                CPUNameCell.width = "40%";
                tableCellList.Add(CPUNameCell);

                TALTANORTableCell CPUValueCell;
                // Both the percentage and the MHz value must be numbers; NaN in either, a null
                // summary or missing QuickStats gives an empty text cell instead of a bar.
                if (machineSummary != null && machineSummary.QuickStats != null &&
                    (!Single.IsNaN(machineSummary.QuickStats.CpuUsage) &&
                    !Single.IsNaN(machineSummary.QuickStats.CpuUsageMHz)))
                {
                    // The bar is driven by the formatted CPU percentage with 50 as the second
                    // argument, and its label is the current MHz figure.
                    CPUValueCell = TALTANORTableCell.CreateProgressCell(String.Format(digit, machineSummary.QuickStats.CpuUsage),
                                                                  50,
                                                                  String.Format(performaceCPUFormat, machineSummary.QuickStats.CpuUsageMHz));                    
                }
                else
                {
                    CPUValueCell = TALTANORTableCell.CreateTextCell("");
                }
                CPUValueCell.width = "60%";
                tableCellList.Add(CPUValueCell);

                TALTANORTableRow CPURow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(CPURow);

                //メモリ情報表記
                TALTANORTableCell MemoryNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_MemoryUsage);
                tableCellList.Add(MemoryNameCell);

                TALTANORTableCell MemoryValueCell;
                if (machineSummary != null && machineSummary.QuickStats != null &&
                    (!Single.IsNaN(machineSummary.QuickStats.MemoryUsage) &&
                    !Single.IsNaN(machineSummary.QuickStats.MemoryUsageMB)))
                {
                    // The label reads "used / total MB", using MemoryUsageMB and the configured
                    // memory size from Memory.VirtualQuantity; both numbers go through the same
                    // localized format.
                    MemoryValueCell = TALTANORTableCell.CreateProgressCell(String.Format(digit, machineSummary.QuickStats.MemoryUsage),
                                                                  50,
                                                                  String.Format(digit, machineSummary.QuickStats.MemoryUsageMB)
                                                                  + " / "
                                                                  + String.Format(performanceMemoryFormat,machineSummary.Memory.VirtualQuantity));
                }
                else
                {
                    MemoryValueCell = TALTANORTableCell.CreateTextCell("");
                }
                tableCellList.Add(MemoryValueCell);

                TALTANORTableRow MemoryRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(MemoryRow);

                //システムディスクの抽出
                List<TALTANORTableRow> systemDiskList = GetDiskInfoByType(StorageProfiles, StorageType.SystemDisk);
                // System disk rows come before extended disks, and each group is added only when
                // it has rows.
                if (systemDiskList.Count > 0)
                {
                    tableRowList.AddRange(systemDiskList);
                }

                //追加ディスクを抽出し「追加ディスク#No:ディスク名(容量)」で表記
                List<TALTANORTableRow> extendDiskList = GetDiskInfoByType(StorageProfiles, StorageType.ExtendedDisk);
                if (extendDiskList.Count > 0)
                {
                    //追加ディスクの表記順を並び変える
                    extendDiskList = extendDiskList.OrderBy(n => (object)n.cells[0].text).ToList();
                    tableRowList.AddRange(extendDiskList);
                }

                return tableRowList.ToArray();
            }

            /// <summary>
            /// [VirtualMachineBasicTableModel] TALTANORTableRowを作ります。
            /// </summary>
            /// <param name="disks">ストレージプロファイル[]</param>
            /// <param name="type">StorageType</param>
            /// <returns>TALTANORTableRow</returns>
            /// <remarks>作ったディスク情報はListに格納します</remarks>
            private List<TALTANORTableRow> GetDiskInfoByType(StorageProfile[] disks, StorageType type)
            {
                // number counts only extended disks, starting at 1, so the first extended disk is
                // tagged "#1" whatever the position of system disks in the array.
                int number = 1;
                string tag = null;
                List<TALTANORTableCell> tableCellList = new List<TALTANORTableCell>();
                List<TALTANORTableRow> tableRowList = new List<TALTANORTableRow>();
                // With no storage profiles the method returns an empty list, so the VM table shows
                // only the CPU and memory rows.
                if (disks == null)
                {
                    return tableRowList;
                }
                else
                {
                    //ストレージプロファイルからタイプ別に作成
                    foreach (StorageProfile disk in disks)
                    {
                        //渡されるタイプ指定でのみ作る
                        if (disk.Type.Equals(type))
                        {
                            // Only disks of the requested type reach this point, so this inner
                            // check just picks the label for that type.
                            if (disk.Type.Equals(StorageType.SystemDisk))
                            {
                                tag = Messages.Text_Tag_SystemDisk;
                            }
                            else if (disk.Type.Equals(StorageType.ExtendedDisk))
                            {
                                // The number is appended after the localized tag and a '#', then
                                // incremented for the next extended disk.
                                tag = Messages.Text_Tag_ExtendsDisk + "#" + number;
                                number++;
                            }
                            else
                            {
                                // Reached only when the requested type is neither system nor
                                // extended disk, in which case no row is built.
                                continue;
                            }

                            string diskInfoFormat = "{0}({1} MB)";
                            // Produces "name(size MB)"; for example a disk named "data" of size
                            // 2048 gives "data(2048 MB)".
                            string diskInfo = String.Format(diskInfoFormat, disk.Name, disk.Size.ToString());

                            TALTANORTableCell tagCell = TALTANORTableCell.CreateTextCell(tag);
                            tableCellList.Add(tagCell);

                            TALTANORTableCell diskInfoCell = TALTANORTableCell.CreateTextCell(diskInfo);
                            tableCellList.Add(diskInfoCell);

                            TALTANORTableRow diskRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                            tableRowList.Add(diskRow);
                        }//if (disk.Type.Equals(type))
                    }//foreach (StorageProfile disk in disks)
                }

                return tableRowList;
            }//TALTANORTableRow GetDiskInfoByType(StorageProfile[] disks, StorageType type)
        }

        /// <summary>
        /// [VMServerBasicTableModel] Table-Body 基本情報のベースクラスです。
        /// </summary>
        private class VMServerBasicTableModel : TALTANORObjectTableModel
        {
            /// <summary>
            /// Page
            /// </summary>
            private TALTANORPage Page
            {
                get;
                set;
            }

            /// <summary>
            /// MachineSummary
            /// </summary>
            private MachineSummary MachineSummary
            {
                get;
                set;
            }

            /// <summary>
            /// Machine
            /// </summary>
            private Machine Machine
            {
                get;
                set;
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public VMServerBasicTableModel(TALTANORPage page, MachineSummary machineSummary, Machine machine)
            {
                Page = page;
                MachineSummary = machineSummary;
                Machine = machine;
            }
            /// <summary>
            /// [VMServerBasicTableModel] Table-Bodyの行情報を作ります。
            /// </summary>
            /// <param name="obj">パフォーマンス</param>
            /// <returns>基本情報Table-Body行</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                //性能が取得できない場合は終了
                if (!(obj is Hashtable))
                {
                    // A null result rather than an empty array is returned when the hardware data
                    // is not a Hashtable.
                    return null;
                }
                
                // The hashtable is read only by the keys "CPUProductName" and "Processor"; a
                // missing key or non-string value gives null text for that cell.
                Hashtable hashTable = obj as Hashtable;

                string digit = Messages.Text_Format_F0;

                //表記文言
                string performaceCPUFormat = digit + " MHz";
                string performanceMemoryFormat = digit + " MB";

                // パフォーマンス,
                List<TALTANORTableCell> tableCellList = new List<TALTANORTableCell>();
                List<TALTANORTableRow> tableRowList = new List<TALTANORTableRow>();

                //UUID表記
                TALTANORTableCell UUIDNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_Uuid);
                // Widths 32% / 68% are set on the first row only, as in the VM model with
                // different values.
                UUIDNameCell.width = "32%";
                tableCellList.Add(UUIDNameCell);

                Guid value = Machine.Uuid;
                // The UUID uses the default hyphenated Guid format in upper case, e.g.
                // "3F2504E0-4F89-11D3-9A0C-0305E82C3301".
                string displayValue = value.ToString().ToUpper();
                TALTANORTableCell UUIDValueCell = TALTANORTableCell.CreateTextCell(displayValue);
                UUIDValueCell.width = "68%";
                tableCellList.Add(UUIDValueCell);

                TALTANORTableRow uuidRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(uuidRow);

                //CPU型表記
                TALTANORTableCell CPUName = TALTANORTableCell.CreateTextCell(Messages.Text_CPUType);
                tableCellList.Add(CPUName);

                // The CPU type row always appears, even with null text.
                string cpuValue = hashTable["CPUProductName"] as string;

                TALTANORTableCell CPUValue = TALTANORTableCell.CreateTextCell(cpuValue);
                tableCellList.Add(CPUValue);

                TALTANORTableRow CPUModelRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(CPUModelRow);

                
                //プロセッサ情報表記
                TALTANORTableCell processerName = TALTANORTableCell.CreateTextCell(Messages.Text_Processor);
                tableCellList.Add(processerName);

                // The processor row likewise always appears, whatever the key holds.
                string processer = hashTable["Processor"] as string;

                TALTANORTableCell processerValue = TALTANORTableCell.CreateTextCell(processer);
                tableCellList.Add(processerValue);

                TALTANORTableRow processerRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(processerRow);
            
                //CPU情報

                TALTANORTableCell cpuNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_CPUUsage);
                tableCellList.Add(cpuNameCell);

                TALTANORTableCell cpuValueCell;
                // A null summary and a summary missing usable CPU numbers both lead to an empty
                // text cell.
                if (MachineSummary == null)
                {
                    cpuValueCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    if (MachineSummary.QuickStats == null ||
                    Single.IsNaN(MachineSummary.QuickStats.CpuUsage) ||
                    Single.IsNaN(MachineSummary.QuickStats.CpuUsageMHz))
                    {
                        cpuValueCell = TALTANORTableCell.CreateTextCell("");
                    }
                    else
                    {
                        // The maximum is the clock speed times the number of logical processors;
                        // for example 2400 MHz and 8 logical processors give 19200.
                        int maxCpuValue = (MachineSummary.PhysicalCpu.MaxClockSpeed * MachineSummary.PhysicalCpu.NumLogicalProcessors);
                        // The bar value is the CPU percentage converted to int with 40 as the
                        // second argument and "#0f0" as the last; the label reads "used / max
                        // MHz", e.g. "4800 / 19200 MHz".
                        cpuValueCell = TALTANORTableCell.CreateProgressCell(Convert.ToInt32(MachineSummary.QuickStats.CpuUsage),
                                                                                        40,
                                                                                        String.Format(digit,
                                                                                        MachineSummary.QuickStats.CpuUsageMHz)
                                                                                        + " / "
                                                                                        + String.Format(performaceCPUFormat, maxCpuValue),
                                                                                        "#0f0");
                    }
                }

                tableCellList.Add(cpuValueCell);

                TALTANORTableRow cpuRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(cpuRow);

                //メモリ情報
                TALTANORTableCell memoryNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_MemoryUsage);
                tableCellList.Add(memoryNameCell);

                TALTANORTableCell memoryValueCell;
                if (MachineSummary == null)
                {
                    memoryValueCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    if (MachineSummary.QuickStats == null ||
                    Single.IsNaN(MachineSummary.QuickStats.MemoryUsage) ||
                    Single.IsNaN(MachineSummary.QuickStats.MemoryUsageMB))
                    {
                        memoryValueCell = TALTANORTableCell.CreateTextCell("");
                    }
                    else
                    {
                        // Same memory label as in the VM model, "used / total MB", but with the 40
                        // argument and "#0f0" like the CPU bar.
                        memoryValueCell = TALTANORTableCell.CreateProgressCell(String.Format(digit,
                                                                                    MachineSummary.QuickStats.MemoryUsage),
                                                                                    40,
                                                                                    String.Format(digit,
                                                                                    MachineSummary.QuickStats.MemoryUsageMB)
                                                                                    + " / "
                                                                                    + String.Format(performanceMemoryFormat,
                                                                                    MachineSummary.Memory.VirtualQuantity),
                                                                                    "#0f0");
                    }
                }

                tableCellList.Add(memoryValueCell);

                TALTANORTableRow memoryRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(memoryRow);

                return tableRowList.ToArray();
            }
        }


        /// <summary>
        /// [DiskVolumeBasicTableModel] Table-Body 基本情報のベースクラスです。
        /// </summary>
        private class DiskVolumeBasicTableModel : TALTANORObjectTableModel
        {
            /// <summary>
            /// DiskPartition
            /// </summary>
            private DiskPartition diskPartition
            {
                get;
                set;
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public DiskVolumeBasicTableModel(DiskPartition diskPartition)
            {
                // May be null; ConvertToRows then skips the datastore rows and shows only the tag
                // row.
                this.diskPartition = diskPartition;
            }

            /// <summary>
            /// [DiskVolumeBasicTableModel] Table-Bodyの行情報を作ります。
            /// </summary>
            /// <param name="obj">性能</param>
            /// <returns>基本情報Table-Body行</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                // Anything other than a DiskVolume gives null rather than an empty array.
                if (!(obj is DiskVolume))
                {
                    return null;
                }

                DiskVolume diskVolume = obj as DiskVolume;

                // パフォーマンス行,
                List<TALTANORTableCell> tableCellList = new List<TALTANORTableCell>();
                List<TALTANORTableRow> tableRowList = new List<TALTANORTableRow>();

                #region VMFSが取得できる場合は行を作成

                //POST対応
                IntegratedTopologyNodeType topologyviewtype = (IntegratedTopologyNodeType)Enum.Parse(typeof(IntegratedTopologyNodeType),
                                                                                                    HttpContext.Current.Request["topologyviewtype"],
                                                                                                    true);
                // diskId and parentId are read from the request for the datastore link; the
                // options and from-page text are built even when no datastore row follows.
                Guid diskId = TALTANORUtility.StringToGuid(HttpContext.Current.Request["diskId"]);
                Guid parentId= TALTANORUtility.StringToGuid(HttpContext.Current.Request["parentId"]);
                
                string options = GetPopupOptions(topologyviewtype, parentId);
                string from = GetPopupFromPage(topologyviewtype);
                
                // The datastore rows appear only when the partition exists and its Type has the
                // DataStore bit set.
                if (diskPartition != null &&
                   (diskPartition.Type & DiskType.DataStore) == DiskType.DataStore)
                {
                    //DataStoreの場合はDataStore行を生成する
                    
                    //VMFS名表記
                    TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(Messages.Text_VMFSName);
                    nameCell.width = "32%";
                    tableCellList.Add(nameCell);
                    
                    //リンク指定　POST送信用　datastore情報詳細画面へ
                    //URL作成
                    string beforeurl = "{frompage:'topology',action:'show',datastoreId:'" + 
                                                                    diskPartition.Identifier.ToString("N") + 
                                                                    "',diskId:'" + diskId.ToString().Replace("-", "") + "',topologyviewtype:'" + topologyviewtype + "',eventFromPage:'" + from + "'," + options + "}";

                    //戻りボタン処理
                     string afterurl = "{frompage:'topology',action:'show',datastoreId:'" +
                                                               diskPartition.Identifier.ToString("N") +
                                                               "',eventFromPage:'" + from + "'," + options + "}";

                    // The link opens the datastore detail page; beforeurl goes as parameters on
                    // open, afterurl as actionParameters for the action page, and only beforeurl
                    // carries diskId and topologyviewtype.
                    string href = "javascript:openSettingView('Virtual/DatastoreDetail.aspx',"
                                  + "'Virtual/Action/DatastoreDetailAction.aspx',"
                                  + "{parameters:" + beforeurl + ",actionParameters:" +  afterurl +"})";

                    TALTANORTableCell cell = TALTANORTableCell.CreateLinkCell(diskPartition.Name, href);
                    cell.width = "68%";

                    tableCellList.Add(cell);
                    //行を作る
                    TALTANORTableRow datastorerow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                    
                    //テーブルに設定
                    tableRowList.Add(datastorerow);

                    //バーグラフ表記付で情報を取得
                    TALTANORTableCell MemoryNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_DataStoreConsumption);
                    tableCellList.Add(MemoryNameCell);

                    // A size of zero or less skips the bar and so avoids dividing by zero when
                    // computing the rate below.
                    if (diskPartition.Size > 0)
                    {
                        //値取得＝totalSize(空き容量+使用容量)
                        double totalSize = diskPartition.Size / 1024.0; 
                        // Both values are divided by 1024 and the label uses the GB unit text. The
                        // rate is usage times 100 over total, rounded to int: for size 204800 and
                        // usage 51200 that is 200.00 and 50.00, rate 25, label "50.00 / 200.00"
                        // plus the unit.
                        double diskUsage = diskPartition.Usage / 1024.0; 

                        //100倍して取得
                        int rate = Convert.ToInt32(diskUsage * 100 / totalSize);

                        // Bar with value rate, 40 as the second argument and colour "#0f0", like
                        // the machine models.
                        TALTANORTableCell MemoryValueCell = TALTANORTableCell.CreateProgressCell(rate,
                                                                                      40,
                                                                                      diskUsage.ToString("F2") + " / " + totalSize.ToString("F2") + Messages.Text_Unit_GB,
                                                                                      "#0f0"
                                                                                      );
                        tableCellList.Add(MemoryValueCell);
                    }
                    else
                    {
                        TALTANORTableCell MemoryValueCell = TALTANORTableCell.CreateTextCell("");
                        tableCellList.Add(MemoryValueCell);
                    }
                    TALTANORTableRow diskSpaceRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                    tableRowList.Add(diskSpaceRow);
                }
                #endregion

                #region それ以外
                //タグ表記
                TALTANORTableCell nameStoragePoolCell = TALTANORTableCell.CreateTextCell(Messages.Text_Tag);
                tableCellList.Add(nameStoragePoolCell);

                TALTANORTableCell diskStoragePoolValueCell;
                // The tag row is added for every volume, whether or not datastore rows came first.
                diskStoragePoolValueCell = TALTANORTableCell.CreateTextCell(diskVolume.Tag);
                //値
                tableCellList.Add(diskStoragePoolValueCell);

                //行を作る
                TALTANORTableRow storagePoolSpacerow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                //テーブルに設定
                tableRowList.Add(storagePoolSpacerow);
                #endregion

                return tableRowList.ToArray();
            }
        }

        /// <summary>
        /// [StoragePoolBasicTableModel] Table-Body 基本情報のベースクラスです。
        /// </summary>
        private class StoragePoolBasicTableModel : TALTANORObjectTableModel
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public StoragePoolBasicTableModel()
            {
               
            }

            /// <summary>
            /// [StoragePoolBasicTableModel] Table-Bodyの行情報を作ります。
            /// </summary>
            /// <param name="obj">性能</param>
            /// <returns>基本情報Table-Body行</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                // Non-StoragePool input gives null.
                if (!(obj is StoragePool))
                {
                    return null;
                }

                StoragePool storagePool = obj as StoragePool;

                // "{0:F0}" rounds to a whole number; a rate of 37.6 is shown as "38".
                string digit = "{0:F0}";

                // パフォーマンス行,
                List<TALTANORTableCell> tableCellList = new List<TALTANORTableCell>();
                List<TALTANORTableRow> tableRowList = new List<TALTANORTableRow>();


                #region 制限値の情報取得できれば編集
                //制限値名表記
                TALTANORTableCell sizeNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_LimitSize);
				tableCellList.Add(sizeNameCell);

                // The limit row shows storagePool.Size.
                string sizeValue = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Size);
                TALTANORTableCell sizeValueCell = TALTANORTableCell.CreateTextCell(sizeValue);
                tableCellList.Add(sizeValueCell);

                TALTANORTableRow sizeRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(sizeRow);
                #endregion

                #region 割り当て容量の情報取得できれば編集
                //割り当て容量表記
                TALTANORTableCell allocatedNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_AllocatedSize);
                tableCellList.Add(allocatedNameCell);

                // The allocation bar compares Usage against Size through
                // TALTANORUtility.GetRatePercent.
                float rate = TALTANORUtility.GetRatePercent(storagePool.Usage, storagePool.Size);
                string usage = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Usage);

                // The rounded rate is given both as the bar value and as the last argument; the
                // middle label is the usage in optimized units, with colour "#00BFFF".
                TALTANORTableCell allocatedValueCell = TALTANORTableCell.CreateProgressCell(String.Format(digit, rate),
                                                                                      50,
                                                                                      usage,
                                                                                      "#00BFFF",
                                                                                      String.Format(digit, rate));
                tableCellList.Add(allocatedValueCell);

                TALTANORTableRow allocatedRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(allocatedRow);
                #endregion

                #region 物理容量の情報取得できれば編集
                //物理容量表記
                TALTANORTableCell firstDiskNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_PhysicsVolume);
                tableCellList.Add(firstDiskNameCell);

                string firstDiskValue = StorageUtility.GetOptimizedSizeAndUnits(storagePool.PhysicalSize);
                TALTANORTableCell firstDiskNameValueCell = TALTANORTableCell.CreateTextCell(firstDiskValue);
                tableCellList.Add(firstDiskNameValueCell);

                TALTANORTableRow firstDiskRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(firstDiskRow);
                #endregion


                #region 実際の使用量の情報取得できれば編集
                //実使用量表記
                TALTANORTableCell realUsageNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_RealUsage);
                tableCellList.Add(realUsageNameCell);

                // The real-usage bar compares ConsumedSize against PhysicalSize, while the
                // allocation bar above compares Usage against Size.
                float realUsageRate = TALTANORUtility.GetRatePercent(storagePool.ConsumedSize, storagePool.PhysicalSize);
                string realUsageValue = StorageUtility.GetOptimizedSizeAndUnits(storagePool.ConsumedSize);
                // This bar is built by StorageUtility.CreateProgressCell with Vector.Positive
                // rather than by TALTANORTableCell directly.
                TALTANORTableCell realUsageCell = StorageUtility.CreateProgressCell(realUsageRate,realUsageValue,StorageUtility.Vector.Positive);
                                                                                      
                tableCellList.Add(realUsageCell);

                TALTANORTableRow realUsageRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(realUsageRow);
                #endregion




                //Tag行の表記
                TALTANORTableCell nameCell = TALTANORTableCell.CreateTextCell(Messages.Text_Tag);
                tableCellList.Add(nameCell);

                // The pool table ends with the tag row; the disk array table built from totals has
                // no tag row.
                TALTANORTableCell valueCell = TALTANORTableCell.CreateTextCell(storagePool.Tag);
                //値
                tableCellList.Add(valueCell);

                //行を作る
                TALTANORTableRow row = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                //テーブルに設定
                tableRowList.Add(row);

                return tableRowList.ToArray();
            }
        }



        /// <summary>
        /// [DiskArrayBasicTableModel] Table-Body 基本情報のベースクラスです。
        /// </summary>
        private class DiskArrayBasicTableModel : TALTANORObjectTableModel
        {
            /// <summary>
            /// Totals of all the array's pools, fixed at construction; ConvertToRows reads only
            /// these fields and not the object passed in.
            /// </summary>
            private long spoolsize;
            private long spoolusage;
            private long spoolphysicalsize;
            private long spoolconsumedsize;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="spsize">long</param>
            /// <param name="spusage">long</param>
            /// <param name="physicalsize">long</param>
            /// <param name="consumedsize">long</param>
            public DiskArrayBasicTableModel(long spsize, long spusage, long physicalsize, long consumedsize)
            {
                this.spoolsize = spsize;
                this.spoolusage = spusage;
                this.spoolphysicalsize = physicalsize;
                this.spoolconsumedsize = consumedsize;
            }

            /// <summary>
            /// [DiskArrayBasicTableModel] Table-Bodyの行情報を作ります。
            /// </summary>
            /// <param name="obj">性能</param>
            /// <returns>基本情報Table-Body行</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                // The object must still be a DiskArrayDetail, but none of its members are read.
                if (!(obj is DiskArrayDetail))
                {
                    return null;
                }

                // The initial value is always overwritten by the two GetRatePercent calls below
                // before use.
                float rate = Single.Epsilon;
                string usage = "";

                string digit = "{0:F0}";

                // パフォーマンス行,
                List<TALTANORTableCell> tableCellList = new List<TALTANORTableCell>();
                List<TALTANORTableRow> tableRowList = new List<TALTANORTableRow>();


                #region 制限値の情報取得できれば編集
                //制限値名表記
                TALTANORTableCell sizeNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_LimitSize);
                tableCellList.Add(sizeNameCell);

                TALTANORTableCell sizeValueCell = TALTANORTableCell.CreateTextCell(StorageUtility.GetOptimizedSizeAndUnits(spoolsize));
                tableCellList.Add(sizeValueCell);

                TALTANORTableRow sizeRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(sizeRow);
                #endregion

                #region 割り当て容量の情報取得できれば編集
                //割り当て容量表記
                TALTANORTableCell allocatedNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_AllocatedSize);
                tableCellList.Add(allocatedNameCell);

                // Rate of summed pool usage over summed pool size; with totals 100 and 400 the
                // percentage is 25, shown as "25" by the {0:F0} format.
                rate = TALTANORUtility.GetRatePercent(spoolusage, spoolsize);
                usage = StorageUtility.GetOptimizedSizeAndUnits(spoolusage);

                TALTANORTableCell allocatedValueCell = TALTANORTableCell.CreateProgressCell(String.Format(digit, rate),
                                                                                      50,
                                                                                      usage,
                                                                                      "#00BFFF",
                                                                                      String.Format(digit, rate));
                tableCellList.Add(allocatedValueCell);

                TALTANORTableRow allocatedRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(allocatedRow);
                #endregion

                #region 物理容量の情報取得できれば編集
                //物理容量表記
                TALTANORTableCell firstDiskNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_PhysicsVolume);
                tableCellList.Add(firstDiskNameCell);

                TALTANORTableCell firstDiskNameValueCell = TALTANORTableCell.CreateTextCell(StorageUtility.GetOptimizedSizeAndUnits(spoolphysicalsize));
                tableCellList.Add(firstDiskNameValueCell);

                TALTANORTableRow firstDiskRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(firstDiskRow);
                #endregion


                #region 実際の使用量の情報取得できれば編集
                //実使用量表記
                TALTANORTableCell realUsageNameCell = TALTANORTableCell.CreateTextCell(Messages.Text_RealUsage);
                tableCellList.Add(realUsageNameCell);

                // Real usage is summed consumed size over summed physical size, the same pairing
                // as the single-pool table.
                rate = TALTANORUtility.GetRatePercent(spoolconsumedsize, spoolphysicalsize);
                usage = StorageUtility.GetOptimizedSizeAndUnits(spoolconsumedsize);
                TALTANORTableCell realUsageCell = StorageUtility.CreateProgressCell(rate, usage, StorageUtility.Vector.Positive);

                tableCellList.Add(realUsageCell);

                TALTANORTableRow realUsageRow = TALTANORUtility.CreateTALTANORTableRow(tableCellList);
                tableRowList.Add(realUsageRow);
                #endregion


                // Four rows: limit, allocated, physical and real usage.
                return tableRowList.ToArray();
            }
        }

        /// <summary>
        /// ノードパス情報を取得します。
        /// </summary>
        /// <returns>ノードパス情報</returns>
        /// <param name="parentId">親ノードID</param>
        /// <param name="id">ノードID</param>
        public static TALTANORMenu GetNodepath( String parentId, String id )
        {
        // When the popup was opened from a storage pool page, the path gets an extra step back to
        // that pool; poolParentId and parentName come from the options GetPopupOptions built for a
        // StoragePool view, and "storagePool" is the from-page value GetPopupFromPage returns for
        // it.
        if ( "storagePool".Equals( HttpContext.Current.Request[ "eventFromPage" ] ) )
            {
            // Request values are passed through HttpUtility.JavaScriptStringEncode before being
            // placed inside the quoted JavaScript strings.
            string href = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx',"
            + "'Resource/Storage/Action/StoragePoolDetailAction.aspx'," +
            		      				  "{parameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode( parentId ) + "',parentId:'" + HttpUtility.JavaScriptStringEncode( HttpContext.Current.Request[ "poolParentId" ] ) + "'},actionParameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode( parentId ) + "',parentId:'" + HttpUtility.JavaScriptStringEncode( HttpContext.Current.Request[ "poolParentId" ] ) + "'}})";
            // The pool's disk array id (poolParentId) and name are used as the parent step of the
            // path; the last argument is a link that does nothing.
            return TALTANORUtility.GetNodepath( HttpContext.Current.Request[ "poolParentId" ], HttpContext.Current.Request[ "parentName" ], href, id,"javascript:return void(0);" );
            }
        // Same as above for a disk volume page: diskarrayid and volumeParentId come from the
        // DiskVolume options and "diskVolume" is its from-page value.
        if ( "diskVolume".Equals( HttpContext.Current.Request[ "eventFromPage" ] ) )
            {
            string href = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx',"
            + "'Resource/Storage/Action/DiskVolumeDetailAction.aspx'," +
            		      				  "{parameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode( parentId ) + "',diskarrayid:'" + HttpUtility.JavaScriptStringEncode( HttpContext.Current.Request[ "diskarrayid" ] ) + "',parentId:'" + HttpUtility.JavaScriptStringEncode( HttpContext.Current.Request[ "volumeParentId" ] ) + "'},actionParameters:{action : 'show',id :'" + HttpUtility.JavaScriptStringEncode( parentId ) + "',diskarrayid:'" + HttpUtility.JavaScriptStringEncode( HttpContext.Current.Request[ "diskarrayid" ] ) + "',parentId:'" + HttpUtility.JavaScriptStringEncode( HttpContext.Current.Request[ "volumeParentId" ] ) + "'}})";
            return TALTANORUtility.GetNodepath( HttpContext.Current.Request[ "volumeParentId" ], HttpContext.Current.Request[ "parentName" ], href, id,"javascript:return void(0);" );
            }

        // Any other eventFromPage, including none, gives the plain two-level path with an empty
        // link.
        return TALTANORUtility.GetNodepath( parentId, id ,"");
        }

        /// <summary>
        /// 関連詳細画面へPOST送信する文字列を返却します。
        /// </summary>
        /// <param name="topologyviewtype">IntegratedTopologyNodeType</param>
        /// <param name="parentId">Guid</param>
        /// <returns>情報詳細画面へPOST送信する文字列</returns>
        public static string GetPopupOptions(IntegratedTopologyNodeType topologyviewtype, Guid parentId)
        {
            // Returns key:value pairs without braces, meant to be spliced into a JavaScript object
            // literal such as the event and datastore links above.
            switch (topologyviewtype)
            {
                case IntegratedTopologyNodeType.OperationTop:
                case IntegratedTopologyNodeType.Tenant:
                case IntegratedTopologyNodeType.Category:
                case IntegratedTopologyNodeType.OperationGroup:
                case IntegratedTopologyNodeType.PhysicalMachine:
                case IntegratedTopologyNodeType.VirtualMachine:
                case IntegratedTopologyNodeType.VirtualMachineServer:
                case IntegratedTopologyNodeType.LogicalMachine:
                case IntegratedTopologyNodeType.DiskArray:
                case IntegratedTopologyNodeType.PhysicalSwitch:
                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomSwitch:
                case IntegratedTopologyNodeType.CustomDiskArray:
                case IntegratedTopologyNodeType.CustomOther:
                case IntegratedTopologyNodeType.FCSwitch:
                case IntegratedTopologyNodeType.UPS:
                case IntegratedTopologyNodeType.EMCard:
                case IntegratedTopologyNodeType.Rack:
                    // For most types the text carries only parentId in "N" format, from:'topology'
                    // and the enum name, e.g. "parentId:'<32 hex digits>', from:'topology',
                    // topologyviewtype:'Rack'".
                    return "parentId:'" + parentId.ToString("N") + "', from:'topology', "
                           + "topologyviewtype:'" + topologyviewtype + "'";
                case IntegratedTopologyNodeType.DiskVolume:

                    IStorageManager manager = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
                    // For a disk volume view parentId is the volume's id; the volume is queried so
                    // its disk array id and name can be added for GetNodepath.
                    DiskVolume diskVolume = manager.QueryDiskVolume(parentId);

                    // The volume name is JavaScript-encoded because it is user data placed inside
                    // quotes; the disk array id is written twice, as volumeParentId and as
                    // diskarrayid.
                    return "parentId:'" + parentId.ToString("N") + "', from:'topology', "
                    + "volumeParentId:'" + diskVolume.DiskArrayId.ToString("N") + "', " +
                    "parentName:'" + HttpUtility.JavaScriptStringEncode(diskVolume.Name) + "', " +
                    "topologyviewtype:'" + topologyviewtype + "'," +
                    "diskarrayid:'" + diskVolume.DiskArrayId.ToString("N") + "'";

				case IntegratedTopologyNodeType.StoragePool:
                    IStorageManager manager1 = ((IStorageManager)TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name));
                    // For a storage pool view parentId is the pool's id; its disk array id becomes
                    // poolParentId and its encoded name parentName.
                    StoragePool storagePool = manager1.GetStoragePoolForResource(parentId);

                    return "parentId:'" + parentId.ToString("N") + "', from:'topology', "
                        + "poolParentId:'" + storagePool.DiskArrayId.ToString("N") + "', " +
                        "topologyviewtype:'" + topologyviewtype + "'," +
                        "parentName:'" + HttpUtility.JavaScriptStringEncode(storagePool.Name) + "'," +
                       "diskarrayid:'" + storagePool.DiskArrayId.ToString("N") + "'";
                // Unlisted types give null, and callers concatenate that into their link strings
                // as nothing.
                default:
                    //トポロジ詳細情報にないものなので何もしない
                    return null;
            }
        }

        #endregion
        /// <summary>
        /// 関連詳細画面へページ遷移したい場合のページ名を返却します。
        /// </summary>
        /// <param name="topologyviewtype">IntegratedTopologyNodeType</param>
        /// <returns>関連詳細画面へのページ名</returns>
        public static string GetPopupFromPage(IntegratedTopologyNodeType topologyviewtype)
        {
            // The returned name is sent as eventFromPage; GetNodepath compares it with
            // "storagePool" and "diskVolume", so those two strings must stay in step with it.
            switch (topologyviewtype)
            {
                case IntegratedTopologyNodeType.OperationTop:
                case IntegratedTopologyNodeType.Tenant:
                case IntegratedTopologyNodeType.Category:
                case IntegratedTopologyNodeType.OperationGroup:
                    // OperationTop and the three group types share one page name.
                    return "operationgroup";
                case IntegratedTopologyNodeType.PhysicalMachine:
                case IntegratedTopologyNodeType.VirtualMachine:
                case IntegratedTopologyNodeType.VirtualMachineServer:
                case IntegratedTopologyNodeType.LogicalMachine:
                    return "machineDetail";
				case IntegratedTopologyNodeType.DiskArray:
					return "diskArray";
				case IntegratedTopologyNodeType.PhysicalSwitch:
					return "switch";
                case IntegratedTopologyNodeType.CustomObject:
                case IntegratedTopologyNodeType.CustomSwitch:
                case IntegratedTopologyNodeType.CustomDiskArray:
                case IntegratedTopologyNodeType.CustomOther:
                case IntegratedTopologyNodeType.FCSwitch:
                case IntegratedTopologyNodeType.UPS:
                case IntegratedTopologyNodeType.EMCard:
                case IntegratedTopologyNodeType.Rack:
                    return "customobject";
                case IntegratedTopologyNodeType.DiskVolume:
                    return "diskVolume";
                case IntegratedTopologyNodeType.StoragePool:
                    return "storagePool";
                // Unlisted types give null, concatenated into links as an empty value.
                default:
                    //トポロジ詳細情報にないものなので何もしない
                    return null;
            }
        }
    }
}
