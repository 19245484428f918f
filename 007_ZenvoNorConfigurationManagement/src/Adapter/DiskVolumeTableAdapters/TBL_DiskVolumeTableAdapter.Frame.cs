namespace ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeTableAdapters {
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    /// <summary>
    /// The typed-adapter frame of TBL_DiskVolume that the other parts of this class use: the data
    /// adapter with its table mapping, the connection, the command collection filled by
    /// InitCommandCollection, and the query indices from 10 on in the order InitCommandCollection
    /// builds them (commands 0 to 9 are named by number).
    /// </summary>
    internal partial class TBL_DiskVolumeTableAdapter {
        private const int QueryIndex_GetDataByName = 10;
        private const int QueryIndex_GetDataByNumber = 11;
        private const int QueryIndex_GetDataByParentId = 12;
        private const int QueryIndex_GetDataByUsedRunning = 13;
        private const int QueryIndex_GetDataByVolumeGroupId = 14;
        private const int QueryIndex_GetDataOfStorageVolumeByDatastoreId = 15;
        private const int QueryIndex_GetDataOfStorageVolumeByHbaNoAndLun = 16;
        private const int QueryIndex_GetDataOfStorageVolumeByIpAndMountPoint = 17;
        private const int QueryIndex_GetDataOfStorageVolumeByUniqueId = 18;
        private const int QueryIndex_InsertAndGetId = 19;
        private const int QueryIndex_UpdateById = 20;
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool disposed;

        public TBL_DiskVolumeTableAdapter() {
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
            mapping.DataSetTable = "TBL_DiskVolume";
            this._adapter.TableMappings.Add(mapping);
        }

        private void InitConnection() {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }
    }
}
