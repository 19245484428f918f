/*
 * Serves a license page request. It reads an "action" parameter and may first delete or add
 * license keys, or look up a node path. It then gathers the license summary and key list from the
 * license manager and writes them as one JSON object of table views. Every path that does not
 * return early or throw ends in the same table-building sequence, so the tables are read after any
 * add or delete in the same request. The detail listing stores the base license key in session,
 * and DeleteLicense reads it back on a later request.
 */
using System;
using System.Collections.Generic;
using log4net;
using WebConsole.Web.Util;


public partial class Control_Action_LicenseAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Static logger named after the page class. Only the refusal to delete a base license writes
    /// to it.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Control_Action_LicenseAction).Name);
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or unlisted action value matches no case, so only the tables below are built.
        var action = Request["action"];
        var type = LoginManager.UserAccountType;
        // Collects every entry of the JSON reply; each table is added under a fixed key.
        System.Collections.Hashtable serializerData = new System.Collections.Hashtable();

        switch (action)
        {
            case "show":
                // The node path for the request's id is sent alongside the tables, not instead of
                // them.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                break;
            // This runs before the listing below, so the tables are read after the deletion. If
            // DeleteLicense throws for a base-key selection, the exception leaves Page_Load before
            // anything is written.
            case "deletelicense":
                DeleteLicense();
                break;
            case "addlicense":
                AddLicense(serializerData);
                // An empty upload is answered with only the isemptyfile flag. The return skips all
                // manager reads and tables.
                if (serializerData.ContainsKey("isemptyfile"))
                {
                    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                }
                break;
        }

        //Fill licensedetailinfotable, disoperable, editioninfotable, mediainfotable, managenumbertable
        WebConsole.Business.ILicenseManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.ILicenseManager).Name) as WebConsole.Business.ILicenseManager;
        // The summary is fetched outside the try below, so a failure here is not turned into the
        // disoperable flag and propagates out of the page.
        ZenvoNor.Model.License licenseSummary = manager.GetLicenseSummary();
        serializerData.Add("editioninfotable", InitEditionInfoTable(licenseSummary));
        // Edition is a flag set, and each test checks that all bits of one VPCC edition are
        // present. When either matches, the media table is left out and isVpcc is true.
        if ((licenseSummary.Edition & ZenvoNor.EditionLicense.VpccStarter) == ZenvoNor.EditionLicense.VpccStarter ||
            (licenseSummary.Edition & ZenvoNor.EditionLicense.VpccStandard) == ZenvoNor.EditionLicense.VpccStandard)
        {
            //if edition is VPCC Starter or Standard, isVpcc show True
            serializerData.Add("isVpcc", true);
        }
        else
        {
            // Only editions that are not VPCC get the media (version) table.
            serializerData.Add("mediainfotable", InitMediaInfoTable(licenseSummary));
            serializerData.Add("isVpcc", false);
        }
        // Added for every edition, after the edition-specific entries.
        serializerData.Add("managenumbertable", InitManageNumberListTable(licenseSummary));

        // Any exception while enumerating or converting licenses drops the detail table. The reply
        // is then marked with disoperable set to the string "true", and the tables added above are
        // still sent.
        try
        {
            ZenvoNor.Model.License[] licenseDetailInfoList = manager.EnumerateLicense();
            List<System.Collections.Hashtable> licenseDetailList = new List<System.Collections.Hashtable>();
            //save the base license key to the session.
            foreach (var item in licenseDetailInfoList)
            {
                // Base keys get a localized base label in the Option column. The other branches
                // use the item's own option name or an empty text.
                if ((item.Option & ZenvoNor.OptionLicenses.Base) == ZenvoNor.OptionLicenses.Base)
                {
                    // Overwritten for each base license in the list, so with several base licenses
                    // the last one enumerated is the key DeleteLicense protects.
                    TALTANORUtility.SaveDetailViewDataToSession("License_BaseKey", item.Key);
                    string optionName = (string)GetLocalResourceObject("Text_OptionLicenses_Base");
                    // When an option name is present, the separator resource format joins them,
                    // with the base label as argument 0 and the option name as argument 1.
                    if (!string.IsNullOrEmpty(item.OptionName))
                    {
                        optionName = string.Format((string)GetLocalResourceObject("Text_LicenseOption_Seperator"), optionName, item.OptionName);
                    }
                    // Hardware entries take precedence over OS entries. One row is emitted per
                    // entry, and all of them share the key, version and validity. With neither
                    // kind of entry, a single row with empty type and count is added.
                    if (item.HWInfo != null && item.HWInfo.Count > 0)
                    {
                        foreach (var hwInfo in item.HWInfo.Values)
                        {
                            // An Unknown hardware type yields a blank type and a blank managed
                            // count instead of a looked-up label.
                            if (hwInfo.HWType == ZenvoNor.HardwareLicense.Unknown)
                            {
                                licenseDetailList.Add(CreateLicenseHashtable(item.Key, optionName, "", item.Version, "", item.IsValid));
                            }
                            else
                            {
                                licenseDetailList.Add(CreateLicenseHashtable(item.Key, optionName, TALTANORUtility.GetHardwareLicense(hwInfo.HWType), item.Version, hwInfo.Managed.ToString(), item.IsValid));
                            }

                        }
                    }
                    else if (item.OSInfo != null && item.OSInfo.Count > 0)
                    {
                        foreach (var osInfo in item.OSInfo.Values)
                        {
                            // An Unknown OS type is blanked the same way.
                            if (osInfo.OSType == ZenvoNor.OperatingSystemType.Unknown)
                            {
                                licenseDetailList.Add(CreateLicenseHashtable(item.Key, optionName, "", item.Version, "", item.IsValid));
                            }
                            else
                            {
                                licenseDetailList.Add(CreateLicenseHashtable(item.Key, optionName, TALTANORUtility.GetLicenseStringOperatingSystemType(osInfo.OSType), item.Version, osInfo.Managed.ToString(), item.IsValid));
                            }
                        }
                    }
                    else
                    {
                        licenseDetailList.Add(CreateLicenseHashtable(item.Key, optionName, "", item.Version, "", item.IsValid));
                    }
                }
                else
                {
                    // For an unrecognized option the Option column stays empty. Here the type
                    // helpers are called for every entry, without the Unknown check used in the
                    // other branches.
                    if (item.Option == ZenvoNor.OptionLicenses.UnknownOption)
                    {
                        if (item.HWInfo != null && item.HWInfo.Count > 0)
                        {
                            foreach (var hwInfo in item.HWInfo.Values)
                            {
                                licenseDetailList.Add(CreateLicenseHashtable(item.Key, "", TALTANORUtility.GetHardwareLicense(hwInfo.HWType), item.Version, hwInfo.Managed.ToString(), item.IsValid));
                            }
                        }
                        else if (item.OSInfo != null && item.OSInfo.Count > 0)
                        {
                            foreach (ZenvoNor.Model.LicenseOS osInfo in item.OSInfo.Values)
                            {
                                licenseDetailList.Add(CreateLicenseHashtable(item.Key, "", TALTANORUtility.GetLicenseStringOperatingSystemType(osInfo.OSType), item.Version, osInfo.Managed.ToString(), item.IsValid));
                            }
                        }
                        else
                        {
                            licenseDetailList.Add(CreateLicenseHashtable(item.Key, "", "", item.Version, "", item.IsValid));
                        }
                    }
                    else
                    {
                        // Regular options show item.OptionName as is, with no base label. Unknown
                        // types are blanked as in the base branch.
                        if (item.HWInfo != null && item.HWInfo.Count > 0)
                        {
                            foreach (ZenvoNor.Model.LicenseHW hwInfo in item.HWInfo.Values)
                            {
                                if (hwInfo.HWType == ZenvoNor.HardwareLicense.Unknown)
                                {
                                    licenseDetailList.Add(CreateLicenseHashtable(item.Key, item.OptionName, "", item.Version, "", item.IsValid));
                                }
                                else
                                {
                                    licenseDetailList.Add(CreateLicenseHashtable(item.Key, item.OptionName, TALTANORUtility.GetHardwareLicense(hwInfo.HWType), item.Version, hwInfo.Managed.ToString(), item.IsValid));
                                }
                            }
                        }
                        else if (item.OSInfo != null && item.OSInfo.Count > 0)
                        {
                            foreach (ZenvoNor.Model.LicenseOS osInfo in item.OSInfo.Values)
                            {
                                if (osInfo.OSType == ZenvoNor.OperatingSystemType.Unknown)
                                {
                                    licenseDetailList.Add(CreateLicenseHashtable(item.Key, item.OptionName, "", item.Version, "", item.IsValid));
                                }
                                else
                                {
                                    licenseDetailList.Add(CreateLicenseHashtable(item.Key, item.OptionName, TALTANORUtility.GetLicenseStringOperatingSystemType(osInfo.OSType), item.Version, osInfo.Managed.ToString(), item.IsValid));
                                }
                            }
                        }
                        else
                        {
                            licenseDetailList.Add(CreateLicenseHashtable(item.Key, item.OptionName, "", item.Version, "", item.IsValid));
                        }
                    }
                }
            }
            // Rows are built from the collected hashtables, and each row id is taken from its Key.
            serializerData.Add("licensedetailinfolisttable", InitLicenseDetailInfoTable(licenseDetailList));
        }
        catch (System.Exception)
        {
            serializerData.Add("disoperable", "true");
        }

        // Single exit for the normal path: the whole table set is serialized once.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Create License Hashtable
    /// </summary>
    private System.Collections.Hashtable CreateLicenseHashtable(string key, string option, string osType, string Version, string osManaged, bool isValid)
    {
        // These keys are the ones LicenseDetailInfoTableModel reads by column and
        // SetLicenseDetailRowId reads for ids. The osType argument carries either an OS label or a
        // hardware label. IsValid is stored as text: true becomes "True" and then "TRUE", and
        // false becomes "FALSE".
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable
            {
                { "Key", key },
                { "Option", option },
                { "OSType", osType },
                { "Version", Version},
                { "OSManaged", osManaged },
                { "IsValid", isValid.ToString().ToUpper() }
            };
        return hashtable;
    }

    private void DeleteLicense()
    {
        // Key stored in this session by an earlier listing.
        string baseKey = TALTANORUtility.GetDetailViewDataFromSession("License_BaseKey") as string;
        string[] selectedKeys = TALTANORUtility.StringSplit(Request["selected"]);
        // The base check is a substring test on the raw request value, not a match against the
        // split keys. It refuses only mixed selections: the base key plus one other key gives two
        // entries and throws, while the base key alone passes on to deletion.
        if (Request["selected"].Contains(baseKey) && selectedKeys.Length > 1)
        {
            logger.Error("The seleted keys to be deleted contains base license.");
            // Thrown before any deletion, so a refused request removes nothing.
            throw new TALTANORWebException(string.Format((string)GetLocalResourceObject("Message_DeleteBaseLicense"), baseKey));
        }
        WebConsole.Business.ILicenseManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.ILicenseManager).Name) as WebConsole.Business.ILicenseManager;
        foreach (string key in selectedKeys)
        {
            // Blank entries from the split are skipped instead of being passed to the manager.
            if (!string.IsNullOrEmpty(key))
            {
                manager.DeleteLicense(key);
            }
        }
    }

    private void AddLicense(System.Collections.Hashtable serializerData)
    {
        // A non-empty single key takes priority. The uploaded file content is used only when this
        // value is null or empty.
        string licenseKey = Request["licensekey"];

        WebConsole.Business.ILicenseManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.ILicenseManager).Name) as WebConsole.Business.ILicenseManager;
        if (!string.IsNullOrEmpty(licenseKey))
        {
            manager.AddLicense(licenseKey);
        }
        else
        {
            string[] separator = { "\r\n" };
            // Lines are split only on CRLF, and blank lines are dropped. For example,
            // "A\r\n\r\nB\r\n" gives two keys, A and B, while content with bare LF line breaks
            // stays one entry.
            string[] files = Request["filecontents"].Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (files.Length == 0)
            {
                // This flag tells Page_Load to return it alone; no keys are added.
                serializerData.Add("isemptyfile", true);
                return;
            }
            // All lines go to the manager in one call.
            manager.AddLicenseKeys(files);
        }
    }

    /// <summary>
    /// Wraps a one-row model showing the summary's version.
    /// </summary>
    private WebConsole.Serialize.TALTANORObjectTableView InitMediaInfoTable(ZenvoNor.Model.License license)
    {
        MediaInfoTableModel tableModel = new MediaInfoTableModel();
        tableModel.SetObject(license);

        WebConsole.Serialize.TALTANORObjectTableView tableView = new WebConsole.Serialize.TALTANORObjectTableView
        {
            tableModel = tableModel
        };
        return tableView;
    }

    private WebConsole.Serialize.TALTANORObjectTableView InitEditionInfoTable(ZenvoNor.Model.License license)
    {
        // The page is handed to the model constructor, which keeps it in a field.
        EditionInfoTableModel tableModel = new EditionInfoTableModel(this);
        tableModel.SetObject(license);
        WebConsole.Serialize.TALTANORObjectTableView tableView = new WebConsole.Serialize.TALTANORObjectTableView
        {
            tableModel = tableModel
        };
        return tableView;
    }

    private WebConsole.Serialize.TALTANORTableView InitManageNumberListTable(ZenvoNor.Model.License license)
    {
        // Copies the OS and hardware counts out of the summary dictionaries. A null dictionary
        // contributes no rows.
        Dictionary<ZenvoNor.OperatingSystemType, ZenvoNor.Model.LicenseOS> osInfo = license.OSInfo;
        List<ZenvoNor.Model.LicenseOS> osInfoList = new List<ZenvoNor.Model.LicenseOS>();
        if (osInfo != null && osInfo.Values != null)
        {
            foreach (ZenvoNor.Model.LicenseOS item in osInfo.Values)
            {
                osInfoList.Add(item);
            }
        }

        Dictionary<ZenvoNor.HardwareLicense, ZenvoNor.Model.LicenseHW> hwInfo = license.HWInfo;
        List<ZenvoNor.Model.LicenseHW> hwInfoList = new List<ZenvoNor.Model.LicenseHW>();
        if (hwInfo != null && hwInfo.Values != null)
        {
            foreach (ZenvoNor.Model.LicenseHW item in hwInfo.Values)
            {
                hwInfoList.Add(item);
            }
        }

        WebConsole.Serialize.TALTANORTableView tableView = new WebConsole.Serialize.TALTANORTableView();
        // Three columns (type label, managed count and used count), as produced by
        // ManageNumberListTableModel.ConvertToCell.
        ManageNumberListTableModel tableModel = new ManageNumberListTableModel(3);
        // OS entries are passed first and hardware entries second.
        tableModel.SetObjects(osInfoList.ToArray());
        tableModel.SetObjects(hwInfoList.ToArray());
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        return tableView;
    }

    private WebConsole.Serialize.TALTANORTableView InitLicenseDetailInfoTable(List<System.Collections.Hashtable> licenseDetailList)
    {
        WebConsole.Serialize.TALTANORTableView tableView = new WebConsole.Serialize.TALTANORTableView();
        // Six columns, one per key written by CreateLicenseHashtable.
        LicenseDetailInfoTableModel tableModel = new LicenseDetailInfoTableModel(6);
        tableModel.SetObjects(licenseDetailList.ToArray(), SetLicenseDetailRowId(licenseDetailList));
        tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
        return tableView;
    }

    /// <summary>
    /// Returns one id per row, in row order, taken from each row's Key. A key with several hardware
    /// or OS entries therefore yields repeated ids.
    /// </summary>
    private string[] SetLicenseDetailRowId(List<System.Collections.Hashtable> licenseDetailList)
    {
        List<string> keyList = new List<string>();
        foreach (System.Collections.Hashtable item in licenseDetailList)
        {
            keyList.Add(item["Key"].ToString());
        }
        return keyList.ToArray();
    }

    #region TableModels

    /// <summary>
    /// One-row table of the license version. Any object other than a License produces null instead
    /// of rows.
    /// </summary>
    private class MediaInfoTableModel : WebConsole.Serialize.TALTANORObjectTableModel
    {
        public MediaInfoTableModel() : base() { }

        public override WebConsole.Serialize.TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is ZenvoNor.Model.License)
            {
                ZenvoNor.Model.License license = obj as ZenvoNor.Model.License;
                string version = "";
                // A null or empty version gives empty cell text.
                if (license.Version != null && license.Version.Length > 0)
                {
                    version = license.Version.ToString();
                }
                // The label comes from the shared Messages resources, not from the page's local
                // resources.
                WebConsole.Serialize.TALTANORTableRow limitTimeRow = WebConsole.Serialize.TALTANORTableRow.CreatTextRow(Resources.Messages.Text_Version, version);
                return new[] { limitTimeRow };
            }
            return null;
        }
    }

    /// <summary>
    /// Builds three label/value rows: edition name, option name and limit date. Any object other
    /// than a License yields null.
    /// </summary>
    private class EditionInfoTableModel : WebConsole.Serialize.TALTANORObjectTableModel
    {
        private TALTANORPage page;
        public EditionInfoTableModel(TALTANORPage page) : base() { this.page = page; }

        public override WebConsole.Serialize.TALTANORTableRow[] ConvertToRows(object obj)
        {
            if (obj is ZenvoNor.Model.License)
            {
                ZenvoNor.Model.License license = obj as ZenvoNor.Model.License;

                List<WebConsole.Serialize.TALTANORTableCell> cellList1 = new List<WebConsole.Serialize.TALTANORTableCell>();
                WebConsole.Serialize.TALTANORTableCell editionLabelCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Edition);
                // Only the two cells of the edition row get explicit 50% widths.
                editionLabelCell.width = "50%";
                cellList1.Add(editionLabelCell);
                WebConsole.Serialize.TALTANORTableCell editionNameCell = new WebConsole.Serialize.TALTANORTableCell();
                // A null or empty edition name is shown as empty text.
                if (license.EditionName == null || license.EditionName.Length == 0)
                {
                    editionNameCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    editionNameCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(license.EditionName);
                }
                editionNameCell.width = "50%";
                cellList1.Add(editionNameCell);
                WebConsole.Serialize.TALTANORTableRow EditionInfoTableRow = TALTANORUtility.CreateTALTANORTableRow(cellList1);

                WebConsole.Serialize.TALTANORTableCell optionLabelCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(Resources.Messages.Text_Option);
                cellList1.Add(optionLabelCell);
                WebConsole.Serialize.TALTANORTableCell optionNameCell = new WebConsole.Serialize.TALTANORTableCell();
                // A null or empty option name is shown as empty text, the same way as the edition
                // name.
                if (license.OptionName == null || license.OptionName.Length == 0)
                {
                    optionNameCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    optionNameCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(license.OptionName);
                }
                cellList1.Add(optionNameCell);
                WebConsole.Serialize.TALTANORTableRow optionNameRow = TALTANORUtility.CreateTALTANORTableRow(cellList1);

                WebConsole.Serialize.TALTANORTableCell limitTimeLabelCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(Resources.Messages.Text_LimitTime);
                cellList1.Add(limitTimeLabelCell);
                WebConsole.Serialize.TALTANORTableCell limitTimeCell = new WebConsole.Serialize.TALTANORTableCell();
                // DateTime.MaxValue marks no limit and is shown as empty. Other limits use the
                // yyyy/MM/dd pattern, where '/' is replaced by the current culture's date
                // separator.
                if (license.Limit == DateTime.MaxValue)
                {
                    limitTimeCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    DateTime time = license.Limit;
                    limitTimeCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(time.ToString("yyyy/MM/dd"));
                }
                cellList1.Add(limitTimeCell);
                WebConsole.Serialize.TALTANORTableRow limitTimeRow = TALTANORUtility.CreateTALTANORTableRow(cellList1);

                return new[] { EditionInfoTableRow, optionNameRow, limitTimeRow };
            }
            return null;
        }
    }


    #endregion  /// TableModels

    /// <summary>
    /// Turns LicenseOS and LicenseHW entries into the same three columns, so both kinds share one
    /// table.
    /// </summary>
    private class ManageNumberListTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        public ManageNumberListTableModel(int columnCount) : base(columnCount) { }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell osTypeCell = new WebConsole.Serialize.TALTANORTableCell();
            // Column 0 sorts by its label text, and columns 1 and 2 sort by the integer counts. A
            // column outside 0–2 returns the empty cell created above.
            if (obj is ZenvoNor.Model.LicenseOS)
            {
                ZenvoNor.Model.LicenseOS osInfo = obj as ZenvoNor.Model.LicenseOS;
                switch (column)
                {
                    case 0:
                        osTypeCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(TALTANORUtility.GetLicenseStringOperatingSystemType(osInfo.OSType));
                        osTypeCell.SetSortValue(osTypeCell.text);
                        break;
                    case 1:
                        int osManaged = osInfo.Managed;
                        osTypeCell = WebConsole.Serialize.TALTANORTableCell.CreateNumberCell(osManaged.ToString());
                        osTypeCell.SetSortValue(osInfo.Managed);
                        break;
                    case 2:
                        int osUsed = osInfo.Used;
                        osTypeCell = WebConsole.Serialize.TALTANORTableCell.CreateNumberCell(osUsed.ToString());
                        osTypeCell.SetSortValue(osInfo.Used);
                        break;
                }
                return osTypeCell;
            }
            else if (obj is ZenvoNor.Model.LicenseHW)
            {
                // Hardware entries mirror the OS columns, with the label taken from
                // GetHardwareLicense.
                ZenvoNor.Model.LicenseHW hwInfo = obj as ZenvoNor.Model.LicenseHW;
                switch (column)
                {
                    case 0:
                        osTypeCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(TALTANORUtility.GetHardwareLicense(hwInfo.HWType));
                        osTypeCell.SetSortValue(osTypeCell.text);
                        break;
                    case 1:
                        int hwManaged = hwInfo.Managed;
                        osTypeCell = WebConsole.Serialize.TALTANORTableCell.CreateNumberCell(hwManaged.ToString());
                        osTypeCell.SetSortValue(hwInfo.Managed);
                        break;
                    case 2:
                        osTypeCell = WebConsole.Serialize.TALTANORTableCell.CreateNumberCell(hwInfo.Used.ToString());
                        osTypeCell.SetSortValue(hwInfo.Used);
                        break;
                }
                return osTypeCell;
            }
            // Objects of any other type yield null.
            return null;
        }
    }

    /// <summary>
    /// Maps each per-row hashtable from CreateLicenseHashtable to six cells.
    /// </summary>
    private class LicenseDetailInfoTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        public LicenseDetailInfoTableModel(int columnCount) : base(columnCount) { }

        public override WebConsole.Serialize.TALTANORTableCell ConvertToCell(object obj, int column)
        {
            WebConsole.Serialize.TALTANORTableCell licenseDetailCell = new WebConsole.Serialize.TALTANORTableCell();
            // Any object other than a Hashtable yields null, and a column outside 0–5 returns the
            // empty cell created above.
            if (obj is System.Collections.Hashtable)
            {
                System.Collections.Hashtable licenseDetail = obj as System.Collections.Hashtable;
                switch (column)
                {
                    case 0:
                        // The key column gets no sort value.
                        licenseDetailCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(licenseDetail["Key"].ToString());
                        break;
                    case 1:
                        licenseDetailCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(licenseDetail["Option"].ToString());
                        licenseDetailCell.SetSortValue(licenseDetailCell.text);
                        break;
                    case 2:
                        licenseDetailCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(licenseDetail["OSType"].ToString());
                        licenseDetailCell.SetSortValue(licenseDetailCell.text);
                        break;
                    case 3:
                        // Version and managed count are number cells, but they are given their
                        // text as the sort value.
                        licenseDetailCell = WebConsole.Serialize.TALTANORTableCell.CreateNumberCell(licenseDetail["Version"].ToString());
                        licenseDetailCell.SetSortValue(licenseDetailCell.text);
                        break;
                    case 4:
                        licenseDetailCell = WebConsole.Serialize.TALTANORTableCell.CreateNumberCell(licenseDetail["OSManaged"].ToString());
                        licenseDetailCell.SetSortValue(licenseDetailCell.text);
                        break;
                    case 5:
                        licenseDetailCell = WebConsole.Serialize.TALTANORTableCell.CreateTextCell(licenseDetail["IsValid"].ToString());
                        // The validity text is sent as a cell tagged with the css class "hide".
                        licenseDetailCell.css = "hide";
                        break;
                }
                return licenseDetailCell;
            }
            return null;
        }
    }
}
