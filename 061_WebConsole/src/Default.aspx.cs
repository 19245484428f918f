/*
 * Prepares the main console page. On a non-postback load in a session that is not yet flagged, it
 * sets the session flag and mode and switches the perspective through the Spring-managed
 * PerspectiveManager. Its protected init_ methods each return text for the page. The resource
 * methods return JSON tables of global messages and images. init_JobMessage and
 * init_AutoRefreshSetting read environment settings through IEnvironmentSettingManager, fall back
 * to CustomConfigManager values, and also cache their results in session under
 * jobmessageupdatetime and AutoUpdateSetting.
 */
using System;
using System.Net.NetworkInformation;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Web.Util;
using Spring.Context;
using System.Collections;
using log4net;
using WebConsole.Serialize;
using ASP;
using Util = WebConsole.Web.Util;

public partial class _Default : TALTANORPage
{
	private static readonly ILog logger = LogManager.GetLogger(typeof(_Default));
    protected DefaultProfile Profile
    {

        get{return (DefaultProfile)this.Context.Profile;}
    }

    protected global_asax ApplicationInstance
    {

        get{return (global_asax)this.Context.ApplicationInstance;}
    }

	protected void Page_Load(object sender, EventArgs e)
    {
       //初始化
        if (!this.IsPostBack)
        {
            // The flag persists in session, so InitPerspective and the mode reset run once per
            // session; a later browser refresh is also a non-postback load, but it finds "true"
            // and leaves the perspective and mode alone.
            string isRefresh = Session["BroswerRefresh"] as string;            
            if (isRefresh != "true")
            {
                Session["BroswerRefresh"] = "true";
                Session["mode"] = "operation";
                InitPerspective();
            }
        }
    }


	/// <summary>
	/// Returns JSON shaped as {"messages": {...}, "images": {...}}, with each inner table built by
	/// GetGlobalResHashTable from the Messages and Images global resources.
	/// </summary>
	protected string init_PageResources()
	{
		Hashtable ht = new Hashtable();
		Hashtable messages = GetGlobalResHashTable(Resources.Messages.ResourceManager);
		Hashtable images = GetGlobalResHashTable(Resources.Images.ResourceManager);
		ht.Add("messages",messages);
		ht.Add("images",images);
		JsonSerializer serializer = JsonSerializer.GetInstance();
		String value = serializer.ToJson(ht);
		return value;
	}

	protected string init_ControlResources()
	{
		Hashtable ht = new Hashtable();
		Hashtable messages = GetGlobalResHashTable(Resources.ControlMessages.ResourceManager);
		Hashtable images = GetGlobalResHashTable(Resources.ControlImages.ResourceManager);
		ht.Add("messages", messages);
		ht.Add("images", images);
		JsonSerializer serializer = JsonSerializer.GetInstance();
		String value = serializer.ToJson(ht);
		return value;
	}

    /// <summary>
    /// Returns the MonitorInterval setting as unparsed text and records the same text in
    /// Session["jobmessageupdatetime"].
    /// </summary>
    protected string init_JobMessage()
    {
        string time = null;
        try
        {

            IEnvironmentSettingManager manager = Util.TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
            var dic = manager.EnumerateEnvironmentSettings();
            time = dic["MonitorInterval"];
        }
        catch (Exception ex)
        {
            // Any failure is logged at debug level and replaced by the config value
            // Monitor/Dashboard.DefaultUpdateTime. This includes a null manager from the as-cast
            // or a failed lookup of MonitorInterval.
            logger.Debug(ex.Message, ex);
            time = CustomConfigManager.Instance.GetStringValue("Monitor", "Dashboard.DefaultUpdateTime", "5");
        }
        Session["jobmessageupdatetime"] = time;
        return time;
    }

