namespace ZenvoNor.ConfigurationManagement.Adapter.EventActionTableAdapters {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Table adapter of TBL_EventAction: the element table's rows as ZenvoNor.Model.EventAction, with the queries
    /// that the EventAction DAO calls. Every command runs on the session's connection and transaction.
    /// </summary>
    internal partial class TBL_EventActionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.EventAction>, IElementTableAdapter<ZenvoNor.Model.EventAction> {
        private const string Columns = "[Identifier], [EventHistoryId], [EventNumber], [ActionName], [ActionOrder], [PracticeCondition], [Summary], [StartDate], [UpdateDate], [EndDate], [Information], [ActionStatus], [ProgressRate], [ExceptionType], [ExceptionSource], [ExceptionMessage], [JobNumber], [JobIndexNumber], [JobSubIndexNumber], [RoleKey]";

        internal TBL_EventActionTableAdapter(Transaction session) {
            m_Session = session;
            m_TableName = "TBL_EventAction";
        }

        private IEnumerable<ZenvoNor.Model.EventAction> Select(SqlCommand command) {
            SetSortOrder(command);
            return new List<ZenvoNor.Model.EventAction>(Utility.EnumerateModel(ModelReader.EventAction, command, ExtendedParameterDao));
        }

        public int Create(ZenvoNor.Model.EventAction model) {
            if (model.ElementId == Guid.Empty) {
                model.ElementId = Guid.NewGuid();
            }
            SqlCommand command = CreateCommand("INSERT INTO [TBL_EventAction] ([Identifier], [EventHistoryId], [EventNumber], [ActionName], [ActionOrder], [PracticeCondition], [Summary], [StartDate], [UpdateDate], [EndDate], [Information], [ActionStatus], [ProgressRate], [ExceptionType], [ExceptionSource], [ExceptionMessage], [JobNumber], [JobIndexNumber], [JobSubIndexNumber], [RoleKey]) VALUES (@Identifier, @EventHistoryId, @EventNumber, @ActionName, @ActionOrder, @PracticeCondition, @Summary, @StartDate, @UpdateDate, @EndDate, @Information, @ActionStatus, @ProgressRate, @ExceptionType, @ExceptionSource, @ExceptionMessage, @JobNumber, @JobIndexNumber, @JobSubIndexNumber, @RoleKey)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            AddParameter(command, "@EventHistoryId", SqlDbType.UniqueIdentifier, model.EventHistoryId);
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@ActionName", SqlDbType.NVarChar, model.ActionName);
            AddParameter(command, "@ActionOrder", SqlDbType.Int, model.ActionOrder);
            AddParameter(command, "@PracticeCondition", SqlDbType.NVarChar, model.PracticeCondition);
            AddParameter(command, "@Summary", SqlDbType.NVarChar, model.Summary);
            AddParameter(command, "@StartDate", SqlDbType.DateTime, model.StartDate);
            AddParameter(command, "@UpdateDate", SqlDbType.DateTime, model.UpdateDate);
            AddParameter(command, "@EndDate", SqlDbType.DateTime, model.EndDate);
            AddParameter(command, "@Information", SqlDbType.NVarChar, model.Information);
            AddParameter(command, "@ActionStatus", SqlDbType.Int, model.ActionStatus);
            AddParameter(command, "@ProgressRate", SqlDbType.Int, model.ProgressRate);
            AddParameter(command, "@ExceptionType", SqlDbType.NVarChar, model.ExceptionType);
            AddParameter(command, "@ExceptionSource", SqlDbType.NVarChar, model.ExceptionSource);
            AddParameter(command, "@ExceptionMessage", SqlDbType.NVarChar, model.ExceptionMessage);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, model.JobIndexNumber);
            AddParameter(command, "@JobSubIndexNumber", SqlDbType.Int, model.JobSubIndexNumber);
            AddParameter(command, "@RoleKey", SqlDbType.NVarChar, model.RoleKey);
            return Execute(command);
        }

        public int Update(ZenvoNor.Model.EventAction model) {
            SqlCommand command = CreateCommand("UPDATE [TBL_EventAction] SET [EventHistoryId] = @EventHistoryId, [EventNumber] = @EventNumber, [ActionName] = @ActionName, [ActionOrder] = @ActionOrder, [PracticeCondition] = @PracticeCondition, [Summary] = @Summary, [StartDate] = @StartDate, [UpdateDate] = @UpdateDate, [EndDate] = @EndDate, [Information] = @Information, [ActionStatus] = @ActionStatus, [ProgressRate] = @ProgressRate, [ExceptionType] = @ExceptionType, [ExceptionSource] = @ExceptionSource, [ExceptionMessage] = @ExceptionMessage, [JobNumber] = @JobNumber, [JobIndexNumber] = @JobIndexNumber, [JobSubIndexNumber] = @JobSubIndexNumber, [RoleKey] = @RoleKey WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@EventHistoryId", SqlDbType.UniqueIdentifier, model.EventHistoryId);
            AddParameter(command, "@EventNumber", SqlDbType.NVarChar, model.EventNumber);
            AddParameter(command, "@ActionName", SqlDbType.NVarChar, model.ActionName);
            AddParameter(command, "@ActionOrder", SqlDbType.Int, model.ActionOrder);
            AddParameter(command, "@PracticeCondition", SqlDbType.NVarChar, model.PracticeCondition);
            AddParameter(command, "@Summary", SqlDbType.NVarChar, model.Summary);
            AddParameter(command, "@StartDate", SqlDbType.DateTime, model.StartDate);
            AddParameter(command, "@UpdateDate", SqlDbType.DateTime, model.UpdateDate);
            AddParameter(command, "@EndDate", SqlDbType.DateTime, model.EndDate);
            AddParameter(command, "@Information", SqlDbType.NVarChar, model.Information);
            AddParameter(command, "@ActionStatus", SqlDbType.Int, model.ActionStatus);
            AddParameter(command, "@ProgressRate", SqlDbType.Int, model.ProgressRate);
            AddParameter(command, "@ExceptionType", SqlDbType.NVarChar, model.ExceptionType);
            AddParameter(command, "@ExceptionSource", SqlDbType.NVarChar, model.ExceptionSource);
            AddParameter(command, "@ExceptionMessage", SqlDbType.NVarChar, model.ExceptionMessage);
            AddParameter(command, "@JobNumber", SqlDbType.NVarChar, model.JobNumber);
            AddParameter(command, "@JobIndexNumber", SqlDbType.Int, model.JobIndexNumber);
            AddParameter(command, "@JobSubIndexNumber", SqlDbType.Int, model.JobSubIndexNumber);
            AddParameter(command, "@RoleKey", SqlDbType.NVarChar, model.RoleKey);
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public int Delete(ZenvoNor.Model.EventAction model) {
            SqlCommand command = CreateCommand("DELETE FROM [TBL_EventAction] WHERE ([Identifier] = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, model.ElementId);
            return Execute(command);
        }

        public IEnumerable<ZenvoNor.Model.EventAction> Enumerate() {
            return Select(CreateCommand("SELECT " + Columns + " FROM TBL_EventAction"));
        }

        public ZenvoNor.Model.EventAction Read(Guid strElementID) {
            SqlCommand command = CreateCommand("SELECT " + Columns + " FROM TBL_EventAction WHERE (Identifier = @Identifier)");
            AddParameter(command, "@Identifier", SqlDbType.UniqueIdentifier, strElementID);
            foreach (ZenvoNor.Model.EventAction model in Select(command)) {
                return model;
            }
            return null;
        }
    }
}
