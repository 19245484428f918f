/*
 * Empty code-behind on TALTANORPage requiring session state; Page_Load reads no parameters and
 * writes no output.
 */
using System;
using System.ServiceModel;
using System.Web;
using WebConsole.Business;
using WebConsole.Web;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using ZenvoNor;


using WebConsole.Perspective.Resource;

public partial class Virtual_VMConsole : TALTANORPage,System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
       
    }
}
