/*
 * Shared compile-time constants and enums for the performance monitoring service and its console:
 * database and table names, timer spans, file names, SSH and remoting defaults, graph and
 * threshold defaults, unit factors, and status codes. Because these are const members, C# copies
 * each value into every referencing assembly at build time, so changing one means rebuilding all
 * users. Units are mixed: some spans are in 100-nanosecond ticks, some in milliseconds and some in
 * seconds, so read each unit comment before combining values. Several enums pin explicit numbers,
 * so renumbering a member changes its meaning wherever the number is kept.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Holds only const members, which are implicitly static, so it is read through the type name
    /// and never needs an instance.
    /// </summary>
    public struct RmConst
    {
        #region アプリケーション関連
        public const string DataBaseInstanceName = "SSCCMDB";
        public const string MSDEDefaultInstanceName = "RM_PFMDBIS";
        public const string DataBaseName               = "RM_PerformanceDataBase2";
        public const string ConnectOptionString        = "Trusted_Connection = yes";                        //接続オプション
        /// <summary>
        /// In SQL Server, error severities of 20 and above are fatal and end the connection; 22 is
        /// in that range.
        /// </summary>
        public const int ServiceStopSqlSeverityLevel   = 22;
        public const string ServerGroupDbTable              = "RM_ServerGroup";
        public const string ServerDbTable                   = "RM_Server";
        public const string PerformanceInformationDbTable   = "RM_PerformanceInformation";
        public const string BuiltinPerformanceInformationDbTable = "RM_BuiltinPerformanceInformation";
        public const string LinuxPerformanceInformationDbTable   = "RM_LinuxPerformanceInformation";
        public const string CustomPerformanceInformationDbTable = "RM_CustomPerformanceInformation";
        public const string PerformanceCollectTargetDbTable = "RM_PerformanceCollectTarget";
        public const string PerformanceDataDbTable          = "RM_PerformanceData";
        public const string ThresholdTargetDbTable          = "RM_ThresholdTarget";
        public const string ThresholdMethodDbTable          = "RM_ThresholdMethod";
        public const string ThresholdDbTable                = "RM_Threshold";
        public const string ServiceSettingDbTable           = "RM_ServiceSetting";
        public const string ConnectionSettingDbTable        = "RM_ConnectionSetting";
        public const string SummaryDataDbTable              = "RM_PfmSummaryData";
        public const string SummarySettingDbTable           = "RM_SummarySetting";
        
        /// <summary>
        /// 36,000,000,000 is over Int32.MaxValue (2,147,483,647), so this span and the other tick
        /// spans must stay long.
        /// </summary>
        public const long DataBaseSizeCheckSpan = 36000000000;                //データベースサイズ確認間隔( 1時間:10⁻⁷秒 )
        public const float DataBaseSizeWarningValue = 9f;                     //データベースサイズ警告値
        /// <summary>
        /// 600,000,000 ticks / 10,000,000 ticks per second = 60 seconds, the same value as the
        /// deleting spans.
        /// </summary>
        public const long PerformanceDataGatheringSpan  =  600000000;         //性能データ収集間隔( 1分:10⁻⁷秒 )
        public const long PerformanceDataDeletingSpan   =  600000000;         //性能データ削除間隔( 1分:10⁻⁷秒 )
        public const long PerformanceDataSavePeriod     =           3;        //性能データ保存期間
        //---
        public const string ApplicationName = "SystemMonitorPerformance";     //アプリケーション名
        /// <summary>
        /// This port is separate from the fixed port 26102 in EndPoint.
        /// </summary>
        public const int PortNo = 26200;
        public const string User = "";
        public const string Password = "";
        public const string RootUser = "root";
        /// <summary>
        /// With these defaults, access uses SSH2 with password authentication on port 22, the
        /// standard SSH port.
        /// </summary>
        public const AccessProtocol Protocol = AccessProtocol.SSH2;
        public const AuthenticationType AuthType = AuthenticationType.Password;
        public const string IdentityFile = "";
        public const int SSHPort = 22;
        /// <summary>
        /// Seconds, not milliseconds, unlike most timeouts further down.
        /// </summary>
        public const int SSHTimeout = 30; //秒
        /// <summary>
        /// 0.2 is a fraction, so 20 percent of execution time.
        /// </summary>
        public const float CommandOmitRatio = 0.2f;     //無視する実行時間の割合
        public const string RootName = "Root";   //rootノード名
        public const float DefaultWeight = 100f;  //重み付け平均比率
        /// <summary>
        /// 6,000,000,000 ticks / 10,000,000 = 600 seconds.
        /// </summary>
        public const long ReflectPvmResourcesTimeSpan   =  6000000000;         //PVM情報をサービスに反映させる間隔 (10分:10⁻⁷秒 )
        public const long RemovedServerDataSavePeriod   =   1;                 //削除サーバの性能データ保存期間
        public const long RemovedServerDataDeletingSpan =  600000000;          //削除サーバとDataSummaryOmitBaseより古い性能データの削除間隔(1分:1＊10^-7)
        public const bool ReflectIPAddress              =  true;               //IPアドレスを性能管理に反映する

        //---
        public const string ServiceName = "SystemMonitor Performance Service";//サービス名
        /// <summary>
        /// Equals MSDEServiceNameHead followed by DataBaseInstanceName, so the three values must
        /// change together.
        /// </summary>
        public const string MSDEServiceName = "MSSQL$SSCCMDB";//MSDEサービス名称
        public const string MSDEServiceNameHead = "MSSQL$";//MSDEサービス名称の頭文字
        public const string SourceService = "SystemMonitorPerformanceService";//MSDBEventLogで利用するソース名
        public const string SourceManager = "SystemMonitorPerformanceConsole";//MSDBEventLogで利用するソース名
        
        //---
        public const string InitFileName        = "rm_service_init.xml";//初期化ファイル名
        public const string ClientInitFileName  = "rm_client.xml";//初期化ファイル名
        public const string BuiltinPfmFileName  = "rm_builtinpfm.xml";//ローカル情報（性能情報）ファイル名
        public const string LinuxPfmFileName    = "rm_linuxpfm.xml";//ローカル情報（性能情報）ファイル名
        public const string OSInfFileName       = "rm_osinf.xml";//ローカル情報（OS情報）ファイル名
        public const string DataBaseSettingFileName = "rm_database.xml";//ローカル情報（データベース格納場所）ファイル名
        public const string EsxPfmFileName      = "rm_esxpfm.xml";//ローカル情報（性能情報）ファイル名
        public const string CustomizedEventListFileName ="rm_eventlist.xml";//ローカル情報（イベントリスト）ファイル名
        public const string CommonSettingFileName = "rm_common.xml";//ローカル情報（環境設定情報）ファイル名
        public const string RemoteInitName = "rmpfm.config";//リモート設定ファイル名
        public const string DebugLogFileName = "rm_service.log";//デバッグログファイル名
        public const string EventDebugLogFileName = "rm_service_event.log";//イベントログファイル名

        /// <summary>
        /// The defaults lie within the maxima: size 10 is at most 1024, and count 10 is at most
        /// 1000.
        /// </summary>
        public const uint DebugLogFileSize         =  10;//デバッグログファイルのデフォルトファイルサイズ
        public const uint DebugLogFileMaxSize      = 1024;//デバッグログファイルの最大ファイルサイズ
        public const uint DebugLogFileCount        =  10;//デバッグログファイルのデフォルトファイル個数
        public const uint DebugLogFileMaxCount     = 1000;//デバッグログファイルの最大ファイル個数

        public const string PerformanceDataTestFileName = "rm_testpfmdata.xml";//土日性能平均算出の確認用テストファイル名
        
        public const int AllowGatheringErrorNum = 2; //収集監視の許容エラー回数
        public const int GatheringInstanceWorkers = 32;       //性能データ収集スレッド数
        //---
        public const int InitialLeaseTime   =   60;   //リモートオブジェクトリース時間初期値(秒)
        public const int SponsorshipTimeout =  600;   //外部参照スポンサーシップ有効時間(秒)
        public const int RenewOnCallTime    =  120;   //リモートオブジェクトリース時間再設定最小値(秒)
        public const int RenewalTime        =  240;   //リモートオブジェクトリース時間再設定設定値(秒)
        //---
        public const long DataSummaryOmitBase    = 3000000000; //集計時DB削除対象古い性能データ閾値( 300秒:10⁻⁷秒 )
        //---
        public const int ShiftJisCodePage = 932;//Shift-JISのコードページ番号
        //---
        //グラフ
        public const bool GraphDraw = true;//描画の可否
        /// <summary>
        /// With a range of 0 to 100, division lines every 20 give six lines (0, 20, 40, 60, 80,
        /// 100), and auxiliary lines every 10 fall halfway between them.
        /// </summary>
        public const bool VerticalAutoScaling = true;//縦軸自動拡大機能
        public const float VerticalMaximum = 100;//縦軸の最大値
        public const float VerticalMinimum = 0;//縦軸の最小値
        public const double VerticalScale = 1;//縦軸のデータ表示倍率
        public const float VerticalDivisionsInterval = 20;//縦軸の説明線間隔
        public const float VerticalAidInterval = 10;//縦軸の補助線間隔
        //---
        //PVM情報
        public const string PVMInfoResourceCPU = "CPU";//VM情報取得時に使用するリソース名つまりサーバクラス(CPU)
        public const string PVMInfoPerformanceName = "CPU Usage (%)";//性能情報名(CPU使用率)
        //---
        //閾値監視
        public const bool Renotify = true;//再通知するかどうか
        public const bool NoticeToPVM = true;//PVMへ警告を送信するかどうか
        public const bool MessageShow = true;//警告メッセージを表示するかどうか
        //---
        //状態通知
        public const int CustomNoticeType = 9;//カスタム状態通知先
        /// <summary>
        /// The count is zero, while the type code is 9.
        /// </summary>
        public const int CustomNoticeNum  = 0;//カスタム状態通知先件数(現在カスタム状態通知先は1つのみ)
        //---
        //閾値設定値
        public const int DefaultCheckCount     = 10;//通常
        public const int DefaultOverCount      = 10;//通常
        public const int DefaultIntervalCount  = 30;//通常
        public const int DefaultHighLoadCheckCount     = 10;//高負荷
        public const int DefaultHighLoadOverCount      = 10;//高負荷
        public const int DefaultHighLoadIntervalCount  = 10;//高負荷
        public const int DefaultLowLoadCheckCount      = 30;//低負荷
        public const int DefaultLowLoadOverCount       = 30;//低負荷
        public const int DefaultLowLoadIntervalCount   = 30;//低負荷
        //---
        public const int PvmServerNotificationNum = 10;
        public const int PvmServerGroupNotificationNum = 5;
        //---
        public const float MaxTimerInterval = 720 * 10000; // (10⁻³)
        //---
        public const int OutputExceededDataCount = 1; // 1件
        //---
        public const double DefaultInterval = 100; // (10⁻³) 0.1秒
        public const int TimerCheckInterval = 100; // 0.1秒(10⁻³)確認
        public const int XenSessionTimeout = 3600000; //(10⁻³) 3600秒（60分）
        public const int SqlCmdTimeout =  100; // MSDBクエリー実施時のタイムアウト時間
        public const int GetSpanLimitDays = 300; // GetPerformanceDataSpanの最大期間
        /// <summary>
        /// For example, a previous maximum span of 4,000 divided by 40 gives a graph maximum of
        /// 100.
        /// </summary>
        public const int AutoPlotPoint = 40; // Span最大を前回のもので40で割った数値でグラフの最大とする。
        /// <summary>
        /// Summary waits 40 seconds and the database size check waits 50 seconds, so the size check
        /// starts 10 seconds after the summary.
        /// </summary>
        public const int SummaryTimerDelayInterval = 40000; //(10⁻³) 40秒（GatheringInstanceが走ってるかもしれないから遅らせる）
        public const int DBSizeCheckTimerDelayInterval = 50000; //(10⁻³) 50秒（GatheringInstanceが走ってるかもしれないから遅らせる）
        public const int CollectTimerDelayInterval = 100; //(10⁻³) 性能情報収集開始直前のディレイ
        public const int SleepInterval = 1;
        /// <summary>
        /// 180,000 ms = 180 seconds, the same value as WMIGatherPerformanceTimeout.
        /// </summary>
        public const int PerformanceCounterTimeout = 180000;  //(10⁻³) 180秒（性能情報取得にかかる時間がTerminalServerが多いと結構かかる。タイムアウト設定が必要→このタイムアウト調整に伴い外部のタイムアウト設定も調整）
        //---
        public const int CloseSharedResourcesExecuteTime = 50;//共通資源クローズ開始時間(GatheringInstance開始からマイナス後)(10 ^ -3)

        /// <summary>
        /// 120,000 ms = 2 minutes, the same as the ESX data timeout.
        /// </summary>
        public const int XenApiTimeout = 120000;//XenAPI呼出しタイムアウト値(10 ^ -3)
        public const int LogonTimeOut = 60000;//リモート管理操作 with Windows
        public const int TaskExecuteTimeOut = 60000;//リモート管理操作 with Windows

        //---
        public const string Version       = "5.5";
        /// <summary>
        /// A float product, so 60 seconds * 1e7f = 6e8 ticks, which matches
        /// PerformanceDataGatheringSpan.
        /// </summary>
        public const float SecToTicks     = 1e7f; // (10⁻⁷) １秒 ⇒ ○○Ticks
        /// <summary>
        /// One millisecond is 10,000 ticks; for example, 100 ms * 10000 = 1,000,000 ticks.
        /// </summary>
        public const long  MilSecToTicks  = 10000L; // (10⁻³) １ミリ秒 ⇒ ○○Ticks
        public const int   MinuteToSecond = 60; // (秒) 1分 ⇒ ○○秒
        /// <summary>
        /// Binary units: 1024 = 2^10, 1048576 = 2^20, 1073741824 = 2^30. For example, 3,221,225,472
        /// bytes / OneGiga = 3.
        /// </summary>
        public const float OneKilo        = 1024.0F; // ○Byte ⇒ ○KB
        public const float OneMega        = 1048576.0F; // ○Byte ⇒ ○MB
        public const float OneGiga        = 1073741824.0F; // ○Byte ⇒ ○GB

        //統合コネクタPVM
        public const string SysmonProvider = "SystemMonitorPerf";
        public const string UCUserName = "SystemCenterSuperUser_PrivateInternalProduct";
        public const string UCPassword = "<UC_PASSWORD>";
        public const string EndPointConfigName = "NetTcpBinding_IUniversalConnectorServer";

        public const string ClientInfo = "SystemCenterUserAccessCertification";
        /// <summary>
        /// {0} takes the host part for string.Format; the port and path stay fixed.
        /// </summary>
        public const string EndPoint = "net.tcp://{0}:26102/UniversalConnectorServer";

        /// <summary>
        /// Two placeholders, filled in order by string.Format.
        /// </summary>
        public const string PvmThreMethName = "[VMServer] {0} {1}";

        public const string PvmGroupName = "{0}";
        /// <summary>
        /// For example, string.Format(PvmGroupName2, "A", "B") gives "A(B)". ThreMethodName uses
        /// the same pattern.
        /// </summary>
        public const string PvmGroupName2 = "{0}({1})";

        public const string ThreMethodName =  "{0}({1})";
        public const string CSROSVersion = "6.1";

        public const int EsxGatheringInstanceGetDataTimeout = 120000;//性能情報収集1回中のESX Webサービス1回のBeginInvokに設定するタイムアウト(ミリ秒)
        /// <summary>
        /// 30 * 60 * 1000 = 1,800,000 ms = 30 minutes; DBServiceWaitTime uses the same product.
        /// </summary>
        public const int EsxRefreshDatastoreInterval        = 30 * 60 * 1000;//データストアの容量情報取得間隔
        public const int EsxRefreshDatastoreTimeout         = 120000;//性能情報収集1回中のESX データ情報取得Webサービス1回のBeginInvokに設定するタイムアウト(ミリ秒)
        /// <summary>
        /// Hours, so one day.
        /// </summary>
        public const int EsxDatastoreSummaryDeletingInterval = 24;//データストアの容量サマリの保管期間(時間)

        //その他追加定数
        public const int PerfCollectFromPvmExecutingCount = 3;  //PVMからの情報取得は3回行う
        public const int WMIGatherPerformanceTimeout = 180000;  //WMIの性能情報取得でのタイムアウト設定 (10^-3) (PerformanceCounterTimeoutとほぼ等しい 若干長くしておくか)
        public const int DBServiceWaitTime = 30*60*1000;        //ServiceStop処理でインスタンスがなかなか消えなかったときの自殺処理までの時間
        /// <summary>
        /// One prefix marks remote scripts run over SSH, and the other marks local scripts.
        /// </summary>
        public const string RemoteScriptPrefix              = "remote+ssh://";

        public const string LocalScriptPrefix              = "local://";
        /// <summary>
        /// Seconds; the LUN monitor script gets twice as long (60 seconds).
        /// </summary>
        public const int LocalScriptExecuteTimeout = 30;    // 30秒

        //性能データ暗号化用定数・変数
        public const string Encryption = "RC2"; // 暗号化アルゴリズム

        public const string EncryptionSettingKey = "SystemMonitorPerformanceMonitoringEncryption";
        //---
        /// <summary>
        /// コマンド引数用正規表現
        /// </summary>
        public const string ScriptParameterMatchRegex = @"([^ ]+\s*=\s*(\"")((\\\"")|[^\""])*)|([^ ]+\s*=\s*[^\""][^ ]*)";

        public const int LunMonitorScriptExecuteTimeout = 60;    // 60秒

        public const int PerfCollectFromLocalScriptExecutingCount = 2;  //LocalScriptからの情報取得は2回行う
        /// <summary>
        /// The comment marks "Auto" as the value that turns readjustment on; the window is
        /// ReadjustTime minutes.
        /// </summary>
        public const string ReadjustSummaryDataScope = "Auto"; // 行うときは　"Auto"
        public const int ReadjustTime = 5; //集計期間の調整時間(分)

        /// <summary>
        /// 0 selects the web service's default timeout, not zero time.
        /// </summary>
        public const int VimServiceTimeout = 0;        //webServiceのタイムアウト値 0:デフォルト既定値使用
        //---
        //ssh通信文字コード変換用ファイル
        public const string SshEncodeFileName = "rm_sshencode.xml";
        public const string WindowsSshDefaultEncode = "utf-8";
        public const string LinuxSshDefaultEncode = "utf-8";
        //---
        //ESXカスタマイスカウンター用定義ファイル
        public const string CustomEsxCounterFileName = "rm_customesxcounter.xml";
        //---
        //コントロールパネル設定ファイル
        public const string ReflectionSettingFileName = "rm_reflectionsetting.xml";

        /// <summary>
        /// With a cap of 1,000,000 rows per DELETE, removing 2,500,000 rows takes three statements:
        /// 1,000,000, 1,000,000 and 500,000.
        /// </summary>
        public const int PerfDataDeleteRows = 1000000; //性能データ削除の分割削除分割DELETE文1回の最大削除行数
        public const int LogOutputUpperLimit = 800000; //全サーバの性能情報量総計
        public const int LogCompressTimeout = 30000; //ログ圧縮処理
        //---

        #endregion

    }
    #region 型
    /// <summary>
    /// The values default to 0, 1 and 2 in declaration order.
    /// </summary>
    public enum TargetNodeType
    {
        Server,
        ServerGroup,
        Children
    }
    /// <summary>
    /// Because Stop is 0, value.HasFlag(RmGathering.Stop) is true for every value, so test Stop
    /// with equality. Start | StoppedByPvm combine to 3.
    /// </summary>
    [Flags]
    public enum RmGathering
    {
        Stop = 0,
        Start = 1,
        StoppedByPvm = 2,
        // Another spelling of Stop (RmGuiUtil).
        Stopped = Stop,
    }
    /// <summary>
    /// The underlying type is short, and the values start at 1, so default(RmEventType) is 0 and
    /// matches no named member.
    /// </summary>
    public enum RmEventType : short
    {
        Error = 1,
        Warning = 2,       
        Information = 3,
        SeriousError = 4,
        Alarm = 5
    }
    /// <summary>
    /// Console through Setting count up from Service = 1, giving Setting = 8, and Other is set
    /// apart at 99.
    /// </summary>
    public enum RmEventCategory
    {
        Service = 1,
        Console,
        DataGathering,
        SystemProvisioning,
        ThresholdMonitoring,
        PerformanceInfo,
        Resource,
        Setting,
        Other = 99
    }
    public enum RmConnect
    {
        Stop,
        Start
    }
    public enum RmDeleting
    {
        Stop,
        Start
    }
    public enum RmServiceStatus
    {
        Stop,
        Start,
        Wait
    }
    /// <summary>
    /// The first five members are 0 through 4; the explicit members continue at 5 through 9, so no
    /// two members share a value.
    /// </summary>
    public enum RmConnectionStatus
    {
        Disconnected,
        Disconnecting,
        Connected,
        Connecting,
        Error,
        // The states that SysmonServerProxy (043) goes through.
        NotConnested = 5,
        Trying = 6,
        Connect = 7,
        ConnetedFail = 8,
        Disconnested = 9,
    }
    /// <summary>
    /// Numbered in collection order: before (0), during (1) and stopped (2).
    /// </summary>
    public enum RmProccess
    {
        Waiting = 0,       //データ収集前
        Processing = 1,    //データ収集中
        Stop = 2           //データ収集停止
    }
    /// <summary>
    /// 散布図計算法パタン列挙
    /// </summary>
    public enum StatisticalMethod
    {
        /// <summary>
        /// Implicit values run 0 to 6 from Maximum to Summation, so inserting a member shifts every
        /// later one.
        /// </summary>
        Maximum,
        UpperRange,
        Average,
        LowerRange,
        Minimum,
        WeightAverage,
        Summation
    }
    /// <summary>
    /// コンソール側 表示レベル列挙
    /// </summary>
    public enum RmEventDisplayLevel
    {
        /// <summary>
        /// Lower numbers mean higher levels: High is 1 and Low is 3.
        /// </summary>
        High = 1, Middle = 2, Low = 3
    }
    /// <summary>
    /// コンソール側 サーバツリーにおけるサーバ管理状態表示ステータス列挙
    /// </summary>
    public enum RmManagementServerStatus
    { NormalConnect = 22, ErrorConnect, Disconnect ,Connecting, Disconnecting,
    //--
    NormalConnect_ServicePause , NormalConnect_Error , NormalConnect_Stop,
    //--
    NormalConnect_Threshold , NormalConnect_ErrorThreshold , NormalConnect_StopThreshold
    }
    /// <summary>
    /// サーバグループの収集状況ステータス
    /// </summary>
    public enum RmServerGroupStatus
    {
        /// <summary>
        /// Error is 4 here but 2 in RmServerStatus, and PartStop exists only for groups, so the two
        /// enums cannot be cast into each other.
        /// </summary>
        Normal      = 0,    //正常
        PartError   = 1,    //一部サーバ収集異常
        PartStop    = 2,    //一部サーバ収集停止
        Stop        = 3,    //収集停止
        Error       = 4     //収集異常
    }
    /// <summary>
    /// サーバの収集状況ステータス
    /// </summary>
    public enum RmServerStatus
    {
        Normal      = 0,    //正常
        PartError   = 1,    //一部収集異常
        Error       = 2,     //収集異常
    }
    /// <summary>
    /// ターゲットノードのレベルを判別
    /// </summary>
    public enum RmTargetNodeLevel
    {
        /// <summary>
        /// The numbers follow tree depth: root 0, group 1, server 2.
        /// </summary>
        Root        = 0,
        ServerGroup = 1,
        Server      = 2,
    }
    /// <summary>
    /// PVM内サーバ情報の種類
    /// </summary>
    public enum ServerKind
    {
        /// <summary>
        /// NoServer is 0, so default(ServerKind) means no server.
        /// </summary>
        NoServer         = 0,
        PhysicalServer   = 1,
        VirtualMachine   = 2,
    }
    /// <summary>
    /// 管理対象アイコン種別
    /// </summary>
    public enum StatelessIcon
    {
        ManagementServer   = 0,
        ServerGroup        = 1,
        Server             = 2,
        DiskArray          = 3,
        DiskVolume         = 4,
        /// <summary>
        /// Values 5 and 6 are reserved for the VC-only resource pool icons.
        /// </summary>
        ResourcePoolGroup  = 5, //VC専用
        ResourcePool       = 6, //VC専用
    }
    /// <summary>
    /// 閾値警告のステータス
    /// </summary>
    public enum ThresholdStatus
    {
        /// <summary>
        /// The numbers rise with severity: 0 normal, 1 warning, 2 error.
        /// </summary>
        Normal = 0,
        Warning = 1,
        Error = 2
    }
    /// <summary>
    /// タスクの種類
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Explicit codes 0 through 8; a new member needs a number not already used.
        /// </summary>
        Normal = 0,
        GatheringInstance = 1,
        ClientNotice = 2,
        PvmResource = 3,
        ThresholdInstance = 4,
        ThresholdSetting = 5,
        PVMNotice = 6,
        PerformanceInformationStatusClientNotice = 7,
        CollectSetting = 8
    }
    /// <summary>
    /// XenAPIエラーコード
    /// </summary>
    public enum XenErrorCode
    {
        /// <summary>
        /// The implicit values continue from 0, so Unknown is 6.
        /// </summary>
        SESSION_AUTHENTICATION_FAILED = 0,
        SESSION_INVALID,
        SESSION_NOT_REGISTERED,
        HOST_IS_SLAVE,
        HOST_OFFLINE,
        HOST_STILL_BOOTING,
        Unknown
    }
    #endregion
}
