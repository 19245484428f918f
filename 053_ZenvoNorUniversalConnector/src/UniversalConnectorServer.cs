/*
 * Implements service operations that work on machine access history and move machines between
 * groups and pools. The access-history operations each build a task object of a matching type from
 * their arguments, call Invoke and return its result. ResourceToGroupPool and ResourceToSystemPool
 * pass a ModifyCommand lambda to TryInvokeOperators, which returns the lambda's job id as an
 * object. Each lambda checks its arguments, gets the event stored in activeEventList under the
 * calling thread's managed thread id, and builds one ActionOrder per machine it may act on. It
 * then writes the event's message to the management log and runs a Core.Job over those orders.
 * Because the service allows concurrent calls, the current event is found per thread and is not
 * passed as an argument.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

using System.ServiceModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Net.Mail;
using System.Globalization;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;


using System.Xml.Serialization;
using System.ServiceModel.Activation;
using System.Security.Principal;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// UniversalConnector本体
    /// </summary>
    [ServiceBehavior(Namespace = "ZenvoNor.UniversalConnector", ConfigurationName = "UniversalConnectorServer", ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region ログ(管理)用の定数

        /// <summary>
        /// PVMの管理ログを出力する際に、保持する最大件数を指定する定数です。
        /// </summary>
        private const int MaxManagementLogHistoryNumbers = 100;

        private const int MaxJobDetailNumbers = 100;

        private const int MaxEventActionNumbers = 300;

        private const double dashboardDisplayFinJobWaitTime = 60;

        #endregion

        #region リハビリジョブ削除用の定数・変数

        private const int LimitOfDays = 500;

        #endregion // リハビリジョブ削除用の定数・変数

        #region ResourceViewString

        public const string ResourceViewStr = "resource:";

        #endregion

        #region VirtualViewString

        /// <summary>
        /// 物理仮想視点用パス位置を示すPVMでの定数です。
        /// </summary>
        public const string VirtualViewStr = "virtual:";
        #endregion

        #region OperatingViewString

        /// <summary>
        /// 運用視点用パス位置を示すPVMでの定数です。
        /// </summary>
        public const string OperatingViewStr = "operations:";

        #endregion

        #region WorkFlowString
        private const string DashboardDisplayPeriodKey = "JobResultDisplayPeriod";
        #endregion //App.Configファイル登録用キー

        #region CountTemplate カウントテンプレート用成分

        /// <summary>
        /// The leading backslash lets this name be appended to a directory path that has no
        /// trailing separator.
        /// </summary>
        private const string fileName = @"\ManagementServer.config";

        private const string ConnectStatusDisconnect    = "Disconnect"; // 切断
        private const string ConnectStatusConnect       = "Connect";    // 接続(正常)
        private const string ConnectStatusAccessError   = "Access Error"; // 接続(エラー)

        private const int DisplayNameLength             = 32;

        #endregion // CountTemplate カウントテンプレート用成分

        #region リソースの割り当てサービス
        /// <summary>コンソールアクセスパスの指定のレジストリハイブ名</summary>
        private const string ConsoleAccessPathRegistry = @"SOFTWARE\CALTETIX\PVM\GUI";
        /// <summary>コンソールアクセスパスの指定のレジストリキー名</summary>
        private const string ConsoleAccessPath = "ConsoleAccessPath";

        /// <summary>オプションジェネレーション指定用設定キー(Debug Option/Log Size)</summary>
        private const string DebugLogLevel = "DLogLevel";

        /// <summary>オプションジェネレーション指定用設定キー(Debug Option/Log Size)</summary>
        private const string DebugLogSize  = "DLogSize";

        private const string PvmLogRegistry = @"SOFTWARE\CALTETIX\PVM\LOG";

        private const string VMSRootPassword = "VMSRootPassword";

        /// <summary>ログサイズの単位</summary>
        private const int LogSizeBase = 1024 * 1024;
        #endregion // リソースの割り当てサービス

        #region SMTP関連レジストリ
        /// <summary>メールサーバ利用有無の指定のレジストリキー名</summary>
        private const string Mail = "Mail";
        /// <summary>連携用SMTPサーバの指定のレジストリキー名</summary>
        private const string SMTPServer = "SMTPServer";
        /// <summary>送信者メールアドレスの指定のレジストリキー名</summary>
        private const string MailFrom = "MailFrom";
        private const string MailTo = "MailTo";
        /// <summary>ESMPRO/ServerAgent側 URDからの通知設定ありの指定のレジストリキー名</summary>
        private const string ESMAlert = "ESMAlert";
        #endregion // SMTP関連レジストリ

        #region GenericReport レポート関連レジストリ
        /// <summary>GenericReport レポート関連レジストリキー</summary>
        private const string PvmReportRegistry = @"SOFTWARE\CALTETIX\PVM\base\Report";
        #endregion // GenericReport関連レジストリ

        #region イベント履歴表示書式(COMMENT)用管理ログ書式文字
        /// <summary>
        /// Holds the same hive path as ConsoleAccessPathRegistry, so both settings are read from
        /// the same registry location.
        /// </summary>
        private const string TimeZoneCodeRegistry = @"SOFTWARE\CALTETIX\PVM\GUI";
        private const string TimeZoneCode = "DefaultTimeZoneCode";
        #endregion // イベント履歴表示書式(COMMENT)用管理ログ書式文字

        #region SMTP
        private const string SMTP_password = "SMTP_password";
        private const string SMTP_Send_password = "SMTP_Send_password";
        private const string SMTP_port = "SMTP_port";
        private const string SMTP_userName = "SMTP_userName";
        private const string SMTP_EnableSsl = "SMTP_EnableSsl";
        #endregion // SMTP

        #region RescuePassword
        /// <summary>レスキュー用パスワードの指定のレジストリキー名</summary>
        private const string RescuePassword = "RescuePassword";
        #endregion // RescuePassword

        #region ESMPRO_Password
        /// <summary>ESMPROのパスワードの指定のレジストリキー名</summary>
        private const string ESMPRO_Password = "ESMPRO_Password";
        #endregion // RescuePassword

        #region OsStatusPolling
        /// <summary>ポーリング機能設定の指定のレジストリキー名</summary>
        private const string PollingAvailable = "PollingAvailable";
        /// <summary>ポーリング送信タイミング設定の指定のレジストリキー名</summary>
        private const string Polling = "Polling";
        private const string defaultWorkGroupName = "workgroup";
        #endregion

        #region NotificationSettings, NotificationSetting
        /// <summary>ESM履歴抑止有無の設定のレジストリキー名</summary>
        private const string ESMActivenessSuppress = "ESMActivenessSuppress";
        /// <summary>VM死活監視履歴抑止有無の設定のレジストリキー名</summary>
        private const string VMActivenessSuppress = "VMActivenessSuppress";
        /// <summary>CPU負荷異常検出抑止有無の設定のレジストリキー名</summary>
        private const string CPULoadFailureSuppress = "CPULoadFailureSuppress";
        #endregion // NotificationSettings, NotificationSetting

        #region プロセス
        /// <summary>ポリシーのXMLバージョン</summary>
        private const string PolicyXmlVersion = "2";
        /// <summary>ポリシー実行順序のXMLバージョン</summary>
        private const string PolicyActionOrderXmlVersion = "1";
        #endregion // プロセス

        #region PfmConsoleAccessService
        /// <summary> PF-M画面接続用システムユーザ関連 </summary>
        private const string TaltanorSystemUserName = "SystemCenterSuperUser_PrivateInternalProduct";
        private const string TaltanorSystemUserCertification = "SystemCenterUserAccessCertification";
        private const string TaltanorEsmproAcUserName = "ac_user";
        private const string TaltanorEsmproAcUserCertification = "ACUserAccessCertification";
        #endregion // PfmConsoleAccessService

        #region 運用管理機能関連

        /// <summary>
        /// Passes the three flags unchanged to the task of the same name and returns its
        /// dictionary. EnumerateDeletedMachineAccessHistory builds the same task type with an extra
        /// true argument.
        /// </summary>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile)
        {
            EnumerateMachineAccessHistory task = new EnumerateMachineAccessHistory(gather, notCharged, needProfile);
            return task.Invoke();
        }
        /// <summary>
        /// Passes the id array straight to the task; a null or empty array is not checked here and
        /// reaches the task unchanged.
        /// </summary>
        public void SetMachineChargedById(Guid[] ids)
        {
            SetMachineChargedById task = new SetMachineChargedById(ids);
            task.Invoke();
        }
        /// <summary>
        /// Builds a task without arguments and runs it; nothing is returned, so callers cannot tell
        /// from this call how many records were affected.
        /// </summary>
        public void DeleteCharged()
        {
            DeleteCharged task = new DeleteCharged();
            task.Invoke();
        }
        /// <summary>
        /// Returns the machine ids that the task reports from the access history, as an array.
        /// </summary>
        public Guid[] EnumerateMachineIdOfAccessHistory()
        {
            EnumerateMachineIdOfAccessHistory task = new EnumerateMachineIdOfAccessHistory();
            return task.Invoke();
        }
        /// <summary>
        /// Uses the same task type as EnumerateMachineAccessHistoryDetailNotGather, but calls the
        /// constructor that also takes the gather flag, so the caller chooses whether records
        /// already collected are included.
        /// </summary>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, Guid[] ids)
        {
            EnumerateMachineAccessHistoryByMachineIds task = new EnumerateMachineAccessHistoryByMachineIds(gather, notCharged, needProfile, ids);
            return task.Invoke();
        }

        /// <summary>
        /// マシンアクセス情報取得(特定の物理マシン群)
        /// 取得対象：未収集分のみ
        /// </summary>
        /// <param name="notCharged">課金有無true:課金、false:未課金</param>
        /// <param name="needProfile">詳細情報取得フラグ(true:する、false:しない)</param>
        /// <returns>物理マシンIDとマシンアクセス情報の辞書</returns>
        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, Guid[] ids)
        {
            // Calls the constructor of the same task type that has no gather argument; this is the
            // variant the summary above describes as returning only uncollected records.
            EnumerateMachineAccessHistoryByMachineIds task = new EnumerateMachineAccessHistoryByMachineIds(notCharged, needProfile, ids);
            return task.Invoke();
        }

        /// <summary>
        /// Returns the summary array produced by the task, with no filtering or arguments.
        /// </summary>
        public MachineHistorySummary[] GetMachineAccessHistorySummary()
        {
            GetMachineAccessHistorySummary task = new GetMachineAccessHistorySummary();
            return task.Invoke();
        }

        /// <summary>
        /// Passes the mode flag and day count to the task unchanged; the day count is not
        /// range-checked here, so zero or negative values reach the task as given.
        /// </summary>
        public void DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays)
        {
            DeleteAccessHistoryByMode task = new DeleteAccessHistoryByMode(noMachineDelete, deleteOldDays);
            task.Invoke();
        }

        /// <summary>
        /// Passes the history ids unchanged to the delete task; no null or empty check is made
        /// here.
        /// </summary>
        public void DeleteAccessHistoryByIds(Guid[] historyIds)
        {
            DeleteAccessHistoryByIds task = new DeleteAccessHistoryByIds(historyIds);
            task.Invoke();
        }
        /// <summary>
        /// マシンアクセス情報取得(削除済みマシン)
        /// </summary>
        /// <param name="gather">取得対象区分 true:取得済み含む、false:未取得のみ</param>
        /// <param name="notCharged">課金有無true:課金、false:未課金</param>
        /// <param name="needProfile">詳細情報取得フラグ(true:する、false:しない)</param>
        /// <returns>物理マシンIDとマシンアクセス情報の辞書</returns>

        public Dictionary<Guid, List<MachineAccessHistoryDetail>> EnumerateDeletedMachineAccessHistory(bool gather, bool notCharged, bool needProfile)
        {
            // The fourth constructor argument true is the only difference from
            // EnumerateMachineAccessHistory and selects the deleted-machine history the summary
            // describes.
            EnumerateMachineAccessHistory task = new EnumerateMachineAccessHistory(gather, notCharged, needProfile, true);
            return task.Invoke();
        }

        #endregion

        /// <summary>
        /// 対象マシンが属するグループを取得します。
        /// </summary>
        /// <param name="serverGroupIdentifier">グループID</param>
        /// <param name="machineIdentifier">マシンID</param>
        /// <param name="isRunning">true:プール内を検索、false:稼動中のグループを取得</param>
        /// <returns>グループ(見つからない場合はnull)</returns>
        private Model.ServerGroup GetTargetMachineGroup(Guid serverGroupIdentifier, Guid machineIdentifier, bool isRunning)
        {
            // Returns null at once when the group id is unknown, before the machine is read, so
            // callers must treat null as group not found.
            Model.ServerGroup serverGroup = DataAccess.ServerGroup.Read(serverGroupIdentifier);
            if (serverGroup == null)
            {
                return null;
            }
            // Reads the machine before the type checks; it is needed only by the isRunning search
            // and the running-group lookup below.
            Model.Machine machine = DataAccess.Machine.Read(machineIdentifier);
            // A category group cannot hold machines directly, so it is rejected with an exception
            // instead of returning null.
            if (serverGroup.Type == ServerGroupType.Category)
            {
                throw new ArgumentException("serverGroupIdentifier error");
            }
            // For a model group the group itself is the target; the machine and isRunning are not
            // used in that case.
            if (serverGroup.Type == ServerGroupType.PhysicalModel
                || serverGroup.Type == ServerGroupType.VirtualMachineModel
                || serverGroup.Type == ServerGroupType.VirtualMachineServerModel)
            {
                return serverGroup;
            }
            // With isRunning true, each child of the group is searched in turn, and the first
            // child whose pool holds the machine is returned. For example, if children A and B
            // both pool the machine, A is returned when A is enumerated first.
            if (isRunning)
            {
                foreach (Model.ServerGroup childGroup in DataAccess.ServerGroup.Enumerate(serverGroup))
                {
                    foreach (Model.Machine poolMachine in DataAccess.Machine.EnumeratePool(childGroup))
                    {
                        if (poolMachine.Identifier == machine.Identifier)
                        {
                            return childGroup;
                        }
                    }
                }
            }
            else
            {
                // With isRunning false, the result is the group the machine is running in, even if
                // that group is not under serverGroupIdentifier.
                return DataAccess.ServerGroup.GetRunning(machine);
            }
            // Reached only when isRunning is true and no child pool holds the machine.
            return null;
        }

        /// <summary>
        /// 共通プールのマシンをグループプールへ移動します。
        /// </summary>
        /// <param name="serverGroupIdentifier">グループID</param>
        /// <param name="machineIdentifierList">マシンIDの一覧</param>
        /// <returns>ジョブID</returns>
        [RoleEffective]
        [API(Outline = "MoveFromManagedToPool")]
        public string ResourceToGroupPool(Guid serverGroupIdentifier, Guid[] machineIdentifierList)
        {
            // TryInvokeOperators runs the lambda and returns its result as an object; the cast
            // works because the lambda always returns job.JobId.
            return (string)TryInvokeOperators(new ModifyCommand(() =>
            {
                Logger.DebugLogging(DLevel.Detail, "ServerGroup Identifier : " + serverGroupIdentifier);
                // Arguments are checked before any lookup, so an empty group id, a null list or an
                // empty list fails without reading any data.
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }
                if (machineIdentifierList == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }

                // The event for this call is stored under the calling thread's managed thread id;
                // it becomes the single event of the job and supplies the id used in the log entry
                // below.
                UniversalConnectorEvent currentEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                Core.EventBase[] events = new Core.EventBase[] { currentEvent };
                List<Core.ActionOrder> orders = new List<Core.ActionOrder>();
                // Order indexes follow the input order of the machine ids, one per machine: three
                // ids give indexes 0, 1 and 2.
                int orderIndex = 0;

                foreach (Guid machineIdentifier in machineIdentifierList)
                {
                    Logger.DebugLogging(DLevel.Detail, "Machine Identifier     : " + machineIdentifier);
                    Model.Machine machine = DataAccess.Machine.Read(machineIdentifier);
                    if (machine == null)
                    {
                        // One unknown machine id stops the whole call before any job is created,
                        // so no orders are run for the other machines.
                        throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                    }
                    // Passing true searches the pools of child groups, so the machine must already
                    // be in some child's pool under the given group.
                    Model.ServerGroup targetGroup = GetTargetMachineGroup(serverGroupIdentifier, machineIdentifier, true);
                    if (targetGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }
                    // Authority is checked on a group of type Group. When the target is a model
                    // group, its parent is used instead. For example, a model group M under group
                    // G is checked as G.
                    Guid authorityGroupId = targetGroup.Identifier;
                    if (targetGroup.Type != ServerGroupType.Group)
                    {
                        authorityGroupId = targetGroup.ParentGroupId;
                    }
                    // The authority check runs once for each machine, so a denied machine throws
                    // and stops the whole call, unlike the per-machine filtering in
                    // ResourceToSystemPool.
                    RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>() { authorityGroupId }, ElementType.ServerGroup, UserAccountType.Operators, true);

                    string target = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}", machine.Name, DataAccess.ServerGroup.GetFullPath(targetGroup));
                    Logger.DebugLogging(DLevel.Detail, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveFromManagedToPoolOrder: {0}", target));
                    // The order description gets the machine name and the group's full path so
                    // each step of the job can be told apart in the job's output.
                    Core.ActionOrder order = Core.ActionOrder.MoveFromManagedToPoolOrder(Guid.Empty, orderIndex, targetGroup, machine);
                    order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", target);
                    orders.Add(order);
                    orderIndex++;
                }

                // Logs the event's history message, or an empty string if the event has no
                // history, before the job starts.
                DataAccess.ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Information, string.Format(CultureInfo.CurrentCulture, "{0}", currentEvent.EventHistory != null ? currentEvent.EventHistory.Message : ""));
                Core.Job job = new Core.Job(events, orders.ToArray());
                // The job is built from all orders at once, so it starts only after every machine
                // has passed lookup and the authority check.
                job.DoJob(false);
                Logger.DebugLogging(DLevel.Detail, "JobId : " + job.JobId);
                return job.JobId;
            }));
        }

        /// <summary>
        /// グループプールのマシンを共通プールへ移動、または稼動中のマシンをグループから解除します。
        /// </summary>
        /// <param name="serverGroupIdentifier">グループID</param>
        /// <param name="machineIdentifierList">マシンIDの一覧</param>
        /// <param name="poolFlag">プールに残すかどうか</param>
        /// <param name="isForceRelease">強制解除するかどうか</param>
        /// <param name="isLogicalMachineRelease">論理マシンを解除するかどうか</param>
        /// <returns>ジョブID</returns>
        [API(Outline = "MoveFromGroupToManaged")]
        [RoleEffective]
        public string ResourceToSystemPool(Guid serverGroupIdentifier, Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease)
        {
            // Same wrapper as ResourceToGroupPool; the lambda returns the id of the job it starts.
            return (string)TryInvokeOperators(new ModifyCommand(() =>
            {
                Logger.DebugLogging(DLevel.Detail, "ServerGroup Identifier : " + serverGroupIdentifier);
                // Argument checks match ResourceToGroupPool: an empty group id, a null list and an
                // empty list each throw before the transaction is opened.
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }
                if (machineIdentifierList == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }
                if (machineIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }

                UniversalConnectorEvent currentEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                Core.EventBase[] events = new Core.EventBase[] { currentEvent };
                List<Core.ActionOrder> orders = new List<Core.ActionOrder>();
                // Machines the role check refuses are collected here and reported as one warning
                // instead of failing the call.
                List<string> deniedMachineNames = new List<string>();
                Model.ServerGroup targetGroup = null;
                // Holds the name of the last machine found in more than one qualifying group under
                // the target; it is used in a warning or added to an authority error.
                string duplicatedMachineName = string.Empty;

                // All reads below go through one transaction, which the using block disposes when
                // the reads are done, before logging and the job run.
                using (ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.ServerGroup serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                    ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                    transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();

                    List<Guid> checkedIdentifiers = new List<Guid>();
                    // Repeated ids are rejected. For [A, B, A], the third entry throws with A's
                    // name if A exists, or with the server-not-found message if it does not.
                    foreach (Guid machineIdentifier in machineIdentifierList)
                    {
                        if (checkedIdentifiers.Contains(machineIdentifier))
                        {
                            Model.Machine duplicatedMachine = machineDao.Read(machineIdentifier);
                            if (duplicatedMachine != null)
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotSpecifiedSameMachine, duplicatedMachine.Name));
                            }
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                        }
                        checkedIdentifiers.Add(machineIdentifier);
                    }

                    // Only a group of type Group is accepted here; model or category groups, or an
                    // unknown id, give the group-not-found error.
                    targetGroup = serverGroupDao.Read(serverGroupIdentifier);
                    if (targetGroup == null || targetGroup.Type != ServerGroupType.Group)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
                    }

                    Dictionary<Guid, Model.ServerGroup> runningGroups = new Dictionary<Guid, Model.ServerGroup>();
                    Dictionary<Guid, Model.ServerGroup> poolGroups = new Dictionary<Guid, Model.ServerGroup>();
                    Dictionary<string, List<Guid>> authorityTargets = new Dictionary<string, List<Guid>>();
                    // Because repeated ids were rejected above, a count below the number of ids
                    // means at least one id matched no machine. For example, three ids and two
                    // machines found throws.
                    List<Model.Machine> machines = new List<Model.Machine>(machineDao.Enumerate(machineIdentifierList));
                    if (machines == null || machines.Count != machineIdentifierList.Length)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                    }

                    foreach (Model.Machine machine in machines)
                    {
                        Model.ServerGroup runningGroup = serverGroupDao.GetRunning(machine);
                        if (runningGroup != null)
                        {
                            runningGroups[machine.Identifier] = runningGroup;
                        }
                        Model.ServerGroup poolGroup = null;
                        // The running group counts as a candidate only when it is a direct child
                        // of the target group.
                        if (runningGroup != null && runningGroup.ParentGroupId == targetGroup.Identifier)
                        {
                            poolGroup = runningGroup;
                        }
                        // Every pool group directly under the target is also a candidate. If a
                        // candidate was already found, the machine's name is recorded as
                        // duplicated and the later pool group replaces it.
                        foreach (Model.ServerGroup group in serverGroupDao.EnumeratePool(machine))
                        {
                            if (group.ParentGroupId == targetGroup.Identifier)
                            {
                                if (poolGroup != null)
                                {
                                    duplicatedMachineName = machine.Name;
                                }
                                poolGroup = group;
                            }
                        }
                        // A machine with no candidate group under the target stops the whole call.
                        if (poolGroup == null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                        }
                        poolGroups[machine.Identifier] = poolGroup;

                        string methodName = string.Empty;
                        // The authority check uses "releaseresource" when the machine is running
                        // in the chosen group and the caller's method name otherwise, so a mixed
                        // list is checked under two names in one call.
                        if (runningGroup != null && runningGroup.Identifier == poolGroup.Identifier)
                        {
                            methodName = "releaseresource";
                        }
                        else
                        {
                            methodName = Utility.GetMethodName(3);
                        }
                        // Machines are grouped by the name used for the check, so one authority
                        // call covers the whole list.
                        if (authorityTargets.ContainsKey(methodName))
                        {
                            authorityTargets[methodName].Add(machine.Identifier);
                        }
                        else
                        {
                            authorityTargets.Add(methodName, new List<Guid>() { machine.Identifier });
                        }
                    }

                    List<Guid> permittedIdentifiers = new List<Guid>();
                    try
                    {
                        // The false argument here, unlike the true in ResourceToGroupPool, goes
                        // with a returned list of permitted ids; the loop below then skips and
                        // reports the refused machines.
                        permittedIdentifiers = RoleUtility.CheckApiExecutionAuthority(authorityTargets, ElementType.Machine, UserAccountType.Operators, false);
                    }
                    catch (Exception ex)
                    {
                        // If the authority check throws, the duplicate-group warning is appended
                        // to its message so the caller sees both problems in one
                        // ArgumentException.
                        string message = ex.Message;
                        if (!string.IsNullOrEmpty(duplicatedMachineName))
                        {
                            message = message + "\n" + string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsExistPoolAndRunningGroup, duplicatedMachineName, targetGroup.Name);
                        }
                        throw new ArgumentException(message);
                    }

                    int orderIndex = 0;
                    foreach (Model.Machine machine in machines)
                    {
                        // A null permitted list is treated as permitting every machine; otherwise
                        // machines not in it are only recorded by name.
                        if (permittedIdentifiers != null && !permittedIdentifiers.Contains(machine.Identifier))
                        {
                            deniedMachineNames.Add(machine.Name);
                        }
                        else
                        {
                            Model.ServerGroup runningGroup = null;
                            if (runningGroups.ContainsKey(machine.Identifier))
                            {
                                runningGroup = runningGroups[machine.Identifier];
                            }
                            if (poolGroups.ContainsKey(machine.Identifier))
                            {
                                Model.ServerGroup poolGroup = poolGroups[machine.Identifier];
                                if (poolGroup != null)
                                {
                                    string target = string.Format(CultureInfo.CurrentCulture, "Machine is {0}, Group is {1}", machine.Name, serverGroupDao.GetFullPath(poolGroup));
                                    // A machine not running in its chosen group is taken from that
                                    // group's pool; the index increments only when an order is
                                    // added, so order indexes have no gaps.
                                    if (runningGroup == null || poolGroup.Identifier != runningGroup.Identifier)
                                    {
                                        Logger.DebugLogging(DLevel.Detail, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveFromPoolToManagedOrder: {0}", target));
                                        Logger.ServerGroupLogging(poolGroup);
                                        Logger.MachineLogging(machine);
                                        Core.ActionOrder order = Core.ActionOrder.MoveFromPoolToManagedOrder(Guid.Empty, orderIndex++, poolGroup, machine);
                                        order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", target);
                                        orders.Add(order);
                                    }
                                    else if (poolGroup.Identifier == runningGroup.Identifier)
                                    {
                                        Logger.DebugLogging(DLevel.Detail, string.Format(CultureInfo.CurrentCulture, "ActionOrder.MoveFromGroupToPoolOrder: {0}", target));
                                        Logger.ServerGroupLogging(poolGroup);
                                        Logger.MachineLogging(machine);
                                        Logger.DebugLogging(DLevel.Detail, "poolFlag : " + poolFlag.ToString());
                                        Logger.DebugLogging(DLevel.Detail, "isForceRelease : " + isForceRelease.ToString());
                                        Logger.DebugLogging(DLevel.Detail, "isLogicalMachineRelease : " + isLogicalMachineRelease.ToString());
                                        // Adding the LogicalMachine flag to Release is the only
                                        // effect of isLogicalMachineRelease.
                                        ModifyMachineType modifyType = isLogicalMachineRelease
                                            ? ModifyMachineType.Release | ModifyMachineType.LogicalMachine
                                            : ModifyMachineType.Release;
                                        Core.ActionOrder order = Core.ActionOrder.MoveFromGroupToPoolOrder(Guid.Empty, orderIndex++, poolGroup, machine, false, false, poolFlag, isForceRelease, modifyType);
                                        order.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", target);
                                        orders.Add(order);
                                    }
                                }
                            }
                        }
                    }
                }

                // The event message is logged after the transaction closes and before any
                // warnings.
                DataAccess.ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Information, string.Format(CultureInfo.CurrentCulture, "{0}", currentEvent.EventHistory != null ? currentEvent.EventHistory.Message : ""));
                // Refused machines are listed by name, joined with commas, in one warning entry.
                if (deniedMachineNames != null && deniedMachineNames.Count > 0)
                {
                    DataAccess.ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Warning, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotActInRole, string.Join(",", deniedMachineNames.ToArray())));
                }
                // The duplicate warning is logged only if the target group was read; it names the
                // last duplicated machine found.
                if (!string.IsNullOrEmpty(duplicatedMachineName) && targetGroup != null)
                {
                    DataAccess.ManagementLog.InformationLog(currentEvent.ID, EventHistoryLevel.Warning, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsExistPoolAndRunningGroup, duplicatedMachineName, targetGroup.Name));
                }
                // The job is created and run even if every machine was refused, so in that case it
                // has an empty order list and its id is still returned.
                Core.Job job = new Core.Job(events, orders.ToArray());
                job.DoJob(false);
                Logger.DebugLogging(DLevel.Detail, "JobId : " + job.JobId);
                return job.JobId;
            }));
        }
    }
}
