/*
 * Serves the AJAX requests behind the firewall profile form, where a profile is a named list of
 * packet filter rules, choosing its work from the "action" request value. "add" and "edit" return
 * a breadcrumb, a memo text and a rule table: empty for a new profile, or the stored rules of the
 * profile named by "fwProfileId". "saveProfile" and "submitProfile" rebuild the profile from
 * parallel posted arrays through GetFirewallPofile and then update or create it.
 * PacketFilterTableModel renders each rule into eight columns. VlanDefinitionListTableModel,
 * defined here as well, renders VLAN definitions into five columns with an edit link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;

using ZenvoNor;
using Resources;

public partial class Resource_Network_Action_FirewallProfileAddAction : TALTANORPage
{
    /// <summary>
    /// パケットフィルタテーブルモデル
    /// </summary>
    public class PacketFilterTableModel : TALTANORTableModel
    {
        public PacketFilterTableModel(int columnCount)
            : base(columnCount)
        {

        }

        /// <summary>
        /// Column 0 is the rule number, 1 the protocol, 2–5 the source and destination address and
        /// port, 6 the handling and 7 the edit link. Any other column gives a null cell. The
        /// protocol and handling cells show text but carry the numeric enum value in displayValue,
        /// the same integer form that GetFirewallPofile parses from "protocolvalues" and
        /// "traffichandlevalues".
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            PacketFilteringProfile filter = obj as PacketFilteringProfile;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateNumberCell(filter.Number.ToString());
                    cell.displayValue = filter.Number.ToString();
                    cell.css = "center";
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(NetworkUtility.GetProtocolType(filter.Protocol));
                    cell.displayValue = ((int)filter.Protocol).ToString();
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(filter.SourceIpAddress);
                    break;
                case 3:
                    // A port of 0 is shown as an empty cell. The destination port below is handled
                    // the same way.
                    cell = TALTANORTableCell.CreateNumberCell(filter.SourcePort == 0 ? "" : filter.SourcePort.ToString());
                    break;
                case 4:
                    cell = TALTANORTableCell.CreateTextCell(filter.DestinationIpAddress);
                    break;
                case 5:
                    cell = TALTANORTableCell.CreateNumberCell(filter.DestinationPort == 0 ? "" : filter.DestinationPort.ToString());
                    break;
                case 6:
                    cell = TALTANORTableCell.CreateTextCell(NetworkUtility.GetHandleType(filter.Handling));
                    cell.displayValue = ((int)filter.Handling).ToString();
                    break;
                case 7:
                    // The edit link passes the rule Identifier in "N" format (32 hex digits, no
                    // hyphens), the same format GetRowId uses for row ids.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:openEditPacketFilterPage('" +
                   filter.Identifier.ToString("N") + "')", Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    cell.css = "center";
                    break;
                default:
                    break;
            }
            return cell;            
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        /**** START updated according to Base Spec 5.3.36 and Base Spec 5.3.38  ********/
        Hashtable table = new Hashtable();

        // An action not listed below adds nothing, so the reply is an empty JSON table. The two
        // save actions also reply with an empty table once the manager call returns.
        switch (Request["action"])
        {
            case "add":
                table.Add("nodepath",
                TALTANORUtility.GetNodepath(
                Request["id"], (string)GetGlobalResourceObject("Messages","Text_New"),
                "javascript:void(0);"));
                table.Add("memo", (string)GetLocalResourceObject("Text_fwprofile_add"));
                table.Add("packetfiltertable", PacketFilterTableView(null));
                break;
            case "edit":
                table.Add("memo", (string)GetLocalResourceObject("Text_fwprofile_edit"));
                INetworkDeviceManager pro =
                   TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name)
                   as INetworkDeviceManager;
                Guid id = TALTANORUtility.StringToGuid(Request["fwProfileId"]);
                FirewallProfile fwp = pro.QueryFirewallProfile(id);
                table.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], fwp.Name,
                   "javascript:void(0);"));
                table.Add("firewallProfileName", fwp.Name);
                table.Add("destription", fwp.Description);
                // The null-conditional operator yields null when the profile has no rule list, and
                // PacketFilterTableView turns null into an empty table.
                table.Add("packetfiltertable", PacketFilterTableView(fwp.PacketFilteringProfiles?.ToArray()));
                break;
            case "saveProfile":
                EditFirewallProfile();
                break;
            case "submitProfile":
                AddFirewallProfile();
                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(table));     
        /**** END updated according to Base Spec 5.3.36 and Base Spec 5.3.38  ********/
    }

    /// <summary>
    /// プロファイル変更
    /// </summary>
    private void EditFirewallProfile()
    {
        INetworkDeviceManager pro =
            TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name)
            as INetworkDeviceManager;

        // Because the action is "saveProfile", GetFirewallPofile loads the stored profile by
        // "fwProfileId" and edits that instance.
        FirewallProfile fp = GetFirewallPofile();
        
        pro.UpdateFirewallProfile(fp);
    }

    /// <summary>
    /// プロファイル新規登録
    /// </summary>
    private void AddFirewallProfile()
    {
        INetworkDeviceManager pro =
           TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name)
           as INetworkDeviceManager;

        // With "submitProfile", GetFirewallPofile starts from a new FirewallProfile, so only the
        // posted rules, name and description are set on it.
        FirewallProfile fp = GetFirewallPofile();
        pro.CreateFirewallProfile(fp);
    }

    /// <summary>
    /// Returns one id per rule, in array order, so row i in SetObjects lines up with rule i.
    /// </summary>
    private static string[] GetRowId(PacketFilteringProfile[] pfp)
    {
        List<string> guidlist = new List<string>();               
        for (int i = 0; i < pfp.Length; i++)
        {
            guidlist.Add(pfp[i].Identifier.ToString("N"));
        }
        return guidlist.ToArray();
    }

    /// <summary>
    /// パケットフィルタテーブルビュー
    /// </summary>
    /// <param name="fprofiles"></param>
    /// <returns></returns>
    public static TALTANORTableView PacketFilterTableView(PacketFilteringProfile[] fprofiles)
    {
        // A null argument becomes an empty array, so the table is always built, with zero rows in
        // that case.
        if (fprofiles == null)
            fprofiles = new List<PacketFilteringProfile>().ToArray();
        PacketFilterTableModel model = new PacketFilterTableModel(8);
        if (fprofiles != null)
            model.SetObjects(fprofiles, GetRowId(fprofiles));
            
        return TALTANORUtility.CreateTALTANORTableView(model);
    }

    /// <summary>
    /// Builds the profile to save: the stored one for "saveProfile", a new one otherwise. The rule
    /// list is replaced entirely, not merged, so rules missing from the post are dropped. The name
    /// and description are always overwritten with the posted values.
    /// </summary>
    private FirewallProfile GetFirewallPofile()
    {
        FirewallProfile fp = null; 
        if ("saveProfile".Equals(Request["action"]))
        {
            INetworkDeviceManager pro =
                TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name)
                as INetworkDeviceManager;
            Guid id = TALTANORUtility.StringToGuid(Request["fwProfileId"]);
            fp = pro.QueryFirewallProfile(id);
        }
        else
        {
            fp = new FirewallProfile();
        }

        string profilename = Request["fwprofilename"];
        string profiledesc = Request["description"];
        string rownumbs = Request["rownumbers"];

        // An empty "rownumbers" clears every rule from the profile.
        if (!string.IsNullOrEmpty(rownumbs))
        {
            string[] numbers = TALTANORUtility.StringSplit(rownumbs);
            string[] protocolvalues = TALTANORUtility.StringSplit(Request["protocolvalues"]);
            string[] sourips = TALTANORUtility.StringSplit(Request["sourIps"]);
            string[] sourports = TALTANORUtility.StringSplit(Request["sourports"]);
            string[] destips = TALTANORUtility.StringSplit(Request["destIps"]);
            string[] destports = TALTANORUtility.StringSplit(Request["destports"]);
            string[] handlevalues = TALTANORUtility.StringSplit(Request["traffichandlevalues"]);

            List<PacketFilteringProfile> palist = new List<PacketFilteringProfile>();
            // Row i takes element i of each parallel array. If any array has fewer elements than
            // "rownumbers", indexing throws IndexOutOfRangeException.
            for (int i = 0; i < numbers.Length; i++)
            {
                PacketFilteringProfile pp = new PacketFilteringProfile();
                pp.Number = TALTANORUtility.ParseStringToInt(numbers[i]);
                // Enum.ToObject does not check that the integer is a defined member, so any int is
                // accepted; int.Parse throws on a non-numeric value.
                pp.Protocol = (ProtocolType)Enum.ToObject(typeof(ProtocolType), int.Parse(protocolvalues[i]));                
                pp.SourceIpAddress = sourips[i];
                pp.SourcePort = TALTANORUtility.ParseStringToInt(sourports[i]);
                pp.DestinationIpAddress = destips[i];
                pp.DestinationPort = TALTANORUtility.ParseStringToInt(destports[i]);
                pp.Handling = (TrafficHandlingType)Enum.ToObject(typeof(ProtocolType), int.Parse(handlevalues[i]));
                palist.Add(pp);
            }
            // The existing collection is cleared and refilled rather than replaced, so the profile
            // keeps the same collection instance.
            fp.PacketFilteringProfiles.Clear(); foreach (var item in palist) fp.PacketFilteringProfiles.Add(item);
        }
        else
        {
            fp.PacketFilteringProfiles.Clear();
        }
        
        fp.Name = profilename;
        fp.Description = profiledesc;

        return fp;
    }
}
/// <summary>
/// Renders VLAN definitions into five columns: switch, name, type, VLAN ID and edit link. It keeps
/// the page in order to resolve global image and message resources for the edit link. A null or
/// non-VlanDefinition object gives a null cell.
/// </summary>
internal class VlanDefinitionListTableModel : TALTANORTableModel
{
    TALTANORPage page;

