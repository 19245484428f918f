namespace ZenvoNor.Core {
    /// <summary>
    ///   文字列などをローカライズするための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.Core.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型付けされたこのリソース クラスを使用して、すべての
        ///   リソース検索のカレント スレッドの CurrentUICulture プロパティを
        ///   オーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CNST_ERR_MSG {
            get {
                return ResourceManager.GetString("CNST_ERR_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPROManager に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMALERT {
            get {
                return ResourceManager.GetString("CNST_ESMALERT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO 通知を行うイベントが存在しませんでした。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NO_NOTIFICATION {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NO_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO に通知に成功しました。イベント ID : に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_2 {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO 通知エラーです。 ESMPROで直接実行されていない可能性があります。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_APP_ERR {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_APP_ERR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO に通知でエラーが発生しました。通知処理失敗。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_ERR {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_ERR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO 通知でエラーが発生しました。 類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_EXCPT {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_EXCPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO 通知でエラーが発生しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_WAR {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_WAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO に通知に失敗しました。$errcode = に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_WRT_ERR {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_WRT_ERR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPRO に通知に成功しました。イベント番号 : %1に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_ESMPRO_NOTIFY_EVENT_LOG_WRT_INFO {
            get {
                return ResourceManager.GetString("CNST_ESMPRO_NOTIFY_EVENT_LOG_WRT_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVM結果に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_EVENT_RESULT_TITLE {
            get {
                return ResourceManager.GetString("CNST_EVENT_RESULT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   例外受信し処理を中断しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_EXCEPTION_MSG {
            get {
                return ResourceManager.GetString("CNST_EXCEPTION_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メール通知が失敗しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CNST_FAIL_NOTIFICATION {
            get {
                return ResourceManager.GetString("CNST_FAIL_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全ての RAID ドライブが正常稼動状態に復旧しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string CorrectAllError {
            get {
                return ResourceManager.GetString("CorrectAllError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メール通知は行われませんでした。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAI_NO_NOTIFICATION {
            get {
                return ResourceManager.GetString("INFO_MAI_NO_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メール通知で例外エラーが発生しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_EXCEPTION_MSG {
            get {
                return ResourceManager.GetString("INFO_MAIL_EXCEPTION_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メール通知が失敗しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_FAIL_NOTIFICATION {
            get {
                return ResourceManager.GetString("INFO_MAIL_FAIL_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指示系メール通知機能 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_MAIL_NOTIFY {
            get {
                return ResourceManager.GetString("INFO_MAIL_MAIL_NOTIFY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メール送信中にエラーが発生しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_MAIL_SEND_ERROR {
            get {
                return ResourceManager.GetString("INFO_MAIL_MAIL_SEND_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   通知メール送信先アドレス : に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_SEND_ADDRESS {
            get {
                return ResourceManager.GetString("INFO_MAIL_SEND_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   このメールは、 CALTETIX ESMPRO Health Monitorのメール通知機能により自動送信されています。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_SEND_FOR {
            get {
                return ResourceManager.GetString("INFO_MAIL_SEND_FOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ESMPROServerName : に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_SERVERNAME {
            get {
                return ResourceManager.GetString("INFO_MAIL_SERVERNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   通知メール送信処理 に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_SMTP_MAIL {
            get {
                return ResourceManager.GetString("INFO_MAIL_SMTP_MAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メール通知が成功しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MAIL_SUCCESS_NOTIFICATION {
            get {
                return ResourceManager.GetString("INFO_MAIL_SUCCESS_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ミューテックスが取得できません。他の処理が起動中です。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MUTEX_INFO {
            get {
                return ResourceManager.GetString("INFO_MUTEX_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [MutexClass]ミューテックス取得中に例外が発生しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_MUTEX_INFO_EXCEPTION {
            get {
                return ResourceManager.GetString("INFO_MUTEX_INFO_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数が1つの場合のみ init を使用できます。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_1 {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引数が2つの場合はイベントログ入力に使用します。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_2 {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   例外受診し処理を中断しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_EXCEPTION {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アプリケーションフォルダの取得に失敗しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_GEGKEY_GET_APP_ERROR {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_GEGKEY_GET_APP_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Main処理でエラーが発生しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_MAIN_ERROR {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_MAIN_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レジストリの取得に失敗しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_REG_GET_ABEND {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_REG_GET_ABEND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レジストリの取得に失敗しました。KeyPath = に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_REGKEY_GET_ERROR {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_REGKEY_GET_ERROR", resourceCulture);
            }
        }
        
        internal static string INFO_NOTIFY_REGKEY_GET_ERROR2 {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_REGKEY_GET_ERROR2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理は正常に終了しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_SUCCESS {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   を追加-aオプションでExeファイルを実行してください。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_NOTIFY_SUCCESS2 {
            get {
                return ResourceManager.GetString("INFO_NOTIFY_SUCCESS2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVM に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_PVM {
            get {
                return ResourceManager.GetString("INFO_PVM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVMDEBUG に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_PVMDEBUG_LOG {
            get {
                return ResourceManager.GetString("INFO_PVMDEBUG_LOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   "PVMReport" に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_PVMREPORT {
            get {
                return ResourceManager.GetString("INFO_PVMREPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVMReport に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_PVMREPORT_LOG {
            get {
                return ResourceManager.GetString("INFO_PVMREPORT_LOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///  を使用してください。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_REGKEY_SOFTWARE_CALTETIX_PVM_BASE_REPORT {
            get {
                return ResourceManager.GetString("INFO_REGKEY_SOFTWARE_CALTETIX_PVM_BASE_REPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EXEC ={0}に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_REPORT_EVT_EXECUTE {
            get {
                return ResourceManager.GetString("INFO_REPORT_EVT_EXECUTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LogType ={0}に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_REPORT_EVT_LOGTYPE {
            get {
                return ResourceManager.GetString("INFO_REPORT_EVT_LOGTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVM復旧結果に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_RESULT_TITLE {
            get {
                return ResourceManager.GetString("INFO_RESULT_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SMTPServer : に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string INFO_SMTPSERVER {
            get {
                return ResourceManager.GetString("INFO_SMTPSERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上限に近づいています。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string LicenseLimitApproaches {
            get {
                return ResourceManager.GetString("LicenseLimitApproaches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   上限を超えました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string LicenseLimitExpired {
            get {
                return ResourceManager.GetString("LicenseLimitExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   起動しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PVMStart {
            get {
                return ResourceManager.GetString("PVMStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVM は起動に失敗しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PVMStartERR {
            get {
                return ResourceManager.GetString("PVMStartERR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   復旧処理中に起動していたプロセスでエラーが発生したため、RAID 復旧処理を中断しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PVMStartErrorAndStop {
            get {
                return ResourceManager.GetString("PVMStartErrorAndStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVM復旧プロセスの開始に失敗しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PVMStartErrorProcess {
            get {
                return ResourceManager.GetString("PVMStartErrorProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   停止しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PVMStop {
            get {
                return ResourceManager.GetString("PVMStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PVM は停止しました。に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string PVMStopERR {
            get {
                return ResourceManager.GetString("PVMStopERR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   @災害対策パッケージ.WARNING に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string WAR_WAR_MSG {
            get {
                return ResourceManager.GetString("WAR_WAR_MSG", resourceCulture);
            }
        }
        
        internal static string ActionCancel {
            get {
                return ResourceManager.GetString("ActionCancel", resourceCulture);
            }
        }
        
        internal static string NoModulePerformsJob {
            get {
                return ResourceManager.GetString("NoModulePerformsJob", resourceCulture);
            }
        }
        
        internal static string ProgressUpdate {
            get {
                return ResourceManager.GetString("ProgressUpdate", resourceCulture);
            }
        }
        
        internal static string PvmReportEventRecived {
            get {
                return ResourceManager.GetString("PvmReportEventRecived", resourceCulture);
            }
        }
        
        internal static string PvmReportEventRecivedManager {
            get {
                return ResourceManager.GetString("PvmReportEventRecivedManager", resourceCulture);
            }
        }
        
        internal static string PvmReportActionStart {
            get {
                return ResourceManager.GetString("PvmReportActionStart", resourceCulture);
            }
        }
        
        internal static string PvmReportActionComplete {
            get {
                return ResourceManager.GetString("PvmReportActionComplete", resourceCulture);
            }
        }
        
        internal static string PvmReportActionCancel {
            get {
                return ResourceManager.GetString("PvmReportActionCancel", resourceCulture);
            }
        }
        
        internal static string PvmReportActionAbend {
            get {
                return ResourceManager.GetString("PvmReportActionAbend", resourceCulture);
            }
        }
        
        internal static string CmdbDiagnose {
            get {
                return ResourceManager.GetString("CmdbDiagnose", resourceCulture);
            }
        }
        
        internal static string CmdbDiagnoseComplete {
            get {
                return ResourceManager.GetString("CmdbDiagnoseComplete", resourceCulture);
            }
        }
        
        internal static string JobCancel {
            get {
                return ResourceManager.GetString("JobCancel", resourceCulture);
            }
        }
    }
}
