/*
 * Answers form posts for creating and editing virtual-machine templates, choosing its work from
 * the "action" and "id" request values. The two "show" actions load a machine or a template
 * through manager interfaces looked up by type name. They fill a Hashtable with display values and
 * menu objects and write it to the response as JSON. The add and update actions read the submitted
 * fields back, build a new Scenario or change a loaded SoftwareDetail, and pass it to the VM
 * manager. The OS-type menu, time-zone menu, edition check and parameter parsing are shared by
 * both paths, so field names must match the keys read here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Plugins;
using System.Web;
using System.Web.SessionState;
using CustomProperty = ZenvoNor.Model.CustomProperty;
using License = ZenvoNor.Model.License;
using Machine = ZenvoNor.Model.Machine;
using Scenario = ZenvoNor.Model.Scenario;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

/// <summary>
/// Implementing IRequiresSessionState is what gives this handler a populated Session, which the
/// edit path needs to read the current perspective; without the marker interface that lookup would
/// have no session to read from.
/// </summary>
public class Virtual_Action_TemplateSettingAction : TALTANORPage, IRequiresSessionState
{
    /// <summary>
    /// The logger is named by the class's short type name rather than its namespace-qualified name.
    /// </summary>
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Virtual_Action_TemplateSettingAction).Name);
    /// <summary>
    /// PRODUCT and FUNCTION together key the stored page-size preference of the image list; both
    /// the row count and the page-size combo box use the same pair, so the table and the selector
    /// stay in agreement.
    /// </summary>
    private const string PRODUCT = "Virtual";
    private const string FUNCTION = "TemplateSetting.Image.PageSizes";

    protected void Page_Load(object sender, EventArgs e)
    {
        // The HttpRequest indexer searches the query string, form, cookies and server variables in
        // turn, so these values may arrive either as URL parameters or as posted fields.
        string action = Request["action"];
        string id = Request["id"];

        Hashtable hashtable = new Hashtable();

        // A non-empty id selects one of the four id-based actions; requests without an id can only
        // ask for the datastore list or the OS-name list.
        if (!string.IsNullOrEmpty(id))
        {
            Guid targetIdentifier = TALTANORUtility.StringToGuid(id);
            // An id that converts to Guid.Empty, or an action not listed below, falls through
            // without writing anything, leaving the response body empty.
            if (!Guid.Empty.Equals(targetIdentifier) && !string.IsNullOrEmpty(action))
            {
                switch (action)
                {
                    // For "showforadd" the id is the source virtual machine; for "showforedit" it
                    // is the template itself.
                    case "showforadd":
                        hashtable = getSerializerHashTableForAdd(targetIdentifier);
                        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
                        break;

                    case "showforedit":
                        hashtable = getSerializerHashTableForEdit(targetIdentifier);
                        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
                        break;

                    // The add and update actions write nothing to the response body.
                    case "addtemplate":
                        addTemplate(targetIdentifier);
                        break;

                    case "updatetemplate":
                        updateTemplate(targetIdentifier);
                        break;
                }
            }
        }
        else
        {
            // The two checks are independent rather than else-if, but an action string can match
            // only one of them.
            if ("updatevmfslist".Equals(action))
            {
                hashtable = UpdateVmfsComboxByVmServer();
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
            }

            if ("updateosname".Equals(action))
            {
                OsNameInformation[] osnameinformations = null;
                // "NO-OS" is the action value of the blank first entry built by CreateOSType; with
                // it, or with no OS type, the OS-name list stays null and an empty OS-name menu is
                // returned.
                if (!string.IsNullOrEmpty(Request["ostype"]) && !Request["ostype"].Equals("NO-OS"))
                {
                    OperatingSystemType type = WebConsole.Web.Util.HostProfileUtility.ConvertStringToOSType(Request["ostype"]);
                    IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                    osnameinformations = vmManager.EnumerateOsNameInformation(type);
                }

                hashtable.Add("OSName", WebConsole.Web.Util.HostProfileUtility.CreateOSMemu(osnameinformations, 0));

                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(hashtable));
            }
        }
    }

    /// <summary>
    /// 作成
    /// </summary>
    /// <param name="vmMachineIdentifier"></param>
    /// <returns></returns>
    private Hashtable getSerializerHashTableForAdd(Guid vmMachineIdentifier)
    {
        // Each key added here becomes a property of the JSON object written by Page_Load, so
        // renaming a key changes what the response carries.
        Hashtable hashtable = new Hashtable();

        IVMManager vmManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name)) as IVMManager;
        Machine vmMachine = vmManager.QueryMachine(vmMachineIdentifier);

        //override the default TALTANORPage.NodePath, but maintain it's task
        hashtable.Add("NodePath", TALTANORUtility.GetNodepath(vmMachine.Identifier.ToString("N"), (string)GetGlobalResourceObject("Messages", "Text_CreateTemplate"), "javascript:return void(0);"));
        hashtable.Add("VMName", vmMachine.Name);
        hashtable.Add("VMLocation", vmMachine.Location);

        // The VM server hosting this machine supplies the server name and both the server and
        // datastore menus, so the first datastore list belongs to the preselected server;
        // "updatevmfslist" refreshes it for another server.
        MachineDetail vmSMachineDetail = vmManager.GetVMServerMachineByVMMachineId(vmMachine.Identifier);
        hashtable.Add("VMSName", vmSMachineDetail.Machine.Name);
        hashtable.Add("VMServerList", MachineUtility.GetVmServerListCombox(vmSMachineDetail.Machine.Identifier));

        hashtable.Add("VMFSList", MachineUtility.GetVmfsListCombox(vmSMachineDetail.Machine.Identifier));

        // MachineType is tested as flags, each test requiring every bit of the named value; a type
        // with several bits set can therefore add more than one of the capability keys below.
        if ((vmMachine.Type & MachineType.Xen) == MachineType.Xen)
        {
            hashtable.Add("canCreateFullClone", true);
        }

        if ((vmMachine.Type & MachineType.VMware) == MachineType.VMware || (vmMachine.Type & MachineType.HyperV) == MachineType.HyperV)
        {
            hashtable.Add("hasfixedreplica", true);
        }

        if ((vmMachine.Type & MachineType.Kvm) == MachineType.Kvm)
        {
            hashtable.Add("isKVM", true);
        }

        // Machines reported as managed by VC also get "canCreateFullClone", whatever their
        // hypervisor flag.
        if (MachineUtility.IsManagedByVC(vmMachine))
        {
            hashtable.Add("canCreateFullClone", true);
        }

        // A new template starts with the profile disabled and no OS selected; CreateOSType(null)
        // selects no entry, because no enum value equals null.
        hashtable.Add("enableProfile", false);
        // OS Type
        hashtable.Add("OSType", CreateOSType(null));
        hashtable.Add("OSName", HostProfileUtility.CreateOSMemu(null, 0));

        // The preselected time zone comes from the "DefaultTimeZoneCode" environment setting; when
        // that setting is missing, a null code leaves every time-zone entry unselected.
        hashtable.Add("TimeZomeList", getTimeZomeListCombox(GetCurrentTimeZoneCode()));
        hashtable.Add("EditionLicense", getEditionLicenseType());

        // The snapshot table lists the machine's snapshots for choosing the one a linked clone is
        // based on; addTemplate reads the choice back from "snapshotName".
        hashtable.Add("snapshotlist", CreateSnapshotListTableView(vmMachineIdentifier));


        string imageName = vmManager.GetDefaultImageName(vmMachineIdentifier, Guid.Empty);
        hashtable.Add("imageDefoultName", imageName);

        CustomProperty[] customProperties = null;

        // get parameter settings
        customProperties = vmManager.EnumerateCustomPropertyOfVirtualMachine(vmMachineIdentifier);

        hashtable.Add("paratertablelist", MachineProfileUtility.InitParameterListTable(customProperties));

        // Owner and organization start from the localized default texts, the same fallbacks the
        // edit path uses when a profile lacks them.
        hashtable.Add("OwnerName", Resources.Messages.Text_WindowsUser);
        hashtable.Add("OrganizationName", Resources.Messages.Text_Organization);

        return hashtable;
    }

    /// <summary>
    /// 作成スナップショットの詳細
    /// </summary>
    /// <param name="vmMachineIdentifier"></param>
    /// <returns></returns>
    private TALTANORTableView CreateSnapshotListTableView(Guid vmMachineIdentifier)
    {
        // The table is built from every snapshot the VM manager enumerates for this machine id.
        IVMManager vmManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name)) as IVMManager;
        Snapshot[] snapshotInformation = vmManager.EnumerateSnapshotByMachineId(vmMachineIdentifier);

        return MachineUtility.InitSnapshotListTable(snapshotInformation, 3);
    }

    /// <summary>
    /// 変更
    /// </summary>
    /// <param name="templateIdentifier"></param>
    /// <returns></returns>
    private Hashtable getSerializerHashTableForEdit(Guid templateIdentifier)
    {
        // The JSON key set here differs by template type, so the response carries only the keys
        // that apply to the loaded template.
        Hashtable hashtable = new Hashtable();

        IScenarioManager scenarioManager = (TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name)) as IScenarioManager;
        SoftwareDetail templateDetail = scenarioManager.GetSoftwareDetailBySoftwareId(templateIdentifier);

        IMachineManager vmManager = (TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name)) as IMachineManager;

        // The machine name stored with the template is the starting VMName; for plain full-clone
        // templates it may be replaced further down.
        hashtable.Add("VMName", templateDetail.MachineName);

        // A Guid.Empty MachineId means no source machine is recorded, and then VMLocation and
        // VMSName are left out of the response.
        if (templateDetail.MachineId != Guid.Empty)
        {
            MachineDetail vmMachine = vmManager.GetMachineDetailByMachineId(templateDetail.MachineId);

            hashtable.Add("VMLocation", vmMachine.Machine.Location);

            if (vmMachine.ExtendedParameters.ContainsKey("VmsManagerName"))
            {
                hashtable.Add("VMSName", vmMachine.ExtendedParameters["VmsManagerName"]);
            }
        }

        // "hasSetPassword" is sent only for templates that carry none of the FullClone, HW and
        // LinkedClone flags and have a non-null stored password. An empty-string password still
        // counts. The value is the string "true", not a boolean.
        if ((templateDetail.Type & ScenarioType.FullClone) != ScenarioType.FullClone
            && (templateDetail.Type & ScenarioType.HW) != ScenarioType.HW
            && (templateDetail.Type & ScenarioType.LinkedClone) != ScenarioType.LinkedClone
            && templateDetail.ScenarioImage != null
            && templateDetail.ScenarioImage.MasterMachinePassword != null)
        {
            //テンプレート更新時に、パスワードを記入する時必ず推薦したので、これ以降を改善することもできる
            hashtable.Add("hasSetPassword", "true");
        }

        // The current perspective comes from the session; its name decides how the node path and
        // parent id are built below.
        IPerspectiveManager pm = Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective perspective = pm.CurrentPerspective;
        string viewName = perspective.Name;

        // In the "Resource" view the node path and ParentId use the template's own id. In any
        // other view they use the "parentid" request value, with the template name as the last
        // path element.
        if ("Resource".Equals(viewName))
        {
            hashtable.Add("ViewName", viewName);
            hashtable.Add("NodePath", TALTANORUtility.GetNodepath(templateDetail.Identifier.ToString("N")));
            hashtable.Add("ParentId", templateDetail.Identifier.ToString("N"));
        }
        else
        {
            hashtable.Add("NodePath", TALTANORUtility.GetNodepath(Request["parentid"], templateDetail.Name, "javascript:return void(0);"));
            hashtable.Add("ViewName", viewName);
            hashtable.Add("ParentId", Request["parentid"]);
        }

        hashtable.Add("TemplateName", templateDetail.Name);
        hashtable.Add("TemplateDescription", templateDetail.Description);
        hashtable.Add("Cost", templateDetail.Cost);

        // Only linked-clone and full-clone templates get an image list, a page-size selector and a
        // default image; the default image id is read from ScenarioImage.
        if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone ||
            (templateDetail.Type & ScenarioType.FullClone) == ScenarioType.FullClone)
        {

            // The same PRODUCT/FUNCTION pair is passed to the page-size combo box two lines below,
            // so the table height and the selector agree.
            int maxRows = TALTANORUtility.GetCurrentPageSize(null, PRODUCT, FUNCTION);

            hashtable.Add("imagelist", CreateImageListTableView(templateDetail, maxRows));
            hashtable.Add("imagelistcountcombBox", TALTANORUtility.CreatePageSizeSelectComboBox("imagelist", null, PRODUCT, FUNCTION));
            hashtable.Add("defaultimage", templateDetail.ScenarioImage.Identifier.ToString("N"));
        }

        // Hardware-profile-clone templates skip every OS-customization key; from this branch the
        // response gains only "templatetype" = "hwprofileclone".
        if ((templateDetail.Type & ScenarioType.HardwareProfileClone) == ScenarioType.HardwareProfileClone) {
            hashtable.Add("templatetype", "hwprofileclone");
        } else {
            IVMManager vmManager2 = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

            CustomProfile customprofile = templateDetail.CustomProfile;
            if (customprofile != null)
            {
                // The profile counts as enabled only when an organized definition exists and its
                // Owner is non-empty.
                bool isEnableOrganizedDefinition = (customprofile.OrganizedDefinition != null && !string.IsNullOrEmpty(customprofile.OrganizedDefinition.Owner));

                hashtable.Add("enableProfile", isEnableOrganizedDefinition);

                if (customprofile.OsCustomSetting != null)
                {
                    hashtable.Add("OSType", CreateOSType(customprofile.OsCustomSetting.OperatingSystemType));
                    hashtable.Add("OSName", WebConsole.Web.Util.HostProfileUtility.initOSNameByType(customprofile.OsCustomSetting.OperatingSystemType, customprofile.OsCustomSetting.OperatingSystemNameCode));
                }
                else
                {
                    hashtable.Add("OSType", CreateOSType(null));
                    hashtable.Add("OSName", WebConsole.Web.Util.HostProfileUtility.CreateOSMemu(null, 0));
                }
                // A null owner or organization falls back to the localized default text; an empty
                // string is sent unchanged.
                hashtable.Add("OwnerName", customprofile.OrganizedDefinition.Owner == null ? Resources.Messages.Text_WindowsUser : customprofile.OrganizedDefinition.Owner);
                hashtable.Add("OrganizationName", customprofile.OrganizedDefinition.Organization == null ? Resources.Messages.Text_Organization : customprofile.OrganizedDefinition.Organization);
                // A saved time-zone code is preselected; otherwise the environment's default code
                // is used, as on the add screen.
                if (customprofile.OrganizedDefinition.TimezoneCustomCode != null)
                {
                    hashtable.Add("TimeZomeList", getTimeZomeListCombox(customprofile.OrganizedDefinition.TimezoneCustomCode));
                }
                else
                {
                    hashtable.Add("TimeZomeList", getTimeZomeListCombox(GetCurrentTimeZoneCode()));
                }

                hashtable.Add("ProductKey", customprofile.OrganizedDefinition.ProductId);
                hashtable.Add("LicenseMode", WebConsole.Web.Util.TALTANORUtility.ConvertEnumTypeToString(customprofile.OrganizedDefinition.LicenseMode));
                hashtable.Add("MaxConnection", customprofile.OrganizedDefinition.MaxConnection.ToString());
            }
            else
            {
                hashtable.Add("OwnerName", Resources.Messages.Text_WindowsUser);
                hashtable.Add("OrganizationName", Resources.Messages.Text_Organization);
                hashtable.Add("enableProfile", false);
                // OS Type
                hashtable.Add("OSType", CreateOSType(null));
                hashtable.Add("OSName", WebConsole.Web.Util.HostProfileUtility.CreateOSMemu(null, 0));
                hashtable.Add("TimeZomeList", getTimeZomeListCombox(GetCurrentTimeZoneCode()));
            }

            hashtable.Add("EditionLicense", getEditionLicenseType());

            // The type string sent back follows the flags. LinkedClone gives "linkedclone" and
            // FullClone gives "diskclone". Neither flag gives "fullclone", which matches
            // addTemplate, where a "fullclone" request creates a template without the FullClone
            // flag.
            if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone)
            {
                hashtable.Add("templatetype", "linkedclone");
            }
            else if ((templateDetail.Type & ScenarioType.FullClone) == ScenarioType.FullClone)
            {
                hashtable.Add("templatetype", "diskclone");
            }
            else
            {
                // For this type the datastore menu holds a single entry, the template's stored
                // location, instead of a list queried from a server.
                hashtable.Add("VMFSList", getVmfsListComboxByTemplateLocation(templateDetail.Location));
                hashtable.Add("templatetype", "fullclone");

                //workaround NSFunc 1.2.0-0013 VM名がテンプレートの名前で変更され
                if (templateDetail.MachineProfile != null && templateDetail.MachineProfile.ComputerSystemProfile != null
                    && !string.IsNullOrEmpty(templateDetail.MachineProfile.ComputerSystemProfile.Name))
                {
                    // Hashtable.Add throws on an existing key, so the VMName set earlier is
                    // removed first and then replaced with the computer-system name from the
                    // machine profile.
                    hashtable.Remove("VMName");
                    hashtable.Add("VMName", templateDetail.MachineProfile.ComputerSystemProfile.Name);
                }

            }
        }

        // Without a machine profile or custom-setting profile the parameter table is built from
        // null; a null Properties list also reaches it as null through the ?. operator.
        if (templateDetail.MachineProfile != null && templateDetail.MachineProfile.CustomSettingProfile != null)
        {
            hashtable.Add("paratertablelist", MachineProfileUtility.InitParameterListTable(templateDetail.MachineProfile.CustomSettingProfile.Properties?.ToArray()));
        }
        else
        {
            hashtable.Add("paratertablelist", MachineProfileUtility.InitParameterListTable(null));
        }
        return hashtable;
    }

    /// <summary>
    /// Create image table.
    /// </summary>
    /// <param name="templateDetail"></param>
    /// <param name="maxRows"></param>
    /// <returns></returns>
    private TALTANORTableView CreateImageListTableView(SoftwareDetail templateDetail, int maxRows)
    {
        // The manager returns each image of the template paired with an integer, and the table is
        // built from that dictionary together with the template and the "parentid" request value.
        IVMManager vmManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name)) as IVMManager;
        Dictionary<ScenarioImage, int> scenarioInformations = vmManager.EnumerateScenarioImageOfTemplate(templateDetail.Identifier);

        TALTANORTableView listTableView = ScenarioUtility.InitimageListTable(scenarioInformations, maxRows, Request["parentid"], templateDetail);
        // The table builder receives the template, and the sort column index used differs by
        // template type: 4 for linked clones, 3 for the others.
        if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone)
        {
            listTableView.tableModel.Sort(4, false);
        }
        else
        {
            listTableView.tableModel.Sort(3, false);
        }
        return listTableView;
    }

    /// <summary>
    /// Builds a one-entry datastore menu from a stored location; a null location gives an empty
    /// menu. An item id is the menu id plus the location, so a location "ds1" gives the id
    /// "vmfslistcomboxds1".
    /// </summary>
    private TALTANORMenu getVmfsListComboxByTemplateLocation(string location)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vmfslistcombox";
        menu.name = "vmfslistcombox";
        if (location != null)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.name = location;
            item.id = menu.id + location;
            menu.Add(item);
        }
        return menu;
    }

    /// <summary>
    /// Serves "updatevmfslist": the selected server id arrives in "vmserveridentifier" and only the
    /// "VMFSList" key is returned.
    /// </summary>
    private Hashtable UpdateVmfsComboxByVmServer()
    {
        Hashtable hashtable = new Hashtable();
        Guid vmServerIdentifier = TALTANORUtility.StringToGuid(Request["vmserveridentifier"]);
        hashtable.Add("VMFSList", MachineUtility.GetVmfsListCombox(vmServerIdentifier));

        return hashtable;
    }

    /// <summary>
    /// Returns "VPCC" when the license summary's edition has all bits of either the starter or the
    /// standard value set. It returns "Other" in every other case, including a null summary.
    /// CreateOSType calls this twice per menu, and each call asks the license manager again.
    /// </summary>
    private string getEditionLicenseType()
    {
        string type = "Other";
        ILicenseManager manager = (TALTANORUtility.GetManagerByType(typeof(ILicenseManager).Name)) as ILicenseManager;
        License licenseSummary = manager.GetLicenseSummary();
        if (licenseSummary != null)
        {
            if ((licenseSummary.Edition & EditionLicense.VpccStarter) == EditionLicense.VpccStarter
            || (licenseSummary.Edition & EditionLicense.VpccStandard) == EditionLicense.VpccStandard)
            {
                type = "VPCC";
            }
        }
        return type;
    }


    /// <summary>
    /// Builds a new Scenario from the form and creates it on the VM manager. Besides the source
    /// machine, the template type chooses which other submitted fields are passed.
    /// </summary>
    private void addTemplate(Guid vmMachieIdentifier)
    {
        IVMManager vmManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name)) as IVMManager;
        Machine vmMachine = vmManager.QueryMachine(vmMachieIdentifier);

        Scenario template = new Scenario();
        template.Type = ScenarioType.Template;
        string imageName = Request["imagename"];

        // The password stays null unless both "update" and "updatepassword" are "true"; in that
        // case an absent or empty "password" becomes string.Empty, so CreateTemplate can tell a
        // blank password from none.
        string password = null;

        if (!string.IsNullOrEmpty(Request["templatename"]))
        {
            template.Name = Request["templatename"];
        }

        if (Request["description"] != null)
        {
            template.Description = Request["description"];
        }

        if ("true".Equals(Request["update"]))
        {
            if ("true".Equals(Request["updatepassword"]))
            {
                if (!string.IsNullOrEmpty(Request["password"]))
                {
                    password = Request["password"];
                }
                else
                {
                    password = string.Empty;
                }
            }
        }

        // The cost defaults to 1 when no "cost" field is posted.
        template.Cost = Request["cost"] != null ? int.Parse(Request["cost"]) : 1;
        template.ExtendedParameters.Clear();

        CustomProfile customProfile = null;
        // The helper returns null when no OS was chosen; an empty profile is then used so the
        // parameter properties still have somewhere to go.
        customProfile = setCustomProfileInfomation(customProfile);
        if (customProfile == null)
        {
            customProfile = new CustomProfile();
        }
        // The properties get Guid.Empty as their target id, since the template has no identifier
        // before it is created.
        customProfile.CustomProperties.Clear(); foreach (CustomProperty item in SetParameterSetting(Guid.Empty)) customProfile.CustomProperties.Add(item);

        bool isVM2012 = false;
        if (!string.IsNullOrEmpty(Request["vmmode"]))
        {
            isVM2012 = bool.Parse(Request["vmmode"]);
        }

        // Type mapping. "fullclone" keeps Template alone and passes false instead of the vmmode
        // flag. "hwprofileclone" adds VMScenario and HardwareProfileClone. "linkedclone" adds
        // VMScenario and LinkedClone with snapshot and fixed-replica settings. Any other value
        // adds VMScenario and FullClone.
        if (Request["templatetype"] == "fullclone")
        {
            // vmserver id
            Guid vmServerIdentifier = TALTANORUtility.StringToGuid(Request["vmserverlistcombox"]);

            // vmfs id
            Guid vmfsIdentifier = TALTANORUtility.StringToGuid(Request["vmfslistcombox"]);

            vmManager.CreateTemplate(template, customProfile, vmMachine, vmServerIdentifier,
                                     vmfsIdentifier, null, imageName, false, false, password);
        }
        else
        {
            template.Type |= ScenarioType.VMScenario;

            // The hardware-profile clone ignores the server and datastore fields and any password:
            // it passes Guid.Empty for both ids and null for the password.
            if (Request["templatetype"] == "hwprofileclone") {
                template.Type |= ScenarioType.HardwareProfileClone;

                vmManager.CreateTemplate(template, customProfile, vmMachine, Guid.Empty, Guid.Empty, null, imageName, false, false, null);
            } else {
                if (Request["templatetype"] == "linkedclone")
                {
                    // vmserver id
                    Guid vmServerIdentifier = TALTANORUtility.StringToGuid(Request["vmserverlistcombox"]);

                    // vmfs id
                    Guid vmfsIdentifier = TALTANORUtility.StringToGuid(Request["vmfslistcombox"]);

                    // snapshot name
                    string snapshotName = Request["snapshotName"];

                    // if fixed replica
                    bool isFixedReplica = false;
                    // "fixedreplica" is read only for linked clones; when absent it stays false.
                    if (!string.IsNullOrEmpty(Request["fixedreplica"]))
                    {
                        isFixedReplica = bool.Parse(Request["fixedreplica"]);
                    }

                    template.Type |= ScenarioType.LinkedClone;

                    vmManager.CreateTemplate(template, customProfile, vmMachine, vmServerIdentifier, vmfsIdentifier,
                                             snapshotName, imageName, isFixedReplica, isVM2012, password);
                }
                else
                {
                    // vmserver id
                    Guid vmServerIdentifier = TALTANORUtility.StringToGuid(Request["vmserverlistcombox"]);

                    // vmfs id
                    Guid vmfsIdentifier = TALTANORUtility.StringToGuid(Request["vmfslistcombox"]);

                    template.Type |= ScenarioType.FullClone;

                    vmManager.CreateTemplate(template, customProfile, vmMachine, vmServerIdentifier,
                                             vmfsIdentifier, null, imageName, false, isVM2012, password);
                }
            }
        }
    }

    /// <summary>
    /// Changes and returns the profile passed in, creating it or its OS setting when missing. A
    /// blank or "NO-OS" OS type returns null, which in updateTemplate removes the template's
    /// profile. OS types other than Windows and Linux get the OS fields set but keep their account
    /// and organized definition.
    /// </summary>
    private CustomProfile setCustomProfileInfomation(CustomProfile customProfile)
    {
        string ostype = Request["ostypelist"];
        if (string.IsNullOrEmpty(ostype) || "NO-OS".Equals(ostype))
        {
            customProfile = null;
        }
        else
        {

            if (customProfile == null)
            {
                customProfile = new CustomProfile();
            }
            if (customProfile.OsCustomSetting == null)
            {
                customProfile.OsCustomSetting = new OsCustomSetting();
            }
            customProfile.OsCustomSetting.OperatingSystemType = HostProfileUtility.ConvertStringToOSType(ostype);
            // The OS name code is parsed from "osnamelist", the menu whose entries the
            // "updateosname" action returns.
            customProfile.OsCustomSetting.OperatingSystemNameCode = TALTANORUtility.ParseStringToInt(Request["osnamelist"]);

            if (!string.IsNullOrEmpty(ostype))
            {
                // Windows server and client are matched by comparing the posted text with the same
                // display names CreateOSType uses as item actions.
                if (ostype.Equals(WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.WindowsServer)) || ostype.Equals(WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.WindowsClient)))
                {
                    customProfile.OsCustomSetting.DefaultAccount = "Administrator";
                    // Any non-empty "enableprofile" value turns the organized definition on. Only
                    // posted fields overwrite it, so an edited profile keeps values for fields
                    // that were not sent; without the flag the definition is dropped.
                    if (!string.IsNullOrEmpty(Request["enableprofile"]))
                    {
                        if (customProfile.OrganizedDefinition == null)
                        {
                            customProfile.OrganizedDefinition = new OrganizedDefinition();
                        }

                        if (Request["oslicencename"] != null)
                        {
                            customProfile.OrganizedDefinition.Owner = Request["oslicencename"];
                        }

                        if (Request["organizationname"] != null)
                        {
                            customProfile.OrganizedDefinition.Organization = Request["organizationname"];
                        }

                        if (Request["timezonelistcombox"] != null)
                        {
                            customProfile.OrganizedDefinition.TimezoneCustomCode = Request["timezonelistcombox"];
                        }

                        if (Request["productkey"] != null)
                        {
                            customProfile.OrganizedDefinition.ProductId = Request["productkey"];
                        }

                        // License mode applies only to Windows server. "perserver" selects
                        // PerServer, and any other posted value selects PerSeat. When
                        // "licensemode" is absent the existing mode is kept. Windows client is
                        // always PerSeat.
                        if (ostype.Equals(WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.WindowsServer)))
                        {
                            if (Request["licensemode"] != null)
                            {
                                if (Request["licensemode"].Equals("perserver"))
                                {
                                    customProfile.OrganizedDefinition.LicenseMode = LicenseMode.PerServer;
                                    // The connection count defaults to 1 when "connectnumber" is
                                    // empty: "" gives 1 and "25" gives 25.
                                    customProfile.OrganizedDefinition.MaxConnection = !string.IsNullOrEmpty(Request["connectnumber"]) ? int.Parse(Request["connectnumber"]) : 1;

                                }
                                else
                                {
                                    customProfile.OrganizedDefinition.LicenseMode = LicenseMode.PerSeat;
                                }
                            }
                        }
                        else
                        {
                            customProfile.OrganizedDefinition.LicenseMode = LicenseMode.PerSeat;
                        }
                    }
                    else
                    {
                        customProfile.OrganizedDefinition = null;
                    }
                }
                else if (ostype.Equals(WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.Linux)))
                {
                    // Linux templates carry no organized definition, and the default account
                    // becomes "root".
                    customProfile.OrganizedDefinition = null;
                    customProfile.OsCustomSetting.DefaultAccount = "root";
                }
            }
        }
        return customProfile;
    }


    /// <summary>
    /// Applies the edit form to a loaded template and saves it through the VM manager, with a flag
    /// telling whether the password should be written.
    /// </summary>
    private void updateTemplate(Guid templateIdentifier)
    {
        bool isUpdatePassword = false;
        IScenarioManager tempManager = (TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name)) as IScenarioManager;
        SoftwareDetail templateDetail = tempManager.GetSoftwareDetailBySoftwareId(templateIdentifier);

        templateDetail.Cost = Request["cost"] != null ? int.Parse(Request["cost"]) : 1;

        // A non-empty "parameterArray" replaces the properties, creating the machine profile or
        // custom-setting profile as needed. When it is empty the whole custom-setting profile is
        // removed, so posting no parameters deletes every stored one.
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
        {
            CustomSettingProfile customSettingProfile = new CustomSettingProfile();
            if (templateDetail.MachineProfile == null)
            {
                MachineProfile machineProfile = new MachineProfile();
                customSettingProfile.Properties = SetParameterSetting(templateIdentifier).ToArray();
                machineProfile.CustomSettingProfile = customSettingProfile;
                templateDetail.MachineProfile = machineProfile;
            }
            else if (templateDetail.MachineProfile.CustomSettingProfile == null)
            {
                customSettingProfile.Properties = SetParameterSetting(templateIdentifier).ToArray();
                templateDetail.MachineProfile.CustomSettingProfile = customSettingProfile;
            }
            else
            {
                templateDetail.MachineProfile.CustomSettingProfile.Properties = SetParameterSetting(templateIdentifier).ToArray();
            }
        }
        else if (templateDetail.MachineProfile != null)
        {
            templateDetail.MachineProfile.CustomSettingProfile = null;
        }

        if (Request["description"] != null)
        {
            templateDetail.Description = Request["description"];
        }

        // Password flag trace: "update" and "updatepassword" both "true" set the new password and
        // the flag. "update" alone leaves both untouched. Any other "update" clears the password
        // to null and sets the flag. The flag then stays true only if "isfullclone" parses as
        // true.
        if ("true".Equals(Request["update"]))
        {
            if ("true".Equals(Request["updatepassword"]))
            {
                if (!string.IsNullOrEmpty(Request["password"]))
                {
                    templateDetail.ScenarioImage.MasterMachinePassword = Request["password"];
                }
                else
                {
                    templateDetail.ScenarioImage.MasterMachinePassword = string.Empty;
                }
                isUpdatePassword = true;
            }
        }
        else
        {
            templateDetail.ScenarioImage.MasterMachinePassword = null;
            isUpdatePassword = true;
        }

        // "isfullclone" must parse as true for the flag to survive; for example, with update
        // "false" and isfullclone "true", a null password is saved with the flag set.
        if (string.IsNullOrEmpty(Request["isfullclone"]) || !bool.Parse(Request["isfullclone"]))
        {
            isUpdatePassword = false;
        }


        if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone || (templateDetail.Type & ScenarioType.FullClone) == ScenarioType.FullClone)
        {

            // For linked and full clones the posted "imageId" becomes the template's image
            // identifier, which the edit screen shows as "defaultimage".
            Guid scenarioImageId = TALTANORUtility.StringToGuid(Request["imageId"]);
            templateDetail.ScenarioImage.Identifier = scenarioImageId;
        }

        // The name changes only for hardware-profile, linked-clone or full-clone templates; other
        // templates ignore "templatename". Every type except hardware-profile clones also has its
        // custom profile rebuilt from the OS fields.
        if ((templateDetail.Type & ScenarioType.HardwareProfileClone) == ScenarioType.HardwareProfileClone) {
            if (!string.IsNullOrEmpty(Request["templatename"])) {
                templateDetail.Name = Request["templatename"];
            }
        } else {
            templateDetail.CustomProfile = setCustomProfileInfomation(templateDetail.CustomProfile);

            if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone || (templateDetail.Type & ScenarioType.FullClone) == ScenarioType.FullClone)
            {
                if (!string.IsNullOrEmpty(Request["templatename"]))
                {
                    templateDetail.Name = Request["templatename"];
                }
            }
        }

        IVMManager vmManager = (TALTANORUtility.GetManagerByType(typeof(IVMManager).Name)) as IVMManager;
        vmManager.UpdateSoftwareDetail(templateDetail, isUpdatePassword);
    }

    /// <summary>
    /// Builds the time-zone menu from every non-null entry ModelUtility returns. An entry is
    /// selected when its code's string form equals the given code, so a null or empty code selects
    /// none. Each item id is the menu id plus the code.
    /// </summary>
    private TALTANORMenu getTimeZomeListCombox(string timezoneCode)
    {
        TimeZoneInformation[] timeZoneInformations = ModelUtility.EnumTimeZones();
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "timezonelistcombox";
        menu.name = "timezonelistcombox";
        if (timeZoneInformations != null && timeZoneInformations.Length > 0)
        {
            foreach (TimeZoneInformation timeZoneInformation in timeZoneInformations)
            {
                if (timeZoneInformation != null)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    if (!string.IsNullOrEmpty(timezoneCode))
                    {
                        if (timeZoneInformation.TimeZoneCode.ToString().Equals(timezoneCode))
                        {
                            item.selected = true;
                        }
                    }
                    item.action = timeZoneInformation.TimeZoneCode.ToString();
                    item.name = timeZoneInformation.Display;
                    item.id = menu.id + timeZoneInformation.TimeZoneCode.ToString();
                    menu.Add(item);
                }
            }
        }
        return menu;
    }

    /// <summary>
    /// Returns null when the environment settings are missing or lack "DefaultTimeZoneCode";
    /// getTimeZomeListCombox then selects no entry.
    /// </summary>
    private string GetCurrentTimeZoneCode()
    {
        IEnvironmentSettingManager manager = (TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name)) as IEnvironmentSettingManager;
        Dictionary<string, string> dictEnv = manager.EnumerateEnvironmentSettings();
        if (dictEnv != null && dictEnv.ContainsKey("DefaultTimeZoneCode"))
        {
            return dictEnv["DefaultTimeZoneCode"];
        }
        return null;
    }

    /// <summary>
    /// The parameter is an object, so OperatingSystemType.X.Equals(type) matches only a boxed
    /// OperatingSystemType of the same value; null matches nothing. The menu starts with a blank
    /// "NO-OS" entry. Under a VPCC edition Windows server and Linux are left out, so the menu lists
    /// only the blank entry and Windows client.
    /// </summary>
    private TALTANORMenu CreateOSType(object type)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "ostypelist";
        menu.name = "ostypelist";

        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.id = menu.id + "nothing";
            item.name = "";
            item.action = "NO-OS";
            menu.Add(item);
        }

        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            string opname = WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.WindowsServer);
            item.id = opname;
            item.name = opname;
            item.action = opname;
            if (OperatingSystemType.WindowsServer.Equals(type))
            {
                item.selected = true;
            }
            if (!"VPCC".Equals(getEditionLicenseType()))
            {
                menu.Add(item);
            }
        }

        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            string opname = WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.WindowsClient);
            item.id = opname;
            item.name = opname;
            item.action = opname;
            if (OperatingSystemType.WindowsClient.Equals(type))
            {
                item.selected = true;
            }
            {
                menu.Add(item);
            }
        }

        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            string opname = WebConsole.Web.Util.MachineUtility.GetOperatingSystem(OperatingSystemType.Linux);
            item.id = opname;
            item.name = opname;
            item.action = opname;
            if (OperatingSystemType.Linux.Equals(type))
            {
                item.selected = true;
            }
            if (!"VPCC".Equals(getEditionLicenseType()))
            {
                menu.Add(item);
            }
        }
        return menu;
    }

    /// <summary>
    /// パタメータ設定
    /// </summary>
    /// <param name="targetId"></param>
    /// <returns></returns>
    private static List<CustomProperty> SetParameterSetting(Guid targetId)
    {
        // Returns an empty list when "parameterArray" is absent or empty. HttpContext.Current is
        // used because this static method cannot reach the page's own Request property.
        List<CustomProperty> properties = new List<CustomProperty>();
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
        {
            string[] array = new string[0];
            // The posted format is comma-separated entries, each holding a name and a value
            // separated by '|', both URL-encoded.
            array = TALTANORUtility.StringSplit(HttpContext.Current.Request["parameterArray"], ',');
            if (array != null && array.Length > 0)
            {
                for (int i = 0; i < array.Length; i++ )
                {
                    string[] ary2 = new string[0];
                    CustomProperty customproperty = new CustomProperty();

                    customproperty.TargetType = ElementType.Scenario;
                    customproperty.TargetId = targetId;

                    ary2 = TALTANORUtility.StringSplit(array[i], '|');
                    // HttpUtility.UrlDecode turns '+' into a space, so each '+' is first rewritten
                    // as "%2b" and decodes to a literal plus: "a+b|x%20y" gives the name "a+b" and
                    // the value "x y".
                    customproperty.Name = HttpUtility.UrlDecode(ary2[0].Replace("+", "%2b"));
                    customproperty.Value = HttpUtility.UrlDecode(ary2[1].Replace("+", "%2b"));
                    properties.Add(customproperty);
                }

            }
        }
        return properties;
    }
}
