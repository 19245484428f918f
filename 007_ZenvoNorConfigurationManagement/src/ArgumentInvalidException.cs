using System;

namespace ZenvoNor
{
    /// <summary>
    /// 引数の値が有効な範囲にないときに投げる例外 (LUN サイズ、ディスクアレイ ID)。メッセージはリソースの書式に引数を埋めたもの。
    /// </summary>
    [Serializable]
    public class ArgumentInvalidException : DataAccessException
    {
        /// <summary>
        /// <paramref name="format"/> に <paramref name="args"/> を埋めたメッセージで例外を作る。
        /// </summary>
        /// <param name="methodName">例外を投げたメソッド名</param>
        /// <param name="format">メッセージの書式</param>
        /// <param name="args">書式に埋める値</param>
        public ArgumentInvalidException(string methodName, string format, params object[] args)
            : base(methodName, format, args)
        {
        }
    }
}
