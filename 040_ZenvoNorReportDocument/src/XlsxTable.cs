using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Table = DocumentFormat.OpenXml.Spreadsheet.Table;
using Selection = DocumentFormat.OpenXml.Spreadsheet.Selection;
using Chart = DocumentFormat.OpenXml.Drawing.Charts.Chart;
using Formula = DocumentFormat.OpenXml.Drawing.Charts.Formula;
using Index = DocumentFormat.OpenXml.Drawing.Charts.Index;
using Order = DocumentFormat.OpenXml.Drawing.Charts.Order;
using ShapeProperties = DocumentFormat.OpenXml.Drawing.Charts.ShapeProperties;

namespace ZenvoNor.ReportDocument
{
	public class XlsxTable
	{
		private Table								table;
		private Dictionary<Table, Reference>		otherTables;
		private List<Chart>							charts;
		private Sheet								sheet;
		private WorksheetPart						wspart;
		private SharedStringTablePart				sstpart;
		private TableProperty						property;
		private TableDefinition						definition;

		public TableProperty Property	{ get { return this.property; } }
		public TableDefinition Definition { get { return this.definition; } }
		public string Key				{ get { return this.definition.Key; } }
		public string SheetId			{ get { return (string)this.sheet.Id; } }

		/// <summary>
		///  The event that will be signaled when the modification of the sheet is completed.
		/// </summary>
		public event EventHandler<XlsxEventArgs>	OnChangedSheet;

		public XlsxTable(
			Table table,
			TableProperty property,
			TableDefinition definition,
			Dictionary<Table, Reference> otherTables,
			List<Chart> charts,
			Sheet sheet,
			WorksheetPart wspart,
			SharedStringTablePart sstpart
		)
		{
			if ( table == null ) {
				throw new System.ArgumentNullException();
			}
			if ( property == null ) {
				throw new System.ArgumentNullException();
			}
			if ( definition == null ) {
				throw new System.ArgumentNullException();
			}
			if ( otherTables == null ) {
				throw new System.ArgumentNullException();
			}
			if ( sheet == null ) {
				throw new System.ArgumentNullException();
			}
			if ( wspart == null ) {
				throw new System.ArgumentNullException();
			}
			if ( sstpart == null ) {
				throw new System.ArgumentNullException();
			}
			if ( charts == null ) {
				throw new System.ArgumentNullException();
			}
			this.table = table;
			this.property = property;
			this.definition = definition;
			this.otherTables = otherTables;
			this.charts = charts;
			this.sheet = sheet;
			this.wspart = wspart;
			this.sstpart = sstpart;
			// Column names are replaced as soon as the object is built, so a handler attached to
			// OnChangedSheet later does not receive this first change.
			this.ReplaceColumnNames();
		}

		/// <summary>
		///  Replace the names of the columns of the table to the ones defined in the definition file,
		///  and replace the texts in the column header to the new column names.
		/// </summary>
		private void ReplaceColumnNames()
		{
			// Early return for non-column table.
			if ( this.definition.Columns == null ) {
				return;
			}
			if ( this.definition.Columns.Length <= 0 ) {
				return;
			}

			// Replace column names.
			HashSet<string> existingNames = new HashSet<string>();
			foreach ( TableColumn column in this.table.TableColumns.Elements<TableColumn>() ) {
				string replacedName = this.definition.GetColumnName( column.Name );
				if ( replacedName != null ) {
					column.Name = replacedName;
				}
				// Duplicate names are checked after renaming, since two columns can be mapped to
				// the same new name.
				if ( existingNames.Contains( column.Name ) ) {
					throw new ReportDocumentException(
						string.Format( Resource.DuplicateColumnName, this.table.Name, column.Name )
					);
				}
				existingNames.Add( column.Name );
			}
			this.table.Save();

			// Early return for without header.
			if ( !this.property.HasHeader ) {
				return;
			}
			// Find the header row.
			SheetData sheetdata = this.wspart.Worksheet.GetFirstChild<SheetData>();
			foreach ( Row row in sheetdata.Elements<Row>() ) {
				// Only the row at RowStart is the header; it is rewritten only when HasHeader is
				// set.
				if ( row.RowIndex == this.property.RowStart ) {
					// Replace texts to new column names.
					this.ReplaceRowText( row, this.definition.GetColumnName );
					break;
				}
			}
			this.wspart.Worksheet.Save();

			this.NotifyChangedSheet();
		}

		private void NotifyChangedSheet()
		{
			if ( this.OnChangedSheet == null ) {
				return;
			}

			XlsxEventArgs e = new XlsxEventArgs( this.sheet, this.definition.Key );
			this.OnChangedSheet( this, e );
		}

		public void Refresh()
		{
			this.table.Reload();
			// The table and its neighbours are reloaded from their parts, and their cached
			// references are parsed again so the bounds match the saved XML.
			this.property.ParseReference( this.table );

			foreach ( KeyValuePair<Table, Reference> pair in this.otherTables ) {
				pair.Key.Reload();
				pair.Value.Parse( (string)pair.Key.Reference );
			}

			this.wspart.Worksheet.Reload();
		}

		/// <summary>
		///  Add new columns to the table.
		///  No column is deleted, as with AddColumns(ICollection, ICollection) without replacement targets.
		/// </summary>
		/// <param name="columnNames">
		///  The set of the columns adding to the table.
		/// </param>
		public void AddColumns( ICollection<string> columnNames )
		{
			this.AddColumns( columnNames, null );
		}

