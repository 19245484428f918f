using System;
using ZenvoNor;
using ZenvoNor.Job;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Business.Kernel;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Perspective.Common;
using ZenvoNor.Rest.Model;
using ZenvoNor.Virtualization.Model;


using WebConsole.Web.Virtual.Common;
using WebConsole.Perspective.Resource;

public partial class Virtual_CreateImage : TALTANORPage,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Empty handler, so no image is created when this page is requested and only its markup is
    /// rendered.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }

}
