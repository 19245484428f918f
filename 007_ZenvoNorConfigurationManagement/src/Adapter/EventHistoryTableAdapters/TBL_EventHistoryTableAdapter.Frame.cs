namespace ZenvoNor.ConfigurationManagement.Adapter.EventHistoryTableAdapters
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Text;
    using ZenvoNor.Model;

    /// <summary>
    /// The typed-adapter frame of TBL_EventHistory that the generated Update and DeleteById of this
    /// class use (the data adapter's UpdateCommand with its parameters in their order, and the
    /// command collection with DeleteById at index 1), the session constructor, the element members
    /// and the queries that the EventHistory DAO calls.
    /// </summary>
    internal partial class TBL_EventHistoryTableAdapter
    {
        // The query indices from 10 on, named as the generated Update uses them for the parameters
        // from 10 to 19 of its UpdateCommand.
        private const int QueryIndex_GetDataByJobNumber = 10;
        private const int QueryIndex_GetDataByTimeAndCountForAcceptDate = 11;
        private const int QueryIndex_GetDataByTimeAndCountForJobUpdateDate = 12;
        private const int QueryIndex_GetDataByTimeAndCountLatestJob = 13;
        private const int QueryIndex_GetDataByTimeAndJobUpdateDate = 14;
        private const int QueryIndex_GetDataByTimeAndJobUpdateDateInDescending = 15;
        private const int QueryIndex_GetDataByTimeForAcceptDate = 16;
        private const int QueryIndex_GetDataByTimeForAcceptDateInDescending = 17;
        private const int QueryIndex_InsertAndGetId = 18;
        private const int QueryIndex_UpdateById = 19;
        private const string Columns = "[Identifier], [EventNumber], [EventType], [EventIndex], [TargetId], [TargetInformation], [Uuid], [ProviderId], [ProviderType], [DetailId], [EventCategory], [AlertType], [Severity], [ProviderName], [OwningName], [Resulted], [Message], [JobNumber], [JobIndexNumber], [JobSubIndexNumber], [Situation], [JobStatus], [OccurredDate], [AcceptDate], [JobUpdateDate], [CertificationNumber], [RoleKey], [Confirmed], [TargetIPAddress], [TargetType], [ThreadId], [LastUpdateDate]";
        private SqlDataAdapter _adapter;
        private SqlCommand[] _commandCollection;
        private bool disposed;

        internal TBL_EventHistoryTableAdapter(Transaction session)
        {
            this.m_Session = session;
            this.m_SortKey = "AcceptDate DESC";
            this.SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        private SqlDataAdapter Adapter
        {
            get
            {
                if (this._adapter == null)
                {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        protected SqlCommand[] CommandCollection
        {
            get
            {
                if (this._commandCollection == null)
                {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        private void InitAdapter()
        {
            this._adapter = new SqlDataAdapter();
            DataTableMapping mapping = new DataTableMapping();
            mapping.SourceTable = "Table";
            mapping.DataSetTable = "TBL_EventHistory";
            this._adapter.TableMappings.Add(mapping);
            SqlCommand command = new SqlCommand();
            command.CommandType = CommandType.Text;
            // The values are set from index 0 (Identifier) on, then the original key and, for each
            // column compared, its null flag and original value, in the order Update fills them.
            command.CommandText = "UPDATE [TBL_EventHistory] SET [EventNumber] = @EventNumber, [EventType] = @EventType, [EventIndex] = @EventIndex, [TargetId] = @TargetId, [TargetInformation] = @TargetInformation, [Uuid] = @Uuid, [ProviderId] = @ProviderId, [ProviderType] = @ProviderType, [DetailId] = @DetailId, [EventCategory] = @EventCategory, [AlertType] = @AlertType, [Severity] = @Severity, [ProviderName] = @ProviderName, [OwningName] = @OwningName, [Resulted] = @Resulted, [Message] = @Message, [JobNumber] = @JobNumber, [JobIndexNumber] = @JobIndexNumber, [JobSubIndexNumber] = @JobSubIndexNumber, [Situation] = @Situation, [JobStatus] = @JobStatus, [OccurredDate] = @OccurredDate, [AcceptDate] = @AcceptDate, [JobUpdateDate] = @JobUpdateDate, [CertificationNumber] = @CertificationNumber, [RoleKey] = @RoleKey, [Confirmed] = @Confirmed, [TargetIPAddress] = @TargetIPAddress, [TargetType] = @TargetType, [ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate WHERE (([Identifier] = @Original_Identifier) AND ((@IsNull_EventType = 1 AND [EventType] IS NULL) OR ([EventType] = @Original_EventType)) AND ((@IsNull_EventIndex = 1 AND [EventIndex] IS NULL) OR ([EventIndex] = @Original_EventIndex)) AND ((@IsNull_TargetId = 1 AND [TargetId] IS NULL) OR ([TargetId] = @Original_TargetId)) AND ((@IsNull_Uuid = 1 AND [Uuid] IS NULL) OR ([Uuid] = @Original_Uuid)) AND ((@IsNull_ProviderType = 1 AND [ProviderType] IS NULL) OR ([ProviderType] = @Original_ProviderType)) AND ((@IsNull_EventCategory = 1 AND [EventCategory] IS NULL) OR ([EventCategory] = @Original_EventCategory)) AND ((@IsNull_AlertType = 1 AND [AlertType] IS NULL) OR ([AlertType] = @Original_AlertType)) AND ((@IsNull_Severity = 1 AND [Severity] IS NULL) OR ([Severity] = @Original_Severity)) AND ((@IsNull_Resulted = 1 AND [Resulted] IS NULL) OR ([Resulted] = @Original_Resulted)) AND ((@IsNull_JobIndexNumber = 1 AND [JobIndexNumber] IS NULL) OR ([JobIndexNumber] = @Original_JobIndexNumber)) AND ((@IsNull_JobSubIndexNumber = 1 AND [JobSubIndexNumber] IS NULL) OR ([JobSubIndexNumber] = @Original_JobSubIndexNumber)) AND ((@IsNull_JobStatus = 1 AND [JobStatus] IS NULL) OR ([JobStatus] = @Original_JobStatus)) AND ((@IsNull_OccurredDate = 1 AND [OccurredDate] IS NULL) OR ([OccurredDate] = @Original_OccurredDate)) AND ((@IsNull_AcceptDate = 1 AND [AcceptDate] IS NULL) OR ([AcceptDate] = @Original_AcceptDate)) AND ((@IsNull_JobUpdateDate = 1 AND [JobUpdateDate] IS NULL) OR ([JobUpdateDate] = @Original_JobUpdateDate)) AND ((@IsNull_Confirmed = 1 AND [Confirmed] IS NULL) OR ([Confirmed] = @Original_Confirmed)) AND ((@IsNull_TargetType = 1 AND [TargetType] IS NULL) OR ([TargetType] = @Original_TargetType)) AND ((@IsNull_LastUpdateDate = 1 AND [LastUpdateDate] IS NULL) OR ([LastUpdateDate] = @Original_LastUpdateDate)))";
            command.Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 0, "Identifier"));
            command.Parameters.Add(new SqlParameter("@EventNumber", SqlDbType.NVarChar, 0, "EventNumber"));
            command.Parameters.Add(new SqlParameter("@EventType", SqlDbType.Int, 0, "EventType"));
            command.Parameters.Add(new SqlParameter("@EventIndex", SqlDbType.Int, 0, "EventIndex"));
            command.Parameters.Add(new SqlParameter("@TargetId", SqlDbType.UniqueIdentifier, 0, "TargetId"));
            command.Parameters.Add(new SqlParameter("@TargetInformation", SqlDbType.NVarChar, 0, "TargetInformation"));
            command.Parameters.Add(new SqlParameter("@Uuid", SqlDbType.UniqueIdentifier, 0, "Uuid"));
            command.Parameters.Add(new SqlParameter("@ProviderId", SqlDbType.NVarChar, 0, "ProviderId"));
            command.Parameters.Add(new SqlParameter("@ProviderType", SqlDbType.Int, 0, "ProviderType"));
            command.Parameters.Add(new SqlParameter("@DetailId", SqlDbType.NVarChar, 0, "DetailId"));
            command.Parameters.Add(new SqlParameter("@EventCategory", SqlDbType.Int, 0, "EventCategory"));
            command.Parameters.Add(new SqlParameter("@AlertType", SqlDbType.Int, 0, "AlertType"));
            command.Parameters.Add(new SqlParameter("@Severity", SqlDbType.Int, 0, "Severity"));
            command.Parameters.Add(new SqlParameter("@ProviderName", SqlDbType.NVarChar, 0, "ProviderName"));
            command.Parameters.Add(new SqlParameter("@OwningName", SqlDbType.NVarChar, 0, "OwningName"));
            command.Parameters.Add(new SqlParameter("@Resulted", SqlDbType.Int, 0, "Resulted"));
            command.Parameters.Add(new SqlParameter("@Message", SqlDbType.NVarChar, 0, "Message"));
            command.Parameters.Add(new SqlParameter("@JobNumber", SqlDbType.NVarChar, 0, "JobNumber"));
            command.Parameters.Add(new SqlParameter("@JobIndexNumber", SqlDbType.Int, 0, "JobIndexNumber"));
            command.Parameters.Add(new SqlParameter("@JobSubIndexNumber", SqlDbType.Int, 0, "JobSubIndexNumber"));
            command.Parameters.Add(new SqlParameter("@Situation", SqlDbType.NVarChar, 0, "Situation"));
            command.Parameters.Add(new SqlParameter("@JobStatus", SqlDbType.Int, 0, "JobStatus"));
            command.Parameters.Add(new SqlParameter("@OccurredDate", SqlDbType.DateTime, 0, "OccurredDate"));
            command.Parameters.Add(new SqlParameter("@AcceptDate", SqlDbType.DateTime, 0, "AcceptDate"));
            command.Parameters.Add(new SqlParameter("@JobUpdateDate", SqlDbType.DateTime, 0, "JobUpdateDate"));
            command.Parameters.Add(new SqlParameter("@CertificationNumber", SqlDbType.NVarChar, 0, "CertificationNumber"));
            command.Parameters.Add(new SqlParameter("@RoleKey", SqlDbType.NVarChar, 0, "RoleKey"));
            command.Parameters.Add(new SqlParameter("@Confirmed", SqlDbType.Bit, 0, "Confirmed"));
            command.Parameters.Add(new SqlParameter("@TargetIPAddress", SqlDbType.NVarChar, 0, "TargetIPAddress"));
            command.Parameters.Add(new SqlParameter("@TargetType", SqlDbType.Int, 0, "TargetType"));
            command.Parameters.Add(new SqlParameter("@ThreadId", SqlDbType.NVarChar, 0, "ThreadId"));
            command.Parameters.Add(new SqlParameter("@LastUpdateDate", SqlDbType.DateTime, 0, "LastUpdateDate"));
            command.Parameters.Add(new SqlParameter("@Original_Identifier", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_EventType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventType", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_EventType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventType", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_EventIndex", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventIndex", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_EventIndex", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventIndex", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_TargetId", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "TargetId", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_TargetId", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "TargetId", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_Uuid", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "Uuid", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_Uuid", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "Uuid", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_ProviderType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "ProviderType", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_ProviderType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "ProviderType", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_EventCategory", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventCategory", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_EventCategory", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "EventCategory", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_AlertType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "AlertType", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_AlertType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "AlertType", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_Severity", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "Severity", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_Severity", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "Severity", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_Resulted", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "Resulted", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_Resulted", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "Resulted", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_JobIndexNumber", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobIndexNumber", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_JobIndexNumber", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobIndexNumber", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_JobSubIndexNumber", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobSubIndexNumber", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_JobSubIndexNumber", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobSubIndexNumber", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_JobStatus", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobStatus", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_JobStatus", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobStatus", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_OccurredDate", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "OccurredDate", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_OccurredDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "OccurredDate", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_AcceptDate", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "AcceptDate", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_AcceptDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "AcceptDate", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_JobUpdateDate", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "JobUpdateDate", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_JobUpdateDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "JobUpdateDate", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_Confirmed", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "Confirmed", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_Confirmed", SqlDbType.Bit, 0, ParameterDirection.Input, 0, 0, "Confirmed", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_TargetType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "TargetType", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_TargetType", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "TargetType", DataRowVersion.Original, false, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@IsNull_LastUpdateDate", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Original, true, null, "", "", ""));
            command.Parameters.Add(new SqlParameter("@Original_LastUpdateDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.UpdateCommand = command;
        }

        private void InitCommandCollection()
        {
            this._commandCollection = new SqlCommand[2];
            this._commandCollection[0] = new SqlCommand("SELECT " + Columns + " FROM TBL_EventHistory");
            this._commandCollection[1] = new SqlCommand("DELETE FROM TBL_EventHistory WHERE (Identifier = @Identifier)");
            this._commandCollection[1].Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 0, "Identifier"));
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.DisposeTableAdapter(this.Adapter, null, this.CommandCollection);
                base.Dispose(disposing);
                this.disposed = true;
            }
        }

        private IEnumerable<EventHistory> Select(SqlCommand command)
        {
            return new List<EventHistory>(Utility.EnumerateModel<EventHistory>(ModelReader.EventHistory, command, ExtendedParameterDao));
        }

        private static void AddValues(SqlCommand command, EventHistory model)
        {
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@EventType", SqlDbType.Int, (int)model.EventType);
            AddParameter(command, "@EventIndex", SqlDbType.Int, model.EventIndex);
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, model.TargetId);
            AddParameter(command, "@TargetInformation", SqlDbType.NVarChar, model.TargetInformation);
            AddParameter(command, "@Uuid", SqlDbType.UniqueIdentifier, model.Uuid);
            AddParameter(command, "@ProviderId", SqlDbType.NVarChar, model.ProviderId);
            AddParameter(command, "@ProviderType", SqlDbType.Int, (int)model.ProviderType);
            AddParameter(command, "@DetailId", SqlDbType.NVarChar, model.DetailId);
            AddParameter(command, "@EventCategory", SqlDbType.Int, (int)model.EventCategory);
            AddParameter(command, "@AlertType", SqlDbType.Int, model.AlertType);
            AddParameter(command, "@Severity", SqlDbType.Int, model.Severity);
            AddParameter(command, "@ProviderName", SqlDbType.NVarChar, model.ProviderName);
            AddParameter(command, "@OwningName", SqlDbType.NVarChar, model.OwningName);
            AddParameter(command, "@Resulted", SqlDbType.Int, model.Resulted);
            AddParameter(command, "@Message", SqlDbType.NVarChar, model.Message);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, model.JobIndexNumber);
            AddParameter(command, "@JobSubIndexNumber", SqlDbType.Int, model.JobSubIndexNumber);
            AddParameter(command, "@Situation", SqlDbType.NVarChar, model.Situation);
            AddParameter(command, "@JobStatus", SqlDbType.Int, (int)model.JobStatus);
            AddParameter(command, "@OccurredDate", SqlDbType.DateTime, model.OccurredDate);
            AddParameter(command, "@AcceptDate", SqlDbType.DateTime, model.AcceptDate);
            AddParameter(command, "@JobUpdateDate", SqlDbType.DateTime, model.JobUpdateDate);
            AddParameter(command, "@CertificationNumber", SqlDbType.NVarChar, model.CertificationNumber);
            AddParameter(command, "@RoleKey", SqlDbType.NVarChar, model.RoleKey);
            AddParameter(command, "@Confirmed", SqlDbType.Bit, model.Confirmed);
            AddParameter(command, "@TargetIPAddress", SqlDbType.NVarChar, model.TargetIPAddress == null ? null : model.TargetIPAddress.ToString());
            AddParameter(command, "@TargetType", SqlDbType.Int, (int)model.TargetType);
            AddParameter(command, "@ThreadId", SqlDbType.NVarChar, Utility.GetThreadID());
            AddParameter(command, "@LastUpdateDate", SqlDbType.DateTime, DateTime.Now);
        }

        public int Create(EventHistory model)
        {
            SqlCommand command = CreateCommand("INSERT INTO [TBL_EventHistory] ([EventNumber], [EventType], [EventIndex], [TargetId], [TargetInformation], [Uuid], [ProviderId], [ProviderType], [DetailId], [EventCategory], [AlertType], [Severity], [ProviderName], [OwningName], [Resulted], [Message], [JobNumber], [JobIndexNumber], [JobSubIndexNumber], [Situation], [JobStatus], [OccurredDate], [AcceptDate], [JobUpdateDate], [CertificationNumber], [RoleKey], [Confirmed], [TargetIPAddress], [TargetType], [ThreadId], [LastUpdateDate]) OUTPUT Inserted.Identifier VALUES (@EventNumber, @EventType, @EventIndex, @TargetId, @TargetInformation, @Uuid, @ProviderId, @ProviderType, @DetailId, @EventCategory, @AlertType, @Severity, @ProviderName, @OwningName, @Resulted, @Message, @JobNumber, @JobIndexNumber, @JobSubIndexNumber, @Situation, @JobStatus, @OccurredDate, @AcceptDate, @JobUpdateDate, @CertificationNumber, @RoleKey, @Confirmed, @TargetIPAddress, @TargetType, @ThreadId, @LastUpdateDate)");
            AddValues(command, model);
            using (command)
            {
                model.Identifier = (Guid)command.ExecuteScalar();
            }
            return 1;
        }

        public int Update(EventHistory model)
        {
            SqlCommand command = CreateCommand("UPDATE [TBL_EventHistory] SET [EventNumber] = @EventNumber, [EventType] = @EventType, [EventIndex] = @EventIndex, [TargetId] = @TargetId, [TargetInformation] = @TargetInformation, [Uuid] = @Uuid, [ProviderId] = @ProviderId, [ProviderType] = @ProviderType, [DetailId] = @DetailId, [EventCategory] = @EventCategory, [AlertType] = @AlertType, [Severity] = @Severity, [ProviderName] = @ProviderName, [OwningName] = @OwningName, [Resulted] = @Resulted, [Message] = @Message, [JobNumber] = @JobNumber, [JobIndexNumber] = @JobIndexNumber, [JobSubIndexNumber] = @JobSubIndexNumber, [Situation] = @Situation, [JobStatus] = @JobStatus, [OccurredDate] = @OccurredDate, [AcceptDate] = @AcceptDate, [JobUpdateDate] = @JobUpdateDate, [CertificationNumber] = @CertificationNumber, [RoleKey] = @RoleKey, [Confirmed] = @Confirmed, [TargetIPAddress] = @TargetIPAddress, [TargetType] = @TargetType, [ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate WHERE ([Identifier] = @Identifier)");
            AddValues(command, model);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.Identifier);
            using (command)
            {
                return command.ExecuteNonQuery();
            }
        }

        public int Delete(EventHistory model)
        {
            return this.DeleteById(model.Identifier);
        }

        public IEnumerable<EventHistory> Enumerate()
        {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory"));
        }

        public EventHistory Read(Guid strElementID)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            return First(command);
        }

        private EventHistory First(SqlCommand command)
        {
            foreach (EventHistory row in Select(command))
            {
                return row;
            }
            return null;
        }

        internal EventHistory Read(int eventType, int eventIndex)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory WHERE (EventType = @EventType) AND (EventIndex = @EventIndex)");
            AddParameter(command, "@EventType", SqlDbType.Int, eventType);
            AddParameter(command, "@EventIndex", SqlDbType.Int, eventIndex);
            return First(command);
        }

        /// <summary>
        /// Rows of the window [min, max] of the date column, at most count (0: all) of the newest,
        /// limited to the given target names when the list has any.
        /// </summary>
        private IEnumerable<EventHistory> EnumerateByDate(string column, DateTime? max, DateTime? min, int count, IList<string> targets, bool jobsOnly, string order)
        {
            StringBuilder sql = new StringBuilder("SELECT ");
            if (count > 0)
            {
                sql.Append("TOP (@Count) ");
            }
            sql.Append(Columns).Append(" FROM TBL_EventHistory WHERE (1 = 1)");
            SqlCommand command = CreateCommand("");
            if (max.HasValue)
            {
                sql.Append(" AND (").Append(column).Append(" <= @MaxDate) AND (").Append(column).Append(" >= @MinDate)");
                AddParameter(command, "@MaxDate", SqlDbType.DateTime, max.Value);
                AddParameter(command, "@MinDate", SqlDbType.DateTime, min.Value);
            }
            if (jobsOnly)
            {
                sql.Append(" AND (JobNumber IS NOT NULL) AND (JobNumber <> '')");
            }
            if (targets != null && targets.Count > 0)
            {
                sql.Append(" AND (TargetInformation IN (");
                for (int i = 0; i < targets.Count; i++)
                {
                    sql.Append(i == 0 ? "" : ", ").Append("@Target").Append(i);
                    AddParameter(command, "@Target" + i, SqlDbType.NVarChar, targets[i]);
                }
                sql.Append("))");
            }
            sql.Append(" ORDER BY ").Append(column).Append(" ").Append(order);
            if (count > 0)
            {
                AddParameter(command, "@Count", SqlDbType.Int, count);
            }
            command.CommandText = sql.ToString();
            return Select(command);
        }

        private static string Order(ZenvoNor.SortOrder type)
        {
            return type == ZenvoNor.SortOrder.Ascending ? "ASC" : "DESC";
        }

        internal IEnumerable<EventHistory> EnumerateByAcceptDate(DateTime maxDateTime, DateTime minDateTime)
        {
            return EnumerateByDate("AcceptDate", maxDateTime, minDateTime, 0, null, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByAcceptDate(int count)
        {
            return EnumerateByDate("AcceptDate", null, null, count, null, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByAcceptDate(int count, List<string> targetInformationList)
        {
            return EnumerateByDate("AcceptDate", null, null, count, targetInformationList, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByAcceptDate(DateTime maxDateTime, DateTime minDateTime, int count)
        {
            return EnumerateByDate("AcceptDate", maxDateTime, minDateTime, count, null, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByAcceptDate(DateTime maxDateTime, DateTime minDateTime, int count, List<string> targetInformationList)
        {
            return EnumerateByDate("AcceptDate", maxDateTime, minDateTime, count, targetInformationList, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByAcceptDate(DateTime maxDateTime, DateTime minDateTime, ZenvoNor.SortOrder type)
        {
            return EnumerateByDate("AcceptDate", maxDateTime, minDateTime, 0, null, false, Order(type));
        }

        internal IEnumerable<EventHistory> EnumerateByJobUpdateDate(DateTime maxDateTime, DateTime minDateTime)
        {
            return EnumerateByDate("JobUpdateDate", maxDateTime, minDateTime, 0, null, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByJobUpdateDate(int count)
        {
            return EnumerateByDate("JobUpdateDate", null, null, count, null, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByJobUpdateDate(DateTime maxDateTime, DateTime minDateTime, int count)
        {
            return EnumerateByDate("JobUpdateDate", maxDateTime, minDateTime, count, null, false, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateByJobUpdateDate(DateTime maxDateTime, DateTime minDateTime, ZenvoNor.SortOrder type)
        {
            return EnumerateByDate("JobUpdateDate", maxDateTime, minDateTime, 0, null, false, Order(type));
        }

        internal IEnumerable<EventHistory> EnumerateLatestJob(int count)
        {
            return EnumerateByDate("JobUpdateDate", null, null, count, null, true, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateLatestJob(int count, List<string> targetInformationList)
        {
            return EnumerateByDate("JobUpdateDate", null, null, count, targetInformationList, true, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateLatestJob(DateTime maxDateTime, DateTime minDateTime, int count)
        {
            return EnumerateByDate("JobUpdateDate", maxDateTime, minDateTime, count, null, true, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateLatestJob(DateTime maxDateTime, DateTime minDateTime, int count, List<string> targetInformationList)
        {
            return EnumerateByDate("JobUpdateDate", maxDateTime, minDateTime, count, targetInformationList, true, "DESC");
        }

        internal IEnumerable<EventHistory> EnumerateJob()
        {
            return EnumerateByDate("JobUpdateDate", null, null, 0, null, true, "DESC");
        }

        /// <summary>
        /// Every row older than the newest count rows.
        /// </summary>
        internal IEnumerable<EventHistory> EnumerateBeyond(int count)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory ORDER BY AcceptDate DESC OFFSET @Count ROWS");
            AddParameter(command, "@Count", SqlDbType.Int, count);
            return Select(command);
        }

        internal IEnumerable<EventHistory> EnumerateByEventNumber(string number)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory WHERE (EventNumber = @EventNumber)");
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, number);
            return Select(command);
        }

        internal IEnumerable<EventHistory> EnumerateByJobNumber(string number)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory WHERE (JobNumber = @JobNumber)");
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, number);
            return Select(command);
        }

        internal IEnumerable<EventHistory> EnumerateByEventAndJobNumber(string eventNumber, string jobNumber)
        {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventHistory WHERE (EventNumber = @EventNumber) AND (JobNumber = @JobNumber)");
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, eventNumber);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, jobNumber);
            return Select(command);
        }

        internal IEnumerable<EventHistory> EnumerateByTargetId(Guid targetId, int count)
        {
            SqlCommand command = CreateCommand("SELECT TOP (@Count) " + Columns + " FROM TBL_EventHistory WHERE (TargetId = @TargetId) ORDER BY AcceptDate DESC");
            AddParameter(command, "@TargetId", SqlDbType.UniqueIdentifier, targetId);
            AddParameter(command, "@Count", SqlDbType.Int, count);
            return Select(command);
        }

        /// <summary>
        /// The events and jobs that operated on a target (TBL_OperationTarget), count of them from
        /// the row baseId on (Guid.Empty: from the newest or oldest row) in the given order.
        /// </summary>
        private IEnumerable<EventHistory> EnumerateByOperationTarget(string targetColumn, SqlDbType targetType, object target, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            string compare = sortOrder == ZenvoNor.SortOrder.Ascending ? ">" : "<";
            SqlCommand command = CreateCommand(
                "SELECT TOP (@Count) " + Columns + " FROM TBL_EventHistory AS eh WHERE EXISTS (SELECT ot.Identifier FROM TBL_OperationTarget AS ot " +
                "WHERE (ot.EventNumber = eh.EventNumber) AND (ot.JobNumber = eh.JobNumber) AND (ot." + targetColumn + " = @Target) AND (ot.TargetType = @TargetType)) " +
                "AND ((@BaseId = @EmptyId) OR (eh.AcceptDate " + compare + " (SELECT b.AcceptDate FROM TBL_EventHistory AS b WHERE (b.Identifier = @BaseId)))) " +
                "ORDER BY eh.AcceptDate " + Order(sortOrder));
            AddParameter(command, "@Target", targetType, target);
            AddParameter(command, "@TargetType", SqlDbType.Int, type);
            AddParameter(command, "@BaseId", SqlDbType.UniqueIdentifier, baseId);
            AddParameter(command, "@EmptyId", SqlDbType.UniqueIdentifier, Guid.Empty);
            AddParameter(command, "@Count", SqlDbType.Int, count);
            return Select(command);
        }

        internal IEnumerable<EventHistory> EnumerateTargetIdByEventAndJobNumber(Guid targetId, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            return EnumerateByOperationTarget("TargetId", SqlDbType.UniqueIdentifier, targetId, type, baseId, sortOrder, count);
        }

        internal IEnumerable<EventHistory> EnumerateTargetNameByEventAndJobNumber(string targetName, int type, Guid baseId, ZenvoNor.SortOrder sortOrder, int count)
        {
            return EnumerateByOperationTarget("TargetInformation", SqlDbType.NVarChar, targetName, type, baseId, sortOrder, count);
        }
    }
}
