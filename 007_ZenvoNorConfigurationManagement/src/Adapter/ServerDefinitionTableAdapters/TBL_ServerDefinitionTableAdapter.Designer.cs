#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Adapter.ServerDefinitionTableAdapters {
    
    
    /// <summary>
    ///Provides methods that represents the table.
    ///Designates the data source table in the dataset.
    ///</summary>
    internal partial class TBL_ServerDefinitionTableAdapter : ElementTableAdapterBase<Model.ServerDefinition>, IElementTableAdapter<ZenvoNor.Model.ServerDefinition> {
        
        internal IEnumerable<Model.ServerDefinition> Find(Model.ServerGroup model, string hostName) {
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[5], model.Identifier, hostName);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }
        
        internal IEnumerable<Model.ServerDefinition> Enumerate(Model.LoadBalancerGroup model) {
            System.Data.SqlClient.SqlCommand command = Utility.GetCommandById(this.CommandCollection[8], model.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerDefinition> EnumerateRunning(Model.DiskVolume model)
        {
            var command = Utility.GetCommandById(this.CommandCollection[4], model.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerDefinition> EnumerateRunning()
        {
            var command = Utility.GetCommand(this.CommandCollection[QueryIndex_GetDataByUsedFlag], true);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerDefinition> Enumerate(IEnumerable<Guid> ids) {
            System.Data.SqlClient.SqlCommand command = Utility.EnumerateModelCommand(Session, "TBL_ServerDefinition", ids, this.m_SortKey);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        /// <summary>
        /// Obtains the list of ServerDefinition objects associating the Scenario.
        /// </summary>
        /// <param name="model">Scenario.</param>
        /// <returns>The list of ServerDefinition objecta.</returns>
        internal IEnumerable<Model.ServerDefinition> EnumerateAllByScenarioId(Model.Scenario model)
        {
            var command = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByScenarioIdAll], model.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        /// <summary>
        /// Obtains the list of ServerDefinition objects associating the ResourcePoolCompound.
        /// </summary>
        /// <param name="model">ResourcePoolCompound.</param>
        /// <returns>The list of ServerDefinition objecta.</returns>
        internal IEnumerable<Model.ServerDefinition> EnumerateConsumed(Model.ResourcePoolCompound model)
        {
            var command = Utility.GetCommandById(this.CommandCollection[2], model.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        /// <summary>
        /// Retrieve a list of ServerDefinition object correspond to running group IDs
        /// </summary>
        /// <returns>The list of correspond ServerDefinition object.</returns>
        internal IEnumerable<Model.ServerDefinition> EnumerateRunningDefinition(List<Guid> ids)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), ids, "list");
            if (ids.Count == 0)
            {
                return (new List<Model.ServerDefinition>());
            }

            string[] idsSet = new string[ids.Count];
            int i = 0;
            foreach (var id in ids)
            {
                idsSet[i] = "'" + id.ToString() + "'";
                i++;
            }
            string idsJoin = string.Format("({0})", string.Join(",", idsSet));

            var command = Utility.CreateQuery(Session);
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT DISTINCT * ");
            sql.AppendFormat("FROM TBL_ServerDefinition ");
            sql.AppendFormat("WHERE MachineId IN  ");
            sql.AppendFormat("(SELECT TBL_Machine.Identifier ");
            sql.AppendFormat("FROM ");
            sql.AppendFormat("TBL_Machine INNER JOIN ");
            sql.AppendFormat("TBL_ServerDefinition ON ");
            sql.AppendFormat("TBL_Machine.Identifier = TBL_ServerDefinition.MachineId) ");
            sql.AppendFormat("AND TBL_ServerDefinition.RunningGroupId IN {0}", idsJoin);

            command.CommandText = sql.ToString();
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerDefinition> EnumerateByIpAddressPool(Model.IpAddressPool model)
        {
            var command = Utility.GetCommand(this.CommandCollection[7], model.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }

        internal IEnumerable<Model.ServerDefinition> EnumerateByDiskVolume(Model.DiskVolume model)
        {
            var command = Utility.GetCommandById(this.CommandCollection[3], model.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }


        internal IEnumerable<Model.ServerDefinition> Enumerate(Model.RestrictionGroup rg)
        {
            var command = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataByRestrictionGroupId], rg.Identifier);
            return Utility.EnumerateModel(
                (reader, epDao) => ModelReader.ServerDefinition(reader, epDao), command, ExtendedParameterDao);
        }
    }
}

#pragma warning restore 1591
