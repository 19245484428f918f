using System;
using System.Web;
using WebConsole.Web.Util;

/// <summary>
/// Vlan detail page.
/// </summary>
public class Resource_Network_VlanDetail : TALTANORPage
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
