/*
 * Parses a space-separated mode string into a requested change of a machine's job, hardware and
 * maintenance state, without touching stored data. InvokeImpl splits the string and upper-cases
 * each token. It passes the token list first to CheckMode, which rejects unknown tokens and tokens
 * that contradict each other within one request. It then passes the list to SetMachineStatus,
 * which fills a fresh CheckMachineStatusResult in token order and collects the job names each
 * token needs. Each state has several spellings (a long word, a signed word and a signed or bare
 * letter), and all spellings of one state behave the same in both methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

using DefConfig = ZenvoNor.ConfigurationManagement.Dao;
using OptPlacement = ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>モード文字列から機器のステータス変更内容を検査するオペレーションです。</para>
    /// </summary>
    internal class CheckMachineStatus : OperationContract<CheckMachineStatusResult>
    {
        #region 処理モード定数
        
        /// <summary>
        /// Long word forms of each mode; both CheckMode and SetMachineStatus treat each one exactly
        /// like its signed and short spellings further down, e.g. DEGRADE, +DEGRADE, +D and D all
        /// request the degrade state.
        /// </summary>
        private const string Mode_ResetJob = "RESETJOB";
        
        private const string Mode_ResetHw = "RESETHW";
        
        private const string Mode_Degrade = "DEGRADE";
        
        private const string Mode_Fault = "FAULT";
        
        private const string Mode_MainteOn = "MAINTEON";
        
        private const string Mode_MainteOff = "MAINTEOFF";
        
        private const string Mode_MainteVmOn = "MAINTEVMON";
        
        private const string Mode_MainteVmOff = "MAINTEVMOFF";

        /// <summary>
        /// READY and RESET are combined modes. RESET clears the job and hardware state together,
        /// and READY also clears both maintenance flags, so each is rejected next to any mode that
        /// sets what it clears.
        /// </summary>
        private const string Mode_Ready = "READY";
        
        private const string Mode_Reset = "RESET";
        
        /// <summary>
        /// Signed word forms: a leading + sets a state and a leading - clears it.
        /// </summary>
        private const string Mode_ResetError = "-ERROR";
        
        private const string Mode_SetDegrade = "+DEGRADE";
        
        private const string Mode_ResetDegrade = "-DEGRADE";
        
        private const string Mode_SetFault = "+FAULT";
        
        private const string Mode_ResetFault = "-FAULT";
        
        private const string Mode_SetMaint = "+MAINT";
        
        private const string Mode_ResetMaint = "-MAINT";
        
        private const string Mode_SetMaintVm = "+MAINTVM";
        
        private const string Mode_ResetMaintVm = "-MAINTVM";

        /// <summary>
        /// Signed short forms of the words above; -E is the short spelling of -ERROR.
        /// </summary>
        private const string Mode_ResetE = "-E";
        
        private const string Mode_SetD = "+D";
        
        private const string Mode_ResetD = "-D";
        
        private const string Mode_SetF = "+F";
        
        private const string Mode_ResetF = "-F";
        
        private const string Mode_SetM = "+M";
        
        private const string Mode_ResetM = "-M";
        
        private const string Mode_SetMV = "+MV";
        
        private const string Mode_ResetMV = "-MV";

        /// <summary>
        /// Unsigned short forms: D, F, M, MV, MAINT and MAINTVM set their state, while R clears the
        /// hardware state the same way RESETHW does.
        /// </summary>
        private const string Mode_R = "R";
        
        private const string Mode_D = "D";
        
        private const string Mode_F = "F";
        
        private const string Mode_M = "M";
        
        private const string Mode_MV = "MV";
        
        private const string Mode_Maint = "MAINT";
        
        private const string Mode_MaintVm = "MAINTVM";

        /// <summary>
        /// A hardware management reset mode.
        /// </summary>
        private const string Mode_ResetNotifyHw = "-NOTIFYHW";

        /// <summary>
        /// Short form of -NOTIFYHW; both only move the managed sub status to waiting for a hardware
        /// notification.
        /// </summary>
        private const string Mode_ResetN = "-N";
        #endregion

        /// <summary>
        /// モード文字列
        /// </summary>
        private readonly string modes;

        /// <summary>
        /// Gets the user authority.
        /// </summary>
        protected sealed override UserAccountType Authority
        {
            // Sub1 falls in the middle group of Authority.CheckPermission, so Administrators,
            // Operators and GeneralUser accounts pass it while Anonymous and Users accounts do
            // not.
            get { return UserAccountType.Sub1; }
        }

        #region コンストラクタ

        /// <summary>
        /// Initializes a new instance of the ZenvoNor.UniversalConnector.CheckMachineStatus class.
        /// </summary>
        /// <param name="modes">
        /// モード文字列。
        /// </param>
        internal CheckMachineStatus(string modes)
        {
            // Kept raw: splitting and upper-casing happen only in InvokeImpl, and every error
            // message in this class quotes this whole original string rather than the offending
            // token.
            this.modes = modes;
        }
        #endregion

        /// <summary>
        /// モードをチェックする。
        /// </summary>
        /// <param name="modeList">
        /// モードの文字列。
        /// </param>
        internal void CheckMode(List<string> modeList)
        {
            // Each token is checked against the whole list, so a conflict is reported whichever of
            // its two tokens comes first. An empty list passes with no checks. Repeating a token
            // such as D D is allowed, since no group lists its own spellings as conflicts.
            foreach (string m in modeList)
            {
                // Matching is exact and case-sensitive, so callers must pass upper-cased tokens as
                // InvokeImpl does; inside this switch both break and continue simply move on to
                // the next token.
                switch (m)
                {
                    // ジョブ再実行モード
                    case Mode_ResetE:
                    case Mode_ResetError:
                    case Mode_ResetJob:
                        break;
                    // -N and -NOTIFYHW, like the job retry forms above, appear in no conflict list
                    // and so combine with every other mode.
                    case Mode_ResetN:
                    case Mode_ResetNotifyHw:
                        break;
                    // Degrade cannot be requested together with any fault spelling, with clearing
                    // degrade or fault, or with R, RESETHW, RESET or READY; e.g. D -M passes,
                    // while D +F throws the invalid-input error.
                    case Mode_D:
                    case Mode_SetD:
                    case Mode_SetDegrade:
                    case Mode_Degrade:
                        if (!modeList.Contains(Mode_SetFault) && !modeList.Contains(Mode_F) && !modeList.Contains(Mode_SetF) && !modeList.Contains(Mode_Fault) &&
                            !modeList.Contains(Mode_ResetD) && !modeList.Contains(Mode_ResetDegrade) && !modeList.Contains(Mode_ResetF) && !modeList.Contains(Mode_ResetFault) && !modeList.Contains(Mode_R) && !modeList.Contains(Mode_ResetHw) && !modeList.Contains(Mode_Reset) && !modeList.Contains(Mode_Ready))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // Fault mirrors degrade: it is refused next to any degrade spelling and the
                    // same clearing modes, so one request can put the machine into only one of the
                    // two states.
                    case Mode_F:
                    case Mode_SetF:
                    case Mode_SetFault:
                    case Mode_Fault:
                        if (!modeList.Contains(Mode_D) && !modeList.Contains(Mode_SetD) && !modeList.Contains(Mode_SetDegrade) && !modeList.Contains(Mode_Degrade) &&
                            !modeList.Contains(Mode_ResetD) && !modeList.Contains(Mode_ResetDegrade) && !modeList.Contains(Mode_ResetF) && !modeList.Contains(Mode_ResetFault) && !modeList.Contains(Mode_R) && !modeList.Contains(Mode_ResetHw) && !modeList.Contains(Mode_Reset) && !modeList.Contains(Mode_Ready))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // Clearing the hardware state is refused next to any spelling that sets
                    // degrade or fault. It may still be combined with RESET, READY or the other
                    // clearing forms, e.g. -D -F passes.
                    case Mode_ResetD:
                    case Mode_ResetDegrade:
                    case Mode_ResetF:
                    case Mode_ResetFault:
                    case Mode_R:
                    case Mode_ResetHw:
                        if (!modeList.Contains(Mode_D) && !modeList.Contains(Mode_SetD) && !modeList.Contains(Mode_SetDegrade) && !modeList.Contains(Mode_Degrade) && !modeList.Contains(Mode_F) && !modeList.Contains(Mode_SetFault) && !modeList.Contains(Mode_SetF) && !modeList.Contains(Mode_Fault))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // Setting server maintenance conflicts only with clearing it (-M, -MAINT,
                    // MAINTEOFF) and with READY; it is independent of the VM maintenance group.
                    case Mode_M:
                    case Mode_SetM:
                    case Mode_Maint:
                    case Mode_SetMaint:
                    case Mode_MainteOn:
                        if (!modeList.Contains(Mode_ResetM) && !modeList.Contains(Mode_ResetMaint) && !modeList.Contains(Mode_MainteOff) && !modeList.Contains(Mode_Ready))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // Clearing server maintenance is refused next to any spelling that sets it,
                    // but not next to READY, which clears it as well.
                    case Mode_ResetM:
                    case Mode_ResetMaint:
                    case Mode_MainteOff:
                        if (!modeList.Contains(Mode_M) && !modeList.Contains(Mode_SetM) && !modeList.Contains(Mode_Maint) && !modeList.Contains(Mode_SetMaint) && !modeList.Contains(Mode_MainteOn))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // VM maintenance follows the same rules as server maintenance, using its own
                    // set and clear spellings.
                    case Mode_MV:
                    case Mode_SetMV:
                    case Mode_MaintVm:
                    case Mode_SetMaintVm:
                    case Mode_MainteVmOn:
                        if (!modeList.Contains(Mode_ResetMV) && !modeList.Contains(Mode_ResetMaintVm) && !modeList.Contains(Mode_MainteVmOff) && !modeList.Contains(Mode_Ready))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    case Mode_ResetMV:
                    case Mode_ResetMaintVm:
                    case Mode_MainteVmOff:
                        if (!modeList.Contains(Mode_MV) && !modeList.Contains(Mode_SetMV) && !modeList.Contains(Mode_MaintVm) && !modeList.Contains(Mode_SetMaintVm) && !modeList.Contains(Mode_MainteVmOn))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // RESET may not be combined with setting degrade or fault, but unlike READY it
                    // does combine with the maintenance modes.
                    case Mode_Reset:
                        if (!modeList.Contains(Mode_D) && !modeList.Contains(Mode_SetD) && !modeList.Contains(Mode_SetDegrade) && !modeList.Contains(Mode_Degrade) && !modeList.Contains(Mode_F) && !modeList.Contains(Mode_SetF) && !modeList.Contains(Mode_SetFault) && !modeList.Contains(Mode_Fault))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // READY conflicts with every spelling that sets degrade, fault, server
                    // maintenance or VM maintenance, since it writes all of those fields back to
                    // their cleared values.
                    case Mode_Ready:
                        if (!modeList.Contains(Mode_D) && !modeList.Contains(Mode_SetD) && !modeList.Contains(Mode_SetDegrade) && !modeList.Contains(Mode_Degrade) && !modeList.Contains(Mode_F) && !modeList.Contains(Mode_SetF) && !modeList.Contains(Mode_SetFault) && !modeList.Contains(Mode_Fault) && !modeList.Contains(Mode_M) && !modeList.Contains(Mode_SetM) && !modeList.Contains(Mode_Maint) && !modeList.Contains(Mode_SetMaint) && !modeList.Contains(Mode_MainteOn) && !modeList.Contains(Mode_MV) && !modeList.Contains(Mode_SetMV) && !modeList.Contains(Mode_MaintVm) && !modeList.Contains(Mode_SetMaintVm) && !modeList.Contains(Mode_MainteVmOn))
                        {
                            continue;
                        }

                        throw new ArgumentException(this.ArgumentExceptionMessageInputDataIsInvalid(this.modes));
                    // A token that matches no spelling ends the check at once with the not-found
                    // message.
                    default:
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, this.modes));
                }
            }
        }

        /// <summary>
        /// 実行ジョブを設定する。
        /// </summary>
        /// <param name="modeList">
        /// モードの文字列。
        /// </param>
        /// <param name="status">
        /// ステータス。
        /// </param>
        /// <returns>
        /// 実行ジョブリスト。
        /// </returns>
        internal List<string> SetMachineStatus(List<string> modeList, CheckMachineStatusResult status)
        {
            // Each job is added at most once, in the order its first requesting token appears, so
            // -D -F yields a single ResetHw job.
            List<string> jobList = new List<string>();
            // Tokens are applied in list order and a later write to a field replaces an earlier
            // one. Once a list has passed CheckMode, no two of its tokens write different values
            // to the same field, so the result does not depend on token order.
            foreach (string m in modeList)
            {
                switch (m)
                {
                    // ジョブ再実行モード
                    case Mode_ResetE:
                    case Mode_ResetError:
                    case Mode_ResetJob:
                        // The job retry forms only set the execute status to Wait and request the
                        // ResetJob job.
                        status.ExecuteStatus = ExecuteStatus.Wait;
                        if (!jobList.Contains(Resource.ResetJob))
                        {
                            jobList.Add(Resource.ResetJob);
                        }

                        continue;

                    // ハードウェアアラート解除予約（DEGRADE)
                    case Mode_ResetD:
                    // -D and -DEGRADE clear the hardware status and also raise
                    // ResetDegradeHardwareStatus; R and RESETHW below leave both reset flags
                    // false.
                    case Mode_ResetDegrade:
                        status.HardwareStatus = HardwareStatus.Normal;
                        status.ResetDegradeHardwareStatus = true;
                        if (!jobList.Contains(Resource.ResetHw))
                        {
                            jobList.Add(Resource.ResetHw);
                        }

                        continue;

                    // ハードウェアアラート解除予約（FAULT)
                    case Mode_ResetF:
                    case Mode_ResetFault:
                        status.HardwareStatus = HardwareStatus.Normal;
                        status.ResetFaultHardwareStatus = true;
                        if (!jobList.Contains(Resource.ResetHw))
                        {
                            jobList.Add(Resource.ResetHw);
                        }

                        continue;

                    // ハードウェア管理アラート解除予約
                    case Mode_R:
                    // R and RESETHW set HardwareStatus to Normal without raising either reset
                    // flag.
                    case Mode_ResetHw:
                        status.HardwareStatus = HardwareStatus.Normal;
                        if (!jobList.Contains(Resource.ResetHw))
                        {
                            jobList.Add(Resource.ResetHw);
                        }

                        continue;

                    // ハードウェア管理部品障害アラート設定予約（DEGRADE)
                    case Mode_D:
                    case Mode_SetD:
                    case Mode_SetDegrade:
                    case Mode_Degrade:
                        status.HardwareStatus = HardwareStatus.Degrade;
                        if (!jobList.Contains(Resource.Degrade))
                        {
                            jobList.Add(Resource.Degrade);
                        }

                        continue;

                    // ハードウェア管理部品障害アラート設定予約（FAULT)
                    case Mode_F:
                    case Mode_SetF:
                    case Mode_SetFault:
                    case Mode_Fault:
                        status.HardwareStatus = HardwareStatus.Fault;
                        if (!jobList.Contains(Resource.Fault))
                        {
                            jobList.Add(Resource.Fault);
                        }

                        continue;

                    // メンテナンス(機器毎)設定予約
                    case Mode_M:
                    case Mode_SetM:
                    case Mode_Maint:
                    case Mode_SetMaint:
                    case Mode_MainteOn:
                        // The indexer adds the Server key when it is absent, so a key missing from
                        // MaintenanceOwner means no token in the request touched that kind of
                        // maintenance.
                        status.MaintenanceOwner[MaintenanceOwner.Server] = true;
                        if (!jobList.Contains(Resource.MainteOn))
                        {
                            jobList.Add(Resource.MainteOn);
                        }

                        continue;

                    // メンテナンス(機器毎)解除予約
                    case Mode_ResetM:
                    case Mode_ResetMaint:
                    case Mode_MainteOff:
                        status.MaintenanceOwner[MaintenanceOwner.Server] = false;
                        if (!jobList.Contains(Resource.MainteOff))
                        {
                            jobList.Add(Resource.MainteOff);
                        }

                        continue;

                    // メンテナンス(VM単位)設定予約
                    case Mode_MV:
                    case Mode_SetMV:
                    case Mode_MaintVm:
                    case Mode_SetMaintVm:
                    case Mode_MainteVmOn:
                        // VM maintenance is recorded under the OverCommit key of the same
                        // dictionary.
                        status.MaintenanceOwner[MaintenanceOwner.OverCommit] = true;
                        if (!jobList.Contains(Resource.MainteVmOn))
                        {
                            jobList.Add(Resource.MainteVmOn);
                        }

                        continue;

                    // メンテナンス(VM単位)解除予約
                    case Mode_ResetMV:
                    case Mode_ResetMaintVm:
                    case Mode_MainteVmOff:
                        status.MaintenanceOwner[MaintenanceOwner.OverCommit] = false;
                        if (!jobList.Contains(Resource.MainteVmOff))
                        {
                            jobList.Add(Resource.MainteVmOff);
                        }

                        continue;

                    // リセットジョブ予約
                    case Mode_Reset:
                        // RESET combines the job reset and the hardware reset: ExecuteStatus
                        // becomes Wait and HardwareStatus Normal, and jobs ResetJob then ResetHw
                        // are added, with neither reset flag raised.
                        status.ExecuteStatus = ExecuteStatus.Wait;
                        status.HardwareStatus = HardwareStatus.Normal;
                        if (!jobList.Contains(Resource.ResetJob))
                        {
                            jobList.Add(Resource.ResetJob);
                        }

                        if (!jobList.Contains(Resource.ResetHw))
                        {
                            jobList.Add(Resource.ResetHw);
                        }

                        continue;

                    // レディ状態
                    case Mode_Ready:
                        // READY resets execution and hardware state, writes false under both
                        // maintenance keys, and adds ResetJob, ResetHw and MainteOff. For example,
                        // READY -E gives jobs ResetJob, ResetHw and MainteOff in that order, and
                        // the second token adds nothing new.
                        status.ExecuteStatus = ExecuteStatus.Wait;
                        status.HardwareStatus = HardwareStatus.Normal;
                        status.MaintenanceOwner[MaintenanceOwner.Server] = false;
                        status.MaintenanceOwner[MaintenanceOwner.OverCommit] = false;
                        if (!jobList.Contains(Resource.ResetJob))
                        {
                            jobList.Add(Resource.ResetJob);
                        }

                        if (!jobList.Contains(Resource.ResetHw))
                        {
                            jobList.Add(Resource.ResetHw);
                        }

                        if (!jobList.Contains(Resource.MainteOff))
                        {
                            jobList.Add(Resource.MainteOff);
                        }

                        continue;

                    // NotifyHw Error Notification Reset
                    case Mode_ResetN:
                    case Mode_ResetNotifyHw:
                        // Only these tokens change ManagedSubStatus away from the Ready value that
                        // InvokeImpl starts with.
                        status.ManagedSubStatus = ManagedSubStatus.WaitHwNotification;
                        if (!jobList.Contains(Resource.ResetNotifyHw))
                        {
                            jobList.Add(Resource.ResetNotifyHw);
                        }

                        continue;

                    // Reached only when SetMachineStatus is called without CheckMode first, since
                    // CheckMode rejects the same tokens with the same message.
                    default:
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, this.modes));
                }
            }

            return jobList;
        }

        /// <summary>
        /// <para>オペレーションを実践します。</para>
        /// </summary>
        /// <returns>
        /// 検査した機器のステータスを返却します。
        /// </returns>
        protected sealed override CheckMachineStatusResult InvokeImpl()
        {
            // Logs the raw mode string before any parsing, so it is recorded even when the checks
            // below reject it.
            Logger.DebugLogging(DLevel.Debug, string.Format(CultureInfo.CurrentCulture, "Mode : {0}", this.modes));

            // モードリストを大文字変換
            string[] msgs = this.modes.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Tokens are split on single spaces with empty entries dropped, then upper-cased with
            // the current culture; e.g. '  d  -m ' becomes D and -M. An all-space string gives an
            // empty list, which passes both methods unchanged.
            List<string> modeList = msgs.Select(m => m.ToUpper()).ToList();
            // Must run before SetMachineStatus, because it is what rejects conflicting tokens; the
            // result is only filled for a consistent request.
            this.CheckMode(modeList);

            // 実行ジョブを設定する。
            CheckMachineStatusResult status = new CheckMachineStatusResult()
                {
                    ExecuteStatus = ExecuteStatus.None,
                    HardwareStatus = HardwareStatus.Unknown,
                    MaintenanceOwner = new Dictionary<MaintenanceOwner, bool>(),
                    ManagedSubStatus = ManagedSubStatus.Ready,
                    ResetDegradeHardwareStatus = false,
                    ResetFaultHardwareStatus = false
                };
            // The starting values (None, Unknown, an empty dictionary, Ready, both flags false)
            // remain for any field no token touched; e.g. -M returns ExecuteStatus None,
            // HardwareStatus Unknown and only Server=false in MaintenanceOwner.
            List<string> jobList = this.SetMachineStatus(modeList, status);

            return status;
        }

        /// <summary>
        /// 入力データ不正の例外メッセージを作成する。
        /// </summary>
        /// <param name="modes">
        /// モード文字列。
        /// </param>
        /// <returns>
        /// 例外メッセージ。
        /// </returns>
        private string ArgumentExceptionMessageInputDataIsInvalid(string modes)
        {
            // Formats the invalid-input resource text with the current culture, inserting the
            // given mode string.
            return string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, modes);
        }
    }
}
