/*
 * Implements a command that checks the command-line input for a new disk volume and then asks the
 * server proxy to create it. ParseParams validates the positional parameters and options and
 * stores the results in private fields, and Invoke reads only those fields. Two positional
 * parameters place the volume on a named disk array and pool. One or none select tag mode, and
 * with none no disk array is looked up at all. Options that were not given are marked by
 * sentinels: -1 for the volume number and snapshot reserve, null for the thin and shared choices,
 * and an empty string for the array name and tag list. Invoke builds a StorageProfile from the
 * fields, writes one debug log line and returns the string the proxy's CreateDiskVolume gives
 * back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Creates a disk volume.
    /// </summary>
    [CommandConstants(
        MinParamNumber = 2,
        Options = new string[] { "-num", "-name", "-capacity", "-type", 
            "-serialno", "-snapshot", "-thin", "-thick", "-shared", "-unshared",
            "-pooltag", "-iops" })]
    [Command("create diskvolume",
        Help = "COMMANDCreateDiskVolume",
        Description = "TargetCreateDiskVolume")]
    [Command("creatediskvolume", Alias = "create diskvolume")]
    class CreateDiskVolume : CommandBase
    {
        /// <summary>
        /// DiskArray Name.
        /// </summary>
        private string diskArrayName = "";
        /// <summary>
        /// DiskVolume Name.
        /// </summary>
        private string diskvolumeName;
        /// <summary>
        /// PoolId.
        /// </summary>
        private string poolId = "";
        /// <summary>
        /// Capacity.
        /// </summary>
        private int mbCapacity = 1;
        /// <summary>
        /// Drive No.
        /// </summary>
        private int diskvolumeNum = -1;
        /// <summary>
        /// LD Attribute.
        /// </summary>
        private DiskType ldType;
        /// <summary>
        /// Create by pool tag.
        /// </summary>
        private bool createByTag;
        /// <summary>
        /// IOPS specified.
        /// </summary>
        private bool isSetIOPS;
        /// <summary>
        /// IOPS details specified.
        /// </summary>
        private bool isIOPSSpecDetail;
        /// <summary>
        /// IOPS limit.
        /// </summary>
        private int limit;
        /// <summary>
        /// IOPS reservation.
        /// </summary>
        private int reservation;
        /// <summary>
        /// IOPS limit report.
        /// </summary>
        private bool limitReport;
        /// <summary>
        /// Serial Number.
        /// </summary>
        private string serialNum = "";
        /// <summary>
        /// Culture info.
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        ///<see cref="ZenvoNor.Tools.CommandBase"/>
        protected override bool ParseParams(string[] args)
        {
            // Parameter:[DiskArrayName]
            if (CommandParams.Length > 2)
            {
                // More than two positional parameters are rejected. Zero, one and two parameters
                // each select a different creation mode below.
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.ParameterNumberError);
                return false;
            }
            //specify "-pooltag"
            if (CommandParams.Length == 0) 
            { 
                // With no positional parameter the volume is created by pool tag with no disk
                // array, so a serial number has no array to go with and is refused.
                createByTag = true;
                if (OptionParamTable.ContainsKey("-serialno"))
                {
                    ParameterCheckErrorString = string.Format(
                       culture, Resource.NotSpecify, "-serialno");
                    return false;
                }
            } 
            else { createByTag = CommandParams.Length == 1;
            
                // The first positional parameter is always the disk array name. With exactly one
                // parameter, tag mode still applies but the volume is tied to this array.
                diskArrayName = CommandParams[0];
                if (string.IsNullOrEmpty(diskArrayName))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.NotOmissible,
                        "DiskArrayName");
                    return false;
                }

                // -serialno is read only when an array name is given, and Invoke passes it
                // together with the name to the array lookup.
                if (OptionParamTable.ContainsKey("-serialno"))
                {
                    // Every single-value option is checked the same way. Present with no value or
                    // an empty first value is an OptionError, and a second value is reported as
                    // invalid. Only then is the first value taken.
                    if (OptionParamTable["-serialno"].Length == 0 ||
                        string.IsNullOrEmpty(OptionParamTable["-serialno"][0]))
                    {
                        ParameterCheckErrorString = string.Format(
                            culture,
                            Resource.OptionError,
                            "-serialno");
                        return false;
                    }

                    if (OptionParamTable["-serialno"].Length > 1)
                    {
                        ParameterCheckErrorString = string.Format(
                            culture,
                            Resource.InvalidValueError,
                            "-serialno",
                            OptionParamTable["-serialno"][1]);
                        return false;
                    }

                    serialNum = OptionParamTable["-serialno"][0];
                }

                // Parameter:[PoolId]
                if (CommandParams.Length == 2)
                {
                    // Two positional parameters name an explicit pool, which rules out -pooltag,
                    // and createByTag stays false on this path.
                    poolId = CommandParams[1];
                    if (string.IsNullOrEmpty(poolId))
                    {
                        ParameterCheckErrorString = string.Format(
                            culture,
                            Resource.NotOmissible,
                            "PoolId");
                        return false;
                    }
                    //specify "-pooltag"
                    if (OptionParamTable.ContainsKey("-pooltag"))
                    {
                        ParameterCheckErrorString = string.Format(
                            culture,
                            Resource.NotSpecify, "-pooltag");
                        return false;
                    }
                }
            }

            // Tag mode, meaning zero or one positional parameter, requires -pooltag with at least
            // one usable value.
            if (createByTag)
            {
                if (!OptionParamTable.ContainsKey("-pooltag"))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.NotOmissible, "-pooltag");
                    return false;
                }

                // Empty values and repeats are dropped while first-seen order is kept. For
                // example, -pooltag gold fast gold becomes the list gold, fast.
                List<string> tList = new List<string>();
                foreach (string str in this.OptionParamTable["-pooltag"])
                {
                    if (!string.IsNullOrEmpty(str) && !tList.Contains(str))
                    {
                        tList.Add(str);
                    }
                }
                // If every value was empty, the option counts as given without a value.
                if (tList.Count == 0)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError, "-pooltag");
                    return false;
                }
                // Tags are joined with single spaces, giving "gold fast" in the example above.
                // Invoke sends this string as the StoragePoolTag extended parameter.
                tagString = string.Join(" ", tList);
            }

            // Option:[-capacity]
            if (this.OptionParamTable == null || this.OptionParamTable.Count <= 0 ||
                !this.OptionParamTable.ContainsKey("-capacity"))
            {
                // -capacity is mandatory in every mode.
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.NotOmissible,
                    "-capacity");
                return false;
            }

            if (OptionParamTable["-capacity"].Length == 0 ||
                string.IsNullOrEmpty(OptionParamTable["-capacity"][0]))
            {
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.OptionError,
                    "-capacity");
                return false;
            }

            if (OptionParamTable["-capacity"].Length > 1)
            {
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.InvalidValueError,
                    "-capacity",
                    OptionParamTable["-capacity"][1]);
                return false;
            }
            int intCap = 0;
            // The value must parse as an Int32 and be at least 1 before it is multiplied by 1024.
            if (!int.TryParse(OptionParamTable["-capacity"][0], out intCap))
            {
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.InvalidValueError,
                    "-capacity",
                    OptionParamTable["-capacity"][0]);
                return false;
            }
            if (intCap < 1)
            {
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.InvalidValueError,
                    "-capacity",
                    intCap);
                return false;
            }

            // converts the given GB value to MB.
            Int32 convertedValue;
            try
            {
                checked
                {
                    // checked makes the multiplication throw instead of wrapping around. 2097151
                    // gives 2147482624, the largest result that fits, while 2097152 would exceed
                    // Int32.MaxValue and is reported as an invalid value.
                    convertedValue = intCap * 1024;
                }
            }
            catch (OverflowException)
            {
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.InvalidValueError,
                    "-capacity",
                    intCap);
                return false;
            }

            // For example, -capacity 10 stores 10240, which Invoke later sends as profile.Size.
            this.mbCapacity = convertedValue;

            if (this.OptionParamTable.ContainsKey("-num"))
            {
                // A volume number needs a named array, so -num is refused when no positional
                // parameter was given.
                if (diskArrayName == "")
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.NotSpecify,
                        "-num");
                    return false;
                }

                if (OptionParamTable["-num"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-num"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError,
                        "-num");
                    return false;
                }

                if (OptionParamTable["-num"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        "-num",
                        OptionParamTable["-num"][1]);
                    return false;
                }

                // TryParse writes straight into diskvolumeNum and replaces the -1 that means no
                // number was given.
                if (!int.TryParse(this.OptionParamTable["-num"][0], out diskvolumeNum))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        "-num",
                        OptionParamTable["-num"][0]);
                    return false;
                }

                // Rejecting negative numbers keeps -1 meaning "not given", which Invoke's
                // storage-type check and the log line rely on.
                if (this.diskvolumeNum < 0 || this.diskvolumeNum > int.MaxValue)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        "-num",
                        diskvolumeNum);
                    return false;
                }
            }

            // Option:[-name]
            if (this.OptionParamTable.ContainsKey("-name"))
            {
                if (OptionParamTable["-name"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-name"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError,
                        "-name");
                    return false;
                }

                if (OptionParamTable["-name"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        "-name",
                        OptionParamTable["-name"][1]);
                    return false;
                }

                diskvolumeName = OptionParamTable["-name"][0];
            }
            else if (diskArrayName == "")
            {
                // Without an array name, -name is mandatory. With an array it may be omitted,
                // although Invoke still demands it for NetApp storage.
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.NotOmissible,
                    "-name");
                return false;
            }

            // Option:[-type]
            if (this.OptionParamTable.ContainsKey("-type"))
            {
                // Like -num, the -type and -snapshot options need a named array and are refused
                // when no positional parameter was given.
                if (diskArrayName == "")
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.NotSpecify,
                        "-type");
                    return false;
                }

                if (OptionParamTable["-type"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-type"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError,
                        "-type");
                    return false;
                }

                if (OptionParamTable["-type"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        "-type",
                        OptionParamTable["-type"][1]);
                    return false;
                }

                // The type is matched in any letter case against WN, WG and LX, and any other text
                // is an IllegalValueError. If -type is absent, ldType keeps the enum's default
                // value.
                if (this.OptionParamTable["-type"][0].ToUpper() == "WN")
                {
                    this.ldType = DiskType.WN;
                }
                else if (this.OptionParamTable["-type"][0].ToUpper() == "WG")
                {
                    this.ldType = DiskType.WG;
                }
                else if (this.OptionParamTable["-type"][0].ToUpper() == "LX")
                {
                    this.ldType = DiskType.LX;
                }
                else
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.IllegalValueError,
                        "-type",
                        OptionParamTable["-type"][0]);
                    return false;
                }
            }

            if (this.OptionParamTable.ContainsKey("-snapshot"))
            {
                if (diskArrayName == "")
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.NotSpecify,
                        "-snapshot");
                    return false;
                }

                if (OptionParamTable["-snapshot"].Length == 0 ||
                    string.IsNullOrEmpty(OptionParamTable["-snapshot"][0]))
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError,
                        "-snapshot");
                    return false;
                }

                if (OptionParamTable["-snapshot"].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        "-snapshot",
                        OptionParamTable["-snapshot"][1]);
                    return false;
                }

                // The snapshot reserve must be an integer from 0 to 100 inclusive. The field's -1
                // default means not given and keeps SnapshotReserved out of the profile.
                bool b = int.TryParse(this.OptionParamTable["-snapshot"][0], out snapshot);
                if (!b)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.IllegalValueError,
                        "-snapshot",
                        OptionParamTable["-snapshot"][0]);
                    return false;
                }

                if (snapshot < 0 || snapshot > 100)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.IllegalValueError,
                        "-snapshot",
                        OptionParamTable["-snapshot"][0]);
                    return false;
                }
            }

            // -thin and -thick are value-less flags. They are refused in tag mode, with or without
            // an array, and they are mutually exclusive.
            if (OptionParamTable.ContainsKey("-thin") || OptionParamTable.ContainsKey("-thick"))
            {
                if (createByTag)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.NotSpecify, "-thin/-thick");
                    return false;
                }
                else if (OptionParamTable.ContainsKey("-thin") && OptionParamTable.ContainsKey("-thick"))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.CombinationError, "-thin", "-thick");
                    return false;
                }
                else if (OptionParamTable.ContainsKey("-thin") && OptionParamTable["-thin"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-thin", OptionParamTable["-thin"][0]);
                    return false;
                }
                else if (OptionParamTable.ContainsKey("-thick") && OptionParamTable["-thick"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-thick", OptionParamTable["-thick"][0]);
                    return false;
                }
                else
                {
                    // isThin stays null unless exactly one flag is given. Invoke then ORs Thin or
                    // Thick into the disk type.
                    if (OptionParamTable.ContainsKey("-thin")) { isThin = true; }
                    else { isThin = false; }
                }
            }

            // -shared and -unshared follow the same flag rules but are also allowed in tag mode.
            // isShared stays null when neither is given.
            if (OptionParamTable.ContainsKey("-shared") || OptionParamTable.ContainsKey("-unshared"))
            {
                if (OptionParamTable.ContainsKey("-shared") && OptionParamTable.ContainsKey("-unshared"))
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.CombinationError, "-shared", "-unshared");
                    return false;
                }
                else if (OptionParamTable.ContainsKey("-shared") && OptionParamTable["-shared"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-shared", OptionParamTable["-shared"][0]);
                    return false;
                }
                else if (OptionParamTable.ContainsKey("-unshared") && OptionParamTable["-unshared"].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(
                        culture, Resource.InvalidValueError, "-unshared", OptionParamTable["-unshared"][0]);
                    return false;
                }
                else
                {
                    if (OptionParamTable.ContainsKey("-shared")) { isShared = true; }
                    else { isShared = false; }
                }
            }
            //IOPS
            if (this.OptionParamTable.ContainsKey("-iops"))
            {
                // -iops takes either no value or exactly three: limit, reservation and report
                // switch.
                if (this.OptionParamTable["-iops"].Length == 0)
                {
                    // A bare -iops asks for IOPS without limit or reservation details, and it is
                    // accepted even in tag mode.
                    this.isIOPSSpecDetail = false;
                }
                else if (this.OptionParamTable["-iops"].Length == 3)
                {
                    // The three-value form is refused in tag mode.
                    if (createByTag)
                    {
                        ParameterCheckErrorString = string.Format(
                        culture, Resource.NotSpecify, "-iops");
                        return false;
                    }
                    this.isIOPSSpecDetail = true;
                    // The text none stands for 0 for both limit and reservation, and Invoke sends
                    // 0 as disabled. For example, -iops none 500 on gives limit 0, reservation 500
                    // and report on.
                    if (this.OptionParamTable["-iops"][0].ToLower().Equals("none"))
                    {
                        limit = 0;
                    }
                    else if (!int.TryParse(this.OptionParamTable["-iops"][0], out limit))
                    {
                        ParameterCheckErrorString = string.Format(
                            culture, Resource.InvalidValueError, "-iops", OptionParamTable["-iops"][0]);
                        return false;
                    }

                    if (this.OptionParamTable["-iops"][1].ToLower().Equals("none"))
                    {
                        reservation = 0;
                    }
                    else if (!int.TryParse(this.OptionParamTable["-iops"][1], out reservation))
                    {
                        ParameterCheckErrorString = string.Format(
                            culture, Resource.InvalidValueError, "-iops", OptionParamTable["-iops"][1]);
                        return false;
                    }

                    // The third value must be on or off, in any letter case.
                    if (this.OptionParamTable["-iops"][2].ToLower().Equals("on"))
                    {
                        limitReport = true;
                    }
                    else if (this.OptionParamTable["-iops"][2].ToLower().Equals("off"))
                    {
                        limitReport = false;
                    }
                    else
                    {
                        ParameterCheckErrorString = string.Format(
                            culture, Resource.InvalidValueError, "-iops", OptionParamTable["-iops"][2]);
                        return false;
                    }
                }
                else if (this.OptionParamTable["-iops"].Length < 3)
                {
                    // One or two values are an OptionError. Four or more are reported by naming
                    // the fourth value.
                    ParameterCheckErrorString = string.Format(
                           culture, Resource.OptionError, "-iops");
                    return false;
                }
                else
                {
                    ParameterCheckErrorString = string.Format(
                           culture, Resource.InvalidValueError, "-iops", OptionParamTable["-iops"][3]);
                    return false;
                }
                // This is reached only by the zero-value and three-value forms, because every
                // other branch returns.
                this.isSetIOPS = true;
            }
            //IOPS-end

            return true;
        }

        ///<see cref="ZenvoNor.Tools.CommandBase"/>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // DiskArray
            ZenvoNor.Model.DiskArray diskArray = null;
            // The array is looked up only when a name was given. With no positional parameter,
            // diskArray stays null and the profile gets no TargetGuid.
            if (diskArrayName != "")
            {
                //GetDiskArrayByName                
                int hitCnt = 0;
                // hitCnt receives the number of matching arrays. A null result means not found,
                // and more than one hit is refused.
                diskArray = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref hitCnt);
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
                
                // Only arrays in the Managed state can receive a new volume.
                if (diskArray.ManagedStatus != ManagedStatus.Managed)
                {
                    throw new ArgumentException(
                        string.Format(culture, Resource.NotManaged, "DiskArray", diskArrayName));
                }
                //　Storge Type
                ManagerType storageType = Utility.GetStorageTypeByDiskArry(diskArray);

                // These storage-type rules need the array, so they are applied here rather than in
                // ParseParams. NetApp arrays require -name and SmisService arrays refuse -num.
                if (storageType == ManagerType.NetAppStorage
                    && string.IsNullOrEmpty(this.diskvolumeName))
                {
                    throw new ArgumentException(
                        (string.Format(culture, Resource.NotOmissible, "-name")));
                }

                if (storageType == ManagerType.SmisService
                    && this.diskvolumeNum != -1)
                {
                    throw new ArgumentException(
                        (string.Format(culture, Resource.NotSpecify, "-num")));
                }

                // A manufacturer string that does not parse falls back to Unknown, which then
                // fails the IOPS check below.
                ManufacturerId manufactureId = ManufacturerId.Unknown;
                if (!Enum.TryParse(diskArray.Manufacturer, out manufactureId))
                {
                    manufactureId = ManufacturerId.Unknown;
                }

                //set iops
                if (this.isSetIOPS)
                {
                    // IOPS is only allowed when the array reports the IOPS capability and its
                    // manufacturer is CALTETIX. In tag mode there is no array, so this check is
                    // skipped.
                    if ((diskArray.UsesCapability & StorageCapability.IOPS) != StorageCapability.IOPS ||
                        manufactureId != ManufacturerId.CALTETIX)
                    {
                        throw new ArgumentException(
                            (string.Format(culture, Resource.NotSpecify2, diskArray.Name, "-iops")));
                    }
                }
            }

            // profile
            StorageProfile profile = new StorageProfile();
            // Values that were not given pass through as their sentinels. Name may be null, Number
            // may be -1, and PoolId is empty unless two positional parameters were given.
            profile.Name = diskvolumeName;
            profile.Number = diskvolumeNum;
            profile.DiskType = this.ldType;
            profile.Size = this.mbCapacity;
            profile.PoolId = this.poolId;

            if (diskArray != null)
            {
                profile.TargetGuid = diskArray.Identifier;
            }

            // Extended Parameters
            if (this.snapshot != -1 || isShared != null || createByTag || this.isSetIOPS)
            {
                // The extended parameter list is cleared only when at least one entry will be
                // added. -thin or -thick alone does not count, because they change DiskType
                // instead.
                profile.ExtendedParameters.Clear();
            }

            if (this.snapshot != -1)
            {
                profile.ExtendedParameters.Add("SnapshotReserved", snapshot.ToString());
            }

            if (isShared != null)
            {
                if ((bool)(isShared))
                {
                    // The shared choice is sent as the text True or False.
                    profile.ExtendedParameters.Add("DiskVolumeSharedFlag", "True");
                }
                else
                {
                    profile.ExtendedParameters.Add("DiskVolumeSharedFlag", "False");
                }
            }

            //thin
            if (this.isThin != null)
            {
                if ((bool)(isThin))
                {
                    // Thin or Thick is ORed onto the -type value, so -type WN -thin sends WN
                    // combined with Thin.
                    profile.DiskType |= DiskType.Thin;
                }
                else
                {
                    profile.DiskType |= DiskType.Thick;
                }
            }

            if (createByTag)
            {
                profile.ExtendedParameters.Add("StoragePoolTag", tagString);
            }

            //Set IOPS
            if (this.isSetIOPS)
            {
                // IOPS=CREATE is added for both -iops forms. The limit, reservation and report
                // entries follow only for the three-value form.
                profile.ExtendedParameters.Add("IOPS", "CREATE");
                if (this.isIOPSSpecDetail)
                {
                    // A zero limit or reservation, including one given as none, is sent as
                    // disabled together with the 0 value. LimitReport uses bool.ToString, which
                    // gives True or False.
                    profile.ExtendedParameters.Add("LimitEnable", this.limit != 0 ? "True" : "False");
                    profile.Limit = this.limit;
                    profile.ExtendedParameters.Add("ReservationEnable", this.reservation != 0 ? "True" : "False");
                    profile.Reservation = this.reservation;
                    profile.ExtendedParameters.Add("LimitReport", this.limitReport.ToString());
                }
            }
            //Set parameter for log
            string DiskArrayInfo = "DiskArray : No specified";
            // The log line always has eight parts, and values that were not given appear empty.
            // For example, the number part ends after the colon when -num was not given.
            if (diskArray != null)
            {
                DiskArrayInfo = string.Format(culture,
                    "DiskArray Id: {0}, DiskArray Name : {1}",
                    diskArray.Identifier,
                    diskArray.Name);
            }
            string poolIdInfo = string.Format(culture, "PoolId : {0}", profile.PoolId);
            string diskvolumeNameInfo = string.Format(culture,
                "DiskVolume Name : {0}",
                string.IsNullOrEmpty(profile.Name) ? "" : profile.Name);
            string diskvolumeNumInfo = string.Format(culture,
                "DiskVolume Number : {0}",
                profile.Number != -1 ? profile.Number.ToString() : "");
            // The logged type is ldType as parsed, without the Thin or Thick flag that was added
            // to profile.DiskType.
            string diskvolumeLDTypeInfo = string.Format(culture,
                "DiskVolume Type : {0}",
                this.ldType.ToString());
            // The size is logged as the converted value, for example 10240 for -capacity 10.
            string diskCapacityInfo = string.Format(culture,
                "DiskVolume Size : {0}",
                mbCapacity.ToString());
            string diskVolumeRsvInfo = string.Format(culture,
                "Snapshot Reserve : {0}",
                snapshot == -1 ? "" : snapshot.ToString());
            string tagInfo = string.Format(culture,
                "PoolTag : {0}",
                this.tagString);

            string spLogs = string.Format(culture, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
                DiskArrayInfo, poolIdInfo, diskCapacityInfo, diskvolumeNameInfo, diskvolumeNumInfo,
                diskvolumeLDTypeInfo, diskVolumeRsvInfo, tagInfo);
            Logger.DebugLogging(spLogs, "Create DiskVolume");

            // The proxy's return string becomes the command's result.
            string spId = proxy.CreateDiskVolume(profile);
            return spId;
        }
        /// <summary>
        /// Snapshot reserve.
        /// </summary>
        private int snapshot = -1;
        /// <summary>
        /// Specified isThin.
        /// </summary>
        private bool? isThin = null;
        /// <summary>
        /// Specified isShared.
        /// </summary>
        private bool? isShared = null;
        /// <summary>
        ///Specified tag string.
        /// </summary>
        private string tagString = "";
    }
}
