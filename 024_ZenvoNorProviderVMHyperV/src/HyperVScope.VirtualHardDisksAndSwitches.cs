/*
 * Implements the virtual hard disk and virtual switch operations of HyperVScope on top of WMI.
 * Disk methods complete and validate paths or sizes, then pass the work to HyperVWMIV2 when
 * IsLaterWS2012 is set and to HyperVWMI otherwise, returning the WMI status together with a
 * HyperVJob. GetDataStoreName turns a file path into a "[host] location" label by trying UNC
 * shares, cluster shared volumes, local volumes and cluster partitions in that order. Switch
 * lookups pick WMI class names by IsLaterWS2012R2 and walk from GetActiveConnectionToSwitchLAN
 * through LAN endpoints to external or internal ethernet ports. MAC helpers move between the
 * Hyper-V scope, Win32Scope and ScopeLBFO to match adapters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Management Scope of WMI
    /// </summary>
    internal partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        /// <summary>
        /// Returns the UInt32 status of the WMI create call and hands back the job through job. The
        /// parent is checked before the child path is touched. path is passed by reference, so the
        /// caller receives the name as CheckVHDPath completed it, with a suffix or the default
        /// folder added.
        /// </summary>
        internal UInt32 CreateDifferencingVirtualHardDisk(
                                ref String path,
                                String ParentPath,
                                out HyperVJob job
                                )
        {
            if (!IsExistFile(ParentPath))
            {
                Error.Log("Parent VHD file not found: {0}", ParentPath);
                throw new OperationException(
                    String.Format(Resources.MSG_NOT_FOUND_VHD, ParentPath));
            }

            CheckVHDPath(ref path);
            // On 2012 or later the generic V2 create call is used with VHDType.Differencing and a
            // size of 0. Older hosts use the dedicated V1 differencing call.
            if (IsLaterWS2012)
            {
                return HyperVWMIV2.CreateVirtualHardDisk(this, VHDType.Differencing,
                                                            path, ParentPath, 0, out job);
            }
            return HyperVWMI.CreateDifferencingVirtualHardDisk(this, path, ParentPath, out job);
        }

        /// <summary>
        /// The destination is completed first, so a missing default folder, or a missing
        /// destination folder on a version 1 host, fails before the source is checked. The V2 call
        /// takes the source before the destination, while the V1 call takes the destination before
        /// the source; keep that argument order when editing either line.
        /// </summary>
        internal UInt32 ConvertVirtualHardDisk(String DestinationPath,
                                                String SourcePath,
                                                VHDType ToType,
                                                out HyperVJob job
                                                )
        {
            CheckVHDPath(ref DestinationPath);

            if (!IsExistFile(SourcePath))
            {
                throw new OperationException(
                    String.Format(Resources.MSG_NOT_FOUND_FILE, SourcePath));
            }
            if (IsLaterWS2012)
            {
                // Only the V2 path needs the source format, so GetVirtualHardDiskFormat reads it
                // from the existing source file just before that call.
                VirtualHardDiskFormat fmt = GetVirtualHardDiskFormat(SourcePath);
                return HyperVWMIV2.ConvertVirtualHardDisk(this, SourcePath,
                                                DestinationPath, ToType, fmt, out job);
            }
            return HyperVWMI.ConvertVirtualHardDisk(this,
                        DestinationPath, SourcePath, ToType, out job);
        }

        /// <summary>
        /// Performs no path or size checks of its own and passes size unchanged to the
        /// version-specific call: the V2 resize on 2012 or later, the V1 expand otherwise.
        /// </summary>
        internal UInt32 ExpandVirtualHardDisk(
                                        String path,
                                        UInt64 size,
                                        out HyperVJob job
                                        )
        {
            if (IsLaterWS2012)
            {
                return HyperVWMIV2.ResizeVirtualHardDisk(this, path, size, out job);
            }
            return HyperVWMI.ExpandVirtualHardDisk(this, path, size, out job);
        }

        /// <summary>
        /// Validates a disk size given in megabytes against a fixed minimum of 3 and a
        /// format-dependent maximum, throwing OperationException when either bound is broken. The
        /// VHDX maximum applies when no path is given on a 2012 or later host, or when the path
        /// ends with the VHDX suffix. Every other case, including a VHD path on a new host or no
        /// path on an older host, uses the VHD maximum.
        /// </summary>
        internal void CheckDiskSizeMB(int size, String diskpath) 
        {
            // A size of 2 or less fails here, before the maximum is chosen; the error message
            // reports the literal 3.
            if (size < 3)
            {
                Debug.Log("Too small virtual hard disk size: {0};disk path:{1}", size, diskpath); 
                throw new OperationException(
                        String.Format(Resources.MSG_INVALID_DISK_SIZE_MIN, 3));
            }
            int mStrMax;
            // EndsWith(String) compares case-sensitively under the current culture, so the path
            // suffix must match the constant's letter case for the VHDX branch to be taken.
            if ((String.IsNullOrEmpty(diskpath) && IsLaterWS2012) ||
                (!String.IsNullOrEmpty(diskpath) && 
                (diskpath.EndsWith(VIRTUAL_DISK_FILE_SUFFIX_VHDX))))
            {
                mStrMax = VHDX_MAX_SIZE_MB;
            }
            else
            {
                mStrMax = VHD_MAX_SIZE_MB;
            }
            Debug.Log("Max disk size is {0}.", mStrMax); 

            if (size > mStrMax)
            {
                Debug.Log("Too big virtual hard disk size: {0};disk path:{1}", size, diskpath); 
                // The message shows the maximum divided by 1024 with integer division, so any
                // remainder below 1024 is dropped from the reported figure.
                throw new OperationException(
                        String.Format(Resources.MSG_INVALID_DISK_SIZE_MAX, mStrMax / 1024));
            }
        }

        /// <summary>
        /// Completes a disk path in place. A path without a recognized VHD suffix gets the VHDX
        /// suffix on 2012 or later hosts and the VHD suffix otherwise, so "disk1" becomes "disk1"
        /// plus the VHDX suffix on a new host. A bare file name is then placed under
        /// defaultVHDPath.
        /// </summary>
        internal void CheckVHDPath(ref String path)
        {
            if(!IsVhdSuffix(path)) 
            {
                path = path + (IsLaterWS2012 ? VIRTUAL_DISK_FILE_SUFFIX_VHDX : VIRTUAL_DISK_FILE_SUFFIX_VHD);
            }

            // Path.GetDirectoryName returns an empty string for a name with no folder part, and
            // that is the only case that selects the default folder.
            String dir = Path.GetDirectoryName(path);
            if(dir == String.Empty)
            {
                // The default folder must exist on the host; otherwise the error names both the
                // folder and hostname.
                if (!IsExistDirectory(defaultVHDPath))
                {
                    throw new OperationException(
                        String.Format(Resources.MSG_NOT_EXIST_VHDPATH, defaultVHDPath, hostname));
                }
                // This is plain string concatenation, so the result contains a separator only if
                // defaultVHDPath supplies one at its end.
                path = defaultVHDPath + path;
            }
            else if (IsVersion1() && !IsExistDirectory(dir))
            {
                // An explicit folder is checked for existence only when IsVersion1() is true; on
                // other versions a missing folder is not reported here.
                throw new OperationException(
                        String.Format(Resources.MSG_NOT_FOUND_DIRECTORY, dir));
            }
        }

        /// <summary>
        /// Convenience overload that discards the host name found by the two-argument version.
        /// </summary>
        internal String GetDataStoreName(String path)
        {
            String Host;
            return GetDataStoreName(path, out Host);
        }

        /// <summary>
        /// Returns null for a null or empty path, or when no rule matches, and in those cases
        /// leaves Host null as well. The rules are tried in a fixed order, and each later rule runs
        /// only while strDataStoreName is still null, so a path on a cluster shared volume is never
        /// labelled by its local volume.
        /// </summary>
        internal String GetDataStoreName(String path, out String Host)
        {
            String strDataStoreName = null;
            Host = null;
            if (!String.IsNullOrEmpty(path))
            {
                // On 2012 or later a path starting with two backslashes is handled only as a UNC
                // share: the share prefix is returned directly and Host stays null, even when the
                // pattern does not match.
                if (IsLaterWS2012 && path.StartsWith(@"\\"))
                {
                        return AnalyseUncPath(path);
                }

                // check clusetr shard disk.
                if (cluster != null && cluster.CSVPath != null)
                {
                    // GetCSVPath gives the shared-volume part of the path. The label then ends
                    // with a backslash after csvPath, and Host becomes Cluster.ClusterName.
                    String csvPath = cluster.GetCSVPath(path);
                    if (csvPath != null)
                    {
                        strDataStoreName =
                            String.Format("[{0}] {1}\\", Cluster.ClusterName, csvPath);    // "[xxxx] CSV PATH"
                        Host = Cluster.ClusterName;
                    }
                }
                // check volume
                if (strDataStoreName == null)
                {
                    String tempVolumeName = String.Empty;
                    foreach (VolumeInfo volumeInfo in volumeList)
                    {
                        // Matching uses Contains on lower-cased strings, so a volume name matches
                        // anywhere in the path and regardless of case, not only at its start.
                        if (path.ToLower().Contains(volumeInfo.Name.ToLower()))
                        {
                            if (String.IsNullOrEmpty(strDataStoreName))
                            {
                                strDataStoreName = String.Format("[{0}] {1}", hostname, volumeInfo.Name);
                                tempVolumeName = volumeInfo.Name;
                            }
                            // to distinguish mount pint path and volume 
                            else if (tempVolumeName.Length < volumeInfo.Name.Length)
                            {
                                strDataStoreName = String.Format("[{0}] {1}", hostname, volumeInfo.Name);
                                tempVolumeName = volumeInfo.Name;
                            }
                            Host = hostname;
                        }
                    }
                }
                // check cluster partiton list
                if (strDataStoreName == null && cluster != null && cluster.ClusterPartitionList != null)
                {
                    foreach (String volume in cluster.ClusterPartitionList)
                    {
                        if (path.ToLower().Contains(volume.ToLower()))
                        {
                            strDataStoreName = String.Format("[{0}] {1}", hostname, volume);
                            Host = hostname;
                            break;
                        }
                    }
                }
            }
            return (strDataStoreName);
        }

        /// <summary>
        /// Extracts the "\\server\share\" prefix of a UNC path. The pattern needs two leading
        /// backslashes, a server segment, a share segment and a closing backslash. Groups[0] is the
        /// whole matched prefix, so "\\srv\vms\a.vhdx" yields "\\srv\vms\". A path with no
        /// backslash after the share, such as "\\srv\vms", does not match and gives null; any
        /// exception also gives null and is only logged.
        /// </summary>
        internal String AnalyseUncPath(String path)
        {
            try
            {
                String pattern = @"^\\\\([^\\]+)\\[^\\]+\\";
                Match m = Regex.Match(path, pattern);
                if (m.Success)
                {
                    TraceAll.Log("Host: {0}, SharePath: {1} for {2}", m.Groups[0].Value, m.Groups[1].Value, path);
                    return m.Groups[0].Value;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Failed to analyse: {0}, {1}", path, e.Message);
            }

            return null;
        }

        /// <summary>
        /// Creates a switch through the V1 helper only, using vsElementName as the name.
        /// CreateVirtualSwitchV2 below is the V2 counterpart and also takes the external adapter.
        /// </summary>
        internal ManagementObject CreateVirtualSwitch(String vsElementName)
        {
            return HyperVWMI.CreateVirtualSwitch(this, vsElementName);
        }

        internal UInt32 CreateVirtualSwitchV2(ManagementObject externalAdapter,
            String vsElementName, out HyperVJob job)
        {
            return HyperVWMIV2.CreateSwitch(this, externalAdapter, vsElementName, out job);
        }

        /// <summary>
        /// Tear down previous virtual switch 
        /// </summary>
        /// <param name="ExternalEthernetPortPath">External etherneth port path</param>
        /// <param name="InternalEthernetPortPath">Internal etherneth port path</param>
        /// <param name="job">Job value</param>
        /// <returns>Tear down object</returns>
        internal UInt32 TearDownVirtualSwitch(ManagementPath ExternalEthernetPortPath, ManagementPath InternalEthernetPortPath, out HyperVJob job)
        {
            // Always delegates to the V1 helper, whatever the host version.
            return HyperVWMI.TearDownVirtualSwitch(this, ExternalEthernetPortPath, InternalEthernetPortPath, out job);
        }

        /// <summary>
        /// Delete virtual switch 
        /// </summary>
        /// <param name="vsPath">Virtual switch path</param>
        internal void DeleteVirtualSwitch(ManagementPath vsPath)
        {
            HyperVWMI.DeleteVirtualSwitch(this, vsPath);
        }

        #region VSswitch

        /// <summary>
        /// Get virtual switch from Host
        /// </summary>
        /// <returns>Virtual swtich</returns>
        internal ManagementObjectCollection GetVirtualSwitch()
        {
            // The class is chosen by IsLaterWS2012R2, not by IsLaterWS2012 as in the disk methods.
            // The caller owns the returned collection and must dispose it, as
            // GetVirtualSwitch(String) does.
            return HyperVWMI.GetSelectedInstances(Scope, IsLaterWS2012R2? CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH: CLASS_MSVM_VIRTUALSWITCH);
        }

        /// <summary>
        /// Get Virtual Switch By Name
        /// </summary>
        /// <param name="switchName">Switch name</param>
        /// <returns>Virtual switch</returns>
        internal ManagementObject GetVirtualSwitchByName(String switchName)
        {
            // Only null is rejected; an empty name still goes on to the query.
            if (switchName == null)
            {
                throw new OperationException(
                        String.Format(Resources.MSG_PARAMETER_NULL, PROPERTY_SWITCH_PORT));
            }

            // Matches on the Name property, whereas GetVirtualSwitch(String) and
            // CheckVirtualSwitchDuplicate match on ElementName. GetVirtualSwitchOfNIC passes here
            // the SystemName it reads from a switch port or endpoint.
            String condition = Condition(PROPERTY_NAME, switchName);

            ManagementObject obj = HyperVWMI.GetSelectedInstance(Scope, IsLaterWS2012R2? CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH:CLASS_MSVM_VIRTUALSWITCH, condition);
            if (obj != null)
            {
                return obj;
            }
            Debug.Log("Can not get virtual switch by specified name({0})", switchName);
            return null;
        }

        /// <summary>
        /// Get virtual switch port
        /// </summary>
        /// <param name="portName">Virtual switch port name</param>
        /// <returns>Virtual switch port</returns>
        internal ManagementObject GetSwitchPortByName(String portName)
        {
            // Unlike GetVirtualSwitchByName, this throws for an empty name and when no port is
            // found, so it never returns null. It always queries CLASS_MSVM_SWITCHPORT, whatever
            // the host version.
            if (String.IsNullOrEmpty(portName))
            {
                throw new OperationException(
                        String.Format(Resources.MSG_PARAMETER_NULL, "portName"));
            }

            ManagementObject dest = HyperVWMI.GetSelectedInstanceByName(Scope, CLASS_MSVM_SWITCHPORT, portName);
            if (dest == null)
            {
                throw new OperationException(
                        String.Format(Resources.MSG_VIRTUALSWITCH_PORT_NOT_FOUND, portName));
            }
            return dest;
        }

        internal String GetSwitchPortElementNameByName(String portName) 
        {
            // The port is disposed once its ElementName is read. Exceptions from
            // GetSwitchPortByName pass through unchanged.
            using (ManagementObject port = GetSwitchPortByName(portName))
            {
                return GetString(port, PROPERTY_ELEMENT_NAME);
            }
        }

        internal ManagementObject GetSwitchPortByElementName(String portElementName)
        {
            // A null or empty element name returns null instead of throwing, unlike
            // GetSwitchPortByName.
            if (String.IsNullOrEmpty(portElementName))
            {
                return null;
            }
            String condition = Condition(PROPERTY_ELEMENT_NAME, portElementName);

            return HyperVWMI.GetSelectedInstance(Scope, CLASS_MSVM_SWITCHPORT, condition);
        }

        /// <summary>
        /// Finds the switch a NIC is connected to in two hops. The NIC's implementation association
        /// leads to its LAN endpoint. The active connection of that endpoint leads to a switch port
        /// before 2012 R2, or to another LAN endpoint from 2012 R2 on. The SystemName of that
        /// object is then looked up as a switch Name. A null nic or any missing hop yields null.
        /// </summary>
        internal ManagementObject GetVirtualSwitchOfNIC(ManagementObject nic)
        {
            if (nic == null)
            {
                return null;
            }

            String switchLanEndPoint = IsLaterWS2012R2 ? CLASS_MSVM_LAN_ENDPOINT : CLASS_MSVM_SWITCH_LAN_ENDPOINT;
            String switchLanEndPointRelated = IsLaterWS2012R2 ? CLASS_MSVM_LAN_ENDPOINT : CLASS_MSVM_SWITCHPORT;
            String implementationClass = IsLaterWS2012R2 ? CLASS_MSVM_ETHERNET_DEVICE_SAP_IMPLEMENTATION : CLASS_MSVM_GLOBAL_ETHERNET_PORT_SAP_IMPLEMENTATION;

            // Both intermediate objects are disposed when their using blocks end, including on the
            // early return from the inner block.
            using (ManagementObject lanEndpoint = HyperVWMI.GetRelatedInstance(
                Scope, nic,
                switchLanEndPoint, implementationClass))
            {
                if (lanEndpoint != null)
                {
                    using (ManagementObject switchPort = HyperVWMI.GetRelatedInstance(
                                                                                Scope,
                                                                                lanEndpoint,
                                                                                switchLanEndPointRelated,
                                                                                CLASS_MSVM_ACTIVE_CONNECTION))
                    {
                        if (switchPort != null)
                        {
                            String endPointName = switchPort[PROPERTY_SYSTEM_NAME].ToString();
                            return GetVirtualSwitchByName(endPointName);
                        }
                    }
                }
            }
            Debug.Log("Can not get virtual switch form specified NIC");
            return null;
        }

        /// <summary>
        /// Check virtual switch duplicate
        /// </summary>
        /// <param name="vsElementName">Specified virtual switch</param>
        /// <returns>The flag specifies whether duplicated</returns>
        internal bool CheckVirtualSwitchDuplicate(String vsElementName)
        {
            // Returns true when the WMI query finds a switch of the version-appropriate class with
            // this ElementName. The found object is disposed at once because only its existence
            // matters.
            String condition = Condition(PROPERTY_ELEMENT_NAME, vsElementName);

            using (ManagementObject dest = HyperVWMI.GetSelectedInstance(Scope, IsLaterWS2012R2? CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH: CLASS_MSVM_VIRTUALSWITCH, condition))
            {
                if (dest != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rejects null or empty names, then scans every switch and compares ElementName ordinally
        /// and case-sensitively. The first match is returned undisposed for the caller to own, and
        /// each non-matching switch is disposed as the loop passes it. Use
        /// GetVirtualSwitchIgnoreCase for a match that ignores case.
        /// </summary>
        internal ManagementObject GetVirtualSwitch(String VSElementName)
        {
            if (String.IsNullOrEmpty(VSElementName))
            {
                throw new OperationException(
                        String.Format(Resources.MSG_PARAMETER_NULL, "Virtual Switch Name"));
            }
            // Get virtual switch from Host
            using (ManagementObjectCollection virtualSwitch = GetVirtualSwitch())
            {
                foreach (ManagementObject dest in virtualSwitch)
                {
                    if (String.Equals((String)dest[PROPERTY_ELEMENT_NAME], VSElementName))
                    {
                        return dest;
                    }
                    else
                    {
                        dest.Dispose();
                    }
                }
            }

            Debug.Log("Can not get virtual switch by specified element name({0})", VSElementName);
            return null;
        }

        /// <summary>
        /// Get virtual switch ethernet ports
        /// </summary>
        /// <param name="vsName">Virtual swith name</param>
        /// <param name="ExternalEthernetPort">External ethernet port</param>
        /// <param name="InternalEthernetPort">Internal ethernet port</param>
        internal void GetVirtualSwitchEthernetPorts(
                                            String vsName,
                                            out ManagementObject ExternalEthernetPort,
                                            out ManagementObject InternalEthernetPort
                                            )
        {
            // Both outputs are cleared first, so every return path, including the early one for an
            // empty name, leaves them defined.
            ExternalEthernetPort = null;
            InternalEthernetPort = null;
            if (String.IsNullOrEmpty(vsName))
            {
                return;
            }
            List<ManagementObject> reEndPoints = GetActiveConnectionToSwitchLAN(vsName);
            if(reEndPoints != null)
            {
                foreach (ManagementObject reEndPoint in reEndPoints)
                {
                    try
                    {
                        // Each connection in the list is disposed after use. An exception for one
                        // connection is logged, and the loop goes on to the next.
                        using (reEndPoint)
                        {
                            String endPointWMIPath = reEndPoint[PROPERTY_DEPENDENT] as String;
                            // Each endpoint is first resolved to an external port; only when that
                            // yields null is it tried as an internal port.
                            ExternalEthernetPort = GetExternalEthernetPortByEndPoint(endPointWMIPath, true);
                            if(ExternalEthernetPort == null)
                            {
                                InternalEthernetPort = GetExternalEthernetPortByEndPoint(endPointWMIPath, false);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(
                            "External Switch WMI Error: {0}", e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the switch port whose active connection leads to an external ethernet port, or
        /// null. The external port is fetched only to test that it exists and is disposed at once.
        /// The port name is then taken from the connection's Antecedent path and looked up as a
        /// CLASS_MSVM_SWITCHPORT instance, which the caller owns.
        /// </summary>
        internal ManagementObject GetExternalSwitchPort(String vsname)
        {
            if (String.IsNullOrEmpty(vsname))
            {
                return null;
            }
            List<ManagementObject> reEndPoints = GetActiveConnectionToSwitchLAN(vsname);
            if (reEndPoints != null)
            {
                foreach (ManagementObject reEndPoint in reEndPoints)
                {
                    try
                    {
                        using (reEndPoint)
                        {
                            String endPointWMIPath = reEndPoint[PROPERTY_DEPENDENT] as String;
                            using (ManagementObject externalEndPort = GetExternalEthernetPortByEndPoint(endPointWMIPath, true))
                            {
                                if (externalEndPort == null)
                                {
                                    // continue leaves both using blocks, so the connection object
                                    // is disposed before the next one is examined.
                                    continue;
                                }
                            }

                            String switchPortWMIPath = reEndPoint[PROPERTY_ANTECEDENT] as String;
                            String portName = GetPropertyFromWMIPath(switchPortWMIPath, PROPERTY_NAME);
                            ManagementObject bridge = HyperVWMI.GetSelectedInstanceByName(Scope, CLASS_MSVM_SWITCHPORT, portName);

                            return bridge;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(
                            "External Switch WMI Error: {0}", e);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the ActiveConnection instances that join the switch named vsname to a LAN endpoint
        /// of this host. Every instance in the scope is read. The kept instances are returned
        /// undisposed, and the caller must dispose them, as each caller here does with using.
        /// Returns null for an empty name or a null collection, otherwise a list that may be empty.
        /// </summary>
        internal List<ManagementObject> GetActiveConnectionToSwitchLAN(String vsname)
        {
            if (String.IsNullOrEmpty(vsname))
            {
                return null;
            }
            List<ManagementObject> listActiveConnect = new List<ManagementObject>();
            using (ManagementObjectCollection moc = HyperVWMI.GetSelectedInstances(Scope, CLASS_MSVM_ACTIVE_CONNECTION, null))
            {
                if (moc == null)
                {
                    return null;
                }
                foreach (ManagementObject item in moc)
                {
                    try
                    {
                        // Dependent holds the WMI path of the endpoint side of the connection;
                        // Antecedent, read below, holds the switch side.
                        String endPointWMIPath = item[PROPERTY_DEPENDENT] as String;
                        // Note:
                        // For HyperVWS2012:
                        //  the "Msvm_LanEndpoint.SystemName" is not hyper-v host's name
                        //   	(\HOST\ROOT\virtualization\v2:Msvm_LANEndPoint...)
                        // For HyperVWS2012R2:
                        //  Msvm_VMLanEndpoint.SystemName is hyper-v host's name
                        //   (\HOST\ROOT\virtualization\v2:Msvm_SwitchLANEndPoint.CreationClassName
                        if (IsLaterWS2012R2)
                        {
                            // From 2012 R2 on, an endpoint is kept only if the SystemName key of
                            // its path equals Hostname, ignoring case.
                            if (!Hostname.Equals(GetPropertyFromWMIPath(endPointWMIPath, PROPERTY_SYSTEM_NAME), StringComparison.OrdinalIgnoreCase))
                            {
                                item.Dispose();
                                continue;
                            }
                        }
                        else
                        {
                            // Before 2012 R2 the test is a substring check for the switch LAN
                            // endpoint class name in the path text.
                            if (!endPointWMIPath.Contains(CLASS_MSVM_SWITCH_LAN_ENDPOINT))
                            {
                                item.Dispose();
                                continue;
                            }
                        }
                        String virtualSwitchWMIPath = item[PROPERTY_ANTECEDENT] as String;
                        // The switch side must carry vsname as its SystemName key, compared
                        // ignoring case. Other connections are disposed here, while an instance
                        // that throws is only logged.
                        if (vsname.Equals(GetPropertyFromWMIPath(virtualSwitchWMIPath, PROPERTY_SYSTEM_NAME), StringComparison.OrdinalIgnoreCase))
                        {
                            listActiveConnect.Add(item);
                        }
                        else
                        {
                            item.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(
                             "ActiveConnetion Error: {0}", e);
                    }
                }
            }
            return listActiveConnect;
        }

        /// <summary>
        /// Finds the port allocation setting data whose Parent equals the NIC's full WMI path.
        /// nicpath must not be null, and the result is null when nothing matches.
        /// </summary>
        internal ManagementObject GetEthernetPortAllocationSettingDataByNic(ManagementPath nicpath)
        {
            String condition = Condition(PROPERTY_PARENT, nicpath.Path);

            return HyperVWMI.GetSelectedInstance(Scope, CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA, condition);
        }

        /// <summary>
        /// Looks up one synthetic port setting per MAC. Addresses with no match are skipped, so the
        /// list can be shorter than macList while keeping its order. Only colons are removed, so
        /// "00-11-22-33-44-55" is queried with its dashes.
        /// </summary>
        internal List<ManagementObject> GetSyntheticEthernetListByMac(List<String> macList)
        {
            List<ManagementObject> adapterList = new List<ManagementObject>();
            foreach (String mac in macList)
            {
                // MAC address may be 00-11-22-33-44-55 or 001122334455 or 00:11:22:33:44:55 as "Address" property value.
                String condition = Condition(PROPERTY_ADDRESS, mac.Replace(":", "")); // 00:11:22 => 001122
                ManagementObject obj = HyperVWMI.GetSelectedInstance(Scope, CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA, condition);
                if (obj != null)
                {
                    adapterList.Add(obj);
                }
            }
            return adapterList;
        }

        /// <summary>
        /// Collects the Name of the switch port on the switch side of each active connection of
        /// vsName. An empty vsName makes GetActiveConnectionToSwitchLAN return null, so the result
        /// is then an empty list rather than null.
        /// </summary>
        internal List<String> GetPortsConnectEthernetPort(String vsName)
        {
            List<String> portList = new List<String>();

            List<ManagementObject> reEndPoints = GetActiveConnectionToSwitchLAN(vsName);
            if (reEndPoints != null)
            {
                foreach (ManagementObject reEndPoint in reEndPoints)
                {
                    try
                    {
                        using (reEndPoint)
                        {
                            String switchPortWMIPath = reEndPoint[PROPERTY_ANTECEDENT] as String;
                            String portName = GetPropertyFromWMIPath(switchPortWMIPath, PROPERTY_NAME);
                            using (ManagementObject switchPort = HyperVWMI.GetSelectedInstanceByName(Scope, CLASS_MSVM_SWITCHPORT, portName))
                            {
                                // If the port lookup returns null, reading its Name throws; the
                                // catch below logs it, and that connection adds nothing to the
                                // list.
                                portList.Add(switchPort[PROPERTY_NAME].ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(
                             "External Switch WMI Error: {0}", e);
                    }
                }
            }
            return portList;
           
        }

        /// <summary>
        /// Builds a V1 external switch binding. Two ports, named from the switch's ElementName plus
        /// FLAG_INTERNALPORT and FLAG_EXTERNALPORT, are created on vswitch, and SetupVirtualSwitch
        /// links them with nic. Both port objects are disposed after the setup call returns its
        /// status and job.
        /// </summary>
        internal UInt32 ConnectVirtualSwitch2NIC(ManagementObject vswitch, ManagementObject nic, out HyperVJob job)
        {
            String vsName = GetString(vswitch, PROPERTY_ELEMENT_NAME);
            String internalPortName = GetString(vswitch, PROPERTY_ELEMENT_NAME) + FLAG_INTERNALPORT; //create a internal switch port
            String externalPortName = GetString(vswitch, PROPERTY_ELEMENT_NAME) + FLAG_EXTERNALPORT; //create a external switch port

            //Create a internal switch port
            using (ManagementObject internalSwitchPort = HyperVWMI.CreateSwitchPort(this, internalPortName, vswitch))
            {
                //Create a external switch port
                using (ManagementObject externalSwitchPort = HyperVWMI.CreateSwitchPort(this, externalPortName, vswitch))
                {
                    //Setup vitual switch
                    return HyperVWMI.SetupVirtualSwitch(this, internalSwitchPort.Path, externalSwitchPort.Path, vsName, nic.Path, out job);
                }
            }
        }

        /// <summary>
        /// Lists Win32 adapters that report PhysicalAdapter and NetEnabled as true and whose
        /// Manufacturer is not exactly "Microsoft". Each product name is rewritten with "(" to "[",
        /// ")" to "]" and "/" to "_", so "Adapter (A/B)" becomes "Adapter [A_B]". Every adapter is
        /// disposed after it is read.
        /// </summary>
        internal List<String> GetFormattedPhysicalNICNames()
        {
            List<String> physicalNicList = new List<String>();
            using (ManagementObjectCollection adapterList = HyperVWMI.GetSelectedInstances(Win32Scope, CLASS_WIN32_NETWORK_ADAPTER))
	        {
                foreach (ManagementObject adapter in adapterList)
                {
                    using (adapter)
                    {
                        if (GetValue<Boolean>(adapter, PROPERTY_PHYSICAL_ADAPTER) && (GetString(adapter, PROPERTY_MANUFACTURER) != "Microsoft") && GetValue<Boolean>(adapter, PROPERTY_NET_ENABLED))
                        {
                            String formattedName = GetString(adapter, PROPERTY_PRODUCT_NAME).Replace("(", "[").Replace(")", "]").Replace("/", "_");
                            physicalNicList.Add(formattedName);
                        }
                    }
                }
	        }
            return physicalNicList;
        }

        /// <summary>
        /// Get connected MAC address 
        /// </summary>
        /// <param name="vsName">Virtual switch name</param>
        /// <returns>Connected MAC address</returns>
        internal String GetConnectedMACAddress(String vsName)
        {
            // Returns String.Empty when there are no connections or when none of them leads to an
            // external port. mac is reassigned for each connection that reaches an external port,
            // so the returned value comes from the last such connection.
            String mac = String.Empty;
            List<ManagementObject> AllendPoint = GetActiveConnectionToSwitchLAN(vsName);
            if (AllendPoint == null)
            {
                Debug.Log(
                        "Active connections of internal/external switch port is invalid");
                return mac;
            }
            foreach(ManagementObject endPoint in AllendPoint)
            {
                using (endPoint)
                {
                    String endPointWMIPath = endPoint[PROPERTY_DEPENDENT] as String;
                    using (ManagementObject vEthernet = GetExternalEthernetPortByEndPoint(endPointWMIPath, true))
                    {
                        if (vEthernet == null)
                        {
                            continue;
                        }
                        String deviceID = GetString(vEthernet, PROPERTY_DEVICEID);

                        // Workaround:
                        //  IsLaterWS2012R2: Msvm_z_ExternalEthernetPort.DeviceID is like Microsoft:745F57BB-BA56-4F8B-BA8A-D26E2500C2D4\\0\\0\\D\\2
                        //  IsLaterWS2012: Msvm_z_ExternalEthernetPort.DeviceID is like 745F57BB-BA56-4F8B-BA8A-D26E2500C2D4
                        String condition = Condition(PROPERTY_GUID, IsLaterWS2012R2?deviceID.Replace(MICROSOFT_INSTANCE_ID_HEAD, ""):deviceID);

                        // Every Win32 adapter matching the GUID contributes its MAC address, and
                        // the addresses are joined with commas: two adapters give "A,B", and none
                        // gives an empty string.
                        List<String> adapterMACList = new List<String>();
                        using(ManagementObjectCollection AllNic = HyperVWMI.GetSelectedInstances(Win32Scope, 
                            CLASS_WIN32_NETWORK_ADAPTER,
                            condition))
                        {
                            foreach(ManagementObject Nic in AllNic)
                            {
                                using (Nic)
                                {
                                    adapterMACList.Add(GetString(Nic, PROPERTY_MAC_ADDRESS));
                                }
                            }
                        }
                        mac= String.Join(",", adapterMACList.ToArray());
                    }
                }
            }
            return mac;
        }

        /// <summary>
        /// Resolves an endpoint WMI path to the external or internal ethernet port bound to it. The
        /// Name key of the path selects an endpoint instance of the version-specific class. The
        /// version-specific implementation association then leads to
        /// CLASS_MSVM_EXTERNAL_ETHERNETPORT when isExternal is true, or to
        /// CLASS_MSVM_INTERNAL_ETHERNETPORT otherwise. The endpoint is disposed on return and the
        /// port belongs to the caller. A missing name or endpoint gives null.
        /// </summary>
        private ManagementObject GetExternalEthernetPortByEndPoint(String endPointPath, Boolean isExternal)
        {
            String endPointName = GetPropertyFromWMIPath(endPointPath, PROPERTY_NAME);
            if (endPointName == null)
            {
                Debug.Log(
                        "End point name is invalid");
                return null;
            }

            String switchLANEndPoint = IsLaterWS2012R2 ? CLASS_MSVM_LAN_ENDPOINT : CLASS_MSVM_SWITCH_LAN_ENDPOINT;
            String implementationClass = IsLaterWS2012R2 ? CLASS_MSVM_ETHERNET_DEVICE_SAP_IMPLEMENTATION : CLASS_MSVM_GLOBAL_ETHERNET_PORT_SAP_IMPLEMENTATION;
            using (ManagementObject obj = HyperVWMI.GetSelectedInstanceByName(Scope,
                                                 // in ws2012, it is Msvm_SwitchLANEndpoint class
                                                 switchLANEndPoint,
                                                 endPointName))
            {
                if (obj == null)
                {
                    return null;
                }
                if (isExternal)
                {
                    return HyperVWMI.GetRelatedInstance(Scope,
                                                        obj,
                                                        CLASS_MSVM_EXTERNAL_ETHERNETPORT,
                                                        implementationClass);
                }
                else
                {
                    return HyperVWMI.GetRelatedInstance(Scope,
                                                        obj,
                                                        CLASS_MSVM_INTERNAL_ETHERNETPORT,
                                                        implementationClass);
                }
            }
        }

        /// <summary>
        /// To get all dynamic mac addresses in specified scope for none-cluster scope
        /// </summary>
        /// <returns>Dynamic mac address list</returns>
        internal List<String> GetAllDynamicMACAddressInScope()
        {
            // Collects the MAC addresses of dynamically addressed ports that belong to VMs in
            // VmTable. Emulated port settings are read first and synthetic ones second, each with
            // the same condition and with only Address and InstanceID selected. The text before
            // the first backslash of InstanceID yields a GUID, which must be among VmTable.Values.
            // Duplicates are not removed.
            List<String> dynamicMACAddressList = new List<String>();
            Object address = null;
            String tempInstanceID = String.Empty;
            // VmTable.Values is copied once into a list, so each Contains check is a linear search
            // over that snapshot.
            List<Guid> vms = new List<Guid>(VmTable.Values);
            String condition = Condition(PROPERTY_STATIC_MAC_ADDRESS, FLAG_DYNAMIC_MAC_ADDRESS);
            //Emulated MAC address
            String[] selectedProperties = new String[] { PROPERTY_ADDRESS, PROPERTY_INSTANCEID };
            SelectQuery query = new SelectQuery(CLASS_MSVM_EMULATED_ETHERNET_PORT_SETTING_DATA, condition, selectedProperties);
            using (ManagementObjectCollection emulatedMacList = HyperVWMI.GetInstances(Scope, query))
            {
                foreach (ManagementObject emulatedMAC in emulatedMacList)
                {
                    using (emulatedMAC)
                    {
                            tempInstanceID = emulatedMAC[PROPERTY_INSTANCEID].ToString();
                            // Instance IDs beginning with "Microsoft:Definition" are skipped
                            // entirely. All others must carry a GUID in their first segment, or
                            // they are logged and skipped.
                            if (!tempInstanceID.StartsWith("Microsoft:Definition"))
                            {
                                String[] strTemp = tempInstanceID.Split('\\');
                                String guid = GetGuidFromWMIPath(strTemp[0]);
                                if (String.IsNullOrEmpty(guid))
                                {
                                    Debug.Log(
                                            "The Instance ID is invalid. InstanceID : {0}", tempInstanceID);
                                    continue;
                                }
                                // Only ports whose GUID belongs to a VM in the snapshot are kept,
                                // and a null Address adds nothing.
                                if (vms.Contains(new Guid(guid)))
                                {
                                    address = emulatedMAC.GetPropertyValue(PROPERTY_ADDRESS);
                                    if (address != null)
                                    {
                                        dynamicMACAddressList.Add(address.ToString());
                                    }
                                }
                        }
                    }
                }
            }

            //Synthetic MAC address
            query = new SelectQuery(CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA, condition, selectedProperties);
            // Synthetic ports go through the same filters as the emulated pass, and their
            // addresses are appended after the emulated ones.
            using (ManagementObjectCollection syntheticMacList = HyperVWMI.GetInstances(Scope, query))
            {
                foreach (ManagementObject syntheticMAC in syntheticMacList)
                {
                    using (syntheticMAC)
                    {
                            tempInstanceID = syntheticMAC[PROPERTY_INSTANCEID].ToString();
                            if (!tempInstanceID.StartsWith("Microsoft:Definition"))
                            {
                                String[] strTemp = tempInstanceID.Split('\\');
                                String guid = GetGuidFromWMIPath(strTemp[0]);
                                if (String.IsNullOrEmpty(guid))
                                {
                                    Debug.Log(
                                            "The Instance ID is invalid. InstanceID : {0}", tempInstanceID);
                                    continue;
                                }
                                if (vms.Contains(new Guid(guid)))
                                {
                                    address = syntheticMAC.GetPropertyValue(PROPERTY_ADDRESS);
                                    if (address != null)
                                    {
                                        dynamicMACAddressList.Add(address.ToString());
                                    }
                                }
                            }
                    }
                }
            }
            return dynamicMACAddressList;
        }

        /// <summary>
        /// To get virtual switch by specified real switch name without case sensitive
        /// </summary>
        /// <param name="VSElementName">Virtual switch name</param>
        /// <returns>Virtual switch</returns>
        internal List<ManagementObject> GetVirtualSwitchIgnoreCase(String VSElementName)
        {
            if (VSElementName == null)
            {
                throw new OperationException(
                        String.Format(Resources.MSG_PARAMETER_NULL, "Virtual Switch Name"));
            }

            List<ManagementObject> virtualSwitchs = new List<ManagementObject>();
            // Get virtual switch from Host
            using (ManagementObjectCollection virtualSwitch = GetVirtualSwitch())
            {
                foreach (ManagementObject dest in virtualSwitch)
                {
                    if (String.Equals(
                        (((String)dest[PROPERTY_ELEMENT_NAME]).ToUpper()),
                        VSElementName.ToUpper()))
                    {
                        virtualSwitchs.Add(dest);
                    }
                    else
                    {
                        dest.Dispose();
                    }
                }
            }
            return virtualSwitchs;
        }

        /// <summary>
        /// Get External Ethernet Port By MAC address
        /// </summary>
        /// <param name="MACaddress">Mac address</param>
        /// <returns>External Ethernet Port</returns>
        internal ManagementObjectCollection GetExternalEthernetPortByMAC(String MACaddress)
        {
            if (String.IsNullOrEmpty(MACaddress))
            {
                return null;
            }
            //000D0B02B457
            if (MACaddress.Contains("-"))
            {
                MACaddress = MACaddress.Replace("-", "");
            }
            if (MACaddress.Contains(":"))
            {
                MACaddress = MACaddress.Replace(":", "");
            }
            String condition = Condition(PROPERTY_PERMANENT_ADDRESS, MACaddress, PROPERTY_ENABLED_STATE, (UInt16)2); //2 mean: Enabled:share it in cluster.

            ManagementObjectCollection externalEthernetPort = HyperVWMI.GetSelectedInstances(Scope, CLASS_MSVM_EXTERNAL_ETHERNETPORT, condition);
            return externalEthernetPort;
        }

        /// <summary>
        /// Follows a NIC team back to its external port in four steps. First the physical NIC for
        /// the MAC, then the LBFO team member whose InstanceID is that NIC's GUID, then the Win32
        /// adapter whose NetConnectionID is the member's Team. Last comes the external ethernet
        /// port whose DeviceID is that adapter's GUID. Any missing step gives null, and every
        /// intermediate object is disposed.
        /// </summary>
        internal ManagementObject GetNicTeamingExternalEthernetPortByMAC(String MACaddress)
        {
            using (ManagementObject physicalNIC = GetPhysicalNICByMAC(MACaddress))
            {
                if (physicalNIC != null)
                {
                    String condition = Condition(PROPERTY_INSTANCEID, GetString(physicalNIC, PROPERTY_GUID));
                    using (ManagementObject teamMember = HyperVWMI.GetSelectedInstance(ScopeLBFO, CLASS_MSFT_NET_LBFO_TEAM_MEMBER, condition))
                    {
                        if (teamMember != null)
                        {
                            String condition1 = Condition(PROPERTY_NET_CONNECTION_ID, GetString(teamMember, PROPERTY_TEAM));
                            using (ManagementObject adapter = HyperVWMI.GetSelectedInstance(Win32Scope, CLASS_WIN32_NETWORK_ADAPTER, condition1))
                            {
                                if (adapter != null)
                                {
                                    // virtual adapter guid for ws2012: Msvm_ExtrnalEthernetAdapter.DeviceID (Prefix:Microsoft:GUID\0\0\D\2)
                                    String guid = IsLaterWS2012R2 ? String.Format(MICROSOFT_INSTANCE_ID_FORMAT, GetString(adapter, PROPERTY_GUID)) : GetString(adapter, PROPERTY_GUID);
                                    // From 2012 R2 on, the GUID is wrapped with
                                    // MICROSOFT_INSTANCE_ID_FORMAT before it is matched against
                                    // DeviceID; earlier hosts compare the bare GUID.
                                    String condition2 = Condition(PROPERTY_DEVICEID, guid);
                                    return HyperVWMI.GetSelectedInstance(Scope, CLASS_MSVM_EXTERNAL_ETHERNETPORT, condition2);
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get physical NIC by MAC address
        /// </summary>
        /// <param name="MACaddress">MAC address</param>
        /// <returns>Physical NIC</returns>
        internal ManagementObject GetPhysicalNICByMAC(String MACaddress)
        {
            if (String.IsNullOrEmpty(MACaddress))
            {
                return null;
            }

            if (MACaddress.Contains("-"))
            {
                MACaddress = MACaddress.Replace("-", "");
            }

            String condition = Condition(PROPERTY_MAC_ADDRESS, MACaddress, PROPERTY_ADAPTER_TYPE_ID, 0);

            using (ManagementObjectCollection moc = HyperVWMI.GetSelectedInstances(Win32Scope, CLASS_WIN32_NETWORK_ADAPTER, condition))
            {
                foreach (ManagementObject adapter in moc)
                {
                    if (GetString(adapter, PROPERTY_MANUFACTURER) != "Microsoft")
                    {
                        return adapter;
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
