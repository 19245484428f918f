/*
 * Builds the three-column scale settings table for performance items: the title, an ON/OFF
 * auto-scale combobox and a combobox of fixed scale values. For each title, ConvertToCell
 * URL-encodes it, looks for a saved ScaleSetting with that encoded name and otherwise uses
 * auto-scale on with scale 1. The encoded title also forms the combobox ids and the arguments of
 * the JavaScript handlers, which lets the page tell the rows apart.
 */
using System;
using System.Web;
using ZenvoNor.UniversalConnector;
using WebConsole.Serialize;

/// <summary>
/// TableModel
/// </summary>
class ScaleSettingTableModel : TALTANORTableModel
{
    private ScaleSetting[] scaleSetting;

    public ScaleSettingTableModel(ScaleSetting[] setting, int columnCount)
        : base(columnCount)
    {
        this.scaleSetting = setting;
    }

    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        // オブジェクトのセル変換
        TALTANORTableCell cell = new TALTANORTableCell();
        String performanceItemTitle = obj as String;
        string encodePerfTitleItem = HttpUtility.UrlEncode(performanceItemTitle);
        bool autoScale = true;
        double scale = 1;
        //性能項目にスケール設定が保存されているか
        foreach (var setting in this.scaleSetting)
        { 
            // Matching is exact against the URL-encoded title and the first matching setting wins;
            // e.g. the title "Read IOPS" is looked up as "Read+IOPS".
            if(setting.PerfInforName.Equals(encodePerfTitleItem))
            {
                autoScale = setting.AutoScale;
                scale = setting.Scale;
                break;
            }
        }

        switch (column)
        {
            //「性能項目」
            case 0:
                cell = TALTANORTableCell.CreateTextCell(performanceItemTitle);
                cell.SetSortValue(performanceItemTitle);
                cell.title = performanceItemTitle;
                break;
            //「スケール」
            case 1:
                cell = CreateScaleStatusComBoxCell(encodePerfTitleItem, autoScale);
                break;
             //「値」
            case 2:
                cell =  CreateScaleValueComBoxCell(encodePerfTitleItem, scale);
                break;
        }
        return cell;
    }

    private TALTANORTableCell CreateScaleStatusComBoxCell(string encodePerfTitleItem, bool autoScale)
    {
        var cell = new TALTANORTableCell();
        //オン,オフコンボボックス
        var menu = new TALTANORMenu();
        menu.id = "scalestatuscombobox" + encodePerfTitleItem;
        var menuOn = new TALTANORMenuItem();
        menuOn.name = "ON";
        menuOn.id = menu.id + "ON";
        menuOn.action = "javascript:onChangeScaleStatusComboBox('" + encodePerfTitleItem + "','ON')";
        // Exactly one of ON and OFF is selected, following autoScale.
        menuOn.selected = autoScale ? true : false;
        menu.Add(menuOn);
        TALTANORMenuItem menuOff = new TALTANORMenuItem();
        menuOff.name = "OFF";
        menuOff.id = menu.id + "OFF";
        menuOff.action = "javascript:onChangeScaleStatusComboBox('" + encodePerfTitleItem + "','OFF')";
        menuOff.selected = autoScale ? false : true;
        menu.Add(menuOff);
        cell.menu = menu;
        cell.type = "combobox";
        return cell;
    }

    private TALTANORTableCell CreateScaleValueComBoxCell(string encodePerfTitleItem, double scale)
    {
        var items = MakeScaleItems(); 
        var cell = new TALTANORTableCell();
        //３桁ずつのスケールコンボボックス
        var menu = new TALTANORMenu();
        menu.id = "scalevaluecombobox" + encodePerfTitleItem;
        for (int i = 0; i < items.Length; i++)
        {
            TALTANORMenuItem menuItem = new TALTANORMenuItem();
            menuItem.name = items[i].ToString();
            menuItem.id = menu.id + i;
            // The handler receives the index into the scale list rather than the value, e.g. index
            // 10 for scale 1.
            menuItem.action = "javascript:onChangeScaleValueComboBox('" + encodePerfTitleItem + "','" + i + "')";
            // An item is selected when the saved scale equals its value after the ToString and
            // Parse round trip; a saved scale outside the list, such as 5, leaves no item
            // selected.
            menuItem.selected = scale == Double.Parse(menuItem.name) ? true : false;
            menu.Add(menuItem);
        }
        cell.menu = menu;
        cell.type = "combobox";
        return cell;
    }

    //スケール値候補
    private double[] MakeScaleItems()
    {
        // Twenty-one powers of ten from 1e-10 to 1e10, with 1 at index 10; this order fixes the
        // indices sent to the page.
        var scaleItems = new double[] 
        {                
        0.0000000001,0.000000001,0.00000001,0.0000001,0.000001,0.00001,0.0001,
        0.001,0.01,0.1,1,10,100,1000,10000, 100000, 1000000,10000000, 100000000, 1000000000,10000000000
       };
        return scaleItems;
    }
}
