namespace ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupTableAdapters {
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    /// <summary>
    /// The typed-adapter frame of TBL_PhysicalGroup that the other parts of this class use: the data
    /// adapter with its table mapping, the connection, the command collection filled by
    /// InitCommandCollection, and the query indices from 10 on in the order InitCommandCollection
    /// builds them (commands 0 to 9 are named by number).
    /// </summary>
    internal partial class TBL_PhysicalGroupTableAdapter {
        private const int QueryIndex_GetDataByPhysicalGroupId = 10;
        private const int QueryIndex_GetDataByPhysicalGroupIdAndType = 11;
        private const int QueryIndex_GetDataByReverse = 12;
        private const int QueryIndex_GetDataByReverseWithType = 13;
        private const int QueryIndex_GetDataByServerGroupIdAndType = 14;
        private const int QueryIndex_GetDataBySmartGroupPath = 15;
        private const int QueryIndex_GetDataByTargetId = 16;
        private const int QueryIndex_GetDataByTargetIdWithType = 17;
        private const int QueryIndex_GetDataByTopId = 18;
        private const int QueryIndex_GetDataByType = 19;
        private const int QueryIndex_GetDataByVirtualNetworkScope = 20;
        private const int QueryIndex_GetNameByPhysicalGroupType = 21;
        private const int QueryIndex_InsertAndGetId = 22;
        private const int QueryIndex_ScalarByPhysicalGroupTypeAndName = 23;
        private const int QueryIndex_ScalarGroupIdByPath = 24;
        private const int QueryIndex_ScalarGroupTypeForSmartGroup = 25;
        private const int QueryIndex_ScalarParentGroupId = 26;
        private const int QueryIndex_ScalarSameNameCountInParent = 27;
        private const int QueryIndex_UpdateById = 28;
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;

        public TBL_PhysicalGroupTableAdapter() {
        }

        private SqlDataAdapter Adapter {
            get {
                if (this._adapter == null) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        internal SqlConnection Connection {
            get {
                if (this._connection == null) {
                    this.InitConnection();
                }
                return this._connection;
            }
        }

        protected SqlCommand[] CommandCollection {
            get {
                if (this._commandCollection == null) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        private void InitAdapter() {
            this._adapter = new SqlDataAdapter();
            DataTableMapping mapping = new DataTableMapping();
            mapping.SourceTable = "Table";
            mapping.DataSetTable = "TBL_PhysicalGroup";
            this._adapter.TableMappings.Add(mapping);
        }

        private void InitConnection() {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }
    }
}