    public VlanDefinitionListTableModel(TALTANORPage page, int columnCount)
        : base(columnCount)
    {
        this.page = page;
    }

    public override TALTANORTableCell ConvertToCell(object obj, int column)
    {
        if (obj != null && obj is VlanDefinition)
        {
            TALTANORTableCell cell = null;
            VlanDefinition vlan = (VlanDefinition)obj;
            switch (column)
            {
                case 0:
                    // An all-physical-switch definition is stored with no switch type (NetworkSettingAction).
                    if( vlan.SwitchType == NetworkDeviceType.Unknown)
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_AllPhysicalSwitchItem);
                        // The fixed value "AllPhysicalSwitch" tells this row apart from rows for
                        // real switches, which carry their SwitchType name.
                        cell.value = "AllPhysicalSwitch";
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(vlan.SwitchName);
                        cell.value = vlan.SwitchType.ToString();
                    }
                    // Columns 0 to 2 sort by their display text; the ID column sets no sort value.
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(vlan.Name);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(NetworkUtility.VlanTypeToString(vlan.Type));
                    // Port VLANs report Vlan as the cell value, while the text still comes from
                    // VlanTypeToString.
                    cell.value = vlan.Type.Equals(VlanType.Port) ? VlanType.Vlan.ToString()
                        : vlan.Type.ToString();
                    cell.SetSortValue(cell.text);
                    break;
                case 3:
                    if (vlan.Type == VlanType.Private)
                    {
                        // PrivateVLANの場合は、"({プライマリID},{セカンダリID})"の形式で一覧表示します。
                        string str = "({0},{1})";
                        // For example, PrimaryId 100 and SecondaryId 101 are shown as "(100,101)".
                        string strP = vlan.PrimaryId.ToString();
                        string strS = vlan.SecondaryId.ToString();
                        string resultStr = string.Format(str, strP, strS);
                        cell = TALTANORTableCell.CreateTextCell(resultStr);
                    }
                    else if (vlan.Type == VlanType.Trunk)
                    {
                        // Trunkの場合は、(なし)を表示する
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Symbol_None);
                    }
                    else if (vlan.Type == VlanType.None)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    else
                    {
                        // Any other type shows its PrimaryId, and an ID of 0 is shown as an empty
                        // cell.
                        cell = vlan.PrimaryId == 0 ? TALTANORTableCell.CreateTextCell("") :
                    TALTANORTableCell.CreateTextCell(vlan.PrimaryId.ToString());
                    }
                    break;
                case 4:
                    // The dialog receives the VLAN Identifier in "N" format.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showNetworkEditDialog('" +
                                vlan.Identifier.ToString("N")
                                + "')", (string)page.GetGlobalResourceObject("Images", "Img_Property"), (string)page.GetGlobalResourceObject("Messages", "Button_Edit"));
                    cell.css = "center";
                    break;
            }
            return cell;
        }
        return null;
    }
}
