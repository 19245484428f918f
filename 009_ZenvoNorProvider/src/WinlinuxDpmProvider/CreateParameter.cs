/*
 * Builds the parameter file that DPM hands to a client when it starts, for one target machine.
 * Worker normalizes the custom profile and rejects unusable OS types. When an answer file path is
 * set, it forwards the file's content through SendSysprepData and stops. Otherwise it tries up to
 * three ways to create the file: keyed by the source machine's MAC address, keyed by a scenario
 * name that GetScenarioName derives from the source machine's restore scenario, and from a
 * template. Windows 95, 98/Me and NT workstation types use Windows prep data; every other accepted
 * type takes the Linux path.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO;
using System.Diagnostics;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.ConfigurationManagement;
using System.Runtime.Remoting.Contexts;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    /// <summary>
    /// DPMからクライアントが起動するときに読み込まれる
    /// パラメータファイルを制御するオブジェクトを操るクラス
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(false)]
    class CreateParameter : OperationBase, ICreateParameter
    {
        /// <summary>
        /// Used as the source name in every log call of this class.
        /// </summary>
        private const string MethodName = "Win.CreateParameter";
        private const string OwnerName = "WinlinuxDpmProvider";

        /// <summary>
        /// ターゲットマシンを取得する
        /// </summary>
        private Machine TgtMachine;

        /// <summary>
        /// ソースマシンを取得する
        /// </summary>
        private Machine SrcMachine;

        /// <summary>
        /// カスタムプロファイルを取得する
        /// </summary>
        private CustomProfile TgtCustomProfile;

        /// <summary>
        /// リストアシナリオを取得する
        /// </summary>
        private Model.Scenario TgtScenario;

        /// <summary>
        /// 引数付きのコンストラクタ
        /// </summary>
        /// <param name="manager">マネージャ構成情報</param>
        /// <param name="target">ターゲットマシン情報</param>
        /// <param name="source">ソースマシン情報</param>
        /// <param name="customProfile">カスタムプロファイル情報</param>
        public CreateParameter(Manager manager, Machine target, Machine source, CustomProfile customProfile)
            : base(manager, true)
        {
            // The constructor checks none of its arguments. SrcMachine may be null: Worker then
            // has no source MAC, so the MAC attempt is skipped, and GetScenarioName returns null,
            // so the scenario attempt is skipped too.
            this.TgtMachine = target;
            this.SrcMachine = source;
            this.TgtCustomProfile = customProfile;
        }

        /// <summary>
        /// 操作の実装
        /// </summary>
        protected override void Worker()
        {
            try
            {
                DpmProviderLog.Begin(CreateParameter.MethodName);
                DpmProviderLog.Manager(CreateParameter.MethodName, this.Manager);
                DpmProviderLog.Trace(CreateParameter.MethodName, string.Concat("IN Source Machine Name:", Utility.GetServerName(this.SrcMachine)));

                WinlinuxDpmApi dpm = new WinlinuxDpmApi();
                // Each failed attempt overwrites this text. If no file is created, the message of
                // the last failed attempt becomes the OperationException text.
                string errorMessage = "";
                // Set when there is no source MAC or when DPM reports error code 7558. This
                // enables the template attempt.
                bool isMachineNotFound = false;

                // The initialized profile replaces the field, so the CustomProfile property
                // returns it once Worker has run.
                TgtCustomProfile = Utility.InitializeCustomProfile(TgtCustomProfile);

                string scenarioName;
                OperatingSystemType osType = Utility.GetOsType(this.TgtCustomProfile);
                DpmProviderLog.Trace(CreateParameter.MethodName, string.Concat("OSType:",osType));
                // Other throws ArgumentException and Undefined throws OperationException with the
                // not-configured message. Both checks run before CheckParameters.
                if (osType == OperatingSystemType.Other)
                {
                    throw new System.ArgumentException(string.Concat("Invalid OperatingSystemType :", osType));
                }
                else if (osType == OperatingSystemType.Undefined)
                {
                    throw new OperationException(Resources.PVM_DPM_OSTYPE_NOT_CONFIGURED);
                }

                Utility.CheckParameters(this.TgtCustomProfile);

                // Progress is set to 30 after validation. The 80 mark below is reached only on the
                // prep-file path.
                this.ProgressPercentage = 30;

                // sysprep指定時はsysprepデータをDPMに送信する
                if (!string.IsNullOrEmpty(this.TgtCustomProfile.OsCustomSetting.AnsFilePath))
                {
                    // A successful send returns at once: no prep file is created, progress stays
                    // at 30 and no end entry is logged. A SysprepFileException (wrong extension,
                    // or empty or unreadable content) is only notified, and execution falls
                    // through to the prep-file attempts. Other exceptions go to the outer catch.
                    try
                    {
                        CreateParameter.SendSysprepData(this.TgtCustomProfile, this.Manager, this.TgtMachine);
                        return;
                    }
                    catch (SysprepFileException e)
                    {
                        this.NotifyMessage(EventHistoryLevel.Off, e.Message);
                    }
                }

                // The target's MAC goes into the prep data. The source machine's MAC, below, is
                // the key under which DPM stores the file.
                string macAddress = Utility.GetMacAddress(this.TgtMachine);
                string sMACUnderstrake = null;

                if (SrcMachine != null)
                {
                    sMACUnderstrake = Utility.GetMacAddress(this.SrcMachine);
                    if (sMACUnderstrake != null)
                    {
                        // The MAC is normalized to DPM's form, for example 00:1A:2B:3C:4D:5E
                        // becomes 00-1a-2b-3c-4d-5e.
                        sMACUnderstrake = sMACUnderstrake.ToLower().Replace(':', '-');
                    }
                }
                bool isCreatedPrepfile = false;

                #region Windwos用のパタメータの作成
                // Windowsクライアントの情報を作成する
                if (osType == OperatingSystemType.Windows95 ||
                    osType == OperatingSystemType.Windows98Me ||
                    osType == OperatingSystemType.WindowsNtAsWs)
                {
                    // Error details are read from element 0 after each failed call, so this array
                    // must hold at least one element.
                    DpmPrepCompData[] windowsPrepData = Utility.GetWindowsPrepData(this.TgtMachine, TgtCustomProfile, macAddress);

                    // A null source MAC skips the call through short-circuit evaluation and goes
                    // straight to the fallbacks.
                    if (sMACUnderstrake != null && dpm.CreatePrepFile(this.Manager.IpAddress.ToString(), sMACUnderstrake, false, false, windowsPrepData))
                    {
                        isCreatedPrepfile = true;
                        DpmProviderLog.Information(CreateParameter.MethodName, "Parameter File created with MAC:" + sMACUnderstrake);
                    }
                    else
                    {
                        string dpmErrMsg = (windowsPrepData[0].ErrMsg == null)
                            ? "" : windowsPrepData[0].ErrMsg;

                        DpmProviderLog.Warning(CreateParameter.MethodName, "Creating parameter file with MAC failed:" + dpmErrMsg);
                        errorMessage = string.Format(
                            Resources.PVM_DPM_CREATEPARAM_WITH_MAC_ERR,
                            Utility.GetServerName(SrcMachine),
                            (sMACUnderstrake == null) ? "null" : sMACUnderstrake,
                            "Windows",
                            dpmErrMsg);

                        // メッセージ通知メソッドの呼び出し
                        this.NotifyMessage(EventHistoryLevel.MessageEvent, Resources.PVM_DPM_CREATEPARAM_RETRY,
                            Utility.GetServerName(this.SrcMachine), "Windows");

                        // Either condition enables the template attempt further down. The scenario
                        // attempt runs in any case.
                        if (sMACUnderstrake == null
                            || windowsPrepData[0].ErrCode == 7558)
                        {
                            isMachineNotFound = true;
                        }

                        // An empty or null name skips the scenario attempt.
                        scenarioName = this.GetScenarioName(sMACUnderstrake);
                        if (!string.IsNullOrEmpty(scenarioName))
                        {
                            // The scenario attempt passes the scenario name with the first flag
                            // set. The MAC attempt sets neither flag, and the template attempt
                            // passes an empty key with the second flag set.
                            if (dpm.CreatePrepFile(this.Manager.IpAddress.ToString(), scenarioName, true, false, windowsPrepData))
                            {
                                isCreatedPrepfile = true;
                                DpmProviderLog.Information(CreateParameter.MethodName, "Parameter File created with Scenario:" + this.TgtScenario.Name);
                            }
                            else
                            {
                                DpmProviderLog.Error(CreateParameter.MethodName, "Creating parameter file with Scenario failed:" + windowsPrepData[0].ErrMsg);
                                errorMessage = string.Format(
                                    Resources.PVM_DPM_CREATEPARAM_WITH_SCENARIO_ERR,
                                    Utility.GetServerName(SrcMachine),
                                    (sMACUnderstrake == null) ? "null" : sMACUnderstrake,
                                    (this.TgtCustomProfile.OsCustomSetting.HostName == null) ? "null" : this.TgtCustomProfile.OsCustomSetting.HostName,
                                    (windowsPrepData[0].ErrMsg == null) ? "null" : windowsPrepData[0].ErrMsg);


                            }
                        }

                        // A code of zero suppresses the Windows template attempt even when the
                        // machine was not found.
                        int osTypeForDpm = Utility.GetOsCode(TgtCustomProfile);
                        if (!(isCreatedPrepfile) && isMachineNotFound && osTypeForDpm != 0)
                        {
                            // The DPM-form code string is parsed with Convert.ToInt32, which
                            // throws FormatException on non-numeric text. It then overwrites
                            // OsType in element 0 before the template call.
                            string osTypeDigitKeta4 = OsNames.ExchangeOsCode(osTypeForDpm, "dpm");

                            windowsPrepData[0].OsType = (System.UInt32)System.Convert.ToInt32(osTypeDigitKeta4);
                            if (dpm.CreatePrepFile(this.Manager.IpAddress.ToString(), "", false, true, windowsPrepData))
                            {
                                isCreatedPrepfile = true;

                                DpmProviderLog.Information(CreateParameter.MethodName,
                                    string.Concat("Parameter File created by Template:", OsNames.GetOsNameByCode(osTypeForDpm)) ?? osTypeForDpm.ToString());
                            }
                            else
                            {
                                DpmProviderLog.Error(CreateParameter.MethodName, "Creating parameter file by Template failed:" + windowsPrepData[0].ErrMsg);
                                errorMessage = string.Format(
                                    Resources.PVM_DPM_CREATEPARAM_WITH_TEMPLATE_ERR,
                                    windowsPrepData[0].ErrMsg);


                            }
                        }
                    }
                }
                #endregion
                #region 内部状態の確認、Linux系OSの処理
                // Linuxクライアントの情報を作成する
                else
                {
                    // Linux prep data follows the same three-step order. Element 0 supplies the
                    // error code and message here as well.
                    DpmPrepLinuxData[] linuxPrepData = Utility.GetLinuxPrepData(this.TgtMachine, this.TgtCustomProfile, macAddress);

                    if (sMACUnderstrake != null && dpm.CreateLinuxPrepFile(this.Manager.IpAddress.ToString(), sMACUnderstrake, false, false, linuxPrepData))
                    {
                        isCreatedPrepfile = true;
                        DpmProviderLog.Information(CreateParameter.MethodName, "Parameter File created with MAC:" + sMACUnderstrake);
                    }
                    else
                    {
                        string dpmErrMsg = (linuxPrepData[0].ErrMes == null)
                            ? "" : linuxPrepData[0].ErrMes;

                        DpmProviderLog.Warning(CreateParameter.MethodName, "Creating parameter file with MAC failed:" + dpmErrMsg);
                        errorMessage = string.Format(
                            Resources.PVM_DPM_CREATEPARAM_WITH_MAC_ERR,
                            Utility.GetServerName(SrcMachine),
                            (sMACUnderstrake == null) ? "null" : sMACUnderstrake,
                            "Linux",
                            dpmErrMsg);

                        // メッセージ通知メソッドの呼び出し
                        this.NotifyMessage(EventHistoryLevel.MessageEvent, Resources.PVM_DPM_CREATEPARAM_RETRY,
                            Utility.GetServerName(this.SrcMachine), "Linux");

                        // Same rule as on the Windows path: a missing source MAC or code 7558
                        // enables the template attempt.
                        if (sMACUnderstrake == null
                            || linuxPrepData[0].ErrCode == 7558)
                        {
                            isMachineNotFound = true;
                        }

                        scenarioName = this.GetScenarioName(sMACUnderstrake);
                        if (!string.IsNullOrEmpty(scenarioName))
                        {
                            if (dpm.CreateLinuxPrepFile(this.Manager.IpAddress.ToString(), scenarioName, true, false, linuxPrepData))
                            {
                                isCreatedPrepfile = true;
                                DpmProviderLog.Information(CreateParameter.MethodName, "Parameter File created with Scenario:" + this.TgtScenario.Name);
                            }
                            else
                            {
                                DpmProviderLog.Error(CreateParameter.MethodName, "Creating parameter file with Scenario failed:" + linuxPrepData[0].ErrMes);
                                errorMessage = string.Format(
                                    Resources.PVM_DPM_CREATEPARAM_WITH_SCENARIO_ERR,
                                    Utility.GetServerName(SrcMachine),
                                    (sMACUnderstrake == null) ? "null" : sMACUnderstrake,
                                    (this.TgtCustomProfile.OsCustomSetting.HostName == null) ? "null" : this.TgtCustomProfile.OsCustomSetting.HostName,
                                    (linuxPrepData[0].ErrMes == null) ? "null" : linuxPrepData[0].ErrMes);
                            }
                        }

                        // Unlike the Windows path, the Linux template attempt has no OS-code
                        // condition and leaves the prep data unchanged.
                        if (isCreatedPrepfile == false)
                        {
                            if (isMachineNotFound)
                            {
                                if (dpm.CreateLinuxPrepFile(this.Manager.IpAddress.ToString(), "", false, true, linuxPrepData))
                                {
                                    isCreatedPrepfile = true;
                                    DpmProviderLog.Information(CreateParameter.MethodName, "Parameter File created by Template.");
                                }
                                else
                                {
                                    DpmProviderLog.Error(CreateParameter.MethodName, "Creating parameter file by Template failed:" + linuxPrepData[0].ErrMes);
                                    errorMessage = string.Format(
                                        Resources.PVM_DPM_CREATEPARAM_WITH_TEMPLATE_ERR,
                                        linuxPrepData[0].ErrMes);


                                }
                            }
                        }
                    }
                }
                #endregion

                // Progress moves to 80 whether or not a file was created.
                this.ProgressPercentage = 80;
                // If every attempt failed or was skipped, the last recorded error message is
                // thrown.
                if (isCreatedPrepfile == false)
                {
                    throw new OperationException(errorMessage);
                }

                DpmProviderLog.End(CreateParameter.MethodName);
            }
            catch (System.Exception e)
            {
                // Every exception is logged and rethrown, including the ArgumentException from the
                // OS type check.
                DpmProviderLog.Exception(CreateParameter.MethodName, e);
                throw;
            }
        }



        /// <summary>
        /// syspepファイルの格納した構成情報をDPMに送信し、
        /// DPMで保持するsysprepデータを削除し、新規にsysprepデータを登録する。
        /// </summary>
        /// <param name="customProfile">カスタムプロファイルオブジェクト</param>
        /// <param name="manager">マネージャのオブジェクト</param>
        /// <param name="machine">マシンオブジェクト</param>
        internal static void SendSysprepData(CustomProfile customProfile, Manager manager, Machine machine)
        {
            string sSysPrepData = null;
            string ansFilePath = customProfile.OsCustomSetting.AnsFilePath;

            // The file type is checked before anything is read. A non-XML file name throws
            // SysprepFileException, with the file name inserted into the message.
            if (!Utility.IsXmlFile(ansFilePath))
            {
                throw new SysprepFileException(string.Format(Resources.PVM_DPM_SYSPREP_ANSFILE_EXTENSION_ERR, Utility.GetFileName(ansFilePath)));
            }
            else
            {
                // Null or empty content throws SysprepFileException. Non-empty content is passed
                // on unchanged to TargetOperation.SendSysprepData, whose own exceptions propagate
                // to the caller.
                sSysPrepData = Utility.GetFileData(ansFilePath);
                if (!string.IsNullOrEmpty(sSysPrepData))
                {
                    DpmProvider.TargetOperation.SendSysprepData(
                                        customProfile,
                                        manager,
                                        machine,
                                        sSysPrepData);

                }
                else
                {
                    throw new SysprepFileException(string.Format(Resources.PVM_DPM_SYSPREP_ANSFILE_READ_ERR, Utility.GetFileName(ansFilePath)));
                }
            }
        }

        /// <summary>
        /// リストアシナリオの名前を返す。
        /// </summary>
        /// <param name="srcMac">ソースマシンのMACアドレス</param>
        /// <returns>DPMのシナリオに登録する文字列</returns>
        private string GetScenarioName(string srcMac)
        {
            //リストアシナリオがなければ、nullを返す
            if (SrcMachine == null)
            {
                DpmProviderLog.Trace(MethodName, "SrcMachine is null.");
                return null;
            }

            // TgtScenario is reset on each call and stays an empty Scenario when no restore
            // scenario is found.
            TgtScenario = new Model.Scenario();
            bool restoreScenarioFound = false;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Scenario scenarioDao = transaction.GetDao<Dao.Scenario>();
                // The first scenario in enumeration order whose type counts as a restore is taken.
                foreach (Model.Scenario scenario in scenarioDao.Enumerate(SrcMachine))
                {
                    if (Utility.IsRestore(scenario.Type))
                    {
                        restoreScenarioFound = true;
                        TgtScenario = scenario;
                        break;
                    }
                }
                if (restoreScenarioFound == false)
                {
                    DpmProviderLog.Trace(MethodName, "Restore Scenario is not found");
                    // Returning inside the using block still disposes the transaction.
                    return null;
                }

            }

            DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Find scenario name from machine. Machine({0}), Scenario Name({1}), Scenario ManagedName({2})"
                , Utility.GetServerName(SrcMachine)
                , TgtScenario.Name ?? "null"
                , TgtScenario.ManagedName ?? "null"));
            // Only the part before the first slash is kept: "groupA/restore1" gives "groupA", and
            // a name without a slash is returned whole. A null ManagedName returns null, which
            // makes Worker skip the scenario attempt.
            return (TgtScenario.ManagedName == null) ? null : TgtScenario.ManagedName.Split('/')[0];
        }
        
        /// <summary>
        /// ターゲットマシンを取得する
        /// </summary>
        public Machine TargetMachine
        {
            get
            {
                return this.TgtMachine;
            }
        }

        /// <summary>
        /// 元のマシンを取得する
        /// </summary>
        public Machine SourceMachine
        {
            get
            {
                return this.SrcMachine;
            }
        }

        /// <summary>
        /// カスタムプロファイルを取得する
        /// </summary>
        public CustomProfile CustomProfile
        {
            get
            {
                // After Worker has run, this returns the profile produced by
                // InitializeCustomProfile, not the constructor argument.
                return this.TgtCustomProfile;
            }
        }
    }
}
