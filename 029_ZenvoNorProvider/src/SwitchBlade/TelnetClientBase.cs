/*
 * Runs a line-based Telnet session to a switch over a TcpClient on port 23. Callers use Connect,
 * then LogOn, then ExcuteCommand. Each line goes out through Send as ASCII plus CRLF, and Read
 * collects the reply until one of two end marks shows up. Read fills the shared recieveMessage
 * field through Interpret, which answers Telnet option negotiation and appends the remaining bytes
 * as text; CheckEndMark searches that same field. Pager and threshold prompts are removed from the
 * text and answered with a space so long output keeps coming.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.IO;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// TelnetClientBase
    /// </summary>
    public class TelnetClientBase : IDisposable
    {
        #region 変数定義
        /// <summary>
        /// 改行コード
        /// </summary>
        protected const string CRLF = "\r\n";
        /// <summary>
        /// CR
        /// </summary>
        protected const string CR = "\r";
        /// <summary>
        /// telnet接続時のログインプロンプト
        /// </summary>
        protected const string LogOnPrompt = "login:";
        /// <summary>
        /// telnet接続時のパスワードプロンプト
        /// </summary>
        protected const string PasswordPrompt = "Password:";
        /// <summary>
        /// 続きのメッセージ
        /// </summary>
        protected const string MorePrompt = "---- More ----";
        /// <summary>
        /// クリティカル閾値超過
        /// </summary>
        protected const string CriticalPrompt = "CRITICAL:";
        /// <summary>
        /// 開始タグ
        /// </summary>
        protected const string StartPrompt = "(";
        /// <summary>
        /// 終了タグ
        /// </summary>
        protected const string EndPrompt = ")#";
        /// <summary>
        /// スペース
        /// </summary>
        protected const string SPACE = " ";

        /// <summary>
        /// TCP接続情報
        /// </summary>
        protected TcpClient client = null;

        /// <summary>
        /// IPアドレス
        /// </summary>
        protected string ip = null;

        /// <summary>
        /// ユーザID
        /// </summary>
        protected string userID = null;

        protected string password = null;

        /// <summary>
        /// 受信したメッセージ
        /// </summary>
        protected string recieveMessage = null;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="userID"></param>
        /// <param name="password"></param>
        public TelnetClientBase(string ip, string userID, string password)
        {
            // The TcpClient is created unconnected; Connect opens it later.
            this.ip = ip;
            this.userID = userID;
            this.password = password;
            client = new TcpClient();
            recieveMessage = "";
        }
        #endregion
        #region メソッド
        #region Disposeメソッド
        /// <summary>
        /// メソッド
        /// </summary>
        public virtual void Dispose()
        {
            // Disposing only closes the connection when it is still connected; nothing else is
            // released.
            Dispose(true);
        }
        /// <summary>
        /// メソッド
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing
                && this.client.Connected)
            {
                this.Disconnect();
            }
        }
        #endregion
        #region 切断メソッド
        /// <summary>
        /// 切断メソッド
        /// </summary>
        public virtual void Disconnect()
        {
            // Close is skipped when the client is not connected, so a second Disconnect, as after
            // a failed LogOn followed by Dispose, does nothing.
            if (this.client.Connected)
            {
                this.client.Close();
            }
        }
        #endregion
        #region 接続メソッド
        /// <summary>
        /// Telnetサーバに接続
        /// </summary>
        public virtual void Connect()
        {
            if (!this.client.Connected)
            {
                // Port 23 is the standard Telnet port; nothing happens when the client already
                // reports a connection.
                this.client.Connect(this.ip, 23);
            }
        }
        #endregion
        #region コマンド実行メソッド
        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="command">実行コマンド</param>
        /// <param name="endMark1">1つめのコマンド終了文字</param>
        /// <param name="endMark2">2つめのコマンド終了文字</param>
        /// <returns>実行後の文字列</returns>
        public string ExcuteCommand(string command, string endMark1, string endMark2)
        {
            // The result is all text received after sending until endMark1 or endMark2 appears,
            // with the end mark itself included. A null or empty mark is ignored.
            Send(command);
            return Read(endMark1, endMark2);
        }
        #endregion
        #region ログオン用メソッド
        /// <summary>
        /// telnetでログオンを行う
        /// </summary>
        /// <param name="user">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="endMark">ログオン終了を表す文字列（ログオン後のプロンプトを指定）</param>
        public void LogOn(string user, string password, string endMark)
        {
            string returnValue = "";

            // An empty line, just CRLF, is sent first and the login prompt awaited; each later
            // answer is sent only after its prompt has arrived.
            Send("");
            Read(LogOnPrompt, "");
            Send(user);
            Read(PasswordPrompt, "");
            Send(password);
            // The last read stops on either the login prompt or endMark. A rejected logon, where
            // the server asks for login again, therefore returns instead of waiting for endMark
            // forever.
            returnValue = Read(LogOnPrompt, endMark);

            // ログオン失敗のチェック
            if (0 <= returnValue.IndexOf(LogOnPrompt))
            {
                // ログオンプロンプトが返ってきた場合は失敗
                this.Disconnect();
                // The check covers the whole reply, so a reply holding both endMark and "login:"
                // also counts as failure. The connection is closed before the exception is thrown.
                throw new CertificationException(Resources.ErrorSwitchBladeLogOn);
            }
        }
        #endregion

        #region Sendメソッド
        /// <summary>
        /// telnetサーバにコマンドを送信
        /// </summary>
        /// <param name="line">送信コマンド</param>
        private void Send(string line)
        {
            // Each line is encoded as ASCII with CRLF appended, so characters outside ASCII go out
            // as '?'. A stream that cannot write sends nothing and raises no error, while a
            // disconnected client raises ConnectionException.
            byte[] writeBuffer = new byte[0];
            string sendString = "";

            try
            {
                if (this.client.Connected)
                {
                    NetworkStream stream = this.client.GetStream();

                    if (stream.CanWrite)
                    {
                        sendString = line + CRLF;
                        writeBuffer = System.Text.Encoding.ASCII.GetBytes(sendString);
                        stream.Write(writeBuffer, 0, writeBuffer.Length);
                        stream.Flush();
                    }
                }
                else
                {
                    throw new ConnectionException(Resources.ErrorSwitchBladeDisconnect);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region SendTelnetCommandメソッド
        /// <summary>
        /// telnetサーバにコマンドを送信
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <param name="option">オプション</param>
        private void SendTelnetCommand(byte command, byte option)
        {
            // 255 is the Telnet IAC byte. The frame is IAC, the command byte (DO, DON'T or WON'T
            // from Interpret) and the option, written and flushed together.
            byte[] buff = new byte[3] { 255, command, option };
            try
            {
                if (this.client.Connected)
                {
                    NetworkStream stream = this.client.GetStream();
                    stream.Write(buff, 0, buff.Length);
                    stream.Flush();
                }
                else
                {
                    throw new ConnectionException(Resources.ErrorSwitchBladeDisconnect);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Readメソッド
        /// <summary>
        /// telnetサーバからコマンド返答値を取得
        /// </summary>
        /// <param name="endMark1">1つめのコマンド終了文字</param>
        /// <param name="endMark2">2つめのコマンド終了文字</param>
        /// <returns>コマンドの実行結果</returns>
        private string Read(string endMark1, string endMark2)
        {
            // recieveMessage is cleared once per call and then grows across loop passes as
            // Interpret appends. The returned text is therefore all data since the call began,
            // minus pager and threshold prompts. Null marks become empty, and empty marks never
            // match.
            string returnValue = "";
            this.recieveMessage = "";

            if (endMark1 == null)
            {
                endMark1 = "";
            }
            if (endMark2 == null)
            {
                endMark2 = "";
            }

            try
            {
                // 受信データが指定プロンプトになるまで返却値を受け取る
                while (true)
                {
                    if (!this.client.Connected)
                    {
                        // 切断検知
                        throw new ConnectionException(Resources.ErrorSwitchBladeDisconnect);
                    }

                    // Each pass blocks in stream.Read for at least one chunk, then keeps reading
                    // 256-byte blocks while more data is already buffered. A read of 0 bytes means
                    // the peer closed the connection.
                    MemoryStream ms = new MemoryStream();
                    NetworkStream stream = this.client.GetStream();
                    Byte[] readBuffer = new byte[256];
                    int numberOfBytesRead = 0;
                    do
                    {
                        numberOfBytesRead = stream.Read(readBuffer, 0, readBuffer.Length);
                        if (0 == numberOfBytesRead)
                        {
                            // 切断検知
                            throw new ConnectionException(Resources.ErrorSwitchBladeDisconnect);
                        }
                        ms.Write(readBuffer, 0, numberOfBytesRead);
                    } while (stream.DataAvailable);

                    // 不要なバイトコード処理
                    this.Interpret(ms.ToArray());

                    // より多く見る場合
                    if (0 <= this.recieveMessage.IndexOf(MorePrompt))
                    {
                        // 確認文字削除
                        this.recieveMessage = this.recieveMessage.Replace(MorePrompt, "");
                        // キーバッファにスペースを入力
                        this.Send(SPACE);
                    }
                    //閾値超過の場合は確認文字を削除してスペースを入力
                    else if (0 <= this.recieveMessage.IndexOf(CriticalPrompt))
                    {
                        // 確認文字削除
                        this.recieveMessage = this.recieveMessage.Replace(CriticalPrompt, "");
                        // キーバッファにスペースを入力
                        this.Send(SPACE);
                    }
                    // コマンド終了マークが含まれたらループを抜ける
                    else
                    {
                        // End marks are checked only on passes without a pager or threshold
                        // prompt, by substring search over all text so far. For example, with ")#"
                        // the loop ends once any received text contains ")#", whether in output or
                        // in the prompt.
                        if ((0 < endMark1.Length) && (CheckEndMark(endMark1)))
                        {
                            break;
                        }
                        else if ((0 < endMark2.Length) && (CheckEndMark(endMark2)))
                        {
                            break;
                        }
                    }
                }
                returnValue = this.recieveMessage;
            }
            catch
            {
                throw;
            }

            return returnValue;
        }
        #endregion
        #region CheckEndMarkメソッド
        /// <summary>
        /// コマンド終了判定
        /// </summary>
        /// <param name="endMark">終了文字列</param>
        /// <returns>判定結果</returns>
        private bool CheckEndMark(string endMark)
        {
            // True when endMark occurs anywhere in the text received so far, not only at its end.
            int index = this.recieveMessage.IndexOf(endMark);
            if (0 <= index)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Interpretメソッド
        /// <summary>
        /// telnetサーバからコマンド返答値からTelnet固有のコード文字を取得
        /// </summary>
        /// <param name="command">バイトデータ</param>
        private void Interpret(byte[] command)
        {
            // A three-state parser: state 0 reads data, 1 follows an IAC byte (255), and 2 follows
            // a command byte. State starts at 0 on every call, so it is not carried from one read
            // to the next.
            int tcState = 0;
            int tcRequest = 0;
            byte tcOption = 0;

            try
            {
                // リターン値を解析
                for (int i = 0; i < command.Length; i++)
                {
                    tcOption = command[i];
                    switch (tcState)
                    {
                        // Zero bytes are dropped. Other bytes are decoded one at a time as ASCII,
                        // so values above 127 appear as '?'.
                        case 0:
                            // 通常のデータ
                            if (tcOption == 255)
                            {
                                // TAG開始
                                tcState = 1;
                            }
                            else if (tcOption == 0)
                            {
                                // Nullは無視する
                            }
                            else
                            {
                                // 応答表示用文字列用に確保
                                recieveMessage += System.Text.Encoding.ASCII.GetString(new byte[] { tcOption });
                            }
                            break;
                        // IAC IAC stands for a literal 255 data byte, which ASCII decoding turns
                        // into '?'. Any other byte is kept as the command, and the next byte is
                        // taken as its option.
                        case 1:
                            // telnet固有コード解析
                            if (tcOption == 255)
                            {
                                // 応答表示用文字列用に確保
                                recieveMessage += System.Text.Encoding.ASCII.GetString(new byte[] { tcOption });
                                // 通常ステータスに戻す
                                tcState = 0;
                            }
                            else
                            {
                                tcRequest = tcOption;
                                tcState = 2;
                            }
                            break;
                        // WILL and DO get a reply, and state returns to 0 after any command. Every
                        // DO is answered with WON'T, so the client enables no option on its own
                        // side.
                        case 2:
                            // telnet固有コード解析
                            switch (tcRequest)
                            {
                                // WILL
                                case 251:
                                    // WILL is answered with DO for ECHO (1) and SUPPRESS-GO-AHEAD
                                    // (3), and with DON'T for any other option.
                                    if (tcOption == 1)
                                    {
                                        // ECHOにはDOで応答
                                        SendTelnetCommand(253, tcOption);
                                    }
                                    else if (tcOption == 3)
                                    {
                                        // SUPPRESS-GO-AHEADにはDOで応答
                                        SendTelnetCommand(253, tcOption);
                                    }
                                    else
                                    {
                                        // サポートしないオプションにはDON'Tで応答
                                        SendTelnetCommand(254, tcOption);
                                    }
                                    break;
                                // DO
                                case 253:
                                    // WON'Tで応答
                                    SendTelnetCommand(252, tcOption);
                                    break;
                                // Any other command, such as WON'T or DON'T from the server, gets
                                // no reply, though its option byte is still consumed.
                                default:
                                    break;
                            }
                            // 通常ステータスに戻す
                            tcState = 0;
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
            return;
        }
        #endregion

        #endregion
        #region プロパティ

        /// <summary>
        /// 受信を試行するまで、使用する受信バッファのサイズを取得または設定します。
        /// </summary>
        public int ReceiveBufferSize
        {
            // Passes through to the TcpClient; Read still reads in 256-byte blocks whatever this
            // is set to.
            set { this.client.ReceiveBufferSize = value; }
            get { return this.client.ReceiveBufferSize; }
        }

        /// <summary>
        /// 受信操作がタイムアウトするまでの時間を取得または設定します。
        /// </summary>
        public int ReceiveTimeout
        {
            // Passes through to the TcpClient. With the default of 0, a Read waiting for an end
            // mark blocks with no time limit.
            set { this.client.ReceiveTimeout = value; }
            get { return this.client.ReceiveTimeout; }
        }

        /// <summary>
        /// 送信を試行するまで、使用する送信バッファのサイズを取得または設定します。
        /// </summary>
        public int SendBufferSize
        {
            set { this.client.SendBufferSize = value; }
            get { return this.client.SendBufferSize; }
        }

        /// <summary>
        /// 送信操作がタイムアウトするまでの時間を取得または設定します。
        /// </summary>
        public int SendTimeout
        {
            set { this.client.SendTimeout = value; }
            get { return this.client.SendTimeout; }
        }
        #endregion
    }
}
