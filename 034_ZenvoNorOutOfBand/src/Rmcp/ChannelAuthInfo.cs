/*
 * Parses a channel authentication response of at least eight bytes. The bytes are, in order, the
 * channel number, an auth-type byte handed to AuthType, a status byte, a connection-support byte,
 * a three-byte OEM ID and an aux byte. The status byte is read here for the KG, per-message and
 * user-level flags, and AnonymousLoginStatus reads its low three bits. The KG bit and the
 * connection bits are used only when the auth-type byte has bit 7 set; otherwise only an IPMI 1.5
 * connection is marked enabled. GetConnAuthType then returns one auth type code, chosen from the
 * decoded flags in a fixed order of preference.
 */
using System;

namespace ZenvoNor.OutOfBand.Rmcp
{
    /// <summary>
    /// 特定のチャンネルにおける認証フォーマットの取得
    /// </summary>
    class ChannelAuthInfo
    {
        /// <summary>
        /// status
        /// </summary>
        public enum status:byte
        {
            /// <summary>
            /// 有効
            /// </summary>
            ENABLE  = 0x00,
            /// <summary>
            /// 無効
            /// </summary>
            DISABLE = 0x01,
            /// <summary>
            /// 無視
            /// </summary>
            IGNORE  = 0x02
        }


        /// <summary>
        /// チャンネル番号
        /// </summary>
        public byte channelNumber;
        /// <summary>
        /// IPMI-2.0拡張情報(最初の１バイト目）
        /// </summary>
        public AuthType authType;
        /// <summary>
        /// per message認証のステータス
        /// </summary>
        public status PerMessageAuth;
        /// <summary>
        /// ユーザーレベル認証のステータス
        /// </summary>
        public status UserLevelAuth;
        /// <summary>
        /// 匿名ログインのステータス
        /// </summary>
        public AnonymousLoginStatus anonymouslogin;
        /// <summary>
        /// 認証タイプの拡張に使うキー:IGNOREは0、それ以外は1を使用
        /// </summary>
        public status KGdefault = status.IGNORE;
        /// <summary>
        /// [IPMI-Default認証フォーマットの使用の優先設定]  ＊ビットマップで最大2つのフォーマットが選択可能
        /// IPMI-1.5 プロトコル接続
        /// </summary>
        public status supportIPMI15Conn = status.DISABLE;
        /// <summary>
        /// [IPMI-Default認証フォーマットの使用の優先設定]  ＊ビットマップで最大2つのフォーマットが選択可能
        /// IPMI-2.0 プロトコル接続
        /// </summary>
        public status supportIPMI20Conn = status.DISABLE;
        /// <summary>
        /// [IPMI-Default認証フォーマットの使用の優先設定]  ＊ビットマップで最大2つのフォーマットが選択可能
        /// OEM永久ID
        /// </summary>
        byte[] oemID = new byte[3];
        /// <summary>
        /// OEM-Aux Data == 0
        /// </summary>
        byte oemAuxData;

        /// <summary>
        /// データ配列からこのクラスを生成する
        /// </summary>
        /// <param name="data"></param>
        public ChannelAuthInfo(byte[] data)
        {
            this.channelNumber = data[0];
            this.authType = new AuthType(data[1]);
            // The literal 0 here converts to AuthType.support.NO. Without the extension bit, only
            // IPMI 1.5 connections are marked enabled and KGdefault stays IGNORE.
            if (authType.IPMI20Extend == 0)
            {
                supportIPMI15Conn = status.ENABLE;
            }

            if (authType.IPMI20Extend == AuthType.support.YES)
            {
                //bit5 0=KGdefault bit == 1 1=KGdefault bit == 0
                if ((data[2] & 0x20) == 0x20)
                {
                    KGdefault = status.DISABLE;
                }
                else
                {
                    KGdefault = status.ENABLE;                    
                }
              
            }
            //bit 4、per message認証0=enable 1=disable
            if ((data[2] & 0x10) == 0x10)
            {
                // PerMessageAuth and UserLevelAuth start as ENABLE, the enum's zero value, so only
                // a set bit changes them.
                PerMessageAuth = status.DISABLE;
            }

            //bit3 ユーザーレベル認証 0=enable 1=disable
            if ((data[2] & 0x08) == 0x08)
            {
                UserLevelAuth = status.DISABLE;
            }

            // AnonymousLoginStatus reads bits 0 to 2 of the same byte, which do not overlap bits 3
            // to 5 read above.
            this.anonymouslogin = new AnonymousLoginStatus(data[2]);
            
            // data[3] is read only in this branch, but the OEM copy below still needs all eight
            // bytes.
            if (authType.IPMI20Extend == AuthType.support.YES)
            {
                //bit 0 IPMI-1.5 接続サポート 0=使用不可 1=使用可
                if ((data[3] & 0x01) == 0x01)
                {
                    supportIPMI15Conn = status.ENABLE;
                }
                //bit 1 IPMI-2.0 接続サポート 0=使用不可 1=使用可
                if ((data[3] & 0x02) == 0x02)
                {
                    supportIPMI20Conn = status.ENABLE;
                }
            }
            // Bytes 4 to 6 go to oemID and byte 7 goes to oemAuxData, so data shorter than eight
            // bytes throws here even when all the earlier reads succeed.
            Array.Copy(data, 4, this.oemID, 0, 3);
            this.oemAuxData = data[7];

            
        }

        /// <summary>
        /// 使用する認証フォーマットを返却する
        /// </summary>
        /// <returns></returns>
        public byte GetConnAuthType()
        {
            // The order of preference is MD5 (2), then straight password/key (4), then none (0).
            // For example, auth byte 0x15 supports all three and returns 2. MD2 and OEM
            // proprietary are never chosen.
            if (this.authType.ipmi15MD5 == AuthType.support.YES)
            {
                // MD5
                return 2;
            }
            if (this.authType.ipmi15straightPasswd == AuthType.support.YES)
            {
                // ストレートパスワード/キー
                return 4;
            }
            if (this.authType.ipmiNONE == AuthType.support.YES)
            {
                // NONE
                return 0;
            }
            // Reached when none of the three preferred types is supported, for example an auth
            // byte of 0x02 that offers only MD2.
            throw new IpmiAnalyzeMessageException(new IpmiDetailException(9));
        }
    }
}
