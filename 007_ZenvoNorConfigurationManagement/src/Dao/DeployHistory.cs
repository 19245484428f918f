using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter.DeployHistoryTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// デプロイ履歴管理クラス
    /// </summary>
    public class DeployHistory : Element<ZenvoNor.Model.DeployHistory>
    {
        internal DeployHistory( Transaction session ) : base( session ) { TableAdapter = session.GetAdapter<TBL_DeployHistoryTableAdapter>(); }

        private IEnumerable<ZenvoNor.Model.DeployHistory> Select( string where, Guid id )
        {
            SqlCommand command = Utility.CreateCommand( Session, "SELECT * FROM TBL_DeployHistory WHERE " + where + " ORDER BY DeployDate DESC" );
            command.Parameters.Add( "@Id", SqlDbType.UniqueIdentifier ).Value = id;
            return new List<ZenvoNor.Model.DeployHistory>( Utility.EnumerateModel<ZenvoNor.Model.DeployHistory>( Adapter.ModelReader.DeployHistory, command, ExtendedParameterFlag ? Session.GetDao<ExtendedParameter>() : null ) );
        }

        /// <summary>
        /// マシンの全てのデプロイ履歴を列挙します。
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DeployHistory> EnumerateAll( ZenvoNor.Model.Machine model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                return Select( "(MachineId = @Id)", model.Identifier );
            } );
        }

        /// <summary>
        /// マシンの現在の版 (最新の CurrentNumber) 以降のデプロイ履歴を列挙します。
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DeployHistory> Enumerate( ZenvoNor.Model.Machine model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                return Select( "(MachineId = @Id) AND (CurrentNumber = (SELECT MAX(h.CurrentNumber) FROM TBL_DeployHistory AS h WHERE (h.MachineId = @Id)))", model.Identifier );
            } );
        }

        /// <summary>
        /// マシンの現在の版番号を返します。履歴がなければ 0 です。
        /// </summary>
        public int GetCurrentVersion( ZenvoNor.Model.Machine model )
        {
            return GetType( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                SqlCommand command = Utility.CreateCommand( Session, "SELECT MAX(CurrentNumber) FROM TBL_DeployHistory WHERE (MachineId = @Id)" );
                command.Parameters.Add( "@Id", SqlDbType.UniqueIdentifier ).Value = model.Identifier;
                using ( command )
                {
                    object value = command.ExecuteScalar();
                    return ( value == null || value is DBNull ) ? 0 : Convert.ToInt32( value );
                }
            } );
        }

        /// <summary>
        /// 全マシンの、現在の版 (最新の CurrentNumber) より古いデプロイ履歴を削除します。
        /// </summary>
        public void DeleteOld()
        {
            ModifyModel(delegate
            {
                using (SqlCommand command = Utility.CreateCommand(Session, "DELETE FROM TBL_DeployHistory WHERE CurrentNumber < (SELECT MAX(h.CurrentNumber) FROM TBL_DeployHistory AS h WHERE (h.MachineId = TBL_DeployHistory.MachineId))"))
                {
                    command.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// 指定したマシンの、現在の版より古いデプロイ履歴を削除します。
        /// </summary>
        public void DeleteOld( IEnumerable<Guid> machineIds )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), machineIds, "machineIds" );
            ModifyModel(delegate
            {
                foreach (Guid machineId in machineIds)
                {
                    using (SqlCommand command = Utility.CreateCommand(Session, "DELETE FROM TBL_DeployHistory WHERE (MachineId = @Id) AND CurrentNumber < (SELECT MAX(h.CurrentNumber) FROM TBL_DeployHistory AS h WHERE (h.MachineId = @Id))"))
                    {
                        command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = machineId;
                        command.ExecuteNonQuery();
                    }
                }
            });
        }
    }
}