		/// <summary>
		///  Add new columns to the table with deletion of some columns. This function do following steps.
		///  <list type="number">
		///   <item>Delete some columns</item>
		///   <item>Add new columns</item>
		///  </list>
		/// </summary>
		/// <param name="columnNames">
		///  The set of the columns adding to the table.
		/// </param>
		/// <param name="replaceTarget">
		///  The set of the columns deleteng from the table.
		/// </param>
		public void AddColumns( ICollection<string> columnNames, ICollection<string> replaceTarget )
		{
			// Early return for addition is none.
			HashSet<string> addedSet = new HashSet<string>();
			// Names the table already has are dropped and repeated names are merged, so each new
			// column is added once.
			foreach ( string column in columnNames ) {
				if ( !this.property.HasColumn( column ) ) {
					addedSet.Add( column );
				}
			}
			List<string> added = addedSet.ToList();
			if ( added.Count <= 0 ) {
				return;
			}

			SheetData sheetdata = this.wspart.Worksheet.GetFirstChild<SheetData>();

			// Replace columns
			Cell headerStyleSource = null;
			Cell dataStyleSource = null;
			bool replaced = false;
			if ( replaceTarget != null && replaceTarget.Count > 0 ) {
				// A name that is both added and replaced is removed from the replace set, so a
				// column is never replaced by itself.
				HashSet<string> replaceNames = new HashSet<string>( replaceTarget );
				foreach ( string column in columnNames ) {
					replaceNames.Remove( column );
				}

				if ( replaceNames.Count > 0 ) {
					// Replace the columns.
					List<string> rest;
					this.ReplaceColumns( added, replaceNames, sheetdata, out rest, out headerStyleSource, out dataStyleSource );

					// Early return for all of the added columns replaced existing ones.
					if ( rest.Count <= 0 ) {
						// Store replaced names.
						this.table.Save();
						this.wspart.Worksheet.Save();
						this.NotifyChangedSheet();
						return;
					}

					// replaced is true when at least one added name took the place of an existing
					// column, so later early returns know the rename must be saved.
					replaced = added.Count != rest.Count;
					added = rest;
				}
			}

			int columnCount = added.Count;
			Row headerRow = null;
			Row dataRow = null;

			// Check conflicts with other tables.
			foreach ( Reference r in this.otherTables.Values ) {
				for ( int j = 1 ; j <= columnCount ; j++ ) {
					// A new column j lands at ColumnEnd + j. If it overlaps another table, only
					// the columns before it are added; if the very first new column overlaps,
					// nothing is added at all.
					if ( r.ColumnStart <= this.property.ColumnEnd + j && r.ColumnEnd >= this.property.ColumnEnd + j ) {
						if ( j > 1 ) {
							// Restrict insert columns.
							columnCount = j - 1;
							break;
						}
						// Extend disallowed.
						if ( !replaced ) {
							// Early return for nothing to do.
							return;
						}
						// But must to store replaced names.
						this.table.Save();
						this.wspart.Worksheet.Save();
						this.NotifyChangedSheet();
						return;
					}
				}
			}

			// Check conflicts with data cells on the right side of the table.
			foreach ( Row row in sheetdata.Elements<Row>() ) {
				if ( row.RowIndex >= this.property.RowStart && row.RowIndex <= this.property.RowEnd ) {
					if ( this.property.HasHeader && row.RowIndex == this.property.RowStart ) {
						headerRow = row;
					}
					if ( row.RowIndex == this.property.DataStart ) {
						dataRow = row;
					}
					foreach ( Cell cell in row.Elements<Cell>() ) {
						Reference r = Reference.NewCell( cell.CellReference );
						if ( r == null ) {
							continue;
						}
						if ( r.ColumnStart <= this.property.ColumnEnd ) {
							continue;
						}
						if ( r.ColumnStart > this.property.ColumnEnd + columnCount ) {
							continue;
						}
						for ( int j = 1 ; j <= columnCount ; j++ ) {
							// A value in a cell to the right of the table cuts the extension at
							// that column in the same way as a neighbouring table; empty cells do
							// not block it.
							if ( r.ColumnStart == this.property.ColumnEnd + j && HasValue( cell ) ) {
								if ( j > 1 ) {
									// Restrict insert columns.
									columnCount = j - 1;
									break;
								}
								// Extend disallowed.
								if ( !replaced ) {
									// Early return for nothing to do.
									return;
								}
								// But must to store replaced names.
								this.table.Save();
								this.wspart.Worksheet.Save();
								this.NotifyChangedSheet();
								return;
							}
						}
					}
				}
			}

			// Store the old reference for arrangement.
			Reference oldRange = Reference.New( this.property );

			// Extend the table.
			uint i = 0;
			// New column ids continue from the highest existing id, because the ids in a table
			// must be unique.
			foreach ( TableColumn column in this.table.TableColumns.Elements<TableColumn>() ) {
				if ( i < column.Id ) {
					i = column.Id;
				}
			}
			for ( int j = 0 ; j < columnCount ; j++ ) {
				i++;
				this.property.AddColumn( added[j] );
				TableColumn c = new TableColumn();
				c.Name = added[j];
				c.Id = i;
				this.table.TableColumns.Append( c );
			}

			// Update the table reference.
			string rstr = this.property.ToString();
			this.table.Reference = rstr;
			if ( this.table.AutoFilter != null ) {
				this.table.AutoFilter.Reference = rstr;
			}
			this.table.Save();

			// Add texts, styles, and formulas for the new columns.
			if ( headerRow != null ) {
				this.AddHeaderRowText( headerRow, oldRange, added, headerStyleSource );
			}
			if ( dataRow != null ) {
				this.SetDataRowStyle( dataRow, added, dataStyleSource );
			}

			// Update the formula for chart.
			this.UpdateChartReferenceHorizontally( oldRange, this.property.ColumnEnd );

			// Delete merge cells overlapped to the table.
			this.DeleteOverlappedMergeCells();

			this.wspart.Worksheet.Save();

			this.NotifyChangedSheet();
		}


		/// <summary>
		///  Replace the rest extended columns and renamed columns.
		/// </summary>
		/// <param name="newNames">
		///  The set of the column names adding to the table.
		/// </param>
		/// <param name="replaceNames">
		///  The set of the column names deleting from the table.
		/// </param>
		private void ReplaceColumns(
			ICollection<string> newNames, ICollection<string> replaceNames,
			SheetData sheetdata, out List<string> newNamesRest,
			out Cell headerStyleSource, out Cell dataStyleSource
		)
		{
			newNamesRest = new List<string>( newNames );
			headerStyleSource = null;
			dataStyleSource = null;
			uint columnIndex = 0;

			HashSet<string> replaceTargetNames = new HashSet<string>( replaceNames );
			Dictionary<string, string> replaceMap = new Dictionary<string, string>();
			foreach ( TableColumn tc in this.table.TableColumns.Elements<TableColumn>() ) {
				// Columns are renamed in table order, and each one takes the next remaining new
				// name. The loop stops when the replace targets or the new names run out, so
				// columnIndex keeps the last renamed column as the style source.
				if ( replaceTargetNames.Remove( tc.Name ) ) {
					if ( this.property.Columns.TryGetValue( tc.Name, out columnIndex ) ) {
						string newName = newNamesRest[0];
						newNamesRest.RemoveAt( 0 );
						replaceMap[tc.Name] = newName;
						this.property.Columns.Remove( tc.Name );
						this.property.Columns[newName] = columnIndex;
						tc.Name = newName;
						// Early return for all replacements are done.
						if ( replaceTargetNames.Count <= 0 || newNamesRest.Count <= 0 ) {
							// Early break to get header_style and data_style.
							break;
						}
					}
				}
			}

			// Replace conventional format.
			bool replacedHeader = false;
			bool replacedDataText = false;
			foreach ( Row row in sheetdata.Elements<Row>() ) {
				if ( this.property.HasHeader && row.RowIndex == this.property.RowStart ) {
					// Replace texts to new column names.
					headerStyleSource = GetCell( row, columnIndex );
					this.ReplaceRowText( row, replaceMap );
					replacedHeader = true;
					// Early return for all replacements are done.
					if ( replacedDataText ) {
						break;
					}
				}
				if ( row.RowIndex == this.property.DataStart ) {
					dataStyleSource = GetCell( row, columnIndex );
					replacedDataText = true;
					if ( !this.property.HasHeader ) {
						// Early break for to store data_style.
						break;
					}
					// Early return for all replacements are done.
					if ( replacedHeader ) {
						break;
					}
				}
			}
		}

