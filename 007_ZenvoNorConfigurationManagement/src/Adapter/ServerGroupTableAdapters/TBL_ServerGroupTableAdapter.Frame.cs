namespace ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters {
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    /// <summary>
    /// The typed-adapter frame of TBL_ServerGroup that the other parts of this class use: the data
    /// adapter with its table mapping, the connection, the command collection filled by
    /// InitCommandCollection, and the query indices from 10 on in the order InitCommandCollection
    /// builds them (commands 0 to 9 are named by number).
    /// </summary>
    internal partial class TBL_ServerGroupTableAdapter {
        private const int QueryIndex_GetDataByPoolMachineId = 10;
        private const int QueryIndex_GetDataByResource = 11;
        private const int QueryIndex_GetDataByResourceId = 12;
        private const int QueryIndex_GetDataByRunningMachineId = 13;
        private const int QueryIndex_GetDataByScenarioId = 14;
        private const int QueryIndex_GetDataByScenarioIdAll = 15;
        private const int QueryIndex_GetDataByServerGroupAll = 16;
        private const int QueryIndex_GetDataByServerGroupAllIdentifier = 17;
        private const int QueryIndex_GetDataBySmartGroupPath = 18;
        private const int QueryIndex_GetDataBySubType = 19;
        private const int QueryIndex_GetDataByTargetId = 20;
        private const int QueryIndex_GetDataByTenantByCustomProfileId = 21;
        private const int QueryIndex_GetDataByTenantByMachineProfileId = 22;
        private const int QueryIndex_GetDataByTenantByNetworkId = 23;
        private const int QueryIndex_GetDataByTenantByScenarioId = 24;
        private const int QueryIndex_GetDataByTenantId = 25;
        private const int QueryIndex_GetDataByTopId = 26;
        private const int QueryIndex_GetDataByTopResourceId = 27;
        private const int QueryIndex_GetDataByType = 28;
        private const int QueryIndex_GetDataByVmModelGroupInParent = 29;
        private const int QueryIndex_GetDefaultModel = 30;
        private const int QueryIndex_GetGroupAllByCategory = 31;
        private const int QueryIndex_GetGroupAllByCategoryAndModelType = 32;
        private const int QueryIndex_GetMonitoringModel = 33;
        private const int QueryIndex_GetTopGroup = 34;
        private const int QueryIndex_GetPoolGroupCountByMachineId = 35;
        private const int QueryIndex_InsertAndGetId = 36;
        private const int QueryIndex_ScalarDpmServerCount = 37;
        private const int QueryIndex_ScalarGroupIdByPath = 38;
        private const int QueryIndex_ScalarGroupInDpmCount = 39;
        private const int QueryIndex_ScalarSameNameCountInParent = 40;
        private const int QueryIndex_UpdateById = 41;
        private const int QueryIndex_UpdateByIdWithoutPassword = 42;
        private const int QueryIndex_UpdateResourceGroupId = 43;
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool disposed;
        // On by default, as the ServerGroup DAO that sets it starts.
        private bool m_OSTypeFlag = true;

        public TBL_ServerGroupTableAdapter() {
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
            mapping.DataSetTable = "TBL_ServerGroup";
            this._adapter.TableMappings.Add(mapping);
        }

        private void InitConnection() {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }
    }
}
