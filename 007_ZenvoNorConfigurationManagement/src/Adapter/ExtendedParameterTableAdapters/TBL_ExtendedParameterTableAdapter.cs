namespace ZenvoNor.ConfigurationManagement.Adapter.ExtendedParameterTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_ExtendedParameter (TargetId, PropertyName, PropertyValue): the rows of
    /// extended parameters that belong to one element. Every command runs on the session's
    /// connection and transaction.
    /// </summary>
    internal partial class TBL_ExtendedParameterTableAdapter : RelationTableAdapterBase<ZenvoNor.Model.ExtendedParameter>, IRelationTableAdapter<ZenvoNor.Model.ExtendedParameter>
    {
        private const string Columns = "TargetId, PropertyName, PropertyValue";

        internal TBL_ExtendedParameterTableAdapter(Transaction session)
        {
            m_Session = session;
            m_SortKey = "TargetId, PropertyName";
            m_TableName = "TBL_ExtendedParameter";
        }

        public int Create(ZenvoNor.Model.ExtendedParameter model)
        {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_ExtendedParameter] ([TargetId], [PropertyName], [PropertyValue]) VALUES (@TargetId, @PropertyName, @PropertyValue)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@PropertyName", SqlDbType.NVarChar, model.PropertyName);
            AddParameter(command, "@PropertyValue", SqlDbType.NVarChar, model.PropertyValue);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.ExtendedParameter model)
        {
            SqlCommand command = CreateCommand("UPDATE [TBL_ExtendedParameter] SET [PropertyValue] = @PropertyValue WHERE ([TargetId] = @TargetId) AND ([PropertyName] = @PropertyName)");
            AddParameter(command, "@PropertyValue", SqlDbType.NVarChar, model.PropertyValue);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@PropertyName", SqlDbType.NVarChar, model.PropertyName);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.ExtendedParameter model)
        {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ExtendedParameter] WHERE ([TargetId] = @TargetId) AND ([PropertyName] = @PropertyName)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@PropertyName", SqlDbType.NVarChar, model.PropertyName);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.ExtendedParameter> Enumerate()
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ExtendedParameter");
            SetSortOrder(command);
            return Utility.EnumerateModel(Utility.ReaderToModel<ZenvoNor.Model.ExtendedParameter>, command, null);
        }

        /// <summary>
        /// The rows of one element, read at once so the caller may run other commands on the same
        /// connection while it walks the list.
        /// </summary>
        internal IEnumerable<ZenvoNor.Model.ExtendedParameter> Enumerate(Guid targetId)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_ExtendedParameter WHERE (TargetId = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            SetSortOrder(command);
            return new List<ZenvoNor.Model.ExtendedParameter>(Utility.EnumerateModel(Utility.ReaderToModel<ZenvoNor.Model.ExtendedParameter>, command, null));
        }

        /// <summary>
        /// The rows of the element become the dictionary: a name it holds is updated or inserted,
        /// a name it lacks is deleted.
        /// </summary>
        internal void UpdateDictionary(Guid targetId, Dictionary<string, string> parameters)
        {
            foreach (ZenvoNor.Model.ExtendedParameter current in Enumerate(targetId))
            {
                if (!parameters.ContainsKey(current.PropertyName))
                {
                    Delete(current);
                }
            }
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                ZenvoNor.Model.ExtendedParameter row = new ZenvoNor.Model.ExtendedParameter(targetId, pair.Key, pair.Value);
                if (Update(row) == 0)
                {
                    Create(row);
                }
            }
        }

        internal int DeleteAllParam(Guid targetId)
        {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_ExtendedParameter] WHERE ([TargetId] = @TargetId)");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            return Execute(command);
        }

        /// <summary>
        /// A row is keyed by its element and its name, not by a second Guid, so the first row of
        /// the element is returned.
        /// </summary>
        public ZenvoNor.Model.ExtendedParameter Read(Guid PrimaryKey, Guid SecondaryKey)
        {
            foreach (ZenvoNor.Model.ExtendedParameter row in Enumerate(PrimaryKey))
            {
                return row;
            }
            return null;
        }
    }
}
