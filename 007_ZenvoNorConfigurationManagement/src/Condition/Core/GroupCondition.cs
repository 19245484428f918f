using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 検索条件のトップの括弧条件。検索対象（ElementType）の識別子を選ぶクエリーを生成する。
    /// </summary>
    /// <remarks>
    /// 生成するクエリーは検索対象のテーブルに条件ごとのサブクエリを結合したもので、
    /// 呼び出し元のクエリーの{0}に埋め込まれる（例: "WHERE mac.Identifier IN ( {0} )"）。
    /// 比較値はすべてクエリパラメータとして渡される。
    /// </remarks>
    public class GroupCondition : NestedCondition
    {
        /// <summary>サブクエリが一致したことを示す列名</summary>
        private const string MATCH_COLUMN = "DSqlMatch";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">検索対象</param>
        /// <param name="joinType">結合方法</param>
        public GroupCondition(ElementType elementType, ConditionJoinType joinType)
            : base(elementType, joinType)
        {
            ConditionInitializeDataAccess.SetGroupConditionInitializeData(elementType, this);
        }

        /// <summary>
        /// 検索条件のグループを追加する
        /// </summary>
        /// <param name="group">追加するグループ</param>
        public void AddGroup(GroupCondition group)
        {
            this.AddCondition(group);
        }

        /// <summary>
        /// 条件に一致した識別子のクエリーを埋め込んだコマンドを取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="baseQuery">{0}に識別子のクエリーを埋め込むクエリー</param>
        /// <param name="appendSelects">識別子のクエリーに追加で選択する項目（なければnull）</param>
        /// <returns>コマンド</returns>
        public SqlCommand GetSql(Transaction session, string baseQuery, List<string> appendSelects)
        {
            SqlCommand command = Utility.CreateQuery(session);
            command.CommandText = string.Format(baseQuery, this.BuildQuery(session, appendSelects, command.Parameters));
            return command;
        }

        /// <summary>
        /// 条件に一致した識別子のクエリーを埋め込んだクエリーを実行する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="baseQuery">{0}に識別子のクエリーを埋め込むクエリー</param>
        /// <param name="appendSelects">識別子のクエリーに追加で選択する項目（なければnull）</param>
        /// <returns>結果の読み取り</returns>
        public SqlDataReader ExecuteSql(Transaction session, string baseQuery, List<string> appendSelects)
        {
            using (SqlCommand command = this.GetSql(session, baseQuery, appendSelects))
            {
                return Utility.ExecuteReader(command);
            }
        }

        /// <summary>
        /// 識別子のクエリーを作成し、比較値をパラメータに追加する
        /// </summary>
        internal string BuildQuery(Transaction session, List<string> appendSelects, SqlParameterCollection parameters)
        {
            int groupNo = 0;
            this.SetLocations(ref groupNo, (int)CONDITION_ORDER_RANGE.MIN);

            QueryCondition query = this.GetSqlInternal(session, this.elementType);

            List<string> selects = new List<string>(query.BaseSelects);
            if (appendSelects != null)
            {
                selects.AddRange(appendSelects);
            }
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT {0} FROM {1}", string.Join(", ", selects.ToArray()), query.BaseFrom);
            foreach (KeyValuePair<string, SubQueryCondition> kvp in query.SubQueryList)
            {
                SubQueryCondition subQuery = kvp.Value;
                sql.AppendFormat(" {0} ({1}) AS {2} ON {3}", subQuery.QueryJoin, buildSubQuery(subQuery), kvp.Key, subQuery.QueryCondition);
                addParameters(parameters, subQuery.WhereValue);
                addParameters(parameters, subQuery.HavingValue);
            }
            if (!string.IsNullOrEmpty(query.BaseWhere))
            {
                sql.AppendFormat(" WHERE {0}", query.BaseWhere);
            }
            return sql.ToString();
        }

        /// <summary>
        /// サブクエリ（一致した行に DSqlMatch を持つ）を作成する
        /// </summary>
        private static string buildSubQuery(SubQueryCondition subQuery)
        {
            StringBuilder sql = new StringBuilder("SELECT ");
            if (subQuery.DistinctFlag)
            {
                sql.Append("DISTINCT ");
            }
            if (subQuery.Selects != null && subQuery.Selects.Count > 0)
            {
                sql.Append(string.Join(", ", subQuery.Selects.ToArray()));
                sql.Append(", ");
            }
            sql.AppendFormat("1 AS {0}", MATCH_COLUMN);
            for (int i = 0; i < subQuery.Froms.Count; i++)
            {
                TableData table = subQuery.Froms[i];
                if (i == 0)
                {
                    sql.AppendFormat(" FROM {0}", table.Name);
                }
                else if (string.IsNullOrEmpty(table.Condition))
                {
                    sql.AppendFormat(" {0} {1}", table.Join, table.Name);
                }
                else
                {
                    sql.AppendFormat(" {0} {1} ON {2}", table.Join, table.Name, table.Condition);
                }
            }
            if (!string.IsNullOrEmpty(subQuery.WhereSql))
            {
                sql.AppendFormat(" WHERE {0}", subQuery.WhereSql);
            }
            if (subQuery.Groupbys != null && subQuery.Groupbys.Count > 0)
            {
                sql.AppendFormat(" GROUP BY {0}", string.Join(", ", subQuery.Groupbys.ToArray()));
            }
            if (!string.IsNullOrEmpty(subQuery.HavingSql))
            {
                sql.AppendFormat(" HAVING {0}", subQuery.HavingSql);
            }
            return sql.ToString();
        }

        private static void addParameters(SqlParameterCollection parameters, Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> kvp in values)
            {
                parameters.AddWithValue(kvp.Key, kvp.Value ?? DBNull.Value);
            }
        }
    }
}