		/// <summary>
		///  Add styles and formulas for new columns to the header row.
		/// </summary>
		/// <param name="headerRow">
		///  The row element to add new columns header.
		/// </param>
		/// <param name="oldRange">
		///  The old table reference.
		/// </param>
		/// <param name="newColumnNames">
		///  The column names to add.
		/// </param>
		/// <param name="styleSource">
		///  The element of the cell to apply style.
		/// </param>
		private void AddHeaderRowText( Row headerRow, Reference oldRange, List<string> newColumnNames, Cell styleSource )
		{
			// Store contents of the old columns.
			Dictionary<uint, Cell> cells = new Dictionary<uint, Cell>();
			Cell styleSourceFallback = styleSource;
			foreach ( Cell cell in headerRow.Elements<Cell>() ) {
				Reference r = Reference.NewCell( cell.CellReference );
				if ( r == null ) {
					continue;
				}
				// Cells outside the newly added column range are kept. New header cells then
				// overwrite by column index, so a header cell already sitting in a new column is
				// replaced.
				if ( r.ColumnStart <= oldRange.ColumnEnd || r.ColumnStart > this.property.ColumnEnd ) {
					cells[r.ColumnStart] = cell;
					// With no style source from a renamed column, the header style comes from the
					// first header cell inside the old range.
					if ( styleSourceFallback == null && r.IsInsideOf( oldRange ) ) {
						styleSourceFallback = cell;
					}
				}
			}

			// Add cells for new columns.
			foreach ( string name in newColumnNames ) {
				uint columnIndex;
				if ( !this.property.Columns.TryGetValue( name, out columnIndex ) ) {
					continue;
				}
				Cell cell = new Cell();
				cell.CellReference = Reference.ToString( columnIndex, headerRow.RowIndex );
				cell.DataType = CellValues.SharedString;
				cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue( GetSharedStringIndex( name ).ToString() );
				// StyleIndex is set when the style was decided.
				if ( styleSourceFallback != null && styleSourceFallback.StyleIndex != null ) {
					cell.StyleIndex = new UInt32Value( styleSourceFallback.StyleIndex );
				}
				cells[columnIndex] = cell;
			}

			// Store them in the column index order.
			headerRow.RemoveAllChildren<Cell>();
			foreach ( Cell cell in this.EnumerateSorted( cells ) ) {
				headerRow.Append( cell );
			}
		}

		/// <summary>
		///  Add styles and formulas for new columns to the data row.
		/// </summary>
		/// <param name="dataRow">
		///  The row element to add new columns data.
		/// </param>
		/// <param name="newColumnNames">
		///  The column names to add.
		/// </param>
		/// <param name="styleSource">
		///  The element of the cell to apply style.
		/// </param>
		private void SetDataRowStyle( Row dataRow, List<string>  newColumnNames, Cell styleSource )
		{
			// Early return for no style adjustment.
			if ( styleSource == null || styleSource.StyleIndex == null ) {
				return;
			}
			uint baseStyle = styleSource.StyleIndex.Value;

			// Create a column index map for the search performance.
			HashSet<uint> columnIndexSet = new HashSet<uint>();
			foreach ( string name in newColumnNames ) {
				uint columnIndex;
				if ( !this.property.Columns.TryGetValue( name, out columnIndex ) ) {
					continue;
				}
				columnIndexSet.Add( columnIndex );
			}

			// Store the contents of the old columns and add style to them.
			Dictionary<uint, Cell> cells = new Dictionary<uint, Cell>();
			foreach ( Cell cell in dataRow.Elements<Cell>() ) {
				Reference r = Reference.NewCell( cell.CellReference );
				if ( r == null ) {
					continue;
				}
				cells[r.ColumnStart] = cell;
				if ( columnIndexSet.Contains( r.ColumnStart ) ) {
					cell.StyleIndex = new UInt32Value( baseStyle );
					columnIndexSet.Remove( r.ColumnStart );
				}
			}

			// Add cells for new columns.
			foreach ( uint columnIndex in columnIndexSet ) {
				Cell cell = new Cell();
				cell.CellReference = Reference.ToString( columnIndex, dataRow.RowIndex );
				cell.StyleIndex = new UInt32Value( baseStyle );
				cells[columnIndex] = cell;
			}

			// Store them in the column index order.
			dataRow.RemoveAllChildren<Cell>();
			foreach ( Cell cell in this.EnumerateSorted( cells ) ) {
				dataRow.Append( cell );
			}
		}

		private void UpdateChartReferenceHorizontally( Reference oldRange, uint newColumnEnd )
		{
			// Figure is copied vertically.
			if ( !this.definition.IsFixedDataRows ) {
				this.AddNewChartSeries( oldRange, newColumnEnd );
				return;
			}

			// Others are copied horizontally.
			foreach ( Chart chart in this.charts ) {
				foreach ( Formula f in chart.Descendants<Formula>() ) {
					FormulaReference r = FormulaReference.New( f.Text );
					if ( r == null || r.SheetName != this.sheet.Name ) {
						continue;
					}
					if ( !r.IsInsideOf( oldRange ) ) {
						continue;
					}
					// Only single-row references that end at the old last column are widened, so
					// series that cover inner columns keep their width.
					if ( !(r.RowStart == r.RowEnd && r.ColumnEnd == oldRange.ColumnEnd) ) {
						continue;
					}
					r.ColumnEnd = newColumnEnd;
					f.Text = r.ToString();
				}
			}
		}

		private void AddNewChartSeries( Reference oldRange, uint newColumnEnd )
		{
			// Figure must to be copied vertically.
			foreach ( Chart chart in this.charts ) {
				List<OpenXmlElement> csers = this.DescendantChartSeries( chart );
				if ( csers.Count <= 0 ) {
					continue;
				}
				// The explicit colours are removed from every series, including the clones, so
				// that each series takes its colour from the chart style.
				this.DeleteSolidFillColor( csers );

				// The last series is the template. New series are cloned from it and inserted
				// after it in column order, and their idx and order values continue from the
				// current number of series.
				OpenXmlElement cserSource = csers[csers.Count - 1];
				foreach ( Formula formula in cserSource.Descendants<Formula>() ) {
					FormulaReference r = FormulaReference.New( formula.Text );
					if ( r == null || r.SheetName != this.sheet.Name ) {
						continue;
					}
					if ( !r.IsInsideOf( oldRange ) ) {
						continue;
					}
					if ( !(r.ColumnStart == r.ColumnEnd && r.ColumnEnd == oldRange.ColumnEnd) ) {
						continue;
					}
					this.AddChartSeries( cserSource, oldRange, newColumnEnd, (uint)csers.Count );
					break;
				}
			}
		}

