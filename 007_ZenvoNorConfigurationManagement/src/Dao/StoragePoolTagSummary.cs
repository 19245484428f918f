/*
 * Reads the storage pool tag summary table, either whole or for one disk array, as lists of
 * models. It does not derive from Element: it keeps its own table adapter and transaction, both
 * set in the constructor. Each public Enumerate hands a delegate to EnumerateModel. That method
 * checks the session, runs the delegate, copies every row into a List, and wraps any SqlException
 * in a DataAccessException named after the calling method.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using ZenvoNor;
using Model = ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.StoragePoolTagSummaryTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// ストレージプールTag情報アクセスオブジェクト
    /// </summary>
    [HasAdapterAttribute( true )]
    public class StoragePoolTagSummary
    {
        #region Priate Member
        /// <summary>
        /// テーブルアダプタを取得および設定します。
        /// </summary>
        private TBL_StoragePoolTagSummaryTableAdapter tableAdapter;

        /// <summary>
        /// SQLトランザクションを取得および設定します。
        /// </summary>
        private Transaction dbSession;
        #endregion

        #region プロパティ
        /// <summary>
        /// テーブルアダプタを取得および設定します。
        /// </summary>
        internal TBL_StoragePoolTagSummaryTableAdapter TableAdapter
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
        internal StoragePoolTagSummary( Transaction session )
        {
            Session = session;
            // Both the session and the adapter come from the same transaction, so queries run
            // inside it.
            TableAdapter = session.GetAdapter<TBL_StoragePoolTagSummaryTableAdapter>();
        }

        /// <summary>
        /// ストレージプールTag情報集計テーブルの情報を取得します。
        /// </summary>
        /// <returns>ストレージプールのTag情報集計</returns>
        public List<Model.StoragePoolTagSummary> Enumerate()
        {
            return EnumerateModel(delegate()
            {
                return this.TableAdapter.Enumerate();
            });
        }

        /// <summary>
        /// ストレージプールTag情報集計テーブルの情報を取得します。
        /// </summary>
        /// <returns>ストレージプールのTag情報集計</returns>
        public List<Model.StoragePoolTagSummary> Enumerate( ZenvoNor.Model.DiskArray array )
        {
            return EnumerateModel(delegate()
            {
                // The null check runs inside the delegate, after Session.CheckValidity, so an
                // invalid session is reported before a null array.
                Utility.ThrowNullException( Utility.GetMethodName(), array, "array" );
                return this.TableAdapter.Enumerate( array );
            });
        }
        #endregion

        #region インスタンスプライベートメソッド
        /// <summary>
        /// Modelを列挙して返す
        /// </summary>
        /// <param name="command">DAO内部で使用するコマンド</param>
        private List<Model.StoragePoolTagSummary> EnumerateModel( EnumerateCommand command )
        {
            // Frame 1 is the public method that called this one, so processName reads like
            // "StoragePoolTagSummary.Enumerate" for error reports.
            StackFrame methodInfo = new StackFrame( 1 );
            MethodBase method = methodInfo.GetMethod();
            string processName = string.Format( null, "{0}.{1}", method.DeclaringType.Name, method.Name );

            try
            {
                Session.CheckValidity();

                List<Model.StoragePoolTagSummary> modelList = new List<Model.StoragePoolTagSummary>();
                // The rows are iterated inside the try, so a SqlException raised while reading
                // them is also wrapped.
                foreach ( Model.StoragePoolTagSummary model in command() )
                {
                    modelList.Add( model );
                }
                return modelList;
            }
            catch ( SqlException sqlException )
            {
                // Only SqlException is translated; any other exception, including the argument
                // checks, passes through unchanged.
                throw new DataAccessException( processName, Resource.IDM_SQLEXCEPTION_THROW, sqlException, sqlException.Number, sqlException.Message );
            }
        }
        #endregion

        #region デリゲート型
        /// <summary>
        /// Model列挙コマンド
        /// </summary>
        /// <returns>取得したModelの列挙</returns>
        private delegate IEnumerable<Model.StoragePoolTagSummary> EnumerateCommand();
        #endregion
    }
}
