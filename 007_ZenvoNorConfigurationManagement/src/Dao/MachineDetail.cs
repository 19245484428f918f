/*
 * Reads configuration data about managed machines from SQL Server views and tables through the
 * Transaction it was built with, which supplies the connection and transaction for each command.
 * The public methods build a SqlCommand, either from Utility.CreateQuery with a view name or from
 * hand-written SQL, and run it through Utility.ExecuteReader. Each row becomes either a model
 * object via Utility.ReaderToModel or a dictionary entry read by column position. Machine-detail
 * rows also get their Machine filled in by ModelReader.Machine, which receives the
 * extended-parameter DAO only when ExtendedParameterFlag is set. Each public query method wraps a
 * SqlException raised while it runs in a DataAccessException tagged with the caller's type and
 * method name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.Model;
using System.Reflection;
using ZenvoNor.ConfigurationManagement.Adapter;

using ZenvoNor.ConfigurationManagement.Properties;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// 管理対象の物理マシンの構成情報
    /// </summary>
    [HasAdapterAttribute(false)]
    public class MachineDetail
    {
        /// <summary>
        /// データベースアクセスを行うための Transaction。
        /// </summary>
        private Transaction m_Session;

        /// <summary>
        /// Transaction。
        /// </summary>
        private Transaction Session
        {
            get
            {
                return m_Session;
            }
        }

        /// <summary>
        /// ExtendedParameterの参照フラグ
        /// </summary>
        protected bool m_ExtendedParameterFlag;

        /// <summary>
        /// ExtendedParameter参照フラグ
        /// </summary>
        public virtual bool ExtendedParameterFlag
        {
            get
            {
                return m_ExtendedParameterFlag;
            }
            set
            {
                m_ExtendedParameterFlag = value;
            }
        }

        /// <summary>
        /// エクステンド設定情報参照用データアクセスオブジェクト
        /// </summary>
        public ExtendedParameter ExtendedParameterDao
        {
            get
            {
                // Returns null whenever ExtendedParameterFlag is false, so ModelReader.Machine
                // gets null in that case; otherwise each access asks the session for the
                // ExtendedParameter DAO, which Enumerate(SqlCommand) does once per row.
                if (!ExtendedParameterFlag)
                {
                    return null;
                }
                return Session.GetDao<Dao.ExtendedParameter>();
            }
        }


        /// <summary>
        /// <see cref="ZenvoNor.ConfigurationManagement.Dao.MachineDetail"/>
        /// </summary>
        /// <param name="session">トランザクション</param>
        internal MachineDetail(Transaction session)
        {
            // The constructor is internal, so instances are created inside the assembly with a
            // Transaction that every query here reuses for its connection and transaction.
            m_Session = session;
        }

        /// <summary>
        /// 指定した機器の構成情報を取得します。
        /// </summary>
        /// <param name="machines">機器</param>
        /// <returns>機器の構成情報</returns>
        public IEnumerable<ZenvoNor.Model.MachineDetail> Enumerate(IEnumerable<ZenvoNor.Model.Machine> machines)
        {
            // Frame 1 is the caller of this method, so the name passed to DataAccessException is
            // the caller's Type.Method, not Enumerate.
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            string methodName = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);

            string view=MachineDetail.ViewName.VIEW_MachineDetailInfo.ToString();
            try
            {
                // A null machines argument is handled by Utility.ThrowNullException before any SQL
                // is built.
                Utility.ThrowNullException(Utility.GetMethodName(), machines, "machineCollection");

                StringBuilder targetGuidBuilder = new StringBuilder();
                // Builds a comma-separated list of quoted identifiers for the IN clause; for two
                // machines with identifiers A and B the text becomes 'A','B', because the leading
                // comma is added only from the second item onward.
                foreach (ZenvoNor.Model.Machine machine in machines)
                {
                    if (targetGuidBuilder.Length == 0)
                    {
                        targetGuidBuilder.AppendFormat("'{0}'", machine.Identifier.ToString());
                    }
                    else
                    {
                        targetGuidBuilder.AppendFormat(",'{0}'", machine.Identifier.ToString());
                    }
                }
                //機器が指定されていない場合はクエリを実行せず処理を終了する。
                if (targetGuidBuilder.Length == 0)
                {
                    return new List<ZenvoNor.Model.MachineDetail>();
                }
                using (SqlCommand command = Utility.CreateQuery(view, Session))
                {
                    // Appends the filter to the view query from Utility.CreateQuery, so with the
                    // example above the command text ends in Where Identifier in ('A','B').
                    command.CommandText =
                        string.Format("{0} Where Identifier in ({1})", command.CommandText, targetGuidBuilder.ToString());
                    // The private Enumerate is an iterator, so the reader opens and rows are read
                    // only when the caller enumerates the returned sequence, not during this call.
                    return this.Enumerate(command);
                }
            }
            catch (SqlException e)
            {
                // Only SqlException is translated; other exceptions, including any raised by the
                // null check, pass through unchanged.
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 機器の構成情報を取得します。
        /// </summary>
        /// <returns>機器の構成情報</returns>
        public IEnumerable<ZenvoNor.Model.MachineDetail> Enumerate()
        {
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            string methodName = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);

            try
            {
                // Uses the same view query with no filter, so every row of VIEW_MachineDetailInfo
                // is returned, again read lazily.
                SqlCommand command = Utility.CreateQuery(MachineDetail.ViewName.VIEW_MachineDetailInfo.ToString(), Session);
                return this.Enumerate(command);
            }
            catch (SqlException e)
            {
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 機器の構成情報を取得します。
        /// </summary>
        /// <param name="command">検索クエリ</param>
        /// <returns>機器の構成情報</returns>
        private IEnumerable<ZenvoNor.Model.MachineDetail> Enumerate(SqlCommand command)
        {
            // The reader stays open while the caller iterates. It is closed when iteration
            // finishes or when the enumerator is disposed early, because this using block lives
            // inside the iterator.
            using (SqlDataReader reader = Utility.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    // Each row is mapped twice from the same reader position: once to the detail
                    // model and once to its Machine via ModelReader.Machine, which also receives
                    // ExtendedParameterDao.
                    ZenvoNor.Model.MachineDetail machineDetail = Utility
                        .ReaderToModel<ZenvoNor.Model.MachineDetail>(reader, null);
                    machineDetail.Machine = ZenvoNor.ConfigurationManagement.Adapter.ModelReader.Machine(reader, ExtendedParameterDao);
                    yield return machineDetail; // machineDetailを戻り値に設定し、中断、Enumerateを実行するまで待機
                }
            }
        }

        /// <summary>
        /// Vm管理ServerのVm管理Serverとしてのコスト、管理しているVmの数、起動中のVmの数を取得する
        /// </summary>
        /// <returns>Identifier をキーとした VmのコストTotal([0])、Vmの数([1])、 起動中のVmの数([2]) のディクショナリ</returns>
        public Dictionary<Guid, int[]> GetVMServerTotalCost()
        {
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            string methodName = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);

            try
            {
                SqlCommand command = Utility.CreateQuery(Session);

                StringBuilder builder = new StringBuilder();
                // For each server machine (vms), the CTE gathers the machines it manages. It
                // reaches them through the TBL_Manager rows installed on that server and the
                // TBL_ManagerRelation targets of those managers.
                builder.Append("WITH VMServerCost AS ( ");
                builder.Append("SELECT vms.Identifier, ");
                // VmsTotalCost sums Capacity only for managed machines whose PowerStatus equals 2,
                // and RunningVmCount counts those same machines, while VmCount counts all of them.
                // For example, three VMs of capacity 4, 2 and 8, where the 4 and 8 ones have
                // PowerStatus 2, give 12, 3 and 2.
                builder.Append("SUM(CASE ");
                builder.AppendFormat("WHEN vm.PowerStatus = {0} ", 2);
                builder.Append("THEN vm.Capacity ");
                builder.Append("ELSE 0 ");
                builder.Append("END) AS VmsTotalCost, ");
                builder.Append("COUNT(vm.Identifier) AS VmCount, ");
                builder.Append("SUM(CASE ");
                builder.AppendFormat("WHEN vm.PowerStatus = {0} ", 2);
                builder.Append("THEN 1 ");
                builder.Append("ELSE 0 ");
                builder.Append("END) AS RunningVmCount ");
                // Because these are inner joins, a server machine with no manager row or no
                // managed targets forms no group and is absent from the returned dictionary.
                builder.Append("FROM TBL_Machine as vms ");
                builder.Append("JOIN TBL_Manager as mg ");
                builder.Append("ON vms.Identifier = mg.InstalledMachineId ");
                builder.Append("JOIN TBL_ManagerRelation as mgr ");
                builder.Append("ON mg.Identifier = mgr.ManagerId ");
                builder.Append("JOIN TBL_Machine as vm ");
                builder.Append("ON mgr.TargetId = vm.Identifier ");
                // Keeps only server rows whose Type has every bit of the mask 262144 set; that
                // mask is a single bit, 2 to the 18th power.
                builder.AppendFormat("WHERE vms.Type & {0} = {0} ", 262144);
                builder.Append("GROUP BY vms.Identifier ) ");
                // Selects the identifier and the three aggregates that are read into
                // VMServerTotalCostModel below.
                builder.Append("SELECT m.Identifier, vms.VmsTotalCost, vms.VmCount, vms.RunningVmCount ");
                builder.Append("FROM TBL_Machine as m ");
                builder.Append("JOIN VMServerCost as vms ");
                builder.Append("ON m.Identifier = vms.Identifier ");

                command.CommandText = builder.ToString();

                Dictionary<Guid, int[]> mapping = new Dictionary<Guid, int[]>();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        VMServerTotalCostModel record = Utility
                            .ReaderToModel<VMServerTotalCostModel>(reader, null);

                        // The array order is fixed: [0] total cost, [1] VM count, [2] running
                        // count. The indexer overwrites rather than throws on a repeated
                        // identifier, though GROUP BY yields one row per server.
                        mapping[record.ElementId] = new int[] { record.VmsTotalCost, record.VmCount, record.RunningVmCount };
                    }                   
                }

                return mapping;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 指定した機器IDのデータの検索クエリを生成します。
        /// </summary>
        /// <param name="identifier">機器ID</param>
        /// <param name="viewName">ビュー名</param>
        /// <returns>検索クエリ</returns>
        private SqlCommand CreateQuery(Guid identifier, string viewName)
        {
            // Builds a parameterized single-machine lookup on the given view, bound to the
            // session's connection and transaction, with the LargeTransactionTimeout setting as
            // its timeout.
            SqlCommand command = new SqlCommand();
            StringBuilder queryBuilder = new StringBuilder();

            command.Transaction = Session.DbTransaction;
            command.Connection = Session.DbConnection;
            command.CommandType = CommandType.Text;
            command.CommandTimeout = Properties.Settings.Default.LargeTransactionTimeout;

            // With view name V the text becomes SELECT * FROM V WHERE Identifier=@Identifier.
            queryBuilder.AppendFormat("SELECT * FROM {0} WHERE {1}=@{1}", viewName, MachineDetail.ColumnName.Identifier.ToString());

            command.CommandText = queryBuilder.ToString();
            // Declares @Identifier as VarChar of length 38 with Identifier as its source column;
            // it is the only parameter, so index 0 below refers to it.
            command.Parameters.Add(
                string.Format("@{0}", MachineDetail.ColumnName.Identifier.ToString()),
                SqlDbType.VarChar,
                38,
                MachineDetail.ColumnName.Identifier.ToString());
            command.Parameters[0].Value = identifier;

            return command;
        }

        /// <summary>
        /// 最終OSイメージ配布日時取得(機器単位)
        /// </summary>
        /// <param name="machineIds">物理機器IDリスト</param>
        /// <returns>Dictionaryオブジェクト（Key:物理機器ID、Value:最新のOSイメージ配布日時）</returns>
        [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
        public Dictionary<Guid, DateTime?> GetLastOsImageDeployDate(IEnumerable<Guid> machineIds)
        {
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            string methodName = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);

            try
            {
                // A null machineIds argument is handled by Utility.ThrowNullException before the
                // command is built.
                Utility.ThrowNullException(Utility.GetMethodName(), machineIds, "Guids");

                // The view, the machine ids and the session go to Utility.EnumerateModelCommand,
                // and the filter below is appended after its text with AND.
                SqlCommand command = Utility.EnumerateModelCommand(Session, 
                                                                    MachineDetail.ViewName.VIEW_LatestAllDeployHistory.ToString(), 
                                                                    machineIds,
                                                                    null);

                // OSイメージ展開履歴のフィルタ
                command.CommandText += " AND ( ScenarioType & POWER(2, 7) ) > 0";

                Dictionary<Guid, DateTime?> dictionary = new Dictionary<Guid, DateTime?>();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // Column 0 is read as the machine Guid and column 1 as a nullable date,
                        // both by position, so the view's column order must keep them first and
                        // second.
                        Guid machineId = reader.GetGuid(0);

                        DateTime? deployDatetime = null;
                        if (!reader.IsDBNull(1))
                        {
                            // SpecifyKind only tags the value as UTC and does not convert it, so
                            // the stored value is treated as already being UTC.
                            deployDatetime = DateTime.SpecifyKind(reader.GetDateTime(1), System.DateTimeKind.Utc);
                        }

                        // Add throws ArgumentException if the same machine id comes back twice,
                        // which ends the whole read.
                        dictionary.Add(machineId, deployDatetime);
                    }
                }
                return dictionary;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// 参照元機器取得
        /// </summary>
        /// <param name="scenarioImageId">シナリオイメージID</param>
        /// <returns>Dictionaryオブジェクト
        /// (Key: 物理機器ID,
        ///  Value: 最終OSイメージ配布日時)</returns>
        public Dictionary<Guid, DateTime?> GetReferenceMachine(Guid scenarioImageId)
        {
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            string methodName = string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);
			
            try
            {
                // Narrows the view query to rows with the given ScenarioImageId whose ScenarioType
                // has bit 7 (value 128) set.
                SqlCommand command = Utility.CreateQuery(MachineDetail.ViewName.VIEW_LatestAllDeployHistory.ToString(), Session);
                command.CommandText += string.Format(" WHERE ScenarioImageId = '{0}'" + " AND ( ScenarioType & POWER(2, 7) ) > 0", scenarioImageId);

                Dictionary<Guid, DateTime?> dictionary = new Dictionary<Guid, DateTime?>();

                using (SqlDataReader reader = Utility.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // Reads by position exactly as GetLastOsImageDeployDate does, and a
                        // repeated machine id likewise makes Add throw.
                        Guid machineId = reader.GetGuid(0);

                        DateTime? deployDatetime = null;
                        if (!reader.IsDBNull(1))
                        {
                            deployDatetime = DateTime.SpecifyKind(reader.GetDateTime(1), System.DateTimeKind.Utc);
                        }

                        dictionary.Add(machineId, deployDatetime);
                    }
                }
                return dictionary;
            }
            catch (SqlException e)
            {
                throw new DataAccessException(methodName, Resource.IDM_SQLEXCEPTION_THROW, e, e.Number, e.Message);
            }
        }

        /// <summary>
        /// Holds one row of the GetVMServerTotalCost query. ElementId forwards to Identifier, which
        /// is the key of the returned dictionary.
        /// </summary>
        private class VMServerTotalCostModel : ModelBase
        {
            private Guid m_Identifier;
            private int m_VmsTotalCost;
            private int m_VmCount;
            private int m_RunningVmCount;

            public override System.Guid ElementId
            {
                get { return this.Identifier; }
                set { this.Identifier = value; }
            }

            public Guid Identifier
            {
                get { return this.m_Identifier; }
                set { this.m_Identifier = value; }
            }

            public int VmsTotalCost
            {
                get { return this.m_VmsTotalCost; }
                set { this.m_VmsTotalCost = value; }
            }

            public int VmCount
            {
                get { return this.m_VmCount; }
                set { this.m_VmCount = value; }
            }

            public int RunningVmCount
            {
                get { return this.m_RunningVmCount; }
                set { this.m_RunningVmCount = value; }
            }

        }

        #region 列挙型
        /// <summary>
        /// テーブルの列名を定義します。
        /// </summary>
        private enum ColumnName
        {
            /// <summary>
            /// Identifier(列番号:0)
            /// </summary>
            Identifier,

            /// <summary>
            /// パーツ種別(列番号:1)
            /// </summary>
            PartsType,

            /// <summary>
            /// パーツ設置位置(列番号:2)
            /// </summary>
            PartsLocation,

            /// <summary>
            /// NIC番号(列番号:3)
            /// </summary>
            NicNumber,

            /// <summary>
            /// NICのIndex番号（0～）(列番号:4)
            /// </summary>
            NicIndex,

            /// <summary>
            /// MacAddress(列番号:5)
            /// パーツを搭載していないときは空文字、NIC以外は未設定
            /// </summary>
            PartsId
        }

        /// <summary>
        /// ビュー名を定義します。
        /// </summary>
        private enum ViewName
        {
            /// <summary>
            /// 機器の構成情報(物理機器)※ソフトウェア構成情報は含まない
            /// </summary>
            VIEW_MachineDetail,

            /// <summary>
            /// 現在稼動している物理機器の構成情報
            /// </summary>
            VIEW_RunningMachine,

            /// <summary>
            /// パーツが搭載されているNICとパーツが搭載されていないNICの情報を含んだ構成情報
            /// </summary>
            VIEW_PartsAndNoParts,

            /// <summary>
            /// 物理機器の構成情報(物理機器)※ソフトウェア構成情報も含む
            /// </summary>
            VIEW_MachineDetailInfo,

            /// <summary>
            /// 最後に指定したOS種別の展開履歴（シナリオ、イメージ別）
            /// </summary>
            VIEW_LatestAllDeployHistory
        }

        #endregion
    }
}