		private void AddChartSeries( OpenXmlElement cserSource, Reference oldRange, uint newColumnEnd, uint indexStart )
		{
			OpenXmlElement insert = cserSource;
			uint index = indexStart;
			for ( uint i = oldRange.ColumnEnd + 1 ; i <= newColumnEnd ; i++ ) {
				OpenXmlElement cser = cserSource.CloneNode( true );

				foreach ( Formula formula in cser.Descendants<Formula>() ) {
					FormulaReference r = FormulaReference.New( formula.Text );
					if ( r == null || r.SheetName != this.sheet.Name ) {
						continue;
					}
					if ( !r.IsInsideOf( oldRange ) ) {
						continue;
					}
					if ( !(r.ColumnStart == r.ColumnEnd && r.ColumnEnd == oldRange.ColumnEnd) ) {
						continue;
					}
					r.ColumnStart = i;
					r.ColumnEnd = i;
					formula.Text = r.ToString();
				}
				foreach ( Index idx in cser.Descendants<Index>() ) {
					idx.Val = index;
				}
				foreach ( Order order in cser.Descendants<Order>() ) {
					order.Val = index;
				}

				cserSource.Parent.InsertAfter( cser, insert );
				insert = cser;
				index++;
			}
		}

		/// <summary>
		///  Remove the solid fill color information from the shape properties of the element. This is needed to
		///  bite the style of another series by the new series in some viewer.
		/// </summary>
		private void DeleteSolidFillColor( List<OpenXmlElement> csers )
		{
			foreach ( OpenXmlElement element in csers ) {
				OpenXmlElement shapeProperties = this.GetShapeProperties( element );
				if ( shapeProperties == null ) {
					continue;
				}
				OpenXmlElement solidFill = this.GetSolidFill( shapeProperties );
				if ( solidFill == null ) {
					continue;
				}
				OpenXmlElement elementColor = this.GetColor( solidFill );
				if ( elementColor == null ) {
					continue;
				}
				elementColor.Remove();
			}
		}

		/// <summary>
		///  Get the shape properties element attached to the element.
		/// </summary>
		private OpenXmlElement GetShapeProperties( OpenXmlElement cser )
		{
			foreach ( ChartShapeProperties sp in cser.Descendants<ChartShapeProperties>() ) {
				return sp;
			}
			foreach ( ShapeProperties sp in cser.Descendants<ShapeProperties>() ) {
				return sp;
			}
			return null;
		}

		/// <summary>
		///  Get the solid fill element attached the element.
		/// </summary>
		private OpenXmlElement GetSolidFill( OpenXmlElement sp )
		{
			foreach ( SolidFill sf in sp.Descendants<SolidFill>() ) {
				return sf;
			}
			return null;
		}

		/// <summary>
		///  Get the scheme color element or the color model hex element attached the element.
		/// </summary>
		private OpenXmlElement GetColor( OpenXmlElement sf )
		{
			foreach ( SchemeColor color in sf.Descendants<SchemeColor>() ) {
				return color;
			}
			foreach ( RgbColorModelHex c in sf.Descendants<RgbColorModelHex>() ) {
				return c;
			}
			return null;
		}

		/// <summary>
		///  Delete merge cells overlapped to the table.
		/// </summary>
		private void DeleteOverlappedMergeCells()
		{
			foreach ( MergeCells element in this.wspart.Worksheet.Elements<MergeCells>() ) {
				List<MergeCell> overlappedList = null;
				foreach ( MergeCell cell in element.Elements<MergeCell>() ) {
					Reference r = Reference.New( cell.Reference );
					if ( r == null ) {
						continue;
					}
					if ( r.IsOutsideOf( this.property ) ) {
						continue;
					}
					if ( overlappedList == null ) {
						overlappedList = new List<MergeCell>();
					}
					overlappedList.Add( cell );
				}
				if ( overlappedList == null ) {
					continue;
				}
				foreach ( MergeCell cell in overlappedList ) {
					cell.Remove();
				}
				// The merge count attribute is decreased by the number removed, so it keeps
				// matching the children.
				element.Count = element.Count - (uint)overlappedList.Count;
			}
		}

		/// <summary>
		///  Insert the specified data into the table.
		/// </summary>
		/// <param name="cellData">
		///  The value which is inserted to the table. A row has only the column specified by the ColumnName property.
		///  If the value is null, function returns immediately.
		/// </param>
		public void InsertData( CellData cellData )
		{
			if ( cellData == null ) {
				return;
			}
			this.InsertData( this.MakeTableData( cellData ) );
		}

		/// <summary>
		///  Insert the specified data into the table.
		/// </summary>
		/// <param name="rowData">
		///  The row data which is inserted to the table. A row has only the column specified by the ColumnName property.
		///  if the argument is null, the function returns immediately.
		///  The function behaves unexpectedly when there are elements which has same ColumnName property.
		/// </param>
		public void InsertData( List<CellData> rowData )
		{
			if ( rowData == null ) {
				return;
			}
			this.InsertData( this.MakeTableData( rowData ) );
		}

