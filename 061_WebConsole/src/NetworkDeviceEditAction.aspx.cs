/*
 * Serves requests to view and edit one network device, choosing a handler by the "action" request
 * parameter. The "edit" and "editfirewall" actions look the device up by GUID. They write its
 * type, name, IP, model name, description and node path to the response as a JSON object. The
 * device-kind actions and "savefirewall" copy the posted description and model name onto the
 * fetched device and send it back through the network device manager's update call, writing
 * nothing to the response. Every lookup goes through GetDeviceByID, which queries the manager for
 * a single identifier.
 */
using System;
using System.Collections;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;

/// <summary>
/// 交换机信息编辑内容
/// </summary>
public partial class Resource_Network_Action_NetworkDeviceEditAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_NetworkDeviceEditAction).Name);

    /// <summary>
    /// Each request runs at most one handler. A missing or unrecognised action matches no case, so
    /// the page writes nothing.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        switch (action)
        {
            case "edit":
                this.Initialize();
                break;

            // All five device-kind actions share Execute. Execute reads the action again to treat
            // the distributed virtual switch case differently.
            case "editunknown":
            case "editswitchBlade":
            case "editswitch":
            case "editloadBalancer":
            case "editdistributedvirtualswitch":
                this.Execute();
                break;
            case "editfirewall":
                EditFirewall();
                break;
            case "savefirewall":
                SaveFirewall();
                break;
        }
    }
    /// <summary>
    /// 编辑network设备(返回所有必要信息)
    /// </summary>
    private void EditFirewall()
    {
        Hashtable propertyHash = new Hashtable();
        TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
        // The firewall actions take the device GUID from nwdeviceId, while "edit" and the switch
        // actions take it from id.
        Guid deviceId = TALTANORUtility.StringToGuid(Request["nwdeviceId"]);
        NetworkDevice device = GetDeviceByID(deviceId);

        // The node path is built from the tree id, the device name and an inert javascript link.
        // Initialize passes only the id to the same helper.
        propertyHash.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], device.Name, "javascript:void(0)"));
        propertyHash.Add("name", device.Name);
        propertyHash.Add("type", device.Type);
        // A missing address is sent as an empty string, so the "ip" key is present in the JSON in
        // both cases.
        if (device.IpAddress != null)
        {
            propertyHash.Add("ip", device.IpAddress.ToString());
        }
        else
        {
            propertyHash.Add("ip", string.Empty);
        }
        propertyHash.Add("pname", device.ModelName);
        propertyHash.Add("description", device.Description);
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(propertyHash));
    }
    /// <summary>
    /// 保存防火墙
    /// </summary>
    private void SaveFirewall()
    {
        Guid deviceId = TALTANORUtility.StringToGuid(Request["nwdeviceId"]);
        NetworkDevice device = GetDeviceByID(deviceId);

        // Only description and model name come from the request. Every other property keeps the
        // value just read from the manager, so the update writes back the stored device with these
        // two fields replaced.
        device.Description = Request["description"];
        device.ModelName = Request["pname"];

        INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
        manager.UpdateNetworkDevice(new NetworkDevice[] { device });
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Initialize()
    {
        // Here the device GUID is the "id" parameter. The switch list page's edit icon sends it
        // together with its own id as parentId.
        Guid id = TALTANORUtility.StringToGuid( Request["id"] );
        NetworkDevice device = GetDeviceByID( id );
        Hashtable propertyHash = new Hashtable();
        propertyHash.Add("type", device.Type);
        propertyHash.Add("name", device.Name);

        if (device.IpAddress != null)
        {
            if (device.Type == NetworkDeviceType.DistributedVirtualSwitch &&
                "255.255.255.255".Equals(device.IpAddress.ToString()))
            {
                propertyHash.Add("ip", string.Empty);
            }
            else
            {
                propertyHash.Add("ip", device.IpAddress.ToString());
            }
        }
        else
        {
            propertyHash.Add("ip", string.Empty);
        }
        propertyHash.Add("pname", device.ModelName );
        propertyHash.Add("description", device.Description );
        propertyHash.Add("nodepath", TALTANORUtility.GetNodepath( Request["id"] ) );
        // nodeId is added only when a non-empty parentId was posted, so the client gets that key
        // only on those requests.
        if (!string.IsNullOrEmpty(Request["parentId"]))
        {
            propertyHash.Add("nodeId", Request["parentId"]);
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(propertyHash));
    }

    private void Execute()
    {
        Guid id = TALTANORUtility.StringToGuid( Request["id"] );
        NetworkDevice device = GetDeviceByID( id );
        INetworkDeviceManager networkManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;

        // DistributedVirtualSwitch不能设置型名
        if( !"editdistributedvirtualswitch".Equals( Request["action"] ) )
        {
            // For every action except the distributed virtual switch one, the posted pname
            // replaces the model name. For that one action, the stored model name is sent back
            // unchanged.
            device.ModelName = Request["pname"];
        }

        device.Description = Request["description"];

        // The manager's update takes an array, so the single device is wrapped in a one-element
        // array.
        networkManager.UpdateNetworkDevice(new NetworkDevice[] { device });
    }

    /// <summary>
    /// 通过id获取交换机信息
    /// </summary>
    /// <param name="id">交换机id</param>
    /// <returns>交换机信息</returns>
    private NetworkDevice GetDeviceByID(Guid id)
    {
        NetworkDeviceCollection collection = null;
        // An empty GUID skips the query entirely. That case and an empty query result both return
        // null. If the collection holds several devices, only the first is used.
        if (id != Guid.Empty)
        {
            INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
            collection = manager.QueryNetworkDevice(new Guid[] { id });
            if (collection.Count != 0)
            {
                return collection[0];
            }
        }

        return null;
    }
}
