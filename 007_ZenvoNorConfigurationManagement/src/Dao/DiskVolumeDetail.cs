/*
 * Reads disk volume detail rows from the configuration database, selected by storage pool, disk
 * controller, disk array, server group, server definition or running host. Most paths build SQL
 * text, run it on the shared Transaction session through Utility.CreateQuery and
 * Utility.ExecuteReader, and map each row to a Model.DiskVolumeDetail with Utility.ReaderToModel,
 * passing the ExtendedParameter DAO only when ExtendedParameterFlag is on. The server group and
 * server definition paths go through the DiskVolume DAO instead, wrap each volume with a
 * ProfileSource, and skip volumes whose identifier was already returned. Most public entry points
 * turn SqlException into DataAccessException, and most results are lazy iterators whose queries
 * run only when the caller enumerates them.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// ディスクボリューム詳細情報の読み取りを行うDaoです。
    /// </summary>
    [HasAdapter(false)]
    public class DiskVolumeDetail
    {
        /// <summary>
        /// データベースセッション管理クラスを返します。
        /// </summary>
        private Transaction Session
        {
            get
            {
                return this.m_Session;
            }
        }

        /// <summary>
        /// データベースセッション管理クラス。
        /// </summary>
        private Transaction m_Session;

        /// <summary>
        /// TagとDisplayNameを取得するかどうか(default: false)。
        /// </summary>
        protected bool m_ExtendedParameterFlag = false;

        /// <summary>
        /// TagとDisplayNameを取得するかどうか。
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            get
            {
                return this.m_ExtendedParameterFlag;
            }
            set
            {
                this.m_ExtendedParameterFlag = value;
            }
        }

        /// <summary>
        /// 拡張パラメータのDaoを返す
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // While the flag is off this returns null, so row mapping gets no extended
                // parameter DAO. Otherwise the session is asked for the DAO on each read of this
                // property, and the iterators below read it once per row.
                if (!this.ExtendedParameterFlag)
                {
                    return null;
                }
                else
                {
                    return this.Session.GetDao<ExtendedParameter>();
                }
            }
        }

        /// <summary>
        /// カラム サイズの Max 値の定数の定義
        /// </summary>
        int ColumnMaxSize = int.MaxValue;


        /// <summary>
        /// クラスのインスタンスを指定された情報で初期化します。
        /// </summary>
        /// <param name="session">セッション情報</param>
        internal DiskVolumeDetail( Transaction session )
        {
            // Every query and DAO lookup in this class goes through this session. Because most
            // results are lazy, the session must stay usable until the caller has finished
            // enumerating them.
            this.m_Session = session;
        }


        /// <summary>
        /// 指定されたストレージプールに対し、ストレージプール情報のクエリを発行し、
        /// 指定されたストレージプール情報に紐づくディスクボリューム詳細情報のコレクションを返します。
        /// </summary>
        /// <param name="model">ストレージプール情報</param>
        /// <returns>ストレージプール情報に紐づくディスクボリューム詳細情報のコレクション</returns>
        public IEnumerable<Model.DiskVolumeDetail> Enumerate( Model.StoragePool model )
        {
            try
            {
                // The check runs eagerly when Enumerate is called, before any enumeration starts.
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // EnumerateByStoragePool is an iterator, so this only creates the sequence. The
                // SQL runs later, when the caller enumerates, which is outside this try block.
                return this.EnumerateByStoragePool( model );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたストレージプール情報に紐づくディスクボリューム詳細情報のコレクションを返します
        /// </summary>
        /// <param name="model">ストレージプール情報</param>
        /// <returns>ストレージプール情報に紐づくディスクボリューム詳細情報</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByStoragePool( Model.StoragePool model )
        {
            // Queryパターンでvolumeに後づけ情報をセットして返す。         
            using( SqlCommand query = Utility.CreateQuery( this.Session ) )
            {
                StringBuilder queryString = new StringBuilder();
                // Rows come from VIEW_DiskVolumeWithStoragePool. DISTINCT collapses identical
                // rows, and the result is ordered by Name.
                queryString.AppendFormat( "SELECT DISTINCT * FROM VIEW_DiskVolumeWithStoragePool " );
                // The pool identifier is formatted into the text inside quotes, so the column is
                // compared with the Guid's string form.
                queryString.AppendFormat( "WHERE StoragePoolId = '{0}' ORDER BY Name", model.Identifier );

                query.CommandText = queryString.ToString();
                // The reader and the command are disposed when enumeration ends, including when a
                // caller's foreach stops early and disposes the enumerator.
                using( SqlDataReader reader = Utility.ExecuteReader( query ) )
                {
                    while( reader.Read() )
                    {
                        // One model is yielded per row, so callers can stop reading without
                        // pulling the remaining rows.
                        yield return Utility.ReaderToModel<Model.DiskVolumeDetail>( reader, this.ExtendedParameterDao );
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたIdのディスクボリューム詳細情報を返します。
        /// </summary>
        /// <param name="diskVolumeId">ディスクボリュームID</param>
        /// <returns>指定したIDのディスクボリュームの詳細情報</returns>
        public Model.DiskVolumeDetail Read( Guid diskVolumeId )
        {
            try
            {
                // ReadByDiskVolumeId is not an iterator, so its query runs inside this try block
                // and any SqlException it raises is converted here.
                return ReadByDiskVolumeId( diskVolumeId );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたIdをもつディスクボリューム詳細情報を返します。
        /// </summary>
        /// <param name="diskVolumeId">ディスクボリュームのID</param>
        /// <returns>指定したIDをもつディスクボリューム詳細情報</returns>
        private Model.DiskVolumeDetail ReadByDiskVolumeId( Guid diskVolumeId )
        {
            StringBuilder queryString = new StringBuilder();
            queryString.AppendFormat( "SELECT DISTINCT * FROM VIEW_DiskVolumeWithStoragePool " );
            // This uses the same view and ordering as the pool query, filtered on the volume's own
            // Identifier.
            queryString.AppendFormat( "WHERE Identifier = '{0}' ORDER BY Name", diskVolumeId );
            using( SqlCommand query = Utility.CreateQuery( Session ) )
            {
                query.CommandText = queryString.ToString();
                using( SqlDataReader reader = Utility.ExecuteReader( query ) )
                {
                    // The loop returns on the first row. If several rows match, the one that sorts
                    // first by Name is returned.
                    while( reader.Read() )
                    {
                        return Utility.ReaderToModel<Model.DiskVolumeDetail>( reader, this.ExtendedParameterDao );
                    }
                }
            }
            // This is reached only when the query returned no rows, so a missing volume gives null
            // rather than an exception.
            return null;
        }

        /// <summary>
        /// 指定されたディスクコントローラ情報に対し、ディスクコントローラ情報のクエリを発行し、
        /// 指定されたディスクコントローラ情報に紐づくディスクボリューム詳細情報のコレクションを返します。
        /// </summary>
        /// <param name="model">ディスクコントローラ情報</param>
        /// <returns>ディスクコントローラ情報に紐づくディスクボリューム情報のコレクション</returns>
        public IEnumerable<Model.DiskVolumeDetail> Enumerate( Model.DiskController model )
        {
            try
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // As with the storage pool overload, the query runs only when the caller
                // enumerates, outside this try block.
                return this.EnumerateByDiskController( model );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたディスクコントローラ情報のクエリを発行し、
        /// 指定されたディスクコントローラ情報に紐づくディスクボリューム詳細情報のコレクションを返します。
        /// </summary>
        /// <param name="model">ディスクコントローラ情報</param>
        /// <returns>ディスクコントローラ情報に紐づくディスクボリューム詳細情報のコレクション</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByDiskController( Model.DiskController model )
        {
            // Queryパターンでvolumeに後づけ情報をセットして返す。         
            using( SqlCommand query = Utility.CreateQuery( this.Session ) )
            {
                StringBuilder queryString = new StringBuilder();
                // The view is joined to TBL_DiskVolumeRelation on the volume identifier, and the
                // relation's TargetId is matched to the controller. A volume related to the same
                // controller through several relation rows is collapsed by DISTINCT because only
                // view columns are selected.
                queryString.AppendFormat( "SELECT DISTINCT " );
                queryString.AppendFormat( "VIEW_DiskVolumeWithStoragePool.* " );
                queryString.AppendFormat( "FROM " );
                queryString.AppendFormat( "VIEW_DiskVolumeWithStoragePool INNER JOIN " );
                queryString.AppendFormat( "TBL_DiskVolumeRelation ON VIEW_DiskVolumeWithStoragePool.Identifier = TBL_DiskVolumeRelation.DiskVolumeId " );
                queryString.AppendFormat( "WHERE " );
                // The trailing space on each fragment keeps the keywords separate, because
                // AppendFormat adds no separators.
                queryString.AppendFormat( "TBL_DiskVolumeRelation.TargetId = '{0}' ", model.Identifier );
                queryString.AppendFormat( "ORDER BY Name" );

                query.CommandText = queryString.ToString();
                using( SqlDataReader reader = Utility.ExecuteReader( query ) )
                {
                    while( reader.Read() )
                    {
                        yield return Utility.ReaderToModel<Model.DiskVolumeDetail>( reader, this.ExtendedParameterDao );
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたディスクアレイ情報に対し、ディスクアレイ情報のクエリを発行し、
        /// 指定されたディスクアレイ情報に紐づくディスクボリューム詳細情報のコレクションを返します。
        /// </summary>
        /// <param name="model">ディスクアレイ情報</param>
        /// <returns>ディスクアレイ情報に紐づくディスクボリューム情報のコレクション</returns>
        public IEnumerable<Model.DiskVolumeDetail> Enumerate( Model.DiskArray model )
        {
            try
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // The query runs only when the caller enumerates the result, outside this try
                // block.
                return this.EnumerateByDiskArray( model );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたディスク情報のクエリを発行し、
        /// 指定されたディスク情報に紐づくディスクボリューム詳細情報のコレクションを返します。
        /// </summary>
        /// <param name="model">ディスクアレイ情報</param>
        /// <returns>ディスク情報に紐づくディスクボリューム詳細情報のコレクション</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByDiskArray( Model.DiskArray model )
        {
            // Queryパターンでvolumeに後づけ情報をセットして返す。         
            using( SqlCommand query = Utility.CreateQuery( this.Session ) )
            {
                StringBuilder queryString = new StringBuilder();
                queryString.AppendFormat( "SELECT DISTINCT * FROM VIEW_DiskVolumeWithStoragePool " );
                // Unlike the controller query, no relation table is needed here, because the view
                // itself carries DiskArrayId.
                queryString.AppendFormat( "WHERE DiskArrayId = '{0}' ORDER BY Name", model.Identifier );

                query.CommandText = queryString.ToString();
                using( SqlDataReader reader = Utility.ExecuteReader( query ) )
                {
                    while( reader.Read() )
                    {
                        yield return Utility.ReaderToModel<Model.DiskVolumeDetail>( reader, this.ExtendedParameterDao );
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたサーバグループ情報に対して、論理ボリューム情報のクエリを発行し、
        /// 指定されたサーバグループ情報の配下にある論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="model">サーバグループ情報</param>
        /// <param name="source">由来先</param>
        /// <returns>サーバグループ情報の配下にある論理ボリューム情報のコレクション</returns>
        public IEnumerable<Model.DiskVolumeDetail> Enumerate( Model.ServerGroup model, ProfileSource source )
        {
            try
            {
                // Only server and general group types can own volumes on this path. Every other
                // type gets an empty list without touching the database.
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );

                //サーバ配下でなければ空の戻り値を返す (this version's general group holds the hosts and models)
                if( model.Type != ServerGroupType.Server && model.Type != ServerGroupType.General )
                {
                    return new List<Model.DiskVolumeDetail>();
                }

                // An unrecognised source falls through to default and also yields an empty list.
                switch( source )
                {
                    case ProfileSource.General:
                        // General volumes hang directly off the group, so the group's own
                        // identifier is the parent id.
                        return this.EnumerateByParentId( model.Identifier, source );
                    case ProfileSource.Model:
                        // For Model, the parents are the groups that ServerGroup.Enumerate returns
                        // for this group. Their ids are collected eagerly before the volume
                        // lookup.
                        ServerGroup serverGroup = this.Session.GetDao<ServerGroup>();
                        List<Guid> modelIdList = new List<Guid>();
                        foreach( Model.ServerGroup server in serverGroup.Enumerate( model ) )
                        {
                            modelIdList.Add( server.Identifier );
                        }
                        return this.EnumerateByParentIds( modelIdList, source );
                    case ProfileSource.Standalone:
                        // For Standalone, the parents are the server definitions enumerated for
                        // this group. Each definition's identifier is used as a volume parent.
                        ServerDefinition serverDefinition = Session.GetDao<ServerDefinition>();
                        List<Guid> sdIdList = new List<Guid>();
                        foreach( Model.ServerDefinition sd in serverDefinition.Enumerate( model ) )
                        {
                            sdIdList.Add( sd.Identifier );
                        }
                        // Volumes found under several definitions are returned once, because
                        // EnumerateByParentIds skips repeated identifiers.
                        return this.EnumerateByParentIds( sdIdList, source );
                    default:
                        return new List<Model.DiskVolumeDetail>();
                }
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたサーバグループ情報のクエリを発行し、
        /// 指定されたサーバグループ情報に紐づく論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="parentId">サーバグループ情報のId</param>
        /// <param name="source">由来元</param>
        /// <returns>サーバグループ情報に紐づく論理ボリューム情報</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByParentId( Guid parentId, ProfileSource source )
        {
            // The DiskVolume DAO only has its ExtendedParameterFlag switched on here, never off,
            // mirroring this instance's flag.
            DiskVolume diskVolume = this.Session.GetDao<DiskVolume>();
            if( this.ExtendedParameterFlag )
            {
                diskVolume.ExtendedParameterFlag = true;
            }

            // Each DiskVolume is wrapped with the caller's source, so callers can tell which kind
            // of group supplied the volume.
            foreach( Model.DiskVolume model in diskVolume.Enumerate( parentId ) )
            {
                yield return new Model.DiskVolumeDetail( model, source );
            }
        }

        /// <summary>
        /// 指定されたサーバグループ情報のクエリを発行し、
        /// 指定されたサーバグループ情報に紐づく論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="ids">サーバグループ情報のId</param>
        /// <param name="source">由来元</param>
        /// <returns>サーバグループ情報に紐づく論理ボリューム情報</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByParentIds( IEnumerable<Guid> ids, ProfileSource source )
        {
            // Setup matches EnumerateByParentId, but this version takes many parent ids in one
            // call to the DiskVolume DAO.
            DiskVolume diskVolume = this.Session.GetDao<DiskVolume>();
            if( this.ExtendedParameterFlag )
            {
                diskVolume.ExtendedParameterFlag = true;
            }

            //一意で構成するリストを作る
            List<Guid> volumeIdList = new List<Guid>();
            // volumeIdList lives for one enumeration. For example, if the DAO returns volumes A,
            // B, A, the result is A then B, and the first A's detail is the one kept.
            foreach( Model.DiskVolume diskVolModel in diskVolume.Enumerate( ids ) )
            {
                // List.Contains is a linear scan, so the cost grows with the square of the number
                // of volumes returned.
                if( volumeIdList.Contains( diskVolModel.Identifier ) )
                {
                    continue;
                }

                Model.DiskVolumeDetail model = new Model.DiskVolumeDetail( diskVolModel, source );
                // The id is recorded before yielding, so a repeated id later in the same
                // enumeration is still skipped.
                volumeIdList.Add( diskVolModel.Identifier );
                yield return model;
            }
        }

        /// <summary>
        /// 指定されたサーバ情報から仮想サーバに関係する
        /// 論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <param name="sortFlag">ソートフラグ</param>
        /// <returns>サーバ情報から仮想サーバに関係する論理ボリューム情報のコレクション</returns>
        [Obsolete( "EnumerateAll( Model.ServerDefinition model )を利用してください" )]
        public IEnumerable<Model.DiskVolumeDetail> EnumerateAll( Model.ServerDefinition model, bool sortFlag )
        {
            try
            {
                // The Obsolete attribute makes callers of this overload get a compiler warning
                // pointing to the single-argument EnumerateAll.
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // Both an owner group and a running group must be set. If either is Guid.Empty,
                // the result is an empty list without any query.
                if( model.OwnerGroupId == Guid.Empty ||
                    model.RunningGroupId == Guid.Empty )
                {
                    return new List<Model.DiskVolumeDetail>();
                }
                // EnumerateAllByServerDefinition builds a complete list eagerly, so any
                // SqlException from its lookups is converted by this catch.
                return EnumerateAllByServerDefinition( model, sortFlag );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたサーバ情報から仮想サーバに関係する
        /// 論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <param name="sortFlag">ソートフラグ</param>
        /// <returns>サーバ情報から仮想サーバに関係する論理ボリューム情報のコレクション</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateAllByServerDefinition( Model.ServerDefinition model, bool sortFlag )
        {
            // volumeIdList and rList are shared by the three helper calls. The first helper to
            // return a volume decides the source label it carries, and later helpers skip it.
            List<Guid> volumeIdList = new List<Guid>();
            ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
            List<Model.DiskVolumeDetail> rList = new List<Model.DiskVolumeDetail>();

            //ソートフラグによって参照するグループを変化させる
            if( sortFlag )
            {
                //個別モデルグループ→階層内モデルグループ→一般グループの昇順
                EnumerateByServerDefinitionId( model, volumeIdList, rList );
                // The helpers' return values are ignored. They are eager methods that add to rList
                // directly, so the order of these calls is the order of the result.
                EnumerateByModelGroupId( model, volumeIdList, rList );
                EnumerateByGeneralGroupId( model, volumeIdList, rList );
            }
            else
            {
                //一般グループ→階層内モデルグループ→個別モデルグループの昇順
                EnumerateByGeneralGroupId( model, volumeIdList, rList );
                // For example, if a volume exists both in the owner group and under the definition
                // itself, this branch returns it once labelled General, while the sortFlag branch
                // labels it Standalone.
                EnumerateByModelGroupId( model, volumeIdList, rList );
                EnumerateByServerDefinitionId( model, volumeIdList, rList );
            }

            // The list is already fully built, so the result is not lazy even though the method
            // returns IEnumerable.
            return rList;
        }

        /// <summary>
        /// indexを元に論理ボリューム情報を返す
        /// </summary>
        /// <param name="parentId">代表ID</param>
        /// <param name="volumeIdList">論理ボリューム情報のID一覧</param>
        /// <param name="source">由来元</param>
        /// <param name="returnVolumeList">返却用の論理ボリューム情報一覧</param>
        /// <returns>論理ボリューム情報一覧</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByParentId( Guid parentId, List<Guid> volumeIdList,
                                                                   ProfileSource source, List<Model.DiskVolumeDetail> returnVolumeList )
        {
            // This overload has no yield, so it enumerates the lazy two-argument
            // EnumerateByParentId to the end immediately.
            foreach( Model.DiskVolumeDetail volume in this.EnumerateByParentId( parentId, source ) )
            {
                // Volumes already added by an earlier helper in the same
                // EnumerateAllByServerDefinition call are skipped, which keeps the earlier source
                // label.
                if( volumeIdList.Contains( volume.Identifier ) )
                {
                    continue;
                }

                volumeIdList.Add( volume.Identifier );
                returnVolumeList.Add( volume );
            }
            // The caller's list is returned itself, not a copy, so the return value and
            // returnVolumeList are the same object.
            return returnVolumeList;
        }

        /// <summary>
        /// 以下の論理ボリューム情報を返す
        /// - 個別モデルグループの論理ボリューム情報
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <param name="volumeIdList">論理ボリューム情報のID一覧</param>
        /// <param name="returnVolumeList">返却用の論理ボリューム情報一覧</param>
        /// <returns>論理ボリューム情報一覧</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByServerDefinitionId( Model.ServerDefinition model,
                                                                                   List<Guid> volumeIdList, List<Model.DiskVolumeDetail> returnVolumeList )
        {
            // Volumes attached directly to the server definition are labelled Standalone.
            return EnumerateByParentId( model.Identifier, volumeIdList, ProfileSource.Standalone, returnVolumeList );
        }

        /// <summary>
        /// 以下の論理ボリューム情報を返す
        /// - 階層内モデルグループの論理ボリューム情報
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <param name="volumeIdList">論理ボリューム情報のID一覧</param>
        /// <param name="returnVolumeList">返却用の論理ボリューム情報一覧</param>
        /// <returns>論理ボリューム情報一覧</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByModelGroupId( Model.ServerDefinition model,
                                                                    List<Guid> volumeIdList, List<Model.DiskVolumeDetail> returnVolumeList )
        {
            ServerGroup serverGroupDao = this.Session.GetDao<ServerGroup>();
            // The running group is looked up from the definition. If none is found, the shared
            // lists stay untouched and a new empty list is returned instead.
            Model.ServerGroup pRunningGroup = serverGroupDao.GetRunning( model );
            if( pRunningGroup != null )
            {
                // The running group's volumes are labelled Model.
                return EnumerateByParentId( pRunningGroup.Identifier, volumeIdList, ProfileSource.Model, returnVolumeList );
            }
            return new List<Model.DiskVolumeDetail>();
        }

        /// <summary>
        /// 以下の論理ボリューム情報を返す
        /// - 一般グループの論理ボリューム情報
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <param name="volumeIdList">論理ボリューム情報のID一覧</param>
        /// <param name="returnVolumeList">返却用の論理ボリューム情報一覧</param>
        /// <returns>論理ボリューム情報一覧</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateByGeneralGroupId( Model.ServerDefinition model,
                                                                               List<Guid> volumeIdList, List<Model.DiskVolumeDetail> returnVolumeList )
        {
            ServerGroup serverGroupDao = this.Session.GetDao<ServerGroup>();
            // The owner group is looked up the same way. When it is absent, nothing is added to
            // the shared lists.
            Model.ServerGroup pOwnerGroup = serverGroupDao.GetOwner( model );
            if( pOwnerGroup != null )
            {
                // The owner group's volumes are labelled General.
                return EnumerateByParentId( pOwnerGroup.Identifier, volumeIdList, ProfileSource.General, returnVolumeList );
            }
            return new List<Model.DiskVolumeDetail>();
        }

        /// <summary>
        /// 指定されたサーバ情報から仮想サーバに関係する
        /// 論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <returns>サーバ情報から仮想サーバに関係する情報ボリューム情報</returns>
        public IEnumerable<Model.DiskVolumeDetail> EnumerateAll( Model.ServerDefinition model )
        {
            try
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // As in the obsolete overload, both group ids must be set, or an empty list is
                // returned without a query.
                if( model.OwnerGroupId == Guid.Empty ||
                    model.RunningGroupId == Guid.Empty )
                {
                    return new List<Model.DiskVolumeDetail>();
                }
                // EnumerateAllDetail is an iterator, so its query runs when the caller enumerates,
                // outside this try block.
                return EnumerateAllDetail( model );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }


        /// <summary>
        /// 指定されたサーバ情報から仮想サーバに関係する
        /// 論理ボリューム情報のコレクションを返します。
        /// 稼動グループの設定有無は確認しません。
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <returns>サーバ情報から仮想サーバに関係する情報ボリューム情報</returns>
        public IEnumerable<Model.DiskVolumeDetail> EnumerateAllIgnoreModel( Model.ServerDefinition model )
        {
            try
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // Only the owner group id is required here. A definition with no running group
                // still reaches the same query as EnumerateAll.
                if( model.OwnerGroupId == Guid.Empty )
                {
                    return new List<Model.DiskVolumeDetail>();
                }
                return EnumerateAllDetail( model );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定されたサーバ情報から仮想サーバに関係する
        /// 論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <param name="model">サーバ情報</param>
        /// <returns>サーバ情報から仮想サーバに関係する情報ボリューム情報</returns>
        private IEnumerable<Model.DiskVolumeDetail> EnumerateAllDetail( Model.ServerDefinition model )
        {
            // Queryパターンでvolumeに後づけ情報をセットして返す。         
            using( SqlCommand query = Utility.CreateQuery( this.Session ) )
            {
                StringBuilder queryString = new StringBuilder();
                // A single view supplies all volumes for the definition, replacing the three group
                // lookups of the obsolete overload.
                queryString.AppendFormat( "SELECT DISTINCT * FROM VIEW_DiskVolumeDetailEnumerateAll " );
                queryString.AppendFormat( "WHERE ServerDefinitionId = '{0}' ", model.Identifier );
                // Ordering by SortIndex and then DiskIndex is how the view's rows come out in
                // priority order. Deduplication relies only on DISTINCT over identical rows.
                queryString.AppendFormat( "ORDER BY SortIndex, DiskIndex" );

                query.CommandText = queryString.ToString();
                using( SqlDataReader reader = Utility.ExecuteReader( query ) )
                {
                    while( reader.Read() )
                    {
                        yield return Utility.ReaderToModel<Model.DiskVolumeDetail>( reader, this.ExtendedParameterDao );
                    }
                }
            }
        }
        
        public IEnumerable<Model.DiskVolumeDetail> AppendTagToModelList( IEnumerable<Model.DiskVolumeDetail> volList )
        {
            // volList is checked eagerly. The tagging work is left to
            // Utility.AppendTagToModelList.
            Utility.ThrowNullException( Utility.GetMethodName(), volList, "volList");
            // The lambda tells the shared helper how to store a tag on a DiskVolumeDetail, so the
            // helper itself needs no knowledge of this model type.
            return Utility.AppendTagToModelList<Model.DiskVolumeDetail>( Session, volList, ( model, tag ) => model.Tag = tag );
        }

        /// <summary>
        /// 指定された仮想サーバ情報またはリアルサーバ情報に割り当てられている
        /// 論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <returns>論理ボリューム情報</returns>
        public IEnumerable<Model.DiskVolumeDetail> EnumerateByRunningHostId( ManagerType? managerType,
                                                            ManufacturerId? manufacturerId, Guid hostId )
        {
            // The initial empty string is always overwritten. Both branches assign
            // manufacturerInfo.
            string manufacturerInfo = string.Empty;
            if( manufacturerId.HasValue )
            {
                // The enum is passed as the decimal text of its underlying integer. For example, a
                // member whose value is 3 becomes "3", which is then compared with
                // array.Manufacturer.
                manufacturerInfo = ((int)manufacturerId.Value).ToString();
            }
            else
            {
                // null here becomes DBNull for @Manufacturer further down.
                manufacturerInfo = null;
            }

            return EnumerateByRunningHostId( managerType, manufacturerInfo, hostId );
        }

        /// <summary>
        /// 指定された仮想サーバ情報またはリアルサーバ情報に割り当てられている
        /// 論理ボリューム情報のコレクションを返します。
        /// </summary>
        /// <returns>論理ボリューム情報</returns>
        public IEnumerable<Model.DiskVolumeDetail> EnumerateByRunningHostId( ManagerType? managerType,
                                                            string manufacturerInfo, Guid hostId )
        {
            try
            {
                ServerDefinition serverDefinition = this.Session.GetDao<ServerDefinition>();
                // If the host id does not resolve to a server definition, an empty list is
                // returned.
                Model.ServerDefinition serverDef = serverDefinition.Read( hostId );
                if( serverDef == null )
                {
                    return new List<Model.DiskVolumeDetail>();
                }

                Machine machine = this.Session.GetDao<Machine>();
                // The host counts only if its machine exists and its RunningStatus is Available.
                // Otherwise the result is empty and no volume query runs.
                Model.Machine machineModel = machine.Read( serverDef.MachineId );
                if( machineModel == null ||
                    machineModel.RunningStatus != RunningStatus.Available )
                {
                    return new List<Model.DiskVolumeDetail>();
                }

                // The machine lookups above run inside this try block, but the volume query itself
                // runs later, when the caller enumerates the result.
                return EnumerateByRunningMachine( managerType, manufacturerInfo, machineModel );
            }
            catch( SqlException ex )
            {
                throw new DataAccessException( Utility.GetMethodName(),
                                               Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message );
            }
        }

        /// <summary>
        /// 指定された稼動マシン(リアルサーバ/仮想マシン)よりディスクボリュームを取得する
        /// </summary>
        /// <returns>論理ボリューム一覧</returns>
        internal IEnumerable<Model.DiskVolumeDetail> EnumerateByRunningMachine(
                                                        ManagerType? managerType,
                                                        ManufacturerId? manufacturerId, Model.Machine machine )
        {

            string manufacturerInfo = string.Empty;
            if( manufacturerId.HasValue )
            {
                // This is the same conversion as the public ManufacturerId overload: the enum's
                // integer becomes its decimal text, or null when no value is given.
                manufacturerInfo = ((int)manufacturerId.Value).ToString();
            }
            else
            {
                manufacturerInfo = null;
            }

            return EnumerateByRunningMachine( managerType, manufacturerInfo, machine );
        }

        /// <summary>
        /// 指定された稼動マシン(リアルサーバ/仮想マシン)よりディスクボリュームを取得する
        /// </summary>
        /// <returns>論理ボリューム一覧</returns>
        internal IEnumerable<Model.DiskVolumeDetail> EnumerateByRunningMachine(
                                                        ManagerType? managerType,
                                                        string manufacturerInfo, Model.Machine machine )
        {
            StringBuilder query = null; ;
            // A machine counts as virtual when its Type contains all bits of either
            // VirtualMachineAndServer or VirtualMachineOnly. Partial bit overlaps do not count.
            bool isVirtualMachine = ((machine.Type & MachineType.VirtualMachineAndServer) == MachineType.VirtualMachineAndServer)
                                    || ((machine.Type & MachineType.VirtualMachineOnly) == MachineType.VirtualMachineOnly);
            if( isVirtualMachine )
            {
                // For virtual machines, the topology is matched on its VmIdentifier column.
                query = GetQueryForEnumerateByRunningMachine( "VmIdentifier", machine.Type );
            }
            else
            {
                // All other machines are matched on MachineIdentifier.
                query = GetQueryForEnumerateByRunningMachine( "MachineIdentifier", machine.Type );
            }


            using( SqlCommand cmd = Utility.CreateQuery( this.Session ) )
            {
                // Unlike the other queries, the machine id, manager type and manufacturer are sent
                // as SQL parameters. Only the column name is formatted into the text.
                cmd.CommandText = query.ToString();

                // The parameter indexes 0, 1 and 2 used below depend on the order of these Add
                // calls, so reordering them would assign values to the wrong parameters.
                cmd.Parameters.Add( "@MachineId", SqlDbType.UniqueIdentifier, 16 );

                // The uniqueidentifier parameter is compared with the column chosen above.
                cmd.Parameters[0].Value = machine.Identifier;

                //指定なしの場合はNullをセット
                cmd.Parameters.Add( "@ManagerType", SqlDbType.Int );
                // A missing manager type is sent as NULL. Under SQL Server's default ANSI_NULLS
                // setting, an equality test with NULL is never true, so only the manufacturer test
                // can then match.
                if( managerType.HasValue )
                {
                    cmd.Parameters[1].Value = ((int)managerType.Value);
                }
                else
                {
                    cmd.Parameters[1].Value = DBNull.Value;
                }

                //指定なしの場合はNullをセット
                cmd.Parameters.Add( "@Manufacturer", SqlDbType.NVarChar, this.ColumnMaxSize, "Manufacturer" );
                // The manufacturer parameter is declared NVarChar with ColumnMaxSize, which is
                // int.MaxValue. If both filters are null, the WHERE clause can match no rows.
                if( manufacturerInfo != null )
                {
                    cmd.Parameters[2].Value = manufacturerInfo;
                }
                else
                {
                    cmd.Parameters[2].Value = DBNull.Value;
                }

                // The reader stays open while the caller enumerates, so the session is busy with
                // this command until the enumeration ends.
                using( SqlDataReader reader = Utility.ExecuteReader( cmd ) )
                {
                    while( reader.Read() )
                    {
                        yield return Utility.ReaderToModel<Model.DiskVolumeDetail>( reader, this.ExtendedParameterDao );
                    }
                }
            }
        }

        /// <summary>
        /// EnumerateByRunningMachineのサブルーチン
        /// </summary>
        /// <param name="machineIdColumn">マシンIDのカラム名</param>
        /// <param name="machineType">マシン種別</param>
        /// <returns>クエリ文字列</returns>
        private StringBuilder GetQueryForEnumerateByRunningMachine( String machineIdColumn, MachineType machineType )
        {
            StringBuilder query = new StringBuilder();
            // The CTE gathers volume topology rows together with the owning array's name, its
            // pool, its manufacturer and the type of each manager related to the array.
            query.AppendFormat( "WITH Topologies AS ( SELECT DISTINCT " );
            query.AppendFormat( "topology.ArrayName, topology.PoolName, topology.VolumeIdentifier, " );
            // The machine id column is formatted in by name, so the CTE exposes exactly the column
            // that the final WHERE clause filters on.
            query.AppendFormat( "topology.{0}, manager.Type AS ManagerType ", machineIdColumn );
            query.AppendFormat( ", array.Manufacturer " );
            query.AppendFormat( "FROM VIEW_StorageTopology AS topology INNER JOIN " );
            query.AppendFormat( "TBL_DiskArray AS array ON topology.ArrayIdentifier = array.Identifier INNER JOIN " );
            query.AppendFormat( "TBL_ManagerRelation AS mr ON array.Identifier = mr.TargetId INNER JOIN " );
            query.AppendFormat( "TBL_Manager AS manager ON mr.ManagerId = manager.Identifier " );
            // Both the array and the volume must have ManagedStatus equal to 2 before a row enters
            // the CTE.
            query.AppendFormat( "WHERE (array.ManagedStatus = 2) AND (topology.VolumeManagedStatus = 2) " );

            //SAN起動のマシンの場合は、SAN起動属性のパーティションに限定する
            if( (machineType & MachineType.SanBootOnly) == MachineType.SanBootOnly )
            {
                // When the machine type contains all SanBootOnly bits, only partitions whose
                // PartitionType has all DiskType.SanBoot bits are kept. The enum's integer is
                // written into the text.
                query.AppendFormat( " AND ((topology.PartitionType & " + (int)DiskType.SanBoot + ") = " + (int)DiskType.SanBoot + ") " );
            }

            query.AppendFormat( " ) " );
            // The outer select returns every TBL_DiskVolume column, plus the array and pool names
            // under the aliases DiskArrayName and StoragePoolName.
            query.AppendFormat( "SELECT DISTINCT volume.*, Topologies.ArrayName AS DiskArrayName, Topologies.PoolName AS StoragePoolName " );
            query.AppendFormat( "FROM Topologies INNER JOIN " );
            query.AppendFormat( "TBL_DiskVolume AS volume ON Topologies.VolumeIdentifier = volume.Identifier " );

            //同一ストレージかの判定はマネージャ種別またはメーカーでの判定をする。
            query.AppendFormat( "WHERE (Topologies.ManagerType = @ManagerType OR Topologies.Manufacturer = @Manufacturer) AND " );
            // A volume is returned when either the manager type or the manufacturer matches and
            // the topology row belongs to the given machine.
            query.AppendFormat( "(Topologies.{0} = @MachineId) ", machineIdColumn );

            //物理/VM共通
            query.AppendFormat( " AND (Topologies.{0} = @MachineId) ", machineIdColumn );


            // The builder is returned unconverted. The caller turns it into CommandText.
            return query;

        }
    }
}
