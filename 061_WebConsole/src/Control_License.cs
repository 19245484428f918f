/*
 * License page whose load handler is empty, leaving all behaviour to TALTANORPage.
 */
using System;
using log4net;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;

public partial class Control_License : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
