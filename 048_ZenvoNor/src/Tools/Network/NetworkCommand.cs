/*
 * Defines the command-line commands that delete, show and update port groups and that create and
 * delete private VLANs, each as a PortGroupCommand subclass. Each ParseParams checks the
 * positional CommandParams and the OptionParamTable entries in a fixed order, stores the values in
 * fields, and then hands off to base.ParseParams or, for -vxlan, to ParseParamsVxlan. Invoke runs
 * after parsing succeeds. It reads those fields together with inherited lookup fields such as
 * vlanFind, deviceVlan, privateVlan and switchId, refuses invalid states by throwing
 * ArgumentException, and calls the proxy in Context.Instance. Show prints its rows through
 * ShowUtility and returns null, while the other commands return the proxy's result string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools.Util;
using System.Globalization;

namespace ZenvoNor.Tools.Network
{
    #region PortGroup
    /// <summary>
    /// Contains below command for port group.
    ///     portgroup delete
    ///     portgroup show
    ///     portgroup update
    /// </summary>
    #region PortGroupDelete
    /// <summary>
    /// delete portgroup command
    /// </summary>
    [Command("portgroup delete", Help = "COMMANDPortGroupDelete", Description = "TargetPortGroupDelete")]
    [Command("delete portgroup", Alias = "portgroup delete")]
    [CommandConstants(MinParamNumber = 3, MaxParamNumber = 4, Options = new string[] { OPTION_VXLAN })]
    class PortGroupDelete : PortGroupCommand
    {
        /// <summary>
        /// Define Option Name
        /// </summary>
        private const string OPTION_VXLAN = "-vxlan";
        #region Parameter Analysis
        /// <summary>
        /// Check the specified command line parameters and execute 
        /// parameter value analysis.
        /// </summary>
        /// <param name="args">Execute command and option</param>
        /// <returns>Result of analysis</returns>
        protected override bool ParseParams(string[] args)
        {
            // The positional order is port group name, network device name, then path, and each
            // must be non-empty. When -vxlan is given, ParseParamsVxlan replaces base.ParseParams,
            // so exactly one of the two runs.
            Logger.StartMessage();
            // PortGroup
            if (String.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PortGroupName");
                return false;
            }
            portGroupName = CommandParams[0];
            // DistributedVirtualSwitch
            if (String.IsNullOrEmpty(this.CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkDeviceName");
                return false;
            }
            this.networkDeviceName = CommandParams[1];
            // Path
            if (String.IsNullOrEmpty(this.CommandParams[2]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = CommandParams[2];

            Logger.CompleteMessage();
            // Invoke tests the same -vxlan key to pick its proxy call, so the parsing route chosen
            // here and the delete call made later always agree.
            if (OptionParamTable.ContainsKey(OPTION_VXLAN))
            {
                return ParseParamsVxlan();
            }
            return base.ParseParams(args);
        }
        #endregion

        #region Invoke Operation
        /// <summary>
        /// Invoke delete operation on proxy.
        /// </summary>
        /// <returns>log</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // vlanFind is checked before the branch, so a -vxlan delete that finds nothing is also
            // reported as PortGroupName not found.
            if (!this.vlanFind)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "PortGroupName", portGroupName));
            }
            string str;
            if (OptionParamTable.ContainsKey(OPTION_VXLAN))
            {
                // The VXLAN branch passes only vxlan.Identifier, and switchId is not used here.
                str = Context.Instance.Proxy.DeleteVxlan(vxlan.Identifier);
            }
            else
            {
                // Any PortGroupType bit outside the mask 0x10002 blocks the delete. For example, a
                // type value of 2 gives 2 & ~0x10002 = 0 and is allowed, while 4 gives 4 and is
                // refused.
                if ((((int)deviceVlan.PortGroupType) & ~0x10002) > 0)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotDelete, "NetworkType"));
                }
                // DeleteVLAN takes an array of identifiers plus the switch, so the single port
                // group is wrapped in a one-element array.
                Guid[] vlanIds = new Guid[] { deviceVlan.Identifier };
                str = Context.Instance.Proxy.DeleteVLAN(vlanIds, switchId);
            }

            Logger.CompleteMessage();
            return str;
        }
        #endregion
    }
    #endregion

    #region PortGroupShow
    /// <summary>
    /// show portgroup command
    /// </summary>
    [Command("portgroup show", Help = "COMMANDPortGroupShow", Description = "TargetPortGroupShow")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 3, Options = new string[] { OPTION_PRIVATE, OPTION_BANDCONTROL, OPTION_VERTICAL, OPTION_VXLAN })]
    [Command("show portgroup", Alias = "portgroup show")]
    class PortGroupShow : PortGroupCommand
    {
        // Specify private vlan option flag.
        private bool privateVlanFlag = false;
        // Specify band control option flag.
        private bool bandcontrolFlag = false;
        // Specify vertical output option flag.
        private bool verticalFlag = false;
        // Specify vxlan option flag.
        private bool vxlanFlag = false;

        #region Parameter Analysis
        /// <summary>
        /// Check the specified command line parameters and execute 
        /// parameter value analysis.
        /// </summary>
        /// <param name="args">Execute command and option</param>
        /// <returns>Result of analysis</returns>
        protected override bool ParseParams(string[] args)
        {
            // Show takes one positional path. -private, -bandcontrol and -vertical are bare flags
            // that must carry no values, so "-private x" is rejected with FormatError. The value
            // count of -vxlan is not checked here.
            Logger.StartMessage();

            // Path
            if (String.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = CommandParams[0];
            // -private
            // It does not omit a specified thing.
            if (OptionParamTable.ContainsKey(OPTION_PRIVATE) && (OptionParamTable[OPTION_PRIVATE].Length > 0))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", OPTION_PRIVATE);
                return false;
            }
            // -bandcontrol
            // It does not omit a specified thing.
            if (OptionParamTable.ContainsKey(OPTION_BANDCONTROL) && (OptionParamTable[OPTION_BANDCONTROL].Length > 0))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", OPTION_BANDCONTROL);
                return false;
            }
            // -vertical
            // It does not omit a specified thing.
            if (OptionParamTable.ContainsKey(OPTION_VERTICAL) && (OptionParamTable[OPTION_VERTICAL].Length > 0))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", OPTION_VERTICAL);
                return false;
            }

            // The flags are recorded only after the value checks pass, so a rejected option never
            // leaves a flag set.
            privateVlanFlag = OptionParamTable.ContainsKey(OPTION_PRIVATE);
            bandcontrolFlag = OptionParamTable.ContainsKey(OPTION_BANDCONTROL);
            vxlanFlag = OptionParamTable.ContainsKey(OPTION_VXLAN);

            // The three content options are pairwise exclusive. For example, "-private -vxlan"
            // fails with NotSpecifyWith, while -vertical may be combined with any of them.
            if (privateVlanFlag && bandcontrolFlag)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-bandcontrol", "-private");
                return false;
            }
            if (privateVlanFlag && vxlanFlag)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-vxlan", "-private");
                return false;
            }
            if (bandcontrolFlag && vxlanFlag)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-vxlan", "-bandcontrol");
                return false;
            }
            // verticalFlag only changes the output layout chosen at the end of Invoke, never which
            // data is fetched.
            verticalFlag = OptionParamTable.ContainsKey(OPTION_VERTICAL);

            Logger.CompleteMessage();
            // Analysis of vxlan option parameter
            if (vxlanFlag)
            {
                return ParseParamsVxlan();
            }
            // analysis of command line parameter.
            return base.ParseParams(args);
        }
        #endregion

        #region Invoke Operation
        /// <summary>
        /// Invoke show operation on proxy.
        /// </summary>
        /// <returns>log</returns>
        protected override string Invoke()
        {
            // Builds results as a map from a device or scope name to its row array, filled by
            // exactly one of three branches selected by the flags parsed earlier.
            Logger.StartMessage();
            // Show result.
            Dictionary<string, Dictionary<string, string>[]> results = new Dictionary<string, Dictionary<string, string>[]>();

            // '-private' specified
            if (this.privateVlanFlag)
            {
                // Confirm whether the object is 'VMServer'.
                // 'Private VLAN' is not supported by VMServer.
                if ((this.targetNode.MachineType & MachineType.VMServer) == MachineType.VMServer)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.PrivateVlanNoExistError, "NetworkType"));
                }

                // Execute 'EnumeratePrivateVlanBydvSwitchId' method in proxy.
                // Key is NetworkDevice Name, value is PrivateVlan info.
                Dictionary<string, PrivateVlan[]> privateVlanInfo = new Dictionary<string, PrivateVlan[]>();
                // Each device gets one proxy call. Because the indexer assigns by Name, a later
                // device with the same name overwrites the earlier entry.
                foreach (NetworkDevice device in this.deviceList)
                {
                    privateVlanInfo[device.Name] = Context.Instance.Proxy.EnumeratePrivateVlanBydvSwitchId(device.Identifier);
                }

                // Key is NetworkDevice Name, value is PortGroupInfo.
                foreach (KeyValuePair<string, PrivateVlan[]> pair in privateVlanInfo)
                {
                    // Execute 'GetPrivateVlanInfo' method in ShowUtility.
                    results[pair.Key] = ShowUtility.GetPrivateVlanInfo(pair.Key, pair.Value);
                }
            }
            // '-vxlan' specified
            else if (this.vxlanFlag)
            {
                // key is scope name, value is vxlan setting list
                Dictionary<string, OverlayVlanSetting[]> tempVxlanSettingInfoDic = new Dictionary<string, OverlayVlanSetting[]>();
                foreach (VirtualNetworkScope info in vxlanScopeList)
                {
                    // The scope's VxlanList is copied into a new array keyed by scope name; a
                    // repeated scope name keeps only the last scope's settings.
                    tempVxlanSettingInfoDic[info.Name] = new List<OverlayVlanSetting>(info.VxlanList).ToArray();
                }

                // Key is scope name, value is PortGroupInfo
                foreach (KeyValuePair<string, OverlayVlanSetting[]> pair in tempVxlanSettingInfoDic)
                {
                    // Execute 'GetVxlanAndPortGroupInfo' method in ShowUtility.
                    results[pair.Key] = ShowUtility.GetVxlanAndPortGroupInfo(pair.Key, pair.Value);
                }
            }
            else
            {
                // key is NetworkDevice Name, value is Vlan list.
                var deviceVlanList = new Dictionary<string, List<DeviceVlan>>();
                #region Confirm whether the system is 'VMServer'.
                // On a VMServer target, VLANs are enumerated by pathId and grouped by the name of
                // the switch each belongs to, instead of looping over deviceList.
                if ((this.targetNode.MachineType & MachineType.VMServer) == MachineType.VMServer)
                {
                    List<DeviceVlan> vlan = null;
                    // Each VLAN detail costs one QueryNetworkDevice call. A detail whose switch
                    // lookup returns null or an empty collection is dropped without error, and
                    // only the first device returned is used.
                    foreach (VlanDetail vlanDetail in Context.Instance.Proxy.EnumerateVlanDetailByVMServerId(pathId))
                    {
                        Guid[] guids = new Guid[] { vlanDetail.SwitchId };
                        NetworkDeviceCollection networkDevices = Context.Instance.Proxy.QueryNetworkDevice(guids);
                        if ((networkDevices != null) && (networkDevices.Count != 0))
                        {
                            NetworkDevice networkDevice = networkDevices.ToArray()[0];
                            // The existing list is reused when the name has been seen. For
                            // example, two details on a switch named "dvs1" end up as one list
                            // holding two VLANs under "dvs1".
                            if (deviceVlanList.ContainsKey(networkDevice.Name))
                            {
                                vlan = deviceVlanList[networkDevice.Name];
                            }
                            else
                            {
                                vlan = new List<DeviceVlan>();
                            }
                            vlan.Add(vlanDetail.DeviceVlan);
                            deviceVlanList[networkDevice.Name] = vlan;
                        }
                    }
                }
                #endregion
                else
                {
                    #region switch type is DistributedVirtualSwitch
                    foreach (NetworkDevice device in deviceList)
                    {
                        // The proxy's collection is copied into a list, which is sorted below
                        // for -bandcontrol.
                        deviceVlanList[device.Name] = Context.Instance.Proxy.EnumerateVLANBySwitchId(device.Identifier).ToList();
                    }
                    #endregion
                }
                // key is device name . value is port group information.
                foreach (KeyValuePair<string, List<DeviceVlan>> pair in deviceVlanList)
                {
                    // Without -bandcontrol, the rows come straight from GetVlanInfo in the order
                    // the VLANs were collected.
                    if (!bandcontrolFlag)
                    {
                        results[pair.Key] = ShowUtility.GetVlanInfo(pair.Key, pair.Value.ToArray());
                    }
                    // '-bandcontrol' specified
                    else
                    {
                        // Sort port groups by name.
                        pair.Value.Sort(delegate (DeviceVlan vlan1, DeviceVlan vlan2) { return string.Compare(vlan1.Name, vlan2.Name, StringComparison.OrdinalIgnoreCase); });
                        // Each port group needs its own traffic-shaping lookup, and the resulting
                        // rows are appended in name order, so one device's rows follow its sorted
                        // port groups.
                        List<Dictionary<string, string>> networkInfo = new List<Dictionary<string, string>>();
                        foreach (DeviceVlan vlan in pair.Value)
                        {
                            TrafficShapingPolicy[] trafficShapingPolicys = Context.Instance.Proxy.EnumerateTrafficShapingPolicyByVlanId(vlan.Identifier);
                            networkInfo.AddRange(ShowUtility.GetTrafficShapingPolicyInfo(pair.Key, vlan, trafficShapingPolicys));
                        }
                        results[pair.Key] = networkInfo.ToArray();
                    }
                }
            }
            // Show log.
            ElementType elementType = this.privateVlanFlag ? ElementType.PrivateVlan : (this.vxlanFlag ? ElementType.OverlayVlanSetting : ElementType.DeviceVlan);
            string optionType = this.bandcontrolFlag ? "bandcontrol" : null;
            // CSV layout is the default, and -vertical switches to the empty-string mode.
            string showMode = !this.verticalFlag ? ShowUtility.showMode_CSV : "";
            ShowUtility.ShowNetworkDeviceList(showMode, elementType, optionType, results);
            Logger.CompleteMessage();
            // The output has already been printed by ShowNetworkDeviceList, so nothing is returned
            // for the caller to log.
            return null;
        }
        #endregion
    }
    #endregion

    #region PortGroupUpdate
    /// <summary>
    /// update portgroup
    /// </summary>
    [CommandConstants(MinParamNumber = 5, MaxParamNumber = 13, Options = new string[] { OPTION_VLAN, OPTION_BANDCONTROL })]
    [Command("update portgroup", Alias = "portgroup update")]
    [Command("portgroup update", Help = "COMMANDPortGroupUpdate", Description = "TargetPortGroupUpdate")]
    class PortGroupUpdate : PortGroupCommand
    {

        #region Parameter Analysis
        // key of '-vlan'
        private const string keyVlan = "-vlan";
        // key of '-bandcontrol'
        private const string keyBandControl = "-bandcontrol";

        // The on/off token is lowered before comparison, so "ON" and "Off" are accepted.
        private const string on = "on";
        private const string off = "off";

        // These are the keys of the key=value tokens after on/off, matched after lowering, so
        // "AVE=10" works.
        private const string ave = "ave";
        private const string peak = "peak";
        private const string burst = "burstsize";

        // The type token accepts only "in" or "out" in any case, for example "type=OUT".
        private const string typeSign = "type";
        private const string inSign = "in";
        private const string outSign = "out";

        // Specify '-bandcontrol' option flag.
        private bool isSpecifyBndCtrl = false;

        // SetBandControl is on/off
        private bool isBandControl = false;
        // Using band control type : IN,OUT
        private TrafficShapingType controlType;

        // Traffic shaping policy.
        private TrafficShapingPolicy traffic;

        // option input parameters
        private long averageBandwidth = long.MinValue;
        // long.MinValue marks a bandwidth or burst value as not given, and the on/off rules later
        // test for that sentinel.
        private long peakBandwidth = long.MinValue;
        private long burstSize = long.MinValue;
        // These hold the whole token, such as "ave=10". A non-null value means the key was already
        // seen, which drives duplicate detection, and the text is echoed in error messages.
        private string aveString;
        private string peakString;
        private string burstString;
        /// <summary>
        /// Check the specified command line parameters and execute 
        /// parameter value analysis.
        /// </summary>
        /// <param name="args">Execute command and option</param>
        /// <returns>Result of analysis</returns>
        protected override bool ParseParams(string[] args)
        {
            // Exactly three positional values are required here (port group, device, path),
            // whatever total token count CommandConstants allows once the options are included.
            Logger.StartMessage();
            if (CommandParams.Length != 3)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            // PortGroup
            if (String.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PortGroupName");
                return false;
            }
            this.portGroupName = CommandParams[0];

            // DistributedVirtualSwitch
            if (String.IsNullOrEmpty(this.CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkDeviceName");
                return false;
            }
            this.networkDeviceName = CommandParams[1];

            // Path
            if (String.IsNullOrEmpty(this.CommandParams[2]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = CommandParams[2];

            // VLAN
            if (OptionParamTable.ContainsKey(keyVlan))
            {
                // Option does not have 'vlan type,vlan id,secondary id'.Illegal input
                if ((OptionParamTable[keyVlan].Length < 1) || (OptionParamTable[keyVlan].Length > 3))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", keyVlan);
                    return false;
                }
                // There is no 'vlan type'.
                if (string.IsNullOrEmpty(OptionParamTable[keyVlan][0]))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "VLANType");
                    return false;
                }
                // Get vlan Type.
                this.stringVlanType = OptionParamTable[keyVlan][0];
                // One -vlan token gives only the type and leaves stringVlanId untouched. Two add a
                // primary id, and three add a primary and a secondary id, as in "-vlan private 100
                // 101".
                if (OptionParamTable[keyVlan].Length == 2)
                {
                    // Get primary id
                    stringVlanId = new string[1];
                    stringVlanId[0] = OptionParamTable[keyVlan][1];
                }
                if (OptionParamTable[keyVlan].Length == 3)
                {
                    // Get primary id and secondary id
                    stringVlanId = new string[2];
                    stringVlanId[0] = OptionParamTable[keyVlan][1];
                    stringVlanId[1] = OptionParamTable[keyVlan][2];
                }
            }
            // '-bandcontrol' is specified
            if (OptionParamTable.ContainsKey(keyBandControl))
            {
                // Option does not have 'on/off type in=2 out=4 ave=1 peak=1 burstsize=100000.Illegal input
                if ((OptionParamTable[keyBandControl].Length < 1) || (OptionParamTable[keyBandControl].Length > 5))
                {
                    // One on/off token plus at most four key=value tokens are allowed, which
                    // matches ave, peak, burstsize and type once each.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", keyBandControl);
                    return false;
                }
                // This is set before the remaining checks, but any later failure returns false, so
                // Invoke never sees a half-parsed option.
                isSpecifyBndCtrl = true;

                // Judge option on/off
                switch (OptionParamTable[keyBandControl][0].ToLower())
                {
                    case on: isBandControl = true; break;
                    case off: isBandControl = false; break;
                    default: ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyBandControl, OptionParamTable[keyBandControl][0]); return false;
                }

                for (int i = 1; i < OptionParamTable[keyBandControl].Length; i++)
                {
                    // Splitting on '=' must give exactly two parts, so "ave" or "ave=1=2" fails
                    // with FormatError. "ave=" gives an empty value that then fails TryParse.
                    string[] tempStrings = OptionParamTable[keyBandControl][i].Split(new char[] { '=' });
                    // If the combination is illegal of option.Illegal input.
                    if (tempStrings.Length != 2)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", keyBandControl);
                        return false;
                    }

                    // This starts true, so a type token, which has no number to parse, passes the
                    // numeric check below.
                    bool isValidToken = true;
                    switch (tempStrings[0].ToLower())
                    {
                        case ave:
                            if (aveString != null)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, keyBandControl, tempStrings[0]);
                                return false;
                            }
                            aveString = OptionParamTable[keyBandControl][i];
                            // TryParse rejects values such as "ave=abc" or "ave=1.5", which then
                            // fail with IllegalValueError below.
                            isValidToken = Int64.TryParse(tempStrings[1], out averageBandwidth);
                            break;
                            
                        case peak:
                            if (peakString != null)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, keyBandControl, tempStrings[0]);
                                return false;
                            }
                            peakString = OptionParamTable[keyBandControl][i];
                            isValidToken = Int64.TryParse(tempStrings[1], out peakBandwidth);
                            break;

                        case burst:
                            if (burstString != null)
                            {
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, keyBandControl, tempStrings[0]);
                                return false;
                            }
                            burstString = OptionParamTable[keyBandControl][i];
                            isValidToken = Int64.TryParse(tempStrings[1], out burstSize);
                            break;

                        // The type key has no duplicate check, so with "type=in type=out" the last
                        // token wins.
                        case typeSign:
                            switch (tempStrings[1].ToLower())
                            {
                                case inSign: controlType = TrafficShapingType.In; break;
                                case outSign: controlType = TrafficShapingType.Out; break;
                                default: ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, keyBandControl, tempStrings[0]); return false;
                            }
                            break;
                        default: ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option", keyBandControl); return false;
                    }
                    // Check invalid character
                    if (!isValidToken)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, keyBandControl, tempStrings[0]);
                        return false;
                    }
                }
                // With "on", all three numbers are required, must each be at least 1, and peak may
                // not be below average.
                if (this.isBandControl)
                {
                    // Option does not have 'ave peak burstsize'.
                    if (averageBandwidth == Int64.MinValue || peakBandwidth == Int64.MinValue || burstSize == Int64.MinValue)
                    {
                        // The message lists every missing key. For example, "on ave=5" reports "
                        // peak burstsize".
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, (averageBandwidth == Int64.MinValue ? " ave" : string.Empty) + (peakBandwidth == Int64.MinValue ? " peak" : string.Empty) + (burstSize == Int64.MinValue ? " burstsize" : string.Empty));
                        return false;
                    }

                    // 'ave' 'peak' 'burstsize' are unsigned.
                    if (averageBandwidth < 1 || peakBandwidth < 1 || burstSize < 1)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, (averageBandwidth < 1 ? " " + aveString : string.Empty)
                            + (peakBandwidth < 1 ? " " + peakString : string.Empty) + (burstSize < 1 ? " " + burstString : string.Empty));
                        return false;
                    }

                    // Average bandwidth must be lower than peak bandwidth.
                    if (peakBandwidth < averageBandwidth)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ComparisonError, ave, peak);
                        return false;
                    }
                }
                else
                {
                    // With "off", any of ave, peak or burstsize is an error, while a type token is
                    // still accepted.
                    if (averageBandwidth > Int64.MinValue || peakBandwidth > Int64.MinValue || burstSize > Int64.MinValue)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, (averageBandwidth > Int64.MinValue ? " ave" : string.Empty) + (peakBandwidth > Int64.MinValue ? " peak" : string.Empty) + (burstSize > Int64.MinValue ? " burstsize" : string.Empty));
                        return false;
                    }
                }
            }
            Logger.CompleteMessage();
            // Base parsing runs only after every option check has passed.
            return base.ParseParams(args);
        }
        #endregion

        #region Invoke Operation
        /// <summary>
        /// Invoke update operation on proxy.
        /// </summary>
        /// <returns>log</returns>
        protected override string Invoke()
        {
            // Validation order is: port group found, switch compatible with private VLAN, type
            // mask, private id found, then -bandcontrol type on the right switch. Each check
            // throws ArgumentException before anything is changed.
            Logger.StartMessage();
            if (!vlanFind)
            {
                // No PortGroup with the input name was found.Illegal input.
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "PortGroupName", portGroupName));
            }
            if (isUnmatchPrivateVlanSwitch)
            {
                // The switch does not match the Private VLAN.Illegal input.
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotCreate, "switch", "private VLAN"));
            }
            // PortGroupType comparison
            // If 'deviceVlan.PortGroupType' has any other type flag, not allow to update.
            if ((((int)deviceVlan.PortGroupType) & ~0x10002) > 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotUpdate, "NetworkType"));
            }
            // A private type whose primary/secondary pair was not found is reported with both ids,
            // such as "100,101".
            if (vlanType == VlanType.Private && !privateVlanIdFind)
            {
                // The specified Private VLAN ID is not detected by system.
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotDefined, "VlanId", primaryId.ToString() + "," + secondaryId.ToString()));
            }
            // '-bandcontrol type' has been specified although switch is not DistributedVirtualSwitch
            if (this.switchType != NetworkDeviceType.DistributedVirtualSwitch && this.controlType != 0)
            {
                // controlType keeps its default of 0 unless a type= token was parsed, so this only
                // rejects an explicit type on a switch that is not a DistributedVirtualSwitch.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, "-bandcontrol type"));
            }
            // If NetworkType has been specified.
            if (vlanType != 0)
            {
                // vlanType stays 0 when -vlan was not given, so the port group keeps its current
                // type.
                deviceVlan.Type = this.vlanType;
            }
            // Specified anyone vlan id.
            if (vlanType == VlanType.Vlan)
            {
                deviceVlan.VlanId = primaryId;
            }
            if (vlanType == VlanType.Private)
            {
                // The Private type sets both ids and the Vlan type sets only VlanId. Any other
                // type changes only Type on deviceVlan.
                deviceVlan.VlanId = primaryId;
                deviceVlan.SecondaryId = secondaryId;
            }

            // Whether user specify '-bandcontrol'.
            if (this.isSpecifyBndCtrl)
            {
                // A new policy is built on each run. Without -bandcontrol, traffic stays null and
                // UpdateVLAN receives no policy.
                this.traffic = new TrafficShapingPolicy();
                // Band control analysis.
                if (this.isBandControl)
                {
                    StringBuilder errorArgs = new StringBuilder();
                    // average Bandwidth[Kbps].
                    this.traffic.AverageBandwidth = (averageBandwidth * 1000);
                    // The input is multiplied by 1000, so ave=1 becomes 1000. The multiplication
                    // is unchecked, so a value such as 9223372036854776 wraps past Int64.MaxValue
                    // to a negative number and is reported here.
                    if (traffic.AverageBandwidth < 0)
                    {
                        errorArgs.Append(aveString);
                    }
                    // peak Bandwith[Kbps].
                    this.traffic.PeakBandwidth = (peakBandwidth * 1000);
                    if (traffic.PeakBandwidth < 0)
                    {
                        if (errorArgs != null)
                        {
                            errorArgs.Append(" ");
                        }
                        errorArgs.Append(peakString);
                    }
                    // traffic burst size[Byte].
                    this.traffic.BurstSize = (burstSize * 1024);
                    // Burst size is multiplied by 1024, so burstsize=100 becomes 102400. A product
                    // that wraps negative is reported the same way.
                    if (traffic.BurstSize < 0)
                    {
                        if (errorArgs != null)
                        {
                            errorArgs.Append(" ");
                        }
                        errorArgs.Append(burstString);
                    }
                    // All keys that wrapped are gathered into one message, separated by spaces,
                    // before throwing.
                    if (errorArgs.Length > 0)
                    {
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture, Resource.NotSpecify, errorArgs));
                    }
                }
                // Setting for band control type.
                this.traffic.Type = this.controlType;

                // The logged values are the converted ones, after the 1000 and 1024 multipliers,
                // as sent to the proxy.
                Logger.DebugLogging(string.Format("AverageBandwidth : {0}", this.traffic.AverageBandwidth));
                Logger.DebugLogging(string.Format("PeakBandwidth : {0}", this.traffic.PeakBandwidth));
                Logger.DebugLogging(string.Format("BurstSize : {0}", this.traffic.BurstSize));
                Logger.DebugLogging(string.Format("TrafficShapingType : {0}", this.traffic.Type));
            }
            // The modified deviceVlan, the switch and the optional policy are sent in one
            // UpdateVLAN call, whose result string is returned.
            string str = Context.Instance.Proxy.UpdateVLAN(this.deviceVlan, null, switchId, this.traffic);
            Logger.CompleteMessage();
            return str;
        }
        #endregion
    }
    #endregion

    #endregion

    #region PrivateVLAN
    /// <summary>
    /// Contains below command for PrivateVLAN.
    ///     privatevlan create
    ///     privatevlan delete
    /// </summary>

    #region PrivateVLANCreate
    /// <summary>
    /// create privateVlan command.
    /// </summary>
    [CommandConstants(MinParamNumber = 5, MaxParamNumber = 5)]
    [Command("create privatevlan", Alias = "privatevlan create")]
    [Command("privatevlan create", Help = "COMMANDPrivateVLANCreate", Description = "TargetPrivateVLANCreate")]
    class PrivateVLANCreate : PortGroupCommand
    {
        #region Parameter Analysis
        /// <summary>
        /// Check the specified command line parameters and execute 
        /// parameter value analysis.
        /// </summary>
        /// <param name="args">Execute command and option</param>
        /// <returns>Result of analysis</returns>
        protected override bool ParseParams(string[] args)
        {
            // Five positional values in order: device, path, primary id, secondary id and private
            // VLAN type, all kept as strings for base.ParseParams.
            Logger.StartMessage();
            // DistributedVirtualSwitch
            if (String.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkDeviceName");
                return false;
            }
            this.networkDeviceName = CommandParams[0];
            // Path
            if (String.IsNullOrEmpty(this.CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = CommandParams[1];
            // The id pair array is allocated before the primary check, so an early failure leaves
            // it partly empty.
            this.stringPrivateVlanId = new string[2];
            // PrimaryID
            if (String.IsNullOrEmpty(this.CommandParams[2]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PrimaryID");
                return false;
            }
            this.stringPrivateVlanId[0] = CommandParams[2];
            // SecondaryId
            if (String.IsNullOrEmpty(this.CommandParams[3]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "SecondaryId");
                return false;
            }
            this.stringPrivateVlanId[1] = CommandParams[3];
            // PrivateVlanType
            if (String.IsNullOrEmpty(this.CommandParams[4]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PrivateVlanType");
                return false;
            }
            // Get vlan Type.
            this.stringPrivateVlanType = CommandParams[4];
            Logger.CompleteMessage();
            return base.ParseParams(args);
        }
        #endregion

        #region Invoke Operation
        /// <summary>
        /// Invoke create operation on proxy.
        /// </summary>
        /// <returns>log</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            // privateVlanFind being true means the primary/secondary pair already exists, so
            // creation is refused with the converted ids in the message.
            if (privateVlanFind)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "PrivateVLAN ID", privatePrimaryId.ToString() + "," + privateSecondaryId.ToString()));
            }
            string str = Context.Instance.Proxy.CreatePrivateVlan(privateVlan, switchId);
            Logger.CompleteMessage();
            return str;
        }
        #endregion
    }
    #endregion

    #region PrivateVLANDelete
    /// <summary>
    /// delete privateVlan command.
    /// </summary>
    [Command("privatevlan delete", Help = "COMMANDPrivateVLANDelete", Description = "TargetPrivateVLANDelete")]
    [Command("delete privatevlan", Alias = "privatevlan delete")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 4)]
    class PrivateVLANDelete : PortGroupCommand
    {
        #region Parameter Analysis

        /// <summary>
        /// Check the specified command line parameters and execute 
        /// parameter value analysis.
        /// </summary>
        /// <param name="args">Execute command and option</param>
        /// <returns>Result of analysis</returns>
        protected override bool ParseParams(string[] args)
        {
            // Four positional values in the same order as create, minus the private VLAN type.
            Logger.StartMessage();


            // DistributedVirtualSwitch
            if (String.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "NetworkDeviceName");
                return false;
            }
            this.networkDeviceName = CommandParams[0];
            // Path
            if (String.IsNullOrEmpty(this.CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }
            this.path = CommandParams[1];

            this.stringPrivateVlanId = new string[2];
            // PrimaryID
            if (String.IsNullOrEmpty(this.CommandParams[2]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PrimaryID");
                return false;
            }
            this.stringPrivateVlanId[0] = CommandParams[2];
            // SecondaryId
            if (String.IsNullOrEmpty(this.CommandParams[3]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "SecondaryId");
                return false;
            }
            this.stringPrivateVlanId[1] = CommandParams[3];
            Logger.CompleteMessage();
            return base.ParseParams(args);
        }
        #endregion

        #region Invoke Operation
        /// <summary>
        /// Invoke delete operation on proxy.
        /// </summary>
        /// <returns>log</returns>
        protected override string Invoke()
        {
            Logger.StartMessage();

            // The not-found message uses the raw strings as typed, such as "100,101", rather than
            // parsed ids.
            if (!privateVlanFind)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Private VLAN", stringPrivateVlanId[0] + "," + stringPrivateVlanId[1]));
            }
            // DeletePrivateVlan takes an array of identifiers, so the single private VLAN is
            // wrapped with its switch.
            Guid[] privateVlanIds = new Guid[] { privateVlan.Identifier };
            string str = Context.Instance.Proxy.DeletePrivateVlan(privateVlanIds, switchId);

            Logger.CompleteMessage();
            return str;
        }
        #endregion
    }
    #endregion

    #endregion
}
