namespace ZenvoNor.ConfigurationManagement.Adapter.PartsTableAdapters {
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using ZenvoNor.Model;

    /// <summary>
    /// The typed-adapter frame of TBL_Parts that the other part of this class uses: the session
    /// constructor, the command collection (commands 0 to 9 by number, the named queries from 10
    /// on), UpdateById, DeleteById and Create. Parts belong to a machine through TBL_MachineRelation,
    /// to a parts group through TBL_PartsGroupRelation, to a disk controller through
    /// TBL_DiskControllerRelation, to a port through TBL_PortRelation and to a NIC team through
    /// TBL_NicTeamingRelation.
    /// </summary>
    internal partial class TBL_PartsTableAdapter {
        private const int QueryIndex_GetDataByPortId = 10;
        private const int QueryIndex_GetDataByRelatedMachineId = 11;
        private const int QueryIndex_GetDataByRelatedMachineIdForGeneral = 12;
        private const int QueryIndex_GetDataByRelatedPartsGroupId = 13;
        private const int QueryIndex_GetDataByRelatedPartsGroupIdForGeneral = 14;
        private const int QueryIndex_GetDataByType = 15;
        private const int QueryIndex_GetDataByTypeAndMachineId = 16;
        private const int QueryIndex_GetDataByTypeAndMachineIdAndLocation = 17;
        private const int QueryIndex_GetDataByTypeAndPartsGroupId = 18;
        private const int QueryIndex_GetDataByUnknownMachineId = 19;
        private const int QueryIndex_GetDataByVirtualNicId = 20;
        private const int QueryIndex_InsertAndGetId = 21;
        private const int QueryIndex_UpdateById = 22;
        private const string Columns = "p.Identifier, p.Uuid, p.Name, p.Description, p.ShareValue, p.Product, p.Version, p.HardwareStatus, p.ManagedStatus, p.Type, p.Spec, p.Location, p.Address, p.ExpandedAddress, p.VirtualFlag, p.Quantity, p.[Limit], p.ConnectedDevice, p.Reservation, p.ManagedSubStatus, p.Disabled";
        private const string ValueColumns = "[Uuid], [Name], [Description], [ShareValue], [Product], [Version], [HardwareStatus], [ManagedStatus], [Type], [Spec], [Location], [Address], [ExpandedAddress], [VirtualFlag], [Quantity], [Limit], [ConnectedDevice], [Reservation], [ManagedSubStatus], [Disabled], [ThreadId], [LastUpdateDate]";
        private SqlDataAdapter _adapter;
        private SqlCommand[] _commandCollection;
        private bool disposed;

