namespace ZenvoNor.ConfigurationManagement.Adapter.TagTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// The queries of TBL_Tag that the Tag DAO calls beyond the element or relation members.
    /// </summary>
    internal partial class TBL_TagTableAdapter {
        internal IEnumerable<ZenvoNor.Model.Tag> Enumerate(ZenvoNor.ElementType parentType) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Tag WHERE (ParentType = @ParentType)");
            AddParameter(command, "@ParentType", SqlDbType.Int, (int)parentType);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Tag> Enumerate(string keyword) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Tag WHERE (Keyword = @Keyword)");
            AddParameter(command, "@Keyword", SqlDbType.NVarChar, keyword);
            return Select(command);
        }

        internal IEnumerable<ZenvoNor.Model.Tag> Enumerate(Guid parentId) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_Tag WHERE (ParentId = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Select(command);
        }

        internal int Update(string oldKeyword, string newKeyword) {
            SqlCommand command = CreateCommand("UPDATE [TBL_Tag] SET [Keyword] = @NewKeyword WHERE ([Keyword] = @OldKeyword)");
            AddParameter(command, "@NewKeyword", SqlDbType.NVarChar, newKeyword);
            AddParameter(command, "@OldKeyword", SqlDbType.NVarChar, oldKeyword);
            return Execute(command);
        }

        internal int Delete(string keyword) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Tag] WHERE ([Keyword] = @Keyword)");
            AddParameter(command, "@Keyword", SqlDbType.NVarChar, keyword);
            return Execute(command);
        }

        internal int Delete(Guid parentId) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_Tag] WHERE ([ParentId] = @ParentId)");
            AddParameter(command, "@ParentId", SqlDbType.UniqueIdentifier, parentId);
            return Execute(command);
        }
    }
}
