/*
 * Drives one firewall device over an SSH session inherited from SSHClientProtocol. The constructor
 * passes the registry-based response timeout to the base and selects a command builder. Open
 * connects the session before any command runs. Each operation asks the builder for a command
 * string and executes it, and results are read back from the console text: GetResultCode runs echo
 * $?, Find checks find output line by line, and GetProductData takes a line of the version output.
 * Close disconnects.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.FirewallProvider.Adapter.CmdCreater;
using System.IO;
using ZenvoNor.Provider.FirewallProvider.Adapter;

namespace ZenvoNor.Provider.FirewallProvider.Adapter
{
    /// <summary>
    /// ファイアウォール装置の制御を行う為の基底クラスです。
    /// SSHプロトコルを介して装置にコマンドを流しファイアウォール装置の制御を行います。
    /// </summary>
    public class FirewallAdapter : SSHClientProtocol
    {
        #region メンバ変数
        /// <summary>
        /// 各装置に応じたコマンドを生成する為のコマンド生成クラス
        /// </summary>
        private DeviceCmdCreater cmdCreater;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// ファイアウォール装置の接続及びコマンドの制御を行うコンストラクタです。
        /// </summary>
        /// <param name="type">ファンクションタイプ</param>
        public FirewallAdapter(FunctionType type)
            : base(RegistryUtility.GetResposeTimeOut())
        {
            // The timeout given to the base is in milliseconds, because RegistryUtility converts
            // it from seconds.
            cmdCreater = GetCmdCreater(type);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// ファンクションタイプに従ったCmdCreaterを返します。
        /// </summary>
        /// <param name="type">ファンクションタイプ</param>
        /// <returns>指定した装置に従ったCmdCreater</returns>
        private DeviceCmdCreater GetCmdCreater(FunctionType type)
        {
            // The type argument is not consulted, so every adapter gets the iptables builder.
            IptablesCmdCreater createrInstance = new IptablesCmdCreater();
            return createrInstance;
        }

        #endregion

        #region メソッド
        /// <summary>
        /// パスワード、アカウント情報、IPアドレスを用いてSSHサーバへの接続を行います。
        /// </summary>
        /// <param name="device">制御対象装置</param>
        public void Open(NetworkDevice device)
        {
            // Address, account and password come directly from the device record; this must be
            // called before any method that uses Execute.
            base.Connect(device.IpAddress, device.Account, device.LogOnPassword);
        }

        /// <summary>
        /// 装置への接続を切断します。
        /// </summary>
        public void Close()
        {
            this.Disconnect();
        }

        /// <summary>
        /// 装置管理ソフトの実行テストを行います。
        /// </summary>
        public void TestExcuteCommand()
        {
            string command = cmdCreater.GetTestExcuteCmd();
            this.Execute(command);
        }

        /// <summary>
        /// パケットフィルタリングルールを装置に設定します。
        /// </summary>
        /// <param name="rule">設定するパケットフィルタリングルール</param>
        /// <param name="request">設定要求</param>
        public void ConfigureFilteringRule(PacketFilteringRule rule, ConfigureRequest request)
        {
            // For an unsupported request the builder throws NotSupportedException before anything
            // is sent to the device.
            string command = cmdCreater.GetConfigureFilteringRuleCmd(rule, request);
            this.Execute(command);
        }

        /// <summary>
        /// アドレス変換ルールを装置に設定します。
        /// </summary>
        /// <param name="rule">設定するアドレス変換ルール</param>
        /// <param name="request">設定要求</param>
        public void ConfigureTranslationRule(AddressTranslationRule rule, ConfigureRequest request)
        {
            string command = cmdCreater.GetConfigureTranslationRuleCmd(rule, request);
            this.Execute(command);
        }

        /// <summary>
        /// 装置を動かす為の情報を装置に保存します。
        /// </summary>
        public void SaveConfigData()
        {
            string command = cmdCreater.GetSaveConfigDataCmd();
            this.Execute(command);
        }

        /// <summary>
        /// コマンドを実行した結果を取得します。
        /// </summary>
        /// <returns>コマンドを実行した結果</returns>
        public string GetResultConsole()
        {
                return GetReturnConsole();  
        }

        /// <summary>
        /// コマンドの実行の成功又は、失敗を0か1で返します。
        /// </summary>
        /// <returns>コマンド実行の成功失敗</returns>
        public string GetResultCode()
        {
            // echo $? prints the exit status of the shell's most recent command. The value comes
            // back as console text, for example "0", not as a number.
            Execute("echo $?");
            return GetResultConsole();
        }

        /// <summary>
        /// 指定したパスにファイルがあるか確認します。
        /// </summary>
        /// <param name="filePass">ファイルのパス</param>
        /// <returns>指定したパスにファイルが存在するならtrue</returns>
        public Boolean Find(string filePass)
        {
            // The path is single-quoted with embedded quotes escaped, as in the command builder,
            // and -type f limits the matches to regular files.
            Execute("find '" + (filePass ?? string.Empty).Replace("'", "'\\''") + "' -type f");

            StringReader read = new StringReader(GetResultConsole());

            if (read == null)
            {
                return false;
            }

            string result = string.Empty;
            while ((result = read.ReadLine()) != null)
            {
                // find prints the start path exactly as given, so an existing regular file appears
                // as a line equal to filePass. A null filePass never matches.
                if (result.Trim() == filePass)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 製品タイプを取得します。
        /// </summary>
        /// <returns>製品タイプ</returns>
        public string GetProductData()
        {
            Execute(cmdCreater.GetProductDataCmd());
            StringReader read = new StringReader(GetResultConsole());

            if (read == null)
            {
                return string.Empty;
            }

            // The first line is skipped and the second is returned. Output with only one line
            // gives null, and empty output gives the empty string.
            string result = read.ReadLine();
            if (result == null)
            {
                return string.Empty;
            }

            return read.ReadLine();
        }
        #endregion
    }
}
