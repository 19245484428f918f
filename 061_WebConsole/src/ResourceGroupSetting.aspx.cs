/*
 * Resource group setting page code-behind; the load handler is empty, so the page does no
 * server-side work when it is loaded.
 */
using System;
using System.Web.UI;
using ZenvoNor.Model;
using System.Web.Script.Serialization;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;

public partial class Resource_Machine_ResourceGroupSetting : TALTANORPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {

    }
}
