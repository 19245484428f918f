namespace ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_ServerGroupTableAdapter : ZenvoNor.ConfigurationManagement.Adapter.ElementTableAdapterBase<ZenvoNor.Model.ServerGroup>, ZenvoNor.ConfigurationManagement.Adapter.IElementTableAdapter<ZenvoNor.Model.ServerGroup> {

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object InsertAndGetId(string Name, global::System.Nullable<global::System.Guid> ParentGroupId, int OperatingSystemType, int PoolServerSearchMode, global::System.Nullable<int> Priority, string DpmWebIpAddress, string DpmManagerIpAddress, global::System.Nullable<bool> SanBootFlag, string Description, global::System.Nullable<int> Type, global::System.Nullable<global::System.Guid> ResourceGroupId, string DefaultAccount, string DefaultPassword, global::System.Nullable<int> SubType, global::System.Nullable<int> MinRunningCount, global::System.Nullable<int> MaxRunningCount, global::System.Nullable<int> ScaleOutCount, global::System.Nullable<int> ScaleInCount, string TenantId, global::System.Nullable<bool> ScaleOutGroup, global::System.Nullable<int> ScaleInMode, global::System.Nullable<int> VmsLicenseMode, string MailTo, global::System.Nullable<bool> UseHigherPolicy, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_InsertAndGetId];
            if ((Name == null)) {
                c.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[0].Value = ((object)(Name));
            }
            if ((ParentGroupId.HasValue == true)) {
                c.Parameters[1].Value = ((object)(ParentGroupId.Value));
            } else {
                c.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            c.Parameters[2].Value = ((object)(OperatingSystemType));
            c.Parameters[3].Value = ((object)(PoolServerSearchMode));
            if ((Priority.HasValue == true)) {
                c.Parameters[4].Value = ((object)(Priority.Value));
            } else {
                c.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DpmWebIpAddress == null)) {
                c.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[5].Value = ((object)(DpmWebIpAddress));
            }
            if ((DpmManagerIpAddress == null)) {
                c.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[6].Value = ((object)(DpmManagerIpAddress));
            }
            if ((SanBootFlag.HasValue == true)) {
                c.Parameters[7].Value = ((object)(SanBootFlag.Value));
            } else {
                c.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Description == null)) {
                c.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[8].Value = ((object)(Description));
            }
            if ((Type.HasValue == true)) {
                c.Parameters[9].Value = ((object)(Type.Value));
            } else {
                c.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ResourceGroupId.HasValue == true)) {
                c.Parameters[10].Value = ((object)(ResourceGroupId.Value));
            } else {
                c.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DefaultAccount == null)) {
                c.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[11].Value = ((object)(DefaultAccount));
            }
            if ((DefaultPassword == null)) {
                c.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[12].Value = ((object)(DefaultPassword));
            }
            if ((SubType.HasValue == true)) {
                c.Parameters[13].Value = ((object)(SubType.Value));
            } else {
                c.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MinRunningCount.HasValue == true)) {
                c.Parameters[14].Value = ((object)(MinRunningCount.Value));
            } else {
                c.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MaxRunningCount.HasValue == true)) {
                c.Parameters[15].Value = ((object)(MaxRunningCount.Value));
            } else {
                c.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleOutCount.HasValue == true)) {
                c.Parameters[16].Value = ((object)(ScaleOutCount.Value));
            } else {
                c.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleInCount.HasValue == true)) {
                c.Parameters[17].Value = ((object)(ScaleInCount.Value));
            } else {
                c.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            if ((TenantId == null)) {
                c.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[18].Value = ((object)(TenantId));
            }
            if ((ScaleOutGroup.HasValue == true)) {
                c.Parameters[19].Value = ((object)(ScaleOutGroup.Value));
            } else {
                c.Parameters[19].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleInMode.HasValue == true)) {
                c.Parameters[20].Value = ((object)(ScaleInMode.Value));
            } else {
                c.Parameters[20].Value = ((object)(global::System.DBNull.Value));
            }
            if ((VmsLicenseMode.HasValue == true)) {
                c.Parameters[21].Value = ((object)(VmsLicenseMode.Value));
            } else {
                c.Parameters[21].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MailTo == null)) {
                c.Parameters[22].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[22].Value = ((object)(MailTo));
            }
            if ((UseHigherPolicy.HasValue == true)) {
                c.Parameters[23].Value = ((object)(UseHigherPolicy.Value));
            } else {
                c.Parameters[23].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ThreadId == null)) {
                c.Parameters[24].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[24].Value = ((object)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                c.Parameters[25].Value = ((object)(LastUpdateDate.Value));
            } else {
                c.Parameters[25].Value = ((object)(global::System.DBNull.Value));
            }
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = c.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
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

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object ScalarDpmServerCount(global::System.Guid ServerGroupId) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_ScalarDpmServerCount];
            c.Parameters[0].Value = ((object)(ServerGroupId));
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = c.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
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

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object ScalarGroupIdByPath(string groupPath) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_ScalarGroupIdByPath];
            if ((groupPath == null)) {
                throw new global::System.ArgumentNullException("groupPath");
            }
            else {
                c.Parameters[0].Value = ((object)(groupPath));
            }
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = c.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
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

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object ScalarGroupInDpmCount(global::System.Guid GroupId) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_ScalarGroupInDpmCount];
            c.Parameters[0].Value = ((object)(GroupId));
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = c.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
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

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object ScalarSameNameCountInParent(global::System.Nullable<global::System.Guid> identifier, string name, global::System.Guid selfId) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_ScalarSameNameCountInParent];
            if ((identifier.HasValue == true)) {
                c.Parameters[0].Value = ((object)(identifier.Value));
            } else {
                c.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            if ((name == null)) {
                c.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[1].Value = ((object)(name));
            }
            c.Parameters[2].Value = ((object)(selfId));
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            object returnValue;
            try {
                returnValue = c.ExecuteScalar();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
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

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateById(string Name, global::System.Nullable<global::System.Guid> ParentGroupId, int OperatingSystemType, int PoolServerSearchMode, global::System.Nullable<int> Priority, string DpmWebIpAddress, string DpmManagerIpAddress, global::System.Nullable<bool> SanBootFlag, string Description, global::System.Nullable<int> Type, global::System.Nullable<global::System.Guid> ResourceGroupId, string DefaultAccount, string DefaultPassword, global::System.Nullable<int> SubType, global::System.Nullable<int> MinRunningCount, global::System.Nullable<int> MaxRunningCount, global::System.Nullable<int> ScaleOutCount, global::System.Nullable<int> ScaleInCount, string TenantId, global::System.Nullable<bool> ScaleOutGroup, global::System.Nullable<int> ScaleInMode, global::System.Nullable<int> VmsLicenseMode, string MailTo, global::System.Nullable<bool> UseHigherPolicy, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate, global::System.Guid Identifier) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_UpdateById];
            if ((Name == null)) {
                c.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[0].Value = ((object)(Name));
            }
            if ((ParentGroupId.HasValue == true)) {
                c.Parameters[1].Value = ((object)(ParentGroupId.Value));
            } else {
                c.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            c.Parameters[2].Value = ((object)(OperatingSystemType));
            c.Parameters[3].Value = ((object)(PoolServerSearchMode));
            if ((Priority.HasValue == true)) {
                c.Parameters[4].Value = ((object)(Priority.Value));
            } else {
                c.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DpmWebIpAddress == null)) {
                c.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[5].Value = ((object)(DpmWebIpAddress));
            }
            if ((DpmManagerIpAddress == null)) {
                c.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[6].Value = ((object)(DpmManagerIpAddress));
            }
            if ((SanBootFlag.HasValue == true)) {
                c.Parameters[7].Value = ((object)(SanBootFlag.Value));
            } else {
                c.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Description == null)) {
                c.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[8].Value = ((object)(Description));
            }
            if ((Type.HasValue == true)) {
                c.Parameters[9].Value = ((object)(Type.Value));
            } else {
                c.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ResourceGroupId.HasValue == true)) {
                c.Parameters[10].Value = ((object)(ResourceGroupId.Value));
            } else {
                c.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DefaultAccount == null)) {
                c.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[11].Value = ((object)(DefaultAccount));
            }
            if ((DefaultPassword == null)) {
                c.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[12].Value = ((object)(DefaultPassword));
            }
            if ((SubType.HasValue == true)) {
                c.Parameters[13].Value = ((object)(SubType.Value));
            } else {
                c.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MinRunningCount.HasValue == true)) {
                c.Parameters[14].Value = ((object)(MinRunningCount.Value));
            } else {
                c.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MaxRunningCount.HasValue == true)) {
                c.Parameters[15].Value = ((object)(MaxRunningCount.Value));
            } else {
                c.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleOutCount.HasValue == true)) {
                c.Parameters[16].Value = ((object)(ScaleOutCount.Value));
            } else {
                c.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleInCount.HasValue == true)) {
                c.Parameters[17].Value = ((object)(ScaleInCount.Value));
            } else {
                c.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            }
            if ((TenantId == null)) {
                c.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[18].Value = ((object)(TenantId));
            }
            if ((ScaleOutGroup.HasValue == true)) {
                c.Parameters[19].Value = ((object)(ScaleOutGroup.Value));
            } else {
                c.Parameters[19].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleInMode.HasValue == true)) {
                c.Parameters[20].Value = ((object)(ScaleInMode.Value));
            } else {
                c.Parameters[20].Value = ((object)(global::System.DBNull.Value));
            }
            if ((VmsLicenseMode.HasValue == true)) {
                c.Parameters[21].Value = ((object)(VmsLicenseMode.Value));
            } else {
                c.Parameters[21].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MailTo == null)) {
                c.Parameters[22].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[22].Value = ((object)(MailTo));
            }
            if ((UseHigherPolicy.HasValue == true)) {
                c.Parameters[23].Value = ((object)(UseHigherPolicy.Value));
            } else {
                c.Parameters[23].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ThreadId == null)) {
                c.Parameters[24].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[24].Value = ((object)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                c.Parameters[25].Value = ((object)(LastUpdateDate.Value));
            } else {
                c.Parameters[25].Value = ((object)(global::System.DBNull.Value));
            }
            c.Parameters[26].Value = ((object)(Identifier));
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = c.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateByIdWithoutPassword(string Name, global::System.Nullable<global::System.Guid> ParentGroupId, int OperatingSystemType, int PoolServerSearchMode, global::System.Nullable<int> Priority, string DpmWebIpAddress, string DpmManagerIpAddress, global::System.Nullable<bool> SanBootFlag, string Description, global::System.Nullable<int> Type, global::System.Nullable<global::System.Guid> ResourceGroupId, string DefaultAccount, global::System.Nullable<int> SubType, global::System.Nullable<int> MinRunningCount, global::System.Nullable<int> MaxRunningCount, global::System.Nullable<int> ScaleOutCount, global::System.Nullable<int> ScaleInCount, string TenantId, global::System.Nullable<bool> ScaleOutGroup, global::System.Nullable<int> ScaleInMode, global::System.Nullable<int> VmsLicenseMode, string MailTo, global::System.Nullable<bool> UseHigherPolicy, string ThreadId, global::System.Nullable<global::System.DateTime> LastUpdateDate, global::System.Guid Identifier) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_UpdateByIdWithoutPassword];
            if ((Name == null)) {
                c.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[0].Value = ((object)(Name));
            }
            if ((ParentGroupId.HasValue == true)) {
                c.Parameters[1].Value = ((object)(ParentGroupId.Value));
            } else {
                c.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            c.Parameters[2].Value = ((object)(OperatingSystemType));
            c.Parameters[3].Value = ((object)(PoolServerSearchMode));
            if ((Priority.HasValue == true)) {
                c.Parameters[4].Value = ((object)(Priority.Value));
            } else {
                c.Parameters[4].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DpmWebIpAddress == null)) {
                c.Parameters[5].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[5].Value = ((object)(DpmWebIpAddress));
            }
            if ((DpmManagerIpAddress == null)) {
                c.Parameters[6].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[6].Value = ((object)(DpmManagerIpAddress));
            }
            if ((SanBootFlag.HasValue == true)) {
                c.Parameters[7].Value = ((object)(SanBootFlag.Value));
            } else {
                c.Parameters[7].Value = ((object)(global::System.DBNull.Value));
            }
            if ((Description == null)) {
                c.Parameters[8].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[8].Value = ((object)(Description));
            }
            if ((Type.HasValue == true)) {
                c.Parameters[9].Value = ((object)(Type.Value));
            } else {
                c.Parameters[9].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ResourceGroupId.HasValue == true)) {
                c.Parameters[10].Value = ((object)(ResourceGroupId.Value));
            } else {
                c.Parameters[10].Value = ((object)(global::System.DBNull.Value));
            }
            if ((DefaultAccount == null)) {
                c.Parameters[11].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[11].Value = ((object)(DefaultAccount));
            }
            if ((SubType.HasValue == true)) {
                c.Parameters[12].Value = ((object)(SubType.Value));
            } else {
                c.Parameters[12].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MinRunningCount.HasValue == true)) {
                c.Parameters[13].Value = ((object)(MinRunningCount.Value));
            } else {
                c.Parameters[13].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MaxRunningCount.HasValue == true)) {
                c.Parameters[14].Value = ((object)(MaxRunningCount.Value));
            } else {
                c.Parameters[14].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleOutCount.HasValue == true)) {
                c.Parameters[15].Value = ((object)(ScaleOutCount.Value));
            } else {
                c.Parameters[15].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleInCount.HasValue == true)) {
                c.Parameters[16].Value = ((object)(ScaleInCount.Value));
            } else {
                c.Parameters[16].Value = ((object)(global::System.DBNull.Value));
            }
            if ((TenantId == null)) {
                c.Parameters[17].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[17].Value = ((object)(TenantId));
            }
            if ((ScaleOutGroup.HasValue == true)) {
                c.Parameters[18].Value = ((object)(ScaleOutGroup.Value));
            } else {
                c.Parameters[18].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ScaleInMode.HasValue == true)) {
                c.Parameters[19].Value = ((object)(ScaleInMode.Value));
            } else {
                c.Parameters[19].Value = ((object)(global::System.DBNull.Value));
            }
            if ((VmsLicenseMode.HasValue == true)) {
                c.Parameters[20].Value = ((object)(VmsLicenseMode.Value));
            } else {
                c.Parameters[20].Value = ((object)(global::System.DBNull.Value));
            }
            if ((MailTo == null)) {
                c.Parameters[21].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[21].Value = ((object)(MailTo));
            }
            if ((UseHigherPolicy.HasValue == true)) {
                c.Parameters[22].Value = ((object)(UseHigherPolicy.Value));
            } else {
                c.Parameters[22].Value = ((object)(global::System.DBNull.Value));
            }
            if ((ThreadId == null)) {
                c.Parameters[23].Value = ((object)(global::System.DBNull.Value));
            } else {
                c.Parameters[23].Value = ((object)(ThreadId));
            }
            if ((LastUpdateDate.HasValue == true)) {
                c.Parameters[24].Value = ((object)(LastUpdateDate.Value));
            } else {
                c.Parameters[24].Value = ((object)(global::System.DBNull.Value));
            }
            c.Parameters[25].Value = ((object)(Identifier));
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = c.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
                }
            }
            return returnValue;
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateResourceGroupId(global::System.Nullable<global::System.Guid> newId, global::System.Nullable<global::System.Guid> oldId) {
            global::System.Data.SqlClient.SqlCommand c = this.CommandCollection[QueryIndex_UpdateResourceGroupId];
            if ((newId.HasValue == true)) {
                c.Parameters[0].Value = ((object)(newId.Value));
            } else {
                c.Parameters[0].Value = ((object)(global::System.DBNull.Value));
            }
            if ((oldId.HasValue == true)) {
                c.Parameters[1].Value = ((object)(oldId.Value));
            } else {
                c.Parameters[1].Value = ((object)(global::System.DBNull.Value));
            }
            global::System.Data.ConnectionState previousConnectionState = c.Connection.State;
            if (((c.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                c.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = c.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    c.Connection.Close();
                }
            }
            return returnValue;
        }
        
        public bool OSTypeFlag
        {
            get
            {
                return this.m_OSTypeFlag;
            }
            set
            {
                this.m_OSTypeFlag = value;
            }
        }

        internal TBL_ServerGroupTableAdapter(Transaction session) : 
                this() {
            this.m_Session = session;
            this.m_SortKey = "Name";
            this.SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.DisposeTableAdapter(this.Adapter, this.Connection, this.CommandCollection);
                base.Dispose(disposing);
                this.disposed = true;
            }
        }
        #endregion

        #region 新規登録

        /// <summary>
        /// 新規登録を行います。
        /// </summary>
        /// <returns>登録件数</returns>
        public int Create(Model.ServerGroup model)
        {
            model.Identifier = (global::System.Guid)this.InsertAndGetId(
                model.Name,
                model.ParentGroupId,
                (int)model.OperatingSystemType,
                (int)model.PoolServerSearchMode,
                model.Priority,
                model.DpmWebIpAddress != null ? model.DpmWebIpAddress.ToString() : null,
                model.DpmManagerIpAddress != null ? model.DpmManagerIpAddress.ToString() : null,
                model.SanBootFlag,
                model.Description,
                (int)model.Type,
                model.ResourceGroupId,
                model.DefaultAccount,
                model.DefaultPassword,
                (int)model.SubType,
                model.MinRunningCount,
                model.MaxRunningCount,
                model.ScaleOutCount,
                model.ScaleInCount,
                model.TenantId,
                model.ScaleOutGroup,
                (int)model.ScaleInMode,
                (int)model.VmsLicenseMode,
                model.MailTo,
                model.UseHigherPolicy,
                Utility.GetThreadID(),
                global::System.DateTime.Now
            );

            return 1;
        }

        #endregion
    }
}
