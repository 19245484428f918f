using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;
using ZenvoNor.ReportDocument;

namespace ZenvoNor.Tests.Report
{
    // XlsxDocument (040) fills the Excel tables of a report template, named by the report
    // definition, with rows of cells; it saves the workbook when disposed.
    public class XlsxDocumentTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".xlsx");

        public void Dispose()
        {
            File.Delete(path);
        }

        // A template with one sheet holding one table, "Load" unless named otherwise (header
        // Host, Cpu and one empty data row, A1:B2).
        private void WriteTemplate(string tableName = "Load")
        {
            using (var doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                wb.AddNewPart<SharedStringTablePart>().SharedStringTable = new SharedStringTable();
                var ws = wb.AddNewPart<WorksheetPart>();
                var header = new Row { RowIndex = 1 };
                header.Append(new Cell { CellReference = "A1", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("Host")) });
                header.Append(new Cell { CellReference = "B1", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("Cpu")) });
                ws.Worksheet = new Worksheet(new SheetData(header, new Row { RowIndex = 2 }));
                var tp = ws.AddNewPart<TableDefinitionPart>();
                tp.Table = new Table(
                    new AutoFilter { Reference = "A1:B2" },
                    new TableColumns(new TableColumn { Id = 1, Name = "Host" }, new TableColumn { Id = 2, Name = "Cpu" }) { Count = 2 })
                { Id = 1, Name = tableName, DisplayName = tableName, Reference = "A1:B2" };
                ws.Worksheet.Append(new TableParts(new TablePart { Id = ws.GetIdOfPart(tp) }) { Count = 1 });
                wb.Workbook.Append(new Sheets(new Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "Sheet1" }));
                wb.Workbook.Save();
            }
        }

        private static ReportDefinition Definition(SortDefinition sort)
        {
            return new ReportDefinition
            {
                Name = "load report",
                Tables = new[] { new TableDefinition { Key = "Load", Sort = sort } },
            };
        }

        private static List<CellData> Row(string host, string cpu)
        {
            return new List<CellData> { CellData.New("Host", (object)host), CellData.New("Cpu", cpu) };
        }

        // Reads back each data row of the sheet as "host=cpu", and the table's range.
        private string[] ReadBack(out string tableRange)
        {
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                var wb = doc.WorkbookPart;
                var strings = wb.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                var ws = wb.WorksheetParts.Single();
                tableRange = ws.TableDefinitionParts.Single().Table.Reference.Value;
                return ws.Worksheet.GetFirstChild<SheetData>().Elements<Row>()
                    .Where(r => r.RowIndex.Value > 1)
                    .Select(r =>
                    {
                        var cells = r.Elements<Cell>().ToList();
                        string host = strings[int.Parse(cells[0].CellValue.Text)];
                        return host + "=" + cells[1].CellValue.Text;
                    })
                    .ToArray();
            }
        }

        [Fact]
        public void RowsWrittenToATableAreSavedAndTheTableGrowsOverThem()
        {
            WriteTemplate();
            using (var doc = new XlsxDocument(path, Definition(null)))
            {
                doc.InsertToTable("Load", new List<List<CellData>> { Row("host1", "40"), Row("host2", "75"), Row("host3", "10") });
            }

            string range;
            var rows = ReadBack(out range);
            Assert.Equal(new[] { "host1=40", "host2=75", "host3=10" }, rows);
            Assert.Equal("A1:B4", range);
        }

        [Fact]
        public void ADescendingSortOrdersTheRowsByNumberNotByText()
        {
            WriteTemplate();
            var sort = new SortDefinition { TargetColumn = "Cpu", Descending = "true" };
            using (var doc = new XlsxDocument(path, Definition(sort)))
            {
                doc.InsertToTable("Load", new List<List<CellData>> { Row("host1", "9"), Row("host2", "75"), Row("host3", "100") });
            }

            string range;
            Assert.Equal(new[] { "host3=100", "host2=75", "host1=9" }, ReadBack(out range));
        }

        [Fact]
        public void ATableDerivedFromAnotherTakesTheRowsThatMeetItsConditionComparedAsNumbers()
        {
            // "Busy" has no rows of its own: it is filled from "Load", which the template lacks.
            WriteTemplate("Busy");
            var definition = new ReportDefinition
            {
                Name = "busy hosts",
                Tables = new[]
                {
                    new TableDefinition { Key = "Load" },
                    new TableDefinition
                    {
                        Key = "Busy",
                        SourceTable = "Load",
                        Condition = new ConditionDefinition { TargetColumn = "Cpu", GreaterThan = "50" },
                    },
                },
            };
            using (var doc = new XlsxDocument(path, definition))
            {
                doc.InsertToTable("Load", new List<List<CellData>> { Row("host1", "9"), Row("host2", "75"), Row("host3", "100") });
                doc.FillRestTables();
            }

            string range;
            Assert.Equal(new[] { "host2=75", "host3=100" }, ReadBack(out range));
            Assert.Equal("A1:B3", range);
        }

        [Fact]
        public void ADefinitionWithoutTablesIsRefusedAndTheTemplateIsLeftClosed()
        {
            WriteTemplate();
            var ex = Assert.Throws<ReportDocumentException>(() => new XlsxDocument(path, new ReportDefinition { Name = "empty report" }));
            Assert.Contains("empty report", ex.Message);
            // The package was closed on failure, so the file opens again.
            using (SpreadsheetDocument.Open(path, true)) { }
        }
    }
}
