/*
 * Turns DeviceInformation objects into cells of a one-column device table, with the type as
 * display value and the name as text and tooltip.
 */
using System;
using WebConsole.Serialize;

class DeviceTableModel : TALTANORTableModel
{
    private TALTANORPage page;
    
    public DeviceTableModel(TALTANORPage page, int columnCount)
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
        DeviceInformation devs = obj as DeviceInformation;
        // Any column other than 0 returns the empty cell created above.
        switch (column)
        {
            case 0:
                cell = TALTANORTableCell.CreateTextCell(devs.Name);
                cell.title = devs.Name;
                cell.displayValue = devs.Type;
                // Only the exact, case-sensitive types "LunPerfIndicator" and "Lun" get the blue
                // style; every other type keeps the default look.
                if (devs.Type == "LunPerfIndicator" || devs.Type == "Lun")
                {
                    cell.css = "blue";
                }
                break;
        }
        return cell;
    }
}
