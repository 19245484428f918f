/*
 * Shows the snapshots of one virtual machine, addressed by its path in the virtual view, in CSV
 * form by default or vertically with -vertical. ParseParams stores the path and the display mode.
 * Invoke resolves the path to exactly one tree node, requires it to be a virtual machine, and
 * fetches its snapshots. It then builds the snapshot column header once, prints that header only
 * in CSV mode, and emits one record per snapshot through ShowUtility under a numbered title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    #region -Method ShowSnapshot-
    /// <summary>
    /// This class is snapshot method.
    /// </summary>
    [Command("snapshot show", Help = "COMMANDShowSnapshot", Description = "TargetShowSnapshot")]
    [CommandConstants(MinParamNumber = 1, Options = new string[] { "-vertical" })]
    // alias support
    [Command("show snapshot", Alias = "snapshot show")]
    [Command("showsnapshot", Alias = "snapshot show")]
    internal class ShowSnapshot : CommandBase
    {
        /// <summary>
        /// VM full path to perform a snapshot
        /// </summary>
        private string path = String.Empty;
        // CSV is the default display mode; only a value-less -vertical switches it to vertical.
        private string showMode = ShowUtility.showMode_CSV;

        /// <summary>
        /// Parsing the arguments that are entered.
        /// </summary>
        /// <param name="args">Argument at the time of command execution</param>
        /// <returns>True : parsing succeeded / False : parsing failed</returns>
        protected override Boolean ParseParams(String[] args)
        {
            Logger.StartMessage();

            #region - Parameter conversion -
            // Exactly one positional path is required, which is stricter than the declared minimum
            // of one.
            if (CommandParams.Length != 1)
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }
            this.path = CommandParams[0];

            if (OptionParamTable.ContainsKey("-vertical"))
            {
                if (OptionParamTable["-vertical"].Length != 0)
                {
                    // Giving -vertical a value is reported with the parameter-number message
                    // rather than an invalid-value message.
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                    return false;
                }
                else
                {
                    this.showMode = ShowUtility.showMode_Vertical;
                }
            }
            #endregion

            Logger.CompleteMessage();
            return true;
        }
        /// <summary>
        /// Execute the specified command
        /// </summary>
        /// <returns></returns>
        protected override String Invoke()
        {
            Logger.StartMessage();

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            #region - Path conversion -
            Int32 objectsCount = 0;

            // objectsCount receives how many nodes matched the path; it is checked below because a
            // non-null result can still be ambiguous.
            TreeNodeItem tni = Utility.SearchTargetTreeNodeItem(ViewType.VirtualView, this.path, out objectsCount, false);
            if (tni == null)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "Path", this.path));
            }
            // A path that matches several nodes is rejected instead of picking one of them.
            if (objectsCount > 1)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.DuplicateSpecify, "Path", this.path));

            }
            // MachineType is a flag set, so the node qualifies only when every VirtualMachine bit
            // is present.
            if ((tni.MachineType & MachineType.VirtualMachine) != MachineType.VirtualMachine)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotVirtualMachine, "Path", this.path));
            }
            #endregion

            Snapshot[] snapshots = proxy.EnumerateSnapshotByMachineId(tni.Guid);
            // A null or empty snapshot list is reported as an error rather than shown as empty
            // output.
            if (snapshots == null || snapshots.Length == 0)
            {
                throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound3, "Snapshot"));
            }

            int snapshotindex = 1;
            String sheetName = "Snapshot";
            List<string> modes = new List<string>();
            ElementType type = ElementType.Unknown;

            modes.Add(ShowUtility.csvMode_Snapshot);
            // The same header list serves as the printed CSV header and as the column list
            // ShowData uses to lay out each record.
            IList<string> formatHeader = ShowUtility.GetFormatHeader(null, type, modes);
            // The index format string depends on the snapshot count, so every title is formatted
            // consistently for this list.
            string snapshotindexFormat = ShowUtility.GetShowLengthFormat(snapshots.Length);

            if (showMode == ShowUtility.showMode_CSV)
            {
                // format header
                ShowUtility.ShowFormatHeader(formatHeader);
            }

            // snapshot information output
            foreach (Snapshot snapshot in snapshots)
            {
                // Titles read "Snapshot-" followed by the formatted 1-based index, for example the
                // first of three snapshots uses index 1.
                String showTitle = sheetName + "-" + string.Format(snapshotindexFormat, snapshotindex);
                Dictionary<string, string> showElements = ShowUtility.GetSnapshotProfileInfo(snapshot);
                ShowUtility.ShowData(this.showMode, showElements, formatHeader, showTitle);

                snapshotindex++;
            }

            Logger.CompleteMessage();

            return null;
        }
    }
    #endregion
}
