/*
 * Serves the new-firewall form according to the "action" request value. "show" returns a node path
 * for the page. "add" builds a network device from the posted IP address, account and password and
 * passes it to the device manager's CreateFireWall. For "add" and for any other action, the
 * response is the serialized empty table.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor.Model;
using System.Net;
using ASP;

public partial class Resource_Network_Action_FirewallAddAction : TALTANORPage
{

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected global_asax ApplicationInstance
    {
        get
        {
            return ((global_asax)(this.Context.ApplicationInstance));
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable data = new Hashtable();
        switch (Request["action"])
        {
            case "show":
                // The path ends in the localized "new" text and links to a no-op script.
                data.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], GetGlobalResourceObject("Messages", "Text_New") as string, "javascript:void(0);"));
                break;
            case "add":
                SaveFirewall();
                break;
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(data));
    }
    private void SaveFirewall()
    {
        Hashtable data = new Hashtable();
        INetworkDeviceManager dMgr = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        NetworkDevice device = new NetworkDevice();
        // IPAddress.Parse throws on a missing or malformed address, so in that case the manager is
        // never called.
        device.IpAddress = IPAddress.Parse(Request["ipaddress"]);
        device.Account = Request["account"];
        device.LogOnPassword = Request["password"];
        dMgr.CreateFireWall(device);
    }
}