        internal TBL_PartsTableAdapter(Transaction session) {
            this.m_Session = session;
            this.m_SortKey = "Name";
            this.SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        private SqlDataAdapter Adapter {
            get {
                if (this._adapter == null) {
                    this._adapter = new SqlDataAdapter();
                    DataTableMapping mapping = new DataTableMapping();
                    mapping.SourceTable = "Table";
                    mapping.DataSetTable = "TBL_Parts";
                    this._adapter.TableMappings.Add(mapping);
                }
                return this._adapter;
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

        private static SqlCommand Query(string sql, params object[] parameters) {
            SqlCommand command = new SqlCommand(sql);
            for (int i = 0; i < parameters.Length; i += 2) {
                command.Parameters.Add((string)parameters[i], (SqlDbType)parameters[i + 1]);
            }
            return command;
        }

        private void InitCommandCollection() {
            const string byMachine = " FROM TBL_Parts AS p INNER JOIN TBL_MachineRelation AS mr ON p.Identifier = mr.TargetId WHERE (mr.MachineId = @Id)";
            const string byGroup = " FROM TBL_Parts AS p INNER JOIN TBL_PartsGroupRelation AS gr ON p.Identifier = gr.TargetId WHERE (gr.PartsGroupId = @Id)";
            string general = " AND EXISTS (SELECT pg.Identifier FROM TBL_PartsGroup AS pg INNER JOIN TBL_PartsGroupRelation AS pgr ON pg.Identifier = pgr.PartsGroupId WHERE (pgr.TargetId = p.Identifier) AND (pg.Type = " + (int)PartsGroupType.General + "))";
            SqlDbType G = SqlDbType.UniqueIdentifier, I = SqlDbType.Int, B = SqlDbType.Bit, S = SqlDbType.NVarChar;
            SqlCommand[] c = new SqlCommand[23];
            c[0] = Query("SELECT " + Columns + " FROM TBL_Parts AS p");
            c[1] = Query("DELETE FROM TBL_Parts WHERE (Identifier = @Identifier)", "@Identifier", G);
            c[2] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE (p.Identifier = @Id)", "@Id", G);
            c[3] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE (p.Address = @Address)", "@Address", S);
            c[4] = Query("SELECT " + Columns + " FROM TBL_Parts AS p INNER JOIN TBL_DiskControllerRelation AS dr ON p.Identifier = dr.TargetId WHERE (dr.DiskControllerId = @Id)", "@Id", G);
            c[5] = Query("SELECT p.Address FROM TBL_Parts AS p WHERE (p.Type = @Type) AND (p.Address IS NOT NULL)", "@Type", I);
            // A machine's parts: those related to it and those of its parts groups (007 PartsGroup.Connect relates a machine to
            // its groups in TBL_PartsGroupRelation, where 053 UpdateMachineSpecSetting puts its parts).
            c[6] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE p.Identifier IN (SELECT mr.TargetId FROM TBL_MachineRelation AS mr WHERE (mr.MachineId = @Id)) " +
                "OR p.Identifier IN (SELECT gr.TargetId FROM TBL_PartsGroupRelation AS gr INNER JOIN TBL_PartsGroupRelation AS mg ON gr.PartsGroupId = mg.PartsGroupId WHERE (mg.TargetId = @Id))", "@Id", G);
            c[7] = Query("SELECT " + Columns + " FROM TBL_Parts AS p INNER JOIN TBL_NicTeamingRelation AS nr ON p.Identifier = nr.RealNicId WHERE (nr.VirtualNicId = @Id)", "@Id", G);
            c[8] = Query("SELECT " + Columns + byGroup, "@Id", G);
            c[9] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE (p.Type = @Type)", "@Type", I);
            c[QueryIndex_GetDataByPortId] = Query("SELECT " + Columns + " FROM TBL_Parts AS p INNER JOIN TBL_PortRelation AS pr ON p.Identifier = pr.TargetId WHERE (pr.PortId = @Id)", "@Id", G);
            c[QueryIndex_GetDataByRelatedMachineId] = Query("SELECT " + Columns + byMachine + " AND (p.Type = @Type) AND (p.VirtualFlag = @VirtualFlag)", "@Id", G, "@Type", I, "@VirtualFlag", B);
            c[QueryIndex_GetDataByRelatedMachineIdForGeneral] = Query("SELECT " + Columns + byMachine + " AND (p.Type = @Type)" + general, "@Id", G, "@Type", I);
            c[QueryIndex_GetDataByRelatedPartsGroupId] = Query("SELECT " + Columns + byGroup + " AND (p.Type = @Type) AND (p.VirtualFlag = @VirtualFlag)", "@Id", G, "@Type", I, "@VirtualFlag", B);
            c[QueryIndex_GetDataByRelatedPartsGroupIdForGeneral] = Query("SELECT " + Columns + byGroup + " AND (p.Type = @Type)" + general, "@Id", G, "@Type", I);
            c[QueryIndex_GetDataByType] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE (p.Type = @Type) AND (p.VirtualFlag = @VirtualFlag)", "@Type", I, "@VirtualFlag", B);
            // A machine's parts of a type: its own and those of its parts groups (053 UpdateMachineSpecSetting writes them there).
            c[QueryIndex_GetDataByTypeAndMachineId] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE (p.Type = @Type) AND (p.Identifier IN (SELECT mr.TargetId FROM TBL_MachineRelation AS mr WHERE (mr.MachineId = @Id)) " +
                "OR p.Identifier IN (SELECT gr.TargetId FROM TBL_PartsGroupRelation AS gr INNER JOIN TBL_PartsGroupRelation AS mgr ON gr.PartsGroupId = mgr.PartsGroupId WHERE (mgr.TargetId = @Id)))", "@Id", G, "@Type", I);
            c[QueryIndex_GetDataByTypeAndMachineIdAndLocation] = Query("SELECT TOP 1 p.Address" + byMachine + " AND (p.Type = @Type) AND (p.Location IN (@Location, @ExpandedLocation)) ORDER BY p.Location", "@Id", G, "@Type", I, "@Location", S, "@ExpandedLocation", S);
            c[QueryIndex_GetDataByTypeAndPartsGroupId] = Query("SELECT " + Columns + byGroup + " AND (p.Type = @Type)", "@Id", G, "@Type", I);
            // The parts of a machine and, when @All is 1, the parts of its parts groups too.
            c[QueryIndex_GetDataByUnknownMachineId] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE p.Identifier IN (SELECT mr.TargetId FROM TBL_MachineRelation AS mr WHERE (mr.MachineId = @Id)) " +
                "OR ((@All = 1) AND p.Identifier IN (SELECT gr.TargetId FROM TBL_PartsGroupRelation AS gr INNER JOIN TBL_MachineRelation AS mr2 ON gr.PartsGroupId = mr2.TargetId WHERE (mr2.MachineId = @Id)))", "@Id", G, "@All", I);
            c[QueryIndex_GetDataByVirtualNicId] = Query("SELECT " + Columns + " FROM TBL_Parts AS p WHERE (p.Identifier = @Id)", "@Id", G);
            c[QueryIndex_InsertAndGetId] = Query("INSERT INTO [TBL_Parts] (" + ValueColumns + ") OUTPUT Inserted.Identifier VALUES (@Uuid, @Name, @Description, @ShareValue, @Product, @Version, @HardwareStatus, @ManagedStatus, @Type, @Spec, @Location, @Address, @ExpandedAddress, @VirtualFlag, @Quantity, @Limit, @ConnectedDevice, @Reservation, @ManagedSubStatus, @Disabled, @ThreadId, @LastUpdateDate)");
            c[QueryIndex_UpdateById] = Query("UPDATE [TBL_Parts] SET [Uuid] = @Uuid, [Name] = @Name, [Description] = @Description, [ShareValue] = @ShareValue, [Product] = @Product, [Version] = @Version, [HardwareStatus] = @HardwareStatus, [ManagedStatus] = @ManagedStatus, [Type] = @Type, [Spec] = @Spec, [Location] = @Location, [Address] = @Address, [ExpandedAddress] = @ExpandedAddress, [VirtualFlag] = @VirtualFlag, [Quantity] = @Quantity, [Limit] = @Limit, [ConnectedDevice] = @ConnectedDevice, [Reservation] = @Reservation, [ManagedSubStatus] = @ManagedSubStatus, [Disabled] = @Disabled, [ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate WHERE ([Identifier] = @Identifier)");
            foreach (int i in new int[] { QueryIndex_InsertAndGetId, QueryIndex_UpdateById }) {
                c[i].Parameters.Add("@Uuid", G); c[i].Parameters.Add("@Name", S); c[i].Parameters.Add("@Description", S);
                c[i].Parameters.Add("@ShareValue", S); c[i].Parameters.Add("@Product", S); c[i].Parameters.Add("@Version", S);
                c[i].Parameters.Add("@HardwareStatus", I); c[i].Parameters.Add("@ManagedStatus", I); c[i].Parameters.Add("@Type", I);
                c[i].Parameters.Add("@Spec", I); c[i].Parameters.Add("@Location", S); c[i].Parameters.Add("@Address", S);
                c[i].Parameters.Add("@ExpandedAddress", S); c[i].Parameters.Add("@VirtualFlag", B); c[i].Parameters.Add("@Quantity", I);
                c[i].Parameters.Add("@Limit", I); c[i].Parameters.Add("@ConnectedDevice", S); c[i].Parameters.Add("@Reservation", I);
                c[i].Parameters.Add("@ManagedSubStatus", I); c[i].Parameters.Add("@Disabled", B); c[i].Parameters.Add("@ThreadId", S);
                c[i].Parameters.Add("@LastUpdateDate", SqlDbType.DateTime);
            }
            c[QueryIndex_UpdateById].Parameters.Add("@Identifier", G);
            this._commandCollection = c;
        }

        protected override void Dispose(bool disposing) {
            if (!this.disposed) {
                this.DisposeTableAdapter(this.Adapter, null, this.CommandCollection);
                base.Dispose(disposing);
                this.disposed = true;
            }
        }

        private static void SetValues(SqlCommand command, object[] values) {
            for (int i = 0; i < values.Length; i++) {
                command.Parameters[i].Value = values[i] ?? DBNull.Value;
            }
        }

        public virtual int UpdateById(Guid Uuid, string Name, string Description, string ShareValue, string Product, string Version, int HardwareStatus, int ManagedStatus, int Type, int Spec, string Location, string Address, string ExpandedAddress, bool VirtualFlag, int Quantity, int Limit, string ConnectedDevice, int Reservation, int ManagedSubStatus, bool Disabled, string ThreadId, DateTime LastUpdateDate, Guid Identifier) {
            SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            SetValues(command, new object[] { Uuid, Name, Description, ShareValue, Product, Version, HardwareStatus, ManagedStatus, Type, Spec, Location, Address, ExpandedAddress, VirtualFlag, Quantity, Limit, ConnectedDevice, Reservation, ManagedSubStatus, Disabled, ThreadId, LastUpdateDate, Identifier });
            return command.ExecuteNonQuery();
        }

        public virtual int DeleteById(Guid Identifier) {
            SqlCommand command = this.CommandCollection[1];
            command.Parameters[0].Value = Identifier;
            return command.ExecuteNonQuery();
        }

        public int Create(Parts model) {
            SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            SetValues(command, new object[] { model.Uuid, model.Name, model.Description, model.ShareValue, model.Product, model.Version, (int)model.HardwareStatus, (int)model.ManagedStatus, (int)model.Type, model.Spec, model.Location, model.Address, model.ExpandedAddress, model.VirtualFlag, model.Quantity, model.Limit, model.ConnectedDevice, model.Reservation, (int)model.ManagedSubStatus, model.Disabled, Utility.GetThreadID(), DateTime.Now });
            model.Identifier = (Guid)command.ExecuteScalar();
            return 1;
        }
    }
}
