/*
 * Builds the cells of the private VLAN list, one column at a time: primary id, secondary id, type
 * and an edit action. The page passed in supplies the localized type names through its local
 * resources. Promiscuous entries get a cannot-edit image in the action column, while other types
 * get an edit link.
 */
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Web.Security;
using log4net;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Web;

/// <summary>
/// プライベートVLANテーブルモデル
/// </summary>
internal class PrivateVlanTableModel : TALTANORTableModel
{
    private TALTANORPage page;

    public PrivateVlanTableModel(TALTANORPage page, int columnCount) : base(columnCount)
    {
        this.page = page;
    }

    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = null;
        PrivateVlan vlan = obj as PrivateVlan;
        switch (column)
        {
            case 0:
                cell = TALTANORTableCell.CreateNumberCell(vlan.PrimaryId.ToString());
                // The sort value is the number itself rather than its text.
                cell.SetSortValue(vlan.PrimaryId);
                break;
            case 1:
                cell = TALTANORTableCell.CreateNumberCell(vlan.SecondaryId.ToString());
                cell.SetSortValue(vlan.SecondaryId);
                break;
            case 2:
                if (vlan.PrivateType == PrivateVlanType.Community)
                {
                    // The type label is read from the page's local resources and cast to string.
                    cell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_Community"));
                }
                else if (vlan.PrivateType == PrivateVlanType.Isolated)
                {
                    cell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_Isolated"));
                }
                else if (vlan.PrivateType == PrivateVlanType.Promiscuous)
                {
                    cell = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_Promiscuous"));
                }
                else
                {
                    // Any type other than the three handled ones shows the unknown status text.
                    cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Status_Unknown);
                }
                // Sorts on the localized label, so the order depends on the display language.
                cell.SetSortValue(cell.text);
                break;
            case 3:
                if (vlan.PrivateType == PrivateVlanType.Promiscuous)
                {
                    cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Edit_Error, Resources.Messages.Text_Button_CannotEdit);
                }
                else
                {
                    // Calls privateVlanEditClick with the VLAN id in 32-hex-digit "N" form.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:privateVlanEditClick('" + vlan.Identifier.ToString("N") + "')", Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                }
                cell.css = "center";
                break;
        }
        // Columns outside 0 to 3 return null.
        return cell;
    }
}
