/*
 * Handles one host-profile request per call: Page_Load reads the "action" parameter and either
 * builds a Hashtable of view data for showing, editing, loading or re-typing a profile, or reads
 * the posted form into a CustomProfile and hands it to the IProfileManager to create or update.
 * The init methods turn a profile into nested hashtables, menus and table views. The Update
 * methods go the other way, each copying its own form fields into one part of the profile, in the
 * order UpdateHostProfileSetting sets. A dictionary of password flags, keyed "DomainPassword", is
 * filled during that pass and passed to the manager with the profile. Every request ends by
 * writing the view hashtable as JSON, and that hashtable stays empty for add and edit.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.Web;

using log4net;

using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using Resources;

public partial class Resource_Profile_Action_AddHostProfileAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Profile_Action_AddHostProfileAction).Name);

    /// <summary>
    /// Dispatches on Request["action"]. A missing or unknown action adds nothing, so the response
    /// is the serialized empty hashtable, the same as for "add" and "edit", whose results are not
    /// returned to the client.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Holds the whole response. Each branch adds only the keys its client screen reads, so
        // which keys are present depends on the action.
        Hashtable view = new Hashtable();

        Guid hostProfileID = Guid.Empty;
        IProfileManager pManager = null;
        // Stays an empty profile for "showadd" and "changeos". initHostProfile uses the OS type
        // argument only when a profile has no OsCustomSetting, so for these branches the OS type
        // passed in decides the layout.
        CustomProfile hostProfile = new CustomProfile();

        //get action from request.
        string action = Request["action"];
        switch (action)
        {
            case "showadd":
                // For a new profile the breadcrumb label comes from the page's local "Text_Add"
                // resource, since there is no profile name yet.
                view.Add("nodepath", TALTANORUtility.GetNodepath(Request["nodeid"], (string)GetLocalResourceObject("Text_Add"), "javascript:void(0);"));
                view.Add("isadd", true);
                view.Add("baseinfo", initBaseInfo(null));
                // The profile list is filtered by the same WindowsServer type that
                // initBaseInfo(null) preselects, so the OS combo and the profile list agree on
                // first display.
                view.Add("hostprofilelistcombox", initHostProfileCombox(ModelUtility.ConvertOsTypeToString(OperatingSystemType.WindowsServer))); 
                view.Add("hostprofile", initHostProfile(hostProfile,OperatingSystemType.WindowsServer));
                break;
            case "showedit":
                //get id from request.
                hostProfileID = TALTANORUtility.StringToGuid(Request["id"]);
                pManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                // The edit branch reads hostProfile.OsCustomSetting directly below, so it relies
                // on the stored profile having one.
                hostProfile = pManager.GetHostProfile(ElementType.CustomProfile, hostProfileID);

                view.Add("nodepath", TALTANORUtility.GetNodepath(Request["nodeid"], hostProfile.ProfileName, "javascript:void(0);"));
                view.Add("baseinfo", initBaseInfo(hostProfile));
                view.Add("resourcemanagedid", hostProfile.OsCustomSetting.TenantId);
                // The deleted-group flag is forwarded only when the extended parameters contain
                // it. UpdateBaseInfo later compares the stored value with the string "false" when
                // it decides whether to overwrite the tenant.
                if (hostProfile.OsCustomSetting.ExtendedParameters != null && hostProfile.OsCustomSetting.ExtendedParameters.ContainsKey("isDeletedGroup"))
                {
                    view.Add("isdeletedgroup", hostProfile.OsCustomSetting.ExtendedParameters["isDeletedGroup"]);
                }
                view.Add("hostprofile", initHostProfile(hostProfile, hostProfile.OsCustomSetting.OperatingSystemType));
                break;
            // Loads another stored profile into the form, for example after a pick in the profile
            // combo. No nodepath is sent, so the breadcrumb keeps its current value.
            case "gethostprofile":
                hostProfileID = TALTANORUtility.StringToGuid(Request["id"]);
                OperatingSystemType tempOsType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostype"]);
                pManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                hostProfile = pManager.GetHostProfile(ElementType.CustomProfile, hostProfileID);
                
                view.Add("baseinfo", initBaseInfo(hostProfile));
                // tempOsType matters only if the loaded profile lacks an OsCustomSetting.
                // Otherwise initHostProfile switches to the profile's own OS type.
                view.Add("hostprofile", initHostProfile(hostProfile, tempOsType));
                break;
            // Rebuilds every OS-dependent part for the newly selected type from an empty profile.
            // The server-group combo is reset with an empty tenant, and the profile list is
            // refiltered to the new type code.
            case "changeos":
                string selectTypeCode = Request["ostype"];
                OperatingSystemType selectType = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), selectTypeCode);
                view.Add("servergrouplistcombox", HostProfileUtility.initServerGroupCombox(string.Empty));  
                view.Add("hostprofilelistcombox", initHostProfileCombox(selectTypeCode));
                view.Add("hostprofile", initHostProfile(hostProfile, selectType));
                break;
            case "add":
                CreateHostProfile();
                break;
            case "edit":
                // The updated profile returned by UpdateHostProfile is discarded, and the client
                // gets the empty view.
                UpdateHostProfile(TALTANORUtility.StringToGuid(Request["id"]));
                break;
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(view));
    }

    /// <summary>
    /// Builds the profile drop-down in three parts: a leading "not set" entry with an empty action,
    /// then a public and a private option group. The groups are added to the menu first and filled
    /// afterwards while the stored profiles are enumerated.
    /// </summary>
    private TALTANORMenu initHostProfileCombox(string osTypeCode)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "hostprofilelistcombox";
        menu.name = "hostprofilelistcombox";

        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.action = "";
        item1.name = (string)GetGlobalResourceObject("Messages", "Text_Not_Setting");
        menu.Add(item1);

        TALTANORMenuItem publicGroup = new TALTANORMenuItem();
        publicGroup.name = Messages.Text_Public;
        publicGroup.menuItemType = "OptGroup";
        menu.Add(publicGroup);

        TALTANORMenuItem privateGroup = new TALTANORMenuItem();
        privateGroup.name = Messages.Text_Private;
        privateGroup.menuItemType = "OptGroup";
        menu.Add(privateGroup);

        IProfileManager pManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile[] hostProfiles = pManager.EnumerateHostProfile();
        foreach (CustomProfile hostProfile in hostProfiles)
        {
            // Skips null profiles and profiles without an OsCustomDefinition, and keeps only those
            // whose OS type converts to the same string code as osTypeCode.
            if (hostProfile!=null && hostProfile.OsCustomDefinition!=null && osTypeCode == ModelUtility.ConvertOsTypeToString(hostProfile.OsCustomSetting.OperatingSystemType))
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = hostProfile.ProfileName;
                // The item's id and action both get the profile GUID string, so the selected value
                // the client sends back is the profile identifier.
                item.action = item.id = TALTANORUtility.GuidToString(hostProfile.Identifier);

                // Shared pools go to the public group and Dedicated pools to the private group.
                // Any other pool type falls to default, so that profile is matched but left out of
                // the menu.
                switch (hostProfile.OsCustomSetting.ResourcePoolType)
                {
                     case ResourcePoolType.Shared:
                         publicGroup.Add(item);
                         break;
                     

                     case ResourcePoolType.Dedicated:
                         privateGroup.Add(item);
                         break;
                     
                     default:
                        break;
                }          
            }           
        }

        return menu;
    }

    /// <summary>
    /// Assembles the OS-dependent half of the form. When the profile has an OsCustomSetting, its
    /// OperatingSystemType replaces the osType argument. For example, "gethostprofile" with
    /// ostype=Linux on a stored Windows profile still yields the Windows layout.
    /// </summary>
    private Hashtable initHostProfile(CustomProfile profile, OperatingSystemType osType)
    {
        Hashtable view = new Hashtable();
        if (profile.OsCustomSetting != null)
        {
            osType = profile.OsCustomSetting.OperatingSystemType;
        }
        view.Add("ossetting", initOSSetting(profile, osType));
        // The null-conditional ToArray passes null when a collection is null. initNICListTable,
        // initExtendSetting and initServiceSetting all treat null the same as an empty array.
        view.Add("nicinfo", initNICListTable(profile.NetworkCustomDefinitions?.ToArray(), osType));
        view.Add("extendsetting", initExtendSetting(profile.FirstLogonCommands?.ToArray()));
        view.Add("servicesetting", initServiceSetting(profile.OsServiceProfiles?.ToArray()));
        view.Add("nicnumbercombobox", HostProfileUtility.initNICNumberCombobox());

        return view;
    }

    /// <summary>
    /// With a null profile, or one without an OsCustomSetting, this returns defaults for a new
    /// profile: an empty name, WindowsServer preselected, public scope, and a server-group combo
    /// built with an empty tenant.
    /// </summary>
    private Hashtable initBaseInfo(CustomProfile profile)
    {
        Hashtable view = new Hashtable();
        if (profile!=null && profile.OsCustomSetting != null)
        {
            view.Add("profilename", profile.OsCustomSetting.ProfileName);
            view.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinResourceView(profile.OsCustomSetting.OperatingSystemType));
            // publicscope is true only for Shared. Dedicated and any other pool type show as
            // private.
            view.Add("publicscope", profile.OsCustomSetting.ResourcePoolType == ResourcePoolType.Shared);
            view.Add("servergrouplistcombox", HostProfileUtility.initServerGroupCombox(profile.OsCustomSetting.TenantId));
        }
        else
        {
            view.Add("profilename",string.Empty);
            view.Add("ostypelistcombox", HostProfileUtility.initOSTypeComboxinResourceView(OperatingSystemType.WindowsServer));
            view.Add("publicscope", true);
            view.Add("servergrouplistcombox", HostProfileUtility.initServerGroupCombox(string.Empty));           
        }
        return view;
    }

    /// <summary>
    /// Builds the OS settings panel. Windows and Linux get different key sets, split by a flag test
    /// on osType. Every fallback uses resource texts or empty strings, so a new profile gets a
    /// filled form.
    /// </summary>
    private Hashtable initOSSetting(CustomProfile profile, OperatingSystemType osType)
    {
        Hashtable view = new Hashtable();
        if (profile.AccountProfiles!=null && profile.AccountProfiles.Count>0)
        {
            view.Add("localaccountsettingtable", HostProfileUtility.initLocalAccountSettingTable(profile.AccountProfiles?.ToArray(), true));
        }
        else
        {
            // With no stored accounts, the table is seeded with one default account for the
            // current OS type, so the form never shows an empty account list.
            view.Add("localaccountsettingtable", HostProfileUtility.initLocalAccountSettingTable(new AccountProfile[] { HostProfileUtility.createDefaultAccountProfile(osType)}, true));
        }

        if (profile.OsCustomSetting != null)
        {
            view.Add("OSName", HostProfileUtility.initOSNameByType(osType, profile.OsCustomSetting.OperatingSystemNameCode));
            // The sysprep combo is always built with ElementType.ServerGroup and Guid.Empty. Only
            // the selected answer-file path comes from the profile.
            view.Add("syspreplistcombox", HostProfileUtility.initSysPrepCombox(profile.OsCustomSetting.AnsFilePath, ElementType.ServerGroup, Guid.Empty));
        } 
        else
        {
            view.Add("OSName", HostProfileUtility.initOSNameByType(osType, 0));
            view.Add("syspreplistcombox", HostProfileUtility.initSysPrepCombox(null, ElementType.ServerGroup, Guid.Empty));
        }
        // OperatingSystemType is tested as flags, so any value containing all the Linux bits
        // counts as Linux. Every other value, including combinations, gets the Windows fields
        // below.
        view.Add("islinux", (osType & OperatingSystemType.Linux) == OperatingSystemType.Linux);
        if ((osType & OperatingSystemType.Linux) != OperatingSystemType.Linux)
        {
            if (profile.OrganizedDefinition != null)
            {
                // The fallback to the resource text applies only when Owner or Organization is
                // null. An empty string is sent as it is.
                view.Add("owner", (profile.OrganizedDefinition.Owner == null ? Messages.Text_WindowsUser : profile.OrganizedDefinition.Owner));
                view.Add("organization", (profile.OrganizedDefinition.Organization == null ? Messages.Text_Organization : profile.OrganizedDefinition.Organization));
                view.Add("timezonelistcombox", HostProfileUtility.initTimeZoneCombox(profile.OrganizedDefinition.TimezoneCustomCode));
                view.Add("productkey", profile.OrganizedDefinition.ProductId);
                view.Add("isperserver", profile.OrganizedDefinition.LicenseMode == LicenseMode.PerServer);
                // This reads the profile's own OS type, not osType. For a profile that is not a
                // Windows server, haslicensemode and connectnumber are never added, and the client
                // must treat their absence as "no license mode".
                if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer)
                {
                    view.Add("haslicensemode", true);
                    if (LicenseMode.PerServer == profile.OrganizedDefinition.LicenseMode)
                    {
                        // The connection count is sent only in per-server mode. Per-seat profiles
                        // get an empty string, whatever MaxConnection holds.
                        view.Add("connectnumber", profile.OrganizedDefinition.MaxConnection.ToString());
                    }
                    else
                    {
                        view.Add("connectnumber", string.Empty);
                    }
                }
            }
            else
            {
                view.Add("owner", Messages.Text_WindowsUser);
                view.Add("organization", Messages.Text_Organization);
                // Without stored organisation data, the time zone combo preselects the code for
                // the current time zone, and the license fields are offered with per-seat
                // selected.
                view.Add("timezonelistcombox", HostProfileUtility.initTimeZoneCombox(HostProfileUtility.GetCurrentTimeZoneCode()));
                view.Add("productkey", string.Empty);
                view.Add("haslicensemode", true);
                view.Add("isperserver", false);
                view.Add("connectnumber", string.Empty);
            }


            if (profile.OsCustomDefinition != null)
            {
                // The isworkgroup key is added only in the workgroup cases, so the client must
                // read its absence as "domain". The domain password itself is never sent, only
                // whether one is set.
                if (profile.OsCustomDefinition.DomainType == DomainType.Domain)
                {
                    view.Add("domainname", profile.OsCustomDefinition.NetworkName);
                    view.Add("domainaccount", profile.OsCustomDefinition.DomainAccount);
                    view.Add("hassetdomainpassword",!string.IsNullOrEmpty(profile.OsCustomDefinition.DomainPassword));
                }
                else
                {
                    // In workgroup mode NetworkName holds the workgroup name, which the client
                    // reads from the same "domainname" key.
                    view.Add("isworkgroup", true);
                    view.Add("domainname", profile.OsCustomDefinition.NetworkName);
                    view.Add("domainaccount", string.Empty);
                    view.Add("hassetdomainpassword", false);
                }
            }
            else
            {
                view.Add("isworkgroup", true);
                view.Add("domainname", string.Empty);
                view.Add("domainaccount", string.Empty);
                view.Add("hassetdomainpassword", false);
            }
        }
        else
        {
            // Linux profiles get only a DNS domain suffix and a license. The license is stored in
            // OrganizedDefinition.ProductId, the same field that holds the Windows product key.
            if (profile.OsCustomDefinition != null)
            {
                view.Add("domainsuffix", string.IsNullOrEmpty(profile.OsCustomDefinition.DomainSuffix) ? string.Empty : profile.OsCustomDefinition.DomainSuffix);
            }
            else
            {
                view.Add("domainsuffix", string.Empty);
            }
            if (profile.OrganizedDefinition != null)
            {
                view.Add("license", string.IsNullOrEmpty(profile.OrganizedDefinition.ProductId) ? string.Empty : profile.OrganizedDefinition.ProductId);
            }
            else
            {
                view.Add("license", string.Empty);
            }
        }
        return view;
    }

    /// <summary>
    /// Switches on the exact OS value. A value matching none of the three cases, such as a flag
    /// combination, returns an empty hashtable without even the "isempty" key.
    /// </summary>
    private Hashtable initNICListTable(NetworkCustomDefinition[] networkCustomDefinitions, OperatingSystemType osType)
    {
        Hashtable view = new Hashtable();
        switch (osType)
        {
            case OperatingSystemType.WindowsServer:
            case OperatingSystemType.WindowsClient:
                TALTANORTableView view2 = new TALTANORTableView();
                // The Windows NIC table model is built with a fixed argument of 6, whatever number
                // of definitions the profile holds.
                HostProfileUtility.NICListTableModelForWindows tableModel = new HostProfileUtility.NICListTableModelForWindows(6);
                if (networkCustomDefinitions != null && networkCustomDefinitions.Length > 0)
                {
                    // Stored definitions are converted to NICDefinition rows, and row ids are
                    // derived from those rows before the table view is created.
                    NICDefinition[] nicCustomDefinition = HostProfileUtility.changeTableDataFormat(networkCustomDefinitions);
                    tableModel.SetObjects(nicCustomDefinition, HostProfileUtility.getRowId(nicCustomDefinition));
                    view2 = TALTANORUtility.CreateTALTANORTableView(tableModel);
                    view.Add("isempty", false);
                }
                else
                {                    
                    // With no definitions, the blank table view still carries the model, so the
                    // client receives the table's structure with no rows.
                    view2.tableModel = tableModel;                    
                    view.Add("isempty", true);
                }
                view.Add("niclisttable", view2);
                break;

            // Linux stores at most two DNS definitions on one NIC, and each one's version decides
            // whether it fills the plain or the "ipv6" keys. An array longer than two reaches
            // default, which adds no DNS keys but still reports isempty false.
            case OperatingSystemType.Linux:
                if (networkCustomDefinitions != null && networkCustomDefinitions.Length > 0)
                {

                    switch (networkCustomDefinitions.Length)
	                {	                    
	                   // With one definition, its IpVersion alone picks the key set. Each address
	                   // key is added only when that address is non-null, so missing keys mean
	                   // "not set".
	                   case 1:
                           if (networkCustomDefinitions[0].IpVersion == IpVersionType.IPv4)
	                       {
                              if(networkCustomDefinitions[0].PrimaryIpAddress != null)
                              {
                                  view.Add("primarydns", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].SecondaryIpAddress != null)
                              {
                                  view.Add("seconddns", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].TertiaryIpAddress != null)
                              {
                                  view.Add("tertiarydns", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                              }
	                       }
                           else
                           {
                              if(networkCustomDefinitions[0].PrimaryIpAddress != null)
                              {
                                  view.Add("primarydnsipv6", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].SecondaryIpAddress != null)
                              {
                                  view.Add("seconddnsipv6", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].TertiaryIpAddress != null)
                              {
                                  view.Add("tertiarydnsipv6", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                              } 
                           }
                           break;
                    
                       // With two definitions, only the first one's version is checked and the
                       // second is assumed to be the other version. For example, [IPv6, IPv4]
                       // sends index 1 as primarydns and index 0 as primarydnsipv6.
                       // GetDNSSettingInfo writes IPv4 first, but UpdateDNSSetting keeps the order
                       // of stored entries it updates.
                       case 2:                                                      
                           if (networkCustomDefinitions[0].IpVersion == IpVersionType.IPv4)
	                       {
                              if(networkCustomDefinitions[0].PrimaryIpAddress != null)
                              {
                                  view.Add("primarydns", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].SecondaryIpAddress != null)
                              {
                                  view.Add("seconddns", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].TertiaryIpAddress != null)
                              {
                                  view.Add("tertiarydns", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[1].PrimaryIpAddress != null)
                              {
                                  view.Add("primarydnsipv6", networkCustomDefinitions[1].PrimaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[1].SecondaryIpAddress != null)
                              {
                                  view.Add("seconddnsipv6", networkCustomDefinitions[1].SecondaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[1].TertiaryIpAddress != null)
                              {
                                  view.Add("tertiarydnsipv6", networkCustomDefinitions[1].TertiaryIpAddress.ToString());
                              }
	                       }
                           else
                           {
                               if(networkCustomDefinitions[1].PrimaryIpAddress != null)
                              {
                                  view.Add("primarydns", networkCustomDefinitions[1].PrimaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[1].SecondaryIpAddress != null)
                              {
                                  view.Add("seconddns", networkCustomDefinitions[1].SecondaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[1].TertiaryIpAddress != null)
                              {
                                  view.Add("tertiarydns", networkCustomDefinitions[1].TertiaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].PrimaryIpAddress != null)
                              {
                                  view.Add("primarydnsipv6", networkCustomDefinitions[0].PrimaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].SecondaryIpAddress != null)
                              {
                                  view.Add("seconddnsipv6", networkCustomDefinitions[0].SecondaryIpAddress.ToString());
                              }
                              if(networkCustomDefinitions[0].TertiaryIpAddress != null)
                              {
                                  view.Add("tertiarydnsipv6", networkCustomDefinitions[0].TertiaryIpAddress.ToString());
                              } 
                           }
                           break;

                        default:
                            break;
	
                    }
                    
                    view.Add("isempty", false);
                }
                else
                {
                    view.Add("isempty", true);
                }

                break;

        }
        return view;
    }

    /// <summary>
    /// Joins the first-logon command lines with '\n' and no trailing newline, in array order. For
    /// example, ["a", "b"] gives "a\nb". "isempty" is added only when there are none, while
    /// "commandlist" is always present and empty in that case.
    /// </summary>
    private Hashtable initExtendSetting(FirstLogonCommand[] firstLogonCommands)
    {
        Hashtable view = new Hashtable();
        string strCommands = "";
        if (firstLogonCommands != null && firstLogonCommands.Length > 0)
        {
            for (int i = 0; i < firstLogonCommands.Length; i++)
            {
                if (i == firstLogonCommands.Length - 1)
                    strCommands += firstLogonCommands[i].CommandLine;
                else
                    strCommands += firstLogonCommands[i].CommandLine + '\n';
            }                                                
        }
        else
        {
            view.Add("isempty", true);                        
        }
        view.Add("commandlist", strCommands);
        return view;
    }

    /// <summary>
    /// Works like initExtendSetting but joins service names into "servicelist". The same
    /// newline-separated text is what GetServiceList splits again on save.
    /// </summary>
    private Hashtable initServiceSetting(OsServiceProfile[] service)
    {
        Hashtable view = new Hashtable();
        string strGroup = "";
        if (service != null && service.Length > 0)
        {
            for (int i = 0; i < service.Length; i++)
            {
                if (i == service.Length - 1)
                    strGroup += service[i].Name;
                else
                    strGroup += service[i].Name + '\n';
            }
        }
        else
        {
            view.Add("isempty", true);
        }
        view.Add("servicelist", strGroup);
        return view;
    }

    /// <summary>
    /// Update HostProfile
    /// </summary>
    /// <param name="profileId">profile ID</param>
    private CustomProfile UpdateHostProfile(Guid profileId)
    {
        // Loads the stored profile so that fields the form does not post, such as identifiers and
        // unmatched data, survive the overlay below.
        IProfileManager pManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        CustomProfile hostProfile = pManager.GetHostProfile(ElementType.CustomProfile, profileId);

        Dictionary<string, bool> updatePasswords = new Dictionary<string, bool>();
        UpdateHostProfileSetting(hostProfile, updatePasswords);
        // The manager gets the password flags gathered during the overlay, together with the
        // changed profile.
        return pManager.UpdateHostProfile(hostProfile, updatePasswords);
    }

    /// <summary>
    /// Create HostProfile
    /// </summary>
    private void CreateHostProfile()
    {
        // A new profile goes through the same form overlay as an edit, then is passed to the
        // manager for creation.
        CustomProfile hostProfile = new CustomProfile();
        Dictionary<string, bool> updatePasswords = new Dictionary<string, bool>();
        UpdateHostProfileSetting(hostProfile, updatePasswords);
        IProfileManager pManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        pManager.CreateHostProfile(hostProfile, updatePasswords);
    }

    /// <summary>
    /// The order matters. UpdateBaseInfo must run first because it creates OsCustomSetting and sets
    /// the OS type that UpdateOSSetting and UpdateDNSSetting branch on. The tenant clearing sits
    /// after UpdateBaseInfo so that it overrides any tenant UpdateBaseInfo has just written.
    /// </summary>
    private void UpdateHostProfileSetting(CustomProfile profile, Dictionary<string, bool> updatePasswords)
    {
        UpdateBaseInfo(profile);
        if ("checked".Equals(Request["deleteResourceManagedId-checkbox"]))
        {
            profile.OsCustomSetting.TenantId = "";
        }
        UpdateOSSetting(profile, updatePasswords);
        UpdateDNSSetting(profile);
        UpdateExtendSetting(profile);
        UpdateServiceSetting(profile);
    }

    
    /// <summary>
    /// Copies name, OS type, scope and tenant from the form. If "publicscope" is absent, the
    /// existing pool type is kept: the stored one on edit, or the new object's default on create.
    /// </summary>
    private void UpdateBaseInfo(CustomProfile profile)
    {
        if (profile.OsCustomSetting == null)
        {
            profile.OsCustomSetting = new OsCustomSetting();
        }
        profile.OsCustomSetting.ProfileName = Request["hostprofilename"];
        OperatingSystemType ostype = (OperatingSystemType)TALTANORUtility.ConvertStringToEnum(typeof(OperatingSystemType), Request["ostypelistcombox"]);       
        profile.OsCustomSetting.OperatingSystemType = ostype;
        
        if (!string.IsNullOrEmpty(Request["publicscope"]))
        {
            // Any non-empty value other than exactly "public" selects Dedicated.
            profile.OsCustomSetting.ResourcePoolType = "public".Equals(Request["publicscope"]) ? ResourcePoolType.Shared : ResourcePoolType.Dedicated;
        }

        string resourceManagedTenantID = Request["servergrouplistcombox"];
        // The tenant is written only for Dedicated profiles. It is overwritten when the combo
        // sends a value, or when the stored isDeletedGroup flag is exactly "false", in which case
        // even an empty selection clears it. For example, with isDeletedGroup "true" and an empty
        // combo, the old tenant is kept. Shared profiles keep whatever tenant they had.
        if (ResourcePoolType.Dedicated.Equals(profile.OsCustomSetting.ResourcePoolType))
        {
            if ((profile.OsCustomSetting.ExtendedParameters != null && profile.OsCustomSetting.ExtendedParameters.ContainsKey("isDeletedGroup") 
                && profile.OsCustomSetting.ExtendedParameters["isDeletedGroup"] == "false") || !string.IsNullOrEmpty(resourceManagedTenantID))
            {
                profile.OsCustomSetting.TenantId = resourceManagedTenantID;
            }            
        }
        
    }

    /// <summary>
    /// Stamps each OS-related part of the profile with the NamedHostProfile source, creating
    /// OsCustomDefinition and OrganizedDefinition if they are missing. It then copies either the
    /// Windows or the Linux fields, using the same flag test on OperatingSystemType as
    /// initOSSetting.
    /// </summary>
    private void UpdateOSSetting(CustomProfile profile, Dictionary<string, bool> updatePasswords)
    {
        profile.OsCustomSetting.OperatingSystemNameCode = TALTANORUtility.ParseStringToInt(Request["osnamelist"]);
        // The stored accounts, or null for a new profile, are passed to SetAccountInformation, and
        // its result replaces the profile's account list.
        profile.AccountProfiles = HostProfileUtility.SetAccountInformation(profile.AccountProfiles?.ToArray(), ProfileSource.NamedHostProfile);
        profile.OsCustomSetting.Source = ProfileSource.NamedHostProfile;
        if (profile.OsCustomDefinition == null)
        {
            profile.OsCustomDefinition = new OsCustomDefinition();
        }
        profile.OsCustomDefinition.Source = ProfileSource.NamedHostProfile;
        if (profile.OrganizedDefinition == null)
        {
            profile.OrganizedDefinition = new OrganizedDefinition();
        }
        profile.OrganizedDefinition.Source = ProfileSource.NamedHostProfile;
        if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Linux) != OperatingSystemType.Linux)
        {
            profile.OsCustomSetting.AnsFilePath = Request["syspreplistcombox"];
            profile.OrganizedDefinition.Owner = Request["owner"];
            profile.OrganizedDefinition.Organization = Request["organization"];
            profile.OrganizedDefinition.TimezoneCustomCode = Request["timezonelistcombox"];
            profile.OrganizedDefinition.ProductId = Request["productkey"];
            // License mode is written only when the OS type includes the WindowsServer bits. Other
            // Windows types keep their stored mode and connection count.
            if ((profile.OsCustomSetting.OperatingSystemType & OperatingSystemType.WindowsServer) == OperatingSystemType.WindowsServer)
            {
                if ("perserver".Equals(Request["licensemode"]))
                {
                    profile.OrganizedDefinition.LicenseMode = LicenseMode.PerServer;
                    // The connection count is parsed only in per-server mode. Switching to
                    // per-seat leaves MaxConnection at its old value.
                    profile.OrganizedDefinition.MaxConnection = TALTANORUtility.ParseStringToInt(Request["connectnumber"]);
                }
                else
                {
                    profile.OrganizedDefinition.LicenseMode = LicenseMode.PerSeat;
                }
            }
            // Every branch adds the "DomainPassword" key exactly once. Dictionary.Add throws on a
            // duplicate key, so updatePasswords must be a fresh dictionary for each call, as both
            // callers create it.
            if ("workgroup".Equals(Request["workgroupsetting"]))
            {
                profile.OsCustomDefinition.DomainType = DomainType.WorkGroup;
                profile.OsCustomDefinition.NetworkName = Request["workgroupname"];
                profile.OsCustomDefinition.DomainAccount = string.Empty;
                // Workgroup mode blanks the domain account and password and flags DomainPassword
                // true, so the blanked password is included in the update.
                profile.OsCustomDefinition.DomainPassword = string.Empty;
                updatePasswords.Add("DomainPassword", true);
            }
            else
            {
                profile.OsCustomDefinition.DomainType = DomainType.Domain;
                profile.OsCustomDefinition.NetworkName = Request["domainname"];
                profile.OsCustomDefinition.DomainAccount = Request["domainaccount"];
                // In domain mode the password is replaced only when the update checkbox was
                // posted. Otherwise the in-memory password is left as it is and the flag is false.
                if (!string.IsNullOrEmpty(Request["updatedomainpassword-checkbox"]))
                {
                    updatePasswords.Add("DomainPassword", true);
                    profile.OsCustomDefinition.DomainPassword = Request["domainpassword"];
                }
                else
                {
                    updatePasswords.Add("DomainPassword", false);
                }
            }
        }
        else
        {
            // Linux has no domain password, so the flag is always false. The license text goes
            // into ProductId.
            profile.OrganizedDefinition.ProductId = Context.Request["license"];
            profile.OsCustomDefinition.DomainSuffix = Request["domainsuffix"];
            updatePasswords.Add("DomainPassword", false);
        }
    }

    /// <summary>
    /// Replaces the profile's DNS and WINS entries with what the form posted while reusing the
    /// stored entry objects. Each stored entry is matched to a posted one with the same NicNumber,
    /// NameServerType and IpVersion and gets its addresses. Stored entries without a match are
    /// dropped, and unmatched posted entries are appended.
    /// </summary>
    private void UpdateDNSSetting(CustomProfile profile)
    {
        if (!string.IsNullOrEmpty(Request["dns-wins-checkbox"]))
        {
            List<NetworkCustomDefinition> networkList = null;
            if (profile.NetworkCustomDefinitions != null)
            {
                networkList = new List<NetworkCustomDefinition>(profile.NetworkCustomDefinitions);
            }
            else
            {
                networkList = new List<NetworkCustomDefinition>();
            }
            // reList is consumed during matching. A matched entry is removed, so it can update
            // only one stored entry, and a second stored entry with the same key is then dropped.
            List<NetworkCustomDefinition> reList = GetDNSSettingInfo(profile.OsCustomSetting.OperatingSystemType);
            for (int n = 0; n < networkList.Count; n++)
            {
                bool isExist = false;
                for (int m = 0; m < reList.Count; m++)
                {

                    // Copying all three addresses means a Windows update clears any stored
                    // tertiary address, because GetDNSSettingInfo never sets one for Windows.
                    if (networkList[n].NicNumber == reList[m].NicNumber && networkList[n].NameServerType == reList[m].NameServerType && networkList[n].IpVersion == reList[m].IpVersion)
                    {///   Update DNS
                        networkList[n].PrimaryIpAddress = reList[m].PrimaryIpAddress;
                        networkList[n].SecondaryIpAddress = reList[m].SecondaryIpAddress;
                        networkList[n].TertiaryIpAddress = reList[m].TertiaryIpAddress;
                        reList.RemoveAt(m);
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    // Decrementing n after RemoveAt makes the loop revisit the same index, which
                    // now holds the next entry. For example, with stored [NIC1 DNS IPv4, NIC2
                    // WINS] and posted [NIC1 DNS IPv4, NIC1 DNS IPv6], the result is the first
                    // entry with new addresses, then the IPv6 entry, which is 2 items.
                    networkList.RemoveAt(n);
                    n--;
                }

            }
            if (reList.Count > 0)
            {///  Add  after  DNS
                networkList.AddRange(reList);
            }
            if (networkList.Count > 0)
            {
                // The profile's collection is cleared and refilled in place, not reassigned. Only
                // the first entry's Source is stamped here, while entries built by
                // GetDNSSettingInfo already carry it.
                profile.NetworkCustomDefinitions.Clear(); foreach (var item in networkList) profile.NetworkCustomDefinitions.Add(item);
                profile.NetworkCustomDefinitions[0].Source = ProfileSource.NamedHostProfile;
            }
            else
            {
                profile.NetworkCustomDefinitions.Clear();
            }
        }
        else
        {
            // With the DNS/WINS checkbox off, every network definition is removed, including
            // stored ones.
            profile.NetworkCustomDefinitions.Clear();
        }
    }
    /// <summary>
    /// Parses posted name-server settings into definitions. Windows and Linux use different request
    /// formats, and any other OS value returns an empty list, which makes UpdateDNSSetting drop all
    /// stored entries.
    /// </summary>
    private List<NetworkCustomDefinition> GetDNSSettingInfo(OperatingSystemType osType)
    {
        List<NetworkCustomDefinition> customDefinitions = new List<NetworkCustomDefinition>();
        switch (osType)
        {
            case OperatingSystemType.WindowsServer:
            case OperatingSystemType.WindowsClient:
                NetworkCustomDefinition networkCustomDefinition;
                string[] nicDefinitions = null;
                int count = 0;
                // The Windows format is comma-separated NIC records, each with pipe-separated
                // fields: NIC number, DNS primary, DNS secondary, WINS primary, WINS secondary. A
                // record with fewer than five fields throws IndexOutOfRangeException, and a
                // non-numeric NIC number makes int.Parse throw.
                if (Context.Request["nicDefinitions"] != null && !string.Empty.Equals(Context.Request["nicDefinitions"]))
                {
                    nicDefinitions = Context.Request["nicDefinitions"].Split(new char[] { ',' });
                    count = nicDefinitions.Length;
                }
                for (int i = 0; i < count; i++)
                {
                    string[] subNicDefinitions = nicDefinitions[i].Split(new char[] { '|' });
                    // DNS entries are built only when at least one of the two DNS fields is
                    // non-empty. WINS fields are handled separately below.
                    if (!(string.IsNullOrEmpty(subNicDefinitions[1]) && string.IsNullOrEmpty(subNicDefinitions[2])))
                    {
                        if (!string.IsNullOrEmpty(subNicDefinitions[1]) || !string.IsNullOrEmpty(subNicDefinitions[2]))
                        {
                            NetworkCustomDefinition networkCustomDefinitionIpv4 = new NetworkCustomDefinition();
                            NetworkCustomDefinition networkCustomDefinitionIpv6 = new NetworkCustomDefinition();

                            networkCustomDefinitionIpv4.Source = ProfileSource.NamedHostProfile;
                            networkCustomDefinitionIpv6.Source = ProfileSource.NamedHostProfile;

                            networkCustomDefinitionIpv4.NameServerType = NameServerType.Dns;
                            networkCustomDefinitionIpv6.NameServerType = NameServerType.Dns;

                            networkCustomDefinitionIpv4.NicNumber = int.Parse(subNicDefinitions[0]);
                            networkCustomDefinitionIpv6.NicNumber = int.Parse(subNicDefinitions[0]);

                            networkCustomDefinitionIpv4.IpVersion = IpVersionType.IPv4;
                            networkCustomDefinitionIpv6.IpVersion = IpVersionType.IPv6;

                            if (string.IsNullOrEmpty(subNicDefinitions[1]))
                            {
                                networkCustomDefinitionIpv4.PrimaryIpAddress = null;
                                networkCustomDefinitionIpv6.PrimaryIpAddress = null;
                            }
                            else
                            {
                                // A DNS field is either "ipv4_ipv6" or a single address whose
                                // version is judged by the presence of ':'. Any other number of
                                // '_' parts, such as three, leaves both primary addresses
                                // unassigned.
                                string[] ipaddrfirst = subNicDefinitions[1].Split('_');
                                switch (ipaddrfirst.Length)
                                {
                                    case 1:
                                        if (ipaddrfirst[0].IndexOf(':') >= 0)
                                        {
                                            networkCustomDefinitionIpv4.PrimaryIpAddress = null;
                                            networkCustomDefinitionIpv6.PrimaryIpAddress = NetworkUtility.ParseIP(ipaddrfirst[0]);
                                        }
                                        else
                                        {
                                            networkCustomDefinitionIpv4.PrimaryIpAddress = IPAddress.Parse(ipaddrfirst[0]);
                                            networkCustomDefinitionIpv6.PrimaryIpAddress = null;
                                        }
                                        break;
                                    case 2:
                                        networkCustomDefinitionIpv4.PrimaryIpAddress = IPAddress.Parse(ipaddrfirst[0]);
                                        networkCustomDefinitionIpv6.PrimaryIpAddress = NetworkUtility.ParseIP(ipaddrfirst[1]);
                                        break;
                                }
                            }
                            if (string.IsNullOrEmpty(subNicDefinitions[2]))
                            {
                                networkCustomDefinitionIpv4.SecondaryIpAddress = null;
                                networkCustomDefinitionIpv6.SecondaryIpAddress = null;
                            }
                            else
                            {
                                string[] ipaddrfirstL = subNicDefinitions[2].Split('_');
                                switch (ipaddrfirstL.Length)
                                {
                                    case 1:
                                        if (ipaddrfirstL[0].IndexOf(':') >= 0)
                                        {
                                            networkCustomDefinitionIpv4.SecondaryIpAddress = null;
                                            networkCustomDefinitionIpv6.SecondaryIpAddress = NetworkUtility.ParseIP(ipaddrfirstL[0]);
                                        }
                                        else
                                        {
                                            networkCustomDefinitionIpv4.SecondaryIpAddress = IPAddress.Parse(ipaddrfirstL[0]);
                                            networkCustomDefinitionIpv6.SecondaryIpAddress = null;
                                        }
                                        break;
                                    case 2:
                                        networkCustomDefinitionIpv4.SecondaryIpAddress = IPAddress.Parse(ipaddrfirstL[0]);
                                        networkCustomDefinitionIpv6.SecondaryIpAddress = NetworkUtility.ParseIP(ipaddrfirstL[1]);
                                        break;
                                }
                            }

                            if (networkCustomDefinitionIpv4.PrimaryIpAddress != null || networkCustomDefinitionIpv4.SecondaryIpAddress != null)
                            {
                                customDefinitions.Add(networkCustomDefinitionIpv4);
                            }

                            if (networkCustomDefinitionIpv6.PrimaryIpAddress != null || networkCustomDefinitionIpv6.SecondaryIpAddress != null)
                            {
                                customDefinitions.Add(networkCustomDefinitionIpv6);
                            }


                        }
                    }
                    // WINS entries are independent of the DNS fields. Their NIC number is parsed
                    // only when present, and IpVersion is never set, so matching in
                    // UpdateDNSSetting compares it with its default value.
                    if (!string.IsNullOrEmpty(subNicDefinitions[3]) || !string.IsNullOrEmpty(subNicDefinitions[4]))
                    {
                        networkCustomDefinition = new NetworkCustomDefinition();

                        networkCustomDefinition.Source = ProfileSource.NamedHostProfile;

                        networkCustomDefinition.NameServerType = NameServerType.Wins;

                        if (!string.IsNullOrEmpty(subNicDefinitions[0]))
                        {
                            networkCustomDefinition.NicNumber = int.Parse(subNicDefinitions[0]);
                        }

                        networkCustomDefinition.PrimaryIpAddress = !string.IsNullOrEmpty(subNicDefinitions[3]) ? IPAddress.Parse(subNicDefinitions[3]) : null;
                        networkCustomDefinition.SecondaryIpAddress = !string.IsNullOrEmpty(subNicDefinitions[4]) ? IPAddress.Parse(subNicDefinitions[4]) : null;
                        customDefinitions.Add(networkCustomDefinition);

                    }

                }
                break;

            // Linux always uses NIC number 1 and yields at most two DNS entries, IPv4 first and
            // then IPv6. Each is created only when any of its three fields is non-empty, and this
            // order is what initNICListTable's two-entry case expects when it reads the entries
            // back.
            case OperatingSystemType.Linux:
                if (!string.IsNullOrEmpty(Request["primarydns-linux"]) || !string.IsNullOrEmpty(Request["seconddns-linux"]) || !string.IsNullOrEmpty(Request["tertiarydns-linux"]))
                {
                    NetworkCustomDefinition networkCustomDefinition1 = new NetworkCustomDefinition();

                    networkCustomDefinition1.Source = ProfileSource.NamedHostProfile;

                    networkCustomDefinition1.NameServerType = NameServerType.Dns;
                    networkCustomDefinition1.NicNumber = 1;
                    networkCustomDefinition1.IpVersion = IpVersionType.IPv4;

                    networkCustomDefinition1.PrimaryIpAddress = !string.IsNullOrEmpty(Request["primarydns-linux"]) ? IPAddress.Parse(Request["primarydns-linux"]) : null;
                    networkCustomDefinition1.SecondaryIpAddress = !string.IsNullOrEmpty(Request["seconddns-linux"]) ? IPAddress.Parse(Request["seconddns-linux"]) : null;
                    networkCustomDefinition1.TertiaryIpAddress = !string.IsNullOrEmpty(Request["tertiarydns-linux"]) ? IPAddress.Parse(Request["tertiarydns-linux"]) : null;

                    customDefinitions.Add(networkCustomDefinition1);
                }
                if (!string.IsNullOrEmpty(Context.Request["primarydnsipv6-linux"]) || !string.IsNullOrEmpty(Context.Request["seconddnsipv6-linux"]) || !string.IsNullOrEmpty(Context.Request["tertiarydnsipv6-linux"]))
                {

                    NetworkCustomDefinition networkCustomDefinition2 = new NetworkCustomDefinition();
                    networkCustomDefinition2.Source = ProfileSource.NamedHostProfile;
                    networkCustomDefinition2.NameServerType = NameServerType.Dns;
                    networkCustomDefinition2.NicNumber = 1;
                    networkCustomDefinition2.IpVersion = IpVersionType.IPv6;

                    networkCustomDefinition2.PrimaryIpAddress = !string.IsNullOrEmpty(Context.Request["primarydnsipv6-linux"]) ? NetworkUtility.ParseIP(Context.Request["primarydnsipv6-linux"]) : null;
                    networkCustomDefinition2.SecondaryIpAddress = !string.IsNullOrEmpty(Context.Request["seconddnsipv6-linux"]) ? NetworkUtility.ParseIP(Context.Request["seconddnsipv6-linux"]) : null;
                    networkCustomDefinition2.TertiaryIpAddress = !string.IsNullOrEmpty(Context.Request["tertiarydnsipv6-linux"]) ? NetworkUtility.ParseIP(Context.Request["tertiarydnsipv6-linux"]) : null;

                    customDefinitions.Add(networkCustomDefinition2);
                }

                break;
        }

        return customDefinitions;
    }

    /// <summary>
    /// With the checkbox set, the posted lines replace the first-logon commands in place. Without
    /// it, all commands are removed.
    /// </summary>
    private void UpdateExtendSetting(CustomProfile profile)
    {
        if (!string.IsNullOrEmpty(Context.Request["extendsetting-checkbox"]))
        {
            List<FirstLogonCommand> firstLogonCommandList = null;

            firstLogonCommandList = GetCommandList();

            profile.FirstLogonCommands.Clear(); foreach (var item in firstLogonCommandList) profile.FirstLogonCommands.Add(item);
        }
        else
        {
            profile.FirstLogonCommands.Clear();
        }
    }
    private List<FirstLogonCommand> GetCommandList()
    {
        List<FirstLogonCommand> fList = new List<FirstLogonCommand>();
        // Each '+' is rewritten as "%2b" before UrlDecode, because UrlDecode turns a bare '+' into
        // a space. For example, "a+b" becomes "a%2bb" and decodes back to "a+b". The
        // "commandlines" field must be present, since Replace is called on its value before any
        // empty check.
        string orgCommands = HttpUtility.UrlDecode(Request["commandlines"].Replace("+", "%2b"));
        string[] commands = string.IsNullOrEmpty(orgCommands) ? new string[0] : orgCommands.Split(new char[] { '\n' });

        int order = 0;
        for (int i = 0; i < commands.Length; i++)
        {
            if(!string.IsNullOrEmpty(commands[i].Trim()))
            {
                FirstLogonCommand fCommand = new FirstLogonCommand();
                fCommand.Source = ProfileSource.NamedHostProfile;
                // Blank or whitespace-only lines are skipped, and order numbers count only kept
                // lines, starting at 1. For example, the lines "x", "", "y" get orders 1 and 2.
                // Every command gets Guid.Empty as its identifier.
                fCommand.OrderNumber = ++order;
                fCommand.CommandLine = commands[i].Trim();
                fCommand.Identifier = Guid.Empty;
                fList.Add(fCommand);
            }
        }
        return fList;
    }

    /// <summary>
    /// Static, so the request is read through HttpContext.Current instead of the page's Request.
    /// Otherwise it behaves like UpdateExtendSetting, for services.
    /// </summary>
    private static void UpdateServiceSetting(CustomProfile profile)
    {
        if (!string.IsNullOrEmpty(HttpContext.Current.Request["servicesetting-checkbox"]))
        {
            List<OsServiceProfile> oServiceList = null;

            oServiceList = GetServiceList();

            profile.OsServiceProfiles.Clear(); foreach (var item in oServiceList) profile.OsServiceProfiles.Add(item);
        }
        else
        {
            profile.OsServiceProfiles.Clear();
        }
    }

    private static List<OsServiceProfile> GetServiceList()
    {
        List<OsServiceProfile> fList = new List<OsServiceProfile>();
        // Uses the same '+' protection and newline split as GetCommandList, but service entries
        // carry only a trimmed name and no order number. The "servicelist" field must also be
        // present.
        string orgCommands = HttpUtility.UrlDecode(HttpContext.Current.Request["servicelist"].Replace("+", "%2b"));
        string[] services = string.IsNullOrEmpty(orgCommands) ? new string[0] : orgCommands.Split(new char[] { '\n' });

        for (int i = 0; i < services.Length; i++)
        {
            if (!string.IsNullOrEmpty(services[i].Trim()))
            {
                OsServiceProfile service = new OsServiceProfile();
                service.Source = ProfileSource.NamedHostProfile;
                service.Name = services[i].Trim();
                fList.Add(service);
            }
        }
        return fList;
    }
}
