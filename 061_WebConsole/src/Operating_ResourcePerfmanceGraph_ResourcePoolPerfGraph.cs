/*
 * Resource-pool performance graph page whose load handler is empty, so every request gets only the
 * behaviour that TALTANORPage supplies.
 */
using System;
using Caltetix.SystemMonitor.Performance;
using WebConsole.Web.Util;
using log4net;
using System.Web.UI;
using ZenvoNor.Model;
using System.Web.UI.WebControls;
using WebConsole.Business;
using WebConsole.Serialize;
using System.Web;
using Resources;
using System.Web.Services.Protocols;
using System.ServiceModel;

public partial class Operating_ResourcePerfmanceGraph_ResourcePoolPerfGraph : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
