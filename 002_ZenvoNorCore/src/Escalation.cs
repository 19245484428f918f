/*
 * Turns one escalation run into notifications: event log entries through
 * EscalationAction.RequestEventLogEntry, and reports or mails through an EscalationAction built
 * for each call. The constructor stores the named input parameters, derives the policy, group and
 * manager names, prepares a ReportMessage and loads any custom notification definition. Each
 * Report call picks the custom setting for its stage, configures the EscalationAction, lets the
 * registry fill the remaining settings and resolves recipients into the owner, actor and group
 * address fields. It then either sends a custom mail or fills default texts, reports and logs.
 * acquireMailTo must run before expandMailTo or expandCustomMailTo read those fields, and every
 * expand step mutates the shared reportData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Escalationを実現するします
    /// </summary>
    public class Escalation : IDisposable
    {
        #region [enum] 状態遷移
        /// <summary>
        /// Stages of a report. Their ToString names, with this exact casing, are compared with the
        /// Case attribute of custom notification settings, so renaming a member changes which
        /// custom setting applies.
        /// </summary>
        internal enum reportStage
        {
            eventReceive,
            start,
            Complete,
            abort,
            cancel,
        }
        #endregion
        /// <summary>
        /// Input parameters keyed by Subindex; only the first value for each non-empty key is kept.
        /// convertBodyItems falls back to this map for body item names it does not handle itself.
        /// </summary>
        private Dictionary<string, object> items = new Dictionary<string, object>();
        /// <summary>
        /// Warnings from the last doReport or doReportMail. It is cleared only before eventReceive
        /// reports and custom mails, so start, Complete, cancel and abort reports leave it
        /// unchanged.
        /// </summary>
        private List<string> warnMessages = new List<string>();
        #region 受け取ったパラメータの格納
        private string escalationName;
        private string policyName;
        private string policyGroupName;
        private string groupName;
        /// <summary>
        /// Comma-separated recipient lists filled by acquireMailTo. ownerMailTo and actorMailTo are
        /// appended to rather than replaced, so each Report call on the same instance adds to what
        /// earlier calls gathered.
        /// </summary>
        private string groupMailTo;
        private string ownerMailTo;
        private string actorMailTo;
        /// <summary>
        /// A non-empty value marks a manager event. acquireMailTo then resolves no addresses, the
        /// eventReceive message uses the manager format, the event target is read as a Manager and
        /// the event log id is raised by 6.
        /// </summary>
        private string resourceManagerName;
        private string resourceEventMessage;
        /// <summary>
        /// Only the first element decides the event target, the device check and the recipients, so
        /// the collection must not be empty; EventNumber items scan it for the first ResourceEvent.
        /// </summary>
        private ReadOnlyCollection<EventBase> resourceEvents;
        #endregion
        #region Reportの対象設定
        /// <summary>
        /// When false, the non-custom-mail path skips doReport but still writes the event log entry
        /// through expandReport.
        /// </summary>
        private bool setpvmreport;
        private bool setpvmreporteventlog;
        #endregion
        #region CustomData
        /// <summary>
        /// Null when ReadNotificationData finds nothing; every stage then uses the plain
        /// EscalationAction defaults.
        /// </summary>
        private PvmCustomXmlNotification customData;
        #endregion
        #region ReportDataフォーマット用データ
        /// <summary>
        /// Created once in the constructor and mutated by each expandReport and
        /// expandReportCustomMail call (job id, parameters, action data), so fields set by an
        /// earlier stage stay set unless a later stage overwrites them.
        /// </summary>
        private ReportMessage reportData;
        #endregion
        #region IDisposable メンバ

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        #region プロパティ
        public bool SetPvmReport
        {
            get { return setpvmreport; }
            set { setpvmreport = value; }
        }

        public bool SetPvmReportEventlog
        {
            get { return setpvmreporteventlog; }
            set { setpvmreporteventlog = value; }
        }

        /// <summary>
        /// Returns a new array each time, so callers cannot change the internal list.
        /// </summary>
        public string[] WarnMessages
        {
            get { return warnMessages.ToArray(); }
        }
        #endregion

        /// <summary>
        /// Escalation実行時のパラメータを準備
        /// </summary>
        /// <param name="escalationName">Escalation定義Action名</param>
        /// <param name="inputItems">入力パラメータ</param>
        /// <param name="resourceEvents">ポリシー評価を実施したイベント</param>
        /// <param name="resourceEventMessage">resource event message</param>
        public Escalation(string escalationName, ActionParameter[] inputItems, ReadOnlyCollection<EventBase> resourceEvents, string resourceEventMessage)
        {
            this.escalationName = escalationName;

            // Non-string values under the four known keys make the casts throw
            // InvalidCastException. Items with a null or empty Subindex are dropped, and a
            // repeated Subindex keeps its first value and is not cast again.
            foreach (ActionParameter ap in inputItems)
            {
                if (!string.IsNullOrEmpty(ap.Subindex) && !items.ContainsKey(ap.Subindex))
                {
                    items.Add(ap.Subindex, ap.Parameter);
                    switch (ap.Subindex)
                    {
                    case "PolicyName":
                        policyName = (string)ap.Parameter;
                        break;
                    case "ResourceGroupName":
                        groupName = (string)ap.Parameter;
                        break;
                    case "PolicyGroupName":
                        policyGroupName = (string)ap.Parameter;
                        break;
                    case "ResourceManagerName":
                        resourceManagerName = (string)ap.Parameter;
                        break;
                    default:
                        break;
                    }
                }
            }
            this.resourceEvents = resourceEvents;
            this.resourceEventMessage = resourceEventMessage;
            // Device events get a ReportMessage without group and manager names; this check reads
            // resourceEvents, so it has to follow the assignment above.
            if (isDeviceEvent()) {
                reportData = new ReportMessage(policyName, null, null);
            } else {
                reportData = new ReportMessage(policyName, groupName, resourceManagerName);
            }
            Job.Logger(DLevel.DEBUG, "check Escalation custom : " + escalationName);
            // Custom Notification Check 2015/04/17
            customData = PvmCustomData.ReadNotificationData(escalationName, groupName, policyName);
            // customData stays null when no definition matches the escalation, group and policy
            // names, which turns off all custom handling in readCustomOfStage.
            if (customData != null) {
                Job.Logger(DLevel.DEBUG, "NotificationData found...:" + customData.Description);
            }
        }
        /// <summary>
        /// customDataから指定のステージのReport設定を取得
        /// </summary>
        /// <param name="stage"></param>
        /// <returns></returns>
        private PvmCustomXmlNotificationNotificationSetting readCustomOfStage(reportStage stage)
        {
            // Returns the first notification setting whose Case equals the stage name by exact,
            // case-sensitive comparison, or null when there is no custom data or no match.
            if (customData == null) {
                return null;
            }
            foreach (PvmCustomXmlNotificationNotificationSetting data in customData.data) {
                if (data.Case == stage.ToString()) {
                    return data;
                }
            }
            return null;
        }
        #region Report本体

        /// <summary>
        /// 指定ステージでのReportを実施します
        /// </summary>
        /// <param name="jobId">処理実施のJob</param>
        /// <param name="stage">Reportのステージ</param>
        /// <param name="actionName">Action詳細取得</param>
        /// <param name="actionDiscription">Action詳細取得</param>
        /// <param name="paramList">Action詳細取得</param>
        /// <param name="happenedException">Action詳細取得</param>
        internal void Report(string jobId, reportStage stage, string actionName,
            string actionDiscription, Dictionary<string, object> paramList, Exception happenedException)
        {
            // Forwards with a null preActionFrame, so custom mails sent through this overload
            // carry no previous action summary.
            Report(jobId, stage, actionName, actionDiscription, paramList, happenedException, null);
        }
        /// <summary>
        /// The sequence is: choose the custom setting, build the EscalationAction, overlay registry
        /// settings and resolve recipients. It then either sends a PvmReportMail custom mail, or
        /// fills default texts for the stage, optionally calls doReport and writes the event log
        /// entry. Exceptions in the action-stage handling are logged and rethrown to the caller.
        /// </summary>
        internal void Report(string jobId, reportStage stage, string actionName, 
            string actionDiscription, Dictionary<string, object> paramList, Exception happenedException, ActionFrame preActionFrame)
        {
            PvmCustomXmlNotificationNotificationSetting customSetting = readCustomOfStage(stage);
            // A custom setting with both ESMAlert and SendMail off silences this stage entirely:
            // no registry read, recipient lookup, report or event log entry happens.
            if (customSetting != null && !customSetting.ESMAlert && !customSetting.SendMail) {
                Job.Logger(DLevel.TRACE, string.Format("[{0}] custom disable... ({1}) : {2}", jobId,
                    stage.ToString(), customSetting.Description));
                return;
            }
            EscalationAction escalationAction = null;
            if (customSetting == null) {
                escalationAction = new EscalationAction();
            } else {
                // With a custom setting, its SendMail and ESMAlert flags decide mailing and event
                // logging. Without one, the parameterless EscalationAction defaults apply until
                // the registry overlay.
                escalationAction = new EscalationAction(true, true);
                escalationAction.SendMail = customSetting.SendMail;
                escalationAction.Eventlogging = customSetting.ESMAlert;
                Job.Logger(DLevel.DEBUG, string.Format("[{0}] Report custom SendMail[{1}] ESMAlert[{2}]",
                    jobId, escalationAction.SendMail, escalationAction.Eventlogging));
                Job.Logger(DLevel.TRACE, string.Format("[{0}] custom({1}) : {2}", jobId,
                    stage.ToString(), customSetting.Description));
                if (customSetting.SendMail) {
                    // カスタムのItemリスト取得 作成
                    string mailBodyFormat = getMailBodyFormat(customSetting);
                    // The body format is filled by position through string.Format: MailBodyItems
                    // entry i supplies {i}. For example, format "Job {0} in {1}" with items
                    // JobNumber and ResourceGroup, job "7" and group "G1", gives "Job 7 in G1". A
                    // placeholder index beyond the item count throws FormatException, and literal
                    // braces must be doubled.
                    if (!string.IsNullOrEmpty(mailBodyFormat)) {
                        // Itemリストから展開するデータ{}文字列の配列を作成
                        Job.Logger(DLevel.TRACE, string.Format("[{0}] custom[{1}] mail Format found! format is [{2}]", jobId,
                            stage.ToString(), mailBodyFormat));
                        // With no MailBodyItems the array stays empty, so only a format without
                        // placeholders can succeed.
                        string[] mailDatas = new string[0];
                        if (customSetting.MailBodyItems != null) {
                            Job.Logger(DLevel.TRACE, string.Format("[{0}] custom[{1}] MailBodyItems.count is {2}", jobId,
                                stage.ToString(), customSetting.MailBodyItems.Length.ToString()));
                            mailDatas = convertBodyItems(customSetting.MailBodyItems, jobId, actionName);
                            Job.Logger(DLevel.TRACE, string.Format("[{0}] custom[{1}] mailData.count is {2}", jobId,
                                stage.ToString(), mailDatas.Length.ToString()));
                        }
                        // The string array is passed as the params object array, so each element
                        // becomes one format argument.
                        escalationAction.MailMessage = string.Format(mailBodyFormat, mailDatas);
                    }
                    // Set even when it yields null; the stage defaults below then supply a
                    // subject.
                    escalationAction.MailSubject = getMailSubjectFormat(customSetting);
                }
                if (customSetting.ESMAlert) {
                    string eventlogBodyFormat = getEventlogBodyFormat(customSetting);
                    // Uses the same positional filling as the mail body, with EventlogBodyItems;
                    // an empty or missing format leaves EventlogMessage to the stage default.
                    if (!string.IsNullOrEmpty(eventlogBodyFormat)) {
                        // Itemリストから展開するデータ{}文字列の配列を作成
                        Job.Logger(DLevel.TRACE, string.Format("[{0}] custom[{1}] eventlog Format found! format is [{2}]", jobId,
                            stage.ToString(), eventlogBodyFormat));
                        string[] eventlogDatas = new string[0];
                        if (customSetting.EventlogBodyItems != null) {
                            Job.Logger(DLevel.TRACE, string.Format("[{0}] custom[{1}] EventlogBodyItems.count is {2}", jobId,
                                stage.ToString(), customSetting.EventlogBodyItems.Length.ToString()));
                            eventlogDatas = convertBodyItems(customSetting.EventlogBodyItems, jobId, actionName);
                            Job.Logger(DLevel.TRACE, string.Format("[{0}] custom[{1}] mailData.count is {2}", jobId,
                                stage.ToString(), eventlogDatas.Length.ToString()));
                        }
                        escalationAction.EventlogMessage = string.Format(eventlogBodyFormat, eventlogDatas);
                    }
                }
                // These custom values are copied even when null; UpdateByRegistory runs
                // afterwards.
                escalationAction.SMTPServer = customSetting.SMTPServer;
                escalationAction.MailTo = customSetting.MailTo;
                escalationAction.MailFrom = customSetting.MailFrom;
                escalationAction.MailCc = customSetting.MailCc;
                escalationAction.MailBcc = null; // 未使用
                escalationAction.MailCharCode = customSetting.MailCharCode;
                int intId;
                // A missing or non-numeric EventlogId becomes 0.
                if (!int.TryParse(customSetting.EventlogId, out intId)) {
                    intId = 0;
                }
                escalationAction.EventlogId = intId;
            }
            // 通知設定をレジストリから読み出し
            // 差分のみ更新
            escalationAction.UpdateByRegistory();

            // 宛先を確定
            acquireMailTo(jobId);

            // PvmReportMail actions take the custom mail path for every stage except cancel; a
            // cancelled PvmReportMail falls through to the ordinary cancel report.
            if (actionName == "PvmReportMail" && stage != reportStage.cancel) {
                // PvmReportMailはCommon情報を見ないのでここで提供する
                doSendCustomMail(jobId, escalationAction, paramList, preActionFrame);

            } else {
                // eventlog記録にカスタムMSGを使用するか
                bool result = false;
                // Only the group address can replace MailTo here; owner and actor addresses are
                // used only by the custom mail path.
                expandMailTo(escalationAction, jobId);

                string[] paramMessage;
                // eventReceive is handled apart from the action stages. It uses the event message
                // texts, refreshes warnMessages and writes its log entry through the two-argument
                // expandReport.
                if (stage == reportStage.eventReceive) {
                    if (string.IsNullOrEmpty(escalationAction.EventlogMessage)) {
                        // For a manager event the event number comes from convertBodyItems, which
                        // yields the first ResourceEvent's number or "----"; jobId and actionName
                        // are not needed for that item.
                        if (!string.IsNullOrEmpty(resourceManagerName))
                        {
                            paramMessage = new string[0];
                            string[] tmp = { "EventNumber" };
                            paramMessage = convertBodyItems(tmp, null, null);
                            escalationAction.EventlogMessage = string.Format(CultureInfo.CurrentCulture,
                                Resource.PvmReportEventRecivedManager, paramMessage[0], resourceManagerName, resourceEventMessage);
                        } else {
                            escalationAction.EventlogMessage = string.Format(CultureInfo.CurrentCulture,
                                Resource.PvmReportEventRecived, resourceEventMessage);
                        }
                    }
                    // 通知メール用のメッセージを作成
                    if (string.IsNullOrEmpty(escalationAction.MailMessage)) {
                        // Each stage reuses the event log text as the mail body and defaults the
                        // subject when neither custom nor registry settings provided them.
                        escalationAction.MailMessage = escalationAction.EventlogMessage;
                    }
                    if (string.IsNullOrEmpty(escalationAction.MailSubject)) {
                        escalationAction.MailSubject = "Information Message";
                    }

                    Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                        "[{0}] {1}(INFO:ID={2}):{3}", jobId, actionName,
                        escalationAction.EventlogId.ToString(), escalationAction.EventlogMessage));

                    if (setpvmreport)
                    {
                        // warnMessages is cleared only when a report is actually made, so with
                        // setpvmreport false the previous warnings remain.
                        warnMessages.Clear();
                        result = escalationAction.doReport(jobId);
                        if (escalationAction.WarningMessages != null)
                        {
                            warnMessages.AddRange(escalationAction.WarningMessages);
                        }
                        // レポート結果をログにだす
                        if (result) {
                            Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                "[{0}] is completed", jobId));
                        } else {
                            Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                                "[{0}] is failed", jobId));
                        }
                    }
                    // DataAccessのレポートを使うか
                    expandReport(jobId, escalationAction);

                } else {
                    // 通知メール用のメッセージを作成
                    try
                    {
                        // Each action stage fills its default message from its own resource format
                        // with the action name and job id, then reports when setpvmreport is set.
                        // Only abort defaults the subject to an error subject.
                        switch (stage)
                        {
                        case reportStage.start:
                            if (string.IsNullOrEmpty(escalationAction.EventlogMessage)) {
                                escalationAction.EventlogMessage = string.Format(CultureInfo.CurrentCulture,
                                    Resource.PvmReportActionStart, actionName, jobId);
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailMessage)) {
                                escalationAction.MailMessage = escalationAction.EventlogMessage;
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailSubject)) {
                                escalationAction.MailSubject = "Information Message";
                            }

                            Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                "[{0}] {1} start (INFO:ID={2}):{3}", jobId, actionName,
                                escalationAction.EventlogId.ToString(), escalationAction.EventlogMessage));

                            if (setpvmreport)
                            {
                                result = escalationAction.doReport(jobId);
                                if (result) {
                                    Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] start report is completed", jobId));
                                } else {
                                    Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] start report is failed", jobId));
                                }
                            }
                            break;
                        case reportStage.Complete:
                            if (string.IsNullOrEmpty(escalationAction.EventlogMessage)) {
                                escalationAction.EventlogMessage = string.Format(CultureInfo.CurrentCulture,
                                    Resource.PvmReportActionComplete, actionName, jobId);
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailMessage)) {
                                escalationAction.MailMessage = escalationAction.EventlogMessage;
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailSubject)) {
                                escalationAction.MailSubject = "Information Message";
                            }

                            Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                "[{0}] {1} complete (INFO:ID={2}):{3}", jobId, actionName,
                                escalationAction.EventlogId.ToString(), escalationAction.EventlogMessage));

                            if (setpvmreport)
                            {
                                result = escalationAction.doReport(jobId);
                                if (result) {
                                    Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] Complete report is completed", jobId));
                                } else {
                                    Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] Complete report is failed", jobId));
                                }
                            }
                            break;
                        case reportStage.cancel:
                            if (string.IsNullOrEmpty(escalationAction.EventlogMessage)) {
                                escalationAction.EventlogMessage = string.Format(CultureInfo.CurrentCulture,
                                    Resource.PvmReportActionCancel, actionName, jobId);
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailMessage)) {
                            escalationAction.MailMessage = escalationAction.EventlogMessage;
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailSubject)) {
                            escalationAction.MailSubject = "Information Message";
                            }

                            Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                "[{0}] {1} cancel (INFO:ID={2}):{3}", jobId, actionName,
                                escalationAction.EventlogId.ToString(), escalationAction.EventlogMessage));

                            if (setpvmreport) {
                                result = escalationAction.doReport(jobId);
                                if (result) {
                                    Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] cancel report is completed", jobId));
                                } else {
                                    Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] cancel report is failed", jobId));
                                }
                            }
                            break;
                        // abort maps to the abend resource text and error subject; its event log
                        // entry uses id 542, the same as cancel.
                        case reportStage.abort:
                            if (string.IsNullOrEmpty(escalationAction.EventlogMessage)) {
                                escalationAction.EventlogMessage = string.Format(CultureInfo.CurrentCulture,
                                    Resource.PvmReportActionAbend, actionName, jobId);
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailMessage)) {
                                escalationAction.MailMessage = escalationAction.EventlogMessage;
                            }
                            if (string.IsNullOrEmpty(escalationAction.MailSubject)) {
                                escalationAction.MailSubject = "Error Message";
                            }

                            Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                "[{0}] {1} abend (ERROR:ID={2}):{3}", jobId, actionName,
                                escalationAction.EventlogId.ToString(), escalationAction.EventlogMessage));

                            if (setpvmreport)
                            {
                                result = escalationAction.doReport(jobId);
                                if (result) {
                                    Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] abend report is completed", jobId));
                                } else {
                                    Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                                        "[{0}] abend report is failed", jobId));
                                }
                            }
                            break;
                        default:
                            return;
                        }
                        // DataAccessのレポートを使うか
                        expandReport(jobId, escalationAction, stage, actionName, actionDiscription, paramList, happenedException);
                    }
                    catch (Exception ex)
                    {
                        // Logs the stage and message and rethrows the same exception, so the
                        // caller sees failures of doReport, the resource formats or expandReport.
                        Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                            "[{0}] {1} {2} report Fail(Exception) :{3}", jobId, actionName, stage.ToString(), ex.Message));
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// custom設定によるReport( PvmReportMailによる)
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="escalationAction"></param>
        /// <param name="paramList"></param>
        /// <param name="preActionFrame"></param>
        private void doSendCustomMail(string jobId, EscalationAction escalationAction, Dictionary<string, object> paramList, ActionFrame preActionFrame)
        {
            // Sends the mail for a PvmReportMail action. paramList Subject and Content override
            // the earlier subject and body, and fallbacks fill any gaps. Report details are then
            // appended, recipients replaced and subject placeholders expanded before doReportMail.
            bool result = false;

            // Values under Subject and Content must be strings or the cast throws; other keys are
            // ignored.
            foreach (string key in paramList.Keys) {
                switch (key) {
                case "Subject":
                    escalationAction.MailSubject = (string)paramList[key];
                    break;
                case "Content":
                    escalationAction.MailMessage = (string)paramList[key];
                    break;
                default:
                    break;
                }
            }
            // For example, job "J7" with no subject gives "[JobID:J7] Information Message".
            if (string.IsNullOrEmpty(escalationAction.MailSubject)) {
                escalationAction.MailSubject = string.Format(CultureInfo.CurrentCulture,
                    "[JobID:{0}] Information Message", jobId);
            }
            if (string.IsNullOrEmpty(escalationAction.MailMessage)) {
                escalationAction.MailMessage = string.Format(CultureInfo.CurrentCulture, "TALTANOR Notification/ E-mail Reporting");
            }

            // After this log line the body is extended with reportData text and the recipients are
            // rebuilt from owner, actor and group addresses. Only then is the subject expanded,
            // using reportData.EventNumber, so the logged subject still holds its placeholders.
            Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                "[{0}] Subject={1}", jobId, escalationAction.MailSubject));

            // メール送信OPの他項目も抽出
            expandReportCustomMail(jobId, escalationAction, preActionFrame);
            // 別にカスタムのMailTo属性を参照する
            expandCustomMailTo(escalationAction, jobId);
            // Subjectをカスタム(ReportMessageが必要なのでここでやる)
            escalationAction.MailSubject = CustomMailSubject(escalationAction.MailSubject, jobId);
                  
            result = false;
            // Report処理(メールを送ります
            warnMessages.Clear();
            // warnMessages is reset just before, so after this call it holds only this mail's
            // warnings.
            result = escalationAction.doReportMail(jobId);
            if (escalationAction.WarningMessages != null)
            {
                warnMessages.AddRange(escalationAction.WarningMessages);
            }
            // レポート結果をログにだす
            if (result) {
                Job.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] CustomMail is completed", jobId));
            } else {
                Job.Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] CustomMail is failed", jobId));
            }

        }
        /// <summary>
        /// メール送信先を確定する
        /// </summary>
        /// <returns></returns>
        private void acquireMailTo(string jobId)
        {
            // Reads only the first event; a non-ResourceEvent or a manager event leaves the
            // address fields as they were.
            ResourceEvent resourceEvent = resourceEvents[0] as ResourceEvent;

            if (resourceEvent == null) {
                Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] source == null", jobId));
                return;
            }
            if (!string.IsNullOrEmpty(resourceManagerName))
            {
                // Manager Event
                Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] Manager Event", jobId));
                return;
            }
            // サーバグループメールアドレス
            Machine resourceMachine = null;
            ServerGroup resourceServerGroup = null;
            #region 宛先 mailto行
            // 通知エラーが起きたMachineのメールアドレスを取得する
            resourceMachine = null;
            // The target Guid is tried first as a machine; only when no machine exists is it read
            // as a server group.
            resourceMachine = DataAccess.Machine.Read(resourceEvent.Target.Guid);
            if (resourceMachine != null) {
                // Machine Event
                Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] Machine Event", jobId));

                ServerGroup actualGroup;
                actualGroup = null;
                // For a machine, the address is the MailTo of the parent of the group it runs in.
                // If it runs in no group, or that group has no parent, groupMailTo is not set.
                actualGroup = DataAccess.ServerGroup.GetRunning(resourceMachine);
                if (actualGroup != null) {
                    resourceServerGroup = DataAccess.ServerGroup.GetParent(actualGroup);
                    if (resourceServerGroup != null) {
                        groupMailTo = resourceServerGroup.MailTo;
                    }
                }

                // Custom用 ServiceProfile取得
                ServerDefinition sd = null;
                sd = DataAccess.ServerDefinition.Read(resourceMachine);
                // Without a server definition or service profile, owner and actor addresses stay
                // unset while any group address found above is kept.
                if (sd == null) {
                    return;
                }
                ServiceProfile sp = null;
                sp = DataAccess.ServiceProfile.GetServiceProfile(sd);
                if (sp == null) {
                    return;
                }
                // Owner : 複数あるかもしれない
                if (!string.IsNullOrEmpty(sp.Owner) && sp.Owner.Contains("@")) {
                    string[] owners = sp.Owner.Split(',');
                    foreach (string owner in owners) {
                        if (owner.Contains("@")) {
                            if (ownerMailTo != null) {
                                ownerMailTo += ",";
                            }
                            ownerMailTo += owner;
                        }
                    }
                }
                // Actors follow the same filtering and joining as owners.
                if (!string.IsNullOrEmpty(sp.Actor) && sp.Actor.Contains("@")) {
                    string[] actors = sp.Actor.Split(',');
                    foreach (string actor in actors) {
                        if (actor.Contains("@")) {
                            if (actorMailTo != null) {
                                actorMailTo += ",";
                            }
                            actorMailTo += actor;
                        }
                    }
                }
            } else {
                // サーバグループのメールアドレスを取得する
                resourceServerGroup = null;
                // A Guid that is neither a machine nor a server group leaves groupMailTo unset.
                resourceServerGroup = DataAccess.ServerGroup.Read(resourceEvent.Target.Guid);
                if (resourceServerGroup == null) {
                    return;
                }
                // Group Event
                Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] Group Event", jobId));

                // For the Group, Virtual and GroupWithVirtual types the address comes from the
                // parent group instead of the group itself; other types use their own MailTo.
                if (resourceServerGroup.Type == ServerGroupType.Group
                    || resourceServerGroup.Type == ServerGroupType.Virtual
                    || resourceServerGroup.Type == ServerGroupType.GroupWithVirtual) {
                    resourceServerGroup = DataAccess.ServerGroup.GetParent(resourceServerGroup);
                    if (resourceServerGroup == null) {
                        return;
                    }
                }

                groupMailTo = resourceServerGroup.MailTo;
            }
            #endregion

        }
        /// <summary>
        /// 宛先MailTo展開(escalation)
        /// </summary>
        /// <param name="escalationAction"></param>
        /// <param name="jobId"></param>
        private void expandMailTo(EscalationAction escalationAction, string jobId)
        {
            // Replaces MailTo only when a group address exists; otherwise the custom or registry
            // MailTo stays.
            if (!string.IsNullOrEmpty(groupMailTo)) {
                escalationAction.MailTo = groupMailTo;
            }
            Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                "[{0}] MailTo={1}", jobId, escalationAction.MailTo != null ? escalationAction.MailTo : ""));
        }
        /// <summary>
        /// 宛先をCustom用に展開する(Owner,Actor)
        /// </summary>
        /// <param name="escalationAction"></param>
        /// <param name="jobId"></param>
        private void expandCustomMailTo(EscalationAction escalationAction, string jobId)
        {
            // Builds MailTo as owner, then actor, then group addresses, comma-joined and skipping
            // empty parts. For example, owner "a@x", no actors and group "g@x" give "a@x,g@x".
            // With none of the three, the existing MailTo is kept.
            if (!string.IsNullOrEmpty(ownerMailTo)) {
                escalationAction.MailTo = ownerMailTo;
            }
            if (!string.IsNullOrEmpty(actorMailTo)) {
                if (!string.IsNullOrEmpty(ownerMailTo)) {
                    escalationAction.MailTo += ",";
                    escalationAction.MailTo += actorMailTo;
                } else {
                    escalationAction.MailTo = actorMailTo;
                }
            }
            if (!string.IsNullOrEmpty(groupMailTo)) {
                if (!string.IsNullOrEmpty(ownerMailTo) || !string.IsNullOrEmpty(actorMailTo))
                {
                    escalationAction.MailTo += ",";
                    escalationAction.MailTo += groupMailTo;
                } else {
                    escalationAction.MailTo = groupMailTo;
                }
            }
            // Debug
            Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                "[{0}] MailTo={1}", jobId, escalationAction.MailTo != null ? escalationAction.MailTo : ""));
        }
        // Annotation : Eventlog等の設定を
        private void expandReport(string jobId, EscalationAction escalationAction)
        {
            // Writes the event log entry for eventReceive. Nothing is written when event logging
            // is off, the first event is not a ResourceEvent, or the message is empty.
            if (!escalationAction.Eventlogging) {
                return;
            }
            ResourceEvent resourceEvent = resourceEvents[0] as ResourceEvent;
            if (resourceEvent == null) {
                return;
            }
            if (string.IsNullOrEmpty(escalationAction.EventlogMessage)) {
                return;
            }

            // デフォルトeventID
            int eventId = 530;
            // イベントレベル
            EventLogEntryType type = HardwarePartsStatusSetting.ConvertEventType(resourceEvent.ProviderId, resourceEvent.Detail.Id);
            // id割り当て type(Information,Error,Warning) * manager(bool)
            switch (type)
            {
            case EventLogEntryType.Error:
                eventId = 532;
                break;
            case EventLogEntryType.Warning:
                eventId = 531;
                break;
            case EventLogEntryType.Information:
            default:
                eventId = 530;
                break;
            }
            //  Manager以下であれば6足す
            if (!string.IsNullOrEmpty(resourceManagerName)) {
                eventId += 6;
            }

            // The single input parameter is the event target; reportData's event and action
            // information lines are then appended to the message, one per line.
            List<ReportMessage.ActionParameterModel> parameters = new List<ReportMessage.ActionParameterModel>();
            ReportMessage.ActionParameterModel ev = getEventTargetData(resourceEvent, resourceManagerName);
            parameters.Add(ev);
            reportData.InputParameter = parameters.ToArray();
            string eventlogMessage = escalationAction.EventlogMessage;
            reportData.JobId = jobId;
            foreach (string eventMessage in reportData.EventInformationMessage) {
                eventlogMessage += "\n";
                eventlogMessage += eventMessage;
            }
            foreach (string actionMessage in reportData.ActionInformationMessage) {
                eventlogMessage += "\n";
                eventlogMessage += actionMessage;
            }
            // The id keeps its Error-based value while the entry is written with the Warning type.
            if (type == EventLogEntryType.Error) {
                type = EventLogEntryType.Warning; // 重複なので変更
            }

            EscalationAction.RequestEventLogEntry(jobId, eventlogMessage, type, eventId);
        }
        // Annotation : ReportMessageのデータを提供するやつ
        private void expandReport(string jobId, EscalationAction escalationAction, reportStage stage, string actionName, string actionDescription, Dictionary<string, object> paramList, Exception happenedException)
        {
            // Writes the event log entry for the start, Complete, cancel and abort stages, feeding
            // reportData with the action summary, description, job id, exception and parameters.
            // Unlike the eventReceive overload, it checks neither the message nor the first event,
            // and its ids get no manager offset.
            if (!escalationAction.Eventlogging)
            {
                return;
            }

            List<ReportMessage.ActionParameterModel> parameters = new List<ReportMessage.ActionParameterModel>();

            // GetMethodAttribute's result is used directly; ParameterNameList and
            // ParameterDescriptionList are read as parallel lists matched by index.
            DescriptionAttribute actionDescriptionData = ActionOrder.GetMethodAttribute(actionName);
            reportData.ActionSummary = actionDescriptionData.ActionSequenceDescription;
            reportData.ActionDescription = actionDescription;
            reportData.JobId = jobId;
            reportData.HappenedException = happenedException;

            int eventId = 0;
            if (paramList != null)
            {
                foreach (string key in paramList.Keys)
                {
                    // Empty keys are skipped; a key with no matching name in the attribute gets no
                    // description.
                    if (!string.IsNullOrEmpty(key))
                    {
                        ReportMessage.ActionParameterModel parameter = new ReportMessage.ActionParameterModel();
                        parameter.ParameterName = key;
                        parameter.ModelObject = paramList[key];
                        for (int i = 0; i < actionDescriptionData.ParameterNameList.Count; i++)
                        {
                            if (actionDescriptionData.ParameterNameList[i] == key)
                            {
                                parameter.Discription = actionDescriptionData.ParameterDescriptionList[i];
                                break;
                            }
                        }
                        parameters.Add(parameter);
                    }
                }
                Job.Logger(DLevel.TRACE, "[" + jobId +"] (" + stage.ToString() + ") paramList(" + paramList.Count.ToString() + ") dataList(" + parameters.Count.ToString() + ")");
            }
            else
            {
                Job.Logger(DLevel.TRACE, "[" + jobId + "] (" + stage.ToString() + ") paramList is null...");
            }

            // start fills InputParameter as Information 540; abort and cancel fill OutputParameter
            // as Warning 542; Complete and any other stage fill OutputParameter as Information
            // 541.
            EventLogEntryType eventType = EventLogEntryType.SuccessAudit;
            switch (stage)
            {
            case reportStage.start:
                reportData.InputParameter = parameters.ToArray();
                eventType = EventLogEntryType.Information;
                eventId = 540;
                break;
            case reportStage.abort:
            case reportStage.cancel:
                reportData.OutputParameter = parameters.ToArray();
                eventType = EventLogEntryType.Warning;
                eventId = 542;
                break;
            case reportStage.Complete:
            default:
                reportData.OutputParameter = parameters.ToArray();
                eventType = EventLogEntryType.Information;
                eventId = 541;
                break;
            }

            // Appends reportData's messages line by line, the same way as for eventReceive.
            string eventlogMessage = escalationAction.EventlogMessage;
            foreach (string eventMessage in reportData.EventInformationMessage)
            {
                eventlogMessage += "\n";
                eventlogMessage += eventMessage;
            }
            foreach (string actionMessage in reportData.ActionInformationMessage)
            {
                eventlogMessage += "\n";
                eventlogMessage += actionMessage;
            }
            EscalationAction.RequestEventLogEntry(jobId, eventlogMessage, eventType, eventId);
        }

        /// <summary>
        /// ReportMessage を使って送信先メールフォーマットを完成させる
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="escalationAction"></param>
        /// <param name="preActionFrame"></param>
        /// <returns></returns>
        private void expandReportCustomMail(string jobId, EscalationAction escalationAction, ActionFrame preActionFrame)
        {
            // Fills reportData with the event target, the job id and, when given, the previous
            // action's summary, description and exception. It then appends reportData's event and
            // action information lines to the mail body. Nothing is appended when the first event
            // is not a ResourceEvent.
            ResourceEvent resourceEvent = resourceEvents[0] as ResourceEvent;
            if (resourceEvent == null) {
                return;
            }
            List<ReportMessage.ActionParameterModel> parameters = new List<ReportMessage.ActionParameterModel>();
            ReportMessage.ActionParameterModel ev = getEventTargetData(resourceEvent, resourceManagerName);
            parameters.Add(ev);
            reportData.InputParameter = parameters.ToArray();
            reportData.JobId = jobId;
            if (preActionFrame != null) {
                DescriptionAttribute actionDescriptionData = ActionOrder.GetMethodAttribute(preActionFrame.Action.Action);
                reportData.ActionSummary = actionDescriptionData.ActionSequenceDescription;
                reportData.ActionDescription = preActionFrame.Action.Description;
                reportData.HappenedException = preActionFrame.HappenedException;
            }

            foreach (string eventMessage in reportData.EventInformationMessage) {
                escalationAction.MailMessage += "\n";
                escalationAction.MailMessage += eventMessage;
            }
            foreach (string actionMessage in reportData.ActionInformationMessage) {
                escalationAction.MailMessage += "\n";
                escalationAction.MailMessage += actionMessage;
            }
        }
        /// <summary>
        /// メール送信　subjectを置き換える(%XX%)でReportMessageが引けると便利
        /// </summary>
        /// <param name="subjectMessage"></param>
        /// <returns></returns>
        private string CustomMailSubject(string subjectMessage, string jobId)
        {
            // Expands %JobId% and %EventNumber% in the subject. A placeholder wrapped in single
            // quotes is kept literally, with the quotes removed. For example, "Job %JobId% done"
            // with job "42" becomes "Job 42 done", and "'%JobId%' x" becomes "%JobId% x".
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("%JobId%", jobId);
            dic.Add("%EventNumber%", reportData.EventNumber);

            char separateChar = '\'';
            int startIndex = -1;
            string orgSubject = string.Copy(subjectMessage);
            try {
                // 一致する要素を探して
                foreach (string key in dic.Keys) {
                    // 前文～（"/PRE"） 文 ("/POST")～後文のような区切りで切り出しで番地取得
                    startIndex = subjectMessage.IndexOf(key);
                    // Trace for "'%JobId%' x": the key is found at 1 with quotes at 0 and 8, and
                    // removing index 8 then 0 gives "%JobId% x". startIndex becomes 1+7-1=7, just
                    // past the literal, so it is not matched again. A placeholder at position 0 or
                    // at the very end cannot be quoted and is always replaced.
                    while (0 <= startIndex) {
                        bool replace = true;
                        if (0 < startIndex && startIndex + key.Length < subjectMessage.Length
                            && separateChar == subjectMessage[startIndex - 1]
                            && separateChar == subjectMessage[startIndex + key.Length])
                        {
                            // 区切り記号がついている場合は区切り記号ごと削除
                            subjectMessage = subjectMessage.Remove(startIndex + key.Length, separateChar.ToString().Length);
                            subjectMessage = subjectMessage.Remove(startIndex - 1, separateChar.ToString().Length);
                            replace = false;
                            startIndex += key.Length - 1;
                        }
                        if (replace) {
                            subjectMessage = subjectMessage.Remove(startIndex, key.Length);
                            subjectMessage = subjectMessage.Insert(startIndex, dic[key]);
                            // Resuming after the inserted value keeps a replacement that itself
                            // contains a placeholder from being expanded again.
                            startIndex += dic[key].Length;
                        }
                        // IndexOf throws for a start index beyond the length, so the loop stops
                        // first.
                        if (subjectMessage.Length < startIndex) {
                            break;
                        }
                        startIndex = subjectMessage.IndexOf(key, startIndex);
                    }
                }
                Job.Logger(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture,
                    "[{0}] CustomMailSubject():Subject={1}", jobId, subjectMessage));
                return subjectMessage;
            }
            catch (Exception ex) {
                // Any failure, such as a null job id or event number reaching Insert, returns the
                // untouched subject.
                Job.Logger(DLevel.FATAL, string.Format(CultureInfo.CurrentCulture,
                    "Exception:{0}", ex.Message));
                return orgSubject;
            }
        }
        /// <summary>
        /// 通知対象のデータ
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        private ReportMessage.ActionParameterModel getEventTargetData(ResourceEvent evt, string name)
        {
            // The parameter name says what ModelObject holds: Device (name and identifier only),
            // Machine, Group when no machine has the Guid, or Manager when a manager name is
            // given. ModelObject can still be null when the group lookup also fails.
            ReportMessage.ActionParameterModel apModel = new ReportMessage.ActionParameterModel();
            apModel.Discription = "Event Target";
            if (isDeviceEvent()) {
                apModel.ParameterName = "Device";
                apModel.DeviceName = evt.DeviceName;
                apModel.Identifier = evt.Identifier;
                return apModel;
            }
            if (string.IsNullOrEmpty(name)) {
                apModel.ParameterName = "Machine";
                apModel.ModelObject = DataAccess.Machine.Read(evt.Target.Guid);
                if (apModel.ModelObject == null) {
                    apModel.ParameterName = "Group";
                    apModel.ModelObject = DataAccess.ServerGroup.Read(evt.Target.Guid);
                }
            } else {
                apModel.ParameterName = "Manager";
                apModel.ModelObject = DataAccess.Manager.Read(evt.Target.Guid);
            }
            return apModel;
        }
        /// <summary>
        /// DeviceMonitorのイベントか
        /// </summary>
        /// <returns></returns>
        private bool isDeviceEvent()
        {
            // True only when the first event is a ResourceEvent with a target device that has an
            // IP.
            ResourceEvent evt = resourceEvents[0] as ResourceEvent;
            if (evt == null) {
                return false;
            }
            return evt.TargetDevice != null && evt.TargetDevice.Ip != null;
        }
        #endregion
        #region Custom
        /// <summary>
        /// ESMAlert文章を取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string getEventlogBodyFormat(PvmCustomXmlNotificationNotificationSetting data)
        {
            // Chooses the text whose CultureInfo equals the current culture's parent name, for
            // instance "ja" under ja-JP, stopping at the first such match; otherwise it falls back
            // to an "en" entry. An empty matching text also falls back to "en", and null is
            // returned when neither exists.
            if (data.EventlogBody == null) {
                return null;
            }
            string defaultFormat = null;
            string enFormat = null;
            foreach (PvmCustomXmlNotificationNotificationSettingEventlogBody body in data.EventlogBody) {
                if (body.CultureInfo == "en") {
                    enFormat = body.Value;
                }
                if (body.CultureInfo == CultureInfo.CurrentCulture.Parent.Name) {
                    defaultFormat = body.Value;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(defaultFormat)) {
                return defaultFormat;
            }
            return enFormat;
        }
        /// <summary>
        /// SendMail文章を取得
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string getMailBodyFormat(PvmCustomXmlNotificationNotificationSetting data)
        {
            // Uses the same culture selection as getEventlogBodyFormat, applied to MailBody.
            if (data.MailBody == null) {
                return null;
            }
            string defaultFormat = null;
            string enFormat = null;
            foreach (PvmCustomXmlNotificationNotificationSettingMailBody body in data.MailBody) {
                if (body.CultureInfo == "en") {
                    enFormat = body.Value;
                }
                if (body.CultureInfo == CultureInfo.CurrentCulture.Parent.Name) {
                    defaultFormat = body.Value;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(defaultFormat)) {
                return defaultFormat;
            }
            return enFormat;
        }
        private string getMailSubjectFormat(PvmCustomXmlNotificationNotificationSetting data)
        {
            // Uses the same culture selection, applied to MailSubject.
            if (data.MailSubject == null) {
                return null;
            }
            string defaultFormat = null;
            string enFormat = null;
            foreach (PvmCustomXmlNotificationNotificationSettingMailSubject subject in data.MailSubject) {
                if (subject.CultureInfo == "en") {
                    enFormat = subject.Value;
                }
                if (subject.CultureInfo == CultureInfo.CurrentCulture.Parent.Name) {
                    defaultFormat = subject.Value;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(defaultFormat)) {
                return defaultFormat;
            }
            return enFormat;
        }

        /// <summary>
        /// カスタムのItemを作る
        /// </summary>
        /// <param name="bodyItems"></param>
        /// <param name="jobId"></param>
        /// <param name="actionName"></param>
        /// <returns></returns>
        private string[] convertBodyItems(string[] bodyItems, string jobId, string actionName)
        {
            // Produces one string per item in input order, so item i fills {i} of the format.
            // Names not handled below come from the constructor's input parameters via ToString,
            // otherwise "----". For example, JobNumber, Unknown and EventNumber with job "7" and
            // first event number "E1" give "7", "----", "E1".
            List<string> results = new List<string>();
            string eventNumber;
            foreach (string item in bodyItems) {
                // Reset for each item so the default case gets "----" rather than a number left by
                // an earlier EventNumber item.
                eventNumber = "----";
                switch (item) {
                    // Action等で登録されたリソースマネージャメッセージインプット用
                    case "ResourceMessage":
                        // This and the group name may be null; string.Format renders a null
                        // argument as an empty string.
                        results.Add(resourceEventMessage);
                        break;
                    case "JobNumber":
                        results.Add(jobId);
                        break;
                    case "ResourceGroup":
                        results.Add(groupName);
                        break;
                    case "ActionName":
                        results.Add(actionName);
                        break;
                    case "EventNumber":
                        foreach (EventBase evt in resourceEvents) {
                            ResourceEvent rsevt = evt as ResourceEvent;
                            if (rsevt != null) {
                                eventNumber = rsevt.EventNumber;
                                break;
                            }
                        }
                        results.Add(eventNumber);
                        break;
                    default:
                        // EscalationActionの設定にあればIndexで格納
                        // 無ければハイフンで格納
                        if (items.ContainsKey(item) && items[item] != null) {
                            results.Add(items[item].ToString());
                        } else {
                            results.Add(eventNumber);
                        }
                        break;
                }
            }
            return results.ToArray();
        }
        #endregion
    }
}
