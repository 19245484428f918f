namespace ZenvoNor.ConfigurationManagement.Adapter.GeneralParameterTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_GeneralParameter that the GeneralParameter DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_GeneralParameterTableAdapter {
        internal IEnumerable<ZenvoNor.Model.GeneralParameter> Read(string parameterKey) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_GeneralParameter WHERE (ParameterKey = @ParameterKey)");
            AddParameter(command, "@ParameterKey", SqlDbType.NVarChar, parameterKey);
            return Select(command);
        }
    }
}
