using System;

namespace ZenvoNor
{
    /// <summary>
    /// 資源プールの容量を超えて資源を消費しようとしたときに投げる例外。メッセージはリソースの書式に引数を埋めたもの。
    /// </summary>
    [Serializable]
    public class ResourceConsumeException : DataAccessException
    {
        /// <summary>
        /// <paramref name="format"/> に <paramref name="args"/> を埋めたメッセージで例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="args">書式に埋める値</param>
        public ResourceConsumeException(string methodName, string format, params object[] args)
            : base(methodName, format, args)
        {
        }
    }
}
