/*
 * Drives a switch's command line over the TelnetClientBase base class. It logs on, tracks which
 * CLI mode the device prompt shows, and issues show and configuration commands for VLANs, port
 * membership and saving the configuration. Every command goes through excuteCommand, which sends
 * it through the base class, splits the reply into lines, re-reads the mode from the prompt into
 * status and statusInfo, and throws when the reply flags a rejected command. Configuration methods
 * first call changeMode, which moves through global configuration mode to the target mode, and
 * then read VLANs back with GetVlan to confirm the change. Most public operations retry failed
 * attempts while the client stays connected, and parsers turn "field : value" lines or
 * column-aligned tables into result objects. Connect must succeed first, because it sets the
 * logged-in status that excuteCommand requires and fills the port list used to check port names.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// SYSTEM PROVISIONING　SwitchBlade SWITCHBLADEへのTELNET通信クラス
    /// </summary>
    public class SwitchBladeClientProtocol : TelnetClientBase
    {
        // Command Prompt
        private const string ExecPrompt = "Exec";
        /// <summary>
        /// Each prompt constant is tested as a substring of the parenthesised prompt that
        /// checkStatus cuts from a reply. Exec is tested first, then Conf-global, then the
        /// interface and port prefixes. For the interface and port prefixes, the text after the
        /// prefix becomes statusInfo.
        /// </summary>
        private const string ConfPrompt = "Conf-global";
        private const string InterfacePrompt = "Conf-if-vlan ";
        private const string PortPrompt = "Conf-pt-";
        private const string ExiteCommand = "exit ";
        private const string ConfigCommand = "configure";
        private const string InterfaceCommand = "interface vlan";
        private const string PortCommand = "port";

        // リトライ回数の指定
        private const int RetryCount = 3;

        /// <summary>
        /// Current CLI mode as last read from a device reply. excuteCommand refuses to run while it
        /// is Disconnect or Connect. changeMode uses it to pick the exit or configure command it
        /// sends first.
        /// </summary>
        private SwitchBladeStatus status;

        /// <summary>
        /// VLAN生成時にスパニングツリーモードを生成しない
        /// </summary>
        private bool notSpanningTreeMode;

        /// <summary>
        /// Argument of the current mode: the VLAN ID from an interface prompt or the port name from
        /// a port prompt. checkStatus clears it on every reply, so for Exec and global
        /// configuration it is empty, and changeMode compares it against "" for those modes.
        /// </summary>
        private string statusInfo = "";

        /// <summary>
        /// Ports read by show port when connecting. CreateVlanBind and DeleteVlanBind reject any
        /// port name not found here by an exact, case-sensitive comparison, so this list must be
        /// filled before binding.
        /// </summary>
        private List<LANEndPoint> lanEndPoints = new List<LANEndPoint>();

        /// <summary>
        /// Model text parsed from show version by GetModel. It is reset to "unknown" before each
        /// attempt and then replaced with the parsed text, which is empty when no reply line
        /// matches.
        /// </summary>
        private string modelName = "unknown";

        /// <summary>
        /// テルネットタイムアウト指定値
        /// </summary>
        private int telnetTimeOut = 5000;

        /// <summary>
        /// SwitchBladeClientProtocolクラスの初期化
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        /// <param name="userID">ユーザID</param>
        /// <param name="password">パスワード </param>
        /// <param name="telnetTimeOut">テルネットタイムアウト指定値</param>
        /// <param name="notSpanningTreeMode">VLAN生成時のスパニングツリーモード生成指定</param>
        public SwitchBladeClientProtocol(string ip, string userID, string password, int telnetTimeOut, bool notSpanningTreeMode)
            : base(ip, userID, password)
        {
            // A new instance starts disconnected, so the first Connect call opens the link before
            // logging on.
            status = SwitchBladeStatus.Disconnect;

            // Kept for Connect, which applies it to the client's send and receive timeouts after
            // base.Connect has run.
            this.telnetTimeOut = telnetTimeOut;    //タイムアウト値の保存

            // When true, CreateVlan and DeleteVlan skip their spanning-tree commands and only
            // create or remove the VLAN itself.
            this.notSpanningTreeMode = notSpanningTreeMode;
        }


        /// <summary>
        /// SwitchBlade装置に接続する
        /// </summary>
        public override void Connect()
        {
            // The two if blocks run one after the other in one call: a disconnected instance opens
            // the link and then logs on. When status is already Login or any later mode, neither
            // block runs and the call does nothing.
            try
            {
                if (status == SwitchBladeStatus.Disconnect)
                {
                    base.Connect();
                    // Both timeouts use the value given to the constructor.
                    client.SendTimeout = telnetTimeOut;    //タイムアウト値の指定
                    client.ReceiveTimeout = telnetTimeOut;    //タイムアウト値の指定
                    status = SwitchBladeStatus.Connect;
                }

                if (status == SwitchBladeStatus.Connect)
                {
                    try
                    {
                        // Logon waits for the Exec prompt. Any failure in it is rethrown as
                        // CertificationException carrying only the original message; the outer
                        // catch then disconnects and lets it through unchanged.
                        LogOn(userID, password, "(Exec)#");
                    }
                    catch (Exception ex)
                    {
                        throw new CertificationException(ex.Message);
                    }
                    // Login must be set before the next commands, because excuteCommand refuses to
                    // run in Disconnect or Connect. The first reply then replaces Login with the
                    // mode read from the prompt.
                    status = SwitchBladeStatus.Login;

                    //行末を送る
                    refreshConsol();
                    //行末で、長さを設定してないときは、長さ指定を行う
                    excuteCommand("terminal length 0", "(Exec)#", "");

                    // The list is emptied first so that a failure below leaves no ports from an
                    // earlier session. GetModel and GetLANEndPoint each retry on their own before
                    // an exception reaches the catch here.
                    lanEndPoints.Clear();
                    GetModel();
                    lanEndPoints = GetLANEndPoint();
                }
            }
            catch
            {
                // Any failure, CertificationException included, closes the link and resets status
                // before rethrowing, so the next Connect starts again from opening the link.
                Disconnect();
                status = SwitchBladeStatus.Disconnect;
                throw;
            }
        }


        /// <summary>
        /// SwitchBlade装置を切断する
        /// </summary>
        public override void Disconnect()
        {
            // Status is reset before the base call, so it reads Disconnect even if closing the
            // link throws.
            status = SwitchBladeStatus.Disconnect;
            base.Disconnect();
        }


        /// <summary>
        /// 行末を再表示
        /// </summary>
        /// <remarks>moreから抜けるために行末を返す</remarks>
        private void refreshConsol()
        {
            // Sends a single space with the base class's EndPrompt as end mark. Because it goes
            // through excuteCommand, the reply also refreshes status and statusInfo, which
            // changeMode and the show methods depend on before sending their own command.
            excuteCommand(" ", EndPrompt, "");
        }


        /// <summary>
        /// 受信したメッセージをCRLFで区切り、リストに保存
        /// </summary>
        /// <param name="recieveMrssage">受信したメッセージ</param>
        private List<string> splitCRLF(string recieveMrssage)
        {
            List<string> lines = new List<string>();
            string s = "";

            // The reply is split on each character of the base class's CRLF string, so a paired
            // line ending leaves an empty piece between two lines. Empty pieces are dropped, and a
            // carriage return still inside a piece is removed, so blank lines never reach the
            // parsers.
            foreach (string recieveLine in recieveMrssage.Split(CRLF.ToCharArray()))
            {
                //行を分割し、さらに、分割してできた改行文字列を削除する
                s = recieveLine;
                if (s.Length > 0)
                {
                    if (s.IndexOf("\r") >= 0)
                    {
                        s = s.Replace("\r", "");
                    }
                    lines.Add(s);
                }
            }
            return lines;
        }


        /// <summary>
        /// モードの取得
        /// </summary>
        /// <remarks>現在モードを調べて、フィールドを更新する</remarks>
        private void checkStatus(List<string> recieveLines)
        {
            string s = "";

            // Finds a parenthesised prompt ending in "#", such as "(Conf-if-vlan 10)#", with
            // optional word characters and spaces around it. Group 1 holds the prompt with its
            // parentheses and "#". Because IsMatch searches anywhere in the line, text with other
            // punctuation before the prompt does not stop a match.
            string reverseStep =
              @"[\s\w\d]*"        // 前文字列
              + @"(\("            // 括弧開始
              + @"[\s\w\d\-]+"    // プロンプト文字列
              + @"\)#)"           // 括弧閉じ+シャープ
              + @"[\s\w\d]*";     // 後文字列

            // Cleared on every reply, so Exec and global configuration end with an empty argument.
            // If no line holds a prompt, status keeps its old value but statusInfo is still
            // emptied.
            statusInfo = "";

            // A dropped connection is recorded as Disconnect, which makes the next excuteCommand
            // throw ConnectionException.
            if (!client.Connected)
            {
                status = SwitchBladeStatus.Disconnect;
                return;
            }

            // The first line holding a prompt decides the mode and ends the scan. A prompt of an
            // unknown kind throws instead of being skipped.
            for (int i = 0; i < recieveLines.Count; i++)
            {
                if (Regex.IsMatch(recieveLines[i], reverseStep))
                {
                    // Replace puts group 1 in place of the match. For example, the line
                    // "(Conf-if-vlan 10)#" leaves s as "(Conf-if-vlan 10)#", ready for the
                    // substring tests below.
                    s = Regex.Replace(recieveLines[i], reverseStep, "$1");

                    // These are substring tests made in a fixed order, and the first hit breaks
                    // out of the loop.
                    if (s.IndexOf(ExecPrompt) >= 0)
                    {
                        status = SwitchBladeStatus.Execute;
                        break;
                    }
                    else if (s.IndexOf(ConfPrompt) >= 0)
                    {
                        status = SwitchBladeStatus.Conft;
                        break;
                    }
                    else if (s.IndexOf(InterfacePrompt) >= 0)
                    {
                        status = SwitchBladeStatus.Interface;
                        // Example: "(Conf-if-vlan 10)#" leaves statusInfo as "10", the same string
                        // changeMode receives as modeInfo for interface mode.
                        statusInfo = Regex.Replace(s, @"\(Conf-if-vlan ([\s\w]+)\)#", "$1");
                        break;
                    }
                    else if (s.IndexOf(PortPrompt) >= 0)
                    {
                        status = SwitchBladeStatus.Port;
                        // The port name is cut out the same way, from between "Conf-pt-" and ")#".
                        // changeMode compares it with the port name a caller passes in.
                        statusInfo = Regex.Replace(s, @"\(Conf-pt-([\s\w]+)\)#", "$1");
                        break;
                    }

                    // Reached only when the prompt matched none of the four known kinds.
                    throw new OperationException("SwitchBlade unknown mode. " + s);
                }
            }
        }


        /// <summary>
        /// モードの変更
        /// </summary>
        /// <remarks>指定のモードにするまで、EXITを送信する</remarks>
        /// <param name="mode">SwitchBlade装置のモード</param>
        /// <param name="modeInfo">モード情報</param>
        private void changeMode(SwitchBladeStatus mode, string modeInfo)
        {
            // Nothing is sent when the session is already in the requested mode with the same VLAN
            // or port argument. A change of argument alone, such as from one port to another,
            // still goes through global configuration.
            if ((status == mode) && (statusInfo == modeInfo))
            {
                return;
            }

            // Refreshing first makes status reflect the device's actual prompt rather than the
            // last one recorded.
            refreshConsol();

            // The first stage brings the session to global configuration: a sub-mode sends exit,
            // Exec sends configure, and any other recorded status, Login included, throws.
            switch (status)
            {
                case SwitchBladeStatus.Interface:
                case SwitchBladeStatus.Port:
                    excuteCommand(ExiteCommand, "(Conf-global)#", "");
                    // status here is the value checkStatus read from the exit reply, so this
                    // checks that the device really reached global configuration.
                    if (status != SwitchBladeStatus.Conft)
                    {
                        throw new OperationException("SwitchBlade mode change error. CONFT != " + status.ToString());
                    }
                    break;

                case SwitchBladeStatus.Execute:
                    excuteCommand(ConfigCommand, "(Conf-global)#", "");
                    if (status != SwitchBladeStatus.Conft)
                    {
                        throw new OperationException("SwitchBlade mode change error. CONFT != " + status.ToString());
                    }
                    break;

                case SwitchBladeStatus.Conft:
                    break;

                default:
                    throw new OperationException("SwitchBlade unknown mode. CONFT != " + status.ToString());

            }

            // The second stage enters the target mode from global configuration, waits for the
            // target prompt and checks status afterwards. Example: moving from a port to VLAN 10
            // sends exit, waiting for "(Conf-global)#", then "interface vlan 10", waiting for
            // "(Conf-if-vlan 10" followed by EndPrompt.
            switch (mode)
            {
                case SwitchBladeStatus.Execute:
                    // Exec is reached by one exit from global configuration.
                    excuteCommand(ExiteCommand, "(Exec)#", "");
                    if (status != SwitchBladeStatus.Execute)
                    {
                        throw new OperationException("SwitchBlade mode change error. EXECUTE != " + status.ToString());
                    }
                    break;

                case SwitchBladeStatus.Interface:
                    excuteCommand("interface vlan " + modeInfo, "(Conf-if-vlan " + modeInfo + EndPrompt, "");
                    if (status != SwitchBladeStatus.Interface)
                    {
                        throw new OperationException("SwitchBlade mode change error. INTERFACE != " + status.ToString());
                    }
                    break;

                case SwitchBladeStatus.Port:
                    excuteCommand("port " + modeInfo, "(Conf-pt-" + modeInfo + EndPrompt, "");
                    if (status != SwitchBladeStatus.Port)
                    {
                        throw new OperationException("SwitchBlade mode change error. PORT != " + status.ToString());
                    }
                    break;

                // Staying in global configuration needs no command beyond the first stage.
                case SwitchBladeStatus.Conft:
                    break;

                default:
                    throw new OperationException("SwitchBlade unknown mode. " + status.ToString());
            }
        }


        /// <summary>
        /// コマンドを実行し、インスタンス変数を更新する
        /// </summary>
        /// <param name="command">送信するコマンド</param>
        /// <param name="endMark1">結果の末尾を見分ける文字列1</param>
        /// <param name="endMark2">結果の末尾を見分ける文字列2</param>
        private List<string> excuteCommand(string command, string endMark1, string endMark2)
        {
            // i ends up indexing the first line after the echoed command. When no line equals the
            // command exactly, i equals the line count and both rejection checks below are
            // skipped.
            int i;

            string recieveMessage = "";
            List<string> recieveLines = new List<string>();

            // Commands are refused until Connect has set a logged-in status; Connect sets Login
            // before its first command so that this check passes.
            if ((status == SwitchBladeStatus.Disconnect) || (status == SwitchBladeStatus.Connect))
            {
                throw new ConnectionException("SwitchBlade is not login, or disconnect. ");
            }

            try
            {
                // The base class's ExcuteCommand does the exchange and is given both end marks.
                // Its exceptions pass unchanged to the caller's retry loop.
                recieveMessage = ExcuteCommand(command, endMark1, endMark2);
            }
            catch
            {
                throw;
            }

            recieveLines = splitCRLF(recieveMessage);

            //コマンド行までをスキップ
            for (i = 0; i < recieveLines.Count; i++)
            {
                // The echo must equal the command text exactly after splitting, so leading or
                // trailing spaces in the command count.
                if (recieveLines[i] == command)
                {
                    break;
                }
            }
            //コマンド行も読み捨てる
            if (i < recieveLines.Count)
            {
                i++;
            }

            //コマンドの返り値から、モードを調べて、フィールドを更新する
            checkStatus(recieveLines);


            //コマンドが受け付けられたかチェック

            //SwitchBlade の場合。
            //見つからないコマンドの場合は、次の行に「***」 で始まるメッセージが入る。
            //完全ではないコマンドの場合は、次の行に「Incomplete Command.」が入る。
            if (recieveLines.Count > i)
            {
                // Example: an echo followed by a line starting "*** " fails with that line in the
                // message. "Incomplete Command" anywhere in the next line fails the same way.
                if ((recieveLines[i].IndexOf("*** ") == 0)
                    || (recieveLines[i].IndexOf("Incomplete Command") >= 0))
                {
                    throw new OperationException("instruction not to be able to execute SwitchBlade. " + recieveLines[i]);
                }
            }

            //SWB_A1 の場合
            //見つからないコマンドの場合は、、なぞのコマンドの下の行に「^」が入り、 次の行に「 Invalid input detected at '^' marker.」が入る。
            //完全ではないコマンドの場合は、「Command incomplete.」の次の行に 「^」が入る。
            if (recieveLines.Count > i + 1)
            {
                // This reply format needs two lines after the echo: a marker line containing "^"
                // followed by one containing "Invalid input detected". Both lines go into the
                // message.
                if ((recieveLines[i].IndexOf("^") >= 0)
                    && (recieveLines[i + 1].IndexOf("Invalid input detected") >= 0))
                {
                    throw new OperationException("instruction not to be able to execute SwitchBlade. " + recieveLines[i] + recieveLines[i + 1]);
                }
            }

            // The returned list still holds the echo and prompt lines; the show parsers pick out
            // their data by field names or table headers.
            return recieveLines;
        }


        /// <summary>
        /// VLANを作成する
        /// </summary>
        /// <param name="vlanName">VLAN名</param>
        /// <param name="vlanId">VLAN ID</param>
        public void CreateVlan(string vlanName, int vlanId)
        {
            List<Vlan> vlans = null;
            // retryCounter counts failed attempts. With RetryCount at 3, the loop makes up to four
            // attempts, and it gives up at once when the client is no longer connected.
            int retryCounter = 0;

            //パラメータのチェック
            if ((vlanId < 1) || (vlanId > 4094))
            {
                throw new ArgumentException("VLAN ID is ilegal.");
            }

            // Names must be 1 to 40 characters with no space, carriage return or line feed,
            // because the name is sent as the last word of a single vlan command line.
            if ((vlanName == null) || (vlanName.Length <= 0) || (vlanName.Length > 40) || (vlanName.IndexOf(" ") >= 0)
                || (vlanName.IndexOfAny(new char[] { '\r', '\n' }) >= 0))
            {
                throw new ArgumentException("VLAN Name is ilegal.");
            }

            while (true)
            {
                try
                {
                    //存在チェック
                    //取得がOK　ならばVLAN存在
                    vlans = GetVlan(vlanId);
                    // VLAN 1 always counts as present. The ArgumentException is thrown inside the
                    // try, so the catch below counts it as a failed attempt and rethrows it only
                    // once the retries run out.
                    if ((vlans.Count > 0) || (vlanId == 1))
                    {
                        throw new ArgumentException("VLAN ID " + vlanId + " already exist.");
                    }

                    // Global configuration is entered first, because both the vlan and
                    // spanning-tree commands wait for the "(Conf-global)#" prompt.
                    changeMode(SwitchBladeStatus.Conft, "");
                    // Example: vlanId 20 with the name "test" sends "vlan 20 test".
                    excuteCommand("vlan " + vlanId + " " + vlanName, "(Conf-global)#", "");

                    //SW-BladeではVLANごとにスパニングツリーモードの指定を行うことが仕様だが、
                    //V2.62以前をサポートするために、管理VLANのスパニングツリーモードが指定されている場合は
                    //スパニングツリーモードを生成しない
                    if (this.notSpanningTreeMode == false)
                    {
                        excuteCommand("spanning-tree mode vlan" + vlanId + " standard", "(Conf-global)#", "");
                    }

                    vlans = GetVlan(vlanId);
                    // Success is judged by reading the VLAN back. An empty result counts as a
                    // failed attempt, and the whole sequence runs again, existence check included.
                    if (vlans.Count == 0)
                    {
                        throw new OperationException("Failed to create VLAN " + vlanId);
                    }

                }
                catch (Exception ex)
                {
                    // After the fourth failed attempt, or as soon as the link is down, the failure
                    // is logged under the class name and the original exception is rethrown.
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.error, ex);
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// コンフィグを保存する
        /// </summary>
        public void SaveConfig()
        {
            // Same retry rule as CreateVlan: up to four attempts, ending early if the client
            // disconnects.
            int retryCounter = 0;

            while (true)
            {
                try
                {
                    // Saving is done from global configuration, so the session is moved there
                    // first on every attempt.
                    changeMode(SwitchBladeStatus.Conft, "");
                    excuteCommand("save configuration", "(Conf-global)#", "");
                }
                catch (Exception ex)
                {
                    // The final failure is logged and wrapped in an OperationException carrying
                    // the resource message, with the device error as inner exception.
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.error, ex);
                        throw new OperationException(Resources.ErrorSaveConfig, ex);
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// VLANを削除する
        /// </summary>
        /// <param name="vlanId">VLAN ID</param>
        public void DeleteVlan(int vlanId)
        {
            List<Vlan> vlans = null;
            int retryCounter = 0;

            //パラメータのチェック
            if ((vlanId < 1) || (vlanId > 4094))
            {
                throw new ArgumentException("VLAN ID is ilegal.");
            }
            // VLAN 1 is refused before any device command is sent.
            if (vlanId == 1)
            {
                throw new ArgumentException("VLAN ID 1 cannot delete.");
            }

            while (true)
            {
                try
                {
                    //存在チェック
                    //取得がOK　ならばVLAN存在
                    vlans = GetVlan(vlanId);
                    // A missing VLAN throws inside the try, so it is retried like a device error
                    // before it reaches the caller.
                    if (vlans.Count == 0)
                    {
                        throw new ArgumentException("VLAN ID " + vlanId + " doesnot exist.");
                    }

                    changeMode(SwitchBladeStatus.Conft, "");

                    //SW-BladeではVLANごとにスパニングツリーモードの指定を行うことが仕様だが、
                    //V2.62以前をサポートするために、管理VLANのスパニングツリーモードが指定されている場合は
                    //スパニングツリーモードを削除しない
                    if (this.notSpanningTreeMode == false)
                    {
                        // The spanning-tree setting is removed before the VLAN itself, the reverse
                        // of the order CreateVlan uses.
                        excuteCommand("no spanning-tree mode vlan" + vlanId, "(Conf-global)#", "");
                    }

                    excuteCommand("no vlan " + vlanId, "(Conf-global)#", "");

                    vlans = GetVlan(vlanId);
                    // Deletion is confirmed by reading the VLAN back; any remaining entry counts
                    // as a failed attempt.
                    if (vlans.Count > 0)
                    {
                        throw new OperationException("Failed to delete VLAN " + vlanId);
                    }
                }
                catch (Exception ex)
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.error, ex);
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// VLANをバインドする
        /// </summary>
        /// <param name="vlanId">VLAN ID</param>
        /// <param name="portName">物理ポート名</param>
        public void CreateVlanBind(int vlanId, string portName)
        {
            List<Vlan> vlans = null;
            int retryCounter = 0;
            bool vlanWasFound = false;


            //パラメータのチェック
            if ((vlanId < 1) || (vlanId > 4094))
            {
                throw new ArgumentException("VLAN ID is ilegal.");
            }

            // The port name must match a port read by show port exactly. The list comes from
            // Connect or the last GetLANEndPoint call, so ports that appear later are not
            // included. vlanWasFound records a match here.
            foreach (LANEndPoint lanEndPoint in lanEndPoints)
            {
                if (lanEndPoint.PortName == portName)
                {
                    vlanWasFound = true;
                    break;
                }
            }

            if (!vlanWasFound)
            {
                throw new ArgumentException("Invalid port name. port name : " + portName);
            }

            while (true)
            {
                try
                {
                    //一意登録は、最後に設定した一つのみが有効となるが
                    //一意登録チェックについては、重要度が低いため、エラーとしない

                    // 一意登録チェック
                    vlans = GetVlan();
                    // Every VLAN other than ID 1 and those of type "management" is searched. If
                    // the port is already untagged in one of them, vlanId included, an
                    // ArgumentException with the resource message is thrown, which the catch below
                    // retries before passing it on.
                    foreach (Vlan vlan in vlans)
                    {
                        //"1"と"management"を除外して、検査する
                        if ((vlan.Id != 1) && (vlan.VlanType != "management"))
                        {
                            //指定ポートが存在するかチェック
                            foreach (string UntaggedPort in vlan.UntaggedPorts)
                            {
                                // Entries come from splitting on commas, so they can carry spaces:
                                // "a, b" yields " b". Trimming both sides makes the comparison
                                // ignore them.
                                if (UntaggedPort.Trim() == portName.Trim())
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanPort, portName, vlan.Id));
                                }
                            }
                        }
                    }

                    // 物理ポートをVlanに登録する。
                    // 物理ポートからVLANバインドを解除するには、物理ポートとVLANのバインドを行うときと同様の
                    // 方法には物理ポートからVLANバインドを解除する機能が無いため、物理ポートを指定しない一律削除は不可能である
                    changeMode(SwitchBladeStatus.Port, portName);
                    // The command is sent in the port's own mode and waits for that port's prompt:
                    // "(Conf-pt-" plus portName plus EndPrompt.
                    excuteCommand("member vlan " + vlanId, "(Conf-pt-" + portName + EndPrompt, "");

                    //設定正当性の検査
                    //VLAN登録
                    vlans = GetVlan(vlanId);
                    // Binding is confirmed only when the port appears in vlanId's untagged list.
                    // Returning from inside the try ends the method; falling through throws, so
                    // the attempt is retried.
                    foreach (Vlan vlan in vlans)
                    {
                        //compareしている変数はportのidが出力されないため一致はしないのでtrimを使用した
                        foreach (string UntaggedPort in vlan.UntaggedPorts)
                        {
                            if (UntaggedPort.Trim() == portName.Trim())
                            {
                                return;
                            }
                        }
                    }

                    throw new OperationException("VLAN ID " + vlanId + " doesnot exist.");
                }
                catch (Exception ex)
                {
                    // This catch has no continue, but the while (true) loop still goes round
                    // again. Only the return above or the rethrow here leaves the loop.
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.error, ex);
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                }
            }
        }


        /// <summary>
        /// 物理ポートのVLAN登録を解除する
        /// </summary>
        /// <param name="vlanId">VLAN ID</param>
        /// <param name="portName">物理ポート名</param>
        public void DeleteVlanBind(int vlanId, string portName)
        {
            List<Vlan> vlans = null;
            int retryCounter = 0;
            bool vlanWasFound = false;

            //パラメータのチェック
            if ((vlanId < 1) || (vlanId > 4094))
            {
                throw new ArgumentException("VLAN ID is ilegal.");
            }

            // Same port-name check as CreateVlanBind, against the list read when connecting.
            foreach (LANEndPoint lanEndPoint in lanEndPoints)
            {
                if (lanEndPoint.PortName == portName)
                {
                    vlanWasFound = true;
                    break;
                }
            }

            if (vlanWasFound == false)
            {
                throw new ArgumentException("Invalid port name. port name : " + portName);
            }

            while (true)
            {
                try
                {
                    // Only the requested VLAN is read. VLAN 1 and management VLANs are skipped, so
                    // for vlanId 1 the port is never found and the call ends with
                    // ArgumentException after the retries.
                    vlans = GetVlan(vlanId);
                    vlanWasFound = false;
                    foreach (Vlan vlan in vlans)
                    {
                        //"1"と"management"を除外して、検査する
                        if ((vlan.Id != 1) && (vlan.VlanType != "management"))
                        {
                            if (vlan.Id == vlanId)
                            {
                                //指定ポートが存在するかチェック
                                foreach (string UntaggedPort in vlan.UntaggedPorts)
                                {
                                    if (UntaggedPort.Trim() == portName.Trim())
                                    {
                                        vlanWasFound = true;
                                        break;
                                    }
                                }
                            }
                            // Once the port is found, the outer loop stops as well.
                            if (vlanWasFound)
                            {
                                break;
                            }
                        }
                    }
                    if (vlanWasFound == false)
                    {
                        throw new ArgumentException("Untagged port " + portName + "was not registered in VLAN " + vlanId);
                    }

                    changeMode(SwitchBladeStatus.Port, portName);
                    // Unlike the other port-mode commands, this one passes "(Conf-pt-)#" and the
                    // port name as its two end marks.
                    excuteCommand("no member vlan " + vlanId, "(Conf-pt-)#", portName);

                    //NOTEよりVLANとポートの関係
                    //・ポートは、1つのUntagged VLAN と　0個以上のTagged VLANに属す
                    //・すべてのポートは、デフォルトでは、VLAN ID=1のUntagged VLANに属す
                    //よって物理ポートのVLANが削除できるためVLAN ID=1のUntagged VLANに自動的に変更される

                    //設定正当性の検査
                    //VLAN登録
                    vlans = GetVlan(vlanId);
                    // The unbind is confirmed when the port has left vlanId's untagged list. Its
                    // return to VLAN 1, described in the note above, is not checked here.
                    foreach (Vlan vlan in vlans)
                    {
                        //compareしている変数はportのidが出力されないため一致はしないのでtrimを使用した
                        foreach (string UntaggedPort in vlan.UntaggedPorts)
                        {
                            if (UntaggedPort.Trim() == portName.Trim())
                            {
                                throw new OperationException("Failed to unregister port " + portName + " from VLAN " + vlanId);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.error, ex);
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// SwitchBlade装置情報を取得する
        /// </summary>
        public SwitchBladeInfo GetSwitchBlade()
        {
            int retryCounter = 0;
            List<string> recieveLines;
            SwitchBladeInfo switchBlade;

            while (true)
            {
                try
                {
                    // Refreshing first clears any pager left by an earlier command and brings
                    // status up to date before the show command is sent.
                    refreshConsol();
                    recieveLines = excuteCommand("show system", EndPrompt, "");
                    // convertSwitchBlade can return null, which is passed back as is rather than
                    // treated as a failed attempt.
                    switchBlade = convertSwitchBlade(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return switchBlade;
        }


        /// <summary>
        /// SwitchBlade装置情報を取得した結果を変換する
        /// </summary>
        private SwitchBladeInfo convertSwitchBlade(List<string> recieveLines)
        {
            // errorFlag stays true until a System Name line is seen. Without one, the method
            // returns null even if the other fields were found.
            bool errorFlag = true;

            string swName = "";
            string desc = "";
            string location = "";
            string contact = "";
            string memo = "";


            // Each field keeps the value of its last matching line. memo is never filled from the
            // reply and stays empty.
            for (int i = 0; i < recieveLines.Count; i++)
            {
                if (isMatch(recieveLines[i], "System Name"))
                {
                    swName = getAllData(recieveLines[i], "System Name").Trim();
                    errorFlag = false;
                }
                if (isMatch(recieveLines[i], "System Description"))
                {
                    desc = getAllData(recieveLines[i], "System Description").Trim();
                }
                if (isMatch(recieveLines[i], "System Location"))
                {
                    location = getAllData(recieveLines[i], "System Location").Trim();
                }
                if (isMatch(recieveLines[i], "System Contact"))
                {
                    contact = getAllData(recieveLines[i], "System Contact").Trim();
                }
            }

            if (errorFlag == false)
            {
                return new SwitchBladeInfo(swName, desc, location, contact, memo);
            }

            return null;

        }

        /// <summary>
        /// SwitchBlade装置の物理ポートを全て取得する
        /// </summary>
        public List<LANEndPoint> GetLANEndPoint()
        {
            int retryCounter = 0;
            List<string> recieveLines;

            while (true)
            {
                try
                {
                    refreshConsol();
                    // The field is reset so that a failed attempt leaves an empty list rather than
                    // the previous one. The list returned is the same object stored in the field.
                    lanEndPoints = new List<LANEndPoint>();
                    recieveLines = excuteCommand("show port", EndPrompt, "");
                    lanEndPoints = convertLANEndPoint(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return lanEndPoints;
        }


        /// <summary>
        /// SwitchBlade装置の物理ポート取得した結果を変換する
        /// </summary>
        private List<LANEndPoint> convertLANEndPoint(List<string> recieveLines)
        {
            // The local lanEndPoints and status hide the fields of the same names; nothing here
            // changes the fields.
            List<LANEndPoint> lanEndPoints = new List<LANEndPoint>();

            bool errorFlag = true;
            string portName = "";
            string encapsulation = "";
            LANEndPointType type = LANEndPointType.PortVlan;
            string status = "";

            for (int i = 0; i < recieveLines.Count; i++)
            {
                // Each line containing "Port" and a colon starts a new record, so the previous
                // port is stored first. errorFlag is true only until the first such line.
                if (isMatch(recieveLines[i], "Port"))
                {
                    if (errorFlag == false)
                    {
                        lanEndPoints.Add(new LANEndPoint(portName, type, status));
                    }

                    portName = getAllData(recieveLines[i], "Port").Trim();
                    errorFlag = false;
                }
                if (isMatch(recieveLines[i], "Encapsulation"))
                {
                    encapsulation = getAllData(recieveLines[i], "Encapsulation").Trim();
                    // Only the encapsulation "dot1q" marks a tagged port; any other value gives
                    // PortVlan.
                    if (encapsulation.Trim() == "dot1q")
                    {
                        type = LANEndPointType.TagVlan;
                    }
                    else
                    {
                        type = LANEndPointType.PortVlan;
                    }
                }
                if (isMatch(recieveLines[i], "Operation status"))
                {
                    status = getAllData(recieveLines[i], "Operation status").Trim();
                }
            }

            // The last port has no following "Port" line, so it is stored after the loop.
            if (errorFlag == false)
            {
                lanEndPoints.Add(new LANEndPoint(portName, type, status));
            }

            return lanEndPoints;

        }


        /// <summary>
        /// SwitchBlade装置から装置型式を取得する
        /// </summary>
        /// <returns>装置型式</returns>
        public string GetModel()
        {
            int retryCounter = 0;
            List<string> recieveLines;

            while (true)
            {
                try
                {
                    refreshConsol();
                    // Reset before each attempt. After success it holds what convertModel found,
                    // which is empty text when no line matches.
                    modelName = "unknown";
                    recieveLines = excuteCommand("show version", EndPrompt, "");
                    modelName = convertModel(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return modelName;
        }


        /// <summary>
        /// SwitchBlade装置からソフトウェアの最新バージョンを取得する
        /// </summary>
        /// <returns>ソフトウェアの最新バージョン</returns>
        public string GetVersion()
        {
            int retryCounter = 0;
            List<string> recieveLines;
            string version = "";

            while (true)
            {
                try
                {
                    refreshConsol();
                    modelName = "unknown";
                    recieveLines = excuteCommand("show version", EndPrompt, "");
                    // Sends the same show version command as GetModel; only the parser differs.
                    version = convertVersion(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return version;
        }


        /// <summary>
        /// show versionの結果から装置型式を取り出す
        /// </summary>
        /// <param name="recieveLines">show versionの返り値</param>
        /// <returns>装置型式</returns>
        private string convertModel(List<string> recieveLines)
        {
            string swName = "";
            // The model text sits between "SWB Series" and "Software". Example: "SWB Series X100
            // Software Version 2.7.1" matches as a whole, so Replace leaves " X100 ", which Trim
            // turns into "X100".
            string reverseStep =
              @"[\s\w\d]*"     // 前文字列
              + @"SWB Series"   // UL機種
              + @"([\s\w\d]+)"  // 機種型式
              + @"Software"      // 文字列
              + @"[\s\w\d\,\.]*"; // 後文字列


            // The first matching line wins. Replace keeps any text outside the match, so such text
            // also ends up in the result.
            for (int i = 0; i < recieveLines.Count; i++)
            {
                if (Regex.IsMatch(recieveLines[i], reverseStep))
                {
                    swName = Regex.Replace(recieveLines[i], reverseStep, "$1");
                    break;
                }
            }

            return swName.Trim();
        }


        /// <summary>
        /// show versionの結果からバージョンを取り出す
        /// </summary>
        private string convertVersion(List<string> recieveLines)
        {
            string version = "";
            // Example: "Software Version 2.7.1 Build 5" matches with prefix "Software ", group
            // "2.7.1" and tail " Build 5", giving "2.7.1".
            string reverseStep =
              @"[\s\w\d,]*"     // 前文字列
              + @"Version "   // 文字列
              + @"([\d\.]*)"  // バージョン
              + @"[\s\w\d]*";      // 後文字列

            // The version group may be empty, so any line containing "Version " matches. The first
            // such line wins, and the result can be empty text.
            for (int i = 0; i < recieveLines.Count; i++)
            {
                if (Regex.IsMatch(recieveLines[i], reverseStep))
                {
                    version = Regex.Replace(recieveLines[i], reverseStep, "$1");
                    break;
                }
            }

            return version.Trim();
        }


        /// <summary>
        /// VLANを全て取得する
        /// </summary>
        public List<Vlan> GetVlan()
        {
            int retryCounter = 0;
            List<string> recieveLines;
            List<Vlan> vlans = null;

            while (true)
            {
                try
                {
                    refreshConsol();
                    // show vlan without an ID lists every VLAN, which CreateVlanBind scans for
                    // existing untagged bindings.
                    recieveLines = excuteCommand("show vlan", EndPrompt, "");
                    vlans = convertVlan(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return vlans;
        }


        /// <summary>
        /// 指定したVLANを取得する
        /// </summary>
        /// <param name="id">VLAN ID</param>
        public List<Vlan> GetVlan(int id)
        {
            int retryCounter = 0;
            List<string> recieveLines;
            List<Vlan> vlans = null;

            while (true)
            {
                try
                {
                    refreshConsol();
                    // The ID is formatted into "show vlan {id}". CreateVlan and DeleteVlan treat
                    // an empty result list as "no such VLAN".
                    recieveLines = excuteCommand(string.Format(CultureInfo.CurrentCulture, "show vlan {0}", id), EndPrompt, "");
                    vlans = convertVlan(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }
            return vlans;
        }


        /// <summary>
        /// VLAN取得した結果を変換する
        /// </summary>
        private List<Vlan> convertVlan(List<string> recieveLines)
        {
            List<Vlan> vlans = new List<Vlan>();

            bool errorFlag = true;
            string name = "";
            string id = "";
            int intId = 0;
            string macAddress = "";
            string ipAddress = "";
            string spanningTreeMode = "";
            string vlanType = "";
            string ipNetworkAddress = "";
            string pxeBootAssist = "";
            // The port arrays start empty, so a VLAN without port lines gets zero-length arrays
            // rather than null.
            string[] untaggedPorts = new string[0];
            string untaggedPortsTmp = "";
            string[] taggedPorts = new string[0];
            string taggedPortsTmp = "";
            string redirectPort = "";

            for (int i = 0; i < recieveLines.Count; i++)
            {
                // A VLAN ID line closes the open record, if any, and starts the next one. Every
                // per-VLAN value is then reset, so nothing carries over between VLANs.
                if (isMatch(recieveLines[i], "VLAN ID"))
                {
                    if (errorFlag == false)
                    {
                        untaggedPorts = new string[0];
                        taggedPorts = new string[0];
                        // A port list is split only when it is non-empty, because splitting ""
                        // would yield one empty entry.
                        if (untaggedPortsTmp.Length > 0)
                        {
                            untaggedPorts = untaggedPortsTmp.Split(',');
                        }
                        if (taggedPortsTmp.Length > 0)
                        {
                            taggedPorts = taggedPortsTmp.Split(',');
                        }
                        // int.Parse throws FormatException for non-numeric ID text. GetVlan's
                        // catch treats that as a failed attempt and retries.
                        intId = int.Parse(id, CultureInfo.CurrentCulture);
                        vlans.Add(new Vlan(name, intId, macAddress,
                            ipAddress, spanningTreeMode, vlanType,
                            ipNetworkAddress, "", pxeBootAssist,
                            untaggedPorts, taggedPorts, redirectPort));
                        name = "";
                        id = "";
                        macAddress = "";
                        ipAddress = "";
                        spanningTreeMode = "";
                        vlanType = "";
                        ipNetworkAddress = "";
                        pxeBootAssist = "";
                        untaggedPortsTmp = "";
                        untaggedPorts = new string[0];
                        taggedPortsTmp = "";
                        taggedPorts = new string[0];
                        redirectPort = "";
                        intId = 0;
                    }
                    // Only the text up to the first space after the colon is the ID: "VLAN ID : 10
                    // extra" gives "10". An empty value becomes "0".
                    id = getHarfData(recieveLines[i], "VLAN ID").Trim();
                    if (id.Length == 0)
                    {
                        id = "0";
                    }
                    errorFlag = false;
                }
                if (isMatch(recieveLines[i], "VLAN NAME"))
                {
                    name = getAllData(recieveLines[i], "VLAN NAME").Trim();
                    errorFlag = false;
                }
                if (isMatch(recieveLines[i], "Router MAC"))
                {
                    macAddress = getAllData(recieveLines[i], "Router MAC").Trim();
                }
                if (isMatch(recieveLines[i], "IP Address"))
                {
                    ipAddress = getAllData(recieveLines[i], "IP Address").Trim();
                }
                if (isMatch(recieveLines[i], "VLAN Type"))
                {
                    vlanType = getAllData(recieveLines[i], "VLAN Type").Trim();
                }
                if (isMatch(recieveLines[i], "Subnet Address"))
                {
                    ipNetworkAddress = getAllData(recieveLines[i], "Subnet Address").Trim();
                }
                if (isMatch(recieveLines[i], "PXE Boot Assist"))
                {
                    pxeBootAssist = getAllData(recieveLines[i], "PXE Boot Assist").Trim();
                }
                if (isMatch(recieveLines[i], "Untagged Ports"))
                {
                    untaggedPortsTmp = getAllData(recieveLines[i], "Untagged Ports").Trim();
                }
                // Field names are matched case-sensitively as substrings of a line that has a
                // colon. "Tagged Ports" does not occur inside "Untagged Ports" because of the
                // capital T, so the two lists stay apart.
                if (isMatch(recieveLines[i], "Tagged Ports"))
                {
                    taggedPortsTmp = getAllData(recieveLines[i], "Tagged Ports").Trim();
                }
                if (isMatch(recieveLines[i], "Redirect Port"))
                {
                    redirectPort = getAllData(recieveLines[i], "Redirect Port").Trim();
                }

                if (isMatch(recieveLines[i], "Spanning-Tree Mode"))
                {
                    spanningTreeMode = getAllData(recieveLines[i], "Spanning-Tree Mode").Trim();
                }
            }

            // The last VLAN has no following ID line, so it is stored after the loop.
            if (errorFlag == false)
            {
                untaggedPorts = new string[0];
                taggedPorts = new string[0];
                if (untaggedPortsTmp.Length > 0)
                {
                    untaggedPorts = untaggedPortsTmp.Split(',');
                }
                if (taggedPortsTmp.Length > 0)
                {
                    taggedPorts = taggedPortsTmp.Split(',');
                }
                intId = int.Parse(id, CultureInfo.CurrentCulture);
                vlans.Add(new Vlan(name, intId, macAddress,
                    ipAddress, spanningTreeMode, vlanType,
                    ipNetworkAddress, "", pxeBootAssist,
                    untaggedPorts, taggedPorts, redirectPort));
            }

            return vlans;
        }


        /// <summary>
        /// MACテーブルを取得する
        /// </summary>
        public List<MacTable> GetMacTable()
        {
            int retryCounter = 0;
            List<string> recieveLines;
            List<MacTable> macTables;

            while (true)
            {
                try
                {
                    refreshConsol();
                    recieveLines = excuteCommand("show mac address", EndPrompt, "");
                    macTables = convertMacTable(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return macTables;
        }


        /// <summary>
        /// MACテーブル情報を取得した結果を変換する
        /// </summary>
        private List<MacTable> convertMacTable(List<string> recieveLines)
        {
            List<MacTable> macTables = new List<MacTable>();

            bool errorFlag = true;
            string vlanId = "";
            int intVlanId = 0;
            string portName = "";
            string macAddress = "";
            string entrytype = "";
            int startPos = 0;
            int endPos = 0;

            for (int i = 0; i < recieveLines.Count; i++)
            {
                // A table begins at a header holding all three column titles directly below a VLAN
                // ID line. The column start positions are taken from that header.
                if ((recieveLines[i].IndexOf("Mac Address") >= 0)
                    && (recieveLines[i].IndexOf("Port") >= 0)
                    && (recieveLines[i].IndexOf("Entry Type") >= 0)
                    && isMatch(recieveLines[i - 1], "VLAN ID"))
                {
                    // The VLAN ID comes from the line above the header, cut at the first space;
                    // empty text becomes "0".
                    vlanId = getHarfData(recieveLines[i - 1], "VLAN ID").Trim();
                    if (vlanId.Length == 0)
                    {
                        vlanId = "0";
                    }

                    for (int j = (i + 1); j < recieveLines.Count; j++)
                    {
                        // The row parsed in the previous pass is stored at the start of this one,
                        // tagged with the table's VLAN ID.
                        if (errorFlag == false)
                        {
                            intVlanId = int.Parse(vlanId, CultureInfo.CurrentCulture);
                            macTables.Add(new MacTable(intVlanId, portName, macAddress, entrytype));
                            portName = "";
                            macAddress = "";
                            entrytype = "";
                            intVlanId = 0;
                        }

                        // Another VLAN ID line ends this table. errorFlag is set so nothing is
                        // stored twice, and the outer loop resumes after the header, reaching the
                        // next header later.
                        if (isMatch(recieveLines[j], "VLAN ID"))
                        {
                            errorFlag = true;
                            break;
                        }

                        // Lines no longer than the start of the Entry Type column are skipped,
                        // which keeps Substring within the line.
                        if (recieveLines[j].Length > (recieveLines[i].IndexOf("Entry Type")))
                        {
                            if ((recieveLines[j].IndexOf("Mac Address") >= 0)
                                && (recieveLines[j].IndexOf("Port") >= 0)
                                && (recieveLines[j].IndexOf("Entry Type") >= 0))
                            {
                                // A repeated header or the closing prompt ends the table; i jumps
                                // to that line so the outer loop resumes after it.
                                i = j;
                                break;
                            }
                            if (recieveLines[j].IndexOf(EndPrompt) >= 0)
                            {
                                i = j;
                                break;
                            }

                            // Example: with Mac Address at column 0, Port at 15 and Entry Type at
                            // 22, a row longer than 22 characters gives the MAC from columns 0 to
                            // 14, the port from 15 to 21 and the entry type from 22 to the end.
                            startPos = recieveLines[i].IndexOf("Mac Address");
                            endPos = recieveLines[i].IndexOf("Port");
                            macAddress = recieveLines[j].Substring(startPos, endPos - startPos).Trim();
                            errorFlag = false;

                            startPos = recieveLines[i].IndexOf("Port");
                            endPos = recieveLines[i].IndexOf("Entry Type");
                            portName = recieveLines[j].Substring(startPos, endPos - startPos).Trim();

                            startPos = recieveLines[i].IndexOf("Entry Type");
                            entrytype = recieveLines[j].Substring(startPos).Trim();
                        }
                    }
                }
            }

            return macTables;

        }


        /// <summary>
        /// IPルーティングテーブルを取得する
        /// </summary>
        public List<IPRoutingTable> GetIPRoutingTable()
        {
            int retryCounter = 0;
            List<string> recieveLines;
            List<IPRoutingTable> ipRoutingTables;

            while (true)
            {
                try
                {
                    refreshConsol();
                    recieveLines = excuteCommand("show ip route", EndPrompt, "");
                    ipRoutingTables = convertIPRoutingTable(recieveLines);
                }
                catch
                {
                    if ((retryCounter == RetryCount) || (client.Connected == false))
                    {
                        throw;
                    }
                    else
                    {
                        retryCounter++;
                    }
                    continue;
                }
                break;
            }

            return ipRoutingTables;
        }


        /// <summary>
        /// IPルーティングテーブルを取得した結果を変換する
        /// </summary>
        private List<IPRoutingTable> convertIPRoutingTable(List<string> recieveLines)
        {
            List<IPRoutingTable> ipRoutingTables = new List<IPRoutingTable>();

            bool errorFlag = true;
            string destination = "";
            string networkMask = "";
            string gateway = "";
            string type = "";
            string vlanId = "";
            int intVlanId = 0;
            int startPos = 0;
            int endPos = 0;

            for (int i = 0; i < recieveLines.Count; i++)
            {
                // The header must hold five titles, including the lowercase "vlan" that starts the
                // last column.
                if ((recieveLines[i].IndexOf("Destination") >= 0)
                    && (recieveLines[i].IndexOf("Network Mask") >= 0)
                    && (recieveLines[i].IndexOf("Gateway") >= 0)
                    && (recieveLines[i].IndexOf("Type") >= 0)
                    && (recieveLines[i].IndexOf("vlan") >= 0))
                {
                    // Every line after the header is read as a route row until the closing prompt
                    // line. Each row is stored when the next line begins.
                    for (int j = (i + 1); j < recieveLines.Count; j++)
                    {
                        if (recieveLines[j].IndexOf(EndPrompt) >= 0)
                        {
                            break;
                        }

                        if (errorFlag == false)
                        {
                            intVlanId = int.Parse(vlanId, CultureInfo.CurrentCulture);
                            ipRoutingTables.Add(new IPRoutingTable(intVlanId, destination, networkMask, gateway, type));
                            destination = "";
                            networkMask = "";
                            gateway = "";
                            type = "";
                            vlanId = "";
                            intVlanId = 0;
                        }

                        // Example: with Destination at 0, Network Mask at 16, Gateway at 32, Type
                        // at 48 and vlan at 56, a row is cut at those columns, and the vlan column
                        // runs to the end of the line. A row that ends before the vlan column
                        // makes Substring throw, which GetIPRoutingTable's retry loop catches.
                        startPos = recieveLines[i].IndexOf("Destination");
                        endPos = recieveLines[i].IndexOf("Network Mask");
                        destination = recieveLines[j].Substring(startPos, endPos - startPos).Trim();
                        errorFlag = false;

                        startPos = recieveLines[i].IndexOf("Network Mask");
                        endPos = recieveLines[i].IndexOf("Gateway");
                        networkMask = recieveLines[j].Substring(startPos, endPos - startPos).Trim();

                        startPos = recieveLines[i].IndexOf("Gateway");
                        endPos = recieveLines[i].IndexOf("Type");
                        gateway = recieveLines[j].Substring(startPos, endPos - startPos).Trim();

                        startPos = recieveLines[i].IndexOf("Type");
                        endPos = recieveLines[i].IndexOf("vlan");
                        type = recieveLines[j].Substring(startPos, endPos - startPos).Trim();

                        startPos = recieveLines[i].IndexOf("vlan");
                        // The vlan text must be numeric, because int.Parse turns it into the
                        // stored VLAN ID when the row is stored.
                        vlanId = recieveLines[j].Substring(startPos).Trim();
                    }
                }
            }

            //最終レコードの残り処理
            if (errorFlag == false)
            {
                // errorFlag is false only if at least one route row was read, so an empty table
                // adds nothing.
                intVlanId = int.Parse(vlanId, CultureInfo.CurrentCulture);
                ipRoutingTables.Add(new IPRoutingTable(intVlanId, destination, networkMask, gateway, type));
            }

            return ipRoutingTables;
        }
        
        
        /// <summary>
        /// MACアドレスの取得は未対応
        /// </summary>
        public string GetManagementMacAddress()
        {
            // Always returns null.
            return null;
        }

        /// <summary>
        /// IPアドレスの取得は未対応
        /// </summary>
        public string GetManagementIPAddress()
        {
            // Always returns null.
            return null;
        }

        #region プロパティ
        /// <summary>
        /// SwitchBlade装置のステータスを取得
        /// </summary>
        public SwitchBladeStatus SwitchBladeStatus
        {
            get
            {
                // Reflects the last mode read from a device reply, or Disconnect, Connect or Login
                // while Connect and Disconnect are running.
                return status;
            }
        }
        #endregion


        #region 共通メソッド
        /// <summary>
        /// フィールドを含んでいるかチェック
        /// </summary>
        /// <param name="input">チェック対象文字列</param>
        /// <param name="field">チェック文字列</param>
        /// <returns>文字列が発見された場合はTrue</returns>
        private bool isMatch(string input, string field)
        {
            // True only when the field occurs and the line has a colon at an index above 0. The
            // colon need not follow the field, and a colon as the first character does not count.
            if (input.IndexOf(field) >= 0)
            {
                if (input.IndexOf(":") > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// "フィールド：値"から値を取り出す
        /// </summary>
        /// <param name="input">探索対象文字列</param>
        /// <param name="field">"フィールド"</param>
        /// <returns>文字列が無い場合は空白</returns>
        private string getAllData(string input, string field)
        {
            string str = "";

            if ((input.IndexOf(field) >= 0) && (input.IndexOf(":") > 0))
            {
                // The value is everything after the first colon, trimmed, so later colons stay in
                // it: "System Contact : desk: 2" gives "desk: 2".
                str = input.Substring(input.IndexOf(":") + 1).Trim();
            }

            return str;
        }


        /// <summary>
        /// スペース分まで取り出す
        /// </summary>
        /// <param name="input">元文字列</param>
        /// <param name="field">フィールド名</param>
        /// <returns>半角スペースまでのフィールドデータ</returns>
        private string getHarfData(string input, string field)
        {
            string str = "";

            if ((input.IndexOf(field) >= 0) && (input.IndexOf(":") > 0))
            {
                // Same cut as getAllData, then shortened to the text before the first remaining
                // space. "VLAN ID : 10 x" gives "10"; a value without a space is returned whole.
                str = input.Substring(input.IndexOf(":") + 1).Trim();
                if (str.IndexOf(" ") > 0)
                {
                    str = str.Substring(0, str.IndexOf(" "));
                }
            }

            return str;
        }
        #endregion
    }
}
