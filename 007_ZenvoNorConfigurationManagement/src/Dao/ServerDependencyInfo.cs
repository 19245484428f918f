/*
 * Reads server dependency information for a machine by calling the SQL function
 * dbo.FN_GetServerDependencyInfo through a command built from the Transaction, with no table
 * adapter. EnumerateByMachineId validates the machine ID, then queries the function once for the
 * source direction and once for the destination direction via CommandExecute. It returns the side
 * or sides that were asked for. CommandExecute binds the parameters, converts each row with
 * ReaderToDependencyInfo, drops rows with an empty SourceId and tags the rest with their
 * direction. A SqlException from either query is rewrapped as a DataAccessException, and error
 * number 530 gets its own message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// サーバ依存情報の情報元エレメントクラスです。
    /// </summary>
    [IgnoreNoDeleteData(true)]
    [HasAdapter(false)]
    public class ServerDependencyInfo
    {
        #region フィールド
        /// <summary>
        /// The session that commands are created from; set once in the constructor and read by
        /// CommandExecute.
        /// </summary>
        private Transaction dbSession;
        #endregion

        #region 内部コンストラクタ
        internal ServerDependencyInfo(Transaction session)
        {
            Session = session;
        }
        #endregion

        #region プロパティ

        private Transaction Session
        {
            get { return this.dbSession; }
            set { this.dbSession = value; }
        }

        #endregion

        #region メソッド

        #region 要素取得メソッド

        /// <summary>
        /// マシンＩＤに一致するサーバ依存情報を列挙します。
        /// </summary>
        /// <param name="machineId">マシンＩＤ</param>
        /// <param name="direction">取得対象方向</param>
        /// <returns>サーバ依存情報</returns>
        public IEnumerable<ZenvoNor.Model.ServerDependencyInfo> EnumerateByMachineId(Guid machineId, ObjectDirection direction = ObjectDirection.Both)
        {
            try
            {
                // Rejects the machine ID before any query runs; what counts as invalid is decided
                // by Utility.ThrowArgumentException.
                Utility.ThrowArgumentException(Utility.GetMethodName(), machineId, "machineId");

                List<ZenvoNor.Model.ServerDependencyInfo> infoList = new List<ZenvoNor.Model.ServerDependencyInfo>();
                // Both calls below use this same statement; only the @Direction value differs.
                string sql = "SELECT * FROM dbo.FN_GetServerDependencyInfo(@MachineId, @Direction)";

                // 依存元サーバ情報の取得
                List<ZenvoNor.Model.ServerDependencyInfo> listA =
                    CommandExecute(sql, machineId, ObjectDirection.Source);
                // 依存先サーバ情報の取得
                List<ZenvoNor.Model.ServerDependencyInfo> listB =
                    CommandExecute(sql, machineId, ObjectDirection.Destination);

                // Both queries have already run whatever direction is, so direction only picks
                // what is returned: source rows come first, then destination rows for Both. For
                // example, Destination returns just listB even though listA was fetched, and an
                // error in either query still throws.
                if (direction == ObjectDirection.Source || direction == ObjectDirection.Both)
                {
                    infoList.AddRange(listA);
                }
                if (direction == ObjectDirection.Destination || direction == ObjectDirection.Both)
                {
                    infoList.AddRange(listB);
                }
                return infoList;
            }
            catch (SqlException ex)
            {
                // Number 530 is reported with Resource.IDM_OVERSETTING_DEPENDENCY and no extra
                // arguments; any other number is reported with its number and message text.
                if (ex.Number == 530)
                {
                    throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_OVERSETTING_DEPENDENCY, ex);
                }
                else
                {
                    throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
                }
            }
        }
        #endregion

        #region DBアクセスメソッド

        private List<ZenvoNor.Model.ServerDependencyInfo> CommandExecute(string sql, Guid machineId, ObjectDirection direction)
        {
            List<ZenvoNor.Model.ServerDependencyInfo> infoList = new List<ZenvoNor.Model.ServerDependencyInfo>();
            using (SqlCommand cmd = Utility.CreateCommand(Session, sql))
            {
                cmd.Parameters.Add("@MachineId", SqlDbType.UniqueIdentifier, 16);
                // Values are set by index, so this relies on @MachineId being added first and
                // @Direction second.
                cmd.Parameters[0].Value = machineId;
                cmd.Parameters.Add("@Direction", SqlDbType.Int);
                // The function receives the enum's underlying integer, not its name.
                cmd.Parameters[1].Value = (int)direction;

                using (SqlDataReader reader = Utility.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        ZenvoNor.Model.ServerDependencyInfo info = ReaderToDependencyInfo(reader);
                        // 取得したレコードに依存先反映情報がない場合はリストに追加しない
                        if (info.SourceId != Guid.Empty)
                        {
                            // Each kept row is stamped with the direction it was queried for. This
                            // is how callers can tell source rows from destination rows once
                            // EnumerateByMachineId has merged the two lists.
                            info.Direction = direction;
                            infoList.Add(info);
                        }
                    }
                    reader.Close();
                }
            }
            return infoList;
        }

        /// <summary>
        /// Maps one row by column name, so the column order of the function's result does not
        /// matter. A missing column makes GetOrdinal throw IndexOutOfRangeException. A NULL column
        /// leaves that property as the new model object holds it. The two MachineType columns are
        /// cast straight from int with no range check.
        /// </summary>
        private ZenvoNor.Model.ServerDependencyInfo ReaderToDependencyInfo(SqlDataReader reader)
        {
            ZenvoNor.Model.ServerDependencyInfo info = new ZenvoNor.Model.ServerDependencyInfo();
            int ordinal = 0;

            ordinal = reader.GetOrdinal("SourceId");
            if (!reader.IsDBNull(ordinal))
            {
                // SourceId is only set here; if the column is NULL, the value CommandExecute
                // checks against Guid.Empty is whatever the new object already holds.
                info.SourceId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("DestinationId");
            if (!reader.IsDBNull(ordinal))
            {
                info.DestinationId = reader.GetGuid(ordinal);
            }

            ordinal = reader.GetOrdinal("SourceMachineId");
            if (!reader.IsDBNull(ordinal))
            {
                info.SourceMachineId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("SourceMachineName");
            if (!reader.IsDBNull(ordinal))
            {
                info.SourceMachineName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("SourceMachineType");
            if (!reader.IsDBNull(ordinal))
            {
                info.SourceMachineType = (MachineType)reader.GetInt32(ordinal);
            }

            ordinal = reader.GetOrdinal("DestinationMachineId");
            if (!reader.IsDBNull(ordinal))
            {
                info.DestinationMachineId = reader.GetGuid(ordinal);
            }
            ordinal = reader.GetOrdinal("DestinationMachineName");
            if (!reader.IsDBNull(ordinal))
            {
                info.DestinationMachineName = reader.GetString(ordinal);
            }
            ordinal = reader.GetOrdinal("DestinationMachineType");
            if (!reader.IsDBNull(ordinal))
            {
                info.DestinationMachineType = (MachineType)reader.GetInt32(ordinal);
            }
            
            return info;
        }
        #endregion

        #endregion
    }
}
