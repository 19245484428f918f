/*
 * Lists logical machines with their paired physical machines and prints one row per pair, either
 * as CSV with a header line or in a vertical layout. ParseParams validates the options and stores
 * three things in fields: the search key, whether that key is a UUID, and the output mode. Invoke
 * runs after a successful parse and reads those fields to decide whether to fetch every logical
 * machine or only the one resolved by Utility.SearchMachine. Each row is built as a dictionary
 * whose keys are the header column names, and is handed to ShowUtility.ShowData together with a
 * running row number.
 */
namespace ZenvoNor.Tools.Machine {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.Tools.Util;
    using ViewType = ZenvoNor.DataAccess.ViewType;

    [CommandAttribute("logicalmachine show", Help = "COMMANDShowLogicalMachine", Description = "TargetShowLogicalMachine")]
    [CommandAttribute("lm show", Alias = "logicalmachine show")]
    [CommandConstantsAttribute(MaxParamNumber = 3,
        Options = new string[] { "-luuid", "-lname", "-vertical" })]
    internal class ShowLogicalMachine : CommandBase {
        private const string UUID = "-luuid";
        private const string NAME = "-lname";
        private const string VERTICAL = "-vertical";
        private const string PARAM = "Parameter";

        // Empty means neither -luuid nor -lname was given, and Invoke then lists every logical
        // machine.
        private string searchKey = "";
        // True only when searchKey came from -luuid, so the machine lookup matches on UUID instead
        // of name.
        private bool isUuid = false;
        // Stays empty when -vertical is given and is set to the CSV mode otherwise; this value is
        // what ShowUtility receives to choose the layout.
        private string mode = "";
        private CultureInfo culture = CultureInfo.CurrentCulture;

        protected override bool ParseParams(string[] args) {
            // No positional arguments are accepted, and the first one found is named in the error.
            if (this.CommandParams.Length > 0) {
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.ValueUnKnown, PARAM, this.CommandParams[0]);
                return false;
            }
            // The two selectors exclude each other; giving neither is allowed and means "show
            // all".
            if (this.OptionParamTable.ContainsKey(UUID) && this.OptionParamTable.ContainsKey(NAME)) {
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.NotSpecifyWith, UUID, NAME);
                return false;
            }
            if (this.OptionParamTable.ContainsKey(UUID)) {
                // Exactly one value must follow the option, so both zero values and two values are
                // rejected.
                if (this.OptionParamTable[UUID].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.IllegalValueError, PARAM, UUID);
                    return false;
                }
                this.searchKey = this.OptionParamTable[UUID][0];
                if (!Utility.IsUUID(this.searchKey)) {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.IllegalValueError, UUID, this.searchKey);
                    return false;
                }
                this.isUuid = true;
            } else if (this.OptionParamTable.ContainsKey(NAME)) {
                if (this.OptionParamTable[NAME].Length != 1) {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.IllegalValueError, PARAM, NAME);
                    return false;
                }
                this.searchKey = this.OptionParamTable[NAME][0];
            }

            // -vertical is a bare flag, so any value after it is an error.
            if (this.OptionParamTable.ContainsKey(VERTICAL)) {
                if (this.OptionParamTable[VERTICAL].Length > 0) {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.IllegalValueError, PARAM, VERTICAL);
                    return false;
                }
            } else {
                this.mode = ShowUtility.showMode_CSV;
            }

            return true;
        }

        protected override string Invoke() {
            // The key is the logical machine and the value is its physical machine, which may be
            // null.
            Dictionary<MachineDetail, MachineDetail> machines = null;
            if (string.IsNullOrEmpty(this.searchKey)) {
                // 引数パラメータなしの場合
                machines = Context.Instance.Proxy.EnumerateLogicalMachineDetail();
            } else {
                // SearchMachine resolves the name or UUID within the resource view to an
                // identifier, and only that machine's details are fetched.
                machines = Context.Instance.Proxy.GetLogicalMachineDetail(Utility.SearchMachine(this.searchKey, ViewType.ResourceView, this.isUuid));
            }

            // This column order fixes both the CSV header and the order in which ShowData reads
            // values, so every key added to valuesdic below must match one of these strings
            // exactly.
            List<String> header = new List<string>(
                new string[]{
                        "MachineName","UUID","MACAddress","ProductName","MachineType","ProfileName","SlotNumber",
                        "Location","Tag","UnitName","Description",
                        "Physical MachineName","Physical UUID","Physical MACAddress","Physical ProductName","Physical MachineType",
                        "Physical ProfileName","Physical SlotNumber","Physical Location","Physical Tag","Physical UnitName",
                        "Physical Description"});
            
            // In vertical mode no separate header line is printed.
            if (this.mode == ShowUtility.showMode_CSV) {
                // ヘッダー部を出力
                ShowUtility.ShowFormatHeader(header);
            }
            
            // Row numbers start at 1 and rise by one per pair; for example, the third pair is
            // passed "3".
            int num = 1;
            
            foreach (KeyValuePair<MachineDetail, MachineDetail> machine in machines) {
                Dictionary<string, string> valuesdic = new Dictionary<string, string>();
                valuesdic.Add("MachineName", machine.Key.Machine.Name);
                valuesdic.Add("UUID", machine.Key.Machine.Uuid.ToString());
                valuesdic.Add("MACAddress", machine.Key.Address);
                valuesdic.Add("ProductName", machine.Key.Machine.ProductName);
                valuesdic.Add("MachineType", ShowUtility.GetMachineTypeString(machine.Key.Machine));
                valuesdic.Add("ProfileName", machine.Key.Machine.Path);
                valuesdic.Add("SlotNumber", machine.Key.Machine.Number.ToString());
                valuesdic.Add("Location", machine.Key.Machine.Location);
                valuesdic.Add("Tag", machine.Key.Keyword);
                valuesdic.Add("UnitName", machine.Key.Machine.UnitName);
                valuesdic.Add("Description", machine.Key.Machine.Description);

                // 物理サーバー情報がNullでない場合
                if (machine.Value != null)
                {
                    // When there is no physical machine, the eleven Physical keys are left out of
                    // the dictionary entirely rather than filled with empty strings.
                    valuesdic.Add("Physical MachineName", machine.Value.Machine.Name);
                    valuesdic.Add("Physical UUID", machine.Value.Machine.Uuid.ToString());
                    valuesdic.Add("Physical MACAddress", machine.Value.Address);
                    valuesdic.Add("Physical ProductName", machine.Value.Machine.ProductName);
                    valuesdic.Add("Physical MachineType", ShowUtility.GetMachineTypeString(machine.Value.Machine));
                    valuesdic.Add("Physical ProfileName", machine.Value.Machine.Path);
                    valuesdic.Add("Physical SlotNumber", machine.Value.Machine.Number.ToString());
                    valuesdic.Add("Physical Location", machine.Value.Machine.Location);
                    valuesdic.Add("Physical Tag", machine.Value.Keyword);
                    valuesdic.Add("Physical UnitName", machine.Value.Machine.UnitName);
                    valuesdic.Add("Physical Description", machine.Value.Machine.Description);
                }

                ShowUtility.ShowData(this.mode, valuesdic, header, (num++).ToString());
            }
            
            // Writes a blank line after the last row.
            Console.WriteLine();

            // All output has already gone to the console, so no result string is returned.
            return null;
        }
    }
}
