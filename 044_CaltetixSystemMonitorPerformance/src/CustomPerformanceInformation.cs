using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;


namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// CustomPerformanceInformation: カスタムパフォーマンス情報
    /// </summary>
    [Serializable]
    public class CustomPerformanceInformation : PerformanceInformationEntity
    {
        /// <summary>CustomPerformanceInformation constructor</summary>
        private CustomPerformanceInformation()
        {
            // none
        }

        /// <summary>CustomPerformanceInformation constructor</summary>
        /// <param name="category">category name</param>
        /// <param name="counter">counter name</param>
        /// <param name="instance">instance name</param>
        /// <param name="providerType">type of provider</param>
        public CustomPerformanceInformation(string category, string counter, string instance,
            ProviderType providerType)
        {
            // The providerType argument is tested because _ProviderType is not assigned yet; the
            // category is checked with a limit of 128 before any field is stored.
            if (providerType == ProviderType.Script)
            {
                RmString.Check(category, RmSvif.CategoryName, 128, false);
            }
            else
            {
                RmString.Check(category, RmSvif.CategoryName, 128, true);
            }

            // _CounterName and _ProviderType must be set before the script block below, since
            // GetScriptPath and IsLocalScript read them.
            this._CategoryName = category;
            this._CounterName = counter;
            this._InstanceName = instance;
            this._ProviderType = providerType;

            this.Type = PerformanceInformationEntityType.Custom;

            // Order matters because SplitExecuteString reads _ScriptPath, and both the file name
            // and the parameters are cut from the same token list. A null counter name throws
            // NullReferenceException in IsLocalScript, and a path with no tokens makes
            // GetScriptFileName throw on element 0.
            if (this._ProviderType == ProviderType.Script)
            {
                // スクリプトパスを取得
                this._ScriptPath = this.GetScriptPath();

                // スクリプトパスを解析
                List<string> commandParameterList = this.SplitExecuteString();

                // スクリプトファイルを取得
                this._ScriptFileName = this.GetScriptFileName(commandParameterList);

                // 引数を取得
                this._ScriptParameters = this.GetParameters(commandParameterList);
            }
        }

        private string _CategoryName = null;

        /// <summary>Category Name</summary>
        public string CategoryName
        {
            get { return this._CategoryName; }
            set
            {
                // The setter uses the current _ProviderType, so when both values change, set
                // ProviderType first.
                if (this._ProviderType == ProviderType.Script)
                {
                    RmString.Check(value, RmSvif.CategoryName, 128, false);
                }
                else
                {
                    RmString.Check(value, RmSvif.CategoryName, 128, true);
                }
                this._CategoryName = value;
            }
        }

        private string _CounterName = null;

        /// <summary>Counter Name</summary>
        public string CounterName
        {
            get { return this._CounterName; }
            set {
                // The name is stored before re-deriving so that GetScriptPath sees the new value;
                // for non-script providers the script fields keep whatever they already held.
                this. _CounterName = value;
                if (this._ProviderType == ProviderType.Script)
                {
                    // スクリプトパスを取得
                    this._ScriptPath = this.GetScriptPath();

                    // スクリプトパスを解析
                    List<string> commandParameterList = this.SplitExecuteString();

                    // スクリプトファイルを取得
                    this._ScriptFileName = this.GetScriptFileName(commandParameterList);

                    // 引数を取得
                    this._ScriptParameters = this.GetParameters(commandParameterList);
                }
            }
        }

        private string _InstanceName = null;

        /// <summary>Instance Name</summary>
        public string InstanceName
        {
            get { return this._InstanceName; }
            set { this._InstanceName = value; }
        }

        private ProviderType _ProviderType;

        /// <summary>Provider Type</summary>
        public ProviderType ProviderType
        {
            get { return this._ProviderType; }
            // Changing the provider does not re-derive the script fields; to obtain them for a
            // Script provider, assign CounterName after setting ProviderType.
            set { this._ProviderType = value; }
        }

        private string _ScriptFileName;

        /// <summary>ScriptFileName</summary>
        public string ScriptFileName
        {
            get { return this._ScriptFileName; }
        }

        /// <summary>スクリプトパラメータ</summary>
        private List<string> _ScriptParameters;

        /// <summary>ScriptParameters</summary>
        public List<string> ScriptParameters
        {
            get { return this._ScriptParameters; }
        }

        private string _ScriptPath;

        /// <summary>ScriptPath</summary>
        public string ScriptPath
        {
            get { return this._ScriptPath; }
        }

        /// <summary>
        /// Copy a PerformanceInformationEntity
        /// </summary>
        /// <returns>Copied a PerformanceInformationEntity</returns>
        public override PerformanceInformationEntity Copy()
        {
            // Uses the private constructor, which skips category validation and script parsing,
            // and copies the already-derived script fields directly.
            CustomPerformanceInformation copy = new CustomPerformanceInformation();

            copy.ID = this.ID;
            copy.Type = this.Type;
            copy._CategoryName = this._CategoryName;
            copy._CounterName = this._CounterName;
            copy._InstanceName = this._InstanceName;
            copy._ProviderType = this._ProviderType;
            copy._ScriptPath = this._ScriptPath;
            copy._ScriptFileName = this._ScriptFileName;
            copy._ScriptParameters = this._ScriptParameters;

            return copy;
        }

        /// <summary>
        /// Check a PerformanceInformationEntity
        /// </summary>
        /// <param name="infarg">Another Information Instance</param>
        /// <returns>result</returns>
        public override bool Check(PerformanceInformationEntity infarg)
        {
            // Entities of another Type never match, and only after this test is the argument cast
            // to CustomPerformanceInformation.
            if (this.Type != infarg.Type)
            {
                return false;
            }

            CustomPerformanceInformation i = (CustomPerformanceInformation)infarg;
            // Script entries match on ID plus IsSameScript, so their category and instance names
            // are not compared; which branch runs depends on the argument's provider, not on this
            // entry's.
            if (i.ProviderType == ProviderType.Script)
            {
                if (this.ID != i.ID ||
                    // 監視対象スクリプトの確認
                    this.IsSameScript(infarg) == false)
                {
                    return false;
                }
            }
            else
            {
                // Non-script entries must agree on ID, on all three names and on the provider,
                // using case-sensitive string equality.
                if (this.ID != i.ID ||
                    this._CategoryName != i._CategoryName ||
                    this._CounterName != i._CounterName ||
                    this._InstanceName != i._InstanceName ||
                    this._ProviderType != i._ProviderType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check part of a PerformanceInformationEntity
        /// </summary>
        /// <param name="infarg">Another Information Instance</param>
        /// <returns>result</returns>
        public override bool IsSamePfmInf(PerformanceInformationEntity infarg)
        {
            if (this.Type != infarg.Type)
            {
                return false;
            }

            CustomPerformanceInformation i = (CustomPerformanceInformation)infarg;
            // A script argument is never reported as the same here, even against an identical
            // script; Check is the comparison that handles scripts.
            if (i.ProviderType == ProviderType.Script)
            {
                // 受け取った情報がスクリプトの場合
                // 判定しない
                return false;
            }
            else
            {
                // Same field test as Check but without the ID, so two entries with different IDs
                // can still be the same counter.
                if (this._CategoryName != i._CategoryName ||
                    this._CounterName != i._CounterName ||
                    this._InstanceName != i._InstanceName ||
                    this._ProviderType != i._ProviderType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Debug String
        /// </summary>
        /// <returns>string</returns>
        public override string DebugString()
        {
            // Produces one tab-indented, comma-separated line holding the ID, the type, the three
            // names and the provider.
            string str = "\t\t{0},{1},{2},{3},{4},{5}";
            return string.Format(str,
                ID, Type, this.CategoryName, this.CounterName, this.InstanceName, this.ProviderType);
        }

        /// <summary>
        /// スクリプトの同一確認
        /// </summary>
        /// <param name="infarg">比較対象の情報</param>
        /// <returns>同一スクリプトの場合true</returns>
        public bool IsSameScript(PerformanceInformationEntity infarg)
        {
            // 比較する本体はCustomPerformanceInformationクラスなのでcastしておく
            CustomPerformanceInformation other = (CustomPerformanceInformation)infarg;

            // Both sides must be Script entries, and a local script never equals a remote one.
            if (this.ProviderType == ProviderType.Script && other.ProviderType == ProviderType.Script)
            {
                if (this.IsLocalScript() && other.IsLocalScript())
                {
                    // スクリプト情報が同じ場合
                    if (this._CounterName.Equals(other.CounterName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                else if (this.IsRemoteScript() && other.IsRemoteScript())
                {
                    // スクリプト情報が同じ場合
                    if (this.ScriptPath.Equals(other.ScriptPath, StringComparison.CurrentCultureIgnoreCase)
                        )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// スクリプトパスを取得
        /// </summary>
        /// <returns>スクリプトパス</returns>
        private string GetScriptPath()
        {
            string strpath = this._CounterName;
            if (this.IsLocalScript())
            {
                strpath = this._CounterName.Substring("local://".Length);
            }
            else if (this._CounterName.StartsWith("remote+ssh://", StringComparison.CurrentCultureIgnoreCase))
            {
                strpath = this._CounterName.Substring("remote+ssh://".Length);
            }
            return strpath;
        }

        /// <summary>
        /// スクリプトファイル名を取得
        /// </summary>
        /// <param name="commandParameterList">スクリプト解析結果</param>
        /// <returns>スクリプトファイル名</returns>
        private string GetScriptFileName(List<string> commandParameterList)
        {
            // The file name is token 0 plus each following token up to, but not including, the
            // first one starting with $, all trimmed and joined by single spaces; tokens
            // "/opt/a.sh", " x", " $1" give "/opt/a.sh x".
            List<string> scriptstrings = new List<string>();
            scriptstrings.Add(commandParameterList[0].Trim());
            for (int i = 1; i < commandParameterList.Count; i++)
            {
                string strparam = commandParameterList[i].Trim();
                if (strparam.StartsWith("$:") ||
                    strparam.StartsWith("$"))
                {
                    // パラメータネームが見つかったところでループを抜ける
                    break;
                }
                scriptstrings.Add(commandParameterList[i].Trim());
            }
            return string.Join(" ", scriptstrings);
        }

        /// <summary>
        /// 引数を取得
        /// </summary>
        /// <param name="commandParameterList">スクリプト解析結果</param>
        /// <returns>引数リスト</returns>
        private List<string> GetParameters(List<string> commandParameterList)
        {
            // スクリプトパラメータを取得
            int index = 0;
            // index stays 0 when no token from position 1 onward starts with $, and 0 then means
            // no parameters; token 0 is never treated as a parameter.
            if (commandParameterList.Count > 1)
            {
                for (int i = 1; i < commandParameterList.Count; i++)
                {
                    string strparam = commandParameterList[i].Trim();
                    if (strparam.StartsWith("$:") ||
                        strparam.StartsWith("$"))
                    {
                        index = i;
                        // パラメータネームが見つかったところでループを抜ける
                        break;
                    }
                }
            }

            List<string> param = new List<string>();
            // Parameters run from the first $ token to the end, including any later tokens without
            // $; for the tokens in the GetScriptFileName example the list holds only $1.
            if (index > 0)
            {
                for (int i = index; i < commandParameterList.Count; i++)
                {
                    param.Add(commandParameterList[i].Trim());
                }
            }
            return param;
        }

        /// <summary>
        /// Trim","
        /// </summary>
        /// <param name="inputString">入力文字列</param>
        /// <returns>Trimededに入力文字列</returns>
        private string Trim(string inputString)
        {
            inputString = inputString.Trim();
            if (inputString.StartsWith("\""))
            {
                inputString = inputString.Substring(1);
            }
            if (inputString.EndsWith("\"") && !inputString.EndsWith("\\\""))
            {
                inputString = inputString.Substring(0, inputString.Length - 1);
            }

            return inputString.Trim();
        }

        /// <summary>
        /// スクリプトパスを解析する
        /// </summary>
        /// <returns>解析された文字列</returns>
        private List<string> SplitExecuteString()
        {
            List<string> result = new List<string>();

            // Each match is either a double-quoted run of at least one non-quote character,
            // optionally preceded by whitespace, or a token that starts with any non-quote
            // character and runs to the next space; /opt/a.sh x $1 yields "/opt/a.sh", " x" and "
            // $1". Matches keep their leading spaces and any quotes, and callers trim only
            // whitespace.
            Regex regex = new Regex("(\\s*(\\\"([^\"])+\"))|(\\s*[^\"][^ ]*)", RegexOptions.IgnoreCase);

            MatchCollection matchCollection = regex.Matches(this._ScriptPath);

            if (matchCollection.Count > 0)
            {
                foreach (Match match in matchCollection)
                {
                    result.Add(match.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// リモートスクリプトかどうか
        /// </summary>
        /// <returns>リモートスクリプトの場合true</returns>
        public bool IsRemoteScript()
        {
            // Any entry that is not local counts as remote, including non-script providers and
            // script names with neither prefix.
            return (!this.IsLocalScript());
        }

        /// <summary>
        /// ローカルスクリプトかどうか
        /// </summary>
        /// <returns>ローカルスクリプトの場合true</returns>
        public bool IsLocalScript()
        {
            // The provider test comes first, so non-script entries return false without reading
            // _CounterName.
            if (this.ProviderType == ProviderType.Script
                && this._CounterName.StartsWith("local://", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }
    }
}
