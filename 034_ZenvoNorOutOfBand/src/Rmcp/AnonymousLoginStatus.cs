/*
 * Decodes the low three bits of one status byte into flags for non-null usernames, null usernames
 * and anonymous login. Every flag starts as DISABLE, the enum's zero value, and the constructor
 * only ever sets ENABLE, so a clear bit leaves its flag disabled. Bits 3 to 7 are ignored.
 * ChannelAuthInfo passes this class the same status byte it reads for its own flags.
 */
namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// 匿名ログインのステータスの判定と取得
    /// </summary>
    class AnonymousLoginStatus
    {
        /// <summary>
        /// サポートの有無
        /// </summary>
        public enum support : byte
        {
            /// <summary>
            /// 無
            /// </summary>
            DISABLE = 0x00,
            /// <summary>
            /// 有
            /// </summary>
            ENABLE = 0x01,
        }

        /// <summary>
        /// non-null username使用可否
        /// </summary>
        public support NonNullName;
        /// <summary>
        /// null username使用可否
        /// </summary>
        public support NullName;
        /// <summary>
        /// anonymou使用可否
        /// </summary>
        public support ANONYMOUS;

        /// <summary>
        /// byte配列からサポートの有無を判定しパラメータをセット
        /// </summary>
        /// <param name="data">サポートの有無情報</param>
        public AnonymousLoginStatus(byte data)
        {
            //bit2 "non-null usernames" 
            if ((data & 0x04) == 0x04)
            {
                // For example, data 0x05 enables NonNullName and ANONYMOUS and leaves NullName as
                // DISABLE.
                this.NonNullName = support.ENABLE;
            }
            //bit1 "null username"
            if ((data & 0x02) == 0x02)
            {
                this.NullName = support.ENABLE;
            }
            //bit0 "anonymons login"
            if ((data & 0x01) == 0x01)
            {
                this.ANONYMOUS = support.ENABLE;
            }

        }
    }
}
