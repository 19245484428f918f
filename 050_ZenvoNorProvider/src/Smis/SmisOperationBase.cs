using System;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// SMI-S プロバイダの操作の基底クラス
    /// </summary>
    public abstract class SmisOperationBase : OperationBase
    {
        /// <summary>
        /// コンストラクタ（中断はサポートしません）
        /// </summary>
        /// <param name="manager">管理マネージャオブジェクト</param>
        protected SmisOperationBase(Manager manager)
            : this(manager, false)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理マネージャオブジェクト</param>
        /// <param name="createWatcher">SMI-S のジョブをウォッチャで待つ操作か（待つ操作は待機中に中断できます）</param>
        protected SmisOperationBase(Manager manager, bool createWatcher)
            : base(manager, createWatcher)
        {
        }

        /// <summary>
        /// 操作名（実行時の型名）
        /// </summary>
        public string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// 例外処理メソッド: 中断・タイムアウト・操作例外はそのまま、CMDB のアクセス例外は
        /// CmdbOperationException に変換し、それ以外はログを残してそのまま返します。
        /// </summary>
        /// <param name="methodname">スコープ情報</param>
        /// <param name="e">発生した例外</param>
        /// <returns>変換後の例外</returns>
        public Exception ParseException(string methodname, Exception e)
        {
            if (e is NotSupportedException || e is TimeoutException || e is ThreadAbortException || e is OperationException)
            {
                return e;
            }
            SmisProviderLog.DebugLog(methodname, DLevel.Error, e.ToString());
            if (e is DataAccessException)
            {
                return new CmdbOperationException(e.Message, e);
            }
            return e;
        }
    }
}
