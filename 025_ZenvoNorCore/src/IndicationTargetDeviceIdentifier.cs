/*
 * Holds an optional IP address, parsed from text, and an optional node or area model; both default
 * to null.
 */
using ZenvoNor.Model;
using System.Net;

namespace ZenvoNor.Core
{
    /// <summary>
    /// ITargetDeviceIdentifierの実装クラス
    /// </summary>
    internal class IndicationTargetDeviceIdentifier : ITargetDeviceIdentifier
    {
        #region プロパティ
        /// <summary>
        /// IPアドレス
        /// </summary>
        public IPAddress Ip { get; set; }
        /// <summary>
        /// ノードまたはエリアオブジェクト
        /// </summary>
        public ModelBase TargetModel { get; private set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ipaddr">IPアドレス</param>
        /// <param name="node">ノードオブジェクト</param>
        public IndicationTargetDeviceIdentifier(string ipaddr = null, ModelBase node = null)
        {
            this.Ip = null;
            this.TargetModel = node;
            if (ipaddr != null)
            {
                // IPAddress.Parse throws FormatException for text that is not an IP address, so a
                // bad string makes construction fail rather than leaving Ip null.
                this.Ip = IPAddress.Parse(ipaddr);
            }
        }
        /// <summary>
        /// 文字列を返します。
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // An identifier without an address prints as an empty string.
            if (Ip == null)
            {
                return "";
            }
            return Ip.ToString();
        }
    }
}
