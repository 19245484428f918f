/*
 * Describes one LAN port as a read-only record of name, VLAN kind and status, set once in the
 * constructor and exposed through getters.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>LANポート情報</para>
    /// </summary>
    public class LANEndPoint
    {
        private string portName;
        /// <summary>
        /// Typed as LANEndPointType, so the port kind is limited to the enum's named values unless
        /// a caller casts another integer to it.
        /// </summary>
        private LANEndPointType portType;
        /// <summary>
        /// Status stays a raw string; no set of states is enforced.
        /// </summary>
        private string portStatus;

        /// <summary>
        /// <para>コンストラクタ</para>
        /// </summary>
        /// <param name="portName">ポート名</param>
        /// <param name="portType">ポート種別</param>
        /// <param name="portStatus">ステータス</param>
        public LANEndPoint(string portName, LANEndPointType portType, string portStatus)
        {
            this.portName = portName;
            this.portType = portType;
            this.portStatus = portStatus;
        }

        /// <summary>
        /// <para>ポート名</para>
        /// </summary>
        public string PortName
        {
            get { return portName; }
        }

        /// <summary>
        /// <para>ポート種別</para>
        /// </summary>
        public LANEndPointType PortType
        {
            get { return portType; }
        }

        /// <summary>
        /// <para>ステータス</para>
        /// </summary>
        public string PortStatus
        {
            get { return portStatus; }
        }
    }
}
