namespace ZenvoNor.ConfigurationManagement.Adapter.DiskArrayPathTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Model = ZenvoNor.Model;

    /// <summary>
    /// The paths between disk arrays and machines (no table of its own): each controller (port)
    /// of a disk array, the HBA parts connected to it (TBL_DiskControllerRelation) and the
    /// machines of those parts (TBL_MachineRelation). A port with no connection gives a path
    /// without part and machine.
    /// </summary>
    internal partial class TBL_DiskArrayPathTableAdapter : TableAdapterBase {
        private const string Query =
            "SELECT da.Name AS DiskArrayName, da.Identifier AS DiskArrayId, dc.Name AS ControllerName, dc.Identifier AS ControllerId, " +
            "p.Location AS Location, p.Address AS Address, p.Identifier AS PartsId, m.Name AS MachineName, m.Identifier AS MachineId " +
            "FROM TBL_DiskController AS dc INNER JOIN TBL_DiskArray AS da ON dc.DiskArrayId = da.Identifier " +
            "LEFT OUTER JOIN TBL_DiskControllerRelation AS dcr ON dcr.DiskControllerId = dc.Identifier " +
            "LEFT OUTER JOIN TBL_Parts AS p ON p.Identifier = dcr.TargetId " +
            "LEFT OUTER JOIN TBL_MachineRelation AS mr ON mr.TargetId = p.Identifier " +
            "LEFT OUTER JOIN TBL_Machine AS m ON m.Identifier = mr.MachineId ";

        internal TBL_DiskArrayPathTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_DiskController";
        }

        private IEnumerable<Model.DiskArrayPath> Select(string where, Guid id) {
            SqlCommand command = Utility.CreateCommand(Session, Query + where + " ORDER BY dc.Name, m.Name");
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            List<Model.DiskArrayPath> list = new List<Model.DiskArrayPath>();
            using (command)
            using (SqlDataReader reader = command.ExecuteReader()) {
                while (reader.Read()) {
                    list.Add(Utility.ReaderToModel<Model.DiskArrayPath>(reader));
                }
            }
            return list;
        }

        // A null array (048 show diskarraypath -array without a name) means every array's paths.
        internal IEnumerable<Model.DiskArrayPath> Enumerate(Model.DiskArray array) {
            return array == null ? Select("", Guid.Empty) : Select("WHERE (da.Identifier = @Id)", array.Identifier);
        }

        // A null machine (048 show diskarraypath -machine without a name) means every machine's paths.
        internal IEnumerable<Model.DiskArrayPath> Enumerate(Model.Machine machine) {
            return machine == null ? Select("WHERE (m.Identifier IS NOT NULL)", Guid.Empty) : Select("WHERE (m.Identifier = @Id)", machine.Identifier);
        }
    }
}
