using System;

namespace ZenvoNor
{
    /// <summary>
    /// 診断処理実行時の例外クラス
    /// </summary>
    [Serializable]
    public class DiagException : Exception
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DiagException()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">例外メッセージ</param>
        public DiagException(string message) : base(message)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">例外メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public DiagException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
