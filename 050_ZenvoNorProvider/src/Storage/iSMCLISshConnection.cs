/*
 * Runs iSMCLI commands on a storage host over one interactive SSH shell and reads each command's
 * exit status from the returned output. The constructor pulls credentials and retry and timeout
 * settings for the host from iSMCLIEnvironmentData. OpenSession connects, opens a shell stream,
 * builds the prompt and exit-status regexes and waits for the first prompt; CloseSession releases
 * the session and clears those fields. Invoke drives two nested retry loops: an inner one re-sends
 * the command on statuses from the command's own retry list, and an outer one reopens the session
 * on statuses from SessionRetryErrorList or on transport errors. Each write to the shell and its
 * prompt wait are serialized on lockObj.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// iSMCLI SSH Connection class.
    /// </summary>
    public class iSMCLISshConnection : IDisposable
    {
        #region Properites

        /// <summary>
        /// セッションリトライを行うiSMCLIのエラーのリスト
        /// </summary>
        private List<int> sessionRetryErrorList = new List<int> { -1, 131, 160 };

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            // Uses the runtime type name, so log entries from a subclass carry the subclass name.
            get { return GetType().Name; }
        }

        /// <summary>
        /// セッションリトライ回数
        /// </summary>
        public int ConnectionRetryCount { get; set; }

        /// <summary>
        /// コマンドリトライ回数
        /// </summary>
        public int CommandRetryCount { get; set; }

        /// <summary>
        /// コマンドリトライ間隔
        /// </summary>
        public int CommandRetryInterval { get; set; }

        /// <summary>
        /// タイムアウト時間
        /// </summary>
        public int CommandTimeout { get; set; }

        /// <summary>
        /// 接続するユーザ名
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// 接続するパスワード
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 接続ストレージ
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// セッションリトライを行うiSMCLIのエラーのリスト
        /// </summary>
        public List<int> SessionRetryErrorList
        {
            get { return sessionRetryErrorList; }
            set
            {
                // Setting merges rather than replaces: codes are appended only when absent, so the
                // defaults -1, 131 and 160 always stay, and assigning the same list twice adds no
                // duplicates.
                foreach (int errorStatus in value)
                {
                    if (!sessionRetryErrorList.Contains(errorStatus))
                    {
                        sessionRetryErrorList.Add(errorStatus);
                    }
                }
            }
        }

        /// <summary>
        /// 接続確認
        /// </summary>
        /// <returns>Ture:確立 or False:切断</returns>
        public bool IsConnect
        {
            // False until OpenSession has created a client, and false again once CloseSession
            // clears it.
            get { return sshClient == null ? false : sshClient.IsConnected; }
        }

        /// <summary>
        /// SSHクライアントのオブジェクト
        /// </summary>
        private SshClient sshClient;

        /// <summary>
        /// SSHクライアントのシェルストリームオブジェクト
        /// </summary>
        private ShellStream shellStream;

        /// <summary>
        /// SSHクライアントのストリームリーダオブジェクト
        /// </summary>
        private StreamReader streamReader;

        /// <summary>
        /// 正規表現(プロンプト検出用)
        /// </summary>
        internal Regex promptReg;

        /// <summary>
        /// ロック用オブジェクト
        /// </summary>
        private object lockObj = new object();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="host">ストレージのホスト名</param>
        public iSMCLISshConnection(string host)
        {
            Hostname            = host;
            // Credentials and the four retry and timeout settings are read once here, so later
            // changes must go through the public setters.
            Username            = iSMCLIEnvironmentData.GetUsername(host);
            Password            = iSMCLIEnvironmentData.GetPassword(host);
            ConnectionRetryCount = iSMCLIEnvironmentData.SessionRetry;
            CommandRetryCount    = iSMCLIEnvironmentData.CommandRetry;
            CommandRetryInterval = iSMCLIEnvironmentData.RetryInterval;
            CommandTimeout       = iSMCLIEnvironmentData.CommandTimeout;
            // The password is left out of this trace; only the host, the retry counts, the
            // interval and the timeout are logged.
            iSMCLILog.TraceInfo(Name, string.Format("host:{0}, [{1}/{2}/{3}/{4}]", Hostname, ConnectionRetryCount, CommandRetryCount, CommandRetryInterval, CommandTimeout));
        }

        ~iSMCLISshConnection()
        {
            Dispose();
        }

        #endregion

        #region Method

        /// <summary>
        /// SSH経由でストレージへ接続する。
        /// </summary>
        public void OpenSession()
        {
            // An open session is reused, so Invoke calling this on every connection attempt only
            // reconnects after CloseSession has run.
            if (IsConnect)
            {
                return;
            }
            
            string terminalName = iSMCLIEnvironmentData.TerminalNameDefault;
            // Terminal geometry and buffer size are per-host settings passed straight to
            // CreateShellStream.
            uint c = (uint)iSMCLIEnvironmentData.GetColumns(Hostname);
            uint r = (uint)iSMCLIEnvironmentData.GetRows(Hostname);
            uint w = (uint)iSMCLIEnvironmentData.GetWidth(Hostname);
            uint h = (uint)iSMCLIEnvironmentData.GetHeight(Hostname);
            int  b = iSMCLIEnvironmentData.GetBufferSize(Hostname);
            string res;

            try
            {
                // The stored prompt pattern is a format string whose {0} becomes the user name, so
                // any literal braces in it must be doubled.
                promptReg   = new Regex(string.Format(iSMCLIEnvironmentData.GetPromptRegex(Hostname), Username));
                sts         = new Regex(iSMCLIEnvironmentData.GetExitStatusRegex(Hostname));
                sshClient   = new SshClient(Hostname, iSMCLIEnvironmentData.GetConnectionPort(Hostname), Username, Password);
                sshClient.ConnectionInfo.Encoding = iSMCLIEnvironmentData.GetEncoding(Hostname);
                sshClient.Connect();
                shellStream = sshClient.CreateShellStream(terminalName, c, r, w, h, b);
                streamReader = new StreamReader(shellStream);

                lock (lockObj)
                {
                    // Waits up to 60 seconds for the login prompt; a null result means no prompt
                    // arrived and is reported as a network error.
                    res = shellStream.Expect(promptReg, new TimeSpan(0, 0, 60));
                    if (res == null)
                    {
                        throw new iSMCLISSHClientException(string.Format(Resources.iSMCLI_Error_SSHClient, "iSMCLISshConnection.OpenSession", Resources.iSMCLI_Error_SSHClient_Network));
                    }
                    // Only the text around the prompt is traced, with every prompt match removed.
                    iSMCLILog.TraceDetail(Name, promptReg.Replace(res, ""));
                }
            }
            catch
            {
                // Any failure, including the missing prompt above, tears down the half-built
                // session before rethrowing, so the next OpenSession starts from scratch.
                CloseSession();
                throw;
            }
        }

        /// <summary>
        /// SSH経由でストレージとの接続を切断する。
        /// </summary>
        public void CloseSession()
        {
            try
            {
                // Errors while closing are logged as warnings and not rethrown, and the finally
                // block clears the fields either way.
                if (IsConnect)
                {
                    streamReader.Close();
                    shellStream.Dispose();
                    sshClient.Disconnect();
                }
            }
            catch (Exception ex)
            {
                iSMCLILog.TraceWarn(Name, "CloseSession error.", ex);
            }
            finally
            {
                // The regexes are cleared too, so promptReg and sts are usable only between
                // OpenSession and CloseSession.
                promptReg   = null;
                sts         = null;
                streamReader = null;
                shellStream = null;
                sshClient   = null;
            }
        }

        /// <summary>
        /// 正規表現(終了ステータス検出用)
        /// </summary>
        private Regex sts;

        /// <summary>
        /// iSMCLIコマンドの実行。
        /// </summary>
        /// <param name="cmd">iSMCLIコマンド</param>
        /// <exception cref="iSMCLISSHClientException">SSH通信に関する中断通知</exception>
        /// <exception cref="iSMCLIRetryoverException">リトライオーバー通知</exception>
        public void Invoke(iSMCLICommand cmd)
        {
            TimeSpan retryInterval;
            // CommandTimeout and CommandRetryInterval are whole seconds; for example, 30 gives a
            // 30-second wait for the prompt after each command.
            TimeSpan commandTimeout = new TimeSpan(0, 0, CommandTimeout);

            retryInterval = new TimeSpan(0, 0, CommandRetryInterval);
            iSMCLILog.TraceMethod(Name, StorageUtility.GetMethodName(), "<----", string.Format("CommandTimeout:{0}, CommandRetryInterval:{1}", CommandTimeout, retryInterval));

            // Outer-loop step: on the last connection attempt it throws retry-over; otherwise it
            // drops the session and waits one interval so the next pass reconnects.
            Action<int, int> retryFunc = delegate(int index, int max) {
                if (index >= max)
                {
                    throw new iSMCLIRetryoverException(cmd);
                }
                CloseSession();
                Thread.Sleep(retryInterval);
            };

            // The <= bound gives ConnectionRetryCount + 1 attempts: with 2, attempts 0 and 1
            // reconnect after a failure and attempt 2 ends in retry-over.
            for (int connectionIndex = 0; connectionIndex <= ConnectionRetryCount; connectionIndex++)
            {
                try
                {
                    OpenSession();

                    // Likewise gives CommandRetryCount + 1 executions per session; each pass ends
                    // by return, throw, sleep-and-repeat, or the break that reconnects.
                    for (int commandIndex = 0; commandIndex <= CommandRetryCount; commandIndex++)
                    {
                        // Stays -1 when no exit-status match is found, as when the prompt wait
                        // times out and the output counts as empty; -1 is in the default session
                        // list, so this reconnects unless the command's list claims it first.
                        int exitStatus = -1;
                        string res = null;

                        lock (lockObj)
                        {
                            iSMCLILog.TraceInfo(Name, string.Format("Execute:[{0}]", cmd.CommandString));
                            shellStream.WriteLine(cmd.CommandString);

                            // res holds the output read up to the prompt, and the lock keeps
                            // another caller from writing between this write and its prompt wait.
                            res = shellStream.Expect(promptReg, commandTimeout);
                            if (res == null)
                            {
                                res = string.Empty;
                            }

                            iSMCLILog.TraceDetail(Name, string.Format("Resutl:{0}", promptReg.Replace(res, "")));
                        }

                        // Only the first match counts; its first group must hold an integer, or
                        // Convert.ToInt32 throws and the general handler below logs and rethrows.
                        foreach (Match match in sts.Matches(res))
                        {
                            exitStatus = Convert.ToInt32(match.Groups[1].Value);
                            break;
                        }

                        iSMCLILog.TraceInfo(Name, string.Format("ExitStatus:[{0}]", exitStatus));

                        if (iSMCLICommand.EXIT_STATUS_SUCCESS == exitStatus)
                        {
                            // The unstripped output is handed to the command for its own parsing.
                            cmd.RawData = res;
                            return;
                        }

                        // The command's own list is checked first, so a code in both lists is
                        // retried in place. Example: CommandRetryCount 3 gives four executions,
                        // sleeping after the first three and throwing retry-over after the fourth.
                        if (cmd.RetryErrorList.Contains(exitStatus))
                        {
                            if (commandIndex < CommandRetryCount)
                            {
                                Thread.Sleep(retryInterval);
                            }
                            else
                            {
                                throw new iSMCLIRetryoverException(cmd);
                            }
                        }
                        else if (SessionRetryErrorList.Contains(exitStatus))
                        {
                            // Leaves the command loop so retryFunc below closes the session and
                            // the outer loop reconnects.
                            break;
                        }
                        else
                        {
                            // Any other status is final and is not retried.
                            throw new iSMCLIExitStatusException(cmd, exitStatus);
                        }
                    }
                    // Reached only through the break above; a retry-over thrown here is an
                    // iSMCLIException, so its handler below logs and rethrows it.
                    retryFunc(connectionIndex, ConnectionRetryCount);
                }
                catch (ObjectDisposedException exception)
                {
                    // ObjectDisposedException derives from InvalidOperationException, so this
                    // clause must stay before that one; a disposed stream is wrapped and thrown
                    // without retry.
                    var ex = new iSMCLISSHClientException(cmd, exception);
                    iSMCLILog.TraceError(cmd.Name, ex.Message, ex);
                    throw ex;
                }
                catch (InvalidOperationException exception)
                {
                    var ex = new iSMCLISSHClientException(cmd, exception);
                    iSMCLILog.TraceWarn(cmd.Name, ex.Message, ex);
                    // This and the next two transport errors are logged as warnings and retried on
                    // a fresh session; a retry-over thrown by retryFunc here leaves Invoke
                    // directly.
                    retryFunc(connectionIndex, ConnectionRetryCount);
                }
                catch (SocketException exception)
                {
                    var ex = new iSMCLISSHClientException(cmd, exception);
                    iSMCLILog.TraceWarn(cmd.Name, ex.Message, ex);
                    retryFunc(connectionIndex, ConnectionRetryCount);
                }
                catch (SshConnectionException exception)
                {
                    var ex = new iSMCLISSHClientException(cmd, exception);
                    iSMCLILog.TraceWarn(cmd.Name, ex.Message, ex);
                    retryFunc(connectionIndex, ConnectionRetryCount);
                }
                catch (SshAuthenticationException exception)
                {
                    // Authentication and proxy failures end Invoke at once without reconnecting.
                    var ex = new iSMCLISSHClientException(cmd, exception);
                    iSMCLILog.TraceError(cmd.Name, ex.Message, ex);
                    throw ex;
                }
                catch (ProxyException exception)
                {
                    var ex = new iSMCLISSHClientException(cmd, exception);
                    iSMCLILog.TraceError(cmd.Name, ex.Message, ex);
                    throw ex;
                }
                catch (iSMCLIException ex)
                {
                    // Exit-status and retry-over errors pass through unchanged after logging.
                    iSMCLILog.TraceError(cmd.Name, ex.Message, ex);
                    throw;
                }
                catch (Exception ex)
                {
                    iSMCLILog.TraceError(cmd.Name, string.Format("other exception occurred.[{0}]", cmd.CommandBaseString), ex);
                    throw;
                }
            }
        }

        public void Dispose()
        {
            // Disposal only closes the session; settings stay, and a later Invoke would open a new
            // session.
            CloseSession();
        }

        #endregion
    }
}
