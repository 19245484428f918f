/*
 * Implements the command that changes an existing server group's settings. ParseParams turns the
 * argument list into values and flags kept in instance fields, and Invoke later reads those
 * fields, checks them against the group found at the given path and its machine type, and sends
 * the changes through the service proxy. Several options either set a value or, given without one,
 * ask for the setting to be cleared, and each records that separately so Invoke can tell 'not
 * given' from 'clear'. Invoke writes placement settings through SetOptimizedPlacement, saves the
 * group through UpdateServerGroupAndPolicies or UpdateGroup, then updates the default model's
 * priority, the virtual network and the host profile, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Net;
using System.Resources;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Tools;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Group
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Command to update group's configuration
    /// </summary>
    [CommandConstants(
        MinParamNumber = 1,
        Options = new string[]{
            "-p",
            "-pool",
            "-policy",
            "-higherpolicy",
            "-priority",
            "-vnet",
            "-vms",
            "-optimized",
            "-dpmweb",
            "-dpmmanager",
            "-dc",
            "-vmoptimize",
            "-loadbound",
            "-reserve",
            "-prestriction",
            "-domain",
            "-dns",
            "-resource",
            "-balancelevel",
            "-scaleoutgroup",
            "-mailto"
        }
    )] // Option
    [Command("update group", Help = "COMMANDUpdateGroup", Description = "TargetUpdateGroup")] // Main
    [Command("updategroup", Alias = "update group")]     // Alias 1
    [Command("upgroup", Alias = "update group")]         // Alias 2
    [Command("up group", Alias = "update group")]        // Alias 3
    [ConcealLog(Original = true)]
    internal class UpdateGroup : CommandBase
    {
        // Group resolved from groupPath at the start of Invoke. Invoke's updateGroup refers to
        // this same object, so edits made through either name land on the one instance that is
        // saved. GetMachienType also reads this field, so Invoke must assign it before calling
        // that method.
        private ServerGroup group;

        /// <summary>
        /// server group type dictionary
        /// </summary>
        private static Dictionary<string, ServerGroupType> groupTypeList;

        /// <summary>
        /// OS type dictionary
        /// </summary>
        private static Dictionary<string, OperatingSystemType> osTypeList;

        /// <summary>
        /// pool range type dictionary
        /// </summary>
        private static Dictionary<string, PoolRange> poolRangeTypeList;

        /// <summary>
        /// optimized startup dictionary
        /// </summary>
        private static Dictionary<string, string> optimizedStartup;

        /// <summary>
        /// pool range
        /// </summary>
        private PoolRange poolRange;

        /// <summary>
        /// Dpm web IP
        /// </summary>
        private IPAddress dpmWebIP;

        /// <summary>
        /// DPM manager IP
        /// </summary>
        private IPAddress dpmManagerIP;

        /// <summary>
        /// Group priority
        /// </summary>
        private uint groupPriority;

        /// <summary>
        /// Account Password
        /// </summary>
        private string password;

        /// <summary>
        /// Array of vm port
        /// </summary>
        private string[] virtualPortArray;

        /// <summary>
        /// VmsModel Name
        /// </summary>
        private string vmsModel;

        /// <summary>
        /// GroupPath
        /// </summary>
        private string groupPath;

        /// <summary>
        /// policy name list
        /// </summary>
        private string[] policyNames;

        /// <summary>
        /// optimized placement flag
        /// </summary>
        private string optimizedFlg;

        /// <summary>
        /// vm update flag
        /// </summary>
        private bool vmUpdateFlg;

        /// <summary>
        /// Flag that determines if the pool has changes
        /// </summary>
        private bool poolUpdateFlg;

        /// <summary>
        /// Flag that determine if policy are deleted
        /// </summary>
        private bool policyDelete;

        /// <summary>
        /// Flag that determines if the vms model is deleted
        /// </summary>
        private bool vmsModelDelete;

        /// <summary>
        /// Flag that determine if dpm web ip are deleted
        /// </summary>
        private bool dpmWebIPDelete;

        /// <summary>
        /// Flag that determines if the dpm manager is deleted
        /// </summary>
        private bool dpmManagerIPDelete;

        /// <summary>
        /// Flag that determine if vnet are deleted
        /// </summary>
        private bool vnetDelete;

        /// <summary>
        /// Optimized flag
        /// </summary>
        private bool optimizedCheck;

        /// <summary>
        /// Datacenter Name
        /// </summary>
        private string dcName;

        /// <summary>
        /// VM Optimize Flag
        /// </summary>
        private string vmOptimize;

        /// <summary>
        /// The number of reserve machines
        /// </summary>
        private int numReserveMachines;

        /// <summary>
        /// Placement Restriction
        /// </summary>
        private string placementRestriction;

        /// <summary>
        /// Load Bounds
        /// </summary>
        private Dictionary<string, string> loadBoundParams;

        /// <summary>
        /// Domain suffix name
        /// </summary>
        private string domainSuffixName;

        /// <summary>
        /// Domain account where domain connection is used
        /// </summary>
        private string domainAccount;

        /// <summary>
        /// Domain password where domain connection is used
        /// </summary>
        private string domainPassword;

        /// <summary>
        /// List contains server group name
        /// </summary>
        private List<string> groupList = new List<string>();

        /// <summary>
        /// Flag represents specifiy DNS setting
        /// </summary>
        private bool dnsSetting;

        // Tells SetHostProfile which password fields this run supplies. ParseParams resets both
        // keys to false, and Invoke sets AccountPassword when -p is given and DomainPassword when
        // a domain password is given for a Windows group.
        private Dictionary<string, bool> updatePasswords = new Dictionary<string, bool>();

        /// <summary>
        /// Primary ip address
        /// </summary>
        private IPAddress primaryIpAddress;

        /// <summary>
        /// Secondary ip address
        /// </summary>
        private IPAddress secondaryIpAddress;

        /// <summary>
        /// Tertiary ip address
        /// </summary>
        private IPAddress tertiaryIpAddress;

        // Resource pool name given with -resource; null when not given. Invoke matches it,
        // ignoring case, against the pools available to the group. It can't be combined with -vms,
        // in either order.
        private string resourcePool;

        /// <summary>
        /// Flag that determine if resource pool are deleted
        /// </summary>
        private bool resourcePoolDelete;

        // Lowercased -balancelevel value: one of 0 to 3, none or inherit; null when the option is
        // absent. Invoke sends none and inherit as an empty string.
        private string balanceLevel;

        /// <summary>
        /// Scale-out group flag
        /// </summary>
        private bool scaleOutGroup;

        // Set whenever -scaleoutgroup appears, even with off, so Invoke writes ScaleOutGroup only
        // when the option was given. scaleOutGroup alone can't tell 'off' apart from 'not given'.
        private bool isSpecifyScaleOutGroup;

        // Maximum running count from max=: 1 to 10000, or 0 for unlimited. Invoke's max/min
        // comparison skips a maximum of 0.
        private int maxRunning;

        // True only after max= has been parsed. Invoke copies maxRunning onto the group only when
        // this flag is set and scale-out stays on.
        private bool isMaxRunning;

        // Minimum running count from min=, 0 to 10000. Invoke rejects a positive maximum below it;
        // for example, max=5 with min=10 fails.
        private int minRunning;

        // Marks min= as given. Invoke applies minRunning only when this flag is set and scale-out
        // stays on.
        private bool isMinRunning;

        // Count from scaleoutcount=, 1 to 100. ParseParams resets it to 1, but that default is
        // never written, because Invoke applies the value only when isScaleOutCount is set.
        private int scaleOutCount;

        // Marks scaleoutcount= as given, so the default 1 is not written over the group's stored
        // value.
        private bool isScaleOutCount;

        // Count from scaleincount=, 1 to 100. It is reset to 1 on each parse and written only when
        // isScaleInCount is set.
        private int scaleInCount;

        // Marks scaleincount= as given, so Invoke leaves the stored count alone otherwise.
        private bool isScaleInCount;

        // shutdown=on maps to ScaleInMode.Shutdown and shutdown=off to ScaleInMode.NoShutdown.
        private bool isShutdown;

        // Marks shutdown= as given, so Invoke changes ScaleInMode only then. isShutdown alone is
        // false both for shutdown=off and when no shutdown key was given.
        private bool isSpecifyShutdown;

        // -mailto address. Empty means the option was not given, and a second -mailto is rejected.
        // Invoke accepts it only for General groups.
        private string mail;

        // True once -higherpolicy has been parsed. It is used both to reject a repeated option and
        // to tell Invoke to write UseHigherPolicy.
        private bool hasSetHigherPolicy = false;

        // Value of -higherpolicy as converted by Utility.ConvertToBool. It matters only when
        // hasSetHigherPolicy is true.
        private bool higherPolicy;
        /// <summary>
        /// Command parameter parse
        /// </summary>
        /// <param name="args">Arguments</param>
        /// <returns>true is successfully</returns>
        protected override bool ParseParams(string[] args)
        {
            // Every field is reset first. The static lookup dictionaries are shared by all
            // instances, so fresh ones are made here. The duplicate checks below compare against
            // these reset values; for example, groupPriority 0 means -priority has not been seen
            // yet. args[0] is the group path, and options start at index 1. Each case either reads
            // the entries that follow in args itself, advancing i, or reads the option's values
            // from OptionParamTable and advances i by their count, so that the loop steps past
            // them.
            Logger.StartMessage();
            groupTypeList = new Dictionary<string, ServerGroupType>();
            osTypeList = new Dictionary<string, OperatingSystemType>();
            poolRangeTypeList = new Dictionary<string, PoolRange>();
            groupPath = "";
            group = null;
            poolRange = PoolRange.GroupOnly;
            vmUpdateFlg = false;
            poolUpdateFlg = false;
            groupPriority = 0;
            policyNames = null;
            vmsModel = "";
            policyDelete = false;
            vmsModelDelete = false;
            dpmWebIPDelete = false;
            dpmManagerIPDelete = false;
            vnetDelete = false;
            optimizedFlg = null;
            password = "";
            dpmWebIP = null;
            dpmManagerIP = null;
            optimizedCheck = false;
            dcName = "";
            vmOptimize = "";
            placementRestriction = "";
            loadBoundParams = new Dictionary<string, string>();
            domainSuffixName = null;
            domainAccount = null;
            domainPassword = null;
            primaryIpAddress = null;
            secondaryIpAddress = null;
            tertiaryIpAddress = null;
            dnsSetting = false;
            resourcePool = null;
            resourcePoolDelete = false;
            updatePasswords["AccountPassword"] = false;
            updatePasswords["DomainPassword"] = false;
            balanceLevel = null;
            scaleOutGroup = false;
            maxRunning = 0;
            minRunning = 0;
            scaleOutCount = 1;
            scaleInCount = 1;
            isShutdown = false;
            mail = "";
            isSpecifyScaleOutGroup = false;
            isMaxRunning = false;
            isMinRunning = false;
            isScaleOutCount = false;
            isScaleInCount = false;
            isSpecifyShutdown = false;
            hasSetHigherPolicy = false;
            higherPolicy = false;
            // Fills the three lookup dictionaries. poolRangeTypeList is then passed to
            // GetPoolRangeType when -pool is parsed.
            Utility.SetKeyParameter(groupTypeList, osTypeList, poolRangeTypeList);

            // Forward slashes are turned into backslashes before Invoke resolves the path, so a/b
            // and a\b name the same group.
            groupPath = args[0].Replace("/", @"\");
            for (int i = 1; i < args.Length; i++)
            {
                // Options match case-insensitively in the current culture. Any token that is not a
                // listed option falls to the default case and ends the parse with an error.
                switch (args[i].ToLower(CultureInfo.CurrentCulture)) // Option
                {
                    // Password
                    case "-p":
                        // -p may appear once; a non-empty password means it was already given. An
                        // empty string given as the value leaves password empty, so Invoke treats
                        // it as not given.
                        if (!string.IsNullOrEmpty(password))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        // ++i moves to the value. When the option is the last token, the error
                        // names the option itself through args[i - 1].
                        if (++i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.OptionError,
                                args[i - 1]);
                            return false;
                        }
                        password = args[i];
                        break;
                    case "-pool":
                        // CheckFlg receives the flag and the option text before the value is read.
                        // poolUpdateFlg is what later tells Invoke to write PoolServerSearchMode.
                        Utility.CheckFlg(ref poolUpdateFlg, args[i]);
                        if (++i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.OptionError,
                                args[i - 1]);
                            return false;
                        }
                        else if (!Utility.GetPoolRangeType(args, i, poolRangeTypeList, ref poolRange))
                        {
                            SetMessage(Resource.ValueUnKnown, args[i - 1], args[i]);
                            return false;
                        }
                        break;
                    case "-policy":
                        // Validity Check
                        if (policyDelete || policyNames != null)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        // Confirmation of existence of argument
                        i++;
                        // -policy with nothing after it, or followed by another option, means
                        // clear all policies. policyDelete is set and, in the second case, i is
                        // stepped back so the for loop's increment lands on that next option. For
                        // example, '-policy -priority 3' clears the policies and still parses
                        // -priority 3.
                        if (i >= args.Length)
                        {
                            policyDelete = true;
                            continue;
                        }
                        // Confirmation of the existence option - policy
                        if (args[i].Substring(0, 1).Equals("-"))
                        {
                            policyDelete = true;
                            i--;
                            continue;
                        }
                        try
                        {
                            // GetPolicyOption takes i by reference, so it can consume several
                            // policy names and move i past them. Any exception it throws becomes
                            // the parse error message.
                            if (!Util.Utility.GetPolicyOption(args, ref i, ref policyNames))
                            {
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError,
                                    "Parameter",
                                    "-policy");
                                return false;
                            }
                        }
                        catch (Exception e)
                        {
                            ParameterCheckErrorString = e.Message;
                            return false;
                        }
                        break;
                    case "-priority":
                        // groupPriority 0 means -priority has not been seen. The value is checked
                        // by GetCount with the bounds 1 and 10.
                        if (groupPriority != 0)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        if (++i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.OptionError,
                                args[i - 1]);
                            return false;
                        }
                        if (Utility.GetCount(args, i, ref groupPriority, 1, 10) == false)
                        {
                            SetMessage(Resource.IllegalValueError, args[i - 1], args[i]);
                            return false;
                        }
                        break;
                    case "-vnet":

                        // -vnet can't be repeated. vnetDelete marks an earlier clearing form and
                        // vmUpdateFlg an earlier port list. As with -policy, no value or a
                        // following option means clear.
                        if (vnetDelete || vmUpdateFlg)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        i++;
                        if (i >= args.Length)
                        {
                            vnetDelete = true;
                            continue;
                        }
                        if (args[i].Substring(0, 1).Equals("-"))
                        {
                            vnetDelete = true;
                            i--;
                            continue;
                        }
                        // GetVirtualNetwork reads the port list into virtualPortArray and moves i
                        // past it. Invoke later passes that array to SetVirtualNetwork.
                        if (!Utility.GetVirtualNetwork(
                            args,
                            ref i,
                            ref virtualPortArray))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Parameter",
                                "-vnet");
                            return false;
                        }
                        vmUpdateFlg = true;
                        break;
                    case "-vms":
                        // -vms can be given once, either with a model name or in its clearing
                        // form.
                        if (vmsModelDelete || !string.IsNullOrEmpty(vmsModel))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        // -vms and -resource both end up setting the group's ResourceGroupId in
                        // Invoke. For that reason each option rejects the other, whether the other
                        // was given with a value or in its clearing form.
                        if (resourcePoolDelete || !string.IsNullOrEmpty(resourcePool))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.NotSpecifyWith,
                                args[i],
                                "-resource");
                            return false;
                        }
                        // Check additional value
                        i++;
                        if (i >= args.Length)
                        {
                            vmsModelDelete = true;
                            continue;
                        }
                        // Confirmation of the existence option
                        if (args[i].Substring(0, 1).Equals("-"))
                        {
                            vmsModelDelete = true;
                            i--;
                            continue;
                        }
                        // Only the single token after -vms is taken as the model name.
                        vmsModel = args[i];
                        break;
                    case "-optimized":
                        // -optimized needs a value. on and off map to Enabled and Disabled, and
                        // none or inherit both become the marker 'none', which Invoke sends as an
                        // empty string. Any other value is reported as unknown.
                        if (++i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.OptionError,
                                args[i - 1]);
                            return false;
                        }
                        if (args[i].Equals("on", StringComparison.CurrentCultureIgnoreCase))
                        {
                            Utility.CheckFlg(ref optimizedCheck, args[i - 1]);
                            optimizedFlg = "Enabled";
                        }
                        else if (args[i].Equals("off", StringComparison.CurrentCultureIgnoreCase))
                        {
                            Utility.CheckFlg(ref optimizedCheck, args[i - 1]);
                            optimizedFlg = "Disabled";
                        }
                        else if (args[i].Equals("none", StringComparison.CurrentCultureIgnoreCase)
                            || args[i].Equals("inherit", StringComparison.CurrentCultureIgnoreCase))
                        {
                            Utility.CheckFlg(ref optimizedCheck, args[i - 1]);
                            optimizedFlg = "none";
                        }
                        else
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.ValueUnKnown,
                                "-optimized",
                                args[i]);
                            return false;
                        }

                        break;
                    case "-dpmweb":
                        // Same clear-or-set pattern as -vms: no value, or a following option,
                        // clears the DPM web address. Otherwise the value must parse as an IP
                        // address with IPAddress.TryParse.
                        if (dpmWebIPDelete || dpmWebIP != null)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        // Check additional value
                        i++;
                        if (i >= args.Length)
                        {
                            dpmWebIPDelete = true;
                            continue;
                        }
                        // Confirmation of the existence option
                        if (args[i].Substring(0, 1).Equals("-"))
                        {
                            dpmWebIPDelete = true;
                            i--;
                            continue;
                        }
                        if (!IPAddress.TryParse(args[i], out dpmWebIP))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.FormatError,
                                IP_Address,
                                args[i]);
                            return false;
                        }
                        break;

                    case "-dpmmanager":
                        // Same clear-or-set pattern for the DPM manager address. Invoke also
                        // checks, with IsDpmManager, that a given address belongs to a DPM
                        // manager.
                        if (dpmManagerIPDelete || dpmManagerIP != null)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        // Check additional value
                        i++;
                        if (i >= args.Length)
                        {
                            dpmManagerIPDelete = true;
                            continue;
                        }
                        // Confirmation of the existence option
                        if (args[i].Substring(0, 1).Equals("-"))
                        {
                            dpmManagerIPDelete = true;
                            i--;
                            continue;
                        }
                        if (!IPAddress.TryParse(args[i], out dpmManagerIP))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.FormatError,
                                IP_Address,
                                args[i]);
                            return false;
                        }
                        break;
                    case "-dc":
                        // -dc takes its values from OptionParamTable rather than from args. No
                        // value means clear the datacenter link, and Invoke still acts because the
                        // key is present. One value is the datacenter name, and more than one is
                        // an error. i is advanced only when a value was consumed.
                        if (OptionParamTable["-dc"].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-dc");
                            return false;
                        }
                        else if (OptionParamTable["-dc"].Length == 1)
                        {
                            dcName = OptionParamTable["-dc"][0];
                            i++;
                        }
                        break;
                    case "-vmoptimize":
                        // -vmoptimize needs exactly one value, on or off. It is stored as
                        // bool.TrueString or bool.FalseString so Invoke can put it straight into
                        // the configuration keys.
                        var vmOptValue = OptionParamTable["-vmoptimize"];
                        if (vmOptValue.Length != 1)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-vmoptimize");
                            return false;
                        }
                        switch (vmOptValue[0].ToLower())
                        {
                            case "on":
                                vmOptimize = bool.TrueString;
                                break;
                            case "off":
                                vmOptimize = bool.FalseString;
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.ValueUnKnown,
                                    "-vmoptimize",
                                    vmOptValue[0]);
                                return false;
                        }
                        i++;
                        break;
                    case "-loadbound":
                        // -loadbound takes one to four key=percent pairs, such as 'high=80 du=70
                        // dl=40 low=20'. Each key maps to one configuration key, and each percent
                        // must be 0 to 100; uint.TryParse also rejects negative numbers. Naming
                        // the same key twice fails. The order between the bounds is checked later
                        // in Invoke, after the new values are merged with the group's current
                        // ones.
                        var lbValue = OptionParamTable["-loadbound"];
                        if (lbValue.Length < 1 || lbValue.Length > 4)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-loadbound");
                            return false;
                        }
                        foreach (var idParams in lbValue)
                        {
                            // Splitting on '=' must give exactly two parts, so 'high80' and
                            // 'high=8=0' are both rejected.
                            var kv = idParams.Split(new char[] { '=' });
                            if (kv.Length != 2)
                            {
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError,
                                    "-loadbound",
                                    idParams);
                                return false;
                            }
                            uint percent;
                            if (!uint.TryParse(kv[1], out percent) || percent > 100)
                            {
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.InvalidValueError,
                                    "-loadbound",
                                    idParams);
                                return false;
                            }
                            string configurationKey = "";
                            switch (kv[0].ToLower())
                            {
                                case "high":
                                    configurationKey = "HighLoadBound";
                                    break;
                                case "low":
                                    configurationKey = "LowLoadBound";
                                    break;
                                case "du":
                                    configurationKey = "DesiredLoadUB";
                                    break;
                                case "dl":
                                    configurationKey = "DesiredLoadLB";
                                    break;
                                default:
                                    ParameterCheckErrorString = string.Format(
                                       CultureInfo.CurrentCulture,
                                       Resource.InvalidValueError,
                                       "-loadbound",
                                       kv[0]);
                                    return false;
                            }
                            // The configuration key, not the typed text, is checked for
                            // duplicates, so 'high=80 HIGH=90' is rejected as well.
                            if (loadBoundParams.ContainsKey(configurationKey))
                            {
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.AlreadyDefined,
                                    "-loadbound",
                                    kv[0]);
                                return false;
                            }
                            loadBoundParams.Add(configurationKey, percent.ToString());
                            // i moves once per pair, stepping over the values this case has
                            // already read from the table.
                            i++;
                        }
                        break;
                    case "-reserve":
                        // -reserve takes exactly one value, 0 to 9. A value that isn't a
                        // non-negative integer fails uint.TryParse.
                        var rsValue = OptionParamTable["-reserve"];
                        if (rsValue.Length != 1)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-reserve");
                            return false;
                        }
                        uint numValue;
                        if (!uint.TryParse(rsValue[0], out numValue) || numValue > 9)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "-reserve",
                                rsValue[0]);
                            return false;
                        }
                        numReserveMachines = (int)numValue;
                        i++;
                        break;
                    case "-prestriction":
                        // -prestriction takes exactly one value: on maps to Enabled and off to
                        // Disabled. An empty placementRestriction later means the option was not
                        // given.
                        var pstrValue = OptionParamTable["-prestriction"];
                        if (pstrValue.Length != 1)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-prestriction");
                            return false;
                        }
                        switch (pstrValue[0].ToLower())
                        {
                            case "on":
                                placementRestriction = "Enabled";
                                break;
                            case "off":
                                placementRestriction = "Disabled";
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.ValueUnKnown,
                                    "-prestriction",
                                    pstrValue[0]);
                                return false;
                        }
                        i++;
                        break;

                    case "-domain":
                        // -domain takes one to three values in order: domain suffix, account and
                        // password. Missing later values stay null, and Invoke uses the account
                        // and password only for Windows groups. i skips every value given.
                        var domValue = OptionParamTable["-domain"];
                        if (domValue.Length < 1 || domValue.Length > 3)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-domain");
                            return false;
                        }
                        domainSuffixName = domValue[0];
                        if (domValue.Length >= 2)
                        {
                            domainAccount = domValue[1];
                        }
                        if (domValue.Length >= 3)
                        {
                            domainPassword = domValue[2];
                        }
                        i += domValue.Length;
                        break;

                    case "-dns":
                        // -dns takes up to three name server addresses, primary first, and each
                        // one given must parse as an IP address. dnsSetting is set even when no
                        // value follows, and Invoke then still writes a DNS network definition
                        // without addresses.
                        var dnsValue = OptionParamTable["-dns"];
                        if (dnsValue.Length < 0 || dnsValue.Length > 3)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.InvalidValueError,
                                "Option",
                                "-dns");
                            return false;
                        }
                        if (dnsValue.Length >= 1 && !IPAddress.TryParse(dnsValue[0], out primaryIpAddress))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.FormatError,
                                "-dns",
                                dnsValue[0]);
                            return false;
                        }
                        if (dnsValue.Length >= 2 && !IPAddress.TryParse(dnsValue[1], out secondaryIpAddress))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.FormatError,
                                "-dns",
                                dnsValue[1]);
                            return false;
                        }
                        if (dnsValue.Length >= 3 && !IPAddress.TryParse(dnsValue[2], out tertiaryIpAddress))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.FormatError,
                                "-dns",
                                dnsValue[2]);
                            return false;
                        }
                        dnsSetting = true;
                        i += dnsValue.Length;

                        break;
                    case "-resource":
                        // Mirror of -vms: a repeat or an earlier -vms is rejected, and no value or
                        // a following option clears the resource pool link.
                        if (resourcePoolDelete || !string.IsNullOrEmpty(resourcePool))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        if (vmsModelDelete || !string.IsNullOrEmpty(vmsModel))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.NotSpecifyWith,
                                args[i],
                                "-vms");
                            return false;
                        }
                        // Check additional value
                        i++;
                        if (i >= args.Length)
                        {
                            resourcePoolDelete = true;
                            continue;
                        }
                        // Confirmation of the existence option
                        if (args[i].Substring(0, 1).Equals("-"))
                        {
                            resourcePoolDelete = true;
                            i--;
                            continue;
                        }
                        resourcePool = args[i];
                        break;
                    case "-balancelevel":
                        // -balancelevel needs exactly one value from 0, 1, 2, 3, none or inherit,
                        // compared ordinally ignoring case. It is stored lowercased, so 'NONE'
                        // becomes 'none' and Invoke can test it with ==.
                        if (OptionParamTable["-balancelevel"].Length == 0
                        || OptionParamTable["-balancelevel"].Length > 1)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.FormatError,
                                "Option",
                                "-balancelevel");
                            return false;
                        }
                        if (!OptionParamTable["-balancelevel"][0].Equals("0", StringComparison.OrdinalIgnoreCase)
                            && !OptionParamTable["-balancelevel"][0].Equals("1", StringComparison.OrdinalIgnoreCase)
                            && !OptionParamTable["-balancelevel"][0].Equals("2", StringComparison.OrdinalIgnoreCase)
                            && !OptionParamTable["-balancelevel"][0].Equals("3", StringComparison.OrdinalIgnoreCase)
                            && !OptionParamTable["-balancelevel"][0].Equals("none", StringComparison.OrdinalIgnoreCase)
                            && !OptionParamTable["-balancelevel"][0].Equals("inherit", StringComparison.OrdinalIgnoreCase))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.IllegalValueError,
                                "Option",
                                "-balancelevel");
                            return false;
                        }
                        balanceLevel = OptionParamTable["-balancelevel"][0].ToLower();
                        i++;
                        break;
                    case "-scaleoutgroup":
                        // Any -scaleoutgroup turns scale-out on unless an off value is met. Its
                        // values come from OptionParamTable, and i moves once per value. Accepted
                        // values are on, off on its own, and key=value settings such as
                        // 'max=unlimited min=2 scaleoutcount=3 shutdown=on'.
                        isSpecifyScaleOutGroup = true;
                        scaleOutGroup = true;

                        // Keys that need a value. When one of these appears without a value, the
                        // error is the same message used elsewhere for an option with its value
                        // missing, instead of an invalid-value message.
                        var errunionTarget = new List<string>() { "max", "min", "scaleoutcount", "scaleincount", "shutdown" };

                        if (OptionParamTable["-scaleoutgroup"].Length <= 0)
                        {
                            SetMessage(Resource.FormatError, "-scaleoutgroup", "");
                            return false;
                        }

                        foreach (string unionTarget in OptionParamTable["-scaleoutgroup"])
                        {
                            if (unionTarget.ToLower() == "on")
                            {
                                i++;
                                continue;
                            }

                            // off must be the only value, so 'off max=5' fails. Otherwise the loop
                            // ends here and scaleOutGroup stays false.
                            if (unionTarget.ToLower() == "off")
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
                            else
                            {
                                // RemoveEmptyEntries drops empty parts. 'max=' splits to just
                                // 'max' and fails as a missing value, '=' splits to nothing and is
                                // skipped, and 'max=5=6' gives three parts and is rejected.
                                string[] keyvalue = unionTarget.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                                if (keyvalue.Length == 0)
                                {
                                    i++;
                                    continue;
                                }

                                if (keyvalue.Length != 2)
                                {
                                    if (errunionTarget.Contains(keyvalue[0]))
                                    {
                                        SetMessage(Resource.OptionError, keyvalue[0]);
                                    }
                                    else
                                    {
                                        SetMessage(Resource.InvalidValueError, "-scaleoutgroup", unionTarget);
                                    }
                                    return false;
                                }

                                switch (keyvalue[0].ToLower())
                                {
                                    case "max":
                                        // unlimited is stored as 0. Invoke's max/min check skips a
                                        // maximum of 0, so any minimum is allowed with it.
                                        if (keyvalue[1].ToLower() == "unlimited")
                                        {
                                            maxRunning = 0;
                                            isMaxRunning = true;
                                            break;
                                        }
                                        if (!int.TryParse(keyvalue[1], out maxRunning))
                                        {
                                            SetMessage(Resource.InvalidValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        if (maxRunning < 1 || 10000 < maxRunning)
                                        {
                                            SetMessage(Resource.IllegalValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        isMaxRunning = true;
                                        break;
                                    case "min":
                                        if (!int.TryParse(keyvalue[1], out minRunning))
                                        {
                                            SetMessage(Resource.InvalidValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        if (minRunning < 0 || 10000 < minRunning)
                                        {
                                            SetMessage(Resource.IllegalValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        isMinRunning = true;
                                        break;
                                    case "scaleoutcount":
                                        if (!int.TryParse(keyvalue[1], out scaleOutCount))
                                        {
                                            SetMessage(Resource.InvalidValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        if (scaleOutCount < 1 || 100 < scaleOutCount)
                                        {
                                            SetMessage(Resource.IllegalValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        isScaleOutCount = true;
                                        break;
                                    case "scaleincount":
                                        if (!int.TryParse(keyvalue[1], out scaleInCount))
                                        {
                                            SetMessage(Resource.InvalidValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        if (scaleInCount < 1 || 100 < scaleInCount)
                                        {
                                            SetMessage(Resource.IllegalValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        isScaleInCount = true;
                                        break;
                                    case "shutdown":
                                        // shutdown accepts only on or off, ignoring case.
                                        // isSpecifyShutdown is set only after one of them matched.
                                        if (keyvalue[1].ToLower() == "on")
                                        {
                                            isShutdown = true;
                                        }
                                        else if (keyvalue[1].ToLower() == "off")
                                        {
                                            isShutdown = false;
                                        }
                                        else
                                        {
                                            SetMessage(Resource.IllegalValueError, keyvalue[0], keyvalue[1]);
                                            return false;
                                        }
                                        isSpecifyShutdown = true;
                                        break;
                                    // on or off written as a key with a value, such as 'on=1', is
                                    // rejected. A key not in this switch is reported as an option
                                    // that doesn't exist.
                                    case "on":
                                    case "off":
                                        SetMessage(Resource.InvalidValueError, "-scaleoutgroup", string.Join(" ", OptionParamTable["-scaleoutgroup"]));
                                        return false;
                                    default:
                                        SetMessage(Resource.OptionNoExistError, keyvalue[0]);
                                        return false;
                                }
                                // Moves i past the value just handled, so the outer loop doesn't
                                // read it as an option.
                                i++;
                            }
                        }
                        break;

                    case "-mailto":
                        // -mailto may be given once. A non-empty mail means it was already given.
                        if (!string.IsNullOrEmpty(mail))
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        if (++i >= args.Length)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.OptionError,
                                args[i - 1]);
                            return false;
                        }
                        mail = args[i];
                        break;
                    case "-higherpolicy":
                        if (this.hasSetHigherPolicy)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.AlreadyDefined,
                                "Parameter",
                                args[i]);
                            return false;
                        }
                        // The value is read from args, but OptionParamTable must also hold at
                        // least one value for -higherpolicy. If either is missing, the option
                        // error is reported.
                        if (++i >= args.Length || OptionParamTable["-higherpolicy"].Length == 0)
                        {
                            ParameterCheckErrorString = string.Format(
                                CultureInfo.CurrentCulture,
                                Resource.OptionError,
                                args[i - 1]);
                            return false;
                        }
                        try
                        {
                            // ConvertToBool decides which strings are accepted, and the message of
                            // any exception it throws becomes the parse error.
                            this.higherPolicy = Util.Utility.ConvertToBool("-higherpolicy", args[i]);
                            this.hasSetHigherPolicy = true;
                        }
                        catch (Exception ex)
                        {
                            ParameterCheckErrorString = ex.Message;
                            return false;
                        }
                        break;
                    default:
                        SetMessage(Resource.InvalidValueError, "Parameter", args[i]);
                        return false;
                }
            }
            // Reaching this point means every option was parsed. Invoke relies on the fields set
            // above.
            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// Invoke group updating
        /// </summary>
        protected override string Invoke()
        {
            // Checks the parsed options against the target group and sends the changes. An
            // ArgumentException stops the run, but proxy calls made before it, such as
            // SetOptimizedPlacement, have already been sent, and this method doesn't undo them.
            // defer stays false, so the group save below passes false.
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            bool defer = false;

            // group and updateGroup are the same object. defaultModel may be null, and several
            // steps below then fall back to the group itself.
            group = Utility.GetGroupFromPath(groupPath);

            ServerGroup updateGroup = group;
            ServerGroup defaultModel = Utility.GetDefaultModel(group);

            // A group of Unknown type can't be updated. A Container group is reported as not found
            // under its path.
            if (group.Type == ServerGroupType.Unknown)
            {
                throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.TypeError,
                            "GroupType",
                            group.Type));
            }

            if (group.SubType == ServerGroupSubType.Container)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "GroupName", groupPath));
            }

            // The machine type is the group's own type or, for a General group, the type of its
            // first subgroup, and it decides which options apply. A General group with no
            // subgroups gives Unknown and fails here.
            ServerGroupType machieType = GetMachienType(proxy);
            ServerGroupSubType subType = updateGroup.SubType;

            if (machieType == ServerGroupType.Unknown)
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.TypeError,
                    "MachieType",
                    machieType));
            }

            // Virtual network changes need a VM group: either the group itself or, otherwise, its
            // first subgroup must be of VM type. The error shows the subgroup's type when there is
            // one, and the group's type otherwise.
            if (vnetDelete || vmUpdateFlg)
            {
                if (group.Type != ServerGroupType.VM)
                {
                    ServerGroupCollection tmpGroups = proxy.EnumerateSubgroup(group.Identifier);
                    if (tmpGroups == null || tmpGroups.Count < 1 || tmpGroups[0].Type != ServerGroupType.VM)
                    {
                        throw new ArgumentException(string.Format(
                               CultureInfo.CurrentCulture,
                               Resource.TypeError,
                               "ModelType",
                               tmpGroups != null && tmpGroups.Count > 0 ? tmpGroups[0].Type : group.Type));
                    }
                }
            }

            // Setting or clearing policies is refused for Category groups.
            if (policyDelete || policyNames != null)
            {
                if (group.Type == ServerGroupType.Category || group.SubType == ServerGroupSubType.Container)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotSpecify2,
                        "Category/Tenant",
                        "-policy"));
                }
            }

            // An account password is accepted only for General groups.
            if (!string.IsNullOrEmpty(password))
            {
                if (group.Type != ServerGroupType.General)
                {
                    throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.TypeError,
                            "GroupType",
                            group.Type));
                }
            }

            // -pool applies only to General groups, where the parsed range replaces
            // PoolServerSearchMode.
            if (poolUpdateFlg && group.Type == ServerGroupType.General)
            {
                updateGroup.PoolServerSearchMode = poolRange;
            }
            else if (poolUpdateFlg && group.Type != ServerGroupType.General)
            {
                throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
            }

            // A given priority that differs from the group's is set on the group. Otherwise, when
            // a default model exists, the group takes the model's priority. For example, priority
            // 5 on a group at 3 sets 5; with no -priority and a model at 7, the group gets 7.
            if (groupPriority != 0 && groupPriority != group.Priority)
            {
                updateGroup.Priority = (int)groupPriority;
            }
            else if (defaultModel != null)
            {
                updateGroup.Priority = defaultModel.Priority;
            }

            // A mail address is accepted only for General groups.
            if (!string.IsNullOrEmpty(mail))
            {
                if (group.Type != ServerGroupType.General)
                {
                    throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.TypeError,
                            "GroupType",
                            group.Type));
                }
                updateGroup.MailTo = mail;
            }

            // A VMS model name is resolved to a resource pool through its parent id.
            // ResourceGroupId is set from each key returned, so with several keys the last one
            // enumerated is kept. Non-VM groups are rejected both for setting and for clearing the
            // model.
            if (!string.IsNullOrEmpty(vmsModel) && group.Type == ServerGroupType.VM)
            {
                var vmsModels = proxy.GetResourcePool(Util.Utility.VMSModel(vmsModel).ParentId);
                if (vmsModels == null || vmsModels.Count == 0)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.InvalidValueError,
                        "VMSModelName",
                        vmsModel));
                }
                foreach (ResourcePoolCompound rpc in vmsModels.Keys)
                {
                    updateGroup.ResourceGroupId = rpc.Identifier;
                }
            }
            else if (!string.IsNullOrEmpty(vmsModel) && group.Type != ServerGroupType.VM)
            {
                throw new ArgumentException(string.Format(
                     CultureInfo.CurrentCulture,
                     Resource.TypeError,
                     "GroupType",
                     group.Type));
            }
            else if (vmsModelDelete && group.Type == ServerGroupType.VM)
            {
                updateGroup.ResourceGroupId = Guid.Empty;
            }
            else if (vmsModelDelete && group.Type != ServerGroupType.VM)
            {
                throw new ArgumentException(string.Format(
                      CultureInfo.CurrentCulture,
                      Resource.TypeError,
                      "GroupType",
                      group.Type));
            }

            // Resource pools are refused when the machine type is neither VM nor Category and the
            // group has no sub type. They are also refused for groups of Organization sub type.
            if (!string.IsNullOrEmpty(resourcePool) || resourcePoolDelete)
            {
                if (machieType != ServerGroupType.VM && machieType != ServerGroupType.Category && subType == ServerGroupSubType.None)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        machieType));
                }

                if (updateGroup.SubType == ServerGroupSubType.Organization)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.InvalidValueError,
                        "Parameter",
                        "-resource"));
                }

                if (resourcePoolDelete)
                {
                    updateGroup.ResourceGroupId = Guid.Empty;
                }
                else
                {
                    Guid resourceId = Guid.Empty;
                    // The pool is looked up by name, ignoring case, among the pools
                    // EnumerateAvailableResourcePool returns for this group. The first match wins,
                    // and no match raises a not-found error.
                    foreach (var resourcePoolCompound in proxy.EnumerateAvailableResourcePool(group.Identifier, false))
                    {
                        if (resourcePoolCompound.Name.Equals(resourcePool, StringComparison.OrdinalIgnoreCase))
                        {
                            resourceId = resourcePoolCompound.Identifier;
                            break;
                        }
                    }

                    if (resourceId == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "ResourcePoolName", resourcePool));
                    }

                    updateGroup.ResourceGroupId = resourceId;
                }
            }

            // OptimizedStartup is written at once, before the group is saved. It goes to the
            // default model when that model is a VMServer, and to the group otherwise. 'none' is
            // sent as an empty string. Machine types other than VM, VMServer and Category are
            // rejected.
            if (optimizedFlg != null)
            {
                if (machieType != ServerGroupType.VM && machieType != ServerGroupType.VMServer && machieType != ServerGroupType.Category)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "MachineType",
                        machieType));
                }

                ServerGroup modelGroup = defaultModel != null && defaultModel.Type == ServerGroupType.VMServer ? defaultModel : updateGroup;
                optimizedStartup = new Dictionary<string, string>();
                optimizedStartup["OptimizedStartup"] = optimizedFlg == "none" ? string.Empty : optimizedFlg;
                proxy.SetOptimizedPlacement(modelGroup.Identifier, optimizedStartup);
            }

            // The DPM web address is taken for a VM group only; with no value it is cleared.
            if (!(dpmWebIP == null) && machieType != ServerGroupType.VM)
            {
                throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
            }
            if (dpmWebIPDelete && machieType != ServerGroupType.VM)
            {
                throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
            }
            // dpmWebIP is null in the clearing case, so this one assignment covers both setting
            // and clearing.
            if (dpmWebIP != null || dpmWebIPDelete)
            {
                updateGroup.DpmWebIpAddress = dpmWebIP;
            }

            // For VM and Category machine types, a new DPM manager address must be recognised by
            // IsDpmManager. Clearing assigns dpmManagerIP, which is null in that case. Any other
            // machine type reaches the last branch and fails.
            if (!(dpmManagerIP == null)
                && (machieType == ServerGroupType.VM || machieType == ServerGroupType.Category))
            {
                if (Util.ManagerUtility.IsDpmManager(dpmManagerIP.ToString()) == false)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.NotFound,
                        "DPMManager",
                        dpmManagerIP));
                }
                updateGroup.DpmManagerIpAddress = dpmManagerIP;
            }
            else if (dpmManagerIPDelete
                && (machieType == ServerGroupType.VM || machieType == ServerGroupType.Category))
            {
                updateGroup.DpmManagerIpAddress = dpmManagerIP;
            }
            else if (!(dpmManagerIP == null) || dpmManagerIPDelete)
            {
                if ((machieType != ServerGroupType.VM)
                && (machieType != ServerGroupType.Category))
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
                }
            }

            // -dc is handled whenever the option appeared, even with no value. The link is cleared
            // first and then, if a name was given, set to that datacenter's Guid. Only VMServer
            // machine types accept it.
            if (OptionParamTable.ContainsKey("-dc"))
            {
                if (machieType != ServerGroupType.VMServer)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
                }

                // Clear setting
                group.ResourceGroupId = Guid.Empty;
                if (!string.IsNullOrEmpty(dcName))
                {
                    int count = 0;
                    // The datacenter is looked up by name in the virtual view. It must exist, be
                    // of Datacenter type and match only once; a count above 1 is reported as a
                    // duplicate.
                    var phyGroup = Utility.GetTargetTreeNodeItem(ViewType.VirtualView, dcName, out count);
                    if (phyGroup == null)
                    {
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.NotFound,
                            "DataCenter",
                            dcName));
                    }
                    if (phyGroup.PhysicalGroupType != PhysicalGroupType.Datacenter)
                    {
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.TypeError,
                            "DataCenter",
                            dcName));
                    }
                    if (1 < count)
                    {
                        throw new ArgumentException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resource.DuplicateSpecify,
                            "DataCenter",
                            dcName));
                    }
                    group.ResourceGroupId = phyGroup.Guid;
                }
            }
            // Collects the VMServer-only settings so they go out together in one
            // SetOptimizedPlacement call: to the default model if there is one, otherwise to the
            // group.
            Dictionary<string, string> updateConfigurationKeys = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(vmOptimize))
            {
                if (machieType != ServerGroupType.VMServer)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
                }
                updateConfigurationKeys.Add("VMOptimizationIsAvailable", vmOptimize);
            }
            if (OptionParamTable.ContainsKey("-loadbound"))
            {
                if (machieType != ServerGroupType.VMServer)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
                }
                var loadBoundValues = new Dictionary<string, int>();
                // Each bound's current value comes from the default model's or the group's
                // ExtendedParameters and is replaced by any new value; int.TryParse leaves 0 when
                // the stored text isn't a number. Only new values are sent. The merged set must
                // satisfy low <= dl <= du <= high. For example, with stored high=80, du=70, dl=40
                // and low=20, giving du=90 fails because 90 > 80.
                foreach (string key in new string[4] { "HighLoadBound", "DesiredLoadUB", "DesiredLoadLB", "LowLoadBound" })
                {
                    int tmpValue = 0;
                    int.TryParse(GetExtendedParameter(key, defaultModel, updateGroup), out tmpValue);
                    loadBoundValues.Add(key, tmpValue);
                    if (loadBoundParams.ContainsKey(key))
                    {
                        updateConfigurationKeys.Add(key, loadBoundParams[key]);
                        int.TryParse(loadBoundParams[key], out tmpValue);
                        loadBoundValues[key] = tmpValue;
                    }
                }
                if (loadBoundValues["DesiredLoadLB"] > loadBoundValues["DesiredLoadUB"])
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        "dl or du of -loadbound",
                        loadBoundValues["DesiredLoadUB"]));
                }
                if (loadBoundValues["DesiredLoadUB"] > loadBoundValues["HighLoadBound"])
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        "du or high of -loadbound",
                        loadBoundValues["HighLoadBound"]));
                }
                if (loadBoundValues["DesiredLoadLB"] < loadBoundValues["LowLoadBound"])
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.IllegalValueError,
                        "dl or low of -loadbound",
                        loadBoundValues["LowLoadBound"]));
                }
            }
            // The reserve count is written even when it is 0, because the presence of the option
            // key, not the value, decides.
            if (OptionParamTable.ContainsKey("-reserve"))
            {
                if (machieType != ServerGroupType.VMServer)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
                }
                updateConfigurationKeys.Add("NumReserveMachines", numReserveMachines.ToString());
            }
            // Placement restriction is sent as Enabled or Disabled, for VMServer machine types
            // only.
            if (!string.IsNullOrEmpty(placementRestriction))
            {
                if (machieType != ServerGroupType.VMServer)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "GroupType",
                        group.Type));
                }
                updateConfigurationKeys.Add("PlacementRestriction", placementRestriction);
            }
            if (updateConfigurationKeys.Count > 0)
            {
                if (defaultModel != null)
                {
                    proxy.SetOptimizedPlacement(defaultModel.Identifier, updateConfigurationKeys);
                }
                else
                {
                    proxy.SetOptimizedPlacement(updateGroup.Identifier, updateConfigurationKeys);
                }
            }

            // Scale-out settings are for General groups only. ScaleOutGroup is always written when
            // the option was given, but the counts and shutdown mode are written only when
            // scale-out stays on, so 'off' keeps the stored counts. The check uses the group's
            // resulting values, so a new max can clash with a stored min: max=5 against a stored
            // min of 10 is rejected, while max=unlimited (0) never is.
            if (isSpecifyScaleOutGroup)
            {
                if (updateGroup.Type != ServerGroupType.General)
                {
                    throw new ArgumentException(Resource.NotSpecifyScaleOutGroup);
                }

                updateGroup.ScaleOutGroup = scaleOutGroup;

                if (isMaxRunning && scaleOutGroup)
                {
                    updateGroup.MaxRunningCount = maxRunning;
                }

                if (isMinRunning && scaleOutGroup)
                {
                    updateGroup.MinRunningCount = minRunning;
                }

                if (isScaleOutCount && scaleOutGroup)
                {
                    updateGroup.ScaleOutCount = scaleOutCount;
                }

                if (isScaleInCount && scaleOutGroup)
                {
                    updateGroup.ScaleInCount = scaleInCount;
                }

                if (isSpecifyShutdown && scaleOutGroup)
                {
                    updateGroup.ScaleInMode = isShutdown ? ScaleInMode.Shutdown : ScaleInMode.NoShutdown;
                }

                if (updateGroup.ScaleOutGroup && 0 < updateGroup.MaxRunningCount && updateGroup.MaxRunningCount < updateGroup.MinRunningCount)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-scaleoutgroup", "max < min"));
                }
            }

            // -higherpolicy is accepted only for group types that Utility.IsModel accepts.
            if (hasSetHigherPolicy)
            {
                if (!Utility.IsModel(updateGroup.Type))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-higherpolicy"));
                }
                updateGroup.UseHigherPolicy = higherPolicy;
            }

            // With -policy values, the group and the policy list from GetAvailablePolicy are saved
            // together. With a clearing -policy an empty list is sent. Otherwise the group alone
            // is saved.
            if (policyNames != null)
            {
                var details = GetServerGroupPolicyDetail(updateGroup, Utility.GetAvailablePolicy(policyNames), defaultModel);
                proxy.UpdateServerGroupAndPolicies(details);
            }
            else if (policyDelete)
            {
                var details = GetServerGroupPolicyDetail(updateGroup, new List<string>(), defaultModel);
                proxy.UpdateServerGroupAndPolicies(details);
            }
            else
            {
                proxy.UpdateGroup(updateGroup, defer);
            }

            // A group's priority is its default model's (copied onto the group above when none is given).
            if (groupPriority != 0 && defaultModel != null && defaultModel.Priority != (int)groupPriority)
            {
                // Runs after the group has been saved, and only when a priority was given and the
                // model's differs. For example, -priority 4 with the model at 2 writes 4 to the
                // model.
                defaultModel.Priority = (int)groupPriority;
                proxy.UpdateGroup(defaultModel, false);
            }

            // The virtual network is set after the group save, from the parsed port array, or from
            // an empty array when clearing.
            if (vmUpdateFlg)
            {
                Utility.SetVirtualNetwork(group, virtualPortArray, true);
            }
            else if (vnetDelete)
            {
                Utility.SetVirtualNetwork(group, new string[0], true);
            }

            // The host profile parts start as null, and only those touched by -p, -domain or -dns
            // are built. od and flcs stay null.
            ElementType type = ElementType.ServerGroup;
            OsCustomSetting os = null;
            OsCustomDefinition cd = null;
            OrganizedDefinition od = null;
            List<NetworkCustomDefinition> nets = null;
            List<FirstLogonCommand> flcs = null;
            // The account password goes into a group-sourced OS setting that carries the group's
            // OS type. Marking AccountPassword lets SetHostProfile know a password was supplied.
            if (!string.IsNullOrEmpty(password))
            {
                if (os == null)
                {
                    os = new OsCustomSetting();
                }
                os.Source = ProfileSource.Group;
                os.OperatingSystemType = updateGroup.OperatingSystemType;
                os.NamedFlag = false;
                os.Name = null;
                os.DefaultPassword = password;
                this.updatePasswords["AccountPassword"] = true;
            }

            // The domain setting shares the OS setting with -p, so both end up in one profile
            // update.
            if (!string.IsNullOrEmpty(domainSuffixName))
            {
                if (os == null)
                {
                    os = new OsCustomSetting();
                }

                if (cd == null)
                {
                    cd = new OsCustomDefinition();
                }

                os.Source = ProfileSource.Group;
                cd.Source = ProfileSource.Group;
                os.OperatingSystemType = updateGroup.OperatingSystemType;
                os.NamedFlag = false;
                os.Name = null;

                // Linux and HP-UX groups get the root account and a domain suffix. Windows groups
                // get Administrator, a network name and the optional domain account and password.
                // Any other OS type fails here, after the group has already been saved.
                if (updateGroup.OperatingSystemType == OperatingSystemType.Linux
                    || updateGroup.OperatingSystemType == OperatingSystemType.LinuxIpf
                    || updateGroup.OperatingSystemType == OperatingSystemType.Hpux)
                {
                    os.DefaultAccount = @"root";
                    cd.DomainType = DomainType.Domain;
                    cd.DomainSuffix = domainSuffixName;
                }
                else if (updateGroup.OperatingSystemType == OperatingSystemType.WindowsClient
                    || updateGroup.OperatingSystemType == OperatingSystemType.WindowsServer
                    || updateGroup.OperatingSystemType == OperatingSystemType.WindowsIpf)
                {
                    os.DefaultAccount = @"Administrator";
                    cd.DomainType = DomainType.Domain;
                    cd.NetworkName = domainSuffixName;
                    if (!string.IsNullOrEmpty(domainAccount))
                    {
                        cd.DomainAccount = domainAccount;
                    }
                    if (!string.IsNullOrEmpty(domainPassword))
                    {
                        cd.DomainPassword = domainPassword;
                        this.updatePasswords["DomainPassword"] = true;
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "OperatingSystemType",
                        updateGroup.OperatingSystemType));
                }
            }

            // A single definition for NIC 1 is built. Linux types take up to three servers, HP-UX
            // only the primary, and Windows the primary and secondary. A third address for
            // Windows, or a second and third for HP-UX, is ignored. Other OS types fail after the
            // group has already been saved.
            if (dnsSetting)
            {
                nets = new List<NetworkCustomDefinition>();
                NetworkCustomDefinition def = new NetworkCustomDefinition();
                def.NicNumber = 1;
                def.Source = ProfileSource.Group;
                def.NameServerType = NameServerType.Dns;
                if (updateGroup.OperatingSystemType == OperatingSystemType.Linux
                    || updateGroup.OperatingSystemType == OperatingSystemType.LinuxIpf)
                {
                    if (primaryIpAddress != null)
                    {
                        def.PrimaryIpAddress = primaryIpAddress;
                    }
                    if (secondaryIpAddress != null)
                    {
                        def.SecondaryIpAddress = secondaryIpAddress;
                    }
                    if (tertiaryIpAddress != null)
                    {
                        def.TertiaryIpAddress = tertiaryIpAddress;
                    }
                }
                else if (updateGroup.OperatingSystemType == OperatingSystemType.Hpux)
                {
                    if (primaryIpAddress != null)
                    {
                        def.PrimaryIpAddress = primaryIpAddress;
                    }
                }
                else if (updateGroup.OperatingSystemType == OperatingSystemType.WindowsClient
                    || updateGroup.OperatingSystemType == OperatingSystemType.WindowsServer
                    || updateGroup.OperatingSystemType == OperatingSystemType.WindowsIpf)
                {
                    if (primaryIpAddress != null)
                    {
                        def.PrimaryIpAddress = primaryIpAddress;
                    }
                    if (secondaryIpAddress != null)
                    {
                        def.SecondaryIpAddress = secondaryIpAddress;
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "OperatingSystemType",
                        updateGroup.OperatingSystemType));
                }
                nets.Add(def);
            }

            // SetHostProfile is called once for all profile changes, for the group's identifier,
            // with the password flags set above.
            if (!string.IsNullOrEmpty(password) || !string.IsNullOrEmpty(domainSuffixName) || dnsSetting)
            {
                Util.Utility.SetHostProfile(type, updateGroup.Identifier, os, cd, od, nets, flcs, this.updatePasswords, true);
            }

            // Same target rule as OptimizedStartup: the VMServer default model if present,
            // otherwise the group. none and inherit are sent as an empty string, and levels 0 to 3
            // as their digit.
            if (balanceLevel != null)
            {
                if (machieType != ServerGroupType.VM
                    && machieType != ServerGroupType.VMServer
                    && machieType != ServerGroupType.Category)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.TypeError,
                        "MachineType",
                        machieType));
                }
                var modelGroup = defaultModel != null && defaultModel.Type == ServerGroupType.VMServer ? defaultModel : updateGroup;
                var opts = new Dictionary<string, string>();
                opts["BalanceLevel"] = balanceLevel == "none" || balanceLevel == "inherit" ? string.Empty : balanceLevel;
                proxy.SetOptimizedPlacement(modelGroup.Identifier, opts);
            }

            Logger.CompleteMessage();
            return null;
        }

        /// <summary>
        /// Log the contents of the parameter
        /// </summary>
        protected override void ParameterLogging()
        {
            // Builds the debug line from CommandParams and then each option with its values. The
            // third -domain value and the first -p value are replaced with **** in copies, so
            // OptionParamTable itself stays unchanged. For example, '-domain dom acct secret' is
            // logged as '-domain dom acct ****'.
            List<string> strList = new List<string>();
            strList.Add(string.Join(" ", CommandParams));

            foreach (KeyValuePair<string, string[]> kvp in OptionParamTable)
            {
                strList.Add(kvp.Key);
                if (string.Equals(kvp.Key, "-domain") && kvp.Value.Length >= 3)
                {
                    string[] value = new string[kvp.Value.Length];
                    kvp.Value.CopyTo(value, 0);
                    value[2] = "****";
                    strList.Add(string.Join(" ", value));
                }
                else if (string.Equals(kvp.Key, "-p") && kvp.Value.Length >= 1)
                {
                    string[] value = new string[kvp.Value.Length];
                    kvp.Value.CopyTo(value, 0);
                    value[0] = "****";
                    strList.Add(string.Join(" ", value));
                }
                else
                {
                    strList.Add(string.Join(" ", kvp.Value));
                }
            }
            Logger.DebugLogging(string.Format("Command Args = [{0}]", string.Join(" ", strList.ToArray())));
        }

        /// <summary>
        /// To customize format a message to be displayed
        /// </summary>
        /// <param name="format">Composite format string</param>
        /// <param name="messageParameter">The message parameter</param>
        private void SetMessage(string format, params object[] messageParameter)
        {
            // Formats the message in the current culture into ParameterCheckErrorString.
            // ParseParams calls it just before returning false.
            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, format, messageParameter);
        }

        // Reads the group field, so Invoke must assign it first. For a General group it returns
        // the type of the first subgroup that EnumerateSubgroup yields, or Unknown when there is
        // none. Any other group returns its own type.
        private ServerGroupType GetMachienType(UniversalConnectorServerClient proxy)
        {
            if (group.Type == ServerGroupType.General)
            {
                foreach (ServerGroup tmp in proxy.EnumerateSubgroup(group.Identifier))
                {
                    return tmp.Type;
                }
            }
            else
            {
                return group.Type;
            }
            return ServerGroupType.Unknown;
        }

        // Prefers the default model's stored parameter, so while a model exists the group's own
        // value is never read.
        private string GetExtendedParameter(string key, ServerGroup defaultModel, ServerGroup updateGroup)
        {
            if (defaultModel != null)
            {
                return defaultModel.ExtendedParameters[key];
            }
            else
            {
                return updateGroup.ExtendedParameters[key];
            }
        }

        // Bundles the group with the policy names for UpdateServerGroupAndPolicies; an empty list
        // is how Invoke clears the policies. DefaultModelType is left unset when there is no
        // default model.
        private ServerGroupPolicyDetail GetServerGroupPolicyDetail(ServerGroup updateGroup, List<string> policyNameList, ServerGroup defaultModel)
        {
            ServerGroupPolicyDetail detail = new ServerGroupPolicyDetail();
            detail.ServerGroup = updateGroup;
            detail.PolicyNameList = policyNameList.ToArray();
            if (defaultModel != null)
            {
                detail.DefaultModelType = defaultModel.Type;
            }
            return detail;
        }
    }
}
