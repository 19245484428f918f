/*
 * Event data holding a spreadsheet Sheet element and a table key, both set once by the constructor
 * and read-only.
 */
using System;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ZenvoNor.ReportDocument
{
    public class XlsxEventArgs : EventArgs
    {
        public XlsxEventArgs(Sheet sheet, string tableKey)
        {
            this.Sheet = sheet;
            this.TableKey = tableKey;
        }

        public Sheet Sheet { get; private set; }

        public string TableKey { get; private set; }
    }
}
