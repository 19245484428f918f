/*
 * Renders each string as a single URL-encoded text cell in a one-column list of performance items;
 * any other column index returns an empty default cell.
 */
using System;
using ZenvoNor.Model;
using WebConsole.Serialize;

class PerformanceItemTableModel : TALTANORTableModel
{
    private TALTANORPage page;

    public PerformanceItemTableModel(TALTANORPage page, int columnCount)
        : base(columnCount)
    {
        this.page = page;
    }

    /// <summary>
    /// オブジェクトのセル変換
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="column"></param>
    /// <returns></returns>
    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = new TALTANORTableCell();
        String item = obj as String;
        switch (column)
        {
            case 0:
                // URL-encoding turns a space into "+" and other reserved characters into %XX
                // escapes, e.g. "a b" becomes "a+b".
                cell = TALTANORTableCell.CreateTextCell(System.Web.HttpUtility.UrlEncode(item));
                break;
        }
        return cell;
    }
}
