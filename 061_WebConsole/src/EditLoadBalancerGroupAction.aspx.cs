/*
 * Serves the AJAX requests behind the load balancer group form of one network device, choosing its
 * work from the "action" request value. "addloadbalancergroup" with no "id" builds a new group
 * from the posted fields and creates it. "add" returns default values for an empty form.
 * "editloadbalancergroup" loads the group named by "id", overwrites it from the form and saves it.
 * Any other action returns the stored group as a JSON table. The device named by "lbid" decides
 * which session types the form's menu offers, and create and update share ChangedLoadBalancerGroup
 * to copy the form onto the model.
 */
using System;
using System.Collections;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Net;
using ZenvoNor;
using WebConsole.Business;
using WebConsole.Serialize;
using ZenvoNor.Model;
using Resources;
using WebConsole.Web.Util;

public partial class Resource_Network_Action_EditLoadBalancerGroupAction : TALTANORPage
{
    private static log4net.ILog logger =
        log4net.LogManager.GetLogger(
            typeof(Resource_Network_Action_EditLoadBalancerGroupAction).Name);

    /// <summary>
    /// Default session persistence time, sent to a new form and stored when a RangeIp session is
    /// posted without a fixed time.
    /// </summary>
    private static int defaultPersistentTime = 300;

    protected void Page_Load(object sender, EventArgs e)
    {
        /**** START updated according to Base Spec 5.4.15 and 5.4.16  ********/
        
        if ("addloadbalancergroup".Equals(Request["action"]) &&
            string.IsNullOrEmpty(Request["id"]))
        {
            // This path is taken only when no "id" is posted. It writes nothing to the response;
            // with an "id" present, the request falls through to the query below.
            CreateLoadBalancerGroup();
            return;
        }

        // Holds the key/value pairs that are serialized to JSON as the reply; null model values
        // are mapped to "" before they are added.
        Hashtable table = new Hashtable();
        string functiontype = "";

        if ("add".Equals(Request["action"]))
        {
            // "add" queries no group. The reply carries only the breadcrumb, the default
            // persistence time, the device type and the session menu.
            table.Add("nodepath",
            TALTANORUtility.GetNodepath(
            Request["lbid"], Resources.Messages.Text_New,
            "javascript:void(0);"));
            
            table.Add("persistenttime", defaultPersistentTime);
            functiontype = GetNetworkDeviceFunctionType();
            table.Add("functiontype", functiontype);            
            // A null session type can never equal Unknown, so the full menu for the device type is
            // built.
            table.Add("sessioncombobox", CreateSessionCombobox(functiontype, null));

            Response.Write(JsonSerializer.GetInstance().ToJson(table));
            return;
        }

        LoadBalancerGroup lbg = null;
        // Every remaining action works on the stored group named by "id". The same queried
        // instance is either updated in place or read into the table.
        Guid lbgid = TALTANORUtility.StringToGuid(Request["id"]);

        INetworkDeviceManager pro =
                         TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name)
                         as INetworkDeviceManager;

        lbg = pro.QueryLoadBalancerGroup(lbgid);

        if ("editloadbalancergroup".Equals(Request["action"]))
        {
            // Updating the queried object means that posted fields left empty, such as "netmask"
            // or "ipfrom", keep their stored values instead of being cleared.
            UpdateLoadBalancerGroup(lbg);
            return;
        }

        table.Add("lbgroupid", lbg.Identifier);
        table.Add("lbgroupname",    (lbg.Name == null ? "" : lbg.Name) );
        table.Add("lbgroupdescription",
            (lbg.Description == null ? "" : lbg.Description));        
        
        table.Add("virtuallbgipaddress", (lbg.VirtualIpAddress == null ? 
            "" : lbg.VirtualIpAddress.ToString()));
        table.Add("virtuallbgport",(lbg.VirtualPort) );        
        table.Add("lbgloadbalancetype", (lbg.LoadBalanceType) );
        // The forward type is converted with ConvertEnumTypeToString rather than ToString, unlike
        // the session type below.
        table.Add("fordwordtype",
            TALTANORUtility.ConvertEnumTypeToString(lbg.ForwardType));

