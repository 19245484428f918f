/*
 * Lists a scenario's assignments from a database view and gives each one a display path built from
 * its current group. The public Enumerate checks the scenario, builds a parameterized query on the
 * transaction's connection and hands it to a private iterator. The iterator maps each row to a
 * model and, when a group is set, looks up that group's path with a second query against either
 * the physical or the logical group path function. All queries share the Session captured at
 * construction, and unlike the other DAOs here this class does not derive from Element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    [HasAdapterAttribute(false)]
    public class ScenarioAssignment
    {
        private ZenvoNor.ConfigurationManagement.Transaction m_Session;

        private ZenvoNor.ConfigurationManagement.Transaction Session
        {
            get { return this.m_Session; }
        }

        protected Boolean m_ExtendedParameterFlag;
        public virtual Boolean ExtendedParameterFlag
        {
            get { return this.m_ExtendedParameterFlag; }
            set { this.m_ExtendedParameterFlag = value; }
        }


        /// <summary>
        /// Returns null while ExtendedParameterFlag is false; otherwise it fetches the
        /// ExtendedParameter DAO from the same session on each access, so callers must check for
        /// null before use.
        /// </summary>
        public ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter ExtendedParameterDao
        {
            get
            {
                if (this.ExtendedParameterFlag == false)
                {
                    return null;
                }

                return this.Session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ExtendedParameter>();
            }
        }
        internal ScenarioAssignment(ZenvoNor.ConfigurationManagement.Transaction session)
            : base()
        {
            this.m_Session = session;
        }

        public IEnumerable<ZenvoNor.Model.ScenarioAssignment> Enumerate(ZenvoNor.Model.Scenario model)
        {
            try
            {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                SqlCommand sqlCommand = Utility.CreateQuery(Session);

                // Rows for the same target and scenario point come out adjacent and sorted by
                // Priority, after grouping by Source.
                sqlCommand.CommandText = @"SELECT * FROM VIEW_ScenarioAssignment WHERE ScenarioId = @ScenarioId ORDER BY Source, TargetName, ScenarioPoint, Priority";
                sqlCommand.Parameters.AddWithValue("@ScenarioId", model.Identifier);

                return Enumerate(sqlCommand);
            }
            catch (SqlException exception)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, exception, exception.Number, exception.Message);
            }
        }

        /// <summary>
        /// This is an iterator, so the reader opens only when the caller starts enumerating and is
        /// disposed when enumeration finishes or the enumerator is disposed.
        /// </summary>
        private IEnumerable<ZenvoNor.Model.ScenarioAssignment> Enumerate(SqlCommand command)
        {
            using (var reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    var scenarioAssignment =
                        Utility.ReaderToModel<ZenvoNor.Model.ScenarioAssignment>(reader);

                    Guid currentGroupId = reader.GetGuid(reader.GetOrdinal("CurrentGroupId"));

                    // With no current group, the path is the bare TargetName.
                    if (currentGroupId == Guid.Empty)
                    {
                        scenarioAssignment.TargetPath = scenarioAssignment.TargetName;
                    }
                    else
                    {
                        string currentGroupPath;

                        // Physical agent group targets resolve through the physical group path
                        // function; every other source uses the logical group path function.
                        if (scenarioAssignment.Source == ProfileSource.PhysicalAgentGroup)
                        {
                            currentGroupPath = GetPhysicalGroupPath(currentGroupId);
                        }
                        else
                        {
                            currentGroupPath = GetGroupPath(currentGroupId);
                        }

                        // When the lookup yields no path, TargetPath keeps whatever ReaderToModel
                        // set. Example: path "Root/Sales" and name "PC01" give "Root/Sales/PC01".
                        if (currentGroupPath != null)
                        {
                            scenarioAssignment.TargetPath = string.Format("{0}/{1}", currentGroupPath, scenarioAssignment.TargetName);
                        }
                    }

                    yield return scenarioAssignment;
                }
            }


        }

        /// <summary>
        /// Returns the first non-null GroupPath among the function's rows, or null when there are
        /// no rows or every value is DBNull. The using block disposes the reader on both exits.
        /// </summary>
        private string GetGroupPath(System.Guid groupId)
        {
            string commandText = @"SELECT * FROM FN_EnumerateGroupPath(@GroupId)";

            var command = Utility.CreateCommand(Session, commandText);
            command.Parameters.AddWithValue("@GroupId", groupId);

            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    int ordinal = reader.GetOrdinal("GroupPath");
                    if (!reader.IsDBNull(ordinal))
                    {
                        return reader.GetString(ordinal);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Same lookup as GetGroupPath, but it reads the PhysicalGroupPath column from the physical
        /// group function.
        /// </summary>
        private string GetPhysicalGroupPath(System.Guid physicalGroupId)
        {
            string commandText = @"SELECT * FROM FN_EnumeratePhysicalGroupPath(@PhysicalGroupId)";

            var command = Utility.CreateCommand(Session, commandText);
            command.Parameters.AddWithValue("@PhysicalGroupId", physicalGroupId);

            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    int ordinal = reader.GetOrdinal("PhysicalGroupPath");
                    if (!reader.IsDBNull(ordinal))
                    {
                        return reader.GetString(ordinal);
                    }
                }

                return null;
            }
        }
    }
}
