using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// リソースプールのシステムモニタリング監視プロファイルを取得するベース処理
    /// </summary>
    /// <typeparam name="T">メソッドの戻り値の型</typeparam>
    internal abstract class ResourcePoolMonitoringOperation<T> : OperationContract<T>
    {
        /// <summary>
        /// システムモニタリングマネージャ名の拡張パラメタキー
        /// </summary>
        public const string EXPARAM_KEY_MANAGER_NAME = "SysmonPerfManagerName";

        /// <summary>
        /// システムモニタリングポート番号の拡張パラメタキー
        /// </summary>
        public const string EXPARAM_KEY_PORT_NO = "SysmonPerfPortNo";

        /// <summary>
        /// 実行権限
        /// </summary>
        protected override UserAccountType Authority
        {
            // The resource pool operations require only User authority.
            get { return UserAccountType.User; } 
        }

        /// <summary>
        /// レジストリ情報へのアクセス処理
        /// </summary>
        protected RegistrySysmonPerf RegistrySysmonPerf;


        /// <summary>
        /// イベント出力を行うかの判定結果
        /// </summary>
        protected sealed override bool UseEvent
        {
            get
            {
                // Sealed so that every resource pool monitoring operation records events.
                return true;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResourcePoolMonitoringOperation()
        {
            // Registry values are read once, here, when the operation is built; later registry
            // changes are not seen by an existing instance.
            this.RegistrySysmonPerf = new RegistrySysmonPerf();
        }
    }  // end of class
}
