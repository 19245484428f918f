/*
 * Holds the mail and Windows event log settings for one report, fills unset values from the
 * registry and from CMDB general parameters, and then sends the report. A caller sets any
 * properties it wants, calls UpdateByRegistory to fill the rest, and then calls doReport or
 * doReportMail. Mail goes out synchronously through SmtpClient. Event log entries are only queued
 * by RequestEventLogEntry; EventLogQueueWorkerThread, which loops forever and so needs its own
 * thread, later writes them through RawEventlogWriteEntry. That write first checks a static list
 * of disabled event ids, read from the CMDB and refreshed at most every five minutes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Globalization;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Core;

using GeneralParameterDao = ZenvoNor.ConfigurationManagement.Dao.GeneralParameter;
using GeneralParameterModel = ZenvoNor.Model.GeneralParameter;

namespace ZenvoNor
{
    public class EscalationAction : IDisposable
    {
        //
        // Constructor
        //
        public EscalationAction()
        {
            // default custom mode is false
            eventlogCustom = false;
            sendMailCustom = false;
        }

        /// <summary>
        /// A true custom flag makes UpdateByRegistory keep the caller's eventlogging or sendMail
        /// value instead of replacing it with the registry switch.
        /// </summary>
        public EscalationAction(bool eventlogCustom, bool sendMailCustom)
        {
            this.eventlogCustom = eventlogCustom;
            this.sendMailCustom = sendMailCustom;
        }


        //
        // field
        //
        // eventlog
        private bool eventlogCustom;
        private bool eventlogging;
        /// <summary>
        /// 0 means unset; winEventLogWrite then picks an id from eventlogType and stores it here.
        /// </summary>
        private int eventlogId;
        private EventLogEntryType eventlogType = EventLogEntryType.Information;
        private string eventlogMessage;

        //registory path
        private readonly string regRootPath = @"SOFTWARE\CALTETIX\PVM\Base\Report";

        // mail
        private bool sendMailCustom;
        private bool sendMail;
        private string mailFrom;
        private string mailTo;
        private string mailCc;
        private string mailBcc;
        private string mailCharCode;
        private string sMTPServer;
        /// <summary>
        /// 0 means unset, and only then does UpdateByRegistory copy in the CMDB port; read it
        /// through SmtpPort, which validates the range.
        /// </summary>
        private int mailPort;
        private string mailSubject;
        private string mailMessage;
        private string mailAccount;
        private string mailPassword;
        private bool smtpSendPassword;
        private bool smtpEnableSsl;

        // property
        private List<string> warningMessages = new List<string>();

        /// <summary>
        /// When true, mail send exceptions are rethrown after they are logged and recorded.
        /// </summary>
        private bool testMode;


        //
        // property method
        //

        // eventlog begin

        /// <summary>
        /// EventLog情報を設定するかどうか
        /// </summary>
        public bool EventlogCustom
        {
            get { return eventlogCustom; }
        }

        /// <summary>
        /// EventLog出力するかどうか
        /// </summary>
        public bool Eventlogging
        {
            get { return eventlogging; }
            set { eventlogging = value; }
        }

        /// <summary>
        /// イベントID
        /// </summary>
        public int EventlogId
        {
            get { return eventlogId; }
            set { eventlogId = value; }
        }

        /// <summary>
        /// イベント種類
        /// </summary>
        public System.Diagnostics.EventLogEntryType EventlogType
        {
            get { return eventlogType; }
            set { eventlogType = value; }
        }

        /// <summary>
        /// イベントメッセージ
        /// </summary>
        public string EventlogMessage
        {
            get { return eventlogMessage; }
            set { eventlogMessage = value; }
        }

        /// <summary>
        /// Mail情報を設定するかどうか
        /// </summary>
        public bool SendMailCustom
        {
            get { return sendMailCustom; }
        }

        /// <summary>
        /// mailを送信するかどうか
        /// </summary>
        public bool SendMail
        {
            get { return sendMail; }
            set { sendMail = value; }
        }

        /// <summary>
        /// mailの送信元
        /// </summary>
        public string MailFrom
        {
            get { return mailFrom; }
            set { mailFrom = value; }
        }

        /// <summary>
        /// mailの送信先
        /// </summary>
        public string MailTo
        {
            get { return mailTo; }
            set { mailTo = value; }
        }

        /// <summary>
        /// mailのCc
        /// </summary>
        public string MailCc
        {
            get { return mailCc; }
            set { mailCc = value; }
        }

        /// <summary>
        /// mailのBcc
        /// </summary>
        public string MailBcc
        {
            get { return mailBcc; }
            set { mailBcc = value; }
        }

        /// <summary>
        /// mailで使うcharCode
        /// NULLやemptyだと"SmtpClient"のデフォルトが使われる
        /// </summary>
        public string MailCharCode
        {
            get { return mailCharCode; }
            set { mailCharCode = value; }
        }

        /// <summary>
        /// SMTP server / mail server
        /// </summary>
        public string SMTPServer
        {
            get { return sMTPServer; }
            set { sMTPServer = value; }
        }

        /// <summary>
        /// The getter returns 25 whenever the stored value is outside 1..65535, for example 0 or
        /// 70000. The setter stores any value, so the field can differ from what the getter
        /// returns.
        /// </summary>
        public int SmtpPort
        {
            get
            {
                if (mailPort > 0 && mailPort < 65536)
                    return mailPort;
                return 25;
            }
            set
            {
                mailPort = value;
            }
        }

        /// <summary>
        /// mail subject
        /// </summary>
        public string MailSubject
        {
            get { return mailSubject; }
            set { mailSubject = value; }
        }

        /// <summary>
        /// mail message(body)
        /// </summary>
        public string MailMessage
        {
            get { return mailMessage; }
            set { mailMessage = value; }
        }

        /// <summary>
        /// ユーザーアカウント(ユーザー認証メールサーバ用)
        /// </summary>
        public string MailAccount
        {
            // Falls back to mailFrom when no account is set, so authentication then uses the
            // sender address. UpdateByRegistory tests the raw field, not this fallback.
            get { return string.IsNullOrEmpty(mailAccount) ? mailFrom : mailAccount; }
            set { mailAccount = value; }
        }

        /// <summary>
        /// ユーザーパスワード(ユーザー認証メールサーバ用)
        /// </summary>
        public string MailPassword
        {
            get { return mailPassword; }
            set { mailPassword = value; }
        }

        /// <summary>
        /// SMTP server向け。Account情報を利用するか(基本的にはMailAccount ! empty)
        /// </summary>
        public bool SmtpSendPassword
        {
            get { return smtpSendPassword; }
            set { smtpSendPassword = value; }
        }

        public bool SmtpEnabelSsl
        {
            get { return smtpEnableSsl; }
            set { smtpEnableSsl = value; }
        }

        public bool TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }

        /// <summary>
        /// Returns a copy, so changing the array does not alter the collected warnings.
        /// </summary>
        public string[] WarningMessages
        {
            get { return warningMessages.ToArray(); }
        }

        //
        // static field
        //
        private static DebugLog logger = null;


        //
        // method
        //
        public void Dispose()
        {
            Dispose(true);
        }


        protected virtual void Dispose(Boolean disposing)
        {
        }


        /// <summary>
        /// Reads the Mail, MailFrom, MailTo, SMTPServer and ESMAlert registry values and the SMTP_*
        /// CMDB parameters into locals, then merges them. Values already set on the object win; the
        /// locals only fill fields that are still empty, false or zero. An exception at any step
        /// ends the reading: later locals keep their defaults (port 25, flags off), and the merge
        /// below still runs.
        /// </summary>
        public void UpdateByRegistory()
        {
            int sendMailFlag = 0;
            string fromAddress = null;
            string toAddress = null;
            string server = null;
            int logging = 0;
            string user = null;
            string pass = null;
            bool sendPassword = false;
            bool enableSsl = false;
            int port = 25;

            //////////////////////////////
            // レジストリの取得
            //   mail情報とeventlog
            //////////////////////////////
            try
            {
                // If the key is missing, OpenSubKey returns null and the first GetValue throws.
                // The int casts also throw when a value is not a DWORD. Either way the outer catch
                // logs it and the defaults remain.
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(regRootPath))
                {
                    // get sendMail
                    sendMailFlag = (int)regkey.GetValue("Mail", 0);
                    // get if sendMail = 1
                    if (sendMailFlag == 1)
                    {
                        fromAddress = (string)regkey.GetValue("MailFrom", "");
                        fromAddress = fromAddress.Trim();
                        toAddress = (string)regkey.GetValue("MailTo", "");
                        toAddress = toAddress.Trim();
                        server = (string)regkey.GetValue("SMTPServer", "");
                        server = server.Trim();
                    }

                    // get logging
                    logging = (int)regkey.GetValue("ESMAlert", 0);
                }

                //////////////////////////////
                // mail認証用情報
                //   registryではなくCmdbから参照する
                //////////////////////////////
                using (Transaction t = Cmdb.Maintenance.GetTransaction())
                {
                    GeneralParameterDao dao = t.GetDao<GeneralParameterDao>();

                    //////////////////////////////
                    // user / password(no empty)でsmtp serverの認証を行うか?
                    //   SMTP_userName / SMTP_password / SMTP_enableSsl
                    //////////////////////////////
                    GeneralParameterModel now = dao.Read("SMTP_userName");
                    if (now != null)
                        user = now.Value;
                    // A password that fails to decode leaves pass null. It is logged as a warning
                    // and the remaining parameters are still read.
                    now = dao.Read("SMTP_password");
                    if (now != null)
                    {
                        string encodePass = now.Value;
                        try
                        {
                            pass = ZenvoNor.Encoding.Decode(encodePass);
                        }
                        catch (Exception ee)
                        {
                            Logger(DLevel.WARN, "mail Password decode Error!");
                            LoggerOfException(DLevel.WARN, ee);
                        }
                    }

                    now = dao.Read("SMTP_Send_password");
                    // Only a case-insensitive "true" switches these flags on; a missing, empty or
                    // other value leaves them false.
                    if (now != null && !string.IsNullOrEmpty(now.Value) && now.Value.ToLower() == "true")
                        sendPassword = true;
                    now = dao.Read("SMTP_EnableSsl");
                    if (now != null && !string.IsNullOrEmpty(now.Value) && now.Value.ToLower() == "true")
                        enableSsl = true;
                    now = dao.Read("SMTP_Port");
                    // A missing or empty parameter keeps port at 25. An unparsable one makes
                    // TryParse write 0 into port, which reaches SmtpPort as 0 and is later read
                    // back as 25. A value of "587" gives 587.
                    if (now != null && !string.IsNullOrEmpty(now.Value) && !int.TryParse(now.Value, out port))
                        Logger(DLevel.WARN, "SMTP_Port value ? " + now.Value);
                }
            }
            catch (Exception ee)
            {
                LoggerOfException(DLevel.NG, ee);
            }

            ///////////////////////////////////////
            // 以下registryから取得した情報を有効にする
            //   自分自身にmail/eventlog情報を持っているのであり、
            //   あればそちらを優先する
            ///////////////////////////////////////

            //////////////////////////////
            // eventlogging情報のセット
            //////////////////////////////
            if (!eventlogCustom)
            {
                eventlogging = false; // eventlogCustom ? not use cmdb eventlog
                if (logging == 1)
                    eventlogging = true;  // logging on 
            }

            //////////////////////////////
            // mail情報のセット
            //////////////////////////////
            if (!sendMailCustom)
            {
                sendMail = false;   // mailCustom ? not use cmdb mail
                if (sendMailFlag == 1)
                    this.sendMail = true; // send mail
            }

            //////////////////////////////
            // 以下は上記で取得した情報があれば使わない情報
            //////////////////////////////
            if (string.IsNullOrEmpty(sMTPServer))
                sMTPServer = server;
            if (string.IsNullOrEmpty(mailFrom))
                mailFrom = fromAddress;
            if (string.IsNullOrEmpty(mailTo))
                mailTo = toAddress;
            if (!this.smtpSendPassword)
                this.smtpSendPassword = sendPassword;
            if (!this.smtpEnableSsl)
                this.smtpEnableSsl = enableSsl;
            if (string.IsNullOrEmpty(this.mailAccount))
                this.mailAccount = user;
            if (string.IsNullOrEmpty(this.mailPassword))
                this.mailPassword = pass;
            if (this.mailPort == 0)
                this.SmtpPort = port;

            // With no server from either source, mail is turned off, even when sendMailCustom let
            // the caller switch it on.
            if (string.IsNullOrEmpty(sMTPServer) && this.sendMail)
            {
                // disable
                this.sendMail = false;
                Logger(DLevel.WARN, "SMTP server is null... so disable sendMail");
            }
        }

        /// <summary>
        /// Runs mail first and then the event log, storing each result in its own local so both
        /// steps run. Returns true only when both succeeded or were disabled.
        /// </summary>
        public bool doReport(string jobId)
        {
            bool sendMail;
            bool logging;

            warningMessages.Clear();

            Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] start report mail({1}) eventLog({2})", jobId, this.sendMail.ToString(), eventlogging.ToString()));

            // In test mode sMTPMailSend can throw, and the event log step is then skipped.
            sendMail = sMTPMailSend(jobId);
            logging = winEventLogWrite(jobId);
            if (sendMail && logging)
                return true;
            return false;
        }

        /// <summary>
        /// mail 送信 
        /// (eventlog記録はしない)
        /// 
        /// 返値 : 送信成功は true / 送信失敗 false (送信無効は true)
        /// 返値はwarningの有無ではない
        /// </summary>
        public bool doReportMail(string jobId)
        {
            warningMessages.Clear();
            Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] start report mail({1})", jobId, this.sendMail.ToString()));
            // Returns true when mail is disabled, so the result does not say whether a mail was
            // sent; warnings are read separately through WarningMessages.
            return sMTPMailSend(jobId);
        }


        /// <summary>
        /// SMTP server経由でmail通知を行う
        /// EventLog出力は行わない
        /// </summary>
        private bool sMTPMailSend(string jobId)
        {
            // mail送信オプションがOFFの場合はtrueで返値を返す
            if (!sendMail)    // server setting "send mail?" off
                return true;

            // Stays false on any caught failure, which is the result outside test mode.
            bool ret = false;

            try
            {
                SmtpClient sc = new SmtpClient();
                sc.Host = sMTPServer;

                // "password send(指定はuser情報)" になっているか?
                if (smtpSendPassword && !string.IsNullOrEmpty(MailAccount))
                {
                    Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] set Credentials ( {1} / {2} )", jobId, MailAccount, "---"));
                    sc.Credentials = new NetworkCredential(MailAccount, mailPassword);
                    if (smtpEnableSsl)
                        sc.EnableSsl = true;
                    Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "[{0}] UseDefaultCredentials is {1}  EnableSsl is {2}", jobId, sc.UseDefaultCredentials.ToString(), sc.EnableSsl.ToString()));
                }

                // Uses the validated getter, so a stored port of 0 connects on 25.
                sc.Port = SmtpPort;
                Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] mail server: {1} / {2}", jobId, sMTPServer, SmtpPort.ToString()));
                Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] mail To: {1}", jobId, mailTo));
                Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] mail From: {1}", jobId, mailFrom));
                if (!string.IsNullOrEmpty(mailCc))
                    Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] mail Cc: {1}", jobId, mailCc));
                if (!string.IsNullOrEmpty(mailBcc))
                    Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] mail Bcc: {1}", jobId, mailBcc));
                if (!string.IsNullOrEmpty(mailCharCode))
                    Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] mail Code: {1}", jobId, mailCharCode));
                // The plain Send overload is used when there is no char code, Cc or Bcc; otherwise
                // a MailMessage is built. An unknown encoding name makes Encoding.GetEncoding
                // throw; the general handler catches it and records it as a warning.
                if (string.IsNullOrEmpty(mailCharCode) && string.IsNullOrEmpty(mailCc) && string.IsNullOrEmpty(mailBcc))
                {
                    sc.Send(mailFrom, mailTo, mailSubject, mailMessage);
                }
                else
                {
                    MailMessage mm = new MailMessage(mailFrom, mailTo, mailSubject, mailMessage);
                    if (!string.IsNullOrEmpty(mailCharCode))
                    {
                        mm.BodyEncoding = System.Text.Encoding.GetEncoding(mailCharCode);
                        mm.SubjectEncoding = mm.BodyEncoding;
                    }
                    // MailAddressCollection.Add accepts a comma-separated list, so mailCc and
                    // mailBcc may hold several addresses.
                    if (!string.IsNullOrEmpty(mailCc))
                        mm.CC.Add(mailCc);
                    if (!string.IsNullOrEmpty(mailBcc))
                        mm.Bcc.Add(mailBcc);
                    sc.Send(mm);
                }
                ret = true;
                Logger(DLevel.INFO, string.Format(CultureInfo.CurrentCulture, "[{0}] send mail success: [{1}]:{2}", jobId, mailSubject, mailMessage));
            }
            catch (SmtpException e)
            {
                // The status code from the SMTP server goes to both the log and the warnings, and
                // the inner exception's message is added when there is one.
                Logger(DLevel.NG, "[" + jobId + "] mail send error! StatusCode(From SMTP server) is " + e.StatusCode.ToString());
                warningMessages.Add(string.Format(CultureInfo.CurrentCulture, "{0} (SmtpStatusCode is {1})", e.Message, e.StatusCode.ToString()));

                if (e.InnerException != null)
                {
                    Logger(DLevel.NG, "[" + jobId + "] InnerException Message = " + e.InnerException.Message);
                    warningMessages.Add(e.InnerException.Message);
                }
                LoggerOfException(DLevel.NG, e);
                if (testMode)
                    throw;  // webconsole側に転送する
            }
            catch (Exception e)
            {
                Logger(DLevel.NG, "[" + jobId + "] mail send Exception!");
                warningMessages.Add("SMTP error : " + e.Message);
                LoggerOfException(DLevel.NG, e);
                if (testMode)
                    throw;  // webconsole側に転送する
            }

            return ret;
        }


        /// <summary>
        /// EventLog出力
        /// </summary>
        /// <param name="jobId"></param>
        private bool winEventLogWrite(string jobId)
        {
            // Returns true when event logging is off. Otherwise the result only says that the
            // entry was queued, not that it was written.
            if (!eventlogging)
                return true;

            // イベントログのID設定
            if (eventlogId == 0)
            {
                // 未設定(プログラム外で設定ずみの場合はそのまま利用する)
                switch (this.eventlogType)
                {
                    case EventLogEntryType.Error:
                        eventlogId = 501;
                        break;
                    case EventLogEntryType.Warning:
                        eventlogId = 503;
                        break;
                    default:    // infomation
                        eventlogId = 502;
                        break;
                }
            }

            return RequestEventLogEntry(jobId, this.eventlogMessage, this.eventlogType, this.eventlogId);
        }


        ////////////////////////////////////////////////////////////
        // eventlog本体
        ////////////////////////////////////////////////////////////
        private class eventLogData
        {
            public string jobId;
            public string message;
            public EventLogEntryType type;
            public int id;

            public eventLogData(string jobId, string message, EventLogEntryType type, int id)
            {
                this.jobId = jobId;
                this.message = message;
                this.type = type;
                this.id = id;
            }
        }

        /// <summary>
        /// Shared by all instances. Every access locks the queue object itself, and Pulse on that
        /// object wakes the waiting worker.
        /// </summary>
        private static Queue<eventLogData> eventLogQueue = new Queue<eventLogData>();

        /// <summary>
        /// Returns false only when the queue field is null; otherwise it returns true once the
        /// entry is enqueued. The actual write result is only logged by the worker.
        /// </summary>
        public static bool RequestEventLogEntry(string jobId, string message, EventLogEntryType type, int id)
        {
            eventLogData data = new eventLogData(jobId, message, type, id);
            if (eventLogQueue == null)
                return false;

            lock (eventLogQueue)
            {
                eventLogQueue.Enqueue(data);
                Monitor.Pulse(eventLogQueue);
            }
            return true;
        }

        /// <summary>
        /// Waits under the lock while the queue is empty, dequeues one entry, and writes it after
        /// leaving the lock, so callers can keep enqueuing during a slow write. A failed write is
        /// only logged as a warning. A ThreadAbortException ends the loop; any other exception is
        /// logged and the loop goes on.
        /// </summary>
        public static void EventLogQueueWorkerThread()
        {
            while (true)
            {
                try
                {
                    eventLogData data;
                    lock (eventLogQueue)
                    {
                        if (eventLogQueue.Count == 0)
                        {
                            // Wait releases the lock and takes it back after a Pulse from
                            // RequestEventLogEntry.
                            Monitor.Wait(eventLogQueue);
                        }
                        data = eventLogQueue.Dequeue();
                    }
                    if (data == null)
                        continue;
                    bool ret = RawEventlogWriteEntry(data.jobId, data.message, data.type, data.id);
                    if (ret == false)
                        Logger(DLevel.WARN, "EventLog write error!: ID=" + data.id.ToString() + "  " + data.message);
                }
                catch (ThreadAbortException)
                {
                    Logger(DLevel.NOTICE, "ThreadAbort");
                    break;
                }
                catch (Exception e)
                {
                    LoggerOfException(DLevel.WARN, e);
                }
            }
        }

        /// <summary>
        /// Works in two stages: the disable check, then the write through PvmReport.EventLogOutput.
        /// A disabled id counts as success without writing. An exception during the check returns
        /// false and skips the write.
        /// </summary>
        internal static bool RawEventlogWriteEntry(string jobId, string message, EventLogEntryType type, int id)
        {
            bool ret = false;

            try
            {
                if (checkEventLogDisable(id))
                {
                    Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "[{0}] Disable EventLogging({1},ID={2}):{3}", jobId, type.ToString(), id, message));
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger(DLevel.NG, "EventLog write : CMDB error! ID=" + id.ToString() + " type:" + type.ToString());
                LoggerOfException(DLevel.NG, e);
                return false;
            }

            try
            {
                using (PvmReport.EventLogOutput elog = new PvmReport.EventLogOutput())
                {
                    ret = elog.WriteEntry(message, type, id);
                }
                Logger(DLevel.NOTICE, string.Format(CultureInfo.CurrentCulture, "[{0}] EventLogging({1},ID={2}):{3}", jobId, type.ToString(), id, message));
            }
            catch (System.ComponentModel.Win32Exception we)
            {
                // 106 is the PVMStop id in PvmEventLog. A Win32Exception for that id is logged as
                // a warning and reported as success; for any other id it is an error and returns
                // false.
                if (id != 106)
                {
                    Logger(DLevel.NG, "EventLog write error! ID=" + id.ToString() + " type:" + type.ToString());
                    Logger(DLevel.NG, string.Format(CultureInfo.CurrentCulture, " Win32Exception! errno={0}  NativeErrorCode={1} Message:{2}", we.ErrorCode.ToString(), we.NativeErrorCode.ToString(), we.Message));
                    LoggerOfException(DLevel.NG, we);
                    return false;
                }
                Logger(DLevel.WARN, "EventLog write error! ID=" + id.ToString() + " type:" + type.ToString());
                Logger(DLevel.WARN, string.Format(CultureInfo.CurrentCulture, " Win32Exception errno={0}  NativeErrorCode={1} Message:{2}", we.ErrorCode.ToString(), we.NativeErrorCode.ToString(), we.Message));
                Logger(DLevel.WARN, " ... The stop of a device is too early?");
                return true;
            }
            catch (Exception e)
            {
                Logger(DLevel.NG, "EventLog write error! ID=" + id.ToString() + " type:" + type.ToString());
                LoggerOfException(DLevel.NG, e);
                return false;
            }

            // Returns whatever WriteEntry reported.
            return ret;
        }


        ////////////////////////////////////////////////////////////
        // eventlog disable check
        ////////////////////////////////////////////////////////////
        private const string eventlogDisableKeyNameBase = "EventLog_Disable_";

        /// <summary>
        /// Each refresh replaces the list with a new one. The UTC timestamp marks the last
        /// successful refresh and stays at its default until then, so the first check always
        /// reloads.
        /// </summary>
        private static List<int> eventlogDisableList = new List<int>();
        private static DateTime updateTimeOfEventlogDisableList;

        /// <summary>
        /// Returns true when the entry should be suppressed. An id below 1, for example 0 or -5, is
        /// always suppressed. 101, 102, 105 and 106 are never suppressed, and their check never
        /// touches the CMDB. Every other id is looked up in the disable list.
        /// </summary>
        static private bool checkEventLogDisable(int id)
        {
            //
            // idが1未満は出力しない
            // 101/102/105/106 は常に出力
            //
            if (id < 1)
                return true;

            switch (id)
            {
                case 101:
                case 102:
                case 105:
                case 106:
                    return false;
                default:
                    break;
            }

            // 無効化リストの更新は5分ごと
            updateEventlogDisableList();
            if (eventlogDisableList.Contains(id))
                return true;

            return false;
        }


        static private void updateEventlogDisableList()
        {
            // update後5分たっていない場合は古い情報を使う
            // 0<elapsed<5minute
            //
            if (DateTime.UtcNow.AddMinutes(-5.0) < updateTimeOfEventlogDisableList && DateTime.UtcNow > updateTimeOfEventlogDisableList)
                return;

            try
            {
                string evlogS = eventlogDisableKeyNameBase;
                List<int> addList = new List<int>();
                using (Transaction t = Cmdb.Maintenance.GetTransaction())
                {
                    GeneralParameterDao dao = t.GetDao<GeneralParameterDao>();

                    // A key EventLog_Disable_<n> whose value is "true" in any case adds n. For
                    // example, EventLog_Disable_2085 = True disables id 2085. A non-numeric suffix
                    // or any other value is ignored, and duplicate ids are added once.
                    foreach (GeneralParameterModel gp in dao.Enumerate())
                    {
                        if (gp.ParameterKey.StartsWith(evlogS))
                        {
                            // value must be true
                            int val = 0;
                            string tohaPart = gp.ParameterKey.Remove(0, evlogS.Length);
                            if (int.TryParse(tohaPart, out val) && gp.Value.ToLower().Equals("true")
                                && !addList.Contains(val))
                                addList.Add(val);
                        }
                    }
                }
                // The list and timestamp change only after the whole enumeration succeeds, so a
                // partial read never replaces the previous list.
                EscalationAction.eventlogDisableList = addList;
                updateTimeOfEventlogDisableList = DateTime.UtcNow;
            }
            catch (ThreadAbortException)
            {
                // end package
                return;
            }
            catch (Exception dbe)
            {
                // On a DB error the previous list and timestamp remain, so the next check tries to
                // reload again.
                Logger(DLevel.WARN, "EventLog Disable check DB error! ");
                LoggerOfException(DLevel.WARN, dbe);
            }
        }


        //
        // original Logging
        //
        private static bool initLog()
        {
            if (logger != null)
                return true;

            try
            {
                logger = new DebugLog(null, ProcID.PMGR, "PVMReport%d.log", null);
            }
            catch (PvmLogException)
            {
                return false;
            }

            return true;
        }


        public static void Logger(DLevel level, string msg)
        {
            if (!initLog())
                return;

            // calling method name
            string name = logger.GetMethodName(2);

            try
            {
                logger.PutDebugLog(name, level, true, msg);
            }
            catch (PvmLogException)
            {
            }
            return;
        }

        /// <summary>
        /// The exception type line is always written at NG whatever level is passed. The stack is
        /// split on three-space runs so that each frame gets its own log line.
        /// </summary>
        internal static void LoggerOfException(DLevel level, Exception ee)
        {
            if (!initLog())
                return;

            // calling method name
            string name = logger.GetMethodName(2);

            try
            {
                logger.PutDebugLog(name, level, true, "     Exception! : " + ee.Message);
                logger.PutDebugLog(name, DLevel.NG, true, "       type     : " + ee.GetType().Name);
                if (!string.IsNullOrEmpty(ee.StackTrace))
                {
                    string[] strs = ee.StackTrace.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string tr in strs)
                        logger.PutDebugLog(name, level, true, "      stacktrace: " + tr);
                }
            }
            catch (PvmLogException)
            {
            }
            return;
        }

    }
}
