namespace ZenvoNor.ConfigurationManagement.Adapter.DiskVolumeTableAdapters {
    internal partial class TBL_DiskVolumeTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.DiskVolume>, IElementTableAdapter<ZenvoNor.Model.DiskVolume>, ITableAdapter<ZenvoNor.Model.DiskVolume> {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(System.Guid Identifier, string Name, global::System.Nullable<int> Type, global::System.Nullable<bool> SharedFlag, global::System.Nullable<int> Size, global::System.Nullable<int> Usage, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> DiskArrayId, string Description, global::System.Nullable<global::System.Guid> DiskControllerId, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> ManagedSubStatus, string UniqueId, global::System.Nullable<global::System.Guid> StoragePoolId, global::System.Nullable<long> ConsumedSize, string ExtendedUniqueId, global::System.Nullable<long> Limit, global::System.Nullable<long> Reservation, global::System.Nullable<bool> LimitReport, global::System.Nullable<int> HardwareStatus, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate, System.Guid Original_Identifier, global::System.Nullable<int> Original_Type, global::System.Nullable<bool> Original_SharedFlag, global::System.Nullable<int> Original_Size, global::System.Nullable<int> Original_Usage, global::System.Nullable<int> Original_Number, global::System.Nullable<global::System.Guid> Original_DiskArrayId, global::System.Nullable<global::System.Guid> Original_DiskControllerId, global::System.Nullable<int> Original_ManagedStatus, global::System.Nullable<int> Original_ManagedSubStatus, global::System.Nullable<global::System.Guid> Original_StoragePoolId, global::System.Nullable<long> Original_ConsumedSize, global::System.Nullable<long> Original_Limit, global::System.Nullable<long> Original_Reservation, global::System.Nullable<bool> Original_LimitReport, global::System.Nullable<int> Original_HardwareStatus, global::System.Nullable<global::System.DateTime> Original_LastUpdateDate) {
            this.Adapter.UpdateCommand.Parameters[0].Value = ((System.Guid)(Identifier));
            if ((Name == null)) {
                this.Adapter.UpdateCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[1].Value = ((string)(Name));
            }
            if ((Type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[2].Value = ((int)(Type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((SharedFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[3].Value = ((bool)(SharedFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((Size.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((int)(Size.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((Usage.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((int)(Usage.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((Number.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((int)(Number.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((DiskArrayId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((System.Guid)(DiskArrayId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((Description == null)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((string)(Description));
            }
            if ((DiskControllerId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((System.Guid)(DiskControllerId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ManagedStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((int)(ManagedStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((ManagedSubStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((int)(ManagedSubStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((UniqueId == null)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((string)(UniqueId));
            }
            if ((StoragePoolId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((System.Guid)(StoragePoolId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((ConsumedSize.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((long)(ConsumedSize.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((ExtendedUniqueId == null)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((string)(ExtendedUniqueId));
            }
            if ((Limit.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((long)(Limit.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((Reservation.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((long)(Reservation.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((LimitReport.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((bool)(LimitReport.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((HardwareStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((int)(HardwareStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((ThreadId == null)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((string)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            this.Adapter.UpdateCommand.Parameters[22].Value = ((System.Guid)(Original_Identifier));
            if ((Original_Type.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[24].Value = ((int)(Original_Type.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((Original_SharedFlag.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[26].Value = ((bool)(Original_SharedFlag.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((Original_Size.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[28].Value = ((int)(Original_Size.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((Original_Usage.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[30].Value = ((int)(Original_Usage.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((Original_Number.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[32].Value = ((int)(Original_Number.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((Original_DiskArrayId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[34].Value = ((System.Guid)(Original_DiskArrayId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((Original_DiskControllerId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[36].Value = ((System.Guid)(Original_DiskControllerId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((Original_ManagedStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[38].Value = ((int)(Original_ManagedStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((Original_ManagedSubStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[40].Value = ((int)(Original_ManagedSubStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            if ((Original_StoragePoolId.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[42].Value = ((System.Guid)(Original_StoragePoolId.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((Original_ConsumedSize.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[44].Value = ((long)(Original_ConsumedSize.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            if ((Original_Limit.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[46].Value = ((long)(Original_Limit.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            if ((Original_Reservation.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[48].Value = ((long)(Original_Reservation.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            if ((Original_LimitReport.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[50].Value = ((bool)(Original_LimitReport.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            if ((Original_HardwareStatus.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[52].Value = ((int)(Original_HardwareStatus.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            if ((Original_LastUpdateDate.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(0));
                this.Adapter.UpdateCommand.Parameters[54].Value = ((System.DateTime)(Original_LastUpdateDate.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[53].Value = ((object)(1));
                this.Adapter.UpdateCommand.Parameters[54].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(string Name, global::System.Nullable<int> Type, global::System.Nullable<bool> SharedFlag, global::System.Nullable<int> Size, global::System.Nullable<int> Usage, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> DiskArrayId, string Description, global::System.Nullable<global::System.Guid> DiskControllerId, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> ManagedSubStatus, string UniqueId, global::System.Nullable<global::System.Guid> StoragePoolId, global::System.Nullable<long> ConsumedSize, string ExtendedUniqueId, global::System.Nullable<long> Limit, global::System.Nullable<long> Reservation, global::System.Nullable<bool> LimitReport, global::System.Nullable<int> HardwareStatus, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate, System.Guid Original_Identifier, global::System.Nullable<int> Original_Type, global::System.Nullable<bool> Original_SharedFlag, global::System.Nullable<int> Original_Size, global::System.Nullable<int> Original_Usage, global::System.Nullable<int> Original_Number, global::System.Nullable<global::System.Guid> Original_DiskArrayId, global::System.Nullable<global::System.Guid> Original_DiskControllerId, global::System.Nullable<int> Original_ManagedStatus, global::System.Nullable<int> Original_ManagedSubStatus, global::System.Nullable<global::System.Guid> Original_StoragePoolId, global::System.Nullable<long> Original_ConsumedSize, global::System.Nullable<long> Original_Limit, global::System.Nullable<long> Original_Reservation, global::System.Nullable<bool> Original_LimitReport, global::System.Nullable<int> Original_HardwareStatus, global::System.Nullable<global::System.DateTime> Original_LastUpdateDate) {
            return this.Update(Original_Identifier, Name, Type, SharedFlag, Size, Usage, Number, DiskArrayId, Description, DiskControllerId, ManagedStatus, ManagedSubStatus, UniqueId, StoragePoolId, ConsumedSize, ExtendedUniqueId, Limit, Reservation, LimitReport, HardwareStatus, ThreadId, LastUpdateDate, Original_Identifier, Original_Type, Original_SharedFlag, Original_Size, Original_Usage, Original_Number, Original_DiskArrayId, Original_DiskControllerId, Original_ManagedStatus, Original_ManagedSubStatus, Original_StoragePoolId, Original_ConsumedSize, Original_Limit, Original_Reservation, Original_LimitReport, Original_HardwareStatus, Original_LastUpdateDate);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, false)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int DeleteById(System.Guid Identifier) {
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[1];
            command.Parameters[0].Value = ((System.Guid)(Identifier));
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = command.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object InsertAndGetId(string Name, global::System.Nullable<int> Type, global::System.Nullable<bool> SharedFlag, global::System.Nullable<int> Size, global::System.Nullable<int> Usage, global::System.Nullable<int> Number, global::System.Nullable<global::System.Guid> DiskArrayId, string Description, global::System.Nullable<global::System.Guid> DiskControllerId, global::System.Nullable<int> ManagedStatus, global::System.Nullable<int> ManagedSubStatus, string UniqueId, global::System.Nullable<global::System.Guid> StoragePoolId, global::System.Nullable<long> ConsumedSize, string ExtendedUniqueId, global::System.Nullable<long> Limit, global::System.Nullable<long> Reservation, global::System.Nullable<bool> LimitReport, global::System.Nullable<int> HardwareStatus, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate) {
            global::System.Data.SqlClient.SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            if ((Name == null)) {
                command.Parameters[0].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[0].Value = ((string)(Name));
            }
            if ((Type.HasValue == true)) {
                command.Parameters[1].Value = ((int)(Type.Value));
            }
            else {
                command.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((SharedFlag.HasValue == true)) {
                command.Parameters[2].Value = ((bool)(SharedFlag.Value));
            }
            else {
                command.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((Size.HasValue == true)) {
                command.Parameters[3].Value = ((int)(Size.Value));
            }
            else {
                command.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((Usage.HasValue == true)) {
                command.Parameters[4].Value = ((int)(Usage.Value));
            }
            else {
                command.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((Number.HasValue == true)) {
                command.Parameters[5].Value = ((int)(Number.Value));
            }
            else {
                command.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((DiskArrayId.HasValue == true)) {
                command.Parameters[6].Value = ((System.Guid)(DiskArrayId.Value));
            }
            else {
                command.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((Description == null)) {
                command.Parameters[7].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[7].Value = ((string)(Description));
            }
            if ((DiskControllerId.HasValue == true)) {
                command.Parameters[8].Value = ((System.Guid)(DiskControllerId.Value));
            }
            else {
                command.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((ManagedStatus.HasValue == true)) {
                command.Parameters[9].Value = ((int)(ManagedStatus.Value));
            }
            else {
                command.Parameters[9].Value = global::System.DBNull.Value;
            }
            if ((ManagedSubStatus.HasValue == true)) {
                command.Parameters[10].Value = ((int)(ManagedSubStatus.Value));
            }
            else {
                command.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((UniqueId == null)) {
                command.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[11].Value = ((string)(UniqueId));
            }
            if ((StoragePoolId.HasValue == true)) {
                command.Parameters[12].Value = ((System.Guid)(StoragePoolId.Value));
            }
            else {
                command.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((ConsumedSize.HasValue == true)) {
                command.Parameters[13].Value = ((long)(ConsumedSize.Value));
            }
            else {
                command.Parameters[13].Value = global::System.DBNull.Value;
            }
            if ((ExtendedUniqueId == null)) {
                command.Parameters[14].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[14].Value = ((string)(ExtendedUniqueId));
            }
            if ((Limit.HasValue == true)) {
                command.Parameters[15].Value = ((long)(Limit.Value));
            }
            else {
                command.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((Reservation.HasValue == true)) {
                command.Parameters[16].Value = ((long)(Reservation.Value));
            }
            else {
                command.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((LimitReport.HasValue == true)) {
                command.Parameters[17].Value = ((bool)(LimitReport.Value));
            }
            else {
                command.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((HardwareStatus.HasValue == true)) {
                command.Parameters[18].Value = ((int)(HardwareStatus.Value));
            }
            else {
                command.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((ThreadId == null)) {
                command.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                command.Parameters[19].Value = ((string)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                command.Parameters[20].Value = ((System.DateTime)(LastUpdateDate.Value));
            }
            else {
                command.Parameters[20].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = command.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                return ((object)(returnValue));
            }
        }
    }
}
