/*
 * Builds the fixed set of SQL commands this adapter runs against TBL_MachineAccessHistory: reads
 * by state or key, deletes, a single-row insert that returns the new key, and a full-row update by
 * key. InitCommandCollection fills a 24-slot array; slots 0 to 9 are set by literal index and the
 * other 14 through the QueryIndex_ constants. Callers pick a command by slot, set its parameter
 * values and run it. The nullable Charged, Gathered and DeleteMachine columns act as state
 * markers, and most queries filter on whether one of them is NULL. The array has to be built after
 * Connection can be read and before any slot is used.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.MachineAccessHistoryTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    internal partial class TBL_MachineAccessHistoryTableAdapter : global::ZenvoNor.ConfigurationManagement.Adapter.ElementTableAdapterBase<global::ZenvoNor.Model.MachineAccessHistory>, IElementTableAdapter<global::ZenvoNor.Model.MachineAccessHistory>, ITableAdapter<global::ZenvoNor.Model.MachineAccessHistory>
    {
        
        /// <summary>
        /// Creates every command from scratch and replaces any earlier array, so a second call
        /// throws away commands already handed out and any parameter values set on them. Each slot
        /// gets its own SqlCommand holding SQL text and typed parameter slots. Each parameter's
        /// Value starts as null, so nothing can be run until the caller fills it in. Every command
        /// here is plain CommandType.Text on the adapter's connection. None of them is executed,
        /// and the connection is not opened here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        private void InitCommandCollection() {
            // The 24 slots are 10 literal indices (0 to 9) plus 14 named QueryIndex_ constants.
            // Every slot is filled only if those constants are 14 distinct values from 10 to 23. A
            // duplicate would make a later assignment overwrite an earlier command and leave some
            // slot null. A value of 24 or more would throw IndexOutOfRangeException while this
            // method runs.
            this._commandCollection = new global::System.Data.SqlClient.SqlCommand[24];
            // Slot 0 reads the whole table with no filter and no parameters. On an empty table it
            // returns an empty result, not an error.
            this._commandCollection[0] = new global::System.Data.SqlClient.SqlCommand();
            // The command stores the SqlConnection object that Connection returns at this moment.
            // A different connection object supplied later reaches this command only if it is
            // assigned here again.
            this._commandCollection[0].Connection = this.Connection;
            // SELECT * returns columns in the table's own definition order, unlike the
            // alphabetical explicit lists used by the other reads. Code that reads columns by
            // position must not treat slot 0 and the other SELECTs as the same.
            this._commandCollection[0].CommandText = "SELECT * FROM TBL_MachineAccessHistory";
            // Text means the string is sent as a batch, and the named @ parameters are bound by
            // name, not by their position in the Parameters collection.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Deletes the rows whose Identifier equals the supplied value. If nothing matches, no
            // row is touched and the statement still succeeds with zero rows affected.
            this._commandCollection[1].CommandText = "DELETE FROM [TBL_MachineAccessHistory] WHERE ([Identifier] = @Identifier)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // This @Identifier is declared as SqlDbType.Variant with size 1024 and an empty source
            // column, so it is not bound from a row and takes only the Value the caller assigns.
            // The SELECT and UPDATE by Identifier use UniqueIdentifier instead. A Value left as
            // null makes SqlClient reject the command because a declared parameter was not
            // supplied. DBNull.Value runs but matches nothing, because Identifier = NULL is never
            // true in SQL.
            this._commandCollection[1].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.Variant, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[2] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Removes every history row of one machine in one statement, whatever their revision
            // or state. The embedded carriage return and line feed are only whitespace to SQL
            // Server.
            this._commandCollection[2].CommandText = "DELETE FROM [TBL_MachineAccessHistory] \r\nWHERE ([MachineId] = @MachineId)";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // DataRowVersion.Original matters only when a DataAdapter fills the value from a
            // DataRow. It then uses the row's pre-edit MachineId, so changing MachineId on a row
            // still deletes by the key it was loaded with. When the Value is set directly, the
            // version is ignored.
            this._commandCollection[2].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[3] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[3].Connection = this.Connection;
            // Deletes every row whose DeleteMachine marker is set and takes no parameters. It uses
            // the same filter as the DeleteMachine IS NOT NULL reads further on. A caller that
            // reads those rows and then runs this also removes any row that got the marker in
            // between.
            this._commandCollection[3].CommandText = "DELETE FROM TBL_MachineAccessHistory\r\nWHERE           (DeleteMachine IS NOT NULL)";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[4].Connection = this.Connection;
            // Slot 4 returns all 31 columns, listed alphabetically, for rows that already have a
            // Charged value. There is no ORDER BY, so row order is whatever the server returns and
            // may differ between runs.
            this._commandCollection[4].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NOT NULL)";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[5].Connection = this.Connection;
            // Narrows slot 4 to one machine. Both conditions must hold: with two charged rows and
            // one uncharged row for machine M, it returns only the two charged rows.
            this._commandCollection[5].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NOT NULL) AND (MachineId = @MachineId)";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            // Current is the row version a DataAdapter would read. It has no effect when the
            // caller sets Value directly, which is how a standalone query parameter is normally
            // filled.
            this._commandCollection[5].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[6].Connection = this.Connection;
            // Returns charged rows whose MachineId has no matching Identifier in TBL_Machine. Rows
            // come grouped by machine, then in ascending revision order: for machine A with
            // revisions 2,1 and machine B with revision 1, the order is A1, A2, B1 if A sorts
            // before B. Under SQL NOT IN rules, a row with a NULL MachineId is not returned. If
            // any TBL_Machine.Identifier is NULL, no row is returned at all.
            this._commandCollection[6].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NOT NULL) AND (MachineId NOT IN (SELECT Identifier FROM TBL_Machine)) ORDER BY MachineId, Revision";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[7].Connection = this.Connection;
            // Looks up rows by their key. Here @Identifier is typed UniqueIdentifier (16 bytes),
            // unlike the Variant parameter of the slot 1 delete. A missing key gives an empty
            // result.
            this._commandCollection[7].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Identifier = @Identifier)";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[8] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[8].Connection = this.Connection;
            // Returns the full history of one machine, oldest revision first. Stored revisions 3,
            // 1, 2 come back as 1, 2, 3. Rows with equal Revision come in no fixed order relative
            // to each other.
            this._commandCollection[8].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (MachineId = @MachineId) ORDER BY Revision";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[9] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Selects by profile with no state filter and no ORDER BY. Rows whose MachineProfileId
            // is NULL cannot be reached through this query, because an equality test with NULL is
            // never true.
            this._commandCollection[9].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (MachineProfileId = @MachineProfileId)";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineProfileId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineProfileId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // From here on, the slot number is whatever the named constant holds. Code that runs a
            // query must use the same constant, not a literal index.
            this._commandCollection[QueryIndex_GetDataByNotAvailableMachine] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByNotAvailableMachine].Connection = this.Connection;
            // Returns rows that carry a DeleteMachine marker. The SQL is the same as the
            // QueryIndex_GetNoMachine command, and the rows are the ones the slot 3 delete
            // removes.
            this._commandCollection[QueryIndex_GetDataByNotAvailableMachine].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (DeleteMachine IS NOT NULL)";
            this._commandCollection[QueryIndex_GetDataByNotAvailableMachine].CommandType = global::System.Data.CommandType.Text;
            // Both this slot and QueryIndex_GetNotCharged read uncharged rows. They are separate
            // commands, so parameters or settings changed on one do not affect the other.
            this._commandCollection[QueryIndex_GetDataByNotCharged] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetDataByNotCharged].Connection = this.Connection;
            // Charged IS NULL is the exact complement of the Charged IS NOT NULL filter in slot 4
            // and QueryIndex_GetCharged. Together they return every row of the table once. A row
            // with Charged set lands in the other query, never in both.
            this._commandCollection[QueryIndex_GetDataByNotCharged].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NULL)";
            this._commandCollection[QueryIndex_GetDataByNotCharged].CommandType = global::System.Data.CommandType.Text;
            // Runs the same SQL as slot 4 but through its own named slot, with no parameters.
            this._commandCollection[QueryIndex_GetCharged] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetCharged].Connection = this.Connection;
            // Same filter as slot 4. A row moves here from the uncharged queries once an update
            // writes a non-null Charged value for it.
            this._commandCollection[QueryIndex_GetCharged].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NOT NULL)";
            this._commandCollection[QueryIndex_GetCharged].CommandType = global::System.Data.CommandType.Text;
            // Gathered works as a second, independent NULL / NOT NULL state marker beside Charged.
            // A row can be gathered and uncharged at the same time.
            this._commandCollection[QueryIndex_GetGathered] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetGathered].Connection = this.Connection;
            // The complement of QueryIndex_GetNotGathered. A row is returned here once Gathered
            // holds any date, whatever that date is.
            this._commandCollection[QueryIndex_GetGathered].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Gathered IS NOT NULL)";
            this._commandCollection[QueryIndex_GetGathered].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetGatheredByMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetGatheredByMachineId].Connection = this.Connection;
            // Combines the Gathered marker with a single machine. If the machine has no gathered
            // rows, or the MachineId is unknown, the result is empty rather than an error.
            this._commandCollection[QueryIndex_GetGatheredByMachineId].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Gathered IS NOT NULL) AND (MachineId = @MachineId)";
            this._commandCollection[QueryIndex_GetGatheredByMachineId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetGatheredByMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Finds the newest revision of one machine using a correlated subquery on the same
            // table. The inner query is aliased so its MachineId refers to its own rows.
            this._commandCollection[QueryIndex_GetMaxRevisionByMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetMaxRevisionByMachineId].Connection = this.Connection;
            // Returns every row of the machine whose Revision equals that machine's highest
            // Revision. With revisions 1, 2, 3 it returns the one row with Revision 3. With 1, 3,
            // 3 it returns both rows with Revision 3. With no rows for the machine, MAX yields
            // NULL, nothing compares equal, and the result is empty.
            this._commandCollection[QueryIndex_GetMaxRevisionByMachineId].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (MachineId = @MachineId) AND (Revision = (SELECT MAX(Revision) " +
                    "AS MaxRevision FROM TBL_MachineAccessHistory AS TBL_MachineAccessHisto" +
                    "ry_1 WHERE (MachineId = @MachineId)))";
            this._commandCollection[QueryIndex_GetMaxRevisionByMachineId].CommandType = global::System.Data.CommandType.Text;
            // @MachineId appears twice in the SQL text, in the outer filter and in the subquery.
            // One parameter binds both, so a single Value sets both.
            this._commandCollection[QueryIndex_GetMaxRevisionByMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetNoMachine] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNoMachine].Connection = this.Connection;
            // Filters only on the DeleteMachine marker. It does not consult TBL_Machine, unlike
            // QueryIndex_GetNoMachineByUuid, and returns the same rows as
            // QueryIndex_GetDataByNotAvailableMachine.
            this._commandCollection[QueryIndex_GetNoMachine].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (DeleteMachine IS NOT NULL)";
            this._commandCollection[QueryIndex_GetNoMachine].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetNoMachineByUuid] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNoMachineByUuid].Connection = this.Connection;
            // Needs both conditions: the row's MachineUuid equals the value given, and its
            // MachineId has no match in TBL_Machine. A uuid whose machine still exists returns
            // nothing. As with slot 6, NOT IN returns no rows if TBL_Machine.Identifier contains a
            // NULL.
            this._commandCollection[QueryIndex_GetNoMachineByUuid].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (MachineUuid = @MachineUuid) AND (MachineId NOT IN" +
                    " (SELECT Identifier FROM TBL_Machine))";
            this._commandCollection[QueryIndex_GetNoMachineByUuid].CommandType = global::System.Data.CommandType.Text;
            // @MachineUuid is a Variant of size 1024 with no source column, so it takes only an
            // explicit Value. The insert and update write MachineUuid as UniqueIdentifier instead.
            // A Value left null makes the command fail with a missing-parameter error.
            this._commandCollection[QueryIndex_GetNoMachineByUuid].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineUuid", global::System.Data.SqlDbType.Variant, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetNotCharged] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNotCharged].Connection = this.Connection;
            // Same SQL as QueryIndex_GetDataByNotCharged, with no parameters and no ORDER BY.
            this._commandCollection[QueryIndex_GetNotCharged].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NULL)";
            this._commandCollection[QueryIndex_GetNotCharged].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetNotChargedByMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNotChargedByMachineId].Connection = this.Connection;
            // Uncharged rows of one machine. Together with slot 5 for the same MachineId, it
            // covers every row of that machine once.
            this._commandCollection[QueryIndex_GetNotChargedByMachineId].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Charged IS NULL) AND (MachineId = @MachineId)";
            this._commandCollection[QueryIndex_GetNotChargedByMachineId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetNotChargedByMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_GetNotGathered] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNotGathered].Connection = this.Connection;
            // Complement of QueryIndex_GetGathered: returns rows whose Gathered column is still
            // NULL.
            this._commandCollection[QueryIndex_GetNotGathered].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Gathered IS NULL)";
            this._commandCollection[QueryIndex_GetNotGathered].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetNotGatheredByMachineId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_GetNotGatheredByMachineId].Connection = this.Connection;
            // Uncharged-style filter on the Gathered marker for one machine. Rows whose MachineId
            // is NULL are never returned, because the equality test with NULL is never true.
            this._commandCollection[QueryIndex_GetNotGatheredByMachineId].CommandText = "SELECT Charged, CollectSoftware, DeleteMachine, Entry, Gathered, GroupPath, Identifier, LastUpdateDate, MachineId, MachineName, MachineProfileId, MachineUuid, Pool, PowerOff, PowerOn, ProfileName, Reconstruct, ResourcePoolCompoundId, ResourcePoolName, Revision, RevisionEnd, RevisionPowerOnMinutes, RevisionRunningMinutes, RevisionStart, Running, ServiceEnd, ServiceStart, Suspend, ThreadId, TotalPowerOnMinutes, TotalRunningMinutes FROM TBL_MachineAccessHistory WHERE (Gathered IS NULL) AND (MachineId = @MachineId)";
            this._commandCollection[QueryIndex_GetNotGatheredByMachineId].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[QueryIndex_GetNotGatheredByMachineId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Inserts one history row and hands back the key the database assigned to it.
            this._commandCollection[QueryIndex_InsertAndGetId] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_InsertAndGetId].Connection = this.Connection;
            // Identifier is left out of the column list, so the table assigns it. OUTPUT
            // Inserted.Identifier sends that value back as a one-row, one-column result, so the
            // command must be read as a query, for example as a scalar, to get the new key. The 30
            // named columns pair one-to-one with the 30 VALUES parameters in the same order.
            this._commandCollection[QueryIndex_InsertAndGetId].CommandText = "INSERT INTO [TBL_MachineAccessHistory] \r\n([MachineId], [MachineUuid], [MachineNam" +
                    "e], [Entry], [Revision], [RevisionStart], [RevisionEnd], [MachineProfileId], [" +
                    "ResourcePoolCompoundId], [ServiceStart], [ServiceEnd], [PowerOn], [PowerOff], [" +
                    "Suspend], [Running], [Pool], [CollectSoftware], [RevisionPowerOnMinutes], [Tota" +
                    "lPowerOnMinutes], [RevisionRunningMinutes], [TotalRunningMinutes], [Charged], [" +
                    "Reconstruct], [Gathered], [DeleteMachine], [GroupPath], [ProfileName], [Resourc" +
                    "ePoolName], \r\n[ThreadId], [LastUpdateDate]) \r\n\r\nOUTPUT Inserted.Identifier \r\n\r\nVALUE" +
                    "S \r\n(@MachineId, @MachineUuid, @MachineName, @Entry, @Revision, @RevisionStart," +
                    " @RevisionEnd, @MachineProfileId, @ResourcePoolCompoundId, @ServiceStart, @Servi" +
                    "ceEnd, @PowerOn, @PowerOff, @Suspend, @Running, @Pool, @CollectSoftware, @Revisi" +
                    "onPowerOnMinutes, @TotalPowerOnMinutes, @RevisionRunningMinutes, @TotalRunningMi" +
                    "nutes, @Charged, @Reconstruct, @Gathered, @DeleteMachine, @GroupPath, @ProfileNa" +
                    "me, @ResourcePoolName, \r\n@ThreadId, @LastUpdateDate)\r\n";
            // Runs as a single text batch, so the INSERT and its OUTPUT clause execute together,
            // and the returned Identifier belongs to this row.
            this._commandCollection[QueryIndex_InsertAndGetId].CommandType = global::System.Data.CommandType.Text;
            // The 30 parameters that follow match the 30 inserted columns by name. Their order
            // here does not matter for binding. Each parameter must get a Value, using
            // DBNull.Value for a NULL column, or SqlClient rejects the command.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // MachineUuid is written here as UniqueIdentifier, while the uuid lookup in
            // QueryIndex_GetNoMachineByUuid sends its value as Variant.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineUuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Size 2147483647 (int.MaxValue) puts no practical client-side length limit on the
            // text. The column's own type decides what the server accepts.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "MachineName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // SqlDbType.DateTime maps to SQL Server datetime, whose range starts at 1753-01-01. A
            // .NET DateTime before that, such as DateTime.MinValue, makes the command fail with an
            // overflow, so an unset date has to be sent as DBNull.Value. The same rule applies to
            // every DateTime parameter below.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Entry", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Entry", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Revision is a 4-byte int. The slot 8 ordering and the MAX in
            // QueryIndex_GetMaxRevisionByMachineId compare it numerically, so a higher value
            // written here becomes the machine's newest revision.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Revision", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Revision", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionStart", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionStart", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionEnd", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionEnd", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineProfileId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineProfileId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourcePoolCompoundId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolCompoundId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // ServiceStart and ServiceEnd are stored as given. Nothing here checks that the end is
            // later than the start.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServiceStart", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ServiceStart", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServiceEnd", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ServiceEnd", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PowerOn", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "PowerOn", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PowerOff", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "PowerOff", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Suspend", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Suspend", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Running", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Running", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Pool", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Pool", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@CollectSoftware", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "CollectSoftware", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The four minute counters are 4-byte ints, so each holds at most 2147483647 minutes,
            // about 4085 years at 525600 minutes per year. A larger .NET value cannot be sent.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionPowerOnMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionPowerOnMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TotalPowerOnMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TotalPowerOnMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionRunningMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionRunningMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TotalRunningMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TotalRunningMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Charged drives the charged and uncharged query pairs. Inserting DBNull.Value puts
            // the row in QueryIndex_GetNotCharged and QueryIndex_GetDataByNotCharged; any valid
            // date puts it in slot 4 and QueryIndex_GetCharged.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Charged", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Charged", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Reconstruct", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Reconstruct", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Gathered decides whether the new row appears in the gathered or the not-gathered
            // queries, both overall and per machine.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Gathered", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Gathered", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // A non-null DeleteMachine makes the row visible to the DeleteMachine IS NOT NULL
            // reads and subject to the bulk delete in slot 3.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DeleteMachine", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "DeleteMachine", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupPath", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "GroupPath", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ProfileName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ProfileName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourcePoolName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // ThreadId is bound as text, not as a number or GUID, so whatever string the caller
            // sets is stored unchanged.
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Overwrites one existing row, chosen by its key, with a complete set of column
            // values.
            this._commandCollection[QueryIndex_UpdateById] = new global::System.Data.SqlClient.SqlCommand();
            this._commandCollection[QueryIndex_UpdateById].Connection = this.Connection;
            // Every column except Identifier is assigned, so this is a full overwrite, not a
            // partial one. A parameter given DBNull.Value clears that column, even if the caller
            // meant to leave it alone. For example, setting only Charged and passing DBNull for
            // Gathered would also clear Gathered. If no row has the given Identifier, nothing
            // changes and zero rows are affected.
            this._commandCollection[QueryIndex_UpdateById].CommandText = @"UPDATE [TBL_MachineAccessHistory] 
SET 
[MachineId] = @MachineId, [MachineUuid] = @MachineUuid, [MachineName] = @MachineName, [Entry] = @Entry, [Revision] = @Revision, [RevisionStart] = @RevisionStart, [RevisionEnd] = @RevisionEnd, [MachineProfileId] = @MachineProfileId, [ResourcePoolCompoundId] = @ResourcePoolCompoundId, [ServiceStart] = @ServiceStart, [ServiceEnd] = @ServiceEnd, [PowerOn] = @PowerOn, [PowerOff] = @PowerOff, [Suspend] = @Suspend, [Running] = @Running, [Pool] = @Pool, [CollectSoftware] = @CollectSoftware, [RevisionPowerOnMinutes] = @RevisionPowerOnMinutes, [TotalPowerOnMinutes] = @TotalPowerOnMinutes, [RevisionRunningMinutes] = @RevisionRunningMinutes, [TotalRunningMinutes] = @TotalRunningMinutes, [Charged] = @Charged, 
[Reconstruct] = @Reconstruct, [Gathered] = @Gathered, [DeleteMachine] = @DeleteMachine, [GroupPath] = @GroupPath, [ProfileName] = @ProfileName, [ResourcePoolName] = @ResourcePoolName, 
[ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate 
WHERE  
([Identifier] = @Identifier) 
";
            // Runs as a single UPDATE statement filtered only by the key, with no check that the
            // row still holds the values it was loaded with.
            this._commandCollection[QueryIndex_UpdateById].CommandType = global::System.Data.CommandType.Text;
            // The first 30 parameters match the insert's list in name, type and size, one per
            // updated column. The last is the key.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineUuid", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineUuid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "MachineName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Entry", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Entry", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Revision", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "Revision", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionStart", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionStart", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionEnd", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionEnd", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@MachineProfileId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "MachineProfileId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourcePoolCompoundId", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolCompoundId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServiceStart", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ServiceStart", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ServiceEnd", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "ServiceEnd", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // PowerOn, PowerOff, Suspend, Running and Pool are all bound as DateTime. They follow
            // the datetime range rule: a date before 1753 fails, and an absent value must be
            // DBNull.Value.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PowerOn", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "PowerOn", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@PowerOff", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "PowerOff", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Suspend", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Suspend", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Running", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Running", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Pool", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Pool", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@CollectSoftware", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "CollectSoftware", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The revision and total minute counters are overwritten with the values given, not
            // added to the stored ones. Any accumulation has to happen before the values are
            // passed in.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionPowerOnMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionPowerOnMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TotalPowerOnMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TotalPowerOnMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@RevisionRunningMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "RevisionRunningMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@TotalRunningMinutes", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "TotalRunningMinutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Setting Charged to a date here moves the row from the uncharged queries to the
            // charged ones. Setting it to DBNull.Value moves it back.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Charged", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Charged", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Reconstruct", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Reconstruct", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Gathered", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "Gathered", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Writing a date into DeleteMachine here marks the row for the slot 3 bulk delete.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@DeleteMachine", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "DeleteMachine", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@GroupPath", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "GroupPath", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ProfileName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ProfileName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ResourcePoolName", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ResourcePoolName", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@ThreadId", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "ThreadId", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@LastUpdateDate", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "LastUpdateDate", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Only @Identifier uses DataRowVersion.Original. When a DataAdapter binds from a
            // DataRow, the row is found by the key it was loaded with, even if its Identifier
            // value was edited. When the Value is set directly, the version plays no part. A
            // missing key affects zero rows.
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new global::System.Data.SqlClient.SqlParameter("@Identifier", global::System.Data.SqlDbType.UniqueIdentifier, 16, global::System.Data.ParameterDirection.Input, 0, 0, "Identifier", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
    }
}
