/*
 * Collects everything needed to render one subquery from a parameter condition: the select list,
 * FROM tables, filters, GROUP BY list, a name, a join keyword and a FROM condition, plus finished
 * WHERE and HAVING text with the parameter values that text refers to. The ParamCondition
 * constructor does all of it at once through Initialize_Param. That method first rewrites special
 * tags in table data and filter values, then builds the WHERE and HAVING text. The text is built
 * condition by condition through getConditionParams and getConditionalExpression, and the latter
 * stores each @-prefixed placeholder it uses, with its value, in WhereValue or HavingValue. The
 * NestedCondition constructor builds nothing; CreateMergeBaseInstance uses it to start a new
 * instance that reuses this one's FROM and SELECT data but none of its WHERE or HAVING results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// サブクエリ条件設定クラス(内部利用)
    /// </summary>
    internal class SubQueryCondition
    {
        /// <summary>
        /// 括弧条件インスタンス
        /// </summary>
        private NestedCondition _nestedCond;

        /// <summary>
        /// パラメーター条件インスタンス
        /// </summary>
        private ParamCondition _paramCond;

        /// <summary>
        /// クエリSELECTのDISTINCT句の有無
        /// </summary>
        private bool _distinctFlag;

        /// <summary>
        /// クエリSELECT句
        /// </summary>
        private List<string> _selects;

        /// <summary>
        /// クエリFORM句
        /// </summary>
        private List<TableData> _froms;

        /// <summary>
        /// クエリWHERE句
        /// </summary>
        private List<DataFilters> _wheres;

        /// <summary>
        /// クエリGROUP BY句
        /// </summary>
        private List<string> _groupbys;

        /// <summary>
        /// クエリ名
        /// </summary>
        private string _queryName = string.Empty;

        /// <summary>
        /// JOIN接続
        /// </summary>
        private string _queryJoin = string.Empty;

        /// <summary>
        /// FROM条件
        /// </summary>
        private string _queryCondition = string.Empty;

        /// <summary>
        /// WHERE句条件
        /// </summary>
        private string _whereSql = string.Empty;

        /// <summary>
        /// WHERE句パラメータ
        /// </summary>
        private Dictionary<string, object> _whereValue = new Dictionary<string, object>();

        /// <summary>
        /// HAVING句条件
        /// </summary>
        private string _havingSql = string.Empty;

        /// <summary>
        /// HAVING句パラメータ
        /// </summary>
        private Dictionary<string, object> _havingValue = new Dictionary<string, object>();

        /// <summary>
        /// WhereGroupの追加が行われているか
        /// </summary>
        private bool _baseWhereCreatedFlag = false;

        /// <summary>
        /// クエリSELECTのDISTINCT句が設定されているか
        /// </summary>
        internal bool DistinctFlag
        {
            get { return this._distinctFlag; }
        }

        /// <summary>
        /// クエリSELECT句
        /// </summary>
        internal List<string> Selects
        {
            get { return this._selects; }
        }

        /// <summary>
        /// クエリFORM句
        /// </summary>
        internal List<TableData> Froms
        {
            get { return this._froms; }
        }

        /// <summary>
        /// クエリWHERE句
        /// </summary>
        internal List<DataFilters> Wheres
        {
            get { return this._wheres; }
        }

        /// <summary>
        /// クエリGROUP BY句
        /// </summary>
        internal List<string> Groupbys
        {
            get { return this._groupbys; }
        }

        /// <summary>
        /// クエリ名
        /// </summary>
        internal string QueryName
        {
            get { return this._queryName; }
        }

        /// <summary>
        /// JOIN接続
        /// </summary>
        internal string QueryJoin
        {
            get { return this._queryJoin; }
        }

        /// <summary>
        /// FROM条件
        /// </summary>
        internal string QueryCondition
        {
            get { return this._queryCondition; }
        }

        /// <summary>
        /// WHERE句条件
        /// </summary>
        internal string WhereSql
        {
            get { return this._whereSql; }
            set { this._whereSql = value; }
        }

        /// <summary>
        /// WHERE句パラメータ
        /// </summary>
        internal Dictionary<string, object> WhereValue
        {
            // Returns the same dictionary that getConditionalExpression adds to; the field is
            // assigned only by its initializer, so callers always see one instance per object.
            get { return this._whereValue; }
        }

        /// <summary>
        /// HAVING句条件
        /// </summary>
        internal string HavingSql
        {
            get { return this._havingSql; }
            set { this._havingSql = value; }
        }

        /// <summary>
        /// HAVING句パラメータ
        /// </summary>
        internal Dictionary<string, object> HavingValue
        {
            // Same arrangement as WhereValue, filled for HAVING conditions instead.
            get { return this._havingValue; }
        }

        /// <summary>
        /// WhereGroupの追加が行われているか
        /// </summary>
        internal bool BaseWhereCreatedFlag
        {
            // Inside this class the flag is only carried over by CreateMergeBaseInstance; nothing
            // here sets it to true.
            get { return this._baseWhereCreatedFlag; }
            set { this._baseWhereCreatedFlag = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nestedCond">括弧条件エレメントインスタンス</param>
        public SubQueryCondition(NestedCondition nestedCond)
        {
            // Leaves _paramCond null and skips Initialize_Param, so the lists stay null and
            // WhereSql and HavingSql stay empty unless an object initializer or a setter fills
            // them.
            this._nestedCond = nestedCond;
            this._paramCond = null;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramCond">DMT/ESMT情報取得エレメントインスタンス</param>
        public SubQueryCondition(ParamCondition paramCond)
        {
            this._nestedCond = null;
            this._paramCond = paramCond;
            // Has to follow the assignment above, since Initialize_Param reads every value from
            // _paramCond.
            this.Initialize_Param();
        }

        /// <summary>
        /// 初期化(DMT/ESMT情報取得条件)
        /// </summary>
        private void Initialize_Param()
        {
            this._distinctFlag = this._paramCond.DistinctFlag;
            this._selects = this._paramCond.Selects;
            this._froms = this._paramCond.Froms;
            // FROM entries are rewritten only when cross join types exist, and then Froms must be
            // non-null because the loop does not check it. A table name goes through the cross
            // join replacement first and the literal replacement second; the table condition goes
            // through the literal replacement only.
            if(this._paramCond.CrossJoinTypes != null && this._paramCond.CrossJoinTypes.Count > 0)
            {
                foreach(TableData item in this._froms)
                {
                    item.Name = SqlElementExtract.SpecialTagToCrossJoinSelects(item.Name, this._paramCond.CrossJoinTypes);
                    item.Name = SqlElementExtract.SpecialTagToLiteralValue(item.Name);
                    item.Condition = SqlElementExtract.SpecialTagToLiteralValue(item.Condition);
                }
            }
            // Filter values are changed in place on the DataFilters objects, and only when the
            // conversion reports success, so null, non-string and empty values keep their original
            // value.
            this._wheres = this._paramCond.DataFilters;
            if(this._wheres != null)
            {
                object targetValueTemp;
                foreach(DataFilters df in this._wheres)
                {
                    // 対象項目の比較値
                    targetValueTemp = df.Target.ParamValue;
                    // Converted against the column's declared type, so the stored value takes that
                    // type instead of staying a string.
                    if(this.ToConvertSpecialTagInDataFilter(ref targetValueTemp, df.Target.TargetField.Type))
                    {
                        df.Target.ParamValue = targetValueTemp;
                    }
                    // 対象項目の初期値
                    targetValueTemp = df.Target.TargetField.InitialValue;
                    // The column's initial value is converted the same way, with the same type.
                    if(this.ToConvertSpecialTagInDataFilter(ref targetValueTemp, df.Target.TargetField.Type))
                    {
                        df.Target.TargetField.InitialValue = targetValueTemp;
                    }
                }
            }
            this._groupbys = this._paramCond.Groupbys;
            // TableQuery must be non-null here. The join keyword is stored as it is, while the
            // name and the FROM condition below also go through the literal replacement.
            this._queryJoin = this._paramCond.TableQuery.Join;
            this._queryName = this._paramCond.GetSubQueryName();
            this._queryName = SqlElementExtract.SpecialTagToLiteralValue(this._queryName);
            this._queryCondition = this._paramCond.GetSubQueryCondition();
            this._queryCondition = SqlElementExtract.SpecialTagToLiteralValue(this._queryCondition);
            // Built last. These calls read WhereParams and HavingParams, not the Wheres list
            // above, and as a side effect they fill WhereValue and HavingValue.
            this._whereSql = this.getConditionParams(Core.QueryCondition.CONDITION_EXPRESSION_TYPE.WHERE).ToString();
            this._havingSql = this.getConditionParams(Core.QueryCondition.CONDITION_EXPRESSION_TYPE.HAVING).ToString();
        }

        /// <summary>
        /// 検索条件のパープレースで対応する固有コードを実数調整
        /// </summary>
        /// <param name="targetValue">比較値</param>
        /// <param name="targetType">対象型</param>
        /// <returns>処理結果</returns>
        private bool ToConvertSpecialTagInDataFilter(ref object targetValue,Type targetType)
        {
            // Null values, non-strings and empty strings return false and leave targetValue
            // untouched, so the caller keeps the value it had.
            if(targetValue == null
                || !(targetValue is string)
                || string.IsNullOrEmpty((string)targetValue))
            {
                return false;
            }
            string targetValueStr = (string)targetValue;
            targetValueStr = SqlElementExtract.SpecialTagToLiteralValue(targetValueStr);
            Type matchSettingType = targetType;
            // Enum columns are converted as typeof(int); every other type goes to
            // ConvertStringToTrueValue unchanged. targetType must be non-null because IsEnum is
            // read on it.
            if(matchSettingType.IsEnum)
            {
                matchSettingType = typeof(int);
            }
            targetValue = DetoxicateUtility.ConvertStringToTrueValue(targetValueStr, matchSettingType);
            
            // True tells the caller that targetValue now holds the converted result and should be
            // written back.
            return true;
        }

        /// <summary>
        /// 条件式(WHERE、HAVING)作成
        /// </summary>
        /// <param name="type">条件式の種類</param>
        /// <returns>条件式</returns>
        private StringBuilder getConditionParams(Core.QueryCondition.CONDITION_EXPRESSION_TYPE type)
        {
            // 条件式組み立て用
            StringBuilder queryConditionalExpression = new StringBuilder(string.Empty);

            // 条件式パラメータ取得
            List<DataFilters> conditionParams;
            // Only WHERE selects WhereParams; any other type value reads HavingParams.
            if(type == Core.QueryCondition.CONDITION_EXPRESSION_TYPE.WHERE)
            {
                conditionParams = this._paramCond.WhereParams;
            }
            else
            {
                conditionParams = this._paramCond.HavingParams;
            }

            // パラメータが設定されていない場合は戻る
            if(conditionParams == null || conditionParams.Count == 0)
            {
                // With nothing to build, the empty builder makes the stored text an empty string
                // and no parameter is registered.
                return queryConditionalExpression;
            }

            // 1条件分の組み立て用
            StringBuilder queryConditionalExpressionPart =
                new StringBuilder(string.Empty);
            // 対象データ格納用
            DataFilters data = null;
            // 式作成
            for(int i = 0; i < conditionParams.Count; i++)
            {
                // Null entries and entries without a Target are skipped, but i still advances, so
                // later entries keep their list index in the parameter name.
                data = conditionParams[i];
                if(data == null)
                {
                    continue;
                }
                TargetData targetData = data.Target;
                if(targetData == null)
                {
                    continue;
                }
                // The part builder is reused for every entry, so it is emptied before each one.
                queryConditionalExpressionPart.Remove(0, queryConditionalExpressionPart.Length);

                //クエリパラメータ名取得
                string queryParamName;
                try
                {
                    // The name depends on the condition's group, its order and the index i, so
                    // entries of one list differ by their index.
                    queryParamName = TargetData.CreateQueryParameterName(this._paramCond.ConditionGroup, this._paramCond.ConditionOrder, i);
                }
                catch(ArgumentOutOfRangeException e)
                {
                    // An out-of-range input to the name builder surfaces as
                    // InvalidOperationException, with the original exception kept as
                    // InnerException.
                    throw new InvalidOperationException("failed in the generation of the query parameter name.", e);
                }
                //条件式を取得して、編集
                StringBuilder conditionalExpression = getConditionalExpression(type, targetData, queryParamName);
                queryConditionalExpressionPart.Append(conditionalExpression);

                string queryConditionalExpressionPartString = "";
                // 条件が複数の場合
                if(i > 0)
                {
                    // An entry after the first that has no join keyword is left out of the text
                    // entirely.
                    if(data == null || !data.Join.HasValue)
                    {
                        continue;
                    }
                    queryConditionalExpressionPartString =
                        string.Format(" {0} ({1})", data.Join.ToString(), queryConditionalExpressionPart);
                }
                else
                {
                    queryConditionalExpressionPartString = queryConditionalExpressionPart.ToString();
                }
                // Worked example with entries A, B (Join AND) and C (Join OR): i=0 appends "(A)",
                // i=1 appends " AND (B)", and i=2 appends " OR (C)", giving "(A) AND (B) OR (C)".
                // A single entry yields plain "A" without parentheses, because the first entry is
                // wrapped only when more entries follow.
                if((i == 0 && conditionParams.Count == 1)
                    || i > 0)
                {
                    queryConditionalExpression.Append(queryConditionalExpressionPartString);
                }
                else
                {
                    queryConditionalExpression.AppendFormat("({0})", queryConditionalExpressionPartString);
                }
            }

            // HAVING句の場合、条件整形
            if(type == Core.QueryCondition.CONDITION_EXPRESSION_TYPE.HAVING)
            {
                // The HAVING wrapper is applied once to the whole combined text, not to each
                // entry.
                queryConditionalExpression = this.convertToHavingConstruction(queryConditionalExpression, conditionParams);
            }
            return queryConditionalExpression;
        }
        
        /// <summary>
        /// HAVING句用条件整形
        /// </summary>
        /// <param name="expression">条件式</param>
        /// <param name="targetParams">HAVING句の条件</param>
        /// <returns>処理結果</returns>
        private StringBuilder convertToHavingConstruction(StringBuilder expression, List<DataFilters> targetParams)
        {
            //式の取り扱いの整理
            string formatConditionExp = HavingTargetData.HavingFmtList[targetParams[0].Target.Formula];
            // Every entry must map to the same HavingFmtList format as the first. Mixed formats
            // throw, because only one wrapper is applied to the whole expression.
            foreach(DataFilters item in targetParams)
            {
                if(formatConditionExp != HavingTargetData.HavingFmtList[item.Target.Formula])
                {
                    throw new InvalidOperationException("expression of HAVING set to the condition is not treatable at the same time.");
                }
            }

            //式を変換
            StringBuilder expBuilder = new StringBuilder(string.Empty);
            // The combined text fills the format's {0} slot; for a format of the form "F({0})" and
            // the text "(A) AND (B)", the result is "F((A) AND (B))".
            expBuilder.AppendFormat(formatConditionExp, expression);
            return expBuilder;
        }

        /// <summary>
        /// 条件式組み立て
        /// </summary>
        /// <param name="type">条件式の種類</param>
        /// <param name="targetData">対象データの情報</param>
        /// <param name="queryParamName">クエリパラメータ名</param>
        /// <returns>処理結果</returns>
        private StringBuilder getConditionalExpression(Core.QueryCondition.CONDITION_EXPRESSION_TYPE type,
                                                TargetData targetData,
                                                string queryParamName)
        {
            //式作成
            string value = string.Format("@{0}", queryParamName);  //パラメータの置き換えキー名を作成
            StringBuilder conditionalExpression = targetData.GetExpression(value);
            // The value is registered only when the built text really contains the placeholder, so
            // a pattern without a value slot adds nothing to the dictionaries.
            if(conditionalExpression.ToString().IndexOf(value) >= 0)
            {
                object setValue = targetData.ParamValue;
                if(setValue is string)
                {
                    // Strings are adjusted according to the formula before they are stored; values
                    // of other types are stored as they are.
                    setValue = DetoxicateUtility.GetSqlRevisedStringValue(targetData.Formula, setValue);
                }
                //クエリのパラメータに追加
                if(type == Core.QueryCondition.CONDITION_EXPRESSION_TYPE.WHERE)
                {
                    // Dictionary.Add throws ArgumentException if this placeholder was already
                    // added to the same instance.
                    WhereValue.Add(value, setValue);
                }
                else
                {
                    HavingValue.Add(value, setValue);
                }
            }
            return conditionalExpression;
        }

        /// <summary>
        /// マージ時に、作成済みの検索条件インスタンスを元にURLパラメーター設定済みの
        /// SubQueryConditionインスタンスを作成して返す
        /// </summary>
        /// <param name="nestedCond">グループ化対象のNestedCondition</param>
        /// <returns>作成済みの検索条件インスタンスを元にURLパラメーター設定済みのSubQueryConditionインスタンス</returns>
        internal SubQueryCondition CreateMergeBaseInstance(NestedCondition nestedCond)
        {
            // The initializer runs after the NestedCondition constructor and may set private
            // fields because it is inside the same class. The copy points at the same lists and
            // carries the flag over. WhereSql, HavingSql, Wheres and both parameter dictionaries
            // are not copied, so the copy starts with empty text, a null Wheres list, fresh empty
            // dictionaries and no ParamCondition.
            return new SubQueryCondition(nestedCond)
            {
                _distinctFlag = this._distinctFlag,
                _selects = this._selects,
                _froms = this._froms,
                _groupbys = this._groupbys,
                _queryName = this._queryName,
                _queryJoin = this._queryJoin,
                _queryCondition = this._queryCondition,
                _baseWhereCreatedFlag = this._baseWhereCreatedFlag
            };
        }
    }
}
