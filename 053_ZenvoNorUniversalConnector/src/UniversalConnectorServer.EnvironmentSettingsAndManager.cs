/*
 * Exposes the server's environment-settings and manager-registration operations. Environment
 * settings live in two stores: general parameters in the configuration database, read and written
 * through a transaction-scoped DAO, and log and mail-report values kept under local-machine
 * registry keys. EnumerateEnvironmentSettings merges both stores into one dictionary, and
 * UpdateEnvironmentSettings routes each key back to its own store. Every public operation runs its
 * body inside TryInvokeUsers or TryInvokeAdministrators, and bodies that need the current event
 * fetch it from activeEventList by managed thread id. Manager creation and update take two
 * invocations: the first queues an add or modify job and rethrows any exception recorded in its
 * action frame, and the second finds the stored manager and queues a collection job whose id is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;

using Microsoft.Win32;

using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using ZenvoNor.ConfigurationManagement;



using GeneralParameter = ZenvoNor.Model.GeneralParameter;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region API
        #region EnumerateEnvironmentSettings

        /// <summary>
        /// システムの環境設定をキーと値の対で返します
        /// </summary>
        /// <returns>値</returns>
        public Dictionary<string, string> EnumerateEnvironmentSettings()
        {
            // The users-level invoker returns object, so the dictionary built inside the delegate
            // is cast back here. It holds the database parameters first, then the values read from
            // the registry after the transaction has closed.
            return (Dictionary<string, string>)this.TryInvokeUsers(delegate()
            {
                Dictionary<string, string> ret = new Dictionary<string, string>();
                ConfigurationManagement.Dao.GeneralParameter gp;
                using (Transaction tr = Cmdb.Default.GetTransaction())
                {
                    // The DAO is bound to this transaction and is used only while the transaction
                    // is open.
                    gp = tr.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                    foreach (GeneralParameter result in gp.Enumerate())
                    {
                        // For the four password keys the stored value is never copied out. The
                        // entry's value is the key constant itself, so callers can see that the
                        // key exists without receiving its content.
                        if (result.ParameterKey == VMSRootPassword)
                        {
                            ret.Add(result.ParameterKey, VMSRootPassword);
                        }
                        else if (result.ParameterKey == SMTP_password)
                        {
                            ret.Add(result.ParameterKey, SMTP_password);
                        }
                        else if (result.ParameterKey == RescuePassword)
                        {
                            ret.Add(result.ParameterKey, RescuePassword);
                        }
                        else if (result.ParameterKey == ESMPRO_Password)
                        {
                            ret.Add(result.ParameterKey, ESMPRO_Password);
                        }
                        else
                        {
                            // Any other parameter is returned as stored. Dictionary.Add throws on
                            // a duplicate key, so the parameter table must not hold a key that is
                            // also added from the registry below.
                            ret.Add(result.ParameterKey, result.Value);
                        }
                    }
                }
                // GUI TimeZone 追加
                RegistryKey keyPvmGUI = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\GUI", false);
                // The finally block disposes the key only when OpenSubKey returned one.
                try
                {
                    string defaultTimeZone = Resource.DefaultTimeZoneCode;

                    // GetValue with a default returns Resource.DefaultTimeZoneCode when the value
                    // is absent from the key, so a time zone entry is present whenever the key
                    // opens.
                    ret.Add(TimeZoneCode, keyPvmGUI.GetValue(TimeZoneCode, defaultTimeZone).ToString());
                }
                finally
                {
                    if (keyPvmGUI != null)
                    {
                        keyPvmGUI.Dispose();
                    }
                }

                // ログレベル、ログサイズ 追加
                RegistryKey keyPvmLog = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\LOG", false);
                try
                {
                    ret.Add(DebugLogLevel, keyPvmLog.GetValue(DebugLogLevel).ToString());
                    // The registry holds the log size in bytes, because the update path multiplies
                    // by LogSizeBase before writing it. Dividing by LogSizeBase and rounding up
                    // turns it back into the caller's unit. For example, a stored size of
                    // 2*LogSizeBase+1 gives 2 from the division, and the remainder check raises it
                    // to 3. The unboxing casts expect a DWORD value, which is what the update path
                    // writes.
                    int logSize = (int)keyPvmLog.GetValue(DebugLogSize) / LogSizeBase;
                    if ((int)keyPvmLog.GetValue(DebugLogSize) % LogSizeBase != 0)
                    {
                        logSize++;
                    }
                    // InvariantCulture keeps the digits free of culture-specific formatting.
                    ret.Add(DebugLogSize, logSize.ToString(CultureInfo.InvariantCulture));
                }
                finally
                {
                    if (keyPvmLog != null)
                    {
                        keyPvmLog.Dispose();
                    }
                }

                // The report key comes from PvmReportRegistry, the same constant that
                // UpdateEnvironmentSettings writes to.
                RegistryKey keyPvmReport = Registry.LocalMachine.OpenSubKey(PvmReportRegistry, false);
                try
                {
                    // The report flags are stored as DWORD 0 or 1 and returned as bool.ToString()
                    // text, "True" or "False". Only the exact text "1" counts as enabled.
                    if (keyPvmReport.GetValue(Mail).ToString() == "1")
                    {
                        ret.Add(Mail, true.ToString());
                    }
                    else
                    {
                        ret.Add(Mail, false.ToString());
                    }

                    // The SMTP server and the addresses are cast to string, matching the String
                    // kind the update path writes them with.
                    ret.Add(SMTPServer, (string)keyPvmReport.GetValue(SMTPServer));
                    ret.Add(MailFrom, (string)keyPvmReport.GetValue(MailFrom));
                    ret.Add(MailTo, (string)keyPvmReport.GetValue(MailTo));

                    if (keyPvmReport.GetValue(ESMAlert).ToString() == "1")
                    {
                        ret.Add(ESMAlert, true.ToString());
                    }
                    else
                    {
                        ret.Add(ESMAlert, false.ToString());
                    }
                }
                finally
                {
                    if (keyPvmReport != null)
                    {
                        keyPvmReport.Dispose();
                    }
                }
                return ret;
            });
        }
        #endregion

        #region UpdateEnvironmentSettings
        /// <summary>
        /// システムの環境設定を変更します。
        /// </summary>
        /// <param name="settings">更新する値</param>
        public void UpdateEnvironmentSettings(Dictionary<string, string> settings)
        {
            // Writes go through the administrators-level invoker. The delegate's true result is
            // discarded by this void method.
            this.TryInvokeAdministrators(delegate()
            {
                // Locking on the Type object serializes this update with CreateManager,
                // UpdateManager and DeleteManager, and with any other code in the process that
                // locks the same object.
                lock (typeof(UniversalConnectorServer))
                {
                    // Only parameter-table changes wait for the Commit at the end of the loop. The
                    // registry writes below take effect as soon as SetValue runs and are not part
                    // of this transaction.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.GeneralParameter gp = transaction.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                        foreach (string keyName in settings.Keys)
                        {
                            // Values of the four password keys are kept out of the debug log.
                            if (keyName != VMSRootPassword && keyName != SMTP_password && keyName != RescuePassword && keyName != ESMPRO_Password)
                            {
                                Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.InvariantCulture, "Send parameter Key={0}, value[{1}]", keyName, settings[keyName]));
                            }
                            // Log level and log size bypass the parameter table. The in-memory
                            // logger is updated first, then the value is written to the log
                            // registry key as a DWORD, and the loop moves on to the next key.
                            if (keyName == DebugLogLevel || keyName == DebugLogSize)
                            {
                                // ログレベルとログサイズの設定
                                int val = Int32.Parse(settings[keyName]);
                                // The size arrives in MB. The logger receives that number, while
                                // the registry receives bytes, so 5 becomes 5*LogSizeBase.
                                // Int32.Parse above throws on non-numeric text, and the exception
                                // skips the Commit.
                                if (keyName == DebugLogSize)
                                {
                                    Logger.UpdateDebugLogSize(val);
                                    // 設定値は MB 単位のため、バイト単位に変換する
                                    val = val * LogSizeBase;
                                }
                                if (keyName == DebugLogLevel)
                                {
                                    Logger.UpdateDebugLogLevel(val);
                                }
                                RegistryKey keyPvm = Registry.LocalMachine.OpenSubKey(PvmLogRegistry, true);
                                try
                                {
                                    // The old value is read before SetValue only so the change can
                                    // be logged as old => new.
                                    string oldValue = keyPvm.GetValue(keyName).ToString();

                                    keyPvm.SetValue(keyName, val, RegistryValueKind.DWord);

                                    Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, oldValue, val));
                                }
                                finally
                                {
                                    if (keyPvm != null)
                                    {
                                        keyPvm.Dispose();
                                    }
                                }
                                continue;
                            }

                            // Mail-report keys also go straight to the report registry key: the
                            // two flags as DWORD 0 or 1, and the server and the addresses as
                            // strings.
                            if (keyName == Mail || keyName == SMTPServer || keyName == MailFrom || keyName == MailTo || keyName == ESMAlert)
                            {
                                if (keyName == Mail || keyName == ESMAlert)
                                {
                                    int nMail;
                                    // The text "0" or "1" is taken as a number. Any other text
                                    // goes through Boolean.TryParse, which leaves false on
                                    // failure. So "True" maps to 1, while "yes" or an empty string
                                    // maps to 0.
                                    if (settings[keyName] == "0" || settings[keyName] == "1")
                                    {
                                        // This TryParse cannot fail, because the text is already
                                        // known to be "0" or "1".
                                        int.TryParse(settings[keyName], out nMail);
                                    }
                                    else
                                    {
                                        Boolean bMail;
                                        Boolean.TryParse(settings[keyName], out bMail);
                                        if (bMail == true)
                                            nMail = 1;
                                        else
                                            nMail = 0;
                                    }
                                    RegistryKey keyPvm = Registry.LocalMachine.OpenSubKey(PvmReportRegistry, true);
                                    try
                                    {
                                        string reportOldValue = keyPvm.GetValue(keyName).ToString();

                                        keyPvm.SetValue(keyName, nMail, RegistryValueKind.DWord);

                                        Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, reportOldValue, nMail));
                                    }
                                    finally
                                    {
                                        if (keyPvm != null)
                                        {
                                            keyPvm.Dispose();
                                        }
                                    }
                                    continue;
                                }

                                // The server and the addresses are written as given, without
                                // validation.
                                string reportVal = settings[keyName];

                                RegistryKey keyReport = Registry.LocalMachine.OpenSubKey(PvmReportRegistry, true);
                                try
                                {
                                    string reportOldValue = keyReport.GetValue(keyName).ToString();

                                    keyReport.SetValue(keyName, reportVal, RegistryValueKind.String);

                                    Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, reportOldValue, reportVal));
                                }
                                finally
                                {
                                    if (keyReport != null)
                                    {
                                        keyReport.Dispose();
                                    }
                                }
                                continue;
                            }

                            // 環境設定値の変更
                            GeneralParameter vm = gp.Read(keyName);

                            // null の場合
                            if (vm == null)
                            {
                                // データ作成
                                vm = new GeneralParameter();
                                // A missing row is created for the key. Password keys are encoded
                                // with Encoding.Encode before storage, and only the root password
                                // is validated.
                                vm.ParameterKey = keyName;
                                if (keyName == VMSRootPassword)
                                {
                                    // The root password must match ^[^",]{1,256}$, meaning 1 to
                                    // 256 characters with no double quote or comma. It must also
                                    // contain no character outside the printable ASCII range from
                                    // space to tilde. Either failure throws before the row is
                                    // created, and Commit is skipped.
                                    if (!Utility.IsFreeString(settings[keyName], "^[^\",]{1,256}$") || Utility.IsFreeString(settings[keyName], "[^ -~]"))
                                    {
                                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
                                    }
                                    vm.Value = Encoding.Encode(settings[keyName]);
                                }
                                else if (keyName == SMTP_password || keyName == RescuePassword || keyName == ESMPRO_Password)
                                {
                                    vm.Value = Encoding.Encode(settings[keyName]);
                                }
                                else
                                {
                                    vm.Value = settings[keyName];
                                }
                                gp.Create(vm);

                                // The log shows an empty old value and masks the new value for
                                // password keys.
                                Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, "", (keyName == VMSRootPassword || keyName == SMTP_password || keyName == RescuePassword || keyName == ESMPRO_Password) ? "********" : vm.Value));
                            }
                            // null でないとき
                            else
                            {
                                // The existing row is wrapped in a ReserveResource for the span of
                                // its update. The using block disposes it even when validation
                                // throws.
                                using (ReserveResource reseveResource = new ReserveResource(vm))
                                {
                                    // パスワードの場合
                                    if (keyName == VMSRootPassword)
                                    {
                                        // This applies the same root-password rule as for a new
                                        // row.
                                        if (!Utility.IsFreeString(settings[keyName], "^[^\",]{1,256}$") || Utility.IsFreeString(settings[keyName], "[^ -~]"))
                                        {
                                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
                                        }
                                        string oldValue = vm.Value;
                                        vm.Value = Encoding.Encode(settings[keyName]);
                                        gp.Update(vm);

                                        // Both sides of the logged change are masked.
                                        Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, "********", "********"));
                                    }
                                    // パスワードの場合(レポート)
                                    else if (keyName == SMTP_password || keyName == RescuePassword || keyName == ESMPRO_Password)
                                    {
                                        // The other password keys are re-encoded and updated on
                                        // every call, without comparing against the stored value.
                                        string oldValue = vm.Value;
                                        vm.Value = Encoding.Encode(settings[keyName]);
                                        gp.Update(vm);

                                        Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, "********", "********"));
                                    }
                                    else
                                    {
                                        // ポーリングの場合
                                        if (keyName == Polling)
                                        {
                                            // When the PollingAvailable row exists, a Polling
                                            // value also drives it. A positive integer sets it to
                                            // "1", and Polling itself is then updated below. Zero,
                                            // a negative number or non-numeric text sets it to "0"
                                            // and skips the Polling update. For example, "30"
                                            // gives PollingAvailable "1" and Polling "30", while
                                            // "0" gives PollingAvailable "0" and leaves the stored
                                            // Polling unchanged.
                                            GeneralParameter pa = gp.Read(PollingAvailable);
                                            if (pa != null)
                                            {
                                                string polling = settings[keyName];
                                                int newVal;
                                                if (Int32.TryParse(polling, out newVal) && newVal > 0)
                                                {
                                                    pa.Value = "1";
                                                    gp.Update(pa);
                                                }
                                                else
                                                {
                                                    pa.Value = "0";
                                                    gp.Update(pa);
                                                    continue;
                                                }
                                            }
                                        }

                                        // 変更があるかチェック
                                        if (vm.Value != settings[keyName])
                                        {
                                            // Plain parameters are written only when the text
                                            // differs, so an unchanged key produces no update and
                                            // no log entry.
                                            string oldValue = vm.Value;
                                            vm.Value = settings[keyName];
                                            gp.Update(vm);

                                            Logger.DebugLogging(DLevel.VERIFICATION, string.Format(CultureInfo.InvariantCulture, "Update parameter Key={0}, value[{1} => {2}]", keyName, oldValue, vm.Value));
                                        }
                                    }
                                }
                            }
                        }

                        // Commit runs once, after every key has been handled. A throw on any key
                        // leaves all parameter-table changes from this call uncommitted.
                        transaction.Commit();
                    }
                }

                // The current call's event is looked up by managed thread id, so this lookup must
                // stay inside the delegate. The success log is written only after Commit has
                // returned.
                UniversalConnectorEvent actEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // 成功ログを記録
                ManagementLog.InformationLog(actEvent.ID, EventHistoryLevel.SUCCESS, string.Format(CultureInfo.CurrentCulture, Resource.UpdateEnvironmentSettings, actEvent.EventHistory != null ? actEvent.EventHistory.TargetInformation : ""));
                // The true result only satisfies the invoker's delegate signature.
                return true;
            });
        }
        #endregion

        #region SendTestMail
        /// <summary>
        /// 指定されたメール設定でテストメールを送信します。
        /// </summary>
        /// <param name="settings">メール設定</param>
        public void SendTestMail(Dictionary<string, string> settings)
        {
            this.TryInvokeAdministrators(delegate()
            {
                // An empty dictionary is rejected, but individual keys are not checked. The
                // indexer below throws KeyNotFoundException if Mail, SMTPServer, MailFrom, MailTo
                // or SMTP_port is absent, or if SMTP_userName is absent while authentication is
                // on.
                if (settings.Count <= 0)
                {
                    throw new ArgumentNullException("settings");
                }

                // Mail Alert
                int bAlt = 0;
                // The Mail flag is read as an integer first and only then as a boolean. "1" or
                // "True" enables sending, and "0", "False" or unparseable text disables it. Any
                // other integer, such as "2", also enables sending, because only 0 stops it.
                if (!int.TryParse(settings[Mail], out bAlt))
                {
                    Boolean bMail;
                    Boolean.TryParse(settings[Mail], out bMail);
                    if (bMail == true)
                        bAlt = 1;
                    else
                        bAlt = 0;
                }
                if (bAlt == 0)
                {
                    Logger.DebugLogging(DLevel.VERIFICATION, "Mail alert : No alert");
                    // With mail alerts off, the call succeeds without sending anything or checking
                    // the other settings.
                    return true;
                }

                string smtpServer = settings[SMTPServer];
                int smtpPort = 0;
                string mailFrom = settings[MailFrom];
                string mailTo = settings[MailTo];
                bool sendPassword = false;
                string mailAccount = "";
                bool sendSsl = false;

                // Required fields are checked in this order, and the first one that fails is
                // reported under its settings key.
                if (string.IsNullOrEmpty(smtpServer))
                {
                    throw new ArgumentNullException(SMTPServer);
                }
                if (string.IsNullOrEmpty(mailFrom))
                {
                    throw new ArgumentNullException(MailFrom);
                }
                if (string.IsNullOrEmpty(mailTo))
                {
                    throw new ArgumentNullException(MailTo);
                }
                // The port must parse as an integer; its range is not checked here.
                if (!int.TryParse(settings[SMTP_port], out smtpPort))
                {
                    throw new ArgumentException(SMTP_port);
                }
                // Authentication is on only when SMTP_Send_password is present and equals "true"
                // ignoring case. Any other text leaves it off.
                if (settings.ContainsKey(SMTP_Send_password) && !string.IsNullOrEmpty(settings[SMTP_Send_password]) && settings[SMTP_Send_password].ToLower().Equals("true"))
                {
                    sendPassword = true;
                }

                Logger.DebugLogging(DLevel.INNER, "SMTPServer is " + smtpServer);
                Logger.DebugLogging(DLevel.INNER, "MailFrom is " + mailFrom);
                Logger.DebugLogging(DLevel.INNER, "MailTo is " + mailTo);

                // The account name and the SSL flag are read only when authentication is on.
                // Without it, SSL stays false even if SMTP_EnableSsl is "true".
                if (sendPassword)
                {
                    mailAccount = settings[SMTP_userName];
                    if (settings.ContainsKey(SMTP_EnableSsl) && !string.IsNullOrEmpty(settings[SMTP_EnableSsl]) && settings[SMTP_EnableSsl].ToLower().Equals("true"))
                    {
                        sendSsl = true;
                    }
                }

                // Building and sending both happen inside this try, so any failure reaches the
                // caller as an ExecuteException.
                try
                {
                    EscalationAction _action = new EscalationAction();
                    // UpdateByRegistory is called before the assignments below, so every field
                    // assigned afterwards holds the caller's value whatever UpdateByRegistory
                    // loaded.
                    _action.UpdateByRegistory();

                    _action.SMTPServer = smtpServer;
                    _action.MailFrom = mailFrom;
                    _action.MailTo = mailTo;
                    _action.SmtpPort = smtpPort;
                    _action.SmtpSendPassword = sendPassword;
                    _action.MailAccount = mailAccount;
                    // The password is assigned only when supplied. Otherwise the field keeps
                    // whatever value it held after UpdateByRegistory.
                    if (settings.ContainsKey(SMTP_password))
                    {
                        _action.MailPassword = settings[SMTP_password];
                    }
                    _action.SmtpEnabelSsl = sendSsl;
                    // The subject and body come from resources, so the caller cannot change the
                    // test message.
                    _action.MailSubject = Resource.SendTestMailSubject;
                    _action.MailMessage = Resource.SendTestMailBody;
                    _action.Eventlogging = false;
                    _action.SendMail = true;
                    _action.TestMode = true;

                    Logger.DebugLogging(DLevel.INNER, "--------- [SendTestMail] ---------");
                    Logger.DebugLogging(DLevel.INNER, string.Format("SMTPServer is {0}", _action.SMTPServer));
                    // Both the assigned property and the parsed local are logged, so any
                    // difference between them shows up in the debug log.
                    Logger.DebugLogging(DLevel.INNER, string.Format("SMTPPort is {0} ({1})", _action.SmtpPort.ToString(), smtpPort.ToString()));
                    Logger.DebugLogging(DLevel.INNER, string.Format("Mail(From) is {0}", _action.MailFrom));
                    Logger.DebugLogging(DLevel.INNER, string.Format("Mail(To) is {0}", _action.MailTo));
                    Logger.DebugLogging(DLevel.INNER, string.Format("MailSubject is {0}", _action.MailSubject));
                    Logger.DebugLogging(DLevel.INNER, string.Format("MailMessage is {0}", _action.MailMessage));

                    if (sendPassword)
                    {
                        Logger.DebugLogging(DLevel.INNER, "SMTP Authentication is TRUE");
                        Logger.DebugLogging(DLevel.INNER, string.Format("SMTP Account is {0} ({1})", _action.MailAccount, mailAccount));
                        Logger.DebugLogging(DLevel.INNER, string.Format("TSL Connection is {0}", _action.SmtpEnabelSsl.ToString()));
                    }
                    else
                    {
                        Logger.DebugLogging(DLevel.INNER, "SMTP Authentication is FALSE");
                    }
                    
                    Logger.DebugLogging(DLevel.INNER, "----------------------------------");

                    _action.doReport("TEST");
                }
                catch (Exception e)
                {
                    // The full exception goes to the exception log. The caller receives an
                    // ExecuteException whose message joins the outer message and, when present,
                    // the first inner message as "outer : inner". Deeper inner exceptions are not
                    // included.
                    Logger.ExceptionLogging(e);
                    string errMsg = string.Empty;
                    if (e.InnerException != null)
                    {
                        errMsg = string.Format(CultureInfo.CurrentCulture, "{0} : {1}", e.Message, e.InnerException.Message);
                    }
                    else
                    {
                        errMsg = e.Message;
                    }

                    throw new ExecuteException(errMsg);
                }

                return true;
            });
        }
        #endregion

        #endregion

        #region ManagerOperation
        #region CreateManager
        /// <summary>
        /// マネージャを登録します。
        /// </summary>
        /// <param name="manager">作成するManager</param>
        /// <param name="managerIdentifier">作成するManagerのIdentifier</param>
        /// <returns>ジョブ ID</returns>
        [API(Outline = "AddManager")]
        public string CreateManager(Manager manager, Guid managerIdentifier)
        {
            // The first invocation validates the manager, normalizes its fields and queues the add
            // job. Its result, the add job's id, is used below only to decide whether to continue.
            string jobId = (string)TryInvokeAdministrators(delegate()
            {
                Logger.ManagerLogging(manager);

                if (manager == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "manager"));
                }

                // The thread-keyed event becomes the single event passed to ActionOrder.
                UniversalConnectorEvent actEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = { actEvent };

                lock (typeof(UniversalConnectorServer))
                {
                    string manegerName = "";

                    // Provider types get a fixed host name, which is also the label used in the
                    // logs, and their address and password are left as given. Other types take
                    // their log name from GetManagerNameInternal before the host name can be moved
                    // into IpAddress below.
                    if (manager.Type == ManagerType.VMware_VMsProvider)
                    {
                        manager.HostName = manegerName = "ESXi";
                    }
                    else if (manager.Type == ManagerType.HyperV_VMsProvider)
                    {
                        manager.HostName = manegerName = "Hyper-V";
                    }
                    else if (manager.Type == ManagerType.KVM_VMsProvider)
                    {
                        manager.HostName = manegerName = "KVM";
                    }
                    else
                    {
                        manegerName = GetManagerNameInternal(manager);

                        // ホスト名が IP アドレスに変換できるか試す
                        IPAddress ipaddress = null;
                        if (manager.IpAddress == null && Utility.IsIPAddress(manager.HostName, out ipaddress))
                        {
                            manager.IpAddress = ipaddress;
                            manager.HostName = string.Empty;
                        }
                        // For non-provider types the password is passed to the job already
                        // encoded.
                        manager.Password = Encoding.Encode(manager.Password);
                    }

                    // RefreshAllTarget is set on every new manager, whether provider or not.
                    manager.RefreshAllTarget = true;

                    Logger.DebugLogging(DLevel.INNER, string.Format(CultureInfo.CurrentCulture, "ActionOrder.AddManager: Manager is {0}", manegerName));

                    ManagementLog.InformationLog(actEvent.ID, EventHistoryLevel.INFORMATIONAL, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", actEvent.EventHistory != null ? actEvent.EventHistory.Message : "", manegerName));

                    Job aJob = ActionOrder.AddManager(Guid.Empty, events, true, manager);

                    Logger.DebugLogging(DLevel.INNER, "JobId : " + aJob.JobId);

                    // Frame の数は 0 か 1 しか無い
                    if (aJob.GetActionFrame().Length > 0)
                    {
                        // Only the first frame is examined, as the comment above expects at most
                        // one. An exception recorded there is rethrown, so the caller sees the
                        // failure instead of a job id.
                        Exception happendException = aJob.GetActionFrame()[0].HappenedException;
                        if (happendException != null)
                        {
                            Logger.DebugLogging(DLevel.INNER, happendException.Message);
                            throw happendException;
                        }
                    }
                    return aJob.JobId;
                }
            });

            // An empty job id or a null manager stops here with null, before any collection is
            // queued.
            if (string.IsNullOrEmpty(jobId) || manager == null)
            {
                return null;
            }

            // The second invocation runs outside the lock and queues a collection for the manager
            // just added. The caller receives this collection job's id, not the add job's.
            return (string)TryInvokeAdministrators(delegate()
            {
                // Assigning to the captured jobId replaces the add job's id with the collection
                // job's id.
                jobId = CollectManagerAfterRegistManager(manager);

                return jobId;
            });
        }
        #endregion

        #region ModifyManager

        /// <summary>
        /// マネージャを更新します。
        /// </summary>
        /// <param name="manager">更新内容を持つManager</param>
        /// <param name="managerIdentifier">更新するManagerのIdentifier</param>
        /// <param name="updatePassword">パスワードを更新する場合は true</param>
        /// <returns>ジョブ ID</returns>
        [API(Outline = "ModifyManager")]
        public string UpdateManager(Manager manager, Guid managerIdentifier, bool updatePassword)
        {
            // This is declared outside the delegate so the second invocation can reuse the record
            // that the first one loaded and modified.
            Manager managerCurrent = null;
            string jobId = (string)TryInvokeAdministrators(delegate()
            {
                Logger.ManagerLogging(manager);

                if (manager == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "manager"));
                }

                UniversalConnectorEvent actEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = { actEvent };

                lock (typeof(UniversalConnectorServer))
                {
                    // マネージャ情報の取得
                    managerCurrent = DataAccess.Manager.Read(manager.Identifier);
                    // The stored record is looked up by manager.Identifier. When none exists, the
                    // call fails with ArgumentNullException before any job is queued.
                    if (managerCurrent == null)
                    {
                        throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "manager"));
                    }
                    // Description, port, URL and user id are copied unconditionally. Host, address
                    // and password change only under the conditions below, and every other stored
                    // field keeps its value.
                    managerCurrent.Description = manager.Description;
                    managerCurrent.PortNo = manager.PortNo;
                    managerCurrent.Url = manager.Url;
                    managerCurrent.UserId = manager.UserId;
                    string managerName = string.Empty;

                    // ホスト名が IP アドレスに変更されたか試す
                    if (managerCurrent.HostName != manager.HostName)
                    {
                        // When the host name has changed, the new text decides which field is
                        // kept. Address text sets IpAddress and clears HostName; any other text
                        // sets HostName and clears IpAddress. If the host name is unchanged, both
                        // fields stay as stored and managerName stays empty in the logs.
                        IPAddress ipaddress = null;
                        if (Utility.IsIPAddress(manager.HostName, out ipaddress))
                        {
                            managerCurrent.IpAddress = ipaddress;
                            managerCurrent.HostName = string.Empty;
                            managerName = ipaddress.ToString();
                        }
                        else
                        {
                            managerCurrent.HostName = manager.HostName;
                            managerCurrent.IpAddress = null;
                            managerName = managerCurrent.HostName;
                        }
                    }

                    // With updatePassword false the stored password is kept, and ModifyManager
                    // receives the same flag.
                    if (updatePassword)
                    {
                        managerCurrent.Password = Encoding.Encode(manager.Password);
                    }

                    Logger.DebugLogging(DLevel.INNER, string.Format(CultureInfo.CurrentCulture, "ActionOrder.ModifyManager: Manager is {0}", managerName));
                    ManagementLog.InformationLog(actEvent.ID, EventHistoryLevel.INFORMATIONAL, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", actEvent.EventHistory != null ? actEvent.EventHistory.Message : "", managerName));

                    Job aJob = ActionOrder.ModifyManager(Guid.Empty, events, true, managerCurrent, updatePassword);

                    Logger.DebugLogging(DLevel.INNER, "JobId : " + aJob.JobId);

                    // Frame の数は 0 か 1 しか無い
                    if (aJob.GetActionFrame().Length > 0)
                    {
                        Exception happendException = aJob.GetActionFrame()[0].HappenedException;
                        if (happendException != null)
                        {
                            Logger.DebugLogging(DLevel.INNER, happendException.Message);
                            // As in CreateManager, an exception recorded in the first frame is
                            // rethrown instead of returning the job id.
                            throw happendException;
                        }
                    }
                    return aJob.JobId;
                }
            });

            // This is the same stop rule as in CreateManager, checked against the loaded record.
            if (string.IsNullOrEmpty(jobId) || managerCurrent == null)
            {
                return null;
            }

            return (string)TryInvokeAdministrators(delegate()
            {
                // The modified record carries its stored identifier, so
                // CollectManagerAfterRegistManager looks it up by id rather than by searching.
                jobId = CollectManagerAfterRegistManager(managerCurrent);

                return jobId;
            });
        }
        #endregion

        /// <summary>
        /// Finds the stored record for a manager that was just added or modified, queues a
        /// collection job for it and returns that job's id. It reads the current thread's event, so
        /// it is called only from inside an invoker delegate.
        /// </summary>
        private string CollectManagerAfterRegistManager(Manager manager)
        {
            if (manager == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "Manager"));
            }

            Logger.DebugLogging(DLevel.INNER, "CollectManagerAfterRegistManager   :");

            UniversalConnectorEvent actEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
            EventBase[] events = { actEvent };
            Manager managerNew = null;
            // A manager built by the caller for CreateManager may carry an empty identifier. In
            // that case the stored managers are searched instead of reading by id.
            if (manager.Identifier == Guid.Empty)
            {
                // Guidで検索できない場合は、ホスト名、アドレスで検索する。
                foreach (Manager each in DataAccessBase<Manager, ManagerCollection>.Enumerate())
                {
                    if (manager.Type == each.Type)
                    {
                        if (manager.Type == ManagerType.SccvmmManager || manager.Type == ManagerType.VmmManager || manager.Type == ManagerType.HyperVManager)
                        {
                            managerNew = each;
                            break;
                        }
                        else if ((manager.Url != null && manager.Url == each.Url) || (!string.IsNullOrEmpty(manager.HostName) && (manager.HostName == each.HostName)) || (manager.IpAddress != null && each.IpAddress != null && manager.IpAddress.ToString() == each.IpAddress.ToString()))
                        {
                            managerNew = each;
                            break;
                        }
                    }
                }
            }
            else
            {
                managerNew = DataAccess.Manager.Read(manager.Identifier);
            }

            // No match, or no row for the identifier, throws instead of queuing a collection.
            if (managerNew == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageNotFountInformation, "Manager"));
            }

            // Unlike the add, modify and delete calls, this call passes false as its third
            // argument, and the job's frames are not checked.
            Job aJob = ActionOrder.CollectManager(Guid.Empty, events, false, managerNew);
            Logger.DebugLogging(DLevel.INNER, "JobId : " + aJob.JobId);
            return aJob.JobId;
        }


        #region DeleteManager
        /// <summary>
        /// マネージャを削除します。
        /// </summary>
        /// <param name="managerIdentifier">削除するManagerのIdentifier</param>
        /// <returns>ジョブ ID</returns>
        [API(Outline = "DeleteManager")]
        public string DeleteManager(Guid managerIdentifier)
        {
            return (string)TryInvokeAdministrators(delegate()
            {
                Logger.DebugLogging(DLevel.INNER, "Manager Identifier : " + managerIdentifier);
                // An empty identifier is rejected before the lock is taken.
                if (managerIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("managerIdentifier");
                }

                lock (typeof(UniversalConnectorServer))
                {
                    Manager manager = DataAccess.Manager.Read(managerIdentifier);

                    // A manager that no longer exists gives an empty job id rather than null or an
                    // error, so a repeated delete returns quietly.
                    if (manager == null)
                    {
                        Logger.DebugLogging(DLevel.WARNING, "Manager is null (already deleted ?).");
                        return "";
                    }

                    // The name is taken before the delete job runs, while the record is still at
                    // hand for the log entries.
                    string manegerName = GetManagerNameInternal(manager);

                    UniversalConnectorEvent actEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                    EventBase[] events = { actEvent };

                    Logger.DebugLogging(DLevel.INNER, string.Format(CultureInfo.CurrentCulture, "ActionOrder.DeleteManager: Manager is {0}", manegerName));

                    ManagementLog.InformationLog(actEvent.ID, EventHistoryLevel.INFORMATIONAL, string.Format(CultureInfo.CurrentCulture, "{0} ({1})", actEvent.EventHistory != null ? actEvent.EventHistory.Message : "", manegerName));

                    Job aJob = ActionOrder.DeleteManager(Guid.Empty, events, true, manager);

                    Logger.DebugLogging(DLevel.INNER, "JobId : " + aJob.JobId);

                    // Frame の数は 0 か 1 しか無い
                    if (aJob.GetActionFrame().Length > 0)
                    {
                        // As with add and modify, an exception recorded in the first frame is
                        // rethrown instead of returning the id.
                        Exception happendException = aJob.GetActionFrame()[0].HappenedException;
                        if (happendException != null)
                        {
                            Logger.DebugLogging(DLevel.INNER, happendException.Message);
                            throw happendException;
                        }
                    }

                    return aJob.JobId;
                }
            });
        }
        #endregion

        #region QueryManager
        /// <summary>
        /// マネージャ情報を取得します。
        /// </summary>
        /// <param name="managerIdentifier">取得するManagerのIdentifier</param>
        /// <returns>Manager</returns>
        public Manager QueryManager(Guid managerIdentifier)
        {

            // The invoker returns object, and the as cast turns any result that is not a Manager
            // into null.
            return this.TryInvokeUsers(delegate()
            {
                Logger.DebugLogging(DLevel.INNER, "Manager Identifier : " + managerIdentifier);

                Manager manager = DataAccess.Manager.Read(managerIdentifier);
                // An unknown identifier returns null rather than throwing.
                if (manager == null)
                {
                    return null;
                }
                // The password on the returned object is replaced through
                // UserManagement.ReplacePassword before it is logged or handed to the caller.
                manager.Password = UserManagement.ReplacePassword(manager.Password);

                Logger.ManagerLogging(manager);

                return manager;
            }) as Manager;
        }
        #endregion

        #region EnumerateManager
        /// <summary>
        /// 登録されているマネージャを取得します。
        /// </summary>
        /// <returns>Manager の一覧</returns>
        public ManagerCollection EnumerateManager()
        {
            return this.TryInvokeUsers(delegate()
            {
                ModelCollection<Manager> managerList = null;
                // Every stored manager is added to a new collection with its password replaced,
                // the same way as in QueryManager.
                managerList = DataAccessBase<Manager, ManagerCollection>.Enumerate();
                ManagerCollection retCollection = new ManagerCollection();
                foreach (Manager manager in managerList)
                {
                    manager.Password = UserManagement.ReplacePassword(manager.Password);
                    retCollection.Add(manager);
                }
                return retCollection;
            }) as ManagerCollection;
        }
        #endregion
        #endregion
    }
}
