/*
 * Helpers for a Xen VM provider. XenAPI failures carry a description list: its first entry is an
 * error code, which GetErrorCode maps to ErrorCode and CreateErrorMessage to a resource-based
 * message; the wrapper also uses that message when logging. IsAlive opens a throwaway session and
 * logs it out again to decide whether a host answers. RecoverSlaves asks the pool master to
 * recover its slaves and records the outcome on each known machine.
 * CreateVMCustomizeMachineProfile rewrites a requested profile against a live VM's NICs and disks.
 * XenApiWrapper resolves references, records and reference lists for a fixed set of XenAPI types,
 * optionally under a caller's lock, and turns API failures into a log entry and a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Resources;

using XenAPI;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>Helper class for XenApi.</summary>
    internal class XenApiUtilities
    {
        #region static

        /// <summary>
        /// Only the first description entry decides the code; any further entries are message
        /// arguments and are ignored here.
        /// </summary>
        public static ErrorCode GetErrorCode(XenAPI.Failure f)
        {
            return XenApiUtilities.GetErrorCode(f.ErrorDescription);
        }

        public static ErrorCode GetErrorCode(string[] descriptions)
        {
            return XenApiUtilities.GetErrorCode(new List<string>(descriptions));
        }

        public static ErrorCode GetErrorCode(List<string> descriptions)
        {
            if (descriptions == null || descriptions.Count == 0)
            {
                return ErrorCode.Unknown;
            }
            try
            {
                // Enum.Parse is case-sensitive here, so the entry must match an ErrorCode member
                // name exactly. A numeric string also parses and yields that integer value even if
                // no member defines it. Any other text raises ArgumentException and is mapped to
                // Unknown.
                return (ErrorCode)Enum.Parse(typeof(ErrorCode), descriptions[0]);
            }
            catch (ArgumentException)
            {
                // Unknown
                return ErrorCode.Unknown;
            }
        }


        /// <summary>
        /// get error message from Xen XenAPI.
        /// </summary>
        /// <param name="f">XenAPI.Failure object</param>
        /// <returns>error message</returns>
        public static string CreateErrorMessage(XenAPI.Failure f)
        {
            // Builds the same text that XenApiWrapper writes to the error log when a call fails.
            return XenApiUtilities.CreateErrorMessage(f.ErrorDescription);
        }

        public static string CreateErrorMessage(string[] descriptions)
        {
            return XenApiUtilities.CreateErrorMessage(new List<string>(descriptions));
        }

        public static string CreateErrorMessage(List<string> descriptions)
        {
            // The resource set is found by this base name in the assembly, in the current UI
            // culture; the first description entry is used directly as the resource key.
            ResourceManager manager = new ResourceManager("ZenvoNor.Provider.VM.Xen.Resources",
                                                          typeof(XenApiUtilities).Assembly);
            if (descriptions == null || descriptions.Count == 0)
            {
                // With nothing to report, the UNKNOWN_ERROR template is filled with the literal
                // UNKNOWN.
                return string.Format(manager.GetString("UNKNOWN_ERROR"), "UNKNOWN");
            }

            List<string> args;
            string message;

            try
            {
                // Entry 0 picks the template and the remaining entries fill its placeholders in
                // order. For example, a list [KEY, a, b] formats the KEY resource with {0}=a and
                // {1}=b. A single-entry list gives an empty argument array.
                args = descriptions.GetRange(1, descriptions.Count - 1);
                message = manager.GetString(descriptions[0]);
                return string.Format(message, args.ToArray());
            }
            catch
            {
                // Reached when the key has no resource (GetString returns null, which Format
                // rejects) or the template has more placeholders than arguments; the raw code is
                // then shown through UNKNOWN_ERROR.
                string s = manager.GetString("UNKNOWN_ERROR");
                return string.Format(s, descriptions[0]);
            }
        }

        /// <summary>
        /// Check manager alive.
        /// </summary>
        /// <param name="manager">manager object.</param>
        /// <param name="cancelLock">cancelating lock object.</param>
        /// <returns>true; alive.</returns>
        public static bool IsAlive(Manager manager, Object cancelLock)
        {
            // A null manager throws rather than being reported as down.
            if (manager == null)
            {
                throw new ArgumentException(Resources.XEN_HOST_PARAMATER_INVALID);
            }

            // A Xen_VMServer manager is probed directly as a master with its own stored
            // credentials; every other type goes through its installed machine below.
            if (manager.Type == ManagerType.Xen_VMServer)
            {
                Encoding.Decode(manager.Password);
                return IsAliveMaster(manager, cancelLock);
            }

            // The machine the manager is installed on supplies both fallback credentials and the
            // master or slave role that picks the probe.
            Machine machine = DaoUtility.FindById<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>(manager.InstalledMachineId);
            if (machine == null)
            {
                throw new ArgumentException(Resources.XEN_HOST_PARAMATER_INVALID);
            }
            // Credentials are saved because GetAvailableVMServerManagerInfo may replace empty ones
            // with the top manager's. Restoring them before UpdateManager keeps the borrowed
            // values out of what is passed there.
            string originalUserId = manager.UserId;
            string originalPassword = manager.Password;
            GetAvailableVMServerManagerInfo(manager, machine);

            // Masters get a full API session, slaves only an unmanaged local session.
            bool alive = DaoUtility.IsMaster(machine) ? IsAliveMaster(manager, cancelLock) : IsAliveSlave(manager, cancelLock);

            manager.UserId = originalUserId;
            manager.Password = originalPassword;
            CmdbUtility.UpdateManager(manager, false);

            return alive;
        }

        public static bool IsAliveSlave(Manager manager, Object cancelLock)
        {
            // Reaching the end without an exception means the session opened, so the host
            // answered; the finally block logs it out again.
            XenLocalSession localSession = null;
            try
            {
                localSession = SessionManager.Instance.CreateUnManagedLocalSession(manager, cancelLock);
            }
            catch (ZenvoNor.Provider.CertificationException)
            {
                // A certificate problem still means the host responded, so it counts as alive.
                return true;
            }
            catch (ZenvoNor.Provider.ConnectionException e)
            {
                // Only a connection failure whose inner exception is exactly WebException means
                // the host is down. The check is a GetType comparison, so subclasses do not match.
                // A missing or other inner exception propagates.
                if (e.InnerException == null)
                {
                    throw;
                }

                if (e.InnerException.GetType() == typeof(System.Net.WebException))
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
            catch (ZenvoNor.Provider.OperationException)
            {
                // An OperationException while opening the session is likewise treated as a live
                // host.
                return true;
            }
            finally
            {
                if (localSession != null)
                {
                    try
                    {
                        // Logout errors are swallowed so they cannot change a result that is
                        // already decided.
                        localSession.local_logout();
                    }
                    catch
                    {
                    }
                }
            }
            return true;
        }

        public static bool IsAliveMaster(Manager manager, Object cancelLock)
        {
            XenSession session = null;
            try
            {
                // Any session that opens means alive; it is kept only so the finally block can log
                // it out.
                session = SessionManager.Instance.CreateUnManagedSession(manager, cancelLock);
                return true;
            }
            catch (ZenvoNor.Provider.CertificationException)
            {
                return true;
            }
            catch (ZenvoNor.Provider.ConnectionException e)
            {
                if (e.InnerException == null)
                {
                    throw;
                }

                // A XenAPI.Failure inside the connection error is a reply from the server, so the
                // host counts as reachable; only a WebException counts as no reply.
                if (e.InnerException.GetType() == typeof(XenAPI.Failure))
                {
                    return true;
                }
                else if (e.InnerException.GetType() == typeof(System.Net.WebException))
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                if (session != null)
                {
                    try
                    {
                        // As in the slave check, logout failures are ignored.
                        session.logout(cancelLock);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// recover pool of xen.
        /// </summary>
        /// <param name="manager">manager model object</param>
        /// <param name="session">the very session of api master</param>
        /// <param name="cancelLock">cencel lock</param>
        /// <param name="lockRecover">lock</param>
        internal static void RecoverSlaves(Manager manager, XenAPI.Session session, Object cancelLock, Object lockRecover)
        {
            // The locks are taken as lockRecover first and then cancelLock; any other code that
            // takes both must keep this order to avoid deadlock.
            lock (lockRecover)
            {
                lock (cancelLock)
                {
                    Logger.TraceAll.Log("start.");
                    List<XenRef<Host>> recoveredMaster = new List<XenRef<Host>>();

                    try
                    {
                        // recover_slaves returns the hosts the master brought back. The list
                        // starts empty, so after a non-timeout error it stays empty and only
                        // masters are cleared below.
                        recoveredMaster = Pool.recover_slaves(session);
                    }
                    catch (WebException)  /* timeout */
                    {
                        // A WebException is treated as a timeout and aborts the whole recovery
                        // before any machine is updated.
                        throw new TimeoutException(Resources.XEN_RECOVER_SLAVES_TIMEOUT);
                    }
                    catch (Exception e)
                    {
                        Logger.Error.Log(string.Format("The error not anticipated while executing XenAPI:Pool.recover_slaves occurred. message:{0}",
                                                       e.Message));
                    }

                    // Every pool host is matched to a known machine of this manager; a host with
                    // no matching machine is skipped.
                    List<XenRef<Host>> hosts = XenApiWrapper.GetAll<Host>(session);
                    List<Machine> xenHostMachines = DaoUtility.GetXenHostMachines(manager);

                    foreach (XenRef<Host> hostReference in hosts)
                    {
                        Host host = XenApiWrapper.GetRecord<Host>(session, hostReference);
                        Machine appropriateMachine = DaoUtility.GetXenHostMachine(host, xenHostMachines);

                        if (appropriateMachine == null)
                        {
                            continue;
                        }

                        // Masters and recovered hosts lose the recover-slaves flag, and every
                        // other matched host is flagged VALUE_NEED_RECOVER. For example, with host
                        // A as master, B returned by recover_slaves and C not returned, only C
                        // ends up flagged. Every matched machine is written back, even when
                        // nothing changed.
                        if (DaoUtility.IsMaster(appropriateMachine) ||
                            (recoveredMaster != null && recoveredMaster.Count != 0 && recoveredMaster.Contains(hostReference)))
                        {
                            if (appropriateMachine.ExtendedParameters.ContainsKey(Converter.KEY_XEN_RECOVER_SLAVES))
                            {
                                appropriateMachine.ExtendedParameters.Remove(Converter.KEY_XEN_RECOVER_SLAVES);
                                Logger.TraceAll.Log(string.Format("Machine:{0} recovered.", appropriateMachine.Name));
                            }
                        }
                        else
                        {
                            appropriateMachine.ExtendedParameters[Converter.KEY_XEN_RECOVER_SLAVES] = Converter.VALUE_NEED_RECOVER;
                            Logger.TraceAll.Log(string.Format("Machine:{0} didn't recover.", appropriateMachine.Name));
                        }
                        CmdbUtility.UpdateMachine(appropriateMachine);
                    }
                    Logger.TraceAll.Log("end.");
                }
            }
        }


        internal static void GetAvailableVMServerManagerInfo(Manager vmsManager, Machine vmsMachine)
        {
            // If either field is empty, both are replaced by the top manager's values, so a user
            // id is never paired with another manager's password. The passed-in object is changed
            // in place.
            if (string.IsNullOrEmpty(vmsManager.UserId) || string.IsNullOrEmpty(vmsManager.Password))
            {
                Manager topManager = DaoUtility.GetTopManager(vmsMachine);
                vmsManager.UserId = topManager.UserId;
                vmsManager.Password = topManager.Password;
            }
        }

        internal static bool HasSnapshotName(Session session, XenApiFactory factory, XenRef<XenAPI.VM> vmReference, string name)
        {
            // Snapshot names are compared with ordinal, case-sensitive equality, and the first
            // match ends the search.
            List<XenRef<XenAPI.VM>> snapshots = XenAPI.VM.get_snapshots(session, vmReference);

            if (snapshots == null || snapshots.Count == 0)
            {
                return false;
            }

            foreach (XenRef<XenAPI.VM> snapshotReference in snapshots)
            {
                // A snapshot whose record comes back null is skipped.
                XenAPI.VM snapshot = factory.VM.GetApi(snapshotReference);

                if (snapshot != null && snapshot.name_label == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Create MachineProfile from XenAPI.VM object and MachineProfile.
        /// </summary>
        /// <returns>
        /// profile value and request types come from XenAPI.Vm.
        /// </returns>
        internal static MachineProfile CreateVMCustomizeMachineProfile(XenApiFactory factory, XenAPI.VM target, MachineProfile machineProfile, string defaultSR = null)
        {
            // The profile passed in is changed in place and returned; a null profile gives null.
            if (machineProfile == null)
            {
                return null;
            }

            // The computer system part is never requested from here, while CPU and memory parts
            // that carry no request become Recover.
            if (machineProfile.ComputerSystemProfile != null && machineProfile.ComputerSystemProfile.Request != ProfileRequest.Not_Request)
            {
                machineProfile.ComputerSystemProfile.Request = ProfileRequest.Not_Request;
            }

            if (machineProfile.CpuProfile != null)
            {
                if (machineProfile.CpuProfile.Request == ProfileRequest.Not_Request)
                {
                    machineProfile.CpuProfile.Request = ProfileRequest.Recover;
                }
            }

            if (machineProfile.MemoryProfile != null)
            {
                if (machineProfile.MemoryProfile.Request == ProfileRequest.Not_Request)
                {
                    machineProfile.MemoryProfile.Request = ProfileRequest.Recover;
                }
            }

	    // Counted before the filter below, so non-physical profiles still raise the threshold that
	    // decides which VM NICs are taken over.
	    int configNicNumber = machineProfile.NetworkProfiles != null ? machineProfile.NetworkProfiles.Count : 0;
                
            /// matching network
            if (machineProfile.NetworkProfiles != null)
            {
                // Walks backwards so that removing an entry does not shift the entries not yet
                // visited.
                for (int delIdx = machineProfile.NetworkProfiles.Count - 1; delIdx >= 0; delIdx--)
                {
                    if ((machineProfile.NetworkProfiles[delIdx].Type & NetworkType.Physical_Nic) != NetworkType.Physical_Nic)
                    {
                        machineProfile.NetworkProfiles.Remove(machineProfile.NetworkProfiles[delIdx]);
                    }
                }

                List<XenAPI.VIF> targetNics = factory.VIF.GetApiList(target);

                for (int idx = 0; idx < machineProfile.NetworkProfiles.Count; idx++)
                {
                    NetworkProfile networkProfile = machineProfile.NetworkProfiles[idx];

                    if ((networkProfile.Type & NetworkType.Physical_Nic) == NetworkType.Physical_Nic)
                    {
                        // Each remaining physical profile is matched to a VIF by IndexId. No VIF
                        // gives Add; an existing VIF gives Recover with its MAC copied in. Either
                        // way the NIC is marked active.
                        XenAPI.VIF vif = factory.VIF.GetApi(targetNics, networkProfile.IndexId);

                        if (vif == null)
                        {
                            networkProfile.Request = ProfileRequest.Add;

                            if (!networkProfile.ActiveState)
                            {
                                networkProfile.ActiveState = true;
                            }
                        }
                        else
                        {
                            networkProfile.Request = ProfileRequest.Recover;
                            networkProfile.Address = vif.MAC;

                            if (!networkProfile.ActiveState)
                            {
                                networkProfile.ActiveState = true;
                            }
                        }
                    }
                }

                /// Takeover
                foreach (XenAPI.VIF vif in targetNics)
                {
                    // A VIF whose numeric device is at or above the configured NIC count is
                    // appended as a Take_Over profile with a 1-based IndexId. For example, two
                    // configured NICs and VIF devices 0, 1 and 2 add one profile with IndexId 3
                    // and device 2's MAC. A non-numeric device becomes -1 and is never taken over.
                    int deviceNo = -1;

                    if (!Int32.TryParse(vif.device, out deviceNo))
                    {
                        deviceNo = -1;
                    }

                    if (deviceNo >= configNicNumber)
                    {
                        NetworkProfile networkProfile = new NetworkProfile();
                        networkProfile.Request = ProfileRequest.Take_Over;
                        networkProfile.Type = NetworkType.Physical_Nic;
                        networkProfile.Address = vif.MAC;
                        networkProfile.IndexId = deviceNo + 1;
                        machineProfile.NetworkProfiles.Add(networkProfile);
                    }
                }
            }

            /// Storage
            if (machineProfile.StorageProfiles != null)
            {
                // The VBD list is fetched once and then searched for each storage profile.
                List<XenAPI.VBD> allDisks = factory.VBD.GetApiListOnlyDisk(target);

                foreach (StorageProfile storage in machineProfile.StorageProfiles)
                {
                    // Only virtual storage is handled, and an unrequested entry becomes Add.
                    if ((storage.Type & StorageType.Virtual) == StorageType.Virtual)
                    {
                        if (storage.Request == ProfileRequest.Not_Request)
                        {
                            storage.Request = ProfileRequest.Add;
                        }

                        if (storage.Request == ProfileRequest.Add)
                        {
                            // Add needs a storage location: the profile's own Location, else
                            // defaultSR, else an OperationException naming the VM.
                            if (string.IsNullOrEmpty(storage.Location))
                            {
                                storage.Location = defaultSR;
                            }
                            if (string.IsNullOrEmpty(storage.Location))
                            {
                                throw new OperationException(string.Format(Resources.XEN_NOT_FOUND_DATASTORE_IN_CREATE_USERDISK, target.name_label));
                            }
                        }
                        else
                        {
                            // Any other request binds to an existing disk. IndexId is 1-based and
                            // userdevice 0-based, so IndexId 2 matches userdevice "1". The VDI's
                            // uuid becomes the profile Name, and a missing VBD or VDI throws.
                            XenAPI.VBD vbd = allDisks.Find(delegate(XenAPI.VBD api) { if (api.userdevice == (storage.IndexId - 1).ToString()) { return true; } return false; });
                            if (vbd == null)
                            {
                            	throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_DISK + " Index:{1}", target.name_label, storage.IndexId));
                            }
                            XenAPI.VDI vdi = factory.VDI.GetApi(vbd);
                            if (vdi == null)
                            {
                                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_DISK + " Index:{1}", target.name_label, storage.IndexId));
                            }
                            storage.Name = vdi.uuid;
                        }
                    }
                }
            }

            return machineProfile;
        }

        internal static bool CheckExistOverMaxNicRequest(MachineProfile machineProfile , int MaxNicNumber)
        {
            // NetworkProfiles must not be null. With MaxNicNumber 4, a Take_Over profile with
            // IndexId 5 gives true, while IndexId 5 with Not_Request does not.
            foreach (NetworkProfile profile in machineProfile.NetworkProfiles)
            {
                if (profile.IndexId > MaxNicNumber  && profile.Request != ProfileRequest.Not_Request)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }

    /// <summary>this class wraps XenObject.</summary>
    internal partial class XenApiWrapper
    {
        internal static XenRef<TXenObject> GetReference<TXenObject>(Session session, Guid uuid)
            where TXenObject : XenObject
        {
            // Guid overloads pass the uuid's default string form.
            return XenApiWrapper.GetReference<TXenObject>(session, uuid.ToString(), null);
        }

        internal static XenRef<TXenObject> GetReference<TXenObject>(Session session, Guid uuid, object cancelLock)
            where TXenObject : XenObject
        {
            return XenApiWrapper.GetReference<TXenObject>(session, uuid.ToString(), cancelLock);
        }

        internal static XenRef<TXenObject> GetReference<TXenObject>(Session session, string uuid)
            where TXenObject : XenObject
        {
            return XenApiWrapper.GetReference<TXenObject>(session, uuid, null);
        }

        internal static XenRef<TXenObject> GetReference<TXenObject>(Session session, string uuid, object canecelLock)
            where TXenObject : XenObject
        {
            // A null uuid yields null without any API call.
            if (uuid == null)
            {
                return null;
            }
            XenRef<TXenObject> reference = null;

            // With a lock object, the lookup is serialized with other code holding that same
            // object; without one, it runs unlocked.
            if (canecelLock == null)
            {
                reference = XenApiWrapper.getReference<TXenObject>(session, uuid);
            }
            else
            {
                lock (canecelLock)
                {
                    reference = XenApiWrapper.getReference<TXenObject>(session, uuid);
                }
            }

            return reference;
        }

        private static XenRef<TXenObject> getReference<TXenObject>(Session session, string uuid)
            where TXenObject : XenObject
        {
            XenRef<TXenObject> reference = null;

            try
            {
                // Supported types are VM, Host, VM_metrics, VM_guest_metrics, Host_metrics and
                // Host_cpu. Each as-cast succeeds because its branch has already matched
                // TXenObject.
                if (typeof(TXenObject) == typeof(XenAPI.VM))
                {
                    reference = XenAPI.VM.get_by_uuid(session, uuid) as XenRef<TXenObject>;
                }
                else if (typeof(TXenObject) == typeof(Host))
                {
                    reference = Host.get_by_uuid(session, uuid) as XenRef<TXenObject>;
                }
                else if (typeof(TXenObject) == typeof(VM_metrics))
                {
                    reference = VM_metrics.get_by_uuid(session, uuid) as XenRef<TXenObject>;
                }
                else if (typeof(TXenObject) == typeof(VM_guest_metrics))
                {
                    reference = VM_guest_metrics.get_by_uuid(session, uuid) as XenRef<TXenObject>;
                }
                else if (typeof(TXenObject) == typeof(Host_metrics))
                {
                    reference = Host_metrics.get_by_uuid(session, uuid) as XenRef<TXenObject>;
                }
                else if (typeof(TXenObject) == typeof(Host_cpu))
                {
                    reference = Host_cpu.get_by_uuid(session, uuid) as XenRef<TXenObject>;
                }
                else
                {
                    // This ArgumentException is not caught by the Failure handler below, so it
                    // reaches the caller.
                    throw new ArgumentException("Unsupported Type.");
                }
            }
            catch (XenAPI.Failure f)
            {
                // An API failure is logged and leaves reference null.
                string message = XenApiUtilities.CreateErrorMessage(f);
                
                Logger.Error.Log(message);
            }

            return reference;
        }

        internal static TXenObject GetRecord<TXenObject>(Session session, XenRef<TXenObject> reference)
            where TXenObject : XenObject
        {
            return XenApiWrapper.GetRecord<TXenObject>(session, reference, null);
        }

        internal static TXenObject GetRecord<TXenObject>(Session session, XenRef<TXenObject> reference, object cancelLock)
            where TXenObject : XenObject
        {
            // A null reference gives null without a lookup.
            if (reference == null)
            {
                return null;
            }

            TXenObject api = null;

            if (cancelLock == null)
            {
                api = XenApiWrapper.getRecord<TXenObject>(session, reference);
            }
            else
            {
                lock (cancelLock)
                {
                    api = XenApiWrapper.getRecord<TXenObject>(session, reference);
                }
            }
            return api;
        }

        /// <summary>
        /// Reads the record through the type's own get_record call. An API failure is logged and
        /// returns null, as getReference does.
        /// </summary>
        private static TXenObject getRecord<TXenObject>(Session session, XenRef<TXenObject> reference)
            where TXenObject : XenObject
        {
            // Finds a public get_record(Session, string) by reflection and calls it statically
            // with the reference's opaque_ref, so the supported types are whichever XenObject
            // types declare that signature.
            var getter = typeof(TXenObject).GetMethod("get_record", new[] { typeof(Session), typeof(string) });
            if (getter == null)
            {
                throw new ArgumentException("Unsupported Type.");
            }
            try
            {
                return (TXenObject)getter.Invoke(null, new object[] { session, reference.opaque_ref });
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException is XenAPI.Failure)
            {
                Logger.Error.Log(XenApiUtilities.CreateErrorMessage((XenAPI.Failure)e.InnerException));
                return null;
            }
        }

        internal static List<XenRef<TXenObject>> GetAll<TXenObject>(Session session)
            where TXenObject : XenObject
        {
            return XenApiWrapper.GetAll<TXenObject>(session, null);
        }

        internal static List<XenRef<TXenObject>> GetAll<TXenObject>(Session session, object cancelLock)
            where TXenObject : XenObject
        {
            List<XenRef<TXenObject>> reference = null;
            // Same lock handling as GetReference.
            if (cancelLock == null)
            {
                reference = XenApiWrapper.getAll<TXenObject>(session);
            }
            else
            {
                lock (cancelLock)
                {
                    reference = XenApiWrapper.getAll<TXenObject>(session);
                }
            }
            return reference;
        }

        private static List<XenRef<TXenObject>> getAll<TXenObject>(Session session)
            where TXenObject : XenObject
        {
            List<XenRef<TXenObject>> reference = null;

            try
            {
                // The supported set differs from getReference: Pool is included and
                // VM_guest_metrics is not. An unsupported type throws and is not caught below.
                if (typeof(TXenObject) == typeof(XenAPI.VM))
                {
                    reference = XenAPI.VM.get_all(session) as List<XenRef<TXenObject>>;
                }
                else if (typeof(TXenObject) == typeof(Pool))
                {
                    reference = Pool.get_all(session) as List<XenRef<TXenObject>>;
                }
                else if (typeof(TXenObject) == typeof(Host))
                {
                    reference = Host.get_all(session) as List<XenRef<TXenObject>>;
                }
                else if (typeof(TXenObject) == typeof(VM_metrics))
                {
                    reference = VM_metrics.get_all(session) as List<XenRef<TXenObject>>;
                }
                else if (typeof(TXenObject) == typeof(Host_cpu))
                {
                    reference = Host_cpu.get_all(session) as List<XenRef<TXenObject>>;
                }
                else if (typeof(TXenObject) == typeof(Host_metrics))
                {
                    reference = Host_metrics.get_all(session) as List<XenRef<TXenObject>>;
                }
                else
                {
                    throw new ArgumentException("Invalid XenObject Type.");
                }
            }
            catch (XenAPI.Failure f)
            {
                // On failure the result stays null rather than an empty list, so callers receive
                // null.
                string message = XenApiUtilities.CreateErrorMessage(f);

                Logger.Error.Log(message);
            }

            return reference;
        }
    }
}
