using System;
using System.Collections.Generic;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 括弧条件。所属する条件（パラメータ条件、括弧条件）を結合方法でまとめる。
    /// </summary>
    /// <remarks>
    /// 所属するパラメータ条件のうち、同じテーブルに対するものは一つのサブクエリにまとめられ、
    /// それぞれのサブクエリの一致が結合方法で結ばれる。
    /// </remarks>
    public class NestedCondition : BaseCondition
    {
        private ConditionJoinType _joinType;
        private List<BaseCondition> _conditionList = new List<BaseCondition>();

        /// <summary>結合方法</summary>
        public ConditionJoinType JoinType
        {
            get { return _joinType; }
            set { _joinType = value; }
        }

        /// <summary>所属する条件</summary>
        public List<BaseCondition> ConditionList
        {
            get { return _conditionList; }
        }

        /// <summary>同一インスタンス用の変数の場合</summary>
        protected internal override ElementType BaseTableType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementType">検索対象</param>
        /// <param name="joinType">結合方法</param>
        public NestedCondition(ElementType elementType, ConditionJoinType joinType)
        {
            this.BaseTableType = elementType;
            this._joinType = joinType;
        }

        /// <summary>
        /// 括弧条件を追加する
        /// </summary>
        /// <param name="joinType">追加する括弧条件の結合方法</param>
        /// <returns>追加した括弧条件</returns>
        public NestedCondition AddNested(ConditionJoinType joinType)
        {
            NestedCondition nested = new NestedCondition(this.elementType, joinType);
            _conditionList.Add(nested);
            return nested;
        }

        /// <summary>
        /// 条件を追加する
        /// </summary>
        /// <param name="condition">追加する条件</param>
        public void AddCondition(BaseCondition condition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }
            _conditionList.Add(condition);
        }

        /// <summary>
        /// 条件グループ番号、条件指定順序を所属する条件に振る
        /// </summary>
        /// <param name="groupNo">前の括弧条件までに使った条件グループ番号</param>
        /// <param name="orderNo">次に使う条件指定順序</param>
        /// <returns>次に使う条件指定順序</returns>
        internal int SetLocations(ref int groupNo, int orderNo)
        {
            groupNo++;
            this.ConditionGroup = groupNo;
            int myGroup = groupNo;
            foreach (BaseCondition condition in _conditionList)
            {
                NestedCondition nested = condition as NestedCondition;
                if (nested != null)
                {
                    orderNo = nested.SetLocations(ref groupNo, orderNo);
                }
                else
                {
                    orderNo = condition.SetLocation(myGroup, orderNo);
                }
            }
            return orderNo;
        }

        /// <summary>
        /// 所属する条件のクエリ条件をまとめる
        /// </summary>
        internal override QueryCondition GetSqlInternal(Transaction session, ElementType elementType)
        {
            QueryCondition result = new QueryCondition(this);
            foreach (BaseCondition condition in _conditionList)
            {
                condition.BeforehandGetSqlInternal(session, elementType);
                QueryCondition child = condition.GetSqlInternal(session, elementType);
                result.MergeQueryCondition(child, this._joinType);
            }
            result.CreateBaseWhere(this._joinType);
            return result;
        }
    }
}
