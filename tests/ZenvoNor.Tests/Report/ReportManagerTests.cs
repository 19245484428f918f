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
    // machine, from the definitions and templates that ship in 040's conf/reportdocument (found
    // under the registry's ConfPath, the service's build output, as setup.sh writes it), read from
    // the CMDB (Cmdb.Default, the SQL Server stand-in) and written to a copy of the template.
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

        [Fact]
        public void AReportOfAPhysicalMachineIsWrittenFromTheShippedDefinitionAndReadsBackItsRow()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string output = Path.Combine(dir, "pm-report.xlsx");

            var machine = new M.Machine();
            machine.Identifier = Guid.NewGuid();
            machine.Name = "pm-" + machine.Identifier.ToString("N").Substring(0, 8);
            machine.Type = MachineType.Unitary;
            machine.PowerStatus = PowerStatus.On;

            // No definition named: the one for the target's kind (PM) is chosen.
            var messages = new ReportManager().CreateReportFile(machine, null, output, DateTime.UtcNow.AddDays(-1), TimeSpan.FromDays(1), TimeSpan.FromHours(1));

            Assert.Contains(messages, m => m.Contains(output));
            using (var doc = SpreadsheetDocument.Open(output, false))
            {
                var wb = doc.WorkbookPart;
                var strings = wb.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                var sheet = wb.WorksheetParts.Single(w => w.TableDefinitionParts.Any(t => t.Table.Name == "PMList"));
                var rows = sheet.Worksheet.GetFirstChild<SheetData>().Elements<Row>().ToList();
                // The row's texts by their column's header, matched by column letter (a row leaves
                // out the cells of columns it has no value for).
                Func<Cell, string> column = c => c.CellReference.Value.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
                var header = rows[0].Elements<Cell>().ToDictionary(column, c => strings[int.Parse(c.CellValue.Text)]);
                var cells = Assert.Single(rows.Skip(1)).Elements<Cell>().Where(c => c.DataType != null && c.DataType.Value == CellValues.SharedString)
                    .ToDictionary(c => header[column(c)], c => strings[int.Parse(c.CellValue.Text)]);
                Assert.Equal(machine.Name, cells["MachineName"]);
                Assert.Equal(PowerStatus.On.ToString(), cells["PowerStatus"]);
            }
        }

        [Fact]
        public void ADefinitionForAnotherKindOfTargetIsRefusedAndLeavesNoReport()
        {
            string output = Path.Combine(dir, "pm-report.xlsx");
            var machine = new M.Machine { Identifier = Guid.NewGuid(), Name = "pm-x", Type = MachineType.Unitary };

            // The shipped definition "vmserver" is for a virtual machine server, not a PM.
            var ex = Assert.Throws<ReportDocumentException>(() =>
                new ReportManager().CreateReportFile(machine, "vmserver", output, DateTime.UtcNow.AddDays(-1), TimeSpan.FromDays(1), TimeSpan.FromHours(1)));

            Assert.Contains("vmserver.xml", ex.Message);
            Assert.False(File.Exists(output));
        }
    }
}
