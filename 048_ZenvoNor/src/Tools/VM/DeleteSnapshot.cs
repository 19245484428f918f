using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// [Description]
    /// 1.snapshot delete
    ///   Deletes the snapshot.
    /// 
    /// [Command format]
    /// taltanor snapshot delete (<path> '[<snapshotName>,..]')|-all
    /// <path>
    ///   Specifies the path where the target logical VM exists.
    /// <snapshotName>
    ///   Specifies the snapshot name of the snapshot to be deleted.
    /// -all
    ///   Specifies the path where the target logical VM exists and deletes all the snapshots in that virtual machine.
    /// Command alias : snapshotdelete,delete snapshot
    /// 
    /// [StructuredOutputs]
    /// </summary>
    [Command("snapshotdelete", Alias = "snapshot delete")]
    [Command("delete snapshot", Alias = "snapshot delete")]
    [Command("snapshot delete", Help = "COMMANDDeleteSnapshot", Description = "TargetDeleteSnapshot")]
    [CommandConstants(MinParamNumber = 2, Options = new string[] { "-all" })]
    class DeleteSnapshot : CommandBase
    {
        // Culture
        CultureInfo culture = CultureInfo.CurrentCulture;

        // parameter processing
        // path
        private string path = String.Empty;
        // targetSnapshotNameList
        private string[] targetSnapshotNameList = null;
        // all flag
        private bool isAll = false;

        /// <summary>
        /// Gets and checks command parameters.
        /// </summary>
        /// <param name="args">Parameters.</param>
        /// <returns>True for normal, false for error.</returns>
        protected override bool ParseParams(string[] args)
        {
            List<string> targetSnapshotNameLst = new List<string>();
            // Log Start
            Logger.StartMessage();
            // Optional processing
            if (OptionParamTable.ContainsKey("-all"))
            {
                // With "-all" the name list stays null, and that null is what Invoke passes on for
                // the all-snapshots case.
                isAll = true;
                targetSnapshotNameList = null;
            }
            // Number processing
            if (isAll)
            {
                // With "-all" exactly one parameter, the path, is allowed; extra snapshot names
                // are rejected.
                if (CommandParams.Length != 1)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(
                        Resource.ParameterNumberError);
                    return false;
                }
            }
            else
            {
                // Without "-all" at least the path and one snapshot name are required.
                if (CommandParams.Length < 2)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(
                        Resource.ParameterNumberError);
                    return false;
                }
            }
            // path processing
            if (string.IsNullOrEmpty(CommandParams[0]))
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(
                        Resource.NotOmissible, "Path");
                return false;
            }
            else
            {
                path = CommandParams[0];
            }
            // targetSnapshotNameList
            if (!isAll)
            {
                // Argument 2 later is a snapshot that you want to remove.(Return if there is no value)
                for (int i = 1; i < CommandParams.Length; i++)
                {
                    // Each name is checked on its own, so one empty name fails the whole command
                    // before anything is deleted.
                    if (string.IsNullOrEmpty(CommandParams[i]))
                    {
                        ParameterCheckErrorString = Utility.EditErrorMessage(
                                Resource.NotOmissible, "SnapshotName");
                        return false;
                    }
                    else
                    {
                        targetSnapshotNameLst.Add(CommandParams[i]);
                    }
                }
                targetSnapshotNameList = targetSnapshotNameLst.ToArray();
            }
            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Performs the snapshot deletion.
        /// </summary>
        /// <returns>Standard message string.</returns>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            int targetViewExtentionCnt = 0;
            // log start
            Logger.StartMessage();
            // Get path processing.
            TreeNodeItem targetviewExtention = Utility.SearchTargetTreeNodeItem(ZenvoNor.DataAccess.ViewType.VirtualView, path, out targetViewExtentionCnt, false);
            // The path is searched in the virtual view, not the group view.
            if (targetviewExtention == null)
            {
                throw new ArgumentException(Utility.EditErrorMessage(
                         Resource.NotFound, "Path", path));
            }

            // A path that matches more than one node is rejected instead of acting on the first.
            if (1 < targetViewExtentionCnt)
            {
                // duplicate specify error
                throw new ArgumentException(Utility.EditErrorMessage(
                         Resource.DuplicateSpecify, "Path", path));
            }
            // The node must carry the VirtualMachine flag; it is tested bitwise, so a type
            // combining other flags with it still passes.
            if (!((targetviewExtention.MachineType & MachineType.VirtualMachine) == MachineType.VirtualMachine))
            {
                // Guest type error
                throw new ArgumentException(Utility.EditErrorMessage(
                         Resource.NotVirtualMachine, "Path", path));
            }
            // Log : End
            Logger.CompleteMessage();

            // Perform the snapshot deletion. 
            return proxy.DeleteSnapshot(targetviewExtention.Guid, targetSnapshotNameList);
        }
    }
}
