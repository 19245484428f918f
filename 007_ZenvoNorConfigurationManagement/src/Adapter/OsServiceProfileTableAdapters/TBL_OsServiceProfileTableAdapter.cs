using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.OsServiceProfileTableAdapters {
    /// <summary>
    /// サービスのDBアダプタ
    /// </summary>
    [ToolboxItem(true)]
    [DataObject(true)]
    [DesignerCategory("code")]
    [Designer("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
    internal class TBL_OsServiceProfileTableAdapter :
        ElementTableAdapterBase< ZenvoNor.Model.OsServiceProfile >,
        IElementTableAdapter< ZenvoNor.Model.OsServiceProfile >,
        ITableAdapter< ZenvoNor.Model.OsServiceProfile >
    {
        // サービスを全件取得するクエリ
        private const int QueryIndex_GetData = 0;
        // Idを指定してサービスを削除するクエリ
        private const int QueryIndex_DeleteById = 1;
        // 名前を指定してサービスを削除するクエリ
        private const int QueryIndex_DeleteByName = 2;
        // Idを指定してサービスを取得するクエリ
        private const int QueryIndex_GetDataById = 3;
        // 名前を指定してサービスを取得するクエリ
        private const int QueryIndex_GetDataByName = 4;
        // OSカスタマイズ設定のIdを指定してサービスを取得するクエリ
        private const int QueryIndex_GetDataByOsCustomSettingId = 5;
        // サービスを追加し追加のIdを取得するクエリ
        private const int QueryIndex_InsertAndGetId = 6;
        // サービスを更新するクエリ
        private const int QueryIndex_UpdateById = 7;

        private SqlDataAdapter _adapter;
        private SqlConnection _connection;
        private SqlCommand[] _commandCollection;
        private bool _clearBeforeFill;
        private bool disposed;

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public TBL_OsServiceProfileTableAdapter()
        {
            this.ClearBeforeFill = true;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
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

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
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
                for (int i = 0; i < this.CommandCollection.Length; i++)
                {
                    if (this.CommandCollection[i] != null)
                    {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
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

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public bool ClearBeforeFill
        {
            get { return this._clearBeforeFill; }
            set { this._clearBeforeFill = value; }
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitAdapter()
        {
            this._adapter = new SqlDataAdapter();
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "TBL_OsServiceProfile";
            tableMapping.ColumnMappings.Add("Identifier", "Identifier");
            tableMapping.ColumnMappings.Add("ParentId", "ParentId");
            tableMapping.ColumnMappings.Add("Name", "Name");
            tableMapping.ColumnMappings.Add("ThreadId", "ThreadId");
            tableMapping.ColumnMappings.Add("LastUpdateDate", "LastUpdateDate");
            this._adapter.TableMappings.Add(tableMapping);

            this._adapter.DeleteCommand = new SqlCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [TBL_OsServiceProfile] WHERE (([Identifier] = @Original_Identifier) AND ((@IsNull_ParentId = 1 AND [ParentId] IS NULL) OR ([ParentId] = @Original_ParentId)) AND ((@IsNull_LastUpdateDate = 1 AND [LastUpdateDate] IS NULL) OR ([LastUpdateDate] = @Original_LastUpdateDate)))";
            this._adapter.DeleteCommand.CommandType = CommandType.Text;
            this._adapter.DeleteCommand.Parameters.Add(new SqlParameter("@Original_Identifier", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.DeleteCommand.Parameters.Add(new SqlParameter("@IsNull_ParentId", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Original, true, null, "", "", ""));
            this._adapter.DeleteCommand.Parameters.Add(new SqlParameter("@Original_ParentId", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.DeleteCommand.Parameters.Add(new SqlParameter("@IsNull_LastUpdateDate", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Original, true, null, "", "", ""));
            this._adapter.DeleteCommand.Parameters.Add(new SqlParameter("@Original_LastUpdateDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Original, false, null, "", "", ""));

            this._adapter.InsertCommand = new SqlCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            this._adapter.InsertCommand.CommandText = "INSERT INTO [TBL_OsServiceProfile] ([Identifier], [ParentId], [Name], [ThreadId], [LastUpdateDate]) VALUES (@Identifier, @ParentId, @Name, @ThreadId, @LastUpdateDate);\r\nSELECT Identifier, ParentId, Name, ThreadId, LastUpdateDate FROM TBL_OsServiceProfile WHERE (Identifier = @Identifier)";
            this._adapter.InsertCommand.CommandType = CommandType.Text;
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@ParentId", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@Name", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "Name", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@ThreadId", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "ThreadId", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new SqlParameter("@LastUpdateDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Current, false, null, "", "", ""));

            this._adapter.UpdateCommand = new SqlCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            this._adapter.UpdateCommand.CommandText = "UPDATE [TBL_OsServiceProfile] SET [Identifier] = @Identifier, [ParentId] = @ParentId, [Name] = @Name, [ThreadId] = @ThreadId, [LastUpdateDate] = @LastUpdateDate WHERE (([Identifier] = @Original_Identifier) AND ((@IsNull_ParentId = 1 AND [ParentId] IS NULL) OR ([ParentId] = @Original_ParentId)) AND ((@IsNull_LastUpdateDate = 1 AND [LastUpdateDate] IS NULL) OR ([LastUpdateDate] = @Original_LastUpdateDate)));\r\nSELECT Identifier, ParentId, Name, ThreadId, LastUpdateDate FROM TBL_OsServiceProfile WHERE (Identifier = @Identifier)";
            this._adapter.UpdateCommand.CommandType = CommandType.Text;
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@ParentId", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Name", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "Name", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@ThreadId", SqlDbType.NVarChar, 0, ParameterDirection.Input, 0, 0, "ThreadId", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@LastUpdateDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Original_Identifier", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@IsNull_ParentId", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Original, true, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Original_ParentId", SqlDbType.UniqueIdentifier, 0, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@IsNull_LastUpdateDate", SqlDbType.Int, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Original, true, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new SqlParameter("@Original_LastUpdateDate", SqlDbType.DateTime, 0, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Original, false, null, "", "", ""));
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitConnection()
        {
            this._connection = new SqlConnection();
            this._connection.ConnectionString = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.pvminfConnectionString;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitCommandCollection()
        {
            this._commandCollection = new SqlCommand[8];

            this._commandCollection[QueryIndex_GetData] = new SqlCommand();
            this._commandCollection[QueryIndex_GetData].Connection = this.Connection;
            this._commandCollection[QueryIndex_GetData].CommandText = "SELECT            TBL_OsServiceProfile.*\r\nFROM              TBL_OsServiceProfile";
            this._commandCollection[QueryIndex_GetData].CommandType = CommandType.Text;

            this._commandCollection[QueryIndex_DeleteById] = new SqlCommand();
            this._commandCollection[QueryIndex_DeleteById].Connection = this.Connection;
            this._commandCollection[QueryIndex_DeleteById].CommandText = "DELETE FROM [TBL_OsServiceProfile]\r\nWHERE           (Identifier = @Identifier)";
            this._commandCollection[QueryIndex_DeleteById].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_DeleteById].Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Original, false, null, "", "", ""));

            this._commandCollection[QueryIndex_DeleteByName] = new SqlCommand();
            this._commandCollection[QueryIndex_DeleteByName].Connection = this.Connection;
            this._commandCollection[QueryIndex_DeleteByName].CommandText = "DELETE FROM [TBL_OsServiceProfile] \r\nWHERE Name = @Name COLLATE Japanese_CS_AS_KS_WS\r\n";
            this._commandCollection[QueryIndex_DeleteByName].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_DeleteByName].Parameters.Add(new SqlParameter("@Name", SqlDbType.NVarChar, int.MaxValue, ParameterDirection.Input, 0, 0, "Name", DataRowVersion.Original, false, null, "", "", ""));

            this._commandCollection[QueryIndex_GetDataById] = new SqlCommand();
            this._commandCollection[QueryIndex_GetDataById].Connection = this.Connection;
            this._commandCollection[QueryIndex_GetDataById].CommandText = "SELECT            TBL_OsServiceProfile.*\r\nFROM              TBL_OsServiceProfile\r\nWHERE             (Identifier = @Identifier)";
            this._commandCollection[QueryIndex_GetDataById].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_GetDataById].Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Current, false, null, "", "", ""));

            this._commandCollection[QueryIndex_GetDataByName] = new SqlCommand();
            this._commandCollection[QueryIndex_GetDataByName].Connection = this.Connection;
            this._commandCollection[QueryIndex_GetDataByName].CommandText = "SELECT Identifier, LastUpdateDate, Name, ParentId, ThreadId FROM TBL_OsServiceProfile WHERE (Name = @Name COLLATE Japanese_CS_AS_KS_WS)";
            this._commandCollection[QueryIndex_GetDataByName].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByName].Parameters.Add(new SqlParameter("@Name", SqlDbType.NVarChar, int.MaxValue, ParameterDirection.Input, 0, 0, "Name", DataRowVersion.Current, false, null, "", "", ""));

            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId] = new SqlCommand();
            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId].Connection = this.Connection;
            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId].CommandText = "SELECT            Identifier, LastUpdateDate, Name, ParentId, ThreadId\r\nFROM              TBL_OsServiceProfile\r\nWHERE             (ParentId = @OsCustomSettingId)";
            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_GetDataByOsCustomSettingId].Parameters.Add(new SqlParameter("@OsCustomSettingId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Current, false, null, "", "", ""));

            this._commandCollection[QueryIndex_InsertAndGetId] = new SqlCommand();
            this._commandCollection[QueryIndex_InsertAndGetId].Connection = this.Connection;
            this._commandCollection[QueryIndex_InsertAndGetId].CommandText = "INSERT INTO  TBL_OsServiceProfile\r\n                        (ParentId, Name, ThreadId, LastUpdateDate)\r\nOUTPUT          Inserted.[Identifier]\r\nVALUES          (@ParentId, @Name, @ThreadId,@LastUpdateDate)";
            this._commandCollection[QueryIndex_InsertAndGetId].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new SqlParameter("@ParentId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new SqlParameter("@Name", SqlDbType.NVarChar, int.MaxValue, ParameterDirection.Input, 0, 0, "Name", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new SqlParameter("@ThreadId", SqlDbType.NVarChar, int.MaxValue, ParameterDirection.Input, 0, 0, "ThreadId", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_InsertAndGetId].Parameters.Add(new SqlParameter("@LastUpdateDate", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Current, false, null, "", "", ""));

            this._commandCollection[QueryIndex_UpdateById] = new SqlCommand();
            this._commandCollection[QueryIndex_UpdateById].Connection = this.Connection;
            this._commandCollection[QueryIndex_UpdateById].CommandText = "UPDATE          TBL_OsServiceProfile\r\nSET                  Identifier = @Identifier, ParentId = @ParentId , Name = @Name, ThreadId = @ThreadId, LastUpdateDate = @LastUpdateDate\r\nWHERE             (Identifier = @Identifier)";
            this._commandCollection[QueryIndex_UpdateById].CommandType = CommandType.Text;
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input, 0, 0, "Identifier", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new SqlParameter("@ParentId", SqlDbType.UniqueIdentifier, 16, ParameterDirection.Input, 0, 0, "ParentId", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new SqlParameter("@Name", SqlDbType.NVarChar, int.MaxValue, ParameterDirection.Input, 0, 0, "Name", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new SqlParameter("@ThreadId", SqlDbType.NVarChar, int.MaxValue, ParameterDirection.Input, 0, 0, "ThreadId", DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[QueryIndex_UpdateById].Parameters.Add(new SqlParameter("@LastUpdateDate", SqlDbType.DateTime, 8, ParameterDirection.Input, 0, 0, "LastUpdateDate", DataRowVersion.Current, false, null, "", "", ""));
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(OsServiceProfile.TBL_OsServiceProfileDataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetData];
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public virtual OsServiceProfile.TBL_OsServiceProfileDataTable GetData()
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetData];
            OsServiceProfile.TBL_OsServiceProfileDataTable dataTable = new OsServiceProfile.TBL_OsServiceProfileDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillById(OsServiceProfile.TBL_OsServiceProfileDataTable dataTable, Guid Identifier)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataById];
            this.Adapter.SelectCommand.Parameters[0].Value = Identifier;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual OsServiceProfile.TBL_OsServiceProfileDataTable GetDataById(Guid Identifier)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataById];
            this.Adapter.SelectCommand.Parameters[0].Value = Identifier;
            OsServiceProfile.TBL_OsServiceProfileDataTable dataTable = new OsServiceProfile.TBL_OsServiceProfileDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByName(OsServiceProfile.TBL_OsServiceProfileDataTable dataTable, string Name)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataByName];
            this.Adapter.SelectCommand.Parameters[0].Value = (object)Name ?? DBNull.Value;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual OsServiceProfile.TBL_OsServiceProfileDataTable GetDataByName(string Name)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataByName];
            this.Adapter.SelectCommand.Parameters[0].Value = (object)Name ?? DBNull.Value;
            OsServiceProfile.TBL_OsServiceProfileDataTable dataTable = new OsServiceProfile.TBL_OsServiceProfileDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByOsCustomSettingId(OsServiceProfile.TBL_OsServiceProfileDataTable dataTable, Guid? OsCustomSettingId)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataByOsCustomSettingId];
            this.Adapter.SelectCommand.Parameters[0].Value = OsCustomSettingId.HasValue ? (object)OsCustomSettingId.Value : DBNull.Value;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual OsServiceProfile.TBL_OsServiceProfileDataTable GetDataByOsCustomSettingId(Guid? OsCustomSettingId)
        {
            this.Adapter.SelectCommand = this.CommandCollection[QueryIndex_GetDataByOsCustomSettingId];
            this.Adapter.SelectCommand.Parameters[0].Value = OsCustomSettingId.HasValue ? (object)OsCustomSettingId.Value : DBNull.Value;
            OsServiceProfile.TBL_OsServiceProfileDataTable dataTable = new OsServiceProfile.TBL_OsServiceProfileDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(OsServiceProfile.TBL_OsServiceProfileDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(OsServiceProfile dataSet)
        {
            return this.Adapter.Update(dataSet, "TBL_OsServiceProfile");
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow dataRow)
        {
            return this.Adapter.Update(new DataRow[] { dataRow });
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        public virtual int Update(DataRow[] dataRows)
        {
            return this.Adapter.Update(dataRows);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, true)]
        public virtual int Delete(Guid Original_Identifier, Guid? Original_ParentId, DateTime? Original_LastUpdateDate)
        {
            SqlCommand command = this.Adapter.DeleteCommand;
            command.Parameters[0].Value = Original_Identifier;
            command.Parameters[1].Value = Original_ParentId.HasValue ? 0 : 1;
            command.Parameters[2].Value = Original_ParentId.HasValue ? (object)Original_ParentId.Value : DBNull.Value;
            command.Parameters[3].Value = Original_LastUpdateDate.HasValue ? 0 : 1;
            command.Parameters[4].Value = Original_LastUpdateDate.HasValue ? (object)Original_LastUpdateDate.Value : DBNull.Value;
            return ExecuteNonQuery(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, true)]
        public virtual int Insert(Guid Identifier, Guid? ParentId, string Name, string ThreadId, DateTime? LastUpdateDate)
        {
            SqlCommand command = this.Adapter.InsertCommand;
            command.Parameters[0].Value = Identifier;
            command.Parameters[1].Value = ParentId.HasValue ? (object)ParentId.Value : DBNull.Value;
            command.Parameters[2].Value = (object)Name ?? DBNull.Value;
            command.Parameters[3].Value = (object)ThreadId ?? DBNull.Value;
            command.Parameters[4].Value = LastUpdateDate.HasValue ? (object)LastUpdateDate.Value : DBNull.Value;
            return ExecuteNonQuery(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, true)]
        public virtual int Update(Guid Identifier, Guid? ParentId, string Name, string ThreadId, DateTime? LastUpdateDate, Guid Original_Identifier, Guid? Original_ParentId, DateTime? Original_LastUpdateDate)
        {
            SqlCommand command = this.Adapter.UpdateCommand;
            command.Parameters[0].Value = Identifier;
            command.Parameters[1].Value = ParentId.HasValue ? (object)ParentId.Value : DBNull.Value;
            command.Parameters[2].Value = (object)Name ?? DBNull.Value;
            command.Parameters[3].Value = (object)ThreadId ?? DBNull.Value;
            command.Parameters[4].Value = LastUpdateDate.HasValue ? (object)LastUpdateDate.Value : DBNull.Value;
            command.Parameters[5].Value = Original_Identifier;
            command.Parameters[6].Value = Original_ParentId.HasValue ? 0 : 1;
            command.Parameters[7].Value = Original_ParentId.HasValue ? (object)Original_ParentId.Value : DBNull.Value;
            command.Parameters[8].Value = Original_LastUpdateDate.HasValue ? 0 : 1;
            command.Parameters[9].Value = Original_LastUpdateDate.HasValue ? (object)Original_LastUpdateDate.Value : DBNull.Value;
            return ExecuteNonQuery(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, true)]
        public virtual int Update(Guid? ParentId, string Name, string ThreadId, DateTime? LastUpdateDate, Guid Original_Identifier, Guid? Original_ParentId, DateTime? Original_LastUpdateDate)
        {
            return this.Update(Original_Identifier, ParentId, Name, ThreadId, LastUpdateDate, Original_Identifier, Original_ParentId, Original_LastUpdateDate);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteById(Guid Identifier)
        {
            SqlCommand command = this.CommandCollection[QueryIndex_DeleteById];
            command.Parameters[0].Value = Identifier;
            return ExecuteNonQuery(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Delete, false)]
        public virtual int DeleteByName(string Name)
        {
            SqlCommand command = this.CommandCollection[QueryIndex_DeleteByName];
            command.Parameters[0].Value = (object)Name ?? DBNull.Value;
            return ExecuteNonQuery(command);
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Insert, false)]
        public virtual object InsertAndGetId(Guid? ParentId, string Name, string ThreadId, DateTime? LastUpdateDate)
        {
            SqlCommand command = this.CommandCollection[QueryIndex_InsertAndGetId];
            command.Parameters[0].Value = ParentId.HasValue ? (object)ParentId.Value : DBNull.Value;
            command.Parameters[1].Value = (object)Name ?? DBNull.Value;
            command.Parameters[2].Value = (object)ThreadId ?? DBNull.Value;
            command.Parameters[3].Value = LastUpdateDate.HasValue ? (object)LastUpdateDate.Value : DBNull.Value;

            ConnectionState previousState = command.Connection.State;
            if ((previousState & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            object result;
            try
            {
                result = command.ExecuteScalar();
            }
            finally
            {
                if (previousState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            if (result == null || result is DBNull)
            {
                return null;
            }
            return result;
        }

        [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
        [DataObjectMethod(DataObjectMethodType.Update, false)]
        public virtual int UpdateById(Guid Identifier, Guid? ParentId, string Name, string ThreadId, DateTime? LastUpdateDate)
        {
            SqlCommand command = this.CommandCollection[QueryIndex_UpdateById];
            command.Parameters[0].Value = Identifier;
            command.Parameters[1].Value = ParentId.HasValue ? (object)ParentId.Value : DBNull.Value;
            command.Parameters[2].Value = (object)Name ?? DBNull.Value;
            command.Parameters[3].Value = (object)ThreadId ?? DBNull.Value;
            command.Parameters[4].Value = LastUpdateDate.HasValue ? (object)LastUpdateDate.Value : DBNull.Value;
            return ExecuteNonQuery(command);
        }

        /// <summary>
        /// 接続が閉じていれば開いてコマンドを実行し、元の状態に戻します。
        /// </summary>
        private static int ExecuteNonQuery(SqlCommand command)
        {
            ConnectionState previousState = command.Connection.State;
            if ((previousState & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            try
            {
                return command.ExecuteNonQuery();
            }
            finally
            {
                if (previousState == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
        }

        /// <summary>
        /// セッションを指定してアダプタを生成します。
        /// </summary>
        /// <param name="session">使用するセッション</param>
        internal TBL_OsServiceProfileTableAdapter(Transaction session) : this()
        {
            m_Session = session;
            SetSessionToCommand(session, this.Adapter, this.CommandCollection);
            m_TableName = this.Adapter.TableMappings[0].DataSetTable;
        }

        /// <summary>
        /// アダプタの資源を解放します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                DisposeTableAdapter(this.Adapter, this.Connection, this.CommandCollection);
                base.Dispose(disposing);
                disposed = true;
            }
        }

        ///////////////////////////////////////////
        ///           IElement interface         //
        ///////////////////////////////////////////

        /// <summary>
        /// フロント層から受け取っているサービス情報をデータベースに登録します。
        /// </summary>
        /// <param name="model">サービス情報</param>
        /// <returns>処理状態</returns>
        public int Create(ZenvoNor.Model.OsServiceProfile model)
        {
            // 追加に成功したときはサービスのIdをセット
            model.Identifier = (Guid)InsertAndGetId(
                model.ParentId, model.Name, Utility.GetThreadID(), DateTime.Now
                );

            return 1;
        }
        /// <summary>
        /// サービス情報を更新します
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Update(ZenvoNor.Model.OsServiceProfile model)
        {
            return UpdateById(
                model.Identifier,
                model.ParentId, model.Name, Utility.GetThreadID(), DateTime.Now
                );
        }
        /// <summary>
        /// サービス情報を削除します。
        /// </summary>
        /// <param name="model">編集対象のサービス情報</param>
        /// <returns>処理状態</returns>
        public int Delete(ZenvoNor.Model.OsServiceProfile model)
        {
            return DeleteById(
                model.Identifier
                );
        }
        /// <summary>
        /// サービス情報を指定してDBからの読み込みを行います。
        /// </summary>
        /// <param name="ElementId">サービスの持つID</param>
        /// <returns>new()が返った場合は失敗</returns>
        public ZenvoNor.Model.OsServiceProfile Read(Guid ElementId)
        {
            // 指定したIdでサービスを検索するクエリを取得
            SqlCommand cmd = Utility.GetCommandById(CommandCollection[QueryIndex_GetDataById], ElementId);
            // サービスを取得
            return Utility.ReadModel<ZenvoNor.Model.OsServiceProfile>(
                ModelReader.OsServiceProfile, cmd, ExtendedParameterDao);
        }
        /// <summary>
        /// サービス情報を列挙します。
        /// </summary>
        /// <returns>サービス情報を列挙する列挙子</returns>
        public IEnumerable<ZenvoNor.Model.OsServiceProfile> Enumerate()
        {
            return Utility.EnumerateModel<ZenvoNor.Model.OsServiceProfile>(
                ModelReader.OsServiceProfile, CommandCollection[QueryIndex_GetData], ExtendedParameterDao);
        }

        /// <summary>
        /// サービス情報を列挙します。
        /// </summary>
        /// <returns>サービス情報を列挙する列挙子</returns>
        internal IEnumerable<ZenvoNor.Model.OsServiceProfile> Enumerate(ZenvoNor.Model.OsCustomSetting model)
        {
            SqlCommand cmd = Utility.GetCommandById(
                CommandCollection[QueryIndex_GetDataByOsCustomSettingId], model.Identifier );
            return Utility.EnumerateModel<ZenvoNor.Model.OsServiceProfile>(
                ModelReader.OsServiceProfile, cmd, ExtendedParameterDao);
        }

        public int DeleteByServiceName(string name)
        {
            return DeleteByName(name);
        }

        public IEnumerable<Model.OsServiceProfile> EnumerateByServiceName(string name)
        {
            SqlCommand cmd = Utility.GetCommand(
                CommandCollection[QueryIndex_GetDataByName], name);

            return Utility.EnumerateModel<ZenvoNor.Model.OsServiceProfile>(
                ModelReader.OsServiceProfile, cmd, ExtendedParameterDao);
        }
    }
}
