using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

using log4net;

/// <summary>
/// Machine search action. it is for machine search.
/// </summary>
public partial class Search_Action_MachineSearchAction : TALTANORPage
{
	private static ILog logger = LogManager.GetLogger(typeof(Search_Action_MachineSearchAction).Name);

	protected void Page_Load(object sender, EventArgs e)
	{
		// Object of the responce.
		Hashtable target = new Hashtable();

		// The number of pages displayed on the screen.
		int pageSize = WebConsole.Web.Util.TALTANORUtility.GetCurrentPageSize(
			Request["maxRow"], "Search", "Machine.List.PageSizes");
		
		// Search keyword
        string searchString = string.Empty;
        if (Request["keywordinput"] != null)
        {
            searchString = Request["keywordinput"];
        }
		
		// Running mechine
		bool isAllMachine = false;
		// Only the literal "false" sets the flag; a missing or any other value leaves it false.
		// The flag is passed on as the running-only argument of the search.
		if ("false".Equals(Request["isAllMachine"]))
		{
			isAllMachine = true;
		}
		
		
		// Apply the search condition to the machine.
		List<MachineDetail> filterMachineList = FilterMachine(searchString, isAllMachine);
		
		// Create SSTableView.
		TALTANORTableView searchResultMachineListTable = InitSearchResultMachineListTable(filterMachineList, pageSize);
				
		// Find the total number of the number of displayed show here. 
		target.Add("displaycountcombobox", TALTANORUtility.CreatePageSizeSelectComboBox(
			"displayCountComboBox", Request["maxRow"], "Search", "Machine.List.PageSizes"));
		
		// The same table view is stored in the session below under this key, so later requests for
		// this table can find it.
		target.Add("searchresultmachinelisttable", searchResultMachineListTable);

		target.Add("keywordinput", searchString);
		
		// Save the table object to the session.
		WebConsole.Web.Util.TALTANORUtility.SaveDetailTableView(searchResultMachineListTable, "searchresultmachinelisttable");
					
		// Output the responce.
		Response.Write(JsonSerializer.GetInstance().ToJson(target));
	}
	
	/// <summary>
	/// The method for machine search.
	/// </summary>
	private List<MachineDetail> FilterMachine(string searchString, bool isRunnningMachine)
	{
        List<MachineDetail> result = new List<MachineDetail>();

        // The null check never fails here, since the caller substitutes an empty string for a
        // missing keyword.
        if (searchString != null)
        {
			// Search a machine.
			IMachineManager machineManager = WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
			
            result = machineManager.Search(searchString, isRunnningMachine)?.ToList();
        }

        return result;
	}
	
	/// <summary>
	/// A method which creates TALTANORTableView.
	/// </summary>
	public TALTANORTableView InitSearchResultMachineListTable(List<MachineDetail> machineDetailList, int maxRow)
	{
		// Create the view model of the management machine list.
		SearchResultMachineListTableModel serachResultMachineListModel = new SearchResultMachineListTableModel(7);
		
		// The model takes the whole result list; paging by maxRow happens in the table view built
		// next.
		serachResultMachineListModel.SetObjects(machineDetailList.ToArray());

		// Creates TALTANORTableView.
		TALTANORTableView searchResultMachineListTable = WebConsole.Web.Util.TALTANORUtility.CreateTALTANORTableView(
			serachResultMachineListModel, maxRow);

		// Change the initial state of the table data to be displayed for sorting.
		searchResultMachineListTable.tableModel.Sort(0, true);
		
		return searchResultMachineListTable;
	}

}
