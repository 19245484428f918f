namespace ZenvoNor.ConfigurationManagement.Adapter.MachineRelationTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_MachineRelation that the MachineRelation DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_MachineRelationTableAdapter {
        internal int DeleteByMachineId(Guid machineId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineRelation] WHERE ([MachineId] = @MachineId)");
            AddParameter(command, "@MachineId", SqlDbType.UniqueIdentifier, machineId);
            return Execute(command);
        }

        internal int DeleteByTargetId(Guid targetId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_MachineRelation] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }
    }
}
