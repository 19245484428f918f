/*
 * Decodes an authentication-type support byte into one flag per bit. Each flag defaults to NO and
 * is set to YES only when its bit is set. Bit 7 marks IPMI 2.0 extended data, and bits 5, 4, 2, 1
 * and 0 mark OEM proprietary, straight password/key, MD5, MD2 and none. Bits 6 and 3 are never
 * read. ChannelAuthInfo builds an instance from its second data byte and uses these flags both to
 * choose a connection auth type and to decide whether it reads the extended bytes.
 */
namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// サポートする認証フォーマットの取得と変換
    /// </summary>
    class AuthType
    {
        /// <summary>
        /// サポートの有無
        /// </summary>
        public enum support : byte
        {
            /// <summary>
            /// サポートしない
            /// </summary>
            NO  = 0x00,
            /// <summary>
            /// サポートする
            /// </summary>
            YES = 0x01
        }

        /// <summary>
        /// IPMI-2.0拡張情報フィールド=有
        /// </summary>
        public support IPMI20Extend;
        /// <summary>
        /// OEM用の認証方式(IPMIv1.5)
        /// </summary>
        public support ipmi15OEMproprietary;
        /// <summary>
        /// ストレートパスワード/キーによる認証フォーマット(IPMIv1.5)
        /// </summary>
        public support ipmi15straightPasswd;
        /// <summary>
        /// MD5による認証フォーマット(IPMIv1.5)
        /// </summary>
        public support ipmi15MD5;
        /// <summary>
        /// MD2による認証フォーマット(IPMIv1.5)
        /// </summary>
        public support ipmi15MD2;
        /// <summary>
        /// NONEによる認証フォーマット(IPMIv1.5))
        /// </summary>
        public support ipmiNONE;

        /// <summary>
        /// byte配列から認証フォーマットの設定を行う
        /// </summary>
        /// <param name="data"></param>
        public AuthType(byte data)
        {
            //bit7 サポートされている=1　されていない=0  IPMI2.0拡張情報
            if ((data & 0x80) == 0x80)
            {
                this.IPMI20Extend = support.YES;
            }

            // Bit 5 marks OEM proprietary; bit 6 is skipped.
            if ((data & 0x20) == 0x20)
            {
                this.ipmi15OEMproprietary = support.YES;
            }

            if ((data & 0x10) == 0x10)
            {
                this.ipmi15straightPasswd = support.YES;
            }

			// Bit 3 is skipped. For example, 0x95 sets IPMI20Extend, ipmi15straightPasswd,
			// ipmi15MD5 and ipmiNONE to YES and leaves the other flags as NO.
			if ((data & 0x04) == 0x04)
			{
				this.ipmi15MD5 = support.YES;
			}
			if ((data & 0x02) == 0x02)
			{
				this.ipmi15MD2 = support.YES;
			}
			if ((data & 0x01) == 0x01)
			{
				this.ipmiNONE = support.YES;
			}
        }
    }
}
