using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.ConfigurationManagement.Adapter.ScenarioImageTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// シナリオイメージ管理クラス
    /// </summary>
    public class ScenarioImage : Element<ZenvoNor.Model.ScenarioImage>
    {
        internal ScenarioImage( Transaction session ) : base( session ) { TableAdapter = session.GetAdapter<TBL_ScenarioImageTableAdapter>(); }

        /// <summary>
        /// 更新処理 (updatePassword が false のときマスタマシンのパスワードは更新しません)。
        /// </summary>
        public void Update( ZenvoNor.Model.ScenarioImage model, bool updatePassword )
        {
            UpdateAcceptPassword( model, updatePassword );
        }

        /// <summary>
        /// シナリオのイメージを列挙します。
        /// </summary>
        public IEnumerable<ZenvoNor.Model.ScenarioImage> Enumerate( ZenvoNor.Model.Scenario model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                SqlCommand command = Utility.CreateCommand( Session, "SELECT * FROM TBL_ScenarioImage WHERE (ScenarioId = @ScenarioId)" );
                command.Parameters.Add( "@ScenarioId", SqlDbType.UniqueIdentifier ).Value = model.Identifier;
                return new List<ZenvoNor.Model.ScenarioImage>( Utility.EnumerateModel<ZenvoNor.Model.ScenarioImage>( Adapter.ModelReader.ScenarioImage, command, ExtendedParameterFlag ? Session.GetDao<ExtendedParameter>() : null ) );
            } );
        }

        /// <summary>
        /// ベースイメージからカスタマイズしたイメージ (スナップショットから複製したイメージ) かどうかを返します。
        /// 022 CreateMasterReplicaUnit records the snapshot an image is copied from as its SnapshotName
        /// (048 shows it as the image's SourceSnapshot); an image stored with one is such a copy.
        /// </summary>
        public bool IsCustomizedImage( ZenvoNor.Model.ScenarioImage model )
        {
            return GetType( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                SqlCommand command = Utility.CreateCommand( Session, "SELECT COUNT(*) FROM TBL_ScenarioImage WHERE (Identifier = @Identifier) AND (SnapshotName IS NOT NULL) AND (SnapshotName <> '')" );
                command.Parameters.Add( "@Identifier", SqlDbType.UniqueIdentifier ).Value = model.Identifier;
                using ( command )
                {
                    return Convert.ToInt32( command.ExecuteScalar() ) > 0;
                }
            } );
        }

        /// <summary>
        /// マシンに紐づくシナリオイメージを列挙します (036 VM builders: a replica VM's images,
        /// through TBL_ScenarioImageRelation).
        /// </summary>
        public IEnumerable<ZenvoNor.Model.ScenarioImage> Enumerate( ZenvoNor.Model.Machine model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                SqlCommand command = Utility.CreateCommand( Session, "SELECT si.* FROM TBL_ScenarioImage AS si INNER JOIN TBL_ScenarioImageRelation AS r ON r.ScenarioImageId = si.Identifier WHERE (r.MachineId = @MachineId)" );
                command.Parameters.Add( "@MachineId", SqlDbType.UniqueIdentifier ).Value = model.Identifier;
                return new List<ZenvoNor.Model.ScenarioImage>( Utility.EnumerateModel<ZenvoNor.Model.ScenarioImage>( Adapter.ModelReader.ScenarioImage, command, ExtendedParameterFlag ? Session.GetDao<ExtendedParameter>() : null ) );
            } );
        }

        /// <summary>
        /// マシンにフェーズで適用済みのシナリオイメージを列挙します (008 ScenarioImage.EnumerateInstalled:
        /// the images deployed to the machine at that point, through TBL_DeployImageRelation).
        /// </summary>
        public IEnumerable<ZenvoNor.Model.ScenarioImage> EnumerateInstalled( ZenvoNor.Model.Machine model, ScenarioPoint point )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                SqlCommand command = Utility.CreateCommand( Session, "SELECT DISTINCT si.* FROM TBL_ScenarioImage AS si INNER JOIN TBL_DeployImageRelation AS dir ON dir.ScenarioImageId = si.Identifier WHERE (dir.TargetId = @TargetId) AND (dir.ScenarioPoint = @ScenarioPoint)" );
                command.Parameters.Add( "@TargetId", SqlDbType.UniqueIdentifier ).Value = model.Identifier;
                command.Parameters.Add( "@ScenarioPoint", SqlDbType.Int ).Value = (int)point;
                return new List<ZenvoNor.Model.ScenarioImage>( Utility.EnumerateModel<ZenvoNor.Model.ScenarioImage>( Adapter.ModelReader.ScenarioImage, command, ExtendedParameterFlag ? Session.GetDao<ExtendedParameter>() : null ) );
            } );
        }
    }
}
