/*
 * Runs one scenario against one machine through WinlinuxDpmApi calls to the server at
 * Manager.IpAddress. It then waits for the asynchronous completion callback and turns the outcome
 * into progress values, event messages and database updates. Worker drives the run: it waits for
 * the agent, then either deploys a single file or looks up, prepares, assigns and executes a
 * scenario, powers the machine on and blocks on callbackWait. ScenarioCallbackEvent, on another
 * thread, and the SpecialCancel path both fill result, curPhaseNo and DpmErrMes and then set
 * callbackWait, so the event must be reset and the handler registered before any start call. After
 * the wait, Worker interrupts a scenario still running, releases it, parses software-distribution
 * output and records backup images.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// Built with the target machine, scenario, profile and group. Worker runs once per instance,
    /// and the fields below carry state between Worker, the callback thread and cancellation.
    /// </summary>
    class RunScenario : OperationBase,
        ZenvoNor.Provider.IRunScenario
    {
        // シナリオ分類用
        const uint DPM_CL_EXEC = 1;
        const uint DPM_CL_STOP = 2;
        private static string className = Utility.GetClassName();

        /// <summary>
        /// Kept as a field so the same delegate instance is added to and removed from the static
        /// WinlinuxDpmScenarioCallbackEvent.eventHandler; removing a freshly built delegate would
        /// not detach this one.
        /// </summary>
        DpmScenarioCallbackHandler ScenarioHandler;
        /// <summary>
        /// Keys looked up in Scenario.ExtendedParameters. When ScenarioPoint and
        /// ScenarioSettingTabId are both present they select a per-target package set or file
        /// permission; otherwise the scenario-level data is used.
        /// </summary>
        private const string keyScenarioPoint = "ScenarioPoint";
        private const string keyTargetId = "ScenarioSettingTabId";
        private const string keyDestPath = "DestinationPath";
        /// <summary>
        /// Starts signalled and uses manual reset. ExecuteScenario and DeployFile reset it just
        /// before starting work, and the callback, CompletedScenario or a failed start call set it,
        /// which releases every waiter until the next reset.
        /// </summary>
        private EventWaitHandle callbackWait = new EventWaitHandle(true, EventResetMode.ManualReset);
        /// <summary>
        /// When true, the default, Worker first polls for the agent on the target. Setting
        /// ActiveStarted to false skips that wait.
        /// </summary>
        private bool activeStarted = true;
        /// <summary>
        /// Error text from the callback. For software distribution it carries the packed
        /// per-package results that AnalyzeCommandResult parses.
        /// </summary>
        private string DpmErrMes = "";

        #region Properties and Fields for IRunScenario
        private Machine TgtMachine;
        private Scenario TgtScenario;
        private CustomProfile TgtCustomProfile;
        private ServerGroup TgtServerGroup;
        /// <summary>
        /// Becomes true only after Worker has emitted the software-distribution result messages.
        /// </summary>
        private bool resultAnalysisCompleted;

        /// <summary>
        /// Phase number from the last callback. CompletedScenario forces it to 1, and Worker passes
        /// success to OperationCompleted whenever it is non-zero.
        /// </summary>
        private uint curPhaseNo = 0;
        private uint phaseNo = 0;
        /// <summary>
        /// Set by the callback or by CompletedScenario. It is still false after a timed-out wait,
        /// which makes Worker throw after cleanup.
        /// </summary>
        private bool result = false;
        /// <summary>
        /// When true, a non-zero package exit code is reported as an error and a run with no zero
        /// exit code fails. It is set from ScenarioRelation.ExclusiveKey or from the
        /// IsReflectResult parameter.
        /// </summary>
        private bool notifyResult = false;
        /// <summary>
        /// Image name reported by the callback. A non-empty value after a backup scenario triggers
        /// updateBackupImageInfo.
        /// </summary>
        private string backupImageName = null;
        /// <summary>
        /// Copied from the scenario data. Together with needWaitAfterCallback it makes Worker wait
        /// for the machine to report power off before returning.
        /// </summary>
        private bool powerOffAfterScenario = false;

        /// <summary>
        /// PVM変数
        /// </summary>
        private const char pacDelimiter = (char)0x1B;
        private const char resDelimiter = (char)0x0F;
        /// <summary>
        /// Custom properties of the machine, group and server definition, substituted as $name in
        /// package options. ExecuteScenario fills it before ProcessVariables reads it.
        /// </summary>
        private Dictionary<string, string> PropertyVariables;
        #endregion

        /// <summary>
        /// Power-on operations started by PowerOn, kept so that CancelPowerOn can stop those not
        /// yet finished once the scenario has ended.
        /// </summary>
        private List<IPowerOn> powerOnOperationList = new List<IPowerOn>();
        /// <summary>
        /// Serialises CancelPowerOn, which both the callback thread and SpecialCancel can call.
        /// </summary>
        private object cancelLock = new object();

        /// <summary>
        /// Stays true unless AnalyzeCommandResult parses non-empty output in which no package ended
        /// with exit code 0.
        /// </summary>
        private bool packageResult = true;

        /// <summary>
        /// PVM変数
        /// </summary>
        Dictionary<string, string> pvmVariables = new Dictionary<string, string>();
        private bool needWaitAfterCallback =  false;
        /// <summary>
        /// 結果解析完了フェーズ。
        /// </summary>
        private const int RESULT_ANALYSIS_PHASE = 95;
        /// <summary>
        /// Extended parameter whose presence turns on per-image package options in
        /// GetPackageInformation. Its value must parse as a bool.
        /// </summary>
        private const string keyIsReflect = "IsReflectResult";

        #region constructor
        /// <summary>
        /// Only stores the targets and builds the callback delegate. No remote call happens until
        /// Worker runs.
        /// </summary>
        public RunScenario(Manager manager, Machine machine, Scenario scenario, CustomProfile customProfile, ServerGroup serverGroup)
            : base(manager, true)
        {
            TgtMachine = machine;
            TgtScenario = scenario;
            TgtCustomProfile = customProfile;
            TgtServerGroup = serverGroup;
            ScenarioHandler = new DpmScenarioCallbackHandler(ScenarioCallbackEvent);
            // 通知完了フラグ
            notifyResult = false;
        }
        #endregion

        /// <summary>
        /// Runs the whole operation. Exceptions raised inside the try are logged and rethrown,
        /// while a failure in WaitForAgentStart, which runs before the try, propagates without that
        /// log entry.
        /// </summary>
        protected override void Worker()
        {
            // 実行
            WaitForAgentStart();
            try
            {
                DpmProviderLog.Begin(className);
                DpmProviderLog.Manager(className, base.Manager);
                DpmProviderLog.Trace(className, "IN Scenario Name:" + TgtScenario.Name);
                DpmProviderLog.Trace(className, "IN Scenario ManagedName:" + TgtScenario.ManagedName);
                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();
                ScenarioType ScenarioType = ScenarioType.InvalidValue;

                //Initialize CustomProfile
                TgtCustomProfile = Utility.InitializeCustomProfile(TgtCustomProfile);

                // 成功失敗
                result = false;

                // Manager.Password is stored encoded. The decoded text is passed to every call
                // below that needs server credentials.
                string DpmServerPassword = ZenvoNor.Encoding.Decode(Manager.Password);

                // File-deployment scenarios take a separate path that does its own wait and result
                // check. That path skips the scenario lookup, the interruption and the release
                // steps.
                if (Utility.IsDeployFile(TgtScenario.Type))
                {
                    DeployFile(DpmLib, DpmServerPassword);
                }
                else
                {
                    // 対象サーバ設定
                    DpmTgtSnr[] TgtSnr =
                    {
                        Utility.ConvertToDpmTgtSnr(TgtMachine, TgtScenario.ManagedName)
                    };

                    // SNR情報取得
                    DpmSnrData[] snrs = new DpmSnrData[]{
                        new DpmSnrData()
                    };
                    // GetSnrData fills this entry in place, matched by scenario name. Its fields
                    // then drive power-off waiting, the scenario type and the restore checks.
                    snrs[0].Snr = new DpmSnr();
                    snrs[0].Snr.SnrName = TgtSnr[0].SnrName;
                    // Any lookup failure is reported as scenario-not-found. Only connection-type
                    // error codes also mark the server NotConnected, and a successful lookup marks
                    // it Connected.
                    if (DpmLib.GetSnrData(Manager.IpAddress.ToString(), snrs) == false)
                    {
                        DpmProviderLog.Error(className, "GetSnrData error" + snrs[0].Snr.ErrMsg);
                        if (Utility.IsConnectedError(snrs[0].Snr.ErrCode))
                        {
                            Utility.UpdateDPMServerConnectionStatus(Manager, ConnectionStatus.NotConnected);
                        }
                        throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_NOTFOUND, TgtScenario.Name));
                    }
                    Utility.UpdateDPMServerConnectionStatus(Manager, ConnectionStatus.Connected);

                    powerOffAfterScenario = snrs[0].PowerOffAfterSnr;
                    needWaitAfterCallback = snrs[0].NeedWaitAfterCallback;
                    DpmProviderLog.DpmSnrDatas(className, snrs);
                    // The type used for timeouts and for branching comes from the server-side
                    // function, not from TgtScenario.Type.
                    ScenarioType = Utility.ConvertFuncToSnrType(snrs[0].Func);
                    DpmProviderLog.Trace(className, "ScenarioType:" + ScenarioType.ToString());

                    // The progress values 5, 10, 15, 25, 30, 90 and 95 mark the stages of the run;
                    // they are display values only.
                    base.ProgressPercentage = 5;

                    // シナリオ作成
                    // リストアかつバックアップイメージがあり、リプレースリストアの場合
                    if (Utility.IsRestore(ScenarioType)
                        && Utility.NeedCreateParameterFile(snrs[0].ImgList)
                        && Utility.IsReplicationRestore(snrs))
                    {
                        // 前提条件チェック
                        Utility.CheckParameters(TgtCustomProfile);
                        // シナリオパラメタ作成
                        CreateParameterFile(DpmLib, TgtSnr[0].SnrName, TgtSnr[0].MacAddress);
                    }

                    string restoreImageName = string.Empty;
                    // リストアの場合
                    if (Utility.IsRestore(ScenarioType))
                    {
                        // The requested backup image is matched by its display name against the
                        // recorded backup images, and its Path is sent. With no parameter or no
                        // match, ImageName keeps the value set by ConvertToDpmTgtSnr.
                        if (Scenario.ExtendedParameters.TryGetValue("BackupImageName", out restoreImageName))
                        {
                            using (Transaction tran = Cmdb.Default.GetTransaction())
                            {
                                foreach (ScenarioImage image in Utility.EnumerateBackupImage(Manager, tran))
                                {
                                    if (image.Name == restoreImageName)
                                    {
                                        TgtSnr[0].ImageName = image.Path; // DPM上でのイメージ名はファイルパスとなる
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    base.ProgressPercentage = 10;
                    // OSインストールシナリオの場合
                    if (Utility.IsOperatingSystem(ScenarioType))
                    {
                        // Only OS installation scenarios reach ModifyParameterFile, and that
                        // method returns early unless the running group type is
                        // ServerGroupType.VMwareESX.
                        DpmProviderLog.Trace(className, "Scenario.Func = Install");
                        // シナリオパラメタ変更(HW情報、ライセンス)
                        ModifyParameterFile(DpmLib, DpmServerPassword, TgtSnr[0].SnrName, TgtSnr[0].MacAddress);
                    }

                    base.ProgressPercentage = 15;
                    // シナリオ実行
                    ExecuteScenario(DpmLib, DpmServerPassword, TgtSnr);

                    // ExecuteScenario has already reset callbackWait and registered the handler,
                    // so a callback that arrives during power-on is not lost.
                    base.ProgressPercentage = 25;
                    // パワーON中継し、コールバック待ち
                    PowerOn(TgtMachine);

                    // Cancellation is enabled only once the scenario is running. From here on,
                    // SpecialCancel can end the wait through CompletedScenario.
                    base.ProgressPercentage = 30;
                    // キャンセル可能モード
                    base.EnableSpecialCancel();

                    // The timeout is in seconds; for example, 600 gives a 600000 ms wait. A
                    // timeout only produces an event message: result stays false, so Worker throws
                    // after cleanup.
                    int timeout = GetTimeout(ScenarioType);
                    if (!callbackWait.WaitOne(timeout * 1000, false))
                    {
                        DpmProviderLog.Warning(className, "ExecScenarioTimeout : " + timeout);
                        NotifyMessage(EventHistoryLevel.Error, Resources.PVM_DPM_SCENARIO_EXEC_TIMEOUT,
                            Utility.GetServerName(TgtMachine.Name),
                            TgtScenario.Name);
                    }

                    // Once the wait ends, by callback, cancel or timeout, the target may still be
                    // executing. For example, a power-on can restart a scenario that had stopped
                    // on an error.
                    base.ProgressPercentage = 90;

                    // シナリオ停止(シナリオがエラーで停止している途中にパワーONした場合)
                    if (IsExecutingScenario(Manager, Machine))
                    {
                        // ScenarioInterrupt reports its own failures as event messages and never
                        // throws, so the release below always runs.
                        ScenarioInterrupt();
                    }

                    // シナリオ解放
                    ReleaseScenario();

                    // The release runs before this check so that the assignment is freed on
                    // failure too. The message carries the callback error text.
                    if (result == false)
                    {
                        throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_EXEC_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name, DpmErrMes));
                    }

                    // シナリオ分類がソフトウェア配布の場合
                    if (Utility.IsApplicationUpdate(TgtScenario.Type))
                    {
                        // Each parsed package produces two messages, the package name and its
                        // formatted outputs. They are at Error level only when notifyResult is on
                        // and the exit code is not 0; unparsable codes count as -1.
                        base.ProgressPercentage = RESULT_ANALYSIS_PHASE;
                        List<commandResult> resultList = AnalyzeCommandResult(DpmErrMes);
                        foreach (commandResult resultTemp in resultList)
                        {

                            EventHistoryLevel level = EventHistoryLevel.Information;
                            if (notifyResult && resultTemp.exitCode != 0)
                            {
                                // 通知完了フラグON、かつ、実行結果の戻り値が0以外の時はエラー通知
                                level = EventHistoryLevel.Error;
                            }

                            NotifyMessage(level, "{0}", resultTemp.package);
                            NotifyMessage(level, "{0}", resultTemp.outputs);

                        }
                        resultAnalysisCompleted = true;

                        // With notifyResult on, the run fails when parsed output existed but no
                        // package exited with 0. Empty output leaves packageResult true.
                        if (!packageResult && notifyResult)
                        {
                            throw new OperationException(string.Format(Resources.PVM_DPM_SCENARIO_RESULT_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name));
                        }
                    }

                    // backupImageName comes from the callback. When the wait timed out it is still
                    // null and nothing is recorded.
                    if (Utility.IsBackup(ScenarioType))
                    {
                        // バックアップシナリオ情報を更新する。
                        if (!string.IsNullOrEmpty(backupImageName))
                        {
                            updateBackupImageInfo();
                        }
                    }

                }
                // curPhaseNo is non-zero after a callback that reported a phase or after
                // SpecialCancel. The file-deployment path also reaches this call.
                OperationCompleted(curPhaseNo != 0, null);

                // Either flag from the scenario data makes the operation wait, up to
                // WaitForPowerOffAfterScenario seconds, for a power manager to report the machine
                // off. A file deployment leaves both flags false.
                if (powerOffAfterScenario || needWaitAfterCallback)
                {
                    WaitForPowerOffAfterScenario();
                }

                DpmProviderLog.End(className);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(className, ex);
                throw;
            }
        }

        /// <summary>
        /// シナリオパラメタ作成
        /// </summary>
        private void CreateParameterFile(WinlinuxDpmApi DpmLib, string ScenarioName, string MacAddress)
        {
            // Registers a parameter file for a replacement restore. An answer-file path in the
            // profile is tried first and ends the method on success. Otherwise the Windows and
            // Linux blocks run by OS type; OperatingSystemType.Other runs both and succeeds if
            // either creates a file, because isCreate is never cleared. If every attempted block
            // fails, the method throws with the last message built.
            string methodName = Utility.GetMethodName();
            string errMessage = "";
            // 返却値
            bool isCreate = false;

            // 変換前OSタイプを取得
            OperatingSystemType OsType = Utility.GetOsType(TgtCustomProfile);

            DpmProviderLog.Trace(methodName, "OSType:" + OsType.ToString());

            // Hpux is rejected outright, with ArgumentException rather than OperationException.
            if (OsType == OperatingSystemType.Hpux)
            {
                DpmProviderLog.Error(methodName, "Invalid OperatingSystemType: Hpux");
                throw new ArgumentException("Invalid OperatingSystemType: Hpux");
            }

            // パラメーターファイルを登録する。
            // SysPrepファイルのパスがある場合
            if (!String.IsNullOrEmpty(TgtCustomProfile.OsCustomSetting.AnsFilePath))
            {
                // A SysprepFileException is reported and then falls through to the parameter-file
                // creation below. Any other exception propagates.
                try
                {
                    // SysPrepファイル転送
                    CreateParameter.SendSysprepData(TgtCustomProfile, Manager, TgtMachine);
                    return;
                }
                catch (SysprepFileException ex)
                {
                    NotifyMessage(EventHistoryLevel.Error, ex.Message);
                    // DPMのシナリオパラメータファイルを使用してインストールする。
                }
            }
            #region Windows
            if (OsType == OperatingSystemType.Windows ||
                OsType == OperatingSystemType.WindowsServer2003x64 ||
                OsType == OperatingSystemType.WindowsServer2008 ||
                OsType == OperatingSystemType.Windows32||
                OsType == OperatingSystemType.Windows64 ||
                OsType == OperatingSystemType.Other)
            {
                //パラメーターファイルを登録
                DpmPrepCompData[] PrepData = Utility.GetWindowsPrepData(TgtMachine, TgtCustomProfile, MacAddress);
                // シナリオパラメタファイル作成
                if (DpmLib.CreatePrepFile(Manager.IpAddress.ToString(), ScenarioName, true, false, PrepData))
                {
                    isCreate = true;
                    DpmProviderLog.Information(methodName, "Parameter File created with Scenario:" + ScenarioName);
                }
                else
                {
                    DpmProviderLog.Warning(methodName, "CreatePrepFile:" + PrepData[0].ErrMsg);
                    // After a failed scenario-bound creation, error code 7558 together with a
                    // non-zero OS code triggers one retry. The retry uses an empty scenario name,
                    // the two flags reversed and the OS code translated by OsNames.ExchangeOsCode,
                    // which must be numeric text or Convert throws.
                    int osCode = Utility.GetOsCode(TgtCustomProfile);
                    if (PrepData[0].ErrCode == 7558 && osCode != 0)
                    {
                        // template exists?
                        string osType = OsNames.ExchangeOsCode(osCode, "dpm");
                        PrepData[0].OsType = (uint)Convert.ToInt32(osType);
                        if (DpmLib.CreatePrepFile(Manager.IpAddress.ToString(), "", false, true, PrepData))
                        {
                            isCreate = true;
                            DpmProviderLog.Information(methodName, "Parameter File created by Template:" + (OsNames.GetOsNameByCode(osCode) ?? osCode.ToString()));
                        }
                    }
                    if (!isCreate)
                    {
						// エラー
                        errMessage = string.Format(Resources.PVM_DPM_SCENARIO_CREATEPRAM_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name, "Windows", PrepData[0].ErrMsg);
                    }
                }
            }
        #endregion Windows
            #region Linux
            // OperatingSystemType.Other reaches this block too, after the Windows block has run.
            if (OsType == OperatingSystemType.Linux ||
                OsType == OperatingSystemType.Linux64 ||
                OsType == OperatingSystemType.Other)
            {
                //パラメーターファイルを登録
                DpmPrepLinuxData[] PrepData = Utility.GetLinuxPrepData(TgtMachine, TgtCustomProfile, MacAddress);
                // シナリオパラメタファイル作成
                if (DpmLib.CreateLinuxPrepFile(Manager.IpAddress.ToString(), ScenarioName, true, false, PrepData))
                {
                    isCreate = true;
                    DpmProviderLog.Information(methodName, "Parameter File created with Scenario:" + ScenarioName);
                }
                else
                {
                    DpmProviderLog.Warning(methodName, "CreateLinuxPrepFile:" + PrepData[0].ErrMes);
                    // The template retry is skipped for Other, so an Other profile gets only the
                    // scenario-bound Linux attempt here.
                    if (PrepData[0].ErrCode == 7558 && OsType != OperatingSystemType.Other)
                    {
                        // template exists?
                        // パラメタあり、ホスト名なし、template
                        if (DpmLib.CreateLinuxPrepFile(Manager.IpAddress.ToString(), "", false, true, PrepData))
                        {
                            isCreate = true;
                            DpmProviderLog.Information(methodName, "Parameter File created by Template.");
                        }
                    }
                    if (!isCreate)
                    {
                        errMessage = string.Format(Resources.PVM_DPM_SCENARIO_CREATEPRAM_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name, "Linux", PrepData[0].ErrMes);
                    }
                }
            }
            #endregion Linux
            // シナリオパラメータファイル作成に失敗した場合
            if (!isCreate)
            {
                throw new OperationException(errMessage);
            }
        }

        /// <summary>
        /// シナリオパラメタ変更
        /// </summary>
        private void ModifyParameterFile(WinlinuxDpmApi DpmLib, string Password, string ScenarioName, string MacAddress)
        {
            // Refreshes TgtServerGroup from the group the machine is running in, which also
            // changes what the ServerGroup property returns. The parameter file is rewritten only
            // for ServerGroupType.VMwareESX groups. A missing running group throws even when no
            // rewrite would follow.
            string methodName = Utility.GetMethodName();

            #region サーバグループ取得
            // 稼動中のサーバグループ情報取得
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup svrGrpDao = tran.GetDao<Dao.ServerGroup>();
                TgtServerGroup = svrGrpDao.GetRunning(TgtMachine);
            }
            if (TgtServerGroup == null)
            {
                // 稼働中のサーバグループ情報なし
                DpmProviderLog.Error(methodName, "Cannot get ServerGroup.");
                throw new OperationException(string.Format(Resources.PVM_DPM_GET_SERVERGROUP_ERR, Utility.GetServerName(TgtMachine.Name)));
            }
            DpmProviderLog.Trace(methodName, "ServerGroupType:" + TgtServerGroup.Type.ToString());
            #endregion

            // esxcfg-fileスクリプトを変更する
            if (TgtServerGroup.Type != ServerGroupType.VMwareESX)
            {
                // ESX以外は何もせず return
                return;
            }

            DpmESXParaInfo[] paraInfo = Utility.GetESXParaInfo(TgtMachine, TgtCustomProfile, ScenarioName);

            // Server-side updates run inside a GetUpdatePrivilege scope. So do the assign,
            // execute, release, interrupt and reset calls elsewhere in this class.
            using (new GetUpdatePrivilege(Manager))
            {
                // シナリオパラメタ更新
                if (DpmLib.ModifyESXParameterFile(Manager.IpAddress.ToString(), Password, paraInfo) == false)
                {
                    // エラー
                    DpmProviderLog.Error(methodName, "ModifyESXParameterFile:" + paraInfo[0].ErrMes);
                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_CREATEPRAM_ERR,
                                                               Utility.GetServerName(TgtMachine.Name),
                                                               TgtScenario.Name,
                                                               "ESX Script",
                                                               paraInfo[0].ErrMes));
                }
            }
        }

        // シナリオ解放
        private void ReleaseScenario()
        {
            // Frees the assignment made by AssignScenario. Failures never escape: an API false is
            // logged at information level, and an exception becomes an error event message, so
            // callers carry on.
            try
            {
                DpmProviderLog.Begin("ReleaseScenario");
                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

                // シナリオキャンセルのための情報取得
                DpmTgtSnr[] TgtSnr =
                {
                    Utility.ConvertToDpmTgtSnr(TgtMachine, TgtScenario.ManagedName)
                };
                DpmProviderLog.Trace("ReleaseScenario", "ReleaseScenarioName:" + TgtSnr[0].SnrName);

                using (new GetUpdatePrivilege(Manager))
                {
                    if (DpmLib.ReleaseScenario(Manager.IpAddress.ToString()
                                              , ZenvoNor.Encoding.Decode(Manager.Password)
                                              , TgtSnr) == false)
                    {
                        DpmProviderLog.Information("ReleaseScenario", "INFO ReleaseScenario failed:" + TgtSnr[0].ErrMsg);
                    }
                }

                DpmProviderLog.End("ReleaseScenario");
            }
            catch (Exception ex)
            {
                DpmProviderLog.Warning("ReleaseScenario", "WARNING ReleaseScenario:" + ex.Message);
                NotifyMessage(EventHistoryLevel.Error, ex.Message);
            }
        }

        // 緊急停止時の処理
        protected override void SpecialCancel()
        {
            // Called for emergency cancellation once Worker has enabled it. It ends the wait the
            // same way a successful callback would.
            string methodName = ZenvoNor.Provider.DpmProvider.Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            CompletedScenario();

            DpmProviderLog.End(methodName);
        }

        // シナリオ完了処理
        private void CompletedScenario()
        {
            // Unsubscribes, cancels pending power-ons and forces result true and curPhaseNo 1
            // before setting callbackWait, so Worker treats a cancelled run as completed. Worker
            // then still checks for a running scenario and interrupts it.
            try
            {
                DpmProviderLog.Begin("WL.CompletedScenario");

                // シナリオコールバックイベント解除
                WinlinuxDpmScenarioCallbackEvent.eventHandler -= this.ScenarioHandler;

                CancelPowerOn();

                // result and curPhaseNo are written before Set so that the waking Worker reads the
                // new values.
                result = true;
                curPhaseNo = 1;
                callbackWait.Set();

                DpmProviderLog.End("WL.CompletedScenario");
            }
            catch (Exception ex)
            {
                DpmProviderLog.Error("WL.CompletedScenario", ex.Message);
            }
        }

        // シナリオ停止(シナリオがエラーで停止している途中にパワーONしてしまった場合)
        private void ScenarioInterrupt()
        {
            // Asks the server to interrupt the target's scenario, then polls until the target is
            // neither executing nor stopping. If that window, (DpmPolling +
            // InterruptScenarioTimeout) seconds, runs out, it resets the error status and waits on
            // callbackWait for up to (DpmPolling + ResetErrStatusTimeout) seconds. Every outcome
            // ends in an event message, and no exception leaves the method.
            string methodName = Utility.GetMethodName();
            try
            {
                DpmProviderLog.Begin(methodName);

                // DPM APIを利用
                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

                // 対象サーバ設定
                DpmTgtSnr[] TgtSnr =
                {
                    Utility.ConvertToDpmTgtSnr(TgtMachine)
                };

                using (new GetUpdatePrivilege(Manager))
                {
                    if (DpmLib.InterruptScenario(Manager.IpAddress.ToString(), ZenvoNor.Encoding.Decode(Manager.Password), TgtSnr) == false)
                    {
                        DpmProviderLog.Error(methodName, "ERROR InterruptScenario(" + TgtSnr[0].SnrName + "):" + TgtSnr[0].ErrMsg);
                        throw new OperationException(string.Format(Resources.PVM_DPM_SCENARIO_STOP_INVOKE_ERR,
                                                                    Utility.GetServerName(TgtMachine.Name),
                                                                    TgtScenario.Name,
                                                                    TgtSnr[0].ErrMsg));
                    }
                }

                int start = Utility.PositiveTickCount;
                // Example: a DpmPolling of 10 and an InterruptScenarioTimeout of 60 give 70000 ms.
                // With an InterruptScenarioPolling of 5, the status is checked about every 5 s,
                // about 14 times.
                int interruptTimeout = (DpmProviderSetting.DpmPolling + DpmProviderSetting.InterruptScenarioTimeout) * 1000;

                while (Utility.GetElapsedTime(start) < interruptTimeout)
                {
                    Thread.Sleep(DpmProviderSetting.InterruptScenarioPolling * 1000);
                    if (!IsProcessingScenario(Manager, Machine))
                    {
                        DpmProviderLog.Information(methodName, "(" + Utility.GetServerName(TgtMachine) + ") Is(Executing&Stopping)Scenario is false");
                        DpmProviderLog.End(methodName);
                        NotifyMessage(EventHistoryLevel.Information, ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_EXEC_STOP_SUCCESS,
                                   Utility.GetServerName(TgtMachine.Name),
                                   Scenario.Name);
                        return;
                    }
                    DpmProviderLog.Trace(methodName, "" + Utility.GetServerName(TgtMachine) + ", " + base.TimeLeft);
                }

                using (new GetUpdatePrivilege(Manager))
                {
                    if (DpmLib.ResetErrStatus(Manager.IpAddress.ToString(), TgtSnr) == false)
                    {
                        DpmProviderLog.Error(methodName, "ERROR ResetErrStatus(" + TgtSnr[0].SnrName + "):" + TgtSnr[0].ErrMsg);
                        throw new OperationException(string.Format(Resources.PVM_DPM_RESET_ERR_STATUS_ERR,
                                                                Utility.GetServerName(TgtMachine.Name),
                                                                TgtSnr[0].ErrMsg));
                    }
                }

                // If the main wait timed out, the handler is still registered and the event still
                // reset, so this wait ends on a later callback or times out. If a callback already
                // set the event, it returns at once.
                if (callbackWait.WaitOne((DpmProviderSetting.DpmPolling + DpmProviderSetting.ResetErrStatusTimeout) * 1000, false) == false)
                {
                    DpmProviderLog.Error(methodName, "ERROR timeout ResetErrStatus(" + TgtSnr[0].SnrName + "):" + TgtSnr[0].ErrMsg);
                    throw new OperationException(string.Format(Resources.PVM_DPM_SCENARIO_STOP_ERR,
                                                                Utility.GetServerName(TgtMachine.Name),
                                                                TgtScenario.Name,
                                                                TgtSnr[0].ErrMsg));
                }
                DpmProviderLog.Information(methodName, "" + Utility.GetServerName(TgtMachine) + " success ResetErrStatus");
                DpmProviderLog.End(methodName);
                NotifyMessage(EventHistoryLevel.Information, ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_EXEC_STOP_SUCCESS,
                           Utility.GetServerName(TgtMachine.Name),
                           Scenario.Name);
            }
            catch (OperationException ex)
            {
                DpmProviderLog.Error(methodName, ex.Message);
                NotifyMessage(EventHistoryLevel.Error, ex.Message);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Error(methodName, "ERROR:" + ex.Message);
                NotifyMessage(EventHistoryLevel.Error, ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_STOP_ERR,
                           Utility.GetServerName(TgtMachine.Name),
                           TgtScenario.Name,
                           ex.Message);
            }
        }

        /// <summary>
        /// シナリオコールバックイベント
        /// ※別スレッドからのコールバック
        /// </summary>
        private void ScenarioCallbackEvent(object sender, DpmScenarioCallbakEventArgs e)
        {
            // Runs on the thread that raises the static event, so every registered RunScenario
            // instance sees every callback and must filter it. A matching callback unsubscribes
            // this instance, cancels power-on, copies the outcome into the shared fields,
            // refreshes the machine record and finally sets callbackWait.
            string methodName = Utility.GetMethodName();

            if (e == null)
            {
                DpmProviderLog.Error(methodName, "ERROR ExecScenario: DpmScenarioCallbakEventArgs is null");
                return;
            }

            TargetOperation tOperation = new TargetOperation(Manager, Machine);
            // 管理しているDPMのIPと一致するか
            if (Manager.IpAddress.ToString() != e.WebIP)
            {
                // 管理しているDPM以外からのコールバック
                return;
            }

            // Filter order: a parsable Uuid must equal this machine's Uuid, and an empty Uuid
            // falls back to comparing the MAC address from tOperation. Any other Uuid text is
            // accepted without a further check.
            Guid Uuid = Guid.Empty;
            if (Utility.TryConvert(e.Uuid, ref Uuid))
            {
                // UUID取得ならば比較
                Guid machineUuid = Machine.Uuid;
                if (!machineUuid.Equals(Uuid))
                {
                    return;
                }
            }
            else if (e.Uuid == "")
            {
                if (tOperation.MacAddress != e.MacAddress)
                {
                    // DVD/USBブートの場合。MacAddress一致チェック
                    return;
                }
            }

            DpmProviderLog.Trace(methodName, "Scenario callback");

            //シナリオコールバックイベント解除
            WinlinuxDpmScenarioCallbackEvent.eventHandler -= this.ScenarioHandler;

            CancelPowerOn();

            // These fields are read by Worker after the event is set. CompletedScenario writes
            // result and curPhaseNo the same way on the cancel path.
            result = e.Result;
            curPhaseNo = e.CurPhaseNo;
            phaseNo = e.PhaseCnt;
            DpmErrMes = e.ErrMes;
            DpmProviderLog.Trace(methodName, string.Format("name={0}, result={1}, error code={2}, error message={3}", TgtScenario.Name, e.Result, e.ErrCode, e.ErrMes));

            // シナリオ分類がソフトウェア配布の場合
            if (Utility.IsApplicationUpdate(TgtScenario.Type) && DpmErrMes != null)
            {
                // For software distribution, each package record is logged as its fields joined
                // with leading commas. For example, the fields pkgA, 0 and ok give ",pkgA,0,ok".
                string[] resultList = DpmErrMes.Split(pacDelimiter);
                foreach (string result in resultList)
                {
                    string[] crawlings = result.Split(resDelimiter);

                    string log = "";
                    foreach (string crawl in crawlings)
                    {
                        log += ("," + crawl);
                    }
                    DpmProviderLog.CmdResponseWrite(ThreadLocal.JobId, TgtScenario.Name, log);
                }
            }

            if (tOperation != null)
            {

                // マシン情報再取得
                Transaction trans = null;
                try
                {
                    // The machine is reread and committed in its own transaction. Errors from
                    // name-clash handling are logged and do not block the commit, and any other
                    // failure here is logged without stopping the callback.
                    trans = Cmdb.Default.GetTransaction();
                    Machine newMachine = tOperation.UpdateMachine(trans, true);
                    if (newMachine != null)
                    {
                        // 同名のマシンが数が2つ以上になる場合は名前を変える
                        try
                        {
                            UpdateNameOverlapMachine(newMachine, trans);
                        }
                        catch (Exception ex)
                        {
                            DpmProviderLog.Exception(methodName, ex);
                        }

                        trans.Commit();
                        DpmProviderLog.Trace(methodName, "Success UpdateMachine commit by ScenarioCallbackEvent");
                        // マシン変更通知を出さずにコピー
                        Utility.CopyMachine(TgtMachine, newMachine);
                        // Notifyによる更新通知はManagerCoreのみが行うためここではコミットのみに留める。
                    }
                }
                catch (Exception ex)
                {
                    DpmProviderLog.Error(methodName, "ERROR :" + ex.Message);
                }
                finally
                {
                    if (trans != null)
                        trans.Dispose();
                }
            }

            // The event is set last so that Worker, once woken, sees every field written above.
            backupImageName = e.ImageName;
            callbackWait.Set();
        }

        /// <summary>
        /// 同名のサーバが2サーバ以上になった場合は--_UUIDの付与を行う。
        /// </summary>
        /// <param name="updateMachine">アップデートしたマシン情報</param>
        private void UpdateNameOverlapMachine(Machine updateMachine, Transaction session)
        {
            // Refreshes every other machine record with the same name that also lists this Manager
            // as a Topology manager, inside the caller's transaction. A record whose refresh
            // returns null produces an error message, and the loop goes on.
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();

            foreach (Machine collectMachine in machineDao.FindByName(updateMachine.Name))
            {
                // 駆動更新を行ったマシンでなければ、同名マシンの存在を確認する
                if (updateMachine.Uuid != Guid.Empty && updateMachine.Uuid == collectMachine.Uuid)
                {
                    continue;
                }

                // UUIDが異なっても、TopologyManagerが同じならば別マシンではない。
                // DNSサーバやWins、ディレクトリサーバを用いていない環境では名前をまたがって更新してしまう可能性がある。
                bool hasSameManager = false;
                foreach (Manager topManager in managerDao.Enumerate(collectMachine, ManagerType.Topology))
                {
                    if (topManager.Identifier == Manager.Identifier)
                    {
                        hasSameManager = true;
                        break;
                    }
                }
                if (!hasSameManager)
                {
                    continue;
                }

                DpmProviderLog.Trace(Utility.GetMethodName(), "UpdateMachineName: " + Utility.GetServerName(collectMachine)
                                        + ", UUID: " + collectMachine.Uuid.ToString());
                TargetOperation tOperation = new TargetOperation(Manager, collectMachine);
                Machine updatedMachine = tOperation.UpdateMachine(session, true);
                if (updatedMachine == null)
                {
                    NotifyMessage(EventHistoryLevel.Error, Resources.PVM_DPM_COLLECT_EXIST_MACHINE_NAME_ERR,
                                         Utility.GetServerName(collectMachine.Name), collectMachine.Uuid.ToString());
                }
            }
        }

        #region POWER制御
        private void PowerOn(Machine machine)
        {
            // Starts power-on asynchronously through each non-Topology manager of the machine and
            // remembers each operation in powerOnOperationList. The list is cleared first, so only
            // this run's operations are cancelled later. Any exception, including one from
            // OperationFactory, is logged and ignored, and the scenario wait goes on either way.
            string methodName = Utility.GetMethodName();
            // 管理対象のすべてのマネージャを対象にパワー制御を行う。

            try
            {
                powerOnOperationList.Clear();
                foreach (IPowerOn powerOnOperation in OperationFactory.PowerOn(machine))
                {
                    if (powerOnOperation.Manager.Type != ManagerType.Topology)
                    {
                        powerOnOperationList.Add(powerOnOperation);
                        DpmProviderLog.Trace(methodName, "Call PowerOn: " + powerOnOperation.Manager.Type.ToString());
                        powerOnOperation.InvokeAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // 失敗してもおｋ
                DpmProviderLog.Information(methodName, "PowerOn Exception:" + ex.Message);
            }
        }

        private void CancelPowerOn()
        {
            // Cancels only the operations not yet Completed. Per-operation failures are traced and
            // skipped, and the list is emptied afterwards, so a second call from the other thread
            // finds nothing left.
            string methodName = Utility.GetMethodName();
            lock (cancelLock)
            {
                try
                {

                    // 管理対象のすべてのマネージャを対象にキャンセルを行う。
                    foreach (IPowerOn powerOnOperation in powerOnOperationList)
                    {
                        try
                        {
                            // コールバック間にパワーONが終わっていたらスルー
                            if (!powerOnOperation.Completed)
                            {
                                DpmProviderLog.Trace(methodName, "Cancel PowerOn: " + powerOnOperation.Manager.Type.ToString());
                                powerOnOperation.Cancel();
                            }
                        }
                        catch (Exception ex)
                        {
                            // 失敗してもおｋ
                            DpmProviderLog.Trace(methodName, "CancelPowerOn Exception: " + ex.Message);
                        }
                    }
                    powerOnOperationList.Clear();
                }
                catch (Exception ex)
                {
                    DpmProviderLog.Information(methodName, "CancelPowerOn Exception: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// シナリオ実行中か判定
        /// </summary>
        /// <param name="manager">管理情報</param>
        /// <param name="machine">マシン情報</param>
        private bool IsExecutingScenario(Manager manager, Machine machine)
        {
            // Queries the target by MAC address and Uuid, without power status, and returns true
            // only for ClStatus DPM_CL_EXEC. A failed query or an exception returns false, and
            // Worker then skips the interrupt.
            string methodName = Utility.GetMethodName();
            try
            {
                // DPM API
                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

                // シナリオキャンセルのための情報取得
                DpmTgtData[] tgtDatas = new DpmTgtData[]{
                    new DpmTgtData()
                };
                string macAddress = Utility.GetMacAddress(machine);
                tgtDatas[0].MacAddress = macAddress;
                tgtDatas[0].Uuid = machine.Uuid.ToString();
                tgtDatas[0].GetPowerStatus = false;
                if (DpmLib.GetTgtData(manager.IpAddress.ToString(), tgtDatas) == false)
                {
                    DpmProviderLog.Error(methodName, "GetTgtData(" + macAddress + " err=" + tgtDatas[0].ErrMes);
                    return false;
                }
                DpmProviderLog.DpmTgtDatas(methodName, tgtDatas);
                bool bRet = (tgtDatas[0].ClStatus == DPM_CL_EXEC) ? true : false;
                return bRet;
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(methodName, ex);
            }
            return false;
        }

        /// <summary>
        /// シナリオ停止中か判定
        /// </summary>
        /// <param name="manager">管理情報</param>
        /// <param name="machine">マシン情報</param>
        private bool IsProcessingScenario(Manager manager, Machine machine)
        {
            // Same query as IsExecutingScenario, but it is also true while the scenario is
            // stopping (DPM_CL_STOP), so ScenarioInterrupt keeps polling until the stop has
            // finished. A failed query returns false, which ScenarioInterrupt treats as stopped.
            string methodName = Utility.GetMethodName();
            try
            {
                // DPM API
                WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

                // シナリオキャンセルのための情報取得
                DpmTgtData[] tgtDatas = new DpmTgtData[]{
                    new DpmTgtData()
                };
                string macAddress = Utility.GetMacAddress(machine);
                tgtDatas[0].MacAddress = macAddress;
                tgtDatas[0].Uuid = machine.Uuid.ToString();
                tgtDatas[0].GetPowerStatus = false;
                if (DpmLib.GetTgtData(manager.IpAddress.ToString(), tgtDatas) == false)
                {
                    DpmProviderLog.Error(methodName, "GetTgtData(" + macAddress + " err=" + tgtDatas[0].ErrMes);
                    return false;
                }
                DpmProviderLog.DpmTgtDatas(methodName, tgtDatas);
                if (tgtDatas[0].ClStatus == DPM_CL_EXEC || tgtDatas[0].ClStatus == DPM_CL_STOP)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(methodName, ex);
            }
            return false;
        }

        #endregion

        #region シナリオ実行

        /// <summary>
        /// Builds the package lists for software distribution, then assigns and executes the
        /// scenario for the single entry in tgt. The extended parameters are logged with a running
        /// index first.
        /// </summary>
        private void ExecuteScenario(WinlinuxDpmApi WinLib, string dpmServerPassword, DpmTgtSnr[] tgt)
        {
            Scenario scenario = TgtScenario;
            uint extendedParameterCount = 0;
            foreach (var pair in scenario.ExtendedParameters)
            {
                DpmProviderLog.Information(className, "[" + extendedParameterCount + "] Key[" + pair.Key + "],Value[" + pair.Value + "].");
                extendedParameterCount++;
            }

            // DPM権限取得
            using (new GetUpdatePrivilege(Manager))
            {

                #region	対象サーバ設定
                // 対象サーバ設定
                Utility.ErrorStatusClear(Manager, TgtMachine);
                // 追加パラメータをチェック。ソフトウェア配布以外は除く
                if (Utility.IsApplicationUpdate(scenario.Type))
                {
                    // Missing keys are only logged. TryGetValue leaves the strings null, which
                    // sends the run to the plain software-distribution branch below.
                    string scenarioPointString = string.Empty;
                    string scenarioTargetIdString = string.Empty;
                    if (!scenario.ExtendedParameters.TryGetValue(keyScenarioPoint, out scenarioPointString))
                    {
                        DpmProviderLog.Information(className, "ExecuteScenario: not found parameter[ScenarioPoint]");
                        // エラー
                        // fall through
                    }
                    if (!scenario.ExtendedParameters.TryGetValue(keyTargetId, out scenarioTargetIdString))
                    {
                        DpmProviderLog.Information(className, "ExecuteScenario: not found parameter[ScenarioSettingTabId]");
                        // エラー
                        // fall through
                    }

                    // pvmVariables and PropertyVariables must be filled before ProcessVariables
                    // runs on any package option in either branch.
                    PvmVariables pvmVariables = null;
                    ServerDefinition serverDefinition = null;
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        serverDefinition = Utility.GetServerDefinition(tran, TgtMachine);
                        pvmVariables = new PvmVariables(TgtMachine, TgtCustomProfile, TgtServerGroup, serverDefinition, TgtScenario);
                        this.pvmVariables = pvmVariables.GetPvmVariables(PvmVariables.VariableType.CommandOption);
                        PropertyVariables = Utility.GetCustomProperty(tran, TgtMachine, TgtServerGroup, serverDefinition);
                    }

                    if (scenarioPointString != null && scenarioPointString != string.Empty
                        && scenarioTargetIdString != null && scenarioTargetIdString != string.Empty)
                    {
                        // シナリオパック配布
                        ScenarioPoint point = (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), scenarioPointString);
                        // Enum.Parse and the Guid constructor throw on malformed values, which
                        // ends the run before anything is assigned.
                        Guid tid = new Guid(scenarioTargetIdString);
                        using (Transaction tran = Cmdb.Default.GetTransaction())
                        {
                            Dao.ScenarioImage dao = tran.GetDao<Dao.ScenarioImage>();
                            Dao.ScenarioRelation relationDao = tran.GetDao<Dao.ScenarioRelation>();
                            Dao.DeployImageRelation deployDao = tran.GetDao<Dao.DeployImageRelation>();
                            List<String> packageNameList = new List<string>();
                            List<String> packageOptionList = new List<string>();

                            foreach (DeployImageRelation deployImage in deployDao.Enumerate(tid, point, scenario)) //ID=ScenarioSettingTabId ポイント=ScenarioPoint
                            {
                                ScenarioImage scenarioImage = dao.Read(deployImage.ScenarioImageId);
                                packageNameList.Add(scenarioImage.Name);
                                packageOptionList.Add(ProcessVariables(deployImage.ExclusiveKey));
                            }

                            // Both arrays are filled only when at least one package was found.
                            // Otherwise the target keeps the lists that ConvertToDpmTgtSnr gave
                            // it.
                            if (packageNameList.Count > 0)
                            {
                                tgt[0].PkgNameList = new string[packageNameList.Count];
                                tgt[0].PkgOptionList = new string[packageNameList.Count];
                                packageNameList.CopyTo(tgt[0].PkgNameList);
                                packageOptionList.CopyTo(tgt[0].PkgOptionList);
                            }

                            ScenarioRelation scenarioRelation = relationDao.Read(scenario.Identifier, tid, point);// ID=ScenarioSettingTabId ポイント=ScenarioPoint
                            // notifyResult turns on only when ExclusiveKey is "true" in any letter
                            // case.
                            if (scenarioRelation.ExclusiveKey != null
                                && scenarioRelation.ExclusiveKey.ToUpper().Equals("TRUE"))
                            {
                                notifyResult = true;
                            }
                        }
                    }
                    else
                    {
                        // ソフトウェア配布
                        scenarioOption scenarioOption = GetPackageInformation(scenario);
                        if (scenarioOption.packageNameList.Count > 0)
                        {
                            tgt[0].PkgNameList = new string[scenarioOption.packageNameList.Count];
                            tgt[0].PkgOptionList = new string[scenarioOption.packageOptionList.Count];
                            scenarioOption.packageNameList.CopyTo(tgt[0].PkgNameList);
                            scenarioOption.packageOptionList.CopyTo(tgt[0].PkgOptionList);
                        }
                        // In this branch notifyResult follows the IsReflectResult parameter and is
                        // false when that parameter is absent.
                        notifyResult = scenarioOption.isReflect;
                    }
                }
                #endregion

                #region シナリオ実行
                // シナリオ対象のサーバ
                // シナリオ取得と対象サーバアサイン
                if (WinLib.AssignScenario(Manager.IpAddress.ToString(), dpmServerPassword, tgt) == false)
                {
                    // エラー
                    DpmProviderLog.Error(className, "ERROR AssignScenario:" + tgt[0].ErrMsg);

                    // An assign failure marks the server NotConnected only for connection-type
                    // error codes.
                    if (Utility.IsConnectedError(tgt[0].ErrCode))
                    {
                        Utility.UpdateDPMServerConnectionStatus(Manager, ConnectionStatus.NotConnected);
                    }

                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_ASSIGN_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name, tgt[0].ErrMsg));
                }

                // コールバック待ち
                callbackWait.Reset();

                //シナリオコールバックイベント登録
                WinlinuxDpmScenarioCallbackEvent.eventHandler += this.ScenarioHandler;

                // シナリオ実行
                if (WinLib.ExecScenario(Manager.IpAddress.ToString(), dpmServerPassword, tgt) == false)
                {
                    // エラー
                    DpmProviderLog.Error(className, "CALL ERROR ExecScenario:" + tgt[0].ErrMsg);
                    // シナリオ解放
                    ReleaseScenario();
                    // The reset and registration happen only after a successful assign and before
                    // ExecScenario, so the callback for this run cannot arrive unobserved. On an
                    // exec failure the assignment is released and the event set before throwing.
                    callbackWait.Set();
                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_SCENARIO_EXEC_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name, tgt[0].ErrMsg));
                }

                #endregion
            }

        }
        #endregion

        /// <summary>
        /// ScenarioType is a flag set: any of OperatingSystem, FileDeployment or SystemRestoration
        /// selects ExecScenarioTimeout, and everything else selects ExecLightScenarioTimeout. Both
        /// are seconds, and callers multiply them by 1000.
        /// </summary>
        private int GetTimeout(ScenarioType scenarioType)
        {
            bool isHeavy = (scenarioType & (ScenarioType.OperatingSystem |
                                            ScenarioType.FileDeployment |
                                            ScenarioType.SystemRestoration)) != 0;
            return isHeavy ? DpmProviderSetting.ExecScenarioTimeout : DpmProviderSetting.ExecLightScenarioTimeout;
        }

        // アクセサ
        public Machine Machine
        {
            get
            {
                return TgtMachine;
            }
        }

        public Scenario Scenario
        {
            get
            {
                return TgtScenario;
            }
        }

        public CustomProfile CustomProfile
        {
            get
            {
                return TgtCustomProfile;
            }
        }

        public ZenvoNor.Model.ServerGroup ServerGroup
        {
            get
            {
                return TgtServerGroup;
            }
        }

        public bool ResultAnalysisCompleted
        {
            get
            {
                return resultAnalysisCompleted;
            }
        }

        /// <summary>
        /// エージェント起動チェック
        /// </summary>
        public bool ActiveStarted
        {
            get
            {
                return activeStarted;
            }
            set
            {
                activeStarted = value;
            }
        }

        /// <summary>
        /// Deploys the scenario's single file to the target through FileOperation instead of
        /// running a scenario, using the same callback and wait as Worker. The destination and
        /// access rights come from a DeployFilePermission row. The defaults set first leave
        /// AccessSet false when no row applies.
        /// </summary>
        private void DeployFile(WinlinuxDpmApi WinLib, string dpmServerPassword)
        {
            //
            // ファイル配布用のパラメータを用意する。
            //
            DpmFileOperationInfo DeployFileOperation = new DpmFileOperationInfo();
            // The timeout on this path uses TgtScenario.Type, because no scenario data is read
            // from the server here.
            ScenarioType ScenarioType = TgtScenario.Type;
            DeployFileOperation.Upload = true;
            DeployFileOperation.Delete = true;
            DeployFileOperation.UploadReplace = true;
            DeployFileOperation.Os = 0;
            DeployFileOperation.AccessSet = false;
            DeployFileOperation.UserName = "";
            DeployFileOperation.AccessValue1 = 0;
            DeployFileOperation.AccessValue2 = 0;
            DeployFileOperation.FileSize = 0;
            DeployFileOperation.FileData = null;

            // 配布元(ソフトウェア配布シナリオと同じ、ファイル格納ディレクトリ(DPM側)に置いているファイルを指定)
            // ニーモニック文字列なので、プラットフォームによって変わる文字は何もとりあえず処理しない。
            string srcFilePath = TgtScenario.Path.Trim();
            // Example: " pkg\setup.bin " becomes "pkg/setup.bin".
            srcFilePath = srcFilePath.Replace('\\', '/');
            DpmProviderLog.Trace(className, "DeployFile:source=" + srcFilePath);

            // 配布先
            string destinationPath = "";
            string scenarioPointString = "";
            string scenarioTargetIdString = "";
            DeployFilePermission permission = null;
            ScenarioImage lastImage = Utility.GetLastScenarioImage(TgtScenario);
            // TryGetValue leaves the strings null when the keys are missing, which selects the
            // lookup by last image below.
            TgtScenario.ExtendedParameters.TryGetValue(keyScenarioPoint, out scenarioPointString);
            TgtScenario.ExtendedParameters.TryGetValue(keyTargetId, out scenarioTargetIdString);

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // 配布先と、配布先の権限をDB(1レコードの前提)から取ってくる
                // キー指定なし
                if (string.IsNullOrEmpty(scenarioPointString)
                    || string.IsNullOrEmpty(scenarioTargetIdString))
                {
                    DpmProviderLog.Trace(className, "DeployFile: not found parameter[DestinationPath]");
                    Dao.DeployFilePermission originalPermissionDao = tran.GetDao<Dao.DeployFilePermission>();
                    permission = originalPermissionDao.Read(lastImage);
                }
                else
                {
                    // キー指定あり
                    DpmProviderLog.Trace(className, string.Format("TargetId={0}, ScenarioPoint={1}", scenarioTargetIdString, scenarioPointString));

                    Dao.DeployFilePermission overridePermissionDao = tran.GetDao<Dao.DeployFilePermission>();
                    // With both keys present, the row for that tab, point and scenario wins. A
                    // missing row or an empty DeployPath falls back to the row for the scenario's
                    // last image.
                    permission = overridePermissionDao.Read(new Guid(scenarioTargetIdString), (ScenarioPoint)Enum.Parse(typeof(ScenarioPoint), scenarioPointString), TgtScenario.Identifier);
                    // とってこれなかったらScenarioData
                    if (permission == null
                        || string.IsNullOrEmpty(permission.DeployPath))
                    {
                        DpmProviderLog.Trace(className, "DeployFile: no DeployFilePermission, so get from ScenarioImage.");
                        permission = overridePermissionDao.Read(lastImage);
                    }
                }
            }

            if (permission != null)
            {
                destinationPath = permission.DeployPath;
            }

            // Example: "C:\data" becomes "C:/data/", and a missing path becomes "/".
            if (String.IsNullOrEmpty(destinationPath)) destinationPath = string.Empty;
            destinationPath = destinationPath.Trim();
            destinationPath = destinationPath.Replace('\\', '/');
            if (!destinationPath.EndsWith("/")) destinationPath += "/"; // apacheは末尾"/"を要求する。
            DpmProviderLog.Trace(className, "DeployFile: destination path is " + destinationPath);

            DeployFileOperation.Uuid = TgtMachine.Uuid.ToString();
            DeployFileOperation.MacAddress = Utility.GetMacAddress(TgtMachine);
            DeployFileOperation.SrcFilePath = srcFilePath;
            DeployFileOperation.DstPath = destinationPath;
            DeployFileOperation.Type = 0;
            DeployFileOperation.Compression = DpmProviderSetting.DeployFileCompressionFlag;
            DeployFileOperation.Replace = DpmProviderSetting.DeployFileReplaceFlag;
            DeployFileOperation.Encryption = DpmProviderSetting.DeployFileEncryptionFlag;
            DpmProviderLog.Trace(className, string.Format("Compression={0},Replace={1}, Encryption={2}", DeployFileOperation.Compression, DeployFileOperation.Replace, DeployFileOperation.Encryption));

            if (permission != null)
            {
                DpmProviderLog.Trace(className, "DeployFile: OS=" + permission.OperatingSystemType);
                DpmProviderLog.Trace(className, "DeployFile: FilePermission=" + permission.FilePermission);
                DpmProviderLog.Trace(className, "DeployFile: DirectoryPermission=" + permission.DirectoryPermission);
                DpmProviderLog.Trace(className, "DeployFile: OperationType=" + permission.OperationType);
                DpmProviderLog.Trace(className, "DeployFile: UserName=" + permission.UserName);

                // For Windows, each FilePermission flag present turns on the matching
                // DpmDeployFilePermission bit in AccessValue1. DirectoryPermission is not used for
                // Windows.
                if (permission.OperatingSystemType == OperatingSystemType.Windows)
                {
                    DeployFileOperation.AccessSet = true;
                    DeployFileOperation.Os = (uint)DpmDeployFileTarget.Windows;
                    DeployFileOperation.UserName = permission.UserName;
                    if ((permission.FilePermission & (int)FilePermission.FullControl) == (int)FilePermission.FullControl)
                    {
                        DeployFileOperation.AccessValue1 |= (uint)DpmDeployFilePermission.FullControl;
                    }
                    if ((permission.FilePermission & (int)FilePermission.Modify) == (int)FilePermission.Modify)
                    {
                        DeployFileOperation.AccessValue1 |= (uint)DpmDeployFilePermission.Modify;
                    }
                    if ((permission.FilePermission & (int)FilePermission.ReadAndExecute) == (int)FilePermission.ReadAndExecute)
                    {
                        DeployFileOperation.AccessValue1 |= (uint)DpmDeployFilePermission.ReadAndExecute;
                    }
                    if ((permission.FilePermission & (int)FilePermission.Read) == (int)FilePermission.Read)
                    {
                        DeployFileOperation.AccessValue1 |= (uint)DpmDeployFilePermission.Read;
                    }
                    if ((permission.FilePermission & (int)FilePermission.Write) == (int)FilePermission.Write)
                    {
                        DeployFileOperation.AccessValue1 |= (uint)DpmDeployFilePermission.Write;
                    }
                }
                else if (permission.OperatingSystemType == OperatingSystemType.Linux)
                {
                    // Linux takes directory and file rights separately through convertPermission.
                    // Any other OS leaves AccessSet false and Os at 0.
                    DeployFileOperation.AccessSet = true;
                    DeployFileOperation.Os = (uint)DpmDeployFileTarget.Linux;
                    DeployFileOperation.AccessValue1 = convertPermission(permission.DirectoryPermission);
                    DeployFileOperation.AccessValue2 = convertPermission(permission.FilePermission);
                }
                DpmProviderLog.Trace(className, "DeployFile: Os=" + DeployFileOperation.Os);
                DpmProviderLog.Trace(className, "DeployFile: AccessSet=" + DeployFileOperation.AccessSet);
                DpmProviderLog.Trace(className, "DeployFile: AccessValue1=" + DeployFileOperation.AccessValue1);
                DpmProviderLog.Trace(className, "DeployFile: AccessValue2=" + DeployFileOperation.AccessValue2);
            }

            base.ProgressPercentage = 30;

            using (new GetUpdatePrivilege(Manager))
            {
                Utility.ErrorStatusClear(Manager, TgtMachine);
                // The reset and registration come before FileOperation so that the completion
                // callback is caught. A failed call sets the event before throwing.
                callbackWait.Reset();

                //シナリオコールバックイベント登録
                WinlinuxDpmScenarioCallbackEvent.eventHandler += this.ScenarioHandler;

                if (WinLib.FileOperation(Manager.IpAddress.ToString(), dpmServerPassword, DeployFileOperation) == false)
                {
                    // エラー
                    DpmProviderLog.Error(className, "CALL ERROR FileOperation(" + DeployFileOperation.ErrCode + "):" + DeployFileOperation.ErrMsg);
                    callbackWait.Set();
                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_DEPLOYFILE_EXEC_ERR,
                                                                Utility.GetServerName(TgtMachine.Name),
                                                                TgtScenario.Name,
                                                                DeployFileOperation.ErrMsg));
                }
            }

            base.ProgressPercentage = 80;

            // パワーON中継し、コールバック待ち
            PowerOn(TgtMachine);

            base.ProgressPercentage = 90;
            // A timeout only produces a message. result then stays false, and the throw below
            // carries DpmErrMes, still empty without a callback.
            int timeout = GetTimeout(ScenarioType);
            if (!callbackWait.WaitOne(timeout * 1000, false))
            {
                DpmProviderLog.Warning(className, "FileOperationTimeout : " + timeout);
                NotifyMessage(EventHistoryLevel.Error, Resources.PVM_DPM_SCENARIO_EXEC_TIMEOUT,
                    Utility.GetServerName(TgtMachine.Name),
                    TgtScenario.Name);
            }

            base.ProgressPercentage = RESULT_ANALYSIS_PHASE;

            if (result == false)
            {
                throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_DEPLOYFILE_EXEC_ERR, Utility.GetServerName(TgtMachine.Name), TgtScenario.Name, DpmErrMes));
            }

        }

        /// <summary>
        /// Parses the packed result text into one entry per package. Records are split on
        /// pacDelimiter and fields on resDelimiter, in the order name, exit code, standard output,
        /// standard error. packageResult is cleared on non-empty input and set again by any record
        /// whose exit code parses as 0.
        /// </summary>
        private List<commandResult> AnalyzeCommandResult(string cmdResult)
        {

            string methodName = Utility.GetMethodName();
            List<commandResult> retResult = new List<commandResult>();

            // Null or empty input returns an empty list and leaves packageResult as it was.
            if (cmdResult == null || cmdResult == "")
            {
                DpmProviderLog.Trace(methodName, "Result is none. Skip analyze.");
                return retResult;
            }

            packageResult = false;

            string[] resultList = cmdResult.Split(pacDelimiter);
            foreach (string result in resultList)
            {
                string[] process = result.Split(resDelimiter);

                if (process.Length == 0)
                {
                    continue;
                }

                // テスト出力
                int i = 0;
                foreach (string crawl in process)
                {
                    DpmProviderLog.Trace(methodName, string.Format("[{0}]:{1}", i, crawl));
                    i++;
                }

                commandResult resultTemp = new commandResult();
                string exitCodeString = "";
                // A missing or non-numeric exit code gives -1 and an empty exitCodeString.
                // Example: the fields pkgA, 0 and done give exitCode 0, package "package=[pkgA]"
                // and outputs built from "0", "done" and "".
                if (process.Length >= 2
                && int.TryParse(process[1], out resultTemp.exitCode))
                {
                    // 正常終了
                    if (resultTemp.exitCode == 0)
                    {
                        packageResult = true;
                    }

                    exitCodeString = process[1];
                }
                else
                {
                    resultTemp.exitCode = -1;
                }

                string stdOutString = "";
                string stdErrString = "";

                if (process.Length >= 3)
                {
                    stdOutString = process[2];
                }

                if (process.Length >= 4)
                {
                    stdErrString = process[3];
                }

                resultTemp.package = "package=[" + process[0] + "]";
                resultTemp.outputs = Utility.CreateOperationalLog(exitCodeString, stdOutString, stdErrString);
                // リストへ格納
                retResult.Add(resultTemp);

                DpmProviderLog.Trace(methodName, string.Format("package={0}, result={1}", resultTemp.package, resultTemp.outputs));
            }

            DpmProviderLog.Trace(methodName, string.Format("command result={0}", packageResult));
            return retResult;
        }

        /// <summary>
        /// Holds one parsed package record for the messages Worker emits.
        /// </summary>
        private class commandResult
        {
            internal int exitCode;
            internal string package;
            internal string outputs;

            public commandResult()
            {

            }
        }

        /// <summary>
        /// Used for software distribution without ScenarioPoint and tab id. Packages are collected
        /// only when IsReflectResult is present: each image of the scenario whose name is also an
        /// extended-parameter key is added, with that key's value as its option after variable
        /// substitution. Otherwise both lists stay empty. bool.Parse throws on any value other than
        /// true or false.
        /// </summary>
        private scenarioOption GetPackageInformation(Scenario scenario)
        {
            string methodName = Utility.GetMethodName();
            scenarioOption scenarioOption = new scenarioOption();
            scenarioOption.isReflect = false;
            scenarioOption.packageNameList = new List<string>();
            scenarioOption.packageOptionList = new List<string>();
            string isReflect = "";

            if (scenario.ExtendedParameters.TryGetValue(keyIsReflect, out isReflect))
            {
                DpmProviderLog.Trace(methodName, string.Format("Distribute software({0}) with option.", scenario.Name));

                scenarioOption.isReflect = bool.Parse(isReflect);
                DpmProviderLog.Trace(methodName, string.Format("Flag:IsReflectResult={0}.", isReflect));

                // ソフトウェア配布のパッケージ情報を取得
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    Dao.ScenarioImage dao = trans.GetDao<Dao.ScenarioImage>();
                    foreach (ScenarioImage image in dao.Enumerate(scenario))
                    {
                        string exclusiveKey = "";
                        if (scenario.ExtendedParameters.TryGetValue(image.Name, out exclusiveKey))
                        {
                            scenarioOption.packageNameList.Add(image.Name);
                            scenarioOption.packageOptionList.Add(ProcessVariables(exclusiveKey));
                            DpmProviderLog.Trace(methodName, string.Format("Distribute software package={0},option={1}.", image.Name, exclusiveKey));
                        }
                    }
                }
            }
            return scenarioOption;
        }

        /// <summary>
        /// Polls GetAgentStatus once a second for up to WaitForAgentStarted seconds. A timeout is
        /// only logged and the run continues, while a failed status query throws out of Worker.
        /// </summary>
        private void WaitForAgentStart()
        {
            string methodName = Utility.GetMethodName();

            if (!activeStarted)
            {
                DpmProviderLog.Trace(methodName, "Skip check DPM Client.");
                return;
            }

            DpmProviderLog.Trace(methodName, "Now check DPM Client.");

            if (!GetAgentStatus())
            {
                DpmProviderLog.Trace(methodName, "Wating for DPM Client starting.");

                // Masking with int.MaxValue keeps the tick count non-negative. The loop always
                // runs at least once, because elapsedms starts at 0.
                int start = Environment.TickCount & int.MaxValue;
                int elapsedms = 0;
                int timeoutms = DpmProviderSetting.WaitForAgentStarted * 1000;
                // Example: a WaitForAgentStarted of 30 gives 30000 ms, and the loop ends early as
                // soon as a poll reports the agent running.
                while (timeoutms > (elapsedms - start))
                {
                    if (!GetAgentStatus())
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        DpmProviderLog.Trace(methodName, "DPM Client checked. Now start Scenario.");
                        break;
                    }

                    elapsedms = Environment.TickCount & int.MaxValue;
                }

                if (timeoutms <= (elapsedms - start))
                {
                    DpmProviderLog.Warning(methodName
                            , string.Format("AgentStatus Check Timeout({0}) on Machine({1}) before Scenario({2}) start"
                            , timeoutms
                            , Utility.GetServerName(TgtMachine.Name)
                            , TgtScenario.Name));
                    return;
                }
            }
            else
            {
                DpmProviderLog.Trace(methodName, "DPM Client is running.");
            }
        }

        /// <summary>
        /// Same target query as the status checks, but with GetAgentStatus set, returning the
        /// reported agent state. Unlike those checks, a failed query throws OperationException.
        /// </summary>
        private bool GetAgentStatus()
        {
            string methodName = Utility.GetMethodName();

            // DPM API
            WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();

            // シナリオキャンセルのための情報取得
            DpmTgtData[] tgtDatas = new DpmTgtData[]{
                new DpmTgtData()
            };
            string macAddress = Utility.GetMacAddress(TgtMachine);
            tgtDatas[0].MacAddress = macAddress;
            tgtDatas[0].Uuid = TgtMachine.Uuid.ToString();
            tgtDatas[0].GetPowerStatus = false;
            tgtDatas[0].GetAgentStatus = true;
            if (DpmLib.GetTgtData(Manager.IpAddress.ToString(), tgtDatas) == false)
            {
                DpmProviderLog.Error(methodName, "GetTgtData(" + macAddress + " err=" + tgtDatas[0].ErrMes + ")");
                throw new OperationException(string.Format(Resources.PVM_DPM_SCENARIO_EXEC_ERR,
                                                        Utility.GetServerName(TgtMachine.Name),
                                                        TgtScenario.Name,
                                                        tgtDatas[0].ErrMes));
            }

            return tgtDatas[0].AgentStatus;
        }

        /// <summary>
        /// Same bounded polling as WaitForAgentStart, every 3 s for up to
        /// WaitForPowerOffAfterScenario seconds, ending early once IsPowerOffStatus is true. A
        /// timeout only logs a warning.
        /// </summary>
        private void WaitForPowerOffAfterScenario()
        {
            string methodName = Utility.GetMethodName();

            DpmProviderLog.Trace(methodName, "Check Power Status.");

            if (!IsPowerOffStatus())
            {
                DpmProviderLog.Trace(methodName, "Waiting for power off");

                int start = Environment.TickCount & int.MaxValue;
                int elapsedms = 0;
                int timeoutms = DpmProviderSetting.WaitForPowerOffAfterScenario * 1000;
                while (timeoutms > (elapsedms - start))
                {
                    if (!IsPowerOffStatus())
                    {
                        Thread.Sleep(3000);
                    }
                    else
                    {
                        DpmProviderLog.Trace(methodName, "Now power off");
                        break;
                    }

                    elapsedms = Environment.TickCount & int.MaxValue;
                }

                if (timeoutms <= (elapsedms - start))
                {
                    DpmProviderLog.Warning(methodName
                            , string.Format("PowerStatus Check Timeout({0}) on Machine({1}) after Scenario({2}) start"
                            , timeoutms
                            , Utility.GetServerName(TgtMachine.Name)
                            , TgtScenario.Name));
                    return;
                }
            }
            else
            {
                DpmProviderLog.Trace(methodName, "Already Power Off");
            }
        }

        /// <summary>
        /// Returns true when no power-status operation exists, when any query throws, or as soon as
        /// a non-Topology operation gives a completed, error-free Off reading. It returns false
        /// when none of them reports Off.
        /// </summary>
        private bool IsPowerOffStatus()
        {
            string methodName = Utility.GetMethodName();
            IGetPowerStatus[] operationList = OperationFactory.GetPowerStatus(TgtMachine);
            if (operationList == null || operationList.Length == 0)
            {
                DpmProviderLog.Trace(methodName, "Not found operation.");
                return true;
            }

            foreach (IGetPowerStatus operation in operationList)
            {
                if (operation.Manager.Type != ManagerType.Topology)
                {
                    try
                    {
                        operation.Invoke();
                        operation.WaitAsync();
                    }
                    catch (Exception ex)
                    {
                        // 失敗してもおｋ
                        DpmProviderLog.Error(methodName, string.Format("GetPowerStatus Error Message:{0}", ex.Message));
                        DpmProviderLog.Error(methodName, string.Format("GetPowerStatus Error Trace:{0}", ex.StackTrace));
                        return true;
                    }

                    if (operation.Completed
                        && operation.Exception == null
                        && PowerStatus.Off == operation.PowerStatus)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 操作指示変数置き換え
        /// </summary>
        /// <param name="option">操作指示変数</param>
        /// <returns>変数置き換え後の操作指示変数</returns>
        private string ProcessVariables(string option)
        {
            // Substitutes every command-option variable by its bare key, then every custom
            // property as $key. A null option is returned unchanged, and PropertyVariables must
            // already be filled by ExecuteScenario.
            if (option != null)
            {
                // 操作指示変数のプロセス置き換え
                foreach (KeyValuePair<string, string> variable in pvmVariables)
                {
                    option = ReplaceVariables(option, variable.Key, variable.Value);
                }
                foreach (KeyValuePair<string, string> variable in PropertyVariables)
                {
                    option = ReplaceVariables(option, "$" + variable.Key, variable.Value);
                }
            }
            return option;
        }

        /// <summary>
        /// 操作指示変数置き換え
        /// </summary>
        /// <param name="option">PVM変数置き換え前の操作指示変数</param>
        /// <param name="key">PVM変数名</param>
        /// <param name="value">PVM変数値</param>
        /// <returns>変数置き換え後の操作指示変数</returns>
        private string ReplaceVariables(string option, string key, string value)
        {
            // Replaces each case-insensitive match of key with value, scanning left to right from
            // just past each replacement, so a value that contains the key is not expanded again.
            // A match preceded by a backslash loses the backslash and stays literal. Example: "a
            // $X b" with $X=1 gives "a 1 b", and "\$X" gives "$X".
            string methodName = Utility.GetMethodName();
            int working = 0;
            int checkPos = 0;

            DpmProviderLog.Trace(methodName,
                                 string.Format("command option : before = {0} ", option));

            if (option != null && key != null && value != null)
            {
                working = option.IndexOf(key, StringComparison.CurrentCultureIgnoreCase);
                while (working >= 0)
                {
                    string beforeKey;
                    string afterKey;
                    if (working == 0)
                    {
                        // 先頭
                        afterKey = option.Substring(key.Length,
                                                    (option.Length - key.Length));
                        option = value + afterKey;
                        checkPos = value.Length;
                    }
                    else if (option[working - 1] == '\\')
                    {
                        // 直前の文字がエスケープ文字
                        beforeKey = option.Substring(0, working - 1);
                        afterKey = option.Substring(working,
                                                    (option.Length - working));
                        option = beforeKey + afterKey;
                        // checkPos skips the literal key, shifted left by the removed backslash.
                        // The guard below stops the loop before IndexOf gets a start index past
                        // the end of the string, which would throw.
                        checkPos = working + key.Length - 1;
                    }
                    else
                    {
                        beforeKey = option.Substring(0, working);
                        afterKey = option.Substring(
                                            (working + key.Length),
                                            (option.Length - working - key.Length));
                        option = beforeKey + value + afterKey;
                        checkPos = working + value.Length;
                    }

                    if (checkPos > option.Length)
                    {
                        break;
                    }

                    working = option.IndexOf(key,
                                             checkPos,
                                             StringComparison.CurrentCultureIgnoreCase);
                }
            }

            DpmProviderLog.Trace(methodName,
                                 string.Format("command option : after = {0} ", option));

            return option;
        }
        /// <summary>
        /// Result of GetPackageInformation: parallel name and option lists, plus the reflect flag
        /// that becomes notifyResult.
        /// </summary>
        private class scenarioOption
        {
            internal bool isReflect;
            internal List<String> packageNameList;
            internal List<String> packageOptionList;

            public scenarioOption()
            {

            }
        }

        /// <summary>
        /// Values sent as DpmFileOperationInfo.Os. DeployFile leaves Os at 0 when neither Windows
        /// nor Linux rights apply.
        /// </summary>
        enum DpmDeployFileTarget
        {
            Windows = 1, // プラットフォームによらない数値
            Linux = 2, // プラットフォームによらない数値
        }

        /// <summary>
        /// Bit flags ORed into AccessValue1 for Windows targets.
        /// </summary>
        enum DpmDeployFilePermission
        {
            None = 0,
            FullControl = 1,
            Modify = 2,
            ReadAndExecute = 4,
            Read = 8,
            Write = 0x10,
        }

        /// <summary>
        /// パーミッションの小文字表記に対応した。
        /// </summary>
        /// <param name="value">パーミッション値</param>
        /// <returns></returns>
        uint convertPermission(int value)
        {
            // Packs three groups of rights into a Unix-style mode. value is shifted right by 16, 8
            // and 0, each group is masked with rwmask, and the groups are placed at shifts 6, 3
            // and 0. Example: if the masked groups are 7, 5 and 5, the result is (7<<6)|(5<<3)|5 =
            // 493, octal 755.
            uint retval;
            int dispatch = 0;
            int imple = 0;
            int other = 0;

            const int rwmask = (int)(FilePermission.ReadAndExecute |
                                     FilePermission.Read |
                                     FilePermission.Write |
                                     FilePermission.Modify);
            dispatch = (value >> 16) & rwmask;
            imple = (value >> 8) & rwmask;
            other = value & rwmask;
            retval = (uint)((dispatch << 6) | (imple << 3) | other);

            return retval;
        }
        private void updateBackupImageInfo()
        {
            // Records the image named by the callback after a backup. It reads every backup-area
            // image from the server and finds the one with that name. It then either updates the
            // stored record with the same Path or creates a new record under the built-in
            // scenario. A failed list read is only a warning, and an image missing from the list
            // returns without committing.
            string methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            // バックアップイメージの情報を更新する。
            WinlinuxDpmApi DpmLib = new WinlinuxDpmApi();
            DpmImageInfo[] imageInfo = null;
            uint errorCode = 0;
            string errorMessage = "";

            if (!DpmLib.GetImageList(Manager.IpAddress.ToString(), (int)DpmImageType.BackupArea, (int)DpmImageFormat.All, ref imageInfo, ref errorCode, ref errorMessage))
            {
                // イメージ情報が取得できなくても処理は継続する。
                DpmProviderLog.Warning(methodName, string.Format("Failed to get backup image information after execute backup.:ErrCode={0},ErrMsg={1}", errorCode, errorMessage));

            }
            else
            {
                DpmProviderLog.Trace(methodName, "Register backup image.");
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    Dao.ScenarioImage scenarioImageDao = tran.GetDao<Dao.ScenarioImage>();
                    Scenario scenario = Utility.GetBuiltinScenario(Manager, tran);

                    ScenarioImage lastImage = Utility.GetLastScenarioImage(scenario);

                    // Example: a last image of generation 3 gives the new record generation 4.
                    // With no last image, the first record gets generation 1.
                    int generationNumber = 0;
                    if (lastImage != null)
                    {
                        generationNumber = lastImage.GenerationNumber;
                    }

                    ScenarioImage backupImage = null;
                    string description = "";
                    TgtScenario.ExtendedParameters.TryGetValue("BackupDescription", out description);

                    // DPMから取得したイメージから指定したイメージを取得
                    foreach (DpmImageInfo info in imageInfo)
                    {
                        if (info.ImageName == backupImageName)
                        {
                            backupImage = Utility.ConvertDpmImageInfoToScenarioImage(info,Utility.GetManagerName(Manager));
                            backupImage.ScenarioId = scenario.Identifier;
                            break;
                        }
                    }

                    if (backupImage == null)
                    {
                        DpmProviderLog.Trace(methodName, string.Format("Backup Image({0}) not found in DPM.", backupImageName));
                        return;
                    }

                    // シナリオ側のイメージバックアップイメージから指定したイメージを探索
                    ScenarioImage updateImage = null;
                    foreach (ScenarioImage backupScenarioImage in Utility.EnumerateBackupImage(Manager, tran))
                    {
                        if (backupScenarioImage.Path == backupImage.Path)
                        {
                            updateImage = backupScenarioImage;
                            break;
                        }
                    }

                    if (updateImage != null)
                    {
                        // システムの同名イメージが存在する場合は作成作成日時、バックアップイメージタイプをアップデートする。
                        DpmProviderLog.Trace(methodName, "Update backup image to DB.");
                        updateImage.CreateTime = backupImage.CreateTime;
                        updateImage.BackupImageType = backupImage.BackupImageType;
                        // A BackupDescription parameter always wins. Otherwise an existing
                        // description is kept, and only an empty one gets the default text.
                        if (!string.IsNullOrEmpty(description))
                        {
                            updateImage.Description = description;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(updateImage.Description))
                            {
                                updateImage.Description = string.Format(Resources.PVM_DPM_BACKUP_DESCRIPTION, TgtMachine.Name);
                            }
                        }

                        scenarioImageDao.Update(updateImage);
                    }
                    else
                    {
                        DpmProviderLog.Trace(methodName, "Add backup image to DB.");
                        // 存在しない場合はシナリオイメージ、および、シナリオの更新を行う。
                        generationNumber++; // 世代をインクリメント
                        backupImage.GenerationNumber = generationNumber;

                        if (!string.IsNullOrEmpty(description))
                        {
                            backupImage.Description = description;
                        }
                        else
                        {
                            backupImage.Description = string.Format(Resources.PVM_DPM_BACKUP_DESCRIPTION, TgtMachine.Name);
                        }
                        scenarioImageDao.Create(backupImage);
                        // The built-in scenario's ScenarioImageId is set to the new record and
                        // saved in the same transaction.
                        scenario.ScenarioImageId = backupImage.Identifier;
                        Dao.Scenario scenarioDao = tran.GetDao<Dao.Scenario>();
                        scenarioDao.Update(scenario);
                    }
                    // The commit covers both the image and the scenario updates. The early return
                    // above leaves the transaction uncommitted.
                    tran.Commit();
                }
            }
            DpmProviderLog.End(methodName);
        }
    }
}
