/*
 * Gathers per-parameter sub-query conditions for one condition group and combines them into SQL
 * text. An instance may belong to a creator condition, and when that creator is a GroupCondition,
 * its select list and FROM text are taken over. MergeQueryCondition folds another instance's
 * sub-queries, bound values and base WHERE into this one. CreateBaseWhere then adds a "DSqlMatch
 * IS NOT NULL" test for each sub-query not yet covered and flags it so later calls skip it. Both
 * methods work on the sub-query dictionary, which is keyed by parameter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    internal class QueryCondition
    {
        /// <summary>
        /// For a group-owned instance this is the group's own list object, not a copy, so additions
        /// made through either one are seen by both.
        /// </summary>
        private List<string> _baseSelects;
        internal List<string> BaseSelects
        {
            get { return _baseSelects; }
        }

        private string _baseFrom;
        internal string BaseFrom
        {
            get { return _baseFrom; }
        }

        private string _baseWhere;
        internal string BaseWhere
        {
            get { return _baseWhere; }
        }

        /// <summary>
        /// Null when built with the parameterless constructor. MergeQueryCondition reads its
        /// JoinType for every merged sub-query, so merging needs it to be set.
        /// </summary>
        private NestedCondition _creatorCond;

        private ConditionJoinType _joinType;

        /// <summary>
        /// The key is the parameter name, which CreateBaseWhere also writes as the qualifier in
        /// front of ".DSqlMatch".
        /// </summary>
        private Dictionary<string, SubQueryCondition> _subQueryList;
        internal Dictionary<string, SubQueryCondition> SubQueryList
        {
            get { return _subQueryList; }
            set { _subQueryList = value; }
        }

        /// <summary>
        /// Tells mergeWhereHavingSql which of a sub-query's two SQL texts to combine.
        /// </summary>
        internal enum CONDITION_EXPRESSION_TYPE
        {
            WHERE,
            HAVING
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public QueryCondition()
        {
            _creatorCond = null;
            Initialize();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="creatorCond">Owner condition group</param>
        public QueryCondition(NestedCondition creatorCond)
        {
            _creatorCond = creatorCond;
            Initialize();
        }
        #endregion

        private void Initialize()
        {
            // Fresh collections are created first, so an instance without a group creator still
            // has empty, non-null ones.
            _baseSelects = new List<string>();
            _subQueryList = new Dictionary<string, SubQueryCondition>();
            _baseWhere = null;

            if (_creatorCond != null)
            {
                _joinType = _creatorCond.JoinType;

                // Only a GroupCondition supplies base selects and FROM text; for any other creator
                // BaseFrom stays null.
                if (_creatorCond is GroupCondition)
                {
                    GroupCondition work = (GroupCondition)_creatorCond;
                    this._baseSelects = work.BaseSelects;
                    this._baseFrom = work.BaseFrom;
                }
            }
        }

        /// <summary>
        /// CreateBaseWhere : Create a search condition of between items that belong to a group.
        /// </summary>
        /// <param name="joinType">Logic operation for filter condition SQL after the creation of between items</param>
        internal void CreateBaseWhere(
            ConditionJoinType joinType)
        {
            // With no sub-queries, any existing base WHERE is left untouched.
            if (_subQueryList.Count == 0)
            {
                return;
            }

            string paramName;
            SubQueryCondition subQueryCond;

            StringBuilder workFilter = new StringBuilder(string.Empty);

            foreach (KeyValuePair<string, SubQueryCondition> kvp in _subQueryList)
            {
                paramName = kvp.Key;
                subQueryCond = kvp.Value;
                // The flag makes repeated calls add only the sub-queries merged in since the
                // previous call.
                if (subQueryCond.BaseWhereCreatedFlag == false)
                {
                    string filterSql = string.Format(
                        "{0}.DSqlMatch IS NOT NULL", paramName);

                    // The join name is written only between tests, never before the first one.
                    if (workFilter.Length > 0)
                    {
                        workFilter.AppendFormat(" {0} ",
                            joinType.ToString());
                    }
                    workFilter.Append(filterSql);

                    subQueryCond.BaseWhereCreatedFlag = true;
                }
            }

            if (workFilter.Length > 0)
            {
                StringBuilder sWork = new StringBuilder(string.Empty);
                if (!string.IsNullOrEmpty(_baseWhere))
                {
                    sWork.AppendFormat("({0}) {1} ", _baseWhere, joinType.ToString());
                }
                // Example: with an old base WHERE "x", a join that prints as OR and unflagged p1
                // and p2, the result is "((x) OR (p1.DSqlMatch IS NOT NULL OR p2.DSqlMatch IS NOT
                // NULL))". With no old value it is "((p1.DSqlMatch IS NOT NULL OR p2.DSqlMatch IS
                // NOT NULL))".
                this._baseWhere = string.Format("({0}({1}))",
                    sWork.ToString(), workFilter.ToString());
            }

            return;
        }

        /// <summary>
        /// Sub-queries that are new to this instance are created from the source through
        /// CreateMergeBaseInstance with this creator; sub-queries already present are extended in
        /// place.
        /// </summary>
        internal void MergeQueryCondition(
            QueryCondition srcQueryCond,
            ConditionJoinType joinType)
        {
            string paramName;
            SubQueryCondition srcSubQueryCond, dstSubQueryCond;

            foreach (KeyValuePair<string, SubQueryCondition> kvp in srcQueryCond._subQueryList)
            {
                paramName = kvp.Key;
                srcSubQueryCond = kvp.Value;

                if (!this._subQueryList.ContainsKey(paramName))
                {
                    dstSubQueryCond = srcSubQueryCond.CreateMergeBaseInstance(this._creatorCond);
                    this._subQueryList.Add(paramName, dstSubQueryCond);
                }
                else
                {
                    dstSubQueryCond = this._subQueryList[paramName];
                }
                // Per-sub-query text is joined with the creator's join type, whereas the base
                // WHERE below uses the joinType argument.
                dstSubQueryCond.WhereSql = mergeWhereHavingSql(
                    CONDITION_EXPRESSION_TYPE.WHERE, dstSubQueryCond.WhereSql, this._creatorCond.JoinType, srcSubQueryCond);
                dstSubQueryCond.HavingSql = mergeWhereHavingSql(
                    CONDITION_EXPRESSION_TYPE.HAVING, dstSubQueryCond.HavingSql, this._creatorCond.JoinType, srcSubQueryCond);

                // The value dictionaries are filled through Dictionary.Add, so a parameter key
                // already in the destination throws ArgumentException and stops the merge
                // part-way.
                mergeValueCollections(dstSubQueryCond.WhereValue, srcSubQueryCond.WhereValue);
                mergeValueCollections(dstSubQueryCond.HavingValue, srcSubQueryCond.HavingValue);
            }

            if (!string.IsNullOrEmpty(srcQueryCond._baseWhere))
            {
                if (this._baseWhere == null)
                {
                    this._baseWhere = srcQueryCond._baseWhere;
                }
                else
                {
                    // Identical text is kept once instead of being joined to itself. Example: "a"
                    // merged with "a" stays "a", while "a" merged with "b" under OR becomes "(a)
                    // OR (b)".
                    if (!this._baseWhere.Equals(srcQueryCond._baseWhere))
                    {
                        this._baseWhere = string.Format(
                            "({0}) {1} ({2})",
                            this._baseWhere,
                            joinType.ToString(), srcQueryCond._baseWhere);
                    }
                }
            }

            return;
        }

        private string mergeWhereHavingSql(
            CONDITION_EXPRESSION_TYPE type,
            string dstSql,
            ConditionJoinType joinType,
            SubQueryCondition srcSubQueryCond)
        {
            string srcSql;

            if (type == CONDITION_EXPRESSION_TYPE.WHERE)
            {
                srcSql = srcSubQueryCond.WhereSql;

                // For WHERE, the source's Wheres filters are rendered again and always ANDed onto
                // its stored WhereSql, whatever the join type. Filters that render empty are
                // skipped.
                if (srcSubQueryCond.Wheres != null)
                {
                    StringBuilder exprWork = new StringBuilder(string.Empty);
                    StringBuilder sbExpr;
                    TargetData targetDatum;
                    foreach (DataFilters df in srcSubQueryCond.Wheres)
                    {
                        targetDatum = df.Target;
                        sbExpr = targetDatum.GetExpression();
                        if (sbExpr.Length == 0)
                        {
                            continue;
                        }

                        // A join word is written only between expressions, and only when the
                        // filter carries one.
                        if ((exprWork.Length > 0) && (df.Join != null))
                        {
                            exprWork.AppendFormat(" {0} ", df.Join.ToString());
                        }
                        exprWork.Append(sbExpr);
                    }
                    if (exprWork.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(srcSql))
                        {
                            srcSql = string.Format("({0}) AND ({1})", srcSql, exprWork.ToString());
                        }
                        else
                        {
                            srcSql = exprWork.ToString();
                        }
                    }
                }
            }
            else
            {
                srcSql = srcSubQueryCond.HavingSql;
            }

            // A source with no text leaves the destination exactly as it was.
            if (string.IsNullOrEmpty(srcSql))
            {
                return dstSql;
            }

            // dstSql must not be null, because its Length is read. Example: "" with "b=2" gives
            // "(b=2)", and merging "c=3" into that under a join that prints as AND gives "(b=2)
            // AND (c=3)".
            if (dstSql.Length == 0)
            {
                return string.Format("({0})", srcSql);
            }

            return string.Format("{0} {1} ({2})",
                    dstSql,
                    joinType.ToString(), srcSql);
        }

        /// <summary>
        /// mergeValueCollections : 'Param name and substituted value' combination already stored in the storage destination 
        /// are to exist more than once and the case of being stored than again the collection
        /// inhibition Exception acquisition.
        /// </summary>
        /// <param name="dstCollection">Param name and substituted value' combination Storage destinations</param>
        /// <param name="srcCollection">Param name and substituted value' combination Storage sources</param>
        private void mergeValueCollections(
            Dictionary<string, object> dstCollection,
            Dictionary<string, object> srcCollection)
        {
            foreach (KeyValuePair<string, object> kvp in srcCollection)
            {
                dstCollection.Add(kvp.Key, kvp.Value);
            }
        }
    }
}
