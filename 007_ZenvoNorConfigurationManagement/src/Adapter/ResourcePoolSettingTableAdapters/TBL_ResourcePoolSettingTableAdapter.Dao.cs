namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolSettingTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ResourcePoolSetting that the ResourcePoolSetting DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ResourcePoolSettingTableAdapter {
        internal ZenvoNor.Model.ResourcePoolSetting Read(ZenvoNor.Model.ResourcePoolCompound model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolSetting WHERE (ResourcePoolCompoundId = @ResourcePoolCompoundId)");
            AddParameter(command, "@ResourcePoolCompoundId", SqlDbType.UniqueIdentifier, model.Identifier);
            foreach (ZenvoNor.Model.ResourcePoolSetting row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
