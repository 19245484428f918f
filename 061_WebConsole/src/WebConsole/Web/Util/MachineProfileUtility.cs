/*
 * Builds the data a machine-profile page shows and writes the page's posted values back into a
 * MachineProfile. The read side covers cost, CPU, memory, network adapters, system and extended
 * disks and custom parameters: InitProfileInfo pulls the profile, network names, datastores and
 * device slots from the business managers and turns each section into a Hashtable or TALTANORMenu
 * under keys the page reads. The write side is AddMachineProfile, UpdateMachineProfile and
 * SetMachineProfile. Each loads or creates a profile, runs UpdataMachineProfileSetting, which
 * reads HttpContext.Current.Request section by section, and then hands the profile to a manager.
 * An unchecked section is cleared only when its stored source equals the posted "profilesource".
 * The bus-number menu builder keeps a static field that its own caller logic reads back after the
 * loop, so every method here needs a live HttpContext.
 */
namespace WebConsole.Web.Util
{
    using ZenvoNor;
    using ZenvoNor.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Web;
    using WebConsole.Serialize;
    using Model = ZenvoNor.Model;
using System.Linq;

    /// <summary>
    /// The machine profile uitlity
    /// </summary>
    public class MachineProfileUtility
    {
        /// <summary>
        /// Static, so one value is shared by all calls and all requests. GetBusNumberData resets it
        /// to empty on entry and sets it to the name of any selected bus item it adds to the menu.
        /// After its loop, the field still being empty means no listed bus was selected, which
        /// triggers the fallback entry. The value stays in place after the call returns.
        /// </summary>
        private static string defaultControlNum = string.Empty;

