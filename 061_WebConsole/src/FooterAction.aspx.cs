/*
 * Leaves maintenance mode by setting the session mode to "operation"; other actions do nothing.
 */
using System;
using WebConsole.Web.Util;

public partial class Common_MainPage_Action_FooterAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        switch (Request["action"])
        {
            case "hidemaintenance":
                Session["mode"] = "operation";
                break;

        }
    }
}
