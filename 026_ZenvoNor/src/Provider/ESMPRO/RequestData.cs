using System;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// API要求データクラス
    /// </summary>
    public class RequestData
    {
        /// <summary>
        /// HTTPメソッドタイプ
        /// </summary>
        public MethodType MethodType { get; private set; }

        /// <summary>
        /// 送信先Uri
        /// </summary>
        public Uri SendUri { get; private set; }

        /// <summary>
        /// 送信メッセージ
        /// </summary>
        public string BodyMessage { get; set; }

        /// <summary>
        /// セッションID
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// 要求データクラスコンストラクタ
        /// </summary>
        /// <param name="methodType">HTTPメソッド</param>
        /// <param name="sessinId">セッションID</param>
        /// <param name="uri">送信先Uri</param>
        public RequestData(MethodType methodType, string sessinId, Uri uri)
        {
            // BodyMessage starts empty, not null, so it can be sent without a check when no body
            // is set.
            MethodType = methodType;
            SessionId = sessinId;
            SendUri = uri;
            BodyMessage = string.Empty;
        }
    }
}
