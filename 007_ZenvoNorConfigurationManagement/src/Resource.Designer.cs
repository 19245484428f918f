namespace ZenvoNor.ConfigurationManagement {
    using System;
    
    
    /// <summary>
    ///   指定された型の、ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenvoNor.ConfigurationManagement.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        /// <summary>
        ///   Failed to clean the relationship data.
        /// </summary>
        internal static string IDM_CLEAN_RELATION {
            get {
                return ResourceManager.GetString("IDM_CLEAN_RELATION", resourceCulture);
            }
        }
        
        internal static string IDM_CONNECTIONSTRING_COMMON {
            get {
                return ResourceManager.GetString("IDM_CONNECTIONSTRING_COMMON", resourceCulture);
            }
        }
        
        internal static string IDM_CONNECTIONSTRING_SQL {
            get {
                return ResourceManager.GetString("IDM_CONNECTIONSTRING_SQL", resourceCulture);
            }
        }
        
        internal static string IDM_CONNECTIONSTRING_WINDOWS {
            get {
                return ResourceManager.GetString("IDM_CONNECTIONSTRING_WINDOWS", resourceCulture);
            }
        }
        
        internal static string IDM_DATABASE_SERVICE_NAME {
            get {
                return ResourceManager.GetString("IDM_DATABASE_SERVICE_NAME", resourceCulture);
            }
        }
        
        internal static string IDM_DB_CONNECTION_SUCCEEDED {
            get {
                return ResourceManager.GetString("IDM_DB_CONNECTION_SUCCEEDED", resourceCulture);
            }
        }
        
        internal static string IDM_DEL_MODEL_NOT_EXIST {
            get {
                return ResourceManager.GetString("IDM_DEL_MODEL_NOT_EXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SQLサーバのエディションが valid ではありません。
        /// </summary>
        internal static string IDM_DIAGNOSE_PRODUCTEDITION {
            get {
                return ResourceManager.GetString("IDM_DIAGNOSE_PRODUCTEDITION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SQLサーバの回復モデルは単純ではありません。
        /// </summary>
        internal static string IDM_DIAGNOSE_RECOVERYMODEL {
            get {
                return ResourceManager.GetString("IDM_DIAGNOSE_RECOVERYMODEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   インデックスの断片化の進行度合いが制限内ではありません (%)。
        /// </summary>
        internal static string IDM_DIAGNOSE_SQLINDEX_FRAGMENTATION {
            get {
                return ResourceManager.GetString("IDM_DIAGNOSE_SQLINDEX_FRAGMENTATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SQLファイルのサイズが制限より大きいです。
        /// </summary>
        internal static string IDM_DIAGNOSE_SQLLOG_SIZE {
            get {
                return ResourceManager.GetString("IDM_DIAGNOSE_SQLLOG_SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現行ライセンスとエディションが異なるライセンスを入力することはできません。
        /// </summary>
        internal static string IDM_DIFF_EDITION_LICENSES {
            get {
                return ResourceManager.GetString("IDM_DIFF_EDITION_LICENSES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現行ライセンスとバージョンが異なるライセンスを入力することはできません。
        /// </summary>
        internal static string IDM_DIFF_VERSION_LICENSES {
            get {
                return ResourceManager.GetString("IDM_DIFF_VERSION_LICENSES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データベースを操作している間に、データの矛盾が発生しました。
        /// </summary>
        internal static string IDM_DUPLICATE_DATA {
            get {
                return ResourceManager.GetString("IDM_DUPLICATE_DATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録されたライセンスがあります。
        /// </summary>
        internal static string IDM_EDITION_LICENSE_EXISTS {
            get {
                return ResourceManager.GetString("IDM_EDITION_LICENSE_EXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リソース再構築が中止しました。
        /// </summary>
        internal static string IDM_ERROR__RECONSTRUCT_CONSUME_RESOURCE {
            get {
                return ResourceManager.GetString("IDM_ERROR__RECONSTRUCT_CONSUME_RESOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        /// リソース消費が中止しました。
        ///
        ///以下のエラーメッセージをご確認ください。
        ///{0}
        /// </summary>
        internal static string IDM_ERROR_CONSUME_RESOURCE {
            get {
                return ResourceManager.GetString("IDM_ERROR_CONSUME_RESOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   VMS Digital Licenseサービスが起動していません。
        /// </summary>
        internal static string IDM_ERROR_LICENSE_VMS_NOTRUNNING {
            get {
                return ResourceManager.GetString("IDM_ERROR_LICENSE_VMS_NOTRUNNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンスが入力されていないため、VMS Digital Licenseサービスに繋がりません。
        /// </summary>
        internal static string IDM_ERROR_LICENSE_VMS_UNKNOWN {
            get {
                return ResourceManager.GetString("IDM_ERROR_LICENSE_VMS_UNKNOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録されたデータです。
        /// </summary>
        internal static string IDM_EXCEPTIONNOTUNIQUE {
            get {
                return ResourceManager.GetString("IDM_EXCEPTIONNOTUNIQUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   物理マシンが運用されていません。
        /// </summary>
        internal static string IDM_EXCHANGE_MACHINE_NOT_OPERATED {
            get {
                return ResourceManager.GetString("IDM_EXCHANGE_MACHINE_NOT_OPERATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///    指定されている IPアドレスの確保/割り当てに失敗しました。
        /// </summary>
        internal static string IDM_FAILED_ASSIGN_IPADDRESS {
            get {
                return ResourceManager.GetString("IDM_FAILED_ASSIGN_IPADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データベースに接続できませんでした。でバッグ情報：{0}
        /// </summary>
        internal static string IDM_FAILED_CONNECT_DATABASE {
            get {
                return ResourceManager.GetString("IDM_FAILED_CONNECT_DATABASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IQSyのリソースデータベースにユーザ定義オブジェクトが登録されています。
        /// </summary>
        internal static string IDM_INVALID_CUSTOMOBJECT {
            get {
                return ResourceManager.GetString("IDM_INVALID_CUSTOMOBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザ定義オブジェクトが存在しており、{0}のデータベースをバージョンアップできません。
        /// </summary>
        internal static string IDM_INVALID_CUSTOMOBJECT_EXISTS {
            get {
                return ResourceManager.GetString("IDM_INVALID_CUSTOMOBJECT_EXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   有効期限が一致しません。
        /// </summary>
        internal static string IDM_INVALID_EXPIRATION_DATE {
            get {
                return ResourceManager.GetString("IDM_INVALID_EXPIRATION_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンスキーが不正です。
        /// </summary>
        internal static string IDM_INVALID_LICENSE {
            get {
                return ResourceManager.GetString("IDM_INVALID_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Version {0}{1}のみ、ライセンスを登録または支給することができます。
        /// </summary>
        internal static string IDM_INVALID_LICENSE_VERSION_MORE {
            get {
                return ResourceManager.GetString("IDM_INVALID_LICENSE_VERSION_MORE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Version {0}{1}から{2}{3}までの間は、ライセンスを登録または支給することができます。
        /// </summary>
        internal static string IDM_INVALID_LICENSE_VERSION_MORE_LESS {
            get {
                return ResourceManager.GetString("IDM_INVALID_LICENSE_VERSION_MORE_LESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RDM Lunコピー/リサイズにファイルサイズが不一致です。
        /// （コピー/リサイズ前：{0}、コピー/リサイズ後：{1}）
        /// </summary>
        internal static string IDM_INVALID_LUNSIZE {
            get {
                return ResourceManager.GetString("IDM_INVALID_LUNSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モデルタイプが不正です。
        /// </summary>
        internal static string IDM_INVALID_MODELTYPE {
            get {
                return ResourceManager.GetString("IDM_INVALID_MODELTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現在時刻以降は無効の期間が入力されました。
        /// </summary>
        internal static string IDM_INVALID_TIMESPAN {
            get {
                return ResourceManager.GetString("IDM_INVALID_TIMESPAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   無効のトランザクションです。
        /// </summary>
        internal static string IDM_INVALID_TRANSACTION {
            get {
                return ResourceManager.GetString("IDM_INVALID_TRANSACTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力した値は無効です。
        /// </summary>
        internal static string IDM_INVALID_VALUE {
            get {
                return ResourceManager.GetString("IDM_INVALID_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不正なIPアドレスが含まれているため、伝搬条件を設定することに失敗しました。
        /// </summary>
        internal static string IDM_IPADDRESS_CONDITION_INVALID_VALUE {
            get {
                return ResourceManager.GetString("IDM_IPADDRESS_CONDITION_INVALID_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録されたライセンスです。
        /// </summary>
        internal static string IDM_LICENSE_EXISTS {
            get {
                return ResourceManager.GetString("IDM_LICENSE_EXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンス上限数 {0} 以上の物理マシンを含むマシングループに対してライセンスキーは適用されません。
        /// </summary>
        internal static string IDM_LICENSE_UPPER_BOUND {
            get {
                return ResourceManager.GetString("IDM_LICENSE_UPPER_BOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   線路訳されていたマシンがあります。該当マシンとVRFの接続関係解除に失敗しました。
        /// </summary>
        internal static string IDM_MACHINE_YET_OPERATED {
            get {
                return ResourceManager.GetString("IDM_MACHINE_YET_OPERATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   変更対象が存在しません。
        /// </summary>
        internal static string IDM_MODIFY_MODEL_NOT_EXIST {
            get {
                return ResourceManager.GetString("IDM_MODIFY_MODEL_NOT_EXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SmartGroupに機器が登録されていません。
        /// </summary>
        internal static string IDM_NOT_CONNECT_MACHINE_TO_SMARTGROUP {
            get {
                return ResourceManager.GetString("IDM_NOT_CONNECT_MACHINE_TO_SMARTGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   現行ライセンスとエディションが合わせるライセンスを入力してください。
        /// </summary>
        internal static string IDM_NOT_EDTION {
            get {
                return ResourceManager.GetString("IDM_NOT_EDTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   優先ライセンスキーが存在し、削除することはできません。
        /// </summary>
        internal static string IDM_NOT_EDTION_DEL {
            get {
                return ResourceManager.GetString("IDM_NOT_EDTION_DEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   初期化されていません。
        /// </summary>
        internal static string IDM_NOT_INITIALIZED {
            get {
                return ResourceManager.GetString("IDM_NOT_INITIALIZED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   %へ「{0}」を登録することができません。
        /// リソースセット設定などによって割り当てがされています。
        /// </summary>
        internal static string IDM_OVERSETTING_DEPENDENCY {
            get {
                return ResourceManager.GetString("IDM_OVERSETTING_DEPENDENCY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リソースの名称
        /// </summary>
        internal static string IDM_RESOURCE_NAME_CAPACITY {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_CAPACITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CPU, Memory
        /// </summary>
        internal static string IDM_RESOURCE_NAME_COPUTERSYSTEM {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_COPUTERSYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Disk
        /// </summary>
        internal static string IDM_RESOURCE_NAME_LOGICALDISK {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_LOGICALDISK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Memory
        /// </summary>
        internal static string IDM_RESOURCE_NAME_MEMORY {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_MEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PCPU
        /// </summary>
        internal static string IDM_RESOURCE_NAME_PROCESSOR {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_PROCESSOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RDM Lun
        /// </summary>
        internal static string IDM_RESOURCE_NAME_RDM_LUN {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_RDM_LUN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   vCPUコア数
        /// </summary>
        internal static string IDM_RESOURCE_NAME_VCPU {
            get {
                return ResourceManager.GetString("IDM_RESOURCE_NAME_VCPU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   使用しているソフトウエア資源モデルは削除することができません。
        /// </summary>
        internal static string IDM_SERVERDEFINITION_IS_USED {
            get {
                return ResourceManager.GetString("IDM_SERVERDEFINITION_IS_USED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モデルが存在しません。
        /// </summary>
        internal static string IDM_SERVERDEFINITION_NOT_EXIST {
            get {
                return ResourceManager.GetString("IDM_SERVERDEFINITION_NOT_EXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SQLServerで問題が発生しました。
        /// </summary>
        internal static string IDM_SQLEXCEPTION_THROW {
            get {
                return ResourceManager.GetString("IDM_SQLEXCEPTION_THROW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IPAL Server の確認が成功しました。IQSyの初期化を始めでください。
        /// </summary>
        internal static string IDM_START_TO_INITIALIZE {
            get {
                return ResourceManager.GetString("IDM_START_TO_INITIALIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ログインユーザが既に存在しています。
        /// </summary>
        internal static string IDM_USER_EXIST {
            get {
                return ResourceManager.GetString("IDM_USER_EXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   %Databsaseにアクセスすることができるアカウントを指定してください。
        /// </summary>
        internal static string IDM_VALID_ADMIN_ACCOUNT {
            get {
                return ResourceManager.GetString("IDM_VALID_ADMIN_ACCOUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}秒以内に%の起動を確認することができませんでした。サービスが起動するまで1分ぐらいかかる場合があります。「net start %」を実行して起動を確認してください。
        /// </summary>
        internal static string IDM_WAITING_START_DATABSE_SERVICE {
            get {
                return ResourceManager.GetString("IDM_WAITING_START_DATABSE_SERVICE", resourceCulture);
            }
        }
    }
}
