/*
 * Runs administrative operations against a Hyper-V host through WMI. These cover VLAN trunk
 * settings on an external switch port, port-group renames, power and OS status, forced shutdown
 * and reboot, performance counters, and disk preparation. Virtualization classes are read through
 * Scope, while Win32 classes and performance counters go through win32scope/Win32Scope.
 * IsLaterWS2012 and IsLaterWS2012R2 pick which WMI classes, properties and service calls are used.
 * Disk work runs in a fixed order: build a diskpart script, start it remotely with
 * Win32_Process.Create, wait for that process's deletion event, then re-query WMI to confirm the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-Vサーバを操作するクラス
    /// </summary>
    internal partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        #region メソッド

        #region VMSwitch
        /// <summary>
        /// 扱うトランクVLAN IDを追加する。
        /// </summary>
        /// <param name="SwitchName">仮想ネットワーク名</param>
        /// <param name="VlanId">登録VLAN ID</param>
        internal void AddTrunkedVlanId(string SwitchName, int VlanId)
        {
            // Accepted IDs run from 0 to 4094 inclusive. An out-of-range ID or a null or empty
            // switch name is only logged, so the caller cannot tell a rejected call from one that
            // succeeded.
            if (VlanId < 0 || VlanId > 4094 || String.IsNullOrEmpty(SwitchName))
            {
                Debug.Log("Wrong Arguments: {0}, {1}",SwitchName, VlanId);
                return;
            }

            // The method walks from the external switch port to its VLAN endpoint, and then to
            // that endpoint's setting data. A null at any step ends the method silently. The port
            // object is disposed as soon as the endpoint has been fetched, because only the
            // endpoint is used afterwards.
            ManagementObject objEndPoint = GetExternalSwitchPort(SwitchName);
            if (objEndPoint == null)
            {
                return;
            }

            ManagementObject objVlanEndpoint = HyperVWMI.GetRelatedInstance(Scope, objEndPoint, CLASS_MSVM_VLAN_ENDPOINT);
            objEndPoint.Dispose();

            if (objVlanEndpoint == null)
            {
                return;
            }

            // The operational mode is read but the desired mode is written. Put is called only
            // when the operational mode is not 5, so a port already in that mode gets no WMI write
            // at this step.
            const ushort trunkEndpointMode = 5; // Trunk
            try
            {
                using (ManagementObject objTrunked = objVlanEndpoint )
                {
                    ushort endpointMode = (ushort)objVlanEndpoint[PROPERTY_OPERATIONAL_ENDPOINT_MODE];
                    if (endpointMode != trunkEndpointMode)
                    {
                        objVlanEndpoint[PROPERTY_DESIRED_ENDPOINT_MODE] = trunkEndpointMode;
                        objVlanEndpoint.Put();
                        Debug.Log("New Trunk Mode for {0}", SwitchName);
                    }
                }
            }
            catch ( Exception ex)
            {
                // Returning here means that when the mode cannot be changed, the trunk VLAN list
                // is never modified.
                Debug.Log("EndPoint Mode Setting Error: {0}", ex.Message);
                return;
            }

            ManagementObject objVlanEndpointSD = HyperVWMI.GetRelatedInstance(Scope, objVlanEndpoint, CLASS_MSVM_VLAN_ENDPOINT_SETTING_DATA);
            if (objVlanEndpointSD == null)
            {
                return;
            }
            try
            {
                using (ManagementObject objTrunked = objVlanEndpointSD)
                {
                    // The trunk list is read as a ushort array and only grown, never reordered.
                    // Existing entries stay in place, and new IDs are appended at the end with
                    // Array.Resize.
                    ushort[] trunkedVlanIdList = (ushort[])objVlanEndpointSD[PROPERTY_TRUNKED_VLAN_LIST];

                    // VLAN 0 is always made present before the requested ID is considered, so a
                    // list with no entry for 0 gains one even when the caller asked only for
                    // another ID.
                    int defaultVlanId = 0;            // init;
                    if (Array.IndexOf(trunkedVlanIdList, (ushort)defaultVlanId) == -1)
                    {
                        Debug.Log("Add VlanId:{0} to TrunkedVLANList.", defaultVlanId);
                        int len = trunkedVlanIdList.Length;
                        Array.Resize(ref trunkedVlanIdList, len + 1);
                        trunkedVlanIdList[len] = (ushort)defaultVlanId;
                    }

                    // Worked example: a list [10, 20] with VlanId 30 becomes [10, 20, 0] after the
                    // step above, then [10, 20, 0, 30]. With VlanId 0 this check finds the entry
                    // just added, so no duplicate appears.
                    if (Array.IndexOf(trunkedVlanIdList, (ushort)VlanId) == -1)
                    {
                        Debug.Log("Add VlanId:{0} to TrunkedVLANList.", VlanId);
                        int len = trunkedVlanIdList.Length;
                        Array.Resize(ref trunkedVlanIdList, len + 1);
                        trunkedVlanIdList[len] = (ushort)VlanId;
                    }

                    // The whole array is written back with a single Put. This happens even when
                    // both IDs were already present and the array is unchanged.
                    objVlanEndpointSD[PROPERTY_TRUNKED_VLAN_LIST] = trunkedVlanIdList;
                    objVlanEndpointSD.Put();
                    Debug.Log("New Trunk ID: {0} for {1}", VlanId, SwitchName);
                }
            }
            catch (Exception ex)
            {
                // Errors while updating the list are logged only. Like every other early exit in
                // this method, they are not reported to the caller.
                Debug.Log("EndPoint Trunk Setting Error: {0}", ex.Message);
            }
        }
        #endregion

        #region PortGroup
        /// <summary>
        /// 仮想ネットワーク名を置換する。 (Hyper-V 2008)
        /// </summary>
        /// <param name="vPortName">仮想ネットワーク名</param>
        /// <param name="newPortElementname">変更後の名前</param>
        internal void ModifyPortGroupName(string vPortName, string newPortElementname)
        {
            try
            {
                // A null result from GetSwitchPortByName is allowed in the using statement. It
                // goes to the else branch, which only logs.
                using (ManagementObject objSwitchPort = GetSwitchPortByName(vPortName))
                {
                    if (objSwitchPort != null)
                    {
                        // The new name is set on the local object and only reaches the host when
                        // Put succeeds.
                        objSwitchPort[PROPERTY_ELEMENT_NAME] = newPortElementname;
                        objSwitchPort.Put();
                    }
                    else
                    {
                        Debug.Log(string.Format("Switch port({0}) not found.",
                                               vPortName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether from the lookup or from Put, is passed to
                // ManagementErrorException. It is then replaced by an OperationException whose
                // message names the requested new name, without the original exception as its
                // inner exception.
                ManagementErrorException(String.Format(Resources.MSG_SET_PORTGROUP_NAME_FAILED, newPortElementname), ex);
                throw new OperationException(String.Format(Resources.MSG_SET_PORTGROUP_NAME_FAILED, newPortElementname));
            }
        }

        /// <summary>
        /// 仮想ネットワーク名を置換する。(Hyper-V 2012)
        /// </summary>
        /// <param name="port">仮想ネットワーク</param>
        /// <param name="newPortElementname">変更後の名前</param>
        /// <param name="job">ジョブオブジェクト</param>
        internal uint ModifyPortGroupNameV2(ManagementObject port, string newPortElementname, out HyperVJob job)
        {
            // The caller's object is changed in place before it is serialized. The name has to be
            // set before GetText, because the CimDtd20 text is the only thing
            // ModifyResourceSettings receives.
            port[PROPERTY_ELEMENT_NAME] = newPortElementname;
            return HyperVWMIV2.ModifyResourceSettings(this, new string[] { port.GetText(TextFormat.CimDtd20) }, out job);
        }

        /// <summary>
        /// VLAN ID を変更する
        /// </summary>
        internal uint ModifyRegPortGroup(string vsGuid, string portGroupName, string newPortGroupName, int vlanID, int newVlanID)
        {
            uint rc = 0;
            // Port-group VLAN assignments are kept as named DWORD values under the vsGuid key. The
            // value name comes from GetPortGroupFriendlyName, so lookup, delete and write all use
            // that formatted name, not the raw port-group name.
            List<string> reg = HyperVWMI.EnumerateValues(this, vsGuid);
            string lastReportedValueName = GetPortGroupFriendlyName(portGroupName);
            // When no value exists for the current name, nothing is changed and rc is returned
            // still at its initial 0.
            if (reg.Contains(lastReportedValueName))
            {
                if (!vlanID.Equals(newVlanID))
                {
                    // A VLAN change rewrites the value under the current name. A non-OK result
                    // gets exactly one retry after one second.
                    rc = HyperVWMI.SetDWORDValue(this, vsGuid, lastReportedValueName, Convert.ToUInt32(newVlanID));
                    if (rc != (uint)ReturnCode.ReturnCode_OK)
                    {
                        System.Threading.Thread.Sleep(1000); //1s
                        rc = HyperVWMI.SetDWORDValue(this, vsGuid, lastReportedValueName, Convert.ToUInt32(newVlanID));
                    }
                }
                // A rename deletes the old value and writes the new name with newVlanID, each with
                // one retry after a second. The new value is written only when the delete ends OK.
                // Example: renaming A to B with VLAN 10 kept deletes A, then writes B = 10.
                if (!portGroupName.Equals(newPortGroupName))
                {
                    rc = HyperVWMI.DeleteValue(this, vsGuid, lastReportedValueName);
                    if (rc != (uint)ReturnCode.ReturnCode_OK)
                    {
                        System.Threading.Thread.Sleep(1000); //1s
                        rc = HyperVWMI.DeleteValue(this, vsGuid, lastReportedValueName);
                    }
                    if (rc == (uint)ReturnCode.ReturnCode_OK)
                    {
                        //Add New vlanid
                        string newlastReportedValueName = GetPortGroupFriendlyName(newPortGroupName);
                        rc = HyperVWMI.SetDWORDValue(this, vsGuid, newlastReportedValueName, Convert.ToUInt32(newVlanID));
                        if (rc != (uint)ReturnCode.ReturnCode_OK)
                        {
                            System.Threading.Thread.Sleep(1000); //1s
                            rc = HyperVWMI.SetDWORDValue(this, vsGuid, newlastReportedValueName, Convert.ToUInt32(newVlanID));
                        }
                    }
                }
            }
            // rc holds the code of the last call made. When both the VLAN and the name change, the
            // result of the rename steps replaces the result of the VLAN write.
            return rc;
        }
        #endregion

        #region Monitor

        /// <summary>
        /// Hyper-Vサーバの状態をPowerStatus(J2p)に変換する
        /// </summary>
        internal PowerStatus ToPowerStatus(string win32osstatus)
        {
            // Every listed Win32 status string, including Error and Unknown, counts as Running,
            // because the host answered the query. Any other string, including null (which C#
            // sends to default), maps to Stopped.
            switch (win32osstatus)
            {
                case "OK":
                case "Degraded":
                case "Pred Fail":
                case "Error":
                case "Service":
                case "Unknown":
                case "Starting":
                case "Stopping":
                    return PowerStatus.Running;
                default:
                    return PowerStatus.Stopped;
            }
        }

        /// <summary>
        /// 電源状態を取得する。
        /// </summary>
        internal PowerStatus GetPowerStatus()
        {
            try
            {
                using (ManagementObject objectOS = HyperVWMI.GetOperatingSystem(this))
                {
                    // The OS object's Status property is the only input. GetString and
                    // ToPowerStatus do the conversion.
                    String Status = GetString(objectOS, PROPERTY_STATUS);

                    //実行中は 稼働中に、それ以外は停止
                    return ToPowerStatus(Status);
                }
            }
            catch (ThreadAbortException)
            {
                // Thread aborts are rethrown, so they are never turned into an Unknown status.
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                // An access denial still comes from a host that responded, so after Clear() it is
                // reported as Running rather than Unknown.
                Debug.Log("Unauthorized Access to host.");
                Clear();
                return PowerStatus.Running;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Debug.Log("Failed to connect. ({0})", ex.Message);
            }
            catch (ManagementException ex)
            {
                // ShuttingDown only changes how much of the exception is logged. Both branches
                // fall through to Clear() and Unknown.
                if (ex.ErrorCode == ManagementStatus.ShuttingDown)
                {
                    Debug.Log("Failed to connect. ({0})", ex.Message);
                }
                else
                {
                    Debug.Log("Failed to connect." + ex);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to connect." + ex);
            }
            // COM errors, management errors and any other exception all reach this point: Clear()
            // is called and Unknown is returned.
            Clear();
            return PowerStatus.Unknown;
        }

        internal OperatingSystemStatus ToOSStatus(string win32osstatus)
        {
            // Any status other than OK is logged before mapping, so degraded or transitional
            // states leave a trace.
            if (win32osstatus != "OK")
            {
                Debug.Log(win32osstatus);
            }

            // The same status strings are split into three groups. OK, Degraded and Pred Fail mean
            // Available. Error, Service and Unknown mean Unavailable. Starting, Stopping and any
            // unlisted value mean Transition.
            switch (win32osstatus)
            {
                case "OK":
                case "Degraded":
                case "Pred Fail":
                    return OperatingSystemStatus.Available;
                case "Error":
                case "Service":
                case "Unknown":
                    return OperatingSystemStatus.Unavailable;
                case "Starting":
                case "Stopping":
                    return OperatingSystemStatus.Transition;
                default:
                    return OperatingSystemStatus.Transition;
            }
        }

        /// <summary>
        /// OS状態を取得する。
        /// </summary>
        internal OperatingSystemStatus GetOperatingSystemStatus()
        {
            try
            {
                // This follows GetPowerStatus but has a single general catch. A connection failure
                // therefore ends as Transition, not as an Unknown power state.
                using (ManagementObject objectOS = HyperVWMI.GetOperatingSystem(this))
                {
                    String Status = GetString(objectOS, PROPERTY_STATUS);
                    //実行中は 稼働中に、それ以外は停止
                    return ToOSStatus(Status);
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                // As with power status, a host that refuses access is treated as answering, so
                // after Clear() it is reported as Available.
                Debug.Log("Unauthorized Access to host.");
                Clear();
                return OperatingSystemStatus.Available;
            }
            catch (Exception ex)
            {
                if (ex is System.Runtime.InteropServices.COMException)
                {
                    Debug.Log("Failed to connect." + ex.Message);
                }
                else
                {
                    Debug.Log("Failed to connect." + ex);
                }
                // COM exceptions log only their message, and other exceptions log in full. Both
                // call Clear() and return Transition.
                Clear();
                return OperatingSystemStatus.Transition;
            }
        }

        /// <summary>
        /// 詳細な電源状態を取得する。
        /// </summary>
        /// <param name="oldBootTime">OS起動時刻</param>
        internal PowerStatus AnalyzedPowerStatus(DateTime oldBootTime)
        {
            try
            {
                using (ManagementObject objectOS = HyperVWMI.GetOperatingSystem(this))
                {
                    String Status = GetString(objectOS, PROPERTY_STATUS);

                    // The status string is mapped as in GetPowerStatus. Only a Running result goes
                    // on to the boot-time check.
                    PowerStatus ret = ToPowerStatus(Status);

                    if (PowerStatus.Running == ret)
                    {
                        DateTime bootDate = GetDatetime(objectOS, PROPERTY_LAST_BOOT_UP_TIME);
                        // If the host's last boot time is later than the oldBootTime the caller
                        // passed, the host restarted after that time, and Running is downgraded to
                        // Unknown. For example, a recorded boot time of 09:00 against a reported
                        // boot time of 09:30 gives CompareTo < 0, so the result is Unknown.
                        if (oldBootTime.CompareTo(bootDate) < 0)
                        {  //再起動済
                            ret = PowerStatus.Unknown;
                        }
                    }

                    return ret;
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                Debug.Log("Unauthorized Access to host.");
                Clear();
                // The exception handling matches GetPowerStatus: an access denial gives Running
                // after Clear(), and every other failure falls through to Clear() and Unknown.
                return PowerStatus.Running;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                Debug.Log("Failed to connect. ({0})", ex.Message);
            }
            catch (ManagementException ex)
            {
                if (ex.ErrorCode == ManagementStatus.ShuttingDown)
                {
                    Debug.Log("Failed to connect. ({0})", ex.Message);
                }
                else
                {
                    Debug.Log("Failed to connect." + ex);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to connect." + ex);
            }
            Clear();
            return PowerStatus.Unknown;
        }

        /// <summary>
        /// Hyper-Vサーバの状態をProviderの状態コードに変換する。
        /// </summary>
        internal bool GetServiceStatus()
        {
            try
            {
                // True means only that the virtual system management service object was found. A
                // null object or any exception gives false, and the exception is logged.
                using (ManagementObject objSD = HyperVWMI.getVSManagementService(this))
                {
                    if (objSD == null)
                    {
                        // 初回はここに来る
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.Log("Error: {0}", ex);
                return false;
            }
        }
        #endregion

        #region VirtualSystemManagementService

        /// <summary>
        /// Hyper-Vサーバをシャットダウンする。
        /// </summary>
        /// <exception cref="NotSupportedException">非対応</exception>
        /// <exception cref="NotConnectedException">未接続</exception>
        /// <exception cref="OperationException">処理実行不可</exception>
        /// <exception cref="AccessViolationException">権限不足</exception>
        internal uint Shutdown()
        {
            //WMIで、OSをシャットダウンする
            try
            {
                // The forced shutdown flag goes to Win32Shutdown together with the generic reason
                // code, and its return value is passed back unchanged for the caller to read.
                using (ManagementObject objOS = HyperVWMI.GetOperatingSystem(this))
                {
                    int ShutdownFlags = 5; // 強制シャットダウン
                    uint retval = HyperVWMI.Win32Shutdown(objOS, ShutdownFlags,
                                      HyperVWMI.SHUTDOWN_REASON_MAJOR_OTHER);
                    return retval;
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unlike Reboot, Shutdown logs the failure and rethrows the original exception
                // instead of wrapping it in an OperationException.
                Debug.Log("Failed to shutdown: {0}", ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Hyper-Vサーバをリブートする。
        /// </summary>
        /// <exception cref="NotSupportedException">非対応</exception>
        /// <exception cref="NotConnectedException">未接続</exception>
        /// <exception cref="OperationException">処理実行不可</exception>
        /// <exception cref="AccessViolationException">権限不足</exception>
        internal uint Reboot()
        {
            //WMIで、OSを リブートする
            try
            {
                using (ManagementObject objOS = HyperVWMI.GetOperatingSystem(this))
                {
                    // The steps match Shutdown, but with the forced reboot flag.
                    int ShutdownFlags = 6; // 強制リブート
                    uint retval = HyperVWMI.Win32Shutdown(objOS, ShutdownFlags,
                                      HyperVWMI.SHUTDOWN_REASON_MAJOR_OTHER);
                    return retval;
                }
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to reboot." + ex);
                // The failure is first passed to ManagementErrorException with a connection-error
                // message. The caller then receives an OperationException with a reboot-failure
                // message that names the host.
                ManagementErrorException(String.Format(Resources.MSG_CONNECTION_ERROR_SERVER, Hostname), ex);
                throw new OperationException(String.Format(Resources.MSG_CANNOT_REBOOT_VMSERVER, Hostname));
            }
        }
        #endregion

        #region Summary
        /// <summary>
        /// サマリ情報をすべて取得する
        /// </summary>
        internal Dictionary<Guid, ManagementBaseObject> GetAllVMSummaries(uint[] RequestedInformation)
        {
            // This delegates to the shared HyperVWMI.Instance, passing this scope object and the
            // requested information codes through unchanged.
            return HyperVWMI.Instance.GetAllVMSummaries(this, RequestedInformation);
        }
        #endregion

        /// <summary>
        /// VMのパフォーマンスデータを取得する
        /// </summary>
        /// <returns>VMVirtualMachineName & VMDiskTransfers</returns>
        internal Dictionary<string, ulong> GetVMDiskPerformance()
        {
            Dictionary<string, ulong> diskTransfers = new Dictionary<string, ulong>();

            // Hosts at WS2012 R2 or later use a different storage counter class. Only the name,
            // read-rate and write-rate properties are requested, to keep the query small.
            SelectQuery query = new SelectQuery(
                        IsLaterWS2012R2 ? CLASS_WIN32_PERF_HVSTORAGE_WS2012R2 : CLASS_WIN32_PERF_HVSTORAGE, null,
                        new string[]{
                            PROPERTY_NAME,
                            PROPERTY_READBYTES_PER_SECOND,
                            PROPERTY_WRITEBYTES_PER_SECOND
                        });

            using (ManagementObjectCollection results = HyperVWMI.GetInstances(win32scope, query))
            {
                foreach (ManagementObject result in results)
                {
                    // Each counter instance is disposed as soon as it has been read. Exceptions
                    // from the query or the casts are not caught and reach the caller.
                    using (result)
                    {
                        //VM Name
                        String vmName = result[PROPERTY_NAME] as String;
                        // Instances without a name are skipped. When two instances share a name,
                        // the later one overwrites the earlier, because the dictionary indexer
                        // replaces existing entries.
                        if (!String.IsNullOrEmpty(vmName))
                        {
                            ulong readrate = (ulong)result[PROPERTY_READBYTES_PER_SECOND];
                            ulong writerate = (ulong)result[PROPERTY_WRITEBYTES_PER_SECOND];
                            // The disk figure is the sum of read and write byte rates. For
                            // example, 1000 read plus 500 written gives 1500 for that VM.
                            diskTransfers[vmName] = (readrate + writerate);
                        }
                    }
                }
            }

            return diskTransfers;
        }

        /// <summary>
        /// VMのパフォーマンスデータを取得する
        /// </summary>
        /// <returns>VMVirtualMachineName & VMNetworkTransfers</returns>
        internal Dictionary<string, ulong> GetVMNetworkPerformance()
        {
            Dictionary<string, ulong> networkTransfers = new Dictionary<string, ulong>();

            SelectQuery query = new SelectQuery(CLASS_WIN32_PERF_HVNETWORK_ADAPTER, null,
                        new string[]{
                            PROPERTY_NAME,
                            PROPERTY_BYTES_PER_SECOND
                        });

            using (ManagementObjectCollection results = HyperVWMI.GetInstances(win32scope, query))
            {
                foreach (ManagementObject result in results)
                {
                    using (result)
                    {
                        //VM Name
                        String vmName = result[PROPERTY_NAME] as String;
                        if (!String.IsNullOrEmpty(vmName))
                        {
                            ulong networkrate = (ulong)result[PROPERTY_BYTES_PER_SECOND];
                            // Only the combined bytes-per-second counter is used for each adapter
                            // instance, keyed by instance name. Later duplicates overwrite earlier
                            // ones.
                            networkTransfers[vmName] = networkrate;
                        }
                    }
                }
            }

            return networkTransfers;
        }

        /// <summary>
        /// Hyper-VサーバのパフォーマンスデータからDisk使用率を取得する
        /// </summary>
        /// <returns>VMHostDiskTransferRate</returns>
        internal ulong GetHostDiskTransferRate()
        {
            ulong diskTransfer = 0;

            // Only the _Total instance of the physical disk counter is queried, so the result
            // covers all disks together.
            String condition = HyperVWMIBase.Condition(PROPERTY_NAME, "_Total");
            SelectQuery query = new SelectQuery(CLASS_WIN32_PERF_PDISK, condition,
                        new string[]{
                            PROPERTY_DISK_BYTES_PER_SECOND
                        });

            try
            {
                using (ManagementObject result = HyperVWMI.GetInstance(win32scope, query))
                {
                    diskTransfer = (ulong)result[PROPERTY_DISK_BYTES_PER_SECOND];
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and 0 is returned, which cannot be told apart
                // from an idle host.
                Logger.Debug.Log("Failed to get host({0}) disk transfer data. Exception:{1}", hostname, ex.Message);
            }

            TraceAll.Log("Host Disk Transfer: {0}", diskTransfer);
            return diskTransfer;
        }

        /// <summary>
        /// Hyper-VサーバのパフォーマンスデータからNetwork帯域使用率を取得する
        /// </summary>
        /// <returns>VMHostNetWorkTransferRate</returns>
        internal ulong GetHostNetWorkTransferRate()
        {
            ulong networkTransfer = 0;

            //物理ネットワークアドレスを取得する
            List<string> currentNICNames = GetFormattedPhysicalNICNames();
            // Without a physical NIC name list there is nothing to match against, so 0 is returned
            // before any counter query.
            if (currentNICNames == null || currentNICNames.Count == 0)
            {
                Debug.Log("Failed to get physical NIC names for host({0}).", hostname);
                return networkTransfer;
            }

            SelectQuery query = new SelectQuery(CLASS_WIN32_PERF_TCPIP_NETWORK, null,
                        new string[]{
                            PROPERTY_NAME,
                            PROPERTY_BYTES_TOTAL_PER_SECOND
                        });

            try
            {
                using (ManagementObjectCollection results = HyperVWMI.GetInstances(win32scope, query))
                {
                    foreach (ManagementObject result in results)
                    {
                        using (result)
                        {
                            string curNICName = (string)result[PROPERTY_NAME];
                            // Only counter instances that match a physical NIC name are added to
                            // the total. Each match removes that name from currentNICNames, so
                            // each physical NIC adds at most one instance.
                            if (ifPhysicalNICName(curNICName, currentNICNames))
                            {
                                ulong singleTransfer = (ulong)result[PROPERTY_BYTES_TOTAL_PER_SECOND];
                                networkTransfer += singleTransfer;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debug.Log("Failed to get host({0}) network transfer data. Exception was:{1}", hostname, ex.Message);
            }
            // Names still left after the loop matched no counter instance. Only the count and the
            // first such name are traced.
            if (currentNICNames.Count > 0)
            {
                TraceAll.Log("Unknown NIC is left({0}): {1}", currentNICNames.Count, currentNICNames[0]);
            }

            TraceAll.Log("Host Network Transfer: {0}", networkTransfer);
            return networkTransfer;
        }


        /// <summary>
        /// NIC名を含むNIC機能名かどうか
        /// </summary>
        /// <param name="nicName">NIC機能名</param>
        /// <param name="physicalNICNames">物理NIC名リスト</param>
        /// <returns>含む場合 true</returns>
        private bool ifPhysicalNICName(string nicName, List<string> physicalNICNames)
        {
            // An exact match is tried first, then a prefix match. In both cases the matched name
            // is removed from the caller's list, so the list is used up over the repeated calls.
            if (physicalNICNames.Contains(nicName))
            {
                physicalNICNames.Remove(nicName);
                return true;
            }
            foreach (string physicalNICName in physicalNICNames)
            {
                // 機能名は NIC名_{nn} (nnは00から)名前が変更されても機能名に
                // 影響はないので、NIC名が先頭に一致していれば、物理NICとする。
                if (nicName.StartsWith(physicalNICName))
                {
                    // Returning right after the Remove means the foreach never continues over the
                    // collection it has just changed. Example: the list [NicA, NicB] and the
                    // instance name NicB_01 match by prefix and leave [NicA].
                    physicalNICNames.Remove(physicalNICName);
                    return true;
                }
            }
            return false;
        }

        #region Hyper-V 2012 Method
        /// <summary>
        /// デフォルトリソースを取得する<para/>
        /// 複数の情報が返却された場合、最初のひとつを返却する。
        /// </summary>
        /// <param name="resource">リソース名</param>
        internal ManagementObject GetDefaultResource(string resource)
        {
            // Resolution is left entirely to HyperVWMI.GetDefaultResource on the virtualization
            // scope.
            return HyperVWMI.GetDefaultResource(Scope, resource);
        }

        /// <summary>
        /// EWMI リソース能力情報取得
        /// </summary>
        /// <param name="subtype">対象リソースID</param>
        /// <param name="range">取得するResourceの任意の値</param>
        /// <returns>取得したリソース能力情報</returns>
        internal ManagementObject GetResourceRangeV2(string subtype, ValueRange range)
        {
            // WS2012 or later hosts query through scopeV2, and older hosts through scopeV1. The
            // subtype and range are passed on unchanged.
            return HyperVWMI.GetResourceCapabilities(IsLaterWS2012 ? scopeV2 : scopeV1, subtype, range);
        }

        /// <summary>
        /// EWMI
        /// 仮想マシンのリソースを書き換える。
        /// </summary>
        /// <param name="cspath">管理系パス</param>
        /// <param name="data">仮想マシンのリソース</param>
        /// <param name="job">処理の進捗確認用インスタンス</param>
        /// <returns>戻り値</returns>
        /// <exception cref="OperationException">リソースが指定されていない場合</exception>
        internal uint ModifyVirtualSystemResources(ManagementPath cspath, ManagementObject data, out HyperVJob job)
        {
            if (data == null)
            {
                // A null resource is rejected before serialization, so neither WMI path is ever
                // given an empty settings array.
                throw new OperationException(String.Format(Resources.MSG_PARAMETER_NULL, "Resource Data"));
            }
            // The resource is serialized to CimDtd20 text as a one-element array. Both service
            // calls below accept this form.
            String[] resourceSettingDataSet = new String[] { data.GetText(TextFormat.CimDtd20) };

            // WS2012 R2 or later hosts go through HyperVWMIV2.ModifyResourceSettings, which
            // ignores cspath. Older hosts pass cspath to ModifyVirtualSystemResources.
            if (IsLaterWS2012R2)
            {
                return HyperVWMIV2.ModifyResourceSettings(this, resourceSettingDataSet, out job);
            }
            else
            {
                return HyperVWMI.ModifyVirtualSystemResources(this, cspath, resourceSettingDataSet, out job);
            }
        }
        #endregion Hyper-V 2012 Method

        #region Disk Manage
        /// <summary>
        /// WIN32 WMI
        /// CSVの共有ディスクボリュームのフォーマットを実行する
        /// </summary>
        /// <param name="DiskNumber">パーティションを作成するディスク番号</param>
        /// <exception cref="OperationException">コマンド実行エラー</exception>
        internal void CreateDiskVolumeForCSV(uint DiskNumber, int Timeout)
        {
            // Passing a null letter leaves out the ASSIGN step. The volume is created and
            // formatted but gets no drive letter.
            CreateDiskVolume(DiskNumber, null, Timeout);
        }


        /// <summary>
        /// WIN32 WMI
        /// スタンドアローンのディスクボリュームのフォーマンを実行する
        /// </summary>
        /// <param name="DiskNumber">パーティションを作成するディスク番号</param>
        /// <param name="Letter">ドライブ文字</param>
        internal void CreateDiskVolume(uint DiskNumber, string Letter, int Timeout)
        {
            //パラメータチェック
            if (IsExistPartition(Win32Scope, DiskNumber))
            {
                // The disk must have no partition yet. The same check, reversed, is used after
                // diskpart runs to confirm that a partition now exists.
                throw new OperationException(string.Format(Resources.MSG_INVALID_DISK_NUMBER, DiskNumber));
            }

            // A letter is optional. When given, it must be one ASCII letter with an optional
            // colon, such as E or e:, and it must not already be used by an existing volume.
            if (!string.IsNullOrEmpty(Letter) && !Regex.IsMatch(Letter, "^[A-Za-z]:?$"))
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_VOLUME_LETTER, Letter));
            }

            if (!string.IsNullOrEmpty(Letter) && IsExistVolume(Win32Scope, Letter))
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_VOLUME_LETTER, Letter));
            }

            List<String> commands = new List<string>();
            // The script order matters: select the disk, bring it online, clear read-only, create
            // one primary partition, quick-format it as NTFS, optionally assign the letter, then
            // exit.
            commands.Add(string.Format("SELECT DISK {0}", DiskNumber));//ディスクの選択
            commands.Add("ONLINE DISK NOERR");
            commands.Add("ATTRIBUTES DISK CLEAR READONLY");//ディスクのリードオンリーの解除
            commands.Add("CREATE PARTITION PRIMARY");//プライマリパーティションの作成
            commands.Add("FORMAT FS=NTFS QUICK");//フォーマット
            if (!string.IsNullOrEmpty(Letter))
            {
                commands.Add(string.Format("ASSIGN LETTER={0}", Letter));
            }
            commands.Add("EXIT");
            try
            {
                // For example, SELECT DISK 2 and EXIT become cmd.exe /c ( echo SELECT DISK 2 &
                // echo EXIT ) | Diskpart.exe, so each echo line reaches diskpart as a script line
                // on standard input.
                string command = string.Format("{0} | Diskpart.exe ",
                                                BulidCommands(commands.ToArray()));

                uint processId = 0;
                // ExecuteCommands only reports that the process was started. Success is judged by
                // waiting for the process to end and then checking for the partition.
                if (ExecuteCommands(Win32Scope, command, out processId))
                {
                    //プロセスの完了を待つ
                    if (processId != 0)
                    {
                        // A process ID of 0 skips the wait, and the partition check then runs
                        // straight away.
                        WaitForProcessCompleteConfirm(processId, Timeout);
                    }

                    //定義情報が作成されているか
                    if (!IsExistPartition(Win32Scope, DiskNumber))
                    {
                        // A missing partition after the script counts as failure even though the
                        // command started normally.
                        Debug.Log("Failed to create the partition in disk(Disk Number:{0}).", DiskNumber);
                        throw new OperationException(Resources.MSG_CREATE_PARTITION_ERROR);
                    }
                }
                else
                {
                    Debug.Log("Failed to execute the command for create disk.");
                    throw new OperationException(Resources.MSG_EXECUTE_COMMAND_LINE_ERROR);
                }
            }
            catch (OperationException e)
            {
                // OperationExceptions raised above pass straight through. Anything else, including
                // a TimeoutException from the wait, is logged and wrapped in an OperationException
                // with the create-datastore message.
                throw e;
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to create disk.");
                ManagementErrorException(Resources.MSG_COMMAND_EXECUTE_ERROR_CREATE_DATASTORE, ex);
                throw new OperationException(Resources.MSG_COMMAND_EXECUTE_ERROR_CREATE_DATASTORE, ex);
            }
        }


        /// <summary>
        /// ディスク実行  (同期実行)
        /// </summary>
        /// <exception cref="OperationException">コマンド実行エラー</exception>
        internal bool ExecuteCommands(ManagementScope win32Scope, string command)
        {
            uint processId = 0;
            // This overload discards the process ID, so the caller learns only whether
            // Win32_Process.Create accepted the command, not when it finished.
            return ExecuteCommands(Win32Scope, command, out processId);
        }


        /// <summary>
        /// ディスク実行
        /// </summary>
        /// <exception cref="OperationException">コマンド実行エラー</exception>
        internal bool ExecuteCommands(ManagementScope win32Scope, string command, out uint processId)
        {
            bool Successful = false;
            processId = 0;
            try
            {
                //Process Create
                ManagementPath mPasth = new ManagementPath(CLASS_WIN32_PROCESS);
                // The command line is started on the remote host by invoking Create on the
                // Win32_Process class. The delegate fills the CommandLine input parameter before
                // the call is made.
                using (ManagementClass cPasth = new ManagementClass(win32Scope, mPasth, null))
                using (ManagementBaseObject createParams = InvokeMethod(cPasth, METHOD_CREATE,
                                    delegate(ManagementBaseObject inParams)
                                    {
                                        inParams[PROPERTY_COMMAND_LINE] = command;
                                    }))
                {
                    //処理結果取得
                    uint CreateJPro_returnValue = GetValue<uint>(createParams, ARGUMENT_RETURN_VALUE);
                    //処理
                    if (CreateJPro_returnValue == (uint)PROCESS_CREATE_FAILED.RETURN_OK)
                    {
                        //成功の場合
                        processId = GetValue<uint>(createParams, PROPERTY_PROCESS_ID);
                        // Success means only that the process was created. The exit status of the
                        // command line is never read here.
                        Successful = true;
                        Debug.Log("ProcessId : {0}", processId);
                    }
                    else
                    {
                        //失敗の場合
                        string errMsg = "";
                        // Known Create return codes are turned into readable text for the log. Any
                        // other non-OK code is logged as an unknown failure.
                        switch (CreateJPro_returnValue)
                        {
                            case (uint)PROCESS_CREATE_FAILED.ACCESS_DENIED:
                                errMsg = "Access Denied";
                                break;
                            case (uint)PROCESS_CREATE_FAILED.INSUFFICIENT_PRIVILEGE:
                                errMsg = "Insufficient Privilege";
                                break;
                            case (uint)PROCESS_CREATE_FAILED.PATH_NOT_FOUND:
                                errMsg = "Path Not Found";
                                break;
                            case (uint)PROCESS_CREATE_FAILED.INVALID_PARAMETER:
                                errMsg = "Invalid Parameter";
                                break;
                            default: //Unknown
                                errMsg = "Unknown failure";
                                break;
                        }

                        //Retuen Error Message
                        Debug.Log("Command line execution failed. Returned error is : {0}.", errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is caught and logged with the full command line, and false is
                // returned. This method never throws.
                Debug.Log("Failed to execute the command. command : {0} ; ErrorMessage: {1}", command, ex.Message);
                Successful = false;
            }
            return Successful;
        }


        private string BulidCommands(string[] commands)
        {
            // A null or empty array is rejected. After null and empty entries are filtered out, a
            // list with nothing left is rejected the same way.
            if (commands == null || commands.Length <= 0)
            {
                throw new ArgumentNullException();
            }

            List<string> buildcommands = new List<string>();

            foreach (String val in commands)
            {
                if (!string.IsNullOrEmpty(val))
                {
                    buildcommands.Add(string.Format("echo {0}", val));
                }
            }

            if (buildcommands.Count <= 0)
            {
                throw new ArgumentNullException();
            }
            else
            {
                // Each remaining entry becomes an echo joined with &, wrapped in cmd.exe /c ( ...
                // ). Example: RESCAN and EXIT give cmd.exe /c ( echo RESCAN & echo EXIT ).
                return string.Format("cmd.exe /c ( {0} )", string.Join(" & ", buildcommands.ToArray()));
            }
        }
        #endregion


        #region Disk Check
        /// <summary>
        /// GET VOLUME
        /// </summary>
        internal bool IsExistVolume(ManagementScope win32Scope, string DriveLetter)
        {
            // A bare letter gets a colon appended, so E and E: both query DriveLetter = 'E:'. A
            // colon already at index 0 also gets one appended, because IndexOf returns 0 there.
            if (DriveLetter.IndexOf(":") <= 0) DriveLetter += ":";
            string condition = HyperVWMIBase.Condition(PROPERTY_DRIVE_LETTER, DriveLetter);

            using (ManagementObject result = HyperVWMI.GetSelectedInstance(win32Scope, CLASS_WIN32_VOLUME, condition))
            {
                // A volume counts as existing only when a matching instance is returned and its
                // DeviceID is not empty.
                if (result != null && !string.IsNullOrEmpty(result[PROPERTY_DEVICEID] as string))
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// GET PARTITION
        /// </summary>
        internal bool IsExistPartition(ManagementScope win32Scope, uint diskIndex)
        {
            // Any partition instance on that disk index with a non-empty DeviceID counts. How many
            // partitions the disk has does not matter.
            string condition = HyperVWMIBase.Condition(PROPERTY_DISK_INDEX, diskIndex);

            using (ManagementObject result = HyperVWMI.GetSelectedInstance(win32Scope, CLASS_WIN32_DISK_PARTITION, condition))
            {
                if (result != null && !string.IsNullOrEmpty(result[PROPERTY_DEVICEID] as string))
                {
                    return true;
                }
                return false;
            }
        }
        #endregion


        #region Waiting For Finish
        /// <summary>
        /// プロセスの完了を待つ
        /// </summary>
        /// <param name="processId">プロセスID</param>
        /// <param name="Timeout">タイムアウト(秒)</param>
        /// <exception cref="OperationException"></exception>
        internal void WaitForProcessCompleteConfirm(uint processId, int Timeout)
        {
            // The filter matches deletion of a Win32_Process instance with this process ID and the
            // command name PARAM_CMD_NAME, so only the end of the launched command line satisfies
            // the wait.
            string filter = string.Format("{0} ISA \"{1}\" ", PROPERTY_TARGETINSTANCE, CLASS_WIN32_PROCESS);
            filter += " AND " + HyperVWMIBase.Condition(PROPERTY_TARGETINSTANCE + "." + PROPERTY_PROCESS_ID,
                                    processId);
            filter += " AND " + HyperVWMIBase.Condition(PROPERTY_TARGETINSTANCE + "." + PROPERTY_NAME,
                PARAM_CMD_NAME);

            // WMI is polled for deletion events every 500 ms, so the reported completion can lag
            // the real process exit by up to half a second.
            WqlEventQuery query = new WqlEventQuery(CLASS_INSTANCE_DELETION_EVENT, TimeSpan.FromMilliseconds(500), filter);

            using (ManagementEventWatcher watcher = new ManagementEventWatcher(Win32Scope, query))
            {
                // Timeout Setting
                watcher.Options.Timeout = TimeSpan.FromSeconds(Timeout);

                // Timeout is in seconds. WaitForNextEvent blocks until the matching deletion
                // arrives or the timeout passes.
                try
                {
                    using (watcher.WaitForNextEvent( ))
                    {
                        // The received event is disposed by the using block, and the watcher is
                        // stopped before returning.
                        watcher.Stop();
                        return;
                    }
                }
                catch (ManagementException e)
                {
                    watcher.Stop();
                    // A WMI timeout becomes a TimeoutException. Any other management error becomes
                    // an OperationException. Both keep the original as their inner exception.
                    if (e.ErrorCode == ManagementStatus.Timedout)
                    {
                        Debug.Log("Could not confirm Process for {0}s", Timeout);
                        throw new TimeoutException(e.Message, e);
                    }
                    else
                    {
                        throw new OperationException(e.Message, e);
                    }
                }
            }
        }
        #endregion


        #region Datastore
        /// <summary>
        /// WIN32 WMI
        /// Datastore削除
        /// </summary>
        /// <param name="DiskNumber">パーティションを削除するディスク番号</param>
        /// <exception cref="OperationException">コマンド実行エラー</exception>
        internal void DeleteDiskVolume(uint DiskNumber, int Timeout)
        {
            // The delete script only selects the disk and takes it offline. The partition is left
            // as it is.
            List<String> commands = new List<string>();
            commands.Add(string.Format("SELECT DISK {0}", DiskNumber));//ディスクの選択
            commands.Add("OFFLINE DISK NOERR");//ディスクをオフラインにする
            commands.Add("EXIT");

            try
            {
                string command = string.Format("{0} | Diskpart.exe",
                                                BulidCommands(commands.ToArray()));

                uint processId = 0;
                // As with creation, the process is started and then waited for. No WMI check
                // confirms that the disk really went offline.
                if (ExecuteCommands(Win32Scope, command, out processId))
                {
                    //プロセスの完了を待つ
                    if (processId != 0)
                    {
                        WaitForProcessCompleteConfirm(processId, Timeout);
                    }
                }
                else
                {
                    Debug.Log("Failed to execute the command for delete disk.");
                    throw new OperationException();
                }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped in an OperationException with the delete-datastore
                // message. This includes the bare OperationException thrown above and any timeout
                // from the wait.
                Debug.Log("Failed to delete disk.");
                ManagementErrorException(Resources.MSG_COMMAND_EXECUTE_ERROR_DELETE_DATASTORE, ex);
                throw new OperationException(Resources.MSG_COMMAND_EXECUTE_ERROR_DELETE_DATASTORE, ex);
            }
        }


        /// <summary>
        /// WIN32 WMI
        /// Datastoreイベント発生
        /// </summary>
        /// <exception cref="NotSupportedException">非対応</exception>
        /// <exception cref="NotConnectedException">未接続</exception>
        /// <exception cref="OperationException">処理実行不可</exception>
        /// <exception cref="AccessViolationException">権限不足</exception>
        internal void ScanDatastore(int Timeout)
        {
            // Command exec
            string[] commands = { "RESCAN", "EXIT" };

            // Only RESCAN is sent to diskpart, so the host rediscovers disks. The launch, wait and
            // wrapping of failures match DeleteDiskVolume.
            try
            {
                string command = string.Format("{0} | Diskpart.exe ",
                                                BulidCommands(commands));

                uint processId = 0;
                if (ExecuteCommands(Win32Scope, command, out processId))
                {
                    //プロセスの完了を待つ
                    if (processId != 0)
                    {
                        WaitForProcessCompleteConfirm(processId, Timeout);
                    }
                }
                else
                {
                    Debug.Log("Failed to execute the command for scan disk.");
                    throw new OperationException();
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Failed to scan disks.");
                ManagementErrorException(Resources.MSG_COMMAND_EXECUTE_ERROR_SCAN_DATASTORE, ex);
                throw new OperationException(Resources.MSG_COMMAND_EXECUTE_ERROR_SCAN_DATASTORE, ex);
            }
        }
        #endregion


        /// <summary>
        /// 仮想マシンの仮想ハードディスクのファイルパスを取得する
        /// </summary>
        /// <returns>ファイルパス</returns>
        internal string GetVirtualSystemFilePath(ManagementPath vsPath)
        {
            // WS2012 R2 or later hosts read storage allocation data and its host resource
            // property. Older hosts read resource allocation data and its connection property. The
            // resource type code is chosen to match each class.
            string resourceAuthClassName = IsLaterWS2012R2 ? CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA : CLASS_RESOURCE_ALLOCATION_SETTING_DATA;
            // 仮想ハードディスク
            ushort resourceType = IsLaterWS2012R2 ? (ushort)31 : (ushort)21;
            string propName = IsLaterWS2012R2 ? PROPERTY_HOSTRESOURCE : PROPERTY_CONNECTION;

            //関連するリソース情報を取得
            using (ManagementObjectCollection objSetList = HyperVWMI.GetSpecifiedResourcesByClass(this, vsPath, resourceAuthClassName))
            {
                // The first resource of the matching type that has a non-null address array wins,
                // and only its first address is returned. When nothing matches, the result is
                // null.
                foreach (ManagementObject obj in objSetList)
                {
                    if (GetValue<ushort>(obj, "ResourceType") == resourceType)
                    {
                        string[] addresses = (string[])obj[propName];
                        if (addresses != null)
                        {
                            return addresses[0];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// HVServerのファイルシステムにディレクトリを作成する
        /// </summary>
        /// <param name="fullpath">ディレクトリのフルパス</param>
        /// <returns>true = 成功/false = 失敗</returns>
        internal bool CreateDirectory(string fullpath)
        {
            uint processId = 0;

            // A path containing a double quote is refused, because the path is placed inside
            // quotes in the MD command.
            if (!string.IsNullOrEmpty(fullpath) && fullpath.IndexOf('"') >= 0)
            {
                Debug.Log("Invalid directory path.");
                return false;
            }

            // The return value only reflects whether cmd.exe was started. Nothing waits for MD to
            // finish or checks that the directory now exists.
            return ExecuteCommands(Win32Scope, "cmd.exe /c MD \"" + fullpath + "\"", out processId);
        }

        #endregion
    }
}
