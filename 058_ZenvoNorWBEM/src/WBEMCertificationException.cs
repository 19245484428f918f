using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// WBEM の認証の失敗を表す例外クラスです。
    /// </summary>
    [Serializable()]
    public class WBEMCertificationException : WebException, ISerializable
    {
        /// <summary>
        /// <see cref="WBEMCertificationException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="e">
        /// <see cref="System.Net.WebException"/> オブジェクト。
        /// </param>
        public WBEMCertificationException(WebException e)
            : base(e.Message, e, e.Status, e.Response) { }

        /// <summary>
        /// <see cref="WBEMCertificationException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="info">
        /// オブジェクトに関するシリアル化方法を定義する <see cref="System.Runtime.Serialization.ISerializable" /> データが入っている <see cref="System.Runtime.Serialization.SerializationInfo" />。次のものが使用されます。
        /// </param>
        /// <param name="context">
        /// ストリームに関してシリアル化されたソースおよび宛先の情報が入っている <see cref="System.Runtime.Serialization.StreamingContext"/>。
        /// </param>
        protected WBEMCertificationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
