/*
 * Serves as a JSON endpoint for the environment-setting screen: Page_Load reads the "action"
 * request parameter and dispatches to one loader or save handler. "show" writes its own JSON of
 * current settings, alive-monitoring configurations, interval menus and policy list, and
 * "testsend" sends a test mail and writes nothing. Every other action, including a missing or
 * unknown one, ends by writing a hashtable that stays empty except after "alertsave", which adds
 * the re-read settings. Each save handler fills a dictionary with only its own tab's keys from
 * form fields and hands it to the environment setting manager, fetched by interface name on every
 * call. Stored passwords are stripped from any settings dictionary before it goes back to the
 * browser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConsole.Web.Util;
using WebConsole.Business;

using log4net;
using ZenvoNor.Model;
using WebConsole.Web;

using WebConsole.Serialize;

/// <summary>
/// Implements IRequiresSessionState so ASP.NET gives the request read/write session access while
/// the handlers run.
/// </summary>
public class Control_Action_EnvironmentSettingAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// logger
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Control_Action_EnvironmentSettingAction).Name); 
    
    /// <summary>
    /// The early returns for "show" and "testsend" skip the final write; "show" has already written
    /// its own JSON, so falling through would append a second object to the response.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable all_result = new Hashtable();
        switch (Request["action"])
        {
            case ("show"):
                InitPage();
                return;
            case ("generalsave"):
                GeneralSave();
                break;
            case ("alertsave"):
                AlertSave();
                // Re-reads settings after saving so the client gets the stored values, with
                // passwords removed, under the "Setting" key.
                all_result.Add("Setting",InitEachTabInfor());
                break;
            case ("logsave"):
                LogSave();
                break;
            case ("virtualresourcesave"):
                VirtualResourceSave();
                break;
            case ("displaysave"):
                DisplaySave();
                break;
            case ("othersave"):
                OtherSave();
                break;
            case ("testsend"):
                TestSend();
                return;
            case ("inbandsave"):
                // Both monitoring configurations are updated in this order; if the first update
                // throws, the BMC one is not attempted.
                UpdateAliveMonitoring();
                UpdateBmcAliveMonitoring();
                break;
        }
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(all_result));
    }

    /// <summary>
    /// Reads the stored configuration, overwrites fields from the form and writes the whole object
    /// back. A checkbox counts as on when its parameter is present and non-empty. When alive
    /// monitoring is off, only EnableAliveMonitor is cleared and every other field keeps its stored
    /// value; the ping and port groups behave the same way when their own checkbox is off.
    /// </summary>
    private void UpdateAliveMonitoring()
    {
        IEnvironmentSettingManager IESM = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        RegularAliveMonitoringConfiguration RAMC = IESM.GetRegularAliveMonitoringConfiguration();
        if (!string.IsNullOrEmpty(Request["enablealivemonitor"]))
        {
            RAMC.EnableAliveMonitor = true;
            RAMC.MonitoringInterval = TALTANORUtility.ParseStringToInt(Request["monitoringinterval"]);
            RAMC.MonitoringPhysical = !string.IsNullOrEmpty(Request["monitoringphysical"]);
            RAMC.MonitoringVMServer = !string.IsNullOrEmpty(Request["monitoringvms"]);
            RAMC.MonitoringVM = !string.IsNullOrEmpty(Request["monitoringvm"]);
            RAMC.EnableVmsMonitor = !string.IsNullOrEmpty(Request["enableVMServerMonitoring"]);


            if (!string.IsNullOrEmpty(Request["enablepingmonitor"]))
            {
                RAMC.EnablePingMonitor = true;
                RAMC.PingRetry = TALTANORUtility.ParseStringToInt(Request["pingretry"]);
                RAMC.PingSendInterval = TALTANORUtility.ParseStringToInt(Request["pingsendinterval"]);
                RAMC.PingTimeout = TALTANORUtility.ParseStringToInt(Request["pingtimeout"]);
            }
            else
            {
                RAMC.EnablePingMonitor = false;
            }
            if (!string.IsNullOrEmpty(Request["enableportmonitor"]))
            {
                RAMC.EnablePortMonitor = true;
                RAMC.PortConnectRetry = TALTANORUtility.ParseStringToInt(Request["portconnectretry"]);
                RAMC.PortConnectTimeout = TALTANORUtility.ParseStringToInt(Request["portconnecttimeout"]);
                RAMC.PortMaxThreads = TALTANORUtility.ParseStringToInt(Request["portmaxthreads"]);
                RAMC.PortMinThreads = TALTANORUtility.ParseStringToInt(Request["portminthreads"]);
            }
            else
            {
                RAMC.EnablePortMonitor = false;
            }
        }
        else
        {
            RAMC.EnableAliveMonitor = false;
        }
        IESM.UpdateRegularAliveMonitoringConfiguration(RAMC);
    }

    /// <summary>
    /// Same read-modify-write pattern as UpdateAliveMonitoring for the BMC configuration. With the
    /// main checkbox off only BmcEnableAliveMonitor is cleared; the policy and numeric fields keep
    /// their stored values.
    /// </summary>
    private void UpdateBmcAliveMonitoring()
    {
        IEnvironmentSettingManager IESM = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        BmcAliveMonitoringConfiguration BAMC = IESM.GetBmcAliveMonitoringConfiguration();
        if (!string.IsNullOrEmpty(Request["enablebmcalivemonitor"]))
        {
            // Inside this branch the parameter is known to be non-empty, so this always assigns
            // true.
            BAMC.BmcEnableAliveMonitor = !string.IsNullOrEmpty(Request["enablebmcalivemonitor"]);
            BAMC.BmcMonitoringInterval = TALTANORUtility.ParseStringToInt(Request["bmcmonitoringinterval"]);
            BAMC.BmcDefaultEnableMonitor = !string.IsNullOrEmpty(Request["enabledefaultbmcmonitring"]);
            BAMC.BmcMonitoringRetry = TALTANORUtility.ParseStringToInt(Request["bmcmonitoringretry"]);
            BAMC.BmcMonitoringRetryInterval = TALTANORUtility.ParseStringToInt(Request["bmcmonitoringretryinterval"]);
            BAMC.BmcMonitoringSkipInterval = TALTANORUtility.ParseStringToInt(Request["bmcmonitoringskiptime"]);
            BAMC.BmcMonitoringThreads = TALTANORUtility.ParseStringToInt(Request["bmcmonitoringthreads"]);
            BAMC.BmcCommandTimeout = TALTANORUtility.ParseStringToInt(Request["bmccommandtimeout"]);
            // Stays empty when no policy is chosen in the combo box or when it parses to
            // Guid.Empty, so an empty name is stored in those cases.
            string bmcMonitoringPolicy = "";
            if (!string.IsNullOrEmpty(Request["policylistcombox"])) 
            {
                Guid guid = TALTANORUtility.StringToGuid(Request["policylistcombox"]);               
                IPolicyManager IPM = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
                Guid defaultGuid = Guid.Empty;
                // Guid.Empty is treated as the "no policy" choice; any other GUID is looked up and
                // the policy's Name, not its GUID, is what gets stored.
                if (!defaultGuid.Equals(guid))
                {
                    Policy policy = IPM.QueryPolicy(guid);
                    bmcMonitoringPolicy = policy.Name;
                }
            }          
            BAMC.BmcMonitoringPolicy = bmcMonitoringPolicy;
        }
        else
        {
            BAMC.BmcEnableAliveMonitor = false;
        }
        IESM.UpdateBmcAliveMonitoringConfiguration(BAMC);
    }

    /// <summary>
    /// Builds the full initial state for the page: node path, normalized settings, flags derived
    /// from settings, two interval menus, both monitoring configurations and the policy combo box,
    /// then serializes everything into one JSON response.
    /// </summary>
    private void InitPage() {
        Hashtable result = new Hashtable();
        result.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        logger.Debug("before EnumerateEnvironmentSettings()");   
        Dictionary<String, String> Setting = ems.EnumerateEnvironmentSettings();
        // int.Parse is used only as a check; a missing key, a null value, non-numeric text or an
        // overflowing number all land in the catch and set the port to "25". For example "abc"
        // becomes "25", while "587" is left unchanged.
        try 
        {
            int.Parse(Setting["SMTP_port"]);
        }
        catch (Exception)
        {
            Setting["SMTP_port"] = "25";
        }
        // Falls back to the configured default job period, or "60" if that entry is not
        // configured.
        if (!Setting.ContainsKey("JobResultDisplayPeriod"))
        {
            Setting.Add("JobResultDisplayPeriod", CustomConfigManager.Instance.GetStringValue("Control", "EnvironmentSetting.Validator.DefaultValue_JobPeriod", "60"));
        }
        logger.Debug("after EnumerateEnvironmentSettings()" + Setting.Count);            
        result.Add("Setting", Setting);
        // This check must run before RemoveStoredPasswords, which deletes the key; it lets the UI
        // know a password exists without ever sending the password itself.
        if (Setting.ContainsKey("VMSRootPassword") && Setting["VMSRootPassword"] != null)
        {
            result.Add("HasSetPassword", "true");
        }
        // Setting is already in result as a reference, so removing keys here still changes what
        // gets serialized at the end.
        RemoveStoredPasswords(Setting);
        // Only the exact lowercase string "false" sets this flag; "False" or a missing key leaves
        // it out.
        if (Setting.ContainsKey("EnableAutoUpdate") && ("false".Equals(Setting["EnableAutoUpdate"])))
        {
            result.Add("EnableAutoUpdate","false");
        }
        // The null check comes before ToLower to avoid a NullReferenceException; the comparison is
        // case-insensitive, so "True" and "TRUE" both match.
        if (Setting.ContainsKey("HidePortalView")
            && Setting["HidePortalView"] != null
            && "true".Equals(Setting["HidePortalView"].ToLower()))
        {
            result.Add("HidePortalView","true");
        }
        // Both interval keys must exist because they are read with the indexer below, which would
        // throw KeyNotFoundException. An empty string selects no menu item unless the configured
        // list itself contains an empty entry.
        if (!Setting.ContainsKey("UpdateLatestJobInterval"))
        {
            Setting["UpdateLatestJobInterval"] = "";
        }
        if (!Setting.ContainsKey("UpdateLatestLogInterval"))
        {
            Setting["UpdateLatestLogInterval"] = "";
        }

        RegularAliveMonitoringConfiguration RAMC = ems.GetRegularAliveMonitoringConfiguration();
        BmcAliveMonitoringConfiguration BAMC = ems.GetBmcAliveMonitoringConfiguration();

        // The menu ids match the form fields that LogSave reads back, so the selections round-trip
        // through save and reload.
        result.Add("latestjobupdateset", InitLatestMenu(CustomConfigManager.Instance.GetStringValue("Control", "EnvironmentSetting.latest_jobupdate", "5,10,30"),
            "select_latestjob_updateinterval", Setting["UpdateLatestJobInterval"]));
        result.Add("latestlogupdateset", InitLatestMenu(CustomConfigManager.Instance.GetStringValue("Control", "EnvironmentSetting.latest_logupdate", "5,10,30"),
            "select_latestlog_updateinterval", Setting["UpdateLatestLogInterval"]));
        result.Add("AliveMonitoring", RAMC);
        result.Add("BmcAliveMonitoring", BAMC);

        // Builds the policy combo box with the currently stored policy name as its selection.
        TALTANORMenu policys = ModelUtility.PolicyCreateCombox(BAMC.BmcMonitoringPolicy) as TALTANORMenu;
        result.Add("PolicyList", policys);
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(result));
    }

    /// <summary>
    /// Splits the comma-separated list and uses each entry as the item's name, id and action alike.
    /// Selection uses exact, case-sensitive equality with no trimming: "5,10,30" with value "10"
    /// gives three items with the second selected, while a list written as "5, 10" would not match
    /// "10".
    /// </summary>
    private TALTANORMenu InitLatestMenu(string menuItem, string id,string value)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = id;
        string[] menuItems = menuItem.Split(',');
        foreach (string menu_item in menuItems)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.name = menu_item;
            item.id = menu_item;
            item.action = menu_item;
            item.selected = menu_item.Equals(value);
            menu.Add(item);
        }
        return menu;
    }

    /// <summary>
    /// Same normalization as InitPage (default job period, SMTP port fallback to "25", passwords
    /// removed) but returns just the dictionary for embedding in a save response.
    /// </summary>
    private Dictionary<String, String> InitEachTabInfor() {
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        logger.Debug("before EnumerateEnvironmentSettings()");
        Dictionary<String, String> setting = ems.EnumerateEnvironmentSettings();
        if (!setting.ContainsKey("JobResultDisplayPeriod"))
        {
            setting.Add("JobResultDisplayPeriod", CustomConfigManager.Instance.GetStringValue("Control", "EnvironmentSetting.Validator.DefaultValue_JobPeriod", "60"));
        }
        try 
        {
            int.Parse(setting["SMTP_port"]);
        }
        catch (Exception)
        {
            setting["SMTP_port"] = "25";
        }
        logger.Debug("after EnumerateEnvironmentSettings()" + setting.Count);        
        RemoveStoredPasswords(setting);
        return setting;
    }

    /// <summary>
    /// Dictionary.Remove returns false for a missing key instead of throwing, so this works whether
    /// or not either password is stored.
    /// </summary>
    private static void RemoveStoredPasswords(Dictionary<String, String> setting)
    {
        setting.Remove("VMSRootPassword");
        setting.Remove("SMTP_password");
    }

    /// <summary>
    /// Request values are copied as-is, so a parameter absent from the request is put into the
    /// dictionary as null.
    /// </summary>
    private void OtherSave(){
        Dictionary<String, String> eitherSaveSetting = new Dictionary<String, String>();
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        eitherSaveSetting["CommunityName"] = Request["snmpcommunityname"];
        eitherSaveSetting["MappingRetryCount"] = Request["mappingretrycount"];
        eitherSaveSetting["MappingRetryWait"] = Request["mappingretrywaittime"];
        logger.Debug("before UpdateEnvironmentSettings() in OtherSave()");
        ems.UpdateEnvironmentSettings(eitherSaveSetting);
        logger.Debug("after UpdateEnvironmentSettings() in OtherSave()" + eitherSaveSetting.Count);        
    }

    /// <summary>
    /// Unlike the IsNullOrEmpty checks elsewhere, these checkboxes compare only against null, so a
    /// parameter sent with an empty value counts as checked.
    /// </summary>
    private void DisplaySave() { 
        Dictionary<String,String> eitherSaveSetting = new Dictionary<String,String>();
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        eitherSaveSetting["MonitorInterval"] = Request["display_second"];
        eitherSaveSetting["JobResultDisplayPeriod"] = Request["jobdisplayperiod"];
        eitherSaveSetting["AutoUpdateMaxPeriod"] = Request["maxupdate_second"];
        if (Request["enableautoupdate"] == null)
            eitherSaveSetting["EnableAutoUpdate"] = "false";
        else
            eitherSaveSetting["EnableAutoUpdate"] = "true";

        // A present "showportalview" parameter sets HidePortalView to "true" and an absent one
        // sets it to "false", which is the value InitPage later tests for.
        if (Request["showportalview"] == null)
            eitherSaveSetting["HidePortalView"] = "false";
        else
            eitherSaveSetting["HidePortalView"] = "true";

        eitherSaveSetting["EventHistoryDisplayCount"] = Request["eventhistorydisplaycount"];
        logger.Debug("before UpdateEnvironmentSettings() in DisplaySave()");
        ems.UpdateEnvironmentSettings(eitherSaveSetting);
        logger.Debug("after UpdateEnvironmentSettings() in DisplaySave()" + eitherSaveSetting.Count);        
    }

    /// <summary>
    /// The password key is added only when the field is non-empty, so a blank password field sends
    /// no password value in the update.
    /// </summary>
    private void VirtualResourceSave() {
        Dictionary<String, String> eitherSaveSetting = new Dictionary<String, String>();
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        eitherSaveSetting["VMSDefaultCapacity"] = Request["capacityvalue"];
        eitherSaveSetting["VMDefaultCost"] = Request["costvalue"];

        
        if (!string.IsNullOrEmpty(Request["password"]))
        {
            eitherSaveSetting["VMSRootPassword"] = Request["password"];
        }
        if (string.IsNullOrEmpty(Request["enablemacaddressrange"]))
        {
            eitherSaveSetting["EnableMACAddressRange"] = "false";        
        }
        else
        {
            eitherSaveSetting["EnableMACAddressRange"] = "true";        
        }
        logger.Debug("before UpdateEnvironmentSettings() in VirtualResourceSave()");
        ems.UpdateEnvironmentSettings(eitherSaveSetting);
        logger.Debug("after UpdateEnvironmentSettings() in VirtualResourceSave()" + eitherSaveSetting.Count);
    }

    /// <summary>
    /// Besides log sizes, days and level, this handler saves the two latest-job and latest-log
    /// interval selections from the menus that InitPage builds.
    /// </summary>
    private void LogSave() {
        Dictionary<String, String> eitherSaveSetting = new Dictionary<String, String>();
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        eitherSaveSetting["ULogSize"] = Request["log_operationmaxsize"];
        eitherSaveSetting["ULogDay"] = Request["log_operationmaxdays"];
        eitherSaveSetting["EventHistorySize"] = Request["log_eventhistorymaxsize"];
        eitherSaveSetting["EventHistoryDay"] = Request["log_eventhistorymaxdays"];
        eitherSaveSetting["DLogSize"] = Request["log_debugmaxsize"];
        eitherSaveSetting["DLogLevel"] = Request["log_select"];
        eitherSaveSetting["UpdateLatestJobInterval"] = Request["select_latestjob_updateinterval"];
        eitherSaveSetting["UpdateLatestLogInterval"] = Request["select_latestlog_updateinterval"];
        logger.Debug("before UpdateEnvironmentSettings() in LogSave()");
        ems.UpdateEnvironmentSettings(eitherSaveSetting);
        logger.Debug("after UpdateEnvironmentSettings() in LogSave()" + eitherSaveSetting.Count);        
    }

    /// <summary>
    /// Builds the same mail dictionary as AlertSave from the current form, without saving anything,
    /// and passes it to SendTestMail. When the notice checkbox is not exactly "true" the dictionary
    /// stays empty; unlike AlertSave, no "Mail" = "False" entry is added.
    /// </summary>
    private void TestSend() {
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        logger.Debug("before SendTestMail()");
        Dictionary<String, String> eitherSaveSetting = new Dictionary<String, String>();
        if (Request["alertnoticecheckbox"] == "true")
        {
            eitherSaveSetting["Mail"] = "True";
            eitherSaveSetting["SMTPServer"] = Request["alertserver"];
            eitherSaveSetting["MailFrom"] = Request["alertsender"];
            eitherSaveSetting["MailTo"] = Request["alertreceiver"];
            eitherSaveSetting["SMTP_port"] = Request["alertport"];
            if (Request["smtpsendpassword"] == "true")
            {
                eitherSaveSetting["SMTP_Send_password"] = "True";
                eitherSaveSetting["SMTP_userName"] = Request["mailaccount"];
                // The password key is set only when this checkbox is "true"; an empty password
                // field then sets it explicitly to null, while leaving the checkbox off leaves the
                // key out entirely.
                if (Request["smtppasswordcheckbox"] == "true")
                {
                    if (!string.IsNullOrEmpty(Request["mailpassword"]))
                    {
                        eitherSaveSetting["SMTP_password"] = Request["mailpassword"];
                    } 
                    else
                    {
                        eitherSaveSetting["SMTP_password"] = null;
                    }

                }
                if (Request["sslconnection"] == "true")
                {
                    eitherSaveSetting["SMTP_EnableSsl"] = "True";
                }
                else
                {
                    eitherSaveSetting["SMTP_EnableSsl"] = "False";
                }
            }
            else
            {
                eitherSaveSetting["SMTP_Send_password"] = "False";
                eitherSaveSetting["SMTP_EnableSsl"] = "False";
            }
        }
        ems.SendTestMail(eitherSaveSetting);
        logger.Debug("after SendTestMail()");
    }

    /// <summary>
    /// Checkbox parameters must equal the lowercase string "true" exactly. Mail settings nest three
    /// levels deep (notice, authentication, password), while the ESMAlert flag is set independently
    /// of them.
    /// </summary>
    private void AlertSave() {
        Dictionary<String, String> eitherSaveSetting = new Dictionary<String, String>();
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        if (Request["alertnoticecheckbox"] == "true")
        {
            eitherSaveSetting["Mail"] = "True";
            eitherSaveSetting["SMTPServer"] = Request["alertserver"];
            eitherSaveSetting["MailFrom"] = Request["alertsender"];
            eitherSaveSetting["MailTo"] = Request["alertreceiver"];
            eitherSaveSetting["SMTP_port"] = Request["alertport"];            
            if (Request["smtpsendpassword"] == "true")
            {
                eitherSaveSetting["SMTP_Send_password"] = "True";
                eitherSaveSetting["SMTP_userName"] = Request["mailaccount"];
                if (Request["smtppasswordcheckbox"] == "true")
                {
                    if (!string.IsNullOrEmpty(Request["mailpassword"]))
                    {
                        eitherSaveSetting["SMTP_password"] = Request["mailpassword"];
                    }
                    else
                    {
                        eitherSaveSetting["SMTP_password"] = null;
                    }

                }
                if (Request["sslconnection"] == "true")
                {
                    eitherSaveSetting["SMTP_EnableSsl"] = "True";
                }
                else
                {
                    eitherSaveSetting["SMTP_EnableSsl"] = "False";
                }
            }
            else
            {
                eitherSaveSetting["SMTP_Send_password"] = "False";
                eitherSaveSetting["SMTP_EnableSsl"] = "False";
            }
        }
        else
        {
            // With mail notification off, only "Mail" is sent; the server, addresses, port and
            // credential keys are left out of the update.
            eitherSaveSetting["Mail"] = "False";
        }
        if (Request["esalertnoticecheckbox"] == "true")
        {
            eitherSaveSetting["ESMAlert"] = "True";
        }
        else
        {
            eitherSaveSetting["ESMAlert"] = "False";
        }
        logger.Debug("before UpdateEnvironmentSettings() in AlertSave()");
        ems.UpdateEnvironmentSettings(eitherSaveSetting);
        logger.Debug("after UpdateEnvironmentSettings() in AlertSave()" + eitherSaveSetting.Count);     
    }

    /// <summary>
    /// The polling interval is included only when the checkbox is on; turning it off sends just
    /// PollingAvailable "0". This flag uses "1"/"0" rather than the "True"/"False" strings used by
    /// the other handlers.
    /// </summary>
    private void GeneralSave() {
        Dictionary<String, String> eitherSaveSetting = new Dictionary<String, String>();
        IEnvironmentSettingManager ems = TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        if (Request["composeinfochechbox"] == "true")
        {
            eitherSaveSetting["PollingAvailable"] = "1";
            eitherSaveSetting["Polling"] = Request["composeinfominute"];
        }
        else
        {
            eitherSaveSetting["PollingAvailable"] = "0";
        }
        logger.Debug("before UpdateEnvironmentSettings() in GeneralSave()");
        ems.UpdateEnvironmentSettings(eitherSaveSetting);
        logger.Debug("after UpdateEnvironmentSettings() inGeneralSave()" + eitherSaveSetting.Count);        
    }
}
