/*
 * Holds the state and shared logic each parameterized condition uses to describe its SQL: select,
 * from, filter, group-by, WHERE and HAVING lists, plus the searched column's value type. The
 * ElementType constructor registers the instance and hands initial data to each class from
 * ParamCondition down to the concrete type. It then runs Initialize to read the value type from
 * the Condition attribute. Derived constructors call the date, number or IP helpers or their own
 * SetParam, turning one value into one or two filters. GetSqlInternal later wraps the object in a
 * SubQueryCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Proxies;
using System.Reflection;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Condition.Aspect;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 個々の条件クラス(パラメータを伴うもの)の共通動作を含む抽象クラス。
    /// </summary>
    [ClassCallIntercept]
    public abstract class ParamCondition : BaseCondition
    {
        #region フィールド、プロパティ
        /// <summary>日時の検索条件の場合、排他する日時(ミリ秒)を切り捨てする前後の境界値</summary>
        protected const int UPPER_MILL_SECOND = 997;
        private bool _distinctFlag;
        private List<string> _selects;
        private List<TableData> _froms;
        private List<DataFilters> _dataFilters;
        private List<string> _groupbys;
        /// <summary>
        /// Supplies the name prefix and the condition format used by GetSubQueryName and
        /// GetSubQueryCondition.
        /// </summary>
        private TableData _tableQuery;
        /// <summary>
        /// Both filter lists start null and are created by whichever SetParam adds the first
        /// filter. The helpers give their first filter a null Join and a second filter And or Or.
        /// </summary>
        private List<DataFilters> _whereParams;
        private List<DataFilters> _havingParams;
        private List<string> _crossJoinTypes;
        private Type _paramValueType = null;
        private bool _bitComparison;
        private object _initialValue;
        private Type _initialValueType;

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private string _tagCloudSqlPart = string.Empty;
        internal bool DistinctFlag
        {
            get { return _distinctFlag; }
            set { _distinctFlag = value; }
        }

        /// <summary>
        /// タグクラウドのListPart部分のユーザ指定SQL内容。
        /// </summary>
        /// <remarks>
        /// <para>ユーザ指定SQLは&lt;Condition&gt;を介して渡ってくるためコード化されているので、特定文字列への変換もここで実施する。</para>
        /// </remarks>
        public string TagCloudSqlPart
        {
            get { return _tagCloudSqlPart; }
            internal set
            {
                string tag = value;
                // Null or empty input is stored unchanged. Anything else has its special tags
                // converted to literal values before it is stored.
                if (!string.IsNullOrEmpty(tag))
                {
                    tag = SqlElementExtract.SpecialTagToLiteralValue(tag);
                }
                _tagCloudSqlPart = tag;
            }
        }

        /// <summary>
        /// Each concrete condition decides the column and the list, WHERE or HAVING, for a filter.
        /// The date, number and IP helpers below all go through this overload.
        /// </summary>
        internal abstract void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join);

        /// <summary>
        /// 結合方法なし（先頭）の条件を追加する
        /// </summary>
        internal void SetParam(ConditionFormulaType formula, object value)
        {
            // Passes the same null join the helpers use for the first filter they add.
            SetParam(formula, value, null);
        }
        internal List<string> Selects
        {
            get { return _selects; }
            set { _selects = value; }
        }
        internal List<TableData> Froms
        {
            get { return _froms; }
            set { _froms = value; }
        }
        internal List<DataFilters> DataFilters
        {
            get { return _dataFilters; }
            set { _dataFilters = value; }
        }
        internal List<string> Groupbys
        {
            get { return _groupbys; }
            set { _groupbys = value; }
        }
        internal TableData TableQuery
        {
            get { return this._tableQuery; }
            set { _tableQuery = value; }
        }
        internal List<DataFilters> WhereParams
        {
            get { return _whereParams; }
            set { _whereParams = value; }
        }
        internal List<DataFilters> HavingParams
        {
            get { return _havingParams; }
            set { _havingParams = value; }
        }
        internal List<string> CrossJoinTypes
        {
            get { return _crossJoinTypes; }
            set { _crossJoinTypes = value; }
        }
        /// <summary>SQLParam型(なければnull)</summary>
        internal Type ParamValueType
        {
            get { return this._paramValueType; }
        }
        internal bool BitComparison
        {
            get { return _bitComparison; }
            set { _bitComparison = value; }
        }
        internal object InitialValue
        {
            get { return _initialValue; }
            set { _initialValue = value; }
        }
        internal Type InitialValueType
        {
            get { return _initialValueType; }
            set { _initialValueType = value; }
        }
        protected internal override ElementType BaseTableType
        {
            get { return elementType; }
            set { elementType = value; }
        }
        #endregion

        #region SetParamForDateTimeメソッド
        /// <summary>
        /// 日付に対する条件をSQLに追加する。
        /// </summary>
        /// <param name="formula">比較演算子</param>
        /// <param name="value">日付</param>
        /// <param name="conditionPattern">日付の条件とする範囲、SQL生成ロジック</param>
        protected void SetParamForDateTime(ConditionFormulaType formula, DateTime value, ConditionUtility.ConditionPattern conditionPattern)
        {
            DateTime startDate, endDate;        

            // Milliseconds are dropped and Kind is kept. startDate is the start of the value's
            // second, and endDate is 997 ms into it.
            startDate = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, 0, value.Kind);
            endDate = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, UPPER_MILL_SECOND, value.Kind);

            if (formula == ConditionFormulaType.Between)
            { // Between時はexpressionsで設定した日付を検索範囲とする
                // Between searches that whole second. With 10:00:05.400 this gives >= 10:00:05.000
                // And <= 10:00:05.997.
                SetParam(ConditionFormulaType.GreaterThanEqual, startDate, null);
                SetParam(ConditionFormulaType.LessThanEqual, endDate, ConditionJoinType.And);
            }
            else if (formula == ConditionFormulaType.NotBetween)
            { // NotBetween時はexpressions以外の日付を検索範囲とする
                // Moves each bound one millisecond outside the second.
                TimeSpan adjustValue = new TimeSpan(0, 0, 0, 0, 1);
                startDate = startDate - adjustValue;
                endDate = endDate + adjustValue;
                // NotBetween matches everything outside the second. For the same example this
                // gives <= 10:00:04.999 Or >= 10:00:05.998.
                SetParam(ConditionFormulaType.LessThanEqual, startDate, null);
                SetParam(ConditionFormulaType.GreaterThanEqual, endDate, ConditionJoinType.Or);
            }
            else
            {
                // Other operators compare against the start of the second, so GreaterThan
                // 10:00:05.400 becomes > 10:00:05.000. LessThan also uses the start.
                DateTime date0 = startDate;
                if (formula == ConditionFormulaType.LessThanEqual)
                { // '以下'系の場合は、expressionsで設定した日付における最も後の日時が条件に入るように調整
                    date0 = endDate;
                }
                SetParam(formula, date0, null);
            }
        }
        #endregion

        #region SetExpressionsメソッド
        /// <summary>検索範囲</summary>
        protected double SEARCH_RANGE = 0.1;        
        /// <summary>LessThan演算時の補正数</summary>
        protected double CORRECTED_RANGE = 0.01;    

        /// <summary>
        /// 検索条件Double型をSQLに追加する
        /// </summary>
        /// <param name="formula">比較演算子</param>
        /// <param name="value">数値</param>
        protected internal virtual void SetExpressions(ConditionFormulaType formula, double value)
        {
            // Negative inputs are clamped to zero before any bound is built, so -5 is searched as
            // 0.
            if (value < 0) {
                value = 0;
            }

            if (formula == ConditionFormulaType.GreaterThanEqual)
            { // '以上'
                SetParam(ConditionFormulaType.GreaterThanEqual, value, null);
            }
            else if (formula == ConditionFormulaType.LessThanEqual)
            { // '以下'
                // LessThanEqual is extended to the end of the search range, so 3 becomes 3.09.
                SetParam(ConditionFormulaType.LessThanEqual, value + SEARCH_RANGE - CORRECTED_RANGE, null);
            }
            else if (formula == ConditionFormulaType.GreaterThan || formula == ConditionFormulaType.LessThan) { // 'より大きい', 'より小さい'
                // Strict comparisons use the value unchanged, with no range added.
                SetParam(formula, value, null);
                return;
            }
            else
            { // 'Between', 'NotBetween'
                // Every other operator lands here and is split by TargetData.IsNegativeFormula. A
                // non-negative operator matches value up to value + 0.09, so 3 gives >= 3 And <=
                // 3.09.
                if (!TargetData.IsNegativeFormula(formula))
                {
                    SetParam(ConditionFormulaType.GreaterThanEqual, value, null);
                    // When this check fails, as for a value equal to double.MaxValue, only the
                    // lower bound is added.
                    if (value < double.MaxValue - SEARCH_RANGE)
                    { // 想定している値を上限値としたので、double.MaxValueを超えないようにする
                        SetParam(ConditionFormulaType.LessThanEqual, value + SEARCH_RANGE - CORRECTED_RANGE, ConditionJoinType.And);
                    }
                }
                else
                {
                    // A negative operator matches outside that range, so 3 gives <= 2.99 Or >=
                    // 3.1.
                    SetParam(ConditionFormulaType.LessThanEqual, value - CORRECTED_RANGE, null);
                    // The same check as above: near double.MaxValue only the first filter is kept.
                    if (value < double.MaxValue - SEARCH_RANGE)
                    { // 想定している値を上限値としたので、double.MaxValueを超えないようにする
                        SetParam(ConditionFormulaType.GreaterThanEqual, value + SEARCH_RANGE, ConditionJoinType.Or);
                    }

                }
            }
        }
        #endregion

        #region SetParamForIPAddressメソッド
        /// <summary>
        /// IPAddress型の値に対する条件を設定する。
        /// 'Between','NotBetween'時には、IPAddressとして解析できた値を
        /// 正規化した文字列で条件とする。
        /// </summary>
        /// <param name="formula">比較演算子</param>
        /// <param name="value">数値</param>
        /// <param name="conditionPattern">Contains,EndWith,StartWith(半角'*'記号)利用判定、テキスト入力の場合の入力上限超過等チェック、SQLロジック管理情報</param>
        protected void SetParamForIPAddress(ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
        {
            // Every operator except Between and NotBetween uses the raw input.
            string startValue = value;
            if (formula == ConditionFormulaType.Between ||
                formula == ConditionFormulaType.NotBetween)
            {
                System.Net.IPAddress ipTemp = null;
                // Only a string that parses as an address is replaced by its canonical form, so
                // 0:0:0:0:0:0:0:1 becomes ::1. Input that does not parse is kept as typed.
                if (System.Net.IPAddress.TryParse(value, out ipTemp))
                {
                    startValue = ipTemp.ToString();
                }
            }
            // Adds a single filter with no join through the derived class's SetParam.
            SetParam(formula, startValue, null);
        }
        #endregion

        #region SetParamメソッド
        /// <summary>
        /// 指定した対象のフィールドに対し条件を追加する
        /// </summary>
        /// <param name="target">対象フィールド名</param>
        /// <param name="valueType">対象フィールドのタイプ</param>
        /// <param name="isFlags">対象フィールドのフラグ状態</param>
        /// <param name="initValue">Nullの場合の初期値</param>
        /// <param name="formula">比較演算</param>
        /// <param name="value">比較条件値</param>
        /// <param name="join">最終結合タイプ</param>
        internal void SetParam(string target, Type valueType, bool isFlags, object initValue, ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            // Here the caller names the column and its type, flags and default directly, and the
            // filter always goes to the WHERE list.
            if (WhereParams == null)
            {
                WhereParams = new List<DataFilters>();
            }
            WhereParams.Add(new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn(target, valueType, isFlags, initValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            });

        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 条件初期化処理専用のパブリック引数なしコンストラクタ。
        /// </summary>
        public ParamCondition()
                        : base()
        {
            // Registers initial data under the simple class name. This constructor sets no element
            // type and does not call Initialize, so ParamValueType stays null.
            ConditionInitializeDataAccess.SetConditionInitializeData(this.GetType().Name, this);
        }

        /// <summary>
        /// ベースとなるElementTypeを元にした条件初期化処理用コンストラクタ
        /// </summary>
        /// <param name="elementType">ベースとなるElementType</param>
        public ParamCondition(ElementType elementType)
                        : base()
        {
            // Set before any of the initialization calls below receives this instance.
            this.BaseTableType = elementType;
            ConditionInitializeDataAccess.SetConditionInitializeData(this.GetType().Name, this);
            // Collects the runtime type and its bases up to and including ParamCondition. Bases
            // above ParamCondition are left out.
            List<Type> reverseInheritClassTypeList = new List<Type>();
            Type targetClassType = this.GetType();
            while (targetClassType != null)
            {
                reverseInheritClassTypeList.Add(targetClassType);
                if (targetClassType.Equals(typeof(ParamCondition)))
                {
                    break;
                }
                targetClassType = targetClassType.BaseType;
            }
            // Reversed so ParamCondition comes first and the concrete type last, giving
            // ParamCondition, EventHistory, AcceptDate for an AcceptDate.
            reverseInheritClassTypeList.Reverse();
            ConditionInitializeDataAccess.SetInitDataToInheritedClasses(elementType, this, reverseInheritClassTypeList);
            // Initialize is virtual and runs inside this base constructor, so an override executes
            // before the derived constructor body. SetParam calls made in derived constructors
            // therefore already see ParamValueType.
            Initialize();
        }
        
        /// <summary>
        /// Condition派生クラスの初期化
        /// </summary>
        /// <remarks>
        /// 初期処理処理は既存クラスからの置き換えが簡単にするために改めて初期化処理用コンストラクタを作るのでコンストラクタではない
        /// </remarks>
        protected virtual void Initialize()
        {
            // 独自属性から条件設定された対象のフィールドの型を取得
            Type conditionType = this.GetType();
            // ConditionAttribute is declared with Inherited = false. A class without its own
            // attribute therefore gets null here, and _paramValueType keeps its null default.
            ConditionAttribute attribute = (ConditionAttribute)Attribute.GetCustomAttribute(conditionType, typeof(ConditionAttribute));

            if (attribute != null)
            {
                this._paramValueType = attribute.ValueType;
            }
        }
        #endregion

        /// <summary>
        /// Query条件をHavingもしくはSubQueryとして生成する
        /// </summary>
        internal override QueryCondition GetSqlInternal(Transaction session, ElementType elementType)
        {
            // Each parameterized condition is emitted as a subquery that wraps this object and is
            // stored under its QueryName.
            SubQueryCondition subQueryCondition = new SubQueryCondition(this);
            QueryCondition retVal = new QueryCondition();
            retVal.SubQueryList.Add(subQueryCondition.QueryName, subQueryCondition);

            return retVal;
        }
        internal string GetSubQueryName()
        {
            // The name is the table query's name followed by the condition group, so two groups
            // over the same table get different names. TableQuery must be set first, or this
            // throws a NullReferenceException.
            return string.Format("{0}{1}", this._tableQuery.Name, this.ConditionGroup.ToString());
        }
        internal string GetSubQueryCondition()
        {
            // The table query's Condition is a format string, and its {0} receives the subquery
            // name.
            string format = this._tableQuery.Condition;
            return string.Format(format, this.GetSubQueryName());
        }
    }
}
