/*
 * Holds one IP routing entry as an immutable record: the constructor stores its five arguments
 * unchanged and the read-only properties return them. Nothing is validated or parsed, so
 * destination, mask, gateway and address type stay in whatever string form the caller supplied,
 * and null values pass through.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>IPルーティング情報</para>
    /// </summary>
    public class IPRoutingTable
    {
        /// <summary>
        /// Supplied by the caller; no uniqueness or range is enforced here.
        /// </summary>
        private int id;
        private string destinationAdress;
        private string networkMask;
        private string gateway;
        /// <summary>
        /// Kept as a free-form string rather than an enum, so any value is accepted.
        /// </summary>
        private string adressType;

        /// <summary>
        /// <para>コンストラクタ</para>
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="destinationAdress">接続先IPアドレス</param>
        /// <param name="networkMask">ネットワークマスク</param>
        /// <param name="gateway">ゲートウェイ</param>
        /// <param name="adressType">アドレス種別</param>
        public IPRoutingTable(int id, string destinationAdress, string networkMask,
            string gateway, string adressType)
        {
            // The fields are set only here; with no setters the entry cannot change after
            // construction.
            this.id = id;
            this.destinationAdress = destinationAdress;
            this.networkMask = networkMask;
            this.gateway = gateway;
            this.adressType = adressType;
        }

        /// <summary>
        /// <para>ID</para>
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// <para>接続先IPアドレス</para>
        /// </summary>
        public string DestinationAdress
        {
            get { return destinationAdress; }
        }

        /// <summary>
        /// <para>ネットワークマスク</para>
        /// </summary>
        public string NetworkMask
        {
            get { return networkMask; }
        }

        /// <summary>
        /// <para>ゲートウェイ</para>
        /// </summary>
        public string Gateway
        {
            get { return gateway; }
        }

        /// <summary>
        /// <para>アドレス種別</para>
        /// </summary>
        public string AdressType
        {
            get { return adressType; }
        }        
    }
}
