/*
 * Defines the exception for WBEM provider errors: it carries an ERROR value, uses that value's
 * ToString() text as its message, and exposes the value through a read-only property.
 */
using System;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// WbemProviderのエラー
    /// </summary>
    [Serializable]
    public class WBEMException : System.Exception
    {
        private ERROR error;

        /// <summary>
        /// WBEMExceptionのインスタンスを初期化する
        /// </summary>
        /// <param name="error">エラー番号</param>
        public WBEMException(ERROR error)
            : base(error.ToString())
        {
            // The base constructor only gets the text form of the value, so the value itself is
            // stored here so that callers can read it back.
            this.error = error;
        }

        /// <summary>
        /// WBEMExceptionのインスタンスを初期化する
        /// </summary>
        /// <param name="info">シリアル化情報</param>
        /// <param name="context">ストリーミングコンテキスト</param>
        protected WBEMException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// エラー番号を取得する。
        /// </summary>
        public ERROR ERROR
        {
            get
            {
                return this.error;
            }
        }
    }
}
