/*
 * Manages storage pool records and keeps the owning disk array in step with the pool's hardware
 * status. Create, Update and Delete default a NotSet status to Normal, except Delete, and save the
 * pool row. Where the pool's status and the array's SummaryStatus disagree, they then re-save the
 * array through the DiskArray DAO. The read side lists pools by managed status, disk array, pool
 * id, volume or id list, and offers variants that copy each pool's tag onto the model through
 * Utility.AppendTagToModelList.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.StoragePoolTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// ストレージプール管理クラス
    /// </summary>
    public class StoragePool : Element<ZenvoNor.Model.StoragePool>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal StoragePool( Transaction session ) : base( session ) { TableAdapter = session.GetAdapter<TBL_StoragePoolTableAdapter>(); }

        /// <summary>
        /// ストレージプール情報Create
        /// </summary>
        /// <param name="model">ストレージプール情報</param>
        public override void Create( ZenvoNor.Model.StoragePool model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            // NotSet is never stored; it becomes Normal before the insert, so the check below only
            // sees Normal or a real fault state.
            if ( model.HardwareStatus == HardwareStatus.NotSet ) model.HardwareStatus = HardwareStatus.Normal;
            base.Create( model );

            // A new Normal pool cannot change the array, so the array step is skipped for it.
            if ( model.HardwareStatus != HardwareStatus.Normal )
            {
                ModifyModel( delegate()
                {
                    DiskArray dao = Session.GetDao<DiskArray>();
                    Model.DiskArray array = dao.Read( model );
                    // The array is re-saved only while its SummaryStatus is Normal. For example,
                    // adding a pool with a fault state to a Normal array updates the array, but
                    // adding one to an array already in Failure does nothing.
                    if ( array != null && array.SummaryStatus == SummaryStatus.Normal )
                    {
                        dao.Update( array );
                    }
                } );
            }
        }

        /// <summary>
        /// ストレージプール情報Update
        /// </summary>
        /// <param name="model">ストレージプール情報</param>
        public override void Update( ZenvoNor.Model.StoragePool model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            if ( model.HardwareStatus == HardwareStatus.NotSet ) model.HardwareStatus = HardwareStatus.Normal;
            // The pool is saved through UpdateWithExtendedParameterFlag instead of base.Update.
            UpdateWithExtendedParameterFlag( model );

            ModifyModel( delegate()
            {
                DiskArray dao = Session.GetDao<DiskArray>();
                Model.DiskArray array = dao.Read( model );

                if ( array != null )
                {
                    // Since && binds tighter than ||, this reads as (array Failure and pool
                    // Normal) or (array Normal and pool not Normal). For example, array Normal
                    // with pool Failure updates the array, array Failure with pool Normal updates
                    // it, and array Normal with pool Normal leaves it alone.
                    if ( array.SummaryStatus == SummaryStatus.Failure && model.HardwareStatus == HardwareStatus.Normal ||
                         array.SummaryStatus == SummaryStatus.Normal && model.HardwareStatus != HardwareStatus.Normal )
                    {
                        dao.Update( array );
                    }
                }
            } );
        }

        /// <summary>
        /// ストレージプール情報Delete
        /// </summary>
        /// <param name="model">ストレージプール情報</param>
        public override void Delete( ZenvoNor.Model.StoragePool model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            ModifyModel( delegate()
            {
                // Before the pool row goes, StoragePoolId in TBL_DiskVolume is moved from this
                // pool's Identifier to Guid.Empty.
                Utility.UpdateReferenceId( Session, "TBL_DiskVolume", "StoragePoolId", model.Identifier, Guid.Empty );
            } );
            base.Delete( model );

            // The status is the one on the passed model; unlike Create and Update, NotSet is not
            // turned into Normal here.
            if ( model.HardwareStatus != HardwareStatus.Normal )
            {
                ModifyModel( delegate()
                {
                    DiskArray dao = Session.GetDao<DiskArray>();
                    Model.DiskArray array = dao.Read( model );
                    // Removing a pool that is not Normal re-saves the array only when the array
                    // shows Failure.
                    if ( array != null && array.SummaryStatus == SummaryStatus.Failure )
                    {
                        dao.Update( array );
                    }
                } );
            }
        }

        /// <summary>
        /// ストレージプール情報一覧返却
        /// </summary>
        public IEnumerable<ZenvoNor.Model.StoragePool> Enumerate( ManagedStatus managedStatus )
        {
            return EnumerateModel( delegate()
            {
                return ( TableAdapter as TBL_StoragePoolTableAdapter ).Enumerate( managedStatus );
            } );
        }

        /// <summary>
        /// ディスクアレイ配下のストレージプール情報を一覧で返す
        /// </summary>
        /// <param name="model">ディスクアレイ</param>
        /// <returns>ストレージプール情報</returns>
        public IEnumerable<ZenvoNor.Model.StoragePool> Enumerate( ZenvoNor.Model.DiskArray model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

                return ( TableAdapter as TBL_StoragePoolTableAdapter ).Enumerate( model );
            } );
        }

        /// <summary>
        /// ディスクアレイ配下の指定したプールIDのストレージプール情報を返す
        /// </summary>
        /// <param name="model">ディスクアレイ</param>
        /// <param name="poolId">プールID</param>
        /// <returns>ストレージプール情報</returns>
        public IEnumerable<ZenvoNor.Model.StoragePool> Enumerate( ZenvoNor.Model.DiskArray model, string poolId ) {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                Utility.ThrowNullException( Utility.GetMethodName(), poolId, "poolId" );

                return ( TableAdapter as TBL_StoragePoolTableAdapter ).Enumerate( model, poolId );
            });
        }

        /// <summary>
        /// ボリューム情報のレコードをキーで指定して返却
        /// </summary>
        public Model.StoragePool ReadByDiskVolumeId( Guid diskVolumeId )
        {
            return ReadModel( delegate()
            {
                return ( TableAdapter as TBL_StoragePoolTableAdapter ).ReadByDiskVolumeId( diskVolumeId );
            } );
        }

        /// <summary>
        /// ストレージプール情報をTag情報付きで一覧返却
        /// </summary>
        public IEnumerable<ZenvoNor.Model.StoragePool> EnumerateWithTag()
        {
            return EnumerateModel( delegate()
            {
                // Only pools whose status is ManagedStatus.Managed are listed before tags are
                // attached.
                IEnumerable<ZenvoNor.Model.StoragePool> models = AppendTagToModelList( Enumerate( ManagedStatus.Managed ) );
                return models;
            } );
        }

        /// <summary>
        /// ディスクアレイ配下のストレージプール情報をTag情報付きで一覧返却
        /// </summary>
        public IEnumerable<ZenvoNor.Model.StoragePool> EnumerateWithTag( ZenvoNor.Model.DiskArray model )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

                // The disk array overload is used, so the managed status filter of the overload
                // above is not applied here.
                IEnumerable<ZenvoNor.Model.StoragePool> models = AppendTagToModelList( Enumerate( model ) );
                return models;
            } );
        }

        /// <summary>
        /// ストレージプール情報に存在するTag情報を設定する
        /// </summary>
        public IEnumerable<ZenvoNor.Model.StoragePool> AppendTagToModelList( IEnumerable<ZenvoNor.Model.StoragePool> poolList )
        {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), poolList, "poolList" );

                // Utility supplies each pool together with its tag text, and the callback stores
                // that text in Tag.
                return Utility.AppendTagToModelList<ZenvoNor.Model.StoragePool>( Session, poolList, delegate( ZenvoNor.Model.StoragePool model, string tag ) 
                {
                    model.Tag = tag;
                } );
            } );
        }

        /// <summary>
        /// ストレージプール情報に存在するTagを一覧で返す
        /// </summary>
        public List<string> EnumerateTag()
        {
            // The adapter is called directly, not through EnumerateModel, and its result is copied
            // into a new list.
            return new List<string>( ( TableAdapter as TBL_StoragePoolTableAdapter ).EnumerateTag() );
        }

        /// <summary>
        /// ディスクアレイ内のストレージプール情報に存在するTagを一覧で返す
        /// </summary>
        public List<string> EnumerateTag( ZenvoNor.Model.DiskArray array )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), array, "array" );
            // Same direct adapter call as above, narrowed to tags found on pools of the given
            // array.
            return new List<string>( ( TableAdapter as TBL_StoragePoolTableAdapter ).EnumerateTag( array ) );
        }

        /// <summary>
        /// StoragePoolのレコードをIDの一覧で指定して返却
        /// </summary>
        public IEnumerable<ZenvoNor.Model.StoragePool> Enumerate( IEnumerable<Guid> ids )
        {
            return EnumerateModel( delegate()
            {
                // The id list goes to the adapter unchecked; no null check is made on ids.
                return ( TableAdapter as TBL_StoragePoolTableAdapter ).Enumerate( ids );
            } );
        }
    }
}
