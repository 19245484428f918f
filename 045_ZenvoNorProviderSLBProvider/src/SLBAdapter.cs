/*
 * Runs load-balancer operations over the SSH shell inherited from SSHClientProtocol. Virtual and
 * real server operations ask the active DeviceController for a command string, execute it, and
 * then call CheckReturnCode, which sends echo $? and hands that status plus the operation's output
 * to the controller. Setting ControllerType chooses between an LVS and an InterSec controller
 * built in the constructor, and CheckController rejects controller-based calls made before that.
 * Open must have succeeded before any command runs. File paths, device names and labels are
 * single-quoted by QuoteShellArgument before they reach the shell.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 各制御毎に処理要求を行う
    /// </summary>
    public class SLBAdapter : SSHClientProtocol
    {
        #region private field
        /// <summary>
        /// コントローラインターフェイス
        /// </summary>
        public DeviceController controller;

        /// <summary>
        /// LVSコントローラ
        /// </summary>
        public LVSController lvsController;

        /// <summary>
        /// IntersecVMコントローラ
        /// </summary>
        public InterSecController intersecController;

        #endregion

        #region public method
        /// <summary>
        /// SLBAdapterクラスのインスタンスを初期化する
        /// </summary>
        public SLBAdapter()
            : base(RegistryUtility.GetResposeTimeOut())
        {
            // controller stays null until ControllerType is set. Both concrete controllers exist
            // from the start, so the setter only picks one, and a Version stored on one is kept
            // across switching away and back.
            controller = null;
            lvsController = new LVSController();
            intersecController = new InterSecController();
        }

        /// <summary>
        /// ラインの確立を行う
        /// </summary>
        public void Open(Manager manager)
        {
            Connect(manager);
        }

        /// <summary>
        /// ラインの切断を行う
        /// </summary>
        public void Close()
        {
            Disconnect();
        }

        /// <summary>
        /// 指定されたパスが存在するかチェック
        /// </summary>
        public bool Find(string filePass, bool isLink = false)
        {
            // -type f matches regular files only and -type l symbolic links only. So with the
            // default, a directory or a link at the path is not found.
            string fileType = isLink ? " -type l" : " -type f";
            Execute("find " + QuoteShellArgument(filePass) + fileType);
            StringReader reader = new StringReader(GetReturnConsole());
            if (reader == null)
            {
                return false;
            }
            string output = string.Empty;
            while ((output = reader.ReadLine()) != null)
            {
                // find prints matches in the form the path was given, so each trimmed line is
                // compared exactly with the unquoted filePass. Error text, such as a missing-path
                // message, never equals it and counts as not found.
                if (output.Trim() == filePass)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 仮想サーバ作成
        /// </summary>
        /// <param name="vs"></param>
        public void CreateVirtualServer(VirtualServer vs)
        {
            CheckController();

            // 仮想サーバ作成
            Execute(controller.CreateVirtualServer(vs));
            // The operation's output is read as an argument before CheckReturnCode runs; this
            // order matters because the echo $? inside CheckReturnCode replaces the console
            // buffer.
            CheckReturnCode(GetReturnConsole());

        }

        /// <summary>
        /// 仮想サーバ削除
        /// </summary>
        /// <param name="vs"></param>
        public void DeleteVirtualServer(VirtualServer vs)
        {
            CheckController();

            // 仮想サーバ削除
            Execute(controller.DeleteVirtualServer(vs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 仮想サーバ編集
        /// </summary>
        /// <param name="vs"></param>
        public void EditVirtualServer(VirtualServer vs)
        {
            CheckController();

            // 仮想サーバ編集
            Execute(controller.EditVirtualServer(vs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 実サーバ追加
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="rs"></param>
        public void AddRealServer(VirtualServer vs, RealServer rs)
        {
            CheckController();

            // 実サーバ追加
            Execute(controller.AddRealServer(vs, rs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 実サーバ削除
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="rs"></param>
        public void DeleteRealServer(VirtualServer vs, RealServer rs)
        {
            CheckController();

            // 実サーバ削除
            Execute(controller.DeleteRealServer(vs, rs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 実サーバ編集
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="rs"></param>
        public void EditRealServer(VirtualServer vs, RealServer rs)
        {
            CheckController();

            // 実サーバ編集
            Execute(controller.EditRealServer(vs, rs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 仮想サーバの外部クライアント向け設定を設定する
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="rs"></param>
        public void AddClientSetting(VirtualServer vs, RealServer rs)
        {
            // With the LVS controller this sends nothing, since Execute skips the empty command
            // the controller returns.
            CheckController();

            // 仮想サーバの外部クライアント向け設定を設定する
            Execute(controller.AddClientSetting(vs, rs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 仮想サーバの外部クライアント向け設定を解除する
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="rs"></param>
        public void DeleteClientSetting(VirtualServer vs, RealServer rs)
        {
            CheckController();

            // 仮想サーバの外部クライアント向け設定を解除する
            Execute(controller.DeleteClientSetting(vs, rs));
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// 正常に作用したかを理解するために、返り値を確認する
        /// </summary>
        /// <param name="infoMessage"></param>
        public void CheckReturnCode(string infoMessage)
        {
            // 直前のコマンドの終了コードを取得する
            Execute("echo $?");
            // echo $? has to be the next command after the operation, because $? holds only the
            // last exit status; the controller then judges that status, with infoMessage being the
            // operation's own output. This method does not call CheckController, so ControllerType
            // must already be set, including for the alias and ifcfg methods below.
            controller.CheckReturnCode(GetReturnConsole(), infoMessage);

        }

        /// <summary>
        /// 製品情報を取得する
        /// </summary>
        public string GetProductData()
        {
            CheckController();

            Execute(controller.GetProductData());

            StringReader reader = new StringReader(GetReturnConsole());
            if (reader == null)
            {
                return string.Empty;
            }
            // Only the first output line is returned, or an empty string when there is none. For
            // LVS this is the uname -r kernel release.
            return reader.ReadLine() ?? string.Empty;
        }

        /// <summary>
        /// 現コンソールを取得する
        /// </summary>
        public LoadBalancerTable GetLoadBalancerTable()
        {
            CheckController();

            // Every table read first runs the controller's save command, and that command's status
            // is not checked.
            Execute(controller.SaveConfigData());

            // true makes Execute wait the polling time before reading, because a listing's output
            // varies in length.
            Execute(controller.GetVirtualServerData(), true);

            StringReader reader = new StringReader(GetReturnConsole());
            // VMLBでバージョンが3.0未満の場合は、実サーバのオプション設定を確認する
            LoadBalancerTable lbTable = controller.ReadConsole(reader);
            // The real-server list and per-server options are fetched as extra passes only for an
            // InterSec VMLB controller below version 3.0. The version compared is whatever
            // GetVersionData last stored on this controller.
            if (Utility.IsInterSecVmlb(controller.FunctionType) && controller.Version < 3.0)
            {
                Execute(controller.GetRealServerData(), true);
                reader = new StringReader(GetReturnConsole());
                lbTable = controller.ReadConsole(reader, lbTable);
                foreach (VirtualServer vs in lbTable.VsList)
                {
                    // Option settings are read only for netmask or SH persistence, with one
                    // command per real server. The RealServer that ReadConsole returns is not
                    // used, so any update has to land on rs itself.
                    if (vs.PersistentType == SessionType.SCH_NETMASK ||
                        vs.PersistentType == SessionType.SCH_SH)
                    {
                        foreach (RealServer rs in vs.RsList)
                        {
                            Execute(controller.GetOptionSetting(vs.Name, rs.Name));
                            reader = new StringReader(GetReturnConsole());
                            controller.ReadConsole(reader, rs);
                        }
                    }
                }
            }
            return lbTable;

        }

        /// <summary>
        /// 制御対象のバージョン情報を取得する
        /// </summary>
        public double GetVersionData()
        {
            // GetProductData checks the controller first; the parsed version is then stored on the
            // active controller for GetLoadBalancerTable's comparison.
            this.controller.Version = Utility.ToVersion(GetProductData());
            return controller.Version;
        }

        /// <summary>
        /// 制御対象のネットワーク情報を取得する
        /// </summary>
        public IfconfigTable GetIfconfigTable(string ethernetName)
        {
            CheckController();

            Execute(string.Format("ip addr show dev {0}", QuoteShellArgument(ethernetName)));
            // The listing is kept in a local because the echo $? in CheckReturnCode replaces the
            // buffer before parsing happens.
            string output = GetReturnConsole();
            CheckReturnCode(output);
            StringReader reader = new StringReader(output);
            return controller.ReadIfconfig(reader);

        }

        /// <summary>
        /// エイリアスIPを追加する
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="ethernetName"></param>
        /// <param name="alias"></param>
        /// <param name="index"></param>
        public void CreateAliasIp(VirtualServer vs, string ethernetName, AliasData alias, int index)
        {
            // エイリアス作成コマンド発行
            string command =
            string.Format("ip addr add {0}/{1}", vs.Ip, alias.NetMaskPrefix);
            if (!alias.BroadcastAddress.Equals(IPAddress.None))
            {
                command += string.Format(" brd {0}", alias.BroadcastAddress);
            }
            command += string.Format(" dev {0} label {1}", QuoteShellArgument(ethernetName), QuoteShellArgument(ethernetName + ":" + index));
            Execute(command);
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// エイリアスIPを削除する
        /// </summary>
        /// <param name="vs"></param>
        /// <param name="ethernetName"></param>
        /// <param name="aliasName"></param>
        public void DeleteAliasIp(VirtualServer vs, string ethernetName, string aliasName)
        {
            // エイリアス削除コマンド発行
            Execute(string.Format("ip addr del {0} dev {1} label {2}", vs.Ip, QuoteShellArgument(ethernetName), QuoteShellArgument(aliasName)));
            // The address is given without a prefix, together with the label that CreateAliasIp
            // set, such as eth0:2.
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// ifcfgファイルを追加する
        /// </summary>
        /// <param name="alias"></param>
        public void CreateIfconfigFile(AliasData alias)
        {
            // An existing regular file at this path makes creation fail, because Find with its
            // default checks -type f.
            string fileName = "/etc/sysconfig/network-scripts/ifcfg-" + alias.AliasName;
            // ファイルの存在チェック
            if (Find(fileName))
            {
                throw new Exception(
                    string.Format(CultureInfo.CurrentCulture,
                        Resources.WarningCreateIfconfigFile, fileName));
            }
            // エイリアス作成コマンド発行
            string content =
            string.Format("DEVICE={0}\nONBOOT=yes\nBOOTPROTO=static\nIPADDR={1}\nNETMASK={2}",
                alias.AliasName, alias.SettingIpAddress, Utility.GetNetmaskAddress(alias.NetMaskPrefix));
            // The lines are joined with real newline characters, which survive inside the single
            // quotes. The file gets DEVICE, ONBOOT, BOOTPROTO, IPADDR and NETMASK, where NETMASK
            // is the dotted mask Utility.GetNetmaskAddress gives for the prefix. BROADCAST is
            // added only when the broadcast is not IPAddress.None.
            if (!alias.BroadcastAddress.Equals(IPAddress.None))
            {
                content += string.Format("\nBROADCAST={0}", alias.BroadcastAddress);
            }
            // echo -e also expands backslash sequences in the text. >> creates the file here,
            // since its absence was checked above.
            string command = string.Format("echo -e {0} >> {1}", QuoteShellArgument(content), QuoteShellArgument(fileName));
            Execute(command);
            CheckReturnCode(GetReturnConsole());
        }

        /// <summary>
        /// ifcfgファイルを削除する
        /// </summary>
        /// <param name="alias"></param>
        public void DeleteIfconfigFile(AliasData alias)
        {
            // The file must exist as a regular file; otherwise the warning exception is raised
            // before rm runs.
            string fileName = "/etc/sysconfig/network-scripts/ifcfg-" + alias.AliasName;
            // ファイルの存在チェック
            if (!Find(fileName))
            {
                throw new Exception(
                    string.Format(CultureInfo.CurrentCulture,
                        Resources.WarningDeleteIfconfigFile, fileName));
            }
            // エイリアスファイル削除コマンド発行
            Execute(string.Format("rm -f {0}", QuoteShellArgument(fileName)));
            CheckReturnCode(GetReturnConsole());
        }


        /// <summary>
        /// コンフィグ情報をファイルに保存を行う
        /// </summary>
        public void SaveConfigData()
        {
            // Unlike the other operations, the save is not followed by CheckReturnCode.
            CheckController();

            // コンフィグ情報をファイルに保存する
            Execute(controller.SaveConfigData());
        }
        #endregion

        #region private

        /// <summary>
        /// コントローラが設定されているか
        /// </summary>
        private void CheckController()
        {
            // Controller-based operations call this first, so it raises before any command reaches
            // the shell.
            if (controller == null)
            {
                throw new Exception(string.Format(CultureInfo.CurrentCulture,
                                    Resources.ErrorIsNullController));
            }
        }

        /// <summary>
        /// シェル引数として安全に引用符で囲む
        /// </summary>
        private static string QuoteShellArgument(string value)
        {
            if (value == null)
            {
                return "''";
            }
            // Each ' becomes '\'' (close the quote, add an escaped quote, reopen), so the shell
            // reads the whole value as one literal word. Example: it's becomes 'it'\''s'. null
            // becomes '', an empty argument.
            return "'" + value.Replace("'", "'\\''") + "'";
        }
        #endregion

        #region Property

        /// <summary>
        /// コントローラ(インスタンスは生成しない。提供先で生成したオブジェクトを設定)
        /// </summary>
        public FunctionType ControllerType
        {
            set
            {
                // The setter only selects one of the two controllers built in the constructor; any
                // FunctionType that Utility.IsInterSecVmlb rejects gets the LVS controller.
                controller = (Utility.IsInterSecVmlb(value)) ? intersecController : lvsController;
            }
        }
        #endregion
    }
}
