/*
 * Holds the start-up settings for one SQL Server database and turns them into the forms the tools
 * need. The seven-argument constructor parses the version with Version, which throws on a
 * malformed string. The two-argument constructor sets only server and instance. ArgumentString
 * joins server, instance and database with spaces for the batch files. ConnectionString picks
 * integrated or SQL Server login and always enables multiple active result sets.
 */
using System;
using System.Text;
using ZenvoNor.CmdbConverter.Properties;
using ZenvoNor.Model;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// 起動パラメータを格納するクラスです。
    /// </summary>
    class Parameter
    {
        #region properties

        /// <summary>
        /// サーバ名
        /// </summary>
        private string server;
        internal string Server
        {
            get {return server; }
        }

        /// <summary>
        /// インスタンス名
        /// </summary>
        private string instance;
        internal string Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// データベース名
        /// </summary>
        private string database;
        internal string Database
        {
            get { return database; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        private Version version;
        internal Version Version
        {
            get { return version; }
        }

        /// <summary>
        /// Windows認証フラグ。TrueでWindows認証、FalseでSQL Server認証。
        /// </summary>
        private bool windowsAuthentication;
        internal bool WindowsAuthentication
        {
            get { return windowsAuthentication; }
        }

        /// <summary>
        /// アカウント
        /// </summary>
        private string account;
        internal string Account
        {
            get { return account; }
        }

        /// <summary>
        /// パスワード
        /// </summary>
        private string password;
        internal string Password
        {
            get { return password; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="server">サーバ</param>
        /// <param name="instance">インスタンス名</param>
        /// <param name="database">DB名</param>
        /// <param name="version">バージョン情報</param>
        /// <param name="authentication">認証情報</param>
        /// <param name="account">アカウント</param>
        /// <param name="password">パスワード</param>
        internal Parameter(string server, string instance, string database, string version, string authentication, string account, string password)
        {
            this.server = server;
            this.instance = instance;
            this.database = database;
            this.version = new Version(version);
            // Only the exact string "1" selects Windows authentication; any other value, including
            // "0" or null, selects SQL Server authentication.
            this.windowsAuthentication = (authentication == "1");
            this.account = account;
            this.password = password;
        }
        internal Parameter(string server, string instance)
        {
            this.server = server;
            this.instance = instance;
        }

        /// <summary>
        /// 引数文字列を取得します。
        /// </summary>
        internal string ArgumentString
        {
            // Null fields format as empty, so a Parameter from the two-argument constructor gives
            // "server instance " ending in a space.
            get { return String.Format("{0} {1} {2}", server, instance, database); }
        }

        /// <summary>
        /// DB接続文字列を取得します。
        /// </summary>
        internal string ConnectionString
        {
            get
            {
                // The password is kept as given and is passed through Encoding.Decode only when
                // this string is built. Data Source takes the form server\instance.
                if (WindowsAuthentication)
                {
                    return String.Format(
                        "Data Source={0}\\{1}; Initial Catalog ={2}; Trusted_Connection=Yes; MultipleActiveResultSets=True;",
                        this.Server, this.Instance, this.Database);
                }
                else
                {
                    return String.Format(
                        "Data Source={0}\\{1}; Initial Catalog ={2}; Trusted_Connection=No; User ID={3}; password={4}; MultipleActiveResultSets=True;",
                        this.Server, this.Instance, this.Database, this.Account, Encoding.Decode(this.Password));
                }
            }
        }

        #endregion
    }
}
