using System;
using ZenvoNor;
using ZenvoNor.Virtualization;
using ZenvoNor.Virtualization.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;


using WebConsole.Web.Virtual.Common;
using WebConsole.Perspective.Resource;

public partial class Virtual_TemplateSetting : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Empty handler, so no template setting is loaded or stored here.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
