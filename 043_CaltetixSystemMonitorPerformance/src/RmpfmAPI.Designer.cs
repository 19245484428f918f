namespace Caltetix.SystemMonitor.Performance {
    /// <summary>
    ///   実行時に使用する文字列を取得するクラスです。
    /// </summary>
    public class RmpfmAPI {

        static RmpfmAPI() {
            global::System.Resources.ResourceManager temp
                = new global::System.Resources.ResourceManager("Caltetix.SystemMonitor.Performance.rm_pfmAPI", global::System.Reflection.Assembly.GetAssembly(typeof(RmpfmAPI)));
            rs = temp.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture, true, true);
        }

        private static System.Resources.ResourceSet rs;
        /// <summary>
        ///   Returns the formatted resource string.
        /// </summary>
        public static string Str(int id) {
            return rs.GetString(id.ToString());
        }
        
        public RmpfmAPI() {
        }
        
        /// <summary>
        ///   User name.
        /// </summary>
        public static string UserName {
            get {
                return Str(2001);
            }
        }
        
        /// <summary>
        ///   Password.
        /// </summary>
        public static string Password {
            get {
                return Str(2002);
            }
        }
        
        /// <summary>
        ///   Host name.
        /// </summary>
        public static string HostName {
            get {
                return Str(2006);
            }
        }
        
        /// <summary>
        ///   このオブジェクトがサポートしていない機能です。
        /// </summary>
        public static string ErrThreadPoolNotSupported {
            get {
                return Str(4001);
            }
        }
        
        /// <summary>
        ///   統合システム管理マネージャーのログオンに失敗しました。
        /// </summary>
        public static string ErrLogonFail {
            get {
                return Str(4002);
            }
        }
        
        /// <summary>
        ///   SystemMonitorサーバからのデータ取得がタイムアウトしました。
        /// </summary>
        public static string ErrGetDataTimeout {
            get {
                return Str(4003);
            }
        }
        
        /// <summary>
        ///   統合システム管理マネージャーへの接続が切断されました。
        /// </summary>
        public static string ErrDisconnectService {
            get {
                return Str(4004);
            }
        }
        
        /// <summary>
        ///   管理サーバが登録されていません。
        /// </summary>
        public static string ErrNoManageServer {
            get {
                return Str(4006);
            }
        }
        
        /// <summary>
        ///   管理外ノードのパフォーマンスデータは取得できません。
        /// </summary>
        public static string ErrNodeOutOfManage {
            get {
                return Str(4007);
            }
        }
        
        /// <summary>
        ///   接続設定ファイルの読み込みに失敗しました。
        /// </summary>
        public static string ErrLoadConfigFile {
            get {
                return Str(4008);
            }
        }
        
        /// <summary>
        ///   統合システム管理マネージャーへのログオンがタイムアウトしました。
        /// </summary>
        public static string ErrLogonTimeout {
            get {
                return Str(4009);
            }
        }
        
        public static string ErrHaveNotConnect {
            get {
                return Str(4010);
            }
        }
        
        /// <summary>
        ///   接続先のポート番号が正しくありません。
        /// </summary>
        public static string ErrIllegalPortNo {
            get {
                return Str(5001);
            }
        }
        
        /// <summary>
        ///   フルパスがnullです。
        /// </summary>
        public static string ErrNullFullPath {
            get {
                return Str(5002);
            }
        }
        
        /// <summary>
        ///   パフォーマンス情報がnullです。
        /// </summary>
        public static string ErrNullPerInfo {
            get {
                return Str(5003);
            }
        }
        
        /// <summary>
        ///   統計モードがnullです。
        /// </summary>
        public static string ErrNullStatistic {
            get {
                return Str(5004);
            }
        }
        
        /// <summary>
        ///   表示期間が不正です。
        /// </summary>
        public static string ErrWrongDisplaySpan {
            get {
                return Str(5005);
            }
        }
        
        /// <summary>
        ///   グラフ描画期間が不正です。
        /// </summary>
        public static string ErrWrongPlotSpan {
            get {
                return Str(5006);
            }
        }
        
        /// <summary>
        ///   表示開始日時が不正です。
        /// </summary>
        public static string ErrWrongDisplayStartTime {
            get {
                return Str(5007);
            }
        }
        
        /// <summary>
        ///   間隔は、グラフ描画期間以下となるように設定してください。
        /// </summary>
        public static string ErrIntervalLargeThanPeriod {
            get {
                return Str(5008);
            }
        }
        
        /// <summary>
        ///   yyyy/MM/dd HH:mm:ss:fff
        /// </summary>
        public static string LoggingTimeFormatString {
            get {
                return Str(6001);
            }
        }
        
        /// <summary>
        ///   Level=[Error],thread:[{0}],Message:[{1}{2}]
        /// </summary>
        public static string LoggingErrorMessageTraceFormatString {
            get {
                return Str(6002);
            }
        }
        
        /// <summary>
        ///   Level=[Error],thread:[{0}],Message:[{1}]
        /// </summary>
        public static string LoggingErrorMessageFormatString {
            get {
                return Str(6003);
            }
        }
        
        /// <summary>
        ///   Level=[Warning],thread:[{0}],Message:[{1}{2}]
        /// </summary>
        public static string LoggingWarningMessageTraceFormatString {
            get {
                return Str(6004);
            }
        }
        
        /// <summary>
        ///   Level=[Warning],thread:[{0}],Message:[{1}]
        /// </summary>
        public static string LoggingWarningMessageFormatString {
            get {
                return Str(6005);
            }
        }
        
        /// <summary>
        ///   Level=[Info],thread:[{0}],Message:[{1}]
        /// </summary>
        public static string LoggingInfoMessageFormatString {
            get {
                return Str(6006);
            }
        }
        
        /// <summary>
        ///   最大値
        /// </summary>
        public static string Maximum {
            get {
                return Str(7001);
            }
        }
        
        /// <summary>
        ///   平均+標準偏差
        /// </summary>
        public static string AvePlusSD {
            get {
                return Str(7002);
            }
        }
        
        /// <summary>
        ///   平均
        /// </summary>
        public static string Average {
            get {
                return Str(7003);
            }
        }
        
        /// <summary>
        ///   平均-標準偏差
        /// </summary>
        public static string AveMinusSD {
            get {
                return Str(7004);
            }
        }
        
        /// <summary>
        ///   最小値
        /// </summary>
        public static string Minimum {
            get {
                return Str(7005);
            }
        }
        
        /// <summary>
        ///   加重平均
        /// </summary>
        public static string WeightAve {
            get {
                return Str(7006);
            }
        }
    }
}
