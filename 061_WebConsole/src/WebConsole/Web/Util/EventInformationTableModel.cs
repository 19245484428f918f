/*
 * Turns EventHistory records into table cells, one column at a time: event number, the occurrence
 * time converted to local time, and the message text.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    public class EventInformationTableModel : TALTANORTableModel
    {
        public EventInformationTableModel(int columnCount) : base(columnCount)
        {
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // Callers must pass EventHistory objects, because the as cast gives null for any other
            // type.
            EventHistory item = obj as EventHistory;

            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(item.EventNumber);
                    cell.SetSortValue(item.EventNumber);

                    break;

                case 1:
                    DateTime startedDate = item.OccurredDate;
                    DateTime startedDateLocal = startedDate.ToLocalTime();
                    cell = TALTANORTableCell.CreateDateTimeCell(startedDateLocal);
                    // Sorting uses the Ticks of the local time, so rows sort by time and not by
                    // the displayed date text.
                    cell.SetSortValue(startedDateLocal.Ticks);

                    break;

                case 2:
                    cell = TALTANORTableCell.CreateTextCell(item.Message);
                    cell.css = "breakword";
                    cell.SetSortValue(item.Message);
                    break;

            }

            // A column outside 0 to 2 returns the empty cell created at the top.
            return cell;
        }
    }
}
