/*
 * Policy action detail page whose load handler does nothing; its behaviour is only what
 * TALTANORPage supplies.
 */
using System;
using log4net;
using Collections = System.Collections;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;

public partial class Control_PolicyActionDetail : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
