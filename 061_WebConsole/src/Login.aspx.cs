/*
 * Login page code-behind. It gives typed access to the profile and application instance. It also
 * serialises global message and image resources, for the page and for controls, into JSON strings
 * with "messages" and "images" keys.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Serialize;
using log4net;
using ASP;

public partial class _Login : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(_Login).Name);
    /// <summary>
    /// Casts the context profile to the typed DefaultProfile; any other profile type makes the cast
    /// throw.
    /// </summary>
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

    }

    /// <summary>
    /// Packs the Messages and Images global resources into one JSON object.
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

    /// <summary>
    /// Same structure as init_PageResources, built from the control resource sets.
    /// </summary>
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
}
