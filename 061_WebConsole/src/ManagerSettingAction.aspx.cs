/*
 * Serves the manager settings form. A request without "submit" gets JSON to fill the form, and a
 * request with it writes changes through the manager services. For "edit", the JSON carries the
 * stored manager's fields and a type menu holding only its own type. Otherwise the menu lists
 * every type the license summary and a config flag allow. In the "Virtual" view, only the VM
 * server type from the data center's virtual manager is sent. On submit, Execute dispatches on
 * view name and action, and AddVMServer, EditManager and AddManager all use SetManagerProperty to
 * copy request fields onto a Manager. No JSON is written on submit.
 */
using System;
using System.Collections;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Control_Action_ManagerSettingAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Control_Action_ManagerSettingAction).Name);

    #region Event

    protected void Page_Load(object sender, EventArgs e)
    {
        // Any non-empty "submit" value switches to the write path, and the value itself is not
        // inspected.
        if (String.IsNullOrEmpty(Request["submit"]))
        {
            InitializeInputField();
        }
        else
        {
            Execute();
        }
    }

    /// <summary>
    /// Initial Json data for Ajax process
    /// </summary>
    private void InitializeInputField()
    {
        // Each key of this table becomes a property of the JSON object written at the end.
        Hashtable ht = new Hashtable();
        ht.Add("nodepath", InitNodepath());
        TALTANORMenu menu = new TALTANORMenu();
        // Item ids are built by prefixing this id. AddManager reads the selected type back from a
        // request field with this same name.
        menu.id = "managerTypeCombBox";
        if (String.Equals(Request["action"], "edit"))
        {
            Manager manager = null;
            ILinkManagerManager ilmm = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;

            // If no manager matches the id, the JSON holds only "nodepath".
            manager = ilmm.QueryManager(TALTANORUtility.StringToGuid(Request["id"]));
            if (manager != null)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                // GetProductNameByManagerType throws ArgumentException for any type missing from
                // its switch, so editing such a manager fails here before anything is written.
                item.name = GetProductNameByManagerType(manager.Type);
                item.action = ManagerUtility.GetManagerTypeNameByManagerType(manager.Type);
                item.id = menu.id + ManagerUtility.GetManagerTypeNameByManagerType(manager.Type);
                menu.Add(item);
                ht.Add("managerTypeCombBox", menu);

                // The five storage-type managers get no "hostname" key at all. For four of them,
                // SetManagerProperty later forces the host name to "localhost".
                if (!manager.Type.Equals(ManagerType.SeldaTor) && !manager.Type.Equals(ManagerType.Clarix) &&
                    !manager.Type.Equals(ManagerType.Symmetrix) && !manager.Type.Equals(ManagerType.NetAppStorage)
                    && !manager.Type.Equals(ManagerType.SmisService))
                {
                    // Order of preference is the host name, then the IP address text, then an
                    // empty string.
                    if (!String.IsNullOrEmpty(manager.HostName))
                    {
                        ht.Add("hostname", manager.HostName);
                    }
                    else if (manager.IpAddress != null && manager.IpAddress.ToString() != null)
                    {
                        ht.Add("hostname", manager.IpAddress.ToString());
                    }
                    else
                    {
                        ht.Add("hostname", String.Empty);
                    }
                }

                // A port of 0 is treated as unset and sent as an empty string.
                if (manager.PortNo != 0)
                {
                    ht.Add("port", manager.PortNo.ToString());
                }
                else
                {
                    ht.Add("port", String.Empty);
                }

                if (manager.Url != null && manager.Url.OriginalString != null)
                {
                    // The Uri object itself is stored, not its string, so its JSON form depends on
                    // the serializer.
                    ht.Add("url", manager.Url);
                }
                else
                {
                    ht.Add("url", String.Empty);
                }

                if (manager.UserId != null)
                {
                    ht.Add("username", manager.UserId);
                }
                else
                {
                    ht.Add("username", String.Empty);
                }

                if (manager.Description != null)
                {
                    ht.Add("description", manager.Description);
                }
                else
                {
                    ht.Add("description", String.Empty);
                }

                // The stored password is never sent. The client only sees the "HasSetPassword"
                // flag, which is absent when no password is stored.
                if (manager.Password != null)
                {
                    ht.Add("HasSetPassword", "true");
                }
            }
        }
        else
        {
            // From here, the license summary decides which manager types the add form offers.
            ILicenseManager ilm = TALTANORUtility.GetManagerByType(typeof(ILicenseManager).Name) as ILicenseManager;
            License licinfo = ilm.GetLicenseSummary();

            bool isIpfModel = false;
            bool isVmModel = false;
            bool isNetworkModel = false;
            bool isSoftwareLoadBalancer = false;
            bool isStorageModel = false;
            bool isCoreModel = false;
            bool isSwitchBladeModel = false;
            bool isFlowControllerModel = false;
            bool isUseSwitchBlade = false;
            // The same Enterprise edition bit turns on both the flow controller entry and the
            // VCloudNetworkAndSecurity entry, via isUseSwitchBlade.
            if ((licinfo.Edition & EditionLicense.Enterprise) == EditionLicense.Enterprise)
            {
                isFlowControllerModel = true;
            }
            if ((licinfo.Edition & EditionLicense.Enterprise) == EditionLicense.Enterprise)
            {
                isUseSwitchBlade = true;
            }

            // The test (Option & flag) == flag is true only when every bit of the flag is set in
            // the licensed options.
            if ((licinfo.Option & OptionLicenses.Ipf) == OptionLicenses.Ipf)
            {
                isIpfModel = true;
            }
            if ((licinfo.Option & OptionLicenses.VirtualMachine) == OptionLicenses.VirtualMachine)
            {
                isVmModel = true;
            }
            if ((licinfo.Option & OptionLicenses.Network) == OptionLicenses.Network)
            {
                isNetworkModel = true;
            }
            // One hardware entry with the SoftwareLoadBalancer bit is enough, and the loop stops
            // at the first match.
            if (licinfo.HWInfo != null && licinfo.HWInfo.Count > 0)
            {
                foreach (LicenseHW licHW in licinfo.HWInfo.Values)
                {
                    if ((licHW.HWType & HardwareLicense.SoftwareLoadBalancer) == HardwareLicense.SoftwareLoadBalancer)
                    {
                        isSoftwareLoadBalancer = true;
                        break;
                    }
                }
            }
            if ((licinfo.Option & OptionLicenses.Storage) == OptionLicenses.Storage)
            {
                isStorageModel = true;
            }
            // isCoreModel is set from the NotCore option bit.
            if ((licinfo.Option & OptionLicenses.NotCore) == OptionLicenses.NotCore)
            {
                isCoreModel = true;
            }
            // The config value must equal "true" exactly, case included. A missing setting
            // defaults to "false".
            if ("true".Equals(CustomConfigManager.Instance.GetStringValue("Control", "SubSystem.SubSystemType.enableSwitchBlade", "false")))
            {
                isSwitchBladeModel = true;
            }

            if (!"Virtual".Equals(Request["viewName"]))
            {
                // From here, the order of the Add calls is the order of the menu.
                if (isCoreModel)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_DpmWinLinux");
                    item.action = "DpmWinLinux";
                    item.id = menu.id + "DpmWinLinux";
                    menu.Add(item);
                }

                if (isIpfModel)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_DpmHpux");
                    item.action = "DpmHpux";
                    item.id = menu.id + "DpmHpux";
                    menu.Add(item);
                }

                if (isNetworkModel)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_NetvisorPro");
                    item.action = "NetvisorPro";
                    item.id = menu.id + "NetvisorPro";
                    menu.Add(item);
                    // The software load balancer is offered only when the Network option is
                    // licensed as well as the hardware bit.
                    if (isSoftwareLoadBalancer)
                    {
                        TALTANORMenuItem item1 = new TALTANORMenuItem();
                        item1.name = (string)this.GetLocalResourceObject("Type_SoftwareLoadBalancer");
                        item1.action = "SoftwareLoadBalancer";
                        item1.id = menu.id + "SoftwareLoadBalancer";
                        menu.Add(item1);
                    }
                }

                if (isFlowControllerModel)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_ProgrammableFlowController");
                    item.action = "ProgrammableFlowController";
                    item.id = menu.id + "ProgrammableFlowController";
                    menu.Add(item);
                }
                // The Storage option adds five entries at once. Each action string is the name
                // AddManager later turns back into a ManagerType.
                if (isStorageModel)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_SeldaTor");
                    item.action = "SeldaTor";
                    item.id = menu.id + "SeldaTor";
                    menu.Add(item);

                    TALTANORMenuItem item1 = new TALTANORMenuItem();
                    item1.name = (string)this.GetLocalResourceObject("Type_NetAppStorage");
                    item1.action = "NetAppStorage";
                    item1.id = menu.id + "NetAppStorage";
                    menu.Add(item1);

                    TALTANORMenuItem item2 = new TALTANORMenuItem();
                    item2.name = (string)this.GetLocalResourceObject("Type_Clarix");
                    item2.action = "Clarix";
                    item2.id = menu.id + "Clarix";
                    menu.Add(item2);

                    TALTANORMenuItem item3 = new TALTANORMenuItem();
                    item3.name = (string)this.GetLocalResourceObject("Type_Symmetrix");
                    item3.action = "Symmetrix";
                    item3.id = menu.id + "Symmetrix";
                    menu.Add(item3);

                    TALTANORMenuItem item4 = new TALTANORMenuItem();
                    item4.name = (string)this.GetLocalResourceObject("Type_SmisService");
                    item4.action = "SMISService";
                    item4.id = menu.id + "SMISService";
                    menu.Add(item4);
                }
                if (isVmModel)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_VirtualCenter");
                    item.action = "VirtualCenter";
                    item.id = menu.id + "VirtualCenter";
                    menu.Add(item);

                    TALTANORMenuItem item1 = new TALTANORMenuItem();
                    item1.name = (string)this.GetLocalResourceObject("Type_XenManager");
                    item1.action = "XenManager";
                    item1.id = menu.id + "XenManager";
                    menu.Add(item1);

                    TALTANORMenuItem item2 = new TALTANORMenuItem();
                    item2.name = (string)this.GetLocalResourceObject("Type_HyperVCluster");
                    item2.action = "HyperVCluster";
                    item2.id = menu.id + "HyperVCluster";
                    menu.Add(item2);
                }
                if (isUseSwitchBlade)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = (string)this.GetLocalResourceObject("Type_VCloudNetworkAndSecurity");
                    item.action = "VCloudNetworkAndSecurity";
                    item.id = menu.id + "VCloudNetworkAndSecurity";
                    menu.Add(item);
                }

                // SwitchBlade needs both the config flag and isCoreModel.
                if (isSwitchBladeModel)
                {
                    if (isCoreModel)
                    {
                        TALTANORMenuItem item = new TALTANORMenuItem();
                        item.name = (string)this.GetLocalResourceObject("Type_SwitchBlade");
                        item.action = "SwitchBlade";
                        item.id = menu.id + "SwitchBlade";
                        menu.Add(item);
                    }
                }

                // With no licensed type, an exception is thrown and no JSON is written for this
                // request.
                if (menu.menuitems == null || menu.menuitems.Length == 0)
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_AddManagerWithNoneLicense);
                }

                // The first entry is preselected. For example, with only the Ipf and Network
                // options licensed, the menu is DpmHpux then NetvisorPro, and DpmHpux is selected.
                menu.menuitems[0].selected = true;

                ht.Add("managerTypeCombBox", menu);
            }
            else
            {
                // Adding a VM server needs the VirtualMachine option; without it the request fails
                // with the no-license message.
                if (!isVmModel)
                {
                    throw new TALTANORWebException(Resources.Messages.Msg_Error_AddManagerWithNoneLicense);
                }
                IVMManager viewModel = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                // In the Virtual view, parentId is the data center id, and the type of its virtual
                // manager decides the host type the form will add.
                Manager vmManager = viewModel.GetVirtualManagerByDataCenterId(TALTANORUtility.StringToGuid(Request["parentId"]));
                // Mapping: XenManager gives XenHost, HyperVManager gives HyperVHost,
                // StandaloneEsxManager gives the literal "ESXiHost", KvmManager gives KvmHost, and
                // any other type falls back to Esx.
                if (vmManager.Type == ManagerType.XenManager)
                {
                    ht.Add("vmServerType", ManagerUtility.GetManagerTypeNameByManagerType(ManagerType.XenHost));
                }
                else if (vmManager.Type == ManagerType.HyperVManager)
                {
                    ht.Add("vmServerType", ManagerUtility.GetManagerTypeNameByManagerType(ManagerType.HyperVHost));
                }
                else if (vmManager.Type == ManagerType.StandaloneEsxManager)
                {
                    ht.Add("vmServerType", "ESXiHost");
                }
                else if (vmManager.Type == ManagerType.KvmManager)
                {
                    ht.Add("vmServerType", ManagerUtility.GetManagerTypeNameByManagerType(ManagerType.KvmHost));
                }
                else
                {
                    ht.Add("vmServerType", ManagerUtility.GetManagerTypeNameByManagerType(ManagerType.Esx));
                }
            }

        }

        // Reached only when no exception was thrown above. In edit mode with an unknown id, the
        // JSON carries just the node path.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(ht));
    }

    /// <summary>
    /// Create Nodepath data for title bar
    /// </summary>
    private TALTANORMenu InitNodepath()
    {
        // Stays null when no parentId is sent, so "nodepath" then maps to null.
        TALTANORMenu menu = null;
        if (Request["parentId"] != null)
        {
            if ("edit".Equals(Request["action"]))
            {
                Manager manager = null;
                ILinkManagerManager ilmm = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
                manager = ilmm.QueryManager(TALTANORUtility.StringToGuid(Request["id"]));

                if (manager != null)
                {
                    string managerName = null;
                    // Name preference is the IP text, then the host name, then the URL's original
                    // string. A port above 0 is appended after ":", so a host name with port 443
                    // shows as "name:443". managerName stays null when none of these is set.
                    if (manager.IpAddress != null && !String.IsNullOrEmpty(manager.IpAddress.ToString()))
                    {
                        if (manager.PortNo > 0)
                        {
                            managerName = manager.IpAddress.ToString() + ":" + manager.PortNo.ToString();
                        }
                        else
                        {
                            managerName = manager.IpAddress.ToString();
                        }
                    }
                    else if (!String.IsNullOrEmpty(manager.HostName))
                    {
                        if (manager.PortNo > 0)
                        {
                            managerName = manager.HostName + ":" + manager.PortNo.ToString();
                        }
                        else
                        {
                            managerName = manager.HostName;
                        }
                    }
                    else if (manager.Url != null && manager.Url.OriginalString != null)
                    {
                        managerName = manager.Url.OriginalString;
                    }

                    // These four storage types always show their product name instead, whatever
                    // the address fields hold.
                    if (ManagerType.SeldaTor.Equals(manager.Type) ||
                        ManagerType.Symmetrix.Equals(manager.Type) ||
                        ManagerType.Clarix.Equals(manager.Type) ||
                        ManagerType.NetAppStorage.Equals(manager.Type)) 
                    {
                        managerName = manager.ProductName;
                    }
                    menu = TALTANORUtility.GetNodepath(Request["parentId"], managerName, null);
                }
            }
            else if ("Virtual".Equals(Request["viewName"]))
            {
                // This overload takes the view name first, then the parent id, the menu label, and
                // a javascript href that does nothing when clicked.
                menu = TALTANORUtility.GetNodepath(Request["viewname"], Request["parentid"],
                    Resources.Messages.MenuItem_AddVMServer, "javascript:return void(0);");
            }
            else
            {
                // A new manager under the parent is shown with the "New" label.
                menu = TALTANORUtility.GetNodepath(Request["parentId"], Resources.Messages.Text_New, null);
            }
        }

        return menu;
    }

    /// <summary>
    /// Execute manager setting confirm info.
    /// </summary>
    private void Execute()
    {
        // An action that matches no branch does nothing and writes no response body.
        if ("Virtual".Equals(Request["viewName"]))
        {
            if ("addvmserver".Equals(Request["action"]))
            {
                AddVMServer();
            }
        }
        else
        {
            if ("edit".Equals(Request["action"]))
            {
                EditManager();
            }
            else if ("add".Equals(Request["action"]))
            {
                AddManager();
            }
        }
    }

    private void AddVMServer()
    {
        Guid dataCenterId = TALTANORUtility.StringToGuid(Request["parentId"]);
        Manager insertManager = new Manager();
        // The type is set to Unknown before SetManagerProperty runs, so its "localhost" override
        // for storage types never applies here. Passing isEdit false means a sent password is
        // always copied, and the returned flag is ignored.
        insertManager.Type = ManagerType.Unknown;
        SetManagerProperty(insertManager, false);
        IVMManager viewManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        viewManager.AddVMServer(insertManager, dataCenterId);
    }

    /// <summary>
    /// Edit manager setting
    /// </summary>
    private void EditManager()
    {
        Manager updateManager = null;

        ILinkManagerManager ilmm = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
        Guid guid = TALTANORUtility.StringToGuid(Request["id"]);
        // When the id matches no manager, nothing is updated and no error is raised.
        updateManager = ilmm.QueryManager(guid);

        if (updateManager != null)
        {
            // The returned flag tells UpdateManager whether the password was meant to change.
            bool isEnableChange = SetManagerProperty(updateManager, true);
            ilmm.UpdateManager(updateManager, guid, isEnableChange);
        }
    }

    /// <summary>
    /// set manager property
    /// </summary>
    /// <param name="manager">Manager you want to create of update</param>
    /// <param name="isEdit">is edit or not</param>
    private bool SetManagerProperty(Manager manager, bool isEdit)
    {
        // A missing field keeps the current host name, but an empty string overwrites it.
        if (Request["hostname"] != null)
        {
            manager.HostName = Request["hostname"];
        }
        // This runs after the request value is copied, so the "localhost" override always wins for
        // these four types.
        if (ManagerType.SeldaTor.Equals(manager.Type) ||
            ManagerType.Symmetrix.Equals(manager.Type) ||
            ManagerType.Clarix.Equals(manager.Type) ||
            ManagerType.NetAppStorage.Equals(manager.Type)) 
        {
            manager.HostName = "localhost";
        }

        // The port is reset first, so an empty port field clears a stored port. int.Parse throws
        // FormatException for non-numeric text and OverflowException outside the int range.
        manager.PortNo = 0;
        if (!string.IsNullOrEmpty(Request["port"]))
        {
            manager.PortNo = int.Parse(Request["port"]);
        }

        if (!string.IsNullOrEmpty(Request["url"]))
        {
            // new Uri(string) throws UriFormatException unless the text is a valid absolute URI.
            manager.Url = new Uri(Request["url"]);
        }
        else
        {
            manager.Url = null;
        }
        if (Request["username"] != null)
        {
            manager.UserId = Request["username"];
        }

        bool result = false;
        // When editing, the password is replaced only when the change checkbox is exactly "true"
        // and a password is sent. When adding, any non-null password is copied.
        if (isEdit)
        {
            if (Request["enableeditpasswordcheck"] != null)
            {
                result = ("true".Equals(Request["enableeditpasswordcheck"]) ? true : false);
            }
            if (result && Request["password"] != null)
                manager.Password = Request["password"];
        }
        else if (Request["password"] != null)
        {
            manager.Password = Request["password"];
        }
        if (Request["description"] != null)
        {
            manager.Description = Request["description"];
        }
        // Always false when adding, because result is only set in the edit branch.
        return result;
    }

    /// <summary>
    /// Add Manager setting
    /// </summary>
    private void AddManager()
    {
        Manager insertManager = null;

        // With no type selected, nothing is created and no error is raised.
        if (Request["managerTypeCombBox"] != null)
        {
            insertManager = new Manager();
            // The name read here is one of the menu action strings built in InitializeInputField.
            insertManager.Type = ManagerUtility.GetManagerTypeByManagerTypeName(Request["managerTypeCombBox"]);
            SetManagerProperty(insertManager, false);
        }

        if (insertManager != null)
        {
            ILinkManagerManager cmm = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
            // Guid.Empty is passed as the second argument, as this method stands.
            cmm.CreateManager(insertManager, Guid.Empty);
        }
    }

    /// <summary>
    /// Maps a manager type to its localized label from the page's local resources. Types without a
    /// case, such as Unknown, HyperVManager, KvmManager or StandaloneEsxManager, throw
    /// ArgumentException.
    /// </summary>
    private string GetProductNameByManagerType(ManagerType type)
    {
        switch (type)
        {
            case ManagerType.Clarix:
                return (string)this.GetLocalResourceObject("Type_Clarix");
            case ManagerType.DpmHpux:
                return (string)this.GetLocalResourceObject("Type_DpmHpux");
            case ManagerType.DpmWinLinux:
                return (string)this.GetLocalResourceObject("Type_DpmWinLinux");
            case ManagerType.Esx:
                return (string)this.GetLocalResourceObject("Type_Esx");
            case ManagerType.SeldaTor:
                return (string)this.GetLocalResourceObject("Type_SeldaTor");
            case ManagerType.NetvisorPro:
                return (string)this.GetLocalResourceObject("Type_NetvisorPro");
            case ManagerType.SwitchBlade:
                return (string)this.GetLocalResourceObject("Type_SwitchBlade");
            case ManagerType.Symmetrix:
                return (string)this.GetLocalResourceObject("Type_Symmetrix");
            case ManagerType.VirtualCenter:
                return (string)this.GetLocalResourceObject("Type_VirtualCenter");
            case ManagerType.VCloudNetworkAndSecurity:
                return (string)this.GetLocalResourceObject("Type_VCloudNetworkAndSecurity");
            case ManagerType.XenHost:
                return (string)this.GetLocalResourceObject("Type_XenHost");
            case ManagerType.XenManager:
                return (string)this.GetLocalResourceObject("Type_XenManager");
            case ManagerType.HyperVHost:
                return (string)this.GetLocalResourceObject("Type_HyperVHost");
            case ManagerType.HyperVCluster:
                return (string)this.GetLocalResourceObject("Type_HyperVCluster");
            case ManagerType.KvmHost:
                return (string)this.GetLocalResourceObject("Type_KvmHost");
            case ManagerType.SoftwareLoadBalancer:
                return (string)this.GetLocalResourceObject("Type_SoftwareLoadBalancer");
            case ManagerType.NetAppStorage:
                return (string)this.GetLocalResourceObject("Type_NetAppStorage");
            case ManagerType.SmisService:
                return (string)this.GetLocalResourceObject("Type_SmisService");
            case ManagerType.ProgrammableFlowController:
                return (string)this.GetLocalResourceObject("Type_ProgrammableFlowController");
            default:
                throw new ArgumentException();
        }
    }
    #endregion
}
