/*
 * Represents one MAC address table entry that binds an ID, a port name, a MAC address and an entry
 * type. The constructor stores them as given and the getters expose them read-only.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// <para>MACアドレスリスト情報</para>
    /// </summary>
    public class MacTable
    {
        private int id;
        private string portName;
        /// <summary>
        /// Stored as passed, with no format or case normalization, so string comparisons depend on
        /// the caller's spelling.
        /// </summary>
        private string macAddress;
        private string entryType;

        /// <summary>
        /// <para>コンストラクタ</para>
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="portName">ポート名</param>
        /// <param name="macAddress">MACアドレス</param>
        /// <param name="entryType">エントリー種別</param>
        public MacTable(int id, string portName, string macAddress, string entryType)
        {
            // No argument is checked, so null strings are kept and returned as null.
            this.id = id;
            this.portName = portName;
            this.macAddress = macAddress;
            this.entryType = entryType;
        }

        /// <summary>
        /// <para>ID</para>
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// <para>ポート名</para>
        /// </summary>
        public string PortName
        {
            get { return portName; }
        }

        /// <summary>
        /// <para>MACアドレス</para>
        /// </summary>
        public string MacAddress
        {
            get { return macAddress; }
        }

        /// <summary>
        /// <para>エントリー種別</para>
        /// </summary>
        public string EntryType
        {
            get { return entryType; }
        }        
    }
}
