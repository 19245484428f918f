/*
 * Wraps one SSH.NET connection and a single interactive shell reused across commands. Because the
 * shell is reused, its state persists between Execute calls, such as the user switched to by
 * RootLogin and the $? read by echo. Connect must succeed before Execute, which opens the shell on
 * first use, writes one command line and stores the cleaned reply. GetReturnConsole returns that
 * reply until the next Execute replaces it. Disconnect, Dispose and the finalizer release the
 * shell and client, and once released a further Disconnect returns at once.
 */
using System;
using ZenvoNor.Model;
using Renci.SshNet;
using ZenvoNor;
using System.Globalization;
using System.Threading;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// SSHクライアント向け通信プロトコル
    /// </summary>
    public class SSHClientProtocol : IDisposable
    {
        #region private field

        /// <summary>
        /// Null while not connected. Connect creates it and Disconnect disposes and clears it.
        /// </summary>
        private SshClient SshClient_Instance;

        // 接続中に使い続けるシェル
        private ShellStream ShellStream_Instance;

        /// <summary>
        /// 前処理の未処理データ
        /// </summary>
        private string OutputBufferReady;

        // Connect処理のタイムアウト
        private readonly int TimeOut;

        // 実行コマンドをログに出力しない
        private bool HideCommandLog;

        #endregion

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="timeout"></param>
        public SSHClientProtocol(int timeout)
        {
            SshClient_Instance = null;
            OutputBufferReady = string.Empty;
            // TimeOut is in seconds; Connect builds the SSH connection timeout from it.
            TimeOut = timeout;
        }
        public void Dispose()
        {
            Disconnect();
            GC.SuppressFinalize(this);
        }
        ~SSHClientProtocol()
        {
            Dispose();
        }

        #region Operator

        /// <summary>
        /// 制御対象への接続
        /// </summary>
        public void Connect(Manager manager)
        {
            try
            {
                // The stored password goes through Encoding.Decode before it is used.
                SshClient_Instance = new SshClient(manager.IpAddress.ToString(), manager.PortNo, manager.UserId, Encoding.Decode(manager.Password));
                SshClient_Instance.ConnectionInfo.Timeout = new TimeSpan(0, 0, TimeOut);
                SshClient_Instance.Connect();
            }
            catch
            {
                // Any failure, whether in construction or in Connect, first releases the partial
                // client and is then reported as ConnectionException.
                Disconnect();
                throw new ConnectionException(string.Format(CultureInfo.CurrentCulture,
                                    Resources.ErrorConnectingSSH));
            }

        }


        /// <summary>
        /// 接続中の制御対象との切断
        /// </summary>
        public void Disconnect()
        {
            if (SshClient_Instance == null)
            {
                return;
            }
            // The finally disposes the shell and client even when SshClient.Disconnect throws. It
            // clears both fields, so the first Execute after a reconnect opens a new shell.
            try
            {
                if (SshClient_Instance.IsConnected)
                {
                    SshClient_Instance.Disconnect();
                }
            }
            finally
            {
                if (ShellStream_Instance != null)
                {
                    ShellStream_Instance.Dispose();
                    ShellStream_Instance = null;
                }
                SshClient_Instance.Dispose();
                SshClient_Instance = null;
            }
        }
        #endregion

        #region Command Execute

        /// <summary>
        /// コマンド実行(出力内容が可変的な時、最初に改行が入る場合をケア)
        /// コマンドを2行で受ける際はECHOバックを見てGET
        /// </summary>
        public void Execute(string command, bool isVariableLengthData = false)
        {
            // A null or empty command does nothing and leaves the previous output in place.
            if (string.IsNullOrEmpty(command))
            {
                return;
            }

            // コマンドを実行する
            Logger.MessageLog(
                Utility.GetCallMethodName(5),
                DLevel.INFO,
                "  --> Execute Command " + (HideCommandLog ? "********" : command));
            // There is one shell per connection, created on first use and kept until Disconnect.
            // The arguments request an 80 by 24 terminal of 800 by 600 pixels with a 1024-byte
            // buffer.
            bool isNewShell = ShellStream_Instance == null;
            if (isNewShell)
            {
                ShellStream_Instance = SshClient_Instance.CreateShellStream("terminal", 80, 24, 800, 600, 1024);
            }
            ShellStream shellStream = ShellStream_Instance;
            {
                int pollingTime = RegistryUtility.GetPollingTime();
                // A new shell is waited on in 500 ms steps until it has sent its first output. Pending output is
                // read away so it does not mix with the command's result.
                while (isNewShell && (!shellStream.DataAvailable || shellStream.Length == 0))
                {
                    Thread.Sleep(500);
                }
                OutputBufferReady = shellStream.Read();
                shellStream.WriteLine(command);
                shellStream.Flush();
                // 可変長データの場合は、ポーリング時間分待機する
                if (isVariableLengthData)
                {
                    // pollingTime goes to Thread.Sleep, so it is in milliseconds. It gives output
                    // that arrives in pieces time to build up before the single Read below.
                    Thread.Sleep(pollingTime);
                }
                // 出力内容が可変的な時、最初に改行が入る場合をケア
                while (!shellStream.DataAvailable || shellStream.Length == 0)
                {
                    // Only one Read follows, so any output arriving after it stays in the stream
                    // until the next call's read before its command.
                    Thread.Sleep(500);
                }
                // If reading or line cleanup throws, the buffer is left empty rather than holding
                // the earlier output.
                OutputBufferReady = string.Empty;
                string[] returnMessage = Utility.SplitLineFeedCode(shellStream.Read());
                returnMessage = Utility.DeleteUnnecessaryLine(returnMessage, command);
                OutputBufferReady = string.Join("\r\n", returnMessage);
            }
            Logger.DebugLog(Utility.GetCallMethodName(5), DLevel.TRACE
                , string.Format("  <-- Execute Command Success [{0}]", OutputBufferReady));

        }

        /// <summary>
        /// Login(Linuxの場合はSSH用Rootに切り替え => SSH向けの対処)
        /// </summary>
        public void RootLogin(string password)
        {
            // ルートに切り替える
            Execute("su -l");
            // パスワードを送る
            HideCommandLog = true;
            // HideCommandLog is reset in finally, so a failed send does not leave later commands
            // masked in the log.
            try
            {
                Execute(Encoding.Decode(password));
            }
            finally
            {
                HideCommandLog = false;
            }

            // 出力内容をクリアする
            OutputBufferReady = string.Empty;

            Logger.DebugLog(Utility.GetCallMethodName(4), DLevel.INFO, "root login Success");
        }

        #endregion

        #region method

        // 電文実行後の出力内容を取得する
        public string GetReturnConsole()
        {
            // Returns the reply of the most recent non-empty Execute, or an empty string right
            // after RootLogin.
            return OutputBufferReady;
        }

        #endregion
    }
}
