using System;
using System.Threading;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using System.Reflection;

namespace ZenvoNor.Provider.Symmetrix
{
#if DUPLICATE_ICollectAll
    // duplicate of 036_ZenvoNorProvider/src/ICollectAll.cs
    /// <summary>
    /// ディスクアレイ情報と状態の収集をするOperationのインターフェースです。
    /// </summary>
    public interface ICollectAll : IOperation
    {
    }
#endif

    /// <summary>
    /// ディスクアレイ情報と状態の収集を行うOperationクラスです。
    /// </summary>
    class CollectAll : SymmetrixProviderBase, ICollectAll
    {
        #region Constractor
        /// <summary>
        /// コンストラクタです。
        /// インスタンスを初期化します。
        /// </summary>
        public CollectAll()
            : base(null, true)
        {
        }
        #endregion // Constractor

        #region SymmetrixProviderBase Member
        /// <summary>
        /// ストレージ情報と状態の収集のメインルーチンを実装します。
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectAll, Resources.Start));
                // CollectStorage runs synchronously on this thread.
                CollectStorage _collectStorage = new CollectStorage();

                _collectStorage.CopyNotifiedEvents(this);
                _collectStorage.Invoke();
                // The result of CollectStorage is reported through OperationCompleted rather than
                // thrown.
                OperationCompleted(_collectStorage.Canceled, _collectStorage.Exception);
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectAll, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // An abort is treated as cancellation. The runtime rethrows ThreadAbortException
                // at the end of this block unless the abort is reset.
                SymmetrixProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, this.Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw this.ParseException(this.Name, ex);
            }
        }
        #endregion // SymmetrixProviderBase Member
    }
} //end of namespace
