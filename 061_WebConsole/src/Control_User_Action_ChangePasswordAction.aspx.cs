/*
 * Changes the signed-in user's password. When the action parameter is "setting", the old and new
 * passwords from the request and the user name from LoginManager are passed to the IUserManager
 * found by interface name. Any other action changes nothing. Unless the manager call throws, the
 * response body is a single space.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using ZenvoNor.UniversalConnector;
using WebConsole;
using WebConsole.Business;
using System.Web.DynamicData;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using log4net;

public partial class Control_User_Action_ChangePasswordAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// To handle the request
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];

        if ("setting".Equals(action))
        {
            string oldPassword = Request["oldpassword"];
            string newPassword = Request["newpassword"];
            string currentName = GetCurrentUserName();
            // The manager is looked up by the interface's simple name and cast with as. A lookup
            // that yields no IUserManager leaves null, and the next line then throws.
            IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
            userManager.ChangeUserPassword(currentName, oldPassword, newPassword);
        }

        Response.Write(@" ");
    }

    private string GetCurrentUserName()
    {
        return LoginManager.UserName;
    }
}
