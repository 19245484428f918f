/*
 * Abstract generic base for table adapters; it extends TableAdapterBase and adds no members of its
 * own.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter
{
    /// <summary>
    /// 全テーブルアダプタ用スーパークラス
    /// </summary>
    /// <typeparam name="T">データテーブル</typeparam>
    internal abstract class RelationTableAdapterBase<T> : TableAdapterBase
    {
        /// <summary>
        /// Protected, so only derived adapters can call it; it adds no setup beyond the base
        /// constructor.
        /// </summary>
        protected RelationTableAdapterBase()
        {
        }


    }
    
}
