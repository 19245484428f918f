/*
 * Opens an existing workbook for editing and feeds report data into its named tables. Tables from
 * the report definition are matched to tables on the worksheets, and each gets every chart in the
 * workbook. Rows for each table are filtered by the definition's condition tree, sorted and kept
 * in a per-key cache. They are then written to the sheet table if one was found. FillRestTables
 * later builds tables that have a SourceTable from cached rows, by join, range distribution, ratio
 * or sum/average/count, so data for source tables must be inserted before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S = DocumentFormat.OpenXml.Spreadsheet;
using O = DocumentFormat.OpenXml;
using OP = DocumentFormat.OpenXml.Packaging;
using D = DocumentFormat.OpenXml.Drawing;
using C = DocumentFormat.OpenXml.Drawing.Charts;
using System.Text.RegularExpressions;

namespace ZenvoNor.ReportDocument {
	public class XlsxDocument : IDisposable {
		/// <summary>
		/// The package, workbook part and shared string part are opened once in the constructor and
		/// released together in Dispose.
		/// </summary>
		private OP.SpreadsheetDocument ssdoc;
		private OP.WorkbookPart wbpart;
		private OP.SharedStringTablePart sstpart;
		/// <summary>
		/// Every chart found on any sheet's drawings; the same list is handed to each XlsxTable.
		/// </summary>
		private List<C.Chart> charts;
		private ReportDefinition definition;
		/// <summary>
		/// Holds only definitions whose table name was found on a worksheet. A key defined in the
		/// report but absent from the workbook is missing here, and its rows only reach the cache.
		/// </summary>
		private Dictionary<string, XlsxTable> tables = new Dictionary<string, XlsxTable>();
		/// <summary>
		/// Rows per table key as they were inserted or derived. A key present here, even with an
		/// empty list, counts as already filled for FillRestTables, and Join lookups read from it.
		/// </summary>
		private Dictionary<string, List<List<CellData>>> tableDataCache = new Dictionary<string, List<List<CellData>>>();
		/// <summary>
		/// Both parse caches are created lazily by Parse through a ref argument, so they stay null
		/// until the first numeric or time condition is evaluated.
		/// </summary>
		private Dictionary<string, ParsedValue> parsedNumberCache;
		private Dictionary<string, ParsedValue> parsedTimeCache;

		public XlsxDocument(string filepath, ReportDefinition definition) {
			if(definition == null) {
				throw new ArgumentNullException();
			}
			this.definition = definition;

			// If opening, chart collection or table loading fails, Dispose releases whatever was
			// already opened, and the original exception is rethrown.
			try {
				this.ssdoc = OP.SpreadsheetDocument.Open(filepath, true);
				this.wbpart = this.ssdoc.WorkbookPart;
				this.sstpart = this.wbpart.SharedStringTablePart;
				this.charts = this.GetCharts(this.wbpart);
				this.LoadTables(definition);
			} catch {
				this.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Walks every sheet in workbook order and collects the Chart elements of each chart part
		/// in that sheet's drawings. Sheets without drawings are skipped.
		/// </summary>
		private List<C.Chart> GetCharts(OP.WorkbookPart wbpart) {
			var charts = new List<C.Chart>();
			foreach(var elem in wbpart.Workbook.Sheets) {
				var sheet = (S.Sheet)elem;
				var dwpart = this.GetDrawingsPart(wbpart.GetPartById(sheet.Id));
				if(dwpart != null) {
					foreach(var chartpart in dwpart.ChartParts) {
						if(chartpart.ChartSpace != null) {
							foreach(var chart in chartpart.ChartSpace.Elements<C.Chart>()) {
								charts.Add(chart);
							}
						}
					}
				}
			}
			return charts;
		}

		/// <summary>
		/// Worksheets and chartsheets are the two part kinds that carry a DrawingsPart here; any
		/// other part type, or a missing part, yields null.
		/// </summary>
		private OP.DrawingsPart GetDrawingsPart(OP.OpenXmlPart spart) {
			if(spart == null) {
				return null;
			}

			var wspart = spart as OP.WorksheetPart;
			if(wspart != null) {
				return wspart.DrawingsPart;
			}

			var cspart = spart as OP.ChartsheetPart;
			if(cspart != null) {
				return cspart.DrawingsPart;
			}

			return null;
		}

		/// <summary>
		/// Validates the definition before any lookup. There must be at least one table, and every
		/// table key and every column key must be non-empty, otherwise a ReportDocumentException
		/// names the definition and, for columns, the table.
		/// </summary>
		private void LoadTables(ReportDefinition definition) {
			if(definition.Tables == null || definition.Tables.Length <= 0) {
				throw new ReportDocumentException(String.Format(Resource.NotExistTableDefinition, definition.Name));
			}
			foreach(var td in definition.Tables) {
				if(String.IsNullOrEmpty(td.Key)) {
					throw new ReportDocumentException(String.Format(Resource.EmptyTableKey, definition.Name));
				}
				if(td.Columns != null) {
					foreach(var cd in td.Columns) {
						if(String.IsNullOrEmpty(cd.Key)) {
							throw new ReportDocumentException(String.Format(Resource.EmptyColumnKey, definition.Name, td.Key));
						}
					}
				}
				var table = this.GetXlsxTable(td);
				if(table != null) {
					this.tables[td.Key] = table;
				}
			}
		}

		/// <summary>
		/// Caches and lists are cleared first. The workbook is then saved while wbpart is still
		/// set, and only afterwards is the package closed and disposed, so edits made through the
		/// tables are written before the file is released. Every field is nulled, so a second call
		/// does nothing.
		/// </summary>
		public void Dispose() {
			if(this.tableDataCache != null) {
				this.tableDataCache.Clear();
				this.tableDataCache = null;
			}
			if(this.tables != null) {
				this.tables.Clear();
				this.tables = null;
			}
			if(this.charts != null) {
				this.charts.Clear();
				this.charts = null;
			}
			if(this.sstpart != null) {
				this.sstpart = null;
			}
			if(this.wbpart != null) {
				this.wbpart.Workbook.Save();
				this.wbpart = null;
			}
			if(this.ssdoc != null) {
				this.ssdoc.Close();
				this.ssdoc.Dispose();
				this.ssdoc = null;
			}
		}

		public ReportDefinition Definition {
			get {
				return this.definition;
			}
		}

		/// <summary>
		/// Returns the dictionary's live value collection, not a copy.
		/// </summary>
		public ICollection<XlsxTable> Tables {
			get {
				return this.tables.Values;
			}
		}

		/// <summary>
		/// Handler for XlsxTable.OnChangedSheet. When one table changes its sheet, every other
		/// table on the same sheet is refreshed, while the table that raised the event is skipped
		/// by key.
		/// </summary>
		private void Refresh(object sender, XlsxEventArgs args) {
			foreach(var tt in this.tables.Values) {
				if(tt == null) {
					continue;
				}
				if(tt.SheetId != args.Sheet.Id) {
					continue;
				}
				if(tt.Key == args.TableKey) {
					continue;
				}
				tt.Refresh();
			}
		}

		/// <summary>
		/// The key goes straight to the dictionary, so a null key throws ArgumentNullException
		/// here, while GetTable returns null for it.
		/// </summary>
		public bool HasTable(string tableKey) {
			return this.tables.ContainsKey(tableKey);
		}

		public XlsxTable GetTable(string tableKey) {
			if(String.IsNullOrEmpty(tableKey)) {
				return null;
			}
			XlsxTable table;
			if(!this.tables.TryGetValue(tableKey, out table)) {
				return null;
			}
			return table;
		}

		/// <summary>
		/// The first sheet, in workbook order, that holds a table with this name wins. The tables
		/// on that sheet with other names, and their references, are passed along so the new
		/// XlsxTable knows its neighbours.
		/// </summary>
		private XlsxTable GetXlsxTable(TableDefinition td) {
			foreach(var elem in this.wbpart.Workbook.Sheets) {
				var sheet = (S.Sheet)elem;
				var wspart = this.wbpart.GetPartById(sheet.Id) as OP.WorksheetPart;
				if(wspart == null) {
					continue;
				}
				Dictionary<S.Table, Reference> otherTables;
				var table = this.GetTable(wspart, td.Key, out otherTables);
				if(table == null) {
					continue;
				}
				var tp = TableProperty.New(table);
				if(tp == null) {
					throw new ReportDocumentException(String.Format(Resource.FailedToReadTableProperty, td.Key));
				}
				var xt = new XlsxTable(table, tp, td, otherTables, this.charts, sheet, wspart, this.sstpart);
				// Subscribing here is what lets one table's sheet change trigger Refresh on the
				// others.
				xt.OnChangedSheet += this.Refresh;
				return xt;
			}
			return null;
		}

		/// <summary>
		/// Matches by table Name. Every non-matching table on the sheet goes into otherTables with
		/// its parsed reference. If two tables share the name, the later one is returned.
		/// </summary>
		private S.Table GetTable(OP.WorksheetPart wspart, string tableKey, out Dictionary<S.Table, Reference> otherTables) {
			S.Table table = null;
			otherTables = new Dictionary<S.Table, Reference>();
			foreach(var part in wspart.TableDefinitionParts) {
				var t = part.Table;
				if(t == null) {
					continue;
				}
				if(t.Name != tableKey) {
					otherTables[t] = Reference.New(t.Reference);
					continue;
				}
				table = t;
			}
			return table;
		}

		/// <summary>
		/// A cache entry is created even when data is null, which is enough to mark the key as
		/// filled for FillRestTables.
		/// </summary>
		public void AddTableDataCache(string tableKey, List<List<CellData>> data) {
			// シートに出力しない、後程フィルタを適用しデータを排出するためにキャッシュに積むだけ
			List<List<CellData>> cachedData;
			if(!this.tableDataCache.TryGetValue(tableKey, out cachedData)) {
				cachedData = new List<List<CellData>>();
				this.tableDataCache[tableKey] = cachedData;
			}
			if(data != null) {
				cachedData.AddRange(data);
			}
		}

		public void InsertToTable(string tableKey, CellData cellData) {
			this.InsertToTable(tableKey, this.MakeTableData(cellData));
		}

		public void InsertToTable(string tableKey, List<CellData> rowData) {
			this.InsertToTable(tableKey, this.MakeTableData(rowData));
		}

		/// <summary>
		/// Empty or null input only registers an empty cache entry. Otherwise rows are filtered by
		/// the table's condition, sorted, cached, and written to the sheet table if one exists. If
		/// the condition removes every row, the sorted result is null and the cache entry stays
		/// empty.
		/// </summary>
		public void InsertToTable(string tableKey, List<List<CellData>> data) {
			if(data == null || data.Count <= 0) {
				this.AddTableDataCache(tableKey, data);
				return;
			}
			var td = this.definition.GetTable(tableKey);
			var selectedData = this.SelectTableData(data, td);
			var sortedData = this.SortTableData(selectedData, td);
			this.AddTableDataCache(tableKey, sortedData);  // キャッシュに保存しておく
			var table = this.GetTable(tableKey);
			if(table == null) {
				return;
			}
			table.InsertData(sortedData);
		}

		/// <summary>
		/// Processes definitions in their declared order, so a derived table can use another
		/// derived table as its source only if that source is declared earlier. The steps are
		/// condition filter, then join/distribution/ratio/calculation, then sort.
		/// </summary>
		public void FillRestTables() {
			// レポート定義から、WriteCellsなどで明示的にデータを入れていないテーブルについてはフォールバックする
			// そのために定義ファイルの出力順とテーブル設定を適切にしておくこと
			foreach(var td in this.definition.Tables) {
				if(String.IsNullOrEmpty(td.Key)) {
					continue;
				}
				if(String.IsNullOrEmpty(td.SourceTable)) {
					continue;
				}
				// すでに値が入れられている場合はスキップ（優先されているのはWriteCells）
				if(this.tableDataCache.ContainsKey(td.Key)) {
					continue;
				}
				List<List<CellData>> data;
				// ソーステーブルから取得（すでにWriteCells等で値が入っている前提）
				if(!this.tableDataCache.TryGetValue(td.SourceTable, out data)) {
					continue;
				}
				data = this.SelectTableData(data, td);
				data = this.GetTableData(data, td);
				data = this.SortTableData(data, td);
				this.AddTableDataCache(td.Key, data);  // キャッシュに保存しておく
				var table = this.GetTable(td.Key);
				if(table == null) {
					continue;
				}
				table.InsertData(data);
			}
		}

		/// <summary>
		/// A null cell gives an empty row, and MakeTableData(List) then returns an empty list
		/// rather than a list holding one empty row.
		/// </summary>
		private List<List<CellData>> MakeTableData(CellData cellData) {
			var rowData = new List<CellData>();
			if(cellData != null) {
				rowData.Add(cellData);
			}
			return this.MakeTableData(rowData);
		}

		private List<List<CellData>> MakeTableData(List<CellData> rowData) {
			var data = new List<List<CellData>>();
			if(rowData != null && rowData.Count > 0) {
				data.Add(rowData);
			}
			return data;
		}

		/// <summary>
		/// Returns null for null or empty input and the input list itself when no sort column is
		/// set. List.Sort is not stable, so rows with equal keys may change order. Rows lacking the
		/// sort column are compared using an empty-string cell.
		/// </summary>
		public List<List<CellData>> SortTableData(List<List<CellData>> srcData, TableDefinition td) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(td == null || td.Sort == null) {
				return srcData;
			}
			var targetColumn = td.Sort.TargetColumn;
			var reverse = td.Sort.IsDescending;  // 今のところ、降順フラグしかない
			if(String.IsNullOrEmpty(targetColumn)) {
				return srcData;
			}
			// KeyValuePairにしてから並び替える
			// Value = 比較対象の列
			// Key   = 行データ
			var dataPairs = new List<KeyValuePair<List<CellData>, CellData>>();
			foreach(var rowData in srcData) {
				var cellData = this.GetCellData(rowData, targetColumn);
				if(cellData == null) {
					cellData = CellData.New(targetColumn, string.Empty);
				}
				dataPairs.Add(new KeyValuePair<List<CellData>, CellData>(rowData, cellData));
			}
			if(reverse) {
				dataPairs.Sort((x, y) => { return this.CompareDesc(x.Value, y.Value); });
			} else {
				dataPairs.Sort((x, y) => { return this.CompareAsc(x.Value, y.Value); });
			}
			// KeyValuePairを分解して行データを取得
			var newData = new List<List<CellData>>();
			foreach(var dataPair in dataPairs) {
				newData.Add(dataPair.Key);
			}
			return newData;
		}

		/// <summary>
		/// Two Number cells or two Time cells compare by NumericValue; any other pairing, including
		/// mixed types, falls back to culture-sensitive string comparison of Value.
		/// </summary>
		private int CompareDesc(CellData x, CellData y) {
			if(x.Type == CellDataType.Number && y.Type == CellDataType.Number) {  // 数値の場合
				return y.NumericValue.CompareTo(x.NumericValue);
			}
			if(x.Type == CellDataType.Time && y.Type == CellDataType.Time) {  // 日時の場合
				return y.NumericValue.CompareTo(x.NumericValue);
			}
			return string.Compare(y.Value, x.Value);
		}

		private int CompareAsc(CellData x, CellData y) {
			if(x.Type == CellDataType.Number && y.Type == CellDataType.Number) {  // 数値の場合
				return x.NumericValue.CompareTo(y.NumericValue);
			}
			if(x.Type == CellDataType.Time && y.Type == CellDataType.Time) {  // 日時の場合
				return x.NumericValue.CompareTo(y.NumericValue);
			}
			return string.Compare(x.Value, y.Value);
		}

		/// <summary>
		/// Returns null for null or empty input, and the input unchanged when no condition is
		/// defined. Otherwise it returns a new list that may be empty.
		/// </summary>
		public List<List<CellData>> SelectTableData(List<List<CellData>> srcData, TableDefinition td) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(td == null || td.Condition == null) {
				return srcData;
			}
			var newData = new List<List<CellData>>();
			foreach(var rowData in srcData) {
				if(this.EvaluateCondition(rowData, td.Condition, 0)) {
					newData.Add(rowData);
				}
			}
			return newData;
		}

		/// <summary>
		/// A leaf (no child Conditions) is inverted when its type is Not. A group evaluates Or as
		/// any child, And as all children, and Not as not-all-children. An unrecognised type is
		/// treated as And. Beyond 100 levels of nesting a group counts as true.
		/// </summary>
		private bool EvaluateCondition(List<CellData> rowData, ConditionDefinition cd, int depth) {
			if(cd.Conditions == null) {  // 単一条件
				return this.EvaluateCondition(rowData, cd) ^ (cd.ConditionType == ConditionType.Not);
			}
			if(depth > 100) {  // 入れ子が深すぎる場合
				return true;
			}
			switch(cd.ConditionType) {
				case ConditionType.Or: return this.EvaluateConditionOr(rowData, cd.Conditions, depth);
				case ConditionType.And: return this.EvaluateConditionAnd(rowData, cd.Conditions, depth);
				case ConditionType.Not: return !this.EvaluateConditionAnd(rowData, cd.Conditions, depth);
			}
			return this.EvaluateConditionAnd(rowData, cd.Conditions, depth);
		}

		private bool EvaluateConditionOr(List<CellData> rowData, ConditionDefinition[] cds, int depth) {
			foreach(var cd in cds) {
				if(this.EvaluateCondition(rowData, cd, depth + 1)) {
					return true;
				}
			}
			return false;
		}

		private bool EvaluateConditionAnd(List<CellData> rowData, ConditionDefinition[] cds, int depth) {
			foreach(var cd in cds) {
				if(!this.EvaluateCondition(rowData, cd, depth + 1)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A condition with no target column passes every row. Only the first cell with the target
		/// column key is tested.
		/// </summary>
		private bool EvaluateCondition(List<CellData> rowData, ConditionDefinition cd) {
			if(String.IsNullOrEmpty(cd.TargetColumn)) {  // 条件対象が未指定
				return true;
			}
			foreach(var cellData in rowData) {
				if(cellData.ColumnKey != cd.TargetColumn) {
					continue;
				}
				return this.EvaluateCondition(cellData, cd);
			}
			// 該当する列がない場合は、値が空として評価する
			if(this.OnlyEqualEmpty(cd)) {
				return true;
			}
			if(this.OnlyNotEqual(cd)) {
				return true;
			}
			return false;
		}

		private bool EvaluateCondition(CellData cellData, ConditionDefinition cd) {
			// A null Value follows the same empty-value rule as a missing column.
			if(cellData.Value == null) {
				if(this.OnlyEqualEmpty(cd)) {
					return true;
				}
				if(this.OnlyNotEqual(cd)) {
					return true;
				}
				return false;
			}
			switch(cellData.Type) {
				case CellDataType.Number:
					return this.EvaluateCondition(cellData, cd, this.ParseNumber);
				case CellDataType.Time:
					return this.EvaluateCondition(cellData, cd, this.ParseTime);
				default:
					// Text cells use ordinal ==/!= for Equal and NotEqual and culture-sensitive
					// CompareTo for the bounds. For example, GreaterThan "b" with value "c" gives
					// "b".CompareTo("c") < 0, so the row is kept. Every set bound must hold.
					if(cd.Equal != null && cd.Equal != cellData.Value) {
						return false;
					}
					if(cd.NotEqual != null && cd.NotEqual == cellData.Value) {
						return false;
					}
					if(cd.GreaterThan != null && cd.GreaterThan.CompareTo(cellData.Value) >= 0) {
						return false;
					}
					if(cd.LessThan != null && cd.LessThan.CompareTo(cellData.Value) <= 0) {
						return false;
					}
					if(cd.GreaterEqual != null && cd.GreaterEqual.CompareTo(cellData.Value) > 0) {
						return false;
					}
					if(cd.LessEqual != null && cd.LessEqual.CompareTo(cellData.Value) < 0) {
						return false;
					}
					// Regex.Match is unanchored, so the pattern may match anywhere in the value.
					if(cd.Match != null) {
						var match = Regex.Match(cellData.Value, cd.Match);
						if(!match.Success) {
							return false;
						}
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// Each bound string is parsed through the cache. Null, empty or unparsable bounds are
		/// skipped rather than failing the row. For example, GreaterThan "10" against NumericValue
		/// 10 rejects the row, because 10 &gt;= 10. The parsed number is compared directly with
		/// NumericValue, so both must be on the same scale.
		/// </summary>
		private bool EvaluateCondition(CellData cellData, ConditionDefinition cd, 
			Func<string, ParsedValue> parse
		) {
			ParsedValue value;
			value = parse(cd.Equal);
			if(value != null && value.Success && value.Value != cellData.NumericValue) {
				return false;
			}
			value = parse(cd.NotEqual);
			if(value != null && value.Success && value.Value == cellData.NumericValue) {
				return false;
			}
			value = parse(cd.GreaterThan);
			if(value != null && value.Success && value.Value >= cellData.NumericValue) {
				return false;
			}
			value = parse(cd.LessThan);
			if(value != null && value.Success && value.Value <= cellData.NumericValue) {
				return false;
			}
			value = parse(cd.GreaterEqual);
			if(value != null && value.Success && value.Value > cellData.NumericValue) {
				return false;
			}
			value = parse(cd.LessEqual);
			if(value != null && value.Success && value.Value < cellData.NumericValue) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// True only when Equal is exactly the empty string and no other operator is set.
		/// </summary>
		private bool OnlyEqualEmpty(ConditionDefinition cd) {
			return
				(cd.Equal != null && cd.Equal == string.Empty) &&
				cd.NotEqual == null &&
				cd.GreaterThan == null &&
				cd.LessThan == null &&
				cd.GreaterEqual == null &&
				cd.LessEqual == null &&
				cd.Match == null;
		}

		private bool OnlyNotEqual(ConditionDefinition cd) {
			return
				(cd.NotEqual != null && cd.NotEqual != string.Empty) &&
				cd.Equal == null &&
				cd.GreaterThan == null &&
				cd.LessThan == null &&
				cd.GreaterEqual == null &&
				cd.LessEqual == null &&
				cd.Match == null;
		}

		private ParsedValue ParseNumber(string s) {
			return this.Parse(s, this.TryParseNumber, ref this.parsedNumberCache);
		}

		private ParsedValue ParseTime(string s) {
			return this.Parse(s, this.TryParseTime, ref this.parsedTimeCache);
		}

		/// <summary>
		/// Null or empty input returns null without touching the cache. Failed parses are cached
		/// too, so an unparsable string is only tried once per document.
		/// </summary>
		private ParsedValue Parse(string s, Func<string, ParsedValue> parse, ref Dictionary<string, ParsedValue> cache) {
			if(String.IsNullOrEmpty(s)) {
				return null;
			}
			if(cache == null) {
				cache = new Dictionary<string, ParsedValue>();
			}
			ParsedValue parsedValue;
			if(cache.TryGetValue(s, out parsedValue)) {
				return parsedValue;
			}
			parsedValue = parse(s);
			cache[s] = parsedValue;
			return parsedValue;
		}

		private ParsedValue TryParseNumber(string s) {
			double value;
			// double.TryParse uses the current culture, so decimal separators follow the machine's
			// settings.
			var success = double.TryParse(s, out value);
			return new ParsedValue() {
				Success = success,
				Value = value,
			};
		}

		private ParsedValue TryParseTime(string s) {
			DateTime dateTime;
			var success = DateTime.TryParse(s, out dateTime);
			// Times become OLE Automation date numbers, which can be compared numerically with
			// NumericValue. A failed parse stores 0 but is marked unsuccessful.
			var value = success ? dateTime.ToOADate() : 0;
			return new ParsedValue() { Success = success, Value = value };
		}

		/// <summary>
		/// Only the first configured transform applies, in the order Join, Distribution, Ratio,
		/// Calculation. A Calculation with an unlisted type returns the rows unchanged.
		/// </summary>
		public List<List<CellData>> GetTableData(List<List<CellData>> srcData, TableDefinition td) {
			if(td == null) {
				return srcData;
			}
			if(td.Join != null) {
				return this.GetTableDataWithJoin(srcData, td.Join);
			}
			if(td.Distribution != null) {
				return this.GetTableDataWithDistribution(srcData, td.Distribution, td.Columns);
			}
			if(td.Ratio != null) {
				return this.GetTableDataWithRatio(srcData, td.Ratio, (int)td.MaxDataCount);
			}
			if(td.Calculation != null) {
				switch(td.Calculation.CalculationType) {
					case CalculationType.Sum:
						return this.GetTableDataWithSum(srcData, td.Columns);
					case CalculationType.Average:
						return this.GetTableDataWithAverage(srcData, td.Columns);
					case CalculationType.Count:
						return this.GetTableDataWithCount(srcData);
				}
			}
			return srcData;
		}

		/// <summary>
		/// Inner join against the cached rows of TargetTable. Each source row yields one output row
		/// per lookup row whose TargetColumn value equals the source value. Source rows with a
		/// missing or empty join value are dropped. On a column-key clash the source cell is kept
		/// and the lookup cell is dropped.
		/// </summary>
		private List<List<CellData>> GetTableDataWithJoin(List<List<CellData>> srcData, JoinDefinition join) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(String.IsNullOrEmpty(join.SourceColumn)) {
				return null;
			}
			if(String.IsNullOrEmpty(join.TargetTable)) {
				return null;
			}
			if(String.IsNullOrEmpty(join.TargetColumn)) {
				return null;
			}
			List<List<CellData>> lookupData;
			if(!this.tableDataCache.TryGetValue(join.TargetTable, out lookupData)) {
				return null;
			}

			var newData = new List<List<CellData>>();
			foreach(var rowData in srcData) {
				var source = this.GetCellData(rowData, join.SourceColumn);
				if(source == null) {
					continue;
				}
				if(String.IsNullOrEmpty(source.Value)) {
					continue;
				}
				foreach(var lookupRow in lookupData) {
					var target = this.GetCellData(lookupRow, join.TargetColumn);
					if(target == null) {
						continue;
					}
					if(target.Value != source.Value) {
						continue;
					}
					var d = new List<CellData>();
					var cs = new HashSet<string>();
					foreach(var cellData in rowData) {
						d.Add(cellData);
						cs.Add(cellData.ColumnKey);
					}
					foreach(var cellData in lookupRow) {
						if(!cs.Contains(cellData.ColumnKey)) {
							d.Add(cellData);
						}
					}
					newData.Add(d);
				}
			}
			return newData;
		}

		/// <summary>
		/// Counts, per range label and per defined column, how many cells fall in that range. The
		/// output has one row per label: a "Range" cell with the label, then a count for each
		/// column, with 0 where nothing matched. A column keyed "Range" is never counted.
		/// </summary>
		private List<List<CellData>> GetTableDataWithDistribution(List<List<CellData>> srcData, DistributionDefinition dist, ColumnDefinition[] columns) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(columns == null || columns.Length <= 0) {
				return null;
			}

			RangeDefinition[] ranges = dist.Ranges;
			RangeDefinition range = dist.Range;
			bool useRanges = (ranges != null) && (ranges.Length > 0);  // 範囲指定で定義しているか
			if(!useRanges && range == null) {  // 何も指定されていない場合は、デフォルトとして10区切りで生成
				range = new RangeDefinition() {
					Width = 10,
				};
			}

			var labels = new List<string>();
			var froms = new Dictionary<string, double>();
			var dists = new Dictionary<string, Dictionary<string, int>>();
			// Explicit ranges are pre-registered so they keep definition order and appear even
			// with all-zero counts. They never get an entry in froms.
			if(useRanges) {
				foreach(var r in ranges) {
					dists[r.Label] = new Dictionary<string, int>();
					labels.Add(r.Label);
				}
			}
			foreach(var rowData in srcData) {
				foreach(var rd in rowData) {
					foreach(var cd in columns) {
						if(cd.Key == "Range") {  // 集計対象から除外（この列は集計対象ではない）
							continue;
						}
						if(cd.Key != rd.ColumnKey) {
							continue;
						}
						var r = this.GetWithinRange(rd, ranges, range);  // 数値がいずれの範囲に属するかを取得
						if(r == null) {
							continue;
						}
						Dictionary<string, int> cs;
						if(!dists.TryGetValue(r.Label, out cs)) {
							cs = new Dictionary<string, int>();
							dists[r.Label] = cs;
							froms[r.Label] = r.From;
						}
						cs[cd.Key] = cs.ContainsKey(cd.Key) ? cs[cd.Key] + 1 : 1;
					}
				}
			}

			// Ranges created on the fly from Width are appended after explicit ones, ordered by
			// their From value. Cells whose ranges share a Label are counted under one label.
			if(froms.Count > 0) {
				var sortedPairs = new List<KeyValuePair<string, double>>(froms);
				sortedPairs.Sort((x, y) => { return x.Value.CompareTo(y.Value); });  // 追加された範囲は開始値の順に並べる
				foreach(var pair in sortedPairs) {
					labels.Add(pair.Key);
				}
			}

			var newData = new List<List<CellData>>();
			foreach(var label in labels) {
				Dictionary<string, int> counts;
				if(!dists.TryGetValue(label, out counts)) {
					continue;
				}
				var rowData = new List<CellData>();
				rowData.Add(CellData.New("Range", label));
				foreach(var cd in columns) {
					if(cd.Key == "Range") {  // 「Range」列は別途設定しているため追加しない
						continue;
					}
					rowData.Add(CellData.New(cd.Key, counts.ContainsKey(cd.Key) ? counts[cd.Key] : 0));
				}
				newData.Add(rowData);
			}
			return newData;
		}

		/// <summary>
		/// With explicit ranges the first one holding the value wins, with From inclusive and To
		/// exclusive. A range whose From exceeds To has To set to double.MaxValue in place on the
		/// definition, so later calls see the widened bound.
		/// </summary>
		private RangeDefinition GetWithinRange(CellData cellData, RangeDefinition[] ranges, RangeDefinition range) {
			if(ranges != null && ranges.Length > 0) {
				foreach(var r in ranges) {
					if(r.From > r.To) {  // 最大値未定で設定された場合は、大きい数値への検索対象とする
						r.To = double.MaxValue;
					}
					if(cellData.NumericValue >= r.From && cellData.NumericValue < r.To) {
						return r;
					}
				}
			} else {
				if(range == null) {
					return null;
				}
				if(range.Width <= 0) {  // Width未設定は、単一範囲を意味する
					if(range.From > range.To) {  // From〜の最大値未定の場合は、大きい数値の範囲とする
						range.To = double.MaxValue;
					}
					if(cellData.NumericValue < range.From) {
						return null;
					}
					if(cellData.NumericValue >= range.To) {
						return null;
					}
					return range;
				}
				// Fixed-width bucketing. For From 0 and Width 10, value 23 gives n = floor(2.3) =
				// 2, so the bucket is [20, 30). Value -3 gives n = -1, so the bucket is [-10, 0).
				var n = (int)Math.Floor((cellData.NumericValue - range.From) / range.Width);
				var from = range.Width * n + range.From;
				var to = from + range.Width;
				return new RangeDefinition() {
					LabelFormat = range.LabelFormat,
					From = from,
					To = to,
				};
			}
			return null;
		}

		/// <summary>
		/// Counts rows per label of TargetColumn and returns label, Count and Ratio rows, largest
		/// first. The denominator counts every row that has the target cell, including those whose
		/// number falls outside all ranges, even though such rows get no label row.
		/// </summary>
		private List<List<CellData>> GetTableDataWithRatio(List<List<CellData>> srcData, RatioDefinition ratio, int maxDataCount) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(String.IsNullOrEmpty(ratio.TargetColumn)) {
				return null;
			}
			int sum = 0;
			Dictionary<string, int> dist = new Dictionary<string, int>();
			foreach(var rowData in srcData) {
				var cell = this.GetCellData(rowData, ratio.TargetColumn);
				if(cell == null) {
					continue;
				}
				sum++;
				var label = this.GetCounterLabel(cell, ratio);
				if(label != null) {
					dist[label] = dist.ContainsKey(label) ? dist[label] + 1 : 1;
				}
			}
			if(sum <= 0) {
				return null;
			}
			// 内訳の多い順に並び変える
			var dists = new List<KeyValuePair<string, int>>(dist);
			dists.Sort((x, y) => { return y.Value.CompareTo(x.Value); });
			// A limit of zero or less keeps every label. If there are more labels than the limit,
			// one slot is reserved for the "others" row. For example, limit 5 with 8 labels keeps
			// 4 and adds one row that groups the other 4, while limit 5 with 3 labels keeps all 3.
			int remainNumber = maxDataCount <= 0 ? dists.Count :
					maxDataCount < dists.Count ? maxDataCount - 1 : dists.Count;

			// 集計する必要がある分だけリストに保存
			var data = new List<List<CellData>>();
			for(int i = 0; i < remainNumber; ++i) {
				KeyValuePair<string, int> pair = dists[i];
				var rowData = new List<CellData>();
				rowData.Add(CellData.New(ratio.TargetColumn, pair.Key));
				rowData.Add(CellData.New("Count", pair.Value));
				rowData.Add(CellData.New("Ratio", (100.0 * pair.Value) / sum));
				data.Add(rowData);
			}
			// 残りの数をひとまとめにして「その他」として保存
			if(dists.Count > remainNumber) {
				int excessCount = 0;
				for(int i = remainNumber; i < dists.Count; ++i) {
					excessCount += dists[i].Value;
				}
				var rowData = new List<CellData>();
				rowData.Add(CellData.New(ratio.TargetColumn, Resource.LabelOthers));
				rowData.Add(CellData.New("Count", excessCount));
				rowData.Add(CellData.New("Ratio", (100.0 * excessCount) / sum));
				data.Add(rowData);
			}

			return data;
		}

		private string GetCounterLabel(CellData cellData, RatioDefinition ratio) {
			if(cellData.Type != CellDataType.Number) {
				// 文字列表現は文字列をそのままカウンターのラベルに
				return cellData.Value;
			}
			// A number cell with no Range or Ranges is labelled by its text value. With ranges, a
			// value outside all of them gets null and is not counted under any label.
			if(ratio.Range == null && (ratio.Ranges == null || ratio.Ranges.Length <= 0)) {
				// 範囲定義もないなら、やはり文字列表現をそのままカウンターのラベルに
				return cellData.Value;
			}
			var r = this.GetWithinRange(cellData, ratio.Ranges, ratio.Range);
			if(r != null) {
				return r.Label;
			}
			return null;
		}

		/// <summary>
		/// Adds up Number cells per defined column into a single row. Columns with no numeric cells
		/// are left out instead of given 0.
		/// </summary>
		private List<List<CellData>> GetTableDataWithSum(List<List<CellData>> srcData, ColumnDefinition[] columns) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(columns == null || columns.Length <= 0) {
				return null;
			}
			var sums = new Dictionary<string, double>();
			foreach(var rowData in srcData) {
				foreach(var cellData in rowData) {
					if(cellData.Type != CellDataType.Number) {
						continue;
					}
					foreach(var cd in columns) {
						if(cd.Key != cellData.ColumnKey) {
							continue;
						}
						sums[cd.Key] = sums.ContainsKey(cd.Key) ? sums[cd.Key] + cellData.NumericValue : cellData.NumericValue;
						break;
					}
				}
			}
			var newRow = new List<CellData>();
			foreach(var kvp in sums) {
				newRow.Add(CellData.New(kvp.Key, kvp.Value));
			}
			return this.MakeTableData(newRow);
		}

		/// <summary>
		/// Produces one row with each defined column's mean over its Number cells. SumAndCount is a
		/// class, so updating sc changes the entry already stored in the dictionary.
		/// </summary>
		private List<List<CellData>> GetTableDataWithAverage(List<List<CellData>> srcData, ColumnDefinition[] columns) {
			if(srcData == null || srcData.Count <= 0) {
				return null;
			}
			if(columns == null || columns.Length <= 0) {
				return null;
			}
			var sumCounts = new Dictionary<string, SumAndCount>();
			foreach(var rowData in srcData) {
				foreach(var cellData in rowData) {
					if(cellData.Type != CellDataType.Number) {
						continue;
					}
					foreach(var cd in columns) {
						if(cd.Key != cellData.ColumnKey) {
							continue;
						}
						SumAndCount sc;
						if(sumCounts.TryGetValue(cd.Key, out sc)) {
							sc.Sum += cellData.NumericValue;
							sc.Count += 1;
						} else {
							sumCounts[cd.Key] = new SumAndCount() {
								Sum = cellData.NumericValue,
								Count = 1
							};
							break;
						}
					}
				}
			}
			var newRow = new List<CellData>();
			foreach(var kvp in sumCounts) {
				if(kvp.Value.Count > 0) {
					newRow.Add(CellData.New(kvp.Key, kvp.Value.Sum / kvp.Value.Count));
				}
			}
			return this.MakeTableData(newRow);
		}

		private class SumAndCount {
			public double Sum {
				get;
				set;
			}
			public int Count {
				get;
				set;
			}
		}

		private class ParsedValue {
			public bool Success { get; set; }
			public double Value { get; set; }
		}

		/// <summary>
		/// Always one row holding a single "Count" cell with the number of input rows, 0 for null.
		/// </summary>
		private List<List<CellData>> GetTableDataWithCount(List<List<CellData>> srcData) {
			return this.MakeTableData(CellData.New("Count", srcData == null ? 0 : srcData.Count));
		}

		/// <summary>
		/// Returns the first cell with the key, or null if the row has none.
		/// </summary>
		private CellData GetCellData(List<CellData> rowData, string columnKey) {
			foreach(var cellData in rowData) {
				if(cellData.ColumnKey == columnKey) {
					return cellData;
				}
			}
			return null;
		}
	}
}
