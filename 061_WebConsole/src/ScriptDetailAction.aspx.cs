/*
 * Returns JSON data for a script detail view. Page_Load handles "show" by adding the breadcrumb
 * path, a basic info table for the software named by "id", and a page-size selector. It handles
 * "releasesoftware" by passing the released values to ScenarioUtility. After either action, or
 * none, the destination list table is rebuilt and the hashtable is serialized to the response.
 * BasicInfoTableModel turns a SoftwareDetail into a fixed set of label/value rows for the info
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Serialize;
using ZenvoNor.DataAccess;
using System.Collections;
using WebConsole.Web.Util;
using Resources;

public partial class Resource_Software_ScriptDetailAction : TALTANORPage, IRequiresSessionState
{
	#region << page life cycle >>

	private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Software_ScriptDetailAction).Name);

	protected void Page_Load(object sender, System.EventArgs e)
	{
		Hashtable serializerData = new Hashtable();

		switch (Request["action"])
		{
			case "show":
				{
					serializerData.Add("nodepath", InitNodepath(Request["id"]));
					// The software is looked up by the same "id" that the breadcrumb path uses.
					serializerData.Add("basicinfotable", InitBasicInfoTable(getTargetSoftware(Request["id"])));
					// The options come from the "Resource" / "Script.DestinationList.PageSizes"
					// setting, with the current choice taken from "destinationListmaxRows".
					serializerData.Add("destinationlisttablerows", TALTANORUtility.CreatePageSizeSelectComboBox("destinationlisttablePageSizeCombobox", Request["destinationListmaxRows"], "Resource", "Script.DestinationList.PageSizes"));
				}
				break;
			case "releasesoftware":
				{
					// The release result is not returned directly. The destination table built
					// after the switch shows the new state.
					ScenarioUtility.ReleaseScenarioRelationList(Request["valuesReleased"], Request["id"]);
				}

				break;
		}

		// Added for every action, including unknown ones, so the client always receives the
		// current destination list.
		serializerData.Add("destinationlisttable", ScenarioUtility.InitDestinationListTable(TALTANORUtility.StringToGuid(Request["id"]), Request["destinationListmaxRows"]));

		Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
	}

	#endregion << page life cycle >>

	/// <summary>
	/// Get Script by it's Id
	/// </summary>
	/// <param name="targetScenarioId">Script Id</param>
	/// <returns>Script info</returns>
	private SoftwareDetail getTargetSoftware(String targetScenarioId)
	{
		IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
		// Parses the id string to a Guid and asks the scenario manager for the matching software
		// detail.
		return scenarioManager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(targetScenarioId));
	}

	/// <summary>
	/// Init node path of the target object
	/// </summary>
	/// <param name="targetObjectId">target object Id</param>
	/// <returns>Data structure of node path</returns>
	private TALTANORMenu InitNodepath(String targetObjectId)
	{
		TALTANORMenu nodepath = TALTANORUtility.GetNodepath(targetObjectId);

		return nodepath;
	}

	/// <summary>
	/// Create a table instance, which is to show script base info
	/// </summary>
	/// <returns>Script info table</returns>
	private TALTANORObjectTableView InitBasicInfoTable(SoftwareDetail software)
	{
		TALTANORObjectTableView basicInfotableView = new TALTANORObjectTableView();

		// The model only stores the software object. ConvertToRows turns it into rows.
		BasicInfoTableModel tableModel = new BasicInfoTableModel(this);
		tableModel.SetObject(software);

		basicInfotableView.tableModel = tableModel;

		return basicInfotableView;
	}

	/// <summary>
	/// This class is to render Script info table
	/// </summary>
	private class BasicInfoTableModel : TALTANORObjectTableModel
	{
		/// <summary>
		/// Kept so that row labels can be read from the page's local resources.
		/// </summary>
		private TALTANORPage page = null;

		public BasicInfoTableModel(TALTANORPage page)
		{
			this.page = page;
		}

		/// <summary>
		/// Returns null for any object that is not a SoftwareDetail. Otherwise it yields five rows
		/// in order: name, login date, scenario name, management status and description.
		/// </summary>
		override public WebConsole.Serialize.TALTANORTableRow[] ConvertToRows(Object obj)
		{
			if (obj is SoftwareDetail)
			{
				SoftwareDetail software = obj as SoftwareDetail;

				List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
				List<TALTANORTableRow> rowList = new List<TALTANORTableRow>();

				TALTANORTableCell cell = TALTANORTableCell.CreateTextCell((String)page.GetLocalResourceObject("BasicInfoTable_SoftwareName"));
				// Column widths are set only on the first row's cells.
				cell.width = "30%";
				cellList.Add(cell);
				TALTANORTableCell value = TALTANORTableCell.CreateTextCell(software.Name);
				value.width = "70%";
				cellList.Add(value);
				TALTANORTableRow row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				// The same cellList keeps being added to after each CreateTALTANORTableRow call. What
				// each row shows therefore depends on whether CreateTALTANORTableRow copies or takes
				// the list it is given.
				cell = TALTANORTableCell.CreateTextCell((String)page.GetLocalResourceObject("BasicInfoTable_DPMLoginDate"));
				cellList.Add(cell);
				// Left blank when there is no image or when CreateTime equals DateTime.MinValue or
				// the SQL Server minimum, both treated as not set.
				value = software.ScenarioImage == null || software.ScenarioImage.CreateTime == System.DateTime.MinValue || software.ScenarioImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value ? TALTANORTableCell.CreateTextCell("") : TALTANORTableCell.CreateDateTimeCell(software.ScenarioImage.CreateTime);
				cellList.Add(value);
				row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				cell = TALTANORTableCell.CreateTextCell((String)page.GetLocalResourceObject("BasicInfoTable_ScenarioName"));
				cellList.Add(cell);
				// Unlike the scenario view, a script always shows its managed name here, without
				// any location prefix.
				value = TALTANORTableCell.CreateTextCell(software.ManagedName);
				cellList.Add(value);
				row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_ManagementStatus);
				cellList.Add(cell);
				// The status cell is built from both the sub-status and the main status.
				value = TALTANORUtility.CreateResourceManageStatusCell(software.ManagedSubStatus, software.ManagedStatus);
				cellList.Add(value);
				row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				cell = TALTANORTableCell.CreateTextCell(Messages.Text_Description);
				cellList.Add(cell);
				value = TALTANORTableCell.CreateTextCell(software.Description);
				cellList.Add(value);
				row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				return rowList.ToArray();
			}

			return null;
		}
	}
}