        functiontype = GetNetworkDeviceFunctionType();
        table.Add("functiontype", functiontype);
        // When the stored session type is Unknown, the menu contains only the Unknown item, so
        // that value cannot be changed from the form.
        table.Add("sessioncombobox", CreateSessionCombobox(functiontype, lbg.SessionType.ToString()));
        
        table.Add("sessiontype", lbg.SessionType.ToString());        

        table.Add("persistenttime", (lbg.PersistentTime) );
        table.Add("lgbcookie", (lbg.Cookie == null ? "" : lbg.Cookie) );
        
        table.Add("lbgprotocol", (lbg.VirtualProtocol) );
        table.Add("lbgnetworkaddress",
            (lbg.Segment == null ? "" : lbg.Segment.ToString()));
        table.Add("lbgsubnetmask", (lbg.NetMask == null ? "" : lbg.NetMask.ToString()));
        table.Add("lbgportnumber",(lbg.DefaultRealServerPort));
        /**** END updated according to Base Spec 5.4.15 and 5.4.16  ********/
        table.Add("lbgcapacity", (lbg.DefaultRealServerCapacity) );
        table.Add("cpuloadcapacity", (lbg.CpuLoadCapacity));
        table.Add("rangenetmask", (lbg.RangeNetMask == null ? "" : lbg.RangeNetMask.ToString()));

        table.Add("cookiepersistenttime", (lbg.CookiePersistentTime));
        table.Add("maxconnectioncount", (lbg.MaxConnectionCount));
        table.Add("clientipaddressfrom",
            (lbg.ClientIpAddressFrom == null ? "" : lbg.ClientIpAddressFrom.ToString()));
        table.Add("clientipaddressto",
            (lbg.ClientIpAddressTo == null ? "" : lbg.ClientIpAddressTo.ToString()));
        table.Add("clienturl", (lbg.ClientUrl));
        table.Add("clienttype", (lbg.ClientContentType));

