/*
 * Builds every SQL command that reads, counts, inserts, updates or deletes rows of TBL_Machine,
 * and stores them in one SqlCommand array. Each slot is created, bound to the adapter's
 * Connection, given literal SQL text and, where that text has placeholders, declared input
 * parameters with no values. Most slots are SELECT statements that reach machines through relation
 * tables, recursive common table expressions or bitwise filters. Slot 1 deletes a row, slot 69
 * inserts one and returns its new Identifier, and slot 70 rewrites every column of a row found by
 * Identifier. Nothing runs here, so each parameter must get a value before its slot executes.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_MachineTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Machine>, IElementTableAdapter<ZenvoNor.Model.Machine>, ITableAdapter<ZenvoNor.Model.Machine> {
        /// <summary>
        /// With Just My Code enabled, the debugger treats this method as non-user code and steps
        /// over it, so stopping inside it needs an explicit breakpoint or a debugger setting
        /// change.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection() {
            // The length fixes the valid slots at 0 through 70, and every one of them is filled
            // below. A new command needs a larger length first, because assigning slot 71 into
            // this array throws IndexOutOfRangeException.
            this._commandCollection = new global::System.Data.SqlClient.SqlCommand[71];
            this._commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
            // Every slot shares this one connection object. While a data reader from one command
            // is open, another command on the same connection can only run if the connection
            // allows several active result sets. Otherwise the reader has to be closed first.
            this._commandCollection[0].Connection = this.Connection;
            // Slot 0 reads every row with all 34 machine columns and has no WHERE clause, so its
            // cost grows with the table. Column order here starts with Identifier, while many
            // later slots list the same columns alphabetically or with Identifier in the middle.
            // Code that reads results from several slots should therefore map columns by name
            // rather than by position.
            this._commandCollection[0].CommandText = "SELECT            Identifier, Uuid, ProductName, ProtectFlag, Name, SerialNo, C" +
                "apacity, Location, Number, PreviousGroupId, PreviousDefinitionId, Priority, Execu" +
                "teStatus, ManagedStatus, \r\n                        RunningStatus, HardwareStatus," +
                " PowerStatus, OperatingSystemStatus, DedicatedStatus, MaintenanceStatus, EventPol" +
                "icyStatus, PreviousPoolStatus, SummaryStatus, Description, \r\n                    " +
                "    SubstanceFlag, Type, MachineSubType, Path, ManagedSubStatus, UnitName, Extended" +
                "Uuid, MaintenanceOwner, ThreadId, LastUpdateDate\r\nFROM              TBL_Machine";
            // Text means the string is sent as a batch and run as written, not looked up as a
            // stored procedure name. Every slot in this method uses the same setting.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Slot 1 deletes by Identifier alone and checks no other column, so a row edited since
            // it was read is still removed. When no row has that Identifier, the statement
            // succeeds and reports zero affected rows.
            this._commandCollection[1].CommandText = "DELETE FROM TBL_Machine\r\nWHERE           (Identifier = @Identifier)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // The arguments are, in order: name, type, size, direction, precision 0, scale 0,
            // source column, row version, null mapping off, value null, and three empty XML schema
            // names. Original matters only when a data adapter fills the parameter from a DataRow:
            // it then takes the key as loaded, so a row whose in-memory key was edited still
            // deletes the stored record. SqlClient refuses to run a command while a parameter's
            // Value is null, so the value must be assigned, using DBNull.Value for SQL NULL.
            this._commandCollection[1].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[2] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Slot 2 returns rows whose Name equals the argument. Whether "ABC" matches "abc"
            // depends on the column's collation in the database, not on this code. A NULL Name is
            // never matched, not even by a DBNull argument, because NULL = NULL is not true in
            // SQL.
            this._commandCollection[2].CommandText = @"SELECT            Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, Location, MachineSubType, MaintenanceStatus, ManagedStatus, 
                        ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, ProtectFlag, 
                        RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, Type, UnitName, Uuid, MaintenanceOwner, ThreadId, LastUpdateDate
FROM              TBL_Machine
WHERE             (Name = @Name)";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // The size is Int32.MaxValue, so text of any length is sent without being cut to a
            // declared width. Every NVarChar parameter in this method uses the same size.
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[3] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[3].Connection = this.Connection;
            // Slot 3 first builds ConsumedResourcePools. The anchor takes the
            // TBL_ResourcePoolCompound row whose Identifier is the argument, and each recursive
            // step adds rows whose ParentId is already in the set, which yields that pool and all
            // its descendants. Machines are then joined through TBL_ServerDefinition and
            // TBL_ResourceConsumptionRelation to any pool in the set. Example: pool P has child C
            // and C has child D; the set grows {P}, then {C}, then {D}, and a machine whose
            // definition consumes D is returned. A cycle, or nesting past the server's default
            // limit of 100 recursion levels, makes the statement fail.
            this._commandCollection[3].CommandText = "WITH ConsumedResourcePools(Identifier, ParentId) AS (\r\n SELECT Identifier, Parent" +
                "Id FROM TBL_ResourcePoolCompound AS rpc\r\n  WHERE (Identifier = @Identifier)\r\n" +
                " UNION ALL\r\n  SELECT rpc.Identifier, rpc.ParentId FROM TBL_ResourcePoolCompoun" +
                "d AS rpc \r\n   INNER JOIN ConsumedResourcePools AS parent ON \r\n   rpc.ParentId =" +
                " parent.Identifier)\r\n\r\nSELECT * FROM TBL_Machine AS machine\r\n INNER JOIN TBL_Serv" +
                "erDefinition AS sdef ON machine.Identifier = sdef.MachineId \r\n INNER JOIN TBL_Res" +
                "ourceConsumptionRelation AS relation ON sdef.Identifier = relation.TargetId \r\n I" +
                "NNER JOIN ConsumedResourcePools AS pools ON relation.ResourcePoolId = pools.Identi" +
                "fier\r\n";
            // Because the final select list is *, each row carries the columns of TBL_Machine,
            // TBL_ServerDefinition, TBL_ResourceConsumptionRelation and the CTE together, so names
            // such as Identifier occur more than once. There is no DISTINCT, so a machine whose
            // definition consumes several pools in the set appears once per matching relation.
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            // The source column is empty, so a data adapter never fills this parameter from a
            // DataRow column and it has to be assigned directly. It appears only in the anchor
            // member of the CTE. The recursive member depends on the rows already found, not on
            // this value.
            this._commandCollection[3].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[4].Connection = this.Connection;
            // Slot 4 looks up ExtendedUuid with exactly four OR'ed placeholders, which handles up
            // to four values per run. With fewer values, the spare placeholders still need one:
            // repeating a wanted value leaves the result unchanged, while DBNull matches nothing
            // because ExtendedUuid = NULL is never true. Five or more values need several runs. A
            // row matching two placeholders still comes back once, because each row is tested
            // against the OR as a whole.
            this._commandCollection[4].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus" +
                ", ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSub" +
                "Type, MaintenanceOwner, MaintenanceStatus, ManagedStatus, ManagedSubStatus, Name" +
                ", Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, Previo" +
                "usGroupId, PreviousPoolStatus, Priority, ProductName, ProtectFlag, RunningStatus," +
                " SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL" +
                "_Machine AS machine WHERE (ExtendedUuid = @ExtendedUuid0) OR (ExtendedUuid = @Ext" +
                "endedUuid1) OR (ExtendedUuid = @ExtendedUuid2) OR (ExtendedUuid = @ExtendedUuid3)";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            // All four parameters name ExtendedUuid as their source column, so only the
            // placeholder names @ExtendedUuid0 to @ExtendedUuid3 tell them apart when values are
            // set.
            this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUuid0", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUuid1", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUuid2", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUuid3", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[5].Connection = this.Connection;
            // Slot 5 repeats the four-placeholder lookup of slot 4 on Uuid instead of
            // ExtendedUuid, with the same rules for unused placeholders and for duplicate values.
            this._commandCollection[5].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus" +
                ", ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSub" +
                "Type, MaintenanceOwner, MaintenanceStatus, ManagedStatus, ManagedSubStatus, Name" +
                ", Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, Previo" +
                "usGroupId, PreviousPoolStatus, Priority, ProductName, ProtectFlag, RunningStatus," +
                " SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL" +
                "_Machine AS machine WHERE (Uuid = @Uuid0) OR (Uuid = @Uuid1) OR (Uuid = @Uuid2) O" +
                "R (Uuid = @Uuid3)";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid0", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid1", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid2", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid3", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[6].Connection = this.Connection;
            // Slot 6 adds a bit test to the Uuid lookup: Type & 196608 must be 0, so a row is kept
            // only if its Type shares no bit with that constant. Example: Type 5 gives 5 & 196608
            // = 0 and passes, while any Type that contains one of the constant's bits fails even
            // when its Uuid matches. A NULL Type drops the row too, since the comparison is
            // unknown.
            this._commandCollection[6].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Type & 196608 = 0) AND (Uuid = @Uuid0 OR Uuid = @Uuid1 OR Uuid = @Uuid2 OR Uuid = @Uuid3)";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid0", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid1", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid2", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid3", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[7] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[7].Connection = this.Connection;
            // Slot 7 walks from a disk array to machines. It takes the TBL_DiskVolume rows of the
            // array and their TBL_DiskVolumeRelation rows, whose TargetId is matched to a
            // TBL_DiskControllerRelation.DiskControllerId. That controller relation's TargetId
            // must be in some parts group, and every machine in the same parts group is returned.
            // Two aliases of TBL_PartsGroupRelation make this last hop: one ties the item to its
            // group, the other ties that group to the machine. DISTINCT collapses machines reached
            // through several volumes or controllers.
            this._commandCollection[7].CommandText = "SELECT DISTINCT \r\n    TBL_Machine.*\r\nFROM\r\n    TBL_Machine INNER JOIN\r\n    TB" +
                "L_PartsGroupRelation ON TBL_Machine.Identifier = TBL_PartsGroupRelation.TargetId" +
                " INNER JOIN\r\n    TBL_PartsGroupRelation AS TBL_PartsGroupRelation_1 ON TBL_Pa" +
                "rtsGroupRelation.PartsGroupId = TBL_PartsGroupRelation_1.PartsGroupId INNER JOIN" +
                "\r\n    TBL_DiskControllerRelation ON TBL_PartsGroupRelation_1.TargetId = TBL_Di" +
                "skControllerRelation.TargetId INNER JOIN\r\n    TBL_DiskVolumeRelation ON TBL_Dis" +
                "kControllerRelation.DiskControllerId = TBL_DiskVolumeRelation.TargetId INNER JOIN" +
                "\r\n    TBL_DiskVolume ON TBL_DiskVolume.Identifier = TBL_DiskVolumeRelation.DiskV" +
                "olumeId\r\nWHERE\r\n    (TBL_DiskVolume.DiskArrayId = @DiskArrayId)";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            // The source column DiskArrayId belongs to TBL_DiskVolume, not to the machine table.
            // Like every source column here, it only matters when a data adapter fills parameters
            // from a DataRow.
            this._commandCollection[7].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskArrayId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskArrayId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[8] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[8].Connection = this.Connection;
            this._commandCollection[8].CommandText = @"SELECT DISTINCT 
                        TBL_Machine.Identifier, TBL_Machine.Uuid, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine.SerialNo, TBL_Machine.Capacity, 
                        TBL_Machine.Location, TBL_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, TBL_Machine.Priority, TBL_Machine.ExecuteStatus, 
                        TBL_Machine.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Machine.PowerStatus, TBL_Machine.OperatingSystemStatus, 
                        TBL_Machine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStatus, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, 
                        TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Machine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, 
                        TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate
FROM              TBL_DiskPartition INNER JOIN
                        TBL_DiskVolumeRelation ON TBL_DiskPartition.DiskVolumeId = TBL_DiskVolumeRelation.DiskVolumeId INNER JOIN
                        TBL_DiskControllerRelation ON TBL_DiskVolumeRelation.TargetId = TBL_DiskControllerRelation.DiskControllerId INNER JOIN
                        TBL_Machine INNER JOIN
                        TBL_PartsGroupRelation ON TBL_Machine.Identifier = TBL_PartsGroupRelation.TargetId INNER JOIN
                        TBL_PartsGroupRelation AS TBL_PartsGroupRelation_1 ON TBL_PartsGroupRelation.PartsGroupId = TBL_PartsGroupRelation_1.PartsGroupId ON 
                        TBL_DiskControllerRelation.TargetId = TBL_PartsGroupRelation_1.TargetId
WHERE             (TBL_DiskPartition.Identifier = @DiskPartitionId)";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            // The placeholder is @DiskPartitionId, while its source column is Identifier, and the
            // WHERE clause compares it with TBL_DiskPartition.Identifier.
            this._commandCollection[8].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskPartitionId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[9] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Slot 9 runs slot 8's chain one step later, starting from
            // TBL_DiskVolumeRelation.DiskVolumeId. A volume's machines are therefore found even
            // when the volume has no partition rows.
            this._commandCollection[9].CommandText = @"SELECT DISTINCT 
                        TBL_Machine.Identifier, TBL_Machine.Uuid, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine.SerialNo, TBL_Machine.Capacity, 
                        TBL_Machine.Location, TBL_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, TBL_Machine.Priority, TBL_Machine.ExecuteStatus, 
                        TBL_Machine.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Machine.PowerStatus, TBL_Machine.OperatingSystemStatus, 
                        TBL_Machine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStatus, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, 
                        TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Machine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, 
                        TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate
FROM              TBL_Machine INNER JOIN
                        TBL_PartsGroupRelation ON TBL_Machine.Identifier = TBL_PartsGroupRelation.TargetId INNER JOIN
                        TBL_PartsGroupRelation AS TBL_PartsGroupRelation_1 ON TBL_PartsGroupRelation.PartsGroupId = TBL_PartsGroupRelation_1.PartsGroupId INNER JOIN
                        TBL_DiskControllerRelation ON TBL_PartsGroupRelation_1.TargetId = TBL_DiskControllerRelation.TargetId INNER JOIN
                        TBL_DiskVolumeRelation ON TBL_DiskControllerRelation.DiskControllerId = TBL_DiskVolumeRelation.TargetId
WHERE             (TBL_DiskVolumeRelation.DiskVolumeId = @DiskVolumeId)";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskVolumeId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "DiskVolumeId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[10] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[10].Connection = this.Connection;
            // Slot 10 takes a duplicate's scenarios (through TBL_Scenario.DuplicateId), each
            // scenario's TBL_DeployHistory rows, and the machine each history row names. Any
            // history row qualifies, old or current, unlike slot 14, which keeps only a machine's
            // latest entry. DISTINCT turns many history rows for one machine into one result row.
            this._commandCollection[10].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, \r\n                   " +
                "     TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Mach" +
                "ine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                 " +
                "       TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, " +
                "TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_Duplicate INN" +
                "ER JOIN\r\n                        TBL_Scenario ON TBL_Duplicate.Identifier = TBL_Scena" +
                "rio.DuplicateId INNER JOIN\r\n                        TBL_DeployHistory ON TBL_Scenario." +
                "Identifier = TBL_DeployHistory.ScenarioId INNER JOIN\r\n                        TBL_Ma" +
                "chine ON TBL_DeployHistory.MachineId = TBL_Machine.Identifier\r\nWHERE             (TBL_" +
                "Duplicate.Identifier = @DuplicateId)";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[10].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DuplicateId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[11] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[11].Connection = this.Connection;
            // Slot 11 starts from ports whose ParentId is the given switch. It follows
            // TBL_PortRelation to the parts on those ports, keeps parts whose Type equals the
            // literal '3', and returns every machine sharing a parts group with such a part.
            // PartsGroupRelation_Nic and PartsGroupRelation_Machine are the two sides of that
            // group. TBL_PartsGroup is joined by Identifier, so a relation whose group row is
            // missing drops out.
            this._commandCollection[11].CommandText = "SELECT DISTINCT TBL_Machine.* FROM TBL_DevicePort INNER JOIN TBL_PortRelation ON TBL_DevicePort.Identifier = TBL_PortRelation.PortId " +
                "INNER JOIN TBL_Parts ON TBL_PortRelation.TargetId = TBL_Parts.Identifier " +
                "INNER JOIN TBL_PartsGroupRelation AS PartsGroupRelation_Nic ON TBL_Parts.Identifier = PartsGroupRelation_Nic.TargetId " +
                "INNER JOIN TBL_PartsGroup ON PartsGroupRelation_Nic.PartsGroupId = TBL_PartsGroup.Identifier " +
                "INNER JOIN TBL_PartsGroupRelation AS PartsGroupRelation_Machine ON TBL_PartsGroup.Identifier = PartsGroupRelation_Machine.PartsGroupId " +
                "INNER JOIN TBL_Machine ON PartsGroupRelation_Machine.TargetId = TBL_Machine.Identifier " +
                "WHERE (TBL_Parts.Type = '3') AND (TBL_DevicePort.ParentId = @GeneralSwitchId)";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            // The source column ParentId belongs to TBL_DevicePort, which is the column this
            // placeholder filters.
            this._commandCollection[11].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GeneralSwitchId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ParentId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[12].Connection = this.Connection;
            // Slot 12 matches TBL_ServerDefinition.HostName and returns 35 columns: the 34 machine
            // columns plus HostName, placed between ManagedSubStatus and UnitName. DISTINCT runs
            // over all 35 columns, but the filter fixes HostName, so several definitions with the
            // same host name on one machine collapse to one row. A machine without a server
            // definition is never found here.
            this._commandCollection[12].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, \r\n                   " +
                "     TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Mach" +
                "ine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                 " +
                "       TBL_ServerDefinition.HostName, TBL_Machine.UnitName, TBL_Machine.ExtendedUuid," +
                " TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFR" +
                "OM              TBL_Machine INNER JOIN\r\n                        TBL_ServerDefinition" +
                " ON TBL_Machine.Identifier = TBL_ServerDefinition.MachineId\r\nWHERE             (TBL_S" +
                "erverDefinition.HostName = @hostname)";
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[12].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@hostname", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "HostName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[13] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[13].Connection = this.Connection;
            // Slot 13 reads by Identifier with the full column list. An unknown Identifier gives
            // an empty result, not an error.
            this._commandCollection[13].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Identifier = @Identifier)";
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            // The row version here is Current, while the delete in slot 1 and the update in slot
            // 70 read Identifier from the Original version.
            this._commandCollection[13].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[14] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[14].Connection = this.Connection;
            // Slot 14's CTE InstalledScenario collects the deploy history for the scenario at the
            // given ScenarioPoint, grouped so each (ScenarioId, MachineId, CurrentNumber) appears
            // once. A machine is kept only if one of those CurrentNumber values equals the highest
            // CurrentNumber among all of that machine's history rows, for any scenario. Example:
            // machine M has number 1 for scenario A at point p and number 2 for scenario B. Asking
            // for A at p finds 1, but the maximum is 2, so M is left out; asking for B at its
            // point returns M.
            this._commandCollection[14].CommandText = @"WITH InstalledScenario AS (SELECT            ScenarioId, MachineId, CurrentNumber
                                                FROM              TBL_DeployHistory
                                                WHERE             (ScenarioId = @ScenarioId) AND (ScenarioPoint = @ScenarioPoint)
                                                GROUP BY       ScenarioId, MachineId, CurrentNumber)
    SELECT DISTINCT 
                              Machine.Identifier, Machine.Uuid, Machine.ProductName, Machine.ProtectFlag, Machine.Name, Machine.SerialNo, Machine.Capacity, Machine.Location, Machine.Number, 
                              Machine.PreviousGroupId, Machine.PreviousDefinitionId, Machine.Priority, Machine.ExecuteStatus, Machine.ManagedStatus, Machine.RunningStatus, Machine.HardwareStatus, 
                              Machine.PowerStatus, Machine.OperatingSystemStatus, Machine.DedicatedStatus, Machine.MaintenanceStatus, Machine.EventPolicyStatus, Machine.PreviousPoolStatus, 
                              Machine.SummaryStatus, Machine.Description, Machine.SubstanceFlag, Machine.Type, Machine.MachineSubType, Machine.Path, Machine.ManagedSubStatus, Machine.UnitName, 
                              Machine.ExtendedUuid, Machine.MaintenanceOwner, Machine.ThreadId, Machine.LastUpdateDate
      FROM              TBL_Machine AS Machine INNER JOIN
                              InstalledScenario AS Installed ON Machine.Identifier = Installed.MachineId
      WHERE             (Installed.CurrentNumber IN
                                  (SELECT            MAX(CurrentNumber) AS Expr1
                                     FROM              TBL_DeployHistory AS TBL_DeployHistory_1
                                     WHERE             (MachineId = Installed.MachineId)))";
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            // Both parameters have empty source columns and are set directly. @ScenarioPoint is a
            // 32-bit Int. A machine whose history numbers are all NULL has a NULL maximum and
            // never passes the IN test.
            this._commandCollection[14].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[14].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioPoint", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[15] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[15].Connection = this.Connection;
            // Slot 15 finds machines whose server definition owns a TBL_IpAddressDefinition row
            // with exactly this IpAddress. It appends IpAddress as a 35th column between
            // ManagedSubStatus and UnitName. Slot 64 runs the same lookup without DISTINCT and
            // without the extra column, so there a machine with two definitions holding the
            // address is listed twice.
            this._commandCollection[15].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, \r\n                   " +
                "     TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Mach" +
                "ine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                 " +
                "       TBL_IpAddressDefinition.IpAddress, TBL_Machine.UnitName, TBL_Machine.ExtendedU" +
                "uid, TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, \r\n                        TBL_" +
                "Machine.LastUpdateDate\r\nFROM              TBL_ServerDefinition INNER JOIN\r\n           " +
                "             TBL_IpAddressDefinition ON TBL_ServerDefinition.Identifier = TBL_IpAddr" +
                "essDefinition.ServerDefinitionId INNER JOIN\r\n                        TBL_Machine ON" +
                " TBL_ServerDefinition.MachineId = TBL_Machine.Identifier\r\nWHERE             (TBL_IpAd" +
                "dressDefinition.IpAddress = @ipaddress)";
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[15].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ipaddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "IpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[16] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[16].Connection = this.Connection;
            // Slot 16 takes a network device's TBL_NetworkDeviceRelation rows, whose TargetId is
            // treated as a load balancer group. It then follows that group's
            // TBL_LoadBalancerGroupRelation rows to server definitions and the machines behind
            // them. The nested ON builds the machine, definition and group joins first and then
            // attaches them to the device relation. DISTINCT collapses a machine reached through
            // several groups.
            this._commandCollection[16].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, \r\n                   " +
                "     TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Mach" +
                "ine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                 " +
                "       TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, " +
                "TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_NetworkDeviceR" +
                "elation INNER JOIN\r\n                        TBL_Machine INNER JOIN\r\n                   " +
                "     TBL_ServerDefinition ON TBL_Machine.Identifier = TBL_ServerDefinition.MachineId" +
                " INNER JOIN\r\n                        TBL_LoadBalancerGroupRelation ON TBL_ServerDefini" +
                "tion.Identifier = TBL_LoadBalancerGroupRelation.TargetId ON \r\n                      " +
                "  TBL_NetworkDeviceRelation.TargetId = TBL_LoadBalancerGroupRelation.LoadBalancerGroup" +
                "Id\r\nWHERE             (TBL_NetworkDeviceRelation.NetworkDeviceId = @NetworkDeviceId" +
                ")";
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@NetworkDeviceId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "NetworkDeviceId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[17] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[17].Connection = this.Connection;
            // Slot 17 lists machines whose server definition is a member of the given load
            // balancer group. Without DISTINCT, a machine with two definitions in the group
            // appears twice.
            this._commandCollection[17].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_L" +
                "oadBalancerGroupRelation INNER JOIN TBL_ServerDefinition ON TBL_LoadBalancerGroup" +
                "Relation.TargetId = TBL_ServerDefinition.Identifier INNER JOIN TBL_Machine ON TBL" +
                "_ServerDefinition.MachineId = TBL_Machine.Identifier WHERE (TBL_LoadBalancerGroup" +
                "Relation.LoadBalancerGroupId = @LoadBalancerGroupId)";
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[17].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LoadBalancerGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "LoadBalancerGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[18] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[18].Connection = this.Connection;
            // Slot 18 matches Location exactly. A stored value listing several comma-separated
            // locations matches only when the argument equals the whole string; slot 65 matches
            // single entries inside such lists.
            this._commandCollection[18].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Location = @location)";
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[18].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@location", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Location", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[19] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[19].Connection = this.Connection;
            // Slot 19 returns the physical machines of a logical machine. It joins the machine to
            // TBL_LogicalMachineRelation.PhysicalMachineId and filters on LogicalMachineId; slot
            // 30 runs the other way.
            this._commandCollection[19].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.ExtendedUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdateDate, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOwner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.ManagedSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStatus, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Machine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_Machine INNER JOIN TBL_LogicalMachineRelation ON TBL_Machine.Identifier = TBL_LogicalMachineRelation.PhysicalMachineId WHERE (TBL_LogicalMachineRelation.LogicalMachineId = @LogicalMachineId)";
            this._commandCollection[19].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[19].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LogicalMachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "LogicalMachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[20] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[20].Connection = this.Connection;
            // Slot 20 returns the given machine only if it is in a physical group that a
            // TBL_ManagerRelation row targets and whose manager row exists in TBL_Manager. Without
            // DISTINCT, two managers, or two targeted groups holding the machine, repeat the row
            // once per match. An empty result means no such link exists.
            this._commandCollection[20].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "anagerRelation INNER JOIN TBL_Manager ON TBL_ManagerRelation.ManagerId = TBL_Mana" +
                "ger.Identifier INNER JOIN TBL_Machine INNER JOIN TBL_PhysicalGroupRelation ON TBL_" +
                "Machine.Identifier = TBL_PhysicalGroupRelation.TargetId ON TBL_ManagerRelation.Ta" +
                "rgetId = TBL_PhysicalGroupRelation.PhysicalGroupId WHERE (TBL_Machine.Identifier " +
                "= @MachineId)";
            this._commandCollection[20].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[20].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[21] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[21].Connection = this.Connection;
            // Slot 21 combines two ways a manager reaches machines: machines its relation targets
            // directly, and machines inside a physical group it targets. UNION removes duplicate
            // rows within and across the halves, so a machine linked both ways is listed once.
            // Only one level of grouping is followed; nested groups are not expanded as they are
            // in slot 28.
            this._commandCollection[21].CommandText = "SELECT Machine.* FROM TBL_Machine AS Machine INNER JOIN TBL_ManagerRelation AS " +
                "ManagerR ON Machine.Identifier = ManagerR.TargetId WHERE (ManagerR.ManagerId = @M" +
                "anagerId) UNION SELECT Machine.* FROM TBL_Machine AS Machine INNER JOIN TBL_PhysicalGroupRelation AS PgR ON Machine.Identifier = PgR.TargetId INNER JOIN TBL_ManagerRelation AS ManagerR ON PgR.PhysicalGroupId = ManagerR.TargetId WHERE (ManagerR.ManagerId = @ManagerId)";
            this._commandCollection[21].CommandType = global::System.Data.CommandType.Text;
            // @ManagerId appears in both halves of the UNION but is declared once, and both
            // references read the same value.
            this._commandCollection[21].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagerId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[22] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[22].Connection = this.Connection;
            // Slot 22 matches through machine accounts rather than server definitions.
            // TBL_MachineAccount.Hostname must equal @ipAddress, the account's Type must equal
            // @connectType, and one of the account's TBL_Protocol rows must have the given
            // AccountProtocol. A machine with two qualifying account and protocol pairs appears
            // once per pair.
            this._commandCollection[22].CommandText = "SELECT machine.Capacity, machine.DedicatedStatus, machine.Description, machine.E" +
                "ventPolicyStatus, machine.ExecuteStatus, machine.ExtendedUuid, machine.HardwareSt" +
                "atus, machine.Identifier, machine.LastUpdateDate, machine.Location, machine.Machi" +
                "neSubType, machine.MaintenanceOwner, machine.MaintenanceStatus, machine.ManagedSt" +
                "atus, machine.ManagedSubStatus, machine.Name, machine.Number, machine.OperatingSy" +
                "stemStatus, machine.Path, machine.PowerStatus, machine.PreviousDefinitionId, mach" +
                "ine.PreviousGroupId, machine.PreviousPoolStatus, machine.Priority, machine.Produc" +
                "tName, machine.ProtectFlag, machine.RunningStatus, machine.SerialNo, machine.Subs" +
                "tanceFlag, machine.SummaryStatus, machine.ThreadId, machine.Type, machine.UnitName" +
                ", machine.Uuid FROM TBL_Machine AS machine INNER JOIN TBL_MachineAccount AS ma ON machine.Identifier = ma.ParentId " +
                "INNER JOIN TBL_Protocol AS protocol ON ma.Identifier = protocol.ParentId " +
                "WHERE (ma.Hostname = @ipAddress) AND (ma.Type = @connectType) AND (protocol.AccountProtocol = @accountProtocol) " +
                "ORDER BY ma.Hostname";
            this._commandCollection[22].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[22].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ipAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Hostname", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @connectType and @accountProtocol are 32-bit Int values compared by plain equality,
            // with no bit masking, against the account's Type and the protocol's AccountProtocol.
            this._commandCollection[22].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@connectType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[22].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@accountProtocol", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "AccountProtocol", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[23].Connection = this.Connection;
            this._commandCollection[23].CommandText = @"SELECT DISTINCT 
                        TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Description, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.HardwareStatus, 
                        TBL_Machine.Identifier, TBL_Machine.Location, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Name, TBL_Machine.Number, 
                        TBL_Machine.OperatingSystemStatus, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, 
                        TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.Uuid, 
                        TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_Machine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, TBL_Machine.UnitName, 
                        TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate
FROM              TBL_PartsGroupRelation INNER JOIN
                        TBL_PortRelation INNER JOIN
                        TBL_DeviceVlanRelation AS TBL_DeviceVlanRelation_1 INNER JOIN
                        TBL_DeviceVlanRelation ON TBL_DeviceVlanRelation_1.DeviceVlanId = TBL_DeviceVlanRelation.DeviceVlanId ON TBL_PortRelation.PortId = TBL_DeviceVlanRelation_1.TargetId ON 
                        TBL_PartsGroupRelation.TargetId = TBL_PortRelation.TargetId INNER JOIN
                        TBL_Machine INNER JOIN
                        TBL_PartsGroupRelation AS TBL_PartsGroupRelation_1 ON TBL_Machine.Identifier = TBL_PartsGroupRelation_1.TargetId ON 
                        TBL_PartsGroupRelation.PartsGroupId = TBL_PartsGroupRelation_1.PartsGroupId
WHERE             (TBL_DeviceVlanRelation.TargetId = @NetworkDeviceId)";
            this._commandCollection[23].CommandType = global::System.Data.CommandType.Text;
            // The source column TargetId refers to TBL_DeviceVlanRelation, where the device id is
            // compared.
            this._commandCollection[23].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@NetworkDeviceId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[24] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[24].Connection = this.Connection;
            // Slot 24 returns machines attached to a custom object through
            // TBL_CustomObjectRelation, keeping only relations whose TargetType is the literal 23.
            // Without DISTINCT, several relation rows between the same object and machine give
            // repeated rows.
            this._commandCollection[24].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_CustomObjectRelation ON TBL_Machine.Identifier = TBL_CustomO" +
                "bjectRelation.TargetId WHERE (TBL_CustomObjectRelation.TargetType = 23) AND (TBL_C" +
                "ustomObjectRelation.ObjectId = @ObjectId)";
            this._commandCollection[24].CommandType = global::System.Data.CommandType.Text;
            // The parameter type is Variant, so the value keeps its own base type. How it compares
            // with ObjectId follows the server's rules for that type.
            this._commandCollection[24].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ObjectId", global::System.Data.SqlDbType.Variant, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[25] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[25].Connection = this.Connection;
            // Slot 25 matches a part when either Address or ExpandedAddress equals the argument,
            // then returns machines sharing a parts group with it. Both sides of the OR read the
            // one @Address, and a part holding the value in both columns still counts as one
            // match. DISTINCT also merges machines reached through several matching parts.
            this._commandCollection[25].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Capacity, TBL_Machine.Dedic" +
                "atedStatus, TBL_Machine.Description, TBL_Machine.EventPolicyStatus, TBL_Machine.E" +
                "xecuteStatus, TBL_Machine.HardwareStatus, \r\n                        TBL_Machine.Ide" +
                "ntifier, TBL_Machine.Location, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedS" +
                "tatus, TBL_Machine.Name, TBL_Machine.Number, \r\n                        TBL_Machine" +
                ".OperatingSystemStatus, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId," +
                " TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, \r\n                      " +
                "  TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machin" +
                "e.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.Uuid" +
                ", \r\n                        TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_Machine" +
                ".MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, TBL_Machine.UnitNa" +
                "me, \r\n                        TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner" +
                ", TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_PartsGroupR" +
                "elation AS TBL_PartsGroupRelation_1 INNER JOIN\r\n                        TBL_PartsGro" +
                "upRelation INNER JOIN\r\n                        TBL_Machine ON TBL_PartsGroupRelation.T" +
                "argetId = TBL_Machine.Identifier ON TBL_PartsGroupRelation_1.PartsGroupId = TBL_Part" +
                "sGroupRelation.PartsGroupId INNER JOIN\r\n                        TBL_Parts ON TBL_Part" +
                "sGroupRelation_1.TargetId = TBL_Parts.Identifier\r\nWHERE             (TBL_Parts.Address" +
                " = @Address) OR\r\n                        (TBL_Parts.ExpandedAddress = @Address)";
            this._commandCollection[25].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[25].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Address", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Address", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[26] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[26].Connection = this.Connection;
            // Slot 26 returns direct members of one parts group, with no sibling hop. Passing a
            // part's id instead of a group's id returns nothing here, unlike slots 25, 27 and 34.
            this._commandCollection[26].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_PartsGroupRelation ON TBL_Machine.Identifier = TBL_PartsGrou" +
                "pRelation.TargetId WHERE (TBL_PartsGroupRelation.PartsGroupId = @PartsGroupId)";
            this._commandCollection[26].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[26].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PartsGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PartsGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[27].Connection = this.Connection;
            // Slot 27 takes one part and returns every machine sharing any of its parts groups. A
            // part in two groups contributes the machines of both, and DISTINCT collapses
            // overlaps. If the argument is a machine's own id, that machine is returned as well,
            // because it shares its group with itself.
            this._commandCollection[27].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Capacity, TBL_Machine.Dedic" +
                "atedStatus, TBL_Machine.Description, TBL_Machine.EventPolicyStatus, TBL_Machine.E" +
                "xecuteStatus, TBL_Machine.HardwareStatus, \r\n                        TBL_Machine.Ide" +
                "ntifier, TBL_Machine.Location, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedS" +
                "tatus, TBL_Machine.Name, TBL_Machine.Number, \r\n                        TBL_Machine" +
                ".OperatingSystemStatus, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId," +
                " TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, \r\n                      " +
                "  TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machin" +
                "e.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.Uuid" +
                ", \r\n                        TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_Machine" +
                ".MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, TBL_Machine.UnitNa" +
                "me, \r\n                        TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner" +
                ", TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_PartsGroupR" +
                "elation AS TBL_PartsGroupRelation_1 INNER JOIN\r\n                        TBL_PartsGro" +
                "upRelation INNER JOIN\r\n                        TBL_Machine ON TBL_PartsGroupRelation.T" +
                "argetId = TBL_Machine.Identifier ON TBL_PartsGroupRelation_1.PartsGroupId = TBL_Part" +
                "sGroupRelation.PartsGroupId\r\nWHERE             (TBL_PartsGroupRelation_1.TargetId =" +
                " @PartsId)";
            this._commandCollection[27].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[27].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PartsId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[28].Connection = this.Connection;
            // Slot 28 expands a physical group recursively. The anchor takes every TargetId
            // directly in the group, and each step adds the TargetIds of relations whose
            // PhysicalGroupId is an id already found, which flattens nested groups. Only ids that
            // are machine Identifiers survive the final join. Example: group G holds subgroup S
            // and machine M1, and S holds M2; the anchor gives {S, M1}, the next step gives {M2},
            // and the result is M1 and M2. A cycle, or depth past the default limit of 100, stops
            // the statement with an error.
            this._commandCollection[28].CommandText = @"WITH PhysicalGroupEntries(TargetId) AS (SELECT            TargetId
                                                                       FROM              TBL_PhysicalGroupRelation AS g
                                                                       WHERE             (PhysicalGroupId = @PhysicalGroupId)
                                                                       UNION ALL
                                                                       SELECT            g.TargetId
                                                                       FROM              TBL_PhysicalGroupRelation AS g INNER JOIN
                                                                                               PhysicalGroupEntries AS childs ON g.PhysicalGroupId = childs.TargetId)
    SELECT DISTINCT 
                              m.Identifier, m.Uuid, m.ProductName, m.ProtectFlag, m.Name, m.SerialNo, m.Capacity, m.Location, m.Number, m.PreviousGroupId, m.PreviousDefinitionId, m.Priority, 
                              m.ExecuteStatus, m.ManagedStatus, m.RunningStatus, m.HardwareStatus, m.PowerStatus, m.OperatingSystemStatus, m.DedicatedStatus, m.MaintenanceStatus, 
                              m.EventPolicyStatus, m.PreviousPoolStatus, m.SummaryStatus, m.Description, m.SubstanceFlag, m.Type, m.MachineSubType, m.Path, m.ManagedSubStatus, m.UnitName, 
                              m.ExtendedUuid, m.MaintenanceOwner, m.ThreadId, m.LastUpdateDate
      FROM              TBL_Machine AS m INNER JOIN
                              PhysicalGroupEntries AS PhysicalGroupEntries_1 ON m.Identifier = PhysicalGroupEntries_1.TargetId";
            this._commandCollection[28].CommandType = global::System.Data.CommandType.Text;
            // The source column is empty, so the value is set directly. Only the anchor member
            // reads it.
            this._commandCollection[28].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[29].Connection = this.Connection;
            // Slot 29 is the one-level form of slot 28. It returns only machines whose relation
            // names this group itself, not machines in its subgroups.
            this._commandCollection[29].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_PhysicalGroupRelation ON TBL_Machine.Identifier = TBL_Physic" +
                "alGroupRelation.TargetId WHERE (TBL_PhysicalGroupRelation.PhysicalGroupId = @Physi" +
                "calGroupId)";
            this._commandCollection[29].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[29].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PhysicalGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[30] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[30].Connection = this.Connection;
            // Slot 30 returns the logical machines built on a physical machine. It joins the
            // machine to TBL_LogicalMachineRelation.LogicalMachineId and filters on
            // PhysicalMachineId.
            this._commandCollection[30].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_LogicalMachineRelation ON TBL_Machine.Identifier = TBL_Logic" +
                "alMachineRelation.LogicalMachineId WHERE (TBL_LogicalMachineRelation.PhysicalMachi" +
                "neId = @PhysicalMachineId)";
            this._commandCollection[30].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[30].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalMachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PhysicalMachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[31] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[31].Connection = this.Connection;
            // Slot 31 takes no parameters and returns every machine with at least one
            // TBL_PoolMachineRelation row. DISTINCT reduces a machine in several pools to one row.
            this._commandCollection[31].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Capacity, TBL_Machine.Dedic" +
                "atedStatus, TBL_Machine.Description, TBL_Machine.EventPolicyStatus, TBL_Machine.E" +
                "xecuteStatus, TBL_Machine.HardwareStatus, \r\n                        TBL_Machine.Ide" +
                "ntifier, TBL_Machine.Location, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedS" +
                "tatus, TBL_Machine.Name, TBL_Machine.Number, \r\n                        TBL_Machine" +
                ".OperatingSystemStatus, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId," +
                " TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, \r\n                      " +
                "  TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machin" +
                "e.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.Uuid" +
                ", \r\n                        TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_Machine" +
                ".MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, TBL_Machine.UnitNa" +
                "me, \r\n                        TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner" +
                ", TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_Machine IN" +
                "NER JOIN\r\n                        TBL_PoolMachineRelation ON TBL_Machine.Identifier =" +
                " TBL_PoolMachineRelation.MachineId";
            // Slot 31 declares no parameters, so it can run as soon as its connection is usable.
            this._commandCollection[31].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[32] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[32].Connection = this.Connection;
            // Slot 32 filters pool relations by ServerGroupId through the placeholder
            // @SeverGroupId, which must be set under exactly that spelling. Without DISTINCT, two
            // relations between one machine and the same server group repeat the machine.
            this._commandCollection[32].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_PoolMachineRelation ON TBL_Machine.Identifier = TBL_PoolMach" +
                "ineRelation.MachineId WHERE (TBL_PoolMachineRelation.ServerGroupId = @SeverGroupId" +
                ")";
            this._commandCollection[32].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[32].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SeverGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ServerGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[33].Connection = this.Connection;
            // Slot 33 returns pool members of a server group that a manager of the given Type
            // reaches, either directly through TBL_ManagerRelation or through one physical group
            // that such a manager targets. Both halves select TBL_Machine.*, and UNION removes
            // duplicate rows, so a machine qualifying both ways is listed once. Both placeholders
            // are used in both halves.
            this._commandCollection[33].CommandText = "SELECT TBL_Machine.* FROM TBL_Machine INNER JOIN TBL_PoolMachineRelation ON TBL_" +
                "Machine.Identifier = TBL_PoolMachineRelation.MachineId INNER JOIN TBL_ManagerRela" +
                "tion ON TBL_Machine.Identifier = TBL_ManagerRelation.TargetId INNER JOIN TBL_Manag" +
                "er ON TBL_ManagerRelation.ManagerId = TBL_Manager.Identifier WHERE (TBL_PoolMachi" +
                "neRelation.ServerGroupId = @SeverGroupId) AND (TBL_Manager.Type = @ManagerType) U" +
                "NION SELECT TBL_Machine_1.* FROM TBL_Manager AS TBL_Manager_1 INNER JOIN TBL_Manag" +
                "erRelation AS TBL_ManagerRelation_1 ON TBL_Manager_1.Identifier = TBL_ManagerRelat" +
                "ion_1.ManagerId INNER JOIN TBL_PhysicalGroupRelation ON TBL_ManagerRelation_1.Targ" +
                "etId = TBL_PhysicalGroupRelation.PhysicalGroupId INNER JOIN TBL_Machine AS TBL_Mac" +
                "hine_1 INNER JOIN TBL_PoolMachineRelation AS TBL_PoolMachineRelation_1 ON TBL_Mach" +
                "ine_1.Identifier = TBL_PoolMachineRelation_1.MachineId ON TBL_PhysicalGroupRelatio" +
                "n.TargetId = TBL_Machine_1.Identifier WHERE (TBL_PoolMachineRelation_1.ServerGroup" +
                "Id = @SeverGroupId) AND (TBL_Manager_1.Type = @ManagerType)";
            this._commandCollection[33].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[33].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SeverGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @ManagerType is a 32-bit Int compared for equality with TBL_Manager.Type in each
            // half.
            this._commandCollection[33].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagerType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[34] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[34].Connection = this.Connection;
            this._commandCollection[34].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Capacity, TBL_Machine.Dedic" +
                "atedStatus, TBL_Machine.Description, TBL_Machine.EventPolicyStatus, TBL_Machine.E" +
                "xecuteStatus, TBL_Machine.HardwareStatus, \r\n                        TBL_Machine.Ide" +
                "ntifier, TBL_Machine.Location, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedS" +
                "tatus, TBL_Machine.Name, TBL_Machine.Number, \r\n                        TBL_Machine" +
                ".OperatingSystemStatus, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId," +
                " TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, \r\n                      " +
                "  TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machin" +
                "e.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.Uuid" +
                ", \r\n                        TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_Machine" +
                ".MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, TBL_Machine.UnitNa" +
                "me, \r\n                        TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner" +
                ", TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_PartsGroupR" +
                "elation AS TBL_PartsGroupRelation_1 INNER JOIN\r\n                        TBL_Machine O" +
                "N TBL_PartsGroupRelation_1.TargetId = TBL_Machine.Identifier INNER JOIN\r\n              " +
                "          TBL_PortRelation INNER JOIN\r\n                        TBL_PartsGroupRelation" +
                " ON TBL_PortRelation.TargetId = TBL_PartsGroupRelation.TargetId ON TBL_PartsGroupRel" +
                "ation_1.PartsGroupId = TBL_PartsGroupRelation.PartsGroupId\r\nWHERE             (TBL_Po" +
                "rtRelation.PortId = @PortId)";
            this._commandCollection[34].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[34].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PortId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PortId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[35] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[35].Connection = this.Connection;
            // Slot 35 follows TBL_MachineRelation from MachineId to TargetId. The argument is the
            // MachineId side, and the returned machines are the targets; slot 45 reads the table
            // the other way.
            this._commandCollection[35].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_MachineRelation ON TBL_Machine.Identifier = TBL_MachineRelat" +
                "ion.TargetId WHERE (TBL_MachineRelation.MachineId = @MachineId)";
            this._commandCollection[35].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[35].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[36] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[36].Connection = this.Connection;
            // Slot 36 has no parameters and no DISTINCT and returns every machine with a server
            // definition. A machine with n definitions appears n times.
            this._commandCollection[36].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_ServerDefinition ON TBL_Machine.Identifier = TBL_ServerDefi" +
                "nition.MachineId";
            this._commandCollection[36].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[37] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[37].Connection = this.Connection;
            // Slot 37 narrows slot 36 to definitions whose RunningGroupId is the argument. Several
            // definitions of one machine in the group still repeat it.
            this._commandCollection[37].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_ServerDefinition ON TBL_Machine.Identifier = TBL_ServerDefi" +
                "nition.MachineId WHERE (TBL_ServerDefinition.RunningGroupId = @GroupId)";
            this._commandCollection[37].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[37].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "RunningGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[38] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[38].Connection = this.Connection;
            // Slot 38 follows slot 33's pattern but selects server-group membership by
            // TBL_ServerDefinition.RunningGroupId instead of pool relations. It keeps machines
            // that a manager of the given Type reaches directly or through one physical group.
            // UNION removes duplicate rows across and within the halves.
            this._commandCollection[38].CommandText = "SELECT TBL_Machine.* FROM TBL_Machine INNER JOIN TBL_ServerDefinition ON TBL_Mac" +
                "hine.Identifier = TBL_ServerDefinition.MachineId INNER JOIN TBL_ManagerRelation O" +
                "N TBL_Machine.Identifier = TBL_ManagerRelation.TargetId INNER JOIN TBL_Manager ON" +
                " TBL_ManagerRelation.ManagerId = TBL_Manager.Identifier WHERE (TBL_ServerDefiniti" +
                "on.RunningGroupId = @SeverGroupId) AND (TBL_Manager.Type = @ManagerType) UNION SE" +
                "LECT TBL_Machine_1.* FROM TBL_Manager AS TBL_Manager_1 INNER JOIN TBL_ManagerRelat" +
                "ion AS TBL_ManagerRelation_1 ON TBL_Manager_1.Identifier = TBL_ManagerRelation_1.M" +
                "anagerId INNER JOIN TBL_PhysicalGroupRelation ON TBL_ManagerRelation_1.TargetId = " +
                "TBL_PhysicalGroupRelation.PhysicalGroupId INNER JOIN TBL_Machine AS TBL_Machine_1 " +
                "INNER JOIN TBL_ServerDefinition AS TBL_ServerDefinition_1 ON TBL_Machine_1.Identif" +
                "ier = TBL_ServerDefinition_1.MachineId ON TBL_PhysicalGroupRelation.TargetId = TBL" +
                "_Machine_1.Identifier WHERE (TBL_ServerDefinition_1.RunningGroupId = @SeverGroupId" +
                ") AND (TBL_Manager_1.Type = @ManagerType)";
            this._commandCollection[38].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[38].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SeverGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[38].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagerType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[39].Connection = this.Connection;
            // Slot 39 lists machines related to a scenario at a given point and relation Type,
            // sorted by TBL_ScenarioRelation.Priority, which is returned as the extra column
            // Expr1. Because DISTINCT also covers Expr1, a machine related twice with priorities 1
            // and 5 comes back as two rows, first at 1 and then at 5, while two relations with
            // equal priority merge. Rows with equal Expr1 have no defined order among themselves.
            this._commandCollection[39].CommandText = @"SELECT DISTINCT 
                        TBL_Machine.Identifier, TBL_Machine.Uuid, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine.SerialNo, TBL_Machine.Capacity, 
                        TBL_Machine.Location, TBL_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, TBL_Machine.Priority, TBL_Machine.ExecuteStatus, 
                        TBL_Machine.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Machine.PowerStatus, TBL_Machine.OperatingSystemStatus, 
                        TBL_Machine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStatus, TBL_Machine.PreviousPoolStatus, TBL_Machine.Description, 
                        TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_ScenarioRelation.Priority AS Expr1, TBL_Machine.MachineSubType, TBL_Machine.Path, 
                        TBL_Machine.ManagedSubStatus, TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate
FROM              TBL_Machine INNER JOIN
                        TBL_ScenarioRelation ON TBL_Machine.Identifier = TBL_ScenarioRelation.TargetId
WHERE             (TBL_ScenarioRelation.ScenarioId = @ScenarioId) AND (TBL_ScenarioRelation.ScenarioPoint = @ScenarioPoint) AND (TBL_ScenarioRelation.Type = @RelationType)
ORDER BY       Expr1";
            this._commandCollection[39].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[39].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioPoint", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioPoint", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The source column Type here refers to TBL_ScenarioRelation.Type, which the WHERE
            // clause compares. The machine's own Type column plays no part.
            this._commandCollection[39].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RelationType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[40] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[40].Connection = this.Connection;
            // Slot 40 is slot 39 without the ScenarioPoint filter, so relations at every point
            // count. A machine related at two points with different priorities gives two rows.
            this._commandCollection[40].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.Description, \r\n                     " +
                "   TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Machine.Type, TBL_Machin" +
                "e.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                   " +
                "     TBL_ScenarioRelation.Priority AS Expr1, TBL_Machine.UnitName, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.MaintenanceOwner, TBL_Machine.ThreadId, \r\n                        TBL_" +
                "Machine.LastUpdateDate\r\nFROM              TBL_Machine INNER JOIN\r\n                  " +
                "      TBL_ScenarioRelation ON TBL_Machine.Identifier = TBL_ScenarioRelation.TargetId" +
                "\r\nWHERE             (TBL_ScenarioRelation.ScenarioId = @ScenarioId) AND (TBL_Scenari" +
                "oRelation.Type = @RelationType)\r\nORDER BY       Expr1";
            this._commandCollection[40].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[40].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[40].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RelationType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[41].Connection = this.Connection;
            // Slot 41 returns the machine named by a scenario's own MachineId, found through the
            // scenario's Identifier. A scenario whose MachineId is NULL or names no machine gives
            // no rows.
            this._commandCollection[41].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Description, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.ExtendedUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdateDate, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOwner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.ManagedSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStatus, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority, TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Machine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid" +
                " FROM TBL_Machine INNER JOIN TBL_Scenario ON TBL_Machine.Identifier = TBL_Scenario.MachineId WHERE (TBL_Scenario.Identifier = @ScenarioId)";
            this._commandCollection[41].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[41].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[42] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[42].Connection = this.Connection;
            // Slot 42 applies slot 14's latest-entry rule to scenario images. History rows for the
            // image at the given point are grouped, and a machine is kept only if that entry's
            // CurrentNumber is the highest among all its history rows. Example: one machine has
            // number 3 for this image and number 4 for another; the maximum is 4, so the machine
            // is excluded even though it once received this image.
            this._commandCollection[42].CommandText = @"WITH InstalledScenarioImage AS (SELECT            ScenarioImageId, MachineId, CurrentNumber
                                                          FROM               TBL_DeployHistory
                                                          WHERE             (ScenarioImageId = @ScenarioImageId) AND (ScenarioPoint = @ScenarioPoint)
                                                          GROUP BY       ScenarioImageId, MachineId, CurrentNumber)
    SELECT DISTINCT 
                              Machine.Identifier, Machine.Uuid, Machine.ProductName, Machine.ProtectFlag, Machine.Name, Machine.SerialNo, Machine.Capacity, Machine.Location, Machine.Number, 
                              Machine.PreviousGroupId, Machine.PreviousDefinitionId, Machine.Priority, Machine.ExecuteStatus, Machine.ManagedStatus, Machine.RunningStatus, Machine.HardwareStatus, 
                              Machine.PowerStatus, Machine.OperatingSystemStatus, Machine.DedicatedStatus, Machine.MaintenanceStatus, Machine.EventPolicyStatus, Machine.PreviousPoolStatus, 
                              Machine.SummaryStatus, Machine.Description, Machine.SubstanceFlag, Machine.Type, Machine.MachineSubType, Machine.Path, Machine.ManagedSubStatus, Machine.UnitName, 
                              Machine.ExtendedUuid, Machine.MaintenanceOwner, Machine.ThreadId, Machine.LastUpdateDate
      FROM              TBL_Machine AS Machine INNER JOIN
                              InstalledScenarioImage AS Installed ON Machine.Identifier = Installed.MachineId
      WHERE             (Installed.CurrentNumber IN
                                  (SELECT            MAX(CurrentNumber) AS Expr1
                                     FROM              TBL_DeployHistory AS TBL_DeployHistory_1
                                     WHERE             (MachineId = Installed.MachineId)))";
            this._commandCollection[42].CommandType = global::System.Data.CommandType.Text;
            // Both parameters are set directly. Only the CTE reads them, and the MAX subquery
            // looks at all of a machine's history regardless of image or point.
            this._commandCollection[42].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioImageId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[42].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioPoint", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[43] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[43].Connection = this.Connection;
            // Slot 43 returns machines linked to a scenario image in TBL_ScenarioImageRelation
            // whose Location equals the argument exactly. A comma-separated Location matches only
            // as a whole, unlike in slot 65.
            this._commandCollection[43].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_ScenarioImageRelation ON TBL_Machine.Identifier = TBL_ScenarioImageRelation.MachineId " +
                "WHERE (TBL_ScenarioImageRelation.ScenarioImageId = @ScenarioImageId) AND (TBL_Machine.Location = @Location)";
            this._commandCollection[43].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[43].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioImageId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioImageId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // A machine with a NULL Location is never matched, whatever value is supplied.
            this._commandCollection[43].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Location", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Location", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[44] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[44].Connection = this.Connection;
            // Slot 44 is slot 43 without the Location filter. Without DISTINCT, a machine related
            // to the image twice appears twice.
            this._commandCollection[44].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_ScenarioImageRelation ON TBL_Machine.Identifier = TBL_ScenarioImageRelation.MachineId " +
                "WHERE (TBL_ScenarioImageRelation.ScenarioImageId = @ScenarioImageId)";
            this._commandCollection[44].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[44].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ScenarioImageId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ScenarioImageId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[45] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[45].Connection = this.Connection;
            // Slot 45 returns machines whose TBL_MachineRelation row has the argument as TargetId,
            // that is, the MachineId side of relations pointing at the given target.
            this._commandCollection[45].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "achine INNER JOIN TBL_MachineRelation ON TBL_Machine.Identifier = TBL_MachineRelat" +
                "ion.MachineId WHERE (TBL_MachineRelation.TargetId = @TargetId)";
            this._commandCollection[45].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[45].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TargetId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[46] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[46].Connection = this.Connection;
            // Slot 46 flattens a server group and its descendants through ParentGroupId: the
            // anchor is the group itself, and each step adds groups whose parent is already in the
            // set. It returns VIEW_RunningMachineWithModelGroup rows whose ServerGroupId is in
            // that set, sorted by Name. Example: group A with child B and grandchild C gives {A,
            // B, C}. The row shape is whatever the view defines, not the 34-column list used
            // elsewhere.
            this._commandCollection[46].CommandText = "WITH ServerGroupEntries(Identifier, ParentGroupId) AS (SELECT Identifier, Paren" +
                "tGroupId FROM TBL_ServerGroup AS sg WHERE (Identifier = @Identifier) UNION ALL SEL" +
                "ECT sg.Identifier, sg.ParentGroupId FROM TBL_ServerGroup AS sg INNER JOIN ServerGr" +
                "oupEntries AS parent ON sg.ParentGroupId = parent.Identifier) SELECT m.* FROM VIEW" +
                "_RunningMachineWithModelGroup AS m INNER JOIN ServerGroupEntries AS ServerGroupEnt" +
                "ries_1 ON m.ServerGroupId = ServerGroupEntries_1.Identifier ORDER BY m.Name";
            this._commandCollection[46].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[46].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[47] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[47].Connection = this.Connection;
            // Slot 47 has no parameters. It returns machines with ManagedStatus 2 that have no
            // server definition, no pool relation and are not the physical side of any logical
            // machine relation. Standard NOT IN rules apply: if any subquery row holds NULL in its
            // column, such as a NULL MachineId in TBL_ServerDefinition, the test is unknown for
            // every machine and the slot returns nothing.
            this._commandCollection[47].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Identifier NOT IN (SELECT MachineId FROM TBL_ServerDefinition)) AND (Identifier NOT IN (SELECT MachineId FROM TBL_PoolMachineRelation)) AND (ManagedStatus = 2) AND (Identifier NOT IN (SELECT PhysicalMachineId FROM TBL_LogicalMachineRelation))";
            this._commandCollection[47].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[48] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[48].Connection = this.Connection;
            // Slot 48 keeps slot 47's exclusions and its ManagedStatus 2 filter, and further
            // requires a manager of the given Type. That manager must reach the machine directly
            // through TBL_ManagerRelation or through a physical group it targets. The second half
            // repeats every condition under aliases, and UNION removes rows found by both halves.
            // The NOT IN rule about NULLs applies to each exclusion in both halves.
            this._commandCollection[48].CommandText = "SELECT TBL_Machine.Identifier, TBL_Machine.Uuid, TBL_Machine.ProductName, TBL_M" +
                "achine.ProtectFlag, TBL_Machine.Name, TBL_Machine.SerialNo, TBL_Machine.Capacity," +
                " TBL_Machine.Location, TBL_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machin" +
                "e.PreviousDefinitionId, TBL_Machine.Priority, TBL_Machine.ExecuteStatus, TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Machi" +
                "ne.PowerStatus, TBL_Machine.OperatingSystemStatus, TBL_Machine.DedicatedStatus, TB" +
                "L_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStatus, TBL_Machine.PreviousPo" +
                "olStatus, TBL_Machine.SummaryStatus, TBL_Machine.Description, TBL_Machine.Substanc" +
                "eFlag, TBL_Machine.Type, TBL_Machine.MachineSubType, TBL_Machine.Path, TBL_Machine" +
                ".ManagedSubStatus, TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.Mai" +
                "ntenanceOwner, TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate FROM TBL_Machine WH" +
                "ERE (Identifier NOT IN (SELECT MachineId FROM TBL_ServerDefinition)) AND (Identifie" +
                "r NOT IN (SELECT MachineId FROM TBL_PoolMachineRelation)) AND (Identifier IN (SELE" +
                "CT TargetId FROM TBL_ManagerRelation WHERE (ManagerId IN (SELECT Identifier FROM TB" +
                "L_Manager WHERE (Type = @ManagerType))))) AND (ManagedStatus = 2) AND (Identifier N" +
                "OT IN (SELECT PhysicalMachineId FROM TBL_LogicalMachineRelation)) UNION SELECT TBL_" +
                "Machine_1.Identifier, TBL_Machine_1.Uuid, TBL_Machine_1.ProductName, TBL_Machine_1." +
                "ProtectFlag, TBL_Machine_1.Name, TBL_Machine_1.SerialNo, TBL_Machine_1.Capacity, TB" +
                "L_Machine_1.Location, TBL_Machine_1.Number, TBL_Machine_1.PreviousGroupId, TBL_Mach" +
                "ine_1.PreviousDefinitionId, TBL_Machine_1.Priority, TBL_Machine_1.ExecuteStatus, TB" +
                "L_Machine_1.ManagedStatus, TBL_Machine_1.RunningStatus, TBL_Machine_1.HardwareStatu" +
                "s, TBL_Machine_1.PowerStatus, TBL_Machine_1.OperatingSystemStatus, TBL_Machine_1.De" +
                "dicatedStatus, TBL_Machine_1.MaintenanceStatus, TBL_Machine_1.EventPolicyStatus, TB" +
                "L_Machine_1.PreviousPoolStatus, TBL_Machine_1.SummaryStatus, TBL_Machine_1.Descript" +
                "ion, TBL_Machine_1.SubstanceFlag, TBL_Machine_1.Type, TBL_Machine_1.MachineSubType," +
                " TBL_Machine_1.Path, TBL_Machine_1.ManagedSubStatus, TBL_Machine_1.UnitName, TBL_Ma" +
                "chine_1.ExtendedUuid, TBL_Machine_1.MaintenanceOwner, TBL_Machine_1.ThreadId, TBL_" +
                "Machine_1.LastUpdateDate FROM TBL_Machine AS TBL_Machine_1 WHERE (Identifier NOT I" +
                "N (SELECT MachineId FROM TBL_ServerDefinition AS TBL_ServerDefinition_1)) AND (Iden" +
                "tifier NOT IN (SELECT MachineId FROM TBL_PoolMachineRelation AS TBL_PoolMachineRela" +
                "tion_1)) AND (Identifier IN (SELECT TargetId FROM TBL_PhysicalGroupRelation WHERE (" +
                "PhysicalGroupId IN (SELECT TargetId FROM TBL_ManagerRelation AS TBL_ManagerRelation" +
                "_1 WHERE (ManagerId IN (SELECT Identifier FROM TBL_Manager AS Manager WHERE (Type =" +
                " @ManagerType))))))) AND (ManagedStatus = 2) AND (Identifier NOT IN (SELECT Physica" +
                "lMachineId FROM TBL_LogicalMachineRelation AS TBL_LogicalMachineRelation_1))";
            this._commandCollection[48].CommandType = global::System.Data.CommandType.Text;
            // @ManagerType is declared once and read in both halves of the UNION.
            this._commandCollection[48].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagerType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[49] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[49].Connection = this.Connection;
            // Slot 49 evaluates ((~MachineSubType) & @Subtype) = @SubType2, because unary ~ binds
            // tighter than &, and & binds tighter than =. With @SubType2 = 0, it keeps rows whose
            // MachineSubType has every bit of @Subtype set. Example: with @Subtype 12 and
            // @SubType2 0, MachineSubType 12 gives ~12 & 12 = 0 and matches, while MachineSubType
            // 4 gives ~4 & 12 = 8 and does not.
            this._commandCollection[49].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (~ MachineSubType & @Subtype = @SubType2)";
            this._commandCollection[49].CommandType = global::System.Data.CommandType.Text;
            // @Subtype is declared VarChar but used in a bitwise AND with an integer column, so
            // its text must be a whole number the server can convert to an integer, or the
            // statement fails with a conversion error. @SubType2 is an Int with declared size 0;
            // Int has a fixed width, so the size is not used.
            this._commandCollection[49].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Subtype", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[49].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[50] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[50].Connection = this.Connection;
            // Slot 50 adds RunningStatus equality to slot 49. All three parameters must be set,
            // and a row whose RunningStatus is NULL never matches.
            this._commandCollection[50].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (~ MachineSubType & @Subtype = @SubType2) AND (RunningStatus = @RunningStatus)";
            this._commandCollection[50].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[50].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Subtype", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[50].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[50].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[51] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[51].Connection = this.Connection;
            // Slot 51 drops the ~: (MachineSubType & @Subtype) = @SubType2 checks the chosen bits
            // for an exact pattern. Example: with @Subtype 12 and @SubType2 4, MachineSubType 5
            // gives 5 & 12 = 4 and matches, 13 gives 12 and fails, and 1 gives 0 and fails.
            // Setting @SubType2 equal to @Subtype keeps rows having all those bits, the same rows
            // slot 49 keeps with 0.
            this._commandCollection[51].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (MachineSubType & @Subtype = @SubType2)";
            this._commandCollection[51].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[51].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Subtype", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[51].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[52] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[52].Connection = this.Connection;
            // Slot 52 is slot 51 with an added RunningStatus equality, so rows with the right bit
            // pattern but another running status are left out.
            this._commandCollection[52].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (MachineSubType & @Subtype = @SubType2) AND (RunningStatus = @RunningStatus)";
            this._commandCollection[52].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[52].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Subtype", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[52].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubType2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[52].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[53] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[53].Connection = this.Connection;
            // Slot 53 applies slot 49's complement test to Type using @Type and @Type2. With
            // @Type2 = 0, it keeps rows whose Type contains every bit of @Type. Example: with
            // @Type 3, Type 7 matches (~7 & 3 = 0) and Type 5 does not (~5 & 3 = 2).
            this._commandCollection[53].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (~ Type & @Type = @Type2)";
            this._commandCollection[53].CommandType = global::System.Data.CommandType.Text;
            // @Type is VarChar in a bitwise expression, so it must hold convertible whole-number
            // text, as with @Subtype in slot 49.
            this._commandCollection[53].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[53].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[54] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[54].Connection = this.Connection;
            // Slot 54 is slot 53 with RunningStatus equality added.
            this._commandCollection[54].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (~ Type & @Type = @Type2) AND (RunningStatus = @RunningStatus)";
            this._commandCollection[54].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[54].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[54].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[54].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[55] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[55].Connection = this.Connection;
            // Slot 55 joins slot 28's recursive physical-group expansion with slot 54's filters.
            // It returns machines anywhere under the group whose Type passes the complement bit
            // test and whose RunningStatus equals the argument. DISTINCT m.* removes machines
            // reached along more than one path, and columns come in the table's own order because
            // of the *.
            this._commandCollection[55].CommandText = @"WITH PhysicalGroupEntries(TargetId) AS (
 SELECT TargetId FROM TBL_PhysicalGroupRelation AS g
  WHERE (PhysicalGroupId = @PhysicalGroupId)
UNION ALL
 SELECT g.TargetId FROM TBL_PhysicalGroupRelation AS g 
  INNER JOIN PhysicalGroupEntries AS childs ON 
   g.PhysicalGroupId = childs.TargetId
)
SELECT DISTINCT m.* FROM TBL_Machine AS m 
 INNER JOIN PhysicalGroupEntries AS PhysicalGroupEntries_1 
  ON m.Identifier = PhysicalGroupEntries_1.TargetId
WHERE (~ m.Type & @Type = @Type2) AND (m.RunningStatus = @RunningStatus)
";
            this._commandCollection[55].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[55].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[55].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[55].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The parameters are declared in a different order from their use in the text.
            // SqlClient binds text-command parameters by name, so the declaration order does not
            // change the result.
            this._commandCollection[55].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[56] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[56].Connection = this.Connection;
            // Slot 56 applies slot 51's exact-pattern test to Type. Example: with @Type 6 and
            // @Type2 2, Type 3 gives 3 & 6 = 2 and matches, while Type 7 gives 6 and does not.
            this._commandCollection[56].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Type & @Type = @Type2)";
            this._commandCollection[56].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[56].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[56].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[57] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[57].Connection = this.Connection;
            // Slot 57 is slot 56 with RunningStatus equality added.
            this._commandCollection[57].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Type & @Type = @Type2) AND (RunningStatus = @RunningStatus)";
            this._commandCollection[57].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[57].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[57].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[57].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[58] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[58].Connection = this.Connection;
            // Slot 58 is slot 55 with slot 56's plain bit test in place of the complement test. It
            // is still recursive over nested physical groups and still needs all four parameters.
            this._commandCollection[58].CommandText = @"WITH PhysicalGroupEntries(TargetId) AS (
 SELECT TargetId FROM TBL_PhysicalGroupRelation AS g
  WHERE (PhysicalGroupId = @PhysicalGroupId)
UNION ALL
 SELECT g.TargetId FROM TBL_PhysicalGroupRelation AS g 
  INNER JOIN PhysicalGroupEntries AS childs ON 
   g.PhysicalGroupId = childs.TargetId
)
SELECT DISTINCT m.* FROM TBL_Machine AS m 
 INNER JOIN PhysicalGroupEntries AS PhysicalGroupEntries_1 
  ON m.Identifier = PhysicalGroupEntries_1.TargetId
WHERE (m.Type & @Type = @Type2) AND (m.RunningStatus = @RunningStatus)
";
            this._commandCollection[58].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[58].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[58].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[58].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[58].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PhysicalGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[59] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[59].Connection = this.Connection;
            // Slot 59 matches UnitName exactly. A NULL UnitName never matches.
            this._commandCollection[59].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (UnitName = @UnitName)";
            this._commandCollection[59].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[59].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UnitName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UnitName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[60] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[60].Connection = this.Connection;
            // Slot 60 looks up a single Uuid; slots 5, 6 and 66 take up to four Uuid values at
            // once.
            this._commandCollection[60].CommandText = "SELECT Capacity, DedicatedStatus, Description, EventPolicyStatus, ExecuteStatus, ExtendedUuid, HardwareStatus, Identifier, LastUpdateDate, Location, MachineSubType, MaintenanceOwner, MaintenanceStatus, ManagedStatus, " +
                "ManagedSubStatus, Name, Number, OperatingSystemStatus, Path, PowerStatus, PreviousDefinitionId, PreviousGroupId, PreviousPoolStatus, Priority, ProductName, " +
                "ProtectFlag, RunningStatus, SerialNo, SubstanceFlag, SummaryStatus, ThreadId, Type, UnitName, Uuid FROM TBL_Machine " +
                "WHERE (Uuid = @uuid)";
            this._commandCollection[60].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[60].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@uuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[61] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[61].Connection = this.Connection;
            // Slot 61 starts from a relation target and finds the managers whose
            // TBL_ManagerRelation rows target it. It returns the machine each manager names in
            // InstalledMachineId, not the target itself. A manager with a NULL InstalledMachineId
            // contributes nothing, and two relations to the same manager repeat its machine.
            this._commandCollection[61].CommandText = "SELECT TBL_Machine.Capacity, TBL_Machine.DedicatedStatus, TBL_Machine.Descripti" +
                "on, TBL_Machine.EventPolicyStatus, TBL_Machine.ExecuteStatus, TBL_Machine.Extende" +
                "dUuid, TBL_Machine.HardwareStatus, TBL_Machine.Identifier, TBL_Machine.LastUpdate" +
                "Date, TBL_Machine.Location, TBL_Machine.MachineSubType, TBL_Machine.MaintenanceOw" +
                "ner, TBL_Machine.MaintenanceStatus, TBL_Machine.ManagedStatus, TBL_Machine.Manage" +
                "dSubStatus, TBL_Machine.Name, TBL_Machine.Number, TBL_Machine.OperatingSystemStat" +
                "us, TBL_Machine.Path, TBL_Machine.PowerStatus, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.PreviousGroupId, TBL_Machine.PreviousPoolStatus, TBL_Machine.Priority" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.RunningStatus, TBL" +
                "_Machine.SerialNo, TBL_Machine.SubstanceFlag, TBL_Machine.SummaryStatus, TBL_Mach" +
                "ine.ThreadId, TBL_Machine.Type, TBL_Machine.UnitName, TBL_Machine.Uuid FROM TBL_M" +
                "anagerRelation INNER JOIN TBL_Manager ON TBL_ManagerRelation.ManagerId = TBL_Mana" +
                "ger.Identifier INNER JOIN TBL_Machine ON TBL_Manager.InstalledMachineId = TBL_Mach" +
                "ine.Identifier WHERE (TBL_ManagerRelation.TargetId = @TargetId)";
            this._commandCollection[61].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[61].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TargetId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[62] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[62].Connection = this.Connection;
            // Slot 62 reads TBL_DiskPartitionRelation rows whose TargetId is the argument to get
            // partition ids. VIEW_DiskPartitionInMachine maps each partition to a MachineId, and
            // those machines are returned once each. The placeholder is named @DiskPartitionId but
            // is compared with the relation's TargetId, not its DiskPartitionId.
            this._commandCollection[62].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, \r\n                   " +
                "     TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Mach" +
                "ine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                 " +
                "       TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, " +
                "TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_DiskPartition" +
                "Relation INNER JOIN\r\n                        VIEW_DiskPartitionInMachine ON TBL_Di" +
                "skPartitionRelation.DiskPartitionId = VIEW_DiskPartitionInMachine.DiskPartitionId I" +
                "NNER JOIN\r\n                        TBL_Machine ON VIEW_DiskPartitionInMachine.MachineI" +
                "d = TBL_Machine.Identifier\r\nWHERE             (TBL_DiskPartitionRelation.TargetId " +
                "= @DiskPartitionId)";
            this._commandCollection[62].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[62].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskPartitionId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[63] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[63].Connection = this.Connection;
            // Slot 63 adds a partition-type test to slot 62: DiskPartitionType &
            // CAST(@DiskPartitionType AS INT) > 0 keeps partitions sharing at least one bit with
            // the argument. Example: with stored type 6, the argument "2" gives 2 and passes,
            // while "1" gives 0 and fails. The argument "0" filters out every row.
            this._commandCollection[63].CommandText = "SELECT DISTINCT \r\n                        TBL_Machine.Identifier, TBL_Machine.Uuid" +
                ", TBL_Machine.ProductName, TBL_Machine.ProtectFlag, TBL_Machine.Name, TBL_Machine" +
                ".SerialNo, TBL_Machine.Capacity, \r\n                        TBL_Machine.Location, TB" +
                "L_Machine.Number, TBL_Machine.PreviousGroupId, TBL_Machine.PreviousDefinitionId, " +
                "TBL_Machine.Priority, TBL_Machine.ExecuteStatus, \r\n                        TBL_Machi" +
                "ne.ManagedStatus, TBL_Machine.RunningStatus, TBL_Machine.HardwareStatus, TBL_Mach" +
                "ine.PowerStatus, TBL_Machine.OperatingSystemStatus, \r\n                        TBL_Ma" +
                "chine.DedicatedStatus, TBL_Machine.MaintenanceStatus, TBL_Machine.EventPolicyStat" +
                "us, TBL_Machine.PreviousPoolStatus, TBL_Machine.SummaryStatus, \r\n                   " +
                "     TBL_Machine.Description, TBL_Machine.SubstanceFlag, TBL_Machine.Type, TBL_Mach" +
                "ine.MachineSubType, TBL_Machine.Path, TBL_Machine.ManagedSubStatus, \r\n                 " +
                "       TBL_Machine.UnitName, TBL_Machine.ExtendedUuid, TBL_Machine.MaintenanceOwner, " +
                "TBL_Machine.ThreadId, TBL_Machine.LastUpdateDate\r\nFROM              TBL_DiskPartition" +
                "Relation INNER JOIN\r\n                        VIEW_DiskPartitionInMachine ON TBL_Di" +
                "skPartitionRelation.DiskPartitionId = VIEW_DiskPartitionInMachine.DiskPartitionId I" +
                "NNER JOIN\r\n                        TBL_Machine ON VIEW_DiskPartitionInMachine.MachineI" +
                "d = TBL_Machine.Identifier\r\nWHERE             (TBL_DiskPartitionRelation.TargetId " +
                "= @DiskPartitionId) AND (VIEW_DiskPartitionInMachine.DiskPartitionType & CAST(@Disk" +
                "PartitionType AS INT) > 0)";
            this._commandCollection[63].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[63].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskPartitionId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "TargetId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The text is cast to INT inside the statement, so non-numeric text fails with a
            // conversion error. DBNull makes the test unknown, which returns no rows.
            this._commandCollection[63].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DiskPartitionType", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[64] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[64].Connection = this.Connection;
            // Slot 64 finds machines through their server definitions' IpAddress with the plain
            // column list. Without DISTINCT, a machine with two definitions holding the address is
            // listed twice.
            this._commandCollection[64].CommandText = "SELECT m.Capacity, m.DedicatedStatus, m.Description, m.EventPolicyStatus, m.Exe" +
                "cuteStatus, m.ExtendedUuid, m.HardwareStatus, m.Identifier, m.LastUpdateDate, m.Lo" +
                "cation, m.MachineSubType, m.MaintenanceOwner, m.MaintenanceStatus, m.ManagedStatu" +
                "s, m.ManagedSubStatus, m.Name, m.Number, m.OperatingSystemStatus, m.Path, m.PowerS" +
                "tatus, m.PreviousDefinitionId, m.PreviousGroupId, m.PreviousPoolStatus, m.Priority" +
                ", m.ProductName, m.ProtectFlag, m.RunningStatus, m.SerialNo, m.SubstanceFlag, m.Su" +
                "mmaryStatus, m.ThreadId, m.Type, m.UnitName, m.Uuid FROM TBL_Machine AS m INNER JO" +
                "IN TBL_ServerDefinition AS sd ON m.Identifier = sd.MachineId INNER JOIN TBL_IpAddre" +
                "ssDefinition AS ipd ON sd.Identifier = ipd.ServerDefinitionId WHERE (ipd.IpAddress" +
                " = @ipAddress)";
            this._commandCollection[64].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[64].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ipAddress", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "IpAddress", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[65] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[65].Connection = this.Connection;
            // Slot 65 treats Location as a comma-separated list and matches one entry in it. The
            // value may equal the whole field, start it before a comma, sit between two commas, or
            // end it after a comma. Example: for Location "A,B,C", "B" matches the middle pattern,
            // "A" the prefix, "C" the suffix and "AB" nothing. Entries written as ", " with a
            // space are missed, and % or _ in the argument act as LIKE wildcards. Only machines
            // with a server definition are searched.
            this._commandCollection[65].CommandText = "SELECT m.Capacity, m.DedicatedStatus, m.Description, m.EventPolicyStatus, m.Exe" +
                "cuteStatus, m.ExtendedUuid, m.HardwareStatus, m.Identifier, m.LastUpdateDate, m.Lo" +
                "cation, m.MachineSubType, m.MaintenanceOwner, m.MaintenanceStatus, m.ManagedStatu" +
                "s, m.ManagedSubStatus, m.Name, m.Number, m.OperatingSystemStatus, m.Path, m.PowerS" +
                "tatus, m.PreviousDefinitionId, m.PreviousGroupId, m.PreviousPoolStatus, m.Priority" +
                ", m.ProductName, m.ProtectFlag, m.RunningStatus, m.SerialNo, m.SubstanceFlag, m.Su" +
                "mmaryStatus, m.ThreadId, m.Type, m.UnitName, m.Uuid FROM TBL_Machine AS m INNER JO" +
                "IN TBL_ServerDefinition AS sd ON m.Identifier = sd.MachineId WHERE (m.Location = @" +
                "location) OR (m.Location LIKE @location + \',%\') OR (m.Location LIKE \'%,\' + @lo" +
                "cation + \',%\') OR (m.Location LIKE \'%,\' + @location)";
            this._commandCollection[65].CommandType = global::System.Data.CommandType.Text;
            // @location appears four times in the text, and one value serves all of them. A NULL
            // argument makes every comparison unknown, so nothing is returned.
            this._commandCollection[65].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@location", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Location", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[66] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[66].Connection = this.Connection;
            // Slot 66 is the four-placeholder Uuid lookup restricted to machines with a server
            // definition, with slot 4's rules for unused placeholders. Without DISTINCT, a machine
            // with two definitions appears twice.
            this._commandCollection[66].CommandText = "SELECT m.Capacity, m.DedicatedStatus, m.Description, m.EventPolicyStatus, m.Exe" +
                "cuteStatus, m.ExtendedUuid, m.HardwareStatus, m.Identifier, m.LastUpdateDate, m.Lo" +
                "cation, m.MachineSubType, m.MaintenanceOwner, m.MaintenanceStatus, m.ManagedStatu" +
                "s, m.ManagedSubStatus, m.Name, m.Number, m.OperatingSystemStatus, m.Path, m.PowerS" +
                "tatus, m.PreviousDefinitionId, m.PreviousGroupId, m.PreviousPoolStatus, m.Priority" +
                ", m.ProductName, m.ProtectFlag, m.RunningStatus, m.SerialNo, m.SubstanceFlag, m.Su" +
                "mmaryStatus, m.ThreadId, m.Type, m.UnitName, m.Uuid FROM TBL_Machine AS m INNER JO" +
                "IN TBL_ServerDefinition AS sd ON m.Identifier = sd.MachineId WHERE (m.Uuid = @Uuid0" +
                ") OR (m.Uuid = @Uuid1) OR (m.Uuid = @Uuid2) OR (m.Uuid = @Uuid3)";
            this._commandCollection[66].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[66].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid0", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[66].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid1", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[66].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid2", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[66].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid3", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[67] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[67].Connection = this.Connection;
            // Slot 67 starts from VLAN @DeviceVlanId and follows its TBL_DeviceVlanRelation rows
            // to network devices. Managers whose relations target such a device are matched by
            // ManagerId to relations targeting machines. Of those machines, it keeps ones sharing
            // a parts group with a part of Type 3 whose ConnectedDevice equals @Name, each
            // returned once. Example: VLAN V is on device N, manager R targets both N and machine
            // M, and M shares group G with a Type 3 part connected to "sw1"; M is returned for V
            // and "sw1".
            this._commandCollection[67].CommandText = "SELECT DISTINCT \r\n                      TBL_Machine.*\r\nFROM            TBL_ManagerRelat" +
                "ion AS TBL_ManagerRelation_1 INNER JOIN\r\n                      TBL_PartsGroupRelati" +
                "on AS TBL_PartsGroupRelation_1 INNER JOIN\r\n                      TBL_Machine ON TBL_P" +
                "artsGroupRelation_1.TargetId = TBL_Machine.Identifier ON\r\n                       TBL" +
                "_ManagerRelation_1.TargetId = TBL_Machine.Identifier INNER JOIN\r\n                   " +
                "   TBL_DeviceVlan INNER JOIN\r\n                      TBL_DeviceVlanRelation ON \r\n        " +
                "              TBL_DeviceVlan.Identifier = TBL_DeviceVlanRelation.DeviceVlanId INNER" +
                " JOIN\r\n                      TBL_NetworkDevice ON \r\n                      TBL_DeviceVl" +
                "anRelation.TargetId = TBL_NetworkDevice.Identifier INNER JOIN\r\n                    " +
                "  TBL_ManagerRelation ON \r\n                      TBL_NetworkDevice.Identifier = TBL_" +
                "ManagerRelation.TargetId ON \r\n                      TBL_ManagerRelation_1.ManagerId" +
                " = TBL_ManagerRelation.ManagerId INNER JOIN\r\n                      TBL_PartsGroupRe" +
                "lation INNER JOIN\r\n                      TBL_Parts ON TBL_PartsGroupRelation.Target" +
                "Id = TBL_Parts.Identifier ON \r\n                      TBL_PartsGroupRelation_1.Parts" +
                "GroupId = TBL_PartsGroupRelation.PartsGroupId\r\nWHERE           (TBL_Parts.Type = 3)" +
                " AND (TBL_DeviceVlan.Identifier = @DeviceVlanId) AND \r\n                      (TBL_Par" +
                "ts.ConnectedDevice = @Name)";
            this._commandCollection[67].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[67].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DeviceVlanId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @Name is compared with TBL_Parts.ConnectedDevice, not with the machine's Name
            // column.
            this._commandCollection[67].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ConnectedDevice", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[68] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[68].Connection = this.Connection;
            // Slot 68 returns one number: how many VIEW_RunningMachineWithModelGroup rows belong
            // to the server group or its descendants (the recursion of slot 46) and pass the
            // status filter. The filter needs ExecuteStatus other than 2 and 3, HardwareStatus,
            // MaintenanceStatus and DedicatedStatus other than 2, and PowerStatus equal to 2. It
            // always gives exactly one row, with 0 when nothing matches. A NULL in any tested
            // status excludes the row, and count(m.Identifier) skips NULL identifiers.
            this._commandCollection[68].CommandText = "WITH ServerGroupEntries(Identifier, ParentGroupId) AS (\r\n SELECT Identifier, Pare" +
                "ntGroupId FROM TBL_ServerGroup AS sg\r\n  WHERE (Identifier = @Identifier)\r\n UNION " +
                "ALL\r\n  SELECT sg.Identifier, sg.ParentGroupId FROM TBL_ServerGroup AS sg \r\n   INN" +
                "ER JOIN ServerGroupEntries AS parent ON \r\n   sg.ParentGroupId = parent.Identifie" +
                "r)\r\n \r\nSELECT count(m.Identifier) AS RunningMachineCount \r\nFROM VIEW_RunningMachi" +
                "neWithModelGroup AS m \r\n INNER JOIN ServerGroupEntries AS ServerGroupEntries_1 ON" +
                " \r\n m.ServerGroupId = ServerGroupEntries_1.Identifier\r\n \r\n WHERE (m.ExecuteStatu" +
                "s <> 2 AND\r\n m.HardwareStatus <> 2 AND \r\n m.MaintenanceStatus <> 2 AND \r\n m.De" +
                "dicatedStatus <> 2 AND \r\n m.PowerStatus = 2 AND \r\n m.ExecuteStatus <> 3) ";
            this._commandCollection[68].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[68].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[69].Connection = this.Connection;
            // Slot 69 inserts one row with 33 values, every column except Identifier. The OUTPUT
            // clause returns the Identifier the database assigned as a one-row, one-column result,
            // so the new key must be read from that result rather than from a rows-affected count.
            // Identifier is never supplied, so its value must come from the table's own
            // definition.
            this._commandCollection[69].CommandText = "INSERT INTO  TBL_Machine\r\n                        (Uuid, ProductName, ProtectFl" +
                "ag, Name, SerialNo, Capacity, Location, Number, PreviousGroupId, PreviousDefinitio" +
                "nId, Priority, ExecuteStatus, ManagedStatus, RunningStatus, \r\n                    " +
                "    HardwareStatus, PowerStatus, OperatingSystemStatus, DedicatedStatus, Maintenance" +
                "Status, EventPolicyStatus, PreviousPoolStatus, SummaryStatus, Description, Substan" +
                "ceFlag, Type, \r\n                        MachineSubType, Path, ManagedSubStatus, UnitNa" +
                "me, ExtendedUuid, MaintenanceOwner, ThreadId, LastUpdateDate)\r\nOUTPUT          Ins" +
                "erted.[Identifier]\r\nVALUES          (@Uuid,@ProductName,@ProtectFlag,@Name,@SerialNo" +
                ",@Capacity,@Location,@Number,@PreviousGroupId,@PreviousDefinitionId,@Priority,@Exe" +
                "cuteStatus,@ManagedStatus,@RunningStatus,@HardwareStatus,@PowerStatus,@OperatingSy" +
                "stemStatus,@DedicatedStatus,@MaintenanceStatus,@EventPolicyStatus,@PreviousPoolStat" +
                "us,@SummaryStatus,@Description,@SubstanceFlag,@Type,@MachineSubType,@Path,@ManagedS" +
                "ubStatus,@UnitName,@ExtendedUuid,@MaintenanceOwner, @ThreadId, @LastUpdateDate)";
            this._commandCollection[69].CommandType = global::System.Data.CommandType.Text;
            // The parameters follow the order of the VALUES list for readability; binding is by
            // name. Every value starts as null and must be assigned, using DBNull.Value for SQL
            // NULL.
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ProductName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // ProtectFlag, like SubstanceFlag below, is a Bit parameter and takes a Boolean value.
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ProtectFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "ProtectFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SerialNo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "SerialNo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Capacity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Capacity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Location", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Location", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Number", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PreviousGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PreviousGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PreviousDefinitionId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PreviousDefinitionId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Priority", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Priority", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExecuteStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ExecuteStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@HardwareStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "HardwareStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PowerStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PowerStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OperatingSystemStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "OperatingSystemStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DedicatedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "DedicatedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaintenanceStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenanceStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@EventPolicyStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "EventPolicyStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PreviousPoolStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PreviousPoolStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SummaryStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SummaryStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubstanceFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SubstanceFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineSubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MachineSubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Path", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Path", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedSubStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedSubStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UnitName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UnitName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaintenanceOwner", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenanceOwner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // ThreadId is stored as text, not as a number, so the value is written exactly as
            // given.
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // SQL datetime only accepts years 1753 to 9999 and rounds to steps of about 3
            // milliseconds, so DateTime.MinValue cannot be stored and a read-back value may differ
            // slightly from the one written.
            this._commandCollection[69].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[70].Connection = this.Connection;
            // Slot 70 overwrites all 33 non-key columns of the row with the matching Identifier.
            // There is no partial update, so every value must be supplied, including
            // LastUpdateDate, and an unassigned one stops the command. Zero affected rows means no
            // row had that Identifier.
            this._commandCollection[70].CommandText = @"UPDATE          TBL_Machine
SET                  Uuid = @Uuid, ProductName = @ProductName, ProtectFlag = @ProtectFlag, Name = @Name, SerialNo = @SerialNo, Capacity = @Capacity, Location = @Location, 
                        Number = @Number, PreviousGroupId = @PreviousGroupId, PreviousDefinitionId = @PreviousDefinitionId, Priority = @Priority, ExecuteStatus = @ExecuteStatus, 
                        ManagedStatus = @ManagedStatus, RunningStatus = @RunningStatus, HardwareStatus = @HardwareStatus, PowerStatus = @PowerStatus, 
                        OperatingSystemStatus = @OperatingSystemStatus, DedicatedStatus = @DedicatedStatus, MaintenanceStatus = @MaintenanceStatus, EventPolicyStatus = @EventPolicyStatus, 
                        PreviousPoolStatus = @PreviousPoolStatus, SummaryStatus = @SummaryStatus, Description = @Description, SubstanceFlag = @SubstanceFlag, Type = @Type, 
                        MachineSubType = @MachineSubType, Path = @Path, ManagedSubStatus = @ManagedSubStatus, UnitName = @UnitName, ExtendedUuid = @ExtendedUuid, MaintenanceOwner =@MaintenanceOwner, 
                        ThreadId =@ThreadId, LastUpdateDate = @LastUpdateDate
WHERE             (Identifier = @Identifier)";
            this._commandCollection[70].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Uuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Uuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ProductName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ProductName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ProtectFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "ProtectFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Name", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SerialNo", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "SerialNo", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Capacity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Capacity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Location", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Location", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Number", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PreviousGroupId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PreviousGroupId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PreviousDefinitionId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "PreviousDefinitionId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Priority", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Priority", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExecuteStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ExecuteStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RunningStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RunningStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@HardwareStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "HardwareStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PowerStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PowerStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@OperatingSystemStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "OperatingSystemStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DedicatedStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "DedicatedStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaintenanceStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenanceStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@EventPolicyStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "EventPolicyStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PreviousPoolStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "PreviousPoolStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SummaryStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "SummaryStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Description", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@SubstanceFlag", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "SubstanceFlag", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Type", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineSubType", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MachineSubType", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Path", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "Path", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ManagedSubStatus", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "ManagedSubStatus", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@UnitName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "UnitName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ExtendedUuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ExtendedUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MaintenanceOwner", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "MaintenanceOwner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @Identifier comes last and uses the Original row version, as in slot 1's delete.
            // When a data adapter fills it from a DataRow, it reads the key as loaded, so the
            // stored row is found even after the in-memory key changes. When the value is assigned
            // directly, the version setting has no effect.
            this._commandCollection[70].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
    }
}
