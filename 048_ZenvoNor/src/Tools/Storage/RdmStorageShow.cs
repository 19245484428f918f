/*
 * Implements a command that lists the RDM LUN settings available to one VM server. ParseParams
 * requires -vms with exactly one value and allows -vertical only as a value-less switch. Invoke
 * takes the converted -vms value as a tree node and checks that it is a VM server. It then fetches
 * the available LUN settings from the server proxy and passes them to ShowUtility, in CSV mode
 * unless -vertical was given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    /// <summary>
    /// Shows RDM storage available to a VM server.
    /// </summary>
    [Command("show rdmstorage", Alias = "rdmstorage show")]
    [Command("rdmstorage show",Help = "COMMANDRdmStorageShow",
        Description = "TargetRdmStorageShow")]
    [CommandParameter(OptionName = vms,
        ParamType = "Path",
        SubInformation = new string[] { "virtual" })]
    [CommandConstants(
       MinParamNumber = 2, MaxParamNumber = 3,
       Options = new string[] { vms, vertical })]
    class RdmStorageShow : CommandBase
    {
        // itemList below holds these six column headers in this order.
        private const string lunNameString = "LUN Name";
        /// <summary>
        /// DiskArray Name.
        /// </summary>
        private const string diskarrayNameString = "DiskArray Name";
        /// <summary>
        /// UniqueId.
        /// </summary>
        private const string uniqueIdString = "UniqueId";
        /// <summary>
        /// Size(GB).
        /// </summary>
        private const string sizeString = "Size(GB)";
        /// <summary>
        /// Disk Type.
        /// </summary>
        private const string diskTypeString = "Disk Type";
        /// <summary>
        /// LUN Status.
        /// </summary>
        private const string lunStatusString = "LUN Status";
        /// <summary>
        /// Item list.
        /// </summary>
        private string[] itemList = new string[]
        {
            lunNameString, 
            diskarrayNameString,
            uniqueIdString, 
            sizeString,
            diskTypeString, 
            lunStatusString
        };
        /// <summary>
        /// Option.
        /// </summary>
        private const string vms = "-vms";
        /// <summary>
        /// Option.
        /// </summary>
        private const string vertical = "-vertical";
        /// <summary>
        /// Option flag.
        /// </summary>
        private bool verticalFlag = false;

        ///<see cref="ZenvoNor.Tools.CommandBase"/>
        protected override bool ParseParams(string[] args)
        {
            // StartMessage and CompleteMessage bracket the successful path, and the early error
            // returns below skip CompleteMessage.
            Logger.StartMessage();
            if (!OptionParamTable.ContainsKey(vms))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.NotOmissible, vms);
                return false;
            }
            if (OptionParamTable[vms].Length != 1)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.FormatError, "Option", vms);
                return false;
            }
            if (OptionParamTable.ContainsKey(vertical) && OptionParamTable[vertical].Length > 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                    Resource.FormatError, "Option", vertical);
                return false;
            }
            // -vertical is a switch, so its presence alone sets verticalFlag.
            this.verticalFlag = OptionParamTable.ContainsKey(vertical);
            Logger.CompleteMessage();
            return true;
        }

        ///<see cref="ZenvoNor.Tools.CommandBase"/>
        protected override string Invoke()
        {
            Logger.StartMessage();

            TreeNodeItem targetNode = null;
            // OptionConversionParamTable holds the converted form of the single -vms value, and it
            // is cast here to a TreeNodeItem.
            targetNode = (TreeNodeItem)(this.OptionConversionParamTable[vms][0]);
            // MachineType is tested as a flag, so any node whose type includes VMServer passes.
            // Otherwise the error reports the original -vms text.
            if ((targetNode.MachineType & MachineType.VMServer) != MachineType.VMServer)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.InvalidValueError, vms, this.OptionParamTable[vms][0]));
            }

            // An empty show mode is used when -vertical is given, and CSV otherwise.
            string showMode = verticalFlag ? "" : ShowUtility.showMode_CSV;
            List<LunSetting> list = new List<LunSetting>(Context.Instance.Proxy.EnumerateAvailableRdmLunSetting(targetNode.Guid));


            ShowUtility.ShowRdmStorageList(showMode, list);

            Logger.CompleteMessage();
            // The list is handed to ShowUtility, and Invoke itself returns null instead of a
            // result string.
            return null;
        }
    }
}
