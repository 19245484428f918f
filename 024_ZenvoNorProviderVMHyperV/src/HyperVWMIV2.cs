/*
 * Drives Hyper-V through its version 2 WMI classes. It creates, converts, resizes and inspects
 * virtual hard disks, defines and edits virtual machines and their resources, builds switches and
 * port features, manages snapshots, and runs live and storage migrations. Most operations follow
 * one pattern: find the service instance in scope.ScopeV2 (throwing ConnectionException when it is
 * absent), call InvokeMethod with a lambda that fills the input parameters, often with embedded
 * instances serialized by GetText, then return the numeric ReturnValue and wrap any returned Job
 * path in a HyperVJob. The caller decides whether to wait on that job. Members are static and keep
 * no state between calls; each call receives its scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Management;
using System.IO;
namespace ZenvoNor.Provider.VM.HyperV
{
    using static HyperVWMI;

    /// <summary>
    /// Holds only static helpers. Methods that return a ManagementObject or
    /// ManagementObjectCollection hand ownership to the caller, who must dispose it; the service
    /// objects looked up inside each method are disposed there.
    /// </summary>
    internal class HyperVWMIV2 : HyperVWMIBase
    {
        
        #region VirtualHardDiskService

        /// <summary>
        /// Returns the raw ReturnValue of the create call and exposes the asynchronous part through
        /// job, which is null when the service returned no Job path. Callers check the value and
        /// wait on the job before using the disk.
        /// </summary>
        internal static uint CreateVirtualHardDisk(HyperVScope scope, VHDType type, string path
                                                    , string ParentPath, ulong size, out HyperVJob job)
        {
            using (ManagementObject imageManagementService = GetImageManagementService(scope))
            {
                using (ManagementBaseObject outParams = InvokeMethod(imageManagementService, METHOD_CREATE_VIRTUAL_HARDDISK,
                    inParams =>
                    {
                        // The disk's format is not passed in. It is derived from the target path
                        // by scope.GetVirtualHardDiskFormat, so the file extension of path decides
                        // which format is requested.
                        inParams[PROPERTY_VIRTUAL_DISK_SETTING_DATA] = GetVirtualHardDiskSettingData(scope.ScopeV2,
                                                        type, scope.GetVirtualHardDiskFormat(path), path, ParentPath, size);
                    }))
                {
                    // The Job output is a path string, not an object. A HyperVJob is built from it
                    // only when it is present, and it is bound to ScopeV2 so it queries the same
                    // namespace as the service.
                    object jobpath = outParams["Job"];
                    job = jobpath != null ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                    return Convert.ToUInt32(outParams[ARGUMENT_RETURN_VALUE]);
                }
            }
        }

        /// <summary>
        /// Describes the destination as a fresh setting-data instance of the requested type and
        /// format, and passes the existing file separately as SourcePath.
        /// </summary>
        internal static uint ConvertVirtualHardDisk(HyperVScope scope, string SourcePath, string DestinationPath, VHDType totype, VirtualHardDiskFormat diskFormat, out HyperVJob job)
        {
            using (ManagementObject imageManagementService = GetImageManagementService(scope))
            {
                using (ManagementBaseObject outParams = InvokeMethod(imageManagementService, METHOD_CONVERTVIRTUAL_HARDDISK,
                    inParams =>
                    {
                        // A converted disk gets no parent path and a size of 0 in its setting
                        // data. Type, format and destination path are the only values that come
                        // from the caller.
                        inParams[PROPERTY_VIRTUAL_DISK_SETTING_DATA] = GetVirtualHardDiskSettingData(scope.ScopeV2, totype, diskFormat, DestinationPath, null, 0);
                        inParams[PROPERTY_SOURCE_PATH] = SourcePath;
                    }))
                {
                    object jobpath = outParams["Job"];
                    job = jobpath != null ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                    return Convert.ToUInt32(outParams[ARGUMENT_RETURN_VALUE]);
                }
            }
        }
        /// <summary>
        /// Resizes in place: only the disk path and the new MaxInternalSize are sent, with no
        /// setting-data instance. FileSize is passed through unchanged as the size value.
        /// </summary>
        internal static uint ResizeVirtualHardDisk(HyperVScope scope, string VirtualHardDiskPath, ulong FileSize, out HyperVJob job)
        {
            using (ManagementObject imageManagementService = GetImageManagementService(scope))
            {
                using (ManagementBaseObject outParams = InvokeMethod(imageManagementService, METHOD_RESIZE_VIRTUAL_HARDDISK,
                    inParams =>
                    {
                        inParams[PROPERTY_PATH] = VirtualHardDiskPath;
                        inParams[PROPERTY_MAX_INTERNAL_SIZE] = FileSize;
                    }))
                {
                    object jobpath = outParams["Job"];
                    job = jobpath != null ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                    return Convert.ToUInt32(outParams[ARGUMENT_RETURN_VALUE]);
                }
            }
        }

        /// <summary>
        /// Shared lookup for the three disk-changing calls and the two disk queries. A missing
        /// service instance is reported as a connection error naming the host rather than returned
        /// as null.
        /// </summary>
        private static ManagementObject GetImageManagementService(HyperVScope scope)
        {
            ManagementObject imageService = GetSelectedInstance(scope.ScopeV2,
                        CLASS_MSVM_IMAGE_MANAGEMENT_SERVICE);
            if (imageService != null)
            {
                return imageService;
            } 
            throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
        }

        /// <summary>
        /// Builds the embedded setting-data instance the image service expects. It creates a new,
        /// empty instance of the class, fills it, and returns it as WMI DTD 2.0 XML text; the
        /// object is disposed once the text has been produced.
        /// </summary>
        private static string GetVirtualHardDiskSettingData(ManagementScope scope, VHDType type, VirtualHardDiskFormat diskFormat
                                                                , string path, string parentPath, ulong size)
        {
            using (ManagementClass settingClass = GetManagementClass(scope, CLASS_MSVM_VIRTUAL_HARDDISK_SETTING_DATA))
            using (ManagementObject diskObject = settingClass.CreateInstance())
            {
                diskObject[PROPERTY_TYPE] = type;
                diskObject[PROPERTY_FORMAT] = diskFormat;
                diskObject[PROPERTY_PATH] = path;
                diskObject[PROPERTY_PARENT_PATH] = parentPath;
                diskObject[PROPERTY_MAX_INTERNAL_SIZE] = size;
                // Block size and both sector sizes are written as 0 here instead of being taken
                // from the caller.
                diskObject[PROPERTY_BLOCK_SIZE] = 0;
                diskObject[PROPERTY_LOGICAL_SECTOR_SIZE] = 0;
                diskObject[PROPERTY_PHYSICAL_SECTOR_SIZE] = 0;
                return diskObject.GetText(TextFormat.WmiDtd20);
            }
        }
        

        /// <summary>
        /// Synchronous query for a disk's setting data as text. When ReturnValue is 0 the text from
        /// the output is returned at once. Any other value leads to a warning and a null result;
        /// when the value is JOB_RUNNING and a job path came back, the method first waits for that
        /// job so its error code is the one logged.
        /// </summary>
        internal static string GetVirtualHardDiskSettingData(HyperVScope scope, string diskpath)
        {
            ManagementObject imageService = GetImageManagementService(scope);
            string settingData = null;
            ManagementPath jobpath = new ManagementPath();
            uint ReturnValue = 0;

            using (imageService)
            using (ManagementBaseObject outParams = InvokeMethod(imageService, METHOD_GET_VIRTUAL_HARD_DISK_SETTING_DATA,
                inParams =>
                {
                    inParams[PROPERTY_PATH] = diskpath;
                }))
            {
                // The output values are copied out while outParams is still alive, because the
                // using block disposes it before the return value is examined.
                settingData = Convert.ToString(outParams.Properties[PARAM_SETTING_DATA].Value);
                object path = outParams["Job"];
                jobpath = (path != null) ? new ManagementPath(path.ToString()) : null;
                ReturnValue = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }

            if (ReturnValue == 0) return settingData;
            // Waiting applies only to the JOB_RUNNING code with a job path present. Other nonzero
            // codes go straight to the warning with their original value.
            if (ReturnValue == JOB_RUNNING && jobpath != null)
            {
                HyperVJob job = new HyperVJob(jobpath, scope.ScopeV2);
                job.WaitForCompleted();
                ReturnValue = job.GetErrorCode();
            }
            Warning.Log("Failed to get VHD setting data on {0}: {1}({2})", scope.Hostname, diskpath, ReturnValue);
            return null;
        }

        /// <summary>
        /// Works like the setting-data query above, but calls the state method and reads the State
        /// output. It returns that value as a string on success and null with a logged warning
        /// otherwise.
        /// </summary>
        internal static string GetVirtualHardDiskState(HyperVScope scope, string diskpath)
        {
            ManagementObject imageService = GetImageManagementService(scope);
            string settingData = null;
            ManagementPath jobpath = new ManagementPath();
            uint ReturnValue = 0;

            using (imageService)
            using (ManagementBaseObject outParams = InvokeMethod(imageService, METHOD_GET_VIRTUAL_HARD_DISK_STATE,
                inParams =>
                {
                    inParams[PROPERTY_PATH] = diskpath;
                }))
            {
                settingData = Convert.ToString(outParams.Properties[PROPERTY_STATE].Value);
                object path = outParams["Job"];
                jobpath = (path != null) ? new ManagementPath(path.ToString()) : null;
                ReturnValue = Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }

            if (ReturnValue == 0) return settingData;
            if (ReturnValue == JOB_RUNNING && jobpath != null)
            {
                HyperVJob job = new HyperVJob(jobpath, scope.ScopeV2);
                job.WaitForCompleted();
                ReturnValue = job.GetErrorCode();
            }
            Warning.Log("Failed to get VHD state on {0}: {1}({2})", scope.Hostname, diskpath, ReturnValue);
            return null;
        }

        #endregion

        #region VirtualSystemManagementService

        /// <summary>
        /// Decides whether a disk can be shared by scanning every storage allocation setting data
        /// instance in the scope, not only those of one VM. The answer is false on hosts older than
        /// Windows Server 2012 R2, false when no instance exists, and false when any attachment of
        /// this disk lacks persistent-reservation support. Otherwise it is true, which also
        /// includes the case where no attachment matches diskpath.
        /// </summary>
        internal static bool IsSupportVirtualDiskShare(HyperVScope scope, string diskpath)
        {
            if (!scope.IsLaterWS2012R2) return false;

            using (ManagementObjectCollection sasds = GetSelectedInstances(scope.ScopeV2, CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA))
            {
                if (sasds.Count == 0)
                {
                    Debug.Log("Specified vDisk is not connected to any vm. So shared vDisk can not be support. disk path:" + diskpath);
                    return false;//Specified vDisk is not connected to any vm, then shared vDisk can not be support.
                }
                foreach (ManagementObject sasd in sasds)
                {
                    using (sasd)
                    {
                        string[] hostresource;
                        hostresource = sasd[PROPERTY_HOSTRESOURCE] as string[];
                        // Only the first host resource is compared, ignoring case. For example,
                        // two VMs attaching the same file, one with
                        // PersistentReservationsSupported true and one with false, yield false as
                        // soon as the second is reached.
                        if(hostresource != null &&
                            hostresource.Length>0 &&
                            !string.IsNullOrEmpty(hostresource[0])
                            && hostresource[0].Equals(diskpath,StringComparison.OrdinalIgnoreCase)
                            && !GetValue<bool>(sasd,PROPERTY_PERSISTENT_RESERVATIONS_SUPPORTED))
                        {
                            Debug.Log("This vDisk was not shared in vm. vm:{0}", GetString(sasd, PROPERTY_INSTANCEID));
                            return false;
                        }
                    }
                }
                Debug.Log("This vDisk can be shared. disk:{0}", diskpath);
                return true;
            }
        }
        /// <summary>
        /// Creates a VM from a system setting object and an array of already serialized resource
        /// settings. It returns ReturnValue, the new computer system as csmo, and the job; both out
        /// objects are null when the service did not return them.
        /// </summary>
        internal static uint DefineSystem(HyperVScope scope, string[] resourceSettingData, ManagementObject setting, 
                                                    out ManagementObject csmo, out HyperVJob job)
        {
            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_DEFINE_SYSTEM,
                    inParams =>
                    {
                        // The system settings go in as CIM DTD 2.0 text, while the setting-data
                        // builders elsewhere in this class use WMI DTD 2.0. Whoever edits these
                        // calls keeps the format each one uses.
                        inParams["SystemSettings"] = setting.GetText(TextFormat.CimDtd20);
                        inParams[PROPERTY_RESOURCE_SETTINGS] = resourceSettingData;
                        inParams[PROPERTY_REFERENCE_CONFIGURATION] = null;
                    }))
            {
                object PlannedComputerSystem = outParams[PARAM_RESULTING_SYSTEM];
                // csmo is a new ManagementObject bound to ScopeV2 and built from the returned
                // path; the caller owns it and must dispose it.
                csmo = (PlannedComputerSystem != null)
                                ? new ManagementObject(scope.ScopeV2, new ManagementPath(PlannedComputerSystem.ToString()), null) 
                                : null;
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Convenience overload that lets a HyperVScope caller use the ManagementScope version.
        /// </summary>
        internal static uint AddResourceSettings(HyperVScope scope, ManagementPath cspath, string[] data,
            out ManagementPath[] resources, out HyperVJob job)
        {
            return AddResourceSettings(scope.ScopeV2, cspath, data, out resources, out job);
        }

        /// <summary>
        /// Attaches new resources to a VM. The affected configuration is the VM's setting data,
        /// found from the computer system path through GetSettingDataBase, which throws when none
        /// is associated. A null or empty data array is rejected with OperationException before
        /// anything is invoked.
        /// </summary>
        internal static uint AddResourceSettings(ManagementScope scope, ManagementPath cspath, string[] data,
            out ManagementPath[] resources, out HyperVJob job)
        {
            if (data == null || data.Length == 0)
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Resource Data"));
            }

            // This overload has no host name, so the computer system path is passed as the name
            // used in the connection error message.
            using (ManagementObject managementService = GetManagementService(scope, cspath.Path))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_ADD_RESOURCE_SETTINGS,
                inParams =>
                {
                    inParams[PROPERTY_AFFECTED_CONFIGURATION] = GetSettingDataBase(scope, cspath).Path.Path;
                    inParams[PROPERTY_RESOURCE_SETTINGS] = data;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope) : null;
                object PlannedComputerSystem = outParams[PARAM_RESULTING_RESOURCE_SETTINGS];
                if (PlannedComputerSystem != null)
                {

                    // Each returned reference string becomes a ManagementPath. For example, adding
                    // one NIC returns a one-element array, so resources[0] is the new setting's
                    // path. When the output is absent, resources is null.
                    int Nums = ((Array)outParams.Properties[PARAM_RESULTING_RESOURCE_SETTINGS].Value).Length;
                    ManagementPath[] managementPaths = new ManagementPath[Nums];
                    for (int i = 0; i < Nums; i++)
                    {
                        managementPaths[i] = new ManagementPath(((Array)outParams.Properties[PARAM_RESULTING_RESOURCE_SETTINGS].Value).GetValue(i).ToString());
                    }
                    resources = managementPaths;
                }
                else
                {
                    resources = null;
                }
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Overload for callers that need only the return code and the job; the resulting paths are
        /// discarded.
        /// </summary>
        internal static uint ModifyResourceSettings(HyperVScope scope, string[] data, out HyperVJob job)
        {
            ManagementPath[] resultingResourceSettings = null;
            return ModifyResourceSettings(scope, data, out resultingResourceSettings, out job);
        }

        /// <summary>
        /// Overload for single-setting edits that hands back only the first resulting path.
        /// </summary>
        internal static uint ModifyResourceSettings(HyperVScope scope, string[] data,
            out ManagementPath resultPath, out HyperVJob job)
        {
            ManagementPath[] paths = null;
            uint ret = ModifyResourceSettings(scope, data, out paths, out job);
            resultPath = paths[0];
            return ret;
        }

        /// <summary>
        /// Sends modified resource settings as serialized instances, rejecting a null or empty
        /// array up front. The resulting paths are converted the same way as in
        /// AddResourceSettings, and resultingResourceSettings is null when the output has none.
        /// </summary>
        internal static uint ModifyResourceSettings(HyperVScope scope, string[] data,
            out ManagementPath[] resultingResourceSettings, out HyperVJob job)
        {
            if (data == null || data.Length == 0)
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Resource Data"));
            }

            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_MODIFY_RESOURCE_SETTINGS,
                inParams =>
                {
                    inParams[PROPERTY_RESOURCE_SETTINGS] = data;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                object val = outParams[PARAM_RESULTING_RESOURCE_SETTINGS];
                if (val != null)
                {
                    int n = ((Array)outParams.Properties[PARAM_RESULTING_RESOURCE_SETTINGS].Value).Length;
                    ManagementPath[] managementPaths = new ManagementPath[n];
                    for (int i = 0; i < n; i++)
                    {
                        managementPaths[i] = new ManagementPath(((Array)outParams.Properties[PARAM_RESULTING_RESOURCE_SETTINGS].Value).GetValue(i).ToString());
                    }
                    resultingResourceSettings = managementPaths;
                }
                else
                {
                    resultingResourceSettings = null;
                }
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Deletes resources by reference. An empty or null array throws OperationException, so the
        /// service is never asked to remove nothing.
        /// </summary>
        internal static uint RemoveResourceSettings(HyperVScope scope, ManagementPath[] data, out HyperVJob job)
        {
            if (data == null || data.Length == 0)
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_INVALID, "Resource Data"));
            }

            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_REMOVE_RESOURCE_SETTINGS,
                inParams =>
                {
                    if (data != null)
                    {
                        int n = data.Length;
                        string[] strPaths = new string[n];
                        for (int i = 0; i < n; i++)
                        {
                            // The service takes the references as strings, so each ManagementPath
                            // is reduced to its full Path text in the original order.
                            strPaths[i] = ((ManagementPath)data.GetValue(i)).Path;
                        }

                        inParams[PROPERTY_RESOURCE_SETTINGS] = strPaths;
                    }
                    else
                    {
                        inParams[PROPERTY_RESOURCE_SETTINGS] = null;
                    }
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }
        #endregion

        #region EthernetSwitchManagementService

        /// <summary>
        /// Attaches feature settings (such as security, bandwidth or offload data) to one switch
        /// port allocation. The port's path is sent as the affected configuration and the
        /// serialized features as the settings; the VM management service performs the call.
        /// </summary>
        internal static uint AddFeatureSettings(HyperVScope scope, ManagementPath portPath, string[] featureSettings, out HyperVJob job)
        {
            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_ADD_FEATURE_SETTINGS,
                inParams =>
                {
                    inParams[PROPERTY_AFFECTED_CONFIGURATION] = portPath.Path;
                    inParams[PARAM_FEATURE_SETTINGS] = featureSettings;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Edits existing feature settings; the serialized instances carry their own identity, so
        /// no port path is sent.
        /// </summary>
        internal static uint ModifyFeatureSettings(HyperVScope scope, string[] featureSettings, out HyperVJob job)
        {
            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_MODIFY_FEATURE_SETTINGS,
                inParams =>
                {
                    inParams[PARAM_FEATURE_SETTINGS] = featureSettings;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Removes feature settings. The array is passed unchanged as the feature settings
        /// parameter, so its strings must be in the form the remove method accepts.
        /// </summary>
        internal static uint RemoveFeatureSettings(HyperVScope scope, string[] featureSettings, out HyperVJob job)
        {
            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_REMOVE_FEATURE_SETTINGS,
                inParams =>
                {
                    inParams[PARAM_FEATURE_SETTINGS] = featureSettings;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Connects a VM's NIC to a switch, or leaves it disconnected. It starts from the scope's
        /// default ethernet connection resource, names it after portGroupName, parents it to the
        /// NIC, and adds it through AddResourceSettings. resultPortPath is the first resulting
        /// path.
        /// </summary>
        internal static uint AddEthernetPortAllocationSettingData(HyperVScope scope, ManagementPath csPath,
            string portGroupName, ManagementPath nicpath, ManagementPath vsPath, out ManagementPath resultPortPath, out HyperVJob job)
        {
            using (ManagementObject resourceAllocationSettingData = HyperVWMI.GetDefaultResource(scope.ScopeV2, RESOURCE_SUBTYPE_ETHERNET_CONNECTION))
            {
                resourceAllocationSettingData[PROPERTY_ELEMENT_NAME] = portGroupName;
                resourceAllocationSettingData[PROPERTY_PARENT] = nicpath;
                // With a switch path the port is enabled and its host resource points at the
                // switch. Without one it is created disabled and no host resource is set.
                if (vsPath != null)
                {
                    resourceAllocationSettingData[PROPERTY_ENABLED_STATE] = HyperVWMI.ENABLEDSTATE_ENABLE;
                    resourceAllocationSettingData[PROPERTY_HOSTRESOURCE] = new string[] { vsPath.Path };
                }
                else
                {
                    resourceAllocationSettingData[PROPERTY_ENABLED_STATE] = HyperVWMI.ENABLEDSTATE_DISABLE;
                }

                ManagementPath[] outdata;
                // The default resource is serialized while it is still inside its using block,
                // because disposal follows right after.
                uint ret = AddResourceSettings(scope, csPath, new string[] { resourceAllocationSettingData.GetText(TextFormat.WmiDtd20) }, out outdata, out job);
                resultPortPath = outdata[0];
                return ret;
            }
        }

        /// <summary>
        /// Finds the NIC's port allocation setting by matching its Parent property to the NIC's
        /// path, then collects the security, bandwidth and offload feature settings related to it.
        /// The dictionary holds only the features found, so it can be empty. When no port setting
        /// exists, both the result and ethernetConnectionSetting are null.
        /// </summary>
        internal static Dictionary<PortFeatureType, ManagementObject> GetFeatureSettingByNIC(HyperVScope scope, ManagementObject nic, out ManagementPath ethernetConnectionSetting)
        {
            // A capacity of 3 matches the three feature kinds that can be added below, one entry
            // per kind.
            Dictionary<PortFeatureType, ManagementObject> features = new Dictionary<PortFeatureType, ManagementObject>(3);
            string condition = Condition(
                                   PROPERTY_PARENT, nic.Path.Path);
            using (ManagementObject setting = GetSelectedInstance(scope.ScopeV2, 
                CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA, condition))
            {
                // The port setting object is disposed when the using ends; only its Path is kept.
                // The feature objects are returned to the caller, who must dispose them.
                if (setting != null)
                {
                    ethernetConnectionSetting = setting.Path;
                    
                    ManagementObject securitySetting = GetRelatedInstance(scope.ScopeV2, setting, CLASS_MSVM_ETHERNET_SWITCH_PORT_SECURITY_SETTING_DATA);
                    if (securitySetting != null)
                    {
                        features.Add(PortFeatureType.Security, securitySetting);
                    }

                    ManagementObject bandwidthSetting = GetRelatedInstance(scope.ScopeV2,setting, CLASS_MSVM_ETHERNET_SWITCH_PORT_BANDWIDTH_SETTING_DATA);
                    if (bandwidthSetting != null)
                    {
                        features.Add(PortFeatureType.Bandwidth, bandwidthSetting);
                    }

                    ManagementObject offloadSetting = GetRelatedInstance(scope.ScopeV2, setting, CLASS_MSVM_ETHERNET_SWITCH_PORT_OFFLOAD_SETTING_DATA);
                    if (offloadSetting != null)
                    {
                        features.Add(PortFeatureType.Offload, offloadSetting);
                    }

                    return features;
                }
            }
            ethernetConnectionSetting = null;
            return null;
        }

        /// <summary>
        /// Narrower form of GetFeatureSettingByNIC that returns only the bandwidth feature, or null
        /// when either the port setting or the bandwidth setting is missing.
        /// </summary>
        internal static ManagementObject GetBandwidthSettingByNIC(HyperVScope scope, ManagementObject nic, out ManagementPath ethernetConnectionSetting)
        {
            string condition = Condition(
                                   PROPERTY_PARENT, nic.Path.Path);
            using (ManagementObject setting = GetSelectedInstance(scope.ScopeV2, 
                CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA, condition))
            {
                if (setting != null)
                {
                    ethernetConnectionSetting = setting.Path;
                    
                    return GetRelatedInstance(scope.ScopeV2, setting, CLASS_MSVM_ETHERNET_SWITCH_PORT_BANDWIDTH_SETTING_DATA);
                }
            }
            ethernetConnectionSetting = null;
            return null;
        }
        
        /// <summary>
        /// Overload for callers that do not need the port setting path.
        /// </summary>
        internal static ManagementObject GetBandwidthSettingByNIC(HyperVScope scope, ManagementObject nic)
        {
            ManagementPath ethernetConnectionSetting = null;
            return GetBandwidthSettingByNIC(scope, nic, out ethernetConnectionSetting);
        }

        /// <summary>
        /// Builds the two serialized port settings a switch needs for an external adapter. Both
        /// start from the default ethernet connection resource: one is named with FLAG_EXTERNALPORT
        /// and bound to the physical adapter, and a clone is named with FLAG_INTERNALPORT and bound
        /// to the host computer system.
        /// </summary>
        private static string[] CreateExternalSwitchPort(HyperVScope scope, ManagementObject externalAdapter, string switchName)
        {
            // internal switch
            string cs_condition = Condition(PROPERTY_ELEMENT_NAME, scope.Hostname);
            // The host is found as the computer system whose ElementName equals scope.Hostname.
            using (ManagementObject computerSystem = GetSelectedInstance(scope.ScopeV2, CLASS_MSVM_COMPUTER_SYSTEM, cs_condition))
            // external switch
            using (ManagementObject resourceAllocationSettingData = GetDefaultResource(scope.ScopeV2, RESOURCE_SUBTYPE_ETHERNET_CONNECTION))
            {
                resourceAllocationSettingData[PROPERTY_ELEMENT_NAME] = switchName + FLAG_EXTERNALPORT;
                resourceAllocationSettingData[PROPERTY_HOSTRESOURCE] = new string[] { externalAdapter.Path.Path };

                // The clone is taken after the external values are set, so it inherits them before
                // the name, host resource and address are overwritten.
                using (ManagementObject cloned = (ManagementObject)resourceAllocationSettingData.Clone())
                {
                    cloned[PROPERTY_ELEMENT_NAME] = switchName + FLAG_INTERNALPORT;
                    cloned[PROPERTY_HOSTRESOURCE] = new string[] { computerSystem.Path.Path };
                    // The internal port takes the physical adapter's permanent address as its own
                    // address.
                    cloned[PROPERTY_ADDRESS] = externalAdapter[PROPERTY_PERMANENT_ADDRESS];

                    return new string[] {
                        resourceAllocationSettingData.GetText(TextFormat.WmiDtd20),
                        cloned.GetText(TextFormat.WmiDtd20)
                    };
                }
            }
        }

        /// <summary>
        /// Creates a switch in two stages: the port settings are serialized first, then a new
        /// switch setting named switchName is serialized and both are passed to DefineSystem on the
        /// ethernet switch management service. It returns ReturnValue and the job, which is null
        /// when no Job path comes back.
        /// </summary>
        internal static uint CreateSwitch(HyperVScope scope, ManagementObject externalAdapter, string switchName, out HyperVJob job)
        {
            string[] ports = CreateExternalSwitchPort(scope, externalAdapter, switchName);

            // --- swicth ---
            string switchSettingText;
            // Only ElementName is set on the new switch setting; the serialized text is kept and
            // the object is disposed before the service is called.
            using (ManagementObject newSetting = HyperVWMI.CreateInstance(scope.ScopeV2, CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH_SETTING_DATA))
            {
                newSetting[PROPERTY_ELEMENT_NAME] = switchName;
                switchSettingText = newSetting.GetText(TextFormat.WmiDtd20);
            }

            // --- management service ---
            using (ManagementObject managementService = GetVirtualEthernetSwitchManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_DEFINE_SYSTEM,
                inParams =>
                {
                    inParams["SystemSettings"] = switchSettingText;
                    inParams[PROPERTY_RESOURCE_SETTINGS] = ports;
                }))
            {
                // The switch service uses the same Job and ReturnValue outputs as the VM service,
                // so they are read the same way.
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Returns a fetched copy of the default setting for a switch feature. It scans the feature
        /// capability instances for the one whose FeatureId equals featureId ignoring case, follows
        /// its defining relationships to the entry whose ValueRole is 0, and loads the object named
        /// by that entry's PartComponent. When nothing is found it throws ManagementException.
        /// </summary>
        internal static ManagementObject GetDefaultFeatureSetting(HyperVScope scope, string featureId)
        {
            //Get Default FeatureSettings from EthernetSwitchManagementServiceCapabilities
            string setting = null;
            // The class is created without a scope, so Scope must be set before GetInstances;
            // otherwise the query would not target the Hyper-V namespace of this host.
            using (ManagementClass securityCapabilitiesClass = new ManagementClass(CLASS_MSVM_ETHERNET_SWITCH_FEATURE_CAPABILITIES))
            {
                securityCapabilitiesClass.Scope = scope.ScopeV2;
                using (ManagementObjectCollection sessCapabilitieses = securityCapabilitiesClass.GetInstances())
                    foreach (ManagementObject sessCapabilities in sessCapabilitieses)
                    {
                        using (sessCapabilities)
                        {
                            if  (string.Equals((string)sessCapabilities[PROPERTY_FEATURE_ID], featureId, StringComparison.OrdinalIgnoreCase))
                            {
                                // The inner break stops at the first ValueRole 0 entry. The outer
                                // break then ends the scan after the first matching capability,
                                // whether or not a default was found in it.
                                using (ManagementObjectCollection defaults = sessCapabilities.GetRelationships(CLASS_MSVM_FEATURE_SETTINGS_DEFINE_CAPABILITIES))
                                {
                                    foreach (ManagementObject defaultSetting in defaults)
                                        using (defaultSetting)
                                        {
                                            //ValueRole==0:Default or "Recommended" value for the ManagedElement it is attached to. This value might not follow DMTF specification for the attribute it is attaching to.
                                            if ((ushort)defaultSetting[PROPERTY_VALUE_ROLE] == 0)
                                            {
                                                setting = (string)defaultSetting[PROPERTY_PART_COMPONENT];
                                                break;
                                            }
                                        }
                                }
                                break;
                            }
                        }
                    }
            }

            if (setting == null)
            {
                throw new ManagementException("Unable to find the default feature settings!");
            }

            // PartComponent holds an object path. Building the object from it and calling Get
            // loads its properties so callers can read and edit them.
            ManagementObject defaultFeatureSetting = new ManagementObject(setting);
            defaultFeatureSetting.Scope = scope.ScopeV2;
            //Need get the choosed item information
            defaultFeatureSetting.Get();

            return defaultFeatureSetting;
        }

        /// <summary>
        /// Looks up the switch management service. A missing instance becomes a ConnectionException
        /// naming the host, like the other service lookups.
        /// </summary>
        private static ManagementObject GetVirtualEthernetSwitchManagementService(HyperVScope scope)
        {
            ManagementObject managementService = GetSelectedInstance(scope.ScopeV2,
                    CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH_MANAGEMENT_SERVICE);
            if (managementService != null)
            {
                return managementService;
            }
            throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
        }

        #endregion

        #region VirtualSystemSnapshotService

        /// <summary>
        /// Returns the VLAN setting attached to a port through the port setting data component
        /// association, but only when its AccessVlanId equals vlanId. Because AccessVlanId is read
        /// as ushort, a negative vlanId cannot match and yields null.
        /// </summary>
        internal static ManagementObject GetSpecifiedVlanSettingDataByVlanId(HyperVScope scope, ManagementPath portPath, int vlanId)
        {
            RelatedObjectQuery query = new RelatedObjectQuery(
                portPath.Path,
                CLASS_MSVM_ETHERNET_SWITCH_PORT_VLAN_SETTING_DATA,
                CLASS_MSVM_ETHERNET_PORT_SETTING_DATA_COMPONENT,
                null,
                null,
                null,
                null,
                false);

            using (ManagementObject setting = GetInstance(scope.ScopeV2, query))
            {
                if (setting != null && (vlanId == GetValue<ushort>(setting, PROPERTY_ACCESS_VLAN_ID)))
                {
                    // The found object is disposed by the using block, so a clone is returned and
                    // the caller owns that clone.
                    return (ManagementObject)setting.Clone();
                }
            }
            return null;
        }


        /// <summary>
        /// Lists the VM's snapshots as the setting data reached through the snapshot-of
        /// association, with the computer system in the Antecedent role and the snapshots in the
        /// Dependent role. The caller disposes the collection.
        /// </summary>
        internal static ManagementObjectCollection GetSnapshots(HyperVScope scope, ManagementPath csPath)
        {
            RelatedObjectQuery query = new RelatedObjectQuery(
                csPath.Path,
                CLASS_SETTING_DATA,
                CLASS_MSVM_SNAPSHOT_OF_VIRTUAL_SYSTEM,
                null,
                null,
                PROPERTY_DEPENDENT,
                PROPERTY_ANTECEDENT,
                false);
            return HyperVWMI.GetInstances(scope.ScopeV2, query);
        }

        /// <summary>
        /// Finds one snapshot of the VM by display name. More than one match throws
        /// DuplicateNameException, exactly one is returned, and none yields null.
        /// </summary>
        internal static ManagementObject GetSnapshotByName(HyperVScope scope, HyperVVM vm, string findName)
        {
            string condition = Condition(
                PROPERTY_VIRTUAL_SYSTEM_IDENTIFIER, vm.Name,
                PROPERTY_VIRTUAL_SYSTEM_TYPE, VIRTUAL_SYSTEM_TYPE_SNAPSHOT_V2,
                PROPERTY_ELEMENT_NAME, findName);
            SelectQuery query = new SelectQuery(CLASS_SETTING_DATA, condition);
            using (ManagementObjectCollection objects = GetInstances(scope.ScopeV2, query))
            {
                if (objects != null)
                {
                    if (objects.Count > 1)
                    {
                        throw new DuplicateNameException(string.Format(Resources.MSG_SNAPSHOT_CANNOT_DECIDE_TARGET, findName));
                    }
                    foreach (ManagementObject mo in objects)
                    {
                        return mo;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Selects the VM's snapshots that have no parent, which are the roots of its snapshot
        /// trees. The Guid is written in its default hyphenated text form.
        /// </summary>
        internal static ManagementObjectCollection GetAllRootSnapshot(HyperVScope scope, Guid systemName)
        {
            string condition = string.Format("{0}='{1}' and {2} IS NULL and {3}='{4}'",
                                            PROPERTY_VIRTUAL_SYSTEM_IDENTIFIER, systemName.ToString(),
                                            PROPERTY_PARENT,
                                            PROPERTY_VIRTUAL_SYSTEM_TYPE, VIRTUAL_SYSTEM_TYPE_SNAPSHOT_V2);

            SelectQuery query = new SelectQuery(CLASS_SETTING_DATA, condition);
            return GetInstances(scope.ScopeV2, query);
        }
        
        /// <summary>
        /// Uses the most-current-snapshot-in-branch association with the same roles as
        /// GetSnapshots, but returns a single object, or whatever GetInstance yields when there is
        /// no association.
        /// </summary>
        internal static ManagementObject GetCurrentSnapshot(HyperVScope scope, ManagementPath csPath)
        {
            RelatedObjectQuery query = new RelatedObjectQuery(
                csPath.Path,
                CLASS_SETTING_DATA,
                CLASS_MSVM_MOST_CURRENT_SNAPSHOT_IN_BRANCH,
                null,
                null,
                PROPERTY_DEPENDENT,
                PROPERTY_ANTECEDENT,
                false);
            return GetInstance(scope.ScopeV2, query);
        }
        
        /// <summary>
        /// Snapshots the VM whose Name is the given Guid; the Guid text doubles as the display name
        /// in the not-found error. No snapshot settings are sent and SnapshotType is fixed at 2.
        /// snapshotPath comes from ResultingSnapshot and is null when absent.
        /// </summary>
        internal static uint CreateSnapshot(HyperVScope scope, Guid name,
                                    out ManagementPath snapshotPath, out HyperVJob job)
        {
            using (ManagementObject snapshotService = GetVirtualSystemSnapshotService(scope))
            using (ManagementObject csmo = GetComputerSystem(scope, name, name.ToString()))
            using (ManagementBaseObject outParams = InvokeMethod(snapshotService, METHOD_CREATE_SNAPSHOT,
                inParams =>
                {
                    inParams["AffectedSystem"] = csmo.Path.Path;
                    inParams[PROPERTY_SNAPSHOT_SETTINGS] = null;
                    inParams[PROPERTY_SNAPSHOT_TYPE] = 2;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                object snapshotpath = outParams[PARAM_RESULTING_SNAPSHOT];
                snapshotPath = (snapshotpath != null) ? new ManagementPath(snapshotpath.ToString()) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }


        /// <summary>
        /// Destroys a single snapshot by sending its path as the affected snapshot.
        /// </summary>
        internal static uint DestroySnapshot(HyperVScope scope, ManagementObject snapshot, out HyperVJob job)
        {
            using (ManagementObject snapshotService = GetVirtualSystemSnapshotService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(snapshotService, METHOD_DESTROY_SNAPSHOT,
                inParams =>
                {
                    inParams[PROPERTY_AFFECTED_SNAPSHOT] = snapshot.Path.Path;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Applies a snapshot to its VM by sending the snapshot's path; the service reports
        /// completion through the returned job.
        /// </summary>
        internal static uint ApplySnapshot(HyperVScope scope, ManagementObject snapshot, out HyperVJob job)
        {
            using (ManagementObject snapshotService = GetVirtualSystemSnapshotService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(snapshotService, METHOD_APPLY_SNAPSHOT,
                inParams =>
                {
                    inParams[PROPERTY_SNAPSHOT] = snapshot.Path.Path;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }
        
        /// <summary>
        /// Destroys a snapshot together with its descendants, passing the root snapshot's path
        /// under the snapshot setting data parameter.
        /// </summary>
        internal static uint DestroySnapshotTree(HyperVScope scope, ManagementObject snapshot, out HyperVJob job)
        {
            using (ManagementObject snapshotService = GetVirtualSystemSnapshotService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(snapshotService, METHOD_DESTROY_SNAPSHOT_TREE,
                inParams =>
                {
                    inParams[PARAM_SNAPSHOT_SETTING_DATA] = snapshot.Path.Path;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), scope.ScopeV2) : null;
                return Convert.ToUInt32(outParams.Properties[ARGUMENT_RETURN_VALUE].Value);
            }
        }

        /// <summary>
        /// Service lookup shared by every snapshot operation above; a missing service becomes a
        /// ConnectionException naming the host.
        /// </summary>
        internal static ManagementObject GetVirtualSystemSnapshotService(HyperVScope scope)
        {
            ManagementObject snapshotService = GetSelectedInstance(scope.ScopeV2,
                        CLASS_MSVM_VIRTUAL_SYSTEM_SNAPSHOT_SERVICE);
            if (snapshotService != null)
            {
                return snapshotService;
            }
            throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
        }
        #endregion

        #region VirtualSystemMigrationService
		
        /// <summary>
        /// Live-migrates the VM whose Name is vmName from the source host to the destination host
        /// name. It uses the VirtualSystem migration setting and sends no new system or resource
        /// settings, so paths stay as they are. The job belongs to the source scope.
        /// </summary>
        internal static uint VirtualSystemMigrate(HyperVScope sourceScope, HyperVScope destinationScope, Guid vmName, out HyperVJob job)
        {
            string condition = Condition(
                PROPERTY_NAME, vmName);

            using (ManagementObject vmobj = GetSelectedInstance(sourceScope.ScopeV2, CLASS_MSVM_COMPUTER_SYSTEM, condition))
            using (ManagementObject migrationService = GetVirtualMachineMigrationService(sourceScope))
            using (ManagementBaseObject outParams = InvokeMethod(migrationService, METHOD_MIGRATE_VIRTUAL_SYSTEM_TO_HOST,
                inParams =>
                {
                    inParams[PROPERTY_COMPUTER_SYSTEM] = vmobj.Path.Path;
                    inParams[PROPERTY_DESTINATION_HOST] = destinationScope.Hostname;
                    inParams[PROPERTY_MIGRATION_SETTING_DATA] = GetMigrationSettingData(sourceScope.ScopeV2, MigrationType.VirtualSystem);
                    inParams[PROPERTY_NEW_SYSTEM_SETTING_DATA] = null;
                    inParams[PROPERTY_NEW_RESOURCE_SETTING_DATA] = null;
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), sourceScope.ScopeV2) : null;
                return Convert.ToUInt32(outParams[ARGUMENT_RETURN_VALUE]);
            }
        }

        /// <summary>
        /// Runs a migration of the given type that can relocate files. Storage migrations omit the
        /// destination host; other types send it. New system and resource settings point the VM's
        /// files at newLocation, and only system disks move when onlySystemDisk is set.
        /// </summary>
        internal static uint StorageMigration(HyperVScope sourceScope, HyperVScope destinationScope,
            HyperVVM vm, MigrationType type, string newLocation, bool onlySystemDisk, NotifyMessageDelegate notify, out HyperVJob job)
        {
            string condition = Condition(
                PROPERTY_NAME, vm.Name);

            using (ManagementObject vmobj = GetSelectedInstance(sourceScope.ScopeV2, CLASS_MSVM_COMPUTER_SYSTEM, condition))
            using (ManagementObject migrationService = GetVirtualMachineMigrationService(sourceScope))
            using (ManagementBaseObject outParams = InvokeMethod(migrationService, METHOD_MIGRATE_VIRTUAL_SYSTEM_TO_HOST,
                inParams =>
                {
                    inParams[PROPERTY_COMPUTER_SYSTEM] = vmobj.Path.Path;
                    if (type != MigrationType.Storage)
                    {
                        inParams[PROPERTY_DESTINATION_HOST] = destinationScope.Hostname;
                    }
                    inParams[PROPERTY_MIGRATION_SETTING_DATA] = GetMigrationSettingData(sourceScope.ScopeV2, type);
                    // For a Storage migration whose data roots already equal newLocation this
                    // value is null, so only the disks are relocated.
                    inParams[PROPERTY_NEW_SYSTEM_SETTING_DATA] = GetNewSystemSettingData(sourceScope.ScopeV2, vm.Name, newLocation, type);
                    inParams[PROPERTY_NEW_RESOURCE_SETTING_DATA] = GetNewResourceSettingData(sourceScope.ScopeV2, vm, newLocation, onlySystemDisk, type, notify);
                }))
            {
                object jobpath = outParams["Job"];
                job = (jobpath != null) ? new HyperVJob(jobpath.ToString(), sourceScope.ScopeV2) : null;
                return Convert.ToUInt32(outParams[ARGUMENT_RETURN_VALUE]);
            }
        }

        /// <summary>
        /// Picks the predefined migration setting whose InstanceID is built from the enum name, for
        /// example "Storage" or "VirtualSystem" inserted into MICROSOFT_INSTANCE_ID_FORMAT, and
        /// returns it serialized.
        /// </summary>
        private static string GetMigrationSettingData(ManagementScope scope, MigrationType type)
        {
            string condition = Condition(
                    PROPERTY_INSTANCEID, string.Format(MICROSOFT_INSTANCE_ID_FORMAT, type.ToString()));

            using (ManagementObject setting = GetSelectedInstance(scope, CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SETTING_DATA, condition))
            {
                return setting.GetText(TextFormat.WmiDtd20);
            }
        }

        /// <summary>
        /// Rewrites the VM's configuration, snapshot and swap roots to newLocation and returns the
        /// serialized setting. The comparison expects newLocation to end with a backslash, because
        /// a backslash is appended to each old root first.
        /// </summary>
        private static string GetNewSystemSettingData(ManagementScope scope, Guid name, string newLocation, MigrationType type)
        {
            string condition = Condition(
                    PROPERTY_INSTANCEID, string.Format(MICROSOFT_INSTANCE_ID_FORMAT, name));

            using (ManagementObject setting = GetSelectedInstance(scope, CLASS_SETTING_DATA, condition))
            {
                string oldConfigDir = GetString(setting,PROPERTY_CONFIGURATION_DATA_ROOT) + "\\";
                string oldSnapshotDir = GetString(setting, PROPERTY_SNAPSHOT_DATA_ROOT) + "\\";
                string oldSwapDir = GetString(setting, PROPERTY_SWAP_FILE_DATA_ROOT) + "\\";

                // For example, a ConfigurationDataRoot of C:\VMs becomes C:\VMs\, which matches a
                // newLocation of c:\vms\ ignoring case. One matching root is enough, and only a
                // Storage migration then returns null; other types still rewrite all three roots.
                if ((oldConfigDir.Equals(newLocation, StringComparison.OrdinalIgnoreCase))
                        || (oldSnapshotDir.Equals(newLocation, StringComparison.OrdinalIgnoreCase))
                        || (oldSwapDir.Equals(newLocation, StringComparison.OrdinalIgnoreCase))
                        )
                {
                    if (type == MigrationType.Storage)
                    {
                        return null;//Storage migration ignore no change systemsettingdata
                    }
                }
                setting[PROPERTY_CONFIGURATION_DATA_ROOT] = newLocation;
                setting[PROPERTY_SNAPSHOT_DATA_ROOT] = newLocation;
                setting[PROPERTY_SWAP_FILE_DATA_ROOT] = newLocation;
                return setting.GetText(TextFormat.WmiDtd20);
            }
        }

        /// <summary>
        /// Collects serialized copies of the VM's disk settings with paths moved to newLocation.
        /// Disks shared with other VMs are skipped and reported through notify, once per shared
        /// path. Only entries whose ResourceType is 31 and whose subtype is the virtual hard disk
        /// subtype are kept, further limited to system disks when onlySystemDisk is set.
        /// </summary>
        private static string[] GetNewResourceSettingData(ManagementScope scope, HyperVVM vm, string newLocation, bool onlySystemDisk, MigrationType type, NotifyMessageDelegate notify)
        {
            List<String> strList = new List<String>();
            string condition = Condition(
                    PROPERTY_INSTANCEID, string.Format(MICROSOFT_INSTANCE_ID_FORMAT, vm.Name));

            // The storage settings are the instances related to the VM's setting data through the
            // virtual hard disk setting data component association.
            using (ManagementObject setting = GetSelectedInstance(scope, CLASS_SETTING_DATA, condition))
            using (ManagementObjectCollection sasds = GetRelatedInstances(scope, setting,
                                                                CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA,
                                                                CLASS_MSVM_VIRTUAL_HARDDISK_SETTING_DATA_COMPONENT))
            {
                foreach (ManagementObject sasd in sasds)
                {
                    using (sasd)
                    {
                        if (sasd != null)
                        {
                            //Check If Shared VirtualDisk
                            string[] VirtualDiskPaths = (string[])sasd[PROPERTY_HOSTRESOURCE];
                            bool sharedDisk = false;
                            foreach (string path in VirtualDiskPaths)
                            {
                                if (HyperVVM.IsSharedVirtualDisk(vm.Scope,path))
                                {
                                    sharedDisk = true;
                                    notify(EventHistoryLevel.Info,
                                        Resources.MSG_VM_SHARED_DISK_MOVE, new object[] { path, vm.ElementName });
                                }
                            }
                            // A disk with any shared host resource is left out entirely, so it is
                            // not moved by this migration.
                            if (sharedDisk) continue;//Ignore shared disk

                            UInt16 ResourceType = GetValue<UInt16>(sasd, "ResourceType");
                            string ResourceSubType = GetString(sasd, PROPERTY_RESOURCE_SUB_TYPE);
                            if (ResourceType == 31 && ResourceSubType.Equals(RESOURCE_SUBTYPE_VIRTUAL_HARDDISK_V2)
                                    && (!onlySystemDisk || isSystemDisk(vm, sasd)))
                            {
                                ManagementObject local = ChangeFilePath(type,sasd, newLocation);
                                if (local != null)
                                {
                                    // The edited disk is serialized before the using block
                                    // disposes it. An entry that ChangeFilePath returns as null,
                                    // meaning it is unchanged in a storage move, is omitted.
                                    strList.Add(local.GetText(TextFormat.CimDtd20));
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("Get disk information is failure. Machine name:{0}", vm.Name);
                        }
                    }
                }
            }
            return strList.ToArray();
        }

        /// <summary>
        /// Edits the given disk setting in place and returns it. The first host resource keeps its
        /// file name under newLocation, and PoolID is cleared. For example, C:\VMs\disk.vhdx with a
        /// newLocation of D:\Store\ becomes D:\Store\disk.vhdx.
        /// </summary>
        private static ManagementObject ChangeFilePath(MigrationType type,ManagementObject sasd, string newLocation)
        {
            if (sasd[PROPERTY_HOSTRESOURCE] != null)
            {
                string oldPath = ((String[])sasd[PROPERTY_HOSTRESOURCE])[0];

                string fileName = Path.GetFileName(oldPath);
                
                string newPath = Path.Combine(newLocation, fileName);
                Debug.Log(oldPath + "->" + newPath);
                // In a Storage migration a disk already at its target path is skipped by returning
                // null, so the service is not asked to move it onto itself.
                if (oldPath.Equals(newPath,StringComparison.OrdinalIgnoreCase)
                    && type == MigrationType.Storage) return null;
                sasd[PROPERTY_HOSTRESOURCE] = new string[] { newPath };
            }
            //Change the pools id
            sasd[PROPERTY_POOL_ID] = "";
            return sasd;
        }

        /// <summary>
        /// Decides whether a disk setting is the VM's system disk. On generation 2 VMs the first
        /// host resource is compared, ignoring case, with vm.VirtualSystemDiskPath. On other VMs
        /// the InstanceID suffix is compared with a fixed string.
        /// </summary>
        private static bool isSystemDisk(HyperVVM vm, ManagementObject sasd)
        {
            if (vm.IsGeneration2)
            {
                if (sasd[PROPERTY_HOSTRESOURCE] != null)
                {
                    string hostDisk = ((String[])sasd[PROPERTY_HOSTRESOURCE])[0];
                    
                    return string.Equals(hostDisk,vm.VirtualSystemDiskPath,StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    //this virtual machine has no disk.
                    return false;
                }
            }
            else
            {
                string id = GetString(sasd, PROPERTY_INSTANCEID);
                return id.EndsWith("83F8638B-8DCA-4152-9EDA-2CA8B33039B4\\0\\0\\L");
            }
        }

        /// <summary>
        /// Migration service lookup used by both migration calls; a missing service becomes a
        /// ConnectionException naming the source host.
        /// </summary>
        internal static ManagementObject GetVirtualMachineMigrationService(HyperVScope scope)
        {
            ManagementObject virtualMachineMigrationService = GetSelectedInstance(scope.ScopeV2,
                                    CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SERVICE);
            if (virtualMachineMigrationService != null)
            {
                return virtualMachineMigrationService;
            }

            throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
        }
        #endregion

        #region Common

        /// <summary>
        /// Reads the VM's three data root directories. All outputs are set to null first, so they
        /// stay null when no setting data is found.
        /// </summary>
        internal static void GetVirtualMachienDataRoot(Guid name, HyperVScope scope,
            out string ConfigurationDataRoot,
            out string SnapshotDataRoot,
            out string SwapFileDataRoot)
        {
            ConfigurationDataRoot = null;
            SnapshotDataRoot = null;
            SwapFileDataRoot = null;
            using (ManagementObject settings = GetVirtualSystemSettingData(name, scope.ScopeV2))
            {
                if (settings != null)
                {
                    ConfigurationDataRoot = GetString(settings, PROPERTY_CONFIGURATION_DATA_ROOT);
                    SnapshotDataRoot = GetString(settings, PROPERTY_SNAPSHOT_DATA_ROOT);
                    SwapFileDataRoot = GetString(settings, PROPERTY_SWAP_FILE_DATA_ROOT);
                }
            }
        }

        /// <summary>
        /// Finds the VM's setting data by an InstanceID built from the Guid with
        /// MICROSOFT_INSTANCE_ID_FORMAT; the caller disposes the result.
        /// </summary>
        internal static ManagementObject GetVirtualSystemSettingData(Guid name, ManagementScope scope)
        {
            string condition = Condition(
                PROPERTY_INSTANCEID, string.Format(MICROSOFT_INSTANCE_ID_FORMAT, name));
            SelectQuery query = new SelectQuery(CLASS_SETTING_DATA, condition);
            return HyperVWMI.GetInstance(scope, query);
        }

        /// <summary>
        /// Builds a WQL prefix match on InstanceID, adding the extra condition only when one is
        /// given. For example, an InstanceID of X and a condition of A='b' produce "InstanceID like
        /// 'X%' and A='b'". The caller owns the returned collection.
        /// </summary>
        internal static ManagementObjectCollection GetSpecifiedStorageResourcesByCondition(HyperVScope scope, string InstanceID, string condition)
        {
            string con = "";
            if (!string.IsNullOrEmpty(condition))
            {
                con = string.Format("InstanceID like '{0}%' and {1}", InstanceID, condition);
            }
            else
            {
                con = string.Format("InstanceID like '{0}%' ", InstanceID);
            }
            SelectQuery query = new SelectQuery(CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA, con);
            return HyperVWMI.GetInstances(scope.ScopeV2, query);
        }

        /// <summary>
        /// Convenience overload that uses the scope's v2 namespace and host name.
        /// </summary>
        internal static ManagementObject GetManagementService(HyperVScope scope)
        {
            return GetManagementService(scope.ScopeV2, scope.Hostname);
        }

        /// <summary>
        /// The host name is used only in the ConnectionException message when the VM management
        /// service is missing.
        /// </summary>
        internal static ManagementObject GetManagementService(ManagementScope scope, string hostName)
        {
            ManagementObject managementService = GetSelectedInstance(scope,
                        CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE);
            if (managementService != null)
            {
                return managementService;
            }
            throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, hostName));
        }

        /// <summary>
        /// First half of an import. The definition file and snapshot folder are sent to the given
        /// management service, which the caller owns, and PlannedVirtualMachine receives the path
        /// of the resulting planned system. That path is what RealizeVirtualMachine takes next.
        /// </summary>
        internal static uint ImportVirtualMachine(ManagementScope scope, ManagementObject ManagementService, string ConfigFilePath, string SnapshotDir,
                                       out HyperVJob job, out ManagementPath PlannedVirtualMachine)
        {
            using (ManagementBaseObject outParams = InvokeMethod(ManagementService, METHOD_IMPORT_SYSTEM_DEFINITION,
                inParams =>
                {
                    inParams[PARAM_SYSTEM_DEFINITION_FILE] = ConfigFilePath;
                    inParams[PARAM_SNAPSHOT_FOLDER] = SnapshotDir;
                    // The service is asked not to generate a new system identifier for the
                    // imported VM.
                    inParams[PARAM_GENERATE_NEW_SYSTEM_IDENTIFIER] = false;
                }))
            {
                uint ret = GetValue<uint>(outParams, ARGUMENT_RETURN_VALUE);
                string jobpath = GetString(outParams, "Job");
                job = (jobpath != null) ? new HyperVJob(new ManagementPath(jobpath), scope) : null;
                PlannedVirtualMachine = new ManagementPath(GetString(outParams, PARAM_IMPORTED_SYSTEM));
                return ret;
            }
        }

        /// <summary>
        /// Second half of an import: turns the planned system from ImportVirtualMachine into a real
        /// VM. The resulting system path is only traced; callers get back just the return code and
        /// the job.
        /// </summary>
        internal static uint RealizeVirtualMachine(ManagementScope scope, ManagementObject ManagementService, ManagementPath PlannedVirtualMachine,
                                       out HyperVJob job)
        {
            using (ManagementBaseObject outParams = InvokeMethod(ManagementService, METHOD_REALIZE_PLANNED_SYSTEM,
                inParams =>
                {
                    inParams[PARAM_PLANNED_SYSTEM] = PlannedVirtualMachine.Path;
                }))
            {
                uint ret = GetValue<uint>(outParams, ARGUMENT_RETURN_VALUE);
                string jobpath = GetString(outParams, "Job");
                job = (jobpath != null) ? new HyperVJob(new ManagementPath(jobpath), scope) : null;
                string resultPath = GetString(outParams, PARAM_RESULTING_SYSTEM);
                TraceAll.Log("Resulting System: {0}", resultPath);
                return ret;
            }
        }

        /// <summary>
        /// Serializes the edited system setting as CIM DTD 2.0 text and passes it to the overload
        /// below, using the scope's VM management service.
        /// </summary>
        internal static uint ModifySystemSettings(HyperVScope scope, ManagementObject systemSettingData, out HyperVJob job)
        {
            using (ManagementObject managementService = GetManagementService(scope))
            {
                return ModifySystemSettings(scope.ScopeV2, managementService, systemSettingData.GetText(TextFormat.CimDtd20), out job);
            }
        }

        /// <summary>
        /// Sends an already serialized system setting to the caller's management service; the job
        /// is bound to the scope given here.
        /// </summary>
        internal static uint ModifySystemSettings(ManagementScope scope, ManagementObject managementService, string systemSettingData, out HyperVJob job)
        {
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_MODIFY_SYSTEM_SETTINGS,
                inParams =>
                {
                    inParams["SystemSettings"] = systemSettingData;
                }))
            {
                uint ret = GetValue<uint>(outParams, ARGUMENT_RETURN_VALUE);
                string jobpath = GetString(outParams, "Job");
                job = (jobpath != null) ? new HyperVJob(new ManagementPath(jobpath), scope) : null;
                return ret;
            }
        }

        /// <summary>
        /// Deletes the VM at cspath and returns the return code plus the job, which is null when no
        /// Job path comes back.
        /// </summary>
        internal static uint DestroySystem(HyperVScope scope, ManagementPath cspath, out HyperVJob job)
        {
            using (ManagementObject managementService = GetManagementService(scope))
            using (ManagementBaseObject outParams = InvokeMethod(managementService, METHOD_DESTROY_SYSTEM,
                inParams =>
                {
                    inParams["AffectedSystem"] = cspath.Path;
                }))
            {
                uint ret = GetValue<uint>(outParams, ARGUMENT_RETURN_VALUE);
                string jobpath = GetString(outParams, "Job");
                job = (jobpath != null) ? new HyperVJob(new ManagementPath(jobpath), scope.ScopeV2) : null;
                return ret;
            }
        }

        /// <summary>
        /// Builds a prefix match on guest network adapter configurations for one VM, optionally
        /// narrowed by a further condition.
        /// </summary>
        internal static ManagementObjectCollection GetSpecifiedGuestNetworkAdapterByCondition(HyperVScope scope, Guid instanceid, string condition)
        {
            string con = "";
            if (!string.IsNullOrEmpty(condition))
            {
                // The C# literal contains four backslashes, which put two backslash characters
                // into the WQL text; the query then sees one literal backslash between
                // GuestNetwork and the Guid.
                con = string.Format("InstanceId like 'Microsoft:GuestNetwork\\\\{0}%' and {1}", instanceid, condition);
            }
            else
            {
                con = string.Format("InstanceId like 'Microsoft:GuestNetwork\\\\{0}%' ", instanceid);
            }
            //Special ManagementScope where "\\\\" => "\\"
            SelectQuery query = new SelectQuery(CLASS_MSVM_GUEST_NETWORK_ADAPTER_CONFIGURATION, con);
            return HyperVWMI.GetInstances(scope.ScopeV2, query);
        }

        /// <summary>
        /// Maps a NIC identifier to its guest network configuration by inserting GuestNetwork after
        /// every colon. For example, X:Y becomes X:GuestNetwork\Y, and that string is matched
        /// exactly against InstanceID.
        /// </summary>
        internal static ManagementObject GetSpecifiedGuestNetworkAdapter(HyperVScope scope, String nicid)
        {
            string condition = Condition(
                PROPERTY_INSTANCEID, nicid.Replace(":",":GuestNetwork\\"));
            SelectQuery query = new SelectQuery(CLASS_MSVM_GUEST_NETWORK_ADAPTER_CONFIGURATION, condition);
            return HyperVWMI.GetInstance(scope.ScopeV2, query);
        }
        /// <summary>
        /// Looks up a planned computer system by its name in the given scope.
        /// </summary>
        internal static ManagementObject GetPlannedComputerSystem(ManagementScope scope, String name)
        {
            return GetSelectedInstanceByName(scope, CLASS_MSVM_PLANNED_COMPUTER_SYSTEM, name);
        }



        /// <summary>
        /// Reads the host's limit on concurrent live migrations from the migration service setting
        /// data.
        /// </summary>
        internal static uint GetVirtualSystemMigrateMaxParallel(HyperVScope scope)
        {
            using (ManagementObject setting = GetSelectedInstance(scope.ScopeV2, CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SERVICE_SETTING_DATA))
            {
                return GetValue<uint>(setting, PROPERTY_MAXIMUM_ACTIVE_VIRTUAL_SYSTEM_MIGRATION);
            }
        }

        /// <summary>
        /// Reads the host's limit on concurrent storage migrations from the same setting data
        /// instance.
        /// </summary>
        internal static uint GetStorageMigrateMaxParallel(HyperVScope scope)
        {
            using (ManagementObject setting = GetSelectedInstance(scope.ScopeV2, CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SERVICE_SETTING_DATA))
            {
                return GetValue<uint>(setting, PROPERTY_MAXIMUM_ACTIVE_STORAGE_MIGRATION);
            }
        }

        /// <summary>
        /// Returns the setting data associated with a computer system through
        /// Msvm_SettingsDefineState, and throws OperationException naming the relative path when
        /// there is none. AddResourceSettings relies on it to find the configuration to change.
        /// </summary>
        internal static ManagementObject GetSettingDataBase(ManagementScope scope, ManagementPath cspath)
        {
            // The full path text of cspath is placed inside the braces of the associators query.
            RelatedObjectQuery query = new RelatedObjectQuery(
                "Associators of {" + cspath + "} WHERE AssocClass=Msvm_SettingsDefineState");
            ManagementObject obj = GetInstance(scope, query);
            if (obj != null)
            {
                return obj;
            }
            
            throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VMSETTING, cspath.RelativePath));
        }

        /// <summary>
        /// Overload that uses the scope's v2 namespace.
        /// </summary>
        internal static ManagementObject GetSettingDataBase(HyperVScope scope, ManagementPath cspath)
        {
            return GetSettingDataBase(scope.ScopeV2, cspath);
        }

        /// <summary>
        /// Finds a VM by its Name Guid; elementname appears only in the not-found error. The caller
        /// disposes the returned object.
        /// </summary>
        internal static ManagementObject GetComputerSystem(HyperVScope scope, Guid name, string elementname)
        {
            string condition = Condition(
                PROPERTY_NAME, name);
            ManagementObject vmCsmo = GetSelectedInstance(scope.ScopeV2, CLASS_MSVM_COMPUTER_SYSTEM, condition);

            if (vmCsmo != null)
            {
                return vmCsmo;
            }

            throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_VM, elementname));
        }

        /// <summary>
        /// Lists the resources of the given class that belong to the setting data at sdpath through
        /// the virtual system setting data component association.
        /// </summary>
        internal static ManagementObjectCollection GetSpecifiedResourcesByClass(HyperVScope scope, ManagementPath sdpath, String classname)
        {
            RelatedObjectQuery query = new RelatedObjectQuery("Associators of {" + sdpath + "} WHERE AssocClass=Msvm_VirtualSystemSettingDataComponent ResultClass=" + classname);
            return HyperVWMI.GetInstances(scope.ScopeV2, query);
        }

        /// <summary>
        /// Same prefix match as GetSpecifiedStorageResourcesByCondition, but for any class the
        /// caller names.
        /// </summary>
        internal static ManagementObjectCollection GetSpecifiedResourcesByClassNameAndCondition(HyperVScope scope, string InstanceID, string condition, String classname)
        {
            string con = "";
            if (!string.IsNullOrEmpty(condition))
            {
                con = string.Format("InstanceID like '{0}%' and {1}", InstanceID, condition);
            }
            else
            {
                con = string.Format("InstanceID like '{0}%' ", InstanceID);
            }
            SelectQuery query = new SelectQuery(classname, con);
            return HyperVWMI.GetInstances(scope.ScopeV2, query);
        }

        /// <summary>
        /// Returns the terminal service listener's port.
        /// </summary>
        /// <returns></returns>
        internal static int GetTerminalServiceListenPort(HyperVScope scope)
        {
            // This lookup uses scope.Scope instead of ScopeV2. A missing setting instance is
            // reported as a connection error.
            using (ManagementObject s = GetSelectedInstance(scope.Scope, CLASS_MSVM_TERMINAL_SERVICE_SETTING_DATA))
            {
                if (s != null)
                {
                    // The port is stored as an unsigned value and converted to int for callers.
                    return (int)GetValue<uint>(s, PROPERTY_LISTENER_PORT);
                }
            }
            throw new ConnectionException(string.Format(Resources.MSG_CONNECTION_ERROR_HYPERV, scope.Hostname));
        }

        internal static UInt32 InjectNonMaskableInterrupt(HyperVScope scope, Guid name, string elementname, out HyperVJob job)
        {
            // Calls the interrupt method on the VM's own computer system object, with no input
            // parameters, and returns its return code and job; the job is bound to scope.Scope.
            using (ManagementObject csmo = GetComputerSystem(scope, name, elementname))
            using (ManagementBaseObject res = InvokeMethod(csmo, METHOD_INJECT_NON_MASKABLE_INTERRUPT))
            {
                uint ret = GetValue<uint>(res, ARGUMENT_RETURN_VALUE);
                string jobpath = GetString(res, "Job");
                job = (jobpath != null) ? new HyperVJob(new ManagementPath(jobpath), scope.Scope) : null;
                return ret;
            }
        }

        #endregion
    }
}
