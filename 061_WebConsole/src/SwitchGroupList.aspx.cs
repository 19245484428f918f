using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// switchList page.
/// </summary>
public class Resource_Network_SwitchGroupList : TALTANORPage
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
