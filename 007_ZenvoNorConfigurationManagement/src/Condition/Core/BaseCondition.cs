using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Dao;
using System.Data.Common;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 検索条件の基底クラスです。<br />
    /// 検索処理に必要なクエリーを生成、取得する機能を提供します。
    /// </summary>    
    /// <remarks>
    /// <para>
    /// [検索条件の基底クラスの使用例]<br />
    /// <br />
    /// //任意のコントローラクラスのメソッド内<br />
    /// int conditionOrderNoMax = 5;<br />
    /// <br />
    /// BaseCondition[] conditions = new BaseCondition[conditionOrderNoMax];<br />
    /// <br />
    /// //条件<1-1>[サーバ名が"server0001"]<br />
    /// {<br />
    ///     var conditionGroupNo = 1;<br />
    ///     var conditionOrderNo = 1;<br />
    /// <br />
    ///     var condition = new ConditionServer();<br />
    ///     condition.ServerName = "server0001";<br />
    ///     conditionOrderNo = condition.SetLocation(conditionGroupNo, conditionOrderNo);<br />
    ///     conditions[conditionOrderNo - 1] = condition;<br />
    /// }<br />
    /// <br />
    /// //条件<1-2>or[サーバ名が"server0002"]<br />
    /// {<br />
    ///     var conditionGroupNo = 1;<br />
    ///     var conditionOrderNo = 2;<br />
    /// <br />
    ///     var condition = new ConditionServer();<br />
    ///     condition.ServerName = "server0002";<br />
    ///     conditionOrderNo = condition.SetLocation(conditionGroupNo, conditionOrderNo);<br />
    ///     conditions[conditionOrderNo - 1] = condition;<br />
    /// }<br />
    /// <br />
    /// //条件<1-3>and[サーバ消費電力が"12.5"以下]<br />
    /// {<br />
    ///     var conditionGroupNo = 1;<br />
    ///     var conditionOrderNo = 3;<br />
    /// <br />
    ///     var condition = new ConditionHard();<br />
    ///     condition.OperatorType = COMPARE_OPERATOR.LESS_THAN_OR_EQUAL;<br />
    ///     condition.ServerHW_ActualPowerConsumption = 12.5;<br />
    ///     conditionOrderNo = condition.SetLocation(conditionGroupNo, conditionOrderNo);<br />
    ///     conditions[conditionOrderNo - 1] = condition;<br />
    /// }<br />
    /// <br />
    /// //条件<2-1>or[サーバ名が"server0003"]<br />
    /// {<br />
    ///     var conditionGroupNo = 2;<br />
    ///     var conditionOrderNo = 4;<br />
    /// <br />
    ///     var condition = new ConditionServer();<br />
    ///     condition.ServerName = "server0003";<br />
    ///     conditionOrderNo = condition.SetLocation(conditionGroupNo, conditionOrderNo);<br />
    ///     conditions[conditionOrderNo - 1] = condition;<br />
    /// }<br />
    /// <br />
    /// //条件<2-2>and[サーバ消費電力が"12.0"以下]<br />
    /// {<br />
    ///     var conditionGroupNo = 2;<br />
    ///     var conditionOrderNo = 5;<br />
    /// <br />
    ///     var condition = new ConditionHard();<br />
    ///     condition.OperatorType = COMPARE_OPERATOR.LESS_THAN_OR_EQUAL;<br />
    ///     condition.ServerHW_ActualPowerConsumption = 12.0;<br />
    ///     conditionOrderNo = condition.SetLocation(conditionGroupNo, conditionOrderNo);<br />
    ///     conditions[conditionOrderNo - 1] = condition;<br />
    /// }<br />
    /// <br />
    /// Transaction session = null;<br />
    /// try<br />
    /// {<br />
    ///     //データベース検索<排他なし>条件設定<br />
    ///     string[] selectAttributeSortColumns = { };<br />
    ///     string schemaAttributeSortColumn = string.Empty;<br />
    ///     SearchCondition conditionDI = new SearchCondition(ZenvoNor.ConfigurationManagement.ElementType.SERVER, conditions, 0, 0, string.Empty, null, null, selectAttributeSortColumns, schemaAttributeSortColumn, false);<br />
    /// <br />
    ///     session = this.GetTransaction();<br />
    /// <br />
    ///     // 検索実行<br />
    ///     SearchResults searchResults = (SearchResults)ConfigurationManagementService.SearchObjects(conditionDI, session);<br />
    /// }<br />
    /// catch (Exception ex)<br />
    /// {<br />
    ///     LogWriter.Error(Utility.GetMethodName(), ex.Message);<br />
    /// }<br />
    /// </para>
    /// </remarks>
    /// <date>2011/12/13</date>
    /// <version>1.0</version>
    /// <since>1.0</since>
    public abstract class BaseCondition : ContextBoundObject
    {
        /// <summary>
        /// Group and order numbers are both limited to 1 through 999 inclusive, and SetLocation
        /// enforces these bounds.
        /// </summary>
        internal enum CONDITION_GROUP_RANGE
        {
            MIN = 1,
            MAX = 999
        }

        internal enum CONDITION_ORDER_RANGE
        {
            MIN = 1,
            MAX = 999
        }

        /// <summary>条件グループの条件指定順序</summary>    
        private int _conditionOrderNo;

        /// <summary>条件グループ番号</summary>
        private int _conditionGroupNo;

        /// <summary>選択する項目のリストをカンマ区切りで記述したもの</summary>    
        private List<string> _baseSelects;

        /// <summary>[ TableName ]&nbsp;[ Alias ],・・・形式で記述したもの</summary>    
        private string _baseFrom;

        /// <summary>タグクラウドの取得対象テーブル</summary>    
        private string _tagCloud_TargetTable;


        /// <summary>検索対象</summary>
        protected internal ElementType elementType;
        /// <summary>同一インスタンス用の変数の場合</summary>
        protected internal abstract ElementType BaseTableType { get; set; }

        /// <summary>
        /// Implemented by each concrete condition to produce its part of the query for the given
        /// session and element type.
        /// </summary>
        internal abstract QueryCondition GetSqlInternal(Transaction session, ElementType elementType);

        /// <summary>
        /// Order is read-only and is set only by SetLocation. The group setter skips the range
        /// check. Both stay 0, outside the valid range, until SetLocation runs.
        /// </summary>
        protected internal int ConditionOrder { get { return _conditionOrderNo; } }
        protected internal int ConditionGroup { get { return _conditionGroupNo; } set { _conditionGroupNo = value; } }
        protected internal List<string> BaseSelects { get { return _baseSelects; } set { _baseSelects = value; } }
        protected internal string BaseFrom { get { return _baseFrom; } set { _baseFrom = value; } }
        protected internal string TagCloud_TargetTable { get { return _tagCloud_TargetTable; } set { _tagCloud_TargetTable = value; } }

        /// <summary>
        /// Both numbers are checked before either is stored, so a rejected call leaves the previous
        /// location intact. The return value is the next order number: SetLocation(1, 3) stores
        /// group 1, order 3 and returns 4. After order 999 the returned 1000 is itself out of
        /// range.
        /// </summary>
        protected internal virtual int SetLocation(int conditionGroupNo, int conditionOrderNo)
        {
            if (conditionGroupNo < (int)BaseCondition.CONDITION_GROUP_RANGE.MIN ||
                conditionGroupNo > (int)BaseCondition.CONDITION_GROUP_RANGE.MAX)
            {
                string message = string.Format("condition group number is outside the range. [conditionGroup = {0}]", conditionGroupNo);
                throw new ArgumentOutOfRangeException("conditionGroup", message);
            }

            if (conditionOrderNo < (int)BaseCondition.CONDITION_ORDER_RANGE.MIN ||
                conditionOrderNo > (int)BaseCondition.CONDITION_ORDER_RANGE.MAX)
            {
                string message = string.Format("condition order number is outside the range. [conditionOrder = {0}]", conditionOrderNo);
                throw new ArgumentOutOfRangeException("conditionOrder", message);
            }

            this._conditionGroupNo = conditionGroupNo;
            this._conditionOrderNo = conditionOrderNo;

            return (conditionOrderNo + 1);
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        protected internal virtual void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
        }

        #region ---- コンストラクタ ----
        protected BaseCondition()
        {
        }
        #endregion
    }
}
