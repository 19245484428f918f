/*
 * Table models that turn network objects into cells or rows for the console's detail tables. The
 * port and VLAN models override ConvertToCell and switch on the column index, so a column outside
 * the handled cases returns null. The base info model builds label/value rows for a NetworkDevice.
 * It chooses a datacenter row for distributed virtual switches and an IP address row for other
 * device types, then appends numbered policy rows. Clickable cells carry javascript: URLs that
 * call client functions with ids in the 32-hex-digit "N" form.
 */
using System;
using System.Collections.Generic;
using System.Net;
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
/// 汎用スイッチのポート一覧テーブルモデル
/// </summary>
internal class PortOfGeneralSwitchTableModel : TALTANORTableModel
{
    /// <summary>
    /// Kept raw and JavaScript-encoded each time it is placed into a link.
    /// </summary>
    private string parentId;

    public PortOfGeneralSwitchTableModel(int columnCount, string parentId) : base(columnCount)
    {
        this.parentId = parentId;
    }

    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = null;
        // The as-cast yields null for any object that is not a PortDetail.
        ZenvoNor.UniversalConnector.PortDetail detail = obj as ZenvoNor.UniversalConnector.PortDetail;
        switch (column)
        {
            case 0:
                string portId = detail.DevicePort.Identifier.ToString("N");
                string encodedParentId = HttpUtility.JavaScriptStringEncode(parentId);
                // The same action, port id and parent id are passed twice, once as parameters and
                // once as actionParameters. The GUID in "N" form holds only hex digits, so only
                // parentId is encoded.
                string link = "javascript:openSettingView('Resource/Network/PortDetail.aspx','Resource/Network/Action/PortDetailAction.aspx',{parameters:{action : 'show',id :'" + portId + "',parentId:'" + encodedParentId + "'},actionParameters:{action : 'show',id :'" + portId + "',parentId:'" + encodedParentId + "'}})";
                cell = TALTANORTableCell.CreateLinkCell(detail.DevicePort.Name, link);
                break;
            case 1:
                // Three cases. A managed machine with a NIC part gives a container holding a
                // machine link plus " - NIC <location>" text. A managed machine without a part
                // gives the link alone. An absent machine, or one whose status is not Managed,
                // gives empty text.
                if (detail.Machine != null && detail.Machine.ManagedStatus == ManagedStatus.Managed && detail.Parts != null)
                {
                    cell = new TALTANORTableCell();
                    // A "container" cell holds child cells, which lets the link and the plain text
                    // sit together in one column.
                    cell.type = "container";
                    string machineLink = "javascript:openDetailView('" + detail.Machine.Identifier.ToString("N") + "',null,true);";
                    TALTANORTableCell machineCell = TALTANORTableCell.CreateLinkCell(detail.Machine.Name, machineLink);
                    TALTANORTableCell nicCell = TALTANORTableCell.CreateTextCell(" - NIC " + detail.Parts.Location);
                    cell.cells = new TALTANORTableCell[] { machineCell, nicCell };
                }
                else if (detail.Machine != null && detail.Machine.ManagedStatus == ManagedStatus.Managed && detail.Parts == null)
                {
                    string machineLink = "javascript:openDetailView('" + detail.Machine.Identifier.ToString("N") + "',null,true);";
                    cell = TALTANORTableCell.CreateLinkCell(detail.Machine.Name, machineLink);
                }
                else
                {
                    cell = TALTANORTableCell.CreateTextCell("");
                }
                break;
            case 2:
                string tagImage = Resources.Images.Img_Tag_True;
                // Shows the tag image only when TagType is true, otherwise empty text.
                cell = detail.DevicePort.TagType ? TALTANORTableCell.CreateImageCell(tagImage, "") : TALTANORTableCell.CreateTextCell("");
                break;
            case 3:
                // Columns 3 and 4 always render as empty text.
                cell = TALTANORTableCell.CreateTextCell("");
                break;
            case 4:
                cell = TALTANORTableCell.CreateTextCell("");
                break;
        }
        return cell;
    }
}

/// <summary>
/// ネットワーク機器の基本情報テーブルモデル
/// </summary>
internal class BaseInfoTableModel : TALTANORObjectTableModel
{
    private TALTANORPage page;
    private PolicyCollection policy = new PolicyCollection();

    public BaseInfoTableModel(TALTANORPage page, PolicyCollection policy)
    {
        this.page = page;
        this.policy = policy;
    }

