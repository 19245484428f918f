using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ZenvoNor.ConfigurationManagement.Condition.Core
{
    /// <summary>
    /// 条件初期化データ（埋め込みリソース ConditionInitializeData.xml）を読み、条件クラスに設定する。
    /// </summary>
    /// <remarks>
    /// データは次の表からなる（各要素の属性が列）。
    /// Element        : ElementType, Selects, From, TagCloudTargetTable, TagCloudSql
    ///                  検索対象ごとの識別子のクエリーの SELECT 項目（; 区切り）と FROM。
    /// Condition      : ClassName, Formulas, Views, BitComparison, InitialValue, Lower, Upper, MaxLength
    ///                  条件クラスごとの使用できる比較演算子（, 区切り）、ビュー（, 区切り）、値の範囲。
    /// ConditionTable : ElementType, ClassName, QueryName, QueryJoin, QueryCondition, Selects, GroupBys, Distinct, CrossJoinTypes
    ///                  検索対象ごと、条件クラス（継承元を含む）ごとのサブクエリ。QueryCondition の {0} はサブクエリ名。
    /// ConditionFrom  : ElementType, ClassName, Order, Name, Join, Condition
    ///                  サブクエリの FROM（Order 順、先頭は Name のみ）。
    /// </remarks>
    internal static class ConditionInitializeDataAccess
    {
        /// <summary>埋め込みリソース名</summary>
        internal const string RESOURCE_NAME = "ZenvoNor.ConfigurationManagement.Condition.ConditionInitializeData.xml";

        private const string TABLE_ELEMENT = "Element";
        private const string TABLE_CONDITION = "Condition";
        private const string TABLE_CONDITION_TABLE = "ConditionTable";
        private const string TABLE_CONDITION_FROM = "ConditionFrom";

        private static readonly object _lock = new object();
        private static DataSet _data;

        /// <summary>
        /// 条件初期化データを読み込む（読み込み済みなら何もしない）
        /// </summary>
        internal static void LoadInitialData()
        {
            lock (_lock)
            {
                if (_data != null)
                {
                    return;
                }
                DataSet data = new DataSet("ConditionInitializeData");
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(RESOURCE_NAME))
                {
                    if (stream == null)
                    {
                        throw new InvalidOperationException(string.Format("condition initialize data is not found. [ resource = {0} ]", RESOURCE_NAME));
                    }
                    data.ReadXml(stream, XmlReadMode.InferSchema);
                }
                _data = data;
            }
        }

        private static DataSet Data
        {
            get
            {
                LoadInitialData();
                return _data;
            }
        }

        /// <summary>
        /// 検索対象の識別子のクエリーの SELECT 項目と FROM を設定する
        /// </summary>
        /// <param name="elementType">検索対象</param>
        /// <param name="condition">設定先</param>
        internal static void SetGroupConditionInitializeData(ElementType elementType, BaseCondition condition)
        {
            DataRow row = findRows(TABLE_ELEMENT, "ElementType", elementType.ToString()).FirstOrDefault();
            if (row == null)
            {
                throw new NotSupportedException(string.Format("the element type can not be searched by condition. [ element type = {0} ]", elementType));
            }
            condition.BaseSelects = split(text(row, "Selects"), ';');
            condition.BaseFrom = text(row, "From");
            condition.TagCloud_TargetTable = text(row, "TagCloudTargetTable") ?? string.Empty;
        }

        /// <summary>
        /// 条件クラスの設定（ビット比較、初期値）を設定する
        /// </summary>
        /// <param name="className">条件クラス名</param>
        /// <param name="condition">設定先</param>
        internal static void SetConditionInitializeData(string className, ParamCondition condition)
        {
            DataRow row = findConditionRow(className);
            if (row == null)
            {
                return;
            }
            condition.BitComparison = flag(row, "BitComparison");
            string initialValue = text(row, "InitialValue");
            if (initialValue != null)
            {
                Type valueType = getValueType(className);
                condition.InitialValue = ConditionUtility.ConvertValue(initialValue, valueType);
                condition.InitialValueType = valueType;
            }
        }

        /// <summary>
        /// 検索対象に対する継承元から派生先の順のクラスごとのサブクエリ設定を設定する（後のクラスの設定が優先）
        /// </summary>
        /// <param name="elementType">検索対象</param>
        /// <param name="condition">設定先</param>
        /// <param name="classTypes">ParamCondition から派生先までのクラス</param>
        internal static void SetInitDataToInheritedClasses(ElementType elementType, ParamCondition condition, List<Type> classTypes)
        {
            condition.DataFilters = new List<DataFilters>();
            foreach (Type classType in classTypes)
            {
                DataRow row = findRows(TABLE_CONDITION_TABLE, "ElementType", elementType.ToString())
                    .FirstOrDefault(r => text(r, "ClassName") == classType.Name);
                if (row == null)
                {
                    continue;
                }
                condition.TableQuery = new TableData()
                {
                    Name = text(row, "QueryName"),
                    Join = text(row, "QueryJoin"),
                    Condition = text(row, "QueryCondition")
                };
                condition.Selects = split(text(row, "Selects"), ';');
                condition.Groupbys = split(text(row, "GroupBys"), ';');
                condition.CrossJoinTypes = split(text(row, "CrossJoinTypes"), ',');
                condition.DistinctFlag = flag(row, "Distinct");
                condition.Froms = findRows(TABLE_CONDITION_FROM, "ElementType", elementType.ToString())
                    .Where(r => text(r, "ClassName") == classType.Name)
                    .OrderBy(r => int.Parse(text(r, "Order") ?? "0", CultureInfo.InvariantCulture))
                    .Select(r => new TableData() { Name = text(r, "Name"), Join = text(r, "Join"), Condition = text(r, "Condition") })
                    .ToList();
            }
            if (condition.TableQuery == null)
            {
                throw new NotSupportedException(string.Format("the condition can not be used for the element type. [ condition = {0} ], [ element type = {1} ]",
                    condition.GetType().Name, elementType));
            }
        }

        /// <summary>
        /// 条件クラスが比較演算子を使用できるか
        /// </summary>
        /// <param name="className">条件クラス名</param>
        /// <param name="formula">比較演算子</param>
        /// <returns>使用できる場合true</returns>
        internal static bool IsSupportComparisonOfCondition(string className, ConditionFormulaType formula)
        {
            DataRow row = findConditionRow(className);
            if (row == null)
            {
                return false;
            }
            return parseFormulas(text(row, "Formulas")).Contains(formula);
        }

        /// <summary>
        /// 検索対象ごとのタグクラウドのクエリー
        /// </summary>
        internal static Dictionary<ElementType, string> GetTagCloudSqlDictionary()
        {
            Dictionary<ElementType, string> result = new Dictionary<ElementType, string>();
            foreach (DataRow row in rows(TABLE_ELEMENT))
            {
                string sql = text(row, "TagCloudSql");
                if (sql != null)
                {
                    result[(ElementType)Enum.Parse(typeof(ElementType), text(row, "ElementType"))] = sql;
                }
            }
            return result;
        }

        /// <summary>
        /// 条件の設定（ビュー、比較演算子、値）を調べる
        /// </summary>
        internal static ConditionUtility.CheckConditionResult CheckConditionSetting(ConditionUtility.TargetView view, string className,
            ConditionTargetType target, ConditionFormulaType formula, object value)
        {
            ConditionXmlData data;
            if (!EnumerateConditionXmlData().TryGetValue(className, out data))
            {
                return ConditionUtility.CheckConditionResult.TargetError_Invalid;
            }
            if ((data.Views & view) == 0)
            {
                return ConditionUtility.CheckConditionResult.TargetError_View;
            }
            if (!Enum.IsDefined(typeof(ConditionFormulaType), formula))
            {
                return ConditionUtility.CheckConditionResult.FormulaError_Invalid;
            }
            if (!data.Formulas.Contains(formula))
            {
                return ConditionUtility.CheckConditionResult.FormulaError_Target;
            }
            DataRow formulaRow;
            Type valueType = GetConditionValueType(className, out formulaRow);
            object converted = ConditionUtility.ConvertValue(value, valueType);
            if (converted == null)
            {
                return ConditionUtility.CheckConditionResult.ValueError_DataType;
            }
            if (valueType.IsEnum && !Enum.IsDefined(valueType, converted))
            {
                return ConditionUtility.CheckConditionResult.ValueError_Accept;
            }
            if (converted is string)
            {
                if (data.MaxLength.HasValue && ((string)converted).Length > data.MaxLength.Value)
                {
                    return ConditionUtility.CheckConditionResult.ValueError_Upper;
                }
            }
            else if (converted is int || converted is long || converted is double)
            {
                double number = Convert.ToDouble(converted, CultureInfo.InvariantCulture);
                if (data.Lower.HasValue && number < data.Lower.Value)
                {
                    return ConditionUtility.CheckConditionResult.ValueError_Lower;
                }
                if (data.Upper.HasValue && number > data.Upper.Value)
                {
                    return ConditionUtility.CheckConditionResult.ValueError_Upper;
                }
            }
            return ConditionUtility.CheckConditionResult.Success;
        }

        /// <summary>
        /// 条件クラスの値の型（ConditionAttribute.ValueType）
        /// </summary>
        /// <param name="className">条件クラス名</param>
        /// <param name="formulaRow">条件クラスの設定行（なければnull）</param>
        /// <returns>値の型</returns>
        internal static Type GetConditionValueType(string className, out DataRow formulaRow)
        {
            formulaRow = findConditionRow(className);
            return getValueType(className);
        }

        /// <summary>
        /// 条件クラス名ごとの設定
        /// </summary>
        internal static Dictionary<string, ConditionXmlData> EnumerateConditionXmlData()
        {
            Dictionary<string, ConditionXmlData> result = new Dictionary<string, ConditionXmlData>();
            foreach (DataRow row in rows(TABLE_CONDITION))
            {
                ConditionUtility.TargetView views = ConditionUtility.TargetView.None;
                foreach (string view in split(text(row, "Views"), ','))
                {
                    views |= (ConditionUtility.TargetView)Enum.Parse(typeof(ConditionUtility.TargetView), view);
                }
                result[text(row, "ClassName")] = new ConditionXmlData()
                {
                    ClassName = text(row, "ClassName"),
                    Formulas = parseFormulas(text(row, "Formulas")),
                    Views = views,
                    BitComparison = flag(row, "BitComparison"),
                    Lower = number(row, "Lower"),
                    Upper = number(row, "Upper"),
                    MaxLength = (int?)number(row, "MaxLength")
                };
            }
            return result;
        }

        private static Type getValueType(string className)
        {
            Type classType = Assembly.GetExecutingAssembly().GetTypes()
                .FirstOrDefault(t => t.Name == className && typeof(ParamCondition).IsAssignableFrom(t));
            if (classType == null)
            {
                throw new ArgumentException(string.Format("condition class is not found. [ condition = {0} ]", className), "className");
            }
            ConditionAttribute attr = (ConditionAttribute)Attribute.GetCustomAttribute(classType, typeof(ConditionAttribute));
            if (attr == null)
            {
                throw new ArgumentException(string.Format("condition class has no ConditionAttribute. [ condition = {0} ]", className), "className");
            }
            return attr.ValueType;
        }

        private static DataRow findConditionRow(string className)
        {
            return rows(TABLE_CONDITION).FirstOrDefault(r => text(r, "ClassName") == className);
        }

        private static IEnumerable<DataRow> findRows(string table, string column, string value)
        {
            return rows(table).Where(r => text(r, column) == value);
        }

        private static IEnumerable<DataRow> rows(string table)
        {
            DataTable dataTable = Data.Tables[table];
            if (dataTable == null)
            {
                return Enumerable.Empty<DataRow>();
            }
            return dataTable.Rows.Cast<DataRow>();
        }

        private static List<ConditionFormulaType> parseFormulas(string formulas)
        {
            return split(formulas, ',').Select(f => (ConditionFormulaType)Enum.Parse(typeof(ConditionFormulaType), f)).ToList();
        }

        private static string text(DataRow row, string column)
        {
            if (!row.Table.Columns.Contains(column) || row.IsNull(column))
            {
                return null;
            }
            return Convert.ToString(row[column], CultureInfo.InvariantCulture);
        }

        private static bool flag(DataRow row, string column)
        {
            string value = text(row, column);
            return value != null && bool.Parse(value);
        }

        private static double? number(DataRow row, string column)
        {
            string value = text(row, column);
            if (value == null)
            {
                return null;
            }
            return double.Parse(value, CultureInfo.InvariantCulture);
        }

        private static List<string> split(string value, char separator)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new List<string>();
            }
            return value.Split(separator).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }
    }
}
