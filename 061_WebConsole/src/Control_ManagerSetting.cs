using System;
using log4net;
using Microsoft.Practices.EnterpriseLibrary.Validation;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Data;
using WebConsole.Data.DAO;
using WebConsole.Web.Util;
using WebConsole.Security;

public partial class Control_ManagerSetting : TALTANORPage
{
    /// <summary>
    /// Load is empty; no settings are read or written.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
