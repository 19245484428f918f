/*
 * Page class deriving from TALTANORPage with read-write session access; its Page_Load is empty and
 * prepares no data for the markup.
 */
using ZenvoNor;
using ZenvoNor.Model;
using Spring.Context;
using Spring.Context.Support;
using System;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;

using WebConsole.Perspective.Resource;
using WebConsole.Perspective.Common;

public partial class Virtual_SnapshotSetting : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
       
    }
}
