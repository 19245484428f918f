using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.NetvisorPro {
    /// <summary>
    /// WBEM例外クラス。
    /// </summary>
    public class WBEMException : Exception{

        /// <summary>
        /// ERROR。
        /// </summary>
        private ERROR error;


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="error">ERROR。</param>
        public WBEMException(ERROR error): base()
        {
            // The server's ERROR element is kept as given, and no message text is built from it.
            // Read DESCRIPTION and CODE through the ERROR property.
            this.error = error;
        }


        /// <summary>
        /// コンストラクタ。
        /// シリアル化用。
        /// </summary>
        /// <param name="info">シリアル化アクセッサ。</param>
        /// <param name="context">ストリームコンテキスト。</param>
        protected WBEMException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }


        /// <summary>
        /// ERROR。
        /// </summary>
        public ERROR ERROR {
            // This is null after deserialization, because the serialization constructor does not
            // restore it.
            get { return this.error; }
        }
    }
}
