/*
 * Holds the values of an RMCP+ session response as plain public fields: two four-byte identifiers,
 * a privilege level byte and a four-byte SIDM field. The parameterless constructor leaves
 * zero-filled four-byte arrays. The overload stores the caller's arrays by reference and does not
 * check their length, so later changes made by the caller show through here.
 */
namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// RMCP+セッションレスポンス
    /// </summary>
    class ActiveSessionInfo
    {
        /// <summary>
        /// セッションID
        /// </summary>
        public byte[]  sessionID        = new byte[ 4 ];
        /// <summary>
        /// 初期送出シーケンス番号
        /// </summary>
        public byte[]  interSeqNo       = new byte[ 4 ];
        /// <summary>
        /// セッション最大特権レベル
        /// </summary>
        public byte    maxprivilegelevel;
        /// <summary>
        /// セッション認証で使用するSIDM
        /// </summary>
        public byte[]  sessionSecNo     = new byte[ 4 ];

        /// <summary>
        /// 引数なしコンストラクタ
        /// </summary>
        public ActiveSessionInfo()
        {
        }
        /// <summary>
        /// オーバーロードされたコンストラクタ
        /// </summary>
        /// <param name="sID">セッションID</param>
        /// <param name="iSeqNo">初期送信シーケンス番号</param>
        /// <param name="maxlevel">最大特権レベル</param>
        /// <param name="ssNo">セッション認証で使用するSIDM</param>
        public ActiveSessionInfo(byte[] sID, byte[] iSeqNo, byte maxlevel, byte[] ssNo )
        {
            this.sessionID            = sID;
            this.interSeqNo           = iSeqNo;
            this.maxprivilegelevel    = maxlevel;
            this.sessionSecNo         = ssNo;
        }
    }
}
