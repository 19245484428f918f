namespace ZenvoNor.ConfigurationManagement.Adapter.MachineAccessHistoryTableAdapters {
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    /// <summary>
    /// The typed-adapter frame of TBL_MachineAccessHistory that the other parts of this class use:
    /// the data adapter with its table mapping, the connection, the command collection filled by
    /// InitCommandCollection, the query indices from 10 on, and the delete queries 1 to 3.
    /// </summary>
    internal partial class TBL_MachineAccessHistoryTableAdapter {
        private const int QueryIndex_InsertAndGetId = 10;
        private const int QueryIndex_UpdateById = 11;
        private const int QueryIndex_GetMaxRevisionByMachineId = 12;
        private const int QueryIndex_GetGathered = 13;
        private const int QueryIndex_GetNotGathered = 14;
        private const int QueryIndex_GetGatheredByMachineId = 15;
        private const int QueryIndex_GetNotGatheredByMachineId = 16;
        private const int QueryIndex_GetCharged = 17;
        private const int QueryIndex_GetNotCharged = 18;
        private const int QueryIndex_GetNotChargedByMachineId = 19;
        private const int QueryIndex_GetNoMachine = 20;
        private const int QueryIndex_GetDataByNotAvailableMachine = 21;
        private const int QueryIndex_GetDataByNotCharged = 22;
        private const int QueryIndex_GetNoMachineByUuid = 23;

        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool disposed;

        public TBL_MachineAccessHistoryTableAdapter() {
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
            mapping.DataSetTable = "TBL_MachineAccessHistory";
            this._adapter.TableMappings.Add(mapping);
        }

        private void InitConnection() {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }

        public virtual int DeleteById(System.Guid Identifier) {
            SqlCommand command = this.CommandCollection[1];
            command.Parameters[0].Value = Identifier;
            return command.ExecuteNonQuery();
        }

        public virtual int DeleteByMachineId(System.Guid MachineId) {
            SqlCommand command = this.CommandCollection[2];
            command.Parameters[0].Value = MachineId;
            return command.ExecuteNonQuery();
        }

        public virtual int DeleteByNotAvailableMachine() {
            return this.CommandCollection[3].ExecuteNonQuery();
        }
    }
}
