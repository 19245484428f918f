/*
 * Reads and writes rows of the TBL_NetworkCustomDefinition SQL Server table, both as typed
 * DataTable rows and as NetworkCustomDefinition model objects. A SqlDataAdapter holds the insert,
 * update and delete commands used for DataRow changes, while a lazily built array of six
 * SqlCommands, indexed by the QueryIndex constants, holds the select, delete-by-id,
 * insert-returning-id and update-by-id queries. All commands share one SqlConnection, created on
 * first use from application settings or replaced through the Connection setter, which pushes it
 * to every command. Parameter values are written by position, so the order in which parameters are
 * added must match the index arithmetic in the value-setting helpers. Each direct command call
 * goes through Execute, which opens the connection if needed and closes it again only if it
 * started closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Adapter.NetworkCustomDefinitionTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Adapter.NetworkCustomDefinitionTableAdapters
{
    [DataObject(true)]
    [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [ToolboxItem(true)]
    [HelpKeyword("vs.data.TableAdapter")]
    [DesignerCategory("code")]
    internal class TBL_NetworkCustomDefinitionTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.NetworkCustomDefinition>, IElementTableAdapter<ZenvoNor.Model.NetworkCustomDefinition>, ITableAdapter<ZenvoNor.Model.NetworkCustomDefinition>
    {
        /// <summary>
        /// Slots in the six-element CommandCollection array; InitCommandCollection fills each slot
        /// and every query method reads its command back by the same index, so changing a value
        /// here means changing both places.
        /// </summary>
        private const int QueryIndex_GetData = 0;
        private const int QueryIndex_DeleteById = 1;
        private const int QueryIndex_GetDataById = 2;
        private const int QueryIndex_GetDataByOsCustomSettingId = 3;
        private const int QueryIndex_InsertAndGetId = 4;
        private const int QueryIndex_UpdateById = 5;

        private const string TableName = "TBL_NetworkCustomDefinition";

        private const string SelectColumns = "SELECT Identifier, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate FROM TBL_NetworkCustomDefinition WHERE (Identifier = @Identifier)";

        private const string OriginalCondition = "(([Identifier] = @Original_Identifier) AND ((@IsNull_ParentId = 1 AND [ParentId] IS NULL) OR ([ParentId] = @Original_ParentId)) AND ((@IsNull_NameServerType = 1 AND [NameServerType] IS NULL) OR ([NameServerType] = @Original_NameServerType)) AND ((@IsNull_NicNumber = 1 AND [NicNumber] IS NULL) OR ([NicNumber] = @Original_NicNumber)) AND ((@IsNull_IpVersion = 1 AND [IpVersion] IS NULL) OR ([IpVersion] = @Original_IpVersion)) AND ((@IsNull_LastUpdateDate = 1 AND [LastUpdateDate] IS NULL) OR ([LastUpdateDate] = @Original_LastUpdateDate)))";

        /// <summary>
        /// Each column name is mapped to the same name from the adapter's default source table into
        /// the TBL_NetworkCustomDefinition data-set table.
        /// </summary>
        private static readonly string[] MappedColumns = new string[]
        {
            "Identifier", "ParentId", "PrimaryIpAddress", "SecondaryIpAddress", "TertiaryIpAddress",
            "NameServerType", "NicNumber", "ThreadId", "LastUpdateDate", "IpVersion"
        };

        /// <summary>
        /// Created on first read of Adapter; holds the DataRow insert, update and delete commands
        /// and, during a fill, whichever select command the fill method assigned.
        /// </summary>
        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        /// <summary>
        /// Built on first read of CommandCollection and reused afterwards, so parameter values set
        /// by one call stay on the command until the next call overwrites them.
        /// </summary>
        private SqlCommand[] _commandCollection;
        /// <summary>
        /// When true, the Fill methods empty the passed table before loading, so the result holds
        /// only the rows of that query.
        /// </summary>
        private bool _clearBeforeFill;
        /// <summary>
        /// Guards Dispose so the adapter, connection and commands are released only on the first
        /// call.
        /// </summary>
        private bool disposed;

        public TBL_NetworkCustomDefinitionTableAdapter()
        {
            this.ClearBeforeFill = true;
        }

        /// <summary>
        /// Reading Adapter and CommandCollection here forces both to be built before the session is
        /// handed to SetSessionToCommand. The table name is taken from the first mapping, which
        /// InitAdapter sets to TableName.
        /// </summary>
        internal TBL_NetworkCustomDefinitionTableAdapter(Transaction session)
            : this()
        {
            this.m_Session = session;
            // Sort key used by the base class; the three names are columns of this table.
            this.m_SortKey = "NicNumber, NameServerType, IpVersion";
            SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            this.m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// Lazy: the adapter and its three DataRow commands are built on first access.
        /// </summary>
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

        /// <summary>
        /// The getter creates the connection from settings on first use. The setter stores the new
        /// connection and reassigns it to the adapter's insert, delete and update commands and to
        /// every command in CommandCollection, so all later queries run on it; reading Adapter and
        /// CommandCollection here builds them first if needed.
        /// </summary>
        internal SqlConnection Connection
        {
            get
            {
                if (this._connection == null)
                {
                    this.InitConnection();
                }
                return this._connection;
            }
            set
            {
                this._connection = value;
                if (this.Adapter.InsertCommand != null)
                {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if (this.Adapter.DeleteCommand != null)
                {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if (this.Adapter.UpdateCommand != null)
                {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // Null entries are skipped, though InitCommandCollection fills all six slots.
                foreach (SqlCommand command in this.CommandCollection)
                {
                    if (command != null)
                    {
                        command.Connection = value;
                    }
                }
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

        public bool ClearBeforeFill
        {
            get { return this._clearBeforeFill; }
            set { this._clearBeforeFill = value; }
        }

        /// <summary>
        /// Builds the adapter used by Update(DataTable/DataSet/DataRow). Insert parameters are at
        /// indexes 0 to 9 in column order; update uses the same 0 to 9 for new values followed at
        /// index 10 by the eleven original-value parameters; delete holds only the eleven
        /// original-value parameters starting at 0. Insert, Update and Delete below rely on these
        /// exact positions.
        /// </summary>
        private void InitAdapter()
        {
            this._adapter = new SqlDataAdapter();
            DataTableMapping mapping = new DataTableMapping();
            mapping.SourceTable = "Table";
            mapping.DataSetTable = TableName;
            foreach (string column in MappedColumns)
            {
                mapping.ColumnMappings.Add(column, column);
            }
            this._adapter.TableMappings.Add(mapping);

            // The delete removes a row only when the concurrency filter matches, so a row changed
            // since it was read is left in place and zero rows are affected.
            this._adapter.DeleteCommand = this.CreateCommand("DELETE FROM [TBL_NetworkCustomDefinition] WHERE " + OriginalCondition);
            AddOriginalParameters(this._adapter.DeleteCommand.Parameters);

            this._adapter.InsertCommand = this.CreateCommand("INSERT INTO [TBL_NetworkCustomDefinition] ([Identifier], [ParentId], [PrimaryIpAddress], [SecondaryIpAddress], [TertiaryIpAddress], [NameServerType], [NicNumber], [IpVersion], [ThreadId], [LastUpdateDate]) VALUES (@Identifier, @ParentId, @PrimaryIpAddress, @SecondaryIpAddress, @TertiaryIpAddress, @NameServerType, @NicNumber, @IpVersion, @ThreadId, @LastUpdateDate);\r\n" + SelectColumns);
            AddColumnParameters(this._adapter.InsertCommand.Parameters, true, false);

            // Updates every column, including Identifier, but only where the original values still
            // match; the trailing select returns the row as stored.
            this._adapter.UpdateCommand = this.CreateCommand("UPDATE [TBL_NetworkCustomDefinition] SET [Identifier] = @Identifier, [ParentId] = @ParentId, [PrimaryIpAddress] = @PrimaryIpAddress, [SecondaryIpAddress] = @SecondaryIpAddress, [TertiaryIpAddress] = @TertiaryIpAddress, [NameServerType] = @NameServerType, [NicNumber] = @NicNumber, [IpVersion] = @IpVersion, [ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate WHERE " + OriginalCondition + ";\r\n" + SelectColumns);
            AddColumnParameters(this._adapter.UpdateCommand.Parameters, true, false);
            AddOriginalParameters(this._adapter.UpdateCommand.Parameters);
        }

        /// <summary>
        /// The connection string comes from the application's settings; the connection is not
        /// opened here.
        /// </summary>
        private void InitConnection()
        {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }

        private void InitCommandCollection()
        {
            this._commandCollection = new SqlCommand[6];

            this._commandCollection[QueryIndex_GetData] = this.CreateCommand("SELECT          Identifier, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, \r\n                      NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate\r\nFROM            TBL_NetworkCustomDefinition");

            this._commandCollection[QueryIndex_DeleteById] = this.CreateCommand("DELETE FROM [TBL_NetworkCustomDefinition] WHERE ([Identifier] = @Identifier)");
            this._commandCollection[QueryIndex_DeleteById].Parameters.Add(CreateParameter("@Identifier", SqlDbType.UniqueIdentifier, 16, "Identifier", DataRowVersion.Original, false));

            this._commandCollection[QueryIndex_GetDataById] = this.CreateCommand("SELECT          Identifier, LastUpdateDate, NameServerType, NicNumber, ParentId, \r\n                      PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, ThreadId, \r\n                      IpVersion\r\nFROM            TBL_NetworkCustomDefinition\r\nWHERE           (Identifier = @Identifier)");
            this._commandCollection[QueryIndex_GetDataById].Parameters.Add(CreateParameter("@Identifier", SqlDbType.UniqueIdentifier, 16, "Identifier", DataRowVersion.Current, false));

            // Filters on the ParentId column; the parameter is named for the owning OS custom
            // setting, whose identifier the caller passes.
            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId] = this.CreateCommand("SELECT          Identifier, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, \r\n                      NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate\r\nFROM            TBL_NetworkCustomDefinition\r\nWHERE           (ParentId = @OsCustomSettingId)");
            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId].Parameters.Add(CreateParameter("@OsCustomSettingId", SqlDbType.UniqueIdentifier, 16, "ParentId", DataRowVersion.Current, false));

            // The identifier is not inserted; the OUTPUT clause returns the Identifier the server
            // assigned, which ExecuteScalar hands back to InsertAndGetId.
            this._commandCollection[QueryIndex_InsertAndGetId] = this.CreateCommand("INSERT INTO TBL_NetworkCustomDefinition\r\n                      (ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, \r\n                      NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate)\r\nOUTPUT         Inserted.Identifier\r\nVALUES         (@ParentId,@PrimaryIpAddress,@SecondaryIpAddress,@TertiaryIpAddress,@NameServerType,@NicNumber,@IpVersion,@ThreadId,@LastUpdateDate)");
            AddColumnParameters(this._commandCollection[QueryIndex_InsertAndGetId].Parameters, false, true);

            // @Identifier both sets and selects the row, so this update never changes the key and
            // performs no concurrency check on other columns.
            this._commandCollection[QueryIndex_UpdateById] = this.CreateCommand("UPDATE         TBL_NetworkCustomDefinition\r\nSET                Identifier = @Identifier, ParentId = @ParentId, \r\n                      PrimaryIpAddress = @PrimaryIpAddress, \r\n                      SecondaryIpAddress = @SecondaryIpAddress, \r\n                      TertiaryIpAddress = @TertiaryIpAddress, NameServerType = @NameServerType, \r\n                      NicNumber = @NicNumber, IpVersion = @IpVersion, ThreadId = @ThreadId, \r\n                      LastUpdateDate = @LastUpdateDate\r\nWHERE           (Identifier = @Identifier)");
            AddColumnParameters(this._commandCollection[QueryIndex_UpdateById].Parameters, true, true);
        }

        /// <summary>
        /// Every command gets the shared connection at creation time, so reading Connection here
        /// creates it if it does not exist yet.
        /// </summary>
        private SqlCommand CreateCommand(string commandText)
        {
            SqlCommand command = new SqlCommand();
            command.Connection = this.Connection;
            command.CommandText = commandText;
            command.CommandType = CommandType.Text;
            return command;
        }

        private static SqlParameter CreateParameter(string name, SqlDbType type, int size, string sourceColumn, DataRowVersion version, bool sourceColumnNullMapping)
        {
            return new SqlParameter(name, type, size, ParameterDirection.Input, 0, 0, sourceColumn, version, sourceColumnNullMapping, null, "", "", "");
        }

        private static void AddColumnParameters(SqlParameterCollection parameters, bool includeIdentifier, bool sized)
        {
            if (includeIdentifier)
            {
                parameters.Add(CreateParameter("@Identifier", SqlDbType.UniqueIdentifier, sized ? 16 : 0, "Identifier", DataRowVersion.Current, false));
            }
            parameters.Add(CreateParameter("@ParentId", SqlDbType.UniqueIdentifier, sized ? 16 : 0, "ParentId", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@PrimaryIpAddress", SqlDbType.NVarChar, sized ? int.MaxValue : 0, "PrimaryIpAddress", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@SecondaryIpAddress", SqlDbType.NVarChar, sized ? int.MaxValue : 0, "SecondaryIpAddress", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@TertiaryIpAddress", SqlDbType.NVarChar, sized ? int.MaxValue : 0, "TertiaryIpAddress", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@NameServerType", SqlDbType.Int, sized ? 4 : 0, "NameServerType", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@NicNumber", SqlDbType.Int, sized ? 4 : 0, "NicNumber", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@IpVersion", SqlDbType.Int, sized ? 4 : 0, "IpVersion", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@ThreadId", SqlDbType.NVarChar, sized ? int.MaxValue : 0, "ThreadId", DataRowVersion.Current, false));
            parameters.Add(CreateParameter("@LastUpdateDate", SqlDbType.DateTime, sized ? 8 : 0, "LastUpdateDate", DataRowVersion.Current, false));
        }

        private static void AddOriginalParameters(SqlParameterCollection parameters)
        {
            parameters.Add(CreateParameter("@Original_Identifier", SqlDbType.UniqueIdentifier, 0, "Identifier", DataRowVersion.Original, false));
            AddNullableOriginalParameters(parameters, "ParentId", SqlDbType.UniqueIdentifier);
            AddNullableOriginalParameters(parameters, "NameServerType", SqlDbType.Int);
            AddNullableOriginalParameters(parameters, "NicNumber", SqlDbType.Int);
            AddNullableOriginalParameters(parameters, "IpVersion", SqlDbType.Int);
            AddNullableOriginalParameters(parameters, "LastUpdateDate", SqlDbType.DateTime);
        }

        private static void AddNullableOriginalParameters(SqlParameterCollection parameters, string column, SqlDbType type)
        {
            parameters.Add(CreateParameter("@IsNull_" + column, SqlDbType.Int, 0, column, DataRowVersion.Original, true));
            parameters.Add(CreateParameter("@Original_" + column, type, 0, column, DataRowVersion.Original, false));
        }

        /// <summary>
        /// Converts a missing nullable value to DBNull.Value, since ADO.NET treats a parameter
        /// Value of null as not supplied rather than as SQL NULL.
        /// </summary>
        private static object ToDbValue<T>(T? value) where T : struct
        {
            return value.HasValue ? value.Value : DBNull.Value;
        }

        private static object ToDbValue(string value)
        {
            return value == null ? DBNull.Value : value;
        }

        private static void SetColumnValues(SqlParameterCollection parameters, int offset, Guid? ParentId, string PrimaryIpAddress, string SecondaryIpAddress, string TertiaryIpAddress, int? NameServerType, int? NicNumber, int? IpVersion, string ThreadId, DateTime? LastUpdateDate)
        {
            parameters[offset].Value = ToDbValue(ParentId);
            parameters[offset + 1].Value = ToDbValue(PrimaryIpAddress);
            parameters[offset + 2].Value = ToDbValue(SecondaryIpAddress);
            parameters[offset + 3].Value = ToDbValue(TertiaryIpAddress);
            parameters[offset + 4].Value = ToDbValue(NameServerType);
            parameters[offset + 5].Value = ToDbValue(NicNumber);
            parameters[offset + 6].Value = ToDbValue(IpVersion);
            parameters[offset + 7].Value = ToDbValue(ThreadId);
            parameters[offset + 8].Value = ToDbValue(LastUpdateDate);
        }

        private static void SetOriginalValue<T>(SqlParameterCollection parameters, int isNullIndex, T? value) where T : struct
        {
            parameters[isNullIndex].Value = value.HasValue ? 0 : 1;
            parameters[isNullIndex + 1].Value = ToDbValue(value);
        }

        /// <summary>
        /// Starting at offset, writes the identifier and then five pairs at offset+1, +3, +5, +7
        /// and +9. Delete passes 0 (parameters 0 to 10); Update passes 10 (parameters 10 to 20).
        /// </summary>
        private static void SetOriginalValues(SqlParameterCollection parameters, int offset, Guid Original_Identifier, Guid? Original_ParentId, int? Original_NameServerType, int? Original_NicNumber, int? Original_IpVersion, DateTime? Original_LastUpdateDate)
        {
            parameters[offset].Value = Original_Identifier;
            SetOriginalValue(parameters, offset + 1, Original_ParentId);
            SetOriginalValue(parameters, offset + 3, Original_NameServerType);
            SetOriginalValue(parameters, offset + 5, Original_NicNumber);
            SetOriginalValue(parameters, offset + 7, Original_IpVersion);
            SetOriginalValue(parameters, offset + 9, Original_LastUpdateDate);
        }

        /// <summary>
        /// Runs a command while ensuring its connection is open. If the connection was closed
        /// beforehand it is closed again in finally, even when the action throws; a connection the
        /// caller already had open stays open, which lets several calls share one open connection
        /// or transaction.
        /// </summary>
        private static TResult Execute<TResult>(SqlCommand command, Func<SqlCommand, TResult> action)
        {
            ConnectionState previousState = command.Connection.State;
            if ((previousState & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            try
            {
                return action(command);
            }
            finally
            {
                if (previousState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
        }

        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Fill(NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable)
        {
            // The adapter has a single SelectCommand slot, so each fill method assigns its own
            // query before filling.
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetData];
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            // Returns the number of rows added to the table by the fill.
            return this.Adapter.Fill(dataTable);
        }

        [DataObjectMethod(DataObjectMethodType.Select, true)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable GetData()
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetData];
            // Unlike Fill, always returns a fresh table, so ClearBeforeFill has no effect here.
            NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable = new NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int FillById(NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable, Guid Identifier)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataById];
            // Parameter 0 is the only parameter of the by-id query; a non-matching id leaves the
            // table empty and returns 0.
            this.Adapter.SelectCommand.Parameters[0].Value = Identifier;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [DataObjectMethod(DataObjectMethodType.Select, false)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable GetDataById(Guid Identifier)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataById];
            this.Adapter.SelectCommand.Parameters[0].Value = Identifier;
            NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable = new NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int FillByOsCustomSettingId(NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable, Guid? OsCustomSettingId)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataByOsCustomSettingId];
            // A null id becomes DBNull, and ParentId = NULL matches no rows under the usual
            // ANSI_NULLS setting, so the result is empty rather than the rows without a parent.
            this.Adapter.SelectCommand.Parameters[0].Value = ToDbValue(OsCustomSettingId);
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [DataObjectMethod(DataObjectMethodType.Select, false)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable GetDataByOsCustomSettingId(Guid? OsCustomSettingId)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataByOsCustomSettingId];
            this.Adapter.SelectCommand.Parameters[0].Value = ToDbValue(OsCustomSettingId);
            NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable = new NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(NetworkCustomDefinition.TBL_NetworkCustomDefinitionDataTable dataTable)
        {
            // Sends each added, changed or deleted row through the adapter's insert, update or
            // delete command; rows whose concurrency filter no longer matches cause the adapter to
            // raise a concurrency error.
            return this.Adapter.Update(dataTable);
        }

        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(NetworkCustomDefinition dataSet)
        {
            return this.Adapter.Update(dataSet, TableName);
        }

        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
            // Wraps the single row in an array so the adapter's array overload can be reused.
            return this.Adapter.Update(new DataRow[] { dataRow });
        }

        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
            return this.Adapter.Update(dataRows);
        }

        [DataObjectMethod(DataObjectMethodType.Delete, true)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Delete(Guid Original_Identifier, Guid? Original_ParentId, int? Original_NameServerType, int? Original_NicNumber, int? Original_IpVersion, DateTime? Original_LastUpdateDate)
        {
            // Uses the adapter's concurrency-checked delete; it returns 0 when no row still
            // matches all the original values.
            SqlCommand command = this.Adapter.DeleteCommand;
            SetOriginalValues(command.Parameters, 0, Original_Identifier, Original_ParentId, Original_NameServerType, Original_NicNumber, Original_IpVersion, Original_LastUpdateDate);
            return Execute(command, c => c.ExecuteNonQuery());
        }

        [DataObjectMethod(DataObjectMethodType.Insert, true)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Insert(Guid Identifier, Guid? ParentId, string PrimaryIpAddress, string SecondaryIpAddress, string TertiaryIpAddress, int? NameServerType, int? NicNumber, int? IpVersion, string ThreadId, DateTime? LastUpdateDate)
        {
            // Identifier goes to parameter 0 and the other nine values to 1 to 9, matching the
            // adapter's insert parameter order.
            SqlCommand command = this.Adapter.InsertCommand;
            command.Parameters[0].Value = Identifier;
            SetColumnValues(command.Parameters, 1, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate);
            return Execute(command, c => c.ExecuteNonQuery());
        }

        [DataObjectMethod(DataObjectMethodType.Update, true)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(Guid Identifier, Guid? ParentId, string PrimaryIpAddress, string SecondaryIpAddress, string TertiaryIpAddress, int? NameServerType, int? NicNumber, int? IpVersion, string ThreadId, DateTime? LastUpdateDate, Guid Original_Identifier, Guid? Original_ParentId, int? Original_NameServerType, int? Original_NicNumber, int? Original_IpVersion, DateTime? Original_LastUpdateDate)
        {
            // New values fill parameters 0 to 9 and original values 10 to 20; the update affects
            // the row only if the original values still match.
            SqlCommand command = this.Adapter.UpdateCommand;
            command.Parameters[0].Value = Identifier;
            SetColumnValues(command.Parameters, 1, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate);
            SetOriginalValues(command.Parameters, 10, Original_Identifier, Original_ParentId, Original_NameServerType, Original_NicNumber, Original_IpVersion, Original_LastUpdateDate);
            return Execute(command, c => c.ExecuteNonQuery());
        }

        [DataObjectMethod(DataObjectMethodType.Update, true)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(Guid? ParentId, string PrimaryIpAddress, string SecondaryIpAddress, string TertiaryIpAddress, int? NameServerType, int? NicNumber, int? IpVersion, string ThreadId, DateTime? LastUpdateDate, Guid Original_Identifier, Guid? Original_ParentId, int? Original_NameServerType, int? Original_NicNumber, int? Original_IpVersion, DateTime? Original_LastUpdateDate)
        {
            // Same as the full overload, with the original identifier reused as the new one so the
            // key stays unchanged.
            return this.Update(Original_Identifier, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate, Original_Identifier, Original_ParentId, Original_NameServerType, Original_NicNumber, Original_IpVersion, Original_LastUpdateDate);
        }

        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int DeleteById(Guid Identifier)
        {
            // Deletes by key alone, without comparing any other column.
            SqlCommand command = this.CommandCollection[QueryIndex_DeleteById];
            command.Parameters[0].Value = Identifier;
            return Execute(command, c => c.ExecuteNonQuery());
        }

        [HelpKeyword("vs.data.TableAdapter")]
        public virtual object InsertAndGetId(Guid? ParentId, string PrimaryIpAddress, string SecondaryIpAddress, string TertiaryIpAddress, int? NameServerType, int? NicNumber, int? IpVersion, string ThreadId, DateTime? LastUpdateDate)
        {
            SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            SetColumnValues(command.Parameters, 0, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate);
            // ExecuteScalar returns the first column of the first row, which is the Identifier
            // from the OUTPUT clause.
            object result = Execute(command, c => c.ExecuteScalar());
            // A missing or NULL result is returned as null instead of DBNull, so callers can test
            // for it with a plain null check.
            if (result == null || result is DBNull)
            {
                return null;
            }
            return result;
        }

        [DataObjectMethod(DataObjectMethodType.Update, false)]
        [HelpKeyword("vs.data.TableAdapter")]
        public virtual int UpdateById(Guid Identifier, Guid? ParentId, string PrimaryIpAddress, string SecondaryIpAddress, string TertiaryIpAddress, int? NameServerType, int? NicNumber, int? IpVersion, string ThreadId, DateTime? LastUpdateDate)
        {
            SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            command.Parameters[0].Value = Identifier;
            SetColumnValues(command.Parameters, 1, ParentId, PrimaryIpAddress, SecondaryIpAddress, TertiaryIpAddress, NameServerType, NicNumber, IpVersion, ThreadId, LastUpdateDate);
            return Execute(command, c => c.ExecuteNonQuery());
        }

        /// <summary>
        /// Reading Adapter, Connection and CommandCollection here creates any of them not yet built
        /// before they are passed to DisposeTableAdapter; the flag makes repeated calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                DisposeTableAdapter(Adapter, Connection, CommandCollection);
                base.Dispose(disposing);
                disposed = true;
            }
        }

        /// <summary>
        /// Inserts the model and writes the identifier assigned by the server back into
        /// model.Identifier, so any identifier already set on the model is ignored. The cast to
        /// Guid needs a non-null result from InsertAndGetId. IP address objects are stored as their
        /// ToString text, enum values as ints, ThreadId from Utility.GetThreadID and LastUpdateDate
        /// from the local clock. Returns 1 without checking the number of affected rows.
        /// </summary>
        public int Create(ZenvoNor.Model.NetworkCustomDefinition model)
        {
            model.Identifier = (Guid)this.InsertAndGetId(
                model.ParentId,
                (model.PrimaryIpAddress == null ? null : model.PrimaryIpAddress.ToString()),
                (model.SecondaryIpAddress == null ? null : model.SecondaryIpAddress.ToString()),
                (model.TertiaryIpAddress == null ? null : model.TertiaryIpAddress.ToString()),
                (int)model.NameServerType,
                model.NicNumber,
                (int)model.IpVersion,
                Utility.GetThreadID(),
                DateTime.Now);
            return 1;
        }

        /// <summary>
        /// Overwrites the row with the model's identifier without any concurrency check and
        /// refreshes ThreadId and LastUpdateDate; returns the affected row count, 0 when no row has
        /// that identifier.
        /// </summary>
        public int Update(ZenvoNor.Model.NetworkCustomDefinition model)
        {
            return this.UpdateById(
                model.Identifier,
                model.ParentId,
                (model.PrimaryIpAddress == null ? null : model.PrimaryIpAddress.ToString()),
                (model.SecondaryIpAddress == null ? null : model.SecondaryIpAddress.ToString()),
                (model.TertiaryIpAddress == null ? null : model.TertiaryIpAddress.ToString()),
                (int)model.NameServerType,
                model.NicNumber,
                (int)model.IpVersion,
                Utility.GetThreadID(),
                DateTime.Now);
        }

        /// <summary>
        /// Deletes by identifier only; returns 0 when the row no longer exists.
        /// </summary>
        public int Delete(ZenvoNor.Model.NetworkCustomDefinition model)
        {
            return this.DeleteById(model.Identifier);
        }

        public ZenvoNor.Model.NetworkCustomDefinition Read(Guid ElementId)
        {
            // Reuses the shared by-id command from CommandCollection together with the requested
            // element id.
            var command = Utility.GetCommandById(this.CommandCollection[TBL_NetworkCustomDefinitionTableAdapter.QueryIndex_GetDataById],ElementId);
            return Utility.ReadModel
                (new Utility.ReadByReader<ZenvoNor.Model.NetworkCustomDefinition>(
                    delegate(System.Data.SqlClient.SqlDataReader reader, Dao.ExtendedParameter epDao)
                    {
                        // Each reader row is turned into a model by ModelReader together with the
                        // ExtendedParameter DAO from the base class.
                        return ModelReader.NetworkCustomDefinition(reader, epDao);
                    }
                ), command, this.ExtendedParameterDao);
        }

        public IEnumerable<ZenvoNor.Model.NetworkCustomDefinition> Enumerate()
        {
            // Runs the unfiltered select from CommandCollection, so every row of the table is read
            // as a model.
            return Utility.EnumerateModel
                (new Utility.ReadByReader<ZenvoNor.Model.NetworkCustomDefinition>(
                    delegate(System.Data.SqlClient.SqlDataReader reader, Dao.ExtendedParameter epDao)
                    {
                        return ModelReader.NetworkCustomDefinition(reader, epDao);
                    }
                ), CommandCollection[TBL_NetworkCustomDefinitionTableAdapter.QueryIndex_GetData], this.ExtendedParameterDao);
        }

        internal IEnumerable<ZenvoNor.Model.NetworkCustomDefinition> Enumerate(ZenvoNor.Model.OsCustomSetting model)
        {
            // Passes the setting's identifier to the ParentId-filtered query, yielding the network
            // definitions whose ParentId equals that identifier.
            var command = Utility.GetCommandById(this.CommandCollection[TBL_NetworkCustomDefinitionTableAdapter.QueryIndex_GetDataByOsCustomSettingId], model.Identifier);
            return Utility.EnumerateModel
                (new Utility.ReadByReader<ZenvoNor.Model.NetworkCustomDefinition>(
                    delegate(System.Data.SqlClient.SqlDataReader reader, Dao.ExtendedParameter epDao)
                    {
                        return ModelReader.NetworkCustomDefinition(reader, epDao);
                    }
                ), command, this.ExtendedParameterDao);
        }
    }
}
