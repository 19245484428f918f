/*
 * Gives the web console one class for machine operations such as lookups, power and LED requests,
 * parts status, accounts, backup and restore, tags and custom properties, each of which calls a
 * same-named or near-same-named method on the WcfClient inherited from AbstractManager. The class
 * keeps no state of its own, so its methods can be called in any order. Most methods pass their
 * arguments through untouched and return the client's result as is, nulls included. Only three do
 * more: QuerySelectedMachine filters the full machine list locally, GetMachineSummary unwraps one
 * entry from the bulk summary call, and SetTagByMachineId and UpdateCustomProperty reshape their
 * input first. The using aliases make names such as Machine, Parts and HardwarePartsStatus resolve
 * to one fixed namespace's type, so this file compiles without ambiguity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Web.Util;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using Manager = ZenvoNor.Model.Manager;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using Parts = ZenvoNor.Model.Parts;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;

namespace WebConsole.Business {
    /// <summary>
    /// MachineManager クラスです。
    /// </summary>
    public class MachineManager : AbstractManager, IMachineManager {
        /// <summary>
        /// 部品状態リストを取得する。
        /// </summary>
        /// <param name="machineId">物理サーバID</param>
        /// <returns>部品状態リスト</returns>
        public HardwarePartsStatus[] EnumerateHardwarePartsStatus(Guid machineId) {
            // Every method in this class follows the same pattern. Only
            // System.ServiceModel.FaultException is converted to TALTANORException. Other exceptions
            // thrown by the client, such as communication or timeout errors, pass to the caller
            // unchanged.
            try {
                // The machine id goes to the client unchanged, and the returned array, whether
                // empty or null, reaches the caller without inspection.
                return this.WcfClient.EnumerateHardwarePartsStatus(machineId);
            }
            catch (System.ServiceModel.FaultException e) {
                // The service fault is handed to the TALTANORException constructor, so callers of
                // this class see that type instead of a System.ServiceModel fault type.
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// Machineに紐づいたMachine利用情報詳細群を取得します。
        /// </summary>
        /// <param name="gather">集計するフラグ</param>
        /// <returns>Machine利用情報詳細群</returns>
        public Dictionary<Guid, MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, Guid[] ids) {
            try {
                // All four arguments are forwarded in their declared order. The ids array is not
                // checked here, so a null or empty array reaches the service as given, and the
                // Guid-keyed dictionary comes back directly.
                return this.WcfClient.EnumerateMachineAccessHistoryDetailByMachineIds(gather, notCharged, needProfile, ids);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Machineに紐づいたMachine利用情報群を取得します。
        /// </summary>
        /// <param name="gather">集計するフラグ</param>
        /// <returns>Machine利用情報リスト</returns>
        public Dictionary<Guid, MachineAccessHistoryDetail[]> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile) {
            try {
                // Unlike the ByMachineIds variant, no id list is sent, so only the three flags
                // shape the request. The result has the same Guid-to-detail-array dictionary
                // shape.
                return this.WcfClient.EnumerateMachineAccessHistory(gather, notCharged, needProfile);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Machineに紐づかないMachine利用情報詳細群を取得します。
        /// </summary>
        /// <returns>Machine利用情報詳細群</returns>
        public Dictionary<Guid, MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, Guid[] ids) {
            try {
                // This variant takes no gather flag. notCharged, needProfile and ids are passed in
                // that order, and the dictionary from the client is returned unaltered.
                return this.WcfClient.EnumerateMachineAccessHistoryDetailNotGather(notCharged, needProfile, ids);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定されたMachineを更新します。
        /// </summary>
        /// <param name="machine">Machine</param>
        public void UpdateMachine(Machine machine) {
            try {
                // Success is shown only by returning without an exception. The machine object is
                // sent as given, with no null or field validation in this layer.
                this.WcfClient.UpdateMachine(machine);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定されたIDに紐づくMachineを取得します。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>Machine</returns>
        public Machine QueryMachine(Guid machineIdentifier) {
            try {
                // Whatever machine object the client produces for this id is returned directly.
                // This layer does not check whether a matching machine exists.
                return this.WcfClient.QueryMachine(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 全てのMachineを取得します。
        /// </summary>
        /// <returns>Machineリスト</returns>
        public MachineCollection EnumerateMachine() {
            MachineCollection coll = new MachineCollection();
            try {
                // The collection from the client is what the method returns. On a fault the method
                // leaves by throwing before the return, so a caller never gets a partial result.
                coll = this.WcfClient.EnumerateMachine();
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return coll;
        }

        /// <summary>
        /// 指定されたサーバグループに属し、電源状態がRunningであるMachineを取得します。
        /// </summary>
        /// <param name="serverGroupIdentifier">サーバグループコントローラID</param>
        /// <returns>Machineリスト</returns>
        public MachineCollection EnumerateRunningMachineByServerGroupId(Guid serverGroupIdentifier) {
            MachineCollection coll = new MachineCollection();
            try {
                // Only the group id is sent. The Running power-state filter named in the summary
                // is not applied locally, so it depends on the service.
                coll = this.WcfClient.EnumerateRunningMachineByServerGroupId(serverGroupIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return coll;
        }

        /// <summary>
        /// 指定したマシンの一次MACアドレスを取得します。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>一次MACアドレス</returns>
        public String GetMachinePrimaryMacAddress(Guid machineIdentifier) {
            try {
                // The MAC address string is returned exactly as the service formats it. This layer
                // does no parsing, case change or separator normalisation.
                return this.WcfClient.GetMachinePrimaryMacAddress(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定されたサーバ定義IDを使用しているMachineを取得
        /// </summary>
        /// <param name="serverDefinitionIdentifier">サーバ定義のID</param>
        /// <returns>該当Machine（未一致なら、Nullを返す）</returns>
        public Machine GetMachineByServerDefinitionId(Guid serverDefinitionIdentifier) {
            Machine resultDetail = new Machine();
            try {
                // The documented null for an unmatched definition is whatever the client returns.
                // That value sits in resultDetail at the return and is handed back unchanged.
                resultDetail = this.WcfClient.GetMachineByServerDefinitionId(serverDefinitionIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultDetail;
        }

        /// <summary>
        /// 指定されたMachineIDに合致する部品情報リストを取得します。
        /// </summary>
        /// <param name="machineIdentifier">物理サーバID</param>
        /// <returns>部品情報リスト</returns>
        public PartsCollection EnumeratePartsByMachineId(Guid machineIdentifier) {
            PartsCollection partsInfoCollection = new PartsCollection();
            try {
                // Every part type for the machine comes back in one collection. To narrow to one
                // kind such as NIC or HBA, use EnumeratePartsByMachineIdAndType instead.
                partsInfoCollection = this.WcfClient.EnumeratePartsByMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return partsInfoCollection;
        }

        /// <summary>
        /// 指定されたMachineIDと部品タイプに合致する部品リストを取得します。 <br></br>
        /// 例：NIC全体、HBA全体、IPメッセンジャー全体
        /// </summary>
        /// <param name="machineIdentifier">物理サーバID</param>
        /// <param name="partsType">部品のタイプ</param>
        public PartsCollection EnumeratePartsByMachineIdAndType(Guid machineIdentifier, PartsType partsType) {
            PartsCollection partsInfoCollection = new PartsCollection();
            try {
                // partsType is the only filter besides the machine id, and the filtering is done
                // by the service. The collection it returns is passed straight to the caller.
                partsInfoCollection = this.WcfClient.EnumeratePartsByMachineIdAndType(machineIdentifier, partsType);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return partsInfoCollection;
        }

        /// <summary>
        /// 物理サーバグループにより、サーバリストを取得します。
        /// </summary>
        /// <param name="physicalGroupIdentifier">物理サーバグループID</param>
        /// <returns>サーバリスト</returns>
        public MachineCollection EnumerateMachineByPhysicalGroupId(Guid physicalGroupIdentifier) {
            MachineCollection resultVMcoll = new MachineCollection();
            try {
                // The physical group id is forwarded alone. The collection returned by the client
                // is what this method hands back.
                resultVMcoll = this.WcfClient.EnumerateMachineByPhysicalGroupId(physicalGroupIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultVMcoll;
        }

        /// <summary>
        /// スイッチポートコントローラIDにより、サーバリストを取得します。
        /// </summary>
        /// <param name="devicePortIdentifier">スイッチポートコントローラID</param>
        /// <returns>サーバリスト</returns>
        public MachineCollection EnumerateMachineByPortId(Guid devicePortIdentifier) {
            MachineCollection resultVMcoll = new MachineCollection();
            try {
                // The lookup is by switch port id, so the machines returned are the ones the
                // service links to that port. No local filtering happens.
                resultVMcoll = this.WcfClient.EnumerateMachineByPortId(devicePortIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultVMcoll;
        }

        /// <summary>
        /// 指定したサーバの起動を要求する。
        /// </summary>
        /// <param name="machineIdentifierList">起動対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String StartupMachine(Guid[] machineIdentifierList) {
            string result = null;
            try {
                // The whole id array goes out in a single call, and one string comes back for the
                // batch, the request id in the summary, rather than one per machine.
                result = this.WcfClient.StartupMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return result;
        }

        /// <summary>
        /// 物理サーバを再起動します。
        /// </summary>
        /// <param name="machineIdentifierList">再起動対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String RebootMachine(Guid[] machineIdentifierList) {
            string result = null;
            try {
                // Reboot is requested for all ids in one call. The returned string is kept in
                // result and returned only after the call completes without a fault.
                result = this.WcfClient.RebootMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return result;
        }

        /// <summary>
        /// 物理サーバをシャットダウンします。
        /// </summary>
        /// <param name="machineIdentifierList">シャットダウン対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String ShutdownMachine(Guid[] machineIdentifierList) {
            string result = null;
            try {
                // Shutdown follows the same batch shape as StartupMachine and RebootMachine: one
                // array in, one request string out, and no per-id checks here.
                result = this.WcfClient.ShutdownMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return result;
        }

        /// <summary>
        /// 物理サーバをサスペンドします。
        /// </summary>
        /// <param name="machineIdentifierList">サスペンド対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String SuspendMachine(Guid[] machineIdentifierList) {
            string result = null;
            try {
                // The suspend request covers every id in the array at once. An empty or null array
                // is not intercepted here and goes to the service as is.
                result = this.WcfClient.SuspendMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return result;
        }

        /// <summary>
        /// 指定されたMachineからサーバ定義を取得します。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>サーバ定義</returns>
        public ServerDefinition GetServerDefinitionByMachineId(Guid machineIdentifier) {
            ServerDefinition resultSD = null;
            try {
                // resultSD receives the definition from the client and is returned as is, so a
                // machine with no server definition yields whatever the service sends for that
                // case.
                resultSD = this.WcfClient.GetServerDefinitionByMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultSD;
        }

        /// <summary>
        /// 指定された,区切りのMachineIdからMachineリストを取得します。
        /// </summary>
        /// <param name="machineIds">,区切りのMachineId文字列</param>
        /// <returns>Machineリスト</returns>
        public List<Machine> QuerySelectedMachine(string machineIds) {
            // Passing false means a matching machine is returned whatever its ManagedStatus,
            // managed or not.
            return QuerySelectedMachine(machineIds, false);
        }

        /// <summary>
        /// 指定された,区切りのMachineIdからMachineリストを取得します。
        /// </summary>
        /// <param name="machineIds">,区切りのMachineId文字列</param>
        /// <param name="isManaged">マネージドのみ</param>
        /// <returns>Machineリスト</returns>
        public List<Machine> QuerySelectedMachine(string machineIds, bool isManaged) {
            MachineCollection allMachineCollection = new MachineCollection();
            List<Machine> selectMachineCollection = new List<Machine>();
            // A null or empty string returns a new empty list before any service call, so no round
            // trip is made for an empty selection.
            if (machineIds == null || machineIds.Length <= 0) {
                return selectMachineCollection;
            }
            try {
                // Every machine is fetched and the filtering is done locally, so the cost grows
                // with the total machine count, not with how many ids were asked for.
                allMachineCollection = EnumerateMachine();
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            // Result order follows the order of EnumerateMachine, not the order of ids in the
            // input string. A machine is added at most once because the loop runs over machines,
            // not over ids.
            foreach (Machine selectMachine in allMachineCollection) {
                // Matching is a substring test: the machine id in "N" format, 32 lowercase hex
                // digits with no hyphens, is searched for inside machineIds. Separators therefore
                // do not matter, but hyphenated or uppercase ids never match, because
                // IndexOf(string) is case-sensitive. For example, "0f3c…a1,77b2…e9" selects
                // exactly the two machines whose N strings appear.
                if (machineIds.IndexOf(selectMachine.Identifier.ToString("N")) >= 0) {
                    if (isManaged) {
                        // With isManaged true, a matched machine is kept only when its
                        // ManagedStatus is Managed, and any other status drops it. With false, the
                        // status check is skipped entirely.
                        if (selectMachine.ManagedStatus == ManagedStatus.Managed) {
                            selectMachineCollection.Add(selectMachine);
                        }
                    } else {
                        selectMachineCollection.Add(selectMachine);
                    }
                }
            }
            // The list can be empty when nothing matches. It is a new List, so callers may change
            // it without touching the collection from EnumerateMachine.
            return selectMachineCollection;
        }

        /// <summary>
        /// ツリーに表示するルートを取得する。
        /// </summary>
        /// <param name="viewType">取得ビューのタイプ</param>
        /// <returns>ルートリスト</returns>
        public TreeNodeItem[] EnumerateTreeNodeItemTop(ViewType viewType) {
            try {
                // viewType picks which tree's root items the service returns. The array goes to
                // the caller unchanged.
                return this.WcfClient.EnumerateTreeNodeItemTop(viewType);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VMサーバMachineIDから所属VirtualManagerのManagerを取得する。
        /// </summary>
        /// <param name="vmServerMachineIdentifier"></param>
        /// <returns></returns>
        public Manager GetVirtualManagerByVMServerMachineId(Guid vmServerMachineIdentifier) {
            try {
                // This lookup takes the id of the VM server (the host machine), while
                // GetVirtualManagerByVMMachineId takes a VM's own id. Passing the wrong kind sends
                // a different query.
                return this.WcfClient.GetVirtualManagerByVMServerMachineId(vmServerMachineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VMMachineIdから所属VirtualManagerのManagerを取得する。
        /// </summary>
        /// <param name="vmMachineIdentifier"></param>
        /// <returns></returns>
        public Manager GetVirtualManagerByVMMachineId(Guid vmMachineIdentifier) {
            try {
                // This is the counterpart for a VM's own machine id. The Manager object, or
                // whatever the service returns when none applies, is passed back directly.
                return this.WcfClient.GetVirtualManagerByVMMachineId(vmMachineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Machineに紐づいたMachineDetailを取得する。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>Machine詳細情報</returns>
        public MachineDetail GetMachineDetailByMachineId(Guid machineIdentifier) {
            MachineDetail resultDetail = null;
            try {
                // resultDetail starts as null and holds the client's return value at the return,
                // so a null from the service reaches the caller.
                resultDetail = this.WcfClient.GetMachineDetailByMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultDetail;
        }

        /// <summary>
        /// 所有する管理丸ごと情報全取得
        /// </summary>
        /// <returns>管理丸取得情報</returns>
        public MachineDetailCollection EnumerateMachineDetail() {
            MachineDetailCollection resultDetailColl = null;
            try {
                // No filter argument exists here, so the full detail collection the service
                // chooses to send is returned in one piece.
                resultDetailColl = this.WcfClient.EnumerateMachineDetail();
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultDetailColl;
        }

        /// <summary>
        /// pManagerに紐づいてる管理丸ごと情報全取得
        /// </summary>
        /// <param name="managerIdentifier">PManager識別子</param>
        /// <returns>物理サーバ詳細リスト</returns>
        public MachineDetailCollection EnumerateMachineDetailByManagerId(Guid managerIdentifier) {
            MachineDetailCollection resultDetailColl = null;
            try {
                // The manager id scopes the detail list to machines under that manager. The
                // collection is returned as the client produced it.
                resultDetailColl = this.WcfClient.EnumerateMachineDetailByManagerId(managerIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultDetailColl;
        }

        /// <summary>
        /// 物理サーバグループに紐づいた管理丸ごと情報取得
        /// </summary>
        /// <param name="physicalGroupIdentifier">物理サーバグループ識別子</param>
        /// <returns>管理丸概要リスト</returns>
        public MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(Guid physicalGroupIdentifier) {
            MachineDetailCollection resultDetailColl = null;
            try {
                // The physical group id is the only filter. The detail collection from the client
                // is returned without change.
                resultDetailColl = this.WcfClient.EnumerateMachineDetailByPhysicalGroupId(physicalGroupIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultDetailColl;
        }

        /// <summary>
        /// VMサーバに紐づいて作成されてる管理丸ごと情報全取得
        /// </summary>
        /// <param name="machineIdentifier">VMサーバの識別子</param>
        /// <returns>仮想ゲスト詳細リスト</returns>
        public MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(Guid machineIdentifier) {
            MachineDetailCollection resultDetailColl = null;
            try {
                // The id given here is the VM server's, and the result lists guest details per the
                // summary. No local check confirms that the id is a VM server.
                resultDetailColl = this.WcfClient.EnumerateMachineDetailByVMServerMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return resultDetailColl;
        }


        /// <summary>
        /// 指定されたMachineからタグを取得します。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>Machineタグ</returns>
        public string GetTagByMachineId(Guid machineIdentifier) {
            string result = "";
            try {
                // The tag string from the client is what gets returned, and a null from the
                // service is passed on as null.
                result = this.WcfClient.GetTagByMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return result;
        }

        /// <summary>
        /// 指定されたMachineにタグを設定します。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <param name="tag">タグ</param>
        public void SetTagByMachineId(Guid machineIdentifier, string tag) {
            // A null tag is swapped for the empty string, so this method never sends null. For
            // example, SetTagByMachineId(id, null) sends "". Any other value, whitespace included,
            // passes through untouched.
            string settag = tag == null ? "" : tag;
            try {
                this.WcfClient.SetTagByMachineId(machineIdentifier, settag);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定されたMachineID+部品IDに合致する部品を削除します。
        /// </summary>
        /// <param name="machineIdentifier">物理サーバコントローラID</param>
        /// <param name="partsIdentifierList">部品ID</param>
        public void DeletePartsByMachineId(Guid machineIdentifier, Guid[] partsIdentifierList) {
            try {
                // The machine id and the array of part ids are sent together. No local check
                // confirms that the parts belong to that machine.
                this.WcfClient.DeletePartsByMachineId(machineIdentifier, partsIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// リソースを収集する。
        /// </summary>
        /// <param name="treeNodeitemList">ノード情報</param>
        /// <returns>リクエスト識別子</returns>
        public string CollectResource(TreeNodeItem[] treeNodeitemList) {
            try {
                // The tree items are sent as given, and the request identifier string from the
                // service is returned, so the caller can follow the collection.
                return this.WcfClient.CollectResource(treeNodeitemList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ツリーアイテム配列からリソース情報を収集する。
        /// </summary>
        /// <param name="treeNodeitemList">ツリーアイテム配列</param>
        /// <param name="collectTargetRequest">収集情報範囲</param>
        /// <param name="priority">収集優先度</param>
        /// <returns>リクエスト識別子</returns>
        public string CollectGroup(TreeNodeItem[] treeNodeitemList, CollectTargetMap collectTargetRequest, CollectPriority priority) {
            try {
                // Compared with CollectResource, this adds a target map and a priority. All three
                // arguments are forwarded in order, and the returned string is the request
                // identifier.
                return this.WcfClient.CollectGroup(treeNodeitemList, collectTargetRequest, priority);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// サーバMachineのNIC設定を更新する。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <param name="partsNic">Machineに対して更新するNIC Parts</param>
        /// <param name="devicePortIdentifier">接続ポートのID</param>
        public void UpdateMachineNetworkSetting(Guid machineIdentifier, Parts partsNic, Guid devicePortIdentifier) {
            try {
                // The NIC part, the machine id and the switch port id go together in one call.
                // Returning without an exception is the only sign that the update succeeded.
                this.WcfClient.UpdateMachineNetworkSetting(machineIdentifier, partsNic, devicePortIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// サーバMachineのストレージ設定を更新する。
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <param name="partsHba">Machineに対して更新するHBA Parts</param>
        public void UpdateMachineStorageSetting(Guid machineIdentifier, Parts partsHba) {
            try {
                // Storage settings are updated from the given HBA part. Unlike the network
                // variant, no port id is involved.
                this.WcfClient.UpdateMachineStorageSetting(machineIdentifier, partsHba);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Machineを検索する。
        /// </summary>
        /// <param name="searchString">検索文字列</param>
        /// <param name="isRunnningMachine">電源状態Runningのサーバのみ検索するかを判断する</param>
        /// <returns>マシン情報リスト</returns>
        public MachineDetailCollection Search(string searchString, bool isRunnningMachine) {
            try {
                // searchString is passed unchanged, so matching rules such as case and wildcards
                // belong to the service. The bool limits results to Running machines.
                return this.WcfClient.Search(searchString, isRunnningMachine);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// マシンを削除する。
        /// </summary>
        /// <param name="machineIdentifierList">物理サーバ識別子群</param>
        public void DeleteMachine(Guid[] machineIdentifierList) {
            try {
                // All ids are deleted through a single call. Only a service fault is translated,
                // and partial success is not reported here.
                this.WcfClient.DeleteMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 削除可能なマシンを全取得します。
        /// </summary>
        /// <returns>削除可能なマシン情報リスト</returns>
        public MachineDetailCollection EnumerateDeletableMachineDetail() {
            try {
                // Which machines count as deletable is decided by the service. This method only
                // relays the collection.
                return this.WcfClient.EnumerateDeletableMachineDetail();
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した管理状態のマシンを全取得します。
        /// </summary>
        /// <param name="managedStatus">管理状態</param>
        /// <returns>マシン情報リスト</returns>
        public MachineDetailCollection EnumerateMachineDetailByManagedStatus(ManagedStatus managedStatus) {
            try {
                // managedStatus is the sole filter sent. The collection the client returns is
                // handed back directly.
                return this.WcfClient.EnumerateMachineDetailByManagedStatus(managedStatus);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 機種に対応したコンソールパラメータ群を取得する。(対応していない場合はNullを返す)
        /// </summary>
        /// <param name="machineIdentifier">取得対象情報</param>
        /// <returns>パラメータ情報群</returns>
        public Dictionary<String, String> GetConsoleInfo(Guid machineIdentifier) {
            try {
                // The summary says models without support give null, and that null passes straight
                // through, so callers must check it before reading keys.
                return this.WcfClient.GetConsoleInfo(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理コンソールのサムネールを取得する。
        /// </summary>
        /// <param name="machineIdentifier">コンソール画面キャプチャー対象のマシン識別子</param>
        /// <param name="width">画面キャプチャーの横解像度</param>
        /// <param name="height">画面キャプチャーの縦解像度</param>
        /// <param name="refresh">画面キャプチャーの更新を要求する場合True</param>
        /// <returns>サムネール情報群</returns>
        public Stream GetConsoleThumbnailImage(Guid machineIdentifier, int width, int height, bool refresh) {
            try {
                // width, height and refresh are forwarded unchanged. The Stream is neither read
                // nor disposed here, so it stays open for the caller to consume and close.
                return this.WcfClient.GetConsoleThumbnailImage(machineIdentifier, width, height, refresh);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 識別子群から対応するマシン情報群を取得する。
        /// </summary>
        /// <param name="machineIdentifierList">物理サーバ識別子群</param>
        /// <returns>物理サーバ情報群</returns>
        public MachineDetailCollection QueryMachines(Guid[] machineIdentifierList) {
            try {
                // Unlike QuerySelectedMachine, the ids are given as a Guid array and the matching
                // happens in the service, which returns detail objects.
                return this.WcfClient.QueryMachines(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理サーバに対応するリソースツリーの識別子１の値、識別子３の値を取得する。
        /// </summary>
        /// <param name="machineIdentifier">物理サーバ識別子</param>
        /// <returns>リソースツリーの識別子１の値、識別子３の文字列</returns>
        public Dictionary<ViewType, String> GetMachineViewPath(Guid machineIdentifier) {
            try {
                // The dictionary maps each ViewType to a path string for this machine and is
                // returned as the client built it.
                return this.WcfClient.GetMachineViewPath(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// マシンの管理状態を変更する。
        /// </summary>
        /// <param name="machineIds">管理状態を変更する物理サーバ群</param>
        /// <param name="physicalGroupId">変更先の物理サーバグループ</param>
        /// <param name="managedStatus">管理状態</param>
        public void ChangeMachinesManagedStatus(Guid[] machineIds, Guid physicalGroupId, ManagedStatus managedStatus) {
            try {
                // All machines in the array are moved to one physical group with one managed
                // status in a single call. No per-machine result is returned.
                this.WcfClient.ChangeMachinesManagedStatus(machineIds, physicalGroupId, managedStatus);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// 指定したサーバの電源オンを要求する。
        /// </summary>
        /// <param name="machineIdentifierList">電源オン対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String PowerOnMachine(Guid[] machineIdentifierList) {
            try {
                // Power-on is requested for every id in one call, and the single string returned
                // identifies that request.
                return this.WcfClient.PowerOnMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバの電源オフを要求する。
        /// </summary>
        /// <param name="machineIdentifierList">電源オフ対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String PowerOffMachine(Guid[] machineIdentifierList) {
            try {
                // Power-off uses the same one-array, one-request-string shape as the other power
                // requests in this class.
                return this.WcfClient.PowerOffMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバのリセットを要求する。
        /// </summary>
        /// <param name="machineIdentifierList">リセット対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String ResetMachine(Guid[] machineIdentifierList) {
            try {
                // The reset request covers every id given. The returned string is passed to the
                // caller unchanged.
                return this.WcfClient.ResetMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ユニバーサルコネクタアカウント管理としてMachineを取得します。
        /// </summary>
        /// <param name="parentId">物理サーバ識別子</param>
        /// <param name="type">コネクタ種別指定</param>
        /// <returns>ユニバーサルコネクタアカウント</returns>
        public MachineAccount QueryMachineAccountByParentId(Guid parentId, ConnectType type) {
            try {
                // parentId and the connector type select one account. What comes back when none
                // exists depends on the service.
                return this.WcfClient.QueryMachineAccountByParentId(parentId, type);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// アカウントマネジメントで登録された情報を取得する。
        /// </summary>
        /// <param name="parentId">物理サーバ識別子</param>
        /// <returns>アカウント情報配列</returns>
        public MachineAccount[] EnumerateMachineAccountByParentId(Guid parentId) {
            try {
                // This variant takes no connector type, so every account registered for the parent
                // comes back in one array.
                return this.WcfClient.EnumerateMachineAccountByParentId(parentId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// UCのアカウント情報を削除する。
        /// </summary>
        /// <param name="machineId">物理サーバ識別子</param>
        /// <param name="connectTypeList">コネクタ種別リスト</param>
        /// <returns>リクエスト識別子</returns>
        public string DeleteMachineAccount(Guid machineId, ConnectType[] connectTypeList) {
            try {
                // Each connector type in the list names an account to delete for this machine. The
                // returned string is a request identifier, not a deletion count.
                return this.WcfClient.DeleteMachineAccount(machineId, connectTypeList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// UCのアカウント情報を削除する。
        /// </summary>
        /// <param name="spec">削除ユーザ情報</param>
        /// <returns>リクエスト識別子</returns>
        public string DeleteMachineAccountEx(DeleteMachineAccountSpec spec) {
            try {
                // This variant takes a single spec object in place of separate arguments. The
                // object goes to the client without local validation.
                return this.WcfClient.DeleteMachineAccountEx(spec);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// UCのアカウント情報を更新する。
        /// </summary>
        /// <param name="machineId">物理サーバ識別子</param>
        /// <param name="protocolList">プロトコルリスト</param>
        /// <returns>リクエスト識別子</returns>
        public string UpdateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, KeyValuePair<Protocol, bool>[] protocolList, bool isForce) {
            try {
                // The machine id, account, target range, protocol flags and isForce are forwarded
                // in order. Each pair in protocolList joins a Protocol with a bool.
                return this.WcfClient.UpdateMachineAccount(machineId, machineAccount, targetRange, protocolList, isForce);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// UCのアカウント情報を更新する。
        /// </summary>
        /// <param name="spec">更新ユーザ情報</param>
        /// <returns>リクエスト識別子</returns>
        public string UpdateMachineAccountEx(UpdateMachineAccountSpec spec) {
            try {
                // This is the spec-object form of UpdateMachineAccount. The request identifier
                // string from the client is returned unchanged.
                return this.WcfClient.UpdateMachineAccountEx(spec);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// UCのアカウント情報を作成する。
        /// </summary>
        /// <param name="machineId">物理サーバ識別子</param>
        /// <returns>リクエスト識別子</returns>
        public string CreateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, Protocol[] protocols, bool isForce, bool isOverwrite) {
            try {
                // isForce and isOverwrite are passed as given, and how they change the creation is
                // decided by the service. The request identifier comes back as a string.
                return this.WcfClient.CreateMachineAccount(machineId, machineAccount, targetRange, protocols, isForce, isOverwrite);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// UCのアカウントをサポートするプロトコル情報を取得する。
        /// </summary>
        /// <param name="machineId">物理サーバ識別子</param>
        /// <returns>プロトコル識別子リスト（Key：(プロトコル、プロトコルステータス)）</returns>
        public KeyValuePair<Protocol, ProtocolStatus>[] EnumerateTargetProtocolByAccount(Guid machineId, ConnectType type) {
            try {
                // Each returned pair joins a Protocol with its ProtocolStatus for this machine and
                // connector type. The array is passed back unchanged.
                return this.WcfClient.EnumerateTargetProtocolByAccount(machineId, type);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// マシンからリソース情報を更新する。
        /// </summary>
        /// <param name="machineIdentifiers">MachineコントローラIDリスト</param>
        /// <param name="collectTargetRequest">収集情報範囲</param>
        /// <param name="isSync">同期化フラグ</param>
        /// <returns>リクエストID</returns>
        public string RefreshMachine(Guid[] machineIdentifiers, CollectTargetMap collectTargetRequest, CollectPriority priority, bool isSync) {
            try {
                // isSync and priority are forwarded without local interpretation. Whether the call
                // waits for collection to finish is decided by the service.
                return this.WcfClient.RefreshMachine(machineIdentifiers, collectTargetRequest, priority, isSync);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Machineサマリを一括取得する。
        /// </summary>
        /// <param name="machineIdentifiers">Machineコントローラ識別子リスト</param>
        /// <returns>Machineサマリディレクトリ（Machineコントローラ識別子ごとのMachineサマリ格納）</returns>
        public Dictionary<Guid, MachineSummary> EnumerateMachineSummary(Guid[] machineIdentifiers, MachineSummaryScope scope) {
            try {
                // The result is keyed by machine identifier. GetMachineSummary relies on this
                // shape when it wraps a single id into this call.
                return this.WcfClient.EnumerateMachineSummary(machineIdentifiers, scope);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Machineサマリを個別に取得する。
        /// </summary>
        /// <param name="machineIdentifier">Machineコントローラ識別子</param>
        /// <returns>Machineサマリ</returns>
        public MachineSummary GetMachineSummary(Guid machineIdentifier, MachineSummaryScope scope) {
            // The single identifier is wrapped in a one-element array so the bulk summary call can
            // be reused. Service faults are already converted to TALTANORException inside
            // EnumerateMachineSummary.
            Dictionary<Guid, MachineSummary> summaryResult = this.EnumerateMachineSummary(new Guid[] { machineIdentifier }, scope);
            // Both checks are needed: a null dictionary or a missing key falls through to the
            // throw below instead of raising NullReferenceException or KeyNotFoundException. For
            // example, asking for id A and getting back a dictionary holding only B throws
            // TALTANORWebException.
            if (summaryResult != null && summaryResult.ContainsKey(machineIdentifier)) {
                return summaryResult[machineIdentifier];
            }
            // The outer TALTANORWebException is given an empty message. The text shown to the user
            // comes from the inner TALTANORException built from the Text_GetSummary_Failed resource.
            throw new TALTANORWebException("", new TALTANORException(Resources.Messages.Text_GetSummary_Failed));
        }

        /// <summary>
        /// 部品状態を読み取る。
        /// </summary>
        /// <param name="machineIdentifier">物理サーバID</param>
        public void ReadHardwarePartsStatus(Guid machineIdentifier) {
            try {
                // This is a void call with no result. To read the stored statuses afterwards, use
                // EnumerateHardwarePartsStatus.
                this.WcfClient.ReadHardwarePartsStatus(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理サーバを読み取る
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>物理サーバ</returns>
        public Machine GetPhysicalMachine(Guid machineIdentifier) {
            try {
                // This calls the physical-machine endpoint. GetLogicalMachine below takes the same
                // kind of id and calls a different client method.
                return this.WcfClient.GetPhysicalMachine(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 論理サーバを読み取る
        /// </summary>
        /// <param name="machineIdentifier">MachineコントローラID</param>
        /// <returns>論理サーバ</returns>
        public Machine GetLogicalMachine(Guid machineIdentifier) {
            try {
                // This is the logical counterpart of GetPhysicalMachine, and the returned Machine
                // is passed to the caller directly.
                return this.WcfClient.GetLogicalMachine(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバの電源OFF／ON要求を行う。
        /// </summary>
        /// <param name="machineIdentifierList">電源OFF／ON対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String PowerCycleMachine(Guid[] machineIdentifierList) {
            try {
                // The power-cycle request covers all ids in the array and returns one request
                // string.
                return this.WcfClient.PowerCycleMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバのメモリダンプ要求を行う。
        /// </summary>
        /// <param name="machineIdentifierList">メモリダンプ対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String DumpMachine(Guid[] machineIdentifierList) {
            try {
                // A memory dump is requested for every id in one call, and the client's request
                // string is returned as is.
                return this.WcfClient.DumpMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバのLED点灯要求を行う。
        /// </summary>
        /// <param name="machineIdentifierList">LED点灯対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String LedTurnOnMachine(Guid[] machineIdentifierList) {
            try {
                // The LED-on request covers all ids given. Use LedTurnOffMachine with the same ids
                // to reverse it.
                return this.WcfClient.LedTurnOnMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバのLED消灯要求を行う。
        /// </summary>
        /// <param name="machineIdentifierList">LED消灯対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String LedTurnOffMachine(Guid[] machineIdentifierList) {
            try {
                // The LED-off request uses the same batch shape as LedTurnOnMachine: one id array
                // in, one request string out.
                return this.WcfClient.LedTurnOffMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバのACPI Shutdown要求を行う。
        /// </summary>
        /// <param name="machineIdentifierList">ACPI Shutdown対象マシンID</param>
        /// <returns>リクエストID</returns>
        public String AcpiShutdownMachine(Guid[] machineIdentifierList) {
            try {
                // This sends the ACPI shutdown request, a separate client call from
                // ShutdownMachine and PowerOffMachine, for every id at once.
                return this.WcfClient.AcpiShutdownMachine(machineIdentifierList);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 部品状態を自己診断する
        /// </summary>
        /// <param name="machineId">物理サーバの識別子</param>
        /// <param name="isFlagForHWStutas">部品状態更新フラグ</param>
        public void ComprehensiveDiagnosisHardwarePartsStatus(Guid machineId, bool isFlagForHWStutas) {
            try {
                // The machine id and the update flag are forwarded as given. Returning without an
                // exception is the only result.
                this.WcfClient.ComprehensiveDiagnosisHardwarePartsStatus(machineId, isFlagForHWStutas);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 部品状態を設定する
        /// </summary>
        /// <param name="machineId">物理サーバの識別子</param>
        /// <param name="partsName">部品名</param>
        /// <param name="status">状態を表す文字列</param>
        public void UpdateHardwarePartsStatusByString(Guid machineId, string partsName, string status) {
            try {
                // partsName and status are plain strings sent unchanged. Which names and status
                // words are accepted is decided by the service.
                this.WcfClient.UpdateHardwarePartsStatusByString(machineId, partsName, status);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 部品状態を削除する
        /// </summary>
        /// <param name="machineId">物理サーバの識別子</param>
        /// <param name="partsNames">部品名</param>
        public void DeleteHardwarePartsStatus(Guid machineId, string[] partsNames) {
            try {
                // Each name in partsNames selects a status entry to remove for this machine. The
                // array is not checked for null or duplicates here.
                this.WcfClient.DeleteHardwarePartsStatus(machineId, partsNames);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// サーバをバックアップする。
        /// </summary>
        /// <param name="machineIdentifierList">物理サーバの識別子</param>
        /// <param name="info">バックアップのシナリオ設定情報</param>
        public void BackupMachine(Guid[] machineIdentifierList, Dictionary<string, int> info) {
            try {
                // The info dictionary maps setting names to int values and is forwarded untouched.
                // No request id comes back from this form.
                this.WcfClient.BackupMachine(machineIdentifierList, info);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// サーバをバックアップする。(失敗メッセージ付)
        /// </summary>
        /// <param name="machineIds">物理サーバの識別子</param>
        /// <param name="info">バックアップのシナリオ設定情報</param>
        /// <param name="backupInfo">イメージ情報</param>
        /// <returns></returns>
        public String BackupMachineWithDescription(Guid[] machineIds, Dictionary<string, int> info, Dictionary<string, string> backupInfo) {
            try {
                // Unlike BackupMachine, this form also takes string image settings and returns a
                // string from the client.
                return this.WcfClient.BackupMachineWithDescription(machineIds, info, backupInfo);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// バックアップイメージを用いて、サーバをリストアする。
        /// </summary>
        /// <param name="machineIdentifierList">物理サーバの識別子</param>
        /// <param name="info">リストアのシナリオ設定情報</param>
        public void RestoreMachine(Guid[] machineIdentifierList, Dictionary<string, int> info) {
            try {
                // This is the restore counterpart of BackupMachine: an id array plus int scenario
                // settings, with no return value.
                this.WcfClient.RestoreMachine(machineIdentifierList, info);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// バックアップイメージを用いて、サーバをリストアする。(失敗メッセージ付)
        /// </summary>
        /// <param name="machineIdentifierList">物理サーバの識別子</param>
        /// <param name="info">リストアのシナリオ設定情報</param>
        /// <param name="restoreInfo">イメージ設定情報(復元前にバックアップ対応)</param>
        /// <returns></returns>
        public String RestoreMachineWithImage(Guid[] machineIdentifierList, Dictionary<string, int> info, Dictionary<string, string> restoreInfo) {
            try {
                // This adds string image settings to RestoreMachine and returns the client's
                // string to the caller.
                return this.WcfClient.RestoreMachineWithImage(machineIdentifierList, info, restoreInfo);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理サーバ群からバックアップ／リストアシナリオ設定情報を一括取得する。
        /// </summary>
        /// <param name="machineIds">物理サーバID群</param>
        /// <param name="scenarioPoint">取得対象情報</param>
        /// <returns>シナリオ設定ディレクトリ（物理サーバID毎のシナリオ設定情報を格納）</returns>
        public Dictionary<Guid, ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(Guid[] machineIds, ScenarioPoint scenarioPoint) {
            try {
                // scenarioPoint selects which settings are read. The result is keyed by physical
                // server id, one ScenarioSetting per entry.
                return this.WcfClient.EnumerateBackupRestoreSettingByMachineIds(machineIds, scenarioPoint);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したサーバのVM情報を取得する。
        /// </summary>
        /// <param name="machineId">物理サーバの識別子</param>
        /// <returns>VM情報取得の結果</returns>
        public VMSummary GetVMSummary(Guid machineId) {
            try {
                // The VMSummary for the machine comes straight from the client, with no local
                // post-processing.
                return this.WcfClient.GetVMSummary(machineId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// プロファイルを指定してVMを作成する。
        /// </summary>
        /// <param name="groupId">グループの識別子</param>
        /// <returns>リクエストID</returns>
        public string CreateVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, ServiceProfile serviceProfile, Guid machineProfileId) {
            try {
                // All six arguments go to the client in their declared order, and the returned
                // string is the request ID from the summary.
                return this.WcfClient.CreateVMWithProfile(groupId, host, hostCount, tag, serviceProfile, machineProfileId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// IP情報アドレスリストを取得する。
        /// </summary>
        /// <param name="machineId">物理サーバID</param>
        /// <returns>IP情報アドレスリスト</returns>
        public IpAddressDefinition[] EnumerateIPAddressDefinitionByMachineId(Guid machineId) {
            try {
                // The client method called here is named EnumerateIPAddressInfoByMachineId, unlike
                // this method's name. Its array is returned directly.
                return this.WcfClient.EnumerateIPAddressInfoByMachineId(machineId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理サーバが持っている詳細情報を取得する
        /// </summary>
        /// <param name="machineId">物理サーバID</param>
        /// <returns>物理サーバ設定</returns>
        public MachineSettings GetMachineSettingsByMachineId(Guid machineId) {
            try {
                // The MachineSettings object from the client is returned to the caller as is.
                return this.WcfClient.GetMachineSettingsByMachineId(machineId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Gets a ticket string from the service for a file transfer. Service faults become
        /// TALTANORException.
        /// </summary>
        public string GetTicketForFileTransfer() {
            try {
                // No argument is sent, and the ticket string is returned exactly as received.
                return this.WcfClient.GetTicketForFileTransfer();
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// マシンに紐づくカスタムプロパティを取得する
        /// </summary>
        /// <param name="targetId">物理サーバID</param>
        /// <returns>カスタムプロパティを配列として返す</returns>
        public CustomProperty[] EnumerateCustomProperty(Guid targetId) {
            try {
                // targetId is forwarded as the only argument, and the array of properties comes
                // back unchanged.
                return this.WcfClient.EnumerateCustomProperty(targetId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// マシンのカスタムプロパティを更新する
        /// </summary>
        /// <param name="propertySettings">カスタムプロパティ配列</param>
        public void UpdateCustomProperty(List<CustomProperty> propertySettings) {
            try {
                // The list is copied to an array before sending. A null list causes a
                // NullReferenceException, which is not a FaultException and so is not translated.
                this.WcfClient.UpdateCustomProperty(propertySettings.ToArray());
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理サーバの定義情報から該当OSに紐づくサービス設定情報リストを取得する。
        /// </summary>
        /// <param name="machineIdentifier">物理サーバ識別子</param>
        /// <returns>サービス設定情報リスト</returns>
        public OsServiceSetting[] EnumerateOsServiceSettingByMachineId(Guid machineIdentifier) {
            try {
                // The service returns the OS service settings linked to this machine's definition,
                // and the array is passed on unaltered.
                return this.WcfClient.EnumerateOsServiceSettingByMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// サーバの定義情報に紐づくサービスの設定情報を更新する。
        /// </summary>
        /// <param name="OsServiceSetting">サービス設定</param>
        public void UpdateOsServiceSetting(OsServiceSetting OsServiceSetting) {
            try {
                // A single setting object is sent. Returning without an exception signals that the
                // update was accepted.
                this.WcfClient.UpdateOsServiceSetting(OsServiceSetting);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// 部品の状態異常イベントを取得する
        /// </summary>
        /// <param name="targetIds">物理サーバID群</param>
        /// <param name="statusType">状態種別</param>
        /// <returns>状態異常イベント履歴からなる配列</returns>
        public Dictionary<Guid, EventHistory[]> EnumerateStatusErrorEventByTargetId(Guid[] targetIds, StatusType statusType) {
            try {
                // The result maps each target id to its error event history. statusType chooses
                // which kind of status errors are included.
                return this.WcfClient.EnumerateStatusErrorEventByTargetId(targetIds, statusType);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }
    }
}
