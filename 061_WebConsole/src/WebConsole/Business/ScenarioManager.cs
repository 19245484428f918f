/*
 * Exposes the console's software operations (collecting, querying and deleting software, linking
 * it to targets, distributing it to machines or groups, command options, backup images and
 * backup/restore options) as one call each on WcfClient. Each public method reaches WcfClient
 * through exactly one call and rethrows a System.ServiceModel.FaultException as TALTANORException,
 * so callers see one exception type for service faults while other exceptions pass through
 * unchanged. A few methods do local work on the service result: EnumerateSoftwareDetailNoTemplate
 * drops Template entries from EnumerateSoftwareDetail's result, and
 * EnumerateSoftwareImageByMachineId keeps ImageToTarget relations and orders them with
 * CompareSoftDetailByPriority. The class declares no fields, so calls do not depend on one another
 * or on their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WebConsole.Web.Util;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using Scenario = ZenvoNor.Model.Scenario;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

namespace WebConsole.Business {
    /// <summary>
    /// Softwareに対する制御を行うビジネスロジックです。
    /// </summary>
    public class ScenarioManager : AbstractManager, IScenarioManager {

        /// <summary>
        /// ソフトウェアリストを更新します。
        /// </summary>
        /// <param name="type">現在UNDEF、Template、Image、ScriptSet、PackageSet、Script、Package。</param>
        public void CollectSoftware(ScenarioType type) {

            // Only WCF fault exceptions are translated into TALTANORException; communication errors,
            // timeouts and other exceptions reach the caller unchanged.
            try {
                WcfClient.CollectSoftware(type);
            } catch(System.ServiceModel.FaultException e) {
                // The caught FaultException is handed to the TALTANORException constructor;
                // FaultException<T> derives from FaultException, so typed service faults are
                // translated by this same catch, and the pattern repeats in every wrapper below.
                throw new TALTANORException(e);
            }
            return;
        }

        /// <summary>
        /// ソフトウェアを削除します。
        /// </summary>
        /// <param name="softwareIdentifier">削除するソフトウェアの識別子。</param>
        /// <returns>ジョブID。</returns>
        public string DeleteSoftware(Guid softwareIdentifier) {

            // Starts empty, but it is either replaced by the service's job ID or never returned
            // because the catch rethrows; the caller sees an empty string only if the service
            // itself returns one.
            string jobId = string.Empty;

            try {
                jobId = WcfClient.DeleteSoftware(softwareIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return jobId;
        }

        /// <summary>
        /// ソフトウェアの詳細取得を行います。
        /// </summary>
        /// <param name="softwareIdentifier">ソフトウェアの識別子。</param>
        /// <returns>ソフトウェア。</returns>
        public Scenario QuerySoftware(Guid softwareIdentifier) {
            // A fault leaves the method through the throw, so this initial null reaches the caller
            // only when the service returns null.
            Scenario software = null;
            try {
                software = WcfClient.QuerySoftware(softwareIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return software;
        }

        /// <summary>
        /// ソフトウェアのコレクションを取得します。
        /// </summary>
        /// <returns>ソフトウェアのコレクション。</returns>
        public ScenarioCollection EnumerateSoftware() {
            ScenarioCollection software = null;
            try {
                // The collection comes back exactly as the service returned it; no sorting or
                // filtering is done here.
                software = WcfClient.EnumerateSoftware();
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return software;
        }

        /// <summary>
        /// MyMachine向けソフトウェア詳細の一覧を取得します。
        /// </summary>
        /// <returns>MyMachine向けソフトウェア詳細の一覧。</returns>
        public SoftwareDetail[] EnumerateSoftwareDetail() {
            SoftwareDetail[] detailList = null;
            try {
                detailList = WcfClient.EnumerateSoftwareDetail();
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return detailList;
        }

        /// <summary>
        /// Templateを返さないMyMachine向けソフトウェア詳細の一覧を取得します。
        /// </summary>
        /// <returns>Templateを返さないMyMachine向けソフトウェア詳細の一覧。</returns>
        public SoftwareDetail[] EnumerateSoftwareDetailNoTemplate() {
            // Goes through EnumerateSoftwareDetail, so a service fault already arrives here as
            // TALTANORException and is not caught a second time.
            SoftwareDetail[] detailList = EnumerateSoftwareDetail();
            List<SoftwareDetail> detailNoTemplate = new List<SoftwareDetail>();
            foreach (SoftwareDetail detail in detailList) {
                // ScenarioType is tested as a bit flag, so an entry is dropped whenever its
                // Template bit is set, even with other bits set; e.g. Type = Template | Image
                // gives (Type & Template) == Template and is excluded, while Type = Image gives 0
                // and is kept.
                if ((detail.Type & ScenarioType.Template) != ScenarioType.Template) {
                    detailNoTemplate.Add(detail);
                }
            }

            // Returns a new array in the service's order; when every entry is a Template the
            // result is an empty array, not null.
            return detailNoTemplate.ToArray();
        }

        /// <summary>
        /// 物理マシンのsoftware一覧を取得します。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンの識別子</param>
        /// <returns>物理マシンのInstalledSoftware</returns>
        public InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(Guid machineIdentifier) {
            try {
                // Returning from inside the try passes the service result through untouched; only
                // the exception path is altered.
                return WcfClient.EnumerateInstalledSoftwareByMachineId(machineIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理マシンに配布を行った履歴一覧を取得します。
        /// </summary>
        /// <param name="machineId">物理マシンの識別子</param>
        /// <returns>DeployHistory</returns>
        public DeployHistory[] EnumerateDeployHistoryByMachineId(Guid machineId, bool allFlag) {
            try {
                // allFlag is forwarded unchanged; this layer does not interpret it.
                return WcfClient.EnumerateDeployHistoryByMachineId(machineId, allFlag);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// グループ内に配布されているソフトウェアテンプレート一覧を取得します。
        /// </summary>
        /// <param name="groupId">グループの識別子</param>
        /// <returns>ソフトウェアテンプレート一覧</returns>
        public SoftwareDetail[] EnumerateAvailableTemplateByGroupId(Guid groupId) {
            try {
                return WcfClient.EnumerateAvailableTemplateByGroupId(groupId);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したチェックポイントに対応するコマンドオプションを返却します。
        /// </summary>
        /// <param name="targetId">設定対象Id</param>
        /// <param name="softwareId">ソフトウェアId</param>
        /// <param name="scenarioPoint">チェックポイント</param>
        /// <returns>チェックポイントに対応するコマンドオプション</returns>
        public SoftwareCommandOptionDetail EnumerateCommandOptions(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint) {
            try {
                // The triple of target, software and checkpoint selects one option set; all three
                // go to the service unchanged.
                return WcfClient.EnumerateCommandOptions(targetId, softwareId, scenarioPoint);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// コマンドオプションを更新します。
        /// </summary>
        /// <param name="targetId">設定対象Id</param>
        /// <param name="softwareCommandOptionDetail">コマンドオプション</param>
        public void UpdateCommandOptions(Guid targetId, SoftwareCommandOptionDetail softwareCommandOptionDetail) {
            try {
                // The whole option detail is sent in one call together with the target it applies
                // to.
                WcfClient.UpdateCommandOptions(targetId, softwareCommandOptionDetail);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理マシンのsoftwareImage一覧を取得します。
        /// </summary>
        /// <param name="machineId">物理マシンの識別子</param>
        /// <returns>物理マシンのinstalledSoftwareImage</returns>
        public List<SoftwareDetail> EnumerateSoftwareImageByMachineId(Guid machineId) {
            // A new list is built on every call, so callers may change or re-sort the returned
            // list freely.
            List<SoftwareDetail> listReturn = new List<SoftwareDetail>();
            SoftwareDetail[] arraySoftware = null;
            try {
                // The same service call that EnumerateSoftwareDetailByMachineId makes; this method
                // then narrows and reorders its result.
                arraySoftware = WcfClient.EnumerateSoftwareDetailByMachineId(machineId);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            foreach(SoftwareDetail softwareDetail in arraySoftware) {
                // Only entries whose RelationType is ImageToTarget are kept; Equals on the enum
                // compares by value, so this acts like ==.
                if (softwareDetail.RelationType.Equals(ScenarioRelationType.ImageToTarget)) {
                    listReturn.Add(softwareDetail);
                }
            }
            // Sorts ascending by Priority with null entries first; e.g. priorities 3, 1, 2 come
            // out as 1, 2, 3. List.Sort is not stable, so entries with equal Priority may end up
            // in either order.
            listReturn.Sort(CompareSoftDetailByPriority);
            
            return listReturn;
        }

        /// <summary>
        /// softwareIdからSoftwareDetailを取得します
        /// </summary>
        /// <param name="scenarioIdentifier">指定Software</param>
        /// <returns>指定SoftwareのSoftwareDetail</returns>
        public SoftwareDetail GetSoftwareDetailBySoftwareId(Guid scenarioIdentifier) {
            try {
                return WcfClient.GetSoftwareDetailBySoftwareId(scenarioIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定したSoftwareを更新します
        /// </summary>
        /// <param name="software">指定Software</param>
        public void UpdateSoftwareDetail(
            SoftwareDetail software,
            bool isUpdateRootPassword) {

            try {
                // Both the detail and the isUpdateRootPassword flag are forwarded unchanged;
                // nothing in the detail is checked here.
                WcfClient.UpdateSoftwareDetail(software, isUpdateRootPassword);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }

            return;
        }

        /// <summary>
        /// サーバ定義に紐付いているソフトウェア詳細の一覧を取得する。
        /// </summary>
        /// <param name="hostIdentifier">サーバ定義の識別子</param>
        /// <returns>紐付いているソフトウェア詳細の一覧</returns>
        public SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(Guid hostIdentifier) {

            SoftwareDetail[] detailList = null;

            try {

                // Returns the service's array for the server definition as is, with no filtering
                // or sorting.
                detailList = WcfClient.EnumerateSoftwareDetailByServerDefinitionId(hostIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return detailList;

        }

        /// <summary>
        /// 物理マシンに紐付いているソフトウェア詳細の一覧を取得する。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンの識別子</param>
        /// <returns>紐付いているソフトウェア詳細の一覧</returns>
        public SoftwareDetail[] EnumerateSoftwareDetailByMachineId(Guid machineIdentifier) {

            SoftwareDetail[] detailList = null;

            try {
                // Unlike EnumerateSoftwareImageByMachineId, which makes the same call, this
                // returns every relation type unsorted.
                detailList = WcfClient.EnumerateSoftwareDetailByMachineId(machineIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return detailList;

        }

        /// <summary>
        /// 物理グループに紐付いているソフトウェア詳細の一覧を取得する。
        /// </summary>
        /// <param name="groupIdentifier">物理グループの識別子</param>
        /// <returns>紐付いているソフトウェア詳細の一覧</returns>
        public SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(Guid groupIdentifier) {

            SoftwareDetail[] detailList = null;

            try {
                // Group-level counterpart of the machine lookup above; the result is passed
                // through unchanged.
                detailList = WcfClient.EnumerateSoftwareDetailByServerGroupId(groupIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return detailList;

        }

        /// <summary>
        /// ターゲット単位のScnarioRelationListを設定します。
        /// 引数のScenarioRelationCollectionのScenarioIdentifierがNullGuidだった場合は、ソフトウェア紐付けの解除とみなします。
        /// </summary>
        /// <param name="targetId">紐付けのターゲットの識別子</param>
        /// <param name="relations">ターゲットに紐付けするソフトウェアのリスト</param>
        public void SetSoftwareAll(Guid targetId, ScenarioRelationCollection relations) {
            try {
                // The relation collection is forwarded unchanged in one call; the Guid.Empty rule
                // in the summary is not checked in this method.
                WcfClient.SetSoftwareAll(targetId, relations);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return;
        }

        /// <summary>
        /// 物理グループ内の物理マシンにソフトウェアを配布する。
        /// </summary>
        /// <param name="serverGroupIdentifier">物理グループの識別子</param>
        /// <param name="option">直接配布フラグ</param>
        /// <returns>ジョブID</returns>
        public string DistributeSoftwareToMachinesInGroup(Guid serverGroupIdentifier, bool option, bool isSequential) {
            string jobId = string.Empty;
            try {
                // option and isSequential are passed in this order; the return value is the job ID
                // for the group-wide distribution.
                jobId = WcfClient.DistributeSoftwareToMachinesInGroup(serverGroupIdentifier, option, isSequential);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return jobId;
        }

        /// <summary>
        /// ソフトウェアIDとそれに対応するコマンドオプションの辞書を取得します
        /// </summary>
        /// <param name="softwareIdArray">SoftwareIdの配列</param>
        /// <returns>ソフトウェアIDとそれに対応するコマンドオプションの辞書</returns>
        public Dictionary<Guid, SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(Guid[] softwareIdArray) {
            try {
                // The returned dictionary is keyed by software ID, the same key shape that
                // DistributeSoftwareWithOption expects for softwareAndOption.
                return WcfClient.EnumerateOptionBySoftwareIds(softwareIdArray);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理マシンにソフトウェアを配布する。
        /// </summary>
        /// <param name="machineIds">物理マシンの識別子</param>
        /// <returns>ジョブID</returns>
        /// <param name="softwareAndOption">配布対象のソフトウェアIDと、コマンドオプションの辞書</param>
        public string DistributeSoftwareWithOption(Guid[] machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info) {
            try {
                // machineIds, the software-to-option dictionary and info are forwarded unchanged;
                // the returned string is the job ID.
                return WcfClient.DistributeSoftwareWithOption(machineIds, softwareAndOption,info);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理マシンにソフトウェアを配布する。
        /// </summary>
        /// <param name="machineIds">物理マシンの識別子</param>
        /// <param name="softwareAndOption">配布対象のソフトウェアIDと、コマンドオプションの辞書</param>
        /// <param name="backupOption">ソフトウェアIDとバックアップオプションの辞書</param>
        /// <param name="restoreOption">ソフトウェアIDとリストアオプションの辞書</param>
        /// <returns>ジョブID</returns>
        public string DistributeSoftwareWithBackupRestoreOption(Guid[] machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info, Dictionary<Guid, string> backupOption, Dictionary<Guid, string> restoreOption) {
            try {
                // backupOption and restoreOption are keyed by software ID like softwareAndOption;
                // all five arguments pass through unchanged.
                return WcfClient.DistributeSoftwareWithBackupRestoreOption(machineIds, softwareAndOption, info, backupOption, restoreOption);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理グループ内の物理マシンにソフトウェアを、優先度を指定して配布する。
        /// </summary>
        /// <param name="serverGroupIdentifier">物理グループの識別子</param>
        /// <param name="softwareList">ソフトウェアの一覧</param>
        /// <param name="isSequential">同時配布フラグ（直接配布の場合はtrueを設定する）</param>
        public string DistributeSoftwareToMachinesInGroupWithSoftware(Guid serverGroupIdentifier, ScenarioCollection softwareList, bool isSequential) {
            string jobId = string.Empty;
            try {
                // softwareList is passed in the order given; no priority sorting happens in this
                // layer before distribution.
                jobId = WcfClient.DistributeSoftwareToMachinesInGroupWithSoftware(serverGroupIdentifier, softwareList, isSequential);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return jobId;
        }

        /// <summary>
        /// 物理マシンにソフトウェアを配布する。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンの識別子</param>
        /// <param name="option">直接配布フラグ</param>
        /// <returns>ジョブID</returns>
        public string DistributeSoftwareToMachine(Guid machineIdentifier, bool option) {
            string jobId = string.Empty;
            try {
                // Single-machine counterpart of the group distribution; option is forwarded
                // unchanged.
                jobId = WcfClient.DistributeSoftwareToMachine(machineIdentifier, option);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return jobId;
        }

        /// <summary>
        /// 物理マシンにソフトウェアを、優先度を指定して配布する。
        /// </summary>
        /// <param name="machineIdentifier">物理マシンの識別子</param>
        /// <param name="softwareList">ソフトウェアの一覧</param>
        public string DistributeSoftwareToMachineWithSoftware(Guid machineIdentifier, ScenarioCollection softwareList) {
            string jobId = string.Empty;
            try {
                jobId = WcfClient.DistributeSoftwareToMachineWithSoftware(machineIdentifier, softwareList);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return jobId;
        }

        /// <summary>
        /// 複数の物理マシンにソフトウェアを配布する。
        /// </summary>
        /// <param name="machineIds">物理マシンの識別子の一覧</param>
        /// <param name="scenarioCollect">ソフトウェアの一覧</param>
        /// <param name="isForce">強制配布フラグ</param>
        public string DistributeSoftwareToMachines(Guid[] machineIds, ScenarioCollection scenarioCollect, bool isForce, Dictionary<string, int> info) {
            string jobId = string.Empty;
            try {
                // isForce and info go to the service unchanged along with every machine ID in one
                // call.
                jobId = WcfClient.DistributeSoftwareToMachines(machineIds, scenarioCollect, isForce, info);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return jobId;
        }

        /// <summary>
        /// Same fault translation as the other wrappers; only FaultException becomes TALTANORException.
        /// </summary>
        public SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(Guid machineIdentifier) {
            try {
                return WcfClient.EnumerateUpdateSoftwareDetailByMachineId(machineIdentifier);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ChecksumとSoftwarepackage名の一覧を取得する。
        /// </summary>
        /// <returns>ソフトウェア(ChecksumとSoftwarepackage名の一対一の辞書)</returns>
        public Dictionary<string, string> GetSoftwareSummary() {
            try {
                // The service result, a map from checksum to package name, is returned without
                // changes.
                return WcfClient.GetSoftwareSummary();
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }


        /// <summary>
        /// シナリオアサインメントを取得する。
        /// </summary>
        /// <param name="softId">ソフトウェアid</param>
        /// <returns>シナリオアサインメントリスト</returns>
        public ScenarioAssignment[] EnumerateScenarioAssignment(Guid softId) {
            try {
                // Returns the assignments for one software ID exactly as the service supplies
                // them.
                return WcfClient.EnumerateScenarioAssignment(softId);
            }
            catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 設定をクリアする。
        /// </summary>
        /// <param name="targetRelationList">設定の削除対象ソフトウェア</param>
        public void ReleaseSoftware(ScenarioRelation[] targetRelationList) {
            try {
                // All relations to clear are sent together in one call.
                WcfClient.ReleaseSoftware(targetRelationList);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return;
        }

        /// <summary>
        /// Sends the whole array of file permission entries to the service in one call, with the
        /// same fault translation as the other wrappers.
        /// </summary>
        public void UpdateFilePermission(DeployFilePermission[] deployFilePermissionList) {

            try {
                WcfClient.UpdateFilePermission(deployFilePermissionList);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return;
        }

        /// <summary>
        /// Sends one backup image record to the service; a service fault becomes TALTANORException.
        /// </summary>
        public void UpdateBackupImage(ScenarioImage image) {
            try {
                WcfClient.UpdateBackupImage(image);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
            return;
        }

        /// <summary>
        /// Lists all backup images with no filter; EnumerateBackupImageBySoftwareId and
        /// EnumerateBackupImageByMachineId below narrow the same kind of collection.
        /// </summary>
        public ScenarioImageCollection EnumerateBackupImage() {
            try {
                return WcfClient.EnumerateBackupImage();
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// バックアップ・リストア操作時の取得対象機関情報を、対象とチェックポイントから取得します。
        /// </summary>
        /// <param name="targetId">設定対象機器Id</param>
        /// <param name="softwareId">ソフトウエアId</param>
        /// <param name="scenarioPoint">チェックポイント</param>
        /// <returns>チェックポイントに対応する、バックアップ・リストア対象取得機関情報リスト</returns>
        public BackupRestoreOptionDetail GetBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint) {
            try {
                // Same lookup key as EnumerateCommandOptions (target, software, checkpoint), but
                // it returns backup/restore option detail instead.
                return WcfClient.GetBackupRestoreOption(targetId, softwareId, scenarioPoint);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 引数情報でバックアップ・リストア取得対象機関情報を更新します。
        /// </summary>
        /// <param name="targetId">設定対象機器Id</param>
        /// <param name="softwareId">ソフトウエアId</param>
        /// <param name="scenarioPoint">チェックポイント</param>
        /// <param name="backupRestoreOption">取得機関情報（XML文字列）</param>
        public void UpdateBackupRestoreOption(Guid targetId, Guid softwareId, ScenarioPoint scenarioPoint, string backupRestoreOption) {
            try {
                // backupRestoreOption is forwarded as a plain string; the XML it holds is neither
                // parsed nor validated here.
                WcfClient.UpdateBackupRestoreOption(targetId, softwareId, scenarioPoint, backupRestoreOption);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ソフトウエアに対応するバックアップイメージを取得します。
        /// </summary>
        /// <param name="softwareId">ソフトウエアId</param>
        /// <returns>バックアップイメージ</returns>
        public ScenarioImageCollection EnumerateBackupImageBySoftwareId(Guid softwareId) {
            try {
                return WcfClient.EnumerateBackupImageBySoftwareId(softwareId);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 物理マシンに対応するバックアップイメージを取得します。
        /// </summary>
        /// <param name="machineId">物理マシンId</param>
        /// <returns>バックアップイメージ</returns>
        public ScenarioImageCollection EnumerateBackupImageByMachineId(Guid machineId) {
            try {
                return WcfClient.EnumerateBackupImageByMachineId(machineId);
            } catch (System.ServiceModel.FaultException e) {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// Groups details by checkpoint: it keeps only details with the given RelationType, puts
        /// each in the list for its ScenarioPoint, and sorts every list by priority.
        /// </summary>
        private static System.Collections.Generic.IDictionary<ScenarioPoint, List<SoftwareDetail>> DispachSoftwareDetail(ScenarioRelationType type, ScenarioPoint[] points, SoftwareDetail[] allsoft) {
            Dictionary<ScenarioPoint, List<SoftwareDetail>> listReturn = new Dictionary<ScenarioPoint, List<SoftwareDetail>>();
            foreach (ScenarioPoint point in points) {
                // Every requested point gets a list up front, so the result has a key for each
                // point even when nothing matches; a point listed twice makes Dictionary.Add throw
                // ArgumentException.
                listReturn.Add(point, new List<SoftwareDetail>());

    }
            // With no details, the pre-created empty lists are returned rather than null.
            if (allsoft == null) {
                return listReturn;
    }
            foreach (SoftwareDetail detail in allsoft) {
                // Null entries are skipped so the property reads below cannot fail on them.
                if (detail == null) {
                    continue;
    }
                // A detail is kept only if its RelationType equals type and its ScenarioPoint was
                // requested; details for other points are dropped, and no new keys are added.
                if (detail.RelationType == type && listReturn.ContainsKey(detail.ScenarioPoint)) {
                    List<SoftwareDetail> temp = listReturn[detail.ScenarioPoint];
                    temp.Add(detail);
                }
            }
            foreach (List<SoftwareDetail> list in listReturn.Values) {
                // Each bucket is sorted separately, so priority order holds within one checkpoint,
                // not across them.
                list.Sort(CompareSoftDetailByPriority);
    }
            return listReturn;
        }

        /// <summary>
        /// Orders null before any non-null and two nulls as equal, then by Priority ascending; e.g.
        /// Priority 2 against 5 gives a negative value, so the first item sorts first.
        /// </summary>
        private static int CompareSoftDetailByPriority(SoftwareDetail x, SoftwareDetail y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                }
            }
            int retval = x.Priority;
            int result = retval.CompareTo(y.Priority);
            return result;
        }

        /// <summary>
        /// Uses the same null ordering as CompareSoftDetailByPriority, then compares by Name.
        /// </summary>
        private static int CompareSoftwareByName(Scenario x, Scenario y) {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else {
                if (y == null) {
                    return 1;
                }
            }
            // string.CompareTo compares using the current culture, so the order of names can vary
            // with the culture of the thread.
            int result = x.Name.CompareTo(y.Name);
            return result;
        }


    }
}
