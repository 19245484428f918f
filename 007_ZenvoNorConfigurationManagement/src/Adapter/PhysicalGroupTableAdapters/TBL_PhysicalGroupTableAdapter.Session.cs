namespace ZenvoNor.ConfigurationManagement.Adapter.PhysicalGroupTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using ZenvoNor.Model;

    /// <summary>
    /// The element-table members of TBL_PhysicalGroup that the PhysicalGroup DAO calls through
    /// IElementTableAdapter: the session constructor, and Create, Update, Delete, Read and
    /// Enumerate on the commands that InitCommandCollection builds.
    /// </summary>
    internal partial class TBL_PhysicalGroupTableAdapter {
        private bool disposed;

        internal TBL_PhysicalGroupTableAdapter(Transaction session) : this() {
            this.m_Session = session;
            this.m_SortKey = "Name";
            this.SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        protected override void Dispose(bool disposing) {
            if (!this.disposed) {
                this.DisposeTableAdapter(this.Adapter, this.Connection, this.CommandCollection);
                base.Dispose(disposing);
                this.disposed = true;
            }
        }

        private static void SetValues(SqlCommand command, PhysicalGroup model) {
            command.Parameters["@Uuid"].Value = model.Uuid;
            command.Parameters["@Name"].Value = (object)model.Name ?? DBNull.Value;
            command.Parameters["@Type"].Value = (int)model.Type;
            command.Parameters["@SerialNo"].Value = (object)model.SerialNo ?? DBNull.Value;
            command.Parameters["@Capacity"].Value = model.Capacity;
            command.Parameters["@Description"].Value = (object)model.Description ?? DBNull.Value;
            command.Parameters["@ManagedStatus"].Value = (int)model.ManagedStatus;
            command.Parameters["@SubstanceFlag"].Value = model.SubstanceFlag;
            command.Parameters["@NodeType"].Value = (int)model.NodeType;
            command.Parameters["@NodeCapability"].Value = (int)model.NodeCapability;
            command.Parameters["@ThreadId"].Value = Utility.GetThreadID();
            command.Parameters["@LastUpdateDate"].Value = DateTime.Now;
        }

        public int Create(PhysicalGroup model) {
            SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            SetValues(command, model);
            model.Identifier = (Guid)command.ExecuteScalar();
            return 1;
        }

        public int Update(PhysicalGroup model) {
            SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            SetValues(command, model);
            command.Parameters["@Identifier"].Value = model.Identifier;
            return command.ExecuteNonQuery();
        }

        public int Delete(PhysicalGroup model) {
            SqlCommand command = this.CommandCollection[1];
            command.Parameters["@Identifier"].Value = model.Identifier;
            return command.ExecuteNonQuery();
        }

        public PhysicalGroup Read(Guid strElementID) {
            return Utility.ReadModel<PhysicalGroup>(
                (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                Utility.GetCommandById(this.CommandCollection[4], strElementID),
                this.ExtendedParameterDao);
        }

        public IEnumerable<PhysicalGroup> Enumerate() {
            return Utility.EnumerateModel<PhysicalGroup>(
                (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                this.CommandCollection[0],
                this.ExtendedParameterDao);
        }
        /// <summary>
        /// Runs a scalar command of the collection with its parameters in order; no row or a NULL
        /// value gives null.
        /// </summary>
        private object Scalar(int index, params object[] values) {
            SqlCommand command = this.CommandCollection[index];
            for (int i = 0; i < values.Length; i++) {
                command.Parameters[i].Value = values[i] ?? DBNull.Value;
            }
            object value = command.ExecuteScalar();
            return (value == null || value is DBNull) ? null : value;
        }

        public virtual object ScalarSameNameCountInParent(Guid identifier, string name, Guid selfId) {
            return Scalar(QueryIndex_ScalarSameNameCountInParent, identifier, name, selfId);
        }

        public virtual object ScalarGroupTypeForSmartGroup(Guid identifier) {
            return Scalar(QueryIndex_ScalarGroupTypeForSmartGroup, identifier);
        }

        public virtual object ScalarParentGroupId(Guid identifier) {
            return Scalar(QueryIndex_ScalarParentGroupId, identifier);
        }

        public virtual object ScalarGroupIdByPath(string groupPath) {
            return Scalar(QueryIndex_ScalarGroupIdByPath, groupPath);
        }

        internal IEnumerable<PhysicalGroup> EnumerateByType(PhysicalGroupType type) {
            return Utility.EnumerateModel<PhysicalGroup>(
                (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByType], (int)type),
                this.ExtendedParameterDao);
        }

        internal IEnumerable<PhysicalGroup> Enumerate(Manager model) {
            return Utility.EnumerateModel<PhysicalGroup>(
                (reader, epDao) => ModelReader.PhysicalGroup(reader, epDao),
                Utility.GetCommandById(this.CommandCollection[5], model.Identifier),
                this.ExtendedParameterDao);
        }
    }
}
