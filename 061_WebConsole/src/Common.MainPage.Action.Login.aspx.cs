using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Perspective.Common;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using System.ServiceModel;
using Spring.Objects.Factory;
using Spring.Context;
using System.Collections;
using System.Web.Security;

public partial class Common_MainPage_Action_Login : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Common_MainPage_Action_Login).Name);
    private const string LOGIN = "login";
    private const string LOGOUT = "logout";
    protected void Page_Load(object sender, EventArgs e)
    {
        String action = Request["action"];

        if (LOGIN.Equals(action))
        {
            TALTANORLogin();
        }
        else if (LOGOUT.Equals(action))
        {
            TALTANORLogout();
        }
    }

    private void TALTANORLogin()
    {
        String UserName = Request["userName"];
        String Password = Request["password"];
        NetworkCredential credential = null;
        Boolean accessOK = false;

        IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
        UserAccountType userType = UserAccountType.Unknown;

        try
        {
            userType = userManager.LogOn(UserName, Password, LoginManager.ClientInfomation);
        }
        catch (CommunicationException ce)
        {
            // The cached WCF client is dropped on a communication failure so the next request
            // builds a new one, and the error is rethrown.
            Session.Remove("WcfClient");
            throw ce;
        }

        // Unknown means the logon was rejected; nothing is stored and the response is access
        // false.
        if (userType.Equals(UserAccountType.Unknown))
        {
            accessOK = false;
        }
        else
        {
            UserAccount userAccount = userManager.QueryUserAccountByName(UserName);
            LoginManager.CertificationType = userAccount.CertificationType;

            credential = new NetworkCredential();
            credential.UserName = UserName;
            credential.Password = Password;

            LoginManager.UserCredential = credential;
            LoginManager.UserAccountType = userType;

            accessOK = true;

            //设置登录信息，以便IIS验证通过后在页面上获取
            FormsAuthentication.SetAuthCookie(UserName, false);

            IUserManager factory = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            ViewType[] viewTypes = factory.GetViewAccessAuthority();
            Hashtable accessibleViewtypes = new Hashtable();
            String viewtypes = "";
            // The view type names are joined with no separator, for example GroupView and
            // VirtualView give "GroupViewVirtualView".
            for (int i = 0; i < viewTypes.Length; i++)
            {
                viewtypes += viewTypes[i].ToString();
            }
            Session["viewtype"] = viewtypes;

            IApplicationContext appContext = Application["AppContext"] as IApplicationContext;
            IPerspectiveManager pm = appContext.GetObject("PerspectiveManager") as IPerspectiveManager;
            string p = pm.DefaultPerspectiveName;
            List<ViewType> vs = new List<ViewType>(viewTypes);
            // The first view opened is picked by a fixed priority: Operating, then Virtual,
            // Resource, Portal, Monitor and Control. If the user has none of these, the default
            // view is used.
            if (vs.Contains(ViewType.GroupView)) p = "Operating";
            else if (vs.Contains(ViewType.VirtualView)) p = "Virtual";
            else if (vs.Contains(ViewType.ResourceView)) p = "Resource";
            else if (vs.Contains(ViewType.PortalView)) p = "Portal";
            else if (vs.Contains(ViewType.MonitoringView)) p = "Monitor";
            else if (vs.Contains(ViewType.ControlView)) p = "Control";

            Session["InitialPerspectiveName"] = p;
        }
        Hashtable ReturnHashtable = new Hashtable();
        ReturnHashtable.Add("access", accessOK);
        Response.Write(JsonSerializer.GetInstance().ToJson(ReturnHashtable));
    }

    private void TALTANORLogout()
    {
        LoginManager.TALTANORLogout();
    }
}
