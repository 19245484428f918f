/*
 * Returns JSON data for a scenario detail view. For "show", Page_Load adds the breadcrumb path, a
 * basic info table and the scenario type for the software named by "id", plus a page-size
 * selector. For "releasesoftware", it hands the released values to ScenarioUtility. In every case
 * the destination list table is rebuilt and the whole hashtable is serialized to the response. The
 * nested BasicInfoTableModel turns a SoftwareDetail into label/value rows. Its rows differ for
 * deploy-file, backup/restore and other scenario types.
 */
using System;
using System.Collections;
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
using ZenvoNor;
using ZenvoNor.DataAccess;
using WebConsole.Web.Util;
using Resources;
using ZenvoNor.Model;

public partial class Resource_Action_ScenarioDetailAction : TALTANORPage, IRequiresSessionState
{
	#region << page life cycle >>

	private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Action_ScenarioDetailAction).Name);

	protected void Page_Load(object sender, EventArgs e)
	{
		Hashtable serializerData = new Hashtable();

		switch (Request["action"])
		{
			case "show":
				{
					// Path from the tree to the object named by "id".
					serializerData.Add("nodepath", InitNodepath(Request["id"]));

					SoftwareDetail software = getTargetScenario(Request["id"]);
					
					serializerData.Add("basicinfotable", InitBasicInfoTable(software));

					// Key spelled as the client expects it; the value is the enum type converted
					// to text.
					serializerData.Add("scenirotype", TALTANORUtility.ConvertEnumTypeToString(software.Type));
					// The selector's options come from the "Resource" /
					// "Scenario.DestinationList.PageSizes" setting. The current choice comes from
					// "destinationListmaxRows".
					serializerData.Add("destinationlisttablerows", TALTANORUtility.CreatePageSizeSelectComboBox("destinationlisttablePageSizeCombobox", Request["destinationListmaxRows"], "Resource", "Scenario.DestinationList.PageSizes"));
				}
				break;
			case "releasesoftware":
				{
					// Nothing is returned from the release itself. The destination table built
					// after the switch reflects the result.
					ScenarioUtility.ReleaseScenarioRelationList(Request["valuesReleased"], Request["id"]);
				}
				
				break;
		}

		// Added for every action, including unknown ones, so the client always gets a fresh
		// destination list.
		serializerData.Add("destinationlisttable", ScenarioUtility.InitDestinationListTable(TALTANORUtility.StringToGuid(Request["id"]), Request["destinationListmaxRows"]));

		Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
	}

	#endregion << page life cycle >>

	private SoftwareDetail getTargetScenario(String targetScenarioId)
	{
		IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
		return scenarioManager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(targetScenarioId));
	}

	/// <summary>
	/// Init node path of the target object
	/// </summary>
	/// <param name="targetObjectId">target object Id</param>
	/// <returns>Data structure of node path</returns>
	private TALTANORMenu InitNodepath(String targetObjectId)
	{
		// Path to the object with the given id, as built by TALTANORUtility.
		TALTANORMenu nodepath = TALTANORUtility.GetNodepath(targetObjectId);

		return nodepath;
	}

	/// <summary>
	/// Create basic info table model from given model object.
	/// </summary>
	/// <param name="software">model object that to display basic info</param>
	/// <returns>TALTANORObjectTableView object contains scenario baisc info</returns>
	private TALTANORObjectTableView InitBasicInfoTable(SoftwareDetail software)
	{
		TALTANORObjectTableView basicInfotableView = new TALTANORObjectTableView();

		// The model only holds the software object. Its ConvertToRows method produces the actual
		// rows.
		BasicInfoTableModel tableModel = new BasicInfoTableModel(this);
		tableModel.SetObject(software);

		basicInfotableView.tableModel = tableModel;

		return basicInfotableView;
	}

	/// <summary>
	/// Keeps the page so that row labels can be read from the page's local resources.
	/// </summary>
	private class BasicInfoTableModel : TALTANORObjectTableModel
	{
		private TALTANORPage page = null;

		public BasicInfoTableModel(TALTANORPage page)
		{
			this.page = page;
		}

		/// <summary>
		/// Returns null for anything that is not a SoftwareDetail. Rows come in this order: name,
		/// login date, file or scenario name, deploy folder or path rows, management status,
		/// description.
		/// </summary>
		override public WebConsole.Serialize.TALTANORTableRow[] ConvertToRows(Object obj)
		{
			if (obj is SoftwareDetail)
			{
				SoftwareDetail software = obj as SoftwareDetail;

				List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
				List<TALTANORTableRow> rowList = new List<TALTANORTableRow>();

				TALTANORTableCell cell = new TALTANORTableCell();
				cell = TALTANORTableCell.CreateTextCell((String)page.GetLocalResourceObject("BasicInfoTable_SoftwareName"));
				// Column widths are set only on the first row's cells.
				cell.width = "30%";
				cellList.Add(cell);
				TALTANORTableCell value = TALTANORTableCell.CreateTextCell(software.Name);
				value.width = "70%";
				cellList.Add(value);

				TALTANORTableRow row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				cell = TALTANORTableCell.CreateTextCell((String)page.GetLocalResourceObject("BasicInfoTable_DPMLoginDate"));
				cellList.Add(cell);
				// Left blank when there is no image or when CreateTime equals either
				// DateTime.MinValue or the SQL Server minimum, both treated as not set.
				value = software.ScenarioImage == null || software.ScenarioImage.CreateTime == System.DateTime.MinValue || software.ScenarioImage.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value ? TALTANORTableCell.CreateTextCell("") : TALTANORTableCell.CreateDateTimeCell(software.ScenarioImage.CreateTime);
				cellList.Add(value);
				row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				cell = new TALTANORTableCell();
				TALTANORTableCell ValueCell = new TALTANORTableCell();
				// Flag test: masking Type with DeployFile leaves exactly DeployFile only when that
				// bit is set, whatever other bits Type carries.
				if (ScenarioType.DeployFile.Equals(software.Type & ScenarioType.DeployFile))
				{
					cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_FileName);
					// With no location, only the managed name is shown. Otherwise the two are
					// joined, so "dir" and "a.txt" give "dir\a.txt".
					if (string.IsNullOrEmpty(software.Location))
					{
						ValueCell = TALTANORTableCell.CreateTextCell(software.ManagedName);
					}
					else
					{
						ValueCell = TALTANORTableCell.CreateTextCell(software.Location + "\\" + software.ManagedName);
					}
				}
				else
				{
					cell = TALTANORTableCell.CreateTextCell((String)page.GetLocalResourceObject("BasicInfoTable_ScenarioName"));
					ValueCell = TALTANORTableCell.CreateTextCell(software.ManagedName);
				}
				
				cellList.Add(cell);
				cellList.Add(ValueCell);
				row = TALTANORUtility.CreateTALTANORTableRow(cellList);
				rowList.Add(row);

				if (ScenarioType.DeployFile.Equals(software.Type & ScenarioType.DeployFile))
				{
					cell = TALTANORTableCell.CreateTextCell(Resources.Messages.Text_DeployFolder);
					value = null;
					// A missing deploy permission shows an empty deploy folder instead of failing.
					if (software.DeployFilePermission != null)
					{
						value = TALTANORTableCell.CreateTextCell(software.DeployFilePermission.DeployPath);
					}
					else
					{
						value = TALTANORTableCell.CreateTextCell(string.Empty);
					}
					
					cellList.Add(cell);
					cellList.Add(value);
					row = TALTANORUtility.CreateTALTANORTableRow(cellList);
					rowList.Add(row);
				}
				else
				{
					//if scenario type is backup/restore, we will show DPMFileName also.
					if( ((software.Type & ScenarioType.Backup) == ScenarioType.Backup) ||  ((software.Type & ScenarioType.Restore) == ScenarioType.Restore))
					{
						TALTANORTableRow pathRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_ImagePath, software.Path);
						rowList.Add(pathRow);
					}
					TALTANORTableRow locationRow = TALTANORTableRow.CreatTextRow(Resources.Messages.Text_DPMPath, software.Location);
					rowList.Add(locationRow);
				}
				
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
