/*
 * Static helpers that let a DPM provider translate between the CMDB model and the DPM library
 * wrapper types, and keep machine, manager and NIC records in the CMDB in line with what DPM
 * reports. Helpers that write to the CMDB either open their own Transaction from Cmdb.Default and
 * commit it, or take the caller's Transaction and leave the commit to the caller. Collection flows
 * query WinlinuxDpmApi through GetTargetData or CheckAndClearMachineStatus, record reachability
 * through IsCollectSucceeded and UpdateConnectionStatus, then fold results back with
 * UpdateMachineModel, the sub-status setters and the NIC part helpers. Preparation flows build
 * Windows, Linux or ESX parameter records from a CustomProfile through GetIpAddressList,
 * GetNicInfoList and SetDnsWinsInfos. Scenario helpers map DPM function flags onto ScenarioType
 * bits through the snrTypes table and build names with ScenarioNameFormat, which
 * ConvertToDpmTgtSnr later splits apart again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// Utility
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// Format of the scenario name
        /// </summary>
        private const string ScenarioNameFormat = "{0}/{1}<WinLinux>";

        /// <summary>
        /// The maximum length of the file path (bytes)
        /// </summary>
        private const int maxPathLength = 256;

        /// <summary>
        /// The maximum size of the file (bytes)
        /// </summary>
        private const long maxFileSize = 104857600L;

        /// <summary>
        /// Image type
        /// </summary>
        internal enum DpmImageType
        {
            /// <summary>
            /// Members take implicit values from 0 in declaration order, so HW is 0, BACK is 6,
            /// REST is 7 and APP_ALL is 9. GetBackupImagePath and NeedCreateParameterFile cast them
            /// to uint and compare them with raw image codes from DPM, so reordering or inserting
            /// members changes which images match.
            /// </summary>
            HW,
            OS,
            SHL,
            SYSUP,
            OEM,
            APP,
            BACK,
            REST,
            SHL_ALL,
            APP_ALL
        }

        /// <summary>
        /// Name of provider
        /// </summary>
        private enum ProviderName
        {
            /// <summary>
            /// The ToString forms of these members are searched for as substrings of a caller's
            /// full type name in GetMethodName and GetClassName, which pick the log prefix from the
            /// first one found.
            /// </summary>
            Winlinux,
            Hpux,
            Local
        }

        /// <summary>
        /// DPM API
        /// </summary>
        internal enum FileOperationType
        {
            COPY,
            DELETE,
        }

        /// <summary>
        /// DPM PowerStatus
        /// </summary>
        private enum DpmPowerStatus
        {
            /// <summary>
            /// The values match the raw uint power codes that GetPowerStatus and
            /// GetOperatingSystemStatus cast from DPM target data. Any other raw value falls to the
            /// default branch of those switches.
            /// </summary>
            Unknown = 0,
            On = 1,
            Off = 2,
        }

        /// <summary>
        /// DPM Scenario Type
        /// </summary>
        private enum ScenarioDpmType
        {
            /// <summary>
            /// Each value is an index into snrTypes, whose positions also match positions in a
            /// scenario's function flag array. IsOperatingSystem and IsRestore combine table
            /// entries through these indexes, so the values and the table order must stay aligned.
            /// </summary>
            Hardware = 0,
            OS = 1,
            ServicePack = 2,
            HotFix = 3,
            Application = 4,
            ApplicationPatch = 5,
            Backup = 6,
            Restore = 7,
            Probe = 8,
            Script = 9,
        }
        
        /// <summary>
        /// DPM RestoreType
        /// </summary>
        private enum RestoreType
        {
            /// <summary>
            /// Only Simple is tested, in IsReplicationRestore, so Unknown and Replication are both
            /// treated as a replication restore there.
            /// </summary>
            Unknown = 0,
            Replication = 1,
            Simple = 2,
        }
       

        /// <summary>
        /// Scenario type
        /// </summary>
        private static ScenarioType[] snrTypes = new ScenarioType[] {
            (ScenarioType.IsHardware | ScenarioType.IsScript),                                                                   // 0:Hardware
            (ScenarioType.IsScript | ScenarioType.IsOperatingSystem | ScenarioType.IsInstall),                                   // 1:OS
            (ScenarioType.IsScript | ScenarioType.IsUpdate),                                                                     // 2:ServicePack
            (ScenarioType.IsScript | ScenarioType.IsUpdate),                                                                     // 3:HotFix
            (ScenarioType.IsScript | ScenarioType.IsInstall | ScenarioType.IsApplication),                                       // 4:Application
            (ScenarioType.IsScript | ScenarioType.IsUpdate | ScenarioType.IsApplication),                                        // 5:ApplicationPatch
            (ScenarioType.IsScript | ScenarioType.IsNonVendorBackupImage),                                                       // 6:Backup
            (ScenarioType.IsScript | ScenarioType.IsOperatingSystem | ScenarioType.IsInstall | ScenarioType.IsVendorBackupImage),// 7:Restore
            (ScenarioType.IsScript | ScenarioType.IsProbe),                                                                      // 8:Probe
            (ScenarioType.IsScript | ScenarioType.IsApplication)                                                                 // 9:Script
        };

        /// <summary>
        /// Duplicate check of Machine data
        /// </summary>
        /// <param name="dao">Manager Data Access Object</param>
        /// <param name="target">Target Manager </param>
        /// <returns></returns>
        internal static bool IsCreated(Dao.Manager dao, Model.Manager target)
        {
            // Duplicate detection compares IP address values only, and only among managers of the
            // same Type. Host name and port play no part, so a second manager on the same IP with
            // a different port still counts as already created.
            foreach ( Model.Manager enumManager in dao.Enumerate(target.Type) )
            {
                //IP address check
                if ( target.IpAddress.Equals(enumManager.IpAddress) ) return true;
            }
            return false;
        }

        /// <summary>
        /// Manager Check
        /// IP address is essential and Hostname is acceptable
        ///   - if Type=1 and PortNo is 0 , Port No is 8080
        ///   - if Type=2 and PortNo is 0 , Port No is 15416
        ///IP address and Hostname are essential.
        /// </summary>
        /// <param name="manager">parameter</param>
        /// <returns>parameter</returns>
        internal static Model.Manager CheckManagerParameter(Model.Manager manager)
        {
            // The default port is picked from the manager type first, and a type other than the
            // three listed keeps 0. A non-empty HostName always wins: it is resolved through
            // GetIPAddress and overwrites any supplied IpAddress. A supplied IpAddress is kept
            // only when HostName is empty, and with both missing an ArgumentNullException is
            // raised.
            int initPortNo = 0;

            //Port No is 8080, when Type is 1 or 8
            if (manager.Type == ManagerType.DpmCenter || manager.Type == ManagerType.DpmServer)
            {
                initPortNo = 8080;
            }
            //Port No is 15416, when type is 2
            if (manager.Type == ManagerType.DpmDepot)
            {
                initPortNo = 15416;
            }

            //If IpAddress parameter is null, convert the Hostname to IpAddress

            if ( !string.IsNullOrEmpty(manager.HostName) ) manager.IpAddress = GetIPAddress( manager.HostName );
            else if ( manager.IpAddress == null ) throw new ArgumentNullException( "IpAddress & HostName is null" );

            //Port No is equal to 0, set default number
            if ( manager.PortNo == 0 )
            {
                // Defaulting happens after address resolution, so a failed lookup throws before
                // the port is touched, although IpAddress may already have been replaced. Example:
                // a DpmDepot manager with PortNo 0 leaves with 15416. The manager is changed in
                // place and the same instance is returned; afterwards only values above 65535 are
                // rejected.
                manager.PortNo = initPortNo;
                DpmProviderLog.Information(GetMethodName(), "Port number is 0.Set default number:" + initPortNo);
            }

            // Check PortNo
            if ( manager.PortNo > 65535 ) throw new ArgumentException(Resources.PVM_DPM_PORTNUMBER_ERR);

            return manager;
        }

        /// <summary>
        /// Acquition IPV4-IPAddress from hostname
        /// </summary>
        /// <param name="hostName">hostname</param>
        /// <returns>IPV4-IPAddress</returns>
        internal static IPAddress GetIPAddress(string hostName)
        {
            string methodName = GetMethodName();

            DpmProviderLog.Trace(methodName, string.Format("input hostname : {0}", hostName));

            // The first IPv4 address in the order Dns.GetHostAddresses yields them is returned,
            // and IPv6 results are skipped. A host that resolves only to IPv6 ends in
            // OperationException, and lookup failures propagate from the Dns call unchanged.
            foreach ( IPAddress ip in Dns.GetHostAddresses( hostName ) )
            {
                if ( ip.AddressFamily == AddressFamily.InterNetwork )
                {
                    DpmProviderLog.Trace(methodName, string.Format("output IPAddress : {0}", ip.ToString()));
                    return ip;
                }
            }

            throw new OperationException( string.Format(Resources.PVM_DPM_NO_IPV4_ADDRESS_ASSIGNMENT, hostName) );
        }

        /// <summary>
        /// Acquition IPAddress from uri
        /// </summary>
        /// <param name="url">URI</param>
        /// <returns>IP-Addess</returns>
        internal static IPAddress GetIPAddress(Uri url)
        {
            IPAddress ip;

            // A host that already parses as an IP address is returned without any DNS lookup. Any
            // other host goes through the host-name overload and yields its first IPv4 address.
            if ( IPAddress.TryParse( url.Host, out ip ) ) return ip;

            return GetIPAddress( url.Host );
        }

        /// <summary>
        /// Update MachineStatus
        /// </summary>
        /// <param name="machine">machine</param>
        /// <param name="os">OSstatus</param>
        /// <returns>void</returns>
        internal static void UpdateMachineStatus(Machine machine, OperatingSystemStatus os)
        {
            // The machine's current PowerStatus is kept and only the OS status changes; both are
            // persisted through the three-argument overload.
            UpdateMachineStatus(machine, machine.PowerStatus, os);
        }

        /// <summary>
        /// MachineStatus Update
        /// </summary>
        /// <param name="machine">machine</param>
        /// <param name="power">PowerStatus</param>
        /// <param name="os">OperatingSystemStatus</param>
        internal static void UpdateMachineStatus(Machine machine, PowerStatus power, OperatingSystemStatus os)
        {
            // The in-memory machine is changed before the transaction opens, so if Update or
            // Commit throws, the caller's object still holds the new values while the CMDB does
            // not.
            machine.PowerStatus = power;
            machine.OperatingSystemStatus = os;
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                //update machine to CMDB
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                machineDao.Update(machine);
                session.Commit();
            }
        }

        /// <summary>
        /// DPM Password error judge method
        /// </summary>
        /// <param name="ErrCode">ErrCode</param>
        /// <returns>Error judgment</returns>
        internal static bool IsPasswordError(uint ErrCode)
        {
            //wrong code search
            uint[] checkCode = { 
                7315,
                7454,
                7491
            };

            // Linear scan of a fixed set of DPM error codes. Any code not listed, including 0, is
            // not treated as a password error.
            foreach ( uint code in checkCode )
            {
                if ( ErrCode == code )
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Machine copy
        /// </summary>
        /// <param name="dest">Copy destination machine</param>
        /// <param name="src">The copying machine</param>
        internal static void CopyMachine(Machine dest, Machine src)
        {
            // Only name, OS status, power status and UUID are copied. Type, sub-status, identifier
            // and every other field of dest stay as they were.
            dest.Name = src.Name;
            dest.OperatingSystemStatus = src.OperatingSystemStatus;
            dest.PowerStatus = src.PowerStatus;
            dest.Uuid = src.Uuid;
        }

        /// <summary>
        /// ConvertToBytes
        /// </summary>
        /// <param name="objects">Object[]</param>
        /// <returns>IEnumerable of Byte</returns>
        private static IEnumerable<byte> ConvertToBytes(object[] objects)
        {
            // Conversion is lazy, so an element Convert.ToByte cannot handle, such as a value
            // above 255, throws only when the enumeration reaches it. ConvertFuncToSnrType relies
            // on that exception landing inside its own try.
            foreach ( var o in objects )
            {
                yield return System.Convert.ToByte(o);
            }
        }

        /// <summary>
        /// Convert Func to ScenarioType
        /// </summary>
        /// <param name="snrFuncs">Scenario Function List</param>
        /// <returns>ScenarioType</returns>
        internal static ScenarioType ConvertFuncToSnrType(ValueType[] snrFuncs)
        {
            // Position i in snrFuncs is the function flag for the DPM scenario type at index i of
            // snrTypes. Every element equal to 1 ORs in snrTypes[i], and other values are ignored.
            // Example: {1, 1, 0, 0} gives Hardware plus OS, which is IsHardware, IsScript,
            // IsOperatingSystem and IsInstall.
            try
            {
                ScenarioType type = ScenarioType.None;
                int i = 0;
                foreach ( var b in ConvertToBytes(snrFuncs) )
                {
                    // The finally keeps i equal to the element position even when continue skips a
                    // non-1 element. Without it, each skipped zero would shift the later flags
                    // onto the wrong table entry.
                    try
                    {
                        if ( b != 1 ) continue;
                        // A 1 at index 10 or beyond ends the scan, so flags past the end of the
                        // table are dropped rather than indexing outside snrTypes. Zeros at those
                        // positions just continue.
                        if ( i >= snrTypes.Length ) break;
                        type |= snrTypes[i];
                    }
                    finally
                    {
                        i++;
                    }
                }
                return type;
            }
            catch ( Exception ex )
            {
                // Any conversion failure throws away the partial result and yields
                // ScenarioType.None, so a caller cannot tell a bad flag array from one with no
                // flags set.
                DpmProviderLog.Exception("ConvertFuncToSnrType", ex);
                return ScenarioType.None;
            }
        }

        /// <summary>
        /// Examine OS installation
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:OS installation/false:No OS installation</returns>
        internal static bool IsOperatingSystem(ScenarioType type)
        {
            // This is exact equality, not a bit test: only OS alone, or OS combined with Hardware,
            // Backup or both, qualifies. Example: flags Hardware and OS give snrTypes[0] |
            // snrTypes[1] and match the second term. Also setting the Application flag adds
            // IsApplication, and then no term matches.
            return (type == snrTypes[(int)ScenarioDpmType.OS])
                || (type == (snrTypes[(int)ScenarioDpmType.Hardware] | snrTypes[(int)ScenarioDpmType.OS]))
                || (type == (snrTypes[(int)ScenarioDpmType.OS] | snrTypes[(int)ScenarioDpmType.Backup]))
                || (type == (snrTypes[(int)ScenarioDpmType.Hardware] | snrTypes[(int)ScenarioDpmType.OS] | snrTypes[(int)ScenarioDpmType.Backup]));
        }

        /// <summary>
        /// Examine IsRestore
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:IsRestore/false:Not IsRestore</returns>
        internal static bool IsRestore(ScenarioType type)
        {
            // Also exact equality: Restore alone, or Hardware plus Restore. Restore's entry
            // carries IsOperatingSystem and IsInstall, yet IsOperatingSystem still rejects it,
            // because none of its terms includes IsVendorBackupImage.
            return (type == snrTypes[(int)ScenarioDpmType.Restore]) || (type == (snrTypes[(int)ScenarioDpmType.Hardware] | snrTypes[(int)ScenarioDpmType.Restore]));
        }

        /// <summary>
        /// Examine IsBackup
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:IsBackup/false:Not IsBackup</returns>
        internal static bool IsBackup(ScenarioType type)
        {
            // This is a bit test, so any type containing IsNonVendorBackupImage counts. In
            // snrTypes only the Backup entry at index 6 sets that bit, so for converted types this
            // means the Backup flag was 1.
            return (((int)type & (int)ScenarioType.IsNonVendorBackupImage) != 0);
        }

        /// <summary>
        /// Acquire the name of the method that this method was called
        /// </summary>
        /// <returns>Method character string name.</returns>
        internal static string GetMethodName()
        {
            try
            {
                // StackFrame(1) skips this method and reads its caller's frame, so the name
                // returned is that of the method that called GetMethodName. The prefix depends on
                // which substring the declaring type's full name contains, tested in the order
                // Winlinux, Hpux, Local, Utility, and the first hit wins. Example: a method named
                // Collect in a type whose full name contains Winlinux yields WL.Collect.
                StackFrame sf = new StackFrame(1);
                MethodBase mb = sf.GetMethod();
                string className = mb.DeclaringType.FullName;

                if ( className.Contains( ProviderName.Winlinux.ToString() ) )
                {
                    return String.Format("WL.{0}", mb.Name);
                }
                else if ( className.Contains( ProviderName.Hpux.ToString() ) )
                {
                    return String.Format("HP.{0}", mb.Name);
                }
                else if ( className.Contains( ProviderName.Local.ToString() ) )
                {
                    return String.Format("LOCAL.{0}", mb.Name);
                }
                else if ( className.Contains( "Utility" ) )
                { 
                    return String.Format("UTIL.{0}", mb.Name);
                }
                else 
                {
                    return mb.Name;
                }
            }
            catch
            {
                // Any reflection failure, such as a null declaring type, is swallowed and an empty
                // name is returned, so this helper does not throw into the logging calls that use
                // it.
                return "";
            }
        }

        /// <summary>
        /// Acquire the name of the class that this method is called
        /// </summary>
        /// <returns>var className</returns>
        internal static string GetClassName()
        {
            try
            {
                // GetClassName uses the same caller lookup as GetMethodName but returns a type
                // name. It has no Utility branch, so calls from this class come back without a
                // prefix.
                StackFrame sf = new StackFrame(1);
                MethodBase mb = sf.GetMethod();
                // For a nested declaring type, ReflectedType is the enclosing type, and its name
                // replaces the nested one. As a result, helper types nested inside a class report
                // under that class's name.
                string className = mb.DeclaringType.Name;

                // Use reflected type name if declaring type is a compiled type
                if ( mb.DeclaringType.ReflectedType != null ) className = mb.DeclaringType.ReflectedType.Name;

                // The prefix is still chosen from the nested type's own full name, which contains
                // the outer type's name, so nested and outer types get the same prefix.
                string fullName = mb.DeclaringType.FullName;
                if ( fullName.Contains( ProviderName.Winlinux.ToString() ) )
                {
                    return String.Format("WL.{0}", className);
                }
                else if ( fullName.Contains( ProviderName.Hpux.ToString() ) )
                {
                    return String.Format("HP.{0}", className);
                }
                else if ( fullName.Contains( ProviderName.Local.ToString() ) )
                {
                    return String.Format("LOCAL.{0}", className);
                }
                else
                {
                    return className;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Convert UUID from string to Guid
        /// </summary>
        /// <param name="uuidString">string type UUID.</param>
        /// <param name="result">converted UUID value.</param>
        /// <returns>true:Convert successful.</returns>
        internal static bool TryConvert(string uuidString, ref Guid result)
        {
            try
            {
                // Null and empty strings are rejected with a warning before parsing. On every
                // false path result keeps the value the caller passed in.
                if ( ( uuidString == null ) || ( uuidString == String.Empty ) )
                {
                    DpmProviderLog.Warning(GetMethodName(), string.Format("UUID is {0}.", ( uuidString == null ? "null" : "empty" ) ));
                    return false;
                }
                result = new Guid(uuidString);
                return true;
            }
            catch (Exception ex)
            {
                // The Guid constructor throws on a malformed string. The exception is logged
                // together with the input and turned into false instead of propagating.
                DpmProviderLog.Warning(GetMethodName(), string.Format("UUID[{0}] cannot convert. Message=[{1}]", uuidString, ex.ToString()));
                return false;
            }
        }

        /// <summary>
        /// determine whether it is a virtual machine.
        /// </summary>
        /// <param name="type">MachineType of argument.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsVirtualMachine(MachineType type)
        {
            // True when either the Virtual bit or the VmGuest bit is set; a VmHost bit alone does
            // not count.
            if ( ( ( type & MachineType.Virtual ) != 0 ) || ( ( type & MachineType.VmGuest ) != 0 ) )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// determine whether it is kvm.
        /// </summary>
        /// <param name="type">MachineType of argument.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsKvm(MachineType type)
        {
            //KVM determination.
            if ( ( type & MachineType.KvmGuest ) == 0 )
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// determine whether the machine of magType is 'LostVM'
        /// </summary>
        /// <param name="type">MachineType of argument.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsLostVM(MachineType type)
        {
            // Only the VmGuest bit is tested. IsVirtualMachine also accepts that bit, so every
            // machine reported here as lost also counts as virtual.
            if ( ( type & MachineType.VmGuest ) != 0 )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// determine whether the machine is managed only by DPM servers
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static bool IsManagedOnlyByDpm(Machine machine)
        {
            // Returns false as soon as any linked manager is not a DpmServer, and also false when
            // the machine has no managers at all. True needs at least one manager, all of them
            // DpmServer. Example: managers {DpmServer, DpmServer} give true, while {DpmServer,
            // DpmDepot} give false.
            bool isExistDpmServerManager = false;
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Manager mgr = session.GetDao<Dao.Manager>();
                foreach ( Model.Manager manager in mgr.Enumerate(machine) )
                {
                    if ( manager.Type == ManagerType.DpmServer )
                    {
                        isExistDpmServerManager = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return isExistDpmServerManager;
        }
 
        /// <summary>
        /// determine whether the machine of magType is 'VMware ESXi Server'
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static bool IsEsxiServer(Machine machine)
        {
            // Both the Regular and VmHost bits are required. Then the product name of the manager
            // that Dao.Manager.Find returns for the machine is compared with a fixed string. No
            // manager, or a different product, gives false.
            if (machine == null ) return false;

            if ( ( machine.Type & ( MachineType.Regular | MachineType.VmHost ) ) == ( MachineType.Regular | MachineType.VmHost ) )
            {

                Manager manager = null;
                using ( Transaction session = Cmdb.Default.GetTransaction() )
                {
                    Dao.Manager mgrDao = session.GetDao<Dao.Manager>();
                    manager = mgrDao.Find(machine);
                }

                return manager != null && manager.ProductName == "VMware ESXi";
            }
            return false;
        }

        /// <summary>
        /// NicInfoList acquire.
        /// </summary>
        /// <param name="ipList">List of ipInfo</param>
        /// <param name="nicList">List of nic </param>
        /// <returns>DpmNICInfo[]</returns>
        internal static DpmNICInfo[] GetNicInfoList(List<IpAddressDefinition> ipList, List<Parts> nicList)
        {
            // One DpmNICInfo is built per CMDB NIC, stored at index NIC number minus one. Its IPv4
            // and IPv6 addresses and gateways come from the profile definitions whose NicNumber
            // matches. Every slot starts with empty, non-null arrays. A slot later filled from the
            // overflow queue gets its address and gateway arrays below, and its DNS and WINS lists
            // from SetDnsWinsInfos.
            DpmNICInfo[] nicInfoList = new DpmNICInfo[nicList.Count];
            List<DpmNICInfo> addNicInfoList = new List<DpmNICInfo>();
            int i;

            //Nic number is neccessary
            for ( i = 0; i < nicList.Count; i++ )
            {
                nicInfoList[i] = new DpmNICInfo();
                nicInfoList[i].IpInfoList = new DpmIpInfo[0];
                nicInfoList[i].GateWayList = new String[0];
                nicInfoList[i].DnsList = new String[0];
                nicInfoList[i].WinsList = new String[0];
                nicInfoList[i].Ipv6InfoList = new DpmIpv6Info[0];
                nicInfoList[i].Ipv6GateWayList = new String[0];
                nicInfoList[i].Ipv6DnsList = new String[0];
            }

            // A NIC's location picks its slot: Primary is NIC 1, and any other location must parse
            // as a number n and lands in slot n-1. Example: three NICs at locations Primary, 2 and
            // 3 fill slots 0, 1 and 2.
            int nicNumber = 1;
            foreach ( Parts nicParts in nicList )
            {
                //location check
                try
                {
                    if ( nicParts.Location == "Primary" )
                    {
                        nicNumber = 1;
                    }
                    else
                    {
                        nicNumber = Int32.Parse(nicParts.Location);
                    }
                    nicInfoList[nicNumber - 1].MacAddress = nicParts.Address;
                }
                catch
                {
                    // An unparsable location, or a number outside 1 to NIC count (0 gives index
                    // -1), lands here, and that NIC is queued with only its MAC to fill an empty
                    // slot later. Two NICs with the same location do not queue: the later MAC
                    // overwrites the earlier one in that slot.
                    DpmProviderLog.Warning(GetMethodName(), "Illegal NIC location:"+ nicParts.Name);
                    DpmNICInfo addNicInfo = new DpmNICInfo();
                    addNicInfo.MacAddress = nicParts.Address;
                    addNicInfoList.Add(addNicInfo);
                }
            }

            // Slots still without a MAC take queued NICs in the order they were found. Running out
            // of queued NICs means a slot has no NIC behind it, which aborts with the NIC error.
            // Example: two NICs at Primary and 5: location 5 is out of range and queued, then
            // fills slot 1 as NIC 2.
            for ( i = 0; i < nicList.Count; i++ )
            {
                if ( nicInfoList[i].MacAddress == null )
                {
                    if ( addNicInfoList.Count == 0 )
                    {
                        throw new OperationException( string.Format(Resources.PVM_DPM_SCENARIO_EXEC_NIC_ERR) );
                    }
                    nicInfoList[i] = addNicInfoList[0];
                    addNicInfoList.RemoveAt(0);
                }

                List<IpAddressDefinition> currentnicInfo = new List<IpAddressDefinition>();
                List<string> gateWayList = new List<string>();
                List<string> ipv6gateWayList = new List<string>();
                int ipInfoCount = 0;
                int ipv6InfoCount = 0;
                // This first pass only counts the NIC's definitions by IP version, so both arrays
                // can be sized exactly before they are filled.
                foreach ( IpAddressDefinition ipDef in ipList )
                {
                    if ( ipDef.NicNumber == ( i + 1 ) )
                    {
                        currentnicInfo.Add(ipDef);
                        if ( ipDef.IpVersion == IpVersionType.Version6 )
                        {
                            ipv6InfoCount++;
                        }
                        else
                        {
                            ipInfoCount++;
                        }
                    }
                }

                nicInfoList[i].IpInfoList = new DpmIpInfo[ipInfoCount];
                nicInfoList[i].Ipv6InfoList = new DpmIpv6Info[ipv6InfoCount];

                ipInfoCount = 0;
                ipv6InfoCount = 0;
                // Placement follows NicIndex, not list order: for each order number 1 to n, the
                // first definition of this NIC whose NicIndex equals that number is appended to
                // the IPv4 or IPv6 array. Example: IPv6 with NicIndex 1 and IPv4 with NicIndex 2
                // fill Ipv6InfoList[0], then IpInfoList[0]. A definition with a NicIndex outside 1
                // to n, or one repeating another's, is never placed, leaving a trailing null in
                // its array.
                for ( int ipInfoOrder = 0; ipInfoOrder < currentnicInfo.Count; ipInfoOrder++ )
                {
                    foreach ( IpAddressDefinition ipDef in currentnicInfo )
                    {
                        if ( ipDef.NicIndex == ( ipInfoOrder + 1 ) )
                        {
                            if ( ipDef.IpVersion == IpVersionType.Version6 )
                            {
                                nicInfoList[i].Ipv6InfoList[ipv6InfoCount] = new DpmIpv6Info();
                                nicInfoList[i].Ipv6InfoList[ipv6InfoCount].IPAddress = ipDef.IpAddress.ToString();
                                nicInfoList[i].Ipv6InfoList[ipv6InfoCount].V6PrefixLen = ipDef.SubnetPrefixLength.ToString();
                                ipv6InfoCount++;
                                // The break only ends the search for this order number. A null
                                // gateway just means no gateway entry is added for this address.
                                if ( ipDef.Gateway == null )
                                {
                                    //Machine do not have GateWay
                                    break;
                                }
                                ipv6gateWayList.Add(ipDef.Gateway.ToString());
                                break;
                            }
                            else
                            {
                                nicInfoList[i].IpInfoList[ipInfoCount] = new DpmIpInfo();
                                nicInfoList[i].IpInfoList[ipInfoCount].IPAddress = ipDef.IpAddress.ToString();
                                nicInfoList[i].IpInfoList[ipInfoCount].NetMask = ipDef.NetMask.ToString();
                                ipInfoCount++;
                                if ( ipDef.Gateway == null )
                                {
                                    //Machine do not have GateWay
                                    break;
                                }
                                gateWayList.Add(ipDef.Gateway.ToString());
                                break;
                            }
                        }
                    }
                }
                // Gateways keep the order in which their addresses were placed, one per address
                // that had a gateway, so a gateway list can be shorter than its address list.
                nicInfoList[i].GateWayList = new String[gateWayList.Count];
                nicInfoList[i].Ipv6GateWayList = new String[ipv6gateWayList.Count];
                gateWayList.CopyTo(nicInfoList[i].GateWayList);
                ipv6gateWayList.CopyTo(nicInfoList[i].Ipv6GateWayList);
            }

            return nicInfoList;
        }

        /// <summary>
        /// Tick count that is never negative
        /// </summary>
        internal static int PositiveTickCount
        {
            get
            {
                // Clearing the sign bit keeps the value in the range 0 to Int32.MaxValue once
                // Environment.TickCount has wrapped negative. Example: a raw count of -1 becomes
                // 2147483647.
                return Environment.TickCount & Int32.MaxValue;
            }
        }

        /// <summary>
        /// Elapsed time from the start tick
        /// </summary>
        /// <param name="startTick">Start tick (PositiveTickCount)</param>
        /// <returns>Elapsed milliseconds</returns>
        internal static int GetElapsedTime(int startTick)
        {
            int currentTick = PositiveTickCount;
            // startTick is expected to come from PositiveTickCount. A negative difference means
            // the masked counter passed Int32.MaxValue and restarted at 0, so the ticks up to the
            // top are added to the ticks since 0. Example: start 2147483000 and now 500 give 500 +
            // (2147483647 - 2147483000) = 1147.
            int elapsedTime = currentTick - startTick;
            if ( elapsedTime < 0 )
            {
                return currentTick + ( Int32.MaxValue - startTick );
            }
            return elapsedTime;
        }

        /// <summary>
        /// DPM connection error judge method
        /// </summary>
        /// <param name="ErrCode">ErrCode</param>
        /// <returns>Error judgment</returns>
        internal static bool IsConnectedError(uint ErrCode)
        {
            // A fixed set of DPM error codes. IsCollectSucceeded and CheckAndClearMachineStatus
            // switch the manager to Disconnected when they see one of these; other nonzero codes
            // leave the connection status alone.
            uint[] checkCode = {
                7203,
                7304,
                7326,
                7200,
                7322,
                7316,
                7201,
                7307,
                7331,
                7545
            };

            foreach ( uint code in checkCode )
            {
                if ( ErrCode == code )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Update the connection status of a manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="status">The connection status.</param>
        internal static void UpdateConnectionStatus(Model.Manager manager, ConnectionStatus status)
        {
            // This overload opens and commits its own transaction. Use the session overload to
            // join an outer unit of work.
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                UpdateConnectionStatus(session, manager, status);
                session.Commit();
            }
        }

        /// <summary>
        /// Update the connection status of a manager.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="status">The connection status.</param>
        internal static void UpdateConnectionStatus(Transaction session, Model.Manager manager, ConnectionStatus status)
        {
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            // The registered record is found by IP string and port, and its stored status, not the
            // passed object's, decides whether anything is written. An unregistered manager, or an
            // unchanged stored status, returns without an update. The passed manager, not
            // registeredManager, is the object updated, and the caller's transaction must be
            // committed for it to persist.
            Model.Manager registeredManager = managerDao.Find(manager.IpAddress.ToString(), manager.PortNo);
            if (registeredManager == null || registeredManager.ConnectionStatus == status )
            {
                return;
            }

            // The Before value logged is the passed object's status, which can differ from the
            // stored status that passed the check above.
            DpmProviderLog.Information(GetMethodName(), string.Format("ConnectionStatus : Before={0}, After={1}", manager.ConnectionStatus, status));
            manager.ConnectionStatus = status;
            managerDao.Update(manager);
        }

        /// <summary>
        /// Update the connection status of a DPM server.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="updateStatus">The connection status.</param>
        internal static void UpdateDPMServerConnectionStatus(Model.Manager manager, ConnectionStatus updateStatus)
        {
            // The in-memory status is compared first so that no transaction is opened when nothing
            // would change. UpdateConnectionStatus still checks the stored status again inside.
            if ( manager.ConnectionStatus != updateStatus )
            {
                using ( Transaction session = Cmdb.Default.GetTransaction() )
                {
                    UpdateDPMServerConnectionStatus(session, manager, updateStatus);
                    session.Commit();
                }
            }
        }

        /// <summary>
        /// Update the connection status of a DPM server.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="updateStatus">The connection status.</param>
        internal static void UpdateDPMServerConnectionStatus(Transaction session, Model.Manager manager, ConnectionStatus updateStatus)
        {
            // Same in-memory guard as the overload above, for callers that already hold a
            // transaction and commit it themselves.
            if ( manager.ConnectionStatus != updateStatus )
            {
                UpdateConnectionStatus(session, manager, updateStatus);
            }
        }

        /// <summary>
        /// Convert machines to DpmTgtData.
        /// </summary>
        /// <param name="machines">The machines.</param>
        /// <returns>DpmTgtData[]</returns>
        internal static DpmTgtData[] MachineToDpmtgtdata(IEnumerable<Machine> machines)
        {
            // Each machine is converted by the single-machine overload, which opens its own
            // transaction per machine. The output order follows the input enumeration.
            List<DpmTgtData> targets = new List<DpmTgtData>();
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                session.GetDao<Dao.Machine>();
                foreach ( Machine machine in machines )
                {
                    targets.Add(MachineToDpmtgtdata(machine));
                }
            }
            return targets.ToArray();
        }

        /// <summary>
        /// Convert a machine to DpmTgtData.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <returns>DpmTgtData</returns>
        internal static DpmTgtData MachineToDpmtgtdata(Machine machine)
        {
            // Only the primary MAC read from the CMDB, the UUID string and the power-status
            // request flag are filled in. ErrCode and the other fields are left for the DPM call
            // to set.
            DpmTgtData target = new DpmTgtData();
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                target.MacAddress = machineDao.GetPrimaryMacAddress(machine);
                target.Uuid = machine.Uuid.ToString();
                target.GetPowerStatus = IsGetPowerStatus(machine);
            }
            return target;
        }

        /// <summary>
        /// determine whether the power status is acquired from DPM.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsGetPowerStatus(Machine machine)
        {
            // Power status is requested only for machines with none of the Virtual, VmGuest or
            // VmHost bits. Example: a plain physical machine gives true, and a VM host gives
            // false.
            return ( ( machine.Type & MachineType.Virtual ) == 0 )
                && ( ( machine.Type & MachineType.VmGuest ) == 0 )
                && ( ( machine.Type & MachineType.VmHost ) == 0 );
        }

        /// <summary>
        /// Get the target data from DPM.
        /// </summary>
        /// <param name="dpmManager">The DPM manager.</param>
        /// <param name="targets">The targets.</param>
        internal static void GetTargetData(Model.Manager dpmManager, DpmTgtData[] targets)
        {
            // The default overload always writes the collected targets to the log.
            GetTargetData(dpmManager, targets, true);
        }

        /// <summary>
        /// Get the target data from DPM.
        /// </summary>
        /// <param name="dpmManager">The DPM manager.</param>
        /// <param name="targets">The targets.</param>
        /// <param name="IsLogWrite">Whether the targets are written to the log.</param>
        internal static void GetTargetData(Model.Manager dpmManager, DpmTgtData[] targets, bool IsLogWrite)
        {
            // The API call fills the passed targets array in place. Success is judged from the
            // per-target error codes by IsCollectSucceeded, which also updates the manager's
            // connection status. A failure is only logged here, so callers read each target's
            // ErrCode for details.
            string methodName = GetMethodName();
            WinlinuxDpmApi api = new WinlinuxDpmApi();
            api.GetTgtData(dpmManager.IpAddress.ToString(), targets);
            if ( !IsCollectSucceeded(dpmManager, targets) )
            {
                DpmProviderLog.Error(methodName, "ERROR : GetTgtData");
            }
            if ( IsLogWrite )
            {
                DpmProviderLog.DpmTgtDatas(DpmProviderLog.FunctionType.COLLECT, targets, false, false, "GetTargetData");
            }
        }

        /// <summary>
        /// determine whether the collection succeeded and update the connection status.
        /// </summary>
        /// <param name="dpmManager">The DPM manager.</param>
        /// <param name="targets">The targets.</param>
        /// <returns>true:succeeded</returns>
        internal static bool IsCollectSucceeded(Model.Manager dpmManager, DpmTgtData[] targets)
        {
            // Targets are checked in order. The first one with ErrCode 0 marks the manager
            // Connected and returns true, and earlier targets with a connection error code have
            // already marked it Disconnected. Example: codes {7203, 0} write Disconnected, then
            // Connected, and return true. An empty array returns false without touching the
            // status, and each status update runs in its own committed transaction.
            int count = targets.Length;
            for ( int i = 0; i < count; i++ )
            {
                if ( targets[i].ErrCode == 0 )
                {
                    UpdateConnectionStatus(dpmManager, ConnectionStatus.Connected);
                    return true;
                }
                if ( IsConnectedError(targets[i].ErrCode) )
                {
                    UpdateConnectionStatus(dpmManager, ConnectionStatus.Disconnected);
                }
            }
            return false;
        }

        /// <summary>
        /// Connect a machine to the manager.
        /// </summary>
        /// <param name="collectManager">The manager.</param>
        /// <param name="machine">The machine.</param>
        /// <param name="managerType">The type of the manager.</param>
        /// <param name="machineName">The name of the machine.</param>
        internal static void ConnectManager(Model.Manager collectManager, Machine machine, ManagerType managerType, string machineName)
        {
            // If the machine is already linked to a manager of managerType with the same
            // Identifier, nothing is done. Otherwise the link is made only while a reservation on
            // the machine, owned by WinlinuxDpmProvider, is held. If TryCreate fails, only a
            // warning is logged and the machine stays unlinked.
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                foreach ( Model.Manager manager in managerDao.Enumerate(machine, managerType) )
                {
                    if ( manager.Identifier == collectManager.Identifier )
                    {
                        return;
                    }
                }

                Reservation reserved = new Reservation(MappedFileMode.ReadWrite);
                Model.Reservation reservation = new Model.Reservation(machine.Identifier, "WinlinuxDpmProvider");
                if ( !reserved.TryCreate(reservation) )
                {
                    DpmProviderLog.Warning(GetMethodName(), "Failed to get reservation machine:" + GetServerName(machine));
                }
                else
                {
                    // A machine with neither the Physical nor the Logical type is marked Physical
                    // before linking. UpdateSubStatusWhenFound then clears DeletePending, and Lost
                    // where it applies, within the same transaction.
                    if ( ( machine.Type & ( MachineType.Physical | MachineType.Logical ) ) == 0 )
                    {
                        machine.Type |= MachineType.Physical;
                    }
                    UpdateSubStatusWhenFound(session, machine);
                    try
                    {
                        Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                        machineDao.Update(machine);
                        machineDao.Connect(collectManager, machine, machineName);
                        session.Commit();
                    }
                    finally
                    {
                        // The reservation is released in the finally block, so it is deleted even
                        // when Update, Connect or Commit throws. In that case the transaction is
                        // disposed without a commit.
                        reserved.Delete(reservation);
                    }
                }
            }
        }

        /// <summary>
        /// Get the primary MAC address of a machine.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <returns>MAC address</returns>
        internal static string GetMacAddress(Machine machine)
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                // The primary MAC from the CMDB goes through DpmProviderLog.ParameterCheck with
                // this method's name and the field name before it is returned.
                return DpmProviderLog.ParameterCheck(machineDao.GetPrimaryMacAddress(machine), "Utility.GetMacAddress", "MacAddress");
            }
        }

        /// <summary>
        /// Find a machine in CMDB by UUID.
        /// </summary>
        /// <param name="uuidString">UUID</param>
        /// <returns>The machine or null.</returns>
        internal static Machine DiscoverMachineFromDBByUuid(string uuidString)
        {
            if ( string.IsNullOrEmpty(uuidString) )
            {
                return null;
            }

            // Null or empty returns null, but a non-empty string that is not a valid GUID makes
            // the Guid constructor throw FormatException to the caller. The lookup uses the Guid's
            // ToByteArray layout wrapped by CreateUuidList.
            Guid uuid = new Guid(uuidString);
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                return machineDao.ReadByUuidList(ZenvoNor.Utility.CreateUuidList(uuid.ToByteArray()));
            }
        }

        /// <summary>
        /// Find a machine in CMDB by MAC address.
        /// </summary>
        /// <param name="mac">MAC address</param>
        /// <returns>The machine or null.</returns>
        internal static Machine DiscoverMachineFromDBByMac(string mac)
        {
            if ( string.IsNullOrEmpty(mac) )
            {
                return null;
            }

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                // Only the first machine carrying the MAC is returned. Any others with the same
                // address are ignored, in whatever order Find yields them.
                foreach ( Machine machine in machineDao.Find(mac) )
                {
                    return machine;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the valid identifier of a machine for output.
        /// </summary>
        /// <param name="uuid">UUID</param>
        /// <param name="mac">MAC address</param>
        /// <returns>UUID, MAC address or "Empty"</returns>
        internal static string GetStringValidMachineInfo(string uuid, string mac)
        {
            // For log text: the UUID is preferred, then the MAC, then the literal Empty when both
            // are missing.
            if ( string.IsNullOrEmpty(uuid) )
            {
                if ( string.IsNullOrEmpty(mac) )
                {
                    return "Empty";
                }
                return mac;
            }
            return uuid;
        }

        /// <summary>
        /// Set DeletePending to a running machine managed by one manager.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="machine">The machine.</param>
        internal static void SetDeletePending(Transaction session, Machine machine)
        {
            string methodName = GetMethodName();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();

            // Only a running machine with exactly one linked manager and DeletePending not yet set
            // is flagged; with two or more managers nothing changes. The update joins the caller's
            // transaction.
            if ( !machineDao.IsRunning(machine) )
            {
                return;
            }

            if ( ( new List<Model.Manager>(managerDao.Enumerate(machine)).Count == 1 ) && ( ( machine.ManagedSubStatus & ManagedSubStatus.DeletePending ) == 0 ) )
            {
                machine.ManagedSubStatus |= ManagedSubStatus.DeletePending;
                DpmProviderLog.Trace(methodName, string.Format("Machine({0}) DeletePending On", GetServerName(machine)));
                machineDao.Update(machine);
            }
        }

        /// <summary>
        /// Set Lost to a running machine of a physical model.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="machine">The machine.</param>
        /// <returns>true:the machine is running in a physical model</returns>
        internal static bool SetLostPhysicalModel(Transaction session, Machine machine)
        {
            string methodName = GetMethodName();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();

            // Returns true whenever the machine is running inside a physical-model group, even if
            // Lost was already set and nothing was written. False means the machine is not running
            // or not in such a group.
            if ( !machineDao.IsRunning(machine) )
            {
                return false;
            }

            if ( IsPhysicalModel(session, machine) )
            {
                if ( ( machine.ManagedSubStatus & ManagedSubStatus.Lost ) == 0 )
                {
                    machine.ManagedSubStatus |= ManagedSubStatus.Lost;
                    DpmProviderLog.Trace(methodName, string.Format("Machine({0}) Lost On", GetServerName(machine)));
                    machineDao.Update(machine);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clear DeletePending and Lost of a found machine.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="machine">The machine.</param>
        internal static void UpdateSubStatusWhenFound(Transaction session, Machine machine)
        {
            string methodName = GetMethodName();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();

            // DeletePending is cleared unconditionally. Lost is cleared only when the running
            // group is a physical model, the same condition under which SetLostPhysicalModel sets
            // it. Each change is written by its own Update call in the caller's transaction.
            if ( ( machine.ManagedSubStatus & ManagedSubStatus.DeletePending ) != 0 )
            {
                machine.ManagedSubStatus &= ~ManagedSubStatus.DeletePending;
                DpmProviderLog.Trace(methodName, string.Format("Machine({0}) DeletePending Off", GetServerName(machine)));
                machineDao.Update(machine);
            }

            if ( IsPhysicalModel(session, machine) && ( ( machine.ManagedSubStatus & ManagedSubStatus.Lost ) != 0 ) )
            {
                machine.ManagedSubStatus &= ~ManagedSubStatus.Lost;
                DpmProviderLog.Trace(methodName, string.Format("Machine({0}) Lost Off", GetServerName(machine)));
                machineDao.Update(machine);
            }
        }

        /// <summary>
        /// determine whether the machine is running in a physical model.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="machine">The machine.</param>
        /// <returns>Determination result.</returns>
        private static bool IsPhysicalModel(Transaction session, Machine machine)
        {
            // Only the group the machine is currently running in is considered; having no running
            // group counts as not a physical model.
            Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
            ServerGroup group = groupDao.GetRunning(machine);
            if (group != null && group.Type == ServerGroupType.PhysicalModel )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// determine whether the machine is managed by another manager.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="manager">The manager.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsManagedExceptManager(Machine machine, Model.Manager manager)
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                // True at the first linked manager whose Identifier differs from the given one. A
                // machine linked only to that manager, or to none, gives false.
                foreach ( Model.Manager otherManager in session.GetDao<Dao.Manager>().Enumerate(machine) )
                {
                    if ( otherManager.Identifier != manager.Identifier )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Set the DPM owner flag to the NICs known by DPM.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="machine">The machine.</param>
        /// <param name="dpmMacAddress">MAC addresses of DPM.</param>
        internal static void UpdateNicPartsSubStatus(Transaction session, Machine machine, string[] dpmMacAddress)
        {
            string methodName = GetMethodName();
            Dao.Parts partsDao = session.GetDao<Dao.Parts>();

            // DPM reports MACs separated by hyphens. They are upper-cased and re-delimited with
            // colons so they compare exactly with CMDB part addresses. Example: 00-1a-2b-3c-4d-5e
            // becomes 00:1A:2B:3C:4D:5E.
            List<string> dpmAddresses = new List<string>();
            foreach ( string address in dpmMacAddress )
            {
                dpmAddresses.Add(address.ToUpper().Replace('-', ':'));
            }

            foreach ( Parts parts in partsDao.Enumerate(machine, PartsType.Nic) )
            {
                // Only NICs whose address matches and that lack the flag are updated, so repeated
                // calls write nothing. NICs that DPM does not report keep their flag here;
                // DeleteNicParts handles them.
                if ( dpmAddresses.FindAll(dpmAddress => dpmAddress == parts.Address).Count != 0 && ( parts.ManagedSubStatus & ManagedSubStatus.NicOwnerDpm ) == 0 )
                {
                    parts.ManagedSubStatus |= ManagedSubStatus.NicOwnerDpm;
                    DpmProviderLog.Trace(methodName, string.Format("Parts({0}) Owner Dpm On", parts.Address ?? "null"));
                    partsDao.Update(parts);
                }
            }
        }

        /// <summary>
        /// Delete or release the NICs unknown by DPM.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="machine">The machine.</param>
        /// <param name="dpmMacAddress">MAC addresses of DPM.</param>
        internal static void DeleteNicParts(Transaction session, Machine machine, string[] dpmMacAddress)
        {
            string methodName = GetMethodName();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            // Nothing is removed or released while the machine is running.
            if ( machineDao.IsRunning(machine) )
            {
                return;
            }

            Dao.Parts partsDao = session.GetDao<Dao.Parts>();
            List<string> dpmAddresses = new List<string>();
            foreach ( string address in dpmMacAddress )
            {
                dpmAddresses.Add(address.ToUpper().Replace('-', ':'));
            }

            foreach ( Parts parts in partsDao.Enumerate(machine, PartsType.Nic) )
            {
                // The primary NIC, under either location spelling, and any NIC whose address DPM
                // still reports are left untouched.
                if ( parts.Location == "Primary" || parts.Location == "1" )
                {
                    continue;
                }
                if ( dpmAddresses.FindAll(dpmAddress => dpmAddress == parts.Address).Count != 0 )
                {
                    continue;
                }

                // A NIC is deleted only when DPM is its sole owner under DpmMask, no device port
                // refers to it and it has no location. Otherwise a set NicOwnerDpm flag is just
                // cleared. Example: a DPM-only NIC at location 3 is kept and loses the flag.
                if ( ( parts.ManagedSubStatus & ManagedSubStatus.DpmMask ) == ManagedSubStatus.NicOwnerDpm && !IsRelateDevicePort(session, parts) && string.IsNullOrEmpty(parts.Location) )
                {
                    partsDao.Delete(parts);
                    DpmProviderLog.Trace(methodName, string.Format("Parts({0}) Delete", parts.Address ?? "null"));
                }
                else if ( ( parts.ManagedSubStatus & ManagedSubStatus.NicOwnerDpm ) != 0 )
                {
                    parts.ManagedSubStatus &= ~ManagedSubStatus.NicOwnerDpm;
                    DpmProviderLog.Trace(methodName, string.Format("Parts({0}) Owner Dpm Off", parts.Address ?? "null"));
                    partsDao.Update(parts);
                }
            }
        }

        /// <summary>
        /// determine whether the parts are related to a device port.
        /// </summary>
        /// <param name="session">The transaction object.</param>
        /// <param name="parts">The parts.</param>
        /// <returns>Determination result.</returns>
        private static bool IsRelateDevicePort(Transaction session, Parts parts)
        {
            Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
            // True as soon as the enumeration yields a single port.
            foreach ( DevicePort port in portDao.Enumerate(parts) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update the machines found without manager.
        /// </summary>
        internal static void UpdateMachineWithoutManager()
        {
            // Every machine in the CMDB is walked, but only those typed Physical or Logical are
            // considered. One with any linked manager has both bits removed. One with none gets
            // DeletePending, plus Lost when it is Running inside a physical-model group.
            string methodName = GetMethodName();
            DpmProviderLog.Begin(methodName);

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                foreach ( Machine machine in machineDao.Enumerate() )
                {
                    if ( ( machine.Type & MachineType.Physical ) == MachineType.Physical || ( machine.Type & MachineType.Logical ) == MachineType.Logical )
                    {
                        Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                        // Managers are counted through the outer session, but each write uses a
                        // fresh transaction committed at once. A failure later in the loop
                        // therefore leaves earlier machines already updated.
                        if ( new List<Model.Manager>(managerDao.Enumerate(machine)).Count > 0 )
                        {
                            using ( Transaction updateSession = Cmdb.Default.GetTransaction() )
                            {
                                Dao.Machine updateDao = updateSession.GetDao<Dao.Machine>();
                                machine.Type &= ~( MachineType.Physical | MachineType.Logical );
                                updateDao.Update(machine);
                                updateSession.Commit();
                            }
                            continue;
                        }

                        using ( Transaction updateSession = Cmdb.Default.GetTransaction() )
                        {
                            Dao.Machine updateDao = updateSession.GetDao<Dao.Machine>();
                            machine.ManagedSubStatus |= ManagedSubStatus.DeletePending;
                            // RunningStatus is read from the model here, whereas the session
                            // helpers above use machineDao.IsRunning. The physical-model check
                            // still runs through the outer session.
                            if ( machine.RunningStatus == RunningStatus.Running && IsPhysicalModel(session, machine) )
                            {
                                machine.ManagedSubStatus |= ManagedSubStatus.Lost;
                            }
                            updateDao.Update(machine);
                            updateSession.Commit();
                            DpmProviderLog.Trace(GetMethodName(), string.Format("Update ManagedSubStatus to {0} of {1}", machine.ManagedSubStatus.ToString(), GetServerName(machine)));
                        }
                    }
                }
            }

            DpmProviderLog.End(methodName);
        }

        /// <summary>
        /// Convert WWN delimited by hyphens to colon delimited.
        /// </summary>
        /// <param name="wwn">WWN</param>
        /// <returns>Converted WWN or empty</returns>
        internal static string ConvertDelimiterColon(string wwn)
        {
            // The input must be exactly four groups of four hex digits joined by hyphens, in
            // either case. Anything else, including null, logs a warning and returns an empty
            // string.
            string hexPattern = "(\\d|[a-f])";
            if ( wwn == null || !Regex.IsMatch(wwn, string.Format("^{0}{{4}}-{0}{{4}}-{0}{{4}}-{0}{{4}}$", hexPattern), RegexOptions.IgnoreCase) )
            {
                DpmProviderLog.Warning(GetMethodName(), string.Format("WWN({0}) is illegal.", wwn ?? "null"));
                return "";
            }

            // Each match is one pair of hex digits. A hyphen never falls inside a pair because
            // every group has an even length, so the pairs are joined with colons and the trailing
            // colon is removed. Example: 0011-2233-aabb-ccdd becomes 00:11:22:33:aa:bb:cc:dd,
            // keeping the input case.
            MatchCollection matches = Regex.Matches(wwn, "(\\d|[a-f])(\\d|[a-f])", RegexOptions.IgnoreCase);
            StringBuilder builder = new StringBuilder();
            foreach ( Match match in matches )
            {
                builder.Append(match.Value);
                builder.Append(":");
            }
            builder.Remove(builder.Length - 1, 1);
            return builder.ToString();
        }

        /// <summary>
        /// Remove hyphens from WWN.
        /// </summary>
        /// <param name="wwn">WWN</param>
        /// <returns>WWN without delimiter or empty</returns>
        internal static string EraceDelimiter(string wwn)
        {
            // Unlike ConvertDelimiterColon, no format check is made. Only null is rejected, and
            // every hyphen anywhere in the string is removed.
            if ( wwn == null )
            {
                DpmProviderLog.Warning(GetMethodName(), string.Format("WWN({0}) is illegal.", wwn ?? "null"));
                return "";
            }
            return wwn.Replace("-", "");
        }

        /// <summary>
        /// Create the missing parts of a custom profile.
        /// </summary>
        /// <param name="cp">The custom profile.</param>
        /// <returns>The initialized custom profile.</returns>
        internal static CustomProfile InitializeCustomProfile(CustomProfile cp)
        {
            // The passed profile is filled in place and returned; only a null profile yields a new
            // object. Missing sub-objects are created with DomainType None and OperatingSystemType
            // Unknown, and existing ones are left as they are. The prep-data builders below
            // dereference OrganizedDefinition, OsCustomDefinition and OsCustomSetting without null
            // checks.
            CustomProfile profile = cp;
            if (profile == null )
            {
                profile = new CustomProfile();
            }
            if (profile.OrganizedDefinition == null )
            {
                profile.OrganizedDefinition = new OrganizedDefinition();
            }
            if (profile.OsCustomDefinition == null )
            {
                profile.OsCustomDefinition = new OsCustomDefinition();
                profile.OsCustomDefinition.DomainType = DomainType.None;
            }
            if (profile.OsCustomSetting == null )
            {
                profile.OsCustomSetting = new OsCustomSetting();
                profile.OsCustomSetting.OperatingSystemType = OperatingSystemType.Unknown;
            }
            return profile;
        }

        /// <summary>
        /// Get the OS type of a custom profile.
        /// </summary>
        /// <param name="cp">The custom profile.</param>
        /// <returns>OS type</returns>
        internal static OperatingSystemType GetOsType(CustomProfile cp)
        {
            // A null profile and a null setting both map to Unknown, so callers need no null
            // checks of their own.
            if (cp == null )
            {
                return OperatingSystemType.Unknown;
            }
            if (cp.OsCustomSetting == null )
            {
                return OperatingSystemType.Unknown;
            }
            return cp.OsCustomSetting.OperatingSystemType;
        }

        /// <summary>
        /// Get the OS name code of a custom profile.
        /// </summary>
        /// <param name="cp">The custom profile.</param>
        /// <returns>OS name code</returns>
        internal static int GetOsCode(CustomProfile cp)
        {
            // Same null handling as GetOsType, with 0 as the fallback name code.
            if (cp == null )
            {
                return 0;
            }
            if (cp.OsCustomSetting == null )
            {
                return 0;
            }
            return cp.OsCustomSetting.OperatingSystemNameCode;
        }

        /// <summary>
        /// Get the IP address definitions of a custom profile.
        /// </summary>
        /// <param name="cp">The custom profile.</param>
        /// <returns>List of IP address definition</returns>
        internal static List<IpAddressDefinition> GetIpAddressList(CustomProfile cp)
        {
            List<IpAddressDefinition> ipList = new List<IpAddressDefinition>();
            // Only definitions whose NameServerType is Other carry addresses; DNS and WINS
            // definitions are read by SetDnsWinsInfos and the Linux and ESX builders instead. The
            // order follows the profile, and null definitions or address lists are skipped.
            if ( cp.NetworkCustomDefinitions == null )
            {
                return ipList;
            }

            foreach ( NetworkCustomDefinition networkDef in cp.NetworkCustomDefinitions )
            {
                if (networkDef != null && networkDef.NameServerType == NameServerType.Other && networkDef.IpAddressDefinitions != null )
                {
                    foreach ( IpAddressDefinition ipDef in networkDef.IpAddressDefinitions )
                    {
                        ipList.Add(ipDef);
                    }
                }
            }
            return ipList;
        }

        /// <summary>
        /// Create the preparation data for Windows.
        /// </summary>
        /// <param name="m">The machine.</param>
        /// <param name="cp">The custom profile.</param>
        /// <param name="mac">MAC address</param>
        /// <returns>DpmPrepCompData[]</returns>
        internal static DpmPrepCompData[] GetWindowsPrepData(Machine m, CustomProfile cp, string mac)
        {
            // Builds a single-element array for one target. NIC data comes from the machine's
            // general NIC parts plus the profile's addresses, while identity and credentials come
            // from the profile. An empty profile host name is filled with the machine name, and
            // that change is written into cp itself, so later readers of cp see it.
            string className = GetClassName();
            List<Parts> nicList;
            List<IpAddressDefinition> ipList = GetIpAddressList(cp);

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Parts partsDao = session.GetDao<Dao.Parts>();
                // The NIC parts are read into a list before the transaction is disposed.
                nicList = new List<Parts>(partsDao.EnumerateGeneral(m, PartsType.Nic));
            }

            DpmNICInfo[] nicInfoList = GetNicInfoList(ipList, nicList);

            if ( string.IsNullOrEmpty(cp.OsCustomSetting.HostName) )
            {
                DpmProviderLog.Information(className, "HostName is nothing. Use MachineName:" + m.Name);
                cp.OsCustomSetting.HostName = m.Name;
            }

            DpmPrepCompData[] prepData = new DpmPrepCompData[1];
            prepData[0] = new DpmPrepCompData();
            prepData[0].TgtKey = m.Uuid.ToString();
            prepData[0].ServerName = cp.OsCustomSetting.HostName;
            prepData[0].ProductKey = cp.OrganizedDefinition.ProductId;
            // Both the administrator password and the domain password below pass through
            // ZenvoNor.Encoding.Decode before they are placed in the prep data.
            prepData[0].AdminPasswd = ZenvoNor.Encoding.Decode(cp.OsCustomSetting.DefaultPassword);
            prepData[0].MacAddress = mac;
            prepData[0].UserName = cp.OrganizedDefinition.Owner;
            prepData[0].CompName = cp.OrganizedDefinition.Organization;

            // Workgroup fills only WorkName. Domain fills the domain name, account and decoded
            // password. DomainType None leaves all of them unset.
            if ( cp.OsCustomDefinition.DomainType == DomainType.Workgroup )
            {
                prepData[0].WorkName = cp.OsCustomDefinition.NetworkName;
            }
            else if ( cp.OsCustomDefinition.DomainType == DomainType.Domain )
            {
                prepData[0].DomName = cp.OsCustomDefinition.NetworkName;
                prepData[0].DomAccount = cp.OsCustomDefinition.DomainAccount;
                prepData[0].DomPasswd = ZenvoNor.Encoding.Decode(cp.OsCustomDefinition.DomainPassword);
            }

            // SetDnsWinsInfos resets and refills the DNS and WINS lists of every slot, including
            // slots that GetNicInfoList took from its overflow queue. It turns any failure into
            // the NIC OperationException.
            SetDnsWinsInfos(nicInfoList, cp.NetworkCustomDefinitions);
            prepData[0].NICList = nicInfoList;
            prepData[0].OsType = 0;
            prepData[0].ScriptList = new string[0];

            // FirstLogonCommands are passed as command lines in collection order. With no
            // commands, ScriptList stays an empty array rather than null.
            if ( cp.FirstLogonCommands != null && cp.FirstLogonCommands.Count > 0 )
            {
                prepData[0].ScriptList = new string[cp.FirstLogonCommands.Count];
                int i = 0;
                foreach ( FirstLogonCommand command in cp.FirstLogonCommands )
                {
                    prepData[0].ScriptList[i] = command.CommandLine;
                    i++;
                }
            }

            return prepData;
        }

        /// <summary>
        /// Set DNS and WINS servers to the NIC information.
        /// </summary>
        /// <param name="dpmNicInfos">NIC information</param>
        /// <param name="netCustomDefs">Network definitions</param>
        internal static void SetDnsWinsInfos(DpmNICInfo[] dpmNicInfos, IList<NetworkCustomDefinition> netCustomDefs)
        {
            try
            {
                // All three lists are reset first, so a NIC without a matching definition ends up
                // with empty lists instead of earlier values.
                foreach ( DpmNICInfo nicInfo in dpmNicInfos )
                {
                    nicInfo.DnsList = new string[0];
                    nicInfo.Ipv6DnsList = new string[0];
                    nicInfo.WinsList = new string[0];
                }

                foreach ( NetworkCustomDefinition networkDef in netCustomDefs )
                {
                    // NicNumber is one-based, and a number beyond the NIC count is skipped
                    // silently. A 0 throws, and the catch below turns that, a negative number or a
                    // null netCustomDefs into the NIC OperationException. A later definition for
                    // the same NIC and server type replaces an earlier one.
                    if (networkDef == null || networkDef.NicNumber > dpmNicInfos.Length )
                    {
                        continue;
                    }
                    if ( networkDef.NicNumber == 0 )
                    {
                        throw new Exception("NicNumber is 0");
                    }

                    switch ( networkDef.NameServerType )
                    {
                        // A DNS definition goes to the IPv4 or the IPv6 list according to its
                        // IpVersion, WINS ignores the version, and address definitions of type
                        // Other are not used here.
                        case NameServerType.Dns:
                            if ( networkDef.IpVersion == IpVersionType.Version6 )
                            {
                                dpmNicInfos[networkDef.NicNumber - 1].Ipv6DnsList = GetNameServerInfo(networkDef);
                            }
                            else
                            {
                                dpmNicInfos[networkDef.NicNumber - 1].DnsList = GetNameServerInfo(networkDef);
                            }
                            break;
                        case NameServerType.Wins:
                            dpmNicInfos[networkDef.NicNumber - 1].WinsList = GetNameServerInfo(networkDef);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch ( Exception ex )
            {
                DpmProviderLog.Exception(GetMethodName(), ex);
                throw new OperationException( string.Format(Resources.PVM_DPM_SCENARIO_EXEC_NIC_ERR) );
            }
        }

        /// <summary>
        /// Get the name servers of a network definition.
        /// </summary>
        /// <param name="ncd">The network definition.</param>
        /// <returns>Primary and secondary name servers</returns>
        internal static string[] GetNameServerInfo(NetworkCustomDefinition ncd)
        {
            // Returns zero to two entries, primary before secondary. A null address is simply left
            // out, and a tertiary address is not included.
            List<string> servers = new List<string>();
            if ( ncd.PrimaryIpAddress != null )
            {
                servers.Add(ncd.PrimaryIpAddress.ToString());
            }
            if ( ncd.SecondaryIpAddress != null )
            {
                servers.Add(ncd.SecondaryIpAddress.ToString());
            }
            return servers.ToArray();
        }

        /// <summary>
        /// Create the preparation data for Linux.
        /// </summary>
        /// <param name="m">The machine.</param>
        /// <param name="cp">The custom profile.</param>
        /// <param name="mac">MAC address</param>
        /// <returns>DpmPrepLinuxData[]</returns>
        internal static DpmPrepLinuxData[] GetLinuxPrepData(Machine m, CustomProfile cp, string mac)
        {
            // Same NIC assembly and host-name fallback as GetWindowsPrepData, plus a global DNS
            // server list and a server name that includes the domain suffix.
            string className = GetClassName();
            List<Parts> nicList;
            List<IpAddressDefinition> ipList = GetIpAddressList(cp);

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Parts partsDao = session.GetDao<Dao.Parts>();
                nicList = new List<Parts>(partsDao.EnumerateGeneral(m, PartsType.Nic));
            }

            DpmNICInfo[] nicInfoList = GetNicInfoList(ipList, nicList);

            if ( string.IsNullOrEmpty(cp.OsCustomSetting.HostName) )
            {
                DpmProviderLog.Information(className, "HostName is nothing. Use MachineName:" + m.Name);
                cp.OsCustomSetting.HostName = m.Name;
            }

            // Three fixed slots hold the primary, secondary and tertiary servers. Each IPv4 DNS
            // definition overwrites all three, so the last one in the profile wins, and unset
            // positions stay null.
            List<string> dnsList = new List<string>(new string[3]);
            if ( cp.NetworkCustomDefinitions != null )
            {
                foreach ( NetworkCustomDefinition networkDef in cp.NetworkCustomDefinitions )
                {
                    if (networkDef != null && networkDef.NameServerType == NameServerType.Dns && networkDef.IpVersion != IpVersionType.Version6 )
                    {
                        dnsList[0] = networkDef.PrimaryIpAddress != null ? networkDef.PrimaryIpAddress.ToString() : null;
                        dnsList[1] = networkDef.SecondaryIpAddress != null ? networkDef.SecondaryIpAddress.ToString() : null;
                        dnsList[2] = networkDef.TertiaryIpAddress != null ? networkDef.TertiaryIpAddress.ToString() : null;
                    }
                }
            }
            // Remove drops only the first entry equal to an empty string, and null entries are not
            // equal to it. DNSServerList therefore keeps three positions, some possibly null.
            dnsList.Remove(string.Empty);

            DpmPrepLinuxData[] prepData = new DpmPrepLinuxData[1];
            prepData[0] = new DpmPrepLinuxData();
            prepData[0].TgtKey = m.Uuid.ToString();

            // With a DomainSuffix the server name becomes host.suffix. Example: srv01 with suffix
            // lab gives srv01.lab.
            string hostName = cp.OsCustomSetting.HostName;
            if ( !string.IsNullOrEmpty(cp.OsCustomDefinition.DomainSuffix) )
            {
                hostName = string.Format("{0}.{1}", hostName, cp.OsCustomDefinition.DomainSuffix);
            }
            prepData[0].ServerName = hostName;
            prepData[0].MacAddress = mac;
            prepData[0].TimeZone = cp.OrganizedDefinition.TimezoneCustomCode;
            prepData[0].RootPasswd = ZenvoNor.Encoding.Decode(cp.OsCustomSetting.DefaultPassword);
            prepData[0].DNSServerList = new string[dnsList.Count];
            for ( int i = 0; i < dnsList.Count; i++ )
            {
                prepData[0].DNSServerList[i] = dnsList[i];
            }

            SetDnsWinsInfos(nicInfoList, cp.NetworkCustomDefinitions);
            prepData[0].NICList = nicInfoList;
            prepData[0].ScriptList = new string[0];

            if ( cp.FirstLogonCommands != null && cp.FirstLogonCommands.Count > 0 )
            {
                prepData[0].ScriptList = new string[cp.FirstLogonCommands.Count];
                int i = 0;
                foreach ( FirstLogonCommand command in cp.FirstLogonCommands )
                {
                    prepData[0].ScriptList[i] = command.CommandLine;
                    i++;
                }
            }

            return prepData;
        }

        /// <summary>
        /// Create the parameter information for ESX.
        /// </summary>
        /// <param name="m">The machine.</param>
        /// <param name="cp">The custom profile.</param>
        /// <param name="ScenarioName">The scenario name.</param>
        /// <returns>DpmESXParaInfo[]</returns>
        internal static DpmESXParaInfo[] GetESXParaInfo(Machine m, CustomProfile cp, string ScenarioName)
        {
            // Unlike the Windows and Linux builders, no NIC parts are read. Only the first address
            // of NIC 1 and a single DNS server are sent.
            string className = GetClassName();
            List<IpAddressDefinition> ipList = GetIpAddressList(cp);

            if ( string.IsNullOrEmpty(cp.OsCustomSetting.HostName) )
            {
                DpmProviderLog.Information(className, "HostName is nothing. Use MachineName:" + m.Name);
                cp.OsCustomSetting.HostName = m.Name;
            }

            DpmESXParaInfo[] paraInfo = new DpmESXParaInfo[1];
            paraInfo[0] = new DpmESXParaInfo();
            paraInfo[0].SnrName = ScenarioName;
            DpmProviderLog.Information(className, "ScenarioName:" + ScenarioName);

            string hostName = cp.OsCustomSetting.HostName;
            if ( !string.IsNullOrEmpty(cp.OsCustomDefinition.DomainSuffix) )
            {
                DpmProviderLog.Information(className, string.Format("[Domain Suffix] = {0}", cp.OsCustomDefinition.DomainSuffix));
                hostName = string.Format("{0}.{1}", hostName, cp.OsCustomDefinition.DomainSuffix);
            }
            DpmProviderLog.Information(className, string.Format("[host name] = {0}", hostName));
            paraInfo[0].Hostname = hostName;
            paraInfo[0].TimeZone = cp.OrganizedDefinition.TimezoneCustomCode;
            paraInfo[0].RootPasswd = ZenvoNor.Encoding.Decode(cp.OsCustomSetting.DefaultPassword);

            // The first definition with NicNumber 1 and NicIndex 1 supplies the address, mask and
            // gateway. A null gateway leaves GateWay unset.
            foreach ( IpAddressDefinition ipDef in ipList )
            {
                if ( ipDef.NicIndex == 1 && ipDef.NicNumber == 1 )
                {
                    DpmProviderLog.Trace(className, "IpAddress = " + ipDef.IpAddress.ToString());
                    paraInfo[0].IpAddr = ipDef.IpAddress.ToString();
                    paraInfo[0].NetMask = ipDef.NetMask.ToString();
                    if ( ipDef.Gateway == null )
                    {
                        break;
                    }
                    paraInfo[0].GateWay = ipDef.Gateway.ToString();
                    break;
                }
            }

            if ( cp.NetworkCustomDefinitions != null )
            {
                // Each DNS definition, whatever its IP version, overwrites DNSServer with its
                // primary address. The last one wins, and a null primary sets DNSServer to null.
                foreach ( NetworkCustomDefinition networkDef in cp.NetworkCustomDefinitions )
                {
                    if (networkDef != null && networkDef.NameServerType == NameServerType.Dns )
                    {
                        paraInfo[0].DNSServer = networkDef.PrimaryIpAddress != null ? networkDef.PrimaryIpAddress.ToString() : null;
                    }
                }
            }

            return paraInfo;
        }

        /// <summary>
        /// Clear the error status of a machine in DPM.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="machine">The machine.</param>
        internal static void ErrorStatusClear(Model.Manager manager, Machine machine)
        {
            // ExistCheck is false here, so a machine that DPM does not know throws instead of
            // returning false.
            CheckAndClearMachineStatus(manager, machine, false);
        }

        /// <summary>
        /// Check the status of a machine in DPM and clear its error status.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="machine">The machine.</param>
        /// <param name="ExistCheck">Whether a machine unregistered in DPM returns false.</param>
        /// <returns>false:the machine is not registered in DPM</returns>
        internal static bool CheckAndClearMachineStatus(Model.Manager manager, Machine machine, bool ExistCheck)
        {
            string methodName = GetMethodName();
            string macAddress = GetMacAddress(machine);
            WinlinuxDpmApi api = new WinlinuxDpmApi();

            // DPM is queried for this one machine by MAC and UUID, without asking for its power
            // status.
            DpmTgtData[] targets = new DpmTgtData[1];
            targets[0] = new DpmTgtData();
            targets[0].MacAddress = macAddress;
            targets[0].Uuid = machine.Uuid.ToString();
            targets[0].GetPowerStatus = false;

            if ( !api.GetTgtData(manager.IpAddress.ToString(), targets) )
            {
                // With ExistCheck set, error 7483, which IsDeletedMachine logs as the machine not
                // existing in DPM, returns false quietly. Any other failure is logged, marks the
                // manager Disconnected when the code is a connection error, and throws with DPM's
                // error message.
                if ( ExistCheck && targets[0].ErrCode == 7483 )
                {
                    return false;
                }
                DpmProviderLog.Error(methodName, string.Format("ERROR Machine status is off:{0} {1}", GetServerName(machine), machine.Uuid.ToString()));
                if ( IsConnectedError(targets[0].ErrCode) )
                {
                    UpdateConnectionStatus(manager, ConnectionStatus.Disconnected);
                }
                throw new OperationException( string.Format(Resources.PVM_DPM_MACHINE_GETSTATUS_ERR, GetServerName(machine.Name), targets[0].ErrMes) );
            }

            // On success the manager is marked Connected before the status checks below, which may
            // still throw.
            UpdateConnectionStatus(manager, ConnectionStatus.Connected);
            DpmProviderLog.DpmTgtDatas(methodName, targets);

            // ClStatus 1 or 2 aborts with an OperationException that has no message. ClStatus 5 or
            // 6 triggers ResetErrStatus for the same MAC and UUID, and a failed reset also throws.
            // Any other value returns true with nothing reset.
            if ( targets[0].ClStatus == 1 || targets[0].ClStatus == 2 )
            {
                throw new OperationException();
            }

            if ( targets[0].ClStatus == 5 || targets[0].ClStatus == 6 )
            {
                DpmTgtSnr[] tgtSnrs = new DpmTgtSnr[1];
                tgtSnrs[0] = new DpmTgtSnr();
                tgtSnrs[0].MacAddress = macAddress;
                tgtSnrs[0].TgtKey = machine.Uuid.ToString();
                if ( !api.ResetErrStatus(manager.IpAddress.ToString(), tgtSnrs) )
                {
                    throw new OperationException();
                }
            }

            return true;
        }

        /// <summary>
        /// determine whether a DPM server with the IP address is registered.
        /// </summary>
        /// <param name="ipAddress">IP address</param>
        /// <returns>Determination result.</returns>
        internal static bool IsRegisteredManager(IPAddress ipAddress)
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                // Only DpmServer managers are considered, matched by IP address value; the port
                // plays no part.
                foreach ( Model.Manager manager in managerDao.Enumerate(ManagerType.DpmServer) )
                {
                    if ( ipAddress.Equals(manager.IpAddress) )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Update the last collect time of software.
        /// </summary>
        /// <param name="machine">The machine.</param>
        internal static void UpdateLastCollectSoftwareTime(Machine machine)
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                machineDao.NotifyCollectSoftware(machine);
                session.Commit();
            }
        }

        /// <summary>
        /// determine whether it is a logical machine.
        /// </summary>
        /// <param name="type">MachineSubType of argument.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsLogicalMachine(MachineSubType type)
        {
            return ( type & MachineSubType.Logical ) != 0;
        }

        /// <summary>
        /// determine whether the machine is connected to a logical machine.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <returns>Determination result.</returns>
        internal static bool IsConnectedLogicalMachine(Machine machine)
        {
            Machine logicalMachine = null;
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                // True when ReadLogical finds a logical machine linked to this one.
                logicalMachine = machineDao.ReadLogical(machine);
            }

            if (logicalMachine == null )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update the OS name of a machine.
        /// </summary>
        /// <param name="updateMachine">The machine.</param>
        /// <param name="dpmTgtData">The target data of DPM.</param>
        internal static void UpdateOsName(Machine updateMachine, DpmTgtData dpmTgtData)
        {
            string methodName = GetMethodName();
            // A null or empty OS name from DPM never overwrites what the CMDB holds.
            if ( string.IsNullOrEmpty(dpmTgtData.OSName) )
            {
                DpmProviderLog.Trace(methodName, string.Format("dpmTgtData.OSName is {0}. OSName is not update.", dpmTgtData.OSName == null ? "null" : "Empty"));
                return;
            }

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                InstalledSoftware osSoftware = null;
                Dao.InstalledSoftware softwareDao = session.GetDao<Dao.InstalledSoftware>();
                // Only the first OperatingSystem entry is considered. The same name returns
                // without a commit, and a different name is renamed in place. With no such entry,
                // a new one is created for the machine, and the commit below covers either change.
                foreach ( InstalledSoftware software in softwareDao.Enumerate(updateMachine) )
                {
                    if ( software.Type == SoftwareType.OperatingSystem )
                    {
                        if ( software.Name == dpmTgtData.OSName )
                        {
                            return;
                        }
                        string oldOsName = software.Name;
                        osSoftware = software;
                        osSoftware.Name = dpmTgtData.OSName;
                        softwareDao.Update(osSoftware);
                        DpmProviderLog.Trace(methodName, string.Format("Machine: ({0}), OldOsName: ({1}), NewOsName: ({2})", GetServerName(updateMachine), oldOsName ?? "null", dpmTgtData.OSName ?? "null"));
                        break;
                    }
                }

                if (osSoftware == null )
                {
                    DpmProviderLog.Trace(methodName, string.Format("Machine: ({0}), NewOsName: ({1})", GetServerName(updateMachine), dpmTgtData.OSName ?? "null"));
                    osSoftware = new InstalledSoftware();
                    osSoftware.TargetId = updateMachine.Identifier;
                    osSoftware.Type = SoftwareType.OperatingSystem;
                    osSoftware.Name = dpmTgtData.OSName;
                    softwareDao.Create(osSoftware);
                }
                session.Commit();
            }
        }

        /// <summary>
        /// Get the path of the backup image.
        /// </summary>
        /// <param name="imgInfoList">Image information</param>
        /// <returns>Path of the backup image or null</returns>
        internal static string GetBackupImagePath(DpmImgInfo[] imgInfoList)
        {
            // Only BACK and REST images are searched, and the first name ending in .lbr, in any
            // case, is returned. Null is returned when none matches.
            foreach ( DpmImgInfo imgInfo in imgInfoList )
            {
                if ( imgInfo.Img == (uint)DpmImageType.BACK || imgInfo.Img == (uint)DpmImageType.REST )
                {
                    foreach ( string imageName in imgInfo.ImgNameList )
                    {
                        if ( IsBackupImage(imageName) )
                        {
                            return imageName;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// determine whether it is a backup image.
        /// </summary>
        /// <param name="image">Image name</param>
        /// <returns>Determination result.</returns>
        internal static bool IsBackupImage(string image)
        {
            // Matches names ending in .lbr in any case. Example: backup.LBR qualifies and
            // backup.lbr.tmp does not.
            return Regex.IsMatch(image, "\\.lbr$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// determine whether a parameter file is necessary.
        /// </summary>
        /// <param name="imgInfoList">Image information</param>
        /// <returns>Determination result.</returns>
        internal static bool NeedCreateParameterFile(DpmImgInfo[] imgInfoList)
        {
            // No parameter file is needed once any REST image already embeds the MAC, UUID or
            // computer name. An empty list, or one without REST images, still needs one.
            foreach ( DpmImgInfo imgInfo in imgInfoList )
            {
                if ( imgInfo.Img == (uint)DpmImageType.REST )
                {
                    if ( imgInfo.bIncludeMAC || imgInfo.bIncludeUUID || imgInfo.bIncludeCOMPNAME )
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// confirm whether there is a restricted character or not
        /// </summary>
        /// <param name="customProfile"></param>
        /// <returns></returns>
        internal static void CheckParameters(CustomProfile customProfile)
        {
            // Only Windows and Vmware profiles are validated. Other OS types, and a null profile
            // or setting (both read as Unknown), return without checks.
            OperatingSystemType osType = GetOsType(customProfile);
            if ( osType != OperatingSystemType.Windows && osType != OperatingSystemType.Vmware )
            {
                return;
            }
            // The host name is checked for digits only, then for a space, then for a UTF-8 length
            // over 15 bytes, each failure throwing ArgumentException. Example: 16 ASCII letters
            // fail the length check, and so do six characters of three UTF-8 bytes each (18
            // bytes).
            string machineName = customProfile.OsCustomSetting.HostName;

            //confirm whether domain name is inputted only by numbers or not
            if ( Regex.IsMatch(machineName, "^[0-9]+$") )
            {
                DpmProviderLog.Error(GetMethodName(), Resources.PVM_DPM_NAME_NUMBER_ONLY_ERR);
                throw new ArgumentException( Resources.PVM_DPM_NAME_NUMBER_ONLY_ERR );
            }
            // space exist ?
            if ( machineName.Contains( " " ) == true )
            {
                DpmProviderLog.Error(GetMethodName(), Resources.PVM_DPM_NAME_CONTAINS_SPACE_ERR);
                throw new System.ArgumentException( Resources.PVM_DPM_NAME_CONTAINS_SPACE_ERR );
            }
            //The maximum number of bytes of the machine name is 15 bytes
            if ( System.Text.Encoding.UTF8.GetBytes( machineName ).Length > 15 )
            {
                DpmProviderLog.Error(GetMethodName(), Resources.PVM_DPM_NAME_LENGTH_ERR);
                throw new System.ArgumentException( Resources.PVM_DPM_NAME_LENGTH_ERR );
            }
        }
        
        /// <summary>
        /// file name acquire.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        internal static string GetFileName(string filePath)
        {
            string fileName = "";
            try 
            {
                // A failure in Path.GetFileName is logged and yields an empty string instead of an
                // exception.
                fileName = Path.GetFileName(filePath);
            }
            catch(Exception ex)
            {
                DpmProviderLog.Error(GetMethodName(), String.Format( "Could not get name of filePath({0}). {1} ", filePath, ex.Message));
            }
            return fileName;
        }

        /// <summary>
        /// Examine IsApplication
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:IsApplication/false:Not IsApplication</returns>
        internal static bool IsApplication(ScenarioType type)
        {
            // Bit test; in snrTypes the Application, ApplicationPatch and Script entries set
            // IsApplication.
            return (((int)type & (int)ScenarioType.IsApplication) != 0);
        }

        /// <summary>
        /// Examine IsUpdate
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:IsUpdate/false:Not IsUpdate</returns>
        internal static bool IsUpdate(ScenarioType type)
        {
            // Bit test; in snrTypes the ServicePack, HotFix and ApplicationPatch entries set
            // IsUpdate.
            return (((int)type & (int)ScenarioType.IsUpdate) != 0);
        }

        /// <summary>
        /// Examine IsApplication,IsUpdate
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:IsApplication,IsUpdate/false:Not IsApplication,IsUpdate</returns>
        internal static bool IsApplicationUpdate(ScenarioType type)
        {
            return IsApplication(type) || IsUpdate(type);
        }

        /// <summary>
        /// Examine IsDeployFile
        /// </summary>
        /// <param name="type">ScenarioType</param>
        /// <returns>true:IsDeployFile/false:Not IsDeployFile</returns>
        internal static bool IsDeployFile(ScenarioType type)
        {
            // No entry of snrTypes includes IsApplicationData, so types converted by
            // ConvertFuncToSnrType never carry this bit.
            return (((int)type & (int)ScenarioType.IsApplicationData) != 0);
        }

        /// <summary>
        /// Output,Formatting of character string
        /// </summary>
        /// <param name="input">The character string that carries out Formatting</param>
        /// <returns>The character string after Formatting</returns>
        internal static string FormattingOutput(string input)
        {
            // Input longer than twice the configured limit is cut to its first and last limit
            // characters joined by three dots, with line breaks trimmed at the cut. Example: limit
            // 5 and abcdefghijkl (12 characters) give abcde...hijkl; an input of exactly 10
            // characters stays unchanged.
            string output = input;

            //So that length of the execution result log does not increase more than usually.
            int limit = DpmProviderSetting.NumberOfCharacters;
            DpmProviderLog.Trace( GetMethodName(), string.Format("Output num of characters={0}", limit) );
            if ( input.Length > limit * 2 )
            {
                // beginning of input
                string start = input.Substring(0, limit);
                // end of input
                string end = input.Substring(input.Length - limit, limit);
                start = start.TrimEnd(new char[] { '\n', '\r' });
                end = end.TrimStart(new char[] { '\n', '\r' });
                output = start + "..." + end;
            }

            return output;
        }

        /// <summary>
        /// Operation log acquire
        /// </summary>
        /// <param name="exitcode">Return value</param>
        /// <param name="stdout">Standard output</param>
        /// <param name="stderr">Standard error output</param>
        /// <returns>Operational Log</returns>
        internal static string CreateOperationalLog(string exitcode, string stdout, string stderr)
        {
            // Any exception, such as a null stdout or stderr reaching FormattingOutput, is logged
            // and an empty string is returned rather than a partial log.
            string log = "";
            try
            {
                string outStr = FormattingOutput(stdout);
                string errStr = FormattingOutput(stderr);
                log = string.Format("exitcode=[{0}] stdout=[{1}] stderr=[{2}]", exitcode, outStr, errStr);
            }
            catch (Exception ex)
            {
                DpmProviderLog.Exception(GetMethodName(), ex);
            }
            return log;

        }

        /// <summary>
        /// Checks whether or not a file can be appear a scenario.
        /// </summary>
        /// <param name="path">path of the file</param>
        /// <returns>false or true</returns>
        internal static bool IsAvailableDeployFile( string path )
        {
            bool result = false;

            // The path limit counts UTF-8 bytes, not characters, so non-ASCII names reach it
            // sooner. A missing file makes FileInfo.Length throw, and that exception reaches the
            // caller.
            FileInfo fInfo = new FileInfo( path );
            // The maximum length of the file path is 256 bytes.
            byte[] pathBytes = System.Text.Encoding.UTF8.GetBytes( path );
            DpmProviderLog.Trace( GetMethodName(), string.Format( "PathLength={0}, FileSize={1}", pathBytes.Length, fInfo.Length ) );

            // Every condition must hold: a path of at most 256 bytes, a size of at most 104857600
            // bytes (100 × 1024 × 1024), and none of the Hidden, System, Encrypted or Offline
            // attributes. Example: a 257-byte path fails however small the file is.
            if ( ( pathBytes.Length <= maxPathLength )       &&
                 ( fInfo.Length <= maxFileSize )             && 
                 ( ( File.GetAttributes( path ) & FileAttributes.Hidden )    != FileAttributes.Hidden )      &&
                 ( ( File.GetAttributes( path ) & FileAttributes.System )    != FileAttributes.System )      &&
                 ( ( File.GetAttributes( path ) & FileAttributes.Encrypted ) != FileAttributes.Encrypted )   &&
                 ( ( File.GetAttributes( path ) & FileAttributes.Offline )   != FileAttributes.Offline ) )
            {
                result = true;
            }

            DpmProviderLog.Trace( DpmProviderLog.FunctionType.COLLECT, string.Format( "result={0}", result ), "IsAvailableDeployFile" );
            return result;            
        }

        /// <summary>
        /// Checks whether or not a directory can be collect.
        /// </summary>
        /// <param name="path">path of the directory</param>
        /// <returns>false or true</returns>
        internal static bool IsAvailableCollectDirectory( string path )
        {
            bool result = false;

            DirectoryInfo dInfo = new DirectoryInfo( path );
            // Only the System attribute excludes a directory; hidden directories still pass.
            if ( ( dInfo.Attributes & FileAttributes.System ) != FileAttributes.System )
            {
                result = true;
            }
            DpmProviderLog.Trace( DpmProviderLog.FunctionType.COLLECT, string.Format( "result={0}", result ), "IsAvailableCollectDirectory" );
            return result;            
        }

        /// <summary>
        /// judgment whether it is the data of the data replication restore scenario.
        /// </summary>
        /// <param name="snr"></param>
        /// <returns></returns>
        internal static bool IsReplicationRestore( DpmSnrData[] snr )
        {
            bool result = true;

            // Only the first element is examined, and it must exist. Simple gives false, while
            // Unknown and Replication both give true.
            if( snr[0].RestoreType == (uint)RestoreType.Simple )
            {
                result = false;
            }

            DpmProviderLog.Trace( GetMethodName(), string.Format( "result={0}", result ) );

            return result;
        }

        /// <summary>
        /// Get the value of a custom property by setting in the DPM.
        /// The value of the character string stored in CMDB is returned. 
        /// custom properties synchronized with DPM.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machine"></param>
        /// <param name="group"></param>
        /// <param name="definition"></param>
        /// <returns>Dictionary of custom property.</returns>
        internal static Dictionary<string, string> GetCustomProperty( Transaction session, Machine machine, ServerGroup group, ServerDefinition definition )
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // Machine, then group, then host properties are merged, so for the same name a later
            // level overwrites an earlier one. Names are upper-cased with the current culture,
            // which makes the merge case-insensitive. Example: machine ip=a and host IP=b leave
            // IP=b.
            CultureInfo culture = CultureInfo.CurrentCulture;
            List<CustomProperty> machineCustomPropertyList = GetCustomPropertyInMachine( session, machine );
            foreach ( CustomProperty customProperty in machineCustomPropertyList )
            {
                result[customProperty.Name.ToUpper(culture)] = customProperty.Value;
            }

            List<CustomProperty> groupCustomPropertyList = GetCustomPropertyInGroup( session, machine, group );
            foreach ( CustomProperty customProperty in groupCustomPropertyList )
            {
                result[customProperty.Name.ToUpper(culture)] = customProperty.Value;
            }

            List<CustomProperty> hostCustomPropertyList    = GetCustomPropertyInHost( session, machine, definition );
            foreach ( CustomProperty customProperty in hostCustomPropertyList )
            {
                result[customProperty.Name.ToUpper(culture)] = customProperty.Value;
            }

            return result;
        }

        /// <summary>
        /// to obtain a custom property in the host object
        /// </summary>
        /// <remarks>
        /// If a machine has no host definition, an empty list is returned. 
        /// </remarks>
        /// <returns>
        /// list of a custom property
        /// </returns>
        internal static  List<CustomProperty> GetCustomPropertyInHost( Transaction session, Machine machine, ServerDefinition definition )
        {
            List<CustomProperty> result = new List<CustomProperty>();

            // With no definition passed, the machine's server definition is looked up; without
            // either one the list is empty. Only properties carrying the Dpm type bit are kept.
            if (definition == null )
            {
                definition = GetServerDefinition( session, machine );
            }

            if (definition != null )
            {
                Guid definitionId = definition.Identifier;
                Dao.CustomProperty custProDao = session.GetDao<Dao.CustomProperty>();

                foreach ( CustomProperty customProperty in custProDao.EnumerateByTarget( definitionId ) )
                {
                    // target information only synchronized with DPM are loaded.
                    if ( ( customProperty.Type & CustomPropertyType.Dpm ) == CustomPropertyType.Dpm )
                    {
                        result.Add( customProperty );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// to obtain a custom property in the group
        /// </summary>
        /// <remarks>
        /// If either a machine or group is omitted, an empty list is returned. 
        /// </remarks>
        /// <param name="machine">ID of the machine to be connected to a group.</param>
        /// <param name="group">The object of a group.</param>
        /// <param name="session">A transaction Obj.</param>
        /// <returns>
        /// list of a custom property
        /// </returns>
        internal static List<CustomProperty> GetCustomPropertyInGroup( Transaction session, Machine machine, ServerGroup group )
        {
            List<CustomProperty> result = new List<CustomProperty>();

            // The group is resolved through GetServerGroup, which may replace it with its parent,
            // so properties can come from the group above the one passed.
            group = GetServerGroup( session, machine, group );

            if (group != null )
            {
                Guid groupId = group.Identifier;
                Dao.CustomProperty custProDao = session.GetDao<Dao.CustomProperty>();

                foreach ( CustomProperty customProperty in custProDao.EnumerateByTarget( groupId ) )
                {
                    // target information only synchronized with DPM are loaded.
                    if ( ( customProperty.Type & CustomPropertyType.Dpm ) == CustomPropertyType.Dpm )
                    {
                        result.Add( customProperty );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// to obtain a custom property in the machine setting
        /// </summary>
        /// <param name="session">A transaction Obj.</param>
        /// <param name="machine">The identifier of the machine to be connected to a group.</param>
        /// <returns>
        /// list of a custom property
        /// </returns>
        internal static List<CustomProperty> GetCustomPropertyInMachine( Transaction session, Machine machine )
        {
            Guid machineId;
            List<CustomProperty> result = new List<CustomProperty>();

            // A null machine yields an empty list. Properties are filtered by the Dpm bit, as in
            // the group and host variants.
            if (machine != null )
            {
                machineId = machine.Identifier;
                Dao.CustomProperty custProDao = session.GetDao<Dao.CustomProperty>();

                foreach ( CustomProperty customProperty in custProDao.EnumerateByTarget( machineId ) )
                {
                    // target information only synchronized with DPM are loaded.
                    if ( ( customProperty.Type & CustomPropertyType.Dpm ) == CustomPropertyType.Dpm )
                    {
                        result.Add( customProperty );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// to obtain a serve definition by a machine
        /// </summary>
        internal static ServerDefinition GetServerDefinition( Transaction session, Machine machine )
        {
            // Returns whatever Read gives for the machine, possibly null, which the callers here
            // check.
            Dao.ServerDefinition serverDef = session.GetDao<Dao.ServerDefinition>();
            return serverDef.Read( machine );
        }

        /// <summary>
        /// to pack a group object.
        /// </summary>
        /// <remarks>
        /// If including a host object in the definition, the upper group of the group including the relevant host object is always returned. 
        /// </remarks>
        /// <param name="machine">A machine object.</param>
        /// <param name="group">A group object.</param>
        /// <returns>
        /// group object. 
        /// </returns>
        internal static ServerGroup GetServerGroup( Transaction session, Machine machine, ServerGroup group )
        {
            string methodName = GetMethodName();
        
            Dao.ServerGroup serverGrp = session.GetDao<Dao.ServerGroup>();

            // Without a group, the running group of the machine's server definition is used. Any
            // group not of type Host is then replaced by its parent, one level only, while a Host
            // group is returned as it is.
            if (group == null && machine != null )
            {
                ServerDefinition serverDef = GetServerDefinition( session, machine );
                if (serverDef != null )
                {
                    group = serverGrp.GetRunning( serverDef );
                }
            }

            if (group != null && group.Type != ServerGroupType.Host )
            {
                group = serverGrp.GetParent( group );
            }

            return group;
        }

        /// <summary>
        /// convert DpmSnrData to Scenario.
        /// </summary>
        /// <param name="scenario">convert for ScenarioType object. </param>
        /// <param name="dpmSnrData">Scenario data to DPM. </param>
        /// <param name="managerName">Name of the manager.</param>
        internal static void ConvertDpmSnrDataToScenario(Scenario scenario, DpmSnrData dpmSnrData, string managerName)
        {
            if ( String.IsNullOrEmpty( scenario.Name ) )
            {
                scenario.ManagedName = dpmSnrData.Snr.SnrName;
                scenario.Name = string.Format(ScenarioNameFormat, dpmSnrData.Snr.SnrName, managerName);
            }

            // Type and Location are refreshed on every call. Path is set only for backup or
            // restore types, from the first .lbr image, and otherwise keeps its old value.
            scenario.Type = ConvertFuncToSnrType(dpmSnrData.Func);
            if ( IsBackup( scenario.Type ) || IsRestore( scenario.Type ) )
            {
                scenario.Path = GetBackupImagePath( dpmSnrData.ImgList );
            }
            scenario.Location = dpmSnrData.SnrGroupPath;
        }

        /// <summary>
        /// to obtain the name of a manager.
        /// </summary>
        /// <param name="manager">A manager.</param>
        /// <returns>Host name or ip address.</returns>
        internal static string GetManagerName( Model.Manager manager )
        {
            // The host name is preferred over the IP text; this is the manager name that scenario
            // and image names embed.
            if ( !String.IsNullOrEmpty( manager.HostName ) )
            {
                return manager.HostName;
            }

            return manager.IpAddress.ToString();
        }

        /// <summary>
        /// Update a manager.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="updatePassword">Is update password</param>
        internal static void UpdateManager( Model.Manager manager, bool updatePassword )
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Manager dao = session.GetDao<Dao.Manager>();
                dao.Update(manager, updatePassword);

                session.Commit();
            }
        }

        /// <summary>
        /// Set Manager Data.
        /// </summary>
        /// <param name="updatePassword">Is update password</param>
        internal static void SetManagerData(Manager manager, bool updatePassword, string productName, string version)
        {
            // Empty product or version values never overwrite stored ones. A write happens only
            // when at least one field actually changed, and it goes through UpdateManager's own
            // committed transaction.
            bool isNeedUpdate = false;
            if ( !string.IsNullOrEmpty( productName ) && ( manager.ProductName != productName ) )
            {
                manager.ProductName = productName;
                isNeedUpdate = true;
            }
            if ( !string.IsNullOrEmpty( version ) && ( manager.Version != version ) )
            {
                manager.Version = version;
                isNeedUpdate = true;
            }

            if ( isNeedUpdate )
            {
                // Not use the existing connection, in order to update PortStatus, ProductName, Version of DPM.
                Utility.UpdateManager(manager, updatePassword);
            }
        }

        /// <summary>
        /// Create uri for DPM
        /// </summary>
        /// <param name="scheme">Scheme</param>
        /// <param name="host">Host address</param>
        /// <param name="port">Host port</param>
        internal static Uri CreateDpmUrl(string scheme, string host, int port)
        {
            if ( port > 0 )
            {
                return new Uri( string.Format( "{0}://{1}:{2}/DPM/Default.aspx", scheme, host, port ) );
            }
            return new Uri( string.Format( "{0}://{1}/DPM/Default.aspx", scheme, host ) );
        }

        /// <summary>
        /// returns SAN Boot Server Name
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static String GetServerName(Machine machine)
        {
            // A null machine or an empty name gives an empty string. Otherwise the result is Name,
            // with /UnitName appended when a unit name exists, for example srv01/unit2.
            if ( (machine == null ) || String.IsNullOrEmpty( machine.Name ) )
            {
                return "";
            }

            if ( String.IsNullOrEmpty( machine.UnitName ) )
            {
                return machine.Name;
            }
            return machine.Name + "/" + machine.UnitName;
        }
        /// <summary>
        /// Maps null or empty to an empty string for log text, without the unit-name handling of
        /// the machine overload.
        /// </summary>
        internal static String GetServerName(string name)
        {
            if ( String.IsNullOrEmpty( name ) )
            {
                 return "";
            }
            return name;
        }

        /// <summary>
        /// acquire the last scenario image
        /// </summary>
        /// <param name="scenario">scenario</param>
        internal static ScenarioImage GetLastScenarioImage( Scenario scenario )
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.ScenarioImage imageDao = session.GetDao<Dao.ScenarioImage>();
                // The last image in Enumerate's order is returned, or null when the scenario has
                // none, so which image counts as the newest depends on that order.
                List<ScenarioImage> image  = new List<ScenarioImage>( imageDao.Enumerate( scenario ) );

                if ( (image == null) || (image.Count <= 0) )
                {
                    return null;
                }

                // If there are newest scenario image
                return image[image.Count - 1];
            }
        }
        /// <summary>
        /// MAC address check
        /// </summary>
        internal static bool CheckMacAddress(Machine machine, string address, Transaction session)
        {
            string methodName = GetMethodName();

            Dao.Parts dao = session.GetDao<Dao.Parts>();

            // False when the address already belongs to one of this machine's NICs, or when any
            // machine is found carrying it, which is logged as a conflict. True means the address
            // is unused. The comparison is exact, so the address must already be in CMDB form.
            foreach ( Parts parts in dao.Enumerate(machine, PartsType.Nic) )
            {
                if ( parts.Address == address )
                {
                    return false;
                }
            }

            Dao.Machine dao2 = session.GetDao<Dao.Machine>();
            foreach ( Machine mc in dao2.Find(address) )
            {
                DpmProviderLog.Warning(methodName, string.Format("{0} is already exist({1})", address, GetServerName(mc) ));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Primary NIC MAC address update
        /// </summary>
        internal static void UpdatePrimaryNicParts(Machine machine, string address, Transaction session)
        {
            string methodName = GetMethodName();

            Model.PartsGroup nicGroup = null;
            Dao.PartsGroup dao1 = session.GetDao<Dao.PartsGroup>();
            // The machine's first NetworkInterface parts group is used. If there is none, one is
            // created and linked to the machine so that a new NIC below has a group to join.
            foreach ( Model.PartsGroup group in dao1.Enumerate(machine) )
            {
                if ( group.Type == PartsGroupType.NetworkInterface )
                {
                    nicGroup = group;
                    break;
                }
            }
            if (nicGroup == null ) // Network Interface Group is not found
            {
                nicGroup = new Model.PartsGroup();
                nicGroup.Type = PartsGroupType.NetworkInterface;
                dao1.Create(nicGroup);
                PartsGroupCollection groups = new PartsGroupCollection();
                groups.Add(nicGroup);
                dao1.Connect(machine, groups);
            }

            Dao.Parts dao2 = session.GetDao<Dao.Parts>();
            bool createPrimaryNic = true;
            // Only the first NIC at location Primary or 1 is examined. With no address it receives
            // this one and the DPM owner flag. With a different address it loses its location and
            // a new primary is created. With the same address nothing changes, and when no such
            // NIC exists a new primary is created as well.
            foreach ( Parts parts in dao2.Enumerate(machine, PartsType.Nic) )
            {
                if ( parts.Location == "Primary" || parts.Location == "1" )
                {
                    createPrimaryNic = false;
                    if ( parts.Address == null )
                    {
                        DpmProviderLog.Information(methodName, string.Format("Machine({0}):Primary NIC MAC Address add to {1}.", machine.Name, address));
                        parts.Address = address;
                        if ( ( parts.ManagedSubStatus & ManagedSubStatus.NicOwnerDpm ) == 0 )
                        {
                            parts.ManagedSubStatus |= ManagedSubStatus.NicOwnerDpm;
                            DpmProviderLog.Trace(methodName, string.Format("Parts({0}) Owner Dpm On", parts.Address ?? "null"));
                        }
                        dao2.Update(parts);
                        break;
                    }
                    else if ( parts.Address != address )
                    {
                        createPrimaryNic = true;
                        DpmProviderLog.Information(methodName, string.Format("Machine({0}):Primary NIC MAC Address change from {1} to {2}.", machine.Name, parts.Address, address));
                        // The location of the old primary NIC is cleared.
                        parts.Location = null;
                        dao2.Update(parts);
                        break;
                    }
                    break;
                }
            }
            // The new primary gets location 1, is marked Managed, is owned by DPM as a physical
            // NIC, and joins the interface group found or created above.
            if ( createPrimaryNic )
            {
                Model.Parts nicParts = new Model.Parts();
                nicParts.Address = address;
                nicParts.Location = "1";
                nicParts.Type = PartsType.Nic;
                nicParts.ManagedStatus = ManagedStatus.Managed;
                nicParts.ManagedSubStatus = ManagedSubStatus.NicOwnerDpm | ManagedSubStatus.Physical;
                dao2.Create(nicParts);
                PartsCollection nicParts2 = new PartsCollection();
                nicParts2.Add(nicParts);
                dao2.Connect(nicGroup, nicParts2);
            }
        }

        /// <summary>
        /// Secondary third and subsequent MAC address update
        /// </summary>
        internal static void UpdateOtherNicParts(Machine machine, string[] addressList, Transaction session)
        {
            Dao.Machine dao1 = session.GetDao<Dao.Machine>();

            // DPM addresses are normalized to upper case with colons, then kept only if
            // CheckMacAddress finds them unused, so repeated calls add nothing new.
            List<string> newAddresses = new List<string>();
            foreach ( string dpmAddress in addressList )
            {
                // DPM Address(others) To CMDB Address
                string cmdbAddress = dpmAddress.ToUpper().Replace('-', ':');

                // Check Parts
                if ( CheckMacAddress(machine, cmdbAddress, session) )
                {
                    newAddresses.Add(cmdbAddress);
                }
            }
            if ( newAddresses.Count > 0 )
            {
                Dao.Parts dao2 = session.GetDao<Dao.Parts>();

                // New NICs get no location and join the machine's first NetworkInterface group.
                // Unlike UpdatePrimaryNicParts, no group is created here.
                Model.PartsGroup group = null;
                Dao.PartsGroup dao3 = session.GetDao<Dao.PartsGroup>();
                foreach ( Model.PartsGroup group2 in dao3.Enumerate(machine) )
                {
                    if ( group2.Type == PartsGroupType.NetworkInterface )
                    {
                        group = group2;
                        break;
                    }
                }
                PartsCollection parts = new PartsCollection();
                foreach ( string newAddress in newAddresses )
                {
                    Model.Parts nic = new Model.Parts();
                    nic.Address = newAddress;
                    nic.Type = PartsType.Nic;
                    nic.ManagedStatus = ManagedStatus.Managed;
                    nic.ManagedSubStatus = ManagedSubStatus.NicOwnerDpm | ManagedSubStatus.Physical;
                    dao2.Create(nic);
                    parts.Add(nic);
                }
                dao2.Connect(group, parts);
            }
        }

        /// <summary>
        /// UUID check and update
        /// </summary>
        internal static bool UuidCheck(System.Guid uuid, Transaction session)
        {
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            // ExtendedParameterFlag is cleared on this DAO before the read. The result is true
            // only when no machine holds the UUID, so it can be assigned without creating a
            // duplicate.
            machineDao.ExtendedParameterFlag = false;
            Model.Machine matchMachine = machineDao.ReadByUuidList(ZenvoNor.Utility.CreateUuidList(uuid.ToByteArray()));
            if (matchMachine != null )
            {
                DpmProviderLog.Trace(GetMethodName(), "Exist same uuid:" + uuid.ToString());
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Convert TgtData to TgtSnr.
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static DpmTgtSnr ConvertToDpmTgtSnr( Machine machine )
        {
            // The MAC lookup opens its own transaction on every call.
            return new DpmTgtSnr()
            { 
                TgtKey = machine.Uuid.ToString(), 
                MacAddress = GetMacAddress( machine ) 
            };
        }

        /// <summary>
        /// Convert TgtData to TgtSnr.
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="scenarioName"></param>
        /// <returns></returns>
        internal static DpmTgtSnr ConvertToDpmTgtSnr( Machine machine, string scenarioName )
        {
            DpmTgtSnr tgtSnr = ConvertToDpmTgtSnr( machine );
            tgtSnr.SnrName = scenarioName.Split( new char[]{ '/' } )[ 0 ];
            return tgtSnr;
        }

        /// <summary>
        /// Convert machines of each group to DpmComputerMoveInfo.
        /// </summary>
        /// <param name="machines"></param>
        /// <returns></returns>
        internal static List<DpmComputerMoveInfo> ConvertToDpmComputerMoveInfo( Dictionary<string, List<Machine>> machines )
        {
            List<DpmComputerMoveInfo> movingList = new List<DpmComputerMoveInfo>();
            DpmComputerMoveInfo dpmTarget;
            List<DpmTgtSnr> dpmTgtList;
            // One move entry is built per dictionary key, the key being the target group path and
            // the value that group's machines. Each machine costs a MAC lookup in its own
            // transaction.
            foreach ( KeyValuePair<string, List<Machine>> item in machines )
            {
                dpmTarget   = new DpmComputerMoveInfo();
                dpmTgtList  = new List<DpmTgtSnr>();
                foreach ( Machine machine in item.Value )
                {
                    dpmTgtList.Add( ConvertToDpmTgtSnr( machine ));
                }
                dpmTarget.GroupPath = item.Key;
                dpmTarget.TgtList   = dpmTgtList.ToArray();
                movingList.Add( dpmTarget );
            }
            return movingList;
        }

        /// <summary>
        /// Get powerStatus
        /// </summary>
        /// <param name="powerStatus"></param>
        /// <returns></returns>
        internal static PowerStatus GetPowerStatus(uint powerStatus)
        {
            // Raw codes 1 and 2 map to On and Off, while 0 and any other value map to Unknown;
            // casting an undefined number to an enum succeeds and then falls to the default
            // branch.
            DpmPowerStatus dpmPowerStatus = ( DpmPowerStatus )powerStatus;

            switch ( dpmPowerStatus )
            {
                case DpmPowerStatus.On:
                    return ZenvoNor.PowerStatus.On;
                case DpmPowerStatus.Off:
                    return ZenvoNor.PowerStatus.Off;
                case DpmPowerStatus.Unknown:
                default:
                    return ZenvoNor.PowerStatus.Unknown;
            }
        }

        /// <summary>
        /// Get OperatingSystemStatus
        /// </summary>
        /// <param name="powerStatus"></param>
        /// <returns></returns>
        internal static OperatingSystemStatus GetOperatingSystemStatus(uint powerStatus)
        {
            // Same raw code mapping for the OS status: 1 is running, 2 is not running, and
            // anything else is unknown.
            DpmPowerStatus dpmPowerStatus = (DpmPowerStatus)powerStatus;

            switch ( dpmPowerStatus )
            {
                case DpmPowerStatus.On:
                    return ZenvoNor.OperatingSystemStatus.RUNNING;
                case DpmPowerStatus.Off:
                    return ZenvoNor.OperatingSystemStatus.NOT_RUNNING;
                case DpmPowerStatus.Unknown:
                default:
                    return ZenvoNor.OperatingSystemStatus.UNKNOWN;
            }
        }

        /// <summary>
        /// IdentName wins when present; otherwise ServerName is returned, which may itself be
        /// empty.
        /// </summary>
        internal static string GetMachineName( DpmTgtData tgtData )
        {
            if ( !String.IsNullOrEmpty( tgtData.IdentName ) )
            {
                return tgtData.IdentName;
            }

            return tgtData.ServerName;
        }

        /// <summary>
        /// Returns null for a missing key rather than throwing; the caller's transaction is used
        /// for the read.
        /// </summary>
        internal static string GetGeneralParameter( Transaction session, string key )
        {
            Dao.GeneralParameter generalParameterDao = session.GetDao<Dao.GeneralParameter>();
            Model.GeneralParameter generalParameter = generalParameterDao.Read( key );
            if (generalParameter == null ) return null;
            return generalParameter.Value;
        }

        /// <summary>
        /// The key must already exist: the stored record is read, changed and written back in a
        /// committed transaction, and no record is created.
        /// </summary>
        internal static void UpdateGeneralParameter( string key, string value )
        {
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.GeneralParameter generalParameterDao = session.GetDao<Dao.GeneralParameter>();
                Model.GeneralParameter generalParameter = generalParameterDao.Read( key );
                generalParameter.Value = value;
                generalParameterDao.Update( generalParameter );
                session.Commit();
            }
        }

        /// <summary>
        /// update scenario name.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <remarks>
        /// When the manager name changes, the names of its scenarios are updated.
        /// </remarks>
        internal static void UpdateScenarioName( Model.Manager manager )
        {
            // Every scenario of the manager is renamed from its ManagedName and the manager's
            // current name, and all updates are committed together.
            string managerName = GetManagerName( manager );
            
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
                foreach ( Model.Scenario scenario in scenarioDao.Enumerate( manager ) )
                {
                    scenario.Name = string.Format( ScenarioNameFormat, scenario.ManagedName, managerName );
                    scenarioDao.Update( scenario );
                }
                session.Commit();
            }
        }

        /// <summary>
        /// Get UUID or MacAddress of DpmTgtData
        /// </summary>
        /// <param name="tgt"></param>
        /// <returns></returns>
        internal static string GetMachineInfo( DpmTgtSnr tgt )
        {
            // TgtKey, which ConvertToDpmTgtSnr fills with the UUID string, is preferred; the MAC
            // is the fallback for log text.
            if ( !String.IsNullOrEmpty( tgt.TgtKey ) )
            {
                return tgt.TgtKey;
            }
            else
            {
                return tgt.MacAddress;
            }
        }

        /// <summary>
        /// A UUID from DPM is adopted only when the machine has none yet, the value parses, the
        /// machine is not protected, and UuidCheck finds no other machine with it. A null UUID
        /// passes the first test and is rejected by TryConvert with a warning. The transaction
        /// serves only that read and is not committed, and every change is made to the in-memory
        /// machine without writing it to the CMDB.
        /// </summary>
        internal static void UpdateMachineModel( Machine machine, DpmTgtData data )
        {
            string methodName = GetMethodName();
            var isGetPowerStatus = IsGetPowerStatus( machine );
            if ( data.Uuid != string.Empty && machine.Uuid == System.Guid.Empty )
            {
                Guid uuid = System.Guid.Empty;
                // UUID check and update
                if ( TryConvert( data.Uuid, ref uuid ) )
                {
                    using ( Transaction session = Cmdb.Default.GetTransaction() )
                    {
                        if ( !machine.ProtectFlag )
                        {
                            if ( UuidCheck( uuid, session ) )
                            {
                                DpmProviderLog.Trace( methodName, "Update UUID:" + uuid.ToString() );
                                machine.Uuid = uuid;
                            }
                        }
                    }
                }
            }

            // Only a machine whose managers are all DpmServer takes its name and power status from
            // DPM. A reported Off while the machine is marked On becomes Unknown rather than Off,
            // as in the two-argument GetPowerStatus. Example: model On and raw code 2 give
            // PowerStatus Unknown and OS status NOT_RUNNING.
            if ( Utility.IsManagedOnlyByDpm( machine ) )
            {
                DpmProviderLog.Trace( methodName, "Update ServerName:" + data.ServerName );

                machine.Name = GetMachineName( data );
                if ( ( machine.PowerStatus == PowerStatus.On ) && ( GetPowerStatus( data.PowerStatus ) == PowerStatus.Off ) )
                {
                    machine.PowerStatus = PowerStatus.Unknown;
                }
                else
                {
                    machine.PowerStatus = GetPowerStatus( data.PowerStatus );
                }
                machine.OperatingSystemStatus = GetOperatingSystemStatus( data.PowerStatus );
          
            }
            else if ( isGetPowerStatus )
            {
                // Other machines keep their name and power status and take only the OS status, and
                // only when they are neither virtual nor VM hosts.
                DpmProviderLog.Trace( methodName, "Machine is not VM. Update OperatingSystemStatus:" + data.ServerName );
                machine.OperatingSystemStatus = GetOperatingSystemStatus( data.PowerStatus );
            }
        }

        /// <summary>
        /// Only error 7483 counts as deleted. Every other code, including connection errors,
        /// returns false.
        /// </summary>
        internal static bool IsDeletedMachine( Machine machine, DpmTgtData dpmTgtData )
        {
            if ( dpmTgtData.ErrCode == 7483 )
            {
                DpmProviderLog.Warning( GetMethodName(), string.Format( "The machine({0}) did not exist in DPM. (UUID: {1})", GetServerName( machine ), machine.Uuid.ToString() ) );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any nonzero code is logged together with DPM's message and gives false.
        /// </summary>
        internal static bool CanGetData( Machine machine, DpmTgtData dpmTgtData )
        {
            if ( dpmTgtData.ErrCode == 0 )
            {
                return true;
            }
            else
            {            
                string methodName = GetMethodName();
                DpmProviderLog.Error( methodName, string.Format("Could not get the information of the machine({0}) from DPM. (UUID: {1})", GetServerName(machine), machine.Uuid.ToString()) );
                DpmProviderLog.Error( methodName, string.Format("Cause:{0}, {1}", dpmTgtData.ErrCode.ToString(), dpmTgtData.ErrMes));
                return false;
            }
        }

        /// <summary>
        /// An On-to-Off change is reported as Unknown rather than Off; every other combination
        /// passes the new status through.
        /// </summary>
        internal static PowerStatus GetPowerStatus( Machine machine, PowerStatus powerStatus )
        {
            if ( machine.PowerStatus == PowerStatus.On && powerStatus == PowerStatus.Off )
            {
                return PowerStatus.Unknown;
            }
            else
            {
                return powerStatus;
            }
        }

        /// <summary>
        /// The stored reservation for id is deleted only when it exists and belongs to owner, so
        /// another owner's reservation survives. The passed model is the one handed to Delete.
        /// </summary>
        internal static void DeleteReservation( Guid id, string owner, Reservation reservationClass, Model.Reservation reservationModel )
        {
            Model.Reservation reservationDataModel = reservationClass.Read( id );
            if ( (reservationDataModel != null ) && reservationDataModel.Owner == owner )
            {
                reservationClass.Delete( reservationModel );
            }
        }

        /// <summary>
        /// These sub-status helpers read or change bits on the in-memory object only. The Clear
        /// methods also log the change, but none of them writes to the CMDB.
        /// </summary>
        internal static bool IsDeletePending( Machine machine )
        {
            return ( machine.ManagedSubStatus & ManagedSubStatus.DeletePending ) != 0;
        }

        internal static void ClearDeletePending( Machine machine )
        {
            machine.ManagedSubStatus &= ~ManagedSubStatus.DeletePending;
            DpmProviderLog.Trace( GetMethodName(), string.Format( "Machine({0}) DeletePending Off", GetServerName( machine ) ) );
        }

        internal static bool IsLost( Machine machine )
        {
            return ( machine.ManagedSubStatus & ManagedSubStatus.Lost ) != 0;
        }

        internal static void ClearLost( Machine machine )
        {
            machine.ManagedSubStatus &= ~ManagedSubStatus.Lost;
            DpmProviderLog.Trace( GetMethodName(), string.Format( "Machine({0}) Lost Off", GetServerName( machine ) ) );
        }

        /// <summary>
        /// Any NicOwnerDpm bit counts, even alongside other owner bits, unlike IsManagedOnlyByDpm,
        /// which requires DPM to be the only owner.
        /// </summary>
        internal static bool IsManagedByDpm( Parts parts )
        {
            return ( parts.ManagedSubStatus & ManagedSubStatus.NicOwnerDpm ) != 0;
        }

        internal static void ClearManagedByDpm( Parts parts )
        {
            parts.ManagedSubStatus &= ~ManagedSubStatus.NicOwnerDpm;
            DpmProviderLog.Trace( GetMethodName(), string.Format( "Parts({0}) Owner Dpm Off", parts.Address ?? "null" ) );
        }

        /// <summary>
        /// Sets the flag without logging, unlike ClearManagedByDpm, and without persisting the
        /// part.
        /// </summary>
        internal static void AddManagedByDpm( Parts parts )
        {
            // NIC could be used and operated exclusively only DPM
            parts.ManagedSubStatus |= ManagedSubStatus.NicOwnerDpm;
        }

        /// <summary>
        /// True only when NicOwnerDpm is the only bit set within DpmMask, the same test
        /// DeleteNicParts applies before deleting a NIC.
        /// </summary>
        internal static bool IsManagedOnlyByDpm( Parts parts )
        {
            return ( parts.ManagedSubStatus & ManagedSubStatus.DpmMask ) == ManagedSubStatus.NicOwnerDpm;
        }

        /// <summary>
        /// The file is read and the datum is returned. 
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>Read data</returns>
        internal static string GetFileData( string filePath )
        {
            string ret = null;
            try
            {
                using ( var fs = new FileStream( filePath, FileMode.Open, FileAccess.Read ) )
                using ( var sr = new StreamReader( fs ) )
                {
                    ret = sr.ReadToEnd();
                }
            }
            catch ( Exception ex )
            {
                DpmProviderLog.Exception( GetMethodName(), ex );
            }
            return ret;
        }

        /// <summary>
        /// Maps a NIC location to its number: empty is 0, Primary is 1, a numeric string gives its
        /// value, and anything unparsable gives 0 after logging. A result of 0 means no usable
        /// location. Example: 3 gives 3, and eth0 gives 0.
        /// </summary>
        internal static int NicLocationToInt( Parts nicParts )
        {
            if ( String.IsNullOrEmpty( nicParts.Location ) )
            {
                return 0;
            }
            else if ( nicParts.Location == "Primary" )
            {
                return 1;
            }

            int location = 0;
            try
            {
                location = Int32.Parse( nicParts.Location );
            }
            catch
            {
                DpmProviderLog.Error( GetMethodName(), string.Format( "Location({0}) of NIC({1}) could not parse to int.", nicParts.Location, nicParts.Address ) );
            }

            return location;
        }

        /// <summary>
        /// Case-insensitive check that the extension is .xml, so data.XML passes. A path that
        /// Path.GetExtension cannot handle is logged and gives false.
        /// </summary>
        internal static bool IsXmlFile( string filePath )
        {
            try
            {
                string ext = Path.GetExtension( filePath );
                return string.Compare( ext, ".xml", true ) == 0;
            }
            catch
            {
                DpmProviderLog.Error( GetMethodName(), string.Format( "Could not get extension of filePath({0}).", filePath ) );
                return false;
            }
        }

        /// <summary>
        /// Returns NIC numbers mapped to MACs and sorted by number, or null when the machine has no
        /// NIC parts. A NIC with a location keeps it as its number and removes that number from the
        /// profile's address NIC numbers. The remaining numbers then take location-less MACs in
        /// order until either list runs out.
        /// </summary>
        internal static SortedDictionary<int, string> GetMacAddressList( Machine machine, CustomProfile customProfile )
        {
            Dictionary<int, string> nicMacList = new Dictionary<int, string>();

            List<Parts> nicPartsList = CmdbUtility.GetNicParts( machine );

            if ( ( nicPartsList == null ) || ( nicPartsList.Count == 0 ) )
            {
                return null;
            }

            List<int> nicNumberList = customProfile.GetNicNumbers( NameServerType.Other );

            List<string> macAddressList = new List<string>();

            foreach ( Parts nicParts in nicPartsList )
            {
                int location = NicLocationToInt( nicParts );
                // Example: a NIC at location 1 with MAC A, two NICs without location (B and C),
                // and profile numbers 1, 2, 3 give 1=A, 2=B, 3=C. Two NICs with the same location
                // make Dictionary.Add throw ArgumentException.
                if ( location != 0 )
                {
                    // Add a NIC with location information to nicMacList
                    nicMacList.Add( location, nicParts.Address );
                    nicNumberList.Remove( location );
                }
                else
                {
                    // A NIC with empty location information is added to macList
                    macAddressList.Add( nicParts.Address );
                }
            }

            int j = 0;
            foreach ( int nicNumber in nicNumberList )
            {
                if ( ( macAddressList.Count ) <= j )
                {
                    break;
                }
                // Add a NIC with empty location information to a remaining NIC number
                nicMacList.Add( nicNumber, macAddressList[j] );
                j++;
            }

            SortedDictionary<int, string> sortedNicMacList = new SortedDictionary<int, string>( nicMacList );

            return sortedNicMacList;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture and throws FormatException on text it cannot
        /// read. The image name becomes Path as it is, and the name through ScenarioNameFormat with
        /// the manager name added. BackupImageType is cast directly from the raw value.
        /// </summary>
        internal static Model.ScenarioImage ConvertDpmImageInfoToScenarioImage( DpmImageInfo info, string managerName )
        {
            return new Model.ScenarioImage()
            {
                Name            = string.Format( ScenarioNameFormat, info.ImageName, managerName ),
                CreateTime      = DateTime.Parse( info.CreateDateTime ),
                Description     = string.Empty,
                Path            = info.ImageName,
                FormatType      = FormatType.DpmImage,
                BackupImageType = ( BackupImageType )info.BackupImageType
            };
        }

        /// <summary>
        /// Returns the images of the manager's built-in backup scenario, or an empty list when
        /// GetBuiltinScenario finds none.
        /// </summary>
        internal static List<Model.ScenarioImage> EnumerateBackupImage( Model.Manager manager, Transaction session )
        {
            List<Model.ScenarioImage> images = new List<Model.ScenarioImage>();
            Model.Scenario scenario = null;
            Dao.ScenarioImage imageDao = session.GetDao<Dao.ScenarioImage>();

            scenario = GetBuiltinScenario( manager, session );
            if (scenario == null )
            {
                return images;
            }

            foreach ( Model.ScenarioImage image in imageDao.Enumerate( scenario ) )
            {
                images.Add( image );
            }

            return images;
        }

        /// <summary>
        /// The first scenario whose ManagedName, up to its first slash, equals System_Backup is
        /// taken as the built-in one. Null is returned when no scenario matches.
        /// </summary>
        internal static Model.Scenario GetBuiltinScenario( Model.Manager manager, Transaction session )
        {
            Dao.Scenario scnDao = session.GetDao<Dao.Scenario>();
            Model.Scenario builtinScenario = null;
            foreach ( Scenario scenario in scnDao.Enumerate( manager ) )
            {
                if ( scenario.ManagedName.Split( new char[]{ '/' } )[ 0 ] == "System_Backup" )
                {
                    builtinScenario = scenario;
                    break;
                }
            }

            return builtinScenario;
        }
    }
}
