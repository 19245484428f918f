/*
 * Gives access to disk-array path records through the session's TBL_DiskArrayPathTableAdapter,
 * which the constructor fetches once. The public Enumerate overloads pass a disk array or a
 * machine straight to the adapter and return its sequence. EnumerateModel is a helper for running
 * an enumerate delegate: it first checks the session's validity, then reports any SqlException as
 * a DataAccessException named after the calling method.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using Model = global::ZenvoNor.Model;

    using ConfigurationManagement.Adapter.DiskArrayPathTableAdapters;

    /// <summary>
    /// DiskArrayPathのデータ操作オブジェクトです。
    /// </summary>
    /// <remarks>
    /// データベースとモデルを1対1で操作する場合に使用して下さい。
    /// </remarks>
    [HasAdapter(true)]
    public class DiskArrayPath
    {

        /// <summary>
        /// アダプタを取得、変更します。
        /// </summary>
        internal TBL_DiskArrayPathTableAdapter TableAdapter { get; set; }

        /// <summary>
        /// トランザクションを取得します。
        /// </summary>
        private Transaction Session { get; set; }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="session">DBアクセススーパークラス。</param>
        internal DiskArrayPath(Transaction session)
        {
            // The session is kept so EnumerateModel can check it before running a command.
            this.Session = session;
            // The adapter is taken from the session, so this object works on that session's
            // connection context.
            this.TableAdapter = session.GetAdapter<TBL_DiskArrayPathTableAdapter>();
        }

        /// <summary>
        /// パス情報を列挙します。
        /// </summary>
        /// <param name="array">ディスクアレイモデルオブジェクト。</param>
        /// <returns>パス情報のシーケンス。</returns>
        public System.Collections.Generic.IEnumerable<Model.DiskArrayPath> Enumerate(Model.DiskArray array)
        {
            // Delegates directly to the adapter. SqlException is not wrapped here.
            return this.TableAdapter.Enumerate(array);
        }

        /// <summary>
        /// パス情報を列挙します。
        /// </summary>
        /// <param name="machine">物理サーバモデルオブジェクト。</param>
        /// <returns>パス情報のシーケンス。</returns>
        public System.Collections.Generic.IEnumerable<Model.DiskArrayPath> Enumerate(Model.Machine machine)
        {
            return this.TableAdapter.Enumerate(machine);
        }

        /// <summary>
        /// モデル群を返します。
        /// </summary>
        /// <param name="command">列挙コマンド。</param>
        /// <returns>モデル群。</returns>
        private System.Collections.Generic.IEnumerable<Model.DiskArrayPath> EnumerateModel(EnumerateCommand command)
        {

            // メソッド名を取得します。
            var frame = new System.Diagnostics.StackFrame(1);
            // StackFrame(1) is the caller of this helper, not the helper itself. Its name labels
            // the error, e.g. "DiskArrayPath.Enumerate".
            var method = frame.GetMethod();
            var name = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);

            try
            {
                // Validity is checked before the command runs, so an unusable session fails before
                // any query.
                this.Session.CheckValidity();
                return command();
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // Only SqlException is converted. Other exceptions pass through unchanged.
                throw new DataAccessException(name, Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// Defines a method that enumerates models.
        /// </summary>
        /// <returns>
        /// 列挙したモデルオブジェクト。
        /// </returns>
        private delegate global::System.Collections.Generic.IEnumerable<Model.DiskArrayPath> EnumerateCommand();

    }
}
