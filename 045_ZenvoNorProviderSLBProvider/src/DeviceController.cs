/*
 * Defines the device-independent contract for a load balancer provider. Subclasses build shell
 * command strings for virtual server, real server and access-control operations, and parse the
 * text each command prints back into LoadBalancerTable, RealServer or IfconfigTable objects. The
 * shared logic is the result check. The caller passes a command's return-code text and its message
 * output to CheckReturnCode. That method either returns on success or throws an OperationException
 * whose text comes from matching the output against the product's error list, which is handed in
 * through the constructor and kept for the object's lifetime. Version starts at 0, and subclasses
 * branch on it, so it should be assigned before they build commands or parse output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO; 
using ZenvoNor;


namespace ZenvoNor.Provider.SLBProvider
{
    public abstract class DeviceController
    {
        /// <summary>コマンド実行成功コード </summary>
        protected const string COMMAND_SUCCESS = "0";
        /// <summary>コマンド実行エラーコード</summary>
        protected const string COMMAND_ERROR = "255";

        /// <summary>エラーリスト（製品ごとのエラー一覧）</summary>
        Dictionary<string, string> Error_List;

        #region Command

        /// <summary>仮想サーバを作成するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <returns>仮想サーバを作成するコマンド</returns>
        public abstract string CreateVirtualServer(VirtualServer vs);

        /// <summary>仮想サーバを削除するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <returns>仮想サーバを削除するコマンド</returns>
        public abstract string DeleteVirtualServer(VirtualServer vs);

        /// <summary>仮想サーバを編集するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <returns>仮想サーバを編集するコマンド</returns>
        public abstract string EditVirtualServer(VirtualServer vs);

        /// <summary>実サーバを追加するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>実サーバを追加するコマンド</returns>
        public abstract string AddRealServer(VirtualServer vs, RealServer rs);

        /// <summary>実サーバを削除するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>実サーバを削除するコマンド</returns>
        public abstract string DeleteRealServer(VirtualServer vs, RealServer rs);

        /// <summary>実サーバを編集するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>実サーバを編集するコマンド</returns>
        public abstract string EditRealServer(VirtualServer vs, RealServer rs);

        /// <summary>アクセス制御設定を行うコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>アクセス制御設定を行うコマンド</returns>
        public abstract string AddClientSetting(VirtualServer vs, RealServer rs);

        /// <summary>アクセス制御設定を削除するコマンドを作成する。</summary>
        /// <param name="vs">仮想サーバ行オブジェクト</param>
        /// <param name="rs">実サーバ行オブジェクト</param>
        /// <returns>アクセス制御設定を削除するコマンド</returns>
        public abstract string DeleteClientSetting(VirtualServer vs, RealServer rs);

        /// <summary>
        /// プロダクト制御情報を取得するコマンドを作成する。
        /// </summary>
        /// <returns>プロダクト制御情報を取得するコマンド</returns>
        public abstract string GetProductData();

        /// <summary>
        /// 仮想サーバ制御情報を取得するコマンドを作成する。
        /// </summary>
        /// <returns>仮想サーバ制御情報を取得するコマンド</returns>
        public abstract string GetVirtualServerData();

        /// <summary>
        /// 実サーバ制御情報を取得するコマンドを作成する。
        /// </summary>
        /// <returns>実サーバ制御情報を取得するコマンド</returns>
        public abstract string GetRealServerData();

        /// <summary>
        /// オプション設定を取得する。
        /// </summary>
        /// <param name="vsName">仮想名</param>
        /// <param name="rsName">実サーバ名</param>
        /// <returns>オプション設定を取得するためのコマンド</returns>
        public abstract string GetOptionSetting(string vsName, string rsName);

        /// <summary>
        /// 保留中の設定変更をデバイスに反映するコマンドを作成する。
        /// </summary>
        /// <returns>保留中の設定変更をデバイスに反映するコマンド</returns>
        public abstract string SaveConfigData();

        #endregion

        #region Reader

        /// <summary>
        /// 仮想サーバと実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <returns>仮想サーバと実サーバ情報を持つLoadBalancerTableオブジェクト</returns>
        public abstract LoadBalancerTable ReadConsole(StringReader reader);

        /// <summary>
        /// 実サーバを取得するため、StringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="lbTable">LoadBalanceTableオブジェクト</param>
        /// <returns>仮想サーバと実サーバ情報を持つLoadBalancerTableオブジェクト</returns>
        public abstract LoadBalancerTable ReadConsole(StringReader reader, LoadBalancerTable lbTable);

        /// <summary>
        /// オプション情報を取得するためStringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        /// <param name="realServer">実サーバオブジェクト</param>
        public abstract RealServer ReadConsole(StringReader reader, RealServer realServer);

        /// <summary>
        /// インターフェース設定情報を取得するためStringReaderを解析する。
        /// </summary>
        /// <param name="reader">解析するStringReader</param>
        public abstract IfconfigTable ReadIfconfig(StringReader reader);

        /// <summary>
        /// デバイスオブジェクト
        /// </summary>
        public FunctionType FunctionType { get; protected set; }


        /// <summary>
        /// Versionプロパティ
        /// </summary>
        public double Version { get; set; }


        #endregion

        /// <summary>
        /// Stores the caller's dictionary reference, not a copy, so CreateErrorMessege searches
        /// whatever keys that dictionary holds when an error occurs. A null list fails only later,
        /// when a non-success code reaches the key loop.
        /// </summary>
        public DeviceController(Dictionary<string, string> productErrorList)
        {
            this.Error_List = productErrorList;
            // Subclass constructors run after this one and overwrite FunctionType. Version stays 0
            // until a caller assigns it, which sends version-checking subclasses down their
            // below-3.0 paths.
            this.FunctionType = FunctionType.Invalid;
            this.Version = 0;
        }

        /// <summary>
        /// OSのカーネルバージョンを解析する
        /// </summary>
        /// <param name="reader">OSのカーネルバージョン情報を含んだStringReaderオブジェクト</param>
        ///<returns> OSのカーネルバージョン</returns>
        public virtual string ReadKernelVersion(StringReader reader)
        {
            // The base implementation has nothing to parse and returns an empty string. Subclasses
            // that can read a kernel version override it.
            return string.Empty; 
        }

        /// <summary>
        /// Decides success from the first line of returnCode alone. On failure it turns infoMessage
        /// into an error text and throws OperationException, so callers only need to catch that
        /// exception type.
        /// </summary>
        public void CheckReturnCode(string returnCode, string infoMessage)
        {
            StringReader returnCodeResult = new StringReader(returnCode);

            if (returnCodeResult == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole)); 
            }

            // Only the first line counts. Null (empty input) or exactly "0" is success: "0\n"
            // passes, while "255", " 0" or any other text goes on to the error path.
            string code = returnCodeResult.ReadLine();
            if (code == null ||  code == COMMAND_SUCCESS)
            {
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.INFO, "  <-- Execute Command Success"); 
                return;
            }

            string error = string.Empty;
            // CreateErrorMessege always returns the result of string.Format, never null, so every
            // non-success code ends in the OperationException below.
            if ((error = CreateErrorMessege(infoMessage)) != null)
            {
                Logger.DebugLog(Utility.GetCallMethodName(3), DLevel.INFO, "  <-- Execute Command Error");
                throw new OperationException(error);
            }
        }

        /// <summary>
        /// Builds the error text from the command's message output. A line containing a known key
        /// yields that key's resource text. Otherwise the generic command-execution message is
        /// used, quoting the last line read.
        /// </summary>
        private string CreateErrorMessege(string infoMessage)
        {
            StringReader infoMessageResult = new StringReader(infoMessage);
            if (infoMessageResult == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReadingConsole));
            }
          
            string infoMessege = string.Empty;
            string readString = string.Empty;

            // Reads the output line by line. A known error on any line ends the scan at once, so
            // later lines are never inspected.
            while ((readString = infoMessageResult.ReadLine()) != null)
            {
                // Keys are matched as case-sensitive substrings anywhere in the line, and the
                // first matching key returned ends the search. When two keys both occur in one
                // line, which one wins depends on the dictionary's enumeration order.
                foreach (string key in Error_List.Keys)
                {
                    if(readString.Contains(key))
                    {
                        //既知のエラーが存在した場合
                        return string.Format(CultureInfo.CurrentCulture, Error_List[key] + Resources.CommandException, readString);
                    }
                }
                // Keeps the most recent unmatched line so the generic message can quote it. With
                // empty output it stays an empty string.
                infoMessege = readString;
            }

            //By design. リターンコードが255の時にコマンドの標準エラーメッセージを取得できるかについては仕様外のため、メッセージが取得できなかった場合は、未知のエラーが発生した場合として対応する
            return string.Format(CultureInfo.CurrentCulture, Resources.ErrorCommandExecute + Resources.CommandException, infoMessege);
        }
    }
}