		/// <summary>
		///  Insert the specified data into the table.
		/// </summary>
		/// <param name="data">
		///  The value which is inserted to the table. If the argument is <value>null</value> or elements are not exist,
		///  the function returns immediately.
		///  The function behaves unexpectedly when there are elements which has same ColumnName property in one row.
		/// </param>
		public void InsertData( List<List<CellData>> data )
		{
			if ( data == null || data.Count <= 0 ) {
				return;
			}

			SheetData sheetdata = this.wspart.Worksheet.GetFirstChild<SheetData>();

			//
			// Create a dictionary for conventional styles.
			Dictionary<uint, uint> styles = new Dictionary<uint, uint>();
			Dictionary<uint, Row> existingRows = new Dictionary<uint, Row>();
			foreach ( Row row in sheetdata.Elements<Row>() ) {
				if ( row.RowIndex >= this.property.DataStart ) {
					if ( row.RowIndex == this.property.DataStart ) {
						// Store the first row for the style source.
						this.AddStyleIndex( row, styles );
					}
					existingRows[row.RowIndex] = row;
				}
			}
			// Prevent interference of existing rows and new rows.
			foreach ( Row row in existingRows.Values ) {
				// Existing rows from the data start downwards are detached before writing, so new
				// rows can be appended in index order without clashing with rows of the same
				// index; rows that are not reused are appended again later.
				sheetdata.RemoveChild<Row>( row );
			}
			//
			// Insert data rows.
			uint endLimit =
				this.definition.IsFixedDataRows ? this.property.RowEnd :
				(this.definition.MaxDataCount > 0 ? this.property.DataStart + this.definition.MaxDataCount - 1 : 0);
			uint dataIndex = this.property.DataStart;
			bool insertRow = false;
			uint actualDataCount = 0;
			foreach ( List<CellData> rowData in data ) {
				// Break on reaching to the limit.
				if ( endLimit > 0 && dataIndex > endLimit ) {
					break;
				}

				Dictionary<uint, Cell> cells = new Dictionary<uint, Cell>();
				// Once one row has been inserted rather than reused, every later row is inserted
				// too, because the rows below are shifted down by actualDataCount instead of being
				// reused.
				if ( !insertRow ) {
					bool deadEnd;
					Dictionary<uint, Cell> cellsToReuse = this.ExtractCellsToReuse( existingRows, dataIndex, out insertRow, out deadEnd );
					if ( deadEnd ) {
						// Break on conflicting with other tables or data.
						break;
					}
					if ( cellsToReuse != null ) {
						cells = cellsToReuse;
					}
				}

				// Append index.
				uint twi;
				if ( this.property.Columns.TryGetValue( "Index", out twi ) ) {
					// The Index column is numbered from 1 at the first data row, so DataStart 5
					// and dataIndex 7 give the value 3.
					cells[twi] = this.NewCell( twi, dataIndex, CellData.New( "Index", dataIndex - this.property.DataStart + 1), styles );
				}
				// Append body.
				foreach ( CellData cellData in rowData ) {
					// Skip uninterested column.
					if ( cellData.ColumnKey == null || cellData.ColumnKey == "Index" ) {
						continue;
					}
					if ( this.property.Columns.TryGetValue( cellData.ColumnKey, out twi ) ) {
						cells[twi] = this.NewCell( twi, dataIndex, cellData, styles );
					}
				}

				// Build a new row element.
				Row rowAppended = new Row();
				rowAppended.RowIndex = dataIndex;
				foreach ( Cell c in this.EnumerateSorted( cells ) ) {
					rowAppended.Append( c );
				}
				// And append it to worksheet.
				sheetdata.Append( rowAppended );
				// Only rows that were inserted count toward the shift; reused rows keep their
				// position and move nothing below them.
				if ( insertRow ) {
					++actualDataCount;
				}
				++dataIndex;
			}
			// lastIndex is the last row written. If data is empty this never runs, because the
			// method returns early, so dataIndex - 1 cannot wrap below DataStart.
			uint lastIndex = dataIndex - 1;
			//
			// Delete the rest of old rows which are in the table range.
			if ( lastIndex < this.property.RowEnd ) {
				while ( dataIndex <= this.property.RowEnd ) {
					Row row;
					if ( existingRows.TryGetValue( dataIndex, out row ) ) {
						List<Cell> deleteCells = new List<Cell>();
						foreach ( Cell c in row.Elements<Cell>() ) {
							Reference r = Reference.NewCell( c.CellReference );
							if ( r != null && r.ColumnStart >= this.property.ColumnStart && r.ColumnStart <= this.property.ColumnEnd ) {
								deleteCells.Add( c );
							}
						}
						foreach ( Cell c in deleteCells ) {
							c.Remove();
						}
					}
					++dataIndex;
				}
			}
			//
			// Any rows over the table range is inserted.
			if ( lastIndex == this.property.RowEnd || this.definition.IsFixedDataRows ) {
				// Store the rest of the rows which are out of range though.
				foreach ( Row row in this.EnumerateSorted( existingRows ) ) {
					sheetdata.Append( row );
				}
				// Save worksheet.
				this.UpdateConditionalFormattingReference( this.property, actualDataCount );
				this.wspart.Worksheet.Save();
				this.NotifyChangedSheet();
				return;
			}
			// Update the row index and the reference here.
			foreach ( Row row in this.EnumerateSorted( existingRows ) ) {
				// Every remaining row is shifted down by the number of inserted rows, and its cell
				// references are rewritten to match the new row index.
				row.RowIndex = row.RowIndex + actualDataCount;
				// A shifted row that still lands inside the written range would clash with a new
				// data row, so it is dropped.
				if ( row.RowIndex <= lastIndex ) {
					// Drop the rows which are in the table range.
					continue;
				}
				foreach ( Cell cell in row.Elements<Cell>() ) {
					Reference r = Reference.NewCell( cell.CellReference );
					if ( r != null ) {
						r.RowStart = row.RowIndex;
						r.RowEnd = row.RowIndex;
						cell.CellReference = new StringValue( r.ToString() );
					}
				}
				sheetdata.Append( row );
			}
			//
			// Update the table reference.
			Reference oldRange = Reference.New( this.property );
			if ( lastIndex != this.property.RowEnd ) {
				this.property.RowEnd = lastIndex;
				string rstr = this.property.ToString();
				this.table.Reference = rstr;
				if ( this.table.AutoFilter != null ) {
					this.table.AutoFilter.Reference = rstr;
				}
				this.table.Save();
			}
			//
			// Update the reference of the other table.
			this.UpdateOtherTableReference( oldRange, lastIndex, actualDataCount );
			// Update the reference of the graph.
			this.UpdateChartReference( oldRange, lastIndex, actualDataCount );
			// Update the reference of merge cells.
			this.UpdateMergeCellReference( oldRange, lastIndex, actualDataCount );
			// Update the reference of frozen pane.
			this.UpdateFrozenPaneReference( oldRange, lastIndex, actualDataCount );
			// Update reference of conditional formattings.
			this.UpdateConditionalFormattingReference( oldRange, actualDataCount );
			//
			// Save worksheet.
			this.wspart.Worksheet.Save();

			this.NotifyChangedSheet();
		}

		/// <summary>
		///  Find the style index from the row and device it to the colum to style index dictionary. The style index
		///  is not retrieved if the element is not class of Cell.
		/// </summary>
		/// <param name="row">
		///  The element of Row of OpenXML, the aget point.
		/// </param>
		/// <param name="styles">
		///  The dictionary of the column index to style index. The key is the column reference of the cell, and the value
		///  is the style index refered from the cell.
		/// </param>
		private void AddStyleIndex( Row row, Dictionary<uint, uint> styles )
		{
			foreach ( Cell cell in row.Elements<Cell>() ) {
				if ( (cell.StyleIndex != null) && (cell.CellReference != null) ) {
					Reference r = Reference.NewCell( cell.CellReference );
					if ( r != null ) {
						styles[r.ColumnStart] = cell.StyleIndex.Value;
					}
				}
			}
		}

