/*
 * Writes one machine row back to the database through the adapter's UpdateCommand, binding every
 * command parameter by position before running it. Slots 0–33 receive the new column values and
 * slot 34 the original Identifier. Slots 35–84 receive a null-indicator and value pair for each of
 * the 25 nullable originals, with absent values turned into DBNull. The method opens the command's
 * connection only when it is not already open, executes the command, and closes the connection
 * afterward only if it found it closed. It returns the count reported by ExecuteNonQuery, so a
 * caller can see whether any row was written.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.ComponentModel;

namespace ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters {
    internal partial class TBL_MachineTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.Machine>, IElementTableAdapter<ZenvoNor.Model.Machine>, ITableAdapter<ZenvoNor.Model.Machine>
    {
        /// <summary>
        ///Update rows in MachineTable. 
        ///</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(System.Guid Identifier, global::System.Nullable<global::System.Guid> Uuid, string ProductName, global::System.Nullable<bool> ProtectFlag, string Name, string SerialNo, global::System.Nullable<int> Capacity, string Location, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> PreviousGroupId, global::System.Nullable<global::System.Guid> PreviousDefinitionId, global::System.Nullable<int> Priority, global::System.Nullable<int> ExecuteStatus, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> RunningStatus, global::System.Nullable<int> HardwareStatus, global::System.Nullable<int> PowerStatus, global::System.Nullable<int> OperatingSystemStatus, global::System.Nullable<int> DedicatedStatus, global::System.Nullable<int> MaintenanceStatus, global::System.Nullable<int> EventPolicyStatus, global::System.Nullable<int> PreviousPoolStatus, global::System.Nullable<int> SummaryStatus, string Description, global::System.Nullable<bool> SubstanceFlag, global::System.Nullable<int> Type, global::System.Nullable<int> MachineSubType, string Path, global::System.Nullable<int> ManagedSubStatus, string UnitName, global::System.Nullable<global::System.Guid> ExtendedUuid, global::System.Nullable<int> MaintenanceOwner, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate, System.Guid Original_Identifier, global::System.Nullable<global::System.Guid> Original_Uuid, global::System.Nullable<bool> Original_ProtectFlag, global::System.Nullable<int> Original_Capacity, global::System.Nullable<int> Original_Number, global::System.Nullable<global::System.Guid> Original_PreviousGroupId, global::System.Nullable<global::System.Guid> Original_PreviousDefinitionId, global::System.Nullable<int> Original_Priority, global::System.Nullable<int> Original_ExecuteStatus, global::System.Nullable<int> Original_ManagedStatus, global::System.Nullable<int> Original_RunningStatus, global::System.Nullable<int> Original_HardwareStatus, global::System.Nullable<int> Original_PowerStatus, global::System.Nullable<int> Original_OperatingSystemStatus, global::System.Nullable<int> Original_DedicatedStatus, global::System.Nullable<int> Original_MaintenanceStatus, global::System.Nullable<int> Original_EventPolicyStatus, global::System.Nullable<int> Original_PreviousPoolStatus, global::System.Nullable<int> Original_SummaryStatus, global::System.Nullable<bool> Original_SubstanceFlag, global::System.Nullable<int> Original_Type, global::System.Nullable<int> Original_MachineSubType, global::System.Nullable<int> Original_ManagedSubStatus, global::System.Nullable<global::System.Guid> Original_ExtendedUuid, global::System.Nullable<int> Original_MaintenanceOwner, global::System.Nullable<global::System.DateTime> Original_LastUpdateDate) {
            // Identifier is a non-nullable Guid, so it goes straight into slot 0 with no DBNull
            // branch. Every slot from here through 84 is assigned on each call in either branch,
            // so values left on the shared command by an earlier call never carry over into this
            // one.
            this.Adapter.UpdateCommand.Parameters[0].Value = ((System.Guid)(Identifier));
            // Nullable value types follow one rule across slots 1–33: HasValue binds the unwrapped
            // value, otherwise DBNull.Value is bound. ADO.NET treats a parameter whose Value is a
            // CLR null as not supplied rather than as SQL NULL, so DBNull is needed. For example,
            // Uuid = null leaves slot 1 as DBNull.
            if ((Uuid.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((System.Guid)(Uuid.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            // Strings are tested against null only. An empty ProductName is bound as an empty
            // string, not as DBNull, so a caller that wants SQL NULL must pass null.
            if ((ProductName == null)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((string)(ProductName));
            }
            // ProtectFlag is bound as a bool. It and SubstanceFlag at slot 24 are the only boolean
            // new values; false is a real value here, distinct from a missing flag.
            if ((ProtectFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((bool)(ProtectFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            // Name, like SerialNo, Location, Description, Path, UnitName and ThreadId, has a
            // new-value slot but no original counterpart further down. The command therefore
            // receives no comparison value for these string columns.
            if ((Name == null)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((string)(Name));
            }
            // SerialNo occupies slot 5, directly after Name; swapping these two blocks would
            // silently write each value into the other's parameter.
            if ((SerialNo == null)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((string)(SerialNo));
            }
            // Capacity at slot 6 is the first int new value. A Capacity of 0 is bound as the
            // number 0, which is distinct from a missing Capacity, which becomes DBNull.
            if ((Capacity.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((int)(Capacity.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            // Location fills slot 7 under the same string rule: null becomes DBNull and any other
            // string, including an empty one, is passed through unchanged.
            if ((Location == null)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((string)(Location));
            }
            // Number goes to slot 8; the same present-or-DBNull choice applies, so a negative or
            // zero Number is sent as given with no range check here.
            if ((Number.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((int)(Number.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            // PreviousGroupId and PreviousDefinitionId fill slots 9 and 10 as Guids; Guid.Empty
            // counts as a present value and is bound, only a missing value becomes DBNull.
            if ((PreviousGroupId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((System.Guid)(PreviousGroupId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((PreviousDefinitionId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((System.Guid)(PreviousDefinitionId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            // Priority fills slot 11, just ahead of the block of status integers.
            if ((Priority.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((int)(Priority.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            // Slots 12 through 22 hold eleven status integers in a fixed order, ExecuteStatus
            // first and SummaryStatus last. The order of these blocks, not the parameter names,
            // decides which command parameter receives each value, so inserting or reordering a
            // block shifts every later slot.
            if ((ExecuteStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((int)(ExecuteStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((ManagedStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((int)(ManagedStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            // RunningStatus binds to slot 14; like every status here it is passed as the raw int
            // with no validation of its range.
            if ((RunningStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((int)(RunningStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((HardwareStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((int)(HardwareStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            // PowerStatus is slot 16 and OperatingSystemStatus follows at 17, keeping the
            // one-slot-per-column spacing of the new-value half.
            if ((PowerStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((int)(PowerStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((OperatingSystemStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((int)(OperatingSystemStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((DedicatedStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((int)(DedicatedStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            // MaintenanceStatus is slot 19; the separate MaintenanceOwner column comes much later
            // at slot 31.
            if ((MaintenanceStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((int)(MaintenanceStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((EventPolicyStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((int)(EventPolicyStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((PreviousPoolStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((int)(PreviousPoolStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            // SummaryStatus at slot 22 closes the run of status integers.
            if ((SummaryStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((int)(SummaryStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            // Description at slot 23 switches back to the string null test.
            if ((Description == null)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((string)(Description));
            }
            // SubstanceFlag at slot 24 is the second bool new value; only a missing flag becomes
            // DBNull.
            if ((SubstanceFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((bool)(SubstanceFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            // Type fills slot 25 and MachineSubType slot 26.
            if ((Type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((int)(Type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            if ((MachineSubType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((int)(MachineSubType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            // Path at slot 27 follows the string rule: null becomes DBNull and an empty path is
            // sent as an empty string.
            if ((Path == null)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((string)(Path));
            }
            // ManagedSubStatus sits at slot 28, apart from ManagedStatus at slot 13, so the two
            // are set independently.
            if ((ManagedSubStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((int)(ManagedSubStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            // UnitName fills slot 29 under the string rule.
            if ((UnitName == null)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((string)(UnitName));
            }
            // ExtendedUuid fills slot 30 as a Guid when present.
            if ((ExtendedUuid.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((System.Guid)(ExtendedUuid.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            // MaintenanceOwner is an int at slot 31.
            if ((MaintenanceOwner.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((int)(MaintenanceOwner.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            // ThreadId is a string in this method, not a number, so it is tested against null
            // rather than with HasValue.
            if ((ThreadId == null)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((string)(ThreadId));
            }
            // LastUpdateDate fills slot 33, the last new value. The DateTime is bound exactly as
            // received; no time-zone or kind conversion happens here.
            if ((LastUpdateDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            // Slot 34 starts the original-value half. Original_Identifier is non-nullable, so it
            // gets a single slot and no null indicator, unlike the 25 nullable originals that
            // follow.
            this.Adapter.UpdateCommand.Parameters[34].Value = ((System.Guid)(Original_Identifier));
            // Each nullable original uses two adjacent slots. Counting Original_Uuid as k = 0, the
            // k-th original puts an indicator at 35 + 2k and its value at 36 + 2k. The indicator
            // is 0 when the original is present and 1 when it is null, so the command receives
            // both whether the column held a value and what that value was.
            if ((Original_Uuid.HasValue == true)) {
                // A boxed int 0 marks a supplied original, and Original_Uuid's Guid then goes into
                // slot 36.
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[36].Value = ((System.Guid)(Original_Uuid.Value));
            }
            else {
                // For a null original, the indicator becomes 1 and the value slot is set to DBNull
                // rather than left holding a previous call's value.
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            // Original_ProtectFlag is k = 1, so its indicator is at 37 and its bool at 38; a
            // stored false is sent as indicator 0 with value false, not as null.
            if ((Original_ProtectFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[38].Value = ((bool)(Original_ProtectFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            // Example: Original_Capacity = 4 (k = 2) gives slot 39 = 0 and slot 40 = 4.
            // Original_Capacity = null gives slot 39 = 1 and slot 40 = DBNull.
            if ((Original_Capacity.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[40].Value = ((int)(Original_Capacity.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            // Original_Number is k = 3, so its slots are 41 and 42.
            if ((Original_Number.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[42].Value = ((int)(Original_Number.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            // The two Guid originals, PreviousGroupId (k = 4) and PreviousDefinitionId (k = 5),
            // occupy slots 43–44 and 45–46.
            if ((Original_PreviousGroupId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[44].Value = ((System.Guid)(Original_PreviousGroupId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            if ((Original_PreviousDefinitionId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[46].Value = ((System.Guid)(Original_PreviousDefinitionId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            // Original_Priority is k = 6: 35 + 12 = 47 for the indicator and 48 for the value.
            if ((Original_Priority.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[48].Value = ((int)(Original_Priority.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            // The eleven status originals run from k = 7 (Original_ExecuteStatus, slots 49–50) to
            // k = 17 (Original_SummaryStatus, slots 69–70), in the same order as their new values.
            if ((Original_ExecuteStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[50].Value = ((int)(Original_ExecuteStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            if ((Original_ManagedStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[52].Value = ((int)(Original_ManagedStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            if ((Original_RunningStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[54].Value = ((int)(Original_RunningStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            // Original_HardwareStatus is k = 10, so its slots are 55 and 56.
            if ((Original_HardwareStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[56].Value = ((int)(Original_HardwareStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[55].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[56].Value = global::System.DBNull.Value;
            }
            if ((Original_PowerStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[58].Value = ((int)(Original_PowerStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[57].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[58].Value = global::System.DBNull.Value;
            }
            if ((Original_OperatingSystemStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[59].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[60].Value = ((int)(Original_OperatingSystemStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[59].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[60].Value = global::System.DBNull.Value;
            }
            // Original_DedicatedStatus is k = 13, so its slots are 61 and 62.
            if ((Original_DedicatedStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[61].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[62].Value = ((int)(Original_DedicatedStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[61].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[62].Value = global::System.DBNull.Value;
            }
            if ((Original_MaintenanceStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[63].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[64].Value = ((int)(Original_MaintenanceStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[63].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[64].Value = global::System.DBNull.Value;
            }
            if ((Original_EventPolicyStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[65].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[66].Value = ((int)(Original_EventPolicyStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[65].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[66].Value = global::System.DBNull.Value;
            }
            if ((Original_PreviousPoolStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[67].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[68].Value = ((int)(Original_PreviousPoolStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[67].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[68].Value = global::System.DBNull.Value;
            }
            // Original_SummaryStatus is k = 17: 35 + 34 = 69 for the indicator and 70 for the
            // value, closing the status run.
            if ((Original_SummaryStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[69].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[70].Value = ((int)(Original_SummaryStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[69].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[70].Value = global::System.DBNull.Value;
            }
            // Original_SubstanceFlag is k = 18, giving slots 71 and 72.
            if ((Original_SubstanceFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[71].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[72].Value = ((bool)(Original_SubstanceFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[71].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[72].Value = global::System.DBNull.Value;
            }
            // Original_Type (k = 19) and Original_MachineSubType (k = 20) take slots 73–74 and
            // 75–76.
            if ((Original_Type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[73].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[74].Value = ((int)(Original_Type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[73].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[74].Value = global::System.DBNull.Value;
            }
            if ((Original_MachineSubType.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[75].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[76].Value = ((int)(Original_MachineSubType.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[75].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[76].Value = global::System.DBNull.Value;
            }
            // Original_ManagedSubStatus is k = 21, so its slots are 77 and 78.
            if ((Original_ManagedSubStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[77].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[78].Value = ((int)(Original_ManagedSubStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[77].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[78].Value = global::System.DBNull.Value;
            }
            // Original_ExtendedUuid is k = 22: 35 + 44 = 79 for the indicator and 80 for the Guid.
            if ((Original_ExtendedUuid.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[79].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[80].Value = ((System.Guid)(Original_ExtendedUuid.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[79].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[80].Value = global::System.DBNull.Value;
            }
            // Original_MaintenanceOwner is k = 23, so its slots are 81 and 82.
            if ((Original_MaintenanceOwner.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[81].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[82].Value = ((int)(Original_MaintenanceOwner.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[81].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[82].Value = global::System.DBNull.Value;
            }
            // Original_LastUpdateDate is k = 24, filling slots 83 and 84. That brings the total to
            // 85 bound parameters, so UpdateCommand must expose at least 85 or the parameter
            // indexer throws before anything is sent.
            if ((Original_LastUpdateDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[83].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[84].Value = ((System.DateTime)(Original_LastUpdateDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[83].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[84].Value = global::System.DBNull.Value;
            }
            // The state is captured before any Open call. After opening it would read Open, and
            // the finally block could no longer tell whether this method or the caller opened the
            // connection.
            ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // ConnectionState is tested as a flag with the Open bit masked out. Any state lacking
            // that bit triggers Open, and a connection the caller already opened is reused as it
            // is.
            if (((this.Adapter.UpdateCommand.Connection.State & ConnectionState.Open) 
                        != ConnectionState.Open)) {
                // If Open throws, the try block has not been entered, so no Close is attempted and
                // the exception reaches the caller with the parameters still bound.
                this.Adapter.UpdateCommand.Connection.Open();
            }
            try {
                // ExecuteNonQuery normally returns the number of rows affected. A result of 0,
                // meaning no row satisfied the command, is returned to the caller unchanged rather
                // than raised as an error, so the caller must check it.
                int returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // Only a connection that was found Closed is closed again, whether execution
                // succeeded or threw. A connection the caller opened stays open, so it can be
                // shared across several adapter calls.
                if ((previousConnectionState == ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
        }
    }
}
