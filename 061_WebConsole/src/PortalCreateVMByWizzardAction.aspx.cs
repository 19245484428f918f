/*
 * Answers the create-VM wizard's AJAX requests. Page_Load reads the "action" request value, hands
 * one shared Hashtable to the matching helper, and writes that table back as JSON. The loading
 * actions query the group, profile, scenario and network managers. From those results they build
 * combo-box menus, host-profile settings and a sortable machine-profile table for the wizard's
 * steps. The "createvm" action turns the posted form fields into a server definition, service
 * profile, driver list, network profiles and an optional custom host profile. It then hands them
 * to the VM manager's CreateEmptyVMWithProfile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Resources;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using DatastoreFile = ZenvoNor.Model.DatastoreFile;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;

/// <summary>
/// Implementing IRequiresSessionState gives the handler read/write access to session state while it
/// serves these requests.
/// </summary>
public class Portal_Action_PortalCreateVMByWizzardAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Portal_Action_PortalCreateVMByWizzardAction).Name);

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    protected global::ASP.global_asax ApplicationInstance
    {
        get { return (global::ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Each request runs at most one branch, picked by "action". A missing or unknown action
    /// matches no branch, so the response is the serialization of an empty table.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        string action = Request["action"];
        if (action == "show")
        {
            GetInitVMInfo(serializerData);
        }else if (action == "showmachineprofile")
        {
            // Builds the machine-profile list for the group named in the request. The page-size
            // combo reads the same "Portal"/"CreateVM.MachineProfile.PageSizes" setting that
            // CreateMachineProfileListTable uses for paging.
            TALTANORTableView machineProfileListTable = CreateMachineProfileListTable();
            serializerData.Add("machineprofilelist", machineProfileListTable);
            serializerData.Add("machineProfilePageSize",
                                   TALTANORUtility.CreatePageSizeSelectComboBox("machineProfilePageSize", null, "Portal", "CreateVM.MachineProfile.PageSizes"));
            // Stores the built view under the name "machineprofilelisttable" after it has been
            // added to the response.
            TALTANORUtility.SaveDetailTableView(machineProfileListTable, "machineprofilelisttable");
        }else if(action=="createvm")
        {
          CreateVM(serializerData);
        }
        else if (action == "changegroup")
        {
            // Switching the group refreshes the tenant name, the group's OS type, an
            // expected-OS-name list built from None and 0, and the driver list. The driver list is
            // scoped to the new group only, with the host and other ids left empty.
            Guid selectId = TALTANORUtility.StringToGuid(Request["groupId"]);
            serializerData.Add("tenantname", GetTenantName(selectId));
            IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            ServerGroup group = manager.QueryGroupById(selectId);
            serializerData.Add("ostype",TALTANORUtility.ConvertEnumTypeToString(group.OperatingSystemType));
            serializerData.Add("expectedosnamecombobox", HostProfileUtility.initOSNameByType(OperatingSystemType.None, 0));
            //add for driver tag after import vm
            serializerData.Add("drivercombobox", MachineProfileUtility.GetDevicePathListItemForDatastore(Guid.Empty, group.Identifier, Guid.Empty, Guid.Empty)); 
        }
        else if (action == "showtemplate")
        {
            // The template step returns the template combo and the import file-type menu. It also
            // returns a "canimportvm" flag, which is "false" exactly when that menu has no items
            // (menuitems is null).
            ServerGroup group = ModelUtility.GetDefaultModel(TALTANORUtility.StringToGuid(Request["groupId"]));
            IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager; 
            serializerData.Add("templatename", InitTemplateNameCombobox(TALTANORUtility.StringToGuid(Request["groupId"])));
            TALTANORMenu menu = MachineUtility.GetVMTypeListCombox(group, Guid.Empty, "importfile");              
            serializerData.Add("importfiletype", menu);
            if (menu.menuitems == null)
            {
                serializerData.Add("canimportvm", "false");
            }
            else
            {
                serializerData.Add("canimportvm", "true");
            }   
        }
        else if (action == "shownetwork")
        {    
            InitNetworkInfo(serializerData, TALTANORUtility.StringToGuid(Request["groupId"]));
        }
        else if (action == "showhostprofile")
        {
            InitHostProfileSetting(serializerData, TALTANORUtility.StringToGuid(Request["groupId"]),Request["ostype"]);
        }
        else if (action == "changeprofile")
        {
            // Loads the chosen custom profile and renders it for the OS type posted with it. The
            // group id for that rendering comes from Request["id"], not from "groupId".
            Guid profileId = TALTANORUtility.StringToGuid(Request["profileid"]);//custompfofile profileid
            OperatingSystemType ostype = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
            IProfileManager pManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            CustomProfile customProfie = pManager.GetHostProfile(ElementType.CustomProfile, profileId);
            serializerData.Add("hostprofile", HostProfileUtility.InitProfileInfo(customProfie, ostype, ElementType.ServerGroup, TALTANORUtility.StringToGuid(Request["id"])));//show hostprofile
        }
        else if (action == "changeos")
        {
             // Uses the same path as "showhostprofile". The posted ostype is non-empty here, so it
             // wins over the group's own OS type.
             InitHostProfileSetting(serializerData, TALTANORUtility.StringToGuid(Request["groupId"]), Request["ostype"]);
        }

        // Serialized once, after whichever branch ran, so every branch only adds keys to
        // serializerData.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Picks the OS type from the "type" argument when it is non-empty, otherwise from the group
    /// itself. It then builds the profile info with no custom profile. The "profileid" value that
    /// InitProfileInfo puts into the result is cast to string and used to preselect entries in the
    /// two profile combos. The whole block is added under "hostprofileinfo" in the caller's table,
    /// which is also returned.
    /// </summary>
    private Hashtable InitHostProfileSetting(Hashtable hostProfieInfo, Guid groupId,string type)
    {            
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroup group = manager.QueryGroupById(groupId);
        CustomProfile customProfie = null;
        OperatingSystemType os=OperatingSystemType.None;
        if (string.IsNullOrEmpty(type))
        {
            os = group.OperatingSystemType;
        }
        else 
        {
            os = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), type);
        }
        Hashtable hostProfile = HostProfileUtility.InitProfileInfo(customProfie, os, ElementType.ServerGroup, groupId);
        hostProfile.Add("hostprofilelistcombox", HostProfileUtility.InitHostProfileListCombox(os, TALTANORUtility.StringToGuid((string)hostProfile["profileid"]), groupId, ElementType.ServerGroup));
        hostProfile.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(os, ServerGroupType.VM));
        hostProfile.Add("hostprofileandmodellistcombox", HostProfileUtility.InitHostProfileAndModelListCombox(os, TALTANORUtility.StringToGuid((string)hostProfile["profileid"]), groupId, ElementType.ServerGroup));
        hostProfieInfo.Add("hostprofileinfo", hostProfile);
        return hostProfieInfo;
    }

    /// <summary>
    /// Lists the group's virtual network names keyed by network type, passing Guid.Empty as the
    /// second id. It renders them with no existing network profile, under "networkinfo".
    /// </summary>
    private Hashtable InitNetworkInfo(Hashtable networkinfo, Guid groupId)
    {
                INetworkDeviceManager manager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;
                Dictionary<NetworkType, string[]> virtualNetwork = null;
                    virtualNetwork = manager.EnumerateVirtualNetworkNameByGroupInfo(groupId, Guid.Empty);
                networkinfo.Add("networkinfo", MachineProfileUtility.InitNetworkInfo(null, virtualNetwork));
         return networkinfo;
    }

    /// <summary>
    /// Prefills the wizard's first step. With a hostId, the form is seeded from that server: host
    /// name, an empty password, its tag, and its service profile if one exists. In that case the
    /// host's owner group becomes the working group. Without a hostId, the group comes from the
    /// request. GetGroupCombobox may then rewrite groupId, and the tenant name and group lookup use
    /// that rewritten value.
    /// </summary>
    private void GetInitVMInfo(Hashtable serializerData)
    {
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IProfileManager pmanager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        Guid hostId = TALTANORUtility.StringToGuid(Request["hostId"]);
        Guid groupId = Guid.Empty;
        ServerDefinition server = null;
        Guid hostGroupId = Guid.Empty;
        if (hostId != Guid.Empty)
        {
            server = manager.QueryServerDefinitionById(hostId);
            serializerData.Add("hasHost", "true");
            serializerData.Add("computername", server.HostName);
            serializerData.Add("password", string.Empty);
            string tag = manager.GetTagByHostId(hostId);
            serializerData.Add("tag", tag);
        
            groupId = server.OwnerGroupId;
            hostGroupId = groupId;

            ServiceProfile serviceProfile = pmanager.GetServiceProfile(server);
            if (serviceProfile != null)
            {
                serializerData.Add("hasServiceProfile", "true");
                serializerData.Add("serviceprofileowner", serviceProfile.Owner);
                serializerData.Add("principal", serviceProfile.Actor);
                // Stored dates are converted with ToLocalTime before being sent. A null date is
                // sent as null, and the key is still added.
                serializerData.Add("starttime", serviceProfile.ServiceStartDate==null?null:(DateTime?)serviceProfile.ServiceStartDate.Value.ToLocalTime());
                serializerData.Add("endtime", serviceProfile.ServiceEndDate==null?null:(DateTime?)serviceProfile.ServiceEndDate.Value.ToLocalTime());
            }
        }
        else
        {
            groupId = TALTANORUtility.StringToGuid(Request["groupId"]);
        }

        // Passed by ref because the combo builder may replace groupId with the first listed group,
        // or with Guid.Empty.
        TALTANORMenu groupcombobox = GetGroupCombobox(ref groupId);

        serializerData.Add("business",groupcombobox);
        serializerData.Add("tenantname", GetTenantName(groupId));
        // Starts from an empty ServerGroup, so group.OperatingSystemType and group.Identifier
        // below still have values when no id is available to query.
        ServerGroup group = new ServerGroup();
        // Lookup order: the host's group, then the possibly rewritten groupId, then the raw
        // request groupId. The third case is reached only when the combo builder reset groupId to
        // Guid.Empty.
        if(!Guid.Empty.Equals(hostGroupId))
        {
             group = manager.QueryGroupById(hostGroupId);
        }
        else if (!Guid.Empty.Equals(groupId))
        {
            group = manager.QueryGroupById(groupId); 
        }
        else if (!string.IsNullOrEmpty(Request["groupId"]))
        {
            group = manager.QueryGroupById(TALTANORUtility.StringToGuid(Request["groupId"]));
        }
        // A null lookup result is replaced with an empty ServerGroup. Both branches add the same
        // expected-OS-name list.
        if (group != null)
        {
            serializerData.Add("expectedosnamecombobox", HostProfileUtility.initOSNameByType(OperatingSystemType.None, 0));
         
        }
        else
        {
            group = new ServerGroup();
            serializerData.Add("expectedosnamecombobox", HostProfileUtility.initOSNameByType(OperatingSystemType.None, 0));
        }
        serializerData.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinOperatingView(group.OperatingSystemType,ServerGroupType.VM));
        // The driver list is scoped by hostId, which may be Guid.Empty, and by the chosen group's
        // identifier.
        serializerData.Add("drivercombobox", MachineProfileUtility.GetDevicePathListItemForDatastore(hostId, group.Identifier, Guid.Empty, Guid.Empty));
        // Defaults the start time to now only when no service-profile start time was added. A
        // service profile whose start date is null still adds the key with a null value, so this
        // default is skipped.
        if (!serializerData.ContainsKey("starttime"))
        {
            serializerData.Add("starttime", DateTime.Now);
        }
    }

    /// <summary>
    /// Builds the group selector in one of two modes. For the fixed identifier checked below, it
    /// lists every operation-group node in the whole tree and selects the first one by rewriting
    /// selectId. For any other id, it lists the VM-type subgroups returned for selectId and marks
    /// the one matching selectId as selected. In the first mode no item has selected set.
    /// </summary>
    private TALTANORMenu GetGroupCombobox(ref Guid selectId)
    {
        TALTANORMenu menu=new TALTANORMenu();
        menu.name = "groupcombobox";
        menu.id = "groupcombobox";
        if (new Guid("1af5afbf-8e32-4443-b526-b142e5ba711f").Equals(selectId))
        {
            ITreeProviderManager treeManager = TALTANORUtility.GetManagerByType(typeof(ITreeProviderManager).Name) as ITreeProviderManager;
            TALTANORNode[] nodes = treeManager.EnumerateAvailableGroupNode(ElementType.ServerGroup);
            foreach (TALTANORNode node in nodes)
            {
                if (NodeType.OperationGroup.Equals(node.NodeType))
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = node.Name;
                    String guid = TALTANORUtility.GuidToString(node.Identifier);
                    item.id = guid;
                    item.action = guid;
                    item.tooltip = String.Join("/", node.FullPath);
                    menu.Add(item);
                }
                // Recurses even when this node is not an operation group, so operation groups
                // nested under other node types still appear. Parents are always listed before
                // their children.
                GenerateAvailableGroupList(node.ChildNodes, menu);
            }

            // menuitems is empty when nothing was added. The selection then falls back to the
            // first group, or Guid.Empty if there are none.
            if (menu.menuitems != null && menu.menuitems.Length > 0)
            {
                selectId = TALTANORUtility.StringToGuid(menu.menuitems[0].id);
            }
            else
            {
                selectId = Guid.Empty;
            }               
        }
        else
        {
            IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // If the manager returns null, the menu stays empty and selectId is left unchanged.
            ServerGroupDetail[] groups = manager.EnumerateSubGroupAllByType(selectId, ServerGroupType.VM);

            if (groups != null)
            {
                // A copy of the original id. selectId can be overwritten inside the loop, while
                // the Any test must keep checking the id that was requested. Example: for groups
                // [A, B] with a requested X, selectId becomes A on the first pass and stays A on
                // the second, and no item is flagged selected.
                Guid requestedId = selectId;
                foreach (ServerGroupDetail group in groups)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = group.Name;
                    String guid = TALTANORUtility.GuidToString(group.Identifier);
                    item.id = guid;
                    item.action = guid;
                    item.tooltip = group.FullPath;
                    menu.Add(item);
                    // selectId is passed by ref. When no group matches it, it is rewritten to
                    // the first item's id, so the caller's groupId becomes the first listed group.
                    if (selectId.Equals(group.Identifier))
                    {
                        item.selected = true;
                    }
                    else if (!groups.Any(g => requestedId.Equals(g.Identifier)))
                    {
                        selectId = TALTANORUtility.StringToGuid(menu.menuitems[0].id);
                    }
                    
                }
            }
        }
        return menu;
    }
  
    /// <summary>
    /// The first entry is a "not set" item with an empty action. Only entries whose Type has every
    /// bit of ScenarioType.Template set are added after it, in the order the manager returns them.
    /// </summary>
    private TALTANORMenu InitTemplateNameCombobox(Guid groupId)
    {
        IScenarioManager iManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail[] templates = iManager.EnumerateAvailableTemplateByGroupId(groupId);
        TALTANORMenu templateMenu = new TALTANORMenu();
        templateMenu.id = "templatename";
        templateMenu.name = "templatename";
        TALTANORMenuItem defaultitem = new TALTANORMenuItem();
        defaultitem.name = Resources.Messages.Text_Not_Setting;
        defaultitem.action = "";
        templateMenu.Add(defaultitem);
        foreach (SoftwareDetail template in templates)
        {
            if ((template.Type & ScenarioType.Template) == ScenarioType.Template)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.id = TALTANORUtility.GuidToString(template.Identifier);
                item.name = template.Name;
                item.action = TALTANORUtility.GuidToString(template.Identifier);
                templateMenu.Add(item);
            }
        }
        return templateMenu;
    }

    /// <summary>
    /// Depth-first walk that adds operation-group nodes in the same item shape as the top level.
    /// The tooltip joins FullPath with "/", so a path of Root, Ops, Web shows as "Root/Ops/Web".
    /// </summary>
    private void GenerateAvailableGroupList(List<TALTANORNode> children, TALTANORMenu menu)
    {
        foreach (TALTANORNode child in children)
        {
            if (NodeType.OperationGroup.Equals(child.NodeType))
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = child.Name;
                String guid = TALTANORUtility.GuidToString(child.Identifier);
                item.id = guid;
                item.action = guid;
                item.tooltip = String.Join("/", child.FullPath);
                menu.Add(item);
            }
            GenerateAvailableGroupList(child.ChildNodes, menu);
        }
    }

    /// <summary>
    /// Returns an empty string without querying when groupId is Guid.Empty, and also when no
    /// organization group is found.
    /// </summary>
    private string GetTenantName(Guid groupId)
    {
        ServerGroup group = null;
        if (groupId != Guid.Empty)
        {
            IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            group = manager.GetOrganizationGroup(groupId);
        }
        return group != null ? group.Name : string.Empty;
    }

    /// <summary>
    /// Row ids are the ComputerSystemProfile identifiers, in the same order as profiles, so
    /// SetObjects can pair each profile with its id by position.
    /// </summary>
    private string[] GetMachineProfileRowId(MachineProfile[] profiles)
    {
        List<string> stringArray = new List<string>();
        for (int i = 0; i < profiles.Length; i++)
        {
            MachineProfile machine = profiles[i];
            stringArray.Add(TALTANORUtility.GuidToString(machine.ComputerSystemProfile.Identifier));
        }
        return stringArray.ToArray();
    }

    /// <summary>
    /// A two-column table of the group's available machine profiles. It is sorted on the name
    /// column before being wrapped in a view that uses the saved page size.
    /// </summary>
    private TALTANORTableView CreateMachineProfileListTable( )
    {
        IProfileManager iManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        MachineProfile[] profiles = iManager.EnumerateAvailableMachineProfile(TALTANORUtility.StringToGuid(Request["groupId"]));
        MachineProfileTableModel profileTableModel = new MachineProfileTableModel(2, this);
        profileTableModel.SetObjects(profiles, GetMachineProfileRowId(profiles));
        profileTableModel.Sort(0, true);
        TALTANORTableView viewTable = TALTANORUtility.CreateTALTANORTableView(profileTableModel, TALTANORUtility.GetCurrentPageSize(null, "Portal", "CreateVM.MachineProfile.PageSizes"));
        return viewTable;
    }

    /// <summary>
    /// Maps each MachineProfile to cells: column 0 is the display name and column 1 is the summary
    /// text. Any other column index yields a null cell.
    /// </summary>
    private class MachineProfileTableModel : TALTANORTableModel
    {
        private TALTANORPage page;
        public MachineProfileTableModel(int columnCount, TALTANORPage page)
            : base(columnCount)
        {
            this.page = page;
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            MachineProfile profile = (MachineProfile)obj;
            switch (column)
            {
                case 0: //Profile name
                    string profileName = string.Empty;
                    // An empty ProfileName falls back to the computer-system profile's SourceName,
                    // so every row has a visible name.
                    if (string.IsNullOrEmpty(profile.ProfileName))
                    {
                        profileName = profile.ComputerSystemProfile.SourceName;
                    }
                    else
                    {
                        profileName = profile.ProfileName;
                    }
                    cell = TALTANORTableCell.CreateTextCell(profileName);
                    // The sort value is the displayed text, so sorting is by the name string.
                    cell.SetSortValue(cell.text);
                    break;
                case 1: //Summary information 
                    string summaylInfo = GetSummaryInformation(profile);
                    cell = TALTANORTableCell.CreateTextCell(summaylInfo, summaylInfo);
                    cell.SetSortValue(cell.text);
                    break;
            }
            return cell;
        }

        private string GetSummaryInformation(MachineProfile profile)
        {
            return MachineProfileUtility.GetMachineProfileSummaryInformation(profile);
        }
    }

    /// <summary>
    /// Turns the posted wizard form into one CreateEmptyVMWithProfile call. Only the import path
    /// writes a "ticket" back to the caller; every other path leaves serializerData empty. Form
    /// fields override values taken from an existing host only when they are non-empty.
    /// </summary>
    private void CreateVM(Hashtable serializerData)
    {
        int unit = 1;
        Guid hostId = TALTANORUtility.StringToGuid(Request["hostId"]);
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IProfileManager pmanager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        IVMManager iManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        ServerDefinition definition = null;
        ServiceProfile serviceprofile = null;
        string tag = string.Empty;
        // With a hostId, the host's definition, service profile and tag are the starting values. A
        // missing service profile becomes a new empty one, so later assignments always have a
        // target.
        if (hostId != Guid.Empty)
        {
            definition= manager.QueryServerDefinitionById(hostId);
            serviceprofile = pmanager.GetServiceProfile(definition);
            if (serviceprofile == null)
            {
                serviceprofile = new ServiceProfile();
            }
            tag = manager.GetTagByHostId(hostId); 
        }
        else
        {
            definition = new ServerDefinition();
            serviceprofile = new ServiceProfile();
        }
        Guid groupId = TALTANORUtility.StringToGuid(Request["groupId"]);
        // The unit count stays 1 unless "selectchechbox" was posted. int.Parse then throws a
        // FormatException if "createunit" is not a whole number.
        if (!string.IsNullOrEmpty(Request["selectchechbox"]))
        {
            unit = int.Parse(Request["createunit"]);
        }
        if (!string.IsNullOrEmpty(Request["computername"]))
        {
            definition.HostName = Request["computername"];
        }
        if (!string.IsNullOrEmpty(Request["tag"]))
        {
            tag = Request["tag"];
        }
        // The password is overwritten only when the change checkbox was posted. Otherwise the
        // definition keeps whatever it already held.
        if (!string.IsNullOrEmpty(Request["passwordchangechechbox"]))
        {
            definition.Password = Request["password"];
        }
        int osNameValue = 0;
        List<DatastoreFile> drivers = new List<DatastoreFile>();
        if (!string.IsNullOrEmpty(Request["installosmanually"]))
        {
            osNameValue = TALTANORUtility.ParseStringToInt(Request["osNameValue"]);
            if (!string.IsNullOrEmpty(Request["driverListCombobx"]))
            {
                // In each driver entry, the first 32 characters are parsed as the datastore file
                // id and any remainder is the URL-encoded file name. Example: 32 id characters
                // followed by "setup%20drv.iso" gives the name "setup drv.iso". An entry shorter
                // than 32 characters makes Substring throw.
                string[] driversString = TALTANORUtility.StringSplit(Request["driverListCombobx"]);
                for (int i = 0; i < driversString.Length; i++)
                {
                    DatastoreFile driversImage = new DatastoreFile();
                    driversImage.Identifier = TALTANORUtility.StringToGuid(driversString[i].Substring(0, 32));
                    driversImage.Type = DatastoreFileType.IsoImage;
                    if (!string.IsNullOrEmpty(driversString[i].Substring(32)))
                    {
                        driversImage.Name = System.Web.HttpUtility.UrlDecode(driversString[i].Substring(32));
                    }

                    drivers.Add(driversImage);
                }
            }
        }
        if (!string.IsNullOrEmpty(Request["serviceprofile-checkbox"]))
        {
            // The start date comes from a JavaScript millisecond value converted to UTC.
            serviceprofile.ServiceStartDate = TALTANORUtility.ConvertJSDateValueToUTCDateTime(Request["startDate"]);
            if (!string.IsNullOrEmpty(Request["endDate"]))
            {
                long endDate = 0;
                endDate = long.Parse(Request["endDate"]);
                TimeSpan difference = TimeSpan.Parse("23:59:59.997");
                // Adds 23:59:59.997 as milliseconds (86,399,997) to the end date's millisecond
                // value. That moves the end to the last representable moment of the chosen day
                // before it is converted to UTC.
                endDate = endDate + (difference.Ticks / TimeSpan.TicksPerMillisecond);
                serviceprofile.ServiceEndDate = TALTANORUtility.ConvertJSDateValueToUTCDateTime(endDate.ToString());
            }
            serviceprofile.Owner = Request["serviceprofileowner"];
            serviceprofile.Actor = Request["principal"];
        }
        Guid templateId = TALTANORUtility.StringToGuid(Request["selected"]);
        Guid templateValue = Guid.Empty;
        if (!string.IsNullOrEmpty(Request["templatevalue"]))
        {
            templateValue = TALTANORUtility.StringToGuid(Request["templatevalue"]);
        }

        string[] nicType = null;
        List<NetworkProfile> networkProfile = new List<NetworkProfile>();
        if (!string.IsNullOrEmpty(Request["nicTypeArrayValue"]))
        {
            nicType = TALTANORUtility.StringSplit(Request["nicTypeArrayValue"]);
        }
        string[] networkName = MachineProfileUtility.GetVirtualNetworkName();
        // Each non-empty network name at position i is paired with nicType[i]. "network" maps to
        // Logical, "vlan" to NetworkAdapter, and "input" to both flags; any other value leaves
        // Type at its default. IndexId is i + 1, so it is 1-based and keeps gaps: names ["a", "",
        // "b"] give indexes 1 and 3.
        for (int i = 0; i < networkName.Length; i++)
        {
            if (!string.IsNullOrEmpty(networkName[i]))
            {
                NetworkProfile profile = new NetworkProfile();
                if ("network".Equals(nicType[i]))
                {
                    profile.Type = NetworkType.Logical;
                }
                else if ("vlan".Equals(nicType[i]))
                {
                    profile.Type = NetworkType.NetworkAdapter;
                }
                else if ("input".Equals(nicType[i]))
                {
                    profile.Type = NetworkType.NetworkAdapter | NetworkType.Logical;
                }
                profile.ConnectedDevice = networkName[i];
                profile.IndexId = i + 1;
                networkProfile.Add(profile);
            }
        }

        CustomProfile customProfile = new CustomProfile();
        // The manual-install path creates an empty VM with the OS name value and the driver
        // images. It passes no custom profile and no import data, and returns before any
        // host-profile fields are read.
        if (!string.IsNullOrEmpty(Request["installosmanually"]))//create empty VM 
        {
            iManager.CreateEmptyVMWithProfile(groupId, definition, unit, tag, true, osNameValue, drivers.ToArray(), serviceprofile, templateId, Guid.Empty, networkProfile.ToArray(), null, null, null, FileExtensionType.Other, null);
            return;
        }

        // No custom profile is sent in two cases. The first is when none of the OS settings,
        // DNS/WINS or host-profile fields were posted. The second is when "reference an existing
        // profile" is checked but no profile was picked.
        if ((string.IsNullOrEmpty(Request["ossetting-checkbox"])&&string.IsNullOrEmpty(Request["dns-wins-checkbox"])
            &&string.IsNullOrEmpty(Request["hostprofilelistcombox"]))||(!string.IsNullOrEmpty(Request["referenceprofile-checkbox"]) && string.IsNullOrEmpty(Request["hostprofilelistcombox"])))
        {
            customProfile = null;
        }
        else if (!string.IsNullOrEmpty(Request["referenceprofile-checkbox"]) && !string.IsNullOrEmpty(Request["hostprofilelistcombox"]))
        {
           // Referencing an existing profile uses the stored profile as-is, with no form fields
           // applied.
           customProfile=pmanager.GetHostProfile(ElementType.CustomProfile, TALTANORUtility.StringToGuid(Request["hostprofilelistcombox"]));
        }
        else
        {
            // Otherwise the form fields are applied on top of the profile picked in
            // "hostprofileandmodellistcombox", or on top of the new empty CustomProfile when
            // nothing was picked.
            if (!string.IsNullOrEmpty(Request["hostprofileandmodellistcombox"]))  //copy profile  and create new 
            {
                customProfile = pmanager.GetHostProfile(ElementType.CustomProfile, TALTANORUtility.StringToGuid(Request["hostprofileandmodellistcombox"]));
            }
            HostProfileUtility.UpdateBaseInfo(customProfile);
            UpdateHostProfileSetting(customProfile);
        } 
        // An import gets its VM format and file contents from the chosen file type. It also gets a
        // transfer ticket from the VM manager, which is passed into the create call and returned
        // to the client. The import path passes Guid.Empty instead of the template value.
        if ("import".Equals(Request["templateradio"]))//import vm
        {
            VirtualMachineFormat format = MachineUtility.GetVMFormatByType(Request["importfile"]);
            FileContents[] fileContents = MachineUtility.GetFileContentsByType(format);
            string ticket = iManager.GetTicketForFileTransfer();
            iManager.CreateEmptyVMWithProfile(groupId, definition, unit, tag, false, 0, null, serviceprofile, templateId, Guid.Empty, networkProfile.ToArray(), customProfile, null, fileContents, format.Type, ticket);
            serializerData.Add("ticket", ticket);
        }
        else
        {
            iManager.CreateEmptyVMWithProfile(groupId, definition, unit, tag, false, 0, null, serviceprofile, templateId, templateValue, networkProfile.ToArray(), customProfile, null,null,FileExtensionType.Other,null);
        }
    }
    /// <summary>
    /// OS settings are applied before DNS settings, on the same profile object.
    /// </summary>
    private void UpdateHostProfileSetting(CustomProfile profile)
    {
        UpdateOSSetting(profile);
        HostProfileUtility.UpdateDNSSetting(profile);
    }

    /// <summary>
    /// When the OS-settings checkbox is posted, it creates any missing definition objects and fills
    /// them from the form. Which fields are read depends on the profile's OS type flags. When the
    /// checkbox is not posted, it nulls the account profiles and both definitions, so the profile
    /// carries no OS section.
    /// </summary>
    private void UpdateOSSetting(CustomProfile profile)
    {
        if (!string.IsNullOrEmpty(Request["ossetting-checkbox"]))//hostosname,hostlicense,owner,organization,workgoupName,username,password,lisenceMode
        {
            profile.AccountProfiles = HostProfileUtility.SetAccountInformation(profile.AccountProfiles?.ToArray(), ProfileSource.Unknown);
            
            if (profile.OsCustomDefinition == null)
            {
                profile.OsCustomDefinition = new OsCustomDefinition();
            }
            if (profile.OrganizedDefinition == null)
            {
                profile.OrganizedDefinition = new OrganizedDefinition();
            }
            // This branch runs when the OS type has none of the Linux, Hpux or LinuxIpf flag
            // values fully set. It reads the owner, organization, time zone and product-key
            // fields.
            if ((profile.OsCustomSetting.OperatingSystemType & (OperatingSystemType.Linux)) != OperatingSystemType.Linux && (profile.OsCustomSetting.OperatingSystemType & (OperatingSystemType.Hpux)) != OperatingSystemType.Hpux && (profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.LinuxIpf) != OperatingSystemType.LinuxIpf)
            {

                profile.OrganizedDefinition.Owner = Request["owner"];
                profile.OrganizedDefinition.Organization = Request["organization"];
                profile.OrganizedDefinition.TimezoneCustomCode = Request["timezonelistcombox"];       
                profile.OrganizedDefinition.ProductId = Request["productkey"];
                // The license mode applies only when the WindowsServer or WindowsIpf flags are
                // present. Any value other than "perserver" means PerSeat, and the connection
                // count is read only for PerServer.
                if ((profile.OsCustomSetting.OperatingSystemType & (OperatingSystemType.WindowsServer)) == OperatingSystemType.WindowsServer || (profile.OsCustomSetting.OperatingSystemType & (OperatingSystemType.WindowsIpf)) == OperatingSystemType.WindowsIpf)
                {
                   
                    if ("perserver".Equals(Request["licensemode"]))                  
                    {
                        profile.OrganizedDefinition.LicenseMode = LicenseMode.PerServer;
                        profile.OrganizedDefinition.MaxConnection = TALTANORUtility.ParseStringToInt(Request["connectnumber"]);

                    }
                    else
                    {
                        profile.OrganizedDefinition.LicenseMode = LicenseMode.PerSeat;
                    }

                }

                // Any value other than "workgroup" is treated as a domain join. Choosing a
                // workgroup blanks the domain account and password so no earlier domain
                // credentials remain.
                if ("workgroup".Equals(Request["workgroupsetting"]))
                {
                    profile.OsCustomDefinition.DomainType = DomainType.WorkGroup;
                    profile.OsCustomDefinition.NetworkName = Request["workgroupname"];
                    profile.OsCustomDefinition.DomainAccount = string.Empty;
                    profile.OsCustomDefinition.DomainPassword = string.Empty;
                }
                else
                {
                    profile.OsCustomDefinition.DomainType = DomainType.Domain;
                    profile.OsCustomDefinition.NetworkName = Request["domainname"];
                    profile.OsCustomDefinition.DomainAccount = Request["domainaccount"];
                    profile.OsCustomDefinition.DomainPassword = Request["domainpassword"];
                }
            }
            else
            {
                // For Linux, HP-UX and Linux IPF types, the product id comes from "license" and
                // only the domain suffix is set.
                profile.OrganizedDefinition.ProductId = Request["license"];                    
                profile.OsCustomDefinition.DomainSuffix = Request["domainsuffix"];
            }
        }
        else
        {
            profile.AccountProfiles = null;
            profile.OsCustomDefinition = null;
            profile.OrganizedDefinition = null;
        }
    }

  
}
