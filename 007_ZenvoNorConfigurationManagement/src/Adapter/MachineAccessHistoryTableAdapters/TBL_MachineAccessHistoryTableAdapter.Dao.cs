/*
 * Stores and loads machine access history records in a SQL table, using SqlCommands held in the
 * adapter's CommandCollection. To write, Create and Update spread a model's fields into the
 * positional parameters of InsertAndGetId or UpdateById. Those methods turn missing values into
 * DBNull, open the connection only when it is not already open, run the command, and put the
 * connection back to the state it was in. Create writes the key returned by the insert back into
 * the model, and both write paths stamp the thread id and the current local time. To read, a
 * method picks a command by a fixed index or a QueryIndex constant, binds an id through
 * Utility.GetCommandById or uses Utility.GetCommand, and hands the command to Utility.ReadModel or
 * EnumerateModel with ModelReader.MachineAccessHistory.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.MachineAccessHistoryTableAdapters {
    using System;
    using System.Data;


    internal partial class TBL_MachineAccessHistoryTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MachineAccessHistory>, IElementTableAdapter<ZenvoNor.Model.MachineAccessHistory>
    {
        /// <summary>
        /// Runs the insert command and returns its first scalar result, which Create casts to the
        /// new row's Guid key. The thirty arguments are bound by position to Parameters[0] through
        /// [29], in the order they are declared here. Adding, removing or reordering a column
        /// therefore means changing the parameter list, these index assignments and the command's
        /// parameter collection together. A mismatch would write values into the wrong columns or
        /// fail on type conversion.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object InsertAndGetId(global::System.Nullable<global::System.Guid> MachineId, global::System.Nullable<global::System.Guid> MachineUuid, string MachineName, global::System.Nullable<global::System.DateTime> Entry, global::System.Nullable<int> Revision, global::System.Nullable<global::System.DateTime> RevisionStart, global::System.Nullable<global::System.DateTime> RevisionEnd, global::System.Nullable<global::System.Guid> MachineProfileId, global::System.Nullable<global::System.Guid> ResourcePoolCompoundId, global::System.Nullable<global::System.DateTime> ServiceStart, global::System.Nullable<global::System.DateTime> ServiceEnd, global::System.Nullable<global::System.DateTime> PowerOn, global::System.Nullable<global::System.DateTime> PowerOff, global::System.Nullable<global::System.DateTime> Suspend, global::System.Nullable<global::System.DateTime> Running, global::System.Nullable<global::System.DateTime> Pool, global::System.Nullable<global::System.DateTime> CollectSoftware, global::System.Nullable<int> RevisionPowerOnMinutes, global::System.Nullable<int> TotalPowerOnMinutes, global::System.Nullable<int> RevisionRunningMinutes, global::System.Nullable<int> TotalRunningMinutes, global::System.Nullable<global::System.DateTime> Charged, global::System.Nullable<global::System.DateTime> Reconstruct, global::System.Nullable<global::System.DateTime> Gathered, global::System.Nullable<global::System.DateTime> DeleteMachine, string GroupPath, string ProfileName, string ResourcePoolName, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate) {
            // The command object comes from the shared CommandCollection and is reused on every
            // call. Every parameter from 0 to 29 is assigned in one branch or the other before
            // execution, so no value is carried over from an earlier insert.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            // A nullable value type with no value is bound as DBNull.Value, so the column receives
            // SQL NULL rather than a null reference. For example, Revision = null binds DBNull,
            // while Revision = 0 binds the integer 0.
            if ((MachineId.HasValue == true)) {
                command.Parameters[0].Value = ((System.Guid)(MachineId.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((MachineUuid.HasValue == true)) {
                command.Parameters[1].Value = ((System.Guid)(MachineUuid.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            // Strings are tested only for a null reference. An empty string is bound as an empty
            // string, not as NULL, so a caller that wants NULL stored must pass null.
            if ((MachineName == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(MachineName));
            }
            if ((Entry.HasValue == true)) {
                command.Parameters[3].Value = ((System.DateTime)(Entry.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((Revision.HasValue == true)) {
                command.Parameters[4].Value = ((int)(Revision.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((RevisionStart.HasValue == true)) {
                command.Parameters[5].Value = ((System.DateTime)(RevisionStart.Value));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((RevisionEnd.HasValue == true)) {
                command.Parameters[6].Value = ((System.DateTime)(RevisionEnd.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((MachineProfileId.HasValue == true)) {
                command.Parameters[7].Value = ((System.Guid)(MachineProfileId.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ResourcePoolCompoundId.HasValue == true)) {
                command.Parameters[8].Value = ((System.Guid)(ResourcePoolCompoundId.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((ServiceStart.HasValue == true)) {
                command.Parameters[9].Value = ((System.DateTime)(ServiceStart.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ServiceEnd.HasValue == true)) {
                command.Parameters[10].Value = ((System.DateTime)(ServiceEnd.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((PowerOn.HasValue == true)) {
                command.Parameters[11].Value = ((System.DateTime)(PowerOn.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((PowerOff.HasValue == true)) {
                command.Parameters[12].Value = ((System.DateTime)(PowerOff.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((Suspend.HasValue == true)) {
                command.Parameters[13].Value = ((System.DateTime)(Suspend.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((Running.HasValue == true)) {
                command.Parameters[14].Value = ((System.DateTime)(Running.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((Pool.HasValue == true)) {
                command.Parameters[15].Value = ((System.DateTime)(Pool.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((CollectSoftware.HasValue == true)) {
                command.Parameters[16].Value = ((System.DateTime)(CollectSoftware.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            // The four minute counters are bound as plain ints with no range check here, so any
            // int, including a negative one, reaches the database unchanged.
            if ((RevisionPowerOnMinutes.HasValue == true)) {
                command.Parameters[17].Value = ((int)(RevisionPowerOnMinutes.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((TotalPowerOnMinutes.HasValue == true)) {
                command.Parameters[18].Value = ((int)(TotalPowerOnMinutes.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((RevisionRunningMinutes.HasValue == true)) {
                command.Parameters[19].Value = ((int)(RevisionRunningMinutes.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((TotalRunningMinutes.HasValue == true)) {
                command.Parameters[20].Value = ((int)(TotalRunningMinutes.Value));
            }
            else {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((Charged.HasValue == true)) {
                command.Parameters[21].Value = ((System.DateTime)(Charged.Value));
            }
            else {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((Reconstruct.HasValue == true)) {
                command.Parameters[22].Value = ((System.DateTime)(Reconstruct.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((Gathered.HasValue == true)) {
                command.Parameters[23].Value = ((System.DateTime)(Gathered.Value));
            }
            else {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((DeleteMachine.HasValue == true)) {
                command.Parameters[24].Value = ((System.DateTime)(DeleteMachine.Value));
            }
            else {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((GroupPath == null)) {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[25].Value = ((string)(GroupPath));
            }
            if ((ProfileName == null)) {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[26].Value = ((string)(ProfileName));
            }
            if ((ResourcePoolName == null)) {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[27].Value = ((string)(ResourcePoolName));
            }
            // ThreadId and LastUpdateDate fill the last two value slots. Create takes them from
            // Utility.GetThreadID() and DateTime.Now rather than from the model, so each insert
            // made through Create is stamped with the calling thread and the local time.
            if ((ThreadId == null)) {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[28].Value = ((string)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                command.Parameters[29].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            // The connection state is captured before opening so that the finally block can
            // restore it. A connection the caller had already opened is left open, while one that
            // this method opens itself is closed again.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is masked rather than compared for
            // equality. A state such as Open combined with Executing still counts as open and is
            // not opened a second time.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                // ExecuteScalar gives the first column of the first row of the result, or null
                // when the statement returns no rows.
                returnValue = command.ExecuteScalar();
            }
            finally {
                // The connection is closed only when the earlier state was exactly Closed, which
                // keeps the call neutral. Trace: Closed, then opened, executed, closed again;
                // versus Open, executed, still Open. Because this is a finally block, the close
                // also happens when the command throws, and the exception still reaches the
                // caller.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // Both a missing result (null) and a database NULL (DBNull) become a null reference,
            // so callers need only one check. Create unboxes the result straight to Guid, so it
            // depends on the insert returning a non-null key; a null here would make that cast
            // throw NullReferenceException.
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }

        /// <summary>
        /// Runs the update command and returns the number of rows it changed, as reported by
        /// ExecuteNonQuery. Its first thirty parameters use the same positions and the same
        /// null-to-DBNull mapping as InsertAndGetId, and the row key is added at position 30. The
        /// two methods' parameter lists must therefore stay aligned with their own commands.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int UpdateById(global::System.Nullable<global::System.Guid> MachineId, global::System.Nullable<global::System.Guid> MachineUuid, string MachineName, global::System.Nullable<global::System.DateTime> Entry, global::System.Nullable<int> Revision, global::System.Nullable<global::System.DateTime> RevisionStart, global::System.Nullable<global::System.DateTime> RevisionEnd, global::System.Nullable<global::System.Guid> MachineProfileId, global::System.Nullable<global::System.Guid> ResourcePoolCompoundId, global::System.Nullable<global::System.DateTime> ServiceStart, global::System.Nullable<global::System.DateTime> ServiceEnd, global::System.Nullable<global::System.DateTime> PowerOn, global::System.Nullable<global::System.DateTime> PowerOff, global::System.Nullable<global::System.DateTime> Suspend, global::System.Nullable<global::System.DateTime> Running, global::System.Nullable<global::System.DateTime> Pool, global::System.Nullable<global::System.DateTime> CollectSoftware, global::System.Nullable<int> RevisionPowerOnMinutes, global::System.Nullable<int> TotalPowerOnMinutes, global::System.Nullable<int> RevisionRunningMinutes, global::System.Nullable<int> TotalRunningMinutes, global::System.Nullable<global::System.DateTime> Charged, global::System.Nullable<global::System.DateTime> Reconstruct, global::System.Nullable<global::System.DateTime> Gathered, global::System.Nullable<global::System.DateTime> DeleteMachine, string GroupPath, string ProfileName, string ResourcePoolName, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate, System.Guid Identifier) {
            // The command is found through QueryIndex_UpdateById and is the same SqlCommand
            // instance on each call. Each value parameter is reassigned below before the command
            // runs.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            if ((MachineId.HasValue == true)) {
                command.Parameters[0].Value = ((System.Guid)(MachineId.Value));
            }
            else {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((MachineUuid.HasValue == true)) {
                command.Parameters[1].Value = ((System.Guid)(MachineUuid.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((MachineName == null)) {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[2].Value = ((string)(MachineName));
            }
            if ((Entry.HasValue == true)) {
                command.Parameters[3].Value = ((System.DateTime)(Entry.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((Revision.HasValue == true)) {
                command.Parameters[4].Value = ((int)(Revision.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((RevisionStart.HasValue == true)) {
                command.Parameters[5].Value = ((System.DateTime)(RevisionStart.Value));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((RevisionEnd.HasValue == true)) {
                command.Parameters[6].Value = ((System.DateTime)(RevisionEnd.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((MachineProfileId.HasValue == true)) {
                command.Parameters[7].Value = ((System.Guid)(MachineProfileId.Value));
            }
            else {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((ResourcePoolCompoundId.HasValue == true)) {
                command.Parameters[8].Value = ((System.Guid)(ResourcePoolCompoundId.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((ServiceStart.HasValue == true)) {
                command.Parameters[9].Value = ((System.DateTime)(ServiceStart.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ServiceEnd.HasValue == true)) {
                command.Parameters[10].Value = ((System.DateTime)(ServiceEnd.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((PowerOn.HasValue == true)) {
                command.Parameters[11].Value = ((System.DateTime)(PowerOn.Value));
            }
            else {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((PowerOff.HasValue == true)) {
                command.Parameters[12].Value = ((System.DateTime)(PowerOff.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((Suspend.HasValue == true)) {
                command.Parameters[13].Value = ((System.DateTime)(Suspend.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((Running.HasValue == true)) {
                command.Parameters[14].Value = ((System.DateTime)(Running.Value));
            }
            else {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((Pool.HasValue == true)) {
                command.Parameters[15].Value = ((System.DateTime)(Pool.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((CollectSoftware.HasValue == true)) {
                command.Parameters[16].Value = ((System.DateTime)(CollectSoftware.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((RevisionPowerOnMinutes.HasValue == true)) {
                command.Parameters[17].Value = ((int)(RevisionPowerOnMinutes.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((TotalPowerOnMinutes.HasValue == true)) {
                command.Parameters[18].Value = ((int)(TotalPowerOnMinutes.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((RevisionRunningMinutes.HasValue == true)) {
                command.Parameters[19].Value = ((int)(RevisionRunningMinutes.Value));
            }
            else {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((TotalRunningMinutes.HasValue == true)) {
                command.Parameters[20].Value = ((int)(TotalRunningMinutes.Value));
            }
            else {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((Charged.HasValue == true)) {
                command.Parameters[21].Value = ((System.DateTime)(Charged.Value));
            }
            else {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((Reconstruct.HasValue == true)) {
                command.Parameters[22].Value = ((System.DateTime)(Reconstruct.Value));
            }
            else {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((Gathered.HasValue == true)) {
                command.Parameters[23].Value = ((System.DateTime)(Gathered.Value));
            }
            else {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((DeleteMachine.HasValue == true)) {
                command.Parameters[24].Value = ((System.DateTime)(DeleteMachine.Value));
            }
            else {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((GroupPath == null)) {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[25].Value = ((string)(GroupPath));
            }
            if ((ProfileName == null)) {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[26].Value = ((string)(ProfileName));
            }
            if ((ResourcePoolName == null)) {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[27].Value = ((string)(ResourcePoolName));
            }
            if ((ThreadId == null)) {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[28].Value = ((string)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                command.Parameters[29].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            // Identifier is a non-nullable Guid, so it has no DBNull branch and its value is
            // always bound directly.
            command.Parameters[30].Value = ((System.Guid)(Identifier));
            // Same open-and-restore pattern as the insert: only a connection found closed is
            // opened here and then closed in the finally block.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // ExecuteNonQuery reports how many rows the statement changed. Update passes that
                // number on unchanged, so a caller sees 0 when nothing was changed.
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Builds an adapter bound to a session. The chained parameterless constructor runs first,
        /// and then the session, the sort key and the table name are recorded for this instance.
        /// </summary>
        internal TBL_MachineAccessHistoryTableAdapter(Transaction session)
            :this(){
            // The session is stored on the instance before it is pushed into the commands, so both
            // the field and the prepared commands refer to the same Transaction object.
            m_Session = session;
            // m_SortKey names the ordering columns as a comma-separated list, with MachineId first
            // and Revision second.
            m_SortKey = "MachineId, Revision";
            // The session, the data adapter and the whole command collection are passed together
            // to SetSessionToCommand. The reads and writes in this adapter then run through the
            // commands it has prepared.
            this.SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            // The table name comes from the first table mapping's DataSetTable. Indexing
            // TableMappings[0] requires at least one mapping; the indexer throws on an empty
            // collection.
            m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// Releases the adapter, its connection and its commands only once, because the disposed
        /// flag turns later calls into no-ops. The resources are released whether disposing is true
        /// or false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The table adapter's own resources are released before base.Dispose runs. The
                // flag is set only after both steps, so an exception in either one leaves disposed
                // false.
                DisposeTableAdapter(this.Adapter, this.Connection, this.CommandCollection);
                base.Dispose(disposing);
                disposed = true;
            }
        }

        /// <summary>
        /// Inserts the model as a new row and writes the returned key into model.Identifier, so
        /// afterwards the same object can be passed to Update, Delete or Read. Date fields go
        /// through Utility.ConvertDate before they are bound, while Guid, int and string fields are
        /// passed as they are.
        /// </summary>
        public int Create(ZenvoNor.Model.MachineAccessHistory model) {
            model.Identifier = (System.Guid)InsertAndGetId(model.MachineId, model.MachineUuid, model.MachineName, Utility.ConvertDate(model.Entry), model.Revision, Utility.ConvertDate(model.RevisionStart), Utility.ConvertDate(model.RevisionEnd), model.MachineProfileId, model.ResourcePoolCompoundId, Utility.ConvertDate(model.ServiceStart), Utility.ConvertDate(model.ServiceEnd), Utility.ConvertDate(model.PowerOn), Utility.ConvertDate(model.PowerOff), Utility.ConvertDate(model.Suspend), Utility.ConvertDate(model.Running), Utility.ConvertDate(model.Pool), Utility.ConvertDate(model.CollectSoftware), model.RevisionPowerOnMinutes, model.TotalPowerOnMinutes, model.RevisionRunningMinutes, model.TotalRunningMinutes, Utility.ConvertDate(model.Charged), Utility.ConvertDate(model.Reconstruct), Utility.ConvertDate(model.Gathered), Utility.ConvertDate(model.DeleteMachine), model.GroupPath, model.ProfileName, model.ResourcePoolName, Utility.GetThreadID(), DateTime.Now);
            // The result is the constant 1 whenever InsertAndGetId returns without throwing. It is
            // not a row count read from the database.
            return 1;
        }

        /// <summary>
        /// Rewrites every column of the row identified by model.Identifier from the model, stamps
        /// ThreadId and LastUpdateDate afresh, and returns the row count from UpdateById. All
        /// columns are sent, so a field left null on the model is written as NULL rather than left
        /// unchanged.
        /// </summary>
        public int Update(ZenvoNor.Model.MachineAccessHistory model) {
            return this.UpdateById(model.MachineId, model.MachineUuid, model.MachineName, Utility.ConvertDate(model.Entry), model.Revision, Utility.ConvertDate(model.RevisionStart), Utility.ConvertDate(model.RevisionEnd), model.MachineProfileId, model.ResourcePoolCompoundId, Utility.ConvertDate(model.ServiceStart), Utility.ConvertDate(model.ServiceEnd), Utility.ConvertDate(model.PowerOn), Utility.ConvertDate(model.PowerOff), Utility.ConvertDate(model.Suspend), Utility.ConvertDate(model.Running), Utility.ConvertDate(model.Pool), Utility.ConvertDate(model.CollectSoftware), model.RevisionPowerOnMinutes, model.TotalPowerOnMinutes, model.RevisionRunningMinutes, model.TotalRunningMinutes, Utility.ConvertDate(model.Charged), Utility.ConvertDate(model.Reconstruct), Utility.ConvertDate(model.Gathered), Utility.ConvertDate(model.DeleteMachine), model.GroupPath, model.ProfileName, model.ResourcePoolName, Utility.GetThreadID(), DateTime.Now, model.Identifier);
        }

        /// <summary>
        /// Deletes using only the model's Identifier; the other fields of the model are not read.
        /// The return value is whatever DeleteById reports.
        /// </summary>
        public int Delete(ZenvoNor.Model.MachineAccessHistory model) {
            return this.DeleteById(model.Identifier);
        }

        /// <summary>
        /// Loads one record by key. Utility.GetCommandById prepares the command at index 7 with
        /// ElementId, and Utility.ReadModel maps the result through
        /// ModelReader.MachineAccessHistory, with ExtendedParameterDao passed along.
        /// </summary>
        public ZenvoNor.Model.MachineAccessHistory Read(System.Guid ElementId) {
            global::System.Data.SqlClient.SqlCommand cmd = Utility.GetCommandById(CommandCollection[7], ElementId);
            return Utility.ReadModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// Enumerates using the command at index 0 with no key bound, and hands that command to
        /// Utility.EnumerateModel as it is.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ZenvoNor.Model.MachineAccessHistory> Enumerate() {
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, this.CommandCollection[0], ExtendedParameterDao);
        }

        /// <summary>
        /// Passes the machine id to DeleteByMachineId and returns its result, giving callers inside
        /// the assembly a way to remove history by machine rather than by row key.
        /// </summary>
        internal int DeleteByMachine(System.Guid machineId)
        {
            return this.DeleteByMachineId(machineId);
        }

        /// <summary>
        /// Reads a single record for a machine using the command at
        /// QueryIndex_GetMaxRevisionByMachineId, bound to machine.Identifier. The machine must not
        /// be null, because its Identifier is read before any query runs.
        /// </summary>
        internal Model.MachineAccessHistory ReadLatest(Model.Machine machine)
        {
            global::System.Data.SqlClient.SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetMaxRevisionByMachineId], machine.Identifier);
            return Utility.ReadModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// This overload of Enumerate filters by machine: the command at index 8 receives machineId
        /// as its bound id.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> Enumerate(Guid machineId)
        {
            global::System.Data.SqlClient.SqlCommand cmd = Utility.GetCommandById(CommandCollection[8], machineId);
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// Follows the same pattern as the machine overload, but binds a profile id to the command
        /// at index 9.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> EnumerateByMachineProfile(Guid profileId)
        {
            global::System.Data.SqlClient.SqlCommand cmd = Utility.GetCommandById(CommandCollection[9], profileId);
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// The flag selects one of two commands that take no key: QueryIndex_GetGathered for true
        /// and QueryIndex_GetNotGathered for false. Utility.GetCommand is used instead of
        /// GetCommandById because no id is bound.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> EnumerateGathered(bool gathered)
        {
            global::System.Data.SqlClient.SqlCommand cmd = null;
            if (gathered)
            {
                cmd = Utility.GetCommand(CommandCollection[QueryIndex_GetGathered]);
            }
            else
            {
                cmd = Utility.GetCommand(CommandCollection[QueryIndex_GetNotGathered]);
            }
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// Machine-scoped form of the previous method: the flag chooses between the two
        /// by-machine-id commands, and machineId is bound to whichever one is chosen.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> EnumerateGathered(Guid machineId, bool gathered)
        {
            global::System.Data.SqlClient.SqlCommand cmd = null;
            if (gathered)
            {
                cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetGatheredByMachineId], machineId);
            }
            else
            {
                cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetNotGatheredByMachineId], machineId);
            }
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// Mirrors EnumerateGathered(bool) for the charged state: true uses QueryIndex_GetCharged
        /// and false uses QueryIndex_GetNotCharged, neither with a bound id.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> EnumerateCharged(bool charged)
        {
            global::System.Data.SqlClient.SqlCommand cmd = null;
            if (charged)
            {
                cmd = Utility.GetCommand(CommandCollection[QueryIndex_GetCharged]);
            }
            else
            {
                cmd = Utility.GetCommand(CommandCollection[QueryIndex_GetNotCharged]);
            }
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// The true branch uses the command at index 5 and the false branch uses
        /// QueryIndex_GetNotChargedByMachineId. Both receive machineId through GetCommandById and
        /// are read with the same model reader.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> EnumerateCharged(Guid machineId, bool charged)
        {
            global::System.Data.SqlClient.SqlCommand cmd = null;
            if (charged)
            {
                cmd = Utility.GetCommandById(CommandCollection[5], machineId);
            }
            else
            {
                cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetNotChargedByMachineId], machineId);
            }
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }

        /// <summary>
        /// Runs the command at QueryIndex_GetNoMachine with no id bound and enumerates its result
        /// through the same reader and ExtendedParameterDao.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Model.MachineAccessHistory> EnumerateNoMachine()
        {
            var cmd = Utility.GetCommand(CommandCollection[QueryIndex_GetNoMachine]);
            return Utility.EnumerateModel(ModelReader.MachineAccessHistory, cmd, ExtendedParameterDao);
        }
    }
}
