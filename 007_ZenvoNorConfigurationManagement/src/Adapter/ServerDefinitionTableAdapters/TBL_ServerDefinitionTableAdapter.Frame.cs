namespace ZenvoNor.ConfigurationManagement.Adapter.ServerDefinitionTableAdapters {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;

    /// <summary>
    /// The typed-adapter frame of TBL_ServerDefinition that the other parts of this class use: the
    /// data adapter with its table mapping, the connection, the command collection (commands 0 to 9
    /// by number, the named queries from 10 on, each with its parameters in the order the callers
    /// fill them) and the optimistic Update that the generated overload forwards to.
    /// </summary>
    internal partial class TBL_ServerDefinitionTableAdapter {
        private const int QueryIndex_GetDataByPhysicalAndLogicalMachineId = 10;
        private const int QueryIndex_GetDataByRestrictionGroupId = 11;
        private const int QueryIndex_GetDataByScenarioId = 12;
        private const int QueryIndex_GetDataByScenarioIdAll = 13;
        private const int QueryIndex_GetDataByServerGroupId = 14;
        private const int QueryIndex_GetDataByUnusedServerGroupId = 15;
        private const int QueryIndex_GetDataByUsedFlag = 16;
        private const int QueryIndex_InsertAndGetId = 17;
        private const int QueryIndex_UpdateById = 18;
        private const int QueryIndex_UpdateByIdWithoutPassword = 19;
        private const string Columns = "sd.Identifier, sd.OwnerGroupId, sd.RunningGroupId, sd.DedicatedGroupId, sd.MachineId, sd.HostName, sd.OperatingSystem, sd.ProductKey, sd.UsedFlag, sd.Account, sd.Password, sd.Priority, sd.TimezoneCustomCode, sd.Description, sd.RequestType, sd.PendingRequestType, sd.RequestStatus, sd.PendingRequestStatus, sd.AutoAssignFlag, sd.OptimizedPlacementFlag";
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool disposed;

        public TBL_ServerDefinitionTableAdapter() {
        }

        private SqlDataAdapter Adapter {
            get {
                if (this._adapter == null) {
                    this._adapter = new SqlDataAdapter();
                    DataTableMapping mapping = new DataTableMapping();
                    mapping.SourceTable = "Table";
                    mapping.DataSetTable = "TBL_ServerDefinition";
                    this._adapter.TableMappings.Add(mapping);
                }
                return this._adapter;
            }
        }

        internal SqlConnection Connection {
            get {
                if (this._connection == null) {
                    this._connection = new SqlConnection();
                    this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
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

        private SqlCommand Query(string sql, params object[] parameters) {
            SqlCommand command = new SqlCommand(sql, this.Connection);
            for (int i = 0; i < parameters.Length; i += 2) {
                command.Parameters.Add((string)parameters[i], (SqlDbType)parameters[i + 1]);
            }
            return command;
        }

        private static readonly object[] ValueParameters = {
            "@OwnerGroupId", SqlDbType.UniqueIdentifier, "@RunningGroupId", SqlDbType.UniqueIdentifier, "@DedicatedGroupId", SqlDbType.UniqueIdentifier,
            "@MachineId", SqlDbType.UniqueIdentifier, "@HostName", SqlDbType.NVarChar, "@OperatingSystem", SqlDbType.Int, "@ProductKey", SqlDbType.NVarChar,
            "@UsedFlag", SqlDbType.Bit, "@Account", SqlDbType.NVarChar, "@Password", SqlDbType.NVarChar, "@Priority", SqlDbType.Int,
            "@TimezoneCustomCode", SqlDbType.NVarChar, "@Description", SqlDbType.NVarChar, "@RequestType", SqlDbType.Int, "@PendingRequestType", SqlDbType.Int,
            "@RequestStatus", SqlDbType.Int, "@PendingRequestStatus", SqlDbType.Int, "@AutoAssignFlag", SqlDbType.Bit, "@OptimizedPlacementFlag", SqlDbType.Int,
            "@ThreadId", SqlDbType.NVarChar, "@LastUpdateDate", SqlDbType.DateTime };

        private void AddValueParameters(SqlCommand command, bool password) {
            for (int i = 0; i < ValueParameters.Length; i += 2) {
                if (password || (string)ValueParameters[i] != "@Password") {
                    command.Parameters.Add((string)ValueParameters[i], (SqlDbType)ValueParameters[i + 1]);
                }
            }
        }

        private void InitCommandCollection() {
            SqlDbType G = SqlDbType.UniqueIdentifier, I = SqlDbType.Int, S = SqlDbType.NVarChar, B = SqlDbType.Bit;
            const string from = " FROM TBL_ServerDefinition AS sd";
            SqlCommand[] c = new SqlCommand[20];
            c[0] = Query("SELECT " + Columns + from);
            c[1] = Query("DELETE FROM TBL_ServerDefinition WHERE (Identifier = @Identifier)", "@Identifier", G);
            // Definitions that consume from the pools of a resource pool compound.
            c[2] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT rcr.TargetId FROM TBL_ResourceConsumptionRelation AS rcr INNER JOIN TBL_ResourcePool AS rp ON rcr.ResourcePoolId = rp.Identifier WHERE (rp.ResourcePoolCompoundId = @Id))", "@Id", G);
            c[3] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT dvr.TargetId FROM TBL_DiskVolumeRelation AS dvr WHERE (dvr.DiskVolumeId = @Id))", "@Id", G);
            // Definitions whose running machine is connected to the disk volume.
            c[4] = Query("SELECT " + Columns + from + " WHERE (sd.UsedFlag = @UsedFlag) AND sd.MachineId IN (SELECT dvr.TargetId FROM TBL_DiskVolumeRelation AS dvr WHERE (dvr.DiskVolumeId = @Id))", "@Id", G, "@UsedFlag", B);
            c[4].Parameters[1].Value = true;
            c[5] = Query("SELECT " + Columns + from + " WHERE (sd.OwnerGroupId = @Id) AND (sd.HostName = @HostName)", "@Id", G, "@HostName", S);
            c[6] = Query("SELECT " + Columns + from + " WHERE (sd.Identifier = @Id)", "@Id", G);
            c[7] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT ipd.ServerDefinitionId FROM TBL_IpAddressDefinition AS ipd WHERE (ipd.IpAddressPoolId = @Id))", "@Id", G);
            c[8] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT lbr.TargetId FROM TBL_LoadBalancerGroupRelation AS lbr WHERE (lbr.LoadBalancerGroupId = @Id))", "@Id", G);
            c[9] = Query("SELECT " + Columns + from + " WHERE (sd.MachineId = @Id)", "@Id", G);
            c[QueryIndex_GetDataByPhysicalAndLogicalMachineId] = Query("SELECT " + Columns + from + " WHERE sd.MachineId IN (SELECT lmr.LogicalMachineId FROM TBL_LogicalMachineRelation AS lmr WHERE (lmr.PhysicalMachineId = @Id))", "@Id", G);
            c[QueryIndex_GetDataByRestrictionGroupId] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT rgr.TargetId FROM TBL_RestrictionGroupRelation AS rgr WHERE (rgr.RestrictionGroupId = @Id))", "@Id", G);
            c[QueryIndex_GetDataByScenarioId] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT sr.TargetId FROM TBL_ScenarioRelation AS sr WHERE (sr.ScenarioId = @Id) AND (sr.ScenarioPoint = @ScenarioPoint))", "@Id", G, "@ScenarioPoint", I);
            c[QueryIndex_GetDataByScenarioIdAll] = Query("SELECT " + Columns + from + " WHERE sd.Identifier IN (SELECT sr.TargetId FROM TBL_ScenarioRelation AS sr WHERE (sr.ScenarioId = @Id))", "@Id", G);
            c[QueryIndex_GetDataByServerGroupId] = Query("SELECT " + Columns + from + " WHERE (sd.OwnerGroupId = @Id)", "@Id", G);
            c[QueryIndex_GetDataByUnusedServerGroupId] = Query("SELECT " + Columns + from + " WHERE (sd.OwnerGroupId = @Id) AND (sd.UsedFlag = @UsedFlag)", "@Id", G, "@UsedFlag", B);
            c[QueryIndex_GetDataByUnusedServerGroupId].Parameters[1].Value = false;
            c[QueryIndex_GetDataByUsedFlag] = Query("SELECT " + Columns + from + " WHERE (sd.UsedFlag = @UsedFlag)", "@UsedFlag", B);
            const string columns = "[OwnerGroupId], [RunningGroupId], [DedicatedGroupId], [MachineId], [HostName], [OperatingSystem], [ProductKey], [UsedFlag], [Account], [Password], [Priority], [TimezoneCustomCode], [Description], [RequestType], [PendingRequestType], [RequestStatus], [PendingRequestStatus], [AutoAssignFlag], [OptimizedPlacementFlag], [ThreadId], [LastUpdateDate]";
            c[QueryIndex_InsertAndGetId] = Query("INSERT INTO [TBL_ServerDefinition] (" + columns + ") OUTPUT Inserted.Identifier VALUES (@OwnerGroupId, @RunningGroupId, @DedicatedGroupId, @MachineId, @HostName, @OperatingSystem, @ProductKey, @UsedFlag, @Account, @Password, @Priority, @TimezoneCustomCode, @Description, @RequestType, @PendingRequestType, @RequestStatus, @PendingRequestStatus, @AutoAssignFlag, @OptimizedPlacementFlag, @ThreadId, @LastUpdateDate)");
            AddValueParameters(c[QueryIndex_InsertAndGetId], true);
            const string set = "[OwnerGroupId] = @OwnerGroupId, [RunningGroupId] = @RunningGroupId, [DedicatedGroupId] = @DedicatedGroupId, [MachineId] = @MachineId, [HostName] = @HostName, [OperatingSystem] = @OperatingSystem, [ProductKey] = @ProductKey, [UsedFlag] = @UsedFlag, [Account] = @Account, {0}[Priority] = @Priority, [TimezoneCustomCode] = @TimezoneCustomCode, [Description] = @Description, [RequestType] = @RequestType, [PendingRequestType] = @PendingRequestType, [RequestStatus] = @RequestStatus, [PendingRequestStatus] = @PendingRequestStatus, [AutoAssignFlag] = @AutoAssignFlag, [OptimizedPlacementFlag] = @OptimizedPlacementFlag, [ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate";
            c[QueryIndex_UpdateById] = Query("UPDATE [TBL_ServerDefinition] SET " + string.Format(set, "[Password] = @Password, ") + " WHERE ([Identifier] = @Identifier)", "@Identifier", G);
            AddValueParameters(c[QueryIndex_UpdateById], true);
            c[QueryIndex_UpdateByIdWithoutPassword] = Query("UPDATE [TBL_ServerDefinition] SET " + string.Format(set, "") + " WHERE ([Identifier] = @Identifier)");
            AddValueParameters(c[QueryIndex_UpdateByIdWithoutPassword], false);
            c[QueryIndex_UpdateByIdWithoutPassword].Parameters.Add("@Identifier", G);
            this._commandCollection = c;
        }

        /// <summary>
        /// Writes the values to the row of the original key. The other original values are not
        /// compared: the row is found by its key alone.
        /// </summary>
        public virtual int Update(Guid Identifier, Guid? OwnerGroupId, Guid? RunningGroupId, Guid? DedicatedGroupId, Guid? MachineId, string HostName, int OperatingSystem, string ProductKey, bool UsedFlag, string Account, string Password, int? Priority, string TimezoneCustomCode, string Description, int? RequestType, int? PendingRequestType, int? RequestStatus, int? PendingRequestStatus, bool? AutoAssignFlag, int? OptimizedPlacementFlag, string ThreadId, DateTime? LastUpdateDate,
            Guid Original_Identifier, Guid? Original_OwnerGroupId, Guid? Original_RunningGroupId, Guid? Original_DedicatedGroupId, Guid? Original_MachineId, int Original_OperatingSystem, bool Original_UsedFlag, int? Original_Priority, int? Original_RequestType, int? Original_PendingRequestType, int? Original_RequestStatus, int? Original_PendingRequestStatus, bool? Original_AutoAssignFlag, int? Original_OptimizedPlacementFlag, DateTime? Original_LastUpdateDate) {
            return this.UpdateById(Original_Identifier, OwnerGroupId, RunningGroupId, DedicatedGroupId, MachineId, HostName, OperatingSystem, ProductKey, UsedFlag, Account, Password, Priority, TimezoneCustomCode, Description, RequestType, PendingRequestType, RequestStatus, PendingRequestStatus, AutoAssignFlag, OptimizedPlacementFlag, ThreadId, LastUpdateDate);
        }
    }
}
