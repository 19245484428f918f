/*
 * A TALTANORPage subclass whose Page_Load is empty, so any request handling lies outside this
 * class.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

public class Control_User_UserList : TALTANORPage
{
    /// <summary>
    /// Page load.
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">e</param>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
