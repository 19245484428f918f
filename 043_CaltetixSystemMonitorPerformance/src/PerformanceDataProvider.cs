using System;
using ZenvoNor.Core;
using ZenvoNor.Provider;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// SysmonのプロバイダのAPIのクラス。
    /// </summary>
    [Module("PerformanceDataProvider")]
    public class PerformanceDataProvider : IModule
    {

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static PerformanceDataProvider sysmonPfmProvider = new PerformanceDataProvider();

        private AdapterManager adapterManager = new AdapterManager();

        /// <summary>
        /// プロバイダのインスタンス
        /// </summary>
        public static PerformanceDataProvider Instance
        {
            get
            {
                return sysmonPfmProvider;
            }
        }

        private PerformanceDataProvider() { }

        #region IModuleメンバ

        /// <summary>
        /// 入力されたモジュール名
        /// </summary>
        /// <returns>入力されたモジュール名</returns>
        public string[] GetBaseModuleName()
        {
            return new string[0];
        }

        /// <summary>
        /// 入力されたインターフェース名
        /// </summary>
        /// <returns>入力されたインターフェース名を返す</returns>
        public Type[] GetListenerInterface()
        {
            return new Type[0];
        }

        /// <summary>
        /// システムへapiのデフォルトの情報をインストールする
        /// </summary>
        /// <returns>成功したら、true</returns>
        public bool Install()
        {
            return true;
        }

        /// <summary>
        /// インスタンス化する
        /// </summary>
        /// <returns>成功したら、true</returns>
        public bool Load()
        {           
            // Load replaces the singleton with the instance being loaded, so Instance returns
            // whichever instance was loaded last.
            sysmonPfmProvider = this;
            return true;
        }

        /// <summary>
        /// インスタンスの名前 
        /// </summary>
        /// <returns>インスタンスの名前 </returns>
        public string Name
        {
            get { return "PerformanceDataProvider"; }
        }

        /// <summary>
        /// システムから情報を削除する
        /// </summary>
        /// <returns>成功したら、true</returns>
        public bool Uninstall()
        {
            return true;
        }

        /// <summary>
        /// アクティブ状態をアンロードする
        /// </summary>
        /// <returns>成功したら、true</returns>
        public bool Unload()
        {
            // Unload ends the adapter manager, and this instance keeps it afterwards.
            adapterManager.End();
            return true;
        }

        /// <summary>
        /// バージョン情報。
        /// </summary>
        /// <returns>バージョン情報。</returns>
        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        #endregion

        /// <summary>
        /// サーバーに接続する
        /// </summary>
        /// <param name="server">サーバー名</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="port">ポート番号</param>
        public void Logon(string server, string userName, string password, int port)
        {
            adapterManager.Logon(server, userName, password, port);
        }

        /// <summary>
        /// 入力されたサービス名に対する、使用可能な性能取得情報を取得する 
        /// </summary>
        public PerformanceIndicator[] EnumeratePerformanceIndicator(string server)
        {
            return adapterManager.EnumeratePerformanceIndicator(server);
        }

        /// <summary>
        /// サーバーの性能値を取得する
        /// </summary>
        public PerformanceDataSeries[] GetData(QuerySpec[] spec)
        {
            return adapterManager.GetPerformanceData(spec);
        }
    }

    /// <summary>
    /// APIの定数のデフォルト値
    /// </summary>
    public struct APIConst
    {
        //portのデフォルト値
        public const int InitPortNo = 26200;

        //API APIとして初期化ファイル名称
        public const string APIInitFileName = "rm_pfmAPI.xml";

        //1分 ＝ 60,000 ms
        public const int OneMinute = 60000;

        public const int MIN_PORT = 0;
        public const int MAX_PORT = 65535;
        public const int MAX_LENGTH = 256;
        //デフォルト情報信号接続時間。iniで定義されなかったら、3分
        public const int TimeOut = 3;
    }

#if DUPLICATE_MonitorType
    // duplicate of 049_ZenvoNor/src/Caltetix/SystemMonitor/Performance/MonitorType.cs
    /// <summary>
    /// 見たい情報の類型
    /// </summary>
    public enum MonitorType
    {
        Node, Performance,
        Method
    };
#endif

#if DUPLICATE_StatisticalMode
    // duplicate of 049_ZenvoNor/src/Caltetix/SystemMonitor/Performance/StatisticalMode.cs
    /// <summary>
    /// 各の性能連続値の代表値算出方式
    /// </summary>
    public enum StatisticalMode
    {
        Maximum,                //最大値
        UpperRange,             //95%タイル値
        Average,                //相加平均
        LowerRange,             //5%タイル値
        Minimum,                //最小値
        WeightAverage,          //重み付き相加平均
        Summation,              //合計値
    };
#endif
}
