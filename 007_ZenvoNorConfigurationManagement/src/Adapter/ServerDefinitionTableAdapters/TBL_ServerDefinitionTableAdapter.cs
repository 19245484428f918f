using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.ServerDefinitionTableAdapters
{
	partial class TBL_ServerDefinitionTableAdapter : ElementTableAdapterBase<ServerDefinition>, IElementTableAdapter<ServerDefinition>, ITableAdapter<ServerDefinition>
	{
		#region Construction & Dispose

		/// <summary>
		/// セッションを指定してアダプタを作成します。
		/// </summary>
		/// <param name="session">使用するセッション。</param>
		internal TBL_ServerDefinitionTableAdapter(Transaction session)
			: this()
		{
			m_Session = session;
			m_SortKey = "HostName";
			SetSessionToCommand(session, this.Adapter, CommandCollection);
			m_TableName = this.Adapter.TableMappings[0].DataSetTable;
		}

		/// <summary>
		/// 使用しているリソースを解放します。
		/// </summary>
		/// <param name="disposing">マネージリソースを解放する場合はtrue。</param>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				DisposeTableAdapter(this.Adapter, Connection, CommandCollection);
				base.Dispose(disposing);
				disposed = true;
			}
		}

		#endregion
		#region Query

		/// <summary>
		/// 元の値を指定して行を更新します。
		/// </summary>
		/// <returns>影響を受けた行の数。</returns>
		[DebuggerNonUserCode]
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Update, true)]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public virtual int Update(Guid? OwnerGroupId, Guid? RunningGroupId, Guid? DedicatedGroupId, Guid? MachineId, string HostName, int OperatingSystem, string ProductKey, bool UsedFlag, string Account, string Password, int? Priority, string TimezoneCustomCode, string Description, int? RequestType, int? PendingRequestType, int? RequestStatus, int? PendingRequestStatus, bool? AutoAssignFlag, int? OptimizedPlacementFlag, string ThreadId, DateTime? LastUpdateDate,
			Guid Original_Identifier, Guid? Original_OwnerGroupId, Guid? Original_RunningGroupId, Guid? Original_DedicatedGroupId, Guid? Original_MachineId, int Original_OperatingSystem, bool Original_UsedFlag, int? Original_Priority, int? Original_RequestType, int? Original_PendingRequestType, int? Original_RequestStatus, int? Original_PendingRequestStatus, bool? Original_AutoAssignFlag, int? Original_OptimizedPlacementFlag, DateTime? Original_LastUpdateDate)
		{
			return Update(Original_Identifier, OwnerGroupId, RunningGroupId, DedicatedGroupId, MachineId, HostName, OperatingSystem, ProductKey, UsedFlag, Account, Password, Priority, TimezoneCustomCode, Description, RequestType, PendingRequestType, RequestStatus, PendingRequestStatus, AutoAssignFlag, OptimizedPlacementFlag, ThreadId, LastUpdateDate,
				Original_Identifier, Original_OwnerGroupId, Original_RunningGroupId, Original_DedicatedGroupId, Original_MachineId, Original_OperatingSystem, Original_UsedFlag, Original_Priority, Original_RequestType, Original_PendingRequestType, Original_RequestStatus, Original_PendingRequestStatus, Original_AutoAssignFlag, Original_OptimizedPlacementFlag, Original_LastUpdateDate);
		}

		/// <summary>
		/// 指定IDの行を削除します。
		/// </summary>
		/// <param name="Identifier">削除する行のID。</param>
		/// <returns>影響を受けた行の数。</returns>
		[HelpKeyword("vs.data.TableAdapter")]
		[DataObjectMethod(DataObjectMethodType.Delete, false)]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		[DebuggerNonUserCode]
		public virtual int DeleteById(Guid Identifier)
		{
			SqlCommand command = CommandCollection[1];
			command.Parameters[0].Value = Identifier;

			ConnectionState previousState = command.Connection.State;
			if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
		/// 行を挿入し、作成した行のIDを返します。
		/// </summary>
		/// <returns>作成した行のID。取得できなかった場合はnull。</returns>
		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		public virtual object InsertAndGetId(Guid? OwnerGroupId, Guid? RunningGroupId, Guid? DedicatedGroupId, Guid? MachineId, string HostName, int OperatingSystem, string ProductKey, bool UsedFlag, string Account, string Password, int? Priority, string TimezoneCustomCode, string Description, int? RequestType, int? PendingRequestType, int? RequestStatus, int? PendingRequestStatus, bool? AutoAssignFlag, int? OptimizedPlacementFlag, string ThreadId, DateTime? LastUpdateDate)
		{
			SqlCommand command = CommandCollection[QueryIndex_InsertAndGetId];
			command.Parameters[0].Value = (object)OwnerGroupId ?? DBNull.Value;
			command.Parameters[1].Value = (object)RunningGroupId ?? DBNull.Value;
			command.Parameters[2].Value = (object)DedicatedGroupId ?? DBNull.Value;
			command.Parameters[3].Value = (object)MachineId ?? DBNull.Value;
			command.Parameters[4].Value = (object)HostName ?? DBNull.Value;
			command.Parameters[5].Value = OperatingSystem;
			command.Parameters[6].Value = (object)ProductKey ?? DBNull.Value;
			command.Parameters[7].Value = UsedFlag;
			command.Parameters[8].Value = (object)Account ?? DBNull.Value;
			command.Parameters[9].Value = (object)Password ?? DBNull.Value;
			command.Parameters[10].Value = (object)Priority ?? DBNull.Value;
			command.Parameters[11].Value = (object)TimezoneCustomCode ?? DBNull.Value;
			command.Parameters[12].Value = (object)Description ?? DBNull.Value;
			command.Parameters[13].Value = (object)RequestType ?? DBNull.Value;
			command.Parameters[14].Value = (object)PendingRequestType ?? DBNull.Value;
			command.Parameters[15].Value = (object)RequestStatus ?? DBNull.Value;
			command.Parameters[16].Value = (object)PendingRequestStatus ?? DBNull.Value;
			command.Parameters[17].Value = (object)AutoAssignFlag ?? DBNull.Value;
			command.Parameters[18].Value = (object)OptimizedPlacementFlag ?? DBNull.Value;
			command.Parameters[19].Value = (object)ThreadId ?? DBNull.Value;
			command.Parameters[20].Value = (object)LastUpdateDate ?? DBNull.Value;

			ConnectionState previousState = command.Connection.State;
			if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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

		/// <summary>
		/// 指定IDの行を更新します。
		/// </summary>
		/// <returns>影響を受けた行の数。</returns>
		[DataObjectMethod(DataObjectMethodType.Update, false)]
		[DebuggerNonUserCode]
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		public virtual int UpdateById(Guid Identifier, Guid? OwnerGroupId, Guid? RunningGroupId, Guid? DedicatedGroupId, Guid? MachineId, string HostName, int OperatingSystem, string ProductKey, bool UsedFlag, string Account, string Password, int? Priority, string TimezoneCustomCode, string Description, int? RequestType, int? PendingRequestType, int? RequestStatus, int? PendingRequestStatus, bool? AutoAssignFlag, int? OptimizedPlacementFlag, string ThreadId, DateTime? LastUpdateDate)
		{
			SqlCommand command = CommandCollection[QueryIndex_UpdateById];
			command.Parameters[0].Value = Identifier;
			command.Parameters[1].Value = (object)OwnerGroupId ?? DBNull.Value;
			command.Parameters[2].Value = (object)RunningGroupId ?? DBNull.Value;
			command.Parameters[3].Value = (object)DedicatedGroupId ?? DBNull.Value;
			command.Parameters[4].Value = (object)MachineId ?? DBNull.Value;
			command.Parameters[5].Value = (object)HostName ?? DBNull.Value;
			command.Parameters[6].Value = OperatingSystem;
			command.Parameters[7].Value = (object)ProductKey ?? DBNull.Value;
			command.Parameters[8].Value = UsedFlag;
			command.Parameters[9].Value = (object)Account ?? DBNull.Value;
			command.Parameters[10].Value = (object)Password ?? DBNull.Value;
			command.Parameters[11].Value = (object)Priority ?? DBNull.Value;
			command.Parameters[12].Value = (object)TimezoneCustomCode ?? DBNull.Value;
			command.Parameters[13].Value = (object)Description ?? DBNull.Value;
			command.Parameters[14].Value = (object)RequestType ?? DBNull.Value;
			command.Parameters[15].Value = (object)PendingRequestType ?? DBNull.Value;
			command.Parameters[16].Value = (object)RequestStatus ?? DBNull.Value;
			command.Parameters[17].Value = (object)PendingRequestStatus ?? DBNull.Value;
			command.Parameters[18].Value = (object)AutoAssignFlag ?? DBNull.Value;
			command.Parameters[19].Value = (object)OptimizedPlacementFlag ?? DBNull.Value;
			command.Parameters[20].Value = (object)ThreadId ?? DBNull.Value;
			command.Parameters[21].Value = (object)LastUpdateDate ?? DBNull.Value;

			ConnectionState previousState = command.Connection.State;
			if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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
		/// 指定IDの行のパスワード以外を更新します。
		/// </summary>
		/// <returns>影響を受けた行の数。</returns>
		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		[HelpKeyword("vs.data.TableAdapter")]
		[DebuggerNonUserCode]
		[DataObjectMethod(DataObjectMethodType.Update, false)]
		public virtual int UpdateByIdWithoutPassword(Guid? OwnerGroupId, Guid? RunningGroupId, Guid? DedicatedGroupId, Guid? MachineId, string HostName, int OperatingSystem, string ProductKey, bool UsedFlag, string Account, int? Priority, string TimezoneCustomCode, string Description, int? RequestType, int? PendingRequestType, int? RequestStatus, int? PendingRequestStatus, bool? AutoAssignFlag, int? OptimizedPlacementFlag, string ThreadId, DateTime? LastUpdateDate, Guid Identifier)
		{
			SqlCommand command = CommandCollection[QueryIndex_UpdateByIdWithoutPassword];
			command.Parameters[0].Value = (object)OwnerGroupId ?? DBNull.Value;
			command.Parameters[1].Value = (object)RunningGroupId ?? DBNull.Value;
			command.Parameters[2].Value = (object)DedicatedGroupId ?? DBNull.Value;
			command.Parameters[3].Value = (object)MachineId ?? DBNull.Value;
			command.Parameters[4].Value = (object)HostName ?? DBNull.Value;
			command.Parameters[5].Value = OperatingSystem;
			command.Parameters[6].Value = (object)ProductKey ?? DBNull.Value;
			command.Parameters[7].Value = UsedFlag;
			command.Parameters[8].Value = (object)Account ?? DBNull.Value;
			command.Parameters[9].Value = (object)Priority ?? DBNull.Value;
			command.Parameters[10].Value = (object)TimezoneCustomCode ?? DBNull.Value;
			command.Parameters[11].Value = (object)Description ?? DBNull.Value;
			command.Parameters[12].Value = (object)RequestType ?? DBNull.Value;
			command.Parameters[13].Value = (object)PendingRequestType ?? DBNull.Value;
			command.Parameters[14].Value = (object)RequestStatus ?? DBNull.Value;
			command.Parameters[15].Value = (object)PendingRequestStatus ?? DBNull.Value;
			command.Parameters[16].Value = (object)AutoAssignFlag ?? DBNull.Value;
			command.Parameters[17].Value = (object)OptimizedPlacementFlag ?? DBNull.Value;
			command.Parameters[18].Value = (object)ThreadId ?? DBNull.Value;
			command.Parameters[19].Value = (object)LastUpdateDate ?? DBNull.Value;
			command.Parameters[20].Value = Identifier;

			ConnectionState previousState = command.Connection.State;
			if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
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

		#endregion
		#region CRUD& Enumerate

		/// <summary>
		/// エレメントを作成します。
		/// <para>作成した行のIDは、引数のモデルに設定されます。</para>
		/// </summary>
		/// <param name="model">作成するモデル。</param>
		/// <returns>影響を受けた行の数。</returns>
		public int Create(ServerDefinition model)
		{
			model.Identifier = (Guid)InsertAndGetId(model.OwnerGroupId, model.RunningGroupId, model.DedicatedGroupId, model.MachineId,
				model.HostName, (int)model.OperatingSystem, model.ProductKey, model.UsedFlag, model.Account, model.Password, model.Priority, model.TimezoneCustomCode,
				model.Description, (int)model.RequestType, (int)model.PendingRequestType, (int)model.RequestStatus, (int)model.PendingRequestStatus, model.AutoAssignFlag,(int)model.OptimizedPlacementFlag, Utility.GetThreadID(), DateTime.Now
			);
			return 1;
		}

		/// <summary>
		/// データベースのエレメントを更新します。
		/// </summary>
		/// <param name="model">更新するモデルの状態。</param>
		/// <returns>影響を受けた行の数。</returns>
		public int Update(ServerDefinition model)
		{
			int retval = UpdateById(model.Identifier, model.OwnerGroupId, model.RunningGroupId, model.DedicatedGroupId, model.MachineId,
				model.HostName, (int)model.OperatingSystem, model.ProductKey, model.UsedFlag, model.Account, model.Password, model.Priority, model.TimezoneCustomCode,
				model.Description, (int)model.RequestType, (int)model.PendingRequestType, (int)model.RequestStatus, (int)model.PendingRequestStatus, model.AutoAssignFlag, (int)model.OptimizedPlacementFlag, Utility.GetThreadID(), DateTime.Now);
			return retval;
		}

		/// <summary>
		/// データベースのエレメントのパスワード以外を更新します。
		/// </summary>
		/// <param name="model">更新するモデルの状態。</param>
		/// <returns>影響を受けた行の数。</returns>
		public int UpdateWithoutPassword(ServerDefinition model)
		{
			int retval = UpdateByIdWithoutPassword(model.OwnerGroupId, model.RunningGroupId, model.DedicatedGroupId, model.MachineId,
				model.HostName, (int)model.OperatingSystem, model.ProductKey, model.UsedFlag, model.Account, model.Priority, model.TimezoneCustomCode,
				model.Description, (int)model.RequestType, (int)model.PendingRequestType, (int)model.RequestStatus, (int)model.PendingRequestStatus, model.AutoAssignFlag, (int)model.OptimizedPlacementFlag, Utility.GetThreadID(), DateTime.Now
				, model.Identifier);
			return retval;
		}

		/// <summary>
		/// データベースの指定IDのエレメントを削除します。
		/// </summary>
		/// <param name="model">削除するエレメント。</param>
		/// <returns>影響を受けた行の数。</returns>
		public int Delete(ServerDefinition model)
		{
			return DeleteById(model.Identifier);
		}

		/// <summary>
		/// エレメントの情報を取得します。
		/// <para>指定したIDを持つエレメントが見つからなかった場合はnullを返します。</para>
		/// </summary>
		/// <param name="ElementId">取得するエレメントのID。</param>
		/// <returns>エレメントの情報。</returns>
		public ServerDefinition Read(Guid ElementId)
		{
			// 既に生成しているCommandを取得
			SqlCommand cmd = Utility.GetCommandById(this.CommandCollection[6], ElementId);
			return Utility.ReadModel<ServerDefinition>(ModelReader.ServerDefinition, cmd, ExtendedParameterDao);
		}

		/// <summary>
		/// データベースの全てのエレメントを取得します。
		/// </summary>
		/// <returns>エレメントの情報の列挙。</returns>
		public IEnumerable<ServerDefinition> Enumerate()
		{
			// 既に生成しているCommandを取得
			return Utility.EnumerateModel<ServerDefinition>(ModelReader.ServerDefinition, CommandCollection[0], ExtendedParameterDao);
		}

		#endregion
		#region Child

		/// <summary>
		/// データベースの指定のサーバグループに属すエレメントを取得します。
		/// </summary>
		/// <returns>エレメントの情報の列挙。</returns>
		internal IEnumerable<ServerDefinition> Enumerate(ServerGroup model)
		{
			// 既に生成しているCommandを取得
			SqlCommand cmd = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByServerGroupId], model.Identifier);
			return Utility.EnumerateModel<ServerDefinition>(ModelReader.ServerDefinition, cmd, ExtendedParameterDao);
		}

		/// <summary>
		/// 指定のサーバグループに属すエレメントを取得します。
		/// </summary>
		/// <returns>エレメントの情報。</returns>
		internal IEnumerable<ServerDefinition> EnumerateUnused(ServerGroup model)
		{
			// 既に生成しているCommandを取得
			SqlCommand cmd = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByUnusedServerGroupId], model.Identifier);
			return Utility.EnumerateModel<ServerDefinition>(ModelReader.ServerDefinition, cmd, ExtendedParameterDao);
		}

		#endregion
		#region Parent

		/// <summary>
		/// リソースの情報を取得します。
		/// <para>指定したIDを持つリソースが見つからなかった場合はnullを返します。</para>
		/// </summary>
		/// <param name="model">取得するリソースのマシン。</param>
		/// <returns>リソースの情報。</returns>
		internal ServerDefinition Read(Machine model)
		{
			//　物理マシン取得
			SqlCommand cmd = Utility.GetCommandById(this.CommandCollection[9], model.Identifier);
			ServerDefinition serverDef = Utility.ReadModel<ServerDefinition>(ModelReader.ServerDefinition, cmd, ExtendedParameterDao);
			if (serverDef != null)
			{
				return serverDef;
			}

			// 論理マシン取得
			cmd = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByPhysicalAndLogicalMachineId], model.Identifier);
			return Utility.ReadModel<ServerDefinition>(ModelReader.ServerDefinition, cmd, ExtendedParameterDao);
		}
		#endregion
		#region Scenario

		/// <summary>
		/// 指定のシナリオに関連するエレメントを取得します。
		/// </summary>
		/// <param name="model">シナリオ。</param>
		/// <param name="scenarioPoint">シナリオの設定箇所。</param>
		/// <returns>エレメントの情報の列挙。</returns>
		internal IEnumerable<ServerDefinition> Enumerate(Scenario model, ScenarioPoint scenarioPoint)
		{
			// 既に生成しているCommandを取得
			SqlCommand cmd = Utility.GetCommandById(this.CommandCollection[QueryIndex_GetDataByScenarioId], model.Identifier, scenarioPoint);
			return Utility.EnumerateModel<ServerDefinition>(ModelReader.ServerDefinition, cmd, ExtendedParameterDao);
		}

		#endregion
	}
}
