/*
 * Implements a command that deletes one disk volume on a named disk array, chosen either by volume
 * number or by name. ParseParams requires exactly one positional parameter, the array name, and
 * exactly one of -num or -name, with -serialno optional. It stores these in fields that Invoke
 * reads. Invoke looks up the array, applies storage-type rules, scans the array's volumes for the
 * first match and asks the server proxy to delete that volume by identifier. A volume number of -1
 * and an empty volume name mark whichever selector was not given.
 */
using System;
using System.Globalization;

using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Deletes a disk volume.
    /// </summary>
    [CommandConstants(
        MinParamNumber = 2,
        Options = new string[] { "-num", "-name", "-serialno" }
        )]
    [Command("delete diskvolume",
        Help = "COMMANDDeleteDiskVolume",
        Description = "TargetDeleteDiskVolume")]
    [Command("deletediskvolume", Alias = "delete diskvolume")]
    class DeleteDiskVolume : CommandBase
    {
        /// <summary>
        /// DiskArrayName.
        /// </summary>
        private string diskArrayName = "";
        /// <summary>
        /// DiskVolume Number.
        /// </summary>
        private int diskvolumeNum = -1;
        /// <summary>
        /// DiskVolume Name.
        /// </summary>
        private string diskvolumeName = "";
        /// <summary>
        /// Serial Number.
        /// </summary>
        private string serialNum = "";
        /// <summary>
        /// Culture info
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        ///<see cref="ZenvoNor.Tools.CommandBase"/>
        protected override bool ParseParams(string[] args)
        {
            // The disk array name is the only positional parameter.
            if (CommandParams.Length != 1)
            {
                ParameterCheckErrorString = 
                    string.Format(culture, 
                    Resource.ParameterNumberError);
                return false;
            }

            this.diskArrayName = CommandParams[0];
            if (string.IsNullOrEmpty(diskArrayName))
            {
                ParameterCheckErrorString = string.Format(
                    culture, Resource.NotOmissible, "DiskArrayName");
                return false;
            }
            // At least one of -num or -name must be present, and the next check refuses both
            // together, so exactly one of them selects the volume.
            if (this.OptionParamTable.Count <= 0 ||
                (!OptionParamTable.ContainsKey("-num") && !OptionParamTable.ContainsKey("-name")))
            {
                ParameterCheckErrorString = 
                    string.Format(culture,
                    Resource.SpecifiedError, 
                    "-num", 
                    "-name");
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-num"))
            {
                if (OptionParamTable.ContainsKey("-name"))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.NotSpecifyWith, "-num", "-name");
                    return false;
                }

                // A missing or empty value is an OptionError, and a second value is reported as
                // invalid.
                if (OptionParamTable["-num"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-num"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.OptionError, "-num");
                    return false;
                }

                if (OptionParamTable["-num"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-num", OptionParamTable["-num"][1]);
                    return false;
                }

                if (!int.TryParse(this.OptionParamTable["-num"][0], out diskvolumeNum))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-num", OptionParamTable["-num"][0]);
                    return false;
                }

                // Negative numbers are refused, which leaves -1 meaning no number was given.
                if (this.diskvolumeNum < 0)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-num", diskvolumeNum);
                    return false;
                }
            }

            if (this.OptionParamTable.ContainsKey("-name"))
            {
                if (OptionParamTable["-name"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-name"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.OptionError, "-name");
                    return false;
                }

                if (OptionParamTable["-name"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-name", OptionParamTable["-name"][1]);
                    return false;

                }

                diskvolumeName = OptionParamTable["-name"][0];
            }

            // -serialno is optional and is passed together with the name to the array lookup in
            // Invoke.
            if (OptionParamTable.ContainsKey("-serialno"))
            {
                if (OptionParamTable["-serialno"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-serialno"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.OptionError, "-serialno");
                    return false;
                }

                if (OptionParamTable["-serialno"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-serialno", OptionParamTable["-serialno"][1]);
                    return false;

                }

                serialNum = OptionParamTable["-serialno"][0];
            }


            return true;
        }

        ///<see cref="ZenvoNor.Tools.CommandBase"/>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            int hitCnt = 0;
            // hitCnt receives the number of matching arrays. No match, or more than one, stops the
            // command.
            ZenvoNor.Model.DiskArray diskArray = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref hitCnt);
            if (diskArray == null)
            {
                throw new ArgumentException(
                    string.Format(culture, Resource.NotFound,
                    "DiskArrayName",
                    diskArrayName));
            }
            else if (hitCnt > 1)
            {
                throw new ArgumentException(
                    string.Format(culture, Resource.DuplicateHit2,
                    "DiskArrayName",
                    diskArrayName));
            }

            //　Storge Type
            ManagerType storageType = Utility.GetStorageTypeByDiskArry(diskArray);

            // NetApp and SmisService arrays cannot be addressed by volume number, so on them only
            // -name can select the volume.
            if (storageType == ManagerType.NetAppStorage
                || storageType == ManagerType.SmisService)
            {
                if (this.diskvolumeNum != -1)
                {
                    throw new ArgumentException(
                        string.Format(culture, Resource.NotSpecify, "-num"));
                }
            }

            // Names compare without regard to case by default but case-sensitively on NetApp and
            // SmisService arrays. For example, vol1 matches VOL1 only on other storage types.
            StringComparison stringCompare = StringComparison.CurrentCultureIgnoreCase;
            if (storageType == ManagerType.NetAppStorage
                || storageType == ManagerType.SmisService)
            {
                stringCompare = StringComparison.CurrentCulture;
            }

            ZenvoNor.Model.DiskVolume diskVolumeToDelete = null;
            foreach (ZenvoNor.Model.DiskVolume diskVolume in StorageUtility.EnumerateDiskVolumeByDiskArrayId(diskArray.Identifier))
            {
                // Only one selector is set, so the other test always passes. With -num 5, volume
                // number 5 matches whatever its name; with -name, only the name is compared. The
                // first match ends the scan.
                if (diskvolumeNum == -1 || diskvolumeNum == diskVolume.Number)
                {
                    if (string.IsNullOrEmpty(diskvolumeName) ||
                        diskvolumeName.Equals(diskVolume.Name, stringCompare))
                    {
                        diskVolumeToDelete = diskVolume;
                        break;
                    }
                }
            }

            // The error names the volume by the selector that was used: the name if one was given,
            // otherwise the number.
            if (diskVolumeToDelete == null)
            {
                throw new ArgumentException(
                    string.Format(culture, Resource.NotFound,
                    "DiskVolume" ,
                    string.IsNullOrEmpty(diskvolumeName) ?
                    diskvolumeNum.ToString() : diskvolumeName));
            }

            string DiskArrayInfo = string.Format(culture, "DiskArray Id: {0}, DiskArray Name : {1}",
                                diskArray.Identifier, string.IsNullOrEmpty(diskArray.Name) ? "" : diskArray.Name);
            string diskvolumeInfo = string.Format(culture, "DiskVolume Name : {0}, DiskVolumeNumber : {1}",
                string.IsNullOrEmpty(diskVolumeToDelete.Name) ? "" : diskVolumeToDelete.Name, diskVolumeToDelete.Number.ToString());
            //　Write debug log.
            Logger.DebugLogging(string.Format(culture, "{0}, {1}", DiskArrayInfo, diskvolumeInfo), "Delete DiskVolume");

            // The volume is deleted by the array identifier plus a one-element array holding the
            // matched volume's identifier, and the proxy's return string is the command result.
            string retVal = proxy.DeleteDiskVolume(diskArray.Identifier, new Guid[] { diskVolumeToDelete.Identifier });
            return retVal;
        }
    }
}
