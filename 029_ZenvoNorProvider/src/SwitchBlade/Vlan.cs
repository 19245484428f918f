/*
 * Holds the configuration of one VLAN as a read-only record. The constructor takes twelve values
 * and stores each in its own field, and one getter per field returns it. No value is parsed or
 * checked, so modes, types and addresses remain the raw strings supplied.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>VLAN情報</para>
    /// </summary>
    public class Vlan
    {
        private string name;
        /// <summary>
        /// VLAN ID as an integer; no range is enforced, so zero or negative values are stored as
        /// given.
        /// </summary>
        private int id;
        /// <summary>
        /// The MAC and IP of the virtual router are kept as strings in the caller's format.
        /// </summary>
        private string routerMAC;
        private string ipAddress;
        /// <summary>
        /// Spanning tree mode, VLAN type and PXE boot assist setting are free text, not enums, so
        /// any string is accepted and callers must compare by exact spelling.
        /// </summary>
        private string spanningTreeMode;
        private string vlanType;
        private string subnetAddress;
        private string subnetMask;
        private string pxeBootAssist;
        /// <summary>
        /// Untagged and tagged port lists; the arrays are stored by reference, not copied, so later
        /// changes the caller makes to those arrays show through this object.
        /// </summary>
        private string[] untaggedPorts;
        private string[] taggedPorts;
        /// <summary>
        /// A single port name string, stored as given.
        /// </summary>
        private string redirectPort;

        /// <summary>
        /// <para>コンストラクタ</para>
        /// </summary>
        /// <param name="name">VLAN名</param>
        /// <param name="id">VLAN ID</param>
        /// <param name="routerMAC">仮想ルータMACアドレス</param>
        /// <param name="ipAddress">仮想ルータIPアドレス</param>
        /// <param name="spanningTreeMode">スパニングツリーモード</param>
        /// <param name="vlanType">VLANタイプ</param>
        /// <param name="subnetAddress">IPサブネットアドレス</param>
        /// <param name="subnetMask">IPサブネットマスク</param>
        /// <param name="pxeBootAssist">PXEブートアシスト</param>
        /// <param name="untaggedPorts">非VLANタグポート</param>
        /// <param name="taggedPorts">VLANタグポート</param>
        /// <param name="redirectPort">PXEブートアシストリダイレクトポート</param>
        public Vlan(string name, int id, string routerMAC, string ipAddress, string spanningTreeMode,
            string vlanType, string subnetAddress, string subnetMask, string pxeBootAssist, string[] untaggedPorts, string[] taggedPorts, string redirectPort)
        {
            // These twelve assignments are the only writes to the fields, because no setters
            // exist.
            this.name = name;
            this.id = id;
            this.routerMAC = routerMAC;
            this.ipAddress = ipAddress;
            this.spanningTreeMode = spanningTreeMode;
            this.vlanType = vlanType;
            this.subnetAddress = subnetAddress;
            this.subnetMask = subnetMask;
            this.pxeBootAssist = pxeBootAssist;
            this.untaggedPorts = untaggedPorts;
            this.taggedPorts = taggedPorts;
            this.redirectPort = redirectPort;
        }

        /// <summary>
        /// <para>VLAN名</para>
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// <para>VLAN ID</para>
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// <para>仮想ルータMACアドレス</para>
        /// </summary>
        public string RouterMAC
        {
            get { return routerMAC; }
        }

        /// <summary>
        /// <para>仮想ルータIPアドレス</para>
        /// </summary>
        public string IPAddress
        {
            get { return ipAddress; }
        }

        /// <summary>
        /// <para>スパニングツリーモード</para>
        /// </summary>
        public string SpanningTreeMode
        {
            get { return spanningTreeMode; }
        }

        /// <summary>
        /// <para>VLANタイプ</para>
        /// </summary>
        public string VlanType
        {
            get { return vlanType; }
        }

        /// <summary>
        /// <para>IPサブネットアドレス</para>
        /// </summary>
        public string SubnetAddress
        {
            get { return subnetAddress; }
        }

        /// <summary>
        /// <para>IPサブネットマスク</para>
        /// </summary>
        public string SubnetMask
        {
            get { return subnetMask; }
        }

        /// <summary>
        /// <para>PXEブートアシスト</para>
        /// </summary>
        public string PxeBootAssist
        {
            get { return pxeBootAssist; }
        }

        /// <summary>
        /// <para>非VLANタグポート</para>
        /// </summary>
        public string[] UntaggedPorts
        {
            // Returns the stored array itself, so a caller can change its elements even though the
            // property has no setter; null is returned if null was passed.
            get { return untaggedPorts; }
        }

        /// <summary>
        /// <para>VLANタグポート</para>
        /// </summary>
        public string[] TaggedPorts
        {
            // Same as UntaggedPorts: the internal array is exposed directly.
            get { return taggedPorts; }
        }

        /// <summary>
        /// <para>PXEブートアシストリダイレクトポート</para>
        /// </summary>
        public string RedirectPort
        {
            get { return redirectPort; }
        }
    }
}
