/*
 * Handles the add and edit screens for management server entries, with the branch chosen by the
 * action request parameter. The "add" and "edit" actions write JSON holding a breadcrumb and, for
 * edit, the stored fields of the chosen server; "addsave" and "editsave" build a
 * ManagementServerInformation from request fields and hand it to the management server manager. An
 * entry is found by an exact match on its display name, and blank request fields are stored as
 * null.
 */
using System;
using System.Collections;
using log4net;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;

public partial class Monitor_Action_ServerManagementAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Monitor_Action_ServerManagementAction).Name);

    protected void Page_Load(object sender, System.EventArgs e)
    {
        String action = Request["action"];

        // An unknown or missing action matches no case, and nothing is written to the response.
        switch (action)
        {
            case "add":
                InitAdd();
                break;
            case "edit":
                InitEdit();
                break;
            case "addsave":
                AddSave();
                break;
            case "editsave":
                EditSave();
                break;
        }
    }

    /// <summary>
    /// Builds the breadcrumb ending in a node that goes nowhere; the last label is "New" for add
    /// and the given name for edit, and any other action gives null.
    /// </summary>
    private TALTANORMenu InitNodepath(String str)
    {
        TALTANORMenu menu = null;

        if ("add".Equals(Request["action"]))
        {
            menu = TALTANORUtility.GetNodepath(
                Request["treenodeid"],
                Resources.Messages.Text_New,
                "javascript:void(0);");
        }
        else if ("edit".Equals(Request["action"]))
        {
            menu = TALTANORUtility.GetNodepath(
                Request["treenodeid"],
                str,
                "javascript:void(0);");
        }

        return menu;
    }

    private void InitAdd()
    {
        Hashtable returnValue = new Hashtable();
        // A new entry has no name yet, so null is passed and the "New" label is used.
        returnValue.Add("nodepath", InitNodepath(null));

        Response.Write(JsonSerializer.GetInstance().ToJson(returnValue));
    }

    private void InitEdit()
    {
        Hashtable returnValue = new Hashtable();

        IManagementServerManager managementServerManager =
            (IManagementServerManager)TALTANORUtility.GetManagerByType(typeof(IManagementServerManager).Name);

        ManagementServerInformation[] managementServerList =
            managementServerManager.EnumerateManagementServer();

        ManagementServerInformation newInformation = null;

        // The first entry whose display name equals the request value exactly (case-sensitive) is
        // chosen.
        foreach (ManagementServerInformation info in managementServerList)
        {
            if (info.DisplayName.Equals(Request["displayname"]))
            {
                newInformation = info;
                break;
            }
        }

        // When no entry matches, the breadcrumb's last label is null and the response holds only
        // the nodepath key.
        returnValue.Add("nodepath", InitNodepath(newInformation != null ? newInformation.DisplayName : null));

        if (newInformation != null)
        {
            returnValue.Add("DisplayName", newInformation.DisplayName);
            returnValue.Add("HostName", newInformation.HostName);
            returnValue.Add("PortNo", newInformation.PortNo);
            // The URL is sent as the string it was built from, or null when none is set.
            returnValue.Add("Url", newInformation.Url != null ? newInformation.Url.OriginalString : null);
            returnValue.Add("UserId",newInformation.UserId);
            returnValue.Add("Description",newInformation.Description);
            // The password itself is never sent; the client only learns that one is set, through
            // HasSetPassword "true", and the key is left out otherwise.
            if (newInformation.Password != null)
            {
                returnValue.Add("HasSetPassword","true");
            }
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(returnValue));
    }

    private void AddSave()
    {
        ManagementServerInformation newInformation = new ManagementServerInformation();

        // Every text field follows the same rule: a missing or empty request value is stored as
        // null.
        if (!string.IsNullOrEmpty(Request["displayname"]))
        {
            newInformation.DisplayName = Request["displayname"];
        }
        else
        {
            newInformation.DisplayName = null;
        }

        if (!string.IsNullOrEmpty(Request["hostname"]))
        {
            newInformation.HostName = Request["hostname"];
        }
        else
        {
            newInformation.HostName = null;
        }

        if (!string.IsNullOrEmpty(Request["port"]))
        {
            // int.Parse throws FormatException on a non-numeric port, so a bad value stops the
            // save before anything is created.
            newInformation.PortNo = int.Parse(Request["port"]);
        }
        else
        {
            // A blank port is stored as 80.
            newInformation.PortNo = 80;
        }

        if (!string.IsNullOrEmpty(Request["url"]))
        {
            // A non-empty URL must be absolute; new Uri throws UriFormatException on a relative or
            // malformed string.
            newInformation.Url = new Uri(Request["url"]);
        }
        else
        {
            newInformation.Url = null;
        }

        if (!string.IsNullOrEmpty(Request["accountname"]))
        {
            newInformation.UserId = Request["accountname"];
        }
        else
        {
            newInformation.UserId = null;
        }

        if (!string.IsNullOrEmpty(Request["password"]))
        {
            newInformation.Password = Request["password"];
        }
        else
        {
            newInformation.Password = null;
        }

        if (!string.IsNullOrEmpty(Request["description"]))
        {
            newInformation.Description = Request["description"];
        }
        else
        {
            newInformation.Description = null;
        }

        IManagementServerManager managementServerManager =
            (IManagementServerManager)TALTANORUtility.GetManagerByType(typeof(IManagementServerManager).Name);

        // The new entry is passed to the manager; this action writes no response body.
        managementServerManager.CreateManagementServer(newInformation);




    }

    private void EditSave()
    {
        ///保存ロジック
        IManagementServerManager managementServerManager =
            (IManagementServerManager)TALTANORUtility.GetManagerByType(typeof(IManagementServerManager).Name);

        // All entries are fetched so the one being edited can be found by display name.
        ManagementServerInformation[] managementServerList =
            managementServerManager.EnumerateManagementServer();

        // Goes true only when a new password is supplied; it is passed as the second argument of
        // UpdateManagementServer.
        bool isKeyChange = false;
        ManagementServerInformation newInformation = null;

        // The display name is the lookup key and is never changed by an edit; the first exact
        // match is edited.
        foreach (ManagementServerInformation info in managementServerList)
        {
            if (info.DisplayName.Equals(Request["displayname"]))
            {
                newInformation = info;
                break;
            }
        }

        // The remaining fields replace the stored values, and a blank field clears the value to
        // null.
        if (!string.IsNullOrEmpty(Request["hostname"]))
        {
            newInformation.HostName = Request["hostname"];
        }
        else
        {
            newInformation.HostName = null;
        }

        if (!string.IsNullOrEmpty(Request["port"]))
        {
            // A non-numeric port throws here before anything is saved; a blank port becomes 80.
            newInformation.PortNo = int.Parse(Request["port"]);
        }
        else
        {
            newInformation.PortNo = 80;
        }

        if (!string.IsNullOrEmpty(Request["url"]))
        {
            newInformation.Url = new Uri(Request["url"]);
        }
        else
        {
            newInformation.Url = null;
        }

        if (!string.IsNullOrEmpty(Request["accountname"]))
        {
            newInformation.UserId = Request["accountname"];
        }
        else
        {
            newInformation.UserId = null;
        }

        // The password is replaced only when passwordcheckbox is exactly "true", and then it is
        // set as sent, with no empty-to-null conversion; otherwise the stored password is kept.
        if (Request["passwordcheckbox"] != null &&    Request["passwordcheckbox"].Equals("true"))
        {
            newInformation.Password = Request["password"];
            isKeyChange = true;
        }

        if (!string.IsNullOrEmpty(Request["description"]))
        {
            newInformation.Description = Request["description"];
        }
        else
        {
            newInformation.Description = null;
        }

        // Saves the changed entry and passes isKeyChange, which is true only when the password was
        // replaced.
        managementServerManager.UpdateManagementServer(newInformation, isKeyChange);
    }
}
