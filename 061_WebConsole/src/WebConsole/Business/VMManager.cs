/*
 * Gives the web console's business layer one entry point for asking a remote service about virtual
 * machines, VM servers, datastores, templates, images, snapshots, VLANs and VXLAN scopes, and for
 * starting jobs on them. Most public methods pass their arguments unchanged to the matching
 * WcfClient operation inherited from MachineManager, and rethrow a FaultException from it as
 * TALTANORException. A smaller set of methods adds work on the client side. They filter results by
 * type flags, drop partitions that have no name, merge per-server lists while removing duplicate
 * identifiers, or chain two or more lookups. The class declares no fields of its own, so any state
 * lives behind WcfClient.
 */
using System;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor;
using System.Collections.Generic;
using ZenvoNor.UniversalConnector;
using WebConsole.Web.Util;
using System.ServiceModel;
using ZenvoNor.DataAccess;
using Scenario = ZenvoNor.Model.Scenario;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using DatastoreFile = ZenvoNor.Model.DatastoreFile;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using DeviceVlan = ZenvoNor.Model.DeviceVlan;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

namespace WebConsole.Business
{
    /// <summary>
    /// Virtual Machine管理クラス
    /// </summary>
    public class VMManager : MachineManager, IVMManager
    {
        /// <summary>
        /// カスタムプロパティ取得
        /// </summary>
        /// <param name="vmId">VMId</param>
        /// <returns></returns>
        public CustomProperty[] EnumerateCustomPropertyOfVirtualMachine(Guid vmId)
        {
            // Only FaultException is turned into TALTANORException. Communication and timeout errors
            // from the channel, and any other exceptions, reach the caller unchanged.
            try { return WcfClient.EnumerateCustomPropertyOfVirtualMachine(vmId); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }

        /// <summary>
        /// フォルダパスを指定してデータストアに存在するファイルを取得
        /// </summary>
        /// <param name="vmsId">VMサーバID</param>
        /// <param name="datastoreId">データストアID</param>
        /// <param name="folderPath">フォルダパス</param>
        /// <param name="startIndex">開始Index</param>
        /// <param name="maxCount">MAXCOUNT</param>
        /// <param name="ticket">チケット</param>
        public DatastoreFile[] EnumerateDatastoreFileByFolderPathWithRange(Guid vmsId, Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket)
        {
            // startIndex, maxCount and ticket are passed through unchecked. Paging bounds,
            // negative values or an unknown ticket are therefore judged by the service, not here.
            // The int ticket has the same type as the value GetTicketForDatastoreFile returns.
            try
            {
                return WcfClient.EnumerateDatastoreFileByFolderPathWithRange(vmsId, datastoreId, folderPath, startIndex, maxCount, ticket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// フォルダパスを指定してデータストアに存在するファイルを取得(検索オプションつき)
        /// </summary>
        /// <param name="vmsId">VMサーバID</param>
        /// <param name="datastoreId">データストアID</param>
        /// <param name="path">パス</param>
        /// <param name="option">検索オプション</param>
        /// <param name="ticket">取得結果のファイル数を通知するチケット</param>
        /// <returns>該当するDatastoreFile の配列</returns>
        public DatastoreFile[] EnumerateDatastoreFileByFolderPathWithOption(Guid vmsId, Guid datastoreId, string path,
                                                                            FileSearchOption option, int ticket)
        {
            // Works like the ranged listing, but the search is described by a FileSearchOption
            // object instead of a start index and count. The path and option go through untouched,
            // so how null or empty values are handled is up to the service.
            try
            {
                return WcfClient.EnumerateDatastoreFileByFolderPathWithOption(vmsId, datastoreId, path, option, ticket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// スレッド分散ティケットを取得する
        /// </summary>
        /// <returns>スレッド分散ティケット</returns>
        public int GetTicketForDatastoreFile()
        {
            // Returns the service's int ticket as is. The datastore file listings in this class
            // take an int ticket of the same type. Nothing here caches the value, so each call
            // goes to the service again.
            try
            {
                return WcfClient.GetTicketForDatastoreFile();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したディスクパーティションのデータストア一覧と設定値を返す
        /// </summary>
        /// <param name="subGroupId">ディスクパーティションIdentifier</param>
        /// <param name="elementType">ディスクパーティションの場合はPhysicalGroup</param>
        /// <returns>指定したディスクパーティションのデータストア一覧と設定値</returns>
        public DatastoreDetail[] EnumerateDatastoreSettingInfo(Guid subGroupId, ElementType elementType)
        {
            // The two arguments are swapped on the way through. Callers pass subGroupId first and
            // elementType second, while the service operation takes elementType first. Keep that
            // mapping in step if either signature changes.
            try
            {
                 return WcfClient.EnumerateDatastoreDetail(elementType, subGroupId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したVMサーバマシンIDに関連するデータストア一覧と設定値を返す
        /// </summary>
        /// <param name="vmsId">VMサーバマシンID</param>
        /// <returns>指定したVMサーバマシンIDに関連するデータストア一覧と設定値</returns>
        public DatastoreDetail[] EnumerateDatastoreDetailByVMServerMachineId(Guid vmsId)
        {
            // Only the VM server machine id is forwarded. Unlike EnumerateDatastoreSettingInfo, no
            // ElementType is given, so the scope of the lookup is fixed by the service operation.
            try
            {
                return WcfClient.EnumerateDatastoreDetailByVMServerMachineId(vmsId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// 指定したMachineのVirtual Machine を削除 ＜起動中のVirtual Machine用＞
        /// </summary>
        /// <param name="groupId">物理グループID</param>
        /// <param name="machineIdList">マシンIDリストク</param>
        /// <param name="isDeleteDisk">true: 物理サーバのローカルディスクも削除する</param>
        public void DeleteRunningVirtualMachines(Guid groupId, Guid[] machineIdList, Boolean isDeleteDisk)
        {
            // Nothing is returned, so a caller learns of a service-side failure only through the
            // exception thrown here. groupId, the id array and isDeleteDisk are forwarded
            // unchanged, and the same flag applies to every machine in the array.
            try { WcfClient.DeleteRunningVirtualMachines(groupId, machineIdList, isDeleteDisk); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }

        /// <summary>
        /// デフォルトイメージを変更する
        /// </summary>
        /// <param name="softwareId">テンプレートID</param>
        /// <param name="imageId">デフォルトイメージ情報</param>
        public void ChangeDefaultImage(Guid softwareId, Guid imageId)
        {
            // Passes the template id and the image id straight through; the choice of default
            // image is stored by the service, not in this class.
            try { WcfClient.ChangeDefaultImage(softwareId, imageId); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }


        /// <summary>
        /// 指定したシナリオイメージの差分クローンを検索する
        /// </summary>
        /// <param name="scenarioImageid">シナリオイメージID</param>
        /// <returns>差分クローン台数</returns>
        public int GetDifferetialCloneInstalledCount( Guid scenarioImageid)
        {
            // The int count is returned exactly as the service gives it.
            // EnumerateDifferentialCloneVMByScenarioImageId asks the service for the machines
            // themselves rather than only their number.
            try
            {
                  return WcfClient.GetDifferentialCloneInstalledCount(scenarioImageid);
            } 
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 差分クローンを確認して返す
        /// </summary>
        public MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(Guid scenarioImageId)
        {
            // Returns one MachineDetail for the image id. Whatever the service gives when no
            // machine matches is handed to the caller without a null check here.
            try
            {
                return WcfClient.GetMasterReplicaMachineDetailByScenarioImageId(scenarioImageId);
          }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// イメージの抜き取り
        /// </summary>
        public string AddeImage(Guid template, ScenarioImage ScenarioImage, Guid diskPartionIdentifier, Guid vmServerIdentifier, Guid masterVmId, Boolean isDefault)
        {
            // The public method is named AddeImage and calls the service operation AddImage. The
            // six arguments keep their order, and the service's string result goes back to the
            // caller.
            try
            {
                return WcfClient.AddImage( template, ScenarioImage, diskPartionIdentifier,vmServerIdentifier, masterVmId, isDefault);
            } 
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Image削除
        /// </summary>
        /// <param name="softwareId">Template's identifier</param>
        /// <param name="scenarioImageIds">Image identifiers</param>
        public string DeleteImage(Guid softwareId, Guid[] scenarioImageIds)
        {
            // Sends every image id in scenarioImageIds, together with softwareId, in one service
            // call and returns the service's string result. An empty array is forwarded as given.
            try
            {
                return WcfClient.DeleteImage(softwareId, scenarioImageIds);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 差分クローン先のVM情報を確認する
        /// </summary>
        /// <param name="imageGuid">シナリオイメージID</param>
        /// <returns>差分クローン先VMのシステム情報</returns>
        public MachineDetail[] EnumerateDifferentialCloneVMByScenarioImageId(Guid imageGuid)
        {
            // Returns the array of VMs the service reports for the image id. Compare
            // GetDifferetialCloneInstalledCount, which fetches only a count.
            try
            {
                return WcfClient.EnumerateDifferentialCloneVMByScenarioImageId(imageGuid);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したソフトウェアに含まれるイメージの、デフォルトのイメージ名を返す
        /// </summary>
        /// <param name="machineId">マシンID</param>
        /// <param name="softwareId">ソフトウェアID</param>
        /// <returns>デフォルトのイメージ名</returns>
        public string GetDefaultImageName(Guid machineId, Guid softwareId)
        {
            // Both ids are forwarded, and the default name is resolved by the service rather than
            // from any local data.
            try
            {
                return WcfClient.GetDefaultImageName(machineId, softwareId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// イメージ情報取得
        /// </summary>
        /// <param name="imageGuid">イメージ識別子</param>
        /// <returns>ScenarioImageオブジェクト</returns>
        public ScenarioImage QueryScenarioImage(Guid imageGuid)
        {
            // Single-object lookup by image id. The result is returned without inspection, so a
            // missing image reaches the caller in whatever form the service uses.
            try
            {
                return WcfClient.QueryScenarioImage(imageGuid);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// テンプレートを作成する
        /// </summary>
        /// <param name="template">Template</param>
        /// <param name="customProfile">CustomProfile</param>
        /// <param name="vm">VM</param>
        /// <param name="vmsIdentifier">VMサーバ識別子</param>
        /// <param name="diskPartitionIdentifier">データストア識別子</param>
        /// <param name="snapshotName">スナップショット名</param>
        /// <param name="scenarioImageName">Template保存名</param>
        /// <param name="FixedReplicaFlag">マスタディスクをReadOnlyとして接続</param>
        /// <param name="VmMode">Template保存先VM</param>
        /// <param name="rootPassword">Template rootパスワード</param>
        /// <returns>ジョブのルートID</returns>
        public string CreateTemplate(Scenario template, CustomProfile customProfile, Machine vm,
            Guid vmsIdentifier, Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool FixedReplicaFlag, bool VmMode,
            string rootPassword)
        {
              // All ten arguments, rootPassword included, are handed to the service in declared
              // order. This method neither reads nor keeps the password. The returned string is
              // the service's job root id.
              try
            {
                return WcfClient.CreateTemplate(template, customProfile, vm, vmsIdentifier,
                    diskPartitionIdentifier, snapshotName, scenarioImageName, FixedReplicaFlag ,VmMode,rootPassword);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
          
        }

        /// <summary>
        /// 指定したMachineIdに関連するManagerCollectionを取得する
        /// </summary>
        /// <param name="machienIdentifier">サーバ識別子</param>
        /// <returns>ManagerCollectionオブジェクト</returns>
        public ManagerCollection EnumerateManagerByMachineId(Guid machienIdentifier)
        {
            // Returns the ManagerCollection the service builds for the machine id, with no
            // filtering or reordering here.
            try
            {
                return WcfClient.EnumerateManagerByMachineId(machienIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

      

        /// <summary>
        /// VirtualMachineを移動する
        /// </summary>
        /// <param name="srcVMSIdentifier">移動元VMサーバMachineId</param>
        /// <param name="destVMSIdenditifier">移動先VMサーバMachineId</param>
        /// <param name="machineIdentifier">移動対象VMマシンId配列</param>
        /// <param name="vmfsIdentifier">移動先物理ディスクパーティションId</param>
        /// <param name="isMigrate">True:マイグレート</param>
        /// <param name="isMove">True:ムーブ</param>
        /// <param name="isFailure">True:フェイルオーバー</param>
        /// <param name="autoPowerOn">移動後に自動的に電源を入れる</param>
        /// <param name="isMigrateWithSuspend">サスペンド中の場合と電源オフの場合のみマイグレートを行う</param>
        /// <param name="isMoveWithShutdown">電源がオフの場合のみ移動を行う</param>
        /// <param name="isMoveOnlySystemDisk">システムディスクのみの移動を行う</param>
        /// <param name="ignorePlacementRule">VMの配置制約を無視する</param>
        /// <returns>ジョブのルートID</returns>
        public string MoveVirtualMachine(Guid srcVMSIdentifier, Guid destVMSIdenditifier, Guid[] machineIdentifier,
            Guid vmfsIdentifier, bool isMigrate, bool isMove, bool isFailure, bool autoPowerOn, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool isMoveOnlySystemDisk, bool ignorePlacementRule)
        {
            // Twelve arguments are forwarded in the same order. The flags isMigrate, isMove and
            // isFailure, and the conditional flags after them, are not checked against each other
            // here, so any combination reaches the service.
            try
            {
                return WcfClient.MoveVirtualMachine(srcVMSIdentifier, destVMSIdenditifier, machineIdentifier,
                    vmfsIdentifier, isMigrate, isMove, isFailure, autoPowerOn, isMigrateWithSuspend, isMoveWithShutdown, isMoveOnlySystemDisk, ignorePlacementRule);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VirtualMachineを削除する
        /// </summary>
        /// <param name="vmIdentifierList">削除対象Machine識別子リスト</param>
        /// <param name="deleteDisk">ローカルディスクを削除するかどうか</param>
        /// <returns>ジョブのルートID</returns>
        public string DeleteVirtualMachine(Guid[] vmIdentifierList, Boolean deleteDisk)
        {
            // Deletes every VM in the list in one service call. deleteDisk applies to all of them,
            // and the returned job root id comes from the service.
            try
            {
                return WcfClient.DeleteVirtualMachine(vmIdentifierList, deleteDisk);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Virtualマネージャ一覧を取得する
        /// </summary>
        /// <returns>ManagerCollectionオブジェクト</returns>
        public ManagerCollection EnumerateVirtualTop()
        {
            // This is the same manager list that EnumerateVirtualMachine and CollectVirtualManager
            // fetch internally before doing their own work.
            try
            {
                return WcfClient.EnumerateVirtualTop();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Virtual Machineマネージャに含まれるVirtual MachineのMachineDetailのコレクションオブジェクトを取得する
        /// </summary>
        /// <returns>MachineDetailのコレクションオブジェクト</returns>
        public MachineDetailCollection EnumerateVirtualMachine()
        {
            // The result is created before the service call. When the service returns no managers,
            // the caller therefore receives an empty collection instead of null.
            MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
            try
            {
                // Managers are read first, and then each manager's machines are fetched in turn. A
                // list of n managers costs n further lookups through
                // EnumerateMachineDetailByManagerId.
                ManagerCollection managerCollection = WcfClient.EnumerateVirtualTop();

                if (managerCollection != null && managerCollection.Count > 0)
                {
                    foreach (Manager manager in managerCollection)
                    {
                        if (managerCollection != null)
                        {
                            // Each manager's machines are fetched by its Identifier. A
                            // FaultException raised inside this loop is caught by the same handler
                            // as one raised by the first call.
                            MachineDetailCollection machineDetailCollectionTemp =  EnumerateMachineDetailByManagerId(manager.Identifier);
                            // AddRange keeps the order. For example, if manager A returns two
                            // machines and manager B returns three, the result holds A's two
                            // followed by B's three.
                            machineDetailCollection.AddRange(machineDetailCollectionTemp);
                        }
                    }
                }
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return machineDetailCollection;            
        }

        /// <summary>
        /// Virtual Machineマネージャに含まれるVirtual Machine Modelに該当するTemplate一覧を取得する
        /// </summary>
        /// <param name="virtualManagerIdentifier">Virtual Machineマネージャ識別子</param>
        /// <returns>SoftwareDetailの配列</returns>
        public SoftwareDetail[] EnumerateTemplateByVitualManagerId(Guid virtualManagerIdentifier)
        {
            try
            {
                // Collects only the SoftwareDetail entries whose Type carries the Template flag.
                // Everything else the service returns for the manager is discarded.
                List<SoftwareDetail> templateList = new List<SoftwareDetail>();
                
                SoftwareDetail[] templateArray = WcfClient.EnumerateSoftwareDetailByVirtualManagerId(virtualManagerIdentifier);

                if (templateArray != null && templateArray.Length > 0)
                {
                    for (int i = 0; i < templateArray.Length; i++)
                    {
                        // This is a flag test, not an equality test. An entry whose Type combines
                        // Template with another ScenarioType flag still passes, while null entries
                        // are skipped before Type is read.
                        if (templateArray[i] != null && (templateArray[i].Type & ScenarioType.Template) == ScenarioType.Template)
                        {
                            templateList.Add(templateArray[i]);
                        }
                    }
                }
                // A null or empty service result produces an empty array, not null, so callers can
                // iterate without checking.
                return templateList.ToArray();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }           
        }


        /// <summary>
        /// VirtualMachine識別子に関連するスナップショット一覧を返す
        /// </summary>
        /// <param name="machineId">Virtualサーバ識別子</param>
        /// <returns>スナップショットリスト</returns>
        public Snapshot[] EnumerateSnapshotByMachineId(Guid machineId)
        {
            // Snapshots for the machine come back as the service lists them, with no filtering or
            // sorting here.
            try { return WcfClient.EnumerateSnapshotByMachineId(machineId); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }

        /// <summary>
        /// 指定したTemplateに含まれるScenarioImageのリストを取得する
        /// </summary>
        /// <param name="softwareId">Template's identifier</param>
        /// <returns>Dictionary of ScenarioImageとリファレンス数</returns>
        public Dictionary<ScenarioImage, int> EnumerateScenarioImageOfTemplate(Guid softwareId)
        {
            // Returns the service's dictionary, which maps each image to an int count, unchanged.
            // No entries are added or removed in this method.
            try { return WcfClient.EnumerateScenarioImageOfTemplate(softwareId); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }

        /// <summary>
        /// Datacenter識別子に関連するSoftwareDetailコレクションオブジェクトを取得する
        /// </summary>
        /// <param name="datacenterIdentifier">Datacenter識別子</param>
        /// <returns>SoftwareDetailの配列</returns>
        public SoftwareDetail[] EnumerateTemplateByDatacenterId(Guid datacenterIdentifier)
        {
            // Applies the same Template-flag filter as EnumerateTemplateByVitualManagerId, this
            // time to the software list for a datacenter id.
            try
            {
                List<SoftwareDetail> templateList = new List<SoftwareDetail>();

                SoftwareDetail[] templateArray = WcfClient.EnumerateSoftwareDetailByDataCenterId(datacenterIdentifier);

                if (templateArray != null && templateArray.Length > 0)
                {
                    for (int i = 0; i < templateArray.Length; i++)
                    {
                        if (templateArray[i] != null && (templateArray[i].Type & ScenarioType.Template) == ScenarioType.Template)
                        {
                            templateList.Add(templateArray[i]);
                        }
                    }
                }
                // A null or empty answer from the service still yields an empty array.
                return templateList.ToArray();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }           
        }

        /// <summary>
        /// VMサーバ識別子に関連するSoftwareDetailコレクションオブジェクトを取得する
        /// </summary>
        /// <param name="vmsIdentifier">VMサーバ識別子</param>
        /// <returns>SoftwareDetailの配列</returns>
        public SoftwareDetail[] EnumerateTemplateByVMServerId(Guid vmsIdentifier)
        {
            // Applies the same Template-flag filter a third time, over the software details of a
            // single VM server.
            try
            { 
                List<SoftwareDetail> templateList = new List<SoftwareDetail>();

                SoftwareDetail[] templateArray = WcfClient.EnumerateSoftwareDetailByVMServerId(vmsIdentifier);

                if (templateArray != null && templateArray.Length > 0)
                {
                    for (int i = 0; i < templateArray.Length; i++)
                    {
                        if (templateArray[i] != null && (templateArray[i].Type & ScenarioType.Template) == ScenarioType.Template)
                        {
                            templateList.Add(templateArray[i]);
                        }
                    }
                }
                // As in the two sibling methods, entries without the Template flag and null
                // entries are absent from the returned array.
                return templateList.ToArray();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// テンプレートを削除する
        /// </summary>
        /// <param name="templateIdentifierList">テンプレート識別子リスト</param>
        /// <returns>ジョブのルートID</returns>
        public string DeleteTemplate(string[] templateIdentifierList)
        {
            // The string ids are converted to Guids before the service call. Only a FaultException
            // is caught, so any other exception raised during the conversion reaches the caller
            // unwrapped.
            try
            {
                Guid[] templateArray = TALTANORUtility.StringArrayToGuidArray(templateIdentifierList);
                return WcfClient.DeleteTemplate(templateArray);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Virtual Machineが起動されているVMサーバ情報を取得する
        /// </summary>
        /// <param name="machineIdentifier">Virtual Machineサーバ識別子</param>
        /// <returns>VMサーバ情報</returns>
        public MachineDetail GetVMServerMachineByVMMachineId(Guid machineIdentifier)
        {
            // Declared outside the try so that it can be returned after the handler. The value is
            // whatever the service returned, null included.
            MachineDetail vmMachineDetail = null;
            try
            {
                vmMachineDetail = WcfClient.GetVMServerMachineByVMMachineId(machineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return vmMachineDetail;
        }

        /// <summary>
        /// Virtual Machineを作成する
        /// </summary>
        /// <param name="machineVM">VM情報</param>
        /// <param name="serverGroupIdentifier">VM識別子</param>
        /// <param name="machineVmsIdentifier">VMサーバ識別子</param>
        /// <param name="vmfsIdentifier">VMFS物理ディスクパーティション識別子</param>
        /// <param name="serverDefinitionIdentifier">サーバ定義識別子</param>
        /// <param name="resourcePoolId">リソースプールID</param>
        /// <returns>成功したら空文字<returns>
        public string CreateVirtualMachine(Machine machineVM, Guid serverGroupIdentifier,  Guid machineVmsIdentifier,
                                         Guid vmfsIdentifier,  Guid[] serverDefinitionIdentifiers, Guid resourcePoolId)
        {
            // errorMsg starts as null but is overwritten by the service result before the return,
            // so the caller sees only the service's string.
            string errorMsg = null;
            try
            {
                // The six arguments go to the service in declared order. resourcePoolId and the
                // definition id array are not inspected here.
                errorMsg =  WcfClient.CreateVirtualMachine(machineVM, serverGroupIdentifier, machineVmsIdentifier, 
                                                           vmfsIdentifier, serverDefinitionIdentifiers, resourcePoolId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return errorMsg;
        }

        /// <summary>
        /// Virtualマシンが所属する物理グループ検索
        /// </summary>
        /// <param name="machineIdentifier">Machine識別子</param>
        /// <returns>サーバグループオブジェクト</returns>
        public ServerGroup GetGroupByMachineId(Guid machineIdentifier)
        {
            // ServerGroup lookup by machine id. The value returned is the service's answer,
            // possibly null.
            ServerGroup serverGroup = null;
            try
            {
                serverGroup = WcfClient.GetGroupByMachineId(machineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return serverGroup;
        }

        /// <summary>
        /// グループIdからグループは絶対パスまで返す
        /// </summary>
        /// <param name="serverGroupIdentifier">ServerGroup識別子</param>
        /// <returns>グループフルパス</returns>
        public string GetGroupFullPath(Guid serverGroupIdentifier)
        {
            // The full path string is built by the service; this method only relays it.
            string fullPath = null;
            try
            {
                fullPath = WcfClient.GetGroupFullPath(serverGroupIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return fullPath;
        }

        /// <summary>
        /// 指定したmanager種別に対応するManagerCollectionを取得する
        /// </summary>
        /// <param name="managerType">Managerの種別オブジェクト</param>
        /// <returns>ManagerCollectionのオブジェクト</returns>
        public ManagerCollection EnumerateManagerByManagerType(ManagerType managerType)
        {
            // Calls the service operation EnumerateManagerByType, so the ManagerType filter is
            // applied remotely rather than on a local list.
            try {return WcfClient.EnumerateManagerByType(managerType); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }

        /// <summary>
        /// 指定したVirtual Managerのオブジェクトからデータセンターを取得する
        /// </summary>
        /// <param name="virtualCenterIdentifier">仮想管理マシン（Virtual Manager）の識別子</param>
        /// <returns>PhysicalGroupのオブジェクト</returns>
        public PhysicalGroupCollection EnumerateDataCenterByManagerId(Guid virtualCenterIdentifier)
        {
            // Returns the datacenter collection for the manager id exactly as the service builds
            // it.
            try { return WcfClient.EnumerateDataCenterByManagerId(virtualCenterIdentifier); }
            catch (FaultException e) { throw new TALTANORException(e); }
        }

        /// <summary>
        /// VMサーバー識別子からVMサーバーを返す
        /// </summary>
        /// <param name="machineIdentifier">VMサーバのMachine識別子</param>
        /// <returns>VMサーバオブジェクト</returns>
        public MachineCollection EnumerateMachineByVMServerMachineId(Guid machineIdentifier)
        {
            // Returns the machines the service links to the VM server machine id, or null if that
            // is what the service returns.
            MachineCollection machineCollection = null;
            try
            {
                machineCollection = WcfClient.EnumerateMachineByVMServerMachineId(machineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return machineCollection;
        }


      
        /// <summary>
        /// VMサーバ識別子からデータセンター取得する
        /// </summary>
        /// <param name="vmsId">VMサーバ識別子</param>
        /// <returns>PhysicalGroupオブジェクト</returns>
        public PhysicalGroup GetDataCenterByVMSId(Guid vmsId)
        {
            // Finds the datacenter of a VM server by listing every resource group linked to the
            // machine and picking one locally.
            try
            {
                // This single service call returns all groups tied to vmsId, whatever their type.
                PhysicalGroupCollection physicalGroupCollection =  WcfClient.EnumerateResourceByMachineId(vmsId);
                if (physicalGroupCollection != null && physicalGroupCollection.Count > 0)
                {
                    foreach (PhysicalGroup physicalGroup in physicalGroupCollection)
                    {
                        // The first group whose Type equals Datacenter wins, and any later
                        // datacenter entries are ignored. For example, with groups X (another
                        // type), A and B (both Datacenter), A is returned.
                        if (PhysicalGroupType.Datacenter == physicalGroup.Type)
                        {
                            return physicalGroup;
                        }
                    }
                }
                // Null comes back when no group is a datacenter or the service returns nothing.
                // EnumerateMovableVMS tests for this null.
                return null;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したVMサーバを含む物理グループに所属するすべてのVMサーバのマシン詳細情報オブジェクトのコレクションを返す
        /// </summary>
        /// <param name="vmsId">VMサーバ識別子</param>
        /// <returns>MachineDetailCollectionオブジェクト</returns>
        public MachineDetailCollection EnumerateMovableVMS(Guid vmsId)
        {
            try
            {
                // Starting from an empty collection means that a VM server with no datacenter
                // yields an empty result rather than null.
                MachineDetailCollection movableVMServers = new MachineDetailCollection();
                // This path makes two round trips: one to find the datacenter of vmsId, and one to
                // list that datacenter's machines.
                PhysicalGroup physicalGroup = GetDataCenterByVMSId(vmsId);
       
                if (physicalGroup != null)
                {
                    // Lists every machine in the datacenter, VM servers and others alike; the bit
                    // test below narrows the list.
                    MachineDetailCollection machineDetailCollection = WcfClient.EnumerateMachineDetailByPhysicalGroupId(physicalGroup.Identifier);

                    if (machineDetailCollection != null && machineDetailCollection.Count > 0)
                    {
                        foreach (MachineDetail machineDetail in machineDetailCollection)
                        {
                            // Both values are cast to int. A machine qualifies when the VMServer
                            // bit is present in its type.
                            if (((int)MachineType.VMServer & (int)machineDetail.Machine.Type) == (int)MachineType.VMServer)
                            {
                                // Nothing here removes vmsId itself from the result.
                                // EnumerateMovableVMSByServerGroupId, by contrast, skips its
                                // source server.
                                movableVMServers.Add(machineDetail);
                            }
                        }
                    }
                }
                return movableVMServers;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データセンター識別子から移動可能なVMサーバーを返す
        /// </summary>
        /// <param name="dateCenterId">VMサーバ識別子</param>
        /// <returns>MachineDetailCollectionオブジェクト</returns>
        public MachineDetailCollection EnumerateMovableVMSByDataCenterId(Guid dateCenterId)
        {
            // Skips the datacenter lookup that EnumerateMovableVMS performs, because the caller
            // supplies the datacenter id directly.
            MachineDetailCollection movableVMServers = new MachineDetailCollection();
            try
            {
                MachineDetailCollection machineDetailCollection = WcfClient.EnumerateMachineDetailByPhysicalGroupId(dateCenterId);

                if (machineDetailCollection != null && machineDetailCollection.Count > 0)
                {
                    foreach (MachineDetail machineDetail in machineDetailCollection)
                    {
                        // Same VMServer bit test as in EnumerateMovableVMS. If the service
                        // returns nothing, the result is an empty collection, never null.
                        if (((int)MachineType.VMServer & (int)machineDetail.Machine.Type) == (int)MachineType.VMServer)
                        {
                            movableVMServers.Add(machineDetail);
                        }
                    }
                }
                return movableVMServers;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// 指定したグループIDの情報を基に、移動可能なVMサーバーを返す（本体装置のスロット指定はない）
        /// </summary>
        /// <param name="hostIdentifier">HOST識別子</param>
        /// <param name="vmModelGroupIdentifier">同じVMmodelに登録できるVMサーバのグルーピング識別子</param>
        /// <param name="srcVMServerIdentifier">移動元のVMサーバ（移動可能なVMサーバリストから除外する）</param>
        /// <returns>MachineDetailCollectionオブジェクト</returns>
        public MachineDetailCollection EnumerateMovableVMSByServerGroupId(Guid hostIdentifier, Guid vmModelGroupIdentifier, Guid srcVMServerIdentifier)
        {
            try
            {
                // The result starts empty and is filled one detail lookup at a time.
                MachineDetailCollection movableVMServers = new MachineDetailCollection();
                // Guid.Empty is passed as the third criterion, so hostIdentifier and
                // vmModelGroupIdentifier are the filters sent. The source server is removed
                // afterwards, on the client side.
                MachineCollection machineCollection = WcfClient.EnumerateVMServerByGroupInfo(hostIdentifier, vmModelGroupIdentifier, Guid.Empty);

                foreach (Machine machine in machineCollection)
                {
                    // Servers are compared with the source by Identifier. For example, servers S1,
                    // S2 and S3 with source S2 lead to detail lookups for S1 and S3 only.
                    if (machine.Identifier != srcVMServerIdentifier) {
                        // Makes one extra service call per remaining server. If n servers come
                        // back and the source is among them, n − 1 detail calls follow.
                        MachineDetail machineDetail = WcfClient.GetMachineDetailByMachineId(machine.Identifier);
                        // A server whose detail lookup returns null is left out rather than added
                        // as a null entry.
                        if (machineDetail != null)
                        {
                            movableVMServers.Add(machineDetail);
                        }
                    }
                }
                return movableVMServers;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Virtual Machineマネージャから情報を再取得する
        /// </summary>
        /// <returns>ジョブのルートID</returns>
        public string CollectVirtualManager()
        {
            try
            {
                // Refreshes all virtual managers together. The ids of every manager from
                // EnumerateVirtualTop are gathered and sent in a single CollectManager call.
                ManagerCollection managerCollection = WcfClient.EnumerateVirtualTop();
                if (managerCollection != null && managerCollection.Count > 0)
                {
                    List<Guid> managerIdList = new List<Guid>();
                    foreach (Manager manager in managerCollection)
                    {
                        // The id order follows the order of the manager collection.
                        managerIdList.Add(manager.Identifier);
                    }
                    // Returns the job root id of the one collect job that covers all managers.
                    return WcfClient.CollectManager(managerIdList.ToArray());
                }
                // With no managers, no job is started and the empty string is returned in place of
                // a job id.
                return "";
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// 指定したVirtualManagerを情報取得する
        /// </summary>
        /// <param name="managerId">ManagerId</param>
        /// <returns>ジョブのルートID</returns>
        public string CollectVirtualManagerById(Guid managerId)
        {
            try
            {
                // Guid.Empty is treated as no manager. No service call is made, and the empty
                // string comes back, the same value CollectVirtualManager gives when there are no
                // managers.
                if (!Guid.Empty.Equals(managerId))
                {
                    // The single id is wrapped in an array because CollectManager takes a list of
                    // ids.
                    Guid[] managerIds = new Guid[] { managerId };
                    return WcfClient.CollectManager(managerIds);
                }
                return "";
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// MachineのインストレーションソフトウェアからOS名称を取得する
        /// </summary>
        /// <param name="machineIdentifier">Machine識別子</param>
        /// <returns>OS名称</returns>
        public string GetOSNameByMachineId(Guid machineIdentifier)
        {
            // osName stays null when no installed software entry has the OperatingSystem type.
            string osName = null;
            try
            {
                InstalledSoftwareCollection softwareCollection = WcfClient.EnumerateInstalledSoftwareByMachineId(machineIdentifier);
                // Scans every entry in the installed-software list; null entries are passed over
                // inside the loop.
                foreach (InstalledSoftware installedSoftwar in softwareCollection)
                {
                    // There is no break after a match, so when several OperatingSystem entries
                    // exist, the last one's name is returned. For example, entries [OS A, an
                    // application, OS B] give OS B.
                    if (installedSoftwar != null && ZenvoNor.SoftwareType.OperatingSystem == installedSoftwar.Type)
                    {
                        osName = installedSoftwar.Name;
                    }
                }
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return osName;
        }

        /// <summary>
        /// サーバ定義識別子からサーバーグループを取得する
        /// </summary>
        /// <param name="serverDefinitionIdentifier">サーバ定義識別子</param>
        /// <returns>VMサーバオブジェクト</returns>
        public ServerGroup GetGroupByServerDefinitionId(Guid serverDefinitionIdentifier)
        {
            try
            {
                // Returns the ServerGroup the service finds for the definition id, with no further
                // lookup here.
                return WcfClient.GetGroupByServerDefinitionId(serverDefinitionIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// MachineType情報でMachineを取得
        /// </summary>
        /// <param name="type">MachineType</param>
        /// <returns>VMサーバのコレクション</returns>
        public MachineCollection EnumerateMachineByType(MachineType type)
        {
            // The result starts empty, so a type that matches no machine returns an empty
            // collection.
            MachineCollection machineCollection = new MachineCollection();
            try
            {
                // Fetches every machine from the service and filters locally. The cost grows with
                // the total number of machines, not with the number of matches.
                MachineCollection machineCollectionTemp = WcfClient.EnumerateMachine();
                foreach (Machine machine in machineCollectionTemp)
                {
                    // Uses exact equality on the type value, unlike the bitwise tests elsewhere in
                    // this class. A machine whose Type combines the requested value with other
                    // bits does not match.
                    if (machine.Type.Equals(type))
                    {
                        machineCollection.Add(machine);
                    }
                }
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return machineCollection;
        }

        /// <summary>
        /// Machine識別子に紐付いたDataStore情報を返す
        /// </summary>
        /// <param name="machineIdentifier">Machine識別子</param>
        /// <returns>DataStore情報の配列</returns>
        public DiskPartitionCollection EnumerateDataStoreByMachineId(Guid machineIdentifier)
        {
            // The result starts empty and receives only partitions that pass the DataStore bit
            // test.
            DiskPartitionCollection diskPartitionCollection = new DiskPartitionCollection();
            try
            {
                // Builds on EnumerateDiskPartitionByMachineId, so partitions without a Name have
                // already been dropped before the DataStore test runs.
                DiskPartitionCollection diskPartitionCollectionTemp = EnumerateDiskPartitionByMachineId(machineIdentifier);
                foreach (DiskPartition diskPartition in diskPartitionCollectionTemp)
                {
                    // Keeps a partition when the DataStore bit is set in its type, whatever other
                    // bits it carries.
                    if (((int)DiskType.DataStore & (int)diskPartition.Type) == (int)DiskType.DataStore)
                    {
                        diskPartitionCollection.Add(diskPartition);
                    }
                }
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return diskPartitionCollection;
        }

        /// <summary>
        /// Machine識別子に紐付いたディスクパーティション情報を返す
        /// </summary>
        /// <param name="machineIdentifier">Machine識別子</param>
        /// <returns>ディスクパーティション情報の配列</returns>
        public DiskPartitionCollection EnumerateDiskPartitionByMachineId(Guid machineIdentifier)
        {
            // The result starts empty, so a null answer from the service becomes an empty
            // collection.
            DiskPartitionCollection diskPartitionCollection = new DiskPartitionCollection();
            try
            {
                DiskPartitionCollection diskPartitionCollectionTemp = WcfClient.EnumerateDiskPartitionByMachineId(machineIdentifier);
                if (diskPartitionCollectionTemp != null)
                {
                    foreach (DiskPartition diskPartition in diskPartitionCollectionTemp)
                    {

                        // Entries with a null Name are dropped. A partition with an empty-string
                        // name is kept, because only null is tested.
                        if (diskPartition.Name != null)
                        {
                            diskPartitionCollection.Add(diskPartition);
                        }
                    }
                }
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return diskPartitionCollection;
        }

        /// <summary>
        /// Machine識別子に紐付いたディスクパーティション情報を返す
        /// </summary>
        /// <param name="machineIdentifier">Machine識別子</param>
        /// <param name="rdmToLun">RDMを LUNで返すかのフラグ</param>
        /// <returns>ディスクパーティション情報の配列</returns>
        public DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(Guid machineIdentifier, bool rdmToLun)
        {
            // Same shape as EnumerateDiskPartitionByMachineId, but it calls the service's
            // virtual-machine variant and passes rdmToLun on unchanged.
            DiskPartitionCollection diskPartitionCollection = new DiskPartitionCollection();
            try
            {
                DiskPartitionCollection diskPartitionCollectionTemp = WcfClient.EnumerateDiskPartitionByVirtualMachineId(machineIdentifier, rdmToLun);
                if (diskPartitionCollectionTemp != null)
                {
                    foreach (DiskPartition diskPartition in diskPartitionCollectionTemp)
                    {

                        // Applies the same null-Name filter as the machine variant above.
                        if (diskPartition.Name != null)
                        {
                            diskPartitionCollection.Add(diskPartition);
                        }
                    }
                }
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return diskPartitionCollection;
        }

        /// <summary>
        /// VM-Serverマシンに設定可能なVLAN情報を返す
        /// </summary>
        /// <param name="vmsMachineIdentifier">VMサーバ識別子</param>
        /// <returns>VLAN情報の配列</returns>
        public DeviceVlanCollection EnumerateDeviceVlanByVMServerId(Guid vmsMachineIdentifier)
        {
            // Returns the VLAN list of one VM server. GetDeviceVlanList calls the same service
            // operation once per server and merges the results.
            try
            {
                return WcfClient.EnumerateDeviceVlanByVMServerId(vmsMachineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// データセンターに所属しているVMサーバーマシンの情報を返す
        /// </summary>
        /// <param name="dataCenterIdentifier">データセンター識別子</param>
        /// <returns>MachineCollectionオブジェクト</returns>
        public MachineCollection EnumerateVMServerByDataCenterId(Guid dataCenterIdentifier)
        {
            // The value may be null if the service returns null, unlike the filtered listings in
            // this class, which start from an empty collection.
            MachineCollection machineCollection = null;
            try
            {
                machineCollection = WcfClient.EnumerateVMServerByDataCenterId(dataCenterIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return machineCollection;
        }

        /// <summary>
        /// VMサーバー識別子からvmマネージャー取得する
        /// </summary>
        /// <param name="vmServerMachineIdentifier">VMサーバ識別子</param>
        /// <returns>Managerオブジェクト</returns>
        public Manager GetVMServerManagerByVmsMachineId(Guid vmServerMachineIdentifier)
        {
            // Looks up the manager for one VM server machine id and returns it unchanged.
            try
            {
                return WcfClient.GetVMServerManagerByVmsMachineId(vmServerMachineIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// Virtual machineをクローンする
        /// </summary>
        /// <param name="machineName">作成する仮想マシンの名称(displayNameにセットする)</param>
        /// <param name="templateIdentifier">templateの識別子</param>
        /// <param name="vmsMachineIdentifier">仮想マシンを動かすVMサーバーのMachine識別子</param>
        /// <param name="vmfsIdentifier">データストアの識別子</param>
        /// <returns>成功したら空文字<returns>
        public string CloneVirtualMachine(string machineName, Guid templateIdentifier, Guid vmsMachineIdentifier, Guid vmfsIdentifier)
        {
            // Forwards the display name, template id, VM server id and datastore id, and returns
            // the service's string result without examining it.
            try
            { 
                return WcfClient.CloneVirtualMachine(machineName, templateIdentifier, vmsMachineIdentifier, vmfsIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
}

        /// <summary>
        /// インポート機能
        /// </summary>
        /// <param name="vm">VirtualMachineの識別子を含めたVM情報</param>
        /// <param name="vmServerMachineId">VMサーバマシンID</param>
        /// <param name="dirContents">インポートを行うファイルの存在するコンテンツディレクトリ</param>
        /// <param name="fileContents">インポートを行うファイルのリスト</param>
        /// <param name="extension">インポート対象のファイル種類</param>
        /// <param name="machineProfile">資源情報</param>
        /// <param name="fileUploadTicket">ファイルアップロードチケット</param>
        /// <returns>成功したら空文字</returns>
        public string ImportVirtualMachine(Machine vm, Guid vmServerMachineId, DirectoryContents dirContents, FileContents[] fileContents,
                                           FileExtensionType extension, MachineProfile machineProfile, string fileUploadTicket)
        {
            // Forwards seven arguments in order, including the upload ticket string. Matching the
            // ticket to uploaded files is left to the service.
            try
            {
                return WcfClient.ImportVirtualMachine(vm, vmServerMachineId, dirContents, fileContents, extension, machineProfile, fileUploadTicket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        ///  エクスポート機能
        /// </summary>
        /// <param name="machineId">エクスポートを行うVirtualMachineの識別子</param>
        /// <param name="extension">エクスポート対象のファイル種類</param>
        /// <param name="folderPath">エクスポートを行う際のファイルがあるフォルダのパス</param>
        /// <param name="fileDownloadTicket">ファイルダウンロード用チケット</param>
        /// <returns>成功したら空文字<returns>
        public string ExportVirtualMachine(Guid machineId, FileExtensionType extension, string folderPath, string fileDownloadTicket)
        {
            // Mirrors the import path: the folder path and the download ticket string are relayed
            // untouched.
            try
            {
                return WcfClient.ExportVirtualMachine(machineId, extension, folderPath, fileDownloadTicket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Templateのプロパティを変更する
        /// </summary>
        /// <param name="templateDetail"> Templateの変更情報 </param>
        /// <param name="isUpdateRootPassword">rootパスワードを変更するかどうか</param>
        public void UpdateSoftwareDetail(SoftwareDetail templateDetail, bool isUpdateRootPassword)
        {
            try
            {
                // The password flag is forwarded beside the detail object. This method reads
                // neither of them.
                WcfClient.UpdateSoftwareDetail(templateDetail, isUpdateRootPassword);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したDataCenter識別子から所属するVirtual Machine Managerを取得する
        /// </summary>
        /// <param name="dataCenterIdentifier">情報を取得する対象のVirtual Machine MachineのDataCenter識別子</param>
        /// <returns>Virtual Machine Manager</returns>
        public Manager GetVirtualManagerByDataCenterId(Guid dataCenterIdentifier)
        {
            // Declared outside the try and returned after it. The result is the service's manager
            // for the datacenter id, possibly null.
            Manager virtualManager = null;
            try
            {
                virtualManager = WcfClient.GetVirtualManagerByDataCenterId(dataCenterIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            return virtualManager;
        }


        /// <summary>
        /// データセンターの登録を行う
        /// </summary>
        /// <param name="dataCenter">PhysicalGroup情報</param>
        /// <param name="managerIdentifier">Managerの識別子</param>
        public void CreateDataCenter(PhysicalGroup dataCenter, Guid managerIdentifier)
        {
            try
            {
                // Registers the datacenter under the given manager in one service call. Nothing is
                // returned, so success shows only as the absence of an exception.
                WcfClient.CreateDataCenter(dataCenter, managerIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// TimeZone一覧の取得を行う
        /// </summary>
        /// <returns>TimeZoneInformation情報</returns>
        public TimeZoneInformation[] EnumerateTimeZones()
        {
            try
            {
                // The time zone list comes from the service, not from the local machine's time
                // zone data.
                return WcfClient.EnumerateTimeZones();
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 表示名からTimeZoneInformation情報の取得を行う
        /// </summary>
        /// <param name="display">表示名</param>
        /// <returns>TimeZoneInformation情報</returns>
        public TimeZoneInformation GetTimeZoneByDisplay(string display)
        {
            try
            {
                // Looks up a time zone by display name. The string is passed on without trimming
                // or case change.
                return WcfClient.GetTimeZoneByDisplay(display);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VMサーバーの登録を行う
        /// </summary>
        /// <param name="vmsManager">追加するVMサーバーの情報</param>
        /// <param name="dataCenterIdentifier">VMサーバーを所属する予定のデータセンター識別子</param>
        public string AddVMServer(Manager vmsManager, Guid dataCenterIdentifier)
        {
            try
            {
                // Returns the service's string result for the registration without interpreting
                // it.
                return WcfClient.AddVMServer(vmsManager, dataCenterIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VMサーバーの削除を行う
        /// </summary>
        /// <param name="vmsMachineIdentifierList">削除対象のVMサーバーのMachine識別子</param>
        /// <returns>ジョブのルートID</returns>
        public string DeleteVMServers(Guid[] vmsMachineIdentifierList)
        {
            try
            {
                // Deletes all listed VM servers in one call and returns the job root id.
                return WcfClient.DeleteVMServers(vmsMachineIdentifierList);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理VMサーバーの移動を行う
        /// </summary>
        /// <param name="vmsMachineIdentifierList">移動対象のVMサーバーのMachine識別子</param>
        /// <param name="sourceDataCenterIdentifier">移動元データセンター識別子</param>
        /// <param name="destinationDataCenterIdentifier">移動先データセンター識別子</param>
        /// <returns>空文字</returns>
        public string MoveVMServers(Guid[] vmsMachineIdentifierList, Guid sourceDataCenterIdentifier, Guid destinationDataCenterIdentifier)
        {
            try
            {
                // Moves every listed VM server from the source datacenter to the destination in
                // one service call. The id list and the two datacenter ids are not checked against
                // each other here.
                return WcfClient.MoveVMServers(vmsMachineIdentifierList, sourceDataCenterIdentifier, destinationDataCenterIdentifier);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// SoftwareDetailオブジェクトが所属するVirtualMachineManagerを返す
        /// </summary>
        /// <param name="softwareDetail">所属先を取得するSoftwareDetailオブジェクト</param>
        /// <returns></returns>
        public Manager GetVirtualManagerBySoftwareDetail(SoftwareDetail softwareDetail)
        {
            try
            {
                // Uses two chained lookups. The software's ManagerIdentifier gives a Manager, and
                // that manager's InstalledMachineId is then used as a VM server machine id.
                Manager manager = WcfClient.QueryManager(softwareDetail.ManagerIdentifier);
                // For example, a software detail with ManagerIdentifier M leads to manager M
                // installed on machine H, and the virtual manager returned is the one found for H.
                return WcfClient.GetVirtualManagerByVMServerMachineId(manager.InstalledMachineId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// VMサーバ接続を行う
        /// </summary>
        /// <param name="vmsMachineIdentifierList">Virtual Machineサーバ識別子リスト</param>
        /// <returns>Jobのルート識別子</returns>
        public string ConnectVirtualMachineServer(Guid[] vmsMachineIdentifierList)
        {
            try
            {
                // Connects every server in the list in a single call and returns the job root id.
                return WcfClient.ConnectVirtualMachineServer(vmsMachineIdentifierList);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// スナップショットを作成する
        /// </summary>
        /// <param name="machineIds">Virtual Machineサーバ識別子配列</param>
        /// <param name="snapshot">スナップショット情報</param>
        /// <returns>Jobのルート識別子</returns>
        public string CreateSnapshot(Guid[] machineIds, Snapshot snapshot)
        {
            try
            {
                // Applies one snapshot description to every machine id in the array in a single
                // call.
                return WcfClient.CreateSnapshot(machineIds, snapshot);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 全てのスナップショット情報を削除する
        /// </summary>
        /// <param name="vmIdentifier">VM識別子</param>
        /// <returns>Jobのルート識別子</returns>
        public string DeleteAllSnapshot(Guid vmIdentifier)
        {
            try
            {
                // Differs from DeleteSnapshot only in passing null as the names array; both
                // methods call the same service operation.
                return WcfClient.DeleteSnapshot(vmIdentifier, null);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// スナップショット情報を削除する
        /// </summary>
        /// <param name="vmIdentifier">VM識別子</param>
        /// <param name="snapshotNames">スナップショット名配列</param>
        /// <returns>Jobのルート識別子</returns>
        public string DeleteSnapshot(Guid vmIdentifier, string[] snapshotNames)
        {
            try
            {
                // The caller's names array goes through as given, so a null array here reaches the
                // service exactly as DeleteAllSnapshot's does.
                return WcfClient.DeleteSnapshot(vmIdentifier, snapshotNames);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// スナップショットに復元する
        /// </summary>
        /// <param name="vmIdentifier">VM識別子</param>
        /// <param name="snapshotName">スナップショット名</param>
        /// <returns>Jobのルート識別子</returns>
        public string RevertSnapshot(Guid vmIdentifier, string snapshotName)
        {
            try
            {
                // The public name RevertSnapshot maps to the service operation RevertToSnapshot,
                // and the arguments are unchanged.
                return WcfClient.RevertToSnapshot(vmIdentifier, snapshotName);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
 
        /// <summary>
        /// スナップショット情報を更新する
        /// </summary>
        /// <param name="vmIdentifier">VM識別子</param>
        /// <param name="oldName">更新対象スナップショット名</param>
        /// <param name="snapshot">更新スナップショット情報</param>
        /// <returns>Jobのルート識別子</returns>
        public string UpdateSnapshot(Guid vmIdentifier, string oldName, Snapshot snapshot)
        {
            try
            {
                // oldName identifies the snapshot to change, and the Snapshot object carries the
                // new values. Both are forwarded untouched.
                return WcfClient.UpdateSnapshot(vmIdentifier, oldName, snapshot);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// スナップショット情報の取得を行う
        /// </summary>
        /// <param name="vmIdentifier">取得対象のスナップショット情報が紐づくVMの識別子</param>
        /// <param name="snapshotName">スナップショット名</param>
        /// <returns>スナップショット情報</returns>
        public Snapshot QuerySnapshot(Guid vmIdentifier, string snapshotName)
        {
            try
            {
                // Looks up one snapshot by VM id and name and returns it as the service gives it.
                return WcfClient.QuerySnapshot(vmIdentifier, snapshotName);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// MachineProfile情報を返す
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="modelId">VMModelId</param>
        /// <returns>MachineProfile情報</returns>
        public MachineProfile GetMachineProfile(ElementType type, Guid targetId, Guid modelId)
        {
            try
            {
                // Forwards type, targetId and modelId in that order. This class does not check
                // modelId against the type.
                return WcfClient.GetMachineProfile(type, targetId, modelId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// MachineProfile情報を保存する
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="machineProfile">MachineProfile情報</param>
        public void SetMachineProfile(ElementType type, Guid targetId, MachineProfile machineProfile)
        {
            try
            {
                // Saves the profile for the target without returning anything.
                WcfClient.SetMachineProfile(type, targetId, machineProfile);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// リソースの変更
        /// </summary>
        /// <param name="machineIds">Machine識別子</param>
        /// <param name="machineProfile">MachineProfile</param>
        /// <returns>ジョブのルートID</returns>
        public string ChangeMachineConfiguration(Guid[] machineIds, MachineProfile machineProfile)
        {
            try
            {
                // Applies one MachineProfile to every machine id in a single service call and
                // returns the job root id.
                return WcfClient.ChangeMachineConfiguration(machineIds, machineProfile);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VLAN情報を取得する
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">GroupId</param>
        /// <param name="modelId">ModelId</param>
        /// <returns>VLAN情報オブジェクト</returns>
        public DeviceVlanCollection GetDeviceVlanList(ElementType type, Guid targetId, Guid modelId)
        {
            try
            {
                // This empty collection is replaced by the service result in both branches below.
                MachineCollection vmsMachineCollection = new MachineCollection();
                // The two branches differ only in which argument slot receives targetId. A
                // ServerGroup id goes second, with the first slot empty, while any other type puts
                // targetId first and modelId second. Both branches pass Guid.Empty as the third
                // argument.
                if (ElementType.ServerGroup == type)
                {
                    vmsMachineCollection = WcfClient.EnumerateVMServerByGroupInfo(Guid.Empty, targetId, Guid.Empty);
                }
                else
                {
                    vmsMachineCollection = WcfClient.EnumerateVMServerByGroupInfo(targetId, modelId, Guid.Empty);                
                }
                DeviceVlanCollection vlanList = new DeviceVlanCollection();
                // vlanIds records the identifiers already added, so a VLAN reachable from several
                // servers appears only once.
                List<Guid> vlanIds = new List<Guid>();
                foreach (Machine vms in vmsMachineCollection)
                {
                    // Makes one service call per VM server, so the cost grows with the number of
                    // servers in the group.
                    DeviceVlanCollection tmpVlanList = WcfClient.EnumerateDeviceVlanByVMServerId(vms.Identifier);

                    if (null != tmpVlanList && tmpVlanList.Count > 0)
                    {
                        foreach (DeviceVlan vlan in tmpVlanList)
                        {
                            // The first occurrence wins and server order is kept. For example, if
                            // server 1 yields V1 and V2 and server 2 yields V2 and V3, the result
                            // is V1, V2, V3, with V2 taken from server 1.
                            if (!vlanIds.Contains(vlan.Identifier))
                            {
                                vlanIds.Add(vlan.Identifier);
                                vlanList.Add(vlan);
                            }
                        }
                    }
                }
                return vlanList;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// データストア情報を取得する
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="modelId">ModelId</param>
        /// <returns>データストア情報オブジェクト</returns>
        public DiskPartitionCollection GetDatastoreList(ElementType type, Guid targetId, Guid modelId)
        {
            try
            {
                // Uses the same ServerGroup-versus-other branch as GetDeviceVlanList to choose
                // which servers to scan.
                MachineCollection vmsMachineCollection = new MachineCollection();
                if (ElementType.ServerGroup == type)
                {
                    vmsMachineCollection = WcfClient.EnumerateVMServerByGroupInfo(Guid.Empty, targetId, Guid.Empty);
                }
                else
                {
                    vmsMachineCollection = WcfClient.EnumerateVMServerByGroupInfo(targetId, modelId, Guid.Empty);               
                }
                DiskPartitionCollection datastoreList = new DiskPartitionCollection();
                List<Guid> datastoreIds = new List<Guid>();
                foreach (Machine vms in vmsMachineCollection)
                {
                    // Unlike EnumerateDiskPartitionByMachineId in this class, this calls the
                    // service directly. Partitions with a null Name are therefore kept, and no
                    // DataStore bit test is applied.
                    DiskPartitionCollection tmpdiskPartitionCollection = WcfClient.EnumerateDiskPartitionByMachineId(vms.Identifier);

                    if (null != tmpdiskPartitionCollection && tmpdiskPartitionCollection.Count > 0)
                    {
                        foreach (DiskPartition datastore in tmpdiskPartitionCollection)
                        {
                            // Partitions are deduplicated by Identifier with first-seen order
                            // kept, the same scheme as the VLAN list. A partition shared by
                            // servers A and B is added once, from A.
                            if (!datastoreIds.Contains(datastore.Identifier))
                            {
                                datastoreIds.Add(datastore.Identifier);
                                datastoreList.Add(datastore);
                            }
                        }
                    }
                }
                return datastoreList;
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストア詳細情報を取得する
        /// </summary>
        /// <param name="vmsMachineId">VMサーバ識別子</param>
        /// <param name="diskId">Disk識別子</param>
        /// <returns>データストア情報</returns>
        public DatastoreDetail QueryDatastoreDetail(Guid vmsMachineId, Guid diskId)
        {
            try
            {
                // Looks up the datastore detail for the server and disk id pair.
                return WcfClient.QueryDatastoreDetail(vmsMachineId, diskId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストア詳細情報の更新
        /// </summary>
        /// <param name="datastoreDetail">DatastoreDetail</param>
        public void UpdateDatastoreDetail(DatastoreDetail datastoreDetail)
        {
            try
            {
                // Sends the whole detail object for update. Nothing is returned.
                WcfClient.UpdateDatastoreDetail(datastoreDetail);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストアの設定を更新する
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="datastoreSettings">DatastoreSetting</param>
        public void UpdateDatastoreSetting(ElementType type, Guid targetId, DatastoreSetting[] datastoreSettings)
        {
            try
            {
                // Sends the whole settings array at once for the given target. Nothing is merged
                // with existing settings on this side.
                WcfClient.UpdateDatastoreSetting(type, targetId, datastoreSettings);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストアの設定情報を取得する
        /// </summary>
        /// <param name="name">データストア名称</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="elementType">ElementType</param>
        /// <returns>データストアの設定情報</returns>
        public DatastoreSetting QueryDatastoreSetting(string name, Guid targetId, ElementType elementType)
        {
            try
            {
                // The arguments are rearranged for the service. This method takes name, targetId,
                // elementType, while the service takes elementType, targetId, name.
                return WcfClient.QueryDatastoreSetting(elementType, targetId, name);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストアの設定情報を削除する
        /// </summary>
        /// <param name="datastoreNames">データストア名称</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="elementType">ElementType</param>
        public void DeleteDatastoreSetting(string[] datastoreNames, Guid targetId, ElementType elementType)
        {
            try
            {
                // Uses the same reordering as QueryDatastoreSetting: the names array moves from
                // first to last position.
                WcfClient.DeleteDatastoreSetting(elementType, targetId, datastoreNames);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストア詳細情報を取得する
        /// </summary>
        /// <param name="datastoreId">データストアID</param>
        /// <returns>データストア情報</returns>
        public DatastoreDetail QueryDatastoreDetailByDatastoreId(Guid datastoreId)
        {
            try
            {
                // Looks up a datastore by its own id, without a VM server id.
                return WcfClient.QueryDatastoreDetailByDatastoreId(datastoreId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// データストア配下のファイルリストを返す
        /// </summary>
        /// <param name="managerId">VMサーバーID</param>
        /// <param name="datastoreId">データストアID</param>
        /// <param name="folderPath">取得する情報のあるフォルダのパス</param>
        /// <returns>ファイルリスト</returns>
        public DatastoreFile[] EnumerateDatastoreFileByFolderPath(Guid managerId, Guid datastoreId, string folderPath)
        {
            try
            {
               // Unlike the ranged and option variants above, this listing takes no ticket and no
               // paging arguments.
               return WcfClient.EnumerateDatastoreFileByFolderPath(managerId, datastoreId, folderPath);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// ディスクパーティションIDから、VMを機能別に分類して返す
        /// </summary>
        /// <param name="diskpartitionIds">ディスクパーティションIDリスト</param>
        /// <returns>Dictionary of システム区分、MachineDetail</returns>
        public Dictionary<Guid, MachineDetail[]> EnumerateVirtualMachineByDiskPartitionId(Guid[] diskpartitionIds)
        {
            try
            {
                // Returns the service's dictionary, keyed by Guid with MachineDetail arrays as
                // values. This method builds no keys itself.
                return WcfClient.EnumerateVirtualMachineByDiskPartitionId(diskpartitionIds);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// ディスクパーティションIDから、VMを機能別に分類して返す
        /// </summary>
        /// <param name="diskpartitionIds">ディスクパーティションIDリスト</param>
        /// <returns>Dictionary of ディスクパーティションID、システム区分、MachineDetail</returns>
        public Dictionary<Guid, MachineDetail[]> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(Guid[] diskpartitionIds)
        {
            try
            {
                // Same shape as EnumerateVirtualMachineByDiskPartitionId, but backed by the
                // service's system-disk variant.
                return WcfClient.EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(diskpartitionIds);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// データストアに保存されたファルをを削除する
        /// </summary>
        /// <param name="managerId">VMサーバーID</param>
        /// <param name="datastoreId">データストアID</param>
        /// <param name="folderPath">取得する情報のあるフォルダのパス</param>
        /// <param name="files">ファイルリスト</param>
        public void DeleteDatastoreFile(Guid managerId, Guid datastoreId, string folderPath, DatastoreFile[] files)
        {
            try
            {
               // Sends the file array and the folder path together. This method does not filter
               // which files are included.
               WcfClient.DeleteDatastoreFile(managerId, datastoreId, folderPath, files);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VMのコピー用データを作成する
        /// </summary>
        /// <param name="CopyMachine">コピーする時の新VM情報</param>
        /// <param name="SourceVMId">コピー元のVMId</param>
        /// <param name="DestinationVMSId">コピー先のVMS</param>
        /// <param name="DatastorageId">コピー先のDatastorageId</param>
        public void CopyVirtualMachine(Machine CopyMachine, Guid SourceVMId, Guid DestinationVMSId, Guid DatastorageId)
        {
            try
            {
                // Forwards four arguments in declared order: the new VM description, the source
                // VM, the target VM server and the target datastore.
                WcfClient.CopyVirtualMachine(CopyMachine, SourceVMId, DestinationVMSId, DatastorageId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
            
        }

        /// <summary>
        /// 指定のVMサーバに作成可能なTemplateの一覧を取得する
        /// </summary>
        /// <param name="vmserverId">VMサーバーID</param>
        /// <returns>Templateの配列</returns>
        public SoftwareDetail[] EnumerateAvailableTemplateByVMServerId(Guid vmserverId)
        {
            try
            {
                // Unlike EnumerateTemplateByVMServerId, no Template-flag filter is applied here;
                // the array is returned as the service produced it.
                return  WcfClient.EnumerateAvailableTemplateByVMServerId(vmserverId);            
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した条件のVM概要情報取得
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <returns>VM概要情報オブジェクト</returns>
        public VMSummary[] EnumerateVMSummary(ElementType type, Guid targetId)
        {
            try
            {
                // Returns the summary array for the given element type and target unchanged.
                return WcfClient.EnumerateVMSummary(type, targetId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した条件のVMリソース使用状況情報取得
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <returns>VMリソース使用状況情報オブジェクト</returns>
        public Dictionary<MachineDetail, MachineProfile> EnumerateVMResourceInfo(ElementType type, Guid targetId)
        {
            try
            {
                // Returns the dictionary from MachineDetail to MachineProfile unchanged. Its keys
                // use whatever equality MachineDetail defines.
                return WcfClient.EnumerateVMResourceInfo(type, targetId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した条件のVMパフォーマンス情報取得
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <returns>VMパフォーマンス情報オブジェクト</returns>
        public Dictionary<MachineDetail,MachineSummary> EnumerateVMPerformanceInfo(ElementType type, Guid targetId)
        {
            try
            {
                // Returns the dictionary from MachineDetail to MachineSummary exactly as the
                // service builds it.
                return WcfClient.EnumerateVMPerformanceInfo(type, targetId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// OS情報取得
        /// </summary>
        /// <param name="type">OperatingSystemTypeEnum</param>
        /// <returns>システム区別名配列</returns>
        public OsNameInformation[] EnumerateOsNameInformation(OperatingSystemType type)
        {
            try
            {
                // Forwards the OperatingSystemType value and returns the name information array
                // unchanged.
                return WcfClient.EnumerateOsNameInformation(type);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }
        /// <summary>
        /// 電源の強制リセットを行う。
        /// </summary>
        public void ForceResetMachine(Guid[] machineIdList)
        {
            try
            {
                // Resets every listed machine in one service call. No state check or confirmation
                // happens in this method.
                WcfClient.ForceResetMachine(machineIdList);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// スロット情報取得
        /// </summary>
        /// <param name="machineId">VMサーバーID</param>
        /// <returns>スロット情報オブジェクト</returns>
        public DeviceSlotInformation[] EnumerateDeviceSlots(Guid machineId)
        {
            try
            {
                // Lists the slots of a single machine directly. GetDeviceSlotInformation reaches
                // this method after picking one VM server.
                return WcfClient.EnumerateDeviceSlots(machineId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// スロット情報取得
        /// </summary>
        /// <param name="type">ElementType</param>
        /// <param name="targetId">対象ID</param>
        /// <param name="modelId">ModelId</param>
        /// <returns>スロット情報オブジェクト</returns>
        public DeviceSlotInformation[] GetDeviceSlotInformation(ElementType type, Guid targetId, Guid modelId)
        {
            try
            {
                // Uses the same ServerGroup-versus-other branch as GetDeviceVlanList to gather the
                // candidate servers.
                MachineCollection vmsMachineCollection = new MachineCollection();
                if (ElementType.ServerGroup == type)
                {
                    vmsMachineCollection = WcfClient.EnumerateVMServerByGroupInfo(Guid.Empty, targetId, Guid.Empty);
                }
                else
                {
                    vmsMachineCollection = WcfClient.EnumerateVMServerByGroupInfo(targetId, modelId, Guid.Empty);
                }

                // Collapses the server list to a single id through GetVMSId. That id may be
                // Guid.Empty and is still passed on to EnumerateDeviceSlots.
                Guid machineid = GetVMSId(vmsMachineCollection);
                // Calls the public wrapper rather than the service, so a service fault is already
                // converted to TALTANORException inside that wrapper.
                return EnumerateDeviceSlots(machineid);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Picks one VM server id from the collection, or returns Guid.Empty when the servers'
        /// Types differ. For example, types [X, X, X] return the last server's id, types [X, Y]
        /// return Guid.Empty at the first mismatch, and an empty collection also returns
        /// Guid.Empty.
        /// </summary>
        private Guid GetVMSId(MachineCollection vmsMachineCollection)
        {
            Guid retMachineId = System.Guid.Empty;
            // MachineType.None serves as the not-yet-set marker. If the first machine's Type is
            // itself None, the marker stays None and the next machine's Type is adopted instead,
            // so types [None, X] return the second machine's id.
            MachineType mct = MachineType.None;
            foreach(Machine machine in vmsMachineCollection)
            {
                if(MachineType.None.Equals(mct))
                {
                    mct = machine.Type;
                }
                if(!mct.Equals(machine.Type))
                {
                    retMachineId = System.Guid.Empty;
                    // Breaks at the first mismatch and resets the id, so an id matched earlier in
                    // the list is not returned.
                    break;                
                }
                // Overwritten on every matching server, so the last server in the collection is
                // returned when all types agree.
                retMachineId = machine.Identifier;
            }
            return retMachineId;
        }

        /// <summary>
        /// 資源情報を更新する。
        /// </summary>
        /// <param name="scenarioImage">ScenarioImage</param>
        /// <param name="isUpdateRootPassword">rootパスワードを変更するかどうか</param>
        public void UpdateImage(ScenarioImage scenarioImage, bool isUpdateRootPassword)
        {
            try
            {
                // Forwards the image object and the password flag together, both unchanged.
                WcfClient.UpdateImage(scenarioImage, isUpdateRootPassword);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストア配下のISOイメージファイルリストを返す
        /// </summary>
        /// <param name="hostId">HOST識別子</param>
        /// <param name="vmModelId">VMModel識別子</param>
        /// <param name="resourcePoolId">リソースプールID</param>
        /// <param name="vmsMachineId">VM-Server識別子</param> 
        /// <returns>ISOイメージファイルリスト</returns>
        public DatastoreFile[] EnumerateISODatastoreFile(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId)
        {
            try
            {
                // Forwards the four ids in order. Whether any of them may be Guid.Empty is for the
                // service to accept or reject.
                return WcfClient.EnumerateISODatastoreFile(hostId, vmModelId, resourcePoolId, vmsMachineId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// データストア配下のISOイメージファイルリストを返す（xVM V Vm-Agent用）
        /// </summary>
        /// <param name="hostId">HOST識別子</param>
        /// <param name="vmModelId">VMModel識別子</param>
        /// <param name="resourcePoolId">リソースプールID</param>
        /// <param name="vmsMachineId">VM-Server識別子</param> 
        /// <returns>ISOイメージファイルリスト</returns>
        public DatastoreFile[] EnumerateISODatastoreFileWithVmAgent(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsMachineId)
        {
            try
            {
                // Takes the same arguments as EnumerateISODatastoreFile, routed to the service's
                // VM-agent variant.
                return WcfClient.EnumerateISODatastoreFileWithVmAgent(hostId, vmModelId, resourcePoolId, vmsMachineId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 空のVirtual Machineを作成する
        /// </summary>
        /// <param name="vm">VirtualMachine情報</param>
        /// <param name="vmsId">VMサーバーID</param>
        /// <param name="profile">資源情報</param>
        /// <param name="osCode">OSCode</param>
        public void CreateEmptyVirtualMachine(Machine vm, Guid vmsId, MachineProfile profile, int osCode)
        {
            try
            {
                // osCode is an int passed through without a range check; its meaning is defined by
                // the service.
                WcfClient.CreateEmptyVirtualMachine(vm, vmsId, profile, osCode);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 空のタグ管理対象VMを作成
        /// </summary>
        /// <param name="vm">Vm情報</param>
        /// <param name="serverGroupId">最初に所属するServerGroupの識別子</param>
        /// <param name="machineVmsId">配置先VMサーバのMachine識別子</param>
        /// <param name="vmfsId">配置先物理ディスクパーティション識別子</param>
        /// <param name="serverDefinitionIds">配置先ホストまたはホストプール識別子</param>
        /// <param name="resourcePoolId">配置先物理リソースプール識別子</param>
        /// <param name="osNameCode">OSコード</param>
        /// <param name="imageFiles">IsoイメージFile情報</param>
        public void CreateEmptyMachineToGroup(Machine vm, Guid serverGroupId, Guid machineVmsId, Guid vmfsId, Guid[] serverDefinitionIds, Guid resourcePoolId, int osNameCode, DatastoreFile[] imageFiles)
        {
            try
            {
                // Forwards eight arguments in declared order, including the ISO image file array
                // and the OS code int.
                WcfClient.CreateEmptyMachineToGroup(vm, serverGroupId, machineVmsId, vmfsId, serverDefinitionIds, resourcePoolId, osNameCode, imageFiles);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 資源情報を指定して指定サーバーグループに空の仮想マシンを作る
        /// </summary>
        /// <param name="groupId">サーバーグループId</param>
        /// <param name="host">サーバー定義 </param>
        /// <param name="hostCount">サーバー定義数</param>
        /// <param name="tag">tag</param>
        /// <param name="isManual">手動配置かどうか。</param>
        /// <param name="osCodeNumber">osCodeNumber</param>
        /// <param name="imageFiles">imagefile</param>
        /// <param name="serviceProfile">サービス情報</param>
        /// <param name="machineProfileId">資源情報</param>
        /// <param name="templeteId">テンプレートID</param>
        /// <param name="networkProfiles">ネットワークプロファイル</param>
        /// <param name="customProfile">カスタムプロファイル</param>
        /// <param name="dirContents">インポートを行うファイルの存在するコンテンツディレクトリ</param>
        /// <param name="fileContents">インポートを行うファイルのリスト</param>
        /// <param name="extension">インポート対象のファイル種類</param>
        /// <param name="fileUploadTicket">ファイルアップロードticket</param>
        public void CreateEmptyVMWithProfile(Guid groupId, ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, DatastoreFile[] imageFiles,
                                             ServiceProfile serviceProfile, Guid machineProfileId, Guid templeteId, NetworkProfile[] networkProfiles,
                                             CustomProfile customProfile, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType extension, string fileUploadTicket)
        {
            try
            {
                // Relays sixteen arguments in declared order. hostCount, tag and the profile
                // objects are not validated locally.
                WcfClient.CreateEmptyVMWithProfile(groupId, host, hostCount, tag, isManual, osCodeNumber, imageFiles,
                                                   serviceProfile, machineProfileId, templeteId, networkProfiles,
                             customProfile, dirContents, fileContents, extension, fileUploadTicket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 両方設定済みのVMインポート
        /// </summary>
        /// <param name="vm">VM</param>
        /// <param name="serverGroupId">ServerGroup識別子</param>
        /// <param name="vmServerMachineId">VMサーバーID</param>
        /// <param name="datastoreId">データストアID</param>
        /// <param name="serverDefinitionId">ServerDefinitionID</param>
        /// <param name="resourcePoolId">ResourcePoolID</param>
        /// <param name="dirContents">インポートを行うファイルの存在するコンテンツディレクトリ</param>
        /// <param name="fileContents">インポートを行うファイルのリスト</param>
        /// <param name="extension">インポート対象のファイル種類</param>
        /// <param name="fileUploadTicket">ファイルアップロードチケット</param>
        /// <returns>成功したら空文字</returns>
        public string ImportAndAssignVirtualMachine(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionId, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType extension, string fileUploadTicket)
        {

            try
            {
                // Sends the same ten arguments as ImportVirtualMachineToGroup, but to the
                // service's ImportAndAssignVirtualMachine operation.
                return WcfClient.ImportAndAssignVirtualMachine(vm, serverGroupId, vmServerMachineId, datastoreId, serverDefinitionId, resourcePoolId, dirContents, fileContents, extension, fileUploadTicket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }

        }


        /// <summary>
        /// 指定したGroupにVMインポート Machine/ServerDefinition
        /// </summary>
        /// <param name="vm">VM</param>
        /// <param name="serverGroupId">ServerGroup識別子</param>
        /// <param name="vmServerMachineId">VMサーバーID</param>
        /// <param name="datastoreId">データストアID</param>
        /// <param name="serverDefinitionId">ServerDefinitionID</param>
        /// <param name="resourcePoolId">ResourcePoolID</param>
        /// <param name="dirContents">インポートを行うファイルの存在するコンテンツディレクトリ</param>
        /// <param name="fileContents">インポートを行うファイルのリスト</param>
        /// <param name="extension">インポート対象のファイル種類</param>
        /// <param name="fileUploadTicket">ファイルアップロードチケット</param>
        /// <returns>成功したら空文字</returns>
        public string ImportVirtualMachineToGroup(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionId, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents, FileExtensionType extension, string fileUploadTicket)
        {

            try
            {
                // Returns the string result exactly as the service gives it.
                return WcfClient.ImportVirtualMachineToGroup(vm, serverGroupId, vmServerMachineId, datastoreId, serverDefinitionId, resourcePoolId, dirContents, fileContents, extension, fileUploadTicket);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// インポート／エクスポートの拡張子から VirtualMachineFormat インスタンスを生成する
        /// </summary>
        /// <param name="type">インポート／エクスポートの拡張子</param>
        /// <returns></returns>
        public VirtualMachineFormat GetVirtualMachineFormatByType(FileExtensionType type)
        {
            try
            {
                // Maps the file extension type to a VirtualMachineFormat through the service; no
                // local table is consulted.
                return WcfClient.GetVirtualMachineFormatByType(type);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ネットワークスコープ一覧を取得する
        /// </summary>
        /// <param name="serverId">管理対象サーバID</param>
        /// <returns>ネットワークスコープ一覧</returns>
        public IEnumerable<VirtualNetworkScope> EnumerateVxlanScope(Guid serverId)
        {
            try
            {
                // Returns the scopes as the service produces them, typed as
                // IEnumerable<VirtualNetworkScope>. Only exceptions thrown by the call itself pass
                // through the catch below.
                return WcfClient.EnumerateVxlanScope(serverId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        ///  ネットワークスコープ情報を取得する
        /// </summary>
        /// <param name="scopeId">ネットワークスコープID</param>
        /// <returns>ネットワークスコープ情報</returns>
        public VirtualNetworkScope QueryVirtualNetworkScope(Guid scopeId)
        {
            try
            {
                // Looks up a single scope by id and returns it unchanged.
                return WcfClient.QueryVirtualNetworkScope(scopeId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VXLAN作成
        /// </summary>
        /// <param name="vxlanSetting">ネットワーク情報</param>
        public void CreateVxlan(OverlayVlanSetting vxlanSetting)
        {
            try
            {
                // Sends the whole OverlayVlanSetting object. No fields are read here.
                WcfClient.CreateVxlan(vxlanSetting);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// VXLAN削除
        /// </summary>
        /// <param name="vxlanId">vxlan Id</param>
        public void DeleteVxlan(Guid vxlanId)
        {
            try
            {
                // Deletes by id in one call. How an unknown id is treated is left to the service.
                WcfClient.DeleteVxlan(vxlanId);
            }
            catch (FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

    }

}
