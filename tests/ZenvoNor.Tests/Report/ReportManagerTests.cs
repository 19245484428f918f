using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;
using ZenvoNor.ReportDocument;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Report
{
    // ReportManager (040) as the connector's CreateReport calls it: a report of one physical
    // machine, from a definition file naming its template, read from the CMDB (Cmdb.Default, the
    // SQL Server stand-in) and written to a copy of the template.
    public class ReportManagerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N"));

        public ReportManagerTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // A template with one sheet holding the machine list table (header MachineName, PowerStatus
        // and one empty data row).
        private string WriteTemplate()
        {
            string path = Path.Combine(dir, "template.xlsx");
            using (var doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new Workbook();
                wb.AddNewPart<SharedStringTablePart>().SharedStringTable = new SharedStringTable();
                var ws = wb.AddNewPart<WorksheetPart>();
                var header = new Row { RowIndex = 1 };
                header.Append(new Cell { CellReference = "A1", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("MachineName")) });
                header.Append(new Cell { CellReference = "B1", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("PowerStatus")) });
                ws.Worksheet = new Worksheet(new SheetData(header, new Row { RowIndex = 2 }));
                var tp = ws.AddNewPart<TableDefinitionPart>();
                tp.Table = new Table(
                    new AutoFilter { Reference = "A1:B2" },
                    new TableColumns(new TableColumn { Id = 1, Name = "MachineName" }, new TableColumn { Id = 2, Name = "PowerStatus" }) { Count = 2 })
                { Id = 1, Name = "PMList", DisplayName = "PMList", Reference = "A1:B2" };
                ws.Worksheet.Append(new TableParts(new TablePart { Id = ws.GetIdOfPart(tp) }) { Count = 1 });
                wb.Workbook.Append(new Sheets(new Sheet { Id = wb.GetIdOfPart(ws), SheetId = 1, Name = "Machines" }));
                wb.Workbook.Save();
            }
            return path;
        }

        [Fact]
        public void AReportOfAPhysicalMachineIsWrittenFromItsDefinitionAndReadsBackItsRow()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string template = WriteTemplate();
            string definition = Path.Combine(dir, "pm.xml");
            File.WriteAllText(definition,
                "<report id=\"pm\" type=\"PM\" culture=\"en\" template=\"" + template + "\">" +
                "<tables><table key=\"PMList\" /></tables></report>");
            string output = Path.Combine(dir, "pm-report.xlsx");

            var machine = new M.Machine();
            machine.Identifier = Guid.NewGuid();
            machine.Name = "pm-" + machine.Identifier.ToString("N").Substring(0, 8);
            machine.Type = MachineType.Unitary;
            machine.PowerStatus = PowerStatus.On;

            var messages = new ReportManager().CreateReportFile(machine, definition, output, DateTime.UtcNow.AddDays(-1), TimeSpan.FromDays(1), TimeSpan.FromHours(1));

            Assert.Contains(messages, m => m.Contains(output));
            using (var doc = SpreadsheetDocument.Open(output, false))
            {
                var wb = doc.WorkbookPart;
                var strings = wb.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                var rows = wb.WorksheetParts.Single().Worksheet.GetFirstChild<SheetData>().Elements<Row>().Where(r => r.RowIndex.Value > 1).ToList();
                var cells = Assert.Single(rows).Elements<Cell>().ToList();
                Assert.Equal(machine.Name, strings[int.Parse(cells[0].CellValue.Text)]);
                Assert.Equal(PowerStatus.On.ToString(), strings[int.Parse(cells[1].CellValue.Text)]);
            }
        }

        [Fact]
        public void ADefinitionForAnotherKindOfTargetIsRefusedAndLeavesNoReport()
        {
            string template = WriteTemplate();
            string definition = Path.Combine(dir, "vmserver.xml");
            File.WriteAllText(definition,
                "<report id=\"vms\" type=\"VMServer\" culture=\"en\" template=\"" + template + "\">" +
                "<tables><table key=\"PMList\" /></tables></report>");
            string output = Path.Combine(dir, "pm-report.xlsx");
            var machine = new M.Machine { Identifier = Guid.NewGuid(), Name = "pm-x", Type = MachineType.Unitary };

            var ex = Assert.Throws<ReportDocumentException>(() =>
                new ReportManager().CreateReportFile(machine, definition, output, DateTime.UtcNow.AddDays(-1), TimeSpan.FromDays(1), TimeSpan.FromHours(1)));

            Assert.Contains(definition, ex.Message);
            Assert.False(File.Exists(output));
        }
    }
}
