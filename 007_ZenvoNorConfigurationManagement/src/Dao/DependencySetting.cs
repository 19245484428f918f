/*
 * Provides data access for dependency settings and extends delete. The matching server dependency
 * records are removed through the ServerDependency data access object, inside ModifyModel, before
 * the base class deletes the setting itself.
 */
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 依存関係設定情報にアクセスするための、<c>依存関係設定情報</c>クラスを定義します。
    /// </summary>
    /// <remarks>
    /// 依存関係設定情報にアクセスするための、<c>依存関係設定情報</c>クラスを提供します。
    /// </remarks>
    public class DependencySetting : Element<ZenvoNor.Model.DependencySetting>
    {
        #region デフォルトコンストラクタ

        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        /// <param name="session">トランザクション。</param>
        internal
        DependencySetting( Transaction session )
            : base( session )
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.DependencySettingTableAdapters.TBL_DependencySettingTableAdapter>();
            return;
        }

        #endregion

        #region 依存関係設定情報にアクセスするDaoレイヤメソッド

        /// <summary>
        /// 依存関係を削除します。
        /// </summary>
        /// <remarks>
        /// 依存関係を削除します。
        /// </remarks>
        //--------------------------------
        /// <param name="model">サーバ定義入力情報。</param>
        public override void
        Delete( ZenvoNor.Model.DependencySetting model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            ModifyModel(
                new ModifyCommand(
                    () => {
                        // The same model is passed to ServerDependency.Delete, and the dependency
                        // rows are removed before base.Delete runs.
                        ServerDependency dao = Session.GetDao<ServerDependency>();
                        dao.Delete( model );
                    }
                )
            );
            base.Delete( model );
            return;
        }

        #endregion
    } 
} 
