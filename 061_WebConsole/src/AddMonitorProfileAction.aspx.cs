/*
 * Serves the monitoring-profile page as a JSON endpoint. Page_Load switches on the "action"
 * request value: the two show actions gather combo menus, category lists and table views into a
 * Hashtable, the two save actions turn posted form fields into a MonitoringProfile via
 * GetMonitorProfile and hand it to IProfileManager, and the threshold action returns only the
 * threshold dialog's choices. Whatever the branch, the Hashtable is serialized and written to the
 * response at the end. The two nested table models turn monitoring settings and thresholds into
 * table cells using the static label helpers of the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using ZenvoNor;
using log4net;
using System.Linq;

public partial class Resource_Profile_Action_AddMonitorProfileAction : TALTANORPage
{
    /// <summary>
    /// Logger is named after the short type name of the class, not its namespace-qualified name.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Profile_Action_AddMonitorProfileAction).Name);

    /// <summary>
    /// One Hashtable is shared by every branch and is serialized as the last step. The save actions
    /// and any unknown or missing action add nothing to it, so they answer with the JSON of an
    /// empty table.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();

        // Request's indexer looks in the query string, form, cookies and server variables, so
        // these values may come from any of them.
        string action = Request["action"];
        string nodeid = Request["nodeid"];
        switch (action)
        {
            #region showadd
            case "showadd":
                // Path entry is built from nodeid with the localized add label and an inert
                // javascript link target.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(nodeid, GetLocalResourceObject("Text_Add") as string, "javascript:void(0);"));
                // A new profile is offered in the shared (public) scope, and the group combo is
                // built from an empty tenant id.
                serializerData.Add("publicscope", true);
                serializerData.Add("grouplist", HostProfileUtility.initServerGroupCombox(string.Empty));
                InitPage(serializerData);
                break;
            #endregion showadd
            #region showedit
            case "showedit":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(nodeid, GetLocalResourceObject("Text_Edit") as string, "javascript:void(0);"));
                // Stays Guid.Empty when no id is sent, which skips the lookup below.
                Guid monitorId = Guid.Empty;
                if (!string.IsNullOrEmpty(Request["id"]))
                {
                    // Only the first 32 characters are converted, so an id with anything appended
                    // still yields a Guid; a value shorter than 32 characters makes Substring
                    // throw ArgumentOutOfRangeException.
                    monitorId = TALTANORUtility.StringToGuid(Request["id"].Substring(0, 32));
                }
                IProfileManager iPM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                // With no id, the property reads below see a newly constructed profile instead of
                // a null reference.
                ZenvoNor.Model.MonitoringProfile monitoringProfile = new ZenvoNor.Model.MonitoringProfile();
                Guid emptyId = Guid.Empty;
                if (!emptyId.Equals(monitorId))
                {
                    monitoringProfile = iPM.GetMonitoringProfileById(monitorId);
                }
                serializerData.Add("grouplist", HostProfileUtility.initServerGroupCombox(monitoringProfile.TenantId));
                // True only when the stored pool type is Shared; Dedicated and any other value
                // give false.
                serializerData.Add("publicscope", (monitoringProfile.ResourcePoolType == ZenvoNor.ResourcePoolType.Shared));
                serializerData.Add("resourcemanagedid", monitoringProfile.TenantId);
                // The flag is sent only when the profile has extended parameters and they hold the
                // key; otherwise the client gets no isdeletedgroup entry at all.
                if (monitoringProfile.ExtendedParameters != null && monitoringProfile.ExtendedParameters.ContainsKey("isDeletedGroup"))
                {
                    serializerData.Add("isdeletedgroup", monitoringProfile.ExtendedParameters["isDeletedGroup"]);
                }
                // InitPage reads Request["id"] again and loads the profile a second time for the
                // name, description and tables.
                InitPage(serializerData);
                break;
            #endregion showedit
            #region addmonitorprofile
            case "addmonitorprofile":
                AddMonitorProfile();
                break;
            #endregion addmonitorprofile 
            #region editmonitorprofile 
            case "editmonitorprofile":
                EditMonitorProfile();
                break;
            #endregion editmonitorprofile 
            #region showthresholdsetting 
            case "showthresholdsetting":
                // The threshold dialog needs no profile data, so InitPage is not called; the
                // statistical method combo preselects Average.
                serializerData.Add("monitortype", CreateThresholdTypeCombobx());
                serializerData.Add("monitortargetnodetype", CreateThresholdMonitorTargetNodeTypeCombobx());
                serializerData.Add("monitorstatisticalmethod", CreateThresholdMonitorStatisticalMethodCombobox("Average"));
                serializerData.Add("notifyevent", GetNotifydEventList());
                break;
            #endregion showthresholdsetting
            default:
                break;
        }

        // The JSON text is written directly into the response body.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Sorts every monitoring setting name from the manager into seven category arrays by its
    /// integer metric id. Each entry is "hex|name", the id written as four uppercase hex digits;
    /// e.g. id 21 becomes "0015|" followed by its name and lands in Disk, and id 244 becomes
    /// "00F4|" in ResourcePool. GetMonitorProfile parses the hex part back with base 16, so 0015
    /// returns to 21.
    /// </summary>
    public static Hashtable GetPerformanceList()
    {
        List<string> cpu = new List<string>();
        List<string> network = new List<string>();
        List<string> memory = new List<string>();
        List<string> disk = new List<string>();
        List<string> powersupply = new List<string>();
        List<string> resourcePool = new List<string>();
        List<string> other = new List<string>();

        IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        Dictionary<string, int> dic = profileManager.EnumerateMonitoringSettingNames();
        foreach (string key in dic.Keys)
        {
            int metricId = dic[key];
            // X4 pads to at least four hex digits; ids above 0xFFFF produce longer strings.
            String metricIdString = metricId.ToString("X4");
            // Switches on the same value held in metricId.
            switch (dic[key])
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 11:
                case 12:
                case 13:
                case 14:
                    cpu.Add(metricIdString + "|" + key);
                    break;
                case 41:
                case 42:
                case 43:
                case 51:
                    network.Add(metricIdString + "|" + key);
                    break;
                case 61:
                case 62:
                case 71:
                case 72:
                case 73:
                case 74:
                    memory.Add(metricIdString + "|" + key);
                    break;
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                    disk.Add(metricIdString + "|" + key);
                    break;
                case 101:
                    powersupply.Add(metricIdString + "|" + key);
                    break;
                case 200:
                case 201:
                case 202:
                case 203:
                case 204:
                case 205:
                case 206:
                case 207:
                case 208:
                case 209:
                case 210:
                case 211:
                case 212:
                case 213:
                case 214:
                case 215:
                case 216:
                case 217:
                case 218:
                case 219:
                case 220:
                case 221:
                case 222:
                case 223:
                case 224:
                case 225:
                case 226:
                case 227:
                case 228:
                case 229:
                case 230:
                case 231:
                case 232:
                case 233:
                case 234:
                case 235:
                case 236:
                case 237:
                case 238:
                case 239:
                case 240:
                case 241:
                case 242:
                case 243:
                case 244:
                    resourcePool.Add(metricIdString + "|" + key);
                    break;
                // Ids not listed in any case above, including 0 and negatives, go to Other.
                default:
                    other.Add(metricIdString + "|" + key);
                    break;
            }
        }
        // All seven keys are present even when their lists are empty; each array keeps the order
        // in which the dictionary enumerated its keys.
        Hashtable serializerDataHashtable = new Hashtable()
        {
            { "Cpu",cpu.ToArray()},
            { "Disk",disk.ToArray()},
            { "Network",network.ToArray()},
            { "Memory",memory.ToArray()},
            { "PowerSupply",powersupply.ToArray()},
            { "ResourcePool",resourcePool.ToArray()},
            { "Other",other.ToArray()}
        };

        return serializerDataHashtable;
    }

    /// <summary>
    /// Loads the stored profile named by the id request value, overlays the posted fields on it and
    /// saves it through the manager.
    /// </summary>
    private void EditMonitorProfile()
    {
        MonitoringProfile profile = GetMonitorProfile(Request["id"]);
        IProfileManager iPM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        iPM.UpdateMonitoringProfile(profile);
    }

    /// <summary>
    /// A null id makes GetMonitorProfile build a new enabled profile instead of loading one.
    /// </summary>
    private void AddMonitorProfile()
    {
        MonitoringProfile profile = GetMonitorProfile(null);
        IProfileManager iPM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        iPM.CreateMonitoringProfile(profile);
    }

    /// <summary>
    /// Builds the profile to save from posted fields. With an id, it starts from the stored profile
    /// (first 32 characters converted to a Guid); without one, from a new enabled profile. The
    /// monitoring settings are rebuilt from scratch out of parallel request lists, then name,
    /// description, pool type and tenant are applied.
    /// </summary>
    private MonitoringProfile GetMonitorProfile(string id)
    {
        List<MonitoringSetting> list = new List<MonitoringSetting>();
        MonitoringProfile profile = null;
        Guid monitorId = Guid.Empty;
        // For a new profile monitorId stays Guid.Empty, so every setting created below carries an
        // empty MonitoringProfileId.
        if (string.IsNullOrEmpty(id))
        {
            profile = new MonitoringProfile();
            profile.Enabled = true;
        }
        else
        {
            IProfileManager iPM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            monitorId = TALTANORUtility.StringToGuid(id.Substring(0, 32));
            profile = iPM.GetMonitoringProfileById(monitorId);
        }

        // The four lists are parallel: index i in each describes one setting, so intervals,
        // metricIds and thresholdInfos need at least as many entries as perfmoninfos. When
        // perfmoninfos is absent the list stays empty, and because the settings are assigned
        // unconditionally below, the saved profile then has no settings.
        if (!string.IsNullOrEmpty(Request["perfmoninfos"]))
        {
            string[] perfmoninfos = TALTANORUtility.StringSplit(Request["perfmoninfos"]);
            string[] intervalss = TALTANORUtility.StringSplit(Request["intervals"]);
            string[] metricIds = TALTANORUtility.StringSplit(Request["metricIds"]);
            string[] thresholdInfos = TALTANORUtility.StringSplit(Request["thresholdInfos"]);
            for (int i = 0; i < perfmoninfos.Length; ++i)
            {
                // Every posted setting is saved as enabled.
                MonitoringSetting monitorsetting = new MonitoringSetting();
                monitorsetting.Enabled = true;
                monitorsetting.MonitoringProfileId = monitorId;
                // Plus signs are escaped to %2b before decoding so they survive as "+" instead of
                // becoming spaces; e.g. "CPU+Load" stays "CPU+Load" rather than "CPU Load".
                monitorsetting.Name = HttpUtility.UrlDecode(perfmoninfos[i].Replace("+", "%2b"));
                monitorsetting.Interval = TALTANORUtility.ParseStringToInt(intervalss[i]);
                // Base 16 matches the X4 form built by GetPerformanceList; "00F4" parses to 244,
                // and non-hex text throws FormatException.
                monitorsetting.MetricId = Convert.ToInt32(metricIds[i], 16);
                // An empty entry leaves the setting's MonitoringThresholds at whatever
                // MonitoringSetting's constructor gives it.
                if (!string.IsNullOrEmpty(thresholdInfos[i]))
                {
                    List<MonitoringThreshold> listmonitorThreshold = new List<MonitoringThreshold>();
                    // Thresholds are separated by '|' and their fields by '_'; empty segments such
                    // as one after a trailing '|' are skipped.
                    string[] threshold = TALTANORUtility.StringSplit(thresholdInfos[i], '|');
                    for (int j = 0; j < threshold.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(threshold[j]))
                        {
                            MonitoringThreshold monitorThreshold = new MonitoringThreshold();
                            // Field layout: 0 type, 1 target node type, 2 statistical method, 3
                            // value, 4 consecutive period, 5 exceeded event id, 6 recovery event
                            // id, 7 enabled, 8 renotify. Fewer than nine fields throws
                            // IndexOutOfRangeException at the first missing index.
                            string[] thresholdList = TALTANORUtility.StringSplit(threshold[j], '_');
                            monitorThreshold.Type = (ThresholdType)TALTANORUtility.ConvertStringToEnum(typeof(ThresholdType), thresholdList[0]);
                            monitorThreshold.TargetNodeType = (TargetNodeType)TALTANORUtility.ConvertStringToEnum(typeof(TargetNodeType), thresholdList[1]);
                            monitorThreshold.ThresholdValue = (float)Convert.ToDouble(thresholdList[3]);
                            monitorThreshold.StatisticalMethod = (StatisticalMethod)TALTANORUtility.ConvertStringToEnum(typeof(StatisticalMethod), thresholdList[2]);
                            monitorThreshold.ConsecutivePeriod = TALTANORUtility.ParseStringToInt(thresholdList[4]);
                            monitorThreshold.ExceededEventId = thresholdList[5];
                            monitorThreshold.RecoveryEventId = thresholdList[6];
                            // Case-sensitive match on "True", the text bool.ToString gives and the
                            // threshold table shows in columns 9 and 10; "true" or any other text
                            // means false.
                            if (thresholdList[7] == "True")
                            {
                                monitorThreshold.Enabled = true;
                            }
                            else
                            {
                                monitorThreshold.Enabled = false;
                            }
                            if (thresholdList[8] == "True")
                            {
                                monitorThreshold.Renotify = true;
                            }
                            else
                            {
                                monitorThreshold.Renotify = false;
                            }
                            listmonitorThreshold.Add(monitorThreshold);

                        }
                    }

                    monitorsetting.MonitoringThresholds = listmonitorThreshold.ToArray();
                }
                list.Add(monitorsetting);
            }
        }

        // Name and description are overwritten even when the fields are missing, in which case
        // they become null.
        profile.Name = Request["monitorprofilename"];
        profile.Description = Request["monitordescription"];
        profile.MonitoringSettings = list.ToArray();
        // The pool type changes only when publictype is sent: "public" gives Shared and any other
        // non-empty value Dedicated. Otherwise the loaded value, or a new profile's default,
        // stays.
        if (!string.IsNullOrEmpty(Request["publictype"]))
        {
            profile.ResourcePoolType = Request["publictype"].Equals("public") ? ResourcePoolType.Shared : ResourcePoolType.Dedicated;
        }
        // For Dedicated profiles the tenant is cleared to an empty string when the checkbox value
        // is "checked". Otherwise it takes the combo value when that is non-empty, or when the
        // stored isDeletedGroup parameter equals "false", even if the combo value is empty or null
        // then. If neither holds, the existing tenant is kept.
        if (ResourcePoolType.Dedicated.Equals(profile.ResourcePoolType))
        {
            if ("checked".Equals(Request["deleteResourceManagedId-checkbox"]))
            {
                profile.TenantId = string.Empty;
            }
            else
            {
                string resourceManagedId = Request["servergrouplistcombox"];
                // "false".Equals compares with the stored object, so only a string "false"
                // matches.
                if (((null != profile.ExtendedParameters) && (profile.ExtendedParameters.ContainsKey("isDeletedGroup")) && "false".Equals(profile.ExtendedParameters["isDeletedGroup"])) || !string.IsNullOrEmpty(resourceManagedId))
                {
                    profile.TenantId = resourceManagedId;
                }
            }
        }
        else
        {
            // Shared profiles get a null tenant, unlike the empty string set when a dedicated
            // profile's group is cleared.
            profile.TenantId = null;
        }
        return profile;
    }

    /// <summary>
    /// Used by both show actions: adds the source, interval and category lists, then the profile's
    /// own fields and tables.
    /// </summary>
    private void InitPage(Hashtable serializerData)
    {
        serializerData.Add("sourcelist", CreatePerfmonSourceCombobox());
        serializerData.Add("settinginterval", CreatePerfmonSettingIntervalCombobox());
        serializerData.Add("perfmonValue", GetPerformanceList());
        InitMonitorProfilePage(serializerData);
    }

    /// <summary>
    /// One item per interval from the manager; name and id are the text from ConvertTimeToString
    /// and action is the raw number. The dictionary's keys are not used, and two values with the
    /// same text would give items with the same id.
    /// </summary>
    TALTANORMenu CreatePerfmonSettingIntervalCombobox()
    {
        IProfileManager iPM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        Dictionary<string, int> dic = iPM.EnumerateMonitoringInterval();

        TALTANORMenu panel = new TALTANORMenu();
        panel.id = "settingintervalcombobox";

        foreach (string key in dic.Keys)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.name = ConvertTimeToString(dic[key]);
            item.id = item.name;
            item.action = dic[key].ToString();
            panel.Add(item);
        }
        return panel;
    }

    /// <summary>
    /// Formats only the listed values, treated as seconds; e.g. 300 gives "5 " plus the minute
    /// label and 14400 gives "4 " plus the hour label. Any other value leaves dTime 0 and the unit
    /// empty, returning "0 ".
    /// </summary>
    static string ConvertTimeToString(int time)
    {
        string timeUnit = "";
        int dTime = 0;
        switch (time)
        {
            case 60:
            case 300:
            case 1800:
                dTime = time / 60;
                timeUnit = Resources.Messages.Text_Minute;
                break;
            case 3600:
            case 14400:
                dTime = time / 3600;
                timeUnit = Resources.Messages.Text_Hour;
                break;
            case 86400:
                dTime = time / 86400;
                timeUnit = Resources.Messages.Text_Day;
                break;
            case 604800:
                dTime = time / 604800;
                timeUnit = Resources.Messages.Text_Week;
                break;
            case 2592000:
                dTime = time / 2592000;
                timeUnit = Resources.Messages.Text_Month;
                break;
        }
        return (dTime.ToString() + " " + timeUnit);
    }

    /// <summary>
    ///  init source combobox
    /// </summary>
    /// <returns>TALTANORMenu</returns>
    TALTANORMenu CreatePerfmonSourceCombobox()
    {
        // Seven fixed source items in this order, with English names; their lowercase ids
        // correspond to the capitalized keys returned by GetPerformanceList.
        TALTANORMenu panel = new TALTANORMenu();
        panel.id = "sourcelistcombobox";

        TALTANORMenuItem item0 = new TALTANORMenuItem();
        item0.id = "cpu";
        item0.action = "cpu";
        item0.name = "CPU";
        panel.Add(item0);

        TALTANORMenuItem item1 = new TALTANORMenuItem();
        item1.id = "disk";
        item1.action = "disk";
        item1.name = "Disk";
        panel.Add(item1);

        TALTANORMenuItem item2 = new TALTANORMenuItem();
        item2.id = "network";
        item2.action = "network";
        item2.name = "Network";
        panel.Add(item2);

        TALTANORMenuItem memoryItem = new TALTANORMenuItem();
        memoryItem.id = "memory";
        memoryItem.action = "memory";
        memoryItem.name = "Memory";
        panel.Add(memoryItem);

        TALTANORMenuItem powersupplyItem = new TALTANORMenuItem();
        powersupplyItem.id = "powersupply";
        powersupplyItem.action = "powersupply";
        powersupplyItem.name = "Power Supply";
        panel.Add(powersupplyItem);

        TALTANORMenuItem resourcepoolItem = new TALTANORMenuItem();
        resourcepoolItem.id = "resourcepool";
        resourcepoolItem.action = "resourcepool";
        resourcepoolItem.name = "Resource Pool";
        panel.Add(resourcepoolItem);

        TALTANORMenuItem otherItem = new TALTANORMenuItem();
        otherItem.id = "other";
        otherItem.action = "other";
        otherItem.name = "Other";
        panel.Add(otherItem);

        return panel;
    }

    /// <summary>
    /// Adds the profile's name, description, settings table and threshold tables. When the id is
    /// present, the Guid used is the one from its first 32 characters; only a non-empty Guid is
    /// looked up, otherwise the values come from a new MonitoringProfile.
    /// </summary>
    private void InitMonitorProfilePage(Hashtable serializerData)
    {
        Guid id = TALTANORUtility.StringToGuid(Request["id"]);
        if (!string.IsNullOrEmpty(Request["id"]))
        {
            id = TALTANORUtility.StringToGuid(Request["id"].Substring(0, 32));
        }
        IProfileManager iPM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        ZenvoNor.Model.MonitoringProfile monitoringProfile = new ZenvoNor.Model.MonitoringProfile();
        Guid emptyId = Guid.Empty;
        if (!emptyId.Equals(id))
        {
            monitoringProfile = iPM.GetMonitoringProfileById(id);
        }
        serializerData.Add("profileName", monitoringProfile.Name);
        serializerData.Add("profileDescription", monitoringProfile.Description);
        // The null-conditional passes null when the profile has no settings; both builders then
        // return an empty table or dictionary.
        serializerData.Add("monitoringList",CreateMonitorSettings(monitoringProfile.MonitoringSettings?.ToArray()));
        serializerData.Add("thresholdList",CreateMonitorThresholdListTable(monitoringProfile.MonitoringSettings?.ToArray()));
    }

    /// <summary>
    /// Four-column table whose rows are keyed by each setting's identifier and sorted on column 0,
    /// the name.
    /// </summary>
    TALTANORTableView CreateMonitorSettings(MonitoringSetting[] monitoringSetting)
    {
        MonitoringSettingTableModel tableModel = new MonitoringSettingTableModel(4);
        if (monitoringSetting != null)
        {
            tableModel.SetObjects(monitoringSetting, GetRowId(monitoringSetting));
            tableModel.Sort(0, true);
        }
        return TALTANORUtility.CreateTALTANORTableView(tableModel);
    }

    /// <summary>
    /// One row id per setting, in array order. Format "N" gives 32 hex digits without hyphens, the
    /// same length incoming ids are cut to.
    /// </summary>
    string[] GetRowId(MonitoringSetting[] monitoringSetting)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < monitoringSetting.Length; i++)
        {
            list.Add(monitoringSetting[i].Identifier.ToString("N"));
        }
        return list.ToArray();
    }

    /// <summary>
    /// One threshold table per setting, keyed by the setting identifier in "N" form. Two settings
    /// with the same identifier make Dictionary.Add throw ArgumentException.
    /// </summary>
    public Dictionary<string, TALTANORTableView> CreateMonitorThresholdListTable(MonitoringSetting[] monitoringSettings)
    {
        Dictionary<string, TALTANORTableView> taltanorTableViewList = new Dictionary<string, TALTANORTableView>();
        if (monitoringSettings != null)
        {
            foreach (MonitoringSetting monitorSetting in monitoringSettings)
            {
                TALTANORTableView tableView = InitMonitorThresholdSettingList(monitorSetting.MonitoringThresholds?.ToArray());
                taltanorTableViewList.Add(monitorSetting.Identifier.ToString("N"), tableView);
            }
        }

        return taltanorTableViewList;
    }

    #region for object table row : monitor setting 
    /// <summary>
    /// Columns: 0 name, 1 interval text, 2 edit link, 3 hex metric id. A column outside 0 to 3
    /// gives a null cell.
    /// </summary>
    private class MonitoringSettingTableModel : TALTANORTableModel
    {
        public MonitoringSettingTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            MonitoringSetting row = (MonitoringSetting)obj;
            switch (column)
            {
                // Monitor Setting Name
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(row.Name, row.Name);
                    cell.SetSortValue(cell.text);
                    break;
                // Monitoring Interval
                case 1:
                    cell = TALTANORTableCell.CreateNumberCell(Resource_Profile_Action_AddMonitorProfileAction.ConvertTimeToString(row.Interval));
                    // Sorting uses the raw seconds, so intervals order by length and not by their
                    // label text.
                    cell.SetSortValue(row.Interval);
                    break;
                case 2:
                    // The edit link calls the page script addMonitorProfile with the setting
                    // identifier as GuidToString renders it.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:addMonitorProfile('" + TALTANORUtility.GuidToString(row.Identifier) + "')", Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    cell.css = "center";
                    break;
                //monitor item code
                case 3:
                    // Same four-digit hex form as the category lists from GetPerformanceList.
                    cell = TALTANORTableCell.CreateNumberCell(row.MetricId.ToString("X4"));
                    break;
            }
            return cell;
        }
    }
    #endregion

    /// <summary>
    /// Localized label for a threshold type; values without a case return null.
    /// </summary>
    static public string ThresholdTypeToString(ThresholdType threstype)
    {
        string _strValue = null;
        switch (threstype)
        {
            case ThresholdType.LowerError:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "MonitorType_LowerError") as string;
                break;
            case ThresholdType.LowerWarning:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "MonitorType_LowerWarning") as string;
                break;
            case ThresholdType.UpperError:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "MonitorType_UpperError") as string;
                break;
            case ThresholdType.UpperWarning:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "MonitorType_UpperWarning") as string;
                break;
        }
        return _strValue;
    }

    /// <summary>
    /// Localized label for the three notify event keys; any other string, including null, returns
    /// null.
    /// </summary>
    static public string NotifyEventToString(string eventtype)
    {
        string str = null;
        switch (eventtype)
        {
            case "notnotify":
                str = HttpContext.GetGlobalResourceObject("Messages", "MonitorEvent_NotNotify") as string;
                break;
            case "machinenotifyinfo":
                str = HttpContext.GetGlobalResourceObject("Messages", "MonitorEvent_MachineNotifyInfo") as string;
                break;
            case "groupnotifyinfo":
                str = HttpContext.GetGlobalResourceObject("Messages", "MonitorEvent_GroupNotifyInfo") as string;
                break;
        }
        return str;
    }

    /// <summary>
    /// Localized label for a target node type; values without a case return null.
    /// </summary>
    static public string TargetNodeTypeToString(TargetNodeType targettype)
    {
        string _strValue = null;
        switch (targettype)
        {
            case TargetNodeType.Machine:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "Text_Machine") as string;
                break;
            case TargetNodeType.Group:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "Text_Group") as string;
                break;
        }
        return _strValue;
    }

    /// <summary>
    /// Order is upper error, upper warning, lower warning, lower error; each action is the enum's
    /// integer as text, the same value the threshold table puts in column 0's displayValue.
    /// </summary>
    public TALTANORMenu CreateThresholdTypeCombobx()
    {
        TALTANORMenu panel = new TALTANORMenu();
        panel.id = "thresholdtypecombobox";

        TALTANORMenuItem upperError = new TALTANORMenuItem();
        upperError.id = "uppererror";
        upperError.action = ((int)ThresholdType.UpperError).ToString();
        upperError.name = ThresholdTypeToString(ThresholdType.UpperError);
        panel.Add(upperError);

        TALTANORMenuItem upperWarning = new TALTANORMenuItem();
        upperWarning.id = "upperwarning";
        upperWarning.action = ((int)ThresholdType.UpperWarning).ToString();
        upperWarning.name = ThresholdTypeToString(ThresholdType.UpperWarning);
        panel.Add(upperWarning);

        TALTANORMenuItem lowerWarning = new TALTANORMenuItem();
        lowerWarning.id = "lowerwarning";
        lowerWarning.action = ((int)ThresholdType.LowerWarning).ToString();
        lowerWarning.name = ThresholdTypeToString(ThresholdType.LowerWarning);
        panel.Add(lowerWarning);

        TALTANORMenuItem lowerError = new TALTANORMenuItem();
        lowerError.id = "lowererror";
        lowerError.action = ((int)ThresholdType.LowerError).ToString();
        lowerError.name = ThresholdTypeToString(ThresholdType.LowerError);
        panel.Add(lowerError);

        return panel;
    }

    /// <summary>
    /// Actions are the enum names, while labels come from the ProfileSource text rather than
    /// TargetNodeTypeToString.
    /// </summary>
    public TALTANORMenu CreateThresholdMonitorTargetNodeTypeCombobx()
    {
        TALTANORMenu panel = new TALTANORMenu();
        panel.id = "monitorobjectcombobox";

        TALTANORMenuItem machineItem = new TALTANORMenuItem();
        machineItem.id = "machine";
        machineItem.action = TargetNodeType.Machine.ToString();
        machineItem.name = GroupUitlity.GetProfileSourceToString(ProfileSource.Machine);
        panel.Add(machineItem);


        TALTANORMenuItem groupItem = new TALTANORMenuItem();
        groupItem.id = "group";
        groupItem.action = TargetNodeType.Group.ToString();
        groupItem.name = GroupUitlity.GetProfileSourceToString(ProfileSource.Group);
        panel.Add(groupItem);
        return panel;
    }

    /// <summary>
    /// Only the Average item can be preselected, and only when the argument is exactly "Average";
    /// every action is the enum name.
    /// </summary>
    public TALTANORMenu CreateThresholdMonitorStatisticalMethodCombobox(string statisticalMethodType)
    {
        TALTANORMenu panel = new TALTANORMenu();
        panel.id = "monitorstatisticalmethodcombobox";

        TALTANORMenuItem machineItem = new TALTANORMenuItem();
        machineItem.id = "maximumvalue";
        machineItem.name = monitorStatisticalMethodToString(StatisticalMethod.Maximum);
        machineItem.action = StatisticalMethod.Maximum.ToString();
        panel.Add(machineItem);

        TALTANORMenuItem groupItem = new TALTANORMenuItem();
        groupItem.id = "average";
        groupItem.name = monitorStatisticalMethodToString(StatisticalMethod.Average);
        groupItem.action = StatisticalMethod.Average.ToString();
        groupItem.selected = StatisticalMethod.Average.ToString().Equals(statisticalMethodType);
        panel.Add(groupItem);

        TALTANORMenuItem pingMonItem = new TALTANORMenuItem();
        pingMonItem.id = "minimumvalue";
        pingMonItem.name = monitorStatisticalMethodToString(StatisticalMethod.Minimum);
        pingMonItem.action = StatisticalMethod.Minimum.ToString();
        panel.Add(pingMonItem);

        TALTANORMenuItem customMonItem = new TALTANORMenuItem();
        customMonItem.id = "summationvalue";
        customMonItem.name = monitorStatisticalMethodToString(StatisticalMethod.Summation);
        customMonItem.action = StatisticalMethod.Summation.ToString();
        panel.Add(customMonItem);

        return panel;
    }

    /// <summary>
    /// Builds the notify event choices as "label|id" strings, the reverse order of
    /// GetPerformanceList's "id|name". Both lists start with the not-notify entry "00000000".
    /// Machine ids are "1000" plus i in four hex digits for i 1 to 10, e.g. i 10 gives "1000000A"
    /// with label text ending in "10"; group ids use "1100" for i 1 to 5, e.g. "11000003".
    /// </summary>
    public static Hashtable GetNotifydEventList()
    {
        Hashtable serializerDataHashtable = new Hashtable();
        List<string> machineListItem = new List<string>();

        machineListItem.Add(NotifyEventToString("notnotify") + '|' + "00000000");

        for (int i = 1; i < 11; i++)
        {
            String showName = NotifyEventToString("machinenotifyinfo") + i.ToString();
            String showId = "1000" + i.ToString("X4");
            machineListItem.Add(showName + '|' + showId);
        }
        List<string> groupListItem = new List<string>();
        groupListItem.Add(NotifyEventToString("notnotify") + '|' + "00000000");
        for (int i = 1; i < 6; i++)
        {
            String showName = NotifyEventToString("groupnotifyinfo") + i.ToString();
            String showId = "1100" + i.ToString("X4");
            groupListItem.Add(showName + '|' + showId);
        }
        serializerDataHashtable.Add("Machine", machineListItem.ToArray());
        serializerDataHashtable.Add("Group", groupListItem.ToArray());
        return serializerDataHashtable;
    }

    /// <summary>
    /// Localized label for a statistical method; values without a case return null.
    /// </summary>
    public static String monitorStatisticalMethodToString(StatisticalMethod statismethod)
    {
        string _strValue = null;
        switch (statismethod)
        {
            case StatisticalMethod.Maximum:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "StatisticalMethod_MaximumValue") as string;
                break;
            case StatisticalMethod.Average:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "StatisticalMethod_Average") as string;
                break;
            case StatisticalMethod.Minimum:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "StatisticalMethod_MinimumValue") as string;
                break;
            case StatisticalMethod.Summation:
                _strValue = HttpContext.GetGlobalResourceObject("Messages", "StatisticalMethod_SummationValue") as string;
                break;
        }
        return _strValue;
    }

    /// <summary>
    /// Eleven-column threshold table with rows keyed by each threshold identifier and left in array
    /// order, not sorted; a null array gives an empty table.
    /// </summary>
    public static TALTANORTableView InitMonitorThresholdSettingList(MonitoringThreshold[] thresholdSettings)
    {
        MonitorThresholdSettingListTableModel tableModel = new MonitorThresholdSettingListTableModel(11);
        if (thresholdSettings != null)
        {
            tableModel.SetObjects(thresholdSettings, GetThresholdListRowId(thresholdSettings));
        }
        return TALTANORUtility.CreateTALTANORTableView(tableModel);
    }

    /// <summary>
    /// One row id per threshold in array order, each as 32 hex digits in "N" form.
    /// </summary>
    public static string[] GetThresholdListRowId(MonitoringThreshold[] thresholdSetting)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < thresholdSetting.Length; i++)
        {
            list.Add(thresholdSetting[i].Identifier.ToString("N"));
        }
        return list.ToArray();
    }

    /// <summary>
    /// Threshold rows: columns 0 to 5 are for display (labels, value, state, edit link), 6 to 10
    /// carry the raw period, event ids and flags. Any other column gives a null cell.
    /// </summary>
    public class MonitorThresholdSettingListTableModel : TALTANORTableModel
    {
        public MonitorThresholdSettingListTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            MonitoringThreshold row = (MonitoringThreshold)obj;
            switch (column)
            {
                //Threshold type
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(Resource_Profile_Action_AddMonitorProfileAction.ThresholdTypeToString(row.Type), Resource_Profile_Action_AddMonitorProfileAction.ThresholdTypeToString(row.Type));
                    cell.SetSortValue((int)row.Type);
                    // Text shows the localized label while displayValue carries the enum's
                    // integer, matching the type combo's action.
                    cell.displayValue = ((int)row.Type).ToString();
                    break;
                //Target node type
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(Resource_Profile_Action_AddMonitorProfileAction.TargetNodeTypeToString(row.TargetNodeType), Resource_Profile_Action_AddMonitorProfileAction.TargetNodeTypeToString(row.TargetNodeType));  
                    cell.SetSortValue(cell.text);
                    // displayValue is the enum name, matching the target node combo's action.
                    cell.displayValue = row.TargetNodeType.ToString();
                    break;
                //statistical method
                case 2:
                    cell = TALTANORTableCell.CreateTextCell(monitorStatisticalMethodToString(row.StatisticalMethod), monitorStatisticalMethodToString(row.StatisticalMethod));
                    cell.SetSortValue(cell.text);
                    // displayValue is the enum name, matching the statistical method combo's
                    // action.
                    cell.displayValue = row.StatisticalMethod.ToString();
                    break;
                //threshold
                case 3:
                    float _fValue = row.ThresholdValue;
                    // Formatted with the current culture; the tooltip holds the same text.
                    cell = TALTANORTableCell.CreateNumberCell(_fValue.ToString());
                    cell.title = row.ThresholdValue.ToString();
                    // Sort value is the formatted text, not the float itself.
                    cell.SetSortValue(cell.text);
                    break;
                //Threshold state
                case 4:

                    // Localized state text; column 9 holds the same flag as raw bool text.
                    if (!row.Enabled)
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Disable, Resources.Messages.Text_Disable);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Enable, Resources.Messages.Text_Enable);
                    }
                    cell.SetSortValue(cell.text);
                    break;
                //Edit button
                case 5:
                    // The edit link calls the page script addThresholdSetting with the threshold
                    // identifier as GuidToString renders it.
                    cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:addThresholdSetting('" + TALTANORUtility.GuidToString(row.Identifier) + "')", Resources.Images.Img_Property, Resources.Messages.Button_Edit);
                    cell.css = "center";
                    break;
                //Consecutive period of error
                case 6:
                    cell = TALTANORTableCell.CreateTextCell(row.ConsecutivePeriod.ToString());
                    break;
                //Threshold Exceeded Event
                case 7:
                    cell = TALTANORTableCell.CreateTextCell(row.ExceededEventId);
                    break;
                //Threshold Recovery Event
                case 8:
                    cell = TALTANORTableCell.CreateTextCell(row.RecoveryEventId);
                    break;
                //Threshold Enabled
                case 9:
                    bool _boolvalue = row.Enabled;
                    // bool.ToString gives "True" or "False", the form GetMonitorProfile checks in
                    // field 7 when saving.
                    cell = TALTANORTableCell.CreateTextCell(_boolvalue.ToString());
                    break;
                //Renotify
                case 10:
                    // Same "True"/"False" text that GetMonitorProfile reads from field 8.
                    cell = TALTANORTableCell.CreateTextCell(row.Renotify.ToString());
                    break;
            }
            return cell;
        }
    }
}
