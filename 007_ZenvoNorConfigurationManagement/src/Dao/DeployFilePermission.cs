/*
 * Stores deploy file permissions that tie a scenario image to a target at a given scenario point,
 * with a priority. Relate works within one ModifyCommand: it reads the permission for the given
 * target, point and scenario and deletes it if one is found. When a new permission is supplied,
 * Relate creates it against the scenario's first image, taking the priority from the matching
 * ScenarioRelation when there is one. The remaining members are thin adapter calls that read or
 * delete by target, by image or by key.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// OSインストールメディアサーバ情報にアクセスするための、[OSインストールメディアサーバ]クラスを定義します。
    /// </summary>
    /// <remarks>
    /// OSインストールメディアサーバ情報にアクセスするための、[OSインストールメディアサーバ]クラスを提供します。
    /// </remarks>
    public class DeployFilePermission : Element<ZenvoNor.Model.DeployFilePermission>
    {
        #region デフォルトコンストラクタ

        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        /// <param name="session">トランザクション。</param>
        internal
        DeployFilePermission( Transaction session )
            : base( session )
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters.TBL_DeployFilePermissionTableAdapter>();
            return;
        }

        #endregion

        #region OSインストールメディアサーバ情報にアクセスするDaoレイヤメソッド

        /// <summary>
        /// OSインストールメディアサーバ情報を削除します。
        /// </summary>
        //--------------------------------
        /// <param name="targetId">ターゲット ID。</param>
        public void
            DeleteByTargetId( Guid targetId )
        {
            // Removes every permission stored for the target, whatever its scenario point or
            // image.
            ModifyModel(
                new ModifyCommand(
                    () => {
                        ( ( ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters.TBL_DeployFilePermissionTableAdapter )TableAdapter ).DeleteByTargetId( targetId );
                    }
                )
            );
            return;
        }
        /// <summary>
        /// OSインストールメディアサーバ情報を削除します。
        /// </summary>
        //--------------------------------
        /// <param name="image">OSインストールメディア情報入力情報。</param>
        public void
            Delete( ZenvoNor.Model.ScenarioImage image )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), image, "image" );
            ModifyModel(
                new ModifyCommand(
                    () => {
                        ( ( ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters.TBL_DeployFilePermissionTableAdapter )TableAdapter ).Delete( image );
                    }
                )
            );
            return;
        }

        public ZenvoNor.Model.DeployFilePermission
            Read( Guid targetId, ScenarioPoint scenarioPoint, Guid scenarioId )
        {
            // Looks up the permission for one target, scenario point and scenario; Relate uses it
            // to find the record to replace.
            return ReadModel(
                new ReadCommand< ZenvoNor.Model.DeployFilePermission >(
                    () => {
                        return( (ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters.TBL_DeployFilePermissionTableAdapter)TableAdapter).Read( targetId, scenarioPoint, scenarioId );
                    }
                )
            );
        }

        public void
            Relate( Guid targetId, ScenarioPoint scenarioPoint, Guid scenarioId, ZenvoNor.Model.DeployFilePermission permission )
        {
            ModifyModel(
                new ModifyCommand(
                    () => {
                        // Any existing record for the same key is removed first, so calling Relate
                        // again with that key replaces the record rather than adding a second one.
                        ZenvoNor.Model.DeployFilePermission oldPermission = Read( targetId, scenarioPoint, scenarioId );
                        if( oldPermission != null ){
                            // あれば削除する
                            Delete( oldPermission );
                        }
                        // A null permission makes Relate a pure delete: the old record is removed
                        // and the null is logged.
                        if( permission == null ){
                            // OSインストールメディアを持たないDeployファイルの登録である
                            LogWriter.IsNull( Utility.GetMethodName(), "permission" );
                            return;
                        }
                        ScenarioImage imageDao = Session.GetDao<ScenarioImage>();
                        ScenarioRelation relalionDao = Session.GetDao<ScenarioRelation>();
                        // A Scenario model with only its identifier set is passed to
                        // imageDao.Enumerate to list the scenario's images.
                        ZenvoNor.Model.Scenario scenario = new ZenvoNor.Model.Scenario();
                        scenario.Identifier = scenarioId;
                        List<ZenvoNor.Model.ScenarioImage> imageList = new List<ZenvoNor.Model.ScenarioImage>( imageDao.Enumerate( scenario ) );
                        // If the scenario has no images, nothing is created and the old record
                        // stays deleted; otherwise the first image returned is used.
                        if( imageList.Count > 0 ){
                            permission.ScenarioImageId = imageList[0].Identifier;
                            permission.TargetId = targetId;
                            permission.ScenarioPoint = scenarioPoint;
                            // The priority defaults to 1 and is replaced by the scenario
                            // relation's priority when a relation exists for this scenario, target
                            // and point.
                            permission.Priority = 1;
                            ZenvoNor.Model.ScenarioRelation relation = relalionDao.Read( scenarioId, targetId, scenarioPoint );
                            if( relation != null ){
                                permission.Priority = relation.Priority;
                            }
                            // The caller's permission object has been modified in place before it
                            // is created.
                            Create( permission );
                        }
                    }
                )
            );
        }

        // read
        public ZenvoNor.Model.DeployFilePermission
        Read( ZenvoNor.Model.ScenarioImage image )
        {
            // Finds the permission for one scenario image; the null check runs inside the
            // delegate.
            return ReadModel(
                new ReadCommand< ZenvoNor.Model.DeployFilePermission >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), image, "image" );
                        return ( ( ZenvoNor.ConfigurationManagement.Adapter.DeployFilePermissionTableAdapters.TBL_DeployFilePermissionTableAdapter )TableAdapter ).Read( image );
                    }
                )
            );
        }


        #endregion

        #region データベースアクセス用メソッド
        #endregion
    }
}
