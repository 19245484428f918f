/*
 * Reads configuration and status data for batch jobs from SQL Server through one Transaction
 * session. The data covers running machines, IP address maps, machine status counts, profile
 * relations, VLAN and virtual network topology, and single target models. Most public methods
 * follow the same path: they build a SqlCommand from the session, read each row of a SqlDataReader
 * into Model objects or dictionaries, and rethrow SqlException as DataAccessException. Other DAOs
 * come from the same session through Session.GetDao<T>(). Status counts flow through
 * SumSummaryStatus and AddSummary, fed either by GetGroupSummary for a list of ids or by
 * EnumerateGroupMachineSummary for the whole view. ExtendedParameterFlag decides whether model
 * readers also receive the extended parameter DAO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter;
using System.Net.NetworkInformation;
using System.Net;
using System.Collections;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// バッチ用DAO
    /// </summary>
    [HasAdapter(false)]
    public class BatchCollector
    {
        /// <summary>
        /// The queries use each member's ToString() text as a view name, so a member name must
        /// match its database view exactly, and renaming a member changes the SQL that is sent. The
        /// numeric values are never read by the code here.
        /// </summary>
        private enum ViewName
        {
            /// <summary>
            /// VMサーバ稼動情報と定義の関連ビュー
            /// </summary>
            VIEW_RunningMachineWithDefinition = 0,

            /// <summary>
            /// VMサーバ稼動情報とモデルグループの関連ビュー
            /// </summary>
            VIEW_RunningMachineWithModelGroup = 1,

            /// <summary>
            /// 定義と監視IPの関連ビュー
            /// </summary>
            VIEW_DefinitionWithMonitoringIpAddress = 2,

            /// <summary>
            /// 定義とプライマリIPの関連ビュー
            /// </summary>
            VIEW_DefinitionWithPrimaryIpAddress = 3,

            /// <summary>
            /// 監視機能の監視スレーブまたは監視スレーブリソースプールであるVM稼働情報と定義を結び付けたビュー
            /// </summary>
            VIEW_RunningMonitoringHosts = 4,

            /// <summary>
            /// プールマシンとモデルグループの関連ビュー
            /// </summary>
            VIEW_PoolMachineWithModelGroup = 5,
        }

        /// <summary>
        /// Set once by the constructor and never replaced. Every query, command and GetDao call in
        /// this class goes through this session, so all reads share its connection and transaction.
        /// </summary>
        private Transaction m_Session;
        /// <summary>
        /// Read-only accessor used by every method. It does not check the session, so a null
        /// session passed to the constructor fails at the first query or DAO lookup.
        /// </summary>
        private Transaction Session { get { return m_Session; } }

        /// <summary>
        /// 追加パラメータの読み取りを行うかどうかを取得または設定します
        /// </summary>
        protected bool m_ExtendedParameterFlag = true;

        /// <summary>
        /// 追加パラメータの読み取りを行うかどうかを取得または設定します
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            // Changing the flag affects only reads made after the change, because
            // ExtendedParameterDao checks it again on every access instead of caching the result.
            set { m_ExtendedParameterFlag = value; }
            get { return m_ExtendedParameterFlag; }
        }

        /// <summary>
        /// 追加パラメータのDAOを使用した処理を行うかどうかを取得します
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // When the flag is off, callers receive null. ReaderToServerGroupModel then skips
                // epDao.Enumerate, and each ModelReader call receives a null DAO.
                if (!this.ExtendedParameterFlag)
                {
                    return null;
                }
                // The DAO is asked for from the session on every property access. Loops that pass
                // ExtendedParameterDao per row therefore make this call once per row.
                return Session.GetDao<ExtendedParameter>();
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal BatchCollector(Transaction session)
        {
            // No validation is done here. The session must stay open for as long as this object is
            // used, because no method opens or reopens a connection.
            this.m_Session = session;
        }

        /// <summary>
        /// 指定したモデルグループ以下の稼動中のすべてのVMサーバを取得する
        /// </summary>
        /// <param name="model">モデルグループ</param>
        /// <returns>VMサーバIDをキー、VMサーバをバリューとするディクショナリ</returns>
        public Dictionary<Guid, Model.Machine> GetRunningMachineWithDefinition(Model.ServerGroup model)
        {
            try
            {
                // The null check runs inside the try block but before any SQL is built. A null
                // model therefore never reaches the query.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The group identifier is placed as a quoted literal in the WHERE clause. The
                // result holds the rows of VIEW_RunningMachineWithDefinition whose OwnerGroupId
                // equals that group.
                string selectQuery = string.Format(
                    "SELECT * FROM {0} WHERE OwnerGroupId = '{1}'",
                    ViewName.VIEW_RunningMachineWithDefinition.ToString(),
                    model.Identifier);

                // The command comes from the session helper and its text is assigned afterwards.
                // This command is not wrapped in a using block, unlike the reader.
                SqlCommand sqlCommand = Utility.CreateQuery(Session);
                sqlCommand.CommandText = selectQuery;
                // Keyed by the value in column 0 of each row. The remaining columns are mapped
                // into a Machine by ModelReader.
                Dictionary<Guid, Model.Machine> returnList = new Dictionary<Guid, Model.Machine>();

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        //ServerDefinitionIdを取得
                        Guid serverDefinitionId = sqlDR.GetGuid(0);
                        // ExtendedParameterDao is evaluated per row, so it is null when
                        // ExtendedParameterFlag is false.
                        Model.Machine machineModel = ModelReader.Machine(sqlDR, ExtendedParameterDao);
                        // Dictionary.Add throws ArgumentException if two rows share the same
                        // column-0 id. That exception is not converted, because the catch block
                        // handles only SqlException.
                        returnList.Add(serverDefinitionId, machineModel);
                    }
                }

                return returnList;
            }
            catch (SqlException sqlex)
            {
                // Wraps the SqlException with the method name, the resource message id, the SQL
                // error number and the message. Every other exception type passes through
                // unchanged.
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// モデルグループに属するVMを取得する処理
        /// </summary>
        /// <returns>モデルグループのディクショナリ</returns>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public Dictionary<Guid, Model.ServerGroup> GetRunningMachineIdWithModelGroup()
        {
            try
            {
                // This CreateQuery overload takes the view name instead of command text. The
                // result set therefore comes from VIEW_RunningMachineWithModelGroup with no filter
                // applied here.
                SqlCommand sqlCommand = Utility
                    .CreateQuery(ViewName.VIEW_RunningMachineWithModelGroup.ToString(), Session);

                Dictionary<Guid, Model.ServerGroup> dic = new Dictionary<Guid, Model.ServerGroup>();

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        // Column 0 of each row is used as the key. Any duplicate value makes the
                        // Add below throw ArgumentException, which is not wrapped.
                        Guid runningMachineId = sqlDR.GetGuid(0);

                        // Maps the server group columns by name. Every column that
                        // ReaderToServerGroupModel looks up must be present in this view.
                        Model.ServerGroup modelGroup = ReaderToServerGroupModel(sqlDR, this.ExtendedParameterDao);

                        dic.Add(runningMachineId, modelGroup);
                    }
                }

                return dic;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// VMサーバ定義IDをキーにし、監視IPをバリューとするディクショナリを取得する
        /// </summary>
        /// <returns>VMサーバ定義IDをキー、監視IPをバリューとするディクショナリ</returns>
        public Dictionary<Guid, IPAddress> GetDefinitionWithMonitoringIpAddress()
        {
            try
            {
                // Reads the whole VIEW_DefinitionWithMonitoringIpAddress view. Column 0 must be a
                // uniqueidentifier and column 1 a textual IP address.
                SqlCommand sqlCommand = Utility
                    .CreateQuery(ViewName.VIEW_DefinitionWithMonitoringIpAddress.ToString(), Session);

                Dictionary<Guid, IPAddress> dic = new Dictionary<Guid, IPAddress>();

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        //VMサーバ定義IDを取得
                        Guid vmserverDefinitionId = sqlDR.GetGuid(0);

                        //監視IPを取得
                        IPAddress ipAddress = IPAddress.Parse(sqlDR.GetString(1));

                        // A NULL or malformed address in column 1 throws from GetString or
                        // IPAddress.Parse, and neither of those exceptions becomes a
                        // DataAccessException. A duplicate definition id throws from Add.
                        dic.Add(vmserverDefinitionId, ipAddress);
                    }
                }

                return dic;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// VMサーバ定義IDをキーにし、プライマリIPをバリューとするディクショナリを取得する
        /// </summary>
        /// <returns>VMサーバ定義IDをキー、プライマリIPをバリューとするディクショナリ</returns>
        public Dictionary<Guid, IPAddress> GetDefinitionWithPrimaryIpAddress()
        {
            try
            {
                // Reads VIEW_DefinitionWithPrimaryIpAddress with the same column layout as the
                // monitoring IP view: definition id first, address text second.
                SqlCommand sqlCommand = Utility
                    .CreateQuery(ViewName.VIEW_DefinitionWithPrimaryIpAddress.ToString(), Session);

                Dictionary<Guid, IPAddress> dic = new Dictionary<Guid, IPAddress>();

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        //VMサーバ定義IDを取得
                        Guid vmserverDefinitionId = sqlDR.GetGuid(0);

                        //プライマリIPを取得
                        IPAddress ipAddress = IPAddress.Parse(sqlDR.GetString(1));

                        // The same rules as the monitoring IP map apply. Each definition id may
                        // appear once, and every address must parse, or the whole call fails.
                        dic.Add(vmserverDefinitionId, ipAddress);
                    }
                }

                return dic;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 指定したモデルグループに属するグループ・物理マシンの状態を集計する。
        /// </summary>
        /// <param name="model">モデルグループ</param>
        /// <returns>モデルグループに属するグループ・物理マシンの状態集計情報</returns>
        public GroupMachineSummary CollectSummaryServerGroup(Model.ServerGroup model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The server group DAO is taken from the shared session. It lists every identifier
                // beneath the given group, including nested ones as its name states.
                ServerGroup modelGroupDao = Session.GetDao<ServerGroup>();

                // summary is overwritten by GetGroupSummary when any ids exist. returnSummary is
                // the object actually returned, and it stays as freshly constructed when the group
                // yields no ids.
                GroupMachineSummary summary = new GroupMachineSummary();
                GroupMachineSummary returnSummary = new GroupMachineSummary();

                //指定したグループ配下の全ID一覧を取ってくる
                List<Guid> list = new List<Guid>(
                    modelGroupDao.EnumerateAllIdentifier(model));

                // This guard is needed because an empty list would make GetGroupSummary emit "IN
                // ()", which SQL Server rejects as a syntax error.
                if (list.Count > 0)
                {
                    summary = this.GetGroupSummary(list);

                    // Adds the eight counters from summary into returnSummary. Because
                    // returnSummary starts fresh, the result equals the counts of summary.
                    this.AddSummary(summary, returnSummary);
                }

                return returnSummary;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 物理マシングループの状態を集計して返す
        /// </summary>
        /// <param name="model">集計する物理マシングループ情報</param>
        /// <returns>集計された物理マシングループの状態情報</returns>
        public GroupMachineSummary CollectSummaryPhysicalGroup(Model.PhysicalGroup model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                // The physical group DAO supplies the ids beneath the physical group. Summing then
                // follows the same path as for server groups.
                PhysicalGroup physicalMachineGroupDao = Session.GetDao<PhysicalGroup>();

                GroupMachineSummary summary = new GroupMachineSummary();
                GroupMachineSummary returnSummary = new GroupMachineSummary();

                //指定したグループ配下の全ID一覧を取ってくる
                List<Guid> list = new List<Guid>(physicalMachineGroupDao.EnumerateAllIdentifier(model));

                // As for server groups, skipping an empty id list avoids sending an empty IN list
                // to SQL Server.
                if (list.Count > 0)
                {
                    summary = this.GetGroupSummary(list);

                    this.AddSummary(summary, returnSummary);
                }

                return returnSummary;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 指定したマネージャの全体の状態を集計する。
        /// </summary>
        /// <param name="model">マネージャ</param>
        /// <returns>マネージャ全体の状態集計情報</returns>
        public GroupMachineSummary CollectSummaryManager(Model.Manager model)
        {
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                Manager managerDao = Session.GetDao<Manager>();

                GroupMachineSummary summary = new GroupMachineSummary();
                GroupMachineSummary returnSummary = new GroupMachineSummary();

                // The id list holds just the manager's own identifier. The summary therefore
                // covers only rows of VIEW_GroupMachineSummary whose TargetId equals the manager
                // id.
                List<Guid> list = new List<Guid>();
                list.Add(model.Identifier);

                // The list was given one element just above, so this branch always runs for a
                // non-null manager.
                if (list.Count > 0)
                {
                    summary = this.GetGroupSummary(list);

                    this.AddSummary(summary, returnSummary);
                }

                return returnSummary;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 全体を集計する
        /// </summary>
        /// <returns>全マシンの状態集計情報</returns>
        public GroupMachineSummary CollectSummaryStatus()
        {
            try
            {
                // Counts are added into this object row by row. A status that never occurs leaves
                // its counter as constructed.
                GroupMachineSummary returnSummary = new GroupMachineSummary();
                StringBuilder sb = new StringBuilder();
                // Groups every TBL_Machine row by SummaryStatus and counts each group, producing
                // one row per distinct status. For example, three Normal machines and one Error
                // machine give the rows (Normal, 3) and (Error, 1).
                sb.AppendFormat("SELECT Machine.SummaryStatus AS SummaryStatus, ");
                sb.AppendFormat("COUNT(Machine.SummaryStatus) AS MachineNumber ");
                sb.AppendFormat("FROM TBL_Machine AS Machine ");
                sb.AppendFormat("GROUP BY SummaryStatus");

                // The command is disposed when the using block ends. The reader inside it is also
                // disposed before the summary is returned.
                using (SqlCommand command = Utility.CreateQuery(Session))
                {
                    command.CommandText = sb.ToString();
                    GroupMachineSummary status = new GroupMachineSummary();
                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            // Both values are unboxed straight from object. SummaryStatus must
                            // come back as an int to cast to the enum, and COUNT returns int in
                            // SQL Server. Tracing the example above: Normal += 3 and Error += 1.
                            SumSummaryStatus(returnSummary, (SummaryStatus)reader["SummaryStatus"], (Int32)reader["MachineNumber"]);
                        }
                    }
                    return returnSummary;
                }
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// グループ配下の状態情報を集計する
        /// </summary>
        /// <param name="summary">集計元の情報</param>
        /// <param name="addSummary">集計結果格納先</param>
        private void AddSummary(GroupMachineSummary summary, GroupMachineSummary addSummary)
        {
            // Only addSummary changes, and summary is left as it was. For example,
            // addSummary.Normal 2 plus summary.Normal 5 becomes 7, and the same addition happens
            // for all eight counters.
            addSummary.Unknown += summary.Unknown;
            addSummary.Normal += summary.Normal;
            addSummary.Error += summary.Error;
            addSummary.Warning += summary.Warning;
            addSummary.Maintenance += summary.Maintenance;
            addSummary.Execute += summary.Execute;
            addSummary.Pool += summary.Pool;
            addSummary.Discovered += summary.Discovered;
        }

        /// <summary>
        /// サマリーステータスによって集計
        /// </summary>
        /// <param name="summary">集計結果格納先</param>
        /// <param name="eStatus">サマリーステータス</param>
        /// <param name="number">マシン数</param>
        private void SumSummaryStatus(GroupMachineSummary summary, SummaryStatus eStatus, int number)
        {
            // Adds number to the one counter that matches eStatus and returns. A status value
            // outside these eight falls through every branch and changes nothing. For example,
            // (Warning, 4) adds 4 to summary.Warning only.
            if (eStatus == SummaryStatus.Unknown)
            {
                summary.Unknown += number;
                return;
            }
            else if (eStatus == SummaryStatus.Normal)
            {
                summary.Normal += number;
                return;
            }
            else if (eStatus == SummaryStatus.Error)
            {
                summary.Error += number;
                return;
            }
            else if (eStatus == SummaryStatus.Warning)
            {
                summary.Warning += number;
                return;
            }
            else if (eStatus == SummaryStatus.Maintenance)
            {
                summary.Maintenance += number;
                return;
            }
            else if (eStatus == SummaryStatus.Execute)
            {
                summary.Execute += number;
                return;
            }
            else if (eStatus == SummaryStatus.Pool)
            {
                summary.Pool += number;
                return;
            }
            else if (eStatus == SummaryStatus.Discovered)
            {
                summary.Discovered += number;
                return;
            }
        }

        /// <summary>
        /// サーバグループ情報へ値を格納し返すメソッド。
        /// </summary>
        /// <param name="reader">データベースからの結果が格納されているインスタンス</param>
        /// <param name="epDao">取得場所に関する追加情報を読み取るためのDAOインスタンス</param>
        /// <returns>サーバグループ情報</returns>
        private static Model.ServerGroup ReaderToServerGroupModel(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Columns are looked up by name, so their order in the view does not matter. A missing
            // column makes GetOrdinal throw IndexOutOfRangeException. A NULL column leaves the
            // matching property at whatever the new ServerGroup holds.
            Model.ServerGroup result = new Model.ServerGroup();
            int ordinal = 0;

            // サーバグループIDを取得する。
            ordinal = reader.GetOrdinal("ServerGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                result.Identifier = reader.GetGuid(ordinal);
            }

            // サーバグループ名を取得する。
            ordinal = reader.GetOrdinal("ServerGroupName");
            if (!reader.IsDBNull(ordinal))
            {
                result.Name = reader.GetString(ordinal);
            }

            // 親グループIDを取得する。
            ordinal = reader.GetOrdinal("ParentGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                result.ParentGroupId = reader.GetGuid(ordinal);
            }

            // OSの種類を取得する。
            ordinal = reader.GetOrdinal("OperatingSystemType");
            if (!reader.IsDBNull(ordinal))
            {
                // Enum.ToObject does not validate the value. An integer with no defined
                // OperatingSystemType member still becomes that enum value.
                result.OperatingSystemType = 
                    (OperatingSystemType)Enum.ToObject(typeof(OperatingSystemType), reader.GetInt32(ordinal));
            }

            // プールサーバに登録された検索範囲を取得する。
            ordinal = reader.GetOrdinal("PoolServerSearchMode");
            if (!reader.IsDBNull(ordinal))
            {
                // The same unvalidated integer-to-enum conversion applies to PoolRange.
                result.PoolServerSearchMode = 
                    (PoolRange)Enum.ToObject(typeof(PoolRange), reader.GetInt32(ordinal));
            }

            // 優先順位を取得する。
            ordinal = reader.GetOrdinal("ServerGroupPriority");
            if (!reader.IsDBNull(ordinal))
            {
                result.Priority = reader.GetInt32(ordinal);
            }

            // Web NIC IPアドレスを取得する。
            ordinal = reader.GetOrdinal("DpmWebIpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // The address is stored as text and parsed here. A non-NULL value that is not a
                // valid IP address throws FormatException.
                result.DpmWebIpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // 管理NIC IPアドレスを取得する。
            ordinal = reader.GetOrdinal("DpmManagerIpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                result.DpmManagerIpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // SAN Boot利用フラグを取得する。
            ordinal = reader.GetOrdinal("SanBootFlag");
            if (!reader.IsDBNull(ordinal))
            {
                result.SanBootFlag = reader.GetBoolean(ordinal);
            }

            // サーバグループ説明を取得する。
            ordinal = reader.GetOrdinal("ServerGroupDescription");
            if (!reader.IsDBNull(ordinal))
            {
                result.Description = reader.GetString(ordinal);
            }

            // サーバグループ種別を取得する。
            ordinal = reader.GetOrdinal("ServerGroupType");
            if (!reader.IsDBNull(ordinal))
            {
                // The server group type integer is converted without checking that it names a
                // defined ServerGroupType member.
                result.Type = (ServerGroupType)Enum.ToObject(typeof(ServerGroupType), reader.GetInt32(ordinal));
            }

            // リソースグループを取得する。
            ordinal = reader.GetOrdinal("ResourceGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                result.ResourceGroupId = reader.GetGuid(ordinal);
            }

            // The two default account columns follow the same rule as the rest: they are copied
            // only when not NULL.
            ordinal = reader.GetOrdinal("DefaultAccount");
            if (!reader.IsDBNull(ordinal))
            {
                result.DefaultAccount = reader.GetString(ordinal);
            }

            ordinal = reader.GetOrdinal("DefaultPassword");
            if (!reader.IsDBNull(ordinal))
            {
                result.DefaultPassword = reader.GetString(ordinal);
            }

            // 追加情報を読み込む。
            if (epDao != null)
            {
                // Runs last, after every column has been read, so the extended parameter DAO can
                // use the group's Identifier. It is skipped when the caller passed null.
                epDao.Enumerate(result);
            }
            return result;
        }

        /// <summary>
        /// 指定したグループIDのリストからグループ・物理マシンの状態を集計する
        /// </summary>
        /// <param name="list">グループIDリスト</param>
        /// <returns>グループ・物理マシンの状態集計情報</returns>
        private GroupMachineSummary GetGroupSummary(List<Guid> list)
        {
            // Throws on a null list. An empty list must not reach this point, because the IN
            // clause built below would be empty and invalid.
            Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

            // Each id is wrapped in single quotes for an IN list. Two ids produce WHERE (TargetId
            // IN ('id1','id2')).
            string[] lisString = new string[list.Count];
            int i = 0;
            foreach (Guid id in list)
            {
                lisString[i] = "'" + id.ToString() + "'";
                i++;
            }

            string selectQuery = "SELECT * FROM VIEW_GroupMachineSummary";
            selectQuery += string.Format(" WHERE (TargetId IN ({0}))", string.Join(",", lisString));

            // A SqlCommand is created directly instead of through Utility so that Transaction and
            // CommandTimeout can be set. SqlClient refuses to run a command on a connection with a
            // pending local transaction unless the command carries that transaction.
            using (SqlCommand command = new SqlCommand(selectQuery, Session.DbConnection))
            {
                command.Transaction = Session.DbTransaction;
                // Uses the LargeTransactionTimeout setting. Summing over many target ids may take
                // longer than the default 30-second command timeout.
                command.CommandTimeout = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.LargeTransactionTimeout;

                // One summary is shared by all rows. Rows from different target ids with the same
                // status are added together, so the result is a total over the whole list.
                GroupMachineSummary status = new GroupMachineSummary();
                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // Each view row carries a SummaryStatus and a MachineNumber. For example,
                        // rows (A, Normal, 2) and (B, Normal, 3) yield Normal = 5.
                        SumSummaryStatus(status, (SummaryStatus)reader["SummaryStatus"], (Int32)reader["MachineNumber"]);
                    }
                }
                return status;
            }
        }

        /// <summary>
        /// 指定したIDリストに紐づいたVMサーバ稼動情報の取得を行う
        /// </summary>
        /// <param name="ids">ID一覧</param>
        /// <returns>VMサーバIDをキー、VMサーバ情報をバリューとするディクショナリ</returns>
        public Dictionary<Guid, Model.Machine> GetRunningMachineWithDefinition(IEnumerable<Guid> ids)
        {
            try
            {
                // A null sequence is rejected before it is enumerated.
                Utility.ThrowNullException(Utility.GetMethodName(), ids, "ids");

                Dictionary<Guid, Model.Machine> returnList = new Dictionary<Guid, Model.Machine>();

                // The sequence is enumerated twice, first to count it and then to fill the array.
                // ids must therefore yield the same items both times: a longer second pass
                // overruns strIds, and a shorter one leaves null entries.
                int idCount = 0;
                int i = 0;
                foreach (Guid id in ids)
                {
                    idCount++;
                }

                // Returning early avoids building an empty IN list, which SQL Server would reject.
                if (idCount == 0)
                {
                    return returnList;
                }

                string[] strIds = new string[idCount];

                foreach (Guid id in ids)
                {
                    strIds[i] = "'" + id.ToString() + "'";
                    i++;
                }

                // Filters VIEW_RunningMachineWithDefinition by ServerDefinitionId. Ids with no
                // running machine simply produce no rows, so the result may have fewer entries
                // than ids.
                string selectQuery = string.Format("SELECT * FROM {0} WHERE (ServerDefinitionId IN ({1}))", ViewName.VIEW_RunningMachineWithDefinition.ToString(), string.Join(",", strIds));

                SqlCommand sqlCommand = Utility.CreateQuery(Session);
                sqlCommand.CommandText = selectQuery;

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        // Column 0 is used as the key, as in the group-based overload. Duplicate
                        // values throw from Add without being wrapped.
                        Guid id = sqlDR.GetGuid(0);
                        Model.Machine machineModel = ModelReader.Machine(sqlDR, ExtendedParameterDao);
                        returnList.Add(id, machineModel);
                    }
                }

                return returnList;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 指定したVMサーバ稼動情報のポリシーリソースを取得する
        /// </summary>
        /// <param name="runningMachine">検索VMサーバ稼動情報</param>
        /// <returns>稼動中グループ、ポリシー所属グループ、ポリシーの集約モデル</returns>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public PolicyGroups GetRunningPolicy(Model.Machine runningMachine)
        {
            try
            {
                // Rejects a null machine. A machine that is not Running returns an empty
                // PolicyGroups without touching the database.
                Utility.ThrowNullException(Utility.GetMethodName(), runningMachine, "runningMachine");
                PolicyGroups returnItems = new PolicyGroups();

                // 稼動中でない場合はポリシー取得をしない
                if (runningMachine.RunningStatus != RunningStatus.Running)
                {
                    return returnItems;
                }

                //稼動中グループ、ポリシー所属グループ、ポリシー種別、ポリシーエントリIDの取得をを行う
                Guid rGroupId = Guid.Empty;
                Guid pGroupId = Guid.Empty;
                Guid policyId = Guid.Empty;

                // Calls the table-valued function FN_FindPolicyGroup with the machine's
                // PreviousGroupId as its single parameter.
                string selectQuery = "SELECT * FROM dbo.FN_FindPolicyGroup(@GroupId)";

                SqlCommand sqlCommand = Utility.CreateCommand(Session, selectQuery);
                // The parameter is typed uniqueidentifier with the size from
                // Constant.GUID_BYTE_SIZE. Its value is set through index 0, which is the only
                // parameter.
                sqlCommand.Parameters.Add("@GroupId", SqlDbType.UniqueIdentifier, Constant.GUID_BYTE_SIZE);
                sqlCommand.Parameters[0].Value = runningMachine.PreviousGroupId;

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    // If the function returns several rows, each one overwrites the previous, so
                    // the last row read decides the three ids.
                    while (sqlDR.Read())
                    {
                        rGroupId = sqlDR.GetGuid(0);
                        pGroupId = sqlDR.GetGuid(1);
                        policyId = sqlDR.GetGuid(2);
                    }
                }

                /*ポリシー類および、モデルグループに紐づくポリシー所属グループは
                    物理グループとサーバグループに存在するものの、稼動中グループは
                    物理グループしか指定できないため、稼動中グループとポリシー所属グループを
                    それぞれ別のクエリで処理する。
                    なおポリシー取得該当がないとき、残りのクエリの処理がスキップされないので 
                    稼動中グループのみ最初に取得する*/
                if (pGroupId == Guid.Empty)
                {
                    // Only the running group is filled in. PolicyGroup and Policy stay as the new
                    // PolicyGroups object holds them.
                    ServerGroup modelGroupDao = Session.GetDao<ServerGroup>();
                    returnItems.RunningGroup = modelGroupDao.Read(rGroupId);
                    return returnItems;
                }

                // 稼動中グループのサーバグループIDを参照する条件を設定する。
                if (rGroupId == pGroupId)
                {
                    string[] queries = 
                    {
                        // 稼動中グループを参照する。
                        "SELECT * FROM TBL_ServerGroup WHERE Identifier = @Id0",

                        // ポリシーの情報を参照する。
                        "SELECT * FROM TBL_Policy WHERE Identifier = @Id1",
                    };

                    Utility.CreateMultiQueryCommand(Session, queries,
                        rGroupId, policyId);
                }
                else
                {
                    string[] queries = 
                    {
                        // 稼動中グループを参照する。
                        "SELECT * FROM TBL_ServerGroup WHERE Identifier = @Id0",

                        // ポリシー所属グループを参照する。
                        "SELECT * FROM TBL_ServerGroup WHERE Identifier = @Id1",

                        // ポリシーの情報を参照する。
                        "SELECT * FROM TBL_Policy WHERE Identifier = @Id2",
                    };

                    Utility.CreateMultiQueryCommand(Session, queries,
                        rGroupId, pGroupId, policyId);
                }

                // ReadPolicyGroups builds its own command from the three ids and reads all result
                // sets.
                return this.ReadPolicyGroups(rGroupId, pGroupId, policyId);
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// ポリシーを取得する。
        /// </summary>
        /// <param name="runningGroupId">指定サーバグループ</param>
        /// <param name="policyGroupId">ポリシー所属グループ</param>
        /// <param name="policyId">ポリシー</param>
        /// <returns>ポリシーを含む集約モデル</returns>
        private PolicyGroups ReadPolicyGroups(Guid runningGroupId, Guid policyGroupId, Guid policyId)
        {
            SqlCommand sqlCommand;

            // 稼動中グループのサーバグループIDを参照する条件を設定する。
            if (runningGroupId == policyGroupId)
            {
                string[] queries = 
                {
                    // 稼動中グループを参照する。
                    "SELECT * FROM TBL_ServerGroup WHERE Identifier = @Id0",

                    // ポリシーの情報を参照する。
                    "SELECT * FROM TBL_Policy WHERE Identifier = @Id1",
                };

                // The Guid arguments follow the order of the @Id0 and @Id1 placeholders in the
                // query array.
                sqlCommand = Utility.CreateMultiQueryCommand(Session, queries, 
                    runningGroupId, policyId);
            }
            else
            {
                string[] queries = 
                {
                    // 稼動中グループを参照する。
                    "SELECT * FROM TBL_ServerGroup WHERE Identifier = @Id0",

                    // ポリシー所属グループを参照する。
                    "SELECT * FROM TBL_ServerGroup WHERE Identifier = @Id1",

                    // ポリシーの情報を参照する。
                    "SELECT * FROM TBL_Policy WHERE Identifier = @Id2",
                };

                // Here three Guids fill @Id0, @Id1 and @Id2, in the same order as the three SELECT
                // statements.
                sqlCommand = Utility.CreateMultiQueryCommand(Session, queries,
                    runningGroupId, policyGroupId, policyId);
            }

            PolicyGroups returnItems = new PolicyGroups();

            // The result sets are read strictly in query order with NextResult. Reordering the
            // queries without changing these reads would map rows onto the wrong model.
            using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
            {
                // 稼動中グループを取得する
                while (sqlDR.Read())
                {
                    // If the running group query returns more than one row, the last one is kept.
                    // If it returns none, RunningGroup stays as constructed.
                    returnItems.RunningGroup =
                        ModelReader.ServerGroup(sqlDR, ExtendedParameterDao);
                }

                // ポリシー所属グループを取得する
                sqlDR.NextResult();
                // With two queries the reader is already on the policy result set at this point.
                // The policy group is then a Copy of the running group instead of being read from
                // the database.
                if (runningGroupId == policyGroupId)
                {
                    // 稼動中グループとポリシー所属グループが同じなら、参照しない。
                    returnItems.PolicyGroup = new ZenvoNor.Model.ServerGroup();
                    returnItems.PolicyGroup.Copy(returnItems.RunningGroup);
                }
                else
                {
                    while (sqlDR.Read())
                    {
                        returnItems.PolicyGroup =
                            ModelReader.ServerGroup(sqlDR, ExtendedParameterDao);
                    }

                    // The extra NextResult is needed only in the three-query case, to move from
                    // the policy group set to the policy set.
                    sqlDR.NextResult();
                }

                // ポリシーを取得する
                while (sqlDR.Read())
                {
                    // The policy is mapped by ModelReader.Policy, and the last row read wins.
                    returnItems.Policy = ModelReader.Policy(sqlDR, ExtendedParameterDao);
                }

                sqlDR.NextResult();
            }
            return returnItems;
        }

        /// <summary>
        /// 各サーバグループに関連する公衆NW用のIPを取得する。
        /// </summary>
        /// <returns>サーバグループ毎に公衆NW用のIPリストを返す。</returns>
        public Dictionary<Guid, Dictionary<String, String>> GetPublicIPAddress()
        {
            try
            {
                // The outer key is the server group id. The inner map goes from internal IP text
                // to computed public IP text.
                Dictionary<Guid, Dictionary<String, String>> ret = new Dictionary<Guid, Dictionary<String, String>>();
                // The view's columns are read by position: 0 group id, 1 internal IP, 2 private
                // range start, 3 public range start, and 4 public range end, which may be NULL.
                using (SqlCommand command = Utility.CreateQuery("VIEW_PublicIPAddress", Session))
                {
                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            Guid groupId = reader.GetGuid(0);
                            IPAddress internalIP = IPAddress.Parse(reader.GetString(1));
                            IPAddress start = IPAddress.Parse(reader.GetString(2));
                            IPAddress publicStart = IPAddress.Parse(reader.GetString(3));
                            // A NULL end column leaves publicEnd null, which disables the
                            // upper-bound check in CalcPublicIPAddress.
                            IPAddress publicEnd = null;
                            if (!reader.IsDBNull(4))
                            {
                                publicEnd = IPAddress.Parse(reader.GetString(4));
                            }
                            // The key is the text from IPAddress.ToString rather than the raw
                            // column, so equal addresses written differently in the database
                            // collapse to one key.
                            string internalIPStr = internalIP.ToString();
                            string publicIPStr = CalcPublicIPAddress(internalIP, start, publicStart, publicEnd);
                            // A null result means the computed address passed the public range
                            // end. Such rows are skipped and never appear in the result.
                            if (publicIPStr != null)
                            {
                                Dictionary<String, String> internalIPDic;
                                // 指定したServerGroupIdがあった場合
                                if (ret.TryGetValue(groupId, out internalIPDic))
                                {
                                    // When the same internal IP appears twice for a group, the
                                    // first mapping is kept and later rows are ignored instead of
                                    // throwing.
                                    if (!internalIPDic.ContainsKey(internalIPStr))
                                    {
                                        internalIPDic.Add(internalIPStr, publicIPStr);
                                    }
                                }
                                else
                                {
                                    // The first qualifying row for a group creates its inner map.
                                    // Groups whose rows all fall out of range get no entry at all.
                                    internalIPDic = new Dictionary<string, string>();
                                    internalIPDic.Add(internalIPStr, publicIPStr);
                                    ret.Add(groupId, internalIPDic);
                                }
                            }
                        }
                    }
                }
                return ret;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// プライベートIPから公衆IPを算出
        /// </summary>
        /// <param name="address">プライベートIP</param>
        /// <param name="start">プライベートIP範囲開始</param>
        /// <param name="publicStart">公衆IP範囲開始</param>
        /// <param name="publicEnd">公衆IP範囲終了</param>
        /// <returns>公衆IP、算出結果が公衆IP範囲外の場合はnull</returns>
        private string CalcPublicIPAddress(IPAddress address, IPAddress start, IPAddress publicStart, IPAddress publicEnd)
        {
            // All three addresses are converted to unsigned integers by Utility.IPAddressToUint,
            // so the range arithmetic below works on plain numbers.
            uint uAddress = ZenvoNor.Utility.IPAddressToUint(address);
            uint uStart = ZenvoNor.Utility.IPAddressToUint(start);
            uint uPublicStart = ZenvoNor.Utility.IPAddressToUint(publicStart);

            // プライベートIPと同じ番号をさす公衆IPを算出
            uint uPublic = uPublicStart + (uAddress - uStart);

            // The end is inclusive: uPublic equal to the end value is accepted. With an end
            // converting to 503, the 505 from the example returns null. There is no lower-bound
            // check.
            if (publicEnd != null && uPublic > ZenvoNor.Utility.IPAddressToUint(publicEnd))
            {
                return null;
            }

            return ZenvoNor.Utility.UintToIPAddress(uPublic).ToString();
        }

        /// <summary>
        /// マシンプロファイル情報と紐づくリソース情報の取得を行う
        /// </summary>
        /// <param name="identifier">マシンプロファイル情報ID</param>
        /// <returns>リソースID,リソース取得先区分のディクショナリ</returns>
        public Dictionary<Guid, ProfileSource> GetRelatedMachineProfileResource(Guid identifier)
        {
            try
            {
                // Three queries fill one dictionary in order: Model groups, Resource groups, then
                // server definitions. An id returned twice across them makes Add throw
                // ArgumentException, which is not wrapped.
                Dictionary<Guid, ProfileSource> result = new Dictionary<Guid, ProfileSource>();

                GetRelatedGroupByMachineProfile(result, identifier, ServerGroupType.Model);
                GetRelatedGroupByMachineProfile(result, identifier, ServerGroupType.Resource);
                GetRelatedDefinitionByMachineProfile(result, identifier);

                return result;
            }
            catch (SqlException sqle)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW,
                    sqle, sqle.Number, sqle.Message);
            }
        }

        /// <summary>
        /// OSカスタマイズ情報と紐づくリソース情報の取得を行う
        /// </summary>
        /// <param name="identifier">OSカスタマイズ情報ID</param>
        /// <returns>リソースID,リソース取得先区分のディクショナリ</returns>
        public Dictionary<Guid, ProfileSource> GetRelatedCustomProfileResource(Guid identifier)
        {
            try
            {
                Dictionary<Guid, ProfileSource> result = new Dictionary<Guid, ProfileSource>();

                // Model groups, then definitions go into one dictionary. A duplicate id across the
                // two queries makes Dictionary.Add throw ArgumentException, which is not wrapped.
                // this version's groups that hold a host profile (another version's Model holds none here)
                foreach (ServerGroupType groupType in new[] { ServerGroupType.General, ServerGroupType.VM, ServerGroupType.VMServer, ServerGroupType.Physical })
                {
                    // Each group type is queried on its own. GetRelatedGroupByCustomProfile
                    // chooses the ProfileSource for each type.
                    GetRelatedGroupByCustomProfile(result, identifier, groupType);
                }
                // Definitions are added after all the groups, with the definition profile source.
                GetRelatedDefinitionByCustomProfile(result, identifier);

                return result;
            }
            catch (SqlException sqle)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW,
                    sqle, sqle.Number, sqle.Message);
            }
        }

        /// <summary>
        /// マシンプロファイル情報と紐づくサーバグループの取得を行う
        /// </summary>
        /// <param name="result">リソースID,リソース取得先区分のディクショナリ</param>
        /// <param name="identifier">マシンプロファイル情報ID</param>
        /// <param name="type">サーバグループ種別</param>
        private void GetRelatedGroupByMachineProfile(
            Dictionary<Guid, ProfileSource> result,
            Guid identifier,
            ServerGroupType type)
        {
            // Joins TBL_ServerGroup to TBL_ComputerSystemProfileRelation on TargetId. The join is
            // filtered by the profile id, written as a quoted literal, and by the group type,
            // written as its integer value.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT TBL_ServerGroup.Identifier ");
            sb.AppendFormat("FROM TBL_ServerGroup INNER JOIN ");
            sb.AppendFormat("TBL_ComputerSystemProfileRelation ON TBL_ServerGroup.Identifier = TBL_ComputerSystemProfileRelation.TargetId ");
            sb.AppendFormat("WHERE TBL_ComputerSystemProfileRelation.ComputerSystemProfileId = '{0}' ", identifier);
            sb.AppendFormat("AND TBL_ServerGroup.Type = {0}", (int)type);

            using (SqlCommand command = Utility.CreateQuery(Session))
            {
                command.CommandText = sb.ToString();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // None remains for any type not mapped below, and the entry is still added
                        // with that value.
                        ProfileSource source = ProfileSource.None;

                        // SSC互換対応 グループの場合はModelProfileID、グループの場合はModelProfileIDへ登録
                        if (type == ServerGroupType.Model)
                        {
                            // Model groups are marked as taking their profile from the group.
                            source = ProfileSource.Group_ModelProfileId;
                        }
                        else if (type == ServerGroupType.Resource ||
                            type == ServerGroupType.VirtualSwitch || type == ServerGroupType.Address)
                        {
                            // Resource, VirtualSwitch and Address groups are all marked with the
                            // resource profile source.
                            source = ProfileSource.Resource_ModelProfileId;
                        }

                        // The id is read by the column name Identifier. A second row with the same
                        // id throws from Add.
                        result.Add((Guid)reader["Identifier"], source);
                    }
                }
            }
        }

        /// <summary>
        /// マシンプロファイル情報と紐づくリソースの取得を行う
        /// </summary>
        /// <param name="result">リソースID,リソース取得先区分のディクショナリ</param>
        /// <param name="identifier">マシンプロファイル情報ID</param>
        private void GetRelatedDefinitionByMachineProfile(
            Dictionary<Guid, ProfileSource> result,
            Guid identifier)
        {
            // Same join shape as the group query but against TBL_ServerDefinition, with no type
            // filter. Every definition related to the profile is returned.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT TBL_ServerDefinition.Identifier ");
            sb.AppendFormat("FROM TBL_ServerDefinition INNER JOIN ");
            sb.AppendFormat("TBL_ComputerSystemProfileRelation ON TBL_ServerDefinition.Identifier = TBL_ComputerSystemProfileRelation.TargetId ");
            sb.AppendFormat("WHERE TBL_ComputerSystemProfileRelation.ComputerSystemProfileId = '{0}'", identifier);

            using (SqlCommand command = Utility.CreateQuery(Session))
            {
                command.CommandText = sb.ToString();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    // Every definition row gets Definition_DefinitionProfileId. An id already
                    // added by the group queries would make Add throw.
                    while (reader.Read())
                    {
                        // SSC互換対応 DefinitionProfileIDへ登録
                        result.Add((Guid)reader["Identifier"], ProfileSource.Definition_DefinitionProfileId);
                    }
                }
            }
        }

        /// <summary>
        /// OSカスタマイズ情報と紐づくサーバグループの取得を行う
        /// </summary>
        /// <param name="result">リソースID,リソース取得先区分のディクショナリ</param>
        /// <param name="identifier">OSカスタマイズ情報ID</param>
        /// <param name="type">サーバグループ種別</param>
        private void GetRelatedGroupByCustomProfile(
            Dictionary<Guid, ProfileSource> result,
            Guid identifier,
            ServerGroupType type)
        {
            // Same query shape as the machine profile version, but the relation table is
            // TBL_OsCustomSettingRelation, keyed by OsCustomSettingId.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT TBL_ServerGroup.Identifier ");
            sb.AppendFormat("FROM TBL_ServerGroup INNER JOIN ");
            sb.AppendFormat("TBL_OsCustomSettingRelation ON TBL_ServerGroup.Identifier = TBL_OsCustomSettingRelation.TargetId ");
            sb.AppendFormat("WHERE TBL_OsCustomSettingRelation.OsCustomSettingId = '{0}' ", identifier);
            sb.AppendFormat("AND TBL_ServerGroup.Type = {0}", (int)type);

            using (SqlCommand command = Utility.CreateQuery(Session))
            {
                command.CommandText = sb.ToString();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // None is kept when the type fails both tests below.
                        ProfileSource source = ProfileSource.None;

                        // SSC互換対応 グループの場合はModelProfileID、グループの場合はModelProfileIDへ登録
                        if (type == ServerGroupType.Model || type == ServerGroupType.General || ZenvoNor.Utility.IsModel(type))
                        {
                            // Chosen for Model and General, and for any type that Utility.IsModel
                            // accepts. For VM, VMServer and Physical the result therefore depends
                            // on IsModel, and falls back to None unless they match the resource
                            // branch.
                            source = ProfileSource.Group_ModelProfileId;
                        }
                        else if (type == ServerGroupType.Resource ||
                            type == ServerGroupType.VirtualSwitch || type == ServerGroupType.Address)
                        {
                            // The resource mapping is the same as in the machine profile version.
                            source = ProfileSource.Resource_ModelProfileId;
                        }

                        // Added under the Identifier column value. Add throws if the same group
                        // was already recorded by an earlier type query.
                        result.Add((Guid)reader["Identifier"], source);
                    }
                }
            }
        }

        /// <summary>
        /// OSカスタマイズ情報と紐づくリソースの取得を行う
        /// </summary>
        /// <param name="result">リソースID,リソース取得先区分のディクショナリ</param>
        /// <param name="identifier">OSカスタマイズ情報ID</param>
        private void GetRelatedDefinitionByCustomProfile(
            Dictionary<Guid, ProfileSource> result,
            Guid identifier)
        {
            // Lists server definitions linked to the OS custom setting, with no further filter.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT TBL_ServerDefinition.Identifier ");
            sb.AppendFormat("FROM TBL_ServerDefinition INNER JOIN ");
            sb.AppendFormat("TBL_OsCustomSettingRelation ON TBL_ServerDefinition.Identifier = TBL_OsCustomSettingRelation.TargetId ");
            sb.AppendFormat("WHERE TBL_OsCustomSettingRelation.OsCustomSettingId = '{0}'", identifier);

            using (SqlCommand command = Utility.CreateQuery(Session))
            {
                command.CommandText = sb.ToString();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    // Each definition row is stored with Definition_DefinitionProfileId, just as
                    // for machine profiles.
                    while (reader.Read())
                    {
                        // SSC互換対応 DefinitionProfileIDへ登録
                        result.Add((Guid)reader["Identifier"], ProfileSource.Definition_DefinitionProfileId);
                    }
                }
            }
        }

        /// <summary>
        /// 指定したモデルグループ以下で、
        /// DPMが採用されているデバイスVLANとそれに属するネットワークの列挙
        /// 　仮想ネットワーク情報 1：M－物理マシン
        /// 　物理マシン 1:M-物理NIC 
        /// 　物理VLAN 1:M－物理ネットワークの列挙
        /// </summary>
        /// <param name="model">モデルグループ</param>
        /// <returns>デバイスVLANと物理ネットワークの辞書</returns>
        public Dictionary<Model.DeviceVlan, List<Model.Network>> EnumerateVirtualNetwork(Model.ServerGroup model)
        {
            try
            {
                // Rejects a null group before any DAO is fetched.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                #region DPMが採用されているデバイスVLANとそれに属するネットワークの列挙
                // Each device VLAN maps to the networks first seen under it. The value is null
                // when the VLAN has no networks at all.
                Dictionary<Model.DeviceVlan, List<Model.Network>> results = new Dictionary<Model.DeviceVlan, List<Model.Network>>();

                // The three DAOs come from the same session. The nested loops below call them once
                // per machine and once per VLAN.
                Machine machineDao = Session.GetDao<Machine>();
                DeviceVlan deviceVlanDao = Session.GetDao<DeviceVlan>();
                Network networkDao = Session.GetDao<Network>();

                List<Model.DeviceVlan> deviceVlans = null;
                List<Model.Network> networks = null;
                // Counts every network enumerated for the current VLAN, including ones skipped as
                // already recorded. It tells "no networks" apart from "only duplicates".
                int count = 0;
                // Walks each running machine under the group. VLANs that several machines share
                // are met more than once, which the containment checks handle.
                foreach (Model.Machine runningMachine in machineDao.EnumerateRunningAll(model))
                {
                    // Materialised into a list before the inner loops issue further queries.
                    deviceVlans = new List<Model.DeviceVlan>(deviceVlanDao.EnumerateByVMServer(runningMachine));
                    foreach (Model.DeviceVlan deviceVlan in deviceVlans)
                    {
                        // A fresh list per VLAN collects only the networks not yet recorded for a
                        // VLAN with the same identifier.
                        networks = new List<Model.Network>();
                        foreach (Model.Network network in networkDao.EnumerateByDeviceVlan(deviceVlan))
                        {
                            // Duplicate checks use the Identifier values of VLAN and network, not
                            // the dictionary's key equality.
                            if (!IsContainDeviceVlanAndNetwork(deviceVlan, network, results))
                            {
                                networks.Add(network);
                            }
                            count++;
                        }

                        // A VLAN with zero networks is recorded once with a null value. A later
                        // null entry for the same VLAN identifier is suppressed.
                        if (count == 0)
                        {
                            if (!IsContainDeviceVlanAndNetwork(deviceVlan, null, results))
                            {
                                results.Add(deviceVlan, null);
                            }
                        }
                        else if (networks.Count > 0)
                        {
                            // Add throws if an equal DeviceVlan key is already present. Whether
                            // two objects for one VLAN count as equal depends on
                            // Model.DeviceVlan's equality.
                            results.Add(deviceVlan, networks);
                        }

                        // Reset so that the next VLAN's zero-network test starts from zero.
                        count = 0;
                    }
                }
                #endregion

                return results;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 既にデバイスVLANとネットワークのセットが存在するかどうか
        /// </summary>
        /// <param name="deviceVlan">デバイスVLAN</param>
        /// <param name="network">ネットワーク</param>
        /// <param name="results">デバイスVLANとネットワークの辞書</param>
        /// <returns>存在する場合true</returns> 
        private bool IsContainDeviceVlanAndNetwork(Model.DeviceVlan deviceVlan, Model.Network network, Dictionary<Model.DeviceVlan, List<Model.Network>> results)
        {
            // A null network asks whether the VLAN is already recorded as having no networks. True
            // only when an entry with the same VLAN identifier holds null.
            if (network == null)
            {
                foreach (KeyValuePair<Model.DeviceVlan, List<Model.Network>> result in results)
                {
                    if (result.Key.Identifier == deviceVlan.Identifier && result.Value == null)
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Linear scan over every entry, so the cost grows with the number of VLANs already
                // collected.
                foreach (KeyValuePair<Model.DeviceVlan, List<Model.Network>> result in results)
                {
                    if (result.Key.Identifier == deviceVlan.Identifier)
                    {
                        if (result.Value == null)
                        {
                            // An entry with a null network list cannot contain the network, so it
                            // only logs an information message and the scan goes on.
                            LogWriter.Information(Utility.GetMethodName(), string.Format("Set DeviceVlan:{0},Network:{1}. Network of DeviceVlan:{2} is null.",deviceVlan.Name, network.Name, result.Key.Name));
                        }
                        else
                        {
                            foreach (Model.Network net in result.Value)
                            {
                                // For example, with an entry for VLAN id V holding networks N1 and
                                // N2, asking for (V, N2) returns true and asking for (V, N3)
                                // returns false.
                                if (net.Identifier == network.Identifier)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no entry matched, which includes an empty results dictionary.
            return false;
        }

        /// <summary>
        /// マシン、定義、シナリオのキーワードを取得
        /// （SGが含まれているか）
        /// </summary>
        /// <param name="machineModel">マシン</param>
        /// <param name="serverDefinitionModel">定義</param>
        /// <param name="scenarioModel">シナリオ</param>
        /// <returns>親区分、キーワードリストの辞書</returns>
        public Dictionary<ElementType, List<string>> GetTagKeyword(Model.Machine machineModel, Model.ServerDefinition serverDefinitionModel, Model.Scenario scenarioModel)
        {
            try
            {
                // The Tag DAO performs the keyword lookup. This method only builds the id list and
                // groups the returned tags.
                Tag dao = Session.GetDao<Tag>();

                #region 親区分、キーワードリストの辞書を作成
                //親区分、キーワードリストの辞書
                Dictionary<ElementType, List<string>> results = new Dictionary<ElementType, List<string>>();

                //マシン、定義、シナリオのIDを保持
                List<string> ids = new List<string>();
                // Each non-null model contributes its quoted identifier, so the list holds zero to
                // three ids.
                if (machineModel != null)
                {
                    ids.Add("'"+machineModel.Identifier.ToString()+"'");
                }

                if (serverDefinitionModel != null)
                {
                    ids.Add("'" + serverDefinitionModel.Identifier.ToString() + "'");
                }

                if (scenarioModel != null)
                {
                    ids.Add("'" + scenarioModel.Identifier.ToString() + "'");
                }

                // With all three models null, an empty dictionary is returned and the Tag DAO is
                // never called.
                if (ids.Count == 0)
                {
                    return results;
                }
                string[] lisString = ids.ToArray();
                // Joined as 'id1','id2', a ready-made list in SQL literal form, for the Tag DAO's
                // GetTagKeyword.
                string idString = string.Join(",", lisString);

                //タグ情報からキーワードを取得
                foreach (Model.Tag tag in dao.GetTagKeyword(idString))
                {
                    // Keywords are grouped by the tag's ParentType. Each group keeps the order the
                    // DAO returned, and duplicate keywords are kept.
                    if (!results.ContainsKey(tag.ParentType))
                    {
                        results.Add(tag.ParentType, new List<string>());
                    }
                    results[tag.ParentType].Add(tag.Keyword);
                }
                #endregion

                return results;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// サーバグループ配下のVM配置先
        /// </summary>
        /// <param name="model">サーバグループ</param>
        /// <returns>管理対象と管理対象の所在場所</returns>
        public Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>> GetMachinesInDpmLocation(Model.ServerGroup model)
        {
            // This null check runs before the try block, so whatever Utility.ThrowNullException
            // raises is never wrapped in DataAccessException.
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>> returnList
                = new Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>>();

            Dictionary<Guid, Dictionary<string, List<Model.Machine>>> groupPathList
                = new Dictionary<Guid, Dictionary<string, List<Model.Machine>>>();
            Model.Manager manager = new Model.Manager();
            Manager managerDao = Session.GetDao<Manager>();
            ServerGroup modelGroupDao = Session.GetDao<ServerGroup>();
            Dictionary<string, List<Model.Machine>> GroupPathDictionary = new Dictionary<string, List<Model.Machine>>();

            try
            {
                // Each VM model group beneath the parent is queried in turn. All results
                // accumulate in groupPathList, keyed by manager id, and paths from several groups
                // merge under the same manager.
                foreach (Guid id in modelGroupDao.EnumerateVmModelGroupInParent(model.Identifier))
                {
                    GetMachinesInDpmLocation(id, groupPathList);
                }

                // Each manager id is turned into a Manager model. Ids whose Read returns null are
                // dropped from the result.
                foreach (Guid managerId in groupPathList.Keys)
                {
                    manager = managerDao.Read(managerId);
                    if (manager == null)
                    {
                        continue;
                    }
                    // The loop iterates this dictionary's own keys, so the lookup succeeds. The
                    // result is then keyed by the Manager object instead of its id.
                    if (groupPathList.TryGetValue(managerId, out GroupPathDictionary))
                    {
                        returnList.Add(manager, GroupPathDictionary);
                    }
                }
                return returnList;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// VM管理対象のすべてのVMサーバの配置場所の取得
        /// </summary>
        /// <returns>管理対象と管理対象の配置場所のディクショナリ</returns>
        public Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>> GetMachinesInDpmLocation()
        {
            Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>> returnList
                    = new Dictionary<Model.Manager, Dictionary<string, List<Model.Machine>>>();

            Dictionary<Guid, Dictionary<string, List<Model.Machine>>> groupPathList
                = new Dictionary<Guid, Dictionary<string, List<Model.Machine>>>();
            Model.Manager manager = new Model.Manager();
            Manager managerDao = Session.GetDao<Manager>();
            ServerGroup modelGroupDao = Session.GetDao<ServerGroup>();
            Dictionary<string, List<Model.Machine>> GroupPathDictionary = new Dictionary<string, List<Model.Machine>>();

            try
            {
                // OSTypeFlag is set to false on this DAO before the enumeration and is not
                // restored within this method.
                modelGroupDao.OSTypeFlag = false;
                // Covers every Resource-type server group rather than the groups beneath one
                // parent. Accumulation and manager lookup match the overload that takes a group.
                foreach (Model.ServerGroup id in modelGroupDao.Enumerate(ServerGroupType.Resource))
                {
                    GetMachinesInDpmLocation(id.Identifier, groupPathList);
                }

                foreach (Guid managerId in groupPathList.Keys)
                {
                    manager = managerDao.Read(managerId);
                    if (manager == null)
                    {
                        continue;
                    }
                    if (groupPathList.TryGetValue(managerId, out GroupPathDictionary))
                    {
                        returnList.Add(manager, GroupPathDictionary);
                    }
                }
                return returnList;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// VM配置場所の取得
        /// </summary>
        /// <param name="groupId">親配下のモデルグループID。もしくは親のサーバグループID</param>
        /// <param name="returnList">StringBuilder順に配置場所情報をList型にしたディクショナリ=DPMサーバListを戻す変数</param>
        private void GetMachinesInDpmLocation(Guid groupId, Dictionary<Guid, Dictionary<string, List<Model.Machine>>> returnList)
        {
            // Both locals are only out targets for TryGetValue. Their initial instances are
            // replaced before use.
            Dictionary<string, List<Model.Machine>> machinelist = new Dictionary<string, List<Model.Machine>>();
            List<Model.Machine> VMserverList = new List<Model.Machine>();

            // Joins the groups returned by FN_FindGroupInDpm(@GroupId) to VIEW_MachineWithManager
            // on ParentGroupId = GroupId, so each machine row also carries a GroupPath.
            string selectQuery = @"SELECT GroupPath,VIEW_MachineWithManager.* "
                                + "FROM FN_FindGroupInDpm(@GroupId) inner join VIEW_MachineWithManager "
                                + "on FN_FindGroupInDpm.ParentGroupId  = VIEW_MachineWithManager.GroupId";

            SqlCommand sqlCommand = Utility.CreateCommand(Session, selectQuery);
            // The single uniqueidentifier parameter is set through index 0.
            sqlCommand.Parameters.Add("@GroupId", SqlDbType.UniqueIdentifier, Constant.GUID_BYTE_SIZE);
            sqlCommand.Parameters[0].Value = groupId;
            string path;

            Model.Manager modelManager = new Model.Manager();
            Manager managerDao = Session.GetDao<Manager>();
            using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
            {
                while (sqlDR.Read())
                {
                    // Rows with no manager id or no group path are skipped, because both are
                    // needed as dictionary keys.
                    if (!sqlDR.IsDBNull(sqlDR.GetOrdinal("managerId")) && !sqlDR.IsDBNull(sqlDR.GetOrdinal("GroupPath")))
                    {
                        Guid managerId = sqlDR.GetGuid(sqlDR.GetOrdinal("managerId"));
                        path = sqlDR.GetString(sqlDR.GetOrdinal("GroupPath"));

                        // The extended parameter DAO is fetched directly from the session, so this
                        // reader loads extended parameters whatever ExtendedParameterFlag says.
                        ExtendedParameter endParmDao = Session.GetDao<ExtendedParameter>();
                        Model.Machine VMServerInfo = ModelReader.Machine(sqlDR, endParmDao);

                        // マネージャーがDictionaryに登録されていない場合は
                        if (!returnList.TryGetValue(managerId, out machinelist))
                        {
                            // machinelistの作成
                            machinelist = new Dictionary<string, List<Model.Machine>>();                            
                            // A manager seen for the first time gets an inner dictionary with an
                            // empty list for the current path.
                            machinelist.Add(path,new List<Model.Machine>());

                            // machinelistをReturnListに登録
                            returnList.Add(managerId, machinelist);

                        }
                        // マネージャーがDictionaryに登録されている場合は。
                        else if (!machinelist.TryGetValue(path, out VMserverList))
                        {
                            // For a known manager, a path not yet seen gets its own empty list.
                            machinelist.Add(path, new List<Model.Machine>());
                        }
                        // Re-fetching makes VMserverList point at the list for this path in every
                        // branch. For example, rows (M1,"/a"), (M1,"/a") and (M1,"/b") give M1 →
                        // {"/a": 2 machines, "/b": 1 machine}.
                        machinelist.TryGetValue(path, out VMserverList);
                        VMserverList.Add(VMServerInfo);
                    }
                }
            }
        }

        /// <summary>
        /// ターゲットIDに属するすべてのリソースIDを列挙する。
        /// ターゲットIDを物理マシンとしても同じリソースIDとなる
        /// </summary>
        /// <param name="model">ターゲットID</param>
        /// <returns>リソースの一覧</returns>
        internal IEnumerable<Guid> EnumerateResourceIds(Model.ServerGroup model)
        {
            try
            {
                // Rejects a null group. A null or empty TenantId returns an empty list without
                // querying.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                List<Guid> returnList = new List<Guid>();

                if (String.IsNullOrEmpty(model.TenantId))
                {
                    return returnList;
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("SELECT ResourceId ");
                sb.AppendFormat("FROM VIEW_ResourceWithDeletedGroup ");
                // The tenant id is sent as a parameter, and the view includes resources of deleted
                // groups as its name states.
                sb.AppendFormat("WHERE TenantId = @TenantId");

                using (SqlCommand command = Utility.CreateQuery(Session))
                {
                    command.CommandText = sb.ToString();
                    command.Parameters.AddWithValue("@TenantId", model.TenantId);

                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            // Column 0 is ResourceId. Duplicate ids are kept as they come, because
                            // the result is a plain list.
                            returnList.Add(reader.GetGuid(0));
                        }
                    }
                }

                return returnList;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// IPアドレスプール内のIPアドレス詳細の一覧を取得する。
        /// </summary>
        /// <param name="network">ネットワーク情報</param>
        /// <param name="isQueryAssignedIp">割当済みIPを問い合わせるかどうか</param>
        /// <returns>IPアドレス割当詳細</returns>
        public List<IpAddressDetail> GetIpAddressDetail(Model.Network network, bool isQueryAssignedIp)
        {
            try
            {
                // Rejects a null network before any pool lookup.
                Utility.ThrowNullException(Utility.GetMethodName(), network, "model");

                List<IpAddressDetail> returnList = new List<IpAddressDetail>();
                IpAddressPool ipAddressPoolDao = Session.GetDao<IpAddressPool>();

                // Pools are found by the network's name. A null result makes this method return
                // null rather than an empty list, so callers must handle both.
                List<Model.IpAddressPool> ipAddressPoolList =  ipAddressPoolDao.EnumerateByNetworkName(network.Name);
                if (ipAddressPoolList == null)
                {
                    return null;
                }

                foreach(Model.IpAddressPool pool in ipAddressPoolList)
                {
                    // One detail object per pool. The rows of that pool from VIEW_IpAddressDetail
                    // fill its Assigned list.
                    IpAddressDetail detail = new IpAddressDetail();
                    detail.IpAddressPool = pool;

                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("SELECT * FROM VIEW_IpAddressDetail ");
                    // Sorted by IpVersion and then by IpAddress, which sets the order of the
                    // Assigned list.
                    sb.AppendFormat("WHERE IpAddressPoolId = '{0}' ", pool.Identifier);
                    sb.AppendFormat("ORDER BY IpVersion, IpAddress");
                    using (SqlCommand command = Utility.CreateQuery(Session))
                    {
                        command.CommandText = sb.ToString();

                        // フルパスを生成するクエリ
                        string selectQuery = "SELECT ParentGroupId, GroupPath FROM FN_EnumerateGroupPath(@GroupId)";
                        // Created once per pool and reused for every row, with only its parameter
                        // value changed. It is not disposed by a using block.
                        SqlCommand fullPathCommand = Utility.CreateCommand(Session, selectQuery);
                        fullPathCommand.Parameters.Add("@GroupId", SqlDbType.UniqueIdentifier, Constant.GUID_BYTE_SIZE);

                        // The group path command runs while this reader is still open on the same
                        // connection. SqlClient allows that only when the connection has Multiple
                        // Active Result Sets enabled.
                        using (SqlDataReader reader = Utility.ExecuteReader(command))
                        {
                            while (reader.Read())
                            {
                                // Each row becomes an AssignedIpAddress, and its group path comes
                                // from the second command.
                                detail.Assigned.Add(ConstractAssignedIpAddress(reader, fullPathCommand));
                            }
                        }
                    }

                    // 割当済みを問い合わせる場合は
                    if (isQueryAssignedIp)
                    {
                        // Assigned is the number of rows read for the pool. Total takes
                        // pool.GetFreeCount() converted to long. Both are set only when
                        // isQueryAssignedIp is true.
                        detail.IpAddressPool.Assignment.Assigned = detail.Assigned.Count;
                        detail.IpAddressPool.Assignment.Total = (long)pool.GetFreeCount();
                    }

                    returnList.Add(detail);
                }

                return returnList;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 割当済IPアドレス情報生成処理
        /// </summary>
        /// <param name="reader">割当済IPアドレス情報リーダー</param>
        /// <param name="fullPathCommand">フルパスを生成するコマンドオブジェクト</param>
        /// <returns>割当済IPアドレス情報</returns>
        private AssignedIpAddress ConstractAssignedIpAddress(SqlDataReader reader, SqlCommand fullPathCommand)
        {
            // Columns are read by name, and any NULL column leaves its property as constructed.
            AssignedIpAddress detail = new AssignedIpAddress();
            int ordinal = 0;

            // 割当済IPアドレス詳細IDを取得する。
            ordinal = reader.GetOrdinal("IpAddressDefinitionId");
            if (!reader.IsDBNull(ordinal))
            {
                detail.IpAddressDefinitionId = reader.GetGuid(ordinal);
            }

            // IPアドレス定義アドレスを取得する。
            ordinal = reader.GetOrdinal("IpAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // Address text is parsed into an IPAddress, so malformed non-NULL text throws
                // FormatException.
                detail.IpAddress = IPAddress.Parse(reader.GetString(ordinal));
            }

            // サーバグループIDを取得する。
            ordinal = reader.GetOrdinal("ServerGroupId");
            if (!reader.IsDBNull(ordinal))
            {
                detail.ServerGroupId = reader.GetGuid(ordinal);
            }

            // グループ名を取得する。
            ordinal = reader.GetOrdinal("GroupName");
            if (!reader.IsDBNull(ordinal))
            {
                detail.GroupName = reader.GetString(ordinal);
            }

            // サーバマシン定義IDを取得する。
            ordinal = reader.GetOrdinal("ServerDefinitionId");
            if (!reader.IsDBNull(ordinal))
            {
                detail.ServerDefinitionId = reader.GetGuid(ordinal);
            }

            // ホスト名を取得する。
            ordinal = reader.GetOrdinal("HostName");
            if (!reader.IsDBNull(ordinal))
            {
                detail.HostName = reader.GetString(ordinal);
            }

            // NIC番号を取得する。
            ordinal = reader.GetOrdinal("NicNumber");
            if (!reader.IsDBNull(ordinal))
            {
                detail.NicNumber = reader.GetInt32(ordinal);
            }

            // アドレスを取得する。
            ordinal = reader.GetOrdinal("Address");
            if (!reader.IsDBNull(ordinal))
            {
                detail.Address = reader.GetString(ordinal);
            }

            // マシンIDを取得する。
            ordinal = reader.GetOrdinal("MachineId");
            if (!reader.IsDBNull(ordinal))
            {
                detail.MachineId = reader.GetGuid(ordinal);
            }

            // フルパスを生成する。
            fullPathCommand.Parameters[0].Value = detail.ServerGroupId;
            using (SqlDataReader pathReader = Utility.ExecuteReader(fullPathCommand))
            {
                // When the function returns several rows, the last non-NULL GroupPath is the one
                // kept.
                while (pathReader.Read())
                {
                    ordinal = pathReader.GetOrdinal("GroupPath");
                    if (!pathReader.IsDBNull(ordinal))
                    {
                        detail.Path = pathReader.GetString(ordinal);
                    }
                }
            }

            return detail;
        }

        /// <summary>
        /// VLAN一覧を取得する。
        /// </summary>
        /// <returns>VLAN一覧</returns>
        public IEnumerable<VlanSetting> EnumerateVlanSetting()
        {
            // Created outside the try block. A SqlException is still wrapped, because all reads
            // happen inside it.
            List<VlanSetting> vlanSettings = new List<VlanSetting>();
            try
            {
                // Ordering by VlanId puts rows of the same VLAN next to each other. The grouping
                // below depends on that order.
                string selectQuery = "SELECT * From View_VlanDetail ORDER BY VlanId,VlanName ";

                SqlCommand sqlCommand = Utility.CreateCommand(Session, selectQuery);

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    // 0 means no VLAN has been started yet. VlanId values of 0 or below, including
                    // NULL which reads as 0, are skipped entirely.
                    int preVlanId = 0;
                    VlanSetting vlanSetting = new VlanSetting();
                    while (sqlDR.Read())
                    {
                        int id = ReaderToVlanId(sqlDR, ExtendedParameterDao);

                        if (id > 0)
                        {
                            UsedVlanInfo usedVlanInfo = ReaderToUsedVlanInfo(sqlDR, ExtendedParameterDao);
                            // A row with the same VlanId as the one before is appended to the
                            // current setting. For example, VlanIds 10, 10 and 20 give two
                            // settings: 10 with two entries and 20 with one.
                            if (preVlanId == id)
                            {
                                vlanSetting.UsedVlanInfo.Add(usedVlanInfo);
                            }
                            else
                            {
                                // A new VlanId starts a new setting. That setting is added to the
                                // result at once and then filled by the rows that follow.
                                vlanSetting = new VlanSetting();
                                vlanSetting.VlanId = id;
                                vlanSetting.UsedVlanInfo.Add(usedVlanInfo);
                                vlanSettings.Add(vlanSetting);

                                preVlanId = id;
                            }
                        }
                    }
                }

                return vlanSettings;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }
        /// <summary>
        /// VLAN IDを読み込む。
        /// </summary>
        /// <param name="reader">検索結果</param>
        /// <param name="epDao">追加情報を取得するDAO</param>
        /// <returns>VLAN ID</returns>
        private static int ReaderToVlanId(SqlDataReader reader, ExtendedParameter epDao)
        {
            // A NULL VlanId becomes 0, which EnumerateVlanSetting treats as a row to skip.
            int ordinal = 0;
            ordinal = reader.GetOrdinal("VlanId");
            if (reader.IsDBNull(ordinal))
            {
                return 0;
            }
            return reader.GetInt32(ordinal);
        }

        /// <summary>
        /// VLAN使用状態情報の詳細を読み取る。
        /// </summary>
        /// <param name="reader">検索結果</param>
        /// <param name="epDao">追加情報を取得するDAO</param>
        /// <returns>VLAN使用状態情報</returns>
        private static UsedVlanInfo ReaderToUsedVlanInfo(SqlDataReader reader, ExtendedParameter epDao)
        {
            // Each column is copied only when not NULL. ParentId fills NetworkDeviceId.
            UsedVlanInfo result = new UsedVlanInfo();
            int ordinal = 0;

            // デバイスVLANIDを取得する
            ordinal = reader.GetOrdinal("DeviceVlanId");
            if (!reader.IsDBNull(ordinal))
            {
                result.DeviceVlanId = reader.GetGuid(ordinal);
            }

            // VLAN名を取得する。
            ordinal = reader.GetOrdinal("VlanName");
            if (!reader.IsDBNull(ordinal))
            {
                result.VlanName = reader.GetString(ordinal);
            }

            // デバイスポートIDを取得する。
            ordinal = reader.GetOrdinal("DevicePortId");
            if (!reader.IsDBNull(ordinal))
            {
                result.DevicePortId = reader.GetGuid(ordinal);
            }

            // ポート名を取得する。
            ordinal = reader.GetOrdinal("PortName");
            if (!reader.IsDBNull(ordinal))
            {
                result.PortName = reader.GetString(ordinal);
            }

            // ネットワークデバイスIDを取得する。
            ordinal = reader.GetOrdinal("ParentId");
            if (!reader.IsDBNull(ordinal))
            {
                result.NetworkDeviceId = reader.GetGuid(ordinal);
            }

            // 名称を取得する。
            ordinal = reader.GetOrdinal("DeviceName");
            if (!reader.IsDBNull(ordinal))
            {
                result.DeviceName = reader.GetString(ordinal);
            }

            return result;
        }

        /// <summary>
        /// 指定したサーバグループに属する監視対象である
        /// 監視スレーブまたは監視スレーブリソースプールを取得します。
        /// 取得できる監視対象の情報は次の通りです。
        /// 1.監視対象のサーバ定義
        /// 2.監視対象の監視プロファイル
        /// 　　監視スレーブリソースプールであるサーバ定義を取得した場合に
        /// 　　監視プロファイルがnullになる場合があります。
        /// </summary>
        /// <param name="model">サーバグループ</param>
        /// <returns>監視定義、監視プロファイル</returns>
        public Dictionary<Model.ServerDefinition, Model.MonitoringProfile> GetMonitoringHosts(Model.ServerGroup model)
        {
            try
            {
                // Rejects a null group before any profile lookup.
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

                Dictionary<Model.ServerDefinition, Model.MonitoringProfile> returnList = new Dictionary<Model.ServerDefinition, Model.MonitoringProfile>();

                MonitoringProfile monitoringProfileDao = Session.GetDao<MonitoringProfile>();

                Model.MonitoringProfile monitoringProfile = null;
                // The group's own monitoring profile is tried first.
                monitoringProfile = monitoringProfileDao.ReadByTargetId(model.Identifier);

                // With no profile on the group, the parent group's profile is used. If that is
                // also missing, monitoringProfile stays null.
                if (monitoringProfile == null)
                {
                    // 取得できない場合は親の監視プロファイルを取得
                    monitoringProfile = monitoringProfileDao.ReadByTargetId(model.ParentGroupId);
                }

                // True only when a profile was found and is disabled. A missing profile does not
                // suppress any host.
                bool notMoitoring = false;

                if (monitoringProfile != null && monitoringProfile.Enabled == false)
                {
                    notMoitoring = true;
                }

                StringBuilder sb = new StringBuilder();
                // Lists rows of VIEW_RunningMonitoringHosts whose RunningGroupId equals the
                // group's identifier, written as a quoted literal.
                sb.AppendFormat("SELECT * FROM {0} WHERE RunningGroupId = '{1}'", ViewName.VIEW_RunningMonitoringHosts.ToString(), model.Identifier);

                using (SqlCommand command = Utility.CreateQuery(Session))
                {
                    command.CommandText = sb.ToString();
                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            // A NULL MonitoringProfileId becomes Guid.Empty, meaning the host has
                            // no profile of its own.
                            Guid monitoringProfileId = Guid.Empty;
                            int ordinal = reader.GetOrdinal("MonitoringProfileId");
                            if (!reader.IsDBNull(ordinal))
                            {
                                monitoringProfileId = reader.GetGuid(ordinal);
                            }

                            // While group monitoring is disabled, hosts without their own profile
                            // are left out. Hosts that have one are still returned.
                            if (notMoitoring && monitoringProfileId == Guid.Empty)
                            {
                                continue;
                            }

                            Model.MonitoringProfile monitoringDao = null;
                            if (monitoringProfileId != Guid.Empty)
                            {
                                // Each host with its own profile id costs one extra read. The
                                // value stays null for hosts without one.
                                monitoringDao = monitoringProfileDao.Read(monitoringProfileId);
                            }

                            Model.ServerDefinition serverDefinition = ModelReader.ServerDefinition(reader, ExtendedParameterDao);
                            // Keyed by the ServerDefinition object built from the same row. The
                            // value may be null, as the summary above allows.
                            returnList.Add(serverDefinition, monitoringDao);
                        }
                    }
                }

                return returnList;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// VSモデル１つに対する、表示情報一式を列挙する
        /// </summary>
        /// <param name="manager">マネージャー</param>
        public List<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfo(Model.Manager manager)
        {
            // One info per virtual tenant network of the manager. Each one runs several further
            // queries, and SqlException is not wrapped here.
            List<VirtualTenantNetworkInfo> infos = new List<VirtualTenantNetworkInfo>();
            VirtualTenantNetwork vtnDao = Session.GetDao<VirtualTenantNetwork>();
            foreach (Model.VirtualTenantNetwork vtn in vtnDao.Enumerate(manager))
            {
                VirtualTenantNetworkInfo info = GetVirtualTenantNetworkInfo(vtn);
                infos.Add(info);
            }
            return infos;
        }

        /// <summary>
        /// VSモデル１つに対する、表示情報一式を取得する
        /// </summary>
        /// <param name="vtn">仮想ネットワーク</param>
        public VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Model.VirtualTenantNetwork vtn)
        {
            #region パート取得
            // Every DAO comes from the shared session and is used by the topology, external node
            // and link steps below.
            Manager managerDao = Session.GetDao<Manager>();
            NetworkDevice netDvcDao = Session.GetDao<NetworkDevice>();
            LogicalDeviceInfo logDvcInfoDao = Session.GetDao<LogicalDeviceInfo>();
            DevicePort port = Session.GetDao<DevicePort>();
            PortRelation portRelation = Session.GetDao<PortRelation>();
            DeviceVlan vlan = Session.GetDao<DeviceVlan>();
            DeviceRouting routing = Session.GetDao<DeviceRouting>();
            #endregion

            #region Modelの設定
            // 宛先DPMの取得
            List<Model.Manager> managerLists = new List<Model.Manager>(managerDao.Enumerate(vtn));
            // The first manager linked to the network becomes its destination. This sets a
            // property on the caller's vtn object.
            if (managerLists.Count >= 1)
            {
                vtn.DestinationManager = managerLists[0];
            }
            VirtualTenantNetworkInfo vtnInfo = new VirtualTenantNetworkInfo();
            vtnInfo.VirtualTenantNetwork = vtn;
            // トポロジー情報取得
            foreach (Model.NetworkDevice netDevice in netDvcDao.EnumerateByParentId(vtn.Identifier))
            {
                // 関連NW。ポートの取得
                List<Model.DevicePort> lstDevicePorts = new List<Model.DevicePort>(port.Enumerate(netDevice));

                // Only bridges and virtual routers are added to the info. Devices of any other
                // type are passed over after their ports are read.
                switch (netDevice.Type)
                {
                    case NetworkDeviceType.Bridge:
                        // VSブリッジのセット
                        VirtualBridgeInfo bridgeInfo = new VirtualBridgeInfo();
                        bridgeInfo.Bridge = netDevice;
                        bridgeInfo.InterfaceList = lstDevicePorts;
                        // The bridge's VLANs are read per device.
                        bridgeInfo.VlanList = new List<Model.DeviceVlan>(vlan.Enumerate(netDevice));
                        vtnInfo.VirtualBridgeList.Add(bridgeInfo);
                        break;
                    case NetworkDeviceType.VRouter:
                        VirtualRouterInfo routerInfo = new VirtualRouterInfo();
                        routerInfo.Router = netDevice;
                        routerInfo.InterfaceList = lstDevicePorts;
                        // The router's routes are read per device.
                        routerInfo.RoutingList = new List<Model.DeviceRouting>(routing.Enumerate(netDevice));
                        vtnInfo.VirtualRouterList.Add(routerInfo);
                        break;
                }
            }

            // 外部ネットワークのセット
            foreach (Model.LogicalDeviceInfo logDvcInfo in logDvcInfoDao.EnumerateByParentId(vtn.Identifier))
            {
                // Logical device infos under the network become external nodes, each with its
                // ports and at most one VLAN.
                VirtualExternalInfo externalInfo = new VirtualExternalInfo();
                externalInfo.VirtualNode = logDvcInfo;
                externalInfo.InterfaceList = new List<Model.DevicePort>(port.Enumerate(logDvcInfo));
                List<Model.DeviceVlan> vlanList = new List<Model.DeviceVlan>(vlan.Enumerate(logDvcInfo));
                // Only the first VLAN is kept, or null when the device has none.
                externalInfo.Vlan = vlanList.Count == 0 ? null : vlanList[0];
                foreach (Model.DevicePort dvcPort in externalInfo.InterfaceList)
                {
                    // Every port maps to that VLAN, or to a new empty DeviceVlan when there is
                    // none. Add throws if the same port key appears twice.
                    externalInfo.OfsmapList.Add(dvcPort, externalInfo.Vlan ?? new Model.DeviceVlan());
                }
                vtnInfo.VirtualNodeList.Add(externalInfo);
            }

            // リンク情報
            List<Model.PortRelation> lstPortRelations = new List<Model.PortRelation>(portRelation.Enumerate());
            // Links are built only from bridge ports. All port relations were loaded once above
            // and are scanned again for every port.
            foreach (VirtualBridgeInfo bridge in vtnInfo.VirtualBridgeList)
            {
                foreach (Model.DevicePort bPort in bridge.InterfaceList)
                {
                    foreach (Model.PortRelation pr in lstPortRelations)
                    {
                        Guid targetId = Guid.Empty;
                        // A relation may name the bridge port on either side. The other side
                        // becomes the link target.
                        if (pr.PortId.Equals(bPort.Identifier))
                        {
                            targetId = pr.TargetId;
                        }
                        else if (pr.TargetId.Equals(bPort.Identifier))
                        {
                            targetId = pr.PortId;
                        }
                        else
                        {
                            continue;
                        }

                        // The far port is read by id. Its ParentId is then resolved to a node
                        // name.
                        Model.DevicePort linkPort = port.Read(targetId);
                        VirtualLink link = new VirtualLink();
                        link.Node1 = bridge.Bridge.Name;
                        link.Interface1 = bPort.Name;
                        link.Interface2 = linkPort.Name;
                        // Node2 comes from a network device when one exists. Otherwise it comes
                        // from a logical device info, and when neither exists the link is dropped.
                        Model.NetworkDevice dvc = netDvcDao.Read(linkPort.ParentId);
                        if (dvc != null)
                        {
                            link.Node2 = dvc.Name;
                        }
                        else
                        {
                            Model.LogicalDeviceInfo info = logDvcInfoDao.Read(linkPort.ParentId);
                            if (info == null)
                            {
                                continue;
                            }
                            else
                            {
                                link.Node2 = info.Name;
                            }
                        }
                        // For example, bridge B with port p1 related to port q on router R gives
                        // the link (B, p1, R, q).
                        vtnInfo.VirtualLinkList.Add(link);
                    }
                }
            }
            #endregion

            return vtnInfo;
        }

        /// <summary>
        /// 対象モデル取得
        /// </summary>
        /// <param name="id">対象ID</param>
        /// <param name="type">対象の要素種別</param>
        /// <returns>対象モデル</returns>
        public ModelBase GetTargetModel(Guid id, ElementType type)
        {
            // Each supported element type reads through its own DAO and returns what Read returns.
            // Any other type throws NotSupportedException.
            switch (type)
            {
                case ElementType.DevicePort:
                    DevicePort portDao = Session.GetDao<DevicePort>();
                    return portDao.Read(id);

                case ElementType.DiskArray:
                    DiskArray diskArrayDao = Session.GetDao<DiskArray>();
                    return diskArrayDao.Read(id);

                case ElementType.DiskVolume:
                    DiskVolume diskVolumeDao = Session.GetDao<DiskVolume>();
                    return diskVolumeDao.Read(id);
                case ElementType.NetworkDevice:
                    NetworkDevice networkDevice = Session.GetDao<NetworkDevice>();
                    return networkDevice.Read(id);
                case ElementType.StoragePool:
                    StoragePool storagePool = Session.GetDao<StoragePool>();
                    return storagePool.Read(id);
                case ElementType.CustomObject:
                    CustomObject customObject = Session.GetDao<CustomObject>();
                    return customObject.Read(id);
                case ElementType.CustomObjectNode:
                    CustomObjectNode customObjectNode = Session.GetDao<CustomObjectNode>();
                    return customObjectNode.Read(id);
                case ElementType.Machine:
                    Machine machineDao = Session.GetDao<Machine>();
                    return machineDao.Read(id);
                case ElementType.PhysicalGroup:
                    PhysicalGroup groupDao = Session.GetDao<PhysicalGroup>();
                    return groupDao.Read(id);
                case ElementType.Parts:
                    Parts partsDao = Session.GetDao<Parts>();
                    return partsDao.Read(id);
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Updates a model through the DAO that matches type and returns true. It returns false
        /// when model is not of the class that type names. Machine, PhysicalGroup and Parts, which
        /// GetTargetModel can read, fall to the default branch and throw NotSupportedException
        /// here.
        /// </summary>
        public bool UpdateTargetModel(ModelBase model, ElementType type)
        {
            switch (type)
            {
                case ElementType.DevicePort:
                    ZenvoNor.Model.DevicePort port = model as ZenvoNor.Model.DevicePort;
                    if(port == null)
                    {
                        return false;
                    }
                    DevicePort portDao = Session.GetDao<DevicePort>();
                    portDao.Update(port);
                    return true;

                case ElementType.DiskArray:
                    ZenvoNor.Model.DiskArray diskArray = model as ZenvoNor.Model.DiskArray;
                    if(diskArray == null)
                    {
                        return false;
                    }
                    DiskArray diskArrayDao = Session.GetDao<DiskArray>();
                    diskArrayDao.Update(diskArray);
                    return true;

                case ElementType.DiskVolume:
                    ZenvoNor.Model.DiskVolume diskVolume = model as ZenvoNor.Model.DiskVolume;
                    if(diskVolume == null)
                    {
                        return false;
                    }
                    DiskVolume diskVolumeDao = Session.GetDao<DiskVolume>();
                    diskVolumeDao.Update(diskVolume);
                    return true;
                case ElementType.NetworkDevice:
                    ZenvoNor.Model.NetworkDevice networkDevice = model as ZenvoNor.Model.NetworkDevice;
                    if(networkDevice == null)
                    {
                        return false;
                    }
                    NetworkDevice networkDeviceDao = Session.GetDao<NetworkDevice>();
                    networkDeviceDao.Update(networkDevice);
                    return true;
                case ElementType.StoragePool:
                    ZenvoNor.Model.StoragePool storagePool = model as ZenvoNor.Model.StoragePool;
                    if(storagePool == null)
                    {
                        return false;
                    }
                    StoragePool storagePoolDao = Session.GetDao<StoragePool>();
                    storagePoolDao.Update(storagePool);
                    return true;
                case ElementType.CustomObject:
                    ZenvoNor.Model.CustomObject customObject = model as ZenvoNor.Model.CustomObject;
                    if(customObject == null)
                    {
                        return false;
                    }
                    CustomObject customObjectDao = Session.GetDao<CustomObject>();
                    customObjectDao.Update(customObject);
                    return true;
                case ElementType.CustomObjectNode:
                    ZenvoNor.Model.CustomObjectNode customObjectNode = model as ZenvoNor.Model.CustomObjectNode;
                    if(customObjectNode == null)
                    {
                        return false;
                    }
                    CustomObjectNode customObjectNodeDao = Session.GetDao<CustomObjectNode>();
                    customObjectNodeDao.Update(customObjectNode);
                    return true;
                default:
                    throw new NotSupportedException();
            }
        }
        /// <summary>
        /// モデルグループをKeyとするVMサーバのリストディクショナリを取得する
        /// </summary>
        /// <returns>ディクショナリ</returns>
        public Dictionary<Guid, List<Model.Machine>> GetModelGroupIdWithRunningMachines()
        {
            try
            {
                // Reads the whole VIEW_RunningMachineWithModelGroup view, where one model group
                // may span many rows.
                SqlCommand sqlCommand = Utility
                    .CreateQuery(ViewName.VIEW_RunningMachineWithModelGroup.ToString(), Session);

                Dictionary<Guid, List<Model.Machine>> dic = new Dictionary<Guid, List<Model.Machine>>();

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        // モデルグループId
                        Guid modelGroupId = sqlDR.GetGuid(sqlDR.GetOrdinal("ServerGroupId"));
                        // VM稼働状態情報
                        Model.Machine machineModel = ModelReader.Machine(sqlDR, ExtendedParameterDao);
                        // モデルグループIDのKeyがすでに存在している場合
                        if (dic.ContainsKey(modelGroupId))
                        {
                            // Machines are appended in row order under their ServerGroupId. A
                            // group first met creates its list in the else branch.
                            dic[modelGroupId].Add(machineModel);
                        }
                        else
                        {
                            // The new list starts with the current machine, so every key holds at
                            // least one machine.
                            dic.Add(modelGroupId, new List<Model.Machine> { machineModel });
                        }
                    }

                }

                return dic;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// モデルグループをKeyとするプールマシンのリストディクショナリを取得する
        /// </summary>
        /// <returns>ディクショナリ</returns>
        public Dictionary<Guid, List<Model.Machine>> GetModelGroupIdWithPoolMachines()
        {
            try
            {
                // Same grouping as for running machines, but the rows come from
                // VIEW_PoolMachineWithModelGroup.
                SqlCommand sqlCommand = Utility
                    .CreateQuery(ViewName.VIEW_PoolMachineWithModelGroup.ToString(), Session);

                Dictionary<Guid, List<Model.Machine>> dic = new Dictionary<Guid, List<Model.Machine>>();

                using (SqlDataReader sqlDR = Utility.ExecuteReader(sqlCommand))
                {
                    while (sqlDR.Read())
                    {
                        // モデルグループId
                        Guid modelGroupId = sqlDR.GetGuid(sqlDR.GetOrdinal("ServerGroupId"));
                        // VM稼働状態情報
                        Model.Machine machineModel = ModelReader.Machine(sqlDR, ExtendedParameterDao);
                        // モデルグループIDのKeyがすでに存在している場合
                        if (dic.ContainsKey(modelGroupId))
                        {
                            // Pool machines of one model group collect in row order.
                            dic[modelGroupId].Add(machineModel);
                        }
                        else
                        {
                            dic.Add(modelGroupId, new List<Model.Machine> { machineModel });
                        }
                    }

                }

                return dic;
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// グループ・物理マシンの状態を集計を全体で行う。
        /// </summary>
        /// <returns>対象IDをキー、状態集計情報をバリューとするディクショナリ</returns>
        public Dictionary<Guid, GroupMachineSummary> EnumerateGroupMachineSummary()
        {
            try
            {
                // Builds one summary per TargetId over the whole view in a single pass.
                // CollectGroupMachineSummary then combines these without further queries.
                Dictionary<Guid, GroupMachineSummary> returnList = new Dictionary<Guid, GroupMachineSummary>();

                string selectQuery = "SELECT * FROM VIEW_GroupMachineSummary";

                // Built directly so that the session transaction and the larger timeout can be
                // set, as in GetGroupSummary.
                using (SqlCommand command = new SqlCommand(selectQuery, Session.DbConnection))
                {
                    command.Transaction = Session.DbTransaction;
                    command.CommandTimeout = ZenvoNor.ConfigurationManagement.Properties.Settings.Default.LargeTransactionTimeout;
                    using (SqlDataReader reader = Utility.ExecuteReader(command))
                    {

                        while (reader.Read())
                        {
                            //TargetIdを取得
                            Guid serverDefinitionId = reader.GetGuid(reader.GetOrdinal("TargetId"));

                            // Rows of a target id already seen add to its existing summary. For
                            // example, rows (T, Normal, 4) and (T, Error, 1) give T: Normal 4 and
                            // Error 1.
                            if (returnList.ContainsKey(serverDefinitionId))
                            {
                                SumSummaryStatus(returnList[serverDefinitionId]
                               , (SummaryStatus)reader["SummaryStatus"], reader.GetInt32(reader.GetOrdinal("MachineNumber")));
                            }
                            else
                            {
                                // The first row of a target creates its summary before adding that
                                // row's count.
                                GroupMachineSummary status = new GroupMachineSummary();
                                SumSummaryStatus(status, (SummaryStatus)reader["SummaryStatus"], reader.GetInt32(reader.GetOrdinal("MachineNumber")));
                                returnList.Add(serverDefinitionId, status);
                            }

                        }
                    }
                    return returnList;
                }
            }
            catch (SqlException sqlex)
            {
                throw new DataAccessException(Utility.GetMethodName(),
                    Resource.IDM_SQLEXCEPTION_THROW, sqlex, sqlex.Number, sqlex.Message);
            }
        }

        /// <summary>
        /// 指定したIDリストのGroupMachineSummaryを全体ディクショナリーから取得し、集計する
        /// </summary>
        /// <param name="modelIds">集計対象のIDリスト</param>
        /// <param name="groupMachineSummaryDictionary">全体GroupMachineSummaryディクショナリー</param>
        /// <returns>集計したグループ・物理マシンの状態集計情報</returns>
        public GroupMachineSummary CollectGroupMachineSummary(List<Guid> modelIds, Dictionary<Guid, GroupMachineSummary> groupMachineSummaryDictionary)
        {
            // Sums the summaries of the given ids from a dictionary that
            // EnumerateGroupMachineSummary built. Ids with no entry are skipped, and an id listed
            // twice is counted twice. For example, ids A and B with Normal 2 and 3 give Normal 5.
            GroupMachineSummary grpMacSummaryTemp;
            GroupMachineSummary grpMacSummary = new GroupMachineSummary();
            foreach (Guid id in modelIds)
            {
                // Summaryの集計処理
                if (groupMachineSummaryDictionary.TryGetValue(id, out grpMacSummaryTemp))
                {
                    AddSummary(grpMacSummaryTemp, grpMacSummary);
                }
            }
            return grpMacSummary;
        }
    }
}
