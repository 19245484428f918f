/*
 * Provides data access for datastore files and manages their links to disk partitions through
 * DiskPartitionRelation records. Connect and Disconnect build one relation per file from the
 * partition's identifier and the file's identifier, and they create or delete that relation inside
 * ModifyModel. Delete removes a file's relations before the base class deletes the file itself.
 * Queries cast the inherited TableAdapter, which the constructor sets, to the datastore file
 * adapter, and they list files either by partition or by file type.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// データストアファイル情報にアクセスするための、[データストアファイル]クラスを定義します。
    /// </summary>
    /// <remarks>
    /// データストアファイル情報にアクセスするための、[データストアファイル]クラスを提供します。
    /// </remarks>
    public class DatastoreFile : Element<ZenvoNor.Model.DatastoreFile>
    {
        #region デフォルトコンストラクタ

        /// <summary>
        /// クラスを初期化します。
        /// </summary>
        /// <param name="session">トランザクション。</param>
        internal
        DatastoreFile( Transaction session )
            : base( session )
        {
            // The adapter is taken from the session, and every query below casts this field to the
            // concrete adapter type.
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.DatastoreFileTableAdapters.TBL_DatastoreFileTableAdapter>();
            // ExtendedParameterFlag is enabled here, while the other constructors in this group
            // leave it at its default.
            ExtendedParameterFlag = true;
        }

        #endregion

        /// <summary>
        /// データストアファイル情報を削除します。
        /// </summary>
        /// <remarks>
        /// 登録されているデータベースからデータストアファイル情報を削除します。
        /// </remarks>
        //--------------------------------
        /// <param name="model">データストアファイル情報入力情報。</param>
        //--------------------------------
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> が指定されていません。(<c>DatastoreFile.Delete</c>:Model.DatastoreFile.Delete)</exception>
        //--------------------------------
        public override void
        Delete( ZenvoNor.Model.DatastoreFile model )
        {
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            ModifyModel(
                new ModifyCommand(
                    () => {
                        // Relations tied to the file's identifier are cleared in their own
                        // ModifyModel call, and only then does base.Delete remove the file row.
                        var dao = Session.GetDao<DiskPartitionRelation>();
                        dao.DeleteRelated( model.Identifier );
                    }
                )
            );
            base.Delete( model );
            return;
        }

        #region リレーションメソッド

        /// <summary>
        /// ディスクパーティションとの関連を登録します。
        /// </summary>
        /// <remarks>
        /// ディスクパーティションとの関連を登録します。
        /// </remarks>
        //--------------------------------
        /// <param name="model">ディスクパーティションモデル入力情報。</param>
        /// <param name="list">登録するデータストアファイル情報リスト入力情報</param>
        //--------------------------------
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> or <paramref name="list"/> が指定されていません。(<c>DatastoreFile</c>:Model.DatastoreFile.Connect)</exception>
        /// <exception cref="System.ArgumentException"><paramref name="list"/> に登録できない要素が含まれています。(<c>DatastoreFile</c>:Model.DatastoreFile.Connect)</exception>
        public void
        Connect( ZenvoNor.Model.DiskPartition model, IEnumerable<ZenvoNor.Model.DatastoreFile> list )
        {
            // The argument checks run inside the command, when ModifyModel executes it. One
            // relation is created for each file, so an empty list creates nothing.
            ModifyModel(
                new ModifyCommand(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                        Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );
                        var dao = Session.GetDao<DiskPartitionRelation>();
                        ZenvoNor.Model.DiskPartitionRelation relation;
                        foreach( ZenvoNor.Model.DatastoreFile entry in list ){
                            // The pair is ordered with the partition identifier first and the file
                            // identifier second; Disconnect builds the same ordered pair so that
                            // it targets the matching record.
                            relation = new ZenvoNor.Model.DiskPartitionRelation( model.Identifier, entry.Identifier );
                            dao.Create( relation );
                        }
                    }
                )
            );
        }
        /// <summary>
        /// ディスクパーティションの関連を削除します。
        /// </summary>
        /// <remarks>
        /// データストアファイル情報で指定されたディスクパーティションとの関連を削除します。
        /// </remarks>
        //--------------------------------
        /// <param name="model">ディスクパーティションモデル入力情報。</param>
        /// <param name="list">削除するデータストアファイル情報リスト入力情報</param>
        //--------------------------------
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> or <paramref name="list"/> が指定されていません。(<c>DatastoreFile</c>:Model.DatastoreFile.Connect)</exception>
        /// <exception cref="System.ArgumentException"><paramref name="list"/> に削除できない要素が含まれています。(<c>DatastoreFile</c>:Model.DatastoreFile.Connect)</exception>
        public void
        Disconnect( ZenvoNor.Model.DiskPartition model, IEnumerable<ZenvoNor.Model.DatastoreFile> list )
        {
            ModifyModel(
                new ModifyCommand(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                        Utility.ThrowNullException( Utility.GetMethodName(), list, "list" );
                        var dao = Session.GetDao<DiskPartitionRelation>();
                        ZenvoNor.Model.DiskPartitionRelation relation;
                        foreach( ZenvoNor.Model.DatastoreFile entry in list ){
                            relation = new ZenvoNor.Model.DiskPartitionRelation( model.Identifier, entry.Identifier );
                            // DeleteWithReverse receives the same ordered pair that Connect
                            // created for this partition and file.
                            dao.DeleteWithReverse( relation );
                        }
                    }
                )
            );
        }

        #endregion

        /// <summary>
        /// データストアファイル情報を取得します。
        /// </summary>
        /// <returns>取得したディスクパーティションモデルを<see cref="System.Collections.IEnumerable"/>で返却します。</returns>
        /// <remarks>
        /// 取得したディスクパーティションモデルを<see cref="System.Collections.IEnumerable"/>で返却します。
        /// </remarks>
        //--------------------------------
        /// <param name="model">ディスクパーティションモデル入力情報。</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="model"/> が指定されていません。(<c>DatastoreFile</c>:Model.DatastoreFile.Enumerate)</exception>
        public IEnumerable<ZenvoNor.Model.DatastoreFile>
        Enumerate( ZenvoNor.Model.DiskPartition model )
        {
            // Lists the files linked to the given partition; the null check runs inside the
            // delegate.
            return EnumerateModel( 
                new EnumerateCommand< ZenvoNor.Model.DatastoreFile >(
                    () => {
                        Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                        return( (ZenvoNor.ConfigurationManagement.Adapter.DatastoreFileTableAdapters.TBL_DatastoreFileTableAdapter)TableAdapter ).Enumerate( model );
                    }
                )
            );
        }

        /// <summary>
        /// Lists every file of the given type, with no partition filter.
        /// </summary>
        public IEnumerable<ZenvoNor.Model.DatastoreFile>
        Enumerate( DatastoreFileType type )
        {
            return EnumerateModel( 
                new EnumerateCommand< ZenvoNor.Model.DatastoreFile >(
                    () => {
                        return( (ZenvoNor.ConfigurationManagement.Adapter.DatastoreFileTableAdapters.TBL_DatastoreFileTableAdapter)TableAdapter ).Enumerate( type );
                    }
                )
            );
        }

        #region TableAdapter

        #endregion
    }
}
