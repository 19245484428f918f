/*
 * Maps Machine model objects onto positional SQL commands held in the adapter's CommandCollection,
 * and runs them against the adapter's connection. Create and Update pass every model field, plus
 * the current thread ID and the local time, into InsertAndGetId and UpdateById. Delete goes to
 * DeleteById, and GetRunningMachineCount runs a single scalar query. Every command method follows
 * the same pattern: it writes parameter values by index, opens the connection only if it is not
 * already open, runs the command, and closes the connection only if it was closed beforehand. The
 * constructor must finish first, because it adds a filter to the GetDataByVM command text and then
 * hands the session to every command.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters
{
    /// <summary>
    /// Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_MachineTableAdapter : ElementTableAdapterBase<Machine>, IElementTableAdapter<Machine>
    {

        /// <summary>
        /// Accepts the full set of new column values followed by their Original_ counterparts, and
        /// delegates the work to another Update overload. It returns whatever integer that overload
        /// returns.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(global::System.Nullable<global::System.Guid> Uuid, string ProductName, global::System.Nullable<bool> ProtectFlag, string Name, string SerialNo, global::System.Nullable<int> Capacity, string Location, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> PreviousGroupId, global::System.Nullable<global::System.Guid> PreviousDefinitionId, global::System.Nullable<int> Priority, global::System.Nullable<int> ExecuteStatus, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> RunningStatus, global::System.Nullable<int> HardwareStatus, global::System.Nullable<int> PowerStatus, global::System.Nullable<int> OperatingSystemStatus, global::System.Nullable<int> DedicatedStatus, global::System.Nullable<int> MaintenanceStatus, global::System.Nullable<int> EventPolicyStatus, global::System.Nullable<int> PreviousPoolStatus, global::System.Nullable<int> SummaryStatus, string Description, global::System.Nullable<bool> SubstanceFlag, global::System.Nullable<int> Type, global::System.Nullable<int> MachineSubType, string Path, global::System.Nullable<int> ManagedSubStatus, string UnitName, global::System.Nullable<global::System.Guid> ExtendedUuid, global::System.Nullable<int> MaintenanceOwner, string ThreadId, global::System.Nullable<System.DateTime> LastUpdateDate, global::System.Guid Original_Identifier, global::System.Nullable<global::System.Guid> Original_Uuid, global::System.Nullable<bool> Original_ProtectFlag, global::System.Nullable<int> Original_Capacity, global::System.Nullable<int> Original_Number, global::System.Nullable<global::System.Guid> Original_PreviousGroupId, global::System.Nullable<global::System.Guid> Original_PreviousDefinitionId, global::System.Nullable<int> Original_Priority, global::System.Nullable<int> Original_ExecuteStatus, global::System.Nullable<int> Original_ManagedStatus, global::System.Nullable<int> Original_RunningStatus, global::System.Nullable<int> Original_HardwareStatus, global::System.Nullable<int> Original_PowerStatus, global::System.Nullable<int> Original_OperatingSystemStatus, global::System.Nullable<int> Original_DedicatedStatus, global::System.Nullable<int> Original_MaintenanceStatus, global::System.Nullable<int> Original_EventPolicyStatus, global::System.Nullable<int> Original_PreviousPoolStatus, global::System.Nullable<int> Original_SummaryStatus, global::System.Nullable<bool> Original_SubstanceFlag, global::System.Nullable<int> Original_Type, global::System.Nullable<int> Original_MachineSubType, global::System.Nullable<int> Original_ManagedSubStatus, global::System.Nullable<global::System.Guid> Original_ExtendedUuid, global::System.Nullable<int> Original_MaintenanceOwner, global::System.Nullable<System.DateTime> Original_LastUpdateDate)
        {
            // Original_Identifier is passed twice: once in the leading slot, ahead of Uuid, and
            // again in its own Original_ position. The caller therefore cannot supply a different
            // identifier from the one it is matching on.
            return this.Update(Original_Identifier, Uuid, ProductName, ProtectFlag, Name, SerialNo, Capacity, Location, Number, PreviousGroupId, PreviousDefinitionId, Priority, ExecuteStatus, ManagedStatus, RunningStatus, HardwareStatus, PowerStatus, OperatingSystemStatus, DedicatedStatus, MaintenanceStatus, EventPolicyStatus, PreviousPoolStatus, SummaryStatus, Description, SubstanceFlag, Type, MachineSubType, Path, ManagedSubStatus, UnitName, ExtendedUuid, MaintenanceOwner, ThreadId, LastUpdateDate, Original_Identifier, Original_Uuid, Original_ProtectFlag, Original_Capacity, Original_Number, Original_PreviousGroupId, Original_PreviousDefinitionId, Original_Priority, Original_ExecuteStatus, Original_ManagedStatus, Original_RunningStatus, Original_HardwareStatus, Original_PowerStatus, Original_OperatingSystemStatus, Original_DedicatedStatus, Original_MaintenanceStatus, Original_EventPolicyStatus, Original_PreviousPoolStatus, Original_SummaryStatus, Original_SubstanceFlag, Original_Type, Original_MachineSubType, Original_ManagedSubStatus, Original_ExtendedUuid, Original_MaintenanceOwner, Original_LastUpdateDate);
        }

        /// <summary>
        /// Runs the command at slot 1 of CommandCollection with the identifier as its only
        /// argument. It returns the affected-row count that ExecuteNonQuery reports.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        public virtual int DeleteById(System.Guid Identifier)
        {
            // This slot is addressed by the literal 1, while the other queries in this class use
            // named QueryIndex_ constants. If the order of commands in the collection changes,
            // this index must change with it.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[1];
            // Parameter 0 is the only value set here. Guid is a value type, so it can never be
            // null and no DBNull branch is needed.
            command.Parameters[0].Value = ((System.Guid)(Identifier));
            // The state is recorded before any change. The finally block can then return the
            // connection to the state the caller left it in.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // ConnectionState is a flags enum, so the Open bit is tested with a mask. Open() is
            // called only when that bit is clear. A connection the caller opened, for example one
            // shared by a transaction, is reused as it is.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open)
                        != global::System.Data.ConnectionState.Open))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                // Any exception from the database still passes through the finally block below, so
                // a connection opened here is not left open.
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                // Only a connection that this method opened is closed. If the caller already had
                // it open, it stays open for the caller's later commands.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            // This count reaches callers unchanged through Delete(model). Zero means the command
            // affected no row for that identifier.
            return returnValue;
        }


        /// <summary>
        /// Runs a scalar query keyed on one Guid and returns the first column of the first row as a
        /// plain object. The caller must cast the result, and must be ready for null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object GetRunningMachineCount(System.Guid Identifier)
        {
            // Unlike DeleteById, the slot is chosen through a named index constant.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_GetRunningMachineCount];
            command.Parameters[0].Value = ((System.Guid)(Identifier));
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open)
                        != global::System.Data.ConnectionState.Open))
            {
                command.Connection.Open();
            }
            object returnValue;
            try
            {
                // ExecuteScalar returns null when the query yields no rows, and DBNull when the
                // first cell holds SQL NULL.
                returnValue = command.ExecuteScalar();
            }
            finally
            {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            // Both the empty result and SQL NULL are folded into a single C# null, so callers only
            // need one null check.
            if (((returnValue == null)
                        || (returnValue.GetType() == typeof(global::System.DBNull))))
            {
                return null;
            }
            else
            {
                return ((object)(returnValue));
            }
        }

        /// <summary>
        /// Inserts one row from 33 values and returns the scalar the insert command yields. Create
        /// unboxes that scalar as the new row's Guid identifier.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object InsertAndGetId(global::System.Nullable<global::System.Guid> Uuid, string ProductName, global::System.Nullable<bool> ProtectFlag, string Name, string SerialNo, global::System.Nullable<int> Capacity, string Location, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> PreviousGroupId, global::System.Nullable<global::System.Guid> PreviousDefinitionId, global::System.Nullable<int> Priority, global::System.Nullable<int> ExecuteStatus, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> RunningStatus, global::System.Nullable<int> HardwareStatus, global::System.Nullable<int> PowerStatus, global::System.Nullable<int> OperatingSystemStatus, global::System.Nullable<int> DedicatedStatus, global::System.Nullable<int> MaintenanceStatus, global::System.Nullable<int> EventPolicyStatus, global::System.Nullable<int> PreviousPoolStatus, global::System.Nullable<int> SummaryStatus, string Description, global::System.Nullable<bool> SubstanceFlag, global::System.Nullable<int> Type, global::System.Nullable<int> MachineSubType, string Path, global::System.Nullable<int> ManagedSubStatus, string UnitName, global::System.Nullable<global::System.Guid> ExtendedUuid, global::System.Nullable<int> MaintenanceOwner, string ThreadId, global::System.Nullable<System.DateTime> LastUpdateDate)
        {
            // Parameters 0 through 32 below follow the argument list exactly. Adding or reordering
            // a column means changing the command's parameter list, this method, UpdateById and
            // the two callers together.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            // A nullable without a value is sent as DBNull.Value rather than C# null. ADO.NET
            // treats a parameter whose Value is null as not supplied, whereas DBNull sends SQL
            // NULL.
            if ((Uuid.HasValue == true))
            {
                command.Parameters[0].Value = ((System.Guid)(Uuid.Value));
            }
            else
            {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            // Reference-type strings are tested for null only. An empty string like "" is sent as
            // an empty string, not as NULL.
            if ((ProductName == null))
            {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = ((string)(ProductName));
            }
            // Booleans follow the same rule: a missing value becomes DBNull, and true or false is
            // sent as a bit value.
            if ((ProtectFlag.HasValue == true))
            {
                command.Parameters[2].Value = ((bool)(ProtectFlag.Value));
            }
            else
            {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((Name == null))
            {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[3].Value = ((string)(Name));
            }
            if ((SerialNo == null))
            {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[4].Value = ((string)(SerialNo));
            }
            // Integer columns follow the same rule. Create and Update cast most status fields to
            // int before calling, so those always arrive with a value and never take this DBNull
            // branch.
            if ((Capacity.HasValue == true))
            {
                command.Parameters[5].Value = ((int)(Capacity.Value));
            }
            else
            {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((Location == null))
            {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[6].Value = ((string)(Location));
            }
            if ((Number.HasValue == true))
            {
                command.Parameters[7].Value = ((int)(Number.Value));
            }
            else
            {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((PreviousGroupId.HasValue == true))
            {
                command.Parameters[8].Value = ((System.Guid)(PreviousGroupId.Value));
            }
            else
            {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((PreviousDefinitionId.HasValue == true))
            {
                command.Parameters[9].Value = ((System.Guid)(PreviousDefinitionId.Value));
            }
            else
            {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((Priority.HasValue == true))
            {
                command.Parameters[10].Value = ((int)(Priority.Value));
            }
            else
            {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ExecuteStatus.HasValue == true))
            {
                command.Parameters[11].Value = ((int)(ExecuteStatus.Value));
            }
            else
            {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((ManagedStatus.HasValue == true))
            {
                command.Parameters[12].Value = ((int)(ManagedStatus.Value));
            }
            else
            {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((RunningStatus.HasValue == true))
            {
                command.Parameters[13].Value = ((int)(RunningStatus.Value));
            }
            else
            {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((HardwareStatus.HasValue == true))
            {
                command.Parameters[14].Value = ((int)(HardwareStatus.Value));
            }
            else
            {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((PowerStatus.HasValue == true))
            {
                command.Parameters[15].Value = ((int)(PowerStatus.Value));
            }
            else
            {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((OperatingSystemStatus.HasValue == true))
            {
                command.Parameters[16].Value = ((int)(OperatingSystemStatus.Value));
            }
            else
            {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((DedicatedStatus.HasValue == true))
            {
                command.Parameters[17].Value = ((int)(DedicatedStatus.Value));
            }
            else
            {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((MaintenanceStatus.HasValue == true))
            {
                command.Parameters[18].Value = ((int)(MaintenanceStatus.Value));
            }
            else
            {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((EventPolicyStatus.HasValue == true))
            {
                command.Parameters[19].Value = ((int)(EventPolicyStatus.Value));
            }
            else
            {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((PreviousPoolStatus.HasValue == true))
            {
                command.Parameters[20].Value = ((int)(PreviousPoolStatus.Value));
            }
            else
            {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((SummaryStatus.HasValue == true))
            {
                command.Parameters[21].Value = ((int)(SummaryStatus.Value));
            }
            else
            {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            // Description, like the other string columns, goes through unchanged apart from the
            // null check; no length or trimming is applied here.
            if ((Description == null))
            {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[22].Value = ((string)(Description));
            }
            if ((SubstanceFlag.HasValue == true))
            {
                command.Parameters[23].Value = ((bool)(SubstanceFlag.Value));
            }
            else
            {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((Type.HasValue == true))
            {
                command.Parameters[24].Value = ((int)(Type.Value));
            }
            else
            {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((MachineSubType.HasValue == true))
            {
                command.Parameters[25].Value = ((int)(MachineSubType.Value));
            }
            else
            {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((Path == null))
            {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[26].Value = ((string)(Path));
            }
            if ((ManagedSubStatus.HasValue == true))
            {
                command.Parameters[27].Value = ((int)(ManagedSubStatus.Value));
            }
            else
            {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((UnitName == null))
            {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[28].Value = ((string)(UnitName));
            }
            // ExtendedUuid is optional. A missing value stores SQL NULL rather than an empty Guid.
            if ((ExtendedUuid.HasValue == true))
            {
                command.Parameters[29].Value = ((System.Guid)(ExtendedUuid.Value));
            }
            else
            {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((MaintenanceOwner.HasValue == true))
            {
                command.Parameters[30].Value = ((int)(MaintenanceOwner.Value));
            }
            else
            {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            // Create fills ThreadId from Utility.GetThreadID(), so through that path this value
            // comes from the calling thread rather than from the model.
            if ((ThreadId == null))
            {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[31].Value = ((string)(ThreadId));
            }
            // Create passes DateTime.Now, so the stored timestamp is local machine time, not UTC.
            if ((LastUpdateDate.HasValue == true))
            {
                command.Parameters[32].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else
            {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            // The connection handling is the same as in DeleteById: open it only if needed, and
            // restore a closed connection afterwards.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open)
                        != global::System.Data.ConnectionState.Open))
            {
                command.Connection.Open();
            }
            object returnValue;
            try
            {
                // ExecuteScalar is used instead of ExecuteNonQuery because the insert command
                // returns a value, which Create reads as the new identifier.
                returnValue = command.ExecuteScalar();
            }
            finally
            {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            // A missing or NULL scalar becomes C# null. Create unboxes this result straight to
            // Guid, so a null here would make that cast throw NullReferenceException.
            if (((returnValue == null)
                        || (returnValue.GetType() == typeof(global::System.DBNull))))
            {
                return null;
            }
            else
            {
                // The scalar is returned boxed as the provider produced it. Create relies on it
                // being a Guid.
                return ((object)(returnValue));
            }
        }

        /// <summary>
        /// Writes the same 33 column values as InsertAndGetId, plus the target identifier in
        /// parameter 33. It returns the affected-row count, which Update(model) passes back to its
        /// caller.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateById(global::System.Nullable<global::System.Guid> Uuid, string ProductName, global::System.Nullable<bool> ProtectFlag, string Name, string SerialNo, global::System.Nullable<int> Capacity, string Location, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> PreviousGroupId, global::System.Nullable<global::System.Guid> PreviousDefinitionId, global::System.Nullable<int> Priority, global::System.Nullable<int> ExecuteStatus, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> RunningStatus, global::System.Nullable<int> HardwareStatus, global::System.Nullable<int> PowerStatus, global::System.Nullable<int> OperatingSystemStatus, global::System.Nullable<int> DedicatedStatus, global::System.Nullable<int> MaintenanceStatus, global::System.Nullable<int> EventPolicyStatus, global::System.Nullable<int> PreviousPoolStatus, global::System.Nullable<int> SummaryStatus, string Description, global::System.Nullable<bool> SubstanceFlag, global::System.Nullable<int> Type, global::System.Nullable<int> MachineSubType, string Path, global::System.Nullable<int> ManagedSubStatus, string UnitName, global::System.Nullable<global::System.Guid> ExtendedUuid, global::System.Nullable<int> MaintenanceOwner, string ThreadId, global::System.Nullable<System.DateTime> LastUpdateDate, global::System.Guid Identifier)
        {
            // The command is taken from the named UpdateById slot. Parameter positions 0–32 must
            // stay aligned with InsertAndGetId, since both callers pass the model fields in the
            // same order.
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            // The same null-to-DBNull mapping as the insert applies. A field the model leaves
            // empty is written as NULL, which overwrites any stored value rather than keeping it.
            if ((Uuid.HasValue == true))
            {
                command.Parameters[0].Value = ((System.Guid)(Uuid.Value));
            }
            else
            {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            if ((ProductName == null))
            {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[1].Value = ((string)(ProductName));
            }
            if ((ProtectFlag.HasValue == true))
            {
                command.Parameters[2].Value = ((bool)(ProtectFlag.Value));
            }
            else
            {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((Name == null))
            {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[3].Value = ((string)(Name));
            }
            if ((SerialNo == null))
            {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[4].Value = ((string)(SerialNo));
            }
            if ((Capacity.HasValue == true))
            {
                command.Parameters[5].Value = ((int)(Capacity.Value));
            }
            else
            {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((Location == null))
            {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[6].Value = ((string)(Location));
            }
            if ((Number.HasValue == true))
            {
                command.Parameters[7].Value = ((int)(Number.Value));
            }
            else
            {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((PreviousGroupId.HasValue == true))
            {
                command.Parameters[8].Value = ((System.Guid)(PreviousGroupId.Value));
            }
            else
            {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((PreviousDefinitionId.HasValue == true))
            {
                command.Parameters[9].Value = ((System.Guid)(PreviousDefinitionId.Value));
            }
            else
            {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((Priority.HasValue == true))
            {
                command.Parameters[10].Value = ((int)(Priority.Value));
            }
            else
            {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ExecuteStatus.HasValue == true))
            {
                command.Parameters[11].Value = ((int)(ExecuteStatus.Value));
            }
            else
            {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((ManagedStatus.HasValue == true))
            {
                command.Parameters[12].Value = ((int)(ManagedStatus.Value));
            }
            else
            {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((RunningStatus.HasValue == true))
            {
                command.Parameters[13].Value = ((int)(RunningStatus.Value));
            }
            else
            {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((HardwareStatus.HasValue == true))
            {
                command.Parameters[14].Value = ((int)(HardwareStatus.Value));
            }
            else
            {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((PowerStatus.HasValue == true))
            {
                command.Parameters[15].Value = ((int)(PowerStatus.Value));
            }
            else
            {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((OperatingSystemStatus.HasValue == true))
            {
                command.Parameters[16].Value = ((int)(OperatingSystemStatus.Value));
            }
            else
            {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((DedicatedStatus.HasValue == true))
            {
                command.Parameters[17].Value = ((int)(DedicatedStatus.Value));
            }
            else
            {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((MaintenanceStatus.HasValue == true))
            {
                command.Parameters[18].Value = ((int)(MaintenanceStatus.Value));
            }
            else
            {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((EventPolicyStatus.HasValue == true))
            {
                command.Parameters[19].Value = ((int)(EventPolicyStatus.Value));
            }
            else
            {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((PreviousPoolStatus.HasValue == true))
            {
                command.Parameters[20].Value = ((int)(PreviousPoolStatus.Value));
            }
            else
            {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((SummaryStatus.HasValue == true))
            {
                command.Parameters[21].Value = ((int)(SummaryStatus.Value));
            }
            else
            {
                command.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((Description == null))
            {
                command.Parameters[22].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[22].Value = ((string)(Description));
            }
            if ((SubstanceFlag.HasValue == true))
            {
                command.Parameters[23].Value = ((bool)(SubstanceFlag.Value));
            }
            else
            {
                command.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((Type.HasValue == true))
            {
                command.Parameters[24].Value = ((int)(Type.Value));
            }
            else
            {
                command.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((MachineSubType.HasValue == true))
            {
                command.Parameters[25].Value = ((int)(MachineSubType.Value));
            }
            else
            {
                command.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((Path == null))
            {
                command.Parameters[26].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[26].Value = ((string)(Path));
            }
            if ((ManagedSubStatus.HasValue == true))
            {
                command.Parameters[27].Value = ((int)(ManagedSubStatus.Value));
            }
            else
            {
                command.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((UnitName == null))
            {
                command.Parameters[28].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[28].Value = ((string)(UnitName));
            }
            if ((ExtendedUuid.HasValue == true))
            {
                command.Parameters[29].Value = ((System.Guid)(ExtendedUuid.Value));
            }
            else
            {
                command.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((MaintenanceOwner.HasValue == true))
            {
                command.Parameters[30].Value = ((int)(MaintenanceOwner.Value));
            }
            else
            {
                command.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((ThreadId == null))
            {
                command.Parameters[31].Value = global::System.DBNull.Value;
            }
            else
            {
                command.Parameters[31].Value = ((string)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true))
            {
                command.Parameters[32].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else
            {
                command.Parameters[32].Value = global::System.DBNull.Value;
            }
            // The identifier is written last, at index 33, after all the column values. It is a
            // non-nullable Guid and always carries a value.
            command.Parameters[33].Value = ((System.Guid)(Identifier));
            // The same open-if-needed, close-if-it-was-closed handling as the other command
            // methods applies.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open)
                        != global::System.Data.ConnectionState.Open))
            {
                command.Connection.Open();
            }
            int returnValue;
            try
            {
                // The count reflects how many rows matched the command's criteria. With a key like
                // Identifier this is normally 0 or 1.
                returnValue = command.ExecuteNonQuery();
            }
            finally
            {
                // A connection opened for this call is closed even if the update throws.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    command.Connection.Close();
                }
            }
            // A result of 0 tells the caller that no row matched the identifier passed in.
            return returnValue;
        }


        /// <summary>
        /// Reads and writes the m_AccessHistoryFlag field directly, with no side effects. Being
        /// internal, it is reachable only within this assembly.
        /// </summary>
        internal bool AccessHistoryFlag
        {
            get
            {
                return this.m_AccessHistoryFlag;
            }
            set
            {
                this.m_AccessHistoryFlag = value;
            }
        }

        #region コンストラクタ


        /// <summary>
        /// Chains to the parameterless constructor first, so Adapter and CommandCollection are
        /// ready before this body uses them.
        /// </summary>
        internal TBL_MachineTableAdapter(Transaction session)
            : this()
        {
            // Keeps the session so that the later SetSessionToCommand call, and other members, can
            // refer to it.
            this.m_Session = session;
            // Sets the default sort column to Name.
            this.m_SortKey = "Name";
            // The table name is taken from the first table mapping of the adapter, so that mapping
            // must exist when this runs.
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;

#pragma warning disable 0168
            // no is a manual index that tracks the foreach position. It fills vmList in the same
            // order as FixedValue.VMServers.
            int no = 0;
            // The array has exactly one slot per entry in FixedValue.VMServers, so no reaches
            // Length at most and never overruns.
            string[] vmList = new string[FixedValue.VMServers.Length];
            foreach (ManagerType manager in FixedValue.VMServers)
            {
                // Each ManagerType is written as its underlying integer. For example, two entries
                // whose values are 3 and 5 produce the strings "3" and "5".
                vmList[no] = ((int)manager).ToString();
                no++; 
            }
            // Only the GetDataByVM command is changed; every other command keeps its text as set
            // up by the parameterless constructor.
            SqlCommand command = CommandCollection[QueryIndex_GetDataByVM];
            // The integers are joined with commas into an IN list. With the values 3 and 5, the
            // text " AND (TBL_Manager.Type IN (3,5))" is appended, so the base query must end
            // where an extra AND condition is valid.
            command.CommandText += string.Format(" AND (TBL_Manager.Type IN ({0}))", string.Join(",", vmList));
#pragma warning restore 0168
            // This is called only after the command text has been edited, so it operates on the
            // finished set of commands.
            SetSessionToCommand(session, Adapter, CommandCollection);
        }

        #endregion


        /// <summary>
        /// Dispose <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="disposing">flag value.</param>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes any repeat call do nothing, so the adapter resources are
            // released only once.
            if (!this.disposed)
            {
                // The adapter, connection and commands are released before the base class disposes
                // itself.
                DisposeTableAdapter(Adapter, Connection, CommandCollection);
                // The base Dispose receives the same disposing flag this override was given.
                base.Dispose(disposing);
                // The flag is set only after both steps complete. If either step throws, a later
                // Dispose call will try again.
                this.disposed = true;
            }
        }

        /// <summary>
        /// モデルを作成し、テーブルに追加（Insert）します。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>テーブルに追加した行数</returns>
        public int Create(Machine model)
        {
            // The returned scalar is unboxed to Guid and stored on the model, so the model carries
            // its new identifier after this call. The status and type properties are cast to int,
            // which means they are always sent with a value. The thread ID and DateTime.Now are
            // supplied here rather than read from the model.
            model.Identifier = (Guid)InsertAndGetId(model.Uuid, model.ProductName, model.ProtectFlag, model.Name,
                model.SerialNo, model.Capacity, model.Location, model.Number, model.PreviousGroupId,
                model.PreviousDefinitionId, model.Priority, (int)model.ExecuteStatus, (int)model.ManagedStatus,
                (int)model.RunningStatus, (int)model.HardwareStatus, (int)model.PowerStatus,
                (int)model.OperatingSystemStatus, (int)model.DedicatedStatus, (int)model.MaintenanceStatus,
                (int)model.EventPolicyStatus, (int)model.PreviousPoolStatus, (int)model.SummaryStatus,
                model.Description, model.SubstanceFlag, (int)model.Type, (int)model.MachineSubType, model.Path, (int)model.ManagedSubStatus,
                model.UnitName, model.ExtendedUuid, (int)model.MaintenanceOwner, Utility.GetThreadID(), DateTime.Now);
            // The constant 1 is returned, not a count from the database. A failed insert surfaces
            // as an exception from InsertAndGetId or from the Guid cast, never as a return of 0.
            return 1;
        }

        /// <summary>
        /// モデルを作成し、テーブルを更新（Update）します。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>テーブルを更新した行数</returns>
        public int Update(Machine model)
        {
            // The row identified by model.Identifier is rewritten with every model field, the
            // current thread ID and the local time. Unlike Create, the real affected-row count
            // from UpdateById is returned.
            return this.UpdateById(model.Uuid, model.ProductName, model.ProtectFlag, model.Name, model.SerialNo,
                model.Capacity, model.Location, model.Number, model.PreviousGroupId, 
                model.PreviousDefinitionId, model.Priority, (int)model.ExecuteStatus, (int)model.ManagedStatus,
                (int)model.RunningStatus, (int)model.HardwareStatus, (int)model.PowerStatus,
                (int)model.OperatingSystemStatus, (int)model.DedicatedStatus, (int)model.MaintenanceStatus,
                (int)model.EventPolicyStatus, (int)model.PreviousPoolStatus, (int)model.SummaryStatus,
                model.Description, model.SubstanceFlag, (int)model.Type, (int)model.MachineSubType, model.Path, (int)model.ManagedSubStatus,
                model.UnitName, model.ExtendedUuid, (int)model.MaintenanceOwner, Utility.GetThreadID(), DateTime.Now, model.Identifier);
        }

        /// <summary>
        /// モデルを作成し、テーブルを更新（Update Delete Flag）します。
        /// </summary>
        /// <param name="model">モデル</param>
        /// <returns>テーブルを更新した行数</returns>
        public int Delete(Machine model)
        {
            // Only model.Identifier is used. No other field of the model affects what DeleteById
            // runs, and its affected-row count is returned unchanged.
            return this.DeleteById(model.Identifier);
        }
    }
}