    public override TALTANORTableRow[] ConvertToRows(object obj)
    {
        // The object is used as a NetworkDevice without a type check.
        NetworkDevice device = obj as NetworkDevice;
        List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

        // Each CreatTextRow call pairs a resource label with a plain text value.
        TALTANORTableRow row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Name, device.Name);
        rows.Add(row);
        row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Type, NetworkUtility.GetStringNetworkDeviceType(device.Type));
        rows.Add(row);

        // A distributed virtual switch shows a datacenter row instead of an IP address row. Its
        // value comes from the "DataCenter" extended parameter, or is empty text when that key or
        // the dictionary is absent.
        if (device.Type == NetworkDeviceType.DistributedVirtualSwitch)
        {
            if (device.ExtendedParameters != null && device.ExtendedParameters.ContainsKey("DataCenter"))
            {
                row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Datacenter, device.ExtendedParameters["DataCenter"]);
            }
            else
            {
                row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Datacenter, "");
            }
        }
        else if (device.IpAddress != null && !IPAddress.None.Equals(device.IpAddress))
        {
            row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IPAddress, device.IpAddress.ToString());
        }
        else
        {
            row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_IPAddress, Resources.Messages.Symbol_None);
        }
        rows.Add(row);

        row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_ProductName, device.ModelName);
        rows.Add(row);

        List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
        // Built from cells instead of CreatTextRow because the value is a status cell rather than
        // plain text.
        cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus));
        cells.Add(TALTANORUtility.CreateResourceManageStatusCell(device.ManagedSubStatus, device.ManagedStatus));
        rows.Add(TALTANORUtility.CreateTALTANORTableRow(cells));

        cells = new List<TALTANORTableCell>();
        cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_SummaryStatus));
        cells.Add(TALTANORUtility.CreateSummaryStatusCell(device.SummaryStatus));
        rows.Add(TALTANORUtility.CreateTALTANORTableRow(cells));

        cells.Add(TALTANORTableCell.CreateTextCell(Resources.Messages.Text_HardwareStatus));
        cells.Add(TALTANORUtility.CreateHardwareStatusCell(device.HardwareStatus));
        rows.Add(TALTANORUtility.CreateTALTANORTableRow(cells));

        row = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Description, device.Description);
        rows.Add(row);

        // Appends one row per policy, numbered from "#1" upward, after the fixed rows.
        if (policy != null && policy.Count > 0)
        {
            List<TALTANORTableRow> policyRows = new List<TALTANORTableRow>();
            for (int i = 0; i < policy.Count; i++)
            {
                TALTANORTableRow policyRow = new TALTANORTableRow(1);
                TALTANORTableCell policyNameCell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_PolicyName + "#" + (i + 1));
                TALTANORTableCell policySettingNameCell = TALTANORTableCell.CreateTextCell(policy[i].Name);
                policyRow.cells = new TALTANORTableCell[] { policyNameCell, policySettingNameCell };
                policyRows.Add(policyRow);
            }
            rows.AddRange(policyRows);
        }

        return rows.ToArray();
    }
}

/// <summary>
/// VLANテーブルモデル
/// </summary>
internal class VlanTableModel : TALTANORTableModel
{
    public VlanTableModel(int columnCount) : base(columnCount)
    {
    }

    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        TALTANORTableCell cell = null;
        DeviceVlan vlan = obj as DeviceVlan;
        switch (column)
        {
            case 0:
                // The name serves both as the displayed text and as the sort value.
                cell = TALTANORTableCell.CreateTextCell(vlan.Name);
                cell.SetSortValue(vlan.Name);
                break;
            case 1:
                cell = TALTANORTableCell.CreateTextCell(NetworkUtility.NetworkTypeToString(vlan.PortGroupType));
                // Sorts by the displayed text, so order follows the converted type string and not
                // the enum value.
                cell.SetSortValue(cell.text);
                break;
            case 2:
                cell = TALTANORTableCell.CreateTextCell(NetworkUtility.VlanTypeToString(vlan.Type));
                cell.SetSortValue(cell.text);
                break;
            case 3:
                cell = NetworkUtility.CreateVlanIdCell(vlan);
                break;
            case 4:
                // Trunk VLANs show a cannot-edit image. Every other type gets an edit link that
                // calls vlanEditClick with the VLAN id in "N" form.
                if (vlan.Type != VlanType.Trunk)
                {
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:vlanEditClick('" + vlan.Identifier.ToString("N") + "')", Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                }
                else
                {
                    cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_Edit_Error, Resources.Messages.Text_Button_CannotEdit);
                }
                cell.css = "center";
                break;
        }
        // Columns outside 0 to 4 return null.
        return cell;
    }
}