        if ("edit".Equals(Request["action"]))
        {
            // Only "edit" adds the breadcrumb. Other read actions return the group fields without
            // a node path.
            table.Add("nodepath",
                TALTANORUtility.GetNodepath(
                Request["lbid"],
                lbg.Name == null ? "" : lbg.Name,
                "javascript:void(0);"));
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(table));
    }

    /// <summary>
    /// Looks up the device given by "lbid" and maps its FunctionType flags to the key that
    /// CreateSessionCombobox switches on. The flags are tested in a fixed order
    /// (LinuxVirtualServer, then InterSecVmlb, then LoadBalance), so a device with several flags
    /// gets the first match. Only the first device returned is looked at. The result is "" when no
    /// device is found or no flag matches.
    /// </summary>
    private string GetNetworkDeviceFunctionType()
    {
        INetworkDeviceManager pro =
            TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name)
            as INetworkDeviceManager;

        NetworkDeviceCollection ndlist
            = pro.QueryNetworkDevice(new Guid[] { TALTANORUtility.StringToGuid(Request["lbid"]) });

        string str = "";

        if (ndlist != null && ndlist.Count != 0)
        {
            // The bitwise AND lets a device whose FunctionType combines several flags still match
            // each one.
            if ((ndlist[0].FunctionType & FunctionType.LinuxVirtualServer) == FunctionType.LinuxVirtualServer)
            {
                str = "linuxVirtualServer";
            }
            else if ((ndlist[0].FunctionType & FunctionType.InterSecVmlb) == FunctionType.InterSecVmlb)
            {
                // A null OsVersion skips the parse and falls to "InterSecVmlb". For example, "3.1"
                // gives "newerInterSecVmlb" and "2.9" gives "InterSecVmlb".
                if (ndlist[0].OsVersion != null && IsNewerOsVersion(ndlist[0].OsVersion))
                {
                    //OSバージョンが3以上の場合の表示
                    str = "newerInterSecVmlb";
                }
                else
                {
                    str = "InterSecVmlb";
                }
            }
            else if ((ndlist[0].FunctionType & FunctionType.LoadBalance) == FunctionType.LoadBalance)
            {
                str = "LoadBalancer";
            }
        }     
        
        return str;
    }

    /// <summary>
    /// Builds the session type menu. Its id "sessiontypecombobox" is the same key
    /// ChangedLoadBalancerGroup reads back. Each item's action and name are the SessionType enum
    /// name, so the posted value goes straight into Enum.Parse. "LoadBalancer" offers NoSetting,
    /// Cookie, Ssl and Sticky. Both InterSecVmlb keys offer NoSetting, SingleIp, RangeIp, Cookie,
    /// Url and ClientType. Any other key, including "linuxVirtualServer" and "", offers NoSetting,
    /// SingleIp and RangeIp.
    /// </summary>
    private TALTANORMenu CreateSessionCombobox(string type, string sessiontype)
    {
        TALTANORMenu menu  = new TALTANORMenu();        
        menu.id = "sessiontypecombobox";

        // A stored Unknown session type gets a one-item menu, and the method returns before any
        // other item is added.
        if (sessiontype == SessionType.Unknown.ToString())
        {
            TALTANORMenuItem unkonw = new TALTANORMenuItem();
            unkonw.id = "unknowitem";
            unkonw.name = SessionType.Unknown.ToString();
            unkonw.action = unkonw.name;
            menu.Add(unkonw);
            return menu;
        }

        TALTANORMenuItem nosetting = new TALTANORMenuItem();
        nosetting.id = "nosettingitem";
        nosetting.action = SessionType.NoSetting.ToString();
        nosetting.name = nosetting.action;
        menu.Add(nosetting);

        if (type == "LoadBalancer")
        {
            TALTANORMenuItem cookie = new TALTANORMenuItem();
            cookie.id = "cookieitem";
            cookie.action = SessionType.Cookie.ToString();
            cookie.name = cookie.action;
            menu.Add(cookie);

            TALTANORMenuItem ssl = new TALTANORMenuItem();
            ssl.id = "sslitem";
            ssl.action = SessionType.Ssl.ToString();
            ssl.name = ssl.action;
            menu.Add(ssl);

            TALTANORMenuItem sticky = new TALTANORMenuItem();
            sticky.id = "nosettingitem";
            sticky.action = SessionType.Sticky.ToString();
            sticky.name = sticky.action;
            menu.Add(sticky);
        }
        else
        {
            TALTANORMenuItem single = new TALTANORMenuItem();
            single.id = "singleIPitem";
            single.action = SessionType.SingleIp.ToString();
            single.name = single.action;
            menu.Add(single);

            TALTANORMenuItem range = new TALTANORMenuItem();
            range.id = "rangeIpitem";
            range.action = SessionType.RangeIp.ToString();
            range.name = range.action;            
            menu.Add(range);

            if (type == "InterSecVmlb" || type == "newerInterSecVmlb")
            {
                TALTANORMenuItem ckie = new TALTANORMenuItem();
                ckie.id = "cookieitem";
                ckie.action = SessionType.Cookie.ToString();
                ckie.name = ckie.action;
                menu.Add(ckie);

                TALTANORMenuItem url = new TALTANORMenuItem();
                url.id = "urlitem";
                url.action = SessionType.Url.ToString();
                url.name = url.action;
                menu.Add(url);

                TALTANORMenuItem clientype = new TALTANORMenuItem();
                clientype.id = "rangeIpitem";
                clientype.action = SessionType.ClientType.ToString();
                clientype.name = clientype.action;
                menu.Add(clientype);
            }
        }        
        return menu;
    }

    /// <summary>
    /// Copies the posted form onto the given group without saving it. The virtual IP, subnet mask,
    /// network address and protocol are parsed without an emptiness check, so IPAddress.Parse or
    /// Enum.Parse throw when one is missing or malformed. Some optional fields are set only when
    /// posted and otherwise keep their previous value. Others are reset to a default (None, 0 or
    /// false) when empty.
    /// </summary>
    private void ChangedLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup)
    {
        loadBalancerGroup.Name = Request["lbgroupname"];
        loadBalancerGroup.Description = Request["lbgroupdescription"];
        loadBalancerGroup.Cookie = Request["lgbcookie"];
        loadBalancerGroup.VirtualIpAddress =
            IPAddress.Parse(Request["virtuallbgipaddress"]);

        loadBalancerGroup.NetMask = IPAddress.Parse(Request["lbgsubnetmask"]);
        // NetMask is assigned first because it is passed in here, together with the posted network
        // address, to derive Segment.
        loadBalancerGroup.Segment = IPAddressUtil.GetNetAddress(
            IPAddress.Parse(Request["lbgnetworkaddress"]),
            loadBalancerGroup.NetMask);

        // The virtual port is stored as the raw request string, with no numeric parse.
        loadBalancerGroup.VirtualPort = Request["virtuallbgport"];

        if (!string.IsNullOrEmpty(Request["lbgportnumber"]))
        {
            loadBalancerGroup.DefaultRealServerPort =
                int.Parse(Request["lbgportnumber"]);
        }

        if (!string.IsNullOrEmpty(Request["lbgcapacity"]))
        {
            loadBalancerGroup.DefaultRealServerCapacity =
                int.Parse(Request["lbgcapacity"]);
        }

        // An empty load balance type keeps the group's previous value; the forward type below is
        // reset to None instead.
        if (!string.IsNullOrEmpty(Request["lbgloadbalancetype"]))
        {
            loadBalancerGroup.LoadBalanceType =
                (LoadBalanceType)Enum.Parse(
                typeof(LoadBalanceType),
                Request["lbgloadbalancetype"]);

        }

        if (!string.IsNullOrEmpty(Request["forwardtypesetting"]))
        {
            loadBalancerGroup.ForwardType =
                (ForwardType)Enum.Parse(
                    typeof(ForwardType),
                    Request["forwardtypesetting"]);
        }
        else
        {
            loadBalancerGroup.ForwardType = ForwardType.None;
        }

        if (!string.IsNullOrEmpty(Request["sessiontypecombobox"]))
        {
            loadBalancerGroup.SessionType =
                (SessionType)Enum.Parse(
                typeof(SessionType),
                Request["sessiontypecombobox"]);
        }

        // The order of precedence is an explicit "fixedtime", then 300 for a RangeIp session, then
        // 0. For example, RangeIp with a blank fixed time stores 300, and Cookie with a blank
        // fixed time stores 0. The RangeIp test compares the raw request string.
        if (!string.IsNullOrEmpty(Request["fixedtime"]))
        {
            loadBalancerGroup.PersistentTime = int.Parse(Request["fixedtime"]);
        }
        else if (Request["sessiontypecombobox"] == SessionType.RangeIp.ToString())
        {
            loadBalancerGroup.PersistentTime = defaultPersistentTime;
        }
        else
        {
            loadBalancerGroup.PersistentTime = 0;
        }
        
        loadBalancerGroup.VirtualProtocol =
            (ProtocolType)Enum.Parse(
            typeof(ProtocolType), Request["lbgprotocol"]);

        // This check runs after SessionType is resolved, so it sees the posted type. If no session
        // type was posted, it sees the group's previous type instead.
        if (loadBalancerGroup.SessionType != SessionType.Cookie)
        {
            loadBalancerGroup.Cookie = "";
        }

        // Capacity is kept only for Weight balancing; every other type stores 0, whatever was
        // posted.
        if (loadBalancerGroup.LoadBalanceType != LoadBalanceType.Weight)
        {
            loadBalancerGroup.DefaultRealServerCapacity = 0;
        }

        /**** START updated according to Base Spec 5.4.18  ********/
        /**** START updated according to Base Spec 5.4.19  ********/
        if (!string.IsNullOrEmpty(Request["cpuloadcapacity"]))
        {
            // Only the exact lowercase string "true" gives true; any other non-empty value stores
            // false.
            loadBalancerGroup.CpuLoadCapacity =
                "true".Equals(Request["cpuloadcapacity"]);
        }
        else
        {
            loadBalancerGroup.CpuLoadCapacity = false;
        }

        if (!string.IsNullOrEmpty(Request["netmask"]))
        {
            loadBalancerGroup.RangeNetMask =
                IPAddress.Parse(Request["netmask"]);
        }

        if (!string.IsNullOrEmpty(Request["cookiefixedtime"]))
        {
            loadBalancerGroup.CookiePersistentTime =
                int.Parse(Request["cookiefixedtime"]);
        }
        else
        {
            loadBalancerGroup.CookiePersistentTime = 0;
        }

        if (!string.IsNullOrEmpty(Request["maxconnectioncount"]))
        {
            loadBalancerGroup.MaxConnectionCount =
                int.Parse(Request["maxconnectioncount"]);
        }
        else
        {
            loadBalancerGroup.MaxConnectionCount = 0;
        }

        if (!string.IsNullOrEmpty(Request["ipfrom"]))
        {
            loadBalancerGroup.ClientIpAddressFrom =
                IPAddress.Parse(Request["ipfrom"]);
        }

        if (!string.IsNullOrEmpty(Request["ipto"]))
        {
            loadBalancerGroup.ClientIpAddressTo =
                IPAddress.Parse(Request["ipto"]);
        }

        if (!string.IsNullOrEmpty(Request["slbURL"]))
        {
            // new Uri(string) needs an absolute URI. A relative value throws UriFormatException.
            loadBalancerGroup.ClientUrl = new Uri(Request["slbURL"]);            
        }

        if (!string.IsNullOrEmpty(Request["clientypepc"]))
        {
            loadBalancerGroup.ClientContentType =
                (ClientContentType)TALTANORUtility.ConvertStringToEnum(
                typeof(ClientContentType), Request["clientypepc"]);
        }
        else
        {
            // An empty content type is reset to None, unlike the client IP range and URL above,
            // which keep their previous values.
            loadBalancerGroup.ClientContentType = ClientContentType.None;
        }
        
        /**** END updated according to Base Spec 5.4.16 and 5.4.15 and 5.4.18  ********/
    }

    /// <summary>
    /// Creates a group from a fresh model, so fields that ChangedLoadBalancerGroup leaves unset
    /// keep the model's constructor defaults. "lbid" names the device that owns the group.
    /// </summary>
    private void CreateLoadBalancerGroup()
    {
        LoadBalancerGroup loadBalancerGroup =
            new LoadBalancerGroup();

        ChangedLoadBalancerGroup(loadBalancerGroup);
        Guid networkDeviceId = TALTANORUtility.StringToGuid(Request["lbid"]);

        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(
            typeof(INetworkDeviceManager).Name)
            as INetworkDeviceManager;

        manager.CreateLoadBalancerGroup(loadBalancerGroup, networkDeviceId);
    }
    /// <summary>
    /// Receives the instance queried in Page_Load and saves it under the device given by "lbid".
    /// </summary>
    private void UpdateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup)
    {      
        ChangedLoadBalancerGroup(loadBalancerGroup);
        Guid networkDeviceId = TALTANORUtility.StringToGuid(Request["lbid"]);

        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(
            typeof(INetworkDeviceManager).Name)
            as INetworkDeviceManager;
        
		manager.UpdateLoadBalancerGroup(loadBalancerGroup,networkDeviceId);
    }

    /// <summary>
    /// OSバージョンが3以上かどうか判断する。
    /// </summary>
    /// <param name="osVersion">OSバージョン</param>
    /// <returns>3以上：true、3以下：false </returns>
    private bool IsNewerOsVersion(string osVersion)
    {

        // Split always returns at least one element, so the first segment is always parsed. For
        // example, "3.0.1" and "10.2" give true and "2.8" gives false. A non-numeric first segment
        // makes int.Parse throw FormatException.
        string[] osVersions = osVersion.Split('.');

        if (osVersions.Length > 0 && int.Parse(osVersions[0]) >= 3)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
