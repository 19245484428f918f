/*
 * Implements the "update diskvolume" command. ParseParams checks the single positional disk array
 * name and the option table, and stores the requested changes in fields. Invoke reads those
 * fields, finds the disk array and then the target volume through StorageUtility, and sends the
 * changes through the server proxy. The changes go in this order: one profile update (name, type,
 * capacity, IOPS), then the managed status, then the shared flag, then the tag. Sentinel field
 * values tell Invoke that an option was absent: -1 for -num, 1 for -capacity, and null for the
 * nullable flags and the tag list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Allows you to change the attributes of a disk volume.
    /// </summary>
    [Command("update diskvolume", Help = "COMMANDUpdateDiskVolume", Description = "TargetUpdateDiskVolume")]
    [Command("updatediskvolume", Alias = "update diskvolume")]
    [CommandConstants(MinParamNumber = 4, Options = new string[] { 
        "-num",
        "-name",
        "-type",
        "-serialno",
        "-newname",
        "-tag",
        "-shared",
        "-unshared",
        "-managed",
        "-unmanaged",
        "-capacity",
        "-lmt",
        "-rsv",
        "-lmtrpt" })]
    class UpdateDiskVolume : CommandBase
    {
        // Positional disk array name from CommandParams[0]; it is passed to GetDiskArrayByName
        // together with serialNum.
        private String diskArrayName = "";
        // -1 means -num was not given; ParseParams rejects any negative number the user supplies,
        // so the sentinel cannot collide with a real value.
        private int diskvolumeNum = -1;
        private String diskvolumeName;
        private String diskvolumeNewName;
        private DiskType ldType;
        private String serialNum = "";
        private List<string> tagList;
        // Culture used for every message and debug string formatted in this command.
        private CultureInfo culture = CultureInfo.CurrentCulture;
        // null leaves the shared flag untouched; true or false comes from -shared or -unshared.
        private Boolean? isShared = null;
        // Each IOPS value has an update flag paired with it, so an explicit 0 can be told apart
        // from "not given".
        private Boolean isUpdateLmt = false;
        private int lmt;
        private Boolean isUpdateRsv = false;
        private int rsv;
        private Boolean isUpdateLmtRpt = false;
        private Boolean lmtRpt;
        // null leaves the managed status untouched; true comes from -managed and false from
        // -unmanaged.
        private Boolean? isManaged = null;
        // 1 means -capacity was not given; any accepted capacity is at least 1 * 1024 = 1024, so
        // Invoke tests "> 1" to detect the option.
        private int mbCapacity = 1;
        // Holds the first IOPS option found in check order (-lmt, -rsv, -lmtrpt); Invoke names it
        // in the error when the array cannot do IOPS.
        string specifiedIOPSOption = "";

        // Validates the options one group at a time and stops at the first error by setting
        // ParameterCheckErrorString and returning false. Fields set before a failure keep their
        // values, but the result is false anyway.
        protected override Boolean ParseParams(string[] args)
        {
            // Checks for the number of parameters.
            if (CommandParams.Length != 1)
            {
                // Exactly one positional parameter, the disk array name, is accepted.
                ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            // gets the name of the diskarry as a positional parameter.
            diskArrayName = CommandParams[0];
            // Even though one positional value exists, it may still be an empty string, which is
            // rejected here.
            if (String.IsNullOrEmpty(diskArrayName))
            {
                ParameterCheckErrorString = String.Format(culture, Resource.NotOmissible, "DiskArrayName");
                return false;
            }

            // Checks for mandatory options.
            if (OptionParamTable.Count <= 0 || (!OptionParamTable.ContainsKey("-num") && !OptionParamTable.ContainsKey("-name")))
            {
                // A volume must be selected either by number or by name.
                ParameterCheckErrorString = String.Format(culture, Resource.SpecifiedError, "-num", "-name");
                return false;
            }

            // Checks for not existence of options to be changed.
            if (!OptionParamTable.ContainsKey("-newname") &&
                !OptionParamTable.ContainsKey("-type") &&
                !OptionParamTable.ContainsKey("-tag") &&
                !OptionParamTable.ContainsKey("-shared") &&
                !OptionParamTable.ContainsKey("-unshared") &&
                !OptionParamTable.ContainsKey("-managed") &&
                !OptionParamTable.ContainsKey("-unmanaged") &&
                !OptionParamTable.ContainsKey("-capacity") &&
                !OptionParamTable.ContainsKey("-lmt") &&
                !OptionParamTable.ContainsKey("-rsv") &&
                !OptionParamTable.ContainsKey("-lmtrpt"))
            {
                // Reuses the parameter-count message when no option that changes something is
                // present; -num, -name and -serialno only select a volume and change nothing on
                // their own.
                ParameterCheckErrorString = String.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            // Checks the '-num' option.
            if (OptionParamTable.ContainsKey("-num"))
            {
                // both 'num' and 'name' are specified at the same time
                if (OptionParamTable.ContainsKey("-name"))
                {
                    // -num and -name exclude each other, so Invoke can filter on whichever one is
                    // set.
                    ParameterCheckErrorString = String.Format(culture, Resource.NotSpecifyWith, "-num", "-name");
                    return false;
                }

                // No parameters
                if (OptionParamTable["-num"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-num"][0]))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-num");
                    return false;
                }

                //Too many parameters
                if (OptionParamTable["-num"].Length > 1)
                {
                    // When extra values follow, the first extra value is the one reported as
                    // invalid.
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-num", OptionParamTable["-num"][1]);
                    return false;
                }

                // A check as a numerical value is incorrect
                if (!Int32.TryParse(OptionParamTable["-num"][0], out diskvolumeNum))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-num", OptionParamTable["-num"][0]);
                    return false;
                }

                // A check as a value is incorrect
                if (diskvolumeNum < 0)
                {
                    // Rejecting negatives keeps -1 free as the "not given" sentinel that Invoke
                    // tests.
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-num", diskvolumeNum);
                    return false;
                }
            }

            // Check the option 'name'
            if (OptionParamTable.ContainsKey("-name"))
            {
                // No parameters
                if (OptionParamTable["-name"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-name"][0]))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-name");
                    return false;
                }

                //Too many parameters
                if (OptionParamTable["-name"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-name", OptionParamTable["-name"][1]);
                    return false;
                }
                // Stored as given; Invoke decides whether name matching ignores case, based on the
                // array type.
                diskvolumeName = OptionParamTable["-name"][0];
            }

            // Check the option 'serialno'
            if (OptionParamTable.ContainsKey("-serialno"))
            {
                // No parameters
                if (OptionParamTable["-serialno"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-serialno"][0]))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-serialno");
                    return false;
                }

                // Too many parameters
                if (OptionParamTable["-serialno"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-serialno", OptionParamTable["-serialno"][1]);
                    return false;
                }
                // Passed with the array name to narrow the disk array lookup; when it is absent it
                // stays "".
                serialNum = OptionParamTable["-serialno"][0];
            }

            // Check the option 'newname'
            if (OptionParamTable.ContainsKey("-newname"))
            {
                // No parameters
                if (OptionParamTable["-newname"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-newname"][0]))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-newname");
                    return false;
                }

                //Too many parameters
                if (OptionParamTable["-newname"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-newname", OptionParamTable["-newname"][1]);
                    return false;
                }
                // Only non-empty names get here, so in Invoke a non-null diskvolumeNew Name means
                // -newname was given.
                diskvolumeNewName = OptionParamTable["-newname"][0];
            }

            // Check the option '-type'
            if (OptionParamTable.ContainsKey("-type"))
            {
                // No parameter
                if (OptionParamTable["-type"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-type"][0]))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-type");
                    return false;
                }

                // There is the parameter other than except
                if (OptionParamTable["-type"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-type", OptionParamTable["-type"][1]);
                    return false;
                }

                // The match ignores case through ToUpper, so "wg" and "WG" both map to
                // DiskType.WG; any other text is rejected.
                switch (OptionParamTable["-type"][0].ToUpper())
                {
                    case "WN":
                        ldType = DiskType.WN;
                        break;
                    case "WG":
                        ldType = DiskType.WG;
                        break;
                    case "LX":
                        ldType = DiskType.LX;
                        break;
                    default:
                        ParameterCheckErrorString = String.Format(culture, Resource.IllegalValueError, "-type", OptionParamTable["-type"][0]);
                        return false;
                }
            }

            // Check the option '-tag'
            if (OptionParamTable.ContainsKey("-tag"))
            {
                // No parameters
                if (OptionParamTable["-tag"].Length <= 0)
                {
                    // Unlike the other options, -tag accepts several values, which together form
                    // one tag string.
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-tag");
                    return false;
                }

                // Example: the values "rack" and "A1" join into "rack A1", which is seven
                // characters; this joined form is what gets checked and later stored.
                string tag = String.Join(" ", OptionParamTable["-tag"]);

                if (ZenvoNor.Tools.Util.Utility.CheckControlChar(tag))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.IllegalValueError, "-tag", tag);
                    return false;
                }

                // The 1200-character limit applies to the joined string, separating spaces
                // included.
                if (tag.Length > 1200)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-tag", tag);
                    return false;
                }
                // Keeps the separate values; Invoke joins them again with single spaces, which
                // gives the same string checked above.
                tagList = new List<string>(OptionParamTable["-tag"]);
            }

            // Check '-shared', '-unshared' option
            if (OptionParamTable.ContainsKey("-shared") || OptionParamTable.ContainsKey("-unshared"))
            {
                //Existence of '-shared' and '-unshared'
                if (OptionParamTable.ContainsKey("-shared") && OptionParamTable.ContainsKey("-unshared"))
                {
                    // Only one direction of the shared flag can be requested.
                    ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-shared", "-unshared");
                    return false;
                }

                // There is the parameter other than except.
                if (OptionParamTable.ContainsKey("-shared") && OptionParamTable["-shared"].Length > 0)
                {
                    // -shared and -unshared are switches, so any value after them is reported as
                    // invalid.
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-shared", OptionParamTable["-shared"][0]);
                    return false;
                }

                if (OptionParamTable.ContainsKey("-unshared") && OptionParamTable["-unshared"].Length > 0)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-unshared", OptionParamTable["-unshared"][0]);
                    return false;
                }

                if (OptionParamTable.ContainsKey("-shared"))
                {
                    // Exactly one of -shared and -unshared is present here, so the other branch
                    // means -unshared.
                    isShared = true;
                }
                else
                {
                    isShared = false;
                }
            }

            // Check '-managed', '-unmanaged' option
            if (OptionParamTable.ContainsKey("-managed") || OptionParamTable.ContainsKey("-unmanaged"))
            {
                //Existence of '-managed' and '-unmanaged'
                if (OptionParamTable.ContainsKey("-managed") && OptionParamTable.ContainsKey("-unmanaged"))
                {
                    // Only one direction of the managed status can be requested.
                    ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-managed", "-unmanaged");
                    return false;
                }

                // There is the parameter other than except.
                if (OptionParamTable.ContainsKey("-managed") && OptionParamTable["-managed"].Length > 0)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-managed", OptionParamTable["-managed"][0]);
                    return false;
                }

                if (OptionParamTable.ContainsKey("-unmanaged") && OptionParamTable["-unmanaged"].Length > 0)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-unmanaged", OptionParamTable["-unmanaged"][0]);
                    return false;
                }

                // Exactly one of -managed and -unmanaged is present here.
                if (OptionParamTable.ContainsKey("-managed"))
                {
                    isManaged = true;
                }
                else
                {
                    isManaged = false;
                }
            }

            // Checks '-unmanaged', '-shared' combination
            if (OptionParamTable.ContainsKey("-unmanaged") && OptionParamTable.ContainsKey("-shared"))
            {
                // An unmanaged volume cannot also have its shared flag set in the same command.
                ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-unmanaged", "-shared");
                return false;
            }

            // Checks '-unmanaged', '-unshared' combination
            if (OptionParamTable.ContainsKey("-unmanaged") && OptionParamTable.ContainsKey("-unshared"))
            {
                // Neither shared direction can be combined with -unmanaged.
                ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-unmanaged", "-unshared");
                return false;
            }

            // Check the option '-capacity'
            if (OptionParamTable.ContainsKey("-capacity"))
            {
                // No parameter
                if (OptionParamTable["-capacity"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-capacity"][0]))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-capacity");
                    return false;
                }

                // There is the parameter other than except
                if (OptionParamTable["-capacity"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-capacity", OptionParamTable["-capacity"][1]);
                    return false;
                }

                // The user gives capacity in whole gigabytes, and it is converted below.
                int gbCapacity = 0;
                // There is the parameter other than except
                if (!Int32.TryParse(OptionParamTable["-capacity"][0], out gbCapacity))
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-capacity", OptionParamTable["-capacity"][0]);
                    return false;
                }

                // There is the parameter other than except
                if (gbCapacity < 1)
                {
                    // Zero and negative capacities are rejected, which keeps mbCapacity above the
                    // sentinel 1 whenever the option is given.
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-capacity", gbCapacity);
                    return false;
                }

                try
                {
                    // The checked block turns overflow into an error instead of wrapping. Example:
                    // 10 gives 10240, while 2097152 * 1024 = 2147483648, which is beyond
                    // Int32.MaxValue and is caught below.
                    mbCapacity = checked(gbCapacity * 1024);
                }
                catch (OverflowException)
                {
                    // There is the parameter other than except
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-capacity", gbCapacity);
                    return false;
                }
            }

            // Checks the parameter of '-lmt' option.
            if (OptionParamTable.ContainsKey("-lmt"))
            {
                // Checks for 'IOPS' options have been specified
                if (specifiedIOPSOption == "")
                {
                    // Records -lmt as the option to name if IOPS turns out to be unsupported; it
                    // is checked first, so it wins whenever present.
                    specifiedIOPSOption = "-lmt";
                }

                // Too many parameters
                if (OptionParamTable["-lmt"].Length > 1)
                {
                    // The count is checked before the value, so an empty -lmt is still allowed.
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-lmt", OptionParamTable["-lmt"][1]);
                    return false;
                }
                // Set before parsing, so -lmt with no value still counts as an update and sets the
                // limit to 0.
                isUpdateLmt = true;

                // when the value not specified
                if (OptionParamTable["-lmt"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-lmt"][0]))
                {
                    // set to initial value
                    lmt = 0;
                }
                else if (!Int32.TryParse(OptionParamTable["-lmt"][0], out lmt)) // A check as a numerical value is incorrect
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-lmt", OptionParamTable["-lmt"][0]);
                    return false;
                }
            }

            // Checks the parameter of '-rsv' option.
            if (OptionParamTable.ContainsKey("-rsv"))
            {
                // Checks for 'IOPS' options have been specified
                if (specifiedIOPSOption == "")
                {
                    // -rsv is recorded only when -lmt was not given.
                    specifiedIOPSOption = "-rsv";
                }

                // Too many parameters
                if (OptionParamTable["-rsv"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-rsv", OptionParamTable["-rsv"][1]);
                    return false;
                }
                // Like -lmt, an empty -rsv requests a reservation of 0 rather than no change.
                isUpdateRsv = true;

                // when the value not specified
                if (OptionParamTable["-rsv"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-rsv"][0]))
                {
                    // set to initial value
                    rsv = 0;
                }
                else if (!Int32.TryParse(OptionParamTable["-rsv"][0], out rsv)) // A check as a numerical value is incorrect
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-rsv", OptionParamTable["-rsv"][0]);
                    return false;
                }
            }

            // Checks the parameter of '-lmtrpt' option.
            if (OptionParamTable.ContainsKey("-lmtrpt"))
            {
                // Checks for 'IOPS' options have been specified
                if (specifiedIOPSOption == "")
                {
                    // -lmtrpt is recorded only when neither -lmt nor -rsv was given.
                    specifiedIOPSOption = "-lmtrpt";
                }

                // No parameter
                if (OptionParamTable["-lmtrpt"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-lmtrpt"][0]))
                {
                    // Unlike -lmt and -rsv, -lmtrpt needs an explicit on or off value.
                    ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-lmtrpt");
                    return false;
                }

                //Too many parameters
                if (OptionParamTable["-lmtrpt"].Length > 1)
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-lmtrpt", OptionParamTable["-lmtrpt"][1]);
                    return false;
                }
                isUpdateLmtRpt = true;

                // The comparison ignores case, so "ON", "On" and "on" all enable limit reporting.
                if (OptionParamTable["-lmtrpt"][0].ToLower().Equals("on"))
                {
                    lmtRpt = true;
                }
                else if (OptionParamTable["-lmtrpt"][0].ToLower().Equals("off"))
                {
                    lmtRpt = false;
                }
                else
                {
                    ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-lmtrpt", OptionParamTable["-lmtrpt"][0]);
                    return false;
                }
            }

            // Every option that was present has now been checked and stored for Invoke.
            return true;
        }

        // Finds the array and volume, checks the array-specific option rules, and then applies
        // each requested change in turn. Failures are thrown as ArgumentException, and the method
        // returns null on success.
        protected override String Invoke()
        {
            // One proxy instance is used for the update, managed status, shared flag and tag calls
            // below.
            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // GetDiskArrayByName fills this with the number of arrays that matched, so ambiguity
            // can be detected after the call.
            int unit = 0;
            DiskArray disk;

            // Gets the DiskArray
            disk = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref unit);

            // Error if you can not get the DiskArray
            if (disk == null)
            {
                // No array matched the given name (and serial number, if one was supplied).
                throw new ArgumentException(string.Format(culture, Resource.NotFound, "DiskArrayName", diskArrayName));
            }

            // If it's hit more than two
            if (unit > 1)
            {
                // More than one array matched; the user must add -serialno to pick one.
                throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, "DiskArrayName", diskArrayName));
            }

            // The manager type decides which options are allowed and how volume names are
            // compared.
            ManagerType mngType = Utility.GetStorageTypeByDiskArry(disk);

            // If the model of DISKARRAY is the one that can not specify the DISKVOLUME_NUM.
            if (mngType == ManagerType.NetAppStorage || mngType == ManagerType.SmisService)
            {
                // For these array types a volume can only be selected by -name, so a -num value is
                // refused.
                if (diskvolumeNum != -1)
                {
                    // The message names -num as an option that cannot be used for this array type.
                    throw new ArgumentException(string.Format(culture, Resource.NotSpecify, "-num"));
                }
            }

            // Comparison for strings (ignore case)
            StringComparison strCompType = StringComparison.CurrentCultureIgnoreCase;

            // If the model of DISKARRAY is the one that can not specify DISKVOLUME_NUM
            if (mngType == ManagerType.NetAppStorage || mngType == ManagerType.SmisService)
            {
                // Case-sensitive comparison
                strCompType = StringComparison.CurrentCulture;
            }

            // '-capacity' can be specified for SMI-S storage only
            if (mngType != ManagerType.SmisService)
            {
                // Any value above the sentinel means -capacity was given, and only SMI-S arrays
                // accept it.
                if (mbCapacity > 1)
                {
                    throw new ArgumentException(string.Format(culture, Resource.NotSpecify, "-capacity"));
                }
            }

            // DISKVOLUME of acquisition
            DiskVolume volume = null;

            // DiskVolume acquisition
            foreach (DiskVolume t in StorageUtility.EnumerateDiskVolumeByDiskArrayId(disk.Identifier))
            {
                // Only one of -num and -name is ever set, so each volume is tested by exactly one
                // of these two filters.
                if (diskvolumeNum != -1 && diskvolumeNum != t.Number)
                {
                    continue;
                }
                // The case rule for this comparison was chosen above from the manager type.
                if (!String.IsNullOrEmpty(diskvolumeName) && !diskvolumeName.Equals(t.Name, strCompType))
                {
                    continue;
                }

                // The first volume that passes the filter is used and the enumeration stops.
                volume = t;

                // break if you hit the disk volume
                break;
            }

            // If you can not get the disk volume 
            if (volume == null)
            {
                // The message shows the name when one was given; otherwise it shows the number.
                throw new ArgumentException(string.Format(culture, Resource.NotFound, "DiskVolume",
                String.IsNullOrEmpty(diskvolumeName) ? diskvolumeNum.ToString() : diskvolumeName));
            }

            ManufacturerId tManufactureId = ManufacturerId.Unknown;
            // Any manufacturer string that does not parse to the enum is treated as Unknown.
            if (!Enum.TryParse<ManufacturerId>(disk.Manufacturer, out tManufactureId))
            {
                tManufactureId = ManufacturerId.Unknown;
            }

            // Checks if the IOPS have been enabled in the storage
            if (isUpdateLmt || isUpdateRsv || isUpdateLmtRpt)
            {
                // IOPS options need both the IOPS capability bit on the array and the CALTETIX
                // manufacturer; if either is missing, the error names the first IOPS option given.
                if ((disk.UsesCapability & StorageCapability.IOPS) != StorageCapability.IOPS || tManufactureId != ManufacturerId.CALTETIX)
                {
                    throw new ArgumentException(String.Format(culture, Resource.NotSpecify2, disk.Name, specifiedIOPSOption));
                }
            }

            // Stays null if no profile update is sent.
            string returnStr = null;

            // DISKVOLUME, which was acquired if there is a need to change the information of DISKVOLUME
            if (!string.IsNullOrEmpty(diskvolumeNewName)
                || ldType != default(DiskType)
                || mbCapacity > 1
                || isUpdateLmt || isUpdateRsv
                || isUpdateLmtRpt
                )
            {
                // A single profile carries every attribute, so fields that are not changing are
                // copied from the current volume.
                StorageProfile profile = new StorageProfile();
                // Clears the parameters so that only the entries added below are sent.
                profile.ExtendedParameters.Clear();
                // The current name and size are sent with the profile, next to the new values.
                profile.ExtendedParameters.Add("OldVolumeName", volume.Name);
                profile.ExtendedParameters.Add("OldVolumeSize", volume.Size.ToString());
                
                // A non-null new name always came from -newname, because ParseParams rejects an
                // empty one.
                if (diskvolumeNewName != null)
                {
                    profile.Name = diskvolumeNewName;
                }
                else
                {
                    profile.Name = volume.Name;
                }

                // Setting of the size
                if (mbCapacity > 1)
                {
                    // Replaces the current size only when -capacity was given, with the gigabyte
                    // value multiplied by 1024.
                    profile.Size = mbCapacity;
                }
                else
                {
                    profile.Size = volume.Size;
                }

                // Setting of the number
                profile.Number = volume.Number;

                // Setting of the LD type
                profile.DiskType = ldType;

                // Setting of the management GUID DISKARRY
                profile.TargetGuid = disk.Identifier;

                // Specifying IOPS
                if (isUpdateLmt || isUpdateRsv || isUpdateLmtRpt)
                {
                    // The current limit and reservation are loaded first, so updating only one of
                    // them keeps the other as it is on the volume.
                    profile.ExtendedParameters.Add("IOPS", "UPDATE");
                    // Converted to int to match the profile field; the user values below overwrite
                    // it when given.
                    profile.Limit = Convert.ToInt32(volume.Limit);
                    profile.Reservation = Convert.ToInt32(volume.Reservation);
                    if (isUpdateLmt)
                    {
                        profile.Limit = lmt;
                    }
                    if (isUpdateRsv)
                    {
                        profile.Reservation = rsv;
                    }
                    if (isUpdateLmtRpt)
                    {
                        // The on or off choice is sent as the text of the bool.
                        profile.ExtendedParameters.Add("LimitReport", lmtRpt.ToString());
                    }
                }

                // Log output(DEBUG)
                string targetStr = String.Format(culture, "DiskArray Id: {0}, DiskArray Name : {1}", disk.Identifier, disk.Name);
                // These pieces are joined into one debug line showing the values that are sent.
                string nameStr = String.Format(culture, "DiskVolume Name : {0}", string.IsNullOrEmpty(profile.Name) ? "" : profile.Name);
                // A number of -1 is shown as empty.
                string numberStr = String.Format(culture, "DiskVolume Number : {0}", profile.Number != -1 ? profile.Number.ToString() : "");
                string typeStr = String.Format(culture, "DiskVolume Type : {0}", profile.DiskType.ToString());
                string sizeStr = String.Format(culture, "DiskVolume Size : {0}", profile.Size);
                // Each IOPS entry shows whether it is being updated, followed by its value.
                string lmtStr = String.Format(culture, "Limit : [{0}/{1}]", isUpdateLmt, lmt);
                string rsvStr = String.Format(culture, "Reservation : [{0}/{1}]", isUpdateRsv, rsv);
                string lmtRptStr = String.Format(culture, "LimitReport : [{0}/{1}]", isUpdateLmtRpt, lmtRpt);
                string StrDebug = String.Format(culture, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", 
                    targetStr, nameStr, numberStr, typeStr, sizeStr, lmtStr, rsvStr, lmtRptStr);
                Logger.DebugLogging(StrDebug, "Update DiskVolume");

                // The proxy returns a job string, which may be null.
                returnStr = proxy.UpdateDiskVolume(profile);
                if (returnStr != null)
                {
                    // The job is passed to WaitJob before the managed, shared and tag changes
                    // below are made.
                    WaitJob(returnStr);
                }
            }

            // Change of the DISKVOLUME_MANAGED_STATUS
            if (isManaged.HasValue)
            {
                // A call is made only when the status would actually change: to Managed from any
                // other status, or away from Managed.
                if (isManaged.Value && volume.ManagedStatus != ManagedStatus.Managed
                    || !isManaged.Value && volume.ManagedStatus == ManagedStatus.Managed)
                {
                    if (isManaged.Value)
                    {
                        proxy.ChangeDiskVolumeManagedStatus(ManagedStatus.Managed, new Guid[] { volume.Identifier });
                    }
                    else
                    {
                        // Unmanaging sets the status to Discovered.
                        proxy.ChangeDiskVolumeManagedStatus(ManagedStatus.Discovered, new Guid[] { volume.Identifier });
                    }
                }
            }

            // DISKVOLUME_SHARED_FLAG
            if (isShared.HasValue)
            {
                // Skips the call when the volume already has the requested shared flag.
                if (isShared.Value != volume.SharedFlag)
                {
                    proxy.ChangeDiskVolumeSharedFlag(isShared.Value, new Guid[] { volume.Identifier });
                }
            }

            // Management TAG setting
            if (tagList != null && tagList.Count > 0)
            {
                // Rebuilds the same space-joined tag string that passed the control character and
                // length checks.
                string tag = string.Join(" ", tagList.ToArray());

                // Log output(DEBUG)
                string targetStr = String.Format(culture, "DiskArray Id: {0}, DiskArray Name : {1}", disk.Identifier, disk.Name);
                string nameStr = String.Format(culture, "DiskVolume Name : {0}", volume.Name);
                string numberStr = String.Format(culture, "DiskVolume Number : {0}", volume.Number.ToString());
                string tagStr = String.Format(culture, "DiskVolume Tag : {0}", tag);
                string StrDebug = String.Format(culture, "{0}, {1}, {2}, {3}", targetStr, nameStr, numberStr, tagStr);
                Logger.DebugLogging(StrDebug, "Update DiskVolume");

                // The whole joined string is stored as the volume's tag.
                proxy.SetTagByDiskVolumeId(volume.Identifier, tag);
            }

            // Success produces no output string; errors were thrown earlier as exceptions.
            return null;
        }
    }
}