		/// <summary>
		///  Get the existing cells in the specified row and remove from the row. The rows them selves are stored to
		///  the dictionary passed as the existingRow argument.
		/// </summary>
		/// <param name="existingRows">
		///  The rows in the sheetdata, the key is the row index.
		/// </param>
		/// <param name="rowIndex">
		///  The row index in the worksheet.
		/// </param>
		/// <param name="insertRow">
		///  The flag whether a new row should be inserted instead of reusing a exsisting row.
		/// </param>
		/// <param name="deadEnd">
		///  The flag whether the row conflicts with other tables or existing data, and no more row can be used.
		/// </param>
		/// <returns>
		///  The dictionary of the existing cells. Returns <value>null</value> if the row doesn't exist.
		/// </returns>
		private Dictionary<uint, Cell> ExtractCellsToReuse( Dictionary<uint, Row> existingRows, uint rowIndex, out bool insertRow, out bool deadEnd )
		{
			insertRow = false;
			deadEnd = false;
			Row row;
			// A row that is missing inside the table range is just blank table space. Below the
			// table it may be created only when no other table covers those columns.
			if ( !existingRows.TryGetValue( rowIndex, out row ) ) {
				//
				// Row is not exist.
				if ( rowIndex <= this.property.RowEnd ) {
					// No data in the row.
					return null;
				}
				if ( !this.IsOutsideOfOtherTables( Reference.New( this.property.ColumnStart, this.property.ColumnEnd, rowIndex, rowIndex ) ) ) {
					// Conflicted with other tables, a dead end here.
					deadEnd = true;
					return null;
				}
				//
				// The row is free, the row is to be created.
				insertRow = !this.definition.IsFixedOutside;
				return null;
			}
			//
			// The row exists, remove all cells and save the contents of cells other than ones in the table range.
			Dictionary<uint, Cell> cells = new Dictionary<uint, Cell>();
			bool hasCell = false;
			bool hasDataInTable = false;
			foreach ( Cell cell in row.Elements<Cell>() ) {
				Reference r = Reference.NewCell( cell.CellReference );
				if ( r != null ) {
					hasCell = true;
					if ( r.ColumnStart < this.property.ColumnStart || r.ColumnStart > this.property.ColumnEnd ) {
						// Store the contents of cells which are not the part of the table.
						cells[r.ColumnStart] = cell;
					} else if ( this.HasValue( cell ) ) {
						// Detect conflicting with existing data.
						hasDataInTable = true;
					}
				}
			}
			// A row below the table that has values in the table columns, or that overlaps another
			// table, ends the insertion; writing into it would break the alignment of existing
			// data.
			if ( rowIndex > this.property.RowEnd ) {
				//
				// Over data-range rows has no need to be reserved if the specified area is blank.
				if ( hasDataInTable || !this.IsOutsideOfOtherTables( Reference.New( this.property.ColumnStart, this.property.ColumnEnd, rowIndex, rowIndex ) ) ) {
					// If some data in the same row exists, it will break row alignment.
					// If the row include conflicting to other tables, a dead end here.
					deadEnd = true;
					return null;
				}
				if ( !hasCell ) {
					// Insert a new row if there is no cell.
					insertRow = !this.definition.IsFixedOutside;
					return null;
				}
			}
			// A reused row is emptied and taken out of existingRows, so it is not appended a
			// second time at the end and its cells outside the table are written back through the
			// returned dictionary.
			row.RemoveAllChildren<Cell>();
			existingRows.Remove( rowIndex );
			return cells;
		}

		/// <summary>
		///  Create new Cell OpenXML element for data.
		/// </summary>
		/// <param name="columnIndex">
		///  The column index of the cell.
		/// </param>
		/// <param name="rowIndex">
		///  The row index of the cell.
		/// </param>
		/// <param name="data">
		///  The cell data, the value and the type are used.
		/// </param>
		/// <param name="styles">
		///  The dictionary to look up the column index to style index.
		/// </param>
		private Cell NewCell( uint columnIndex, uint rowIndex, CellData data, Dictionary<uint, uint> styles )
		{
			Cell cell = new Cell();
			cell.CellReference = Reference.ToString( columnIndex, rowIndex );
			switch ( data.Type ) {
				case CellDataType.Number: {
					cell.DataType = CellValues.Number;
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue( data.Value );
					break;
				}
				case CellDataType.String: {
					cell.DataType = CellValues.SharedString;
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue( this.GetSharedStringIndex( data.Value ).ToString() );
					break;
				}
				case CellDataType.Time: {
					cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue( data.Value );
					break;
				}
			}
			uint style;
			if ( styles.TryGetValue( columnIndex, out style ) ) {
				cell.StyleIndex = new UInt32Value( style );
			}
			return cell;
		}

		/// <summary>
		///  Update the reference of other table after inserting rows to worksheet.
		/// </summary>
		/// <param name="oldRange">
		///  The reference of the Table.
		/// </param>
		/// <param name="newRowEnd">
		///  The new row reference of TableEnd.
		/// </param>
		/// <param name="insertRowCount">
		///  The count of inserted rows, set zero if the inserting is not performed.
		/// </param>
		private void UpdateOtherTableReference( Reference oldRange, uint newRowEnd, uint insertRowCount )
		{
			if ( insertRowCount <= 0 ) {
				return;
			}
			foreach ( KeyValuePair<Table, Reference> x in this.otherTables ) {
				if ( x.Value == null ) {
					continue;
				}
				if ( x.Value.RowStart <= oldRange.RowEnd ) {
					continue;
				}
				// Only tables that start below the old end are moved; tables beside this one or
				// above it keep their rows.
				x.Value.RowStart += insertRowCount;
				x.Value.RowEnd += insertRowCount;
				string rstr = x.Value.ToString();
				x.Key.Reference = rstr;
				if ( x.Key.AutoFilter != null ) {
					x.Key.AutoFilter.Reference = rstr;
				}
				x.Key.Save();
			}
		}

		/// <summary>
		///  Update the references of charts after inserting rows to worksheet.
		/// </summary>
		/// <param name="oldRange">
		///  The reference of the Table.
		/// </param>
		/// <param name="newRowEnd">
		///  The new row reference of TableEnd.
		/// </param>
		/// <param name="insertRowCount">
		///  The count of inserted rows, set zero if the inserting is not performed.
		/// </param>
		private void UpdateChartReference( Reference oldRange, uint newRowEnd, uint insertRowCount )
		{
			foreach ( Chart chart in this.charts ) {
				List<Formula> toBeDeleted = null;
				foreach ( Formula f in chart.Descendants<Formula>() ) {
					FormulaReference r = FormulaReference.New( f.Text );
					if ( r == null || r.SheetName != this.sheet.Name ) {
						continue;
					}
					bool toDelete;
					this.UpdateChartReference( f, r, oldRange, newRowEnd, insertRowCount, out toDelete );
					if ( toDelete ) {
						if ( toBeDeleted == null ) {
							toBeDeleted = new List<Formula>();
						}
						toBeDeleted.Add( f );
					}
				}
				if ( toBeDeleted != null ) {
					foreach ( Formula f in toBeDeleted ) {
						OpenXmlElement ser = this.AncestorChartSeries( f );
						if ( ser != null && ser.Parent != null ) {
							ser.Remove();
						}
					}
				}
			}
		}

