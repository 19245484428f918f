namespace ZenvoNor.ConfigurationManagement.Adapter.ResourcePoolCompoundTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_ResourcePoolCompound that the ResourcePoolCompound DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_ResourcePoolCompoundTableAdapter {
        internal IEnumerable<ZenvoNor.Model.ResourcePoolCompound> Enumerate(ZenvoNor.Model.ResourcePoolCompound model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolCompound WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ResourcePoolCompound> Enumerate(ZenvoNor.Model.ServerGroup model) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolCompound WHERE (OwnerId = @OwnerId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, model.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ResourcePoolCompound> EnumerateAssigned(Guid groupId) {
            SqlCommand command = CreateCommand("SELECT rpc.* FROM TBL_ResourcePoolCompound AS rpc INNER JOIN TBL_ResourceAssignmentRelation AS rar ON rpc.Identifier = rar.TargetId WHERE (rar.OwnerId = @OwnerId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, groupId);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ResourcePoolCompound> EnumerateConsumed(ZenvoNor.Model.ServerDefinition sdef) {
            SqlCommand command = CreateCommand("SELECT DISTINCT rpc.* FROM TBL_ResourcePoolCompound AS rpc INNER JOIN TBL_ResourcePool AS rp ON rp.ResourcePoolCompoundId = rpc.Identifier INNER JOIN TBL_ResourceConsumptionRelation AS rcr ON rcr.ResourcePoolId = rp.Identifier WHERE (rcr.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, sdef.Identifier);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.ResourcePoolCompound> EnumerateConsumed(ZenvoNor.Model.Machine machine) {
            SqlCommand command = CreateCommand("SELECT DISTINCT rpc.* FROM TBL_ResourcePoolCompound AS rpc INNER JOIN TBL_ResourcePool AS rp ON rp.ResourcePoolCompoundId = rpc.Identifier INNER JOIN TBL_ResourceConsumptionRelation AS rcr ON rcr.ResourcePoolId = rp.Identifier WHERE (rcr.TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, machine.Identifier);
            return Select(command);
        }

        internal ZenvoNor.Model.ResourcePoolCompound GetResourceCapacity(Guid groupId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ResourcePoolCompound WHERE (OwnerId = @OwnerId)");
            AddParameter(command, "@OwnerId", SqlDbType.UniqueIdentifier, groupId);
            foreach (ZenvoNor.Model.ResourcePoolCompound row in Select(command)) {
                return row;
            }
            return null;
        }

        internal ZenvoNor.Model.ResourcePoolCompound ReadTop(Guid identifier) {
            SqlCommand command = CreateCommand("WITH up(Identifier, ParentId) AS (SELECT Identifier, ParentId FROM TBL_ResourcePoolCompound WHERE (Identifier = @Identifier) UNION ALL SELECT p.Identifier, p.ParentId FROM TBL_ResourcePoolCompound AS p INNER JOIN up ON p.Identifier = up.ParentId) SELECT rpc.* FROM TBL_ResourcePoolCompound AS rpc WHERE rpc.Identifier IN (SELECT Identifier FROM up WHERE (ParentId IS NULL) OR (ParentId = @EmptyId))");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, identifier);
            AddParameter(command, "@EmptyId", SqlDbType.UniqueIdentifier, Guid.Empty);
            foreach (ZenvoNor.Model.ResourcePoolCompound row in Select(command)) {
                return row;
            }
            return null;
        }
    }
}
