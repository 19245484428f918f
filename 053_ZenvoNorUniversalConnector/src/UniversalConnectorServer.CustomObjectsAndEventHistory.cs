/*
 * Exposes server API operations, each by constructing an operation object from its arguments and
 * calling Invoke. Machine account, LED and collection requests use MachineJobControl or
 * PhysicalGroupJobControl, with settings such as parameter indexes to skip, sync mode and
 * callbacks set before Invoke. Two private helpers feed those callbacks: one types the account
 * host name and encodes its password in place, the other rejects a collection when every target
 * already has a running collection on the blackboard. The short account Update and Delete methods
 * resolve Wpm account ids and pass a spec to their Ex counterparts.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Net.NetworkInformation;
using System.Data;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using CustomObject = ZenvoNor.Model.CustomObject;
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    using Machine = ZenvoNor.Model.Machine;
    /// <summary>
    /// サーバ処理クラス
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer
    {

        #region "IUniversalConnectorServermの各メソッド"

        // マシンのLEDを消灯する
        [API(Outline = "LedTurnOffMachine")]
        public string LedTurnOffMachine(System.Guid[] machineIdentifierList)
        {
            // The parameter list is null, so index 0 is exempted from parameter checking, and each
            // target model is also passed, cast to Machine, to
            // MachineUtility.CheckExistLogicalMachine through EachModelOriginalProcess.
            return new MachineJobControl(machineIdentifierList, UserAccountType.Some, MethodInfo.GetCurrentMethod().Name, null, false)
            {
                SeveralActionKeysToOneAction = true,
                SetTargetForSkipParameterCheck = new int[] { 0 },
                //マシンの存在チェックを追加で行う
                EachModelOriginalProcess = (session, m) => MachineUtility.CheckExistLogicalMachine(session, m as Model.Machine),
            }.Invoke();
        }

        // マスターマシン登録処理
        public string RegisterMasterMachine(RegisterMachineDetail registerMachineDetail)
        {
            // No job settings are made here; the detail object is handed directly to the
            // RegisterMasterMachine operation.
            return new RegisterMasterMachine(registerMachineDetail).Invoke();
        }

        // 仮想マシンサーバ系切り替え処理
        [API(Outline = "FailoverVMServer")]
        public string FailoverVMServer(Guid sourceVMServerIdentifier, Guid destinationVMServerIdentifier, bool doMigration, bool doMove, bool doFailover, bool moveAll, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool dependentReboot)
        {
            // All nine arguments are forwarded in the same order, so a new flag has to be added to
            // both signatures in matching position.
            return new FailoverVMServer(sourceVMServerIdentifier, destinationVMServerIdentifier, doMigration, doMove, doFailover, moveAll, isMigrateWithSuspend, isMoveWithShutdown, dependentReboot).Invoke();
        }

        // Wpm用Host名及びPasswordの暗号化処理
        private void setHostnameTypeAndPassword(MachineAccount machineAccount)
        {
            // A null account is skipped entirely. Otherwise the account is changed in place:
            // HostnameType is set only when Hostname is non-null, while Password is always passed
            // through Encoding.Encode, so a second call on the same object would encode the
            // already encoded password again.
            if (machineAccount != null)
            {
                // Hostnameが設定されているか否かにより、HostnameTypeの取得をするか否かの判定
                if (machineAccount.Hostname != null)
                {
                    IPAddress ip;
                    if (!IPAddress.TryParse(machineAccount.Hostname, out ip))
                    {
                        machineAccount.HostnameType = HostnameType.HostName;
                    }
                    else if (ip.AddressFamily.ToString() == AddressFamily.InterNetworkV6.ToString())
                    {
                        // The address families are compared by their enum names, which gives the
                        // same result as comparing the values directly.
                        machineAccount.HostnameType = HostnameType.IPv6;
                    }
                    else
                    {
                        // TryParse only yields InterNetwork or InterNetworkV6 addresses, so this
                        // branch covers every parsed IPv4 address.
                        machineAccount.HostnameType = HostnameType.IPv4;
                    }
                }

                // パスワードを暗号化
                machineAccount.Password = Encoding.Encode(machineAccount.Password);
            }
        }

        // マシンアカウント設定処理
        [API(Outline = "CreateMachineAccount")]
        public string CreateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, Protocol[] protocols, bool isForce, bool isOverwrite)
        {
            // マシンアカウント設定要求では最初のアカウントのみ受け取る。
            object[] parameterList =
            {
                machineAccount,
                targetRange,
                protocols,
                isForce,
                isOverwrite,
            };

            // The job sees the parameters in this order: account at 0, target range at 1,
            // protocols at 2, isForce at 3 and isOverwrite at 4; GetCurrentMethod supplies
            // "CreateMachineAccount" as the operation name.
            return new MachineJobControl(new Guid[] { machineId }, UserAccountType.Normal, MethodInfo.GetCurrentMethod().Name, parameterList)
                {
                    // Index 2, the protocols, skips the standard parameter check; instead
                    // AddOriginalAsParameterCheck casts that value to Protocol[] and runs
                    // ProtocolSetting.CheckRunning against the machine.
                    SetTargetForSkipParameterCheck = new int[] { 2 },
                    JobIsSync=true,
                    CheckActionKeyModelsReservation = true,
                    AddOriginalAsParameterCheck = (m, p) => ProtocolSetting.CheckRunning(m as Machine, p as Protocol[]),
                    OriginalProcessBeforeGetActionOrder = () => //引数のマシンアカウントのホスト名をパラメータに格納
                        {
                            // machineAccount is the same object stored at index 0 of
                            // parameterList, so the host name type and encoded password set here
                            // are visible through the parameter list without rebuilding it.
                            setHostnameTypeAndPassword(machineAccount);
                        },                    
                }
                .Invoke();
        }

        // マシンアカウント変更処理
        [API(Outline = "UpdateMachineAccount")]
        public string UpdateMachineAccount(Guid machineId, MachineAccount machineAccount, TargetRange targetRange, KeyValuePair<Protocol, bool>[] protocolList, bool isForce)
        {
            // WPM接続情報を探す
            var wpmMachineAccount = this.EnumerateMachineAccountByParentId(machineId).Where(a => a.Type == ConnectType.Wpm).ToArray();

            // MachineAccountId is taken only when exactly one Wpm account exists under the
            // machine; with none, or with two or more, it is Guid.Empty. Accounts of other connect
            // types are ignored.
            UpdateMachineAccountSpec spec = new UpdateMachineAccountSpec
            {
                Account = machineAccount,
                IsForce = isForce,
                MachineAccountId = wpmMachineAccount.Length == 1 ? wpmMachineAccount[0].Identifier : Guid.Empty,
                MachineId = machineId,
                ProtocolList = protocolList,
                TargetRange = targetRange,
            };
            // Both update entry points converge on UpdateMachineAccountEx, so the job settings
            // live in one place.
            return UpdateMachineAccountEx(spec);
        }

        /// <summary>
        /// マシンアカウントの更新を行います。
        /// </summary>
        /// <param name="spec">マシンアカウントの更新要求情報</param>
        /// <returns>ジョブID</returns>
        [API(Outline = "UpdateMachineAccount")]
        public string UpdateMachineAccountEx(UpdateMachineAccountSpec spec)
        {
            // The operation name is the literal "UpdateMachineAccount" rather than
            // GetCurrentMethod, so requests through either entry point reach the job under the
            // same name. Parameter order: account id 0, account 1, target range 2, protocol list
            // 3, isForce 4.
            string ret = new MachineJobControl(new Guid[] { spec.MachineId }, UserAccountType.Normal, "UpdateMachineAccount", new object[]
                {
                    spec.MachineAccountId,
                    spec.Account,
                    spec.TargetRange,
                    spec.ProtocolList,
                    spec.IsForce,
                })
                {
                    // Indexes 0 (the account id, Guid.Empty when UpdateMachineAccount found no
                    // single Wpm account) and 3 (the protocol list) skip the standard check; the
                    // protocol list is instead cast to KeyValuePair<Protocol, bool>[] for
                    // ProtocolSetting.CheckRunning.
                    SetTargetForSkipParameterCheck = new int[] { 0, 3, },
                    JobIsSync=true,
                    CheckActionKeyModelsReservation = true,
                    AddOriginalAsParameterCheck = (m, p) => ProtocolSetting.CheckRunning(m as Machine, p as System.Collections.Generic.KeyValuePair<Protocol, bool>[]),
                    OriginalProcessBeforeGetActionOrder = () => //引数のマシンアカウントのホスト名をパラメータに格納
                        {
                            // Same in-place normalization as in CreateMachineAccount, applied to
                            // spec.Account, which is the object held at index 1 of the parameter
                            // array.
                            setHostnameTypeAndPassword(spec.Account);
                        },
                }
                .Invoke();

            return ret;

        }

        // マシンアカウント削除処理
        [API(Outline = "DeleteMachineAccount")]
        public string DeleteMachineAccount(Guid machineId, ConnectType[] connectTypeList)
        {
            // 引数machineIdからmachineAccountを逆引き
            var wpmMachineAccounts = this.EnumerateMachineAccountByParentId(machineId).Where(a => a.Type == ConnectType.Wpm).ToArray();

            // Only Wpm accounts survive the first filter, so this optional filter either keeps
            // them all, when connectTypeList contains Wpm, or empties the list, when it does not;
            // a null or empty connectTypeList applies no filter at all.
            if (connectTypeList != null && connectTypeList.Length > 0)
            {
                wpmMachineAccounts = wpmMachineAccounts.Where(a => Array.Exists(connectTypeList, t => t == a.Type)).ToArray();
            }

            // An empty id array is still sent on to DeleteMachineAccountEx; no check for zero
            // accounts is made here.
            DeleteMachineAccountSpec spec = new DeleteMachineAccountSpec
            {
                MachineAccountIds = wpmMachineAccounts.Select(a => a.Identifier).ToArray(),
                MachineId = machineId,
            };
            return DeleteMachineAccountEx(spec);

        }

        /// <summary>
        /// マシンアカウントの削除を実行します。
        /// </summary>
        /// <param name="spec">マシンアカウントの削除要求情報</param>
        /// <returns>ジョブID</returns>
        [API(Outline = "DeleteMachineAccount")]
        public string DeleteMachineAccountEx(DeleteMachineAccountSpec spec)
        {
            string ret;

            // The whole id array travels as the single parameter at index 0, so all ids go to one
            // job for spec.MachineId.
            object[] parameterList =
            {
                spec.MachineAccountIds,
            };

            // As in the update path, the literal operation name keeps both delete entry points
            // under "DeleteMachineAccount"; no parameter index is exempted from checking, and the
            // job runs synchronously.
            ret = new MachineJobControl(new Guid[] { spec.MachineId }, UserAccountType.Normal, "DeleteMachineAccount", parameterList)
                { 
                    JobIsSync = true,
                    CheckActionKeyModelsReservation = true,
                }
                .Invoke();

            return ret;
        }


        /// <summary>
        /// 収集機能の"同名処理の重複抑止"を行う
        /// </summary>
        private void checkRedundancyRequestForCollectFunction(List<Guid> targetIds, CollectTargetMap collectTargetRequest, CollectPriority priority)
        {
            //実行中ジョブが一致するモデルを抽出
            var knotOverlap = targetIds.FindAll( id =>
            {
                // For each target id, every defined CollectTargetMap value is tested; the value
                // array is rebuilt for each id.
                var targetValues = (CollectTargetMap[])Enum.GetValues(typeof(CollectTargetMap));
                foreach (var type in targetValues)
                {
                    // The test (request & type) == request holds when type contains all requested
                    // bits. If the request is a single flag X, X and every defined combination
                    // including X are checked; a zero request would match every value.
                    if ((collectTargetRequest & type) == collectTargetRequest) //実行中ジョブを調べる
                    {
                        // A running collection is recognized only through the blackboard: a report
                        // built from the target id, the map value and the requested priority that
                        // returns non-null message data counts as running.
                        var report = new RunningCollectionReport(id, type, priority);
                        if (BlackBoardManager.GetMessageData(report) != null) //実行中ジョブのブラックボードに情報がある
                        {
                            // The first running match ends the scan for this id.
                            return true; //実行中収集あり
                        }
                    }
                }
                return false; //実行中収集なし	
            });
            // Rejection happens only when every target overlaps: with three targets of which two
            // are collecting, the request proceeds and the two overlapping ones are not removed
            // here. An empty target list gives 0 == 0 and is rejected as well.
            if (knotOverlap.Count == targetIds.Count)
            {
                // 同一モデルのみ指定された場合は
                // 重複のため同一処理の実行を拒否する
                throw new InvalidOperationException(Resource.CancelRequestForRedundancyOperation);
            }
        }

        // グループ内のマシン情報を更新する処理
        [API(Outline = "CollectGroup")]
        public string CollectGroup(TreeNodeItem[] treeNodeitemList, CollectTargetMap collectTargetRequest, CollectPriority priority)
        {
            // control is created first so the callback closure can read control.Paramsets.Keys
            // when it runs, checking the resolved Paramsets keys rather than the tree node items
            // passed in.
            var control = new PhysicalGroupJobControl(treeNodeitemList, UserAccountType.Some, MethodInfo.GetCurrentMethod().Name, new object[] { collectTargetRequest, priority });
            control.OriginalProcessBeforeGetActionOrder = () => checkRedundancyRequestForCollectFunction(new List<Guid>(control.Paramsets.Keys), collectTargetRequest, priority);
            // Unlike RefreshMachine, the caller cannot choose sync here; group collection always
            // runs with JobIsSync false.
            control.JobIsSync = false;
            control.IsAsyncJobReport = true;
            return control.Invoke();
        }

        // サーバ情報を取得する処理
        [API(Outline = "RefreshMachine")]
        public string RefreshMachine(Guid[] machineIdentifierList, CollectTargetMap collectTargetRequest, CollectPriority priority, bool isSync)
        {
            // Parameter 0 is a fixed null, exempted from checking below; collectTargetRequest sits
            // at 1, priority at 2 and a fixed true at 3.
            var control = new MachineJobControl(machineIdentifierList, UserAccountType.Some, MethodInfo.GetCurrentMethod().Name, new object[] { null, collectTargetRequest, priority, true });
            control.SeveralActionKeysToOneAction = true;
            control.SetTargetForSkipParameterCheck = new int[] { 0 };
            // Unlike CollectGroup, the caller's isSync decides whether the job runs synchronously.
            control.JobIsSync = isSync;
            control.IsAsyncJobReport = true;    //収集でもASYNC_JOBFINを基盤に上げるので、trueに設定

            control.GeneralParameterNameOfMaxKeyCount = "RefreshMachineExecutionLimited";//最大並列実行数は「RefreshMachine実行最大数」処理の個別設定
            // The redundancy check reads control.Paramsets.Keys through the closure when the
            // callback runs, so it sees the ids as the control holds them at that point.
            control.OriginalProcessBeforeGetActionOrder = () => checkRedundancyRequestForCollectFunction(new List<Guid>(control.Paramsets.Keys), collectTargetRequest, priority);
            // This call is made before Invoke and receives a new list copied from the caller's raw
            // id array, not the Paramsets keys.
            control.SetAndCheckProcessForRole(new List<Guid>(machineIdentifierList));
            return control.Invoke();
        }

        // マシン(物理/論理)へのソフトウェアの同時配布
        [API(Outline = "DistributeSoftwareToMachine")]
        public string DistributeSoftwareToMachines(IEnumerable<Guid> machineIds, ScenarioCollection scenarioCollect, bool isForce, Dictionary<string, int> info)
        {
            // The four arguments go unchanged to the DistributeSoftwareToMachines operation; the
            // info dictionary is not inspected at this level.
            return new DistributeSoftwareToMachines(machineIds, scenarioCollect, isForce, info).Invoke();
        }

        // マシン(物理/論理)のバックアップ
        [API(Outline = "BackupMachine")]
        public string BackupMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info)
        {
            // Backup and restore share BackupRestoreMachine and differ only in the ScenarioPoint
            // value, Backup here.
            return new BackupRestoreMachine(ScenarioPoint.Backup, machineIds, info).Invoke();
        }

        // マシン(物理/論理)のリストア
        [API(Outline = "RestoreMachine")]
        public string RestoreMachine(IEnumerable<Guid> machineIds, Dictionary<string, int> info)
        {
            // Same operation as BackupMachine, with ScenarioPoint.Restore selecting the other
            // direction.
            return new BackupRestoreMachine(ScenarioPoint.Restore, machineIds, info).Invoke();
        }

        // マシン(物理/論理)のバックアップ(説明文、ＩＤ付き)
        [API(Outline = "BackupMachineWithDescription")]
        public string BackupMachineWithDescription(IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> backupInfo)
        {
            // The option variant takes a string dictionary in the same slot for both directions:
            // backupInfo here, image in RestoreMachineWithImage.
            return new BackupRestoreMachineWithOption(ScenarioPoint.Backup, machineIds, info, backupInfo).Invoke();
        }
        // マシン(物理/論理)のリストア
        [API(Outline = "RestoreMachineWithImage")]
        public string RestoreMachineWithImage(IEnumerable<Guid> machineIds, Dictionary<string, int> info, Dictionary<string, string> image)
        {
            // ScenarioPoint.Restore with the image dictionary reuses the option operation that
            // backs BackupMachineWithDescription.
            return new BackupRestoreMachineWithOption(ScenarioPoint.Restore, machineIds, info, image).Invoke();
        }

        //SoftwareCommandOption付きソフトウェア配布処理
        [API(Outline = "DistributeSoftwareWithOption")]
        public string DistributeSoftwareWithOption(IEnumerable<Guid> machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info)
        {
            // softwareAndOption is keyed by Guid and forwarded without change, together with the
            // machine ids and info.
            return new DistributeSoftwareWithOption(machineIds, softwareAndOption, info).Invoke();
        }

        //SoftwareCommandOption付きソフトウェア配布及びBackupRestoreOption付きバックアップ・リストア処理
        [API(Outline = "DistributeSoftwareWithBackupRestoreOption")]
        public string DistributeSoftwareWithBackupRestoreOption(IEnumerable<Guid> machineIds, Dictionary<Guid, SoftwareCommandOptionDetail> softwareAndOption, Dictionary<string, int> info, Dictionary<Guid, string> backupOption, Dictionary<Guid, string> restoreOption)
        {
            // The software option dictionary and both backup and restore option dictionaries are
            // keyed by Guid and forwarded without change, in this order.
            return new DistributeSoftwareWithBackupRestoreOption(machineIds, softwareAndOption, info, backupOption, restoreOption).Invoke();
        }

        // 稼働中サーバの変更
        [API(Outline = "ModifyRunningMachine")]
        public string ModifyRunningMachine(IEnumerable<Guid> machineIds, ModifyMachineType modifyType, Dictionary<string, int> info)
        {
            // modifyType is handed to ModifyRunningMachine as given; no validation happens at this
            // level.
            return new ModifyRunningMachine(machineIds, modifyType, info).Invoke();
        }

        // Deployment Manager上のマシンの情報を無効化(消去)
        [API(Outline = "DeleteDpmInformationOfMachines")]
        public string DeleteDpmInformationOfMachines(IEnumerable<Guid> machineIds, bool isClear, bool isForce, Dictionary<string, int> info)
        {
            // isClear and isForce are forwarded as they are, alongside the machine ids and info.
            return new DeleteDpmInformationOfMachines(machineIds, isClear, isForce, info).Invoke();
        }

        #region 死活監視

        // 通常監視設定読み出し処理
        public RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration()
        {
            // The configuration readers take no input and return what their Invoke yields.
            return new GetRegularAliveMonitoringConfiguration().Invoke();
        }

        // BMC監視設定読み出し処理
        public BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration()
        {
            return new GetBmcAliveMonitoringConfiguration().Invoke();
        }

        // 死活監視定義取得
        public AliveMonitoringDefinition GetAliveMonitoringDefinition(Guid targetId, Guid modelId)
        {
            // targetId and modelId are passed together, in that order, to the definition query.
            return new GetAliveMonitoringDefinition(targetId, modelId).Invoke();
        }

        // 通常監視設定変更
        public void UpdateRegularAliveMonitoringConfiguration(RegularAliveMonitoringConfiguration conf)
        {
            // The two configuration update calls return nothing to the caller.
            new UpdateRegularAliveMonitoringConfiguration(conf).Invoke();
        }

        // BMC監視設定変更
        public void UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf)
        {
            new UpdateBmcAliveMonitoringConfiguration(conf).Invoke();
        }

        // 個別監視設定変更
        public AliveMonitoringDefinition UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def)
        {
            // The returned definition comes from Invoke, not from the def argument.
            return new UpdateAliveMonitoringDefinition(def).Invoke();
        }

        #endregion // 死活監視

        #region VNC ホームビュー用API

        /// <summary>
        /// 指定したマシンの仮想コンソールのサムネイル画像を取得します。
        /// </summary>
        /// <param name="machineIdentifier">マシン識別子。</param>
        /// <param name="width">幅。</param>
        /// <param name="height">高さ。</param>
        /// <param name="refresh">画像を更新する場合は <c>true</c> 。</param>
        /// <returns>画像ストリーム。</returns>
        [System.ServiceModel.OperationBehavior(AutoDisposeParameters = true)]
        public Stream GetConsoleThumbnailImage(Guid machineIdentifier, int width, int height, bool refresh)
        {
            // Invoke's result is wrapped in a MemoryStream for the reply; with
            // AutoDisposeParameters true, WCF disposes it after the operation, so no using block
            // appears here. EnableDebugLog is copied from the instance field isDebugLog.
            return new MemoryStream(new GetConsoleThumbnailImage(machineIdentifier, width, height, refresh)
            {
                EnableDebugLog = this.isDebugLog
            }.Invoke());
        }
        #endregion

        #region カスタムオブジェクト管理
        // カスタムオブジェクト作成
        [API(Outline = "CreateCustomObject")]
        public void CreateCustomObject(CreateCustomObjectSpec spec)
        {
            // Create, delete and fetch each take a spec object and forward it unchanged; create
            // and delete return nothing.
            new CreateCustomObject(spec).Invoke();
        }

        // カスタムオブジェクト削除
        [API(Outline = "DeleteCustomObject")]
        public void DeleteCustomObject(DeleteCustomObjectSpec spec)
        {
            new DeleteCustomObject(spec).Invoke();
        }

        /// <summary>
        /// カスタムオブジェクト取得
        /// </summary>
        [API(Outline = "FetchCustomObject")]
        public CustomObject[] FetchCustomObject(FetchCustomObjectSpec spec)
        {
            return new FetchCustomObject(spec).Invoke();
        }

        /// <summary>
        /// ターゲットに対する電源状態を変更
        /// </summary>
        [API(Outline = "ChangeObjectStatus")]
        public string ChangeObjectStatus(Guid[] targetIds, ElementType type, string[] mode)
        {
            // mode is forwarded as an array of strings exactly as given; ResetObjectHardwareStatus
            // below uses the same operation.
            return new ChangeObjectStatus(targetIds, type, mode).Invoke();
        }

        /// <summary>
        /// ターゲットオブジェクトのハードウェアステータスを「正常」に戻す。
        /// </summary>
        [API(Outline = "ResetObjectHardwareStatus")]
        public string ResetObjectHardwareStatus(Guid[] targetIds, ElementType type)
        {
            // Equivalent to ChangeObjectStatus(targetIds, type, new[] { "R" }), so the reset
            // shares the ChangeObjectStatus operation.
            return new ChangeObjectStatus(targetIds, type, new string[] { "R" }).Invoke();
        }
        #endregion

        #region コネクション管理
        /// <summary>
        /// ターゲットに対してリソースの接続
        /// </summary>
        [API(Outline = "ConnectTargetResource")]
        public string ConnectTargetResource(Guid customObjectId, Guid resourceId, ElementType type, ObjectDirection direction)
        {
            // type and direction are forwarded with the custom object and resource ids; the
            // disconnect below takes several resource ids at once but no type or direction.
            return new ConnectTargetResource(customObjectId, resourceId, type, direction).Invoke();
        }

        /// <summary>
        /// ターゲットに対してリソースの切断
        /// </summary>
        [API(Outline = "DisconnectTargetResource")]
        public string DisconnectTargetResource(Guid customObjectId, Guid[] resourceIds)
        {
            return new DisconnectTargetResource(customObjectId, resourceIds).Invoke();
        }
        #endregion

        #region カスタムオブジェクト更新
        /// <summary>
        /// カスタムオブジェクト更新
        /// </summary>
        [API(Outline = "UpdateObject")]
        public string UpdateObject(Guid targetId, ElementType type, CustomObject co, bool isPolicyUpdate = false)
        {
            // isPolicyUpdate defaults to false, so callers that omit it pass false.
            return new UpdateObject(targetId, type, co, isPolicyUpdate).Invoke();
        }

        #endregion

        /// <summary>
        /// カスタムオブジェクト一覧取得
        /// </summary>
        public IEnumerable<CustomObject> EnumerateCustomObject()
        {
            // EnumerateCustomObject and EnumerateCustomObjectAll run the same operation and differ
            // only in this flag, false here and true in the All variant.
            return new EnumerateCustomObject(false).Invoke();
        }

        /// <summary>
        /// カスタムオブジェクト一覧取得 (リソースプール紐づけリンク付き)
        /// </summary>
        public IEnumerable<CustomObject> EnumerateCustomObjectAll()
        {
            return new EnumerateCustomObject(true).Invoke();
        }

        /// <summary>
        /// カスタムオブジェクト詳細一覧取得
        /// </summary>
        public IEnumerable<CustomObjectDetail> EnumerateCustomObjectDetail()
        {
            return new EnumerateCustomObjectDetail().Invoke();
        }

        /// <summary>
        /// カスタムオブジェクト詳細情報取得
        /// </summary>
        public CustomObjectDetail QueryCustomObjectDetail(Guid customObjectId)
        {
            // QueryCustomObjectDetail takes a custom object id, while QueryCustomObjectNodeDetail
            // below takes a node id; each returns a single detail object.
            return new QueryCustomObjectDetail(customObjectId).Invoke();
        }

        /// <summary>
        /// カスタムオブジェクトノード詳細情報取得
        /// </summary>
        public CustomObjectNodeDetail QueryCustomObjectNodeDetail(Guid nodeId)
        {
            return new QueryCustomObjectNodeDetail(nodeId).Invoke();
        }

        /// <summary>
        /// 対象リソースに最後に適用したポリシー一覧を取得
        /// </summary>
        public PolicyCollection EnumeratePolicyOfTarget(Guid targetId, ElementType type)
        {
            // targetId and type are passed together to identify the resource whose policies are
            // listed.
            return new EnumeratePolicyOfTarget(targetId, type).Invoke();
        }

        /// <summary>
        /// XML ファイルによるカスタムオブジェクトの登録または役割設定
        /// </summary>
        [API(Outline = "UpdateObjectByXml")]
        public void UpdateObjectByXml(UpdateObjectByXmlSpec spec)
        {
            new UpdateObjectByXml(spec).Invoke();
        }

        #region カスタムプロパティ API

        /// <summary>
        /// カスタムプロパティ一覧取得
        /// </summary>
        /// <param name="targetId">対象リソースの ID (マシン ID，マシンプロファイル ID など)</param>
        public List<CustomProperty> EnumerateCustomProperty(Guid targetId)
        {
            // No type filter is applied here, whereas EnumerateCustomPropertyByType narrows the
            // result by CustomPropertyType.
            return new EnumerateCustomProperty(targetId).Invoke();
        }

        /// <summary>
        /// 汎用カスタムプロパティ一覧取得
        /// </summary>
        /// <param name="targetId">対象リソースの ID (マシン ID，マシンプロファイル ID など)</param>
        public List<CustomProperty> EnumerateCustomPropertyByType(Guid targetId, CustomPropertyType type)
        {
            return new EnumerateCustomPropertyByType(targetId, type).Invoke();
        }

        /// <summary>
        /// 仮想マシンのGeneralカスタムプロパティを取得
        /// </summary>
        /// <param name="vmId">対象仮想マシンの ID</param>
        public List<CustomProperty> EnumerateCustomPropertyOfVirtualMachine(Guid vmId)
        {
            // Same call as EnumerateCustomPropertyByType(vmId, CustomPropertyType.General); vmId
            // is not checked to be a virtual machine here.
            return new EnumerateCustomPropertyByType(vmId, CustomPropertyType.General).Invoke();
        }

        /// <summary>
        /// カスタムプロパティの登録
        /// </summary>
        /// <param name="customPropertyList">ターゲットに関連付ける値が設定されたカスタムプロパティリスト(1つのターゲットに対して処理)</param>
        public void UpdateCustomProperty(List<CustomProperty> customPropertyList)
        {
            // A null or empty list leaves ElementType.Unknown, which goes through the default case to
            // the generic UpdateCustomProperty.
            var targetType = ElementType.Unknown;   //カスタムプロパティの登録先ターゲットタイプ
            // Only the first item decides the handler: a list holding a Machine property followed
            // by a MachineProfile one goes entirely to UpdateCustomPropertyOfMachine, so a list
            // has to hold properties of one target.
            if (customPropertyList != null && customPropertyList.Count > 0)
            {
                targetType = customPropertyList[0].TargetType;
            }

            switch (targetType)
            {
                case ElementType.Machine://マシンカスタムプロパティ
                    new UpdateCustomPropertyOfMachine(customPropertyList).Invoke();
                    break;

                // Machine profile, master profile and master machine properties share one handler.
                case ElementType.MachineProfile://MCやマシンプロファイルカスタムプロパティ
                case ElementType.MasterProfile:
                case ElementType.MasterMachine:
                    new UpdateCustomPropertyOfMachineProfile(customPropertyList).Invoke();
                    break;
                // VirtualMachineServer is listed but lands in the default branch, handled the same
                // as any other unlisted type.
                case ElementType.VirtualMachineServer:
                default:
                    new UpdateCustomProperty(customPropertyList).Invoke();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 業務予測スケジューリング
        /// </summary>
        public void CreateDependencySetting(DependencySetting dependencySetting)
        {
            // Dependency settings and server dependencies are handled by create, update, delete,
            // get and enumerate wrappers, each forwarding its arguments unchanged.
            new CreateDependencySetting(dependencySetting).Invoke();
        }

        /// <summary>
        /// Deletion is by id list; any enumerable of ids is accepted and passed on as is.
        /// </summary>
        public void DeleteDependencySetting(IEnumerable<Guid> dependencySettingIds)
        {
            new DeleteDependencySetting(dependencySettingIds).Invoke();
        }

        public void UpdateDependencySetting(DependencySetting dependencySetting)
        {
            new UpdateDependencySetting(dependencySetting).Invoke();
        }

        /// <summary>
        /// Returns one setting by id; EnumerateDependencySetting below returns all of them.
        /// </summary>
        public DependencySetting GetDependencySetting(Guid dependencySettingId)
        {
            return new GetDependencySetting(dependencySettingId).Invoke();
        }

        public IEnumerable<DependencySetting> EnumerateDependencySetting()
        {
            return new EnumerateDependencySetting().Invoke();
        }

        /// <summary>
        /// Server dependencies are created as a list in one call and are listed per dependency
        /// setting id.
        /// </summary>
        public void CreateServerDependency(IList<ServerDependency> serverDependencies)
        {
            new CreateServerDependency(serverDependencies).Invoke();
        }

        public void DeleteServerDependency(IEnumerable<Guid> serverDependencyIds)
        {
            new DeleteServerDependency(serverDependencyIds).Invoke();
        }

        public IEnumerable<ServerDependency> EnumerateServerDependency(Guid dependencySettingId)
        {
            return new EnumerateServerDependency(dependencySettingId).Invoke();
        }

        #region 統合監視機能

        /// <summary>
        /// イベント履歴一覧の取得を行います
        /// </summary>
        /// <param name="baseDate">基準日（null指定の場合は指定なし）</param>
        /// <param name="index">履歴表示ページのインデックス</param>
        /// <param name="filterList">イベント履歴一覧選択リスト</param>
        /// <param name="identifierList">ターゲットリソースID</param>
        /// <returns>イベント履歴情報</returns>
        public IEnumerable<EventHistory> EnumerateEventHistory(DateTime baseDate, int index, EventFilter[] filterList, Guid[] identifierList)
        {
            // The base date, page index, filter list and target ids are forwarded together in this
            // order.
            return new EnumerateEventHistory(baseDate, index, filterList, identifierList).Invoke();
        }

        /// <summary>
        /// イベントアクションを取得します
        /// </summary>
        /// <param name="eventHistoryIdentifier">イベントID</param>
        public IEnumerable<EventAction> EnumerateEventActionByEventHistoryId(Guid eventHistoryIdentifier)
        {
            return new EnumerateEventActionByEventHistoryId(eventHistoryIdentifier).Invoke();
        }

        /// <summary>
        /// 指定したイベント番号に関連するイベントログとジョブログと関連するログを取得します。
        /// </summary>
        /// <param name="level">情報の詳細度</param>
        /// <param name="eventNumber">イベント番号</param>
        public IEnumerable<ManagementLogHistory> EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber)
        {
            // The event number is a string and level sets the detail; the job-number variant below
            // takes pairs of ints instead.
            return new EnumerateLogHistoryByEventNumber(level, eventNumber).Invoke();
        }

        /// <summary>
        /// 指定したジョブ番号に関連するイベントログとジョブログと関連するログを取得します。
        /// </summary>
        /// <param name="level">情報の詳細度</param>
        /// <param name="jobNumberList">取得対象となるジョブ番号のリスト</param>
        public IEnumerable<ManagementLogHistory> EnumerateLogHistoryByJobNumber(EventHistoryLevel level, KeyValuePair<int, int>[] jobNumberList)
        {
            return new EnumerateLogHistoryByJobNumber(level, jobNumberList).Invoke();
        }

        /// <summary>
        /// イベント履歴の確認状態を更新します。
        /// </summary>
        /// <param name="confirmed">イベント履歴IDと確認フラグのリスト</param>
        public void UpdateEventConfirmed(KeyValuePair<Guid, bool>[] confirmed)
        {
            // Each pair carries an event history id and its new confirmed flag, so several events
            // are updated in one call.
            new UpdateEventConfirmed(confirmed).Invoke();
        }

        /// <summary>
        /// 指定したイベント番号に関連付けられた情報を取得する
        /// </summary>
        /// <param name="eventNumber"> イベント番号</param>
        /// <returns>イベント番号に関連付けられた情報</returns>
        public EventHistory GetEventHistoryByEventNumber(string eventNumber)
        {
            return new GetEventHistoryByEventNumber(eventNumber).Invoke();
        }

        /// <summary>
        /// 指定したモデルに関連するログ情報を取得します
        /// </summary>
        /// <param name="identifier">モデル識別子</param>
        /// <param name="name">モデル名</param>
        /// <param name="type">モデルタイプ</param>
        /// <param name="baseId">基準(物理グループ)識別子</param>
        /// <param name="periodFlag">request期間中の履歴順なのか？</param>
        /// <param name="maxCount">最大数</param>
        /// <param name="level">取得情報の絞り込み</param>
        /// <returns>統合ログ情報リスト</returns>
        public IEnumerable<ManagementLogHistory> EnumerateLogHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount, EventHistoryLevel level)
        {
            // The seven arguments are forwarded in order; the job history variant below takes the
            // same ones except level.
            return new EnumerateLogHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount, level).Invoke();
        }

        /// <summary>
        /// 指定したモデルに関連するジョブ情報を取得します。
        /// </summary>
        /// <param name="identifier">モデル識別子</param>
        /// <param name="name">モデル名</param>
        /// <param name="type">モデルタイプ</param>
        /// <param name="baseId">基準(物理グループ)識別子</param>
        /// <param name="periodFlag">request期間中の履歴順なのか？</param>
        /// <param name="maxCount">最大数</param>
        /// <returns>処理名情報リスト</returns>
        public IEnumerable<JobDetail> EnumerateJobHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount)
        {
            return new EnumerateJobHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount).Invoke();
        }

        /// <summary>
        /// 出力抑制イベントを一覧を取得する
        /// </summary>
        /// <returns>出力抑制イベント一覧</returns>
        public Dictionary<EventInfo, DisableEventType> EnumerateDisableEvents()
        {
            return new EnumerateDisableEvents().Invoke();
        }

        /// <summary>
        /// 出力抑制イベントを更新する
        /// </summary>
        /// <param name="providerEventList">登録するイベント一覧</param>
        /// <param name="type">出力抑制の種類</param>
        public void UpdateDisableEvent(List<EventInfo> providerEventList, DisableEventType type)
        {
            // Two overloads of UpdateDisableEvent are used: this one takes EventInfo entries,
            // while UpdateDisableEventByNumber passes event number strings.
            new UpdateDisableEvent(providerEventList, type).Invoke();
        }

        /// <summary>
        /// 出力抑制イベントを更新する
        /// </summary>
        /// <param name="eventNumberList">登録するイベント番号一覧</param>
        /// <param name="type">出力抑制の種類</param>
        public void UpdateDisableEventByNumber(List<string> eventNumberList, DisableEventType type)
        {
            new UpdateDisableEvent(eventNumberList, type).Invoke();
        }

        /// <summary>
        /// 指定されたイベントの出力抑制設定を削除する
        /// </summary>
        /// <param name="providerEventList">設定を削除するイベント一覧</param>
        public void DeleteDisableEvent(List<EventInfo> providerEventList)
        {
            // Deletion takes only the event list; no DisableEventType is given.
            new DeleteDisableEvent(providerEventList).Invoke();
        }

        /// <summary>
        /// 指定したターゲットのイベント履歴を取得する
        /// </summary>
        /// <param name="targetIds">ターゲットIDリスト</param>
        /// <param name="statusType">種類</param>
        /// <returns>イベント情報リスト</returns>
        public Dictionary<Guid, List<EventHistory>> EnumerateStatusErrorEventByTargetId(Guid[] targetIds, StatusType statusType)
        {
            // Results come back grouped per target id, each with its own list of event history
            // entries.
            return new EnumerateStatusErrorEventByTargetId(targetIds, statusType).Invoke();
        }

        /// <summary>
        /// 指定したターゲットのイベント履歴一時情報を取得します
        /// </summary>
        /// <remarks>
        /// <para>ホームビューでのターゲットのエラーアイコン表示に使用する。本メソッドはターゲットの監視見落としを防ぐため、
        ///       イベントが重複して表示されることがある。重複を排除したイベント履歴情報にはEnumerateStatusErrorEventByTargetId()を使用する。</para>
        /// </remarks>
        /// <param name="targetId">対象ターゲット</param>
        /// <param name="type">対象ターゲットタイプ</param>
        /// <returns>イベント履歴情報一覧</returns>
        public EventHistory[] EnumerateEventHistoryOfTarget(Guid targetId, ElementType type)
        {
            return new EnumerateEventHistoryOfTarget(targetId, type).Invoke();
        }

        #endregion //*統合監視機能

        #region ジョブ・ログ履歴カウント取得
        /// <summary>
        /// ジョブ・ログ履歴カウント取得
        /// </summary>
        public LatestJobInformation EnumerateLatestJob(TimeSpan interval, int count, DateTime? jobUpdateDate, DateTime? actionUpdateDate)
        {
            // Job information uses the constructor with interval, count and both update dates,
            // passing false as the last argument.
            return new EnumerateLatestJobInformation(interval, count, jobUpdateDate, actionUpdateDate, false).Invoke();
        }
        public LatestJobInformation EnumerateLatestLogHistory(int count, DateTime? updateDate)
        {
            // Log history uses the shorter constructor with count and one update date, passing
            // true as the last argument; both methods return LatestJobInformation.
            return new EnumerateLatestJobInformation(count, updateDate, true).Invoke();
        }
        #endregion

        #endregion
    }
}
