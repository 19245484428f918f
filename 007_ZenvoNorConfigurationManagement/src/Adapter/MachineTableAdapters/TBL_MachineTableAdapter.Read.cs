namespace ZenvoNor.ConfigurationManagement.Adapter.MachineTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The element reads of TBL_Machine that IElementTableAdapter asks for: one machine by its
    /// identifier and every machine, on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_MachineTableAdapter {
        public ZenvoNor.Model.Machine Read(Guid strElementID) {
            SqlCommand command = Utility.CreateQuery(Session);
            command.CommandText = "SELECT * FROM TBL_Machine WHERE (Identifier = @Identifier)";
            command.Parameters.Add("@Identifier", SqlDbType.UniqueIdentifier).Value = strElementID;
            return Utility.ReadModel(ModelReader.Machine, command, ExtendedParameterDao);
        }

        public IEnumerable<ZenvoNor.Model.Machine> Enumerate() {
            SqlCommand command = Utility.CreateQuery(Session);
            command.CommandText = "SELECT * FROM TBL_Machine";
            SetSortOrder(command);
            return new List<ZenvoNor.Model.Machine>(Utility.EnumerateModel(ModelReader.Machine, command, ExtendedParameterDao));
        }
    }
}
