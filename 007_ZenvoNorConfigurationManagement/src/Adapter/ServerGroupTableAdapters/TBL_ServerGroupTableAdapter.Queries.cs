/*
 * Runs SQL Server commands that update and delete server group rows and count pool groups for a
 * pair of machine ids, each through a command object held by the adapter. The full Update copies
 * 27 new column values and the original values into UpdateCommand's parameters by position, then
 * executes it. The shorter Update keeps the row's key unchanged by passing the original identifier
 * in as the new one. DeleteById and GetPoolGroupCountByMachineId each pick a prepared command from
 * CommandCollection, fill its parameters and execute it. Every method opens the shared connection
 * only if it is not already open, and closes it afterwards only if it was closed beforehand, so a
 * caller that opens the connection first can run several of these calls on one connection.
 */
namespace ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_ServerGroupTableAdapter : ZenvoNor.ConfigurationManagement.Adapter.ElementTableAdapterBase<ZenvoNor.Model.ServerGroup>, ZenvoNor.ConfigurationManagement.Adapter.IElementTableAdapter<ZenvoNor.Model.ServerGroup>, ZenvoNor.ConfigurationManagement.Adapter.ITableAdapter<ZenvoNor.Model.ServerGroup> {
        
        /// <summary>
        /// Writes one row through UpdateCommand and returns the affected-row count from
        /// ExecuteNonQuery. The first 27 arguments are the values to write, and the Original_
        /// arguments are the values the row held when it was read. Only the identifier and the
        /// non-string columns have an Original_ argument; Name, DpmWebIpAddress,
        /// DpmManagerIpAddress, Description, DefaultAccount, DefaultPassword, TenantId, MailTo and
        /// ThreadId have none. UpdateCommand's connection must be set, because the method reads its
        /// State before executing.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(System.Guid Identifier, string Name, global::System.Nullable<System.Guid> ParentGroupId, int OperatingSystemType, int PoolServerSearchMode, global::System.Nullable<int> Priority, string DpmWebIpAddress, string DpmManagerIpAddress, global::System.Nullable<bool> SanBootFlag, string Description, global::System.Nullable<int> Type, global::System.Nullable<System.Guid> ResourceGroupId, string DefaultAccount, string DefaultPassword, global::System.Nullable<int> SubType, global::System.Nullable<int> MinRunningCount, global::System.Nullable<int> MaxRunningCount, global::System.Nullable<int> ScaleOutCount, global::System.Nullable<int> ScaleInCount, string TenantId, global::System.Nullable<bool> ScaleOutGroup, global::System.Nullable<int> ScaleInMode, global::System.Nullable<int> VmsLicenseMode, string MailTo, global::System.Nullable<bool> UseHigherPolicy, string ThreadId, global::System.Nullable<System.DateTime> LastUpdateDate, System.Guid Original_Identifier, global::System.Nullable<System.Guid> Original_ParentGroupId, int Original_OperatingSystemType, int Original_PoolServerSearchMode, global::System.Nullable<int> Original_Priority, global::System.Nullable<bool> Original_SanBootFlag, global::System.Nullable<int> Original_Type, global::System.Nullable<System.Guid> Original_ResourceGroupId, global::System.Nullable<int> Original_SubType, global::System.Nullable<int> Original_MinRunningCount, global::System.Nullable<int> Original_MaxRunningCount, global::System.Nullable<int> Original_ScaleOutCount, global::System.Nullable<int> Original_ScaleInCount, global::System.Nullable<bool> Original_ScaleOutGroup, global::System.Nullable<int> Original_ScaleInMode, global::System.Nullable<int> Original_VmsLicenseMode, global::System.Nullable<bool> Original_UseHigherPolicy, global::System.Nullable<System.DateTime> Original_LastUpdateDate) {
            // Parameters are addressed only by index, so the order of these assignments must match
            // the order of UpdateCommand's parameter collection. Adding or removing a column
            // shifts every later index, both here and in the original-value block below.
            this.Adapter.UpdateCommand.Parameters[0].Value = ((System.Guid)(Identifier));
            // A string argument that is null is stored as DBNull.Value, because ADO.NET does not
            // send a parameter whose Value is plain null as SQL NULL. Every string column below
            // follows the same pattern.
            if ((Name == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((string)(Name));
            }
            // Nullable value-type arguments become DBNull.Value when HasValue is false, and the
            // unwrapped value otherwise. For example, a ParentGroupId of null writes NULL to the
            // parent column rather than Guid.Empty.
            if ((ParentGroupId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((System.Guid)(ParentGroupId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = System.DBNull.Value;
            }
            // OperatingSystemType and PoolServerSearchMode are plain ints, so they have no null
            // branch and are always written as given.
            this.Adapter.UpdateCommand.Parameters[3].Value = ((int)(OperatingSystemType));
            this.Adapter.UpdateCommand.Parameters[4].Value = ((int)(PoolServerSearchMode));
            if ((Priority.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((int)(Priority.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = System.DBNull.Value;
            }
            if ((DpmWebIpAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((string)(DpmWebIpAddress));
            }
            if ((DpmManagerIpAddress == null)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((string)(DpmManagerIpAddress));
            }
            if ((SanBootFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((bool)(SanBootFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = System.DBNull.Value;
            }
            if ((Description == null)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((string)(Description));
            }
            if ((Type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((int)(Type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = System.DBNull.Value;
            }
            if ((ResourceGroupId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((System.Guid)(ResourceGroupId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = System.DBNull.Value;
            }
            if ((DefaultAccount == null)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((string)(DefaultAccount));
            }
            // DefaultPassword is copied into the parameter exactly as passed, with the same
            // null-to-DBNull rule as the other strings.
            if ((DefaultPassword == null)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((string)(DefaultPassword));
            }
            if ((SubType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((int)(SubType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = System.DBNull.Value;
            }
            if ((MinRunningCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((int)(MinRunningCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = System.DBNull.Value;
            }
            if ((MaxRunningCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((int)(MaxRunningCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = System.DBNull.Value;
            }
            if ((ScaleOutCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((int)(ScaleOutCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = System.DBNull.Value;
            }
            if ((ScaleInCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((int)(ScaleInCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = System.DBNull.Value;
            }
            if ((TenantId == null)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((string)(TenantId));
            }
            if ((ScaleOutGroup.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((bool)(ScaleOutGroup.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = System.DBNull.Value;
            }
            // ScaleInMode and VmsLicenseMode are nullable ints like the scale counts above. Each
            // takes the next index in sequence, 21 and 22.
            if ((ScaleInMode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((int)(ScaleInMode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = System.DBNull.Value;
            }
            if ((VmsLicenseMode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((int)(VmsLicenseMode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = System.DBNull.Value;
            }
            if ((MailTo == null)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((string)(MailTo));
            }
            if ((UseHigherPolicy.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((bool)(UseHigherPolicy.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = System.DBNull.Value;
            }
            // ThreadId is a string, so its null check tests the reference itself rather than
            // HasValue.
            if ((ThreadId == null)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((string)(ThreadId));
            }
            // LastUpdateDate is the last new-value parameter, at index 26. Index 27 starts the
            // block of original values.
            if ((LastUpdateDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = System.DBNull.Value;
            }
            // Original_Identifier is not nullable, so it fills a single parameter with no
            // companion flag.
            this.Adapter.UpdateCommand.Parameters[27].Value = ((System.Guid)(Original_Identifier));
            // Each nullable original value fills two adjacent parameters: a flag first, then the
            // value. The flag is 1 when the original was null and 0 when it had a value, so the
            // command can tell a null original from a real one. For example, a null
            // Original_ParentGroupId gives [28]=1 and [29]=DBNull, while a set one gives [28]=0
            // and [29]=the Guid.
            if ((Original_ParentGroupId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[29].Value = ((System.Guid)(Original_ParentGroupId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[29].Value = System.DBNull.Value;
            }
            // The non-nullable originals at 30 and 31 take one parameter each and no flag. That is
            // why the flag/value pairs start again at 32 and then run in even/odd order.
            this.Adapter.UpdateCommand.Parameters[30].Value = ((int)(Original_OperatingSystemType));
            this.Adapter.UpdateCommand.Parameters[31].Value = ((int)(Original_PoolServerSearchMode));
            // Priority's pair is 32/33, and each later nullable original advances by two in the
            // same order as its new-value column.
            if ((Original_Priority.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[33].Value = ((int)(Original_Priority.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[33].Value = System.DBNull.Value;
            }
            if ((Original_SanBootFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[35].Value = ((bool)(Original_SanBootFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[35].Value = System.DBNull.Value;
            }
            if ((Original_Type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[37].Value = ((int)(Original_Type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[37].Value = System.DBNull.Value;
            }
            // For Original_ResourceGroupId the value slot holds a Guid, where the integer pairs
            // before it hold ints. Only the type of the value slot changes; the flag is still an
            // int boxed as object.
            if ((Original_ResourceGroupId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[39].Value = ((System.Guid)(Original_ResourceGroupId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[39].Value = System.DBNull.Value;
            }
            if ((Original_SubType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[41].Value = ((int)(Original_SubType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[41].Value = System.DBNull.Value;
            }
            if ((Original_MinRunningCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[43].Value = ((int)(Original_MinRunningCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[43].Value = System.DBNull.Value;
            }
            if ((Original_MaxRunningCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[45].Value = ((int)(Original_MaxRunningCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[45].Value = System.DBNull.Value;
            }
            if ((Original_ScaleOutCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[47].Value = ((int)(Original_ScaleOutCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[47].Value = System.DBNull.Value;
            }
            if ((Original_ScaleInCount.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[49].Value = ((int)(Original_ScaleInCount.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[49].Value = System.DBNull.Value;
            }
            // The boolean originals, ScaleOutGroup here and UseHigherPolicy further down, follow
            // the same 0/1 flag rule. The flag describes whether the original was null, not the
            // bool's own value.
            if ((Original_ScaleOutGroup.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[51].Value = ((bool)(Original_ScaleOutGroup.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[51].Value = System.DBNull.Value;
            }
            if ((Original_ScaleInMode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[53].Value = ((int)(Original_ScaleInMode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[53].Value = System.DBNull.Value;
            }
            if ((Original_VmsLicenseMode.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[55].Value = ((int)(Original_VmsLicenseMode.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[54].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[55].Value = System.DBNull.Value;
            }
            if ((Original_UseHigherPolicy.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[57].Value = ((bool)(Original_UseHigherPolicy.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[56].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[57].Value = System.DBNull.Value;
            }
            // LastUpdateDate's pair 58/59 is the last one, so UpdateCommand is expected to hold 60
            // parameters in total. A shorter collection would make the indexer throw before
            // anything executes.
            if ((Original_LastUpdateDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[59].Value = ((System.DateTime)(Original_LastUpdateDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[58].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[59].Value = System.DBNull.Value;
            }
            // The state is captured before any Open call, so the finally block can put the
            // connection back the way the caller left it.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // Open is tested as a bit flag within State, and the connection is opened only when
            // that bit is missing. A connection the caller already opened is reused as it is.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            // ExecuteNonQuery runs inside try so that the close in finally still happens when the
            // command throws. The exception still reaches the caller, and returnValue is not used
            // in that case.
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // The connection is closed only when it was Closed before the call. A connection
                // that was open beforehand is left open, both on success and on failure.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            // The affected-row count comes straight from ExecuteNonQuery. Callers can treat 0 as
            // no row having been changed.
            return returnValue;
        }
        
        /// <summary>
        /// This overload takes no separate new Identifier. It forwards Original_Identifier into
        /// both the new-key slot and the original-key slot, so a row updated through it keeps its
        /// key. All other arguments pass through in the same order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(string Name, global::System.Nullable<System.Guid> ParentGroupId, int OperatingSystemType, int PoolServerSearchMode, global::System.Nullable<int> Priority, string DpmWebIpAddress, string DpmManagerIpAddress, global::System.Nullable<bool> SanBootFlag, string Description, global::System.Nullable<int> Type, global::System.Nullable<System.Guid> ResourceGroupId, string DefaultAccount, string DefaultPassword, global::System.Nullable<int> SubType, global::System.Nullable<int> MinRunningCount, global::System.Nullable<int> MaxRunningCount, global::System.Nullable<int> ScaleOutCount, global::System.Nullable<int> ScaleInCount, string TenantId, global::System.Nullable<bool> ScaleOutGroup, global::System.Nullable<int> ScaleInMode, global::System.Nullable<int> VmsLicenseMode, string MailTo, global::System.Nullable<bool> UseHigherPolicy, string ThreadId, global::System.Nullable<System.DateTime> LastUpdateDate, System.Guid Original_Identifier, global::System.Nullable<System.Guid> Original_ParentGroupId, int Original_OperatingSystemType, int Original_PoolServerSearchMode, global::System.Nullable<int> Original_Priority, global::System.Nullable<bool> Original_SanBootFlag, global::System.Nullable<int> Original_Type, global::System.Nullable<System.Guid> Original_ResourceGroupId, global::System.Nullable<int> Original_SubType, global::System.Nullable<int> Original_MinRunningCount, global::System.Nullable<int> Original_MaxRunningCount, global::System.Nullable<int> Original_ScaleOutCount, global::System.Nullable<int> Original_ScaleInCount, global::System.Nullable<bool> Original_ScaleOutGroup, global::System.Nullable<int> Original_ScaleInMode, global::System.Nullable<int> Original_VmsLicenseMode, global::System.Nullable<bool> Original_UseHigherPolicy, global::System.Nullable<System.DateTime> Original_LastUpdateDate) {
            // For example, Update("A", null, 1, 0, …, Original_Identifier: g, …) calls the full
            // overload with Identifier = g and Original_Identifier = g. Parameters [0] and [27]
            // therefore both receive g.
            return this.Update(Original_Identifier, Name, ParentGroupId, OperatingSystemType, PoolServerSearchMode, Priority, DpmWebIpAddress, DpmManagerIpAddress, SanBootFlag, Description, Type, ResourceGroupId, DefaultAccount, DefaultPassword, SubType, MinRunningCount, MaxRunningCount, ScaleOutCount, ScaleInCount, TenantId, ScaleOutGroup, ScaleInMode, VmsLicenseMode, MailTo, UseHigherPolicy, ThreadId, LastUpdateDate, Original_Identifier, Original_ParentGroupId, Original_OperatingSystemType, Original_PoolServerSearchMode, Original_Priority, Original_SanBootFlag, Original_Type, Original_ResourceGroupId, Original_SubType, Original_MinRunningCount, Original_MaxRunningCount, Original_ScaleOutCount, Original_ScaleInCount, Original_ScaleOutGroup, Original_ScaleInMode, Original_VmsLicenseMode, Original_UseHigherPolicy, Original_LastUpdateDate);
        }
        
        /// <summary>
        /// Deletes the row or rows that match one identifier and returns ExecuteNonQuery's
        /// affected-row count. The command is taken from CommandCollection at the literal index 1,
        /// so that slot must hold the delete command with the identifier as its first parameter.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int DeleteById(System.Guid Identifier) {
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[1];
            // Only parameter 0 is set here. Any other parameters on that command keep whatever
            // values they were last given.
            command.Parameters[0].Value = ((System.Guid)(Identifier));
            // The connection handling matches Update: it opens only if the connection is not open,
            // and in finally it closes only if it was Closed beforehand.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                // The count returned is whatever ExecuteNonQuery reports for the command at index
                // 1. An identifier with no matching row gives whatever count that command
                // produces, and no exception is raised for it.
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
        /// Runs a scalar query keyed by a physical and a logical machine id and returns its single
        /// result boxed as object. It returns null when the query yields no row or a database NULL,
        /// so callers must check for null before unboxing.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetPoolGroupCountByMachineId(System.Guid PhysicalMachineId, System.Guid LogicalMachineId) {
            // Unlike DeleteById, this method selects its command through the named index
            // QueryIndex_GetPoolGroupCountByMachineId rather than a literal number.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_GetPoolGroupCountByMachineId];
            // PhysicalMachineId goes to parameter 0 and LogicalMachineId to parameter 1, so
            // swapping the arguments swaps which id each query parameter receives.
            command.Parameters[0].Value = ((System.Guid)(PhysicalMachineId));
            command.Parameters[1].Value = ((System.Guid)(LogicalMachineId));
            // The open-and-restore pattern is the same as in the other methods, so calling this
            // inside a caller-opened connection leaves that connection open.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                // ExecuteScalar returns the first column of the first row, or null when the result
                // set has no rows. Any further rows or columns are ignored.
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // Both an empty result (null) and a SQL NULL (DBNull) become null here, so callers see
            // a single "no value" case.
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                // The value is returned still boxed. The caller has to cast it to the numeric type
                // the query actually returns, and casting to the wrong type throws
                // InvalidCastException.
                return ((object)(returnValue));
            }
        }
    }
}
