/*
 * Reads disk array details from the VIEW_DiskArrayWithStoragePool view through plain SQL text
 * rather than a table adapter. Each query is built with a StringBuilder, run on a command created
 * from the session, and each row is mapped to a Model.DiskArrayDetail by Utility.ReaderToModel.
 * The mapper also receives the extended-parameter DAO, or null when ExtendedParameterFlag is
 * false. Public methods wrap the private query methods and rethrow SqlException as
 * DataAccessException, carrying the SQL error number and message.
 */
namespace ZenvoNor.ConfigurationManagement.Dao
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;

    using Model = ZenvoNor.Model;

    /// <summary>
    /// VIEW_DiskArrayの操作オブジェクトです。
    /// </summary>
    /// <remarks>
    /// DB/APP間でテーブル構造が異なる場合に使用して下さい。
    /// </remarks>
    [HasAdapter(false)]
    public class DiskArrayDetail
    {
        /// <summary>
        /// Set once in the constructor. Used both to create query commands and to obtain the
        /// extended-parameter DAO.
        /// </summary>
        private Transaction m_Session;

        /// <summary>
        /// Backing field for ExtendedParameterFlag. It is protected, so subclasses can set it
        /// directly.
        /// </summary>
        protected bool m_ExtendedParameterFlag;
  
        /// <summary>
        /// トランザクションを取得します。
        /// </summary>
        private Transaction Session { get { return this.m_Session; } }

        /// <summary>
        /// Virtual switch read by ExtendedParameterDao. It decides whether row mapping is handed a
        /// DAO for extended information.
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            get { return this.m_ExtendedParameterFlag; }
            set { this.m_ExtendedParameterFlag = value; }
        }

        /// <summary>
        /// 拡張情報DAOを取得します。
        /// </summary>
        /// <remarks>
        /// 拡張情報を使用しない場合は、ExtendedParameterFlagをfalseにセットしてください。
        /// </remarks>
        public Dao.ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // With the flag off, the mapper receives null instead of a DAO.
                if (!this.ExtendedParameterFlag)
                {
                    return null;
                }

                // Fetched from the session on every get. In the read loops below the getter
                // therefore runs once per mapped row.
                return Session.GetDao<Dao.ExtendedParameter>();
            }
        }

        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        /// <param name="session">DBアクセススーパークラス。</param>
        internal DiskArrayDetail(Transaction session)
        {
            m_Session = session;

            // Extended information is on by default. Callers that do not need it set the flag to
            // false afterwards.
            ExtendedParameterFlag = true;
        }

        /// <summary>
        /// 全てのデータを列挙します。
        /// </summary>
        /// <returns>データベースに格納されている情報。</returns>
        public IEnumerable<Model.DiskArrayDetail> Enumerate()
        {
            try
            {
                // EnumerateByDiskArray is an iterator, so this call only builds the sequence. The
                // SQL runs later, when the caller enumerates it.
                return this.EnumerateByDiskArray();
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// 全てのディスクアレイを列挙します。
        /// </summary>
        /// <returns>ディスクアレイ群。</returns>
        private IEnumerable<Model.DiskArrayDetail> EnumerateByDiskArray()
        {
            // As an iterator, this method opens the command and reader only when enumeration
            // starts. The using blocks dispose both when enumeration ends, including when the
            // caller stops early.
            var builder = new System.Text.StringBuilder();

            // SQL文を作ります。
            builder.AppendFormat("SELECT DISTINCT * FROM VIEW_DiskArrayWithStoragePool ");
            builder.AppendFormat("ORDER BY Name");

            using (var command = Utility.CreateQuery(this.Session))
            {
                command.CommandText = builder.ToString();
                using (var reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // One model is yielded per row, in Name order.
                        yield return Utility.ReaderToModel<Model.DiskArrayDetail>(reader, this.ExtendedParameterDao);
                    }
                }
            }
        }

        /// <summary>
        /// 指定したIDを持つディスクアレイを返します。
        /// </summary>
        /// <param name="diskArrayId">ディスクアレイID。</param>
        /// <returns>指定したIDと一致した場合はディスクアレイ。それ以外はnull。</returns>
        public Model.DiskArrayDetail Read(Guid diskArrayId)
        {
            try
            {
                return this.ReadByDiskArrayId(diskArrayId);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        private Model.DiskArrayDetail ReadByDiskArrayId(Guid diskArrayId)
        {
            var builder = new System.Text.StringBuilder();
            builder.AppendFormat("SELECT DISTINCT * FROM VIEW_DiskArrayWithStoragePool ");
            // The Guid is formatted with its default hyphenated form inside quotes. Because of
            // ORDER BY Name, if the view yields several rows for one id, the alphabetically first
            // Name is the one returned.
            builder.AppendFormat("WHERE Identifier = '{0}' ORDER BY Name", diskArrayId);

            using (var command = Utility.CreateQuery(Session))
            {
                command.CommandText = builder.ToString();
                using (var reader = Utility.ExecuteReader(command))
                {
                    // データを返します。
                    while (reader.Read())
                    {
                        // Returns on the first row read. With no rows the loop never runs and
                        // control falls through to the null below.
                        return Utility.ReaderToModel<Model.DiskArrayDetail>(reader, ExtendedParameterDao);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 指定したモデルの情報を持つディスクアレイを返します。
        /// </summary>
        /// <param name="model">ディスクボリューム。</param>
        /// <returns>一致するディスクアレイが存在しない場合はnull。</returns>
        public Model.DiskArrayDetail Read(Model.DiskVolume model)
        {
            try
            {
                // Rejects a null volume through Utility.ThrowNullException before any SQL is
                // built.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                return this.ReadByDiskVolume(model);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
            }
        }

        /// <summary>
        /// ディスクボリュームからディスクアレイ情報を取得します。
        /// </summary>
        private Model.DiskArrayDetail ReadByDiskVolume(Model.DiskVolume model)
        {
            var builder = new System.Text.StringBuilder();
            builder.AppendFormat("SELECT DISTINCT ");
            builder.AppendFormat("VIEW_DiskArrayWithStoragePool.* ");
            builder.AppendFormat("FROM ");
            builder.AppendFormat("VIEW_DiskArrayWithStoragePool INNER JOIN ");
            // The join maps a volume to its array: a TBL_DiskVolume row's DiskArrayId matches the
            // view's Identifier.
            builder.AppendFormat("TBL_DiskVolume ON VIEW_DiskArrayWithStoragePool.Identifier = TBL_DiskVolume.DiskArrayId ");
            builder.AppendFormat("WHERE ");
            // The filter is on the volume's own Identifier, so at most the arrays that volume
            // references are selected.
            builder.AppendFormat("TBL_DiskVolume.Identifier = '{0}' ", model.Identifier);
            builder.AppendFormat("ORDER BY Name");

            using (var command = Utility.CreateQuery(Session))
            {
                command.CommandText = builder.ToString();

                using (var reader = Utility.ExecuteReader(command))
                {
                    // レコードを返します。
                    while (reader.Read())
                    {
                        // Only the first row is mapped. Null is returned when the volume has no
                        // matching array.
                        return Utility.ReaderToModel<Model.DiskArrayDetail>(reader, ExtendedParameterDao);
                    }
                }
            }

            return null;
        }
    }
}