        /// <summary>
        /// Gets LUN size range.
        /// </summary>
        /// <returns>LUN size range</returns>
        public static int GetLunSizeRange()
        {
            // The manager is resolved from a registry keyed by the interface's type name; the "as"
            // cast gives null if the registered object is of another type.
            WebConsole.Business.IEnvironmentSettingManager environmentSettingManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IEnvironmentSettingManager).Name) as WebConsole.Business.IEnvironmentSettingManager;
            // This lookup sits outside the try block, so a failure here reaches the caller instead
            // of falling back to 10.
            System.Collections.Generic.Dictionary<string, string> environmentSettings = environmentSettingManager.EnumerateEnvironmentSettings();
            try
            {
                // A missing "LunSizeRange" key (KeyNotFoundException), a null settings dictionary,
                // or a value that is not an integer all throw inside the try and end in the
                // fallback below.
                return int.Parse(environmentSettings["LunSizeRange"]);
            }
            catch (Exception)
            {
                // Fallback used for every failure in the block above; for example, a setting of
                // "abc" yields 10.
                return 10;
            }
        }

        #region Init MachineProfile Information

        /// <summary>
        /// Initiate the profile information in VM detail.
        /// </summary>
        /// <param name="type">Element type</param>
        /// <param name="targetId">Target id</param>
        /// <param name="modelId">Model Id</param>
        /// <returns>table include profile information</returns>
        public static Hashtable InitProfileInfo(ElementType type, Guid targetId, Guid modelId)
        {
            // Loads everything from the managers and delegates the formatting to the four-argument
            // overload; only the profile lookup differs from the overload that takes a profile.
            WebConsole.Business.IVMManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            MachineProfile profile = manager.GetMachineProfile(type, targetId, modelId);

            WebConsole.Business.INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.INetworkDeviceManager).Name) as WebConsole.Business.INetworkDeviceManager;
            Dictionary<NetworkType, string[]> networkTypeNamesDict = null;
            // For a server definition, the model id goes first and the target id second. Every
            // other element type passes the target id with Guid.Empty, so the network names are
            // scoped differently depending on the element type.
            if (type == ElementType.ServerDefinition)
            {
                networkTypeNamesDict = networkDeviceManager.EnumerateVirtualNetworkNameByGroupInfo(modelId, targetId);
            }
            else
            {
                networkTypeNamesDict = networkDeviceManager.EnumerateVirtualNetworkNameByGroupInfo(targetId, Guid.Empty);
            }

            // Datastores and device slots use the same (type, targetId, modelId) triple as the
            // profile, so all three describe the same target.
            DiskPartitionCollection diskPartitions = manager.GetDatastoreList(type, targetId, modelId);
            DeviceSlotInformation[] slotInfos = manager.GetDeviceSlotInformation(type, targetId, modelId);
            // Builds the same Hashtable the page receives from the other overloads.
            return InitProfileInfo(profile, networkTypeNamesDict, diskPartitions, slotInfos);
        }

        /// <summary>
        /// Inits the profile info.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="type">The type.</param>
        /// <param name="targetId">The target id.</param>
        /// <param name="modelId">The model id.</param>
        /// <returns>the MachineProfile</returns>
        public static Hashtable InitProfileInfo(MachineProfile profile, ElementType type, Guid targetId, Guid modelId)
        {
            // Same network, datastore and slot lookups as the overload above, but the caller
            // supplies the profile. This lets a caller show a profile it has not saved yet against
            // a real target's networks and disks.
            WebConsole.Business.INetworkDeviceManager networkDeviceManager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.INetworkDeviceManager).Name) as WebConsole.Business.INetworkDeviceManager;
            Dictionary<NetworkType, string[]> networkTypeNamesDict = null;
            if (type == ElementType.ServerDefinition)
            {
                networkTypeNamesDict = networkDeviceManager.EnumerateVirtualNetworkNameByGroupInfo(modelId, targetId);
            }
            else
            {
                networkTypeNamesDict = networkDeviceManager.EnumerateVirtualNetworkNameByGroupInfo(targetId, Guid.Empty);
            }

            WebConsole.Business.IVMManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            DiskPartitionCollection diskPartitions = manager.GetDatastoreList(type, targetId, modelId);
            DeviceSlotInformation[] slotInfos = manager.GetDeviceSlotInformation(type, targetId, modelId);
            // The caller's profile replaces the one the other overload would fetch; everything
            // else is passed through unchanged.
            return InitProfileInfo(profile, networkTypeNamesDict, diskPartitions, slotInfos);
        }

        /// <summary>
        /// Inits the profile info.
        /// </summary>
        /// <param name="machineProfile">The machine profile.</param>
        /// <param name="networkTypeNamesDict">The network type names dict.</param>
        /// <param name="diskPartitions">The disk partitions.</param>
        /// <param name="slotInfos">The slot infos.</param>
        /// <returns>the MachineProfile</returns>
        public static Hashtable InitProfileInfo(
            MachineProfile machineProfile,
            Dictionary<NetworkType, string[]> networkTypeNamesDict,
            DiskPartitionCollection diskPartitions,
            DeviceSlotInformation[] slotInfos)
        {
            // Top-level keys are fixed strings the page looks up: costInfo, cpuInfo, memoryInfo,
            // virtualNICInfo, diskInfo, namedProfileIdentifier, namedProfileName, publicScope,
            // parametersetting and paraSettingSource. paraSettingIsEmpty is added only in one case
            // below.
            Hashtable data = new Hashtable();

            // A null profile still produces every section, filled with the empty defaults each
            // Init method returns for null input, so the page always finds its keys.
            if (machineProfile != null)
            {
                // Cost and public scope both come from ComputerSystemProfile; the CPU and memory
                // sections have their own profiles.
                data.Add("costInfo", InitCostInfo(machineProfile.ComputerSystemProfile));

                data.Add("cpuInfo", InitCPUInfo(machineProfile.CpuProfile));

                data.Add("memoryInfo", InitMemoryInfo(machineProfile.MemoryProfile));

                // NetworkProfiles and StorageProfiles are turned into arrays directly, so a
                // non-null profile must carry both collections.
                data.Add("virtualNICInfo", InitNetworkInfo(machineProfile.NetworkProfiles.ToArray(), networkTypeNamesDict));

                // Disk information
                data.Add("diskInfo", InitDiskInfo(machineProfile.StorageProfiles.ToArray(), diskPartitions, slotInfos));

                // ComputerSystemProfile is read without a null check here, so a non-null profile
                // must have one for this branch.
                if (machineProfile.ComputerSystemProfile.NamedFlag)
                {
                    // Only a profile flagged as named exposes its identifier and name. The page
                    // gets Guid.Empty and an empty name otherwise, the same as for a null profile.
                    data.Add("namedProfileIdentifier", machineProfile.Identifier);
                    data.Add("namedProfileName", machineProfile.ProfileName);
                }
                else
                {
                    data.Add("namedProfileIdentifier", Guid.Empty);
                    data.Add("namedProfileName", string.Empty);
                }

                // Here publicScope is a Hashtable. In the null-profile branch it is an empty
                // string, so the page must handle both shapes.
                data.Add("publicScope", InitPublicScopeInfo(machineProfile.ComputerSystemProfile));

                // With no custom settings, the parameter table is still built empty.
                // paraSettingIsEmpty is set only in this case; the null-profile branch does not
                // add it, so a missing key must be read as "not flagged".
                if (machineProfile.CustomSettingProfile != null)
                {
                    // The properties become table rows, and the source enum is shown as localized
                    // text.
                    data.Add("parametersetting", InitParameterListTable(machineProfile.CustomSettingProfile.Properties.ToArray()));
                    data.Add("paraSettingSource", GetDefinationSourceText(machineProfile.CustomSettingProfile.Source));
                }
                else
                {
                    data.Add("parametersetting", InitParameterListTable(null));
                    data.Add("paraSettingSource", string.Empty);
                    data.Add("paraSettingIsEmpty", "true");
                }
            }
            else
            {
                // Every Init helper accepts null and returns its "isEmpty" defaults, so this
                // branch mirrors the key set of the branch above.
                data.Add("costInfo", InitCostInfo(null));

                data.Add("cpuInfo", InitCPUInfo(null));

                data.Add("memoryInfo", InitMemoryInfo(null));

                data.Add("virtualNICInfo", InitNetworkInfo(null, networkTypeNamesDict));

                data.Add("diskInfo", InitDiskInfo(null, diskPartitions, slotInfos));

                data.Add("namedProfileIdentifier", Guid.Empty);
                data.Add("namedProfileName", string.Empty);
                // Unlike the non-null branch, the public scope is a plain empty string here, not a
                // Hashtable.
                data.Add("publicScope", string.Empty);

                data.Add("parametersetting", InitParameterListTable(null));
                data.Add("paraSettingSource", string.Empty);
            }

            return data;
        }

        /// <summary>
        /// Init PublicScope Information In VM Detail.
        /// </summary>
        /// <param name="publicScopeProfile">publicScopeProfile</param>
        /// <returns>List include PublicScope Info</returns>
        private static Hashtable InitPublicScopeInfo(ComputerSystemProfile publicScopeProfile)
        {
            // list include PublicScope Info in VM Detail
            Hashtable publicScopeInfo = new Hashtable();

            // get cost profile
            if (publicScopeProfile != null)
            {
                // The pool type is turned into display text by the shared utility; the tenant id
                // is only relevant for dedicated pools.
                publicScopeInfo.Add("publicType", TALTANORUtility.ResourcePoolTypeToString(publicScopeProfile.ResourcePoolType));

                // A shared pool yields a table holding only "publicType"; a dedicated pool adds
                // "tenantId". A null profile yields an empty table.
                if (publicScopeProfile.ResourcePoolType.Equals(ResourcePoolType.Dedicated))
                {
                    publicScopeInfo.Add("tenantId", publicScopeProfile.TenantId);
                }
            }

            return publicScopeInfo;
        }

        /// <summary>
        /// Init Cost Information In VM Detail.
        /// </summary>
        /// <param name="costProfile">costProfile</param>
        /// <returns>List include Cost Info</returns>
        private static Hashtable InitCostInfo(ComputerSystemProfile costProfile)
        {
            // list include Cost Info in VM Detail
            Hashtable costInfo = new Hashtable();

            // get cost profile
            if (costProfile != null)
            {
                // A source of Unknown is shown exactly like a missing profile. UpdateCostSetting
                // resets a cleared cost to Unknown and 0, so a cleared cost reads back as empty
                // here.
                if (costProfile.CostSource == ProfileSource.Unknown)
                {
                    costInfo.Add("costSource", string.Empty);
                    costInfo.Add("costValue", string.Empty);
                    costInfo.Add("isEmpty", "true");
                }
                else
                {
                    // The cost value is stored as the profile's number, not a string, while the
                    // empty branches store empty strings. Page code must accept both.
                    costInfo.Add("costSource", GetDefinationSourceText(costProfile.CostSource));
                    costInfo.Add("costValue", costProfile.Cost);
                }
            }
            else
            {
                // Same output as the Unknown-source case above, including the "isEmpty" flag.
                costInfo.Add("costSource", string.Empty);
                costInfo.Add("costValue", string.Empty);
                costInfo.Add("isEmpty", "true");
            }

            return costInfo;
        }

        /// <summary>
        /// Init CPU Information In VM Detail.
        /// </summary>
        /// <param name="cpuProfile">cpu profile</param>
        /// <returns>List include CPU Info</returns>
        private static Hashtable InitCPUInfo(ResourceAllocationBase cpuProfile)
        {
            // list include cup info in VM Detail
            Hashtable cpuInfo = new Hashtable();

            // get cpu profile
            if (cpuProfile != null)
            {
                // Count, share weight, limit and reservation are stored as the profile's numbers,
                // and the source becomes localized text.
                cpuInfo.Add("cpuSource", GetDefinationSourceText(cpuProfile.Source));
                cpuInfo.Add("cpuCount", cpuProfile.VirtualQuantity);
                cpuInfo.Add("cpuShareValue", cpuProfile.Weight);
                cpuInfo.Add("cpuLimit", cpuProfile.Limit);
                cpuInfo.Add("cpuReservation", cpuProfile.Reservation);
            }
            else
            {
                // With no CPU profile, count and share become empty strings, while limit and
                // reservation become "0" so the page's numeric fields still get a number.
                cpuInfo.Add("cpuSource", string.Empty);
                cpuInfo.Add("cpuCount", string.Empty);
                cpuInfo.Add("cpuShareValue", string.Empty);
                cpuInfo.Add("cpuLimit", "0");
                cpuInfo.Add("cpuReservation", "0");
                cpuInfo.Add("isEmpty", "true");
            }

            return cpuInfo;
        }

        /// <summary>
        /// Init Memory Information In VM Detail.
        /// </summary>
        /// <param name="memoryProfile">memory profile</param>
        /// <returns>List include Memory Info</returns>
        private static Hashtable InitMemoryInfo(ResourceAllocationBase memoryProfile)
        {
            // list include memory info in VM Detail
            Hashtable memoryInfo = new Hashtable();

            // get memory profile
            if (memoryProfile != null)
            {
                // Same layout as the CPU section, with memory keys; the quantity is the memory
                // size the profile holds.
                memoryInfo.Add("memorySource", GetDefinationSourceText(memoryProfile.Source));
                memoryInfo.Add("memorySize", memoryProfile.VirtualQuantity);
                memoryInfo.Add("memoryShareValue", memoryProfile.Weight);
                memoryInfo.Add("memoryReservation", memoryProfile.Reservation);
                memoryInfo.Add("memoryLimit", memoryProfile.Limit);
            }
            else
            {
                // As with CPU, reservation and limit default to "0" and the rest to empty strings,
                // and "isEmpty" is set.
                memoryInfo.Add("memorySource", string.Empty);
                memoryInfo.Add("memorySize", string.Empty);
                memoryInfo.Add("memoryShareValue", string.Empty);
                memoryInfo.Add("memoryReservation", "0");
                memoryInfo.Add("memoryLimit", "0");
                memoryInfo.Add("isEmpty", "true");
            }

            return memoryInfo;
        }

        /// <summary>
        /// Init VirtualNIC Information In VM Detail.
        /// </summary>
        /// <param name="networkProfiles">Network profile</param>
        /// <param name="networkTypeNamesDict">The network type names dict.</param>
        /// <returns>List include VirtualNIC Info</returns>
        public static Hashtable InitNetworkInfo(NetworkProfile[] networkProfiles, Dictionary<NetworkType, string[]> networkTypeNamesDict)
        {
            // list include network info in VM Detail
            Hashtable virtualNICInfo = new Hashtable();

            // hashtable contains index ID and network type
            Hashtable networkInfoTable = new Hashtable();
            // Both tables share one key, the adapter index minus one, so the type and the
            // connected network name for the same adapter can be read back together.
            Hashtable networkConnectedDeviceTable = new Hashtable();

            // get network profile detail
            if (networkProfiles != null && networkProfiles.Length > 0)
            {
                foreach (NetworkProfile item in networkProfiles)
                {
                    // Only profiles whose type includes the Logical or the NetworkAdapter flag
                    // become dropdowns; others are skipped here.
                    if (((item.Type & NetworkType.Logical) == NetworkType.Logical) || ((item.Type & NetworkType.NetworkAdapter) == NetworkType.NetworkAdapter))
                    {
                        // Hashtable.Add throws ArgumentException if two kept profiles share an
                        // IndexId.
                        networkInfoTable.Add(item.IndexId - 1, item.Type);
                        // The pre-decrement gives the same zero-based key as the line above. It
                        // also stores the decremented value back into item.IndexId on the profile
                        // object.
                        networkConnectedDeviceTable.Add(--item.IndexId, item.ConnectedDevice);
                    }
                }

                // The source label comes from the first profile in the array, whether or not that
                // profile passed the type filter.
                virtualNICInfo.Add("networkSource", GetDefinationSourceText(networkProfiles[0].Source));
            }
            else
            {
                virtualNICInfo.Add("networkSource", string.Empty);
                virtualNICInfo.Add("isEmpty", "true");
            }

            // One slot per kept adapter plus one trailing blank dropdown. Example: kept IndexIds 1
            // and 3 give keys 0 and 2, so the array has 3 entries. Dropdowns 1 and 2 show those
            // adapters, and dropdown 3 is the blank one.
            TALTANORMenu[] nicCombox = new TALTANORMenu[networkConnectedDeviceTable.Count + 1];
            // Keys are read in ascending order and the dropdowns are numbered from 1, so gaps in
            // the adapter indexes do not leave a key unmatched.
            ArrayList nicKeys = new ArrayList(networkInfoTable.Keys);
            nicKeys.Sort();
            for (int i = 0; i < nicKeys.Count; i++)
            {
                // The dropdown number is the adapter's position in sorted key order, not its
                // stored IndexId. The stored type and network name are passed so CreateNicCombox
                // can preselect them.
                nicCombox[i] = CreateNicCombox(networkTypeNamesDict, i + 1, (NetworkType)networkInfoTable[nicKeys[i]], (string)networkConnectedDeviceTable[nicKeys[i]]);
            }

            // The trailing dropdown has no selection and uses the NetworkAdapter type, so a user
            // can add one more adapter. Its number equals the array length.
            nicCombox[nicCombox.Length - 1] = CreateNicCombox(networkTypeNamesDict, nicCombox.Length, NetworkType.NetworkAdapter, null);
            virtualNICInfo.Add("NICs", nicCombox);
            return virtualNICInfo;
        }

        /// <summary>
        /// Builds one adapter select: a "not set" item, an option group of logical networks, an
        /// option group of port-group names, and, if needed, a trailing item for a saved name that
        /// neither group offers.
        /// </summary>
        private static TALTANORMenu CreateNicCombox(Dictionary<NetworkType, string[]> networkTypeNamesDict, int nicIndex, NetworkType type, string selectedVirtualNetworkName)
        {
            TALTANORMenu nicCombox = new TALTANORMenu();
            // The id and name "virtualnetworkliscombox" plus the number are the form fields that
            // GetVirtualNetworkName reads back on post, so numbering here must match numbering
            // there.
            nicCombox.id = "virtualnetworkliscombox" + nicIndex.ToString();
            nicCombox.name = "virtualnetworkliscombox" + nicIndex.ToString();
            TALTANORMenuItem notSetting = new TALTANORMenuItem();
            notSetting.id = "none_";
            notSetting.action = string.Empty;
            notSetting.name = Resources.Messages.Text_Not_Setting;
            nicCombox.Add(notSetting);
            bool selectedFlag = false;
            // One counter runs across both groups, so item ids stay unique within the select.
            // Example: two logical names and three port groups give network_0, network_1, vlan_2,
            // vlan_3, vlan_4.
            int i = 0;

            TALTANORMenuItem logicalNetworkGroup = new TALTANORMenuItem();
            logicalNetworkGroup.name = Resources.Messages.Text_Logic_Network;
            logicalNetworkGroup.menuItemType = "OptGroup";
            logicalNetworkGroup.id = nicCombox.id + "AllLogicalNetwork";
            logicalNetworkGroup.action = string.Empty;

            TALTANORMenuItem portGroup = new TALTANORMenuItem();
            portGroup.name = Resources.Messages.Text_PortGroup;
            portGroup.menuItemType = "OptGroup";
            portGroup.id = nicCombox.id + "AllVLAN";
            portGroup.action = string.Empty;
            // A missing dictionary or a missing Logical key leaves the logical group empty, but
            // the group is still added below.
            if (networkTypeNamesDict != null && networkTypeNamesDict.ContainsKey(NetworkType.Logical))
            {
                string[] logicalNetworkNames = networkTypeNamesDict[NetworkType.Logical];
                if (logicalNetworkNames != null && logicalNetworkNames.Length > 0)
                {
                    foreach (string name in logicalNetworkNames)
                    {
                        TALTANORMenuItem item = new TALTANORMenuItem();
                        item.id = "network_" + i++;
                        item.action = name;
                        item.name = name;
                        // An item is selected only when its name matches and the adapter's type is
                        // exactly Logical. A combined type (Logical with NetworkAdapter, set for
                        // "input") equals neither single type, so no listed item is selected for
                        // it.
                        if (!string.IsNullOrEmpty(name) && name.Equals(selectedVirtualNetworkName) &&
                            type.Equals(NetworkType.Logical))
                        {
                            item.selected = true;
                            selectedFlag = true;
                        }

                        logicalNetworkGroup.Add(item);
                    }
                }
            }

            // The empty option group is kept so the select always has the same two groups in the
            // same order.
            nicCombox.Add(logicalNetworkGroup);
            if (networkTypeNamesDict != null && networkTypeNamesDict.ContainsKey(NetworkType.NetworkAdapter))
            {
                string[] vlanNames = networkTypeNamesDict[NetworkType.NetworkAdapter];
                if (vlanNames != null && vlanNames.Length > 0)
                {
                    foreach (string name in vlanNames)
                    {
                        TALTANORMenuItem item = new TALTANORMenuItem();
                        item.id = "vlan_" + i++;
                        item.action = name;
                        item.name = name;
                        // Same rule as the logical group, but the adapter's type must be exactly
                        // NetworkAdapter.
                        if (!string.IsNullOrEmpty(name) && name.Equals(selectedVirtualNetworkName) &&
                            type.Equals(NetworkType.NetworkAdapter))
                        {
                            item.selected = true;
                            selectedFlag = true;
                        }

                        portGroup.Add(item);
                    }
                }
            }

            nicCombox.Add(portGroup);

            // A saved name that matched no listed item, for example a combined-type adapter or a
            // name no longer offered, is appended as a selected item so the saved value still
            // shows and is posted back. It has no id.
            if (!selectedFlag && !string.IsNullOrEmpty(selectedVirtualNetworkName))
            {
                TALTANORMenuItem landingMap = new TALTANORMenuItem();
                landingMap.action = selectedVirtualNetworkName;
                landingMap.selected = true;
                landingMap.name = selectedVirtualNetworkName;
                nicCombox.Add(landingMap);
            }

            return nicCombox;
        }

        /// <summary>
        /// Gets the bus number and positions which are not used.
        /// </summary>
        /// <param name="slotInfos">The slot infos.</param>
        /// <param name="storageProfiles">The storage profiles.</param>
        /// <param name="temp">The temp.</param>
        /// <returns>the bus number and positions</returns>
        public static Dictionary<string, List<string>> GetEnableBusNumberAndPositionDictionary(DeviceSlotInformation[] slotInfos, Model.StorageProfile[] storageProfiles, Dictionary<int, string> temp)
        {
            // Starts from every supported position per controller, taken from the slot
            // information, and removes positions already in use. What remains is what the bus and
            // position menus may offer.
            Dictionary<string, List<string>> busNumberAndPosition = GetBusNumberAndPosition(slotInfos);

            // A posted "busNumberPosition" value takes precedence over the stored disks. Both use
            // the format built by GetExitedBusNumberAndPositionStr: comma-separated entries of the
            // form index_CONTROLLERbus:position.
            string busNumberAndPositonStr = string.IsNullOrEmpty(HttpContext.Current.Request["busNumberPosition"]) ? GetExitedBusNumberAndPositionStr(storageProfiles) :
                 HttpContext.Current.Request["busNumberPosition"];

            if (!string.IsNullOrEmpty(busNumberAndPositonStr))
            {
                // Each entry is split at '_' into the tab index and "bus:position", and then at
                // ':' into the controller key and the position.
                string[] busArray = busNumberAndPositonStr.Split(',');
                foreach (string bus in busArray)
                {
                    if (!string.IsNullOrEmpty(bus))
                    {
                        string[] busnumberAndPostion = bus.Split('_');
                        // Entries without an underscore, or with an empty index part, are ignored.
                        if (busnumberAndPostion.Length > 1 && !string.IsNullOrEmpty(busnumberAndPostion[0]))
                        {
                            int key;

                            // When a map is passed in, it receives index to "bus:position" for
                            // each entry. GetExtendDiskBusNumberAndPosition uses this to rebuild
                            // per-tab menus. A repeated index overwrites the earlier value.
                            if (temp != null)
                            {
                                key = TALTANORUtility.ParseStringToInt(busnumberAndPostion[0]);
                                temp[key] = busnumberAndPostion[1];
                            }

                            string[] controlNumAndPositionArray = busnumberAndPostion[1].Split(':');
                            // The controller key must match the upper-cased controller names built
                            // by GetBusNumberAndPosition. List.Remove drops the first matching
                            // position and does nothing if that position is not listed.
                            if (controlNumAndPositionArray.Length > 1 && busNumberAndPosition.ContainsKey(controlNumAndPositionArray[0]))
                            {
                                busNumberAndPosition[controlNumAndPositionArray[0]].Remove(controlNumAndPositionArray[1]);
                            }
                        }
                    }
                }
            }

            return busNumberAndPosition;
        }

        /// <summary>
        /// Gets the exsited bus number combobox.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <param name="defaultBusNumber">The default bus number.</param>
        /// <param name="enableBusNumberAndPosition">The enable bus number and position.</param>
        /// <returns>the bus number combobox</returns>
        public static TALTANORMenu GetExsitedBusNumberCombobox(string controlId, string defaultBusNumber, Dictionary<string, List<string>> enableBusNumberAndPosition)
        {
            // The sorted controller keys become the menu choices; the free positions per key
            // decide which ones are shown.
            System.Collections.Generic.List<string> list = GetBusNumberList(enableBusNumberAndPosition);
            return GetBusNumberData(controlId, defaultBusNumber, list, enableBusNumberAndPosition);
        }

        /// <summary>
        /// Gets the exsited position combobox.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <param name="defaultBusNumber">The default bus number.</param>
        /// <param name="defaultPosition">The default position.</param>
        /// <param name="enableBusNumberAndPosition">The enable bus number and position.</param>
        /// <returns>the position combobox</returns>
        public static TALTANORMenu GetExsitedPositionCombobox(string controlId, string defaultBusNumber, string defaultPosition, Dictionary<string, List<string>> enableBusNumberAndPosition)
        {
            List<string> list = new List<string>();
            // The lookup upper-cases the default bus, because the dictionary keys are upper-case.
            // An unknown or empty bus yields an empty position list.
            if (!string.IsNullOrEmpty(defaultBusNumber) && enableBusNumberAndPosition.ContainsKey(defaultBusNumber.ToUpperInvariant()))
            {
                // This is the dictionary's own list, and GetPositionData sorts it in place, so the
                // shared dictionary ends up sorted too.
                list = enableBusNumberAndPosition[defaultBusNumber.ToUpperInvariant()];
            }

            return GetPositionData(controlId, list, defaultPosition, defaultBusNumber);
        }

        /// <summary>
        /// Gets the bus number data.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <param name="defaultBusNumber">The default bus number.</param>
        /// <param name="busNumberList">The bus number list.</param>
        /// <param name="enableBusNumberAndPosition">The enable bus number and position.</param>
        /// <returns>the bus number combobox</returns>
        public static TALTANORMenu GetBusNumberData(string controlId, string defaultBusNumber, List<string> busNumberList, Dictionary<string, List<string>> enableBusNumberAndPosition)
        {
            // The posted "changevalue" field takes part in the rule that hides a bus below.
            string busNumberContent = HttpContext.Current.Request["changevalue"];

            TALTANORMenu busNumberCombox = new TALTANORMenu();
            busNumberCombox.id = controlId;
            busNumberCombox.name = controlId;

            TALTANORMenuItem notSetting = new TALTANORMenuItem();
            notSetting.action = string.Empty;
            notSetting.name = Resources.Messages.Text_AutoSelect;
            // The first item has an empty action, so posting it leaves the bus to be chosen
            // automatically. GetBusNumberAndControlTypeFromInput skips empty input.
            busNumberCombox.Add(notSetting);

            // Reset before the loop so a value left by an earlier call cannot suppress the
            // fallback item below.
            defaultControlNum = string.Empty;

            foreach (string busNumber in busNumberList)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.action = busNumber;
                item.name = busNumber;
                // The match against the default bus ignores case, because stored values come from
                // the controller type's enum name and keys are upper-case.
                if (!string.IsNullOrEmpty(defaultBusNumber) && string.Compare(busNumber, defaultBusNumber, true) == 0)
                {
                    item.selected = true;
                }

                // A bus is listed if it has free positions or is the selected default. It is
                // hidden when it has exactly one free position, equals the posted changevalue, and
                // differs from the default. Example: bus with one free slot, changevalue equal to
                // it, default different, so it is hidden.
                if ((enableBusNumberAndPosition[busNumber].Count > 0 || item.selected) &&
                    !(enableBusNumberAndPosition[busNumber].Count == 1 && !string.IsNullOrEmpty(busNumberContent) && busNumber.Equals(busNumberContent) && !busNumberContent.Equals(defaultBusNumber)))
                {
                    busNumberCombox.Add(item);

                    if (item.selected)
                    {
                        // Records that a listed item carries the selection, which turns off the
                        // fallback below.
                        defaultControlNum = item.name;
                    }
                }
            }

            // If the default bus was not listed, it is appended upper-cased, selected, with a hint
            // suffix in its label only. The action stays the plain bus text. "Unknown0" is what an
            // Unknown controller type with bus 0 turns into, and it is treated as having no bus.
            if (string.IsNullOrEmpty(defaultControlNum) && !string.IsNullOrEmpty(defaultBusNumber) && !"Unknown0".Equals(defaultBusNumber))
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.action = defaultBusNumber.ToUpperInvariant();
                item.name = defaultBusNumber.ToUpperInvariant() + " (" + Resources.Messages.Hint_BusNumber + ")";
                item.selected = true;
                busNumberCombox.Add(item);
            }

            return busNumberCombox;
        }

        /// <summary>
        /// Gets the position data.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <param name="positionList">The position list.</param>
        /// <param name="defaultPosition">The default position.</param>
        /// <param name="defaultBusNumber">The default bus number.</param>
        /// <returns>the position combobox</returns>
        public static TALTANORMenu GetPositionData(string controlId, List<string> positionList, string defaultPosition, string defaultBusNumber)
        {
            // Same posted field as in GetBusNumberData. Here it decides whether the lowest free
            // position is skipped.
            string busNumberContent = HttpContext.Current.Request["changevalue"];
            TALTANORMenu positonCombox = new TALTANORMenu();
            positonCombox.id = controlId;
            positonCombox.name = controlId;
            // With no bus, or "Unknown0", positions cannot be chosen, so the menu holds only the
            // automatic choice.
            if (string.IsNullOrEmpty(defaultBusNumber) || "Unknown0".Equals(defaultBusNumber))
            {
                TALTANORMenuItem notSetting = new TALTANORMenuItem();
                notSetting.action = string.Empty;
                notSetting.name = Resources.Messages.Text_AutoSelect;
                positonCombox.Add(notSetting);
            }
            else
            {
                if (string.IsNullOrEmpty(defaultPosition))
                {
                    // Positions are strings, so an IntComparer is used for the sort instead of the
                    // default string order.
                    IntComparer comparer = new IntComparer();
                    positionList.Sort(comparer);
                    foreach (string number in positionList)
                    {
                        TALTANORMenuItem item = new TALTANORMenuItem();
                        item.action = number;
                        item.name = number;
                        positonCombox.Add(item);
                    }
                }
                else
                {
                    // The disk's current position is shown selected and placed in numeric order
                    // among the free positions.
                    TALTANORMenuItem importItem = new TALTANORMenuItem();
                    importItem.action = defaultPosition.ToUpperInvariant();
                    importItem.name = defaultPosition.ToUpperInvariant();
                    importItem.selected = true;
                    IntComparer comparer = new IntComparer();
                    positionList.Sort(comparer);
                    bool positonIsLessThanDefault = true;
                    string[] positionArray = positionList.ToArray();
                    for (int i = 0; i < positionArray.Length; i++)
                    {
                        // When the default bus equals the posted changevalue, index 0 is skipped,
                        // so the lowest free position is left out of the menu.
                        if ((!defaultBusNumber.Equals(busNumberContent)) || (!i.Equals(0)))
                        {
                            TALTANORMenuItem item = new TALTANORMenuItem();
                            item.action = positionArray[i];
                            item.name = positionArray[i];

                            // Both values go through int.Parse, so a non-numeric position throws
                            // FormatException. The current position is inserted before the first
                            // larger free one. Example: free 1, 2, 5 and current 3 give 1, 2, 3
                            // (selected), 5.
                            if (positonIsLessThanDefault && int.Parse(positionArray[i]) > int.Parse(defaultPosition))
                            {
                                positonCombox.Add(importItem);
                                positonIsLessThanDefault = false;
                            }

                            positonCombox.Add(item);
                        }
                    }

                    // If no free position is larger, the current one goes last. Example: free 1,
                    // 2, 5 and current 7 give 1, 2, 5, 7.
                    if (positonIsLessThanDefault)
                    {
                        positonCombox.Add(importItem);
                        positonIsLessThanDefault = false;
                    }
                }
            }

            return positonCombox;
        }

        /// <summary>
        /// Init DiskInfo Information In VM Detail.
        /// </summary>
        /// <param name="storageProfiles">storage profile</param>
        /// <param name="diskPartitionList">The disk partitions.</param>
        /// <param name="slotInfos">The slot infos.</param>
        /// <returns>table include disk info</returns>
        public static Hashtable InitDiskInfo(
            StorageProfile[] storageProfiles, DiskPartitionCollection diskPartitionList, DeviceSlotInformation[] slotInfos)
        {
            // Collects the last system disk and every extended disk. Extended disks get tab
            // numbers from 1 in the order the profiles arrive.
            StorageProfile systemDiskStorage = null;
            Hashtable diskInfo = new Hashtable();
            List<ExtendDiskInfo> extendDiskList = new List<ExtendDiskInfo>();
            int extendDiskIndex = 0;
            // The stored profiles are passed so that positions used by existing disks, or named in
            // a posted busNumberPosition, are removed from the free lists.
            Dictionary<string, List<string>> enableBusNumberAndPosition = GetEnableBusNumberAndPositionDictionary(slotInfos, storageProfiles, null);
            if (storageProfiles != null && storageProfiles.Length > 0)
            {
                foreach (StorageProfile item in storageProfiles)
                {
                    if (item.Type == StorageType.SystemDisk)
                    {
                        // If several system disks are present, only the last one is shown.
                        systemDiskStorage = item;
                    }
                    else if (item.Type == StorageType.ExtendedDisk)
                    {
                        extendDiskIndex++;
                        extendDiskList.Add(InitExtendDiskInfo(extendDiskIndex, item, diskPartitionList, enableBusNumberAndPosition));
                    }
                }
            }

            // Upper bound on extended-disk tabs, read from custom configuration with 6 as the
            // default.
            diskInfo.Add("extendDiskMaxTabNum", CustomConfigManager.Instance.GetIntValue("Common", "ExtendDisk.Max", 6));

            // no extend record from database
            if (extendDiskList.Count == 0)
            {
                // The page always gets at least one extended-disk tab; with no stored extended
                // disks, a blank tab 1 is added.
                extendDiskIndex++;
                extendDiskList.Add(InitExtendDiskInfo(extendDiskIndex, null, diskPartitionList, enableBusNumberAndPosition));
            }

            diskInfo.Add("extendDiskInfo", extendDiskList);

            string systemDiskLocationValue = null;

            // system disk edit flag
            string systemDiskField = TALTANORUtility.GuidToString(Guid.NewGuid());
            diskInfo.Add("systemDiskTagFlag", systemDiskField);

            // init system disk information
            if (systemDiskStorage != null)
            {
                diskInfo.Add("systemDiskSource", GetDefinationSourceText(systemDiskStorage.Source));
                diskInfo.Add("systemDiskType", InitDiskTypeListComboBox("systemdisktypeliscombobox", systemDiskStorage.DiskType, DiskType.SystemDisk));
                // True when the stored type carries either independent flag, checked by
                // IsDiskIndependent.
                diskInfo.Add("isSystemDiskIndependent", IsDiskIndependent(systemDiskStorage.DiskType));
                if (!string.IsNullOrEmpty(systemDiskStorage.Name))
                {
                    diskInfo.Add("systemselectedfile", systemDiskStorage.Name);
                }

                // A size of zero or below is shown as an empty field instead of a number.
                if (systemDiskStorage.Size > 0)
                {
                    diskInfo.Add("systemDiskSize", systemDiskStorage.Size);
                }
                else
                {
                    diskInfo.Add("systemDiskSize", string.Empty);
                }

                bool isTagSet = false;
                // With no Condition, the stored Location preselects a datastore. With a Condition,
                // the disk is in tag mode, so no datastore is preselected and the tag item is
                // marked selected.
                if (string.IsNullOrEmpty(systemDiskStorage.Condition))
                {
                    systemDiskLocationValue = systemDiskStorage.Location;
                }
                else
                {
                    isTagSet = true;
                    diskInfo.Add("systemDiskTag", systemDiskStorage.Condition);
                }

                diskInfo.Add("systemDiskDatastore", InitDatastoreListComboBox("systemdiskdatastoreliscombobox", diskPartitionList, systemDiskLocationValue, systemDiskField, isTagSet));
            }
            else
            {
                diskInfo.Add("systemDiskSource", string.Empty);
                // A system disk that does not exist yet gets the thin and thick choices with
                // nothing selected.
                diskInfo.Add("systemDiskType", InitDiskTypeListComboBox("systemdisktypeliscombobox", DiskType.None, DiskType.SystemDisk));
                diskInfo.Add("isSystemDiskIndependent", IsDiskIndependent(DiskType.None));
                diskInfo.Add("systemDiskSize", string.Empty);
                // With no system disk, the location is null and tag mode is off, so only the
                // not-set, datastore and tag items appear and none is selected.
                diskInfo.Add("systemDiskDatastore", InitDatastoreListComboBox("systemdiskdatastoreliscombobox", diskPartitionList, systemDiskLocationValue, systemDiskField, false));
                diskInfo.Add("systemIsEmpty", "true");
            }

            return diskInfo;
        }

        /// <summary>
        /// Inits the extend disk info for create VM.
        /// </summary>
        /// <param name="extendDiskIndex">Index of the extend disk.</param>
        /// <param name="extendDiskProfile">The extend disk profile.</param>
        /// <param name="diskPartitionList">The disk partition list.</param>
        /// <param name="enableBusNumberAndPosition">The enable bus number and position.</param>
        /// <param name="isCreateVM">if set to <c>true</c> [is create VM].</param>
        /// <returns>the extendDiskInfo</returns>
        public static ExtendDiskInfo InitExtendDiskInfoForCreateVM(
            int extendDiskIndex,
            Model.StorageProfile extendDiskProfile,
            DiskPartitionCollection diskPartitionList,
            Dictionary<string, List<string>> enableBusNumberAndPosition,
            bool isCreateVM)
        {
            // Builds one extended-disk tab's model. The index is appended to every control id so
            // the post handler can read each tab's fields apart.
            ExtendDiskInfo extendDisk = new ExtendDiskInfo();
            string extendDiskLocationValue = null;
            // Plays the same role for this tab as the system disk's tag flag: it is the tag item's
            // action and the value UpdateExtendDiskTabSetting compares against.
            string extendDiskTagFlag = TALTANORUtility.GuidToString(Guid.NewGuid());
            extendDisk.ExtendDiskTagFlag = extendDiskTagFlag;
            if (extendDiskProfile != null)
            {
                extendDisk.ExtendDiskSource = GetDefinationSourceText(extendDiskProfile.Source);
                extendDisk.Identifier = extendDiskProfile.Identifier;
                extendDisk.ExtendDiskType = InitDiskTypeListComboBox(
                    "extenddisktypeliscombobox" + extendDiskIndex, extendDiskProfile.DiskType, DiskType.ExtendedDisk);
                extendDisk.IsExtendDiskIndependent = IsDiskIndependent(extendDiskProfile.DiskType);

                // extendDiskSize is MB unit now
                extendDisk.ExtendDiskSize = extendDiskProfile.Size.ToString();
                // The bus text is the controller type's enum name followed by the bus number. An
                // Unknown controller on bus 0 gives "Unknown0", which the bus and position menus
                // treat as no bus.
                string busNumber = extendDiskProfile.ControllerType.ToString() + extendDiskProfile.BusNumber;
                extendDisk.ExtendDiskBusNumber = GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + extendDiskIndex, busNumber, enableBusNumberAndPosition);
                // The stored position is passed as the default so it appears selected among the
                // free positions.
                extendDisk.ExtendDiskPosition = GetExsitedPositionCombobox("extenddiskpositioncombobox" + extendDiskIndex, busNumber, extendDiskProfile.Position.ToString(), enableBusNumberAndPosition);
                if (!string.IsNullOrEmpty(extendDiskProfile.Name))
                {
                    // When the disk points at an existing file, the datastore goes into
                    // StorageName and the file name into Path.
                    extendDisk.StorageName = extendDiskProfile.Location;
                    extendDisk.Path = extendDiskProfile.Name;
                }

                bool isSetting = false;
                if (string.IsNullOrEmpty(extendDiskProfile.Condition))
                {
                    extendDiskLocationValue = extendDiskProfile.Location;
                }
                else if (!DiskType.Raw_Physical.Equals(
                    extendDiskProfile.DiskType & DiskType.Raw_Physical) && !DiskType.Raw_Virtual.Equals(
                    extendDiskProfile.DiskType & DiskType.Raw_Virtual))
                {
                    isSetting = true;
                    extendDisk.ExtendDiskTag = extendDiskProfile.Condition;
                }
                else
                {
                    extendDisk.ExtendDiskTargetLun = extendDiskProfile.Condition;
                }

                // The create-VM variant offers only the datastores, with no not-set item, no
                // preselection and no tag item.
                if (isCreateVM)
                {
                    extendDisk.ExtendDiskDatastore = InitDatastoreListComboBoxForCreateVM(
                    "extenddiskdatastoreliscombobox" + extendDiskIndex, diskPartitionList);
                }
                else
                {
                    // The edit variant preselects the stored location and adds the tag item,
                    // selected when isSetting is true.
                    extendDisk.ExtendDiskDatastore = InitDatastoreListComboBox(
                        "extenddiskdatastoreliscombobox" + extendDiskIndex, diskPartitionList, extendDiskLocationValue, extendDiskTagFlag, isSetting);
                }
            }
            else
            {
                // A blank tab: empty identifier and source, no disk type selected, and an empty
                // size.
                extendDisk.Identifier = Guid.Empty;
                extendDisk.ExtendDiskSource = string.Empty;
                extendDisk.ExtendDiskType = InitDiskTypeListComboBox(
                     "extenddisktypeliscombobox" + extendDiskIndex, DiskType.None, DiskType.ExtendedDisk);
                extendDisk.IsExtendDiskIndependent = IsDiskIndependent(DiskType.None);
                extendDisk.ExtendDiskSize = string.Empty;
                if (isCreateVM)
                {
                    extendDisk.ExtendDiskDatastore = InitDatastoreListComboBoxForCreateVM(
                   "extenddiskdatastoreliscombobox" + extendDiskIndex, diskPartitionList);
                }
                else
                {
                    extendDisk.ExtendDiskDatastore = InitDatastoreListComboBox(
                    "extenddiskdatastoreliscombobox" + extendDiskIndex, diskPartitionList, extendDiskLocationValue, extendDiskTagFlag, false);
                }

                // An empty default bus gives the automatic choice plus the listed buses, and the
                // position menu holds only the automatic choice.
                extendDisk.ExtendDiskBusNumber = GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + extendDiskIndex, string.Empty, enableBusNumberAndPosition);
                extendDisk.ExtendDiskPosition = GetExsitedPositionCombobox("extenddiskpositioncombobox" + extendDiskIndex, string.Empty, null, enableBusNumberAndPosition);
                extendDisk.ExtendIsEmpty = "true";
                extendDisk.ExtendDiskTargetLun = string.Empty;
            }

            return extendDisk;
        }

        /// <summary>
        /// Inits the extend disk info.
        /// </summary>
        /// <param name="extendDiskIndex">Index of the extend disk.</param>
        /// <param name="extendDiskProfile">The extend disk profile.</param>
        /// <param name="diskPartitionList">The disk partition list.</param>
        /// <param name="enableBusNumberAndPosition">The enable bus number and position.</param>
        /// <returns>the extendDiskInfo</returns>
        public static ExtendDiskInfo InitExtendDiskInfo(
            int extendDiskIndex,
            Model.StorageProfile extendDiskProfile,
            DiskPartitionCollection diskPartitionList,
            Dictionary<string, List<string>> enableBusNumberAndPosition)
        {
            // The non-create-VM form, used when showing or editing an existing profile.
            return InitExtendDiskInfoForCreateVM(extendDiskIndex, extendDiskProfile, diskPartitionList, enableBusNumberAndPosition, false);
        }

        /// <summary>
        /// Gets extended disk bus number and position.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="targetId">The target id.</param>
        /// <param name="modelId">The model id.</param>
        /// <returns>the extendDiskList</returns>
        public static List<ExtendDiskInfomationList> GetExtendDiskBusNumberAndPosition(ElementType type, Guid targetId, Guid modelId)
        {
            // Rebuilds the bus and position menus for each tab named in a posted
            // busNumberPosition, using the target's slot information.
            List<ExtendDiskInfomationList> extendDiskList = new List<ExtendDiskInfomationList>();
            WebConsole.Business.IVMManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            // Only the slots are fetched; stored disks are not consulted.
            DeviceSlotInformation[] slotInfos = manager.GetDeviceSlotInformation(type, targetId, modelId);
            Dictionary<int, string> temp = new Dictionary<int, string>();

            // key: index  value:Bus:Position
            Dictionary<string, List<string>> enableBusNumberAndPosition = GetEnableBusNumberAndPositionDictionary(slotInfos, null, temp);
            if (temp.Count > 0)
            {
                // Each map entry becomes one menu pair keyed by its tab index.
                extendDiskList = GetExtendDiskInfo(temp, enableBusNumberAndPosition, slotInfos);
            }

            return extendDiskList;
        }

        /// <summary>
        /// Gets the exited bus number and position string.
        /// </summary>
        /// <param name="storageProfiles">The storage profiles.</param>
        /// <returns>the busNumberAndPositionStr</returns>
        public static string GetExitedBusNumberAndPositionStr(Model.StorageProfile[] storageProfiles)
        {
            string busNumberAndPositionStr = string.Empty;
            // Every profile gets an entry numbered from 1, the system disk included. Example: two
            // disks give "1_<TYPE><bus>:<pos>" and "2_<TYPE><bus>:<pos>" joined by the comma
            // resource.
            for (int i = 0; storageProfiles != null && i < storageProfiles.Length; i++)
            {
                // The controller type is upper-cased to match the upper-cased keys that
                // GetBusNumberAndPosition builds.
                busNumberAndPositionStr += ((i + 1) + "_" + storageProfiles[i].ControllerType.ToString().ToUpperInvariant() +
                    storageProfiles[i].BusNumber + ":" + storageProfiles[i].Position + Resources.Messages.Symbol_Comma);
            }

            // Trims the trailing separator. GetEnableBusNumberAndPositionDictionary splits on ',',
            // so the two agree only while Symbol_Comma is a comma.
            return busNumberAndPositionStr.TrimEnd(Resources.Messages.Symbol_Comma.ToCharArray());
        }

        /// <summary>
        /// Gets extended disk information.
        /// </summary>
        /// <param name="temp">The temp.</param>
        /// <param name="enableBusNumberAndPosition">The enable bus number and position.</param>
        /// <param name="slotInfos">The slot infos.</param>
        /// <returns>the extendDiskInfoList</returns>
        public static List<ExtendDiskInfomationList> GetExtendDiskInfo(Dictionary<int, string> temp, Dictionary<string, List<string>> enableBusNumberAndPosition, DeviceSlotInformation[] slotInfos)
        {
            List<ExtendDiskInfomationList> extendDiskInfoList = new List<ExtendDiskInfomationList>();
            foreach (KeyValuePair<int, string> keyvalue in temp)
            {
                // The value is "bus:position". Index 1 is read whenever the split yields any
                // parts, so a value without ':' throws IndexOutOfRangeException.
                string[] busnumberAndPosition = keyvalue.Value.Split(':');
                ExtendDiskInfomation extendDisk = new ExtendDiskInfomation();
                if (busnumberAndPosition.Length > 0)
                {
                    // The control ids use the map key, so a posted tab index lines up with the
                    // page's tab numbering.
                    extendDisk.ExtendDiskBusNumber = GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + keyvalue.Key, busnumberAndPosition[0], enableBusNumberAndPosition);
                    extendDisk.ExtendDiskPosition = GetExsitedPositionCombobox("extenddiskpositioncombobox" + keyvalue.Key, busnumberAndPosition[0], busnumberAndPosition[1], enableBusNumberAndPosition);
                }

                ExtendDiskInfomationList extendDiskList = new ExtendDiskInfomationList();
                extendDiskList.Index = keyvalue.Key;
                extendDiskList.ExtendDisk = extendDisk;
                extendDiskInfoList.Add(extendDiskList);
            }

            return extendDiskInfoList;
        }

        /// <summary>
        /// The dictionary keys are already unique; sorting uses the default string comparer, so for
        /// example "X10" sorts before "X2".
        /// </summary>
        private static List<string> GetBusNumberList(Dictionary<string, List<string>> data)
        {
            List<string> busNumberList = new List<string>();
            foreach (KeyValuePair<string, List<string>> bus in data)
            {
                if (!busNumberList.Contains(bus.Key))
                {
                    busNumberList.Add(bus.Key);
                }
            }

            busNumberList.Sort();

            return busNumberList;
        }

        /// <summary>
        /// Maps each upper-cased controller name to its supported positions as strings. A null slot
        /// array makes the foreach throw.
        /// </summary>
        private static Dictionary<string, List<string>> GetBusNumberAndPosition(DeviceSlotInformation[] slotInfos)
        {
            Dictionary<string, List<string>> busNumberAndPosition = new Dictionary<string, List<string>>();
            foreach (DeviceSlotInformation slot in slotInfos)
            {
                // Null slots are skipped, and only the first slot for each controller name counts,
                // regardless of case.
                if (slot != null && !busNumberAndPosition.ContainsKey(slot.ControllerName.ToUpperInvariant()))
                {
                    busNumberAndPosition[slot.ControllerName.ToUpperInvariant()] = GetPositionValue(slot.SupportedNumbers);
                }
            }

            return busNumberAndPosition;
        }

        /// <summary>
        /// Inits the extend disk info with the specified profile source id.
        /// </summary>
        /// <param name="extendDiskIndex">Index of the extend disk.</param>
        /// <param name="type">Element type.</param>
        /// <param name="targetId">Target id.</param>
        /// <param name="modelId">Model Id.</param>
        /// <returns>storage profile detail</returns>
        public static ExtendDiskInfo InitExtendDiskInfo(int extendDiskIndex, ElementType type, Guid targetId, Guid modelId)
        {
            // A blank extended-disk tab built from ids alone. It fetches its own datastores and
            // slots and matches the blank tab that InitExtendDiskInfoForCreateVM builds in edit
            // mode.
            ExtendDiskInfo extendDisk = new ExtendDiskInfo();
            string extendDiskLocationValue = null;
            string extendDiskTagFlag = TALTANORUtility.GuidToString(Guid.NewGuid());
            extendDisk.ExtendDiskTagFlag = extendDiskTagFlag;
            WebConsole.Business.IVMManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            DiskPartitionCollection diskPartitionList = manager.GetDatastoreList(type, targetId, modelId);
            DeviceSlotInformation[] slotInfos = manager.GetDeviceSlotInformation(type, targetId, modelId);

            extendDisk.Identifier = Guid.Empty;
            extendDisk.ExtendDiskSource = string.Empty;
            extendDisk.ExtendDiskType = InitDiskTypeListComboBox(
            "extenddisktypeliscombobox" + extendDiskIndex, DiskType.None, DiskType.ExtendedDisk);
            extendDisk.IsExtendDiskIndependent = IsDiskIndependent(DiskType.None);
            extendDisk.ExtendDiskSize = string.Empty;
            extendDisk.ExtendDiskDatastore = InitDatastoreListComboBox(
              "extenddiskdatastoreliscombobox" + extendDiskIndex, diskPartitionList, extendDiskLocationValue, extendDiskTagFlag, false);

            // Neither stored profiles nor an index map are passed, so only a posted
            // busNumberPosition marks positions as used.
            Dictionary<string, List<string>> enableBusNumberAndPosition = GetEnableBusNumberAndPositionDictionary(slotInfos, null, null);
            extendDisk.ExtendDiskBusNumber = GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + extendDiskIndex, string.Empty, enableBusNumberAndPosition);
            // An empty default bus makes the position menu hold only the automatic choice, so the
            // empty default position has no effect.
            extendDisk.ExtendDiskPosition = GetExsitedPositionCombobox("extenddiskpositioncombobox" + extendDiskIndex, string.Empty, string.Empty, enableBusNumberAndPosition);
            extendDisk.ExtendDiskTargetLun = string.Empty;
            extendDisk.ExtendIsEmpty = "true";
            return extendDisk;
        }

        /// <summary>
        /// Gets the position value.
        /// </summary>
        /// <param name="busnumber">The busnumber.</param>
        /// <returns>the position value</returns>
        public static List<string> GetPositionValue(int[] busnumber)
        {
            // Keeps the slot's order and turns each number into a string, because menu actions are
            // strings. A null array throws.
            List<string> positonValue = new List<string>();
            for (int i = 0; i < busnumber.Length; i++)
            {
                positonValue.Add(busnumber[i].ToString());
            }

            return positonValue;
        }

        /// <summary>
        /// Means whether the disk type is independent.
        /// </summary>
        /// <param name="diskType">The disk type.</param>
        /// <returns>
        /// True: yes, false: no.
        /// </returns>
        public static bool IsDiskIndependent(DiskType diskType)
        {
            // Either independent flag counts; the form's checkbox only ever adds Independent_RW on
            // save.
            if ((diskType & DiskType.Independent_RW) == DiskType.Independent_RW ||
                (diskType & DiskType.Independent_RO) == DiskType.Independent_RO)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Init DiskType List ComboBox In VM Detail.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <param name="defaultSelected">The default selected.</param>
        /// <param name="diskTypePosition">The disk type position.</param>
        /// <returns>the diskTypeCombox</returns>
        public static TALTANORMenu InitDiskTypeListComboBox(string controlId, DiskType defaultSelected, DiskType diskTypePosition)
        {
            TALTANORMenu diskTypeCombox = new TALTANORMenu();
            diskTypeCombox.id = controlId;
            diskTypeCombox.name = controlId;

            // Thin and thick are offered to both system and extended disks. Raw physical and raw
            // virtual are added below for extended disks only.
            if (DiskType.ExtendedDisk.Equals(diskTypePosition & DiskType.ExtendedDisk) || DiskType.SystemDisk.Equals(diskTypePosition & DiskType.SystemDisk))
            {
                TALTANORMenuItem thinItem = new TALTANORMenuItem();
                // An item is selected when all of its flag bits are present in the stored type, so
                // a type carrying several of these flags selects several items, and None selects
                // none.
                if (DiskType.Thin.Equals(defaultSelected & DiskType.Thin))
                {
                    thinItem.selected = true;
                }

                // The action is the fixed English name that StringToExtendDiskType maps back; only
                // the label is localized.
                thinItem.action = ExtendDiskTypeToString(DiskType.Thin);
                thinItem.name = GetDiskTypeText(DiskType.Thin);
                diskTypeCombox.Add(thinItem);

                TALTANORMenuItem thickItem = new TALTANORMenuItem();
                if (DiskType.Thick.Equals(defaultSelected & DiskType.Thick))
                {
                    thickItem.selected = true;
                }

                thickItem.action = ExtendDiskTypeToString(DiskType.Thick);
                thickItem.name = GetDiskTypeText(DiskType.Thick);
                diskTypeCombox.Add(thickItem);
            }

            if (DiskType.ExtendedDisk.Equals(diskTypePosition & DiskType.ExtendedDisk))
            {
                TALTANORMenuItem rawPhysicalItem = new TALTANORMenuItem();
                if (DiskType.Raw_Physical.Equals(defaultSelected & DiskType.Raw_Physical))
                {
                    rawPhysicalItem.selected = true;
                }

                rawPhysicalItem.action = ExtendDiskTypeToString(DiskType.Raw_Physical);
                rawPhysicalItem.name = GetDiskTypeText(DiskType.Raw_Physical);
                diskTypeCombox.Add(rawPhysicalItem);

                TALTANORMenuItem rawVirtualItem = new TALTANORMenuItem();
                if (DiskType.Raw_Virtual.Equals(defaultSelected & DiskType.Raw_Virtual))
                {
                    rawVirtualItem.selected = true;
                }

                rawVirtualItem.action = ExtendDiskTypeToString(DiskType.Raw_Virtual);
                rawVirtualItem.name = GetDiskTypeText(DiskType.Raw_Virtual);
                diskTypeCombox.Add(rawVirtualItem);
            }

            return diskTypeCombox;
        }

        /// <summary>
        /// Extends the type of the disk to string.
        /// </summary>
        /// <param name="type">Type of the disk.</param>
        /// <returns>the type array</returns>
        public static string ExtendDiskTypeToString(DiskType type)
        {
            string diskType = string.Empty;
            // Only the four offered types have names; any other value, including combined flags,
            // becomes an empty string.
            switch (type)
            {
                case DiskType.Thin:
                    diskType = "Thin";
                    break;
                case DiskType.Thick:
                    diskType = "Thick";
                    break;
                case DiskType.Raw_Physical:
                    diskType = "Raw_Physical";
                    break;
                case DiskType.Raw_Virtual:
                    diskType = "Raw_Virtual";
                    break;
                default:
                    break;
            }

            return diskType;
        }

        /// <summary>
        /// Strings to type of the extend disk.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>the type of the extend disk.</returns>
        public static DiskType StringToExtendDiskType(string type)
        {
            DiskType diskType = DiskType.None;
            // Inverse of ExtendDiskTypeToString for the four names. Any other text, including an
            // empty string, goes through the generic enum conversion.
            switch (type)
            {
                case "Thin":
                    diskType = DiskType.Thin;
                    break;
                case "Thick":
                    diskType = DiskType.Thick;
                    break;
                case "Raw_Physical":
                    diskType = DiskType.Raw_Physical;
                    break;
                case "Raw_Virtual":
                    diskType = DiskType.Raw_Virtual;
                    break;
                default:
                    diskType = (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), type);
                    break;
            }

            return diskType;
        }

        /// <summary>
        /// Init DatastoreList ComboBox For Create VM
        /// </summary>
        /// <param name="controlId">control id</param>
        /// <param name="diskPartitionList">List contains datastore name</param>
        /// <returns>List include DatastoreList</returns>
        public static TALTANORMenu InitDatastoreListComboBoxForCreateVM(string controlId, DiskPartitionCollection diskPartitionList)
        {
            TALTANORMenu datastoreListCombox = new TALTANORMenu();
            datastoreListCombox.id = controlId;
            datastoreListCombox.name = controlId;
            // Only partitions with the DataStore flag are offered. The label adds the partition's
            // default directory when it has one.
            foreach (DiskPartition diskPartition in diskPartitionList)
            {
                if ((diskPartition.Type & DiskType.DataStore) == DiskType.DataStore)
                {
                    string menuName = diskPartition.Name + (string.IsNullOrEmpty(diskPartition.DefaultDirectory) ? string.Empty : diskPartition.DefaultDirectory);
                    TALTANORMenuItem datastoreItem = new TALTANORMenuItem();
                    // The action is the identifier's string form followed by the name. The post
                    // handlers remove a 32-character prefix from longer values to get the name
                    // back.
                    datastoreItem.action = TALTANORUtility.GuidToString(diskPartition.Identifier) + diskPartition.Name;
                    datastoreItem.name = menuName;
                    datastoreListCombox.Add(datastoreItem);
                }
            }

            return datastoreListCombox;
        }

        /// <summary>
        /// Init DatastoreList ComboBox In VM Detail.
        /// </summary>
        /// <param name="controlId">The control id.</param>
        /// <param name="diskPartitionList">The disk partition list.</param>
        /// <param name="extendDiskLocationValue">The extend disk location value.</param>
        /// <param name="extendDiskConditionValue">The extend disk condition value.</param>
        /// <param name="isTagSet">if set to <c>true</c> [is tag set].</param>
        /// <returns>the datastoreListCombox</returns>
        public static TALTANORMenu InitDatastoreListComboBox(
            string controlId,
            DiskPartitionCollection diskPartitionList,
            string extendDiskLocationValue,
            string extendDiskConditionValue,
            bool isTagSet)
        {
            TALTANORMenu datastoreListCombox = new TALTANORMenu();
            datastoreListCombox.id = controlId;
            datastoreListCombox.name = controlId;
            List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();
            TALTANORMenuItem notSetting = new TALTANORMenuItem();
            notSetting.action = string.Empty;
            notSetting.name = Resources.Messages.Text_Not_Setting;
            // Final item order: not set, then the current location (selected) when one applies,
            // then the other datastores, then the tag-set item last.
            items.Add(notSetting);
            string extendDiskLocation = null;
            string extendDiskValuePre = null;
            foreach (DiskPartition diskPartition in diskPartitionList)
            {
                if ((diskPartition.Type & DiskType.DataStore) == DiskType.DataStore)
                {
                    string menuName = diskPartition.Name + (string.IsNullOrEmpty(diskPartition.DefaultDirectory) ? string.Empty : diskPartition.DefaultDirectory);
                    // The current location is matched by exact partition name. It is held back
                    // from the loop so it appears only once, at the top.
                    if (diskPartition.Name == extendDiskLocationValue)
                    {
                        extendDiskLocation = menuName;
                        extendDiskValuePre = TALTANORUtility.GuidToString(diskPartition.Identifier);
                    }
                    else
                    {
                        TALTANORMenuItem datastoreItem = new TALTANORMenuItem();
                        datastoreItem.action = TALTANORUtility.GuidToString(diskPartition.Identifier) + diskPartition.Name;
                        datastoreItem.name = menuName;
                        items.Add(datastoreItem);
                    }
                }
            }

            // The current location is shown only when one is given and tag mode is off.
            if (!string.IsNullOrEmpty(extendDiskLocationValue) && !isTagSet)
            {
                if (string.IsNullOrEmpty(extendDiskValuePre))
                {
                    // A location that matches no datastore gets the prefix "edit" instead of an
                    // identifier. The post handlers recognise that prefix and remove its 4
                    // characters.
                    extendDiskValuePre = "edit";
                }

                TALTANORMenuItem datastoreItem = new TALTANORMenuItem();
                datastoreItem.action = extendDiskValuePre + extendDiskLocationValue;
                datastoreItem.name = string.IsNullOrEmpty(extendDiskLocation) ? extendDiskLocationValue : extendDiskLocation;
                datastoreItem.selected = true;
                // Position 1 places it directly after the not-set item.
                items.Insert(1, datastoreItem);
            }

            TALTANORMenuItem tagSet = new TALTANORMenuItem();
            // The tag item's action is the tag flag GUID string passed in by the callers, which
            // lets the post handler detect tag mode by comparing the posted value with it.
            tagSet.action = extendDiskConditionValue;
            tagSet.name = Resources.Messages.Text_TagSet;
            if (isTagSet)
            {
                tagSet.selected = true;
            }

            items.Add(tagSet);
            datastoreListCombox.menuitems = items.ToArray();
            return datastoreListCombox;
        }
        #endregion

        #region Add or Update vm profile info.

        /// <summary>
        /// Add Machine Profile.
        /// </summary>
        public static void AddMachineProfile()
        {
            // A new profile gets the section settings first, then its name and pool type, then
            // custom parameters, and is then saved as a named profile.
            MachineProfile newMachineProfile = new MachineProfile();

            // set machine profile
            UpdataMachineProfileSetting(newMachineProfile);

            GetMachineProfileNameForAdd(newMachineProfile);

            // update CustomSgetting
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
            {
                if (newMachineProfile.CustomSettingProfile != null)
                {
                    newMachineProfile.CustomSettingProfile.Properties = SetParameterSetting(Guid.Empty).ToArray();
                }
                else
                {
                    CustomSettingProfile newCustomContent = new CustomSettingProfile();
                    newCustomContent.Properties = SetParameterSetting(Guid.Empty).ToArray();
                    newMachineProfile.CustomSettingProfile = newCustomContent;
                }
            }
            else
            {
                // With nothing posted, any custom settings the section update left are dropped.
                newMachineProfile.CustomSettingProfile = null;
            }

            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            profileManager.CreateNamedMachineProfile(newMachineProfile);
        }

        /// <summary>
        /// Update Machine Profile by Id.
        /// </summary>
        /// <param name="profileId">Profile Id</param>
        public static void UpdateMachineProfile(Guid profileId)
        {
            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Loads the stored named profile. The name and pool are applied before the section
            // settings here, the reverse of AddMachineProfile.
            MachineProfile machineProfile = profileManager.GetNamedMachineProfileById(profileId);
            GetMachineProfileNameForAdd(machineProfile);

            UpdataMachineProfileSetting(machineProfile);

            if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
            {
                if (machineProfile.CustomSettingProfile != null)
                {
                    // Properties are written with the profile's id as their target, replacing any
                    // existing list.
                    machineProfile.CustomSettingProfile.Properties = SetParameterSetting(profileId).ToArray();
                }
                else
                {
                    CustomSettingProfile newCustomContent = new CustomSettingProfile();
                    newCustomContent.Properties = SetParameterSetting(profileId).ToArray();
                    machineProfile.CustomSettingProfile = newCustomContent;
                }
            }
            else
            {
                machineProfile.CustomSettingProfile = null;
            }

            // Saves the whole profile, including sections that the section updates cleared.
            profileManager.UpdateNamedMachineProfile(machineProfile);
        }

        private static void GetMachineProfileNameForAdd(MachineProfile profile)
        {
            if (profile.ComputerSystemProfile == null)
            {
                // Makes sure the name, pool type and tenant have somewhere to go.
                profile.ComputerSystemProfile = new ComputerSystemProfile();
            }

            // The name is overwritten on every call; if the field is not posted it becomes null.
            profile.ComputerSystemProfile.ProfileName = HttpContext.Current.Request["Txt_machineProfileName"];

            // Public Type is empty when host is being added to the container or host has been added already.
            string publicType = HttpContext.Current.Request["publicType"];
            if (!string.IsNullOrEmpty(publicType))
            {
                // Only "public" and "private" are recognised; see StringToResourcePoolType.
                profile.ComputerSystemProfile.ResourcePoolType = StringToResourcePoolType(publicType);
            }

            // The tenant is assigned only for dedicated pools. Because && binds tighter than ||,
            // it is looked up when the stored isDeletedGroup parameter is "false" or when a group
            // is posted in groupList_select.
            if (profile.ComputerSystemProfile.ResourcePoolType.Equals(ResourcePoolType.Dedicated))
            {
                if (profile.ComputerSystemProfile.ExtendedParameters != null && profile.ComputerSystemProfile.ExtendedParameters.ContainsKey("isDeletedGroup")
                    && profile.ComputerSystemProfile.ExtendedParameters["isDeletedGroup"] == "false" || !string.IsNullOrEmpty(HttpContext.Current.Request["groupList_select"]))
                {
                    Guid groupId = TALTANORUtility.StringToGuid(HttpContext.Current.Request["groupList_select"]);
                    // Returns an empty string when the group is not among the available groups.
                    profile.ComputerSystemProfile.TenantId = GetTenantIdByServerGroup(groupId);
                }
            }

            // Checked last, so the remove checkbox wins over any tenant set above.
            if ("checked".Equals(HttpContext.Current.Request["deleteResourceManagedId-checkbox"]))
            {
                profile.ComputerSystemProfile.TenantId = string.Empty;
            }
        }

        /// <summary>
        /// Strings to resource pool type.
        /// </summary>
        /// <param name="poolTypeText">The pool type text.</param>
        /// <returns>ResourcePoolType enum</returns>
        public static ResourcePoolType StringToResourcePoolType(string poolTypeText)
        {
            // The comparison is case-sensitive. "public" maps to Shared, "private" to Dedicated,
            // and any other text, null included, falls back to Shared.
            ResourcePoolType resourcePoolType = ResourcePoolType.Shared;
            switch (poolTypeText)
            {
                case "public":
                    resourcePoolType = ResourcePoolType.Shared;
                    break;
                case "private":
                    resourcePoolType = ResourcePoolType.Dedicated;
                    break;
                default:
                    break;
            }

            return resourcePoolType;
        }

        /// <summary>
        /// Set machine profile
        /// </summary>
        /// <param name="type">Profile type</param>
        /// <param name="targetId">Profile target id</param>
        /// <param name="modelId">Model Id</param>
        public static void SetMachineProfile(ElementType type, Guid targetId, Guid modelId)
        {
            WebConsole.Business.IVMManager manager = TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;
            // Order: reference-profile link, section settings, custom parameters, then a save
            // through the VM manager for the same type and target.
            MachineProfile machineProfile = manager.GetMachineProfile(type, targetId, modelId);

            UpdateReferenceName(machineProfile);

            UpdataMachineProfileSetting(machineProfile);

            // Custom parameters are kept only when "parameterCheckOn" is exactly "true"; otherwise
            // they are removed from the target's profile.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterCheckOn"]) && HttpContext.Current.Request["parameterCheckOn"] == "true")
            {
                if (machineProfile.CustomSettingProfile == null)
                {
                    CustomSettingProfile newCustomContent = new CustomSettingProfile();
                    newCustomContent.Properties = SetParameterSetting(targetId).ToArray();
                    machineProfile.CustomSettingProfile = newCustomContent;
                }
                else
                {
                    machineProfile.CustomSettingProfile.Properties = SetParameterSetting(targetId).ToArray();
                }

                // Only this method sets a source on the custom-settings section, taken from the
                // posted profile source text.
                machineProfile.CustomSettingProfile.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
            }
            else
            {
                machineProfile.CustomSettingProfile = null;
            }

            manager.SetMachineProfile(type, targetId, machineProfile);
        }

        /// <summary>
        /// Updata Machine ProfileSetting
        /// </summary>
        /// <param name="machineProfile">Machine Profile detail</param>
        public static void UpdataMachineProfileSetting(MachineProfile machineProfile)
        {
            // Each section reads its own checkbox. Cost comes first so a missing
            // ComputerSystemProfile can be created before other code relies on it.
            UpdateCostSetting(machineProfile);

            UpdateCPUSetting(machineProfile);

            UpdateMemorySetting(machineProfile);

            UpdataNetworkSetting(machineProfile);

            // Update Disk Setting
            UpdateDiskSetting(machineProfile);
        }

        /// <summary>
        /// Updates the machine profile setting for vm import.
        /// </summary>
        /// <param name="machineProfile">The machine profile.</param>
        public static void UpdateMachineProfileSettingForVMImport(MachineProfile machineProfile)
        {
            // Import skips cost and disks. After the network update, every network profile's type
            // is forced to NetworkAdapter, whatever was chosen on the form.
            UpdateCPUSetting(machineProfile);

            UpdateMemorySetting(machineProfile);

            UpdataNetworkSetting(machineProfile);
            if (machineProfile.NetworkProfiles != null)
            {
                for (int i = 0; i < machineProfile.NetworkProfiles.Count; i++)
                {
                    if (machineProfile.NetworkProfiles[i].Type != NetworkType.NetworkAdapter)
                    {
                        machineProfile.NetworkProfiles[i].Type = NetworkType.NetworkAdapter;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the name of the reference.
        /// </summary>
        /// <param name="machineProfile">The machine profile.</param>
        private static void UpdateReferenceName(MachineProfile machineProfile)
        {
            // Only the exact string "true" links the profile to a named profile.
            // ComputerSystemProfile is used directly, so it must already exist.
            if ("true".Equals(HttpContext.Current.Request["saveReferenceProfileName"]))
            {
                machineProfile.ComputerSystemProfile.NamedFlag = true;
                // The posted selection is the named profile's GUID string, as the profile menus
                // build their actions.
                machineProfile.ComputerSystemProfile.Identifier = TALTANORUtility.StringToGuid(HttpContext.Current.Request["selectedNamedProfileName"]);
            }
            else
            {
                machineProfile.ComputerSystemProfile.NamedFlag = false;
                // Any other value unlinks the profile.
                machineProfile.ComputerSystemProfile.Identifier = Guid.Empty;
            }
        }

        private static void UpdateCostSetting(MachineProfile machineProfile)
        {
            // The checkbox only needs to be posted with some value; its content is not read.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-costinfo"]))
            {
                // 费用设置
                string coststr = HttpContext.Current.Request["costvalue"];

                if (machineProfile.ComputerSystemProfile == null)
                {
                    machineProfile.ComputerSystemProfile = new ComputerSystemProfile();
                }

                if (!string.IsNullOrEmpty(coststr))
                {
                    // int.Parse throws on non-numeric text; an empty field leaves the existing
                    // cost unchanged.
                    machineProfile.ComputerSystemProfile.Cost = int.Parse(coststr);
                }

                // The source becomes the posted page's source, so a later unchecked save from the
                // same page can clear it.
                machineProfile.ComputerSystemProfile.CostSource = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
            }
            else if (machineProfile.ComputerSystemProfile != null)
            {
                // When unchecked, the cost is cleared only if it was set from the same source as
                // this page. A cost that came from another source is kept.
                if (machineProfile.ComputerSystemProfile.CostSource == GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]))
                {
                    // Unknown and 0 make InitCostInfo show the section as empty.
                    machineProfile.ComputerSystemProfile.CostSource = ProfileSource.Unknown;
                    machineProfile.ComputerSystemProfile.Cost = 0;
                }
            }
        }

        private static void UpdateCPUSetting(MachineProfile machineProfile)
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-cpuinfo"]))
            {
                // Every field is parsed before the profile is touched, so a missing field
                // (ArgumentNullException) or a non-numeric one (FormatException) leaves the CPU
                // profile unchanged.
                int? yourcount = int.Parse(HttpContext.Current.Request["cpucount"]);
                int? cpusharevalue = int.Parse(HttpContext.Current.Request["cpusharevaluecheck"]);
                // A negative value from the preset share selector means manual entry, so the
                // manual field is read instead. Example: -1 from the selector, 1500 in the manual
                // field, weight 1500.
                if (cpusharevalue < 0)
                {
                    cpusharevalue = int.Parse(HttpContext.Current.Request["cpusharevaluemanually"]);
                }

                int? yourreservation = int.Parse(HttpContext.Current.Request["cpureservation"]);
                int? yourlimit = 0;
                // The limit field is read only when the "checkbox-cpulimit" checkbox is not
                // posted; when it is posted, the limit is 0.
                if (string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-cpulimit"]))
                {
                    yourlimit = int.Parse(HttpContext.Current.Request["cpulimit"]);
                }

                if (machineProfile.CpuProfile == null)
                {
                    machineProfile.CpuProfile = new ResourceAllocationBase();
                }

                machineProfile.CpuProfile.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                machineProfile.CpuProfile.VirtualQuantity = (int)yourcount;
                machineProfile.CpuProfile.Weight = (int)cpusharevalue;
                machineProfile.CpuProfile.Limit = (int)yourlimit;
                machineProfile.CpuProfile.Reservation = (int)yourreservation;
            }
            else if (machineProfile.CpuProfile != null)
            {
                // Unlike cost, a cleared CPU section removes the whole profile object, but only
                // when its source matches the posted page.
                if (machineProfile.CpuProfile.Source == GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]))
                {
                    machineProfile.CpuProfile = null;
                }
            }
        }

        private static void UpdateMemorySetting(MachineProfile machineProfile)
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-memoryinfo"]))
            {
                // Same pattern as CPU: all values are parsed first, and a negative preset share
                // switches to the manual field.
                int? yourmemorysize = int.Parse(HttpContext.Current.Request["memorysize"]);
                int? memorysharevalue = int.Parse(HttpContext.Current.Request["memorysharevaluecheck"]);
                if (memorysharevalue < 0)
                {
                    memorysharevalue = int.Parse(HttpContext.Current.Request["memorysharevaluemanually"]);
                }

                int? yourmemoryreservation;
                yourmemoryreservation = yourmemoryreservation = int.Parse(HttpContext.Current.Request["memoryreservation"]);
                // There is no limit checkbox for memory; the limit field is always parsed.
                int? yourmemorylimit = int.Parse(HttpContext.Current.Request["memorylimit"]);
                if (machineProfile.MemoryProfile == null)
                {
                    machineProfile.MemoryProfile = new ResourceAllocationBase();
                }

                machineProfile.MemoryProfile.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                machineProfile.MemoryProfile.VirtualQuantity = (int)yourmemorysize;
                machineProfile.MemoryProfile.Weight = (int)memorysharevalue;
                machineProfile.MemoryProfile.Reservation = (int)yourmemoryreservation;
                machineProfile.MemoryProfile.Limit = (int)yourmemorylimit;
            }
            else if (machineProfile.MemoryProfile != null)
            {
                if (machineProfile.MemoryProfile.Source == GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]))
                {
                    // The memory profile is removed only when it came from the same source as the
                    // posted page.
                    machineProfile.MemoryProfile = null;
                }
            }
        }

        private static void UpdataNetworkSetting(MachineProfile machineProfile)
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-nicinfo"]))
            {
                List<NetworkProfile> allNetworkList;
                if (machineProfile.NetworkProfiles != null)
                {
                    // Changes go into a copy and are written back into the profile's collection at
                    // the end.
                    allNetworkList = new List<NetworkProfile>(machineProfile.NetworkProfiles);
                }
                else
                {
                    allNetworkList = new List<NetworkProfile>();
                }

                string[] nicTypeArray = null;
                string netWorktype = HttpContext.Current.Request["nicTypeArray"];
                if (!string.IsNullOrEmpty(netWorktype))
                {
                    // A missing "nicTypeArray" leaves the type array null. It is indexed whenever
                    // a dropdown has a value, so it must be posted with an entry for each dropdown
                    // that has one.
                    nicTypeArray = TALTANORUtility.StringSplit(netWorktype);
                }

                // One entry per dropdown; an unposted dropdown yields null.
                string[] virtualNetworkNameArray = GetVirtualNetworkName();
                List<NetworkProfile> newNetworkList = new List<NetworkProfile>();
                // Dropdown i+1 corresponds to adapter IndexId i+1.
                for (int i = 0; i < virtualNetworkNameArray.Length; i++)
                {
                    bool isFounded = false;
                    if (allNetworkList != null && allNetworkList.Count > 0)
                    {
                        for (int j = 0; j < allNetworkList.Count; j++)
                        {
                            // Only adapters with the Logical or NetworkAdapter flag are matched,
                            // the same filter InitNetworkInfo applies.
                            if (((allNetworkList[j].Type & NetworkType.Logical) == NetworkType.Logical) || ((allNetworkList[j].Type & NetworkType.NetworkAdapter) == NetworkType.NetworkAdapter))
                            {
                                if (allNetworkList[j].IndexId == (i + 1))
                                {
                                    // An empty selection or the "none" type deletes the adapter;
                                    // the loop breaks right after, so the removal does not disturb
                                    // the iteration.
                                    if (string.IsNullOrEmpty(virtualNetworkNameArray[i]) || "none".Equals(nicTypeArray[i]))
                                    {
                                        allNetworkList.RemoveAt(j);
                                    }
                                    else
                                    {
                                        // "network" maps to Logical, "vlan" to NetworkAdapter and
                                        // "input" to both flags; any other text keeps the
                                        // adapter's current type.
                                        if ("network".Equals(nicTypeArray[i]))
                                        {
                                            allNetworkList[j].Type = NetworkType.Logical;
                                        }
                                        else if ("vlan".Equals(nicTypeArray[i]))
                                        {
                                            allNetworkList[j].Type = NetworkType.NetworkAdapter;
                                        }
                                        else if ("input".Equals(nicTypeArray[i]))
                                        {
                                            allNetworkList[j].Type = (NetworkType.NetworkAdapter | NetworkType.Logical);
                                        }

                                        allNetworkList[j].ConnectedDevice = virtualNetworkNameArray[i];
                                        allNetworkList[j].Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                                    }

                                    isFounded = true;
                                    break;
                                }
                            }
                        }
                    }

                    // A dropdown with a value and no matching adapter creates a new one at IndexId
                    // i+1. An unknown type text leaves the new profile's default type.
                    if (!isFounded && !string.IsNullOrEmpty(virtualNetworkNameArray[i]))
                    {
                        NetworkProfile newNetwork = new NetworkProfile();
                        if ("network".Equals(nicTypeArray[i]))
                        {
                            newNetwork.Type = NetworkType.Logical;
                        }
                        else if ("vlan".Equals(nicTypeArray[i]))
                        {
                            newNetwork.Type = NetworkType.NetworkAdapter;
                        }
                        else if ("input".Equals(nicTypeArray[i]))
                        {
                            newNetwork.Type = (NetworkType.NetworkAdapter | NetworkType.Logical);
                        }

                        newNetwork.ConnectedDevice = virtualNetworkNameArray[i];
                        newNetwork.IndexId = (i + 1);
                        newNetwork.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                        newNetworkList.Add(newNetwork);
                    }
                }

                // New adapters are appended only after the loop, so they are never matched against
                // later dropdowns.
                if (newNetworkList != null && newNetworkList.Count > 0)
                {
                    allNetworkList.AddRange(newNetworkList);
                }

                // Clearing and refilling keeps the profile's own collection object. This requires
                // NetworkProfiles to be non-null.
                machineProfile.NetworkProfiles.Clear();
                foreach (NetworkProfile network in allNetworkList)
                {
                    machineProfile.NetworkProfiles.Add(network);
                }
            }
            else if (machineProfile.NetworkProfiles != null && machineProfile.NetworkProfiles.Count > 0)
            {
                // When unchecked, all adapters are cleared if the first one's source matches the
                // posted page.
                if (machineProfile.NetworkProfiles[0].Source == GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]))
                {
                    machineProfile.NetworkProfiles.Clear();
                }
            }
        }

        /// <summary>
        /// Gets the name of the virtual network.
        /// </summary>
        /// <returns>the virtual network names.</returns>
        public static string[] GetVirtualNetworkName()
        {
            // The field names match the ids CreateNicCombox gives its dropdowns, numbered from 1.
            string[] virtualNetworkNameArray = new string[HostProfileUtility.GetMaxNICNumber()];
            for (int i = 0; i < virtualNetworkNameArray.Length; i++)
            {
                virtualNetworkNameArray[i] = HttpContext.Current.Request["virtualnetworkliscombox" + (i + 1).ToString()];
            }

            return virtualNetworkNameArray;
        }

        /// <summary>
        /// Creates the device path.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="deviceProfilePath">The device profile path.</param>
        /// <param name="hostId">The host id.</param>
        /// <param name="vmModelId">The vm model id.</param>
        /// <param name="resourcePoolId">The resource pool id.</param>
        /// <param name="vmsId">The vms id.</param>
        /// <returns>
        /// the TALTANORMenu
        /// </returns>
        public static TALTANORMenu CreateDevicePath(int index, string deviceProfilePath, Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsId)
        {
            // Always uses the VM-agent enumeration and marks the given path selected, adding it if
            // no listed file matches.
            return new TALTANORMenu()
            {
                id = "driverlistcombox" + index.ToString(),
                name = "driverlistcombox" + index.ToString(),
                menuitems = MachineProfileUtility.GetDevicePathListItem(hostId, vmModelId, resourcePoolId, vmsId, deviceProfilePath, true).ToArray(),
            };
        }

        /// <summary>
        /// Updates the disk setting.
        /// </summary>
        /// <param name="machineProfile">The machine profile.</param>
        private static void UpdateDiskSetting(MachineProfile machineProfile)
        {
            // Works on a copy in a list, then writes it back into the profile's list, so a failure partway
            // does not touch the profile's list.
            List<StorageProfile> storageProfileList;
            // An empty collection is treated like a missing one; both start from an empty list.
            if (machineProfile.StorageProfiles != null && machineProfile.StorageProfiles.Count > 0)
            {
                storageProfileList = new List<StorageProfile>(machineProfile.StorageProfiles);
            }
            else
            {
                storageProfileList = new List<StorageProfile>();
            }

            // System disk first, then extended disks; the extended pass removes stale entries only
            // for the extended type.
            UpdateSystemDiskSetting(storageProfileList);

            UpdateExtendDiskSetting(storageProfileList);

            // Refills the profile's own collection, which must be non-null.
            machineProfile.StorageProfiles.Clear();
            foreach (StorageProfile storage in storageProfileList)
            {
                machineProfile.StorageProfiles.Add(storage);
            }
        }

        /// <summary>
        /// Updates the system disk setting.
        /// </summary>
        /// <param name="storageProfileList">The storage profile list.</param>
        private static void UpdateSystemDiskSetting(List<StorageProfile> storageProfileList)
        {
            // With the checkbox unchecked, the system disk is removed when its source matches; see
            // the else branch at the end.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-systemdisk"]))
            {
                bool isSystemDiskExist = false;
                bool isDiskExist = false;
                // "referenced" means the disk is an existing file picked in a browser. Other
                // values describe a disk by type, size and datastore.
                if ("referenced" == HttpContext.Current.Request["diskselected"])
                {
                    string diskPath = HttpContext.Current.Request["selecteddiskvalue"];
                    string diskPaths = HttpContext.Current.Request["diskpath"];
                    string diskLocation = HttpContext.Current.Request["systemdiskdatastoreliscombobox"];
                    string[] diskArray = null;
                    string pathName = string.Empty;
                    // "diskpath" lists '|'-separated keys into the session's "filepathlevels"
                    // table. Their values are joined into a directory prefix. Example: "a|b" gives
                    // levels["a"] + levels["b"], followed by the selected file name.
                    if (!string.IsNullOrEmpty(diskPaths))
                    {
                        diskArray = diskPaths.Split('|');
                    }
                    else
                    {
                        // With no path keys, the selected value alone becomes the name.
                        isDiskExist = true;
                    }

                    if (diskArray != null)
                    {
                        for (int i = 0; i < diskArray.Length; i++)
                        {
                            if (!string.IsNullOrEmpty(diskArray[i]))
                            {
                                // A key missing from the session table yields null, which adds
                                // nothing to the string.
                                pathName += ((Hashtable)HttpContext.Current.Session["filepathlevels"])[diskArray[i]];
                            }
                        }
                    }

                    // Every stored system disk is updated; this loop has no break.
                    for (int i = 0; i < storageProfileList.Count; i++)
                    {
                        if (storageProfileList[i].Type == StorageType.SystemDisk)
                        {
                            if (isDiskExist)
                            {
                                storageProfileList[i].Name = diskPath;
                            }
                            else
                            {
                                storageProfileList[i].Name = pathName + diskPath;
                            }

                            // A datastore value longer than 32 characters keeps only what follows
                            // its first 32 characters; a shorter one is stored as posted.
                            if (diskLocation.Length > 32)
                            {
                                storageProfileList[i].Location = diskLocation.Substring(32);
                            }
                            else
                            {
                                storageProfileList[i].Location = HttpContext.Current.Request["systemdiskdatastoreliscombobox"];
                            }

                            storageProfileList[i].Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                            // An existing-file disk has no tag, so any earlier tag is cleared.
                            storageProfileList[i].Condition = null;
                            storageProfileList[i].ResourceType = ResourceType.DiskDrive;

                            isSystemDiskExist = true;
                        }
                    }

                    // Creates the system disk when the list had none.
                    if (!isSystemDiskExist)
                    {
                        StorageProfile exisitStorageProfile = new StorageProfile();
                        // An "edit" value loses 4 characters, a value longer than 32 characters
                        // loses its 32-character prefix, and anything else is kept as posted.
                        exisitStorageProfile.Location = diskLocation.IndexOf("edit") == 0 ? diskLocation.Substring(4) : (diskLocation.Length > 32 ? diskLocation.Substring(32) : diskLocation);
                        exisitStorageProfile.Name = pathName + diskPath;
                        exisitStorageProfile.ResourceType = ResourceType.DiskDrive;
                        exisitStorageProfile.Type = StorageType.SystemDisk;
                        exisitStorageProfile.Condition = null;
                        exisitStorageProfile.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                        storageProfileList.Add(exisitStorageProfile);
                    }
                }
                else
                {
                    // env setting
                    DiskType diskType = (DiskType)TALTANORUtility.ConvertStringToEnum(typeof(DiskType), HttpContext.Current.Request["systemdisktypeliscombobox"]);

                    if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-issystemdiskindependent"]))
                    {
                        // The checkbox always adds Independent_RW; Independent_RO is never set
                        // from this form.
                        diskType |= DiskType.Independent_RW;
                    }

                    string diskLocation = null;
                    string condition = null;
                    string size = null;

                    // Convert.ToInt32 returns 0 for a null string and throws FormatException for
                    // non-numeric text.
                    int diskSizeValue = System.Convert.ToInt32(HttpContext.Current.Request["systemdisksize"]);

                    string diskTag = HttpContext.Current.Request["systemDiskTagFlag"];

                    string diskTableLocation = HttpContext.Current.Request["systemdiskdatastoreliscombobox"];
                    // Despite its name, "size" holds the datastore name here. An "edit" prefix
                    // loses 4 characters, another value over 32 characters loses its first 32, and
                    // anything else stays as posted. Example: "edit" followed by "ds1" gives
                    // "ds1".
                    if (diskTableLocation.Length > 32 && diskTableLocation.IndexOf("edit") != 0)
                    {
                        size = diskTableLocation.Substring(32);
                    }
                    else if (diskTableLocation.IndexOf("edit") == 0)
                    {
                        size = diskTableLocation.Substring(4);
                    }
                    else
                    {
                        size = diskTableLocation;
                    }

                    // A posted datastore equal to the page's tag flag means tag mode. The tag text
                    // becomes the Condition and the location stays null.
                    if (diskTag == diskTableLocation)
                    {
                        size = diskTableLocation;
                        condition = HttpContext.Current.Request["systemdisktag"];
                    }
                    else if (!string.IsNullOrEmpty(size))
                    {
                        // Otherwise a non-empty datastore becomes the location and the Condition
                        // stays null.
                        diskLocation = size;
                    }

                    if (storageProfileList.Count > 0)
                    {
                        // Only the first system disk is updated, unlike the referenced branch
                        // above.
                        for (int i = 0; i < storageProfileList.Count; i++)
                        {
                            if (storageProfileList[i].Type == StorageType.SystemDisk)
                            {
                                // SetDiskType replaces only the thin, thick and independent bits
                                // and keeps any other flags on the stored type.
                                storageProfileList[i].DiskType = SetDiskType(storageProfileList[i].DiskType, diskType, new DiskType[] {
                                    DiskType.Thin,
                                    DiskType.Thick,
                                    DiskType.Independent_RW,
                                    DiskType.Independent_RO
                                });
                                storageProfileList[i].Location = diskLocation;
                                storageProfileList[i].Size = diskSizeValue;
                                storageProfileList[i].Condition = condition;
                                storageProfileList[i].Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                                // A disk described by type and size refers to no file, so any
                                // earlier file name is cleared.
                                storageProfileList[i].Name = null;
                                isSystemDiskExist = true;
                                break;
                            }
                        }
                    }

                    if (!isSystemDiskExist)
                    {
                        // A new system disk starts from None, so only the listed flags present in
                        // the posted type are set.
                        StorageProfile exisitStorageProfile = new StorageProfile();
                        exisitStorageProfile.Type = StorageType.SystemDisk;
                        exisitStorageProfile.DiskType = SetDiskType(DiskType.None, diskType, new DiskType[] {
                            DiskType.Thin,
                            DiskType.Thick,
                            DiskType.Independent_RW,
                            DiskType.Independent_RO
                        });
                        exisitStorageProfile.Location = diskLocation;
                        exisitStorageProfile.Size = diskSizeValue;
                        exisitStorageProfile.Condition = condition;
                        exisitStorageProfile.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                        storageProfileList.Add(exisitStorageProfile);
                    }
                }
            }
            else
            {
                // Removes at most one system disk, the first whose source matches the posted page.
                for (int i = 0; i < storageProfileList.Count; i++)
                {
                    if (storageProfileList[i].Type == StorageType.SystemDisk && storageProfileList[i].Source == GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]))
                    {
                        storageProfileList.Remove(storageProfileList[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Every extended disk touched in this request is collected in a temporary list; afterwards
        /// RemoveOldExtendDisk drops the extended disks that are not in it.
        /// </summary>
        public static void UpdateExtendDiskSetting(List<StorageProfile> storageProfileList)
        {
            List<StorageProfile> tempExtendDiskProfileList = new List<StorageProfile>();
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-extenddisk"]))
            {
                // "tabIndexs" is required when the checkbox is posted; a missing field makes Split
                // throw. Each entry reads like p-2 followed by '_' and the disk's GUID, giving tab
                // 2 and that identifier.
                string[] extendDiskNoArray = HttpContext.Current.Request["tabIndexs"].Split(',');
                // tabIndex is passed by ref and is not reset between entries. tabIdentifier is
                // reset for each entry, so an entry without an identifier gets Guid.Empty.
                int tabIndex = 1;
                Guid tabIdentifier = Guid.Empty;
                for (int i = 0; extendDiskNoArray != null && i < extendDiskNoArray.Length; i++)
                {
                    tabIdentifier = Guid.Empty;
                    GetTabIndexAndIdentifierFromInput(extendDiskNoArray[i], ref tabIndex, ref tabIdentifier);
                    UpdateExtendDiskTabSetting(tabIndex, tabIdentifier, storageProfileList, tempExtendDiskProfileList);
                }
            }

            // This also runs when the checkbox is unchecked, with an empty temporary list.
            RemoveOldExtendDisk(storageProfileList, tempExtendDiskProfileList);
        }

        private static void RemoveOldExtendDisk(List<StorageProfile> storageProfileList, List<StorageProfile> tempProfileList)
        {
            // Stepping the index back after a removal keeps the loop from skipping the element
            // that shifts into the freed slot.
            for (int i = 0; i < storageProfileList.Count; i++)
            {
                if (storageProfileList[i].Type == StorageType.ExtendedDisk)
                {
                    // Removes extended disks from the posted source when the section is unchecked.
                    // In that case the temporary list is empty, so the else branch also removes
                    // every other extended disk.
                    if (storageProfileList[i].Source == GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]) &&
                        string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-extenddisk"]))
                    {
                        storageProfileList.Remove(storageProfileList[i]);
                        i--;
                    }
                    else if (!tempProfileList.Contains(storageProfileList[i]))
                    {
                        // When the section is checked, any extended disk that no tab updated or
                        // created in this request is removed.
                        storageProfileList.Remove(storageProfileList[i]);
                        i--;
                    }
                }
            }
        }

        private static void UpdateExtendDiskTabSetting(int index, Guid tabIdentifier, List<StorageProfile> storageProfileList, List<StorageProfile> tempExtendDiskList)
        {
            #region Extend Disk

            bool isExistsDisk = false;
            // The radio group "extend_diskselete" plus the index holds "extendreferenced" plus the
            // index when the tab points at an existing disk file.
            if (("extendreferenced" + index) == HttpContext.Current.Request["extend_diskselete" + index])
            {
                isExistsDisk = true;
            }

            // extend disk
            DiskType extendDiskType = DiskType.None;
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["extenddisktypeliscombobox" + index]))
            {
                // The posted type uses the fixed English names; a combined value falls through to
                // the generic enum conversion.
                extendDiskType = StringToExtendDiskType(HttpContext.Current.Request["extenddisktypeliscombobox" + index]);
            }

            if (!string.IsNullOrEmpty(HttpContext.Current.Request["checkbox-isextenddiskindependent" + index]))
            {
                extendDiskType |= DiskType.Independent_RW;
            }

            int extendDiskSizeValue = 0;
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["extenddisksize" + index]))
            {
                // int.Parse throws on non-numeric text; an empty field leaves the size at 0.
                extendDiskSizeValue = int.Parse(HttpContext.Current.Request["extenddisksize" + index]);
            }

            string extendDiskLocation = null;
            string extendDiskCondition = null;
            string extendDiskTag = HttpContext.Current.Request["extendDiskTagFlag" + index];
            string tempExtendDiskLocation = HttpContext.Current.Request["extenddiskdatastoreliscombobox" + index];

            string extendDiskLocationValue = string.Empty;

            // Same prefix stripping as the system disk: "edit" loses 4 characters, other values
            // over 32 characters lose their first 32.
            if (tempExtendDiskLocation.Length > 32 && tempExtendDiskLocation.IndexOf("edit") != 0)
            {
                extendDiskLocationValue = tempExtendDiskLocation.Substring(32);
            }
            else if (tempExtendDiskLocation.IndexOf("edit") == 0)
            {
                extendDiskLocationValue = tempExtendDiskLocation.Substring(4);
            }
            else
            {
                extendDiskLocationValue = tempExtendDiskLocation;
            }

            // A value equal to this tab's tag flag means tag mode: the tag text becomes the
            // Condition and the location stays null.
            if (extendDiskTag == extendDiskLocationValue)
            {
                extendDiskCondition = HttpContext.Current.Request["extenddisktag" + index];
            }
            else if (!string.IsNullOrEmpty(extendDiskLocationValue))
            {
                extendDiskLocation = extendDiskLocationValue;
            }

            // Used instead of the tag when the disk type is raw physical or raw virtual.
            string extendDiskTargetLun = HttpContext.Current.Request["extenddisktargetlun" + index];

            int busNumber = 0;
            ControllerType controllerType = ControllerType.Unknown;
            // Splits a value such as a controller name followed by digits into its type and bus.
            // An empty value keeps Unknown and 0.
            GetBusNumberAndControlTypeFromInput(HttpContext.Current.Request["extenddiskbusnumbercombobox" + index], ref busNumber, ref controllerType);

            int position;
            // A missing or non-numeric position becomes 0, because TryParse writes 0 on failure.
            int.TryParse(HttpContext.Current.Request["extenddiskpositioncombobox" + index], out position);

            bool isSameDisk = false;
            if (storageProfileList.Count > 0)
            {
                for (int i = 0; i < storageProfileList.Count; i++)
                {
                    if (storageProfileList[i].Type == StorageType.ExtendedDisk)
                    {
                        Guid tempTabIdentifier = Guid.Empty;
                        // A tab without an identifier never matches a stored disk, so it always
                        // creates a new one below.
                        if (!tempTabIdentifier.Equals(tabIdentifier))
                        {
                            // The stored disk is found by its identifier, which the tab carried in
                            // "tabIndexs".
                            if (storageProfileList[i].Identifier.Equals(tabIdentifier))
                            {
                                // The raw and independent bits are replaced along with thin and
                                // thick; any other flags stay.
                                storageProfileList[i].DiskType = SetDiskType(storageProfileList[i].DiskType, extendDiskType, new DiskType[] {
                                                                                                                                DiskType.Thin,
                                                                                                                                DiskType.Thick,
                                                                                                                                DiskType.Raw_Physical,
                                                                                                                                DiskType.Raw_Virtual,
                                                                                                                                DiskType.Raw,
                                                                                                                                DiskType.Independent_RW,
                                                                                                                                DiskType.Independent_RO });
                                if (isExistsDisk)
                                {
                                    string diskPaths = HttpContext.Current.Request["diskpath" + index];
                                    string[] diskArray = null;
                                    string extendPathName = string.Empty;
                                    bool isDiskExist = false;
                                    if (!string.IsNullOrEmpty(diskPaths))
                                    {
                                        diskArray = diskPaths.Split('|');
                                    }
                                    else
                                    {
                                        // With no path keys, the selected file name is used as is.
                                        isDiskExist = true;
                                        isSameDisk = true;
                                    }

                                    if (diskArray != null)
                                    {
                                        for (int j = 0; j < diskArray.Length; j++)
                                        {
                                            if (!string.IsNullOrEmpty(diskArray[j]))
                                            {
                                                extendPathName += ((Hashtable)HttpContext.Current.Session["filepathlevels"])[diskArray[j]];
                                            }
                                        }
                                    }

                                    if (isDiskExist)
                                    {
                                        storageProfileList[i].Name = HttpContext.Current.Request["selecteddiskvalue" + index];
                                    }
                                    else
                                    {
                                        storageProfileList[i].Name = extendPathName + HttpContext.Current.Request["selecteddiskvalue" + index];
                                    }

                                    storageProfileList[i].ResourceType = ResourceType.DiskDrive;
                                    // In existing-file mode the stripped datastore value is always
                                    // the location, even if it equals the tag flag.
                                    storageProfileList[i].Location = extendDiskLocationValue;
                                    storageProfileList[i].Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                                    storageProfileList[i].ControllerType = controllerType;
                                    storageProfileList[i].Position = position;
                                    storageProfileList[i].BusNumber = busNumber;
                                    isSameDisk = true;
                                    tempExtendDiskList.Add(storageProfileList[i]);
                                    break;
                                }
                                else
                                {
                                    storageProfileList[i].Size = extendDiskSizeValue;
                                    storageProfileList[i].Location = extendDiskLocation;
                                    // Raw physical and raw virtual disks keep the target LUN in
                                    // Condition and gain the Raw flag. Other disks keep the tag,
                                    // or null when not in tag mode.
                                    if (!DiskType.Raw_Virtual.Equals(extendDiskType & DiskType.Raw_Virtual) && !DiskType.Raw_Physical.Equals(
                                        extendDiskType & DiskType.Raw_Physical))
                                    {
                                        storageProfileList[i].Condition = extendDiskCondition;
                                    }
                                    else
                                    {
                                        storageProfileList[i].Condition = extendDiskTargetLun;
                                        storageProfileList[i].DiskType |= DiskType.Raw;
                                    }

                                    storageProfileList[i].Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                                    storageProfileList[i].ControllerType = controllerType;
                                    storageProfileList[i].Position = position;
                                    storageProfileList[i].BusNumber = busNumber;
                                    // A disk described by type and size refers to no file.
                                    storageProfileList[i].Name = null;
                                    isSameDisk = true;
                                    // Recording the disk in the temporary list keeps
                                    // RemoveOldExtendDisk from dropping it.
                                    tempExtendDiskList.Add(storageProfileList[i]);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no stored disk matched, including every tab that posted no identifier.
            if (!isSameDisk)
            {
                StorageProfile extendDisk = new StorageProfile();
                extendDisk.Type = StorageType.ExtendedDisk;
                extendDisk.DiskType = SetDiskType(DiskType.None, extendDiskType, new DiskType[] {
                                                                                                DiskType.Thin,
                                                                                                DiskType.Thick,
                                                                                                DiskType.Raw_Physical,
                                                                                                DiskType.Raw_Virtual,
                                                                                                DiskType.Raw,
                                                                                                DiskType.Independent_RW,
                                                                                                DiskType.Independent_RO });

                extendDisk.Size = extendDiskSizeValue;
                extendDisk.Location = extendDiskLocation;
                if (!DiskType.Raw_Virtual.Equals(extendDiskType & DiskType.Raw_Virtual) && !DiskType.Raw_Physical.Equals(
                    extendDiskType & DiskType.Raw_Physical))
                {
                    extendDisk.Condition = extendDiskCondition;
                }
                else
                {
                    extendDisk.Condition = extendDiskTargetLun;
                    extendDisk.DiskType |= DiskType.Raw;
                }

                // For an existing file, the name is the session path prefix plus the selected
                // value, and the stripped datastore replaces the location chosen above.
                if (isExistsDisk)
                {
                    string diskPaths = HttpContext.Current.Request["diskpath" + index];
                    string[] diskArray = null;
                    string extendPathName = string.Empty;

                    if (!string.IsNullOrEmpty(diskPaths))
                    {
                        diskArray = diskPaths.Split('|');
                    }

                    if (diskArray != null)
                    {
                        for (int j = 0; j < diskArray.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(diskArray[j]))
                            {
                                extendPathName += ((Hashtable)HttpContext.Current.Session["filepathlevels"])[
                                    diskArray[j]];
                            }
                        }
                    }

                    extendDisk.Name = extendPathName + HttpContext.Current.Request["selecteddiskvalue" + index];
                    extendDisk.Location = extendDiskLocationValue;

                    extendDisk.Type = StorageType.ExtendedDisk;
                }

                extendDisk.ResourceType = ResourceType.DiskDrive;
                extendDisk.Source = GetProfileSourceEnum(HttpContext.Current.Request["profilesource"]);
                extendDisk.ControllerType = controllerType;
                extendDisk.Position = position;
                extendDisk.BusNumber = busNumber;
                // Added to both lists, so it is saved and RemoveOldExtendDisk keeps it.
                storageProfileList.Add(extendDisk);
                tempExtendDiskList.Add(extendDisk);
            }
            #endregion
        }

        /// <summary>
        /// Diskes the type to string.
        /// </summary>
        /// <param name="type">Type of the disk.</param>
        /// <returns>the disk type.</returns>
        public static string DiskTypeToString(string type)
        {
            // Parses the stored enum name and returns the same localized label the disk-type menu
            // shows.
            DiskType diskType = (DiskType)TALTANORUtility.ConvertStringToEnum(
                typeof(DiskType), type);

            return GetDiskTypeText(diskType);
        }

        /// <summary>
        /// Gets the bus number and control type from input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="busNumber">The bus number.</param>
        /// <param name="type">The type.</param>
        public static void GetBusNumberAndControlTypeFromInput(string input, ref int busNumber, ref ControllerType type)
        {
            if (!string.IsNullOrEmpty(input))
            {
                // Trailing digits are the bus number and the rest is the controller type name.
                // Example: "Abc12" gives "Abc" and 12.
                string tempControlTypeStr = input.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');

                // The parse ignores case. Text that is not a member name, or input made only of
                // digits, throws ArgumentException.
                type = (ControllerType)Enum.Parse(typeof(ControllerType), tempControlTypeStr, true);

                // On failure TryParse writes 0 into the bus number.
                int.TryParse(input.Substring(tempControlTypeStr.Length), out busNumber);
            }
        }

        public static void GetTabIndexAndIdentifierFromInput(string input, ref int tabIndex, ref Guid tabIdentifier)
        {
            // The part before the first '_' carries the tab index after a '-'; the part after it,
            // if any, is the disk identifier.
            string[] extendDiskNoAndIdentifierArray = input.Split(new char[] { '_' });
            if (extendDiskNoAndIdentifierArray != null && extendDiskNoAndIdentifierArray.Length > 0 && !string.IsNullOrEmpty(extendDiskNoAndIdentifierArray[0]))
            {
                string[] indexString = extendDiskNoAndIdentifierArray[0].Split('-');
                if (indexString.Length > 1 && !string.IsNullOrEmpty(indexString[1]))
                {
                    // A non-numeric index makes TryParse write 0 into the tab index.
                    int.TryParse(indexString[1], out tabIndex);
                }
            }

            if (extendDiskNoAndIdentifierArray != null && extendDiskNoAndIdentifierArray.Length > 1)
            {
                tabIdentifier = TALTANORUtility.StringToGuid(extendDiskNoAndIdentifierArray[1]);
            }
        }
        #endregion

        #region Set Parameter

        /// <summary>
        /// Set Parameter 
        /// </summary>
        /// <param name="targetId">Custom Property TargetId</param>
        /// <returns>list contains custom properties</returns>
        public static List<CustomProperty> SetParameterSetting(Guid targetId)
        {
            List<CustomProperty> parameters = new List<CustomProperty>();

            if (!string.IsNullOrEmpty(HttpContext.Current.Request["parameterArray"]))
            {
                string[] parameterList = new string[0];
                // Comma-separated entries of the form name|value, with each side URL-encoded by
                // the page.
                parameterList = TALTANORUtility.StringSplit(HttpContext.Current.Request["parameterArray"], ',');
                if (parameterList != null && parameterList.Length > 0)
                {
                    for (int i = 0; i < parameterList.Length; i++)
                    {
                        string[] parameter = new string[0];
                        CustomProperty custom = new CustomProperty();
                        custom.TargetId = targetId;
                        custom.TargetType = ElementType.MachineProfile;
                        parameter = TALTANORUtility.StringSplit(parameterList[i], '|');
                        // A '+' is turned into "%2b" before decoding so a literal plus survives;
                        // UrlDecode would otherwise read it as a space. Example: "a+b" becomes
                        // "a%2bb" and decodes to "a+b". An entry that splits into fewer than two
                        // parts throws when the value is read.
                        custom.Name = HttpUtility.UrlDecode(parameter[0].Replace("+", "%2b"));
                        custom.Value = HttpUtility.UrlDecode(parameter[1].Replace("+", "%2b"));
                        parameters.Add(custom);
                    }
                }
            }

            return parameters;
        }
        #endregion

        #region ShowList

        /// <summary>
        /// Gets the type of the disk.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>the text</returns>
        private static string GetDiskTypeText(DiskType type)
        {
            // Thick is checked first, so a value carrying both the Thick and Thin bits is labelled
            // Thick.
            if ((type & DiskType.Thick) == DiskType.Thick)
            {
                return Resources.Messages.Text_DiskType_Thick;
            }
            else if ((type & DiskType.Thin) == DiskType.Thin)
            {
                return Resources.Messages.Text_DiskType_Thin;
            }
            else if ((type & DiskType.Raw_Physical) == DiskType.Raw_Physical)
            {
                return Resources.Messages.Text_DiskType_RDMPhysics;
            }
            else if ((type & DiskType.Raw_Virtual) == DiskType.Raw_Virtual)
            {
                return Resources.Messages.Text_DiskType_RDMVirtual;
            }

            return Resources.Messages.Text_Unknown;
        }

        /// <summary>
        /// Gets the defination source text.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>the text</returns>
        public static string GetDefinationSourceText(ProfileSource source)
        {
            string text = string.Empty;
            // The Scenario source is labelled with the template text. Any source not listed,
            // Unknown included, gives an empty string.
            switch (source)
            {
                case ProfileSource.Host:
                    text = Resources.Messages.Text_Host;
                    break;
                case ProfileSource.Model:
                    text = Resources.Messages.Text_Model;
                    break;
                case ProfileSource.Group:
                    text = Resources.Messages.Text_Group;
                    break;
                case ProfileSource.Scenario:
                    text = Resources.Messages.Text_Template;
                    break;
                case ProfileSource.NamedMachineProfile:
                    // The named-profile label comes from the global "messages" resources, not the
                    // strongly typed class.
                    text = (string)HttpContext.GetGlobalResourceObject("messages", "Text_Named_Profile");
                    break;
                default:
                    text = string.Empty;
                    break;
            }

            return text;
        }

        /// <summary>
        /// Gets the profile source enum.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>the type</returns>
        private static ProfileSource GetProfileSourceEnum(string source)
        {
            // Maps the page's localized source label back to the enum, so a posted "profilesource"
            // must match the current culture's text. Scenario is not mapped back and comes out as
            // Unknown.
            ProfileSource type = ProfileSource.Unknown;
            if (Resources.Messages.Text_Host == source)
            {
                type = ProfileSource.Host;
            }
            else if (Resources.Messages.Text_Model == source)
            {
                type = ProfileSource.Model;
            }
            else if (Resources.Messages.Text_Group == source)
            {
                type = ProfileSource.Group;
            }
            else if (Resources.Messages.Text_Named_Profile == source)
            {
                type = ProfileSource.NamedMachineProfile;
            }

            return type;
        }

        /// <summary>
        /// Sets the type of the disk.
        /// </summary>
        /// <param name="oldDiskType">Old type of the disk.</param>
        /// <param name="diskType">Type of the disk.</param>
        /// <param name="targetDiskTypeArray">The target disk type array.</param>
        /// <returns>the type</returns>
        public static DiskType SetDiskType(DiskType oldDiskType, DiskType diskType, params DiskType[] targetDiskTypeArray)
        {
            // Every listed bit is cleared first, and only the listed bits present in the new type
            // are set. Example: old Thin with Independent_RW and one unlisted flag, new Thick,
            // list thin/thick/independent: the result is Thick plus the unlisted flag.
            foreach (DiskType targetDiskType in targetDiskTypeArray)
            {
                oldDiskType &= ~targetDiskType;
            }

            foreach (DiskType targetDiskType in targetDiskTypeArray)
            {
                if ((diskType & targetDiskType) == targetDiskType)
                {
                    oldDiskType |= targetDiskType;
                }
            }

            return oldDiskType;
        }

        /// <summary>
        /// Gets the machine profile summary information.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>the information</returns>
        public static string GetMachineProfileSummaryInformation(MachineProfile profile)
        {
            // Produces "cpu, memory, disk" text. A missing CPU or memory profile contributes an
            // empty string. StorageProfiles must be non-null.
            string cpuInfo = GetResourceVirtualQuantity(profile.CpuProfile, string.Empty);
            string memoryInfo = GetResourceVirtualQuantity(profile.MemoryProfile, Resources.Messages.Text_Unit_MB);
            string diskInfo = GetDiskInformatioin(profile.StorageProfiles.ToArray());
            string summaryInfomation = TALTANORUtility.GetStringWithSeparator(new List<string>() { cpuInfo, memoryInfo, diskInfo }.ToArray(), ", ");
            return summaryInfomation;
        }

        /// <summary>
        /// Gets the resource virtual quantity.
        /// </summary>
        /// <param name="baseInfo">The base info.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>the information</returns>
        private static string GetResourceVirtualQuantity(ResourceAllocationBase baseInfo, string unit)
        {
            string resourceInfoString = string.Empty;
            if (baseInfo != null)
            {
                // Quantity, unit and the resource-type label. Example: quantity 2048 with the MB
                // unit gives "2048" + MB text + " " + type label.
                resourceInfoString = baseInfo.VirtualQuantity.ToString() + unit + " " + GroupUitlity.GetTextByResourceType(baseInfo.ResourceType);
            }

            return resourceInfoString;
        }

        /// <summary>
        /// Gets the disk informatioin.
        /// </summary>
        /// <param name="storageProfiles">The storage profiles.</param>
        /// <returns>the disk information</returns>
        private static string GetDiskInformatioin(StorageProfile[] storageProfiles)
        {
            // No disks gives an empty summary.
            if (storageProfiles == null || storageProfiles.Length == 0)
            {
                return string.Empty;
            }

            StorageProfile systemDiskProfile = null;
            List<StorageProfile> extendDiskProfileList = new List<StorageProfile>();
            foreach (StorageProfile item in storageProfiles)
            {
                if (item.Type == StorageType.SystemDisk)
                {
                    // As in InitDiskInfo, the last system disk wins.
                    systemDiskProfile = item;
                }
                else if (item.Type == StorageType.ExtendedDisk)
                {
                    extendDiskProfileList.Add(item);
                }
            }

            double systemDiskSize = 0;
            double extendDiskSize = 0;
            if (systemDiskProfile != null)
            {
                // Stored sizes are in MB and are converted to GB just below.
                systemDiskSize += systemDiskProfile.Size;
            }

            if (extendDiskProfileList.Count > 0)
            {
                // Raw disks are weighted differently; see GetExtendDiskSize.
                extendDiskSize += GetExtendDiskSize(extendDiskProfileList);
            }

            systemDiskSize = TALTANORUtility.ChangeUnitMBToGB(systemDiskSize);
            extendDiskSize = TALTANORUtility.ChangeUnitMBToGB(extendDiskSize);

            double diskTotal = systemDiskSize + extendDiskSize;

            StringBuilder diskInfo = new StringBuilder();

            // A zero total leaves the summary empty, even when disks exist.
            if (diskTotal != 0)
            {
                diskInfo.Append(diskTotal.ToString() + Resources.Messages.Text_Unit_GB);

                List<string> updataList = new List<string>();
                string diskSpace;
                // When both parts are non-zero, the text is the total, then "(system + extended"
                // with the system label and ") ". When only one is non-zero, it is the total, a
                // space, and the system label only if the system disk has size.
                if (systemDiskSize != 0 && extendDiskSize != 0)
                {
                    updataList.Add(systemDiskSize.ToString() + Resources.Messages.Text_Unit_GB);
                    updataList.Add(extendDiskSize.ToString() + Resources.Messages.Text_Unit_GB);
                    diskSpace = TALTANORUtility.GetStringWithSeparator(updataList.ToArray(), "+");

                    diskInfo.Append("(");
                    diskInfo.Append(diskSpace);
                    diskInfo.Append(Resources.Messages.Text_System);
                    diskInfo.Append(") ");
                }
                else
                {
                    diskInfo.Append(" ");
                    if (systemDiskSize != 0)
                    {
                        diskInfo.Append(Resources.Messages.Text_System);
                    }
                }

                // The type label comes from the system disk when there is one, otherwise from the
                // first extended disk. A non-zero total guarantees that at least one of them
                // exists.
                diskInfo.Append(GroupUitlity.GetTextByResourceType(systemDiskProfile != null ? systemDiskProfile.ResourceType : extendDiskProfileList.ToArray()[0].ResourceType));

                // Tags follow the type label. The system disk's tag is preceded by ", ". The
                // extended disks' tags are each preceded by a space, with a single comma first
                // when no system tag was written.
                bool isAddComa = false;
                if (systemDiskProfile != null && !string.IsNullOrEmpty(systemDiskProfile.Condition))
                {
                    diskInfo.Append(", ");
                    diskInfo.Append(systemDiskProfile.Condition);
                    isAddComa = true;
                }

                if (extendDiskProfileList.Count > 0)
                {
                    if (!isAddComa)
                    {
                        diskInfo.Append(",");
                    }

                    foreach (StorageProfile extendDiskProfile in extendDiskProfileList)
                    {
                        if (!string.IsNullOrEmpty(extendDiskProfile.Condition))
                        {
                            diskInfo.Append(" ");
                            diskInfo.Append(extendDiskProfile.Condition);
                        }
                    }
                }
            }

            return diskInfo.ToString();
        }

        /// <summary>
        /// Gets the extend disk size.
        /// </summary>
        /// <param name="extendDiskProfileList">The extend disk profile list.</param>
        /// <returns>the disk size</returns>
        private static double GetExtendDiskSize(List<StorageProfile> extendDiskProfileList)
        {
            double diskSize = 0;
            foreach (StorageProfile item in extendDiskProfileList)
            {
                // A Raw disk's size is multiplied by 1024 before adding; others are added as
                // stored. Example: raw size 2 and thin size 512 give 2560.
                if ((item.DiskType & DiskType.Raw) == DiskType.Raw)
                {
                    diskSize += item.Size * 1024;
                }
                else
                {
                    diskSize += item.Size;
                }
            }

            return diskSize;
        }

        /// <summary>
        /// Two-column table model for custom parameters: column 0 is an editable name, column 1 an
        /// editable value, and any other column gets an empty cell.
        /// </summary>
        public class ParameterListTablemodel : TALTANORTableModel
        {
            /// <summary>
            /// Column labels passed to the input cells, read from resources when the model is
            /// created.
            /// </summary>
            private string parameterLabel = Resources.Messages.Text_ParameterName;
            private string ValueLabel = Resources.Messages.Text_Value;
            public ParameterListTablemodel(int columnCount)
                : base(columnCount)
            {
            }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell result = new TALTANORTableCell();

                // The row object must be a CustomProperty; any other object becomes null and fails
                // when column 0 or 1 reads it.
                CustomProperty curCustomProperty = obj as CustomProperty;

                switch (column)
                {
                    case 0:
                        // The page's change handler for the name input is wired in by name; the
                        // cell's text is also its sort key.
                        result = TALTANORTableCell.CreateValidInputCell(curCustomProperty.Name, parameterLabel, "onChangeParameterName(this)");
                        result.SetSortValue(result.text);
                        break;

                    case 1:
                        result = TALTANORTableCell.CreateValidInputCell(curCustomProperty.Value, ValueLabel, "onChangeParameterValue(this)");
                        result.SetSortValue(result.text);
                        break;

                    default:

                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Initializes the parameter list table.
        /// </summary>
        /// <param name="parameterSettings">The parameter settings.</param>
        /// <returns>the TALTANORTableView</returns>
        public static TALTANORTableView InitParameterListTable(CustomProperty[] parameterSettings)
        {
            TALTANORTableView tableView = new TALTANORTableView();

            // Two columns, matching the name and value cases in ConvertToCell.
            ParameterListTablemodel model = new ParameterListTablemodel(2);

            // Null or empty input gives a table with no rows, which the page still renders.
            if (parameterSettings != null && parameterSettings.Length > 0)
            {
                List<string> identifiers = new List<string>();

                // Row identifiers are the properties' GUID strings, kept in the same order as the
                // rows.
                for (int itr = 0; itr < parameterSettings.Length; itr++)
                {
                    Guid identifier = parameterSettings[itr].Identifier;
                    identifiers.Add(TALTANORUtility.GuidToString(identifier));
                }

                model.SetObjects(parameterSettings, identifiers.ToArray());
            }

            tableView = TALTANORUtility.CreateTALTANORTableView(model);
            return tableView;
        }

        /// <summary>
        /// Profiles the name.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>A list contains all profilename</returns>
        public static TALTANORMenu GetNamedMachineProfileCombox(MachineProfileSetting[] settings)
        {
            // A "not set" choice with an empty action comes first, followed by the public and
            // private groups. Tenant-model groups are left out.
            List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();

            TALTANORMenuItem notSetting = new TALTANORMenuItem();
            notSetting.action = string.Empty;
            notSetting.name = (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Not_Setting");
            items.Add(notSetting);
            items.AddRange(GetMachineProfileList(settings, Guid.Empty, true));

            return new TALTANORMenu()
            {
                id = "namedProfileList",
                name = "namedProfileList",
                menuitems = items.ToArray(),
            };
        }

        /// <summary>
        /// Gets A list contains all ProfileSetting
        /// </summary>
        /// <returns>ProfileSettings Dictionary</returns>
        public static MachineProfileSetting[] GetNamedMachineProfileList()
        {
            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Returns the reference machine profiles the profile manager enumerates.
            return profileManager.EnumerateReferenceMachineProfile();
        }

        /// <summary>
        /// Profiles the name including model
        /// </summary>
        /// <param name="settings">The machine profile setting list.</param>
        /// <returns>A list contains all profilename including model</returns>
        public static TALTANORMenu GetSelectedProfileCombox(MachineProfileSetting[] settings)
        {
            // Includes the tenant-model group and has no "not set" item.
            return new TALTANORMenu()
            {
                id = "namedProfileAndModelProfileList",
                name = "namedProfileAndModelProfileList",
                menuitems = GetMachineProfileList(settings, Guid.Empty, false).ToArray(),
            };
        }

        /// <summary>
        /// Profiles the name excepted model
        /// </summary>
        /// <param name="settings">The machine profile setting list.</param>
        /// <param name="selectedProfileId">Excepted model.</param>
        /// <returns>A list contains all profilename excepted model</returns>
        public static TALTANORMenu GetSelectedProfileExceptModelCombox(MachineProfileSetting[] settings, Guid selectedProfileId)
        {
            // Tenant models are left out. The given id is selected, and fetched and appended if
            // the list does not contain it.
            List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();
            items.AddRange(GetMachineProfileList(settings, selectedProfileId, true));

            return new TALTANORMenu()
            {
                id = "namedProfileList",
                name = "namedProfileList",
                menuitems = items.ToArray(),
            };
        }

        /// <summary>
        /// Gets machine profile setting by targetId
        /// </summary>
        /// <param name="type">The type of ElementType</param>
        /// <param name="targetId">target id</param>
        /// <returns>MachineProfileServer setting list contains target</returns>
        public static MachineProfileSetting[] GetMachineProfileSettingByTagetId(ElementType type, Guid targetId)
        {
            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Same kind of list as GetNamedMachineProfileList, limited to profiles referenced by
            // the given target.
            return profileManager.EnumerateReferenceMachineProfileByTargetId(type, targetId);
        }

        private static List<TALTANORMenuItem> GetMachineProfileList(MachineProfileSetting[] settings, Guid selectedProfileId, bool exceptedModel)
        {
            List<TALTANORMenuItem> publicItem = new List<TALTANORMenuItem>();
            List<TALTANORMenuItem> privateItem = new List<TALTANORMenuItem>();
            List<TALTANORMenuItem> tenantModelItem = new List<TALTANORMenuItem>();
            bool hasSelectedProfileId = false;
            // Settings with a server group are tenant models, and container subtypes are dropped.
            // The rest are sorted into private or public by pool type, and any other pool type is
            // dropped.
            for (int i = 0; i < settings.Length; i++)
            {
                MachineProfileSetting setting = settings[i];
                // The item is built before classification; only profile items, not group items,
                // can set the selection flag.
                TALTANORMenuItem item = GetMachineProfileListItem(setting, selectedProfileId, ref hasSelectedProfileId);
                if (setting.ServerGroup != null)
                {
                    if (setting.ServerGroup.SubType != ServerGroupSubType.Container)
                    {
                        tenantModelItem.Add(item);
                    }
                }
                else
                {
                    switch (setting.MachineProfile.ComputerSystemProfile.ResourcePoolType)
                    {
                        case ResourcePoolType.Dedicated:
                            privateItem.Add(item);
                            break;

                        case ResourcePoolType.Shared:
                            publicItem.Add(item);
                            break;
                        default:
                            break;
                    }
                }
            }

            List<TALTANORMenuItem> groupItems = new List<TALTANORMenuItem>();
            // The public and private groups are always added, even when empty.
            groupItems.Add(SetGroupName(publicItem, (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Public")));
            groupItems.Add(SetGroupName(privateItem, (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Private")));
            if (!exceptedModel)
            {
                groupItems.Add(SetGroupName(tenantModelItem, (string)HttpContext.GetGlobalResourceObject("Messages", "Text_Tenant_Model")));
            }
            else if (!hasSelectedProfileId)
            {
                Guid guidEmpty = Guid.Empty;
                if (!guidEmpty.Equals(selectedProfileId))
                {
                    IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
                    MachineProfile profile = profileManager.GetNamedMachineProfileById(selectedProfileId);
                    TALTANORMenuItem selectItem = new TALTANORMenuItem();
                    selectItem.name = profile.ProfileName;
                    selectItem.action = TALTANORUtility.GuidToString(selectedProfileId);
                    selectItem.selected = true;
                    groupItems.Add(selectItem);
                }
            }

            return groupItems;
        }

        private static TALTANORMenuItem SetGroupName(List<TALTANORMenuItem> items, string groupName)
        {
            TALTANORMenuItem result = new TALTANORMenuItem();

            // An option group whose children are sorted by name with ProfileNameListCompare.
            result.menuItemType = "OptGroup";
            result.name = groupName;
            if (items != null)
            {
                items.Sort(new ProfileNameListCompare());

                result.menuitems = items.ToArray();
            }

            return result;
        }

        private static TALTANORMenuItem GetMachineProfileListItem(MachineProfileSetting profileSetting, Guid selectedProfileId, ref bool hasSelectedProfileId)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            if (profileSetting.ServerGroup != null)
            {
                // A tenant model is shown by its group's full path and posted as the group's id;
                // it is never marked selected.
                item.name = profileSetting.FullPath;
                item.action = TALTANORUtility.GuidToString(profileSetting.ServerGroup.Identifier);
            }
            else
            {
                item.name = profileSetting.MachineProfile.ProfileName;
                item.action = TALTANORUtility.GuidToString(profileSetting.MachineProfile.Identifier);
                // A profile item is selected when its identifier equals the requested id, and the
                // caller is told through the ref flag.
                if (selectedProfileId.Equals(profileSetting.MachineProfile.Identifier))
                {
                    item.selected = true;
                    hasSelectedProfileId = true;
                }
            }

            return item;
        }

        #endregion

        #region Get Device Path List For SelectCombox

        /// <summary>
        /// Gets the list of device paths including file manager check.
        /// </summary>
        /// <param name="hostId">
        /// The host Id where the virtual machine is located.
        /// If virtual machine is not exist, it will get DataStore of Container.
        /// If host is on container and resources pool of container is exist, it will get DataStore of container
        /// </param>
        /// <param name="vmModelId">ServerModel Id.</param>
        /// <param name="resourcePoolId">ServerGroup of virtual machine id.</param>
        /// <param name="vmsId">
        /// Virtual machine ID.
        /// If it is not exsit, it will get DataStore of host
        /// </param>
        /// <returns>List including devicepath</returns>
        public static List<TALTANORMenuItem> GetDevicePathListItemForDatastore(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsId)
        {
            WebConsole.Business.IVMManager manager =
                TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;

            // Returns ISO datastore files for the host, model, resource pool and VM given.
            DatastoreFile[] devicePathList = manager.EnumerateISODatastoreFile(hostId, vmModelId, resourcePoolId, vmsId);

            List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();

            TALTANORMenuItem notSetting = new TALTANORMenuItem();
            notSetting.name = Resources.Messages.Text_Not_Setting;
            // The "not set" action is the empty GUID's string form, or an empty string if that
            // conversion returns null. Every action in this list then starts with a GUID string.
            notSetting.action = TALTANORUtility.GuidToString(Guid.Empty) ?? string.Empty;
            items.Add(notSetting);

            if (devicePathList != null)
            {
                foreach (DatastoreFile path in devicePathList)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.id = TALTANORUtility.GuidToString(path.Identifier);
                    item.name = path.Name;
                    // The action is the file's GUID string followed by its URL-encoded name, so a
                    // handler can split the id from the name.
                    item.action = TALTANORUtility.GuidToString(path.Identifier) + HttpUtility.UrlEncode(path.Name);
                    item.tooltip = path.Name;
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Gets the list of device paths with the specified device path included.
        /// </summary>
        /// <param name="hostId">
        /// The host Id where the virtual machine is located.
        /// If virtual machine is not exist, it will get DataStore of Container.
        /// If host is on container and resources pool of container is exist, it will get DataStore of container
        /// </param>
        /// <param name="vmModelId">ServerModel Id.</param>
        /// <param name="resourcePoolId">ServerGroup of virtual machine id.</param>
        /// <param name="vmsId">
        /// Virtual machine ID.
        /// If it is not exsit, it will get DataStore of host
        /// </param>
        /// <param name="devicePath">Device path.</param>
        /// <param name="withVmAgent">if set to <c>true</c> [with vm agent].</param>
        /// <returns>List including devicepath</returns>
        public static List<TALTANORMenuItem> GetDevicePathListItem(Guid hostId, Guid vmModelId, Guid resourcePoolId, Guid vmsId, string devicePath, bool withVmAgent)
        {
            WebConsole.Business.IVMManager manager =
                TALTANORUtility.GetManagerByType(typeof(WebConsole.Business.IVMManager).Name) as WebConsole.Business.IVMManager;

            // The flag picks the VM-agent enumeration or the plain one; both take the same ids.
            DatastoreFile[] devicePathList = withVmAgent ? manager.EnumerateISODatastoreFileWithVmAgent(hostId, vmModelId, resourcePoolId, vmsId) :
                                                           manager.EnumerateISODatastoreFile(hostId, vmModelId, resourcePoolId, vmsId);

            List<TALTANORMenuItem> items = new List<TALTANORMenuItem>();

            TALTANORMenuItem notSetting = new TALTANORMenuItem();
            notSetting.name = Resources.Messages.Text_Not_Setting;
            // Here "not set" posts an empty string, unlike the datastore variant above.
            notSetting.action = string.Empty;
            items.Add(notSetting);

            // The name reads oddly: the flag stays true until a listed file matches the given
            // path.
            bool isExsitDevicePath = true;
            if (devicePathList != null)
            {
                foreach (DatastoreFile path in devicePathList)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.id = TALTANORUtility.GuidToString(path.Identifier);
                    item.name = path.Name;
                    // The action is the URL-encoded name alone, with no GUID prefix.
                    item.action = HttpUtility.UrlEncode(path.Name);
                    item.tooltip = path.Name;
                    // The match compares the unencoded name with the given path.
                    if (!string.IsNullOrEmpty(devicePath) && item.name == devicePath)
                    {
                        item.selected = true;
                        isExsitDevicePath = false;
                    }

                    items.Add(item);
                }
            }

            if (!string.IsNullOrEmpty(devicePath))
            {
                // no device path valid
                if (isExsitDevicePath)
                {
                    // A path that matches no listed file is still shown, selected, under a new
                    // random id. Its action is the raw path, not URL-encoded.
                    TALTANORMenuItem exsitPath = new TALTANORMenuItem();
                    exsitPath.id = TALTANORUtility.GuidToString(Guid.NewGuid());
                    exsitPath.name = devicePath;
                    exsitPath.action = devicePath;
                    exsitPath.selected = true;
                    items.Add(exsitPath);
                }
            }

            return items;
        }
        #endregion

        #region Select Group For Public Type

        /// <summary>
        /// Inits the select group combox.
        /// </summary>
        /// <param name="tenantId">The tenant id.</param>
        /// <returns>the TALTANORMenu</returns>
        public static TALTANORMenu InitSelectGroupCombox(string tenantId)
        {
            TALTANORMenu groupCombox = new TALTANORMenu();

            // The posted field name "groupList_select" is the one GetMachineProfileNameForAdd
            // reads.
            groupCombox.id = "groupList_select";

            TALTANORMenuItem sccMenuItem = new TALTANORMenuItem();
            sccMenuItem.action = string.Empty;
            sccMenuItem.name = Resources.Messages.Text_Not_Setting;
            groupCombox.Add(sccMenuItem);

            Model.ServerGroup[] groups = GetAvailableGroup();

            // Every group whose tenant id equals the given one is marked selected. A group with a
            // null tenant id makes Equals throw.
            foreach (Model.ServerGroup group in groups)
            {
                TALTANORMenuItem groupItem = new TALTANORMenuItem();
                groupItem.action = TALTANORUtility.GuidToString(group.Identifier);
                groupItem.name = group.Name;
                if (group.TenantId.Equals(tenantId))
                {
                    groupItem.selected = true;
                }
                else
                {
                    groupItem.selected = false;
                }

                groupCombox.Add(groupItem);
            }

            return groupCombox;
        }

        /// <summary>
        /// all the server groups including container whitch isn't tenant model group.
        /// </summary>
        /// <returns>all the server groups which isn't tenant model group.</returns>
        public static Model.ServerGroup[] GetAvailableGroup()
        {
            IProfileManager profileManager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Returns the groups the profile manager marks as available for resources.
            Model.ServerGroup[] groups = profileManager.EnumerateResourceAvailableGroup();

            return groups;
        }

        /// <summary>
        /// Gets the tenant id.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns>the tenant id</returns>
        public static string GetTenantIdByServerGroup(Guid groupId)
        {
            string tenantId = string.Empty;
            Model.ServerGroup[] groups = GetAvailableGroup();

            foreach (Model.ServerGroup group in groups)
            {
                // The first available group with that id gives its tenant id; no match leaves an
                // empty string.
                if (groupId.Equals(group.Identifier))
                {
                    tenantId = group.TenantId;
                    break;
                }
            }

            return tenantId;
        }

        /// <summary>
        /// Gets the server group by tenant id.
        /// </summary>
        /// <param name="tenantId">The tenant id.</param>
        /// <param name="serverGroups">The server groups.</param>
        /// <returns>the ServerGroup</returns>
        public static Model.ServerGroup GetServerGroupByTenantId(string tenantId, Model.ServerGroup[] serverGroups)
        {
            // A null tenant id returns null without reading the array.
            if (tenantId == null)
            {
                return null;
            }

            Model.ServerGroup serverGroup = null;

            foreach (Model.ServerGroup group in serverGroups)
            {
                // Returns the first group whose tenant id equals the given one, or null if none
                // does.
                if (tenantId.Equals(group.TenantId))
                {
                    serverGroup = group;
                    break;
                }
            }

            return serverGroup;
        }
        #endregion

        /// <summary>
        /// The profile name list compare
        /// </summary>
        public class ProfileNameListCompare : IComparer<TALTANORMenuItem>
        {
            /// <summary>
            /// Orders menu items by name with the culture-sensitive string comparison; an item with
            /// a null name on the left side throws.
            /// </summary>
            int IComparer<TALTANORMenuItem>.Compare(TALTANORMenuItem itemX, TALTANORMenuItem itemY)
            {
                string x = itemX.name;
                string y = itemY.name;

                return x.CompareTo(y);
            }
        }
    }
}
