/*
 * Page code-behind whose load handler is empty, so loading the page runs no server-side code.
 */
using System;
using System.Web.UI;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Resource_Machine_AddSmartGroup : TALTANORPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {

    }
}
