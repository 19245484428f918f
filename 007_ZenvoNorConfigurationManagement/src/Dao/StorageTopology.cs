/*
 * Read-only access to storage topology records, all of them or filtered by disk array, array with
 * pool id, disk volume, or machine through separate server and virtual machine queries. Like the
 * tag summary DAO, it holds its own adapter and transaction from the constructor, and every public
 * query runs through EnumerateModel. Here EnumerateModel returns the adapter's sequence as is,
 * without copying it into a list. The try therefore covers only the call to the delegate: if the
 * adapter returns a deferred sequence, errors raised while the caller iterates it happen outside
 * this try.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement.Adapter.StorageTopologyTableAdapters;
using Model = ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// StorageTopology情報アクセスオブジェクト
    /// </summary>
    [HasAdapterAttribute( true )]
    public class StorageTopology
    {
        #region Priate Member
        /// <summary>
        /// テーブルアダプタを取得および設定します。
        /// </summary>
        private TBL_StorageTopologyTableAdapter tableAdapter;

        /// <summary>
        /// SQLトランザクションを取得および設定します。
        /// </summary>
        private Transaction dbSession;
        #endregion

        #region プロパティ
        /// <summary>
        /// テーブルアダプタを取得および設定します。
        /// </summary>
        internal TBL_StorageTopologyTableAdapter TableAdapter
        {
            get { return tableAdapter; }
            set { tableAdapter = value; }
        }

        /// <summary>
        /// SQLトランザクションを取得および設定します。
        /// </summary>
        private Transaction Session
        {
            get { return dbSession; }
            set { dbSession = value; }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal StorageTopology( Transaction session )
        {
            Session = session;
            // The adapter is taken from the same transaction as Session, so the queries share it.
            TableAdapter = session.GetAdapter<TBL_StorageTopologyTableAdapter>();
        }

        /// <summary>
        /// 全ストレージトポロジ情報を取得します。
        /// </summary>
        public IEnumerable<Model.StorageTopology> Enumerate()
        {
            return EnumerateModel(delegate()
            {
                return this.TableAdapter.Enumerate();
            });
        }

        /// <summary>
        /// ストレージトポロジ情報を取得します。
        /// </summary>
        public IEnumerable<Model.StorageTopology> Enumerate( Model.DiskArray model )
        {
            return EnumerateModel(delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // The null check comes after Session.CheckValidity, since it runs inside the
                // delegate.
                return this.TableAdapter.Enumerate( model );
            });
        }

        /// <summary>
        /// 引数に指定されたプールIDのストレージトポロジ情報を返す
        /// </summary>
        public IEnumerable<ZenvoNor.Model.StorageTopology> Enumerate( ZenvoNor.Model.DiskArray model, string poolId ) {
            return EnumerateModel( delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                Utility.ThrowNullException( Utility.GetMethodName(), poolId, "poolId" );

                // Both the array and the pool id must be non-null before the adapter query runs.
                return  TableAdapter .Enumerate( model, poolId );
            });
        }

        /// <summary>
        /// ストレージトポロジ情報を取得します。
        /// </summary>
        public IEnumerable<Model.StorageTopology> Enumerate( Model.DiskVolume model )
        {
            return EnumerateModel(delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // This overload filters by disk volume instead of by array.
                return this.TableAdapter.Enumerate( model );
            });
        }

        /// <summary>
        /// ストレージポロジ情報を返す
        /// </summary>
        public IEnumerable<Model.StorageTopology> EnumerateByServerMachine( Model.Machine model )
        {
            return EnumerateModel(delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // This query and EnumerateByVirtualMachine take the same Machine type, but each
                // uses its own adapter query: this one for server machines, the one below for
                // virtual machines.
                return this.TableAdapter.EnumerateByServerMachine( model );
            });
        }

        /// <summary>
        /// ストレージポロジ情報を返す
        /// </summary>
        /// <param name="model">マシン情報</param>
        /// <returns>ストレージトポロジ情報</returns>
        public IEnumerable<Model.StorageTopology> EnumerateByVirtualMachine( Model.Machine model )
        {
            return EnumerateModel(delegate()
            {
                Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
                // Same checks as the server machine query, but the virtual machine adapter query
                // is used.
                return this.TableAdapter.EnumerateByVirtualMachine( model );
            });
        }

        #endregion

        #region インスタンスプライベートメソッド
        /// <summary>
        /// Modelを列挙して返す
        /// </summary>
        /// <param name="command">DAO内部で使用するコマンド</param>
        private IEnumerable<Model.StorageTopology> EnumerateModel( EnumerateCommand command )
        {
            // Frame 1 is the calling public method, whose type and name make up processName for
            // the DataAccessException.
            StackFrame methodInfo = new StackFrame( 1 );
            MethodBase method = methodInfo.GetMethod();
            string processName = string.Format( null, "{0}.{1}", method.DeclaringType.Name, method.Name );

            try
            {
                Session.CheckValidity();
                // The sequence goes back uncopied; Session.CheckValidity has already run by this
                // point.
                return command();
            }
            catch ( SqlException sqlException )
            {
                // Only SqlException is wrapped, with its Number and Message passed along; other
                // exceptions pass through unchanged.
                throw new DataAccessException( processName, Resource.IDM_SQLEXCEPTION_THROW, sqlException, sqlException.Number, sqlException.Message );
            }
        }
        #endregion

        #region デリゲート型
        /// <summary>
        /// Model列挙コマンド
        /// </summary>
        /// <returns>取得したModelの列挙</returns>
        private delegate IEnumerable<Model.StorageTopology> EnumerateCommand();
        #endregion
    }
}
