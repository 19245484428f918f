/*
 * Empty code-behind on TALTANORPage with session access; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using WebConsole.Web.Util;
using WebConsole.Web;
using ZenvoNor.Model;

public partial class Virtual_VMServerDetail : TALTANORPage, IRequiresSessionState
{
   protected void Page_Load(object sender, EventArgs e)
   {
     }
}
