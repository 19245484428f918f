/*
 * Serves the group VLAN/network tab: it attaches network settings to a server group for a list of
 * NIC numbers, or detaches settings that the client encodes as row strings. Page_Load resolves the
 * group first and does nothing unless the group exists and an action is given. After either change
 * it returns the rebuilt network setting list as JSON. The add and delete helpers each parse a
 * different request format built by the client.
 */
using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using System.Web.UI;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using System.Collections;
using WebConsole.Business;
using log4net;
using System.Collections.Generic;


public partial class Operating_Action_GroupPropertyTabForm_VLANSettingAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupPropertyTabForm_VLANSettingAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        string groupId = Request["id"];
        ServerGroup serverGroup = null;
        Guid serverGid = TALTANORUtility.StringToGuid(groupId);
        if (!Guid.Empty.Equals(serverGid))
        {
            IGroupManager groupMag = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            serverGroup = groupMag.QueryGroupById(serverGid);
        }

        // A bad id, an unknown group or a missing action writes nothing, and an unrecognised
        // action returns before the list is built.
        if (serverGroup != null && !string.IsNullOrEmpty(action))
        {
            switch (action)
            {
                //add Vlan group
                case "addvlantogroup":
                    this.addVlanGroupToGroup(serverGroup);
                    break;
                //delete vlan group
                case "deletevlansubmit":
                    this.deleteVlanGroupFromGroup(serverGroup);
                    break;
                default:
                    return;
            }
            Hashtable table = new Hashtable();
            table.Add("VlanListTable", WebConsole.Web.Util.NetworkUtility.InitNetworkSettingListTable(serverGroup.Identifier));
            Response.Write(JsonSerializer.GetInstance().ToJson(table));
        }
    }

    private void addVlanGroupToGroup(ServerGroup serverG)
    {
        WebConsole.Business.IGroupManager gMag = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // "NICNumber" is a comma-separated list of integers, for example "0,2" giving {0, 2}; a
        // non-integer entry makes int.Parse throw.
        int[] NICs = new int[0];
        if (!string.IsNullOrEmpty(Request["NICNumber"]))
        {
            string[] temp = Request["NICNumber"].Split(',');
            NICs = new int[temp.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                NICs[i] = int.Parse(temp[i]);
            }
        }

        bool vlanTag = true;
        // Any non-empty "vlantag" value enables tagging.
        if (string.IsNullOrEmpty(Request["vlantag"]))
        {
            vlanTag = false;
        }

        // One setting is created per NIC, so the array length follows the NIC count.
        NetworkSetting[] vlanGroupSettings = new NetworkSetting[NICs.Length];

        string addType = Request["addType"];

        //if addtype is from network popup window.
        if ("network".Equals(addType))
        {
            Network network = new Network(); 
            network.Identifier = TALTANORUtility.StringToGuid(Request["networklistcombox"]);

            for (int i = 0; i < NICs.Length; i++)
            {
                vlanGroupSettings[i] = new NetworkSetting();
                vlanGroupSettings[i].NicNumber = NICs[i];
                vlanGroupSettings[i].TagType = vlanTag;
                vlanGroupSettings[i].Network = network;
            }
        }

        if ("vlan".Equals(addType))
        {
            for (int i = 0; i < NICs.Length; i++)
            {
                // Both combo values are '/'-separated, and segments 1 and 2 are read, so each
                // needs at least three segments. Switch segment 1 is the switch name and segment 2
                // the device type; VLAN segment 1 is the numeric VLAN id and segment 2 the name.
                // For example, "x/10/Sales" gives PrimaryId 10 and Name "Sales".
                string[] serverSwitchtText = TALTANORUtility.StringSplit(Request["switchlistcombox"], '/');
                string[] vlanidtext = TALTANORUtility.StringSplit(Request["vlanlistcombox"], '/');
                vlanGroupSettings[i] = new NetworkSetting();
                vlanGroupSettings[i].Network = new Network();
                vlanGroupSettings[i].NicNumber = NICs[i];
                vlanGroupSettings[i].Network.Name = vlanidtext[2];
                vlanGroupSettings[i].TagType = vlanTag;
                VlanDefinition definition = new VlanDefinition();
                definition.Name = vlanidtext[2];
                definition.Type = VlanType.Port;
                definition.PrimaryId = TALTANORUtility.ParseStringToInt(vlanidtext[1]);
                definition.SwitchName = serverSwitchtText[1];
                definition.SwitchType = (NetworkDeviceType)TALTANORUtility.ConvertStringToEnum(typeof(NetworkDeviceType), serverSwitchtText[2]);
                // The collection is cleared first so that each NIC setting carries exactly this
                // one port VLAN definition.
                vlanGroupSettings[i].VlanDefinitions.Clear(); vlanGroupSettings[i].VlanDefinitions.Add(definition);
            }
        }
        gMag.ConnectNetworkSettingToGroup(serverG.Identifier, vlanGroupSettings);
    }

    private void deleteVlanGroupFromGroup(ServerGroup serverG)
    {
        WebConsole.Business.IGroupManager gMag = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // With no "rowsid" value, nothing is disconnected, but the list is still returned.
        if (Request["rowsid"] != null)
        {
            gMag.DisconnectNetworkSettingFromGroup(serverG.Identifier, GetNetworkIds(Request["rowsid"]));
        }
    }

    private NetworkSetting[] GetNetworkIds(string networkIds)
    {
        List<NetworkSetting> settings = new List<NetworkSetting>();
        // Each row has the form "ids/nics/tag", where the id and NIC lists are '|'-separated and
        // paired by position. For example, "a|b/0|1/true" yields two settings, a on NIC 0 and b on
        // NIC 1, both tagged.
        string[] splittedrows = TALTANORUtility.StringSplit(networkIds);
        foreach (string row in splittedrows)
        {
            string[] split = TALTANORUtility.StringSplit(row, '/');
            string[] nicNumbers = TALTANORUtility.StringSplit(split[1], '|');
            string[] networkIdentifier = TALTANORUtility.StringSplit(split[0], '|');
            for (int j = 0; j < networkIdentifier.Length; j++)
            {
                NetworkSetting setting = new NetworkSetting();
                setting.Network = new Network();
                setting.Network.Identifier = TALTANORUtility.StringToGuid(networkIdentifier[j]);
                // When there are fewer NIC numbers than ids, the extra settings keep the
                // NetworkSetting default NIC number.
                if (j < nicNumbers.Length)
                {
                    setting.NicNumber = int.Parse(nicNumbers[j]);
                }
                
                // The tag value applies to the whole row and must parse as a bool; for example,
                // "True" or "false" are accepted and any other text throws.
                setting.TagType = bool.Parse(split[2]);
                settings.Add(setting);
            }
        }
        return settings.ToArray();
    }
}
