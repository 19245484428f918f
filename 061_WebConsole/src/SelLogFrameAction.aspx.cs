/*
 * Serves the SEL log of a machine, chosen by the action parameter: it clears the log, exports it
 * as a CSV download, or builds a preview made of a status line and a paged table. Page_Load calls
 * one handler and then writes the collected Hashtable as JSON, which stays empty for clear and
 * export. Export and preview both fetch the SEL data through the IPMI manager and stop without
 * output when it returns null. Page_Error gives export failures a JSON error body of their own,
 * while other actions fall back to the base page handling. The nested table model maps each SEL
 * record to date, sensor type and message cells.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;

using Resources;
using log4net;

using ZenvoNor.Model;
using ZenvoNor;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;


public partial class Resource_Machine_IpmiInformation_Action_SelLogFrameAction :
    TALTANORPage
{
    #region Logger
    private static ILog logger = LogManager.GetLogger(
            typeof(Resource_Machine_IpmiInformation_Action_SelLogFrameAction).Name);
    #endregion

    #region Instance Property

    /// <summary>
    /// Resolves the IPMI manager through the utility lookup on every access; the page keeps no
    /// reference of its own.
    /// </summary>
    private IIPMIManager PimManagerInstance
    {
        get
        {
            return
                TALTANORUtility.GetManagerByType(typeof(IIPMIManager).Name)
                        as IIPMIManager;
        }
    }

    #endregion

    #region Respond to user operation

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable actionResult = new Hashtable();
        Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);

        // A missing or unknown action adds nothing, so the response is an empty JSON object.
        switch (Request["action"])
        {
            case "clearsellog":
                DoClearSelLogAction(machineId);
                break;
            case "export":
                DoExportSelLogAction(machineId);
                break;
            case "preview":
                DoPreviewAction(machineId, Request["pagesize"], actionResult);
                break;
            default:
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(actionResult));
    }

    private void DoClearSelLogAction(Guid machineID)
    {
        PimManagerInstance.ClearSELRecord(machineID);
    }

    private void DoExportSelLogAction(Guid machineID)
    {
        SELInformation selInfo = GetSELInformation(machineID);
        if (selInfo == null)
            return;

        SELRecord[] records = selInfo.SELRecords;
        StringBuilder builder = new StringBuilder();

        AppendCSVTitleRows(builder);
        AppendCSVContentRows(builder, records);

        string defaultCsvName = GetDefaultCSVFileName();

        TALTANORUtility.ExportCSVFile(defaultCsvName, builder.ToString());
    }

    /// <summary>
    /// The page size string "0" marks the first request, which also gets the page size combo box;
    /// later requests get only the status and the table for the chosen size. The pageSizeStr entry
    /// is added only after SEL data was found, so a null result leaves it out.
    /// </summary>
    private void DoPreviewAction(Guid machineID, string pageSizeStr, Hashtable returnData)
    {
        int pageSize = TALTANORUtility.GetCurrentPageSize(pageSizeStr,
                    "Resource",
                    "Machine.MachineDetail.SelLogListTable.PageSizes");

        if ("0".Equals(pageSizeStr))
        {
            returnData.Add("pagesizescombobox",
                    TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", pageSizeStr,
                        "Resource",
                        "Machine.MachineDetail.SelLogListTable.PageSizes"));
        }

        SELInformation selInfo = GetSELInformation(machineID);
        if (selInfo == null)
            return;

        CreateSelLogStatusDisplay(machineID, returnData, selInfo);
        CreateSelLogListTableView(machineID, pageSize, returnData, selInfo);

         returnData.Add("pageSizeStr",pageSizeStr);
    }

    /// <summary>
    /// The header cells come from the shared message resources, in the same order as the columns
    /// that AppendCSVContentRows writes.
    /// </summary>
    private void AppendCSVTitleRows(StringBuilder builder)
    {
        // Add header
        string[] headers = new string[]{
                Resources.Messages.Text_DateTime,
                Resources.Messages.Text_SensorType,
                Resources.Messages.Text_Message
            };
        TALTANORUtility.AddDownloadLine(builder, headers);
    }

    /// <summary>
    /// Each record becomes one line of timestamp, sensor type and event description. Unlike the
    /// table, a DateTime.MinValue timestamp is written here as a formatted date, not as a
    /// placeholder text.
    /// </summary>
    private void AppendCSVContentRows(StringBuilder builder, SELRecord[] recordList)
    {
        foreach (SELRecord record in recordList)
        {
            string[] line ={
                         record.TimeStamp.ToString("yyyy/MM/dd HH:mm:ss"),
                         record.SensorType,
                         record.EventDescription
            };

            TALTANORUtility.AddDownloadLine(builder, line);
        }
    }

    /// <summary>
    /// The table view is returned under the key selloglisttable and is also saved as the detail
    /// table view under that same key.
    /// </summary>
    private void CreateSelLogListTableView(Guid machineID, int pageSize, Hashtable returnData, SELInformation selInfo)
    {
        SELRecord[] recordArray = selInfo.SELRecords;
        MachineSelLogTableModel tableModel = new MachineSelLogTableModel(3);
        tableModel.SetObjects(recordArray);

        TALTANORTableView sselLogListTableView = TALTANORUtility.CreateTALTANORTableView(tableModel, pageSize);
        returnData.Add("selloglisttable", sselLogListTableView);

        //save detail table view
        TALTANORUtility.SaveDetailTableView(sselLogListTableView, "selloglisttable");
    }

    /// <summary>
    /// Builds the label, the count, the percentage and the state text. For example, a count of 120
    /// at 24 percent in the normal state gives the label, then "120 (24%) : ", then the normal
    /// state text.
    /// </summary>
    private void CreateSelLogStatusDisplay(Guid machineID, Hashtable returnData, SELInformation selInfo)
    {
        string selLogStatusText = (string)GetLocalResourceObject("Label_CurrentSELNumber") + " ";
        selLogStatusText += selInfo.SELStatus.RecordCount + " (" + selInfo.SELStatus.RecordPercentage + "%) : ";
        selLogStatusText += ConvertSelStateToString(selInfo.SELStatus.State);

        returnData.Add("selstatusinfo",
                selLogStatusText);
    }

    private string ConvertSelStateToString(SelState selState)
    {
        switch (selState)
        {
            case SelState.NORMAL:
                return (string)GetLocalResourceObject("Text_SelState_Normal");
            case SelState.WARNING:
                return (string)GetLocalResourceObject("Text_SelState_Warning");
            case SelState.CRITICAL:
                return (string)GetLocalResourceObject("Text_SelState_Critical");
            default://empty string means can not get SEL information
                return string.Empty;
        }
    }

    private SELInformation GetSELInformation(Guid machineID)
    {
        return PimManagerInstance.GetSELInformation(machineID);
    }
    #endregion

    #region Some Helpers

    /// <summary>
    /// Reads the CSV file name from the custom configuration, with SelLog.csv passed as the default
    /// value.
    /// </summary>
    private string GetDefaultCSVFileName()
    {
        return CustomConfigManager.Instance.GetStringValue("Resource",
                "Machine.MachineDetail.LogTab.SelLogListTable.DefaultExportCsvFileName",
                    "SelLog.csv");
    }

    #endregion

    #region Event handlers for page error

    /// <summary>
    /// Handles the Error event of the Page control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void Page_Error(object sender, System.EventArgs e)
    {
        // Only the export action gets this handling, because its response is a file download
        // rather than the JSON that the page writes otherwise.
        string action = Request["action"];
        if ("export".Equals(action))
        {
            Exception exp = Server.GetLastError();
            if (exp == null)
            {
                return;
            }

            // ASP.NET raises ThreadAbortException when a response is ended, so this case is not
            // reported as a failure.
            if (exp is System.Threading.ThreadAbortException)
            {
                return;
            }

            TALTANORExceptionHandler.GetInstance().Push(TALTANORUtility.ConvertToClientException(exp));
            Server.ClearError();

            // The handler has just received the converted exception, so the array holds at least
            // one entry and index 0 is read without a check.
            TALTANORException[] taltanorExps = TALTANORExceptionHandler.GetInstance().ToArray();

            TALTANORException[] allExps;
            // When that exception wraps an inner one, the inner message is sent as a second entry
            // after the exception itself.
            if (taltanorExps[0].InnerException != null)
            {
                allExps = new TALTANORException[2];
                allExps[1] = new TALTANORException(taltanorExps[0].InnerException.Message);
            }
            else
            {
                allExps = new TALTANORException[1];
            }
            //add orignial taltanor exception
            allExps[0] = taltanorExps[0];
            //clear exception
            TALTANORExceptionHandler.GetInstance().Clear();

            // The handler is cleared before serializing, so the entries pushed here are not
            // reported again.
            string jsonException = JsonSerializer.GetInstance().ToJson(allExps);

            HttpContext.Current.Response.ContentType = "text/html";
            HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;
            HttpContext.Current.Response.Write(jsonException);
            // Ending the response stops any further page output after the JSON error body.
            HttpContext.Current.Response.End();
        }
        else
        {
            base.Page_Error(sender, e);
        }
    }

    #endregion


    #region Serial models

    class MachineSelLogTableModel : TALTANORTableModel
    {
        public MachineSelLogTableModel(int colomnCount)
            : base(colomnCount)
        {
        }

        /// <summary>
        /// Column 0 is the timestamp, column 1 the sensor type and column 2 the event description;
        /// any other column yields null.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            SELRecord selRecord = obj as SELRecord;

            TALTANORTableCell itableCell = null;
            switch (column)
            {
                case 0:
                    if (DateTime.MinValue.Equals(selRecord.TimeStamp))
                    {//For virtual SEL, we set time stamp to be DateTime.MinValue 
                        //if there is no corresponding timestamp in the recent SEL.
                        itableCell = TALTANORTableCell.CreateTextCell(Messages.Text_DateTime_Null);
                    }
                    else
                    {
                        itableCell = TALTANORTableCell.CreateTextCell(
                            selRecord.TimeStamp.ToString("yyyy/MM/dd HH:mm:ss"));
                    }
                    // The sort value is the formatted timestamp even in the placeholder case, so a
                    // DateTime.MinValue record sorts as 0001/01/01 00:00:00, ahead of real dates.
                    // The year-first format makes string order match time order.
                    itableCell.SetSortValue(selRecord.TimeStamp.ToString("yyyy/MM/dd HH:mm:ss"));
                    break;
                case 1:
                    itableCell = TALTANORTableCell.CreateTextCell(selRecord.SensorType);
                    itableCell.SetSortValue(selRecord.SensorType);
                    break;
                case 2:
                    // The description column sets no sort value and uses the breakword style for
                    // long messages.
                    itableCell = TALTANORTableCell.CreateTextCell(selRecord.EventDescription);
                    itableCell.css = "breakword";
                    break;
                default:
                    break;
            }
            return itableCell;
        }
    }

    #endregion
}
