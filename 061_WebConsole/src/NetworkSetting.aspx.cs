using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// Represents a set of virtual network setting page.
/// </summary>
public class Resource_Network_NetworkSetting : TALTANORPage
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
