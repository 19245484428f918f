/*
 * Defines a TALTANORPage subclass whose Page_Load is empty, so this class runs no code of its own
 * on load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Security.Authentication;
using System.Web.Script.Serialization;

public partial class Resource_Software_ScriptDetail : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
