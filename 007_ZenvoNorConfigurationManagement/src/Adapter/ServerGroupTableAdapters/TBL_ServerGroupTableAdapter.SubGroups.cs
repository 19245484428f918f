/*
 * Reads server groups and group identifiers that sit under a given parent group. The two
 * EnumerateSubGroup methods take a prepared query from CommandCollection, let
 * Utility.EnumerateModel turn each row into a ServerGroup through ModelReader.ServerGroup, and
 * pass every group through ReadAll. ReadAll may run one more scalar query to set the group's
 * operating system type. The three identifier methods run inside the session's current transaction
 * with the large-transaction timeout and stream one column per row. Because they use yield return,
 * no query runs until the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.ServerGroupTableAdapters {
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    internal partial class TBL_ServerGroupTableAdapter : ElementTableAdapterBase<global::ZenvoNor.Model.ServerGroup>, IElementTableAdapter<global::ZenvoNor.Model.ServerGroup> {

        /// <summary>
        /// The category's Identifier is the only query argument, and ReadAll completes each mapped
        /// group.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateSubGroupAll(ZenvoNor.Model.ServerGroup category) {
            var command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetGroupAllByCategory], category.Identifier);
            return Utility.EnumerateModel(
                (System.Data.SqlClient.SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) => {
                    return this.ReadAll(ZenvoNor.ConfigurationManagement.Adapter.ModelReader.ServerGroup(reader, epDao));
                },
                command, 
                ExtendedParameterDao);
        }

        internal System.Collections.Generic.IEnumerable<ZenvoNor.Model.ServerGroup> EnumerateSubGroupAllByModelType(ZenvoNor.Model.ServerGroup category, ServerGroupType type) {
            // Same as EnumerateSubGroupAll, but the type enum is passed as its int value after the
            // category identifier.
            var command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetGroupAllByCategoryAndModelType], category.Identifier, (int)type);
            return Utility.EnumerateModel(
                (System.Data.SqlClient.SqlDataReader reader, ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter epDao) => {
                    return this.ReadAll(ZenvoNor.ConfigurationManagement.Adapter.ModelReader.ServerGroup(reader, epDao));
                },
                command, 
                ExtendedParameterDao);
        }

        /// <summary>
        /// Returns the same instance it receives. Category and Root groups, or any group when
        /// OSTypeFlag is false, come back untouched; every other group costs one extra database
        /// round trip.
        /// </summary>
        internal ServerGroup ReadAll(ServerGroup model) {
            if (model.Type == ServerGroupType.Category || model.Type == ServerGroupType.Root) {
                return model;
            }
            if (!this.OSTypeFlag) {
                return model;
            }
            var query = "SELECT dbo.FN_GetGroupOSType(@GroupId,@ParentId,@GroupType,@GroupSubType)";
            var command = Utility.CreateQuery(this.Session);
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            // Parameters are added in order, so indexes 0 to 3 below match @GroupId, @ParentId,
            // @GroupType and @GroupSubType.
            command.Parameters.Add("@GroupId", SqlDbType.UniqueIdentifier, 16);
            command.Parameters[0].Value = model.Identifier;
            command.Parameters.Add("@ParentId", SqlDbType.UniqueIdentifier, 16);
            command.Parameters[1].Value = model.ParentGroupId;
            command.Parameters.Add("@GroupType", SqlDbType.Int);
            command.Parameters[2].Value = model.Type;
            command.Parameters.Add("@GroupSubType", SqlDbType.Int);
            command.Parameters[3].Value = model.SubType;
            // The scalar result is unboxed straight into the enum, so the function must return a
            // non-null integer.
            model.OperatingSystemType = (OperatingSystemType)command.ExecuteScalar();
            return model;
        }

        #region for VMModel

        internal IEnumerable<string> GetSubGroupIdentifierUnderPhysicalGroup(Guid physicalGroupId) {
            // Uses the fixed command index 5 and yields each row's Name column as a string rather
            // than a Guid.
            using (var command = Utility.GetCommand(this.CommandCollection[5], physicalGroupId)) {
                // Setting the transaction makes the query run within the same transaction as the
                // session's other work.
                command.Transaction = this.Session.DbTransaction;
                command.CommandTimeout = Properties.Settings.Default.LargeTransactionTimeout;
                using (var reader = Utility.ExecuteReader(command)) {
                    while (reader.Read()) {
                        var ordinal = reader.GetOrdinal("Name");
                        yield return reader.GetString(ordinal);
                    }
                }
            }
        }

        internal IEnumerable<Guid> GetSubGroupIdentifierWithinHierarchy(Guid parentGroupId, int maxHierarchyNo) {
            // maxHierarchyNo is passed before parentGroupId, the reverse of this method's
            // parameter order.
            using (var command = Utility.GetCommand(this.CommandCollection[2], maxHierarchyNo, parentGroupId)) {
                command.Transaction = this.Session.DbTransaction;
                command.CommandTimeout = Properties.Settings.Default.LargeTransactionTimeout;
                using (var reader = Utility.ExecuteReader(command)) {
                    while (reader.Read()) {
                        var ordinal = reader.GetOrdinal("Identifier");
                        yield return reader.GetGuid(ordinal);
                    }
                }
            }
        }

        internal IEnumerable<Guid> GetVmModelGroupIdentifierInParent(Guid parentGroupId) {
            // Yields the Identifier column of each row returned for the parent group.
            using (var command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByVmModelGroupInParent], parentGroupId)) {
                command.Transaction = this.Session.DbTransaction;
                command.CommandTimeout = Properties.Settings.Default.LargeTransactionTimeout;
                using (var reader = Utility.ExecuteReader(command)) {
                    while (reader.Read()) {
                        var ordinal = reader.GetOrdinal("Identifier");
                        yield return reader.GetGuid(ordinal);
                    }
                }
            }
        }
        #endregion
    }

}