		/// <summary>
		///  Update the reference of chart in the calculation-limit.
		/// </summary>
		/// <param name="f">
		///  The formula element of the chart.
		/// </param>
		/// <param name="r">
		///  The formula reference object of the chart.
		/// </param>
		/// <param name="oldRange">
		///  The reference of the Table.
		/// </param>
		/// <param name="newRowEnd">
		///  The new row reference of TableEnd.
		/// </param>
		/// <param name="insertRowCount">
		///  The count of inserted rows, set zero if the inserting is not performed.
		/// </param>
		/// <param name="toDelete">
		///  The output that true means the series element including the reference should be deleted.
		/// </param>
		private void UpdateChartReference( Formula f, FormulaReference r, Reference oldRange, uint newRowEnd, uint insertRowCount, out bool toDelete )
		{
			toDelete = false;
			// References that span several columns, such as category axes, are not resized
			// vertically.
			if ( r.ColumnStart != r.ColumnEnd ) {
				// For X-axis which has some columns.
				return;
			}
			if ( newRowEnd < oldRange.RowEnd ) {
				// Values shrunk.
				if ( !r.IsInsideOf( oldRange ) ) {
					// Other references are not interested.
					return;
				}
				// A series whose start lies past the new end points only at rows that were
				// removed, so the whole series is deleted.
				if ( r.RowStart > newRowEnd ) {
					// The referenced range became blank because of shrinking the table, delete it.
					toDelete = true;
					return;
				}
				// The referece inside of the shrunk range should be updated.
				if ( r.RowStart != this.property.RowStart && r.RowStart != this.property.DataStart ) {
					// For X-axis which has some rows, or has no header, or the header is out of the table.
					return;
				}
				if ( r.RowEnd != oldRange.RowEnd ) {
					// For Y-axis which has some columns.
					return;
				}
				r.RowEnd = newRowEnd;
				f.Text = r.ToString();
				return;
			}
			//
			// Values spread.
			if ( r.IsInsideOf( oldRange ) ) {
				// References inside of the old range got larger.
				if ( r.RowStart != this.property.RowStart && r.RowStart != this.property.DataStart ) {
					// For X-axis which has some rows, or has no header, or the header is out of the table.
					return;
				}
				if ( r.RowEnd != oldRange.RowEnd ) {
					// For Y-axis which has some columns.
					return;
				}
				r.RowEnd = newRowEnd;
				f.Text = r.ToString();
				return;
			}
			//
			// Outer.
			if ( r.RowEnd <= oldRange.RowEnd ) {
				// Other references are not interested.
				return;
			}
			//
			// Others about the right side or the below side.
			r.RowEnd += insertRowCount;
			if ( r.RowStart > oldRange.RowEnd ) {
				r.RowStart += insertRowCount;
			}
			f.Text = r.ToString();
		}

		private void UpdateMergeCellReference( Reference oldRange, uint newRowEnd, uint insertRowCount )
		{
			foreach ( MergeCells element in this.wspart.Worksheet.Elements<MergeCells>() ) {
				List<MergeCell> overlappedList = null;
				foreach ( MergeCell cell in element.Elements<MergeCell>() ) {
					Reference r = Reference.New( cell.Reference );
					if ( r == null ) {
						continue;
					}
					// Merged cells below the table are shifted first and checked afterwards, so
					// the overlap test uses the new position.
					if ( r.RowStart > oldRange.RowEnd ) {
						r.RowStart += insertRowCount;
						r.RowEnd += insertRowCount;
						cell.Reference = r.ToString();
					}
					// Any merge that overlaps this table or another table is removed, because
					// merges inside a table's range would clash with the table cells.
					if ( !this.IsOutsideOfAllTables( r ) ) {
						if ( overlappedList == null ) {
							overlappedList = new List<MergeCell>();
						}
						overlappedList.Add( cell );
					}
				}
				if ( overlappedList == null ) {
					continue;
				}
				foreach ( MergeCell cell in overlappedList ) {
					cell.Remove();
				}
				element.Count = element.Count - (uint)overlappedList.Count;
			}
		}

		private void UpdateFrozenPaneReference( Reference oldRange, uint newRowEnd, uint insertRowCount )
		{
			foreach ( SheetViews element in this.wspart.Worksheet.Elements<SheetViews>() ) {
				foreach ( SheetView view in element.Elements<SheetView>() ) {
					bool changed = false;
					foreach ( Pane pane in view.Elements<Pane>() ) {
						if ( pane.State == PaneStateValues.Frozen && pane.VerticalSplit != null ) {
							uint v = (uint)pane.VerticalSplit;
							// A frozen split at or below the old table end grows with the inserted
							// rows, so the frozen area keeps the same data visible.
							if ( v >= oldRange.RowEnd ) {
								// Increase the count of rows of vertical split range.
								pane.VerticalSplit = v + insertRowCount;
								//
								// Move the start position of vertical split range if needed.
								Reference r = Reference.NewCell( pane.TopLeftCell );
								if ( r != null && r.RowEnd > oldRange.RowEnd ) {
									r.RowStart += insertRowCount;
									r.RowEnd += insertRowCount;
									pane.TopLeftCell = r.ToString();
									//
									// This flag indicates that the change about vertial split range is needed.
									changed = true;
								}
							}
						}
					}
					if ( !changed ) {
						continue;
					}
					// Selections are cleared after the pane moves, because their old references
					// may point into rows that have shifted.
					foreach ( Selection selection in view.Elements<Selection>() ) {
						selection.SequenceOfReferences = null;
						selection.ActiveCell = null;
					}
				}
			}
		}

		private void UpdateConditionalFormattingReference( Reference oldRange, uint insertRowCount )
		{
			foreach ( ConditionalFormatting fmt in this.wspart.Worksheet.Elements<ConditionalFormatting>() ) {
				if ( fmt.SequenceOfReferences != null ) {
					bool changed = false;
					List<StringValue> newRefList = new List<StringValue>();
					foreach ( StringValue sref in fmt.SequenceOfReferences.Items ) {
						bool itemChanged;
						newRefList.Add( this.NewSequenceOfReference( sref, oldRange, insertRowCount, out itemChanged ) );
						changed = changed || itemChanged;
					}
					if ( changed ) {
						fmt.SequenceOfReferences = new ListValue<StringValue>( newRefList );
					}
				}
			}
		}

		private StringValue NewSequenceOfReference( StringValue sref, Reference oldRange, uint insertRowCount, out bool changed )
		{
			changed = false;
			Reference r = Reference.New( sref );
			if ( r == null ) {
				return sref;
			}
			// Ranges below the table only shift down. Ranges within the table columns that start
			// at DataStart are resized to the current RowEnd, which also covers a table that
			// shrank.
			if ( insertRowCount > 0 && r.RowStart > oldRange.RowEnd ) {
				r.RowStart += insertRowCount;
				r.RowEnd += insertRowCount;
				changed = true;
				return r.ToString();
			}

			// Read first range references and define the sequene from the first area and the second area.
			//  (defined all cases as the columns are fixed and the row is shrinkable - growable)
			if ( r.ColumnEnd < this.property.ColumnStart ) {
				return sref;
			}
			if ( r.ColumnStart > this.property.ColumnEnd ) {
				return sref;
			}
			if ( r.RowStart != this.property.DataStart ) {
				return sref;
			}
			r.RowEnd = this.property.RowEnd;
			changed = true;
			return r.ToString();
		}