    /// <summary>
    /// Builds six keys from environment settings with config fallbacks: period, maxperiod,
    /// enableautoupdate, updatelatestjobinterval, updatelatestloginterval and enable. It caches the
    /// Hashtable in Session["AutoUpdateSetting"] and returns it as JSON. Example: MonitorInterval
    /// "10" and AutoUpdateMaxPeriod "30" give period 10 and maxperiod 30.
    /// </summary>
    protected String init_AutoRefreshSetting()
    {
        Hashtable hash = new Hashtable();
        IEnvironmentSettingManager manager = Util.TALTANORUtility.GetManagerByType(typeof(IEnvironmentSettingManager).Name) as IEnvironmentSettingManager;
        var dict = manager.EnumerateEnvironmentSettings();

        if (dict.ContainsKey("MonitorInterval"))
        {
            // int.Parse throws FormatException for non-integer text, and nothing in this method
            // catches it, so a malformed interval setting or config value fails the whole call.
            hash.Add("period", int.Parse(dict["MonitorInterval"]));
        }
        else
        {
            hash["period"] = int.Parse(CustomConfigManager.Instance.GetStringValue("Monitor", "Dashboard.DefaultUpdateTime", "5"));
        }

        if (dict.ContainsKey("AutoUpdateMaxPeriod"))
        {
            hash.Add("maxperiod", int.Parse(dict["AutoUpdateMaxPeriod"]));
        }
        else
        {
            hash["maxperiod"] = int.Parse(CustomConfigManager.Instance.GetStringValue("Common", "AutoRefresh.MaxPeriod", "60"));
        }

        //非必須設定項目
        if (dict.ContainsKey("EnableAutoUpdate"))
        {
            hash.Add("enableautoupdate", bool.Parse(dict["EnableAutoUpdate"]));
        }
        else
        {
            hash["enableautoupdate"] = true;
        }

        if (dict.ContainsKey("UpdateLatestJobInterval"))
        {
            // Stored as the setting's raw text, while the fallback below is parsed to an int, so
            // the JSON value is a string or a number depending on its source;
            // updatelatestloginterval follows the same pattern.
            hash.Add("updatelatestjobinterval", dict["UpdateLatestJobInterval"]);
        }
        else
        {
            hash["updatelatestjobinterval"] = int.Parse(CustomConfigManager.Instance.GetStringValue("Common", "LatestJob.AutoRefresh.Period", "5"));
        }

        if (dict.ContainsKey("UpdateLatestLogInterval"))
        {
            hash.Add("updatelatestloginterval", dict["UpdateLatestLogInterval"]);
        }
        else
        {
            hash["updatelatestloginterval"] = int.Parse(CustomConfigManager.Instance.GetStringValue("Common", "LatestLog.AutoRefresh.Period", "5"));
        }

        try
        {
            // Only this value is guarded: if the config text is not a boolean, bool.Parse throws
            // and the catch below sets enable to true.
            hash.Add("enable", bool.Parse(CustomConfigManager.Instance.GetStringValue("Common", "AutoRefresh.Enable", "true")));
        }
        catch (Exception ex)
        {
            logger.Debug(ex.Message, ex);
            hash["enable"] = true;
        }

        Session["AutoUpdateSetting"] = hash;
        return JsonSerializer.GetInstance().ToJson(hash);
    }

    private void InitPerspective()
    {
        logger.Debug("************ InitPerspective start ************************");

        //set perspective
        IApplicationContext ctx = Application["AppContext"] as IApplicationContext;
        // Requires Application["AppContext"] to hold the Spring IApplicationContext; otherwise ctx
        // is null and this line throws NullReferenceException.
        IPerspectiveManager perspectiveManager = ctx.GetObject("PerspectiveManager") as IPerspectiveManager;
        string initialPerspectiveName = (string)Session["InitialPerspectiveName"];

        if (string.IsNullOrEmpty(initialPerspectiveName))
        {
            //若是起始頁指定的名稱是null 則改成用屬性檔內指定的EMPTY平面描視
            initialPerspectiveName = perspectiveManager.DefaultPerspectiveName;
        }

        perspectiveManager.ChangePerspective(initialPerspectiveName);

        logger.Debug("************ InitPerspective end ************************");
    }
}
