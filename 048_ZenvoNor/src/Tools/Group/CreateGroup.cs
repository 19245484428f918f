/*
 * Validates the arguments of the "create group" console command, then creates a category, tenant
 * category, general group or model in the server group tree through the service proxy. ParseParams
 * runs first and fills the instance fields. It chooses one of three parsing branches by the
 * resolved groupType (Category, General, or a model type) and refuses options that do not fit that
 * branch or the chosen machine or model type. Invoke then reads those fields and creates any
 * missing parent categories along the path through CheckGroup. It checks for name clashes and
 * calls AddGroup, which sends general groups through CreateGeneralGroup and may follow with
 * UpdateDefaultModel. With -count, general groups and models are created again and again under
 * numbered names from GetNextGroupName.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.ServiceModel;
using System.Text.RegularExpressions;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Group
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using Utility = ZenvoNor.Tools.Util.Utility;
    ///<summary>This creates group.</summary>
    [Command("create group", Help = "COMMANDCreateGroup", Description = "TargetCreateGroup")]
    [Command("creategroup", Alias = "create group")]
    [Command("add group", Alias = "create group")]
    [Command("addgroup", Alias = "create group")]
    [CommandConstants(MinParamNumber = 1, PollingInterval = 5000, Options = new string[]
    {
        "-modeltype", "-count", "-priority", "-ostype", "-pool", "-p", "-optimized", "-dpmweb", "-dpmmanager",
        "-vnet", "-vms", "-dc", "-prestriction", "-resource", "-category", "-resourceid", "-scaleoutgroup", "-mailto",
        "-machinetype", "-tenant"
    })]
    internal class CreateGroup : CommandBase
    {
        // Parent general group of a model. Invoke's model branch sets it from the second-to-last
        // path level and uses its identifier for the resource pool search and for AddGroup. The
        // general branch of Invoke declares a local collection with the same name, which hides
        // this field there.
        private ServerGroup group;
        // Lookup tables from lowercase keywords to enum values, filled by Utility.SetKeyParameter.
        // They are static, so all instances share them, and ParseParams replaces them with new
        // dictionaries on each run before filling them.
        private static Dictionary<string, ServerGroupType> groupTypeList;
        private static Dictionary<string, OperatingSystemType> osTypeList;
        private static Dictionary<string, PoolRange> poolRangeTypeList;
        // Single-entry map holding the "OptimizedStartup" extended parameter. Invoke rebuilds it
        // before each branch can reach AddGroup, and AddGroup and CreateGeneralGroup copy it onto
        // the new group or model, so it has to exist before any group is added.
        private static Dictionary<string, string> optimizedStartup;
        // Kind of object to create, which chooses the Invoke branch. It is General by default,
        // Category for -category or -tenant, or the -modeltype value for a model. -ostype forces
        // it back to General.
        private ServerGroupType groupType;
        // Subtype that AddGroup writes onto every group it builds. -tenant sets Organization;
        // otherwise the field keeps its current value. Invoke's category branch sets it to None
        // while parent categories are created, then restores it.
        private ServerGroupSubType groupSubType;
        private OperatingSystemType osType;
        private PoolRange poolRange;
        private IPAddress dpmWebIP;
        private IPAddress dpmManagerIP;
        // Identifier of the resource pool named by -resource or implied by -vms. It stays
        // Guid.Empty when neither is given, and the category and model branches treat Empty after
        // a search as "not found".
        private Guid resourcePoolId;
        // Values read by Utility.GetVirtualNetwork for -vnet. When non-null, they are applied
        // after a general group is created; VM models also pass it after creation.
        private string[] virtualPortArray;
        // Segments of the target path. Each element but the last is a parent level, and the last
        // is the name to create.
        private string[] groupArray;
        private string vmsModel;
        private string password;
        private string modelName;
        // Holds "Enabled", "Disabled", "none" or empty. Empty means no -optimized has been read
        // yet, which is what the duplicate checks test. Invoke turns "none" into empty before
        // storing it.
        private string optimizedFlg;
        private bool osTypeCheck;
        private bool countFlg;
        private bool priorityFlg;
        private bool poolFlg;
        private bool vnetFlg;
        // Number of general groups or models to create, from -count. The default of 1 turns off
        // automatic numbering and makes GetGroupPath return the typed path.
        private ulong maxCount;
        private uint priority;
        private string dcName;
        private Guid dcId;
        // Path exactly as typed. It is kept for error messages and for GetGroupPath, which
        // rebuilds the real path of each numbered group from it.
        private string orgGroupName;
        private string placementRestriction;
        private string resourcePool;
        // Value of -resourceid, stored as TenantId on an Organization category; ParseParams makes
        // it mandatory when -tenant is used.
        private string resourceManegedId;
        // Scale settings from -scaleoutgroup, copied onto general groups by CreateGeneralGroup.
        // Scale-out stays on unless "off" is given. maxRunning 0 means no max was given, because a
        // given max must be 1 to 10000; that value also skips the max/min comparison in Invoke.
        private bool scaleOutGroup;
        private int maxRunning;
        private int minRunning;
        private int scaleOutCount;
        private int scaleInCount;
        private bool isShutdown;
        private string mail;
        // Type of the default model created with a general group, from -machinetype. It defaults
        // to VM and, in the general branch, decides whether -dpmmanager, -vnet, -resource,
        // -optimized, -dc and -prestriction are accepted.
        private ServerGroupType machineType;
        // Set by -priority or -prestriction in the general branch. It tells AddGroup to call
        // UpdateDefaultModel once the group and its default model exist.
        private bool hasSetDefaultModelOption;
        // isGeneral and isModel record that -ostype or -modeltype appeared. IsCategoryOrTenant
        // reads them to refuse mixing either option with -category or -tenant.
        private bool isGeneral;
        private bool isModel;

        // Accepted -optimized inputs (compared case-insensitively) and the strings stored for
        // them: "off" becomes "Disabled", "on" becomes "Enabled", and "none" stays "none" until
        // Invoke empties it.
        private readonly string optimizedDisabled = "off";
        private readonly string optimizedEnabled = "on";
        private readonly string optimizedNone = "none";
        private readonly string setOptimizedDisabled = "Disabled";
        private readonly string setOptimizedEnabled = "Enabled";
        private readonly string setOptimizedNone = "none";

        /// <summary>Parameter parse process.</summary>
        /// <param name="args">A set of command parameters.</param>
        /// <returns>Returns true to succeed process, false to fail.</returns>
        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // Fields are reset to their defaults here before any argument is read, so the later
            // checks for "already given" (empty string, null address, flags) start from a known
            // state.
            groupArray = null;
            groupTypeList = new Dictionary<string, ServerGroupType>();
            osTypeList = new Dictionary<string, OperatingSystemType>();
            poolRangeTypeList = new Dictionary<string, PoolRange>();

            groupType = ServerGroupType.General;
            osType = OperatingSystemType.WindowsServer;
            poolRange = PoolRange.GroupOnly;

            password = "";
            dpmWebIP = null;
            dpmManagerIP = null;
            modelName = "";
            maxCount = 1;
            priority = 1;
            vmsModel = "";

            osTypeCheck = false;
            countFlg = false;
            priorityFlg = false;
            poolFlg = false;
            vnetFlg = false;

            optimizedFlg = "";
            dcName = "";
            dcId = Guid.Empty;
            // placementRestriction is only ever set to "Disabled" or "Enabled" in this class. The
            // non-empty checks in AddGroup and UpdateDefaultModel therefore pass wherever they are
            // reached, and the PlacementRestriction entry is written.
            placementRestriction = "Disabled";

            orgGroupName = "";

            resourcePoolId = Guid.Empty;
            resourcePool = "";
            resourceManegedId = "";

            scaleOutGroup = true;
            maxRunning = 0;
            minRunning = 0;
            scaleOutCount = 1;
            scaleInCount = 1;
            isShutdown = false;
            mail = "";
            machineType = ServerGroupType.VM;

            hasSetDefaultModelOption = false;

            // The path must be the only positional parameter, and at least one option is required.
            // For example, "create group A" alone fails with ParameterNumberError.
            if (CommandParams.Length != 1 || OptionParamTable.Count == 0)
            {
                SetMessage(Resource.ParameterNumberError);
                return false;
            }

            // Fills the three keyword tables. The -modeltype, -machinetype, -ostype and -pool
            // lookups below all depend on this call happening first.
            Utility.SetKeyParameter(groupTypeList, osTypeList, poolRangeTypeList);

            orgGroupName = args[0];
            // Both separators are accepted. RemoveEmptyEntries drops doubled, leading and trailing
            // separators, so "/A//B/" and "A\B" both give the segments A and B.
            args[0] = args[0].Replace("/", "\\");
            groupArray = args[0].Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            // First pass reads only -modeltype and -machinetype, so the type-dependent checks in
            // the main pass see the final type whatever the option order. For example, -vnet given
            // before -machinetype is still checked against the -machinetype value. Other tokens
            // are ignored here.
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-modeltype":
                        // A second -modeltype is refused once the first has moved groupType away
                        // from General.
                        if (groupType != ServerGroupType.General)
                        {
                            SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        i++;
                        if (i >= args.Length)
                        {
                            SetMessage(Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        //type
                        if (groupTypeList.ContainsKey(args[i].ToLower(CultureInfo.CurrentCulture)))
                        {
                            groupType = groupTypeList[args[i].ToLower(CultureInfo.CurrentCulture)];
                        }
                        else
                        {
                            SetMessage(Resource.ValueUnKnown, "GroupType", args[i]);
                            return false;
                        }

                        // Recorded so that -category or -tenant can be refused later. -ostype can
                        // still reset groupType to General after this.
                        isModel = true;

                        break;
                    case "-machinetype":
                        i++;
                        if (i >= args.Length)
                        {
                            SetMessage(Resource.OptionError, args[i - 1]);
                            return false;
                        }
                        //type
                        if (groupTypeList.ContainsKey(args[i].ToLower(CultureInfo.CurrentCulture)))
                        {
                            machineType = groupTypeList[args[i].ToLower(CultureInfo.CurrentCulture)];
                        }
                        else
                        {
                            SetMessage(Resource.ValueUnKnown, "MachineType", args[i]);
                            return false;
                        }

                        break;
                }
            }

            // -ostype always means a general group, so it overrides any -modeltype value read in
            // the first pass.
            if (OptionParamTable.ContainsKey("-ostype"))
            {
                groupType = ServerGroupType.General;

                isGeneral = true;
            }
            // -category takes priority over -tenant when both are present. -category leaves
            // groupSubType as it is, while -tenant sets Organization; both make a Category group.
            if (OptionParamTable.ContainsKey("-category"))
            {
                if (!IsCategoryOrTenant("-category"))
                {
                    return false;
                }

                groupType = ServerGroupType.Category;
            }
            else if (OptionParamTable.ContainsKey("-tenant"))
            {
                if (!IsCategoryOrTenant("-tenant"))
                {
                    return false;
                }

                groupType = ServerGroupType.Category;
                groupSubType = ServerGroupSubType.Organization;
            }
            // The category branch works from OptionParamTable rather than walking args, so option
            // order does not matter. Each key is first checked against the options allowed for the
            // subtype: -category and -tenant take no value, and the others take exactly one. The
            // switch after that stores the values.
            if (groupType == ServerGroupType.Category)
            {
                foreach (string key in OptionParamTable.Keys)
                {
                    // These checks run only when groupSubType is Container, and the next block
                    // only when it is Organization. Any option outside the listed ones, such as
                    // -count, fails with InvalidValueError.
                    if (groupSubType == ServerGroupSubType.Container)
                    {
                        switch (key)
                        {
                            case "-category":
                                if (OptionParamTable[key].Length != 0)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", "-category");
                                    return false;
                                }
                                break;
                            case "-resource":
                                if (OptionParamTable[key].Length > 1)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", key);
                                    return false;
                                }
                                if (OptionParamTable[key].Length < 1)
                                {
                                    SetMessage(Resource.OptionError, key);
                                    return false;
                                }
                                break;
                            case "-dpmmanager":
                                if (OptionParamTable[key].Length > 1)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", key);
                                    return false;
                                }
                                if (OptionParamTable[key].Length < 1)
                                {
                                    SetMessage(Resource.OptionError, key);
                                    return false;
                                }
                                break;
                            case "-optimized":
                                if (OptionParamTable[key].Length > 1)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", key);
                                    return false;
                                }
                                if (OptionParamTable[key].Length < 1)
                                {
                                    SetMessage(Resource.OptionError, key);
                                    return false;
                                }
                                break;
                            default:
                                SetMessage(Resource.InvalidValueError, "Parameter", key);
                                return false;
                        }
                    }
                    if (groupSubType == ServerGroupSubType.Organization)
                    {
                        switch (key)
                        {
                            case "-tenant":
                                if (OptionParamTable[key].Length != 0)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", "-tenant");
                                    return false;
                                }
                                break;
                            case "-resourceid":
                                if (OptionParamTable[key].Length > 1)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", key);
                                    return false;
                                }
                                if (OptionParamTable[key].Length < 1)
                                {
                                    SetMessage(Resource.OptionError, key);
                                    return false;
                                }
                                break;
                            case "-dpmmanager":
                                if (OptionParamTable[key].Length > 1)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", key);
                                    return false;
                                }
                                if (OptionParamTable[key].Length < 1)
                                {
                                    SetMessage(Resource.OptionError, key);
                                    return false;
                                }
                                break;
                            case "-optimized":
                                if (OptionParamTable[key].Length > 1)
                                {
                                    SetMessage(Resource.FormatError, "Parameter", key);
                                    return false;
                                }
                                if (OptionParamTable[key].Length < 1)
                                {
                                    SetMessage(Resource.OptionError, key);
                                    return false;
                                }
                                break;
                            default:
                                SetMessage(Resource.InvalidValueError, "Parameter", key);
                                return false;
                        }
                    }

                    // Stores the values checked above. -resource and -resourceid are kept as text
                    // here and resolved or attached later by Invoke and AddGroup.
                    switch (key)
                    {
                        case "-resourceid":
                            resourceManegedId = OptionParamTable[key][0];
                            break;
                        case "-resource":
                            resourcePool = OptionParamTable[key][0];
                            break;
                        case "-dpmmanager":
                            // -dpmmanager <dpmIpAdress>
                            if (!IPAddress.TryParse(OptionParamTable[key][0], out dpmManagerIP))
                            {
                                SetMessage(Resource.FormatError, key, OptionParamTable[key][0]);
                                return false;
                            }
                            break;
                        // Maps the value the same way as the argument-walking branches: on, off
                        // and none become Enabled, Disabled and none, and anything else is
                        // refused.
                        case "-optimized":
                            if (OptionParamTable[key].Length == 0)
                            {
                                optimizedFlg = setOptimizedEnabled;
                            }
                            else if (OptionParamTable[key][0].ToLower(CultureInfo.CurrentCulture) == optimizedEnabled.ToLower(CultureInfo.CurrentCulture))
                            {
                                optimizedFlg = setOptimizedEnabled;
                            }
                            else if (OptionParamTable[key][0].ToLower(CultureInfo.CurrentCulture) == optimizedDisabled.ToLower(CultureInfo.CurrentCulture))
                            {
                                optimizedFlg = setOptimizedDisabled;
                            }
                            else if (OptionParamTable[key][0].ToLower(CultureInfo.CurrentCulture) == optimizedNone.ToLower(CultureInfo.CurrentCulture))
                            {
                                optimizedFlg = setOptimizedNone;
                            }
                            else
                            {
                                SetMessage(Resource.IllegalValueError, key, OptionParamTable[key][0]);
                                return false;
                            }
                            break;
                    }
                }

                // A tenant category needs its identifier. For example, "-tenant" without
                // "-resourceid" fails here with NotOmissible.
                if (groupSubType == ServerGroupSubType.Organization && string.IsNullOrEmpty(resourceManegedId))
                {
                    SetMessage(Resource.NotOmissible, "-resourceid");
                    return false;
                }
            }
            else if (groupType == ServerGroupType.General)
            {
                // The general branch walks args in order. Each case that takes a value moves i
                // past it, so the loop's own increment lands on the next option, and any unlisted
                // token fails with InvalidValueError.
                for (int i = 1; i < args.Length; i++)
                {
                    string key = args[i].ToLower(CultureInfo.CurrentCulture);
                    switch (key)
                    {
                        // The first pass already consumed these values; skipping them stops them
                        // from being read as options.
                        case "-machinetype":
                            i++;
                            continue;
                        case "-modeltype":
                            i++;
                            continue;
                        // The value goes to maxCount through Utility.GetCount. A missing value is
                        // reported under the option name, and a bad one under the option name and
                        // the value.
                        case "-count":
                            Utility.CheckFlg(ref countFlg, args[i]);

                            if (args.Length <= i + 1)
                            {
                                SetMessage(Resource.OptionError, args[i]);
                                return false;
                            }

                            i++;

                            if (!Utility.GetCount(args, i, ref maxCount))
                            {
                                SetMessage(Resource.IllegalValueError, args[i - 1], args[i]);
                                return false;
                            }

                            break;
                        case "-priority":
                            Utility.CheckFlg(ref priorityFlg, args[i]);

                            if (args.Length <= i + 1)
                            {
                                SetMessage(Resource.OptionError, args[i]);
                                return false;
                            }

                            i++;

                            // The priority is also written to the new group by AddGroup. Giving
                            // -priority flags the default model for UpdateDefaultModel, which
                            // copies the priority only when priorityFlg, passed by reference to
                            // CheckFlg above, is true.
                            if (!Utility.GetCount(args, i, ref priority, 1, 10))
                            {
                                SetMessage(Resource.IllegalValueError, args[i - 1], args[i]);
                                return false;
                            }

                            hasSetDefaultModelOption = true;
                            break;

                        case "-ostype":
                            Utility.CheckFlg(ref osTypeCheck, args[i]);

                            if (args.Length <= i + 1)
                            {
                                SetMessage(Resource.OptionError, args[i]);
                                return false;
                            }

                            i++;

                            // GetOSType sets osType and writes its own error message, so a failure
                            // only needs to return false here.
                            if (!GetOSType(args, i))
                            {
                                return false;
                            }

                            break;
                        case "-pool":
                            Utility.CheckFlg(ref poolFlg, args[i]);

                            if (args.Length <= i + 1)
                            {
                                SetMessage(Resource.OptionError, args[i]);
                                return false;
                            }

                            i++;

                            // The -pool value is looked up in poolRangeTypeList; the result
                            // becomes PoolServerSearchMode in CreateGeneralGroup.
                            if (!Utility.GetPoolRangeType(args, i, poolRangeTypeList, ref poolRange))
                            {
                                SetMessage(Resource.ValueUnKnown, args[i - 1], args[i]);
                                return false;
                            }

                            break;
                        // The password is kept for SetHostProfile. A second -p is refused because
                        // the first left password non-empty.
                        case "-p":
                            if (!string.IsNullOrEmpty(password))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }

                            if (args.Length <= i + 1)
                            {
                                SetMessage(Resource.OptionError, args[i]);
                                return false;
                            }

                            i++;
                            password = args[i];
                            break;
                        case "-scaleoutgroup":
                            scaleOutGroup = true;
                            // Known scale keys. A malformed entry whose first part is one of these
                            // is reported as a missing value: "max=" splits to just "max" and
                            // gives OptionError, while "=5" or "a=b=c" gives IllegalValueError.
                            List<string> errKey = new List<string>() {"max", "min", "scaleoutcount","scaleincount","shutdown"};
                            // The scale settings come from OptionParamTable, not from args, and
                            // the option needs at least one value.
                            if(OptionParamTable["-scaleoutgroup"].Length <= 0)
                            {
                                SetMessage(Resource.FormatError, "-scaleoutgroup", "");
                                return false;
                            }

                            // Each value is either "off" on its own or a key=value pair. i moves
                            // once per value, so the outer loop skips them. For example,
                            // "-scaleoutgroup max=5 min=2" sets maxRunning to 5 and minRunning to
                            // 2 and moves i past both values.
                            foreach (string param in OptionParamTable["-scaleoutgroup"])
                            {
                                // "off" must be the only value: "off max=5" is refused with
                                // InvalidValueError before any pair is read.
                                if (param.ToLower() == "off")
                                {
                                    scaleOutGroup = false;
                                    if (1 < OptionParamTable["-scaleoutgroup"].Length)
                                    {
                                        SetMessage(Resource.InvalidValueError, "-scaleoutgroup", string.Join(" ", OptionParamTable["-scaleoutgroup"]));
                                        return false;
                                    }
                                    i++;
                                    break;
                                }
                                string[] scaleOutSplitParam = param.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                                // A value made only of '=' signs splits to nothing and is skipped,
                                // but it is still counted in i.
                                if (scaleOutSplitParam.Length == 0)
                                {
                                    i++;
                                    continue;
                                }
                                else if (scaleOutSplitParam.Length != 2)
                                {
                                    if (errKey.Contains(scaleOutSplitParam[0]))
                                    {
                                        SetMessage(Resource.OptionError, scaleOutSplitParam[0]);
                                    }
                                    else
                                    {
                                        SetMessage(Resource.IllegalValueError, "-scaleoutgroup", param);
                                    }
                                    return false;
                                }

                                // Accepted ranges: max 1 to 10000, min 0 to 10000, scaleoutcount
                                // and scaleincount 1 to 100, and shutdown on or off, all compared
                                // case-insensitively. Any other key fails with OptionNoExistError.
                                switch (scaleOutSplitParam[0].ToLower())
                                {
                                    case "max":
                                        if (!Int32.TryParse(scaleOutSplitParam[1], out maxRunning))
                                        {
                                            SetMessage(Resource.IllegalValueError, scaleOutSplitParam[0], scaleOutSplitParam[1]);
                                            return false;
                                        }
                                        if (!(1 <= maxRunning && 10000 >= maxRunning))
                                        {
                                            SetMessage(Resource.ValueOver, scaleOutSplitParam[0], "1", "10000");
                                            return false;
                                        }
                                        break;
                                    case "min":
                                        if (!Int32.TryParse(scaleOutSplitParam[1], out minRunning))
                                        {
                                            SetMessage(Resource.IllegalValueError, scaleOutSplitParam[0], scaleOutSplitParam[1]);
                                            return false;
                                        }
                                        if (!(0 <= minRunning && 10000 >= minRunning))
                                        {
                                            SetMessage(Resource.ValueOver, scaleOutSplitParam[0], "0", "10000");
                                            return false;
                                        }
                                        break;
                                    case "scaleoutcount":
                                        if (!Int32.TryParse(scaleOutSplitParam[1], out scaleOutCount))
                                        {
                                            SetMessage(Resource.IllegalValueError, scaleOutSplitParam[0], scaleOutSplitParam[1]);
                                            return false;
                                        }
                                        if (!(1 <= scaleOutCount && 100 >= scaleOutCount))
                                        {
                                            SetMessage(Resource.ValueOver, scaleOutSplitParam[0], "1", "100");
                                            return false;
                                        }
                                        break;
                                    case "scaleincount":
                                        if (!Int32.TryParse(scaleOutSplitParam[1], out scaleInCount))
                                        {
                                            SetMessage(Resource.IllegalValueError, scaleOutSplitParam[0], scaleOutSplitParam[1]);
                                            return false;
                                        }
                                        if (!(1 <= scaleInCount && 100 >= scaleInCount))
                                        {
                                            SetMessage(Resource.ValueOver, scaleOutSplitParam[0], "1", "100");
                                            return false;
                                        }
                                        break;
                                    case "shutdown":
                                        if (scaleOutSplitParam[1].ToLower() == "on")
                                        {
                                            isShutdown = true;
                                        }
                                        else if (scaleOutSplitParam[1].ToLower() == "off")
                                        {
                                            isShutdown = false;
                                        }
                                        else
                                        {
                                            SetMessage(Resource.IllegalValueError, scaleOutSplitParam[0], scaleOutSplitParam[1]);
                                            return false;
                                        }
                                        break;
                                    // A key of on or off, as in "on=1", is reported against the
                                    // whole list of -scaleoutgroup values.
                                    case "on":
                                    case "off":
                                        SetMessage(Resource.IllegalValueError, "-scaleoutgroup", string.Join(" ", OptionParamTable["-scaleoutgroup"]));
                                        return false;
                                    default:
                                        SetMessage(Resource.OptionNoExistError, scaleOutSplitParam[0]);
                                        return false;
                                }
                                i++;
                            }
                            break;
                        // The next argument becomes the address that CreateGeneralGroup stores as
                        // MailTo on the general group.
                        case "-mailto":
                            if (!string.IsNullOrEmpty(mail))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                            }

                            if (args.Length <= i + 1)
                            {
                                SetMessage(Resource.OptionError, args[i]);
                                return false;
                            }

                            i = i + 1;
                            mail = args[i];
                            break;
                        // Accepted only when the default model is a VM. The address is
                        // syntax-checked here with IPAddress.TryParse, and CreateGeneralGroup
                        // later confirms it with ManagerUtility.IsDpmManager.
                        case "-dpmmanager":
                            if (dpmManagerIP != null)
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (machineType != ServerGroupType.VM)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-machinetype(" + machineType + ")", "-dpmmanager");
                                    return false;
                                }
                            }

                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }

                            if (!IPAddress.TryParse(args[i], out dpmManagerIP))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, IP_Address, args[i]);
                                return false;
                            }

                            break;
                        // Accepted only for a VM default model. GetVirtualNetwork takes i by
                        // reference, so it can move the index past the values it reads.
                        case "-vnet":
                            Utility.CheckFlg(ref vnetFlg, args[i]);
                            if (machineType != ServerGroupType.VM)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-machinetype(" + machineType + ")", "-vnet");
                                return false;
                            }

                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }

                            if (!Utility.GetVirtualNetwork(args, ref i, ref virtualPortArray))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-vnet");
                                return false;
                            }

                            break;
                        // Accepted for VM or VMServer default models. The value is optional, so
                        // the next token is inspected before it is taken.
                        case "-optimized":
                            if (!string.IsNullOrEmpty(optimizedFlg))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (machineType != ServerGroupType.VM && machineType != ServerGroupType.VMServer)
                                {
                                    SetMessage(Resource.TypeError, "MachineType", machineType);
                                    return false;
                                }
                            }

                            i++;
                            if (i >= args.Length)
                            {
                                // -optimized as the last argument means on.
                                optimizedFlg = setOptimizedEnabled;
                            }
                            else
                            {
                                if (args[i].ToLower(CultureInfo.CurrentCulture) == optimizedDisabled.ToLower(CultureInfo.CurrentCulture))
                                {
                                    optimizedFlg = setOptimizedDisabled;
                                }
                                else if (args[i].ToLower(CultureInfo.CurrentCulture) == optimizedEnabled.ToLower(CultureInfo.CurrentCulture))
                                {
                                    optimizedFlg = setOptimizedEnabled;
                                }
                                else if (args[i].ToLower(CultureInfo.CurrentCulture) == optimizedNone.ToLower(CultureInfo.CurrentCulture))
                                {
                                    optimizedFlg = setOptimizedNone;
                                }
                                else if (args[i].StartsWith("-"))
                                {
                                    optimizedFlg = setOptimizedEnabled;
                                    // Steps back so the for loop's increment lands on the option
                                    // just inspected. For "-optimized -count 3", i returns to
                                    // -optimized, and the next pass reads -count.
                                    i--;
                                }
                                else
                                {
                                    SetMessage(Resource.IllegalValueError, "Parameter", "-optimized");
                                    return false;
                                }
                            }
                            break;
                        // Accepted only for a VM default model. Invoke resolves the name through
                        // Utility.GetResourcePoolId against the deepest existing level of the
                        // path.
                        case "-resource":
                            if (!string.IsNullOrEmpty(resourcePool))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (machineType != ServerGroupType.VM)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-machinetype(" + machineType + ")", "-resource");
                                    return false;
                                }
                            }

                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }

                            resourcePool = args[i];
                            break;
                        // Accepted only for a VMServer default model. Invoke resolves the name to
                        // a datacenter Guid, which CreateGeneralGroup puts on the default model.
                        case "-dc":
                            if (!string.IsNullOrEmpty(dcName))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (machineType != ServerGroupType.VMServer)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-machinetype(" + machineType + ")", "-dc");
                                    return false;
                                }
                            }

                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }

                            dcName = args[i];
                            break;
                        // A flag with no value, so i is not advanced. It also marks the default
                        // model for UpdateDefaultModel, which adds the PlacementRestriction entry.
                        case "-prestriction":
                            if (machineType != ServerGroupType.VMServer)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-machinetype(" + machineType + ")", "-prestriction");
                                return false;
                            }

                            placementRestriction = "Enabled";
                            hasSetDefaultModelOption = true;
                            break;
                        default:
                            SetMessage(Resource.InvalidValueError, "Parameter", args[i]);
                            return false;
                    }
                }
            }
            else
            {
                // Model branch: groupType is a -modeltype value other than General or Category.
                // Options are checked against that model type instead of machineType.
                for (int i = 1; i < args.Length; i++)
                {
                    switch (args[i].ToLower(CultureInfo.CurrentCulture))
                    {
                        case "-modeltype":
                            i++;
                            continue;
                        // The same optional-value handling as in the general branch, but gated on
                        // the model type being VM or VMServer.
                        case "-optimized":
                            if (!string.IsNullOrEmpty(optimizedFlg))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (groupType != ServerGroupType.VM && groupType != ServerGroupType.VMServer)
                                {
                                    SetMessage(Resource.TypeError, "ModelType", groupType);
                                    return false;
                                }
                            }

                            i++;
                            if (i >= args.Length)
                            {
                                optimizedFlg = setOptimizedEnabled;
                            }
                            else
                            {
                                if (args[i].ToLower(CultureInfo.CurrentCulture) == optimizedDisabled.ToLower(CultureInfo.CurrentCulture))
                                {
                                    optimizedFlg = setOptimizedDisabled;
                                }
                                else if (args[i].ToLower(CultureInfo.CurrentCulture) == optimizedEnabled.ToLower(CultureInfo.CurrentCulture))
                                {
                                    optimizedFlg = setOptimizedEnabled;
                                }
                                else if (args[i].ToLower(CultureInfo.CurrentCulture) == optimizedNone.ToLower(CultureInfo.CurrentCulture))
                                {
                                    optimizedFlg = setOptimizedNone;
                                }
                                else if (args[i].StartsWith("-"))
                                {
                                    optimizedFlg = setOptimizedEnabled;
                                    i--;
                                }
                                else
                                {
                                    SetMessage(Resource.IllegalValueError, "Parameter", "-optimized");
                                    return false;
                                }
                            }
                            break;
                        // With a count above 1, Invoke creates that many numbered models under the
                        // same parent group.
                        case "-count":
                            Utility.CheckFlg(ref countFlg, args[i]);
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            if (!Utility.GetCount(args, i, ref maxCount))
                            {
                                SetMessage(Resource.IllegalValueError, args[i - 1], args[i]);
                                return false;
                            }
                                
                            break;
                        case "-priority":
                            Utility.CheckFlg(ref priorityFlg, args[i]);
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            if (!Utility.GetCount(args, i, ref priority, 1, 10))
                            {
                                SetMessage(Resource.IllegalValueError, args[i - 1], args[i]);
                                return false;
                            }
                            
                            break;
                        // Accepted only for VM models. AddGroup stores the address as
                        // DpmWebIpAddress without any further check.
                        case "-dpmweb":
                            if (dpmWebIP != null)
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (groupType != ServerGroupType.VM)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-dpmweb");
                                    return false;
                                }
                            }
                            
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            if (!IPAddress.TryParse(args[i], out dpmWebIP))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, IP_Address, args[i]);
                                return false;
                            }
                            
                            break;
                        // Accepted only for VM models. AddGroup confirms the address with
                        // ManagerUtility.IsDpmManager before storing it.
                        case "-dpmmanager":
                            if (dpmManagerIP != null)
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (groupType != ServerGroupType.VM)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-dpmmanager");
                                    return false;
                                }
                            }
                            
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            if (!IPAddress.TryParse(args[i], out dpmManagerIP))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, IP_Address, args[i]);
                                return false;
                            }
                            
                            break;
                        case "-vnet":
                            Utility.CheckFlg(ref vnetFlg, args[i]);
                            if (groupType != ServerGroupType.VM)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-vnet");
                                return false;
                            }
                            
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            if (!Utility.GetVirtualNetwork(args, ref i, ref virtualPortArray))
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", "-vnet");
                                return false;
                            }
                            
                            break;
                        // -vms and -resource exclude each other. The check is made in both cases,
                        // so the order in which they appear does not matter.
                        case "-vms":
                            if (!string.IsNullOrEmpty(vmsModel))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(resourcePool))
                                {
                                    SetMessage(Resource.NotSpecifyWith, "-vms", "-resource");
                                    return false;
                                }
                                
                                if (groupType != ServerGroupType.VM)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-vms");
                                    return false;
                                }
                            }
                            
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            vmsModel = args[i];
                            
                            break;
                        case "-dc":
                            if (groupType != ServerGroupType.VMServer)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-dc");
                                return false;
                            }
                            else
                            {
                                // Here -dc reads its value from OptionParamTable and needs exactly
                                // one, then skips that value in args with i++.
                                if (OptionParamTable["-dc"].Length != 1)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-dc");
                                    return false;
                                }
                                
                                dcName = OptionParamTable["-dc"][0];
                                
                                i++;
                            }
                            
                            break;
                        case "-prestriction":
                            if (groupType != ServerGroupType.VMServer)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-prestriction");
                                return false;
                            }
                            
                            // Unlike the general branch, this does not set
                            // hasSetDefaultModelOption, because the model itself gets the entry in
                            // AddGroup's VMServer case.
                            placementRestriction = "Enabled";
                            break;
                        case "-resource":
                            if (!string.IsNullOrEmpty(resourcePool))
                            {
                                SetMessage(Resource.AlreadyDefined, "Parameter", args[i]);
                                return false;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(vmsModel))
                                {
                                    SetMessage(Resource.NotSpecifyWith, "-vms", "-resource");
                                    return false;
                                }
                                
                                if (groupType != ServerGroupType.VM)
                                {
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith2, "-modeltype(" + groupType + ")", "-resource");
                                    return false;
                                }
                            }
                            
                            i++;
                            if (i >= args.Length)
                            {
                                SetMessage(Resource.OptionError, args[i - 1]);
                                return false;
                            }
                            
                            resourcePool = args[i];
                            break;
                        default:
                            SetMessage(Resource.InvalidValueError, "Parameter", args[i]);
                            return false;
                    }
                }
            }

            Logger.CompleteMessage();

            return true;
        }

        private List<string> groupList = new List<string>();
        private List<string> modelList = new List<string>();

        /// <summary>
        /// Checks that the category or tenant option is not combined with -modeltype or -ostype.
        /// </summary>
        /// <param name="option">The category or tenant option.</param>
        /// <returns>Returns true if no conflicting option is given, false otherwise.</returns>
        private bool IsCategoryOrTenant(string option)
        {
            // Depends on isModel and isGeneral, which the first pass and the -ostype check set, so
            // it can only run after them in ParseParams.
            if (isModel)
            {
                // Ex -category/-tenant xx -modeltype xxx
                SetMessage(Resource.NotSpecifyWith, option, "-modeltype");
                return false;
            }
            if (isGeneral)
            {
                // Ex -category/-tenant xx -ostype xxx
                SetMessage(Resource.NotSpecifyWith, option, "-ostype");
                return false;
            }
            return true;
        }
        /// <summary>Process of this command specific.</summary>
        /// <returns>message.</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // fullPath gathers the parent levels joined with '\\' and stays null for a one-level
            // path. parentGroupId stays Guid.Empty, meaning top level, until a parent is resolved.
            string fullPath = null;
            string groupName = null;
            // model
            Guid parentGroupId = Guid.Empty;
            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            if (groupType == ServerGroupType.Category)
            {
                // For a Container category with -resource, the pool is searched among those
                // available at the deepest existing level of the path (see GetParentGroupId), with
                // names compared case-insensitively; no match throws NotFound.
                if ((groupSubType == ServerGroupSubType.Container) && !string.IsNullOrEmpty(resourcePool))   // category
                { 
                    Guid currGroupId = GetParentGroupId();
                    foreach (ResourcePoolCompound resource in proxy.EnumerateAvailableResourcePool(currGroupId, true))
                    {
                        if (resource.Name.Equals(resourcePool, StringComparison.CurrentCultureIgnoreCase))
                        {
                            resourcePoolId = resource.Identifier;
                            break;
                        }
                    }
                    if (resourcePoolId == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ResourcePoolName", resourcePool));
                    }
                }
                //category
                optimizedStartup = new Dictionary<string, string>();
                // "none" is stored as an empty OptimizedStartup value. This dictionary must exist
                // before CheckGroup can call AddGroup in the loop below.
                if (optimizedFlg == setOptimizedNone)
                {
                    optimizedFlg = "";
                }

                optimizedStartup.Add("OptimizedStartup", optimizedFlg);

                // Every segment except the last is a parent category. CheckGroup creates the ones
                // that are missing, as plain categories (no subtype: Container is the default
                // model's), and fails if an existing segment has another type.
                ServerGroupSubType targetSubType = groupSubType;
                groupSubType = ServerGroupSubType.None;
                // For example, "A\B\C" walks A and then A\B, creating either one if it is missing.
                // It leaves fullPath as "A\B", parentGroupId as B's identifier and groupName as
                // "C".
                for (uint i = 0; i < groupArray.Length - 1; i++)
                {
                    groupName = groupArray[i];
                    fullPath = fullPath != null ? fullPath + "\\" + groupName : groupName;

                    ServerGroup currentGroup = CheckGroup(fullPath, groupName, ServerGroupType.Category, parentGroupId);

                    parentGroupId = currentGroup.Identifier;
                }
                groupSubType = targetSubType;
                groupName = groupArray[groupArray.Length - 1];

                // The duplicate check reads the current siblings: subgroups of the resolved
                // parent, or the top level when there is none. A case-insensitive name match
                // throws AlreadyDefined with the path as typed.
                List<ServerGroup> groupList = new List<ServerGroup>();
                if (parentGroupId != Guid.Empty)
                {
                    Guid currentGroupId = proxy.QueryGroupByPath(ViewType.GroupView, fullPath).Identifier;
                    groupList = proxy.EnumerateSubgroup(currentGroupId).ToList();
                }
                else
                {
                    groupList = proxy.EnumerateGroupTop().ToList();
                }

                foreach (ServerGroup group in groupList)
                {
                    if (group.Name.Equals(groupName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Group", orgGroupName));
                    }
                }

                // groupSubType has been restored, so the new category gets the Organization or
                // Container handling in AddGroup.
                AddGroup(groupName, groupType, parentGroupId);
            }
            else if (groupType == ServerGroupType.General)
            {
                // A general group requires -ostype. For example, "create group A -count 2" passes
                // parsing but fails here.
                if (!osTypeCheck)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Parameter(-ostype)"));
                }

                // General:[-max max] [-min min]
                if (scaleOutGroup && (0 < maxRunning && maxRunning < minRunning))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-scaleoutgroup", "max < min"));
                }
                // The pool is resolved against the deepest existing level of the path, before any
                // missing parent category is created.
                if (!string.IsNullOrEmpty(resourcePool))
                {
                    Guid parentId = GetParentGroupId();
                    resourcePoolId = Utility.GetResourcePoolId(resourcePool, parentId, false, true);
                }

                optimizedStartup = new Dictionary<string, string>();
                if (optimizedFlg == setOptimizedNone)
                {
                    optimizedFlg = "";
                }

                optimizedStartup.Add("OptimizedStartup", optimizedFlg);

                // The datacenter name must match exactly one Datacenter node in the virtual view.
                // A missing node, or one of another physical type, gives NotFound; more than one
                // match gives DuplicateSpecify.
                if (!string.IsNullOrEmpty(dcName))
                {
                    int count = 0;
                    TreeNodeItem target = Utility.GetTargetTreeNodeItem(ViewType.VirtualView, dcName, out count);
                    if (target == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DataCenter", dcName));
                    }
                    if (target.PhysicalGroupType != PhysicalGroupType.Datacenter)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DataCenter", dcName));
                    }
                    if (count > 1)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "DataCenter", dcName));
                    }
                    dcId = target.Guid;
                }
                // Parent levels are created as categories, as in the category branch, but
                // groupSubType is left unchanged here.
                for (uint i = 0; i < groupArray.Length - 1; i++)
                {
                    groupName = groupArray[i];
                    fullPath = fullPath != null ? fullPath + "\\" + groupName : groupName;

                    ServerGroup currentGroup = CheckGroup(fullPath, groupName, ServerGroupType.Category, parentGroupId);

                    parentGroupId = currentGroup.Identifier;
                }
                groupName = groupArray[groupArray.Length - 1];

                // Siblings are read once, before any group is created. Numbered names still move
                // forward, because each name is derived from the previous one.
                ServerGroupCollection group = new ServerGroupCollection();
                if (!string.IsNullOrEmpty(fullPath))
                {
                    Guid currentGroupId = proxy.QueryGroupByPath(ViewType.GroupView, fullPath).Identifier;
                    group = proxy.EnumerateSubgroup(currentGroupId);
                }
                else
                {
                    group = proxy.EnumerateGroupTop();
                }

                ///// あると構築できない

                for (ulong serverNumber = 1; serverNumber <= maxCount; serverNumber++)
                {
                    // With -count above 1, a first name that already ends in digits is used as it
                    // is; otherwise GetNextGroupName picks one. Each later pass derives the next
                    // name from the previous one. For example, "web01" with -count 3 creates
                    // web01, then names built from it that skip any existing sibling.
                    if (maxCount > 1)
                    {
                        if (serverNumber == 1)
                        {
                            if (!Regex.IsMatch(groupName, @"^(.*?)([0-9]+)$"))
                            {
                                groupName = GetNextGroupName(groupName, group);
                            }
                        }
                        else
                        {
                            groupName = GetNextGroupName(groupName, group);
                        }
                    }
                    string fullName = fullPath != null ? fullPath + "\\" + groupName : groupName;

                    Logger.DebugLogging("GroupName :" + groupName + ", FullPath : " + fullName);

                    // Only the siblings read before the loop are compared, case-insensitively; a
                    // clash throws with the full path shown using '/'.
                    foreach (ServerGroup duplicated in group)
                    {
                        if (duplicated.Name.Equals(groupName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Group", fullName.Replace('\\', '/')));
                        }
                    }

                    // CheckGroup creates the group through AddGroup when the path query fails, and
                    // returns the group as queried back, which carries the identifier
                    // SetHostProfile needs.
                    ServerGroup groupChecked = CheckGroup(fullName, groupName, ServerGroupType.General, parentGroupId);

                    Logger.DebugLogging("group Identifier : " + groupChecked.Identifier);
                    Logger.DebugLogging("group type       : " + groupChecked.Type);
                    Logger.DebugLogging("group Name       : " + groupChecked.Name);
                    Logger.DebugLogging("group Parent     : " + groupChecked.ParentGroupId);

                    Logger.DebugLogging("SetHostProfile");
                    // Each created general group gets its own host profile.
                    SetHostProfile(groupChecked);
                }
            }
            else
            {
                // fullPath here is every level but the model name, and nothing is created for
                // these levels.
                for (uint i = 0; i < groupArray.Length - 1; i++)
                {
                    groupName = groupArray[i];
                    fullPath = fullPath != null ? fullPath + "\\" + groupName : groupName;
                }

                // group
                if (groupArray.Length == 1)
                {
                    // A model must sit under a general group, so a one-level path such as "M" is a
                    // format error.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "GroupPath", groupArray[0]));
                }

                group = null;
                groupName = groupArray[groupArray.Length - 2];

                ServerGroupCollection groupList = new ServerGroupCollection();
                if (!string.IsNullOrEmpty(fullPath))
                {
                    // The parent must already exist and be a General group. Its subgroups supply
                    // the names used to avoid clashes when numbering.
                    group = Utility.GetGroupFromPath(fullPath);
                    if (group.Type != ServerGroupType.General)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.CreateUnderError, fullPath, Resource.Model));
                    }
                    groupList = proxy.EnumerateSubgroup(group.Identifier);
                }

                if (!string.IsNullOrEmpty(dcName))
                {
                    int count = 0;
                    TreeNodeItem target = Utility.GetTargetTreeNodeItem(ViewType.VirtualView, dcName, out count);
                    if (target == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DataCenter", dcName));
                    }
                    if (target.PhysicalGroupType != PhysicalGroupType.Datacenter)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DataCenter", dcName));
                    }
                    if (count > 1)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "DataCenter", dcName));
                    }
                    dcId = target.Guid;
                }
                // Models are numbered the same way as general groups, using the parent's subgroups
                // as the existing names.
                modelName = groupArray[groupArray.Length - 1];

                for (ulong modelNumber = 1; modelNumber <= maxCount; modelNumber++)
                {
                    if (maxCount > 1)
                    {
                        if (modelNumber == 1)
                        {
                            if (!Regex.IsMatch(modelName, @"^(.*?)([0-9]+)$"))
                            {
                                modelName = GetNextGroupName(modelName, groupList);
                            }
                        }
                        else
                        {
                            modelName = GetNextGroupName(modelName, groupList);
                        }
                    }
                    string fullName = fullPath + "\\" + modelName;
                    if (!string.IsNullOrEmpty(vmsModel))
                    {
                        // Looks up the resource pool of the -vms model's parent. No pool gives
                        // NotExistTargetUnder; when several come back, the loop leaves the last
                        // key's identifier.
                        Dictionary<ResourcePoolCompound, ServerGroup> vmsModelResult = proxy.GetResourcePool(Utility.VMSModel(vmsModel).ParentId);
                        if (vmsModelResult == null || vmsModelResult.Count == 0)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotExistTargetUnder, vmsModel, Resource.ResourcePool));
                        }

                        foreach (ResourcePoolCompound result in vmsModelResult.Keys)
                        {
                            resourcePoolId = result.Identifier;
                        }
                    }
                    // The pool is searched among those available under the parent group. Once
                    // found, resourcePoolId keeps its value for the following numbered models.
                    if (!string.IsNullOrEmpty(resourcePool))
                    {
                        foreach (ResourcePoolCompound resource in proxy.EnumerateAvailableResourcePool(group.Identifier, true))
                        {
                            if (resource.Name.Equals(resourcePool, StringComparison.CurrentCultureIgnoreCase))
                            {
                                resourcePoolId = resource.Identifier;
                                break;
                            }
                        }

                        if (resourcePoolId == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ResourcePoolName", resourcePool));
                        }
                    }
                    // Rebuilt on each pass; after the first pass, a "none" setting is already
                    // empty.
                    optimizedStartup = new Dictionary<string, string>();
                    if (optimizedFlg == setOptimizedNone)
                    {
                        optimizedFlg = "";
                    }

                    optimizedStartup.Add("OptimizedStartup", optimizedFlg);

                    // An existing group at the target path stops creation unless its subtype is
                    // Container.
                    ServerGroup model = Utility.GetServerGroup(ViewType.GroupView, fullName);
                    if (model != null && model.SubType != ServerGroupSubType.Container)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Model", fullName.Replace('\\', '/')));
                    }

                    AddGroup(modelName, groupType, group.Identifier);
                    if (groupType == ServerGroupType.VM)
                    {
                        // The new VM model is read back by path so that SetVirtualNetwork gets the
                        // created group.
                        ServerGroup target = Utility.GetGroupFromPath(fullName);
                        Utility.SetVirtualNetwork(target, virtualPortArray, false);
                    }
                }
            }
            Logger.CompleteMessage();

            // Nothing is returned on success; failures come out as ArgumentException or service
            // faults.
            return null;
        }

        ///<summary>Create next group name.</summary>
        ///<param name="groupName">A group name.</param>
        ///<param name="groupList">A group list.</param>
        ///<returns>next group name.</returns>
        private static string GetNextGroupName(string groupName, ServerGroupCollection groupList)
        {
            string prefix = "";
            decimal number = 0;
            int digit = 1;

            // SplitNameAndNumber gives the text prefix, the trailing number and its digit count,
            // which sets the zero padding.
            number = Utility.SplitNameAndNumber(groupName, out prefix, out digit);

            string createName;

            // Counts up until the name is not among the given siblings (case-insensitive). For
            // example, with prefix "web", number 1 and digit 2, the first candidate is "web02"; if
            // a sibling "web02" exists, the result is "web03".
            do
            {
                number++;
                // Builds a format such as "web{0:00}" from prefix "web" and digit 2, so formatting
                // 3 gives "web03".
                string nameFormat = string.Format(CultureInfo.CurrentCulture, "{0}{{0:{1}}}", prefix, new string('0', digit));
                createName = string.Format(CultureInfo.CurrentCulture, nameFormat, number);
            } while (groupList.Exists(group => group.Name.Equals(createName, StringComparison.CurrentCultureIgnoreCase)));

            return createName;
        }

        ///<summary>Sets error message with string.</summary>
        ///<param name="format">Enter the message format. (A value with a format specification)</param>
        ///<param name="messageParameter">Enter the message parameter.</param>
        private void SetMessage(string format, params object[] messageParameter)
        {
            // Formats with the current culture into ParameterCheckErrorString, the same field some
            // cases in ParseParams set directly.
            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, format, messageParameter);
        }

        ///<summary>Get OS type and sets.</summary>
        ///<param name="param">Parameter of Command input.</param>
        /// <param name="loopCount">A number of items to be selected from a command parameters.</param>
        ///<returns>true:Succed, F false:Failed.</returns>
        private bool GetOSType(string[] param, int loopCount)
        {
            Logger.StartMessage();

            // OSType
            bool result = true;
            // The lookup is case-insensitive because the keys and the value are both lowercased;
            // an unknown value is reported with the option name before it.
            string target = param[loopCount].ToLower(CultureInfo.CurrentCulture);

            if (osTypeList.ContainsKey(target))
            {
                osType = osTypeList[target];
            }
            else
            {
                SetMessage(Resource.IllegalValueError, param[loopCount - 1], param[loopCount]);
                result = false;
            }

            Logger.CompleteMessage();

            return result;
        }

        ///<summary>Check Group exist.</summary>
        ///<param name="groupFullPath">Group full path.</param>
        ///<param name="groupName">A group name.</param>
        ///<param name="type">A group type.</param>
        ///<param name="parentGroupId">A parent group id.</param>
        ///<returns>server group.</returns>
        private ServerGroup CheckGroup(string groupFullPath, string groupName, ServerGroupType type, Guid parentGroupId)
        {
            Logger.StartMessage();

            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            ServerGroup result = null;
            try
            {
                // A group found with another type stops creation, for example a general group
                // where a parent category is expected. The wording of the message depends on the
                // command's groupType, not on type.
                result = proxy.QueryGroupByPath(ViewType.GroupView, groupFullPath);

                if (result.Type != type)
                {
                    SetMessage(Resource.CreateUnderError, groupFullPath, groupType == ServerGroupType.General ? Resource.Group : Resource.Category);
                    throw new ArgumentException(ParameterCheckErrorString);
                }
            }
            catch (FaultException<ArgumentException>)
            {
                // A query failing with FaultException<ArgumentException> is taken to mean "not
                // found". The group is created under parentGroupId and queried again so the caller
                // gets it as stored. The ArgumentException thrown above is not caught here and
                // reaches the caller.
                AddGroup(groupName, type, parentGroupId);

                result = proxy.QueryGroupByPath(ViewType.GroupView, groupFullPath);
            }

            Logger.CompleteMessage();
            return result;
        }

        ///<summary>Create group.</summary>
        /// <param name="groupName">A create group name.</param>
        /// <param name="type">A group type.</param>
        /// <param name="parentGroupId">A parent group ID.</param>
        private void AddGroup(string groupName, ServerGroupType type, Guid parentGroupId)
        {
            Logger.StartMessage();

            // A new group starts with an empty identifier, takes its subtype from the groupSubType
            // field and its priority from -priority (default 1).
            ServerGroup addGroup = new ServerGroup();
            addGroup.Identifier = Guid.Empty;
            addGroup.Name = groupName;
            addGroup.Type = type;
            addGroup.SubType = groupSubType;
            addGroup.ParentGroupId = parentGroupId;
            addGroup.Priority = (int)priority;

            switch (type)
            {
                case ServerGroupType.VM:
                    if (dpmManagerIP != null)
                    {
                        // A given DPM manager address must belong to a DPM manager; otherwise
                        // creation stops with NotFound before anything is sent.
                        if (!ManagerUtility.IsDpmManager(dpmManagerIP.ToString()))
                        {
                            SetMessage(Resource.NotFound, "DPMManager", dpmManagerIP);
                            throw new ArgumentException(ParameterCheckErrorString);
                        }
                    }

                    addGroup.DpmManagerIpAddress = dpmManagerIP;
                    addGroup.DpmWebIpAddress = dpmWebIP;
                    addGroup.ResourceGroupId = resourcePoolId;
                    addGroup.ExtendedParameters.SetItems(optimizedStartup);

                    break;
                case ServerGroupType.VMServer:
                    if (!string.IsNullOrEmpty(dcName))
                    {
                        addGroup.ResourceGroupId = dcId;
                    }
                    addGroup.ExtendedParameters.SetItems(optimizedStartup);

                    // A VMServer model always gets the PlacementRestriction entry, since the field
                    // is never empty after ParseParams.
                    if (!string.IsNullOrEmpty(placementRestriction))
                    {
                        addGroup.ExtendedParameters.Add("PlacementRestriction", placementRestriction);
                    }

                    break;
                case ServerGroupType.Category:
                    // Organization categories get the tenant identifier, and Container categories
                    // the resolved resource pool.
                    if (addGroup.SubType == ServerGroupSubType.Organization && !string.IsNullOrEmpty(resourceManegedId))
                    {
                        addGroup.TenantId = resourceManegedId;
                    }
                    if (addGroup.SubType == ServerGroupSubType.Container && resourcePoolId != Guid.Empty)
                    {
                        addGroup.ResourceGroupId = resourcePoolId;
                    }
                    // Parent categories created through CheckGroup also pass through this case, so
                    // they get the same DPM manager and OptimizedStartup values as the target.
                    if (dpmManagerIP != null)
                    {
                        if (!ManagerUtility.IsDpmManager(dpmManagerIP.ToString()))
                        {
                            SetMessage(Resource.NotFound, "DPMManager", dpmManagerIP);
                            throw new ArgumentException(ParameterCheckErrorString);
                        }
                    }
                    addGroup.DpmManagerIpAddress = dpmManagerIP;
                    addGroup.ExtendedParameters.SetItems(optimizedStartup);
                    break;
            }
            // General groups are created together with their default model. UpdateDefaultModel can
            // only run afterwards, because it reads that model back by path.
            if (type == ServerGroupType.General)
            {
                CreateGeneralGroup(addGroup);

                if (hasSetDefaultModelOption)
                {
                    UpdateDefaultModel(addGroup.Name);
                }
            }
            else
            {
                Context.Instance.Proxy.CreateGroup(addGroup);
            }

            Logger.DebugLogging("group Identifier : " + addGroup.Identifier);
            Logger.DebugLogging("group type       : " + addGroup.Type);
            Logger.DebugLogging("group subType    : " + addGroup.SubType);
            Logger.DebugLogging("group Name       : " + addGroup.Name);
            Logger.DebugLogging("group Parent     : " + addGroup.ParentGroupId);

            Logger.CompleteMessage();
        }

        ///<summary>Create general group.</summary>
        ///<param name="group">Group information.</param>
        private void CreateGeneralGroup(ServerGroup group)
        {
            // Copies the general settings from the parsed fields onto the group before it is sent.
            group.OperatingSystemType = osType;
            group.PoolServerSearchMode = poolRange;

            group.ScaleOutGroup = scaleOutGroup;
            group.MaxRunningCount = maxRunning;
            group.MinRunningCount = minRunning;
            group.ScaleOutCount = scaleOutCount;
            group.ScaleInCount = scaleInCount;
            group.ScaleInMode = isShutdown ? ScaleInMode.Shutdown : ScaleInMode.NoShutdown;
            group.MailTo = mail;

            // The second ServerGroup is the default model, typed by -machinetype.
            ServerGroup serverGourp = new ServerGroup();
            serverGourp.Type = machineType;

            // For a VM default model, the DPM manager, OptimizedStartup and resource pool are set
            // on the general group itself.
            if (machineType == ServerGroupType.VM)
            {
                if (dpmManagerIP != null)
                {
                    if (!ManagerUtility.IsDpmManager(dpmManagerIP.ToString()))
                    {
                        SetMessage(Resource.NotFound, "DPMManager", dpmManagerIP);
                        throw new ArgumentException(ParameterCheckErrorString);
                    }
                }

                group.DpmManagerIpAddress = dpmManagerIP;
                group.ExtendedParameters.SetItems(optimizedStartup);
                group.ResourceGroupId = resourcePoolId;                

            }
            else if (machineType == ServerGroupType.VMServer)
            {
                // For a VMServer default model, OptimizedStartup and the datacenter go on the
                // model; dcId is Guid.Empty when -dc was not given.
                serverGourp.ExtendedParameters.SetItems(optimizedStartup);
                serverGourp.ResourceGroupId = dcId;
            }

            Context.Instance.Proxy.CreateGroupAndModel(group, serverGourp);

            // Virtual networks can only be set once the group exists, so it is read back by its
            // real path, which GetGroupPath rebuilds for numbered names.
            if (virtualPortArray != null)
            {
                group = Utility.GetGroupFromPath(GetGroupPath(group.Name));
                Utility.SetVirtualNetwork(group, virtualPortArray, false);
            }
        }

        ///<summary>Update default model.</summary>
        ///<param name="groupName">A group name.</param>
        private void UpdateDefaultModel(string groupName)
        {
            // Reads the default model of the group just created; if none is found, the settings
            // are skipped and only a debug line is logged.
            ServerGroup model = Utility.GetDefaultModel(GetGroupPath(groupName));
            if (model == null)
            {
                Logger.DebugLogging(string.Format(Resource.NotFound, "DefaultModel", orgGroupName));
                return;
            }

            // The priority is copied only when priorityFlg is true; the placement entry is always
            // added, since the field is never empty.
            if (priorityFlg)
            {
                model.Priority = (int)priority;
            }
            if (!string.IsNullOrEmpty(placementRestriction))
            {
                model.ExtendedParameters.Add("PlacementRestriction", placementRestriction);
            }

            Context.Instance.Proxy.UpdateGroup(model, false);
        }

        /// <summary>Get full path with argument "-count".</summary>
        /// <param name="groupName">A target group name.</param>
        /// <returns>A target group full path.</returns>
        private string GetGroupPath(string groupName)
        {
            // Without numbering, the typed path is the real path.
            if (maxCount <= 1)
            {
                return orgGroupName.Replace("/", "\\");
            }

            string[] sourcePath = orgGroupName.Replace('/', '\\').Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            if (sourcePath.Length <= 1)
            {
                return groupName;
            }

            // The last segment is replaced with the generated name. For example, "A/web" with
            // -count 3 and groupName "web02" gives "A\web02"; a one-level path gives just "web02".
            sourcePath[sourcePath.Length - 1] = groupName;

            return string.Join("\\", sourcePath);
        }

        /// <summary>Set host profile.</summary>
        /// <param name="group">A contents of BluePrint.</param>
        private void SetHostProfile(ServerGroup group)
        {
            OsCustomSetting os = new OsCustomSetting();
            OsCustomDefinition osDef = new OsCustomDefinition();
            OrganizedDefinition time = null;

            List<NetworkCustomDefinition> network = null;
            List<FirstLogonCommand> command = null;

            // flagList tells Utility.SetHostProfile which passwords are being set: the account
            // password only when -p was given, and the domain password never.
            Dictionary<string, bool> flagList = new Dictionary<string, bool>();

            os.Source = ProfileSource.Group;
            osDef.Source = ProfileSource.Group;

            os.OperatingSystemType = osType;
            os.NamedFlag = false;
            os.Name = null;

            if (!string.IsNullOrEmpty(password))
            {
                os.DefaultPassword = password;
                flagList["AccountPassword"] = true;
            }
            else
            {
                flagList["AccountPassword"] = false;
            }

            osDef.DomainPassword = string.Empty;
            flagList["DomainPassword"] = false;

            osDef.Source = ProfileSource.Group;

            // Linux, Hpux and LinuxIpf use the root account and no domain suffix. Other systems
            // use Administrator in a workgroup, with time zone and licence settings.
            if (os.OperatingSystemType == OperatingSystemType.Linux || os.OperatingSystemType == OperatingSystemType.Hpux ||
                    os.OperatingSystemType == OperatingSystemType.LinuxIpf)
            {
                os.DefaultAccount = "root";
                osDef.DomainSuffix = null;
            }
            else
            {
                os.DefaultAccount = "Administrator";
                osDef.DomainType = DomainType.WorkGroup;
                osDef.NetworkName = "workgroup";
                osDef.DomainAccount = string.Empty;

                time = new OrganizedDefinition();
                time.Source = ProfileSource.Group;
                // The time zone comes from the DefaultTimeZoneCode environment setting and falls
                // back to empty when that setting is not present.
                Dictionary<string, string> environmentDic = Context.Instance.Proxy.EnumerateEnvironmentSettings();
                if (environmentDic != null && environmentDic.ContainsKey("DefaultTimeZoneCode"))
                {
                    time.TimezoneCustomCode = environmentDic["DefaultTimeZoneCode"];
                }
                else
                {
                    time.TimezoneCustomCode = string.Empty;
                }
                time.ProductId = string.Empty;
                time.LicenseMode = LicenseMode.PerSeat;
            }

            // network and command are passed as null, so the profile carries only the OS, domain
            // and time settings built here.
            Utility.SetHostProfile(ElementType.ServerGroup, group.Identifier, os, osDef, time, network, command, flagList, false);
        }

        /// <summary>Get parent group ID.</summary>
        /// <returns>ID.</returns>
        private Guid GetParentGroupId()
        {
            // Walks the path from the top of the group tree, matching each segment
            // case-insensitively with a node whose ParentId is the previous match; top-level nodes
            // are those whose ParentId is Guid.Empty.
            TreeNodeItem[] groupAll = Context.Instance.Proxy.EnumerateTreeNodeItemAll(ViewType.GroupView);

            Guid parentId = Guid.Empty;
            bool equal;

            foreach (string name in groupArray)
            {
                equal = false;

                foreach (TreeNodeItem group in groupAll)
                {
                    if (group.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase) && group.ParentId == parentId)
                    {
                        equal = true;
                        parentId = group.Guid;
                        break;
                    }
                }

                // Stops at the first missing segment and returns the deepest match. For example,
                // with A and A\B existing but not C, "A\B\C" returns B's Guid; if A is missing,
                // the result is Guid.Empty.
                if (!equal)
                {
                    break;
                }
            }

            return parentId;
        }
    }
}
