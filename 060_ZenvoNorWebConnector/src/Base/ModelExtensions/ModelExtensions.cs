/*
 * Removes empty entries from a string collection in place.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// 共通の拡張メソッドを定義します。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// 空の文字列要素を削除します。
        /// </summary>
        /// <param name="collection">要素群。<c>null</c> の場合は何もしません。</param>
        public static void RemoveEmpty(this StringCollection collection)
        {
            if (collection == null) { return; }

            // RemoveAll drops every entry for which IsEmpty holds in one pass; a null collection
            // has already returned unchanged.
            collection.RemoveAll(e => e.IsEmpty());
        }
    }
}
