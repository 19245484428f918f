/*
 * A TALTANORPage subclass with an empty Page_Load, so it adds no request handling beyond its base
 * class.
 */
using System;
using System.Web;
using WebConsole.Business;
using WebConsole.Web.Util;
using ZenvoNor.Model;

public class Control_User_ChangePassword : TALTANORPage
{
    /// <summary>
    /// Page load.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
