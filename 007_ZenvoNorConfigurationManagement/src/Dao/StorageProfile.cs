/*
 * Manages storage profile records, each hanging from a ResourceAllocationBase parent row. Create
 * inserts the parent first and stores its Identifier in ResourceAllocationBaseId before inserting
 * the profile. Update rewrites the parent only when a parent row exists at
 * ResourceAllocationBaseId, then updates the profile. Delete removes the parent and deletes the
 * profile itself only when no parent was found. Reads go through the adapter's profile queries,
 * looked up by id, computer system profile, allocation base, parent id with resource type and
 * address or mount order, or by name.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.StorageProfileTableAdapters;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// ディスクプロファイル管理クラス
    /// </summary>
    public class StorageProfile : Element<ZenvoNor.Model.StorageProfile>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal StorageProfile( Transaction session ) : base( session ) { TableAdapter = session.GetAdapter<TBL_StorageProfileTableAdapter>(); }

        /// <summary>
        /// ストレージプロファイル情報レコード作成
        /// </summary>
        /// <param name="model">ストレージプロファイルModel化情報</param>
        public override void Create( ZenvoNor.Model.StorageProfile model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

            ModifyModel( delegate()
            {
                ResourceAllocationBase dao = Session.GetDao<ResourceAllocationBase>();
                //親のリソース割当テーブルを登録
                ZenvoNor.Model.ResourceAllocationBase resourceAllocationBase = new ZenvoNor.Model.ResourceAllocationBase();
                // The instance saved is the model's own ResourceAllocationBase, so the Identifier
                // read below is the one left on it by dao.Create.
                resourceAllocationBase = model.ResourceAllocationBase;
                dao.Create( resourceAllocationBase );
                // This must come before base.Create, so the profile row is written with its
                // parent's id.
                model.ResourceAllocationBaseId = resourceAllocationBase.Identifier;
            } );
            
            base.Create( model );
        }

        /// <summary>
        /// ストレージプロファイル情報レコード更新
        /// </summary>
        /// <param name="model">ストレージプロファイルModel化情報</param>
        public override void Update( ZenvoNor.Model.StorageProfile model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            ModifyModel( delegate()
            {
                ResourceAllocationBase dao = Session.GetDao<ResourceAllocationBase>();
                //親のリソース割当テーブルを更新
                ZenvoNor.Model.ResourceAllocationBase resourceAllocationBase = new ZenvoNor.Model.ResourceAllocationBase();
                resourceAllocationBase = model.ResourceAllocationBase;
                // A parent row is looked up by the stored id, and with none found the parent
                // update is skipped while the profile update below still runs.
                if ( dao.Read( model.ResourceAllocationBaseId ) != null )
                {
                    // The stored id is forced onto the parent object, so the update targets the
                    // existing row whatever Identifier the object carried.
                    resourceAllocationBase.Identifier = model.ResourceAllocationBaseId;
                    dao.Update( resourceAllocationBase );
                }
            } );
            base.Update( model );
        }

        /// <summary>
        /// ストレージプロファイル情報レコード削除
        /// </summary>
        /// <param name="model">ストレージプロファイルModel化情報</param>
        public override void Delete( ZenvoNor.Model.StorageProfile model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            ZenvoNor.Model.ResourceAllocationBase resourceAllocationBase = null;
            ModifyModel( delegate()
            {                
                ResourceAllocationBase dao = Session.GetDao<ResourceAllocationBase>();
                //親のリソース割当テーブルを削除
                resourceAllocationBase = dao.Read( model.ResourceAllocationBaseId );
                if ( resourceAllocationBase != null )
                {
                    dao.Delete( resourceAllocationBase );
                }
            } );
            //親からカスケード削除で削除されない場合
            if ( resourceAllocationBase == null )
            {
                // Runs only when no parent row was found, for example when
                // ResourceAllocationBaseId points at nothing. When a parent was deleted, the
                // profile row is left to that delete.
                base.Delete( model );
            }
        }

        /// <summary>
        /// ストレージプロファイル情報レコード取得
        /// </summary>
        /// <param name="ElementId">ストレージプロファイルID</param>
        /// <returns>ストレージプロファイルModel化情報</returns>
        public override ZenvoNor.Model.StorageProfile Read( System.Guid ElementId )
        {
            return ReadModel( delegate()
            {
                // The adapter's ReadProfile query is used instead of the base read.
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).ReadProfile( ElementId );
            } );
        }

        /// <summary>
        /// ストレージプロファイル情報レコード取得
        /// </summary>
        /// <returns>ストレージプロファイルModel化情報</returns>
        public override IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate()
        {
            return EnumerateModel( delegate()
            {
                // Same override pattern: the list comes from EnumerateProfile.
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).EnumerateProfile();
            } );
        }

        /// <summary>
        /// ストレージプロファイル情報レコード取得
        /// </summary>
        /// <param name="model">コンピュータシステムプロファイルModel化情報</param>
        /// <returns>ストレージプロファイルModel化情報</returns>
        public IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate( ZenvoNor.Model.ComputerSystemProfile model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).Enumerate( model );
            } );
        }

        /// <summary>
        /// ストレージプロファイル情報レコード取得
        /// </summary>
        /// <param name="model">リソースグループModel化情報</param>
        /// <returns>ストレージプロファイルModel化情報</returns>
        public IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate( ZenvoNor.Model.ResourceAllocationBase model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).Enumerate( model );
            } );
        }

        /// <summary>
        /// ストレージプロファイル情報レコード取得を行う
        /// SVセットアップ情報からストレージプロファイルを探します。
        /// </summary>
        /// <param name="parentId">リソースグループID</param>
        /// <param name="type">リソースタイプ</param>
        /// <param name="addr">割り当て先アドレス</param>
        /// <returns>ストレージプロファイルModel化情報</returns>
        public ZenvoNor.Model.StorageProfile Read( System.Guid parentId, ResourceType type, string addr )
        {
            return ReadModel( delegate()
            {
                // Looks up one profile by parent id, resource type and address. ReadModel handles
                // the case where nothing matches.
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).ReadProfile( parentId, type, addr );
            } );
        }
        /// <summary>
        /// ストレージプロファイル情報レコード取得を行う
        /// </summary>
        /// <param name="parentId">リソースグループID</param>
        /// <param name="type">リソースタイプ</param>
        /// <param name="number">ディスクの取り付け順</param>
        /// <returns>ストレージプロファイルModel化情報</returns>
        public IEnumerable<ZenvoNor.Model.StorageProfile> Enumerate( Guid parentId, ResourceType type, int number )
        {
            return EnumerateModel( delegate()
            {
                // The number is the disk's mount order; several profiles may come back for the
                // same parent and type.
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).Enumerate( parentId, type, number );
            } );
        }

        /// <summary>
        /// 引数で指定されたディスクプロファイル名に一致するプロファイルを全件返す
        /// </summary>
        /// <param name="name">ディスクプロファイル名</param>
        public IEnumerable<Model.StorageProfile> FindByName( string name )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), name, "name" );

                // The match is on the exact name, and every profile that shares it is returned.
                return ( TableAdapter as TBL_StorageProfileTableAdapter ).FindByName( name );
            } );
        }
    }
}
