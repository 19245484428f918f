namespace ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters {
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    /// <summary>
    /// The typed-adapter frame of TBL_Machine that the other parts of this class use: the data
    /// adapter with its table mapping, the connection, the command collection filled by
    /// InitCommandCollection, and the query indices from 10 on (commands 0 to 9 are named by
    /// number): each name takes the command whose parameters its method sets, in the order the
    /// methods stand.
    /// </summary>
    internal partial class TBL_MachineTableAdapter {
        private const int QueryIndex_GetDataByDuplicateId = 10;
        private const int QueryIndex_GetDataByGeneralSwitchId = 11;
        private const int QueryIndex_GetDataByHostName = 12;
        private const int QueryIndex_GetDataById = 13;
        private const int QueryIndex_GetDataByInstalledScenarioId = 14;
        private const int QueryIndex_GetDataByIPAddress = 15;
        private const int QueryIndex_GetDataByLbTypeInNetworkDeviceId = 16;
        private const int QueryIndex_GetDataByLoadBalancerGroupId = 17;
        private const int QueryIndex_GetDataByLocation = 18;
        private const int QueryIndex_GetDataByLogicalMachineId = 19;
        private const int QueryIndex_GetDataByMachineId = 20;
        private const int QueryIndex_GetDataByManagerId = 21;
        private const int QueryIndex_GetDataByMatchIp = 22;
        private const int QueryIndex_GetDataByNetworkDeviceId = 23;
        private const int QueryIndex_GetDataByObjectIdAndTypeMachine = 24;
        private const int QueryIndex_GetDataByParts = 25;
        private const int QueryIndex_GetDataByPartsGroupId = 26;
        private const int QueryIndex_GetDataByPartsId = 27;
        private const int QueryIndex_GetDataByPhysicalGroupAll = 28;
        private const int QueryIndex_GetDataByPhysicalGroupId = 29;
        private const int QueryIndex_GetDataByPhysicalMachineId = 30;
        private const int QueryIndex_GetDataByPoolMachine = 31;
        private const int QueryIndex_GetDataByPoolMachineServeGroupId = 32;
        private const int QueryIndex_GetDataByPoolMachineServeGroupIdManagerType = 33;
        private const int QueryIndex_GetDataByPortId = 34;
        private const int QueryIndex_GetDataByPrimaryMachineId = 35;
        private const int QueryIndex_GetDataByRunningMachine = 36;
        private const int QueryIndex_GetDataByRunningMachineServeGroupId = 37;
        private const int QueryIndex_GetDataByRunningMachineServeGroupIdManagerType = 38;
        private const int QueryIndex_GetDataByScenarioId = 39;
        private const int QueryIndex_GetDataByScenarioIdAll = 40;
        private const int QueryIndex_GetDataByScenarioIdForMasterMachine = 41;
        private const int QueryIndex_GetDataByScenarioImageId = 42;
        private const int QueryIndex_GetDataByScenarioImageIdForReplicaMachine = 43;
        private const int QueryIndex_GetDataByScenarioImageIdForReplicaMachineAll = 44;
        private const int QueryIndex_GetDataBySecondaryMachineId = 45;
        private const int QueryIndex_GetDataByServerGroupIncludeLower = 46;
        private const int QueryIndex_GetDataBySharedPool = 47;
        private const int QueryIndex_GetDataBySharedPoolManagerType = 48;
        private const int QueryIndex_GetDataBySubTypeOff = 49;
        private const int QueryIndex_GetDataBySubTypeOffWithStatus = 50;
        private const int QueryIndex_GetDataBySubTypeOn = 51;
        private const int QueryIndex_GetDataBySubTypeOnWithStatus = 52;
        private const int QueryIndex_GetDataByTypeOff = 53;
        private const int QueryIndex_GetDataByTypeOffWithStatus = 54;
        private const int QueryIndex_GetDataByTypeOffWithStatusInPhysicalGroup = 55;
        private const int QueryIndex_GetDataByTypeOn = 56;
        private const int QueryIndex_GetDataByTypeOnWithStatus = 57;
        private const int QueryIndex_GetDataByTypeOnWithStatusInPhysicalGroup = 58;
        private const int QueryIndex_GetDataByUnitName = 59;
        private const int QueryIndex_GetDataByUuid = 60;
        private const int QueryIndex_GetDataByVM = 61;
        private const int QueryIndex_GetDataByVMServerPartitionId = 62;
        private const int QueryIndex_GetDataByVMServerPartitionIdWithType = 63;
        private const int QueryIndex_GetDataRelatedToServerDefinitionByIpAddress = 64;
        private const int QueryIndex_GetDataRelatedToServerDefinitionByLocation = 65;
        private const int QueryIndex_GetDataRelatedToServerDefinitionByUuid = 66;
        private const int QueryIndex_GetVmWithDeviceVlan = 67;
        private const int QueryIndex_GetRunningMachineCount = 68;
        private const int QueryIndex_InsertAndGetId = 69;
        private const int QueryIndex_UpdateById = 70;
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool disposed;
        // Off by default, as the Machine DAO that sets it starts.
        private bool m_AccessHistoryFlag;

        public TBL_MachineTableAdapter() {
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
            mapping.DataSetTable = "TBL_Machine";
            this._adapter.TableMappings.Add(mapping);
        }

        private void InitConnection() {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }
    }
}
