namespace ZenvoNor.ConfigurationManagement.Adapter.DiskArrayTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_DiskArray that the DiskArray DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_DiskArrayTableAdapter {
        internal ZenvoNor.Model.DiskArray Read(ZenvoNor.Model.DiskController model) {
            SqlCommand command = CreateCommand("SELECT da.* FROM TBL_DiskArray AS da INNER JOIN TBL_DiskController AS dc ON da.Identifier = dc.DiskArrayId WHERE (dc.Identifier = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            foreach (ZenvoNor.Model.DiskArray row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.DiskArray Read(ZenvoNor.Model.DiskVolume model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskArray WHERE (Identifier = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.DiskArrayId);
            foreach (ZenvoNor.Model.DiskArray row in Select(command)) {
                return row;
            }
            return null;
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.Model.PhysicalGroup model) {
            SqlCommand command = CreateCommand("SELECT da.* FROM TBL_DiskArray AS da INNER JOIN TBL_PhysicalGroupRelation AS rel ON da.Identifier = rel.TargetId WHERE (rel.PhysicalGroupId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.Model.Manager model) {
            SqlCommand command = CreateCommand("SELECT da.* FROM TBL_DiskArray AS da INNER JOIN TBL_ManagerRelation AS rel ON da.Identifier = rel.TargetId WHERE (rel.ManagerId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.Model.Parts hba) {
            SqlCommand command = CreateCommand("SELECT DISTINCT da.* FROM TBL_DiskArray AS da INNER JOIN TBL_DiskController AS dc ON da.Identifier = dc.DiskArrayId INNER JOIN TBL_DiskControllerRelation AS rel ON dc.Identifier = rel.DiskControllerId WHERE (rel.TargetId = @Id)");
            AddParameter(command, "@Id", SqlDbType.UniqueIdentifier, hba.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(System.Net.IPAddress ipAddress) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskArray WHERE (IpAddress = @IpAddress)");
            AddParameter(command, "@IpAddress", SqlDbType.NVarChar, ipAddress.ToString());
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> EnumerateBySerialNumber(string serialNumber) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskArray WHERE (SerialNumber = @SerialNumber)");
            AddParameter(command, "@SerialNumber", SqlDbType.NVarChar, serialNumber);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.ManagerType managerType) {
            SqlCommand command = CreateCommand("SELECT DISTINCT da.* FROM TBL_DiskArray AS da INNER JOIN TBL_ManagerRelation AS rel ON da.Identifier = rel.TargetId INNER JOIN TBL_Manager AS mg ON mg.Identifier = rel.ManagerId WHERE (mg.Type = @Type)");
            AddParameter(command, "@Type", SqlDbType.Int, (int)managerType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.DiskArray> Enumerate(ZenvoNor.ManagedStatus managedStatus) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_DiskArray WHERE (ManagedStatus = @ManagedStatus)");
            AddParameter(command, "@ManagedStatus", SqlDbType.Int, (int)managedStatus);
            return Select(command);
        }
    }
}