		/// <summary>
		///  Make CellData into the table data structure.
		/// </summary>
		/// <param name="cellData">
		///  The data which shold be inserted to the table.
		/// </param>
		private List<List<CellData>> MakeTableData( CellData cellData )
		{
			List<CellData> row = new List<CellData>();
			row.Add( cellData );
			return this.MakeTableData( row );
		}

		/// <summary>
		///  Make List of CellData into the table data structure.
		/// </summary>
		/// <param name="rowData">
		///  The set of the data which shold be inserted to one row of the table.
		/// </param>
		private List<List<CellData>> MakeTableData( List<CellData> rowData )
		{
			return new List<List<CellData>>() { rowData };
		}

		/// <summary>
		///  Get the Cell element which has the specified column index in the Row element.
		/// </summary>
		/// <param name="row">
		///  The Row element OpenXML.
		/// </param>
		/// <param name="columnIndex">
		///  The index of the column to get the element.
		/// </param>
		private Cell GetCell( Row row, uint columnIndex )
		{
			foreach ( Cell cell in row.Elements<Cell>() ) {
				Reference r = Reference.NewCell( cell.CellReference );
				if ( r == null ) {
					continue;
				}
				if ( r.ColumnStart != columnIndex ) {
					continue;
				}
				return cell;
			}
			return null;
		}

		/// <summary>
		///  Replace all texts in the Row element.
		/// </summary>
		/// <param name="row">
		///  The Row element OpenXML.
		/// </param>
		/// <param name="replaceMap">
		///  The format of the replacement. The key is the text to be replaced, and the value is a new text.
		/// </param>
		private void ReplaceRowText( Row row, Dictionary<string, string> replaceMap )
		{
			this.ReplaceRowText( row, delegate( string t )
				{
					string newValue;
					if ( !replaceMap.TryGetValue( t, out newValue ) ) {
						return null;
					}
					return newValue;
				}
			);
		}

		/// <summary>
		///  Replace all texts in the Row element.
		/// </summary>
		/// <param name="row">
		///  The Row element OpenXML.
		/// </param>
		/// <param name="getNewText">
		///  The search function. The argument is the old value, and the return is the new value.
		/// </param>
		private void ReplaceRowText( Row row, Func<string, string> getNewText )
		{
			foreach ( Cell cell in row.Elements<Cell>() ) {
				if ( cell.DataType != null && cell.DataType == CellValues.SharedString ) {
					Reference r = Reference.NewCell( cell.CellReference );
					if ( r != null && r.ColumnStart >= this.property.ColumnStart && r.ColumnStart <= this.property.ColumnEnd ) {
						// A header cell's value is an index into the shared string table, so the
						// text is looked up before the name is mapped.
						string oldValue = this.GetSharedString( uint.Parse( cell.CellValue.Text ) );
						if ( oldValue != null ) {
							string newValue = getNewText( oldValue );
							if ( newValue != null ) {
								cell.CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue( this.GetSharedStringIndex( newValue ).ToString() );
							}
						}
					}
				}
			}
		}

		/// <summary>
		///  Get the text in SharedStringTable specified by the index. The text is not retrieved if the table has no item.
		/// </summary>
		/// <param name="index">
		///  The key to say the item specifically.
		/// </param>
		/// <returns>
		///  The text in the table.
		/// </returns>
		private string GetSharedString( uint index )
		{
			uint i = 0;
			// Items are matched by position, so the index refers to the item's order in the table.
			foreach ( SharedStringItem item in this.sstpart.SharedStringTable.Elements<SharedStringItem>() ) {
				if ( i == index ) {
					return item.Text.Text;
				}
				i++;
			}
			return null;
		}

		/// <summary>
		///  Get the index of the value is stored in the SharedStringTable. The item is appended if there is no item
		///  has the value.
		/// </summary>
		/// <param name="value">
		///  The text which index is asked.
		/// </param>
		/// <returns>
		///  The key of the item.
		/// </returns>
		private uint GetSharedStringIndex( string value )
		{
			// The search is linear over the shared strings. A missing text is appended at index i,
			// the current count, and Count is set to i + 1.
			uint i = 0;
			foreach ( SharedStringItem item in this.sstpart.SharedStringTable.Elements<SharedStringItem>() ) {
				if ( item.Text.Text == value ) {
					return i;
				}
				i++;
			}

			// Not found, append a new item.
			this.sstpart.SharedStringTable.Append(
				new SharedStringItem(
					new DocumentFormat.OpenXml.Spreadsheet.Text( value )
				)
			);
			this.sstpart.SharedStringTable.Count = i + 1;
			return i;
		}

		/// <summary>
		///  Retrieve the descendant Series element of the Chart element.
		/// </summary>
		private List<OpenXmlElement> DescendantChartSeries( Chart chart )
		{
			return new List<OpenXmlElement>( this.Descendants( chart, "ser" ) );
		}

		private OpenXmlElement AncestorChartSeries( OpenXmlElement element )
		{
			return this.Ancestor( element, "ser" );
		}

		private OpenXmlElement Ancestor( OpenXmlElement element, string name )
		{
			foreach ( OpenXmlElement parent in element.Ancestors() ) {
				if ( parent.LocalName == name ) {
					return parent;
				}
			}
			return null;
		}

		private IEnumerable<OpenXmlElement> Descendants( OpenXmlElement element, string name )
		{
			foreach ( OpenXmlElement e in element.Descendants() ) {
				if ( e.LocalName != name ) {
					continue;
				}
				yield return e;
			}
		}

		/// <summary>
		///  Check whether the cell includes some value.
		/// </summary>
		/// <param name="cell">
		///  The Cell element in worksheet.
		/// </param>
		private bool HasValue( Cell cell )
		{
			return cell.CellValue != null && !string.IsNullOrEmpty( cell.CellValue.Text );
		}

		/// <summary>
		///  Check whether the range is outside of any table.
		/// </summary>
		/// <param name="r">
		///  The area range to check.
		/// </param>
		private bool IsOutsideOfAllTables( Reference r )
		{
			if ( !r.IsOutsideOf( this.property ) ) {
				return false;
			}
			return this.IsOutsideOfOtherTables( r );
		}

		/// <summary>
		///  Check whether the range is outside of the others than understanding target.
		/// </summary>
		/// <param name="r">
		///  The area range to check.
		/// </param>
		private bool IsOutsideOfOtherTables( Reference r )
		{
			foreach ( Reference outer in this.otherTables.Values ) {
				if ( outer == null ) {
					continue;
				}
				if ( !r.IsOutsideOf( outer ) ) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		///  Get the elements in ascdending order of the key in the director of index to OpenXmlElement.
		/// </summary>
		/// <param name="dic">
		///  The directory to be enumerated in ascdending order of the key.
		/// </param>
		private IEnumerable<T> EnumerateSorted<T>( Dictionary<uint, T> dic )
		{
			List<uint> keys = new List<uint>( dic.Keys );
			keys.Sort( delegate( uint x, uint y ) {
				return x.CompareTo( y );
			} );
			foreach ( uint key in keys ) {
				yield return dic[key];
			}
		}
	}
}
