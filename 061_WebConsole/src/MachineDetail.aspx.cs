/*
 * Code-behind for the machine detail page; its load handler is empty.
 */
using System;
using System.Web.UI;
using ZenvoNor.Model;
using System.Web.Script.Serialization;
using WebConsole.Web.Util;

public partial class Resource_Machine_MachineDetail : TALTANORPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {

    }
}
