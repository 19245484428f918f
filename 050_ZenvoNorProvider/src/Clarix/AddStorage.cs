/*
 * Attaches storage to one server by driving a disk-array command line tool and then recording the
 * new volume connections in the configuration database. Worker reads the target machine and its
 * host name, builds volumes per HBA with CreateHbaInfo, and pairs each HBA's disk controllers with
 * the disk array they belong to. For every array in the list CreateHbaInfo fills, it groups
 * controllers by storage group name and detaches other hosts whose HBAs conflict with that group.
 * It then registers paths, the host and LUN mappings, and connects the host. Afterwards it
 * restores detached registrations and commits one transaction covering all arrays.
 */
using System;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Linq;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Provides a function that just add storage.
    /// </summary>
    public class AddStorage : ClarixProviderBase, IAddStorage
    {
        /// <summary>
        /// MachineProfile Information.
        /// </summary>
        private MachineProfile machineProfile;

        /// <summary>
        /// Gets Machine Profile.
        /// </summary>
        public MachineProfile MachineProfile
        {
            get
            {
                return this.machineProfile;
            }
        }

        /// <summary>
        /// structure of storage information
        /// </summary>
        private struct storageInfo
        {
            /// <summary>
            /// DiskController Information.
            /// </summary>
            public DiskController diskController;

            /// <summary>
            /// Parts Information.
            /// </summary>
            public Parts parts;

            /// <summary>
            /// DiskVolume connected Information about diskController.
            /// </summary>
            public List<diskVolumeInfo> diskVolumeInfoList;
        }

        /// <summary>
        /// It is a constructor.
        /// </summary>
        /// <param name="manager">The Manager object.</param>
        /// <param name="machineProfile">Information of the Machine Profile.</param>
        public AddStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            // Only stores the profile; Worker later reads the target machine id from its
            // ComputerSystemProfile, so the profile must be set before Worker runs.
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// The actual processing part of the AddStorage process.
        /// </summary>
        protected override void Worker()
        {
            // Every exception raised below, including the OperationException built by the inner
            // catch, leaves through ParseException at the end of this method.
            try
            {
                // Memorize what was connected to DiskArray for backup
                Dictionary<DiskArray, List<storageInfo>> ConnectedInfo = new Dictionary<DiskArray, List<storageInfo>>();

                // It outputs log.
                ZenvoNor.Provider.Clarix.ClarixProviderLog.DebugLog(
                    MethodInfo.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE,
                    string.Format(Resources.TraceAddStorage, Resources.Start));

                // Holds the text output of whichever command ran last; each parse below reads it
                // right after its own ExecuteCmd call, so the order of command and parse matters.
                string addOutput = null;

                // It is a process to achieve DiskController by adding from MachineProfile defined.
                // And, it achieves it and sets up a list of Dictionary of DiskArray and DiskController in a DiskArray.
                // I confirm the existence of DiskArray that it could add from there.
                // The connection of actual DiskController and DiskArray omits it.
                // Therefore, un-confirmed a DiskArray side.
                try
                {
                    // Starting the acquisition of information from CMDB.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // All DAOs come from the same transaction, so every read and every Connect
                        // below is covered by the single Commit at the end.
                        Dao.DiskArray daoDiskArray = transaction.GetDao<Dao.DiskArray>();
                        Dao.DiskController daoDiskController = transaction.GetDao<Dao.DiskController>();
                        Dao.DiskVolume daoDiskVolume = transaction.GetDao<Dao.DiskVolume>();
                        Dao.Machine daoMachine = transaction.GetDao<Dao.Machine>();
                        Dao.ServerDefinition daoServerDefinition = transaction.GetDao<Dao.ServerDefinition>();

                        // The TargetID parameter must be a GUID string; new Guid throws on null or
                        // malformed text, which ends the whole operation before any command runs.
                        Guid id = new Guid(this.machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]);
                        Machine machine = daoMachine.Read(id);
                        ServerDefinition sd = daoServerDefinition.Read(machine);
                        // This host name is passed as -host in the storage group commands and is
                        // compared with the host names in the port list to tell this server's HBAs
                        // from other servers'.
                        string hostname = sd.HostName;

                        // Generate list of storage.
                        List<DiskArray> diskArrayList = new List<DiskArray>();
                        // CreateHbaInfo returns the volumes wanted per HBA (Parts) and fills
                        // diskArrayList through ref; only arrays in that list are processed in the
                        // main loop below.
                        Dictionary<Parts, List<diskVolumeInfo>> diskVolumeInfoByParts = CreateHbaInfo(this.Manager, this.machineProfile, ref diskArrayList, transaction);

                        // Initialize dictionary.
                        foreach (DiskArray dArray in daoDiskArray.Enumerate(this.Manager))
                        {
                            // Every enumerated array gets an empty list up front, so the later
                            // ConnectedInfo[diskarray] lookup finds an entry even for an array no
                            // controller reached, which then takes the "not connected" log branch.
                            ConnectedInfo.Add(dArray, new List<storageInfo>());
                        }

                        // repeat to process of the Hba information.
                        foreach (Parts parts in diskVolumeInfoByParts.Keys)
                        {
                            // repeat to process of the DiskController.
                            foreach (DiskController diskController in daoDiskController.Enumerate(parts))
                            {
                                // A controller is skipped when it has no array or its array's Type
                                // does not equal Resources.Clarix, so only controllers of that
                                // array type are considered.
                                DiskArray naviseccli_diskarray = daoDiskArray.Read(diskController);
                                if (naviseccli_diskarray == null || Resources.Clarix != naviseccli_diskarray.Type)
                                {
                                    continue;
                                }

                                // Keys are matched by ElementId rather than by object, so the info
                                // is stored under the key instance from the enumeration, the same
                                // instances later handed to GetDiskArrayInfo.
                                foreach (DiskArray item in ConnectedInfo.Keys)
                                {
                                    if (item.ElementId.Equals(naviseccli_diskarray.ElementId))
                                    {
                                        // List all DiskVolume that can be connected to DiskArray.
                                        List<ClarixProviderBase.diskVolumeInfo> connectable_diskVolumeInfoList = new List<ClarixProviderBase.diskVolumeInfo>();
                                        foreach (ClarixProviderBase.diskVolumeInfo diskVolumeInfo in diskVolumeInfoByParts[parts])
                                        {
                                            // Keeps only the HBA's volumes whose own array has the
                                            // same ElementId as this controller's array; a volume
                                            // on another array is not offered to this controller.
                                            if (item.ElementId.Equals(daoDiskArray.Read(diskVolumeInfo.diskVolume).ElementId))
                                            {
                                                connectable_diskVolumeInfoList.Add(diskVolumeInfo);
                                            }
                                        }

                                        // With no volume on this array, the controller is logged
                                        // and the loop moves on to the next key instead of storing
                                        // an empty entry.
                                        if (connectable_diskVolumeInfoList.Count == 0)
                                        {
                                            // It outputs log.
                                            ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceNotConnectWithDiskController, diskController.Name));
                                            continue;
                                        }

                                        // Information to add it is set up.
                                        storageInfo addInfo = new storageInfo();
                                        addInfo.diskController = diskController;
                                        addInfo.parts = parts;
                                        // A copy of the filtered list is stored, so each
                                        // storageInfo owns its own volume list.
                                        addInfo.diskVolumeInfoList = new List<ClarixProviderBase.diskVolumeInfo>(connectable_diskVolumeInfoList);

                                        // It adds to an object.
                                        ConnectedInfo[item].Add(addInfo);
                                        // Stops at the first matching key, so a controller is
                                        // recorded under at most one array.
                                        break;
                                    }
                                }
                            }
                        }

                        // These three strings are set per array in the branch below and reused by
                        // every command for that array.
                        string output_user_options = null;
                        string exe_name = null;
                        string debug_user_options = null;

                        // It does DiskArray and processes one to one.
                        // A process is done in the object of ConnectedInfo.
                        // It If contents of ConnectedInfo is the number of one or more.
                        foreach (DiskArray item in diskArrayList)
                        {
                            // It does a DiskArray corresponding from a series of processes.
                            DiskArray diskarray = ClarixProviderBase.GetDiskArrayInfo(item, new List<DiskArray>(ConnectedInfo.Keys));

                            // It confirms whether pointer is NULL.
                            if (diskarray != null)
                            {
                                // Acquisition of storageInfo of an obtained DiskArray is done.
                                List<storageInfo> infoList = new List<storageInfo>(ConnectedInfo[diskarray]);

                                // The check whether the list is empty.
                                if (infoList.Count == 0)
                                {
                                    // It outputs log.
                                    ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceNotConnectWithDiskArray, diskarray.Name));
                                    // No controller of this server reaches the array, so no
                                    // command is sent to it.
                                    continue;
                                }

                                // The processed unification of the list of DiskController and DiskVolume in a same subsystem is done.
                                Dictionary<string, List<DiskController>> box_diskControllerList = new Dictionary<string, List<DiskController>>();
                                // Both dictionaries use the same key, the controller name up to
                                // its last "(", so controllers and volumes of one storage group
                                // end up under one key.
                                Dictionary<string, List<ClarixProviderBase.diskVolumeInfo>> box_diskVolumeList = new Dictionary<string, List<ClarixProviderBase.diskVolumeInfo>>();
                                foreach (storageInfo info in infoList)
                                {
                                    // The name must contain "("; otherwise LastIndexOf returns -1
                                    // and Substring throws. For a name like "SG1(x)" the key is
                                    // "SG1".
                                    int lastIndex = info.diskController.Name.LastIndexOf("(");
                                    string addressString = info.diskController.Name.Substring(0, lastIndex);

                                    if (box_diskControllerList.ContainsKey(addressString) == false)
                                    {
                                        // It newly inserts it.
                                        List<DiskController> list_diskControllers = new List<DiskController>();
                                        list_diskControllers.Add(info.diskController);
                                        box_diskControllerList.Add(addressString, list_diskControllers);
                                        // The first entry for a key stores the info's own volume
                                        // list object; later infos with the same key add their
                                        // volumes to that same list.
                                        box_diskVolumeList.Add(addressString, info.diskVolumeInfoList);

                                        continue;
                                    }

                                    // Controllers and volumes already in the group, compared by
                                    // the name helpers, are not added again, so each appears once
                                    // per key.
                                    if (!ClarixProviderBase.IsDiskControllerByName(box_diskControllerList[addressString], info.diskController))
                                    {
                                        box_diskControllerList[addressString].Add(info.diskController);
                                    }

                                    foreach (ClarixProviderBase.diskVolumeInfo diskVolumeInfo in info.diskVolumeInfoList)
                                    {
                                        if (!ClarixProviderBase.IsDiskVoulumeByName(box_diskVolumeList[addressString], diskVolumeInfo))
                                        {
                                            box_diskVolumeList[addressString].Add(diskVolumeInfo);
                                        }
                                    }
                                }

                                // IsNaviseccli selects the tool and its credentials; for the other
                                // tool no user options are added to the commands.
                                if (ClarixProviderBase.IsNaviseccli(diskarray))
                                {
                                    exe_name = "naviseccli.exe";
                                    // The first string carries the decoded password and is the one
                                    // executed; the debug variant built next keeps the stored form
                                    // of the password, and ExecuteCmd receives both.
                                    output_user_options = "-User " + diskarray.UserId + " -Password " + Encoding.Decode(diskarray.Password) + " -Scope " + diskarray.Scope;
                                    debug_user_options = "-User " + diskarray.UserId + " -Password " + diskarray.Password + " -Scope " + diskarray.Scope;
                                }
                                else
                                {
                                    exe_name = "navicli.exe";
                                    output_user_options = string.Empty;
                                    debug_user_options = string.Empty;
                                }

                                // Backup
                                string parameterFormat = string.Empty;
                                // The port list of the array is read once here to find which host
                                // registrations conflict with this server's HBAs.
                                addOutput = ExecuteCmd(exe_name, output_user_options + " -h " + diskarray.IpAddress + " port -list", debug_user_options + " -h " + diskarray.IpAddress + " port -list");
                                List<portListInfo> portListInfoAllList = ClarixProviderBase.AnalyzePortListData(addOutput);
                                List<string> needBackupSGNameList = new List<string>();
                                foreach (storageInfo info in infoList)
                                {
                                    portListInfo port;
                                    string logIn_sgName = null;
                                    // Split takes the text before the first "(", which for a name
                                    // with one "(" is the same key built above.
                                    string subsystem_sgName = info.diskController.Name.Split('(')[0];

                                    // A port record matches only when both the node name and the
                                    // port name equal the HBA's addresses, ignoring case.
                                    port = portListInfoAllList.Find(port1 =>
                                    {
                                        return info.parts.ExpandedAddress.Equals(port1.wwnn, StringComparison.CurrentCultureIgnoreCase) &&
                                               info.parts.Address.Equals(port1.wwpn, StringComparison.CurrentCultureIgnoreCase);
                                    });

                                    // A null wwnn is the test for "no port record for this HBA";
                                    // then the first entry of this server's host name that sits in
                                    // a storage group other than this one and other than "None" is
                                    // chosen.
                                    if (port.wwnn == null)
                                    {
                                        // SG is unknown.
                                        foreach (portListInfo element in portListInfoAllList)
                                        {
                                            if (element.hostname.Equals(hostname) && !element.sg.Equals(subsystem_sgName) && !element.sg.Equals("None"))
                                            {
                                                logIn_sgName = element.hostname;
                                                break;
                                            }
                                        }
                                    }
                                    else if (port.hostname.Equals(hostname))
                                    {
                                        // Regarding self wwpn
                                        // I make all DiskControllers belong, no one.
                                        // Execute it if Server has connected SG Differ.
                                        if (!port.sg.Equals(subsystem_sgName) && !port.sg.Equals("None"))
                                        {
                                            logIn_sgName = port.hostname;
                                        }
                                    }
                                    else
                                    {
                                        // Regarding another wwpn.
                                        // I make SG belong who has a wwpn in entity, all.
                                        // I execute it if not belong it.
                                        if (!port.sg.Equals("None"))
                                        {
                                            logIn_sgName = port.hostname;
                                        }
                                    }

                                    // The list is kept free of duplicates, so each host name is
                                    // detached at most once.
                                    if (logIn_sgName != null && !needBackupSGNameList.Contains(logIn_sgName))
                                    {
                                        needBackupSGNameList.Add(logIn_sgName);
                                    }
                                }

                                Dictionary<string, List<portListInfo>> backupList = new Dictionary<string, List<portListInfo>>();
                                // Collects every port of each marked host name, not only the
                                // conflicting one, because all of them are disconnected and
                                // removed below.
                                foreach (portListInfo port in portListInfoAllList)
                                {
                                    if (needBackupSGNameList.Contains(port.hostname))
                                    {
                                        if (!backupList.ContainsKey(port.hostname))
                                        {
                                            backupList[port.hostname] = new List<portListInfo>();
                                        }

                                        backupList[port.hostname].Add(port);
                                    }
                                }

                                foreach (string hname in backupList.Keys)
                                {
                                    // The group name is taken from the first port of the host; the
                                    // host and group names are quoted for the command line.
                                    string sg = '"' + backupList[hname][0].sg + '"';
                                    string host = '"' + hname + '"';
                                    parameterFormat = " -h " + diskarray.IpAddress + " storagegroup -disconnecthost -host " + host + " -gname " + sg + " -o";
                                try
                                    {
                                    // Disconnects the marked host from its storage group; on
                                    // success the manager is marked connected.
                                    addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);

                                    ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.OK);
                                    }
                                    catch (CliErrorException cliex)
                                    {
                                        // sgがない場合
                                        if (cliex.ErrId != (int)CliErrorCodes.ForceConflictBecauseOfTransactionRecord)
                                        {
                                            throw cliex;
                                        }
                                    }
                                }

                                // Runs after all disconnects, then removes each collected HBA
                                // registration by its colon form of wwnn:wwpn.
                                foreach (string hname in backupList.Keys)
                                {
                                    foreach (portListInfo info in backupList[hname])
                                    {
                                        parameterFormat = " -h " + diskarray.IpAddress + " port -removeHBA -hbauid " + ClarixProviderBase.ToColon(info.wwnn) + ":" + ClarixProviderBase.ToColon(info.wwpn) + " -o";
                                        try
                                        {
                                            addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);
                                        }
                                        catch (CliErrorException cliex)
                                        {
                                            // The initiator that does not exist already is not complex registration.
                                            if (cliex.ErrId != (int)CliErrorCodes.ErrorHostInitiatorNotFound)
                                            {
                                                throw cliex;
                                            }
                                        }
                                    }
                                }

                                // Get all lun list
                                List<sgInfo> sgList = new List<sgInfo>();
                                // The storage group data is read after the backup steps, so it
                                // reflects the groups without the detached hosts.
                                parameterFormat = " -h " + diskarray.IpAddress + " getall -sg";
                                addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);
                                sgList = ClarixProviderBase.GetSGData(addOutput);

                                // It repeats and processes an element of the list.
                                foreach (string ctrl_addressString in box_diskControllerList.Keys)
                                {
                                    List<ClarixProviderBase.lunInfo> lunList = new List<ClarixProviderBase.lunInfo>();
                                    List<ClarixProviderBase.hbaInfo> hbaList = new List<ClarixProviderBase.hbaInfo>();
                                    foreach (ClarixProviderBase.sgInfo sgInfoTemp in sgList)
                                    {
                                        // If no storage group has this name, lunList and hbaList
                                        // stay empty, so every HBA gets a path set and no HLU
                                        // counts as used.
                                        if (ctrl_addressString.Equals(sgInfoTemp.sg))
                                        {
                                            lunList = sgInfoTemp.lun;
                                            hbaList = sgInfoTemp.hba;
                                            break;
                                        }
                                    }

                                    // To register Initiator in the SG of hostname
                                    foreach (storageInfo info in infoList)
                                    {
                                        hbaInfo port;
                                        // An HBA already bound to this controller's SP and port in
                                        // the group is left alone; only a missing binding is added
                                        // with -setpath.
                                        port = hbaList.Find(hba =>
                                        {
                                            return (hba.wwnn.Equals(info.parts.ExpandedAddress) &&
                                                    hba.wwpn.Equals(info.parts.Address) &&
                                                    hba.storageProcessor.Equals(info.diskController.ExtendedParameters["STO_SPNAME"]) &&
                                                    hba.portnum.Equals(info.diskController.ExtendedParameters["STO_PORTNUM"]));
                                        });

                                        if (port.wwnn == null)
                                        {
                                            string addressColonWWNN = ClarixProviderBase.ToColon(info.parts.ExpandedAddress);
                                            string addressColonWWPN = ClarixProviderBase.ToColon(info.parts.Address);

                                            // STO_SPNAME is split on spaces and its second word is
                                            // passed as -sp; a value with no space makes SPName[1]
                                            // throw. For "X Y" the argument is "Y".
                                            string[] SPName = info.diskController.ExtendedParameters["STO_SPNAME"].Split(' ');
                                            parameterFormat = " -h " + diskarray.IpAddress + " storagegroup -setpath -host " + hostname + " -hbauid " + addressColonWWNN + ":" + addressColonWWPN + " -sp " + SPName[1] + " -spport " + info.diskController.ExtendedParameters["STO_PORTNUM"] + " -o";
                                            addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);

                                            ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.OK);
                                        }
                                    }

                                    // Check failovermode
                                    int failovermode = ClarixProviderBase.CheckFailOverMode();

                                    // To register HostName in the SG.
                                    parameterFormat = " -h " + diskarray.IpAddress + " storagegroup -sethost -host " + hostname + " -type 3 -failovermode " + failovermode + " -arraycommpath 1 -o";
                                    addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);

                                    // It does SG and processes one to one.
                                    List<diskVolumeInfo> sgAddList = new List<diskVolumeInfo>();
                                    List<diskVolumeInfo> IsAddComplateList = new List<diskVolumeInfo>();

                                    // Starts from the HLUs already used in this group; numbers
                                    // picked below are added so that no two volumes get the same
                                    // HLU.
                                    List<int> hluNumbers = new List<int>();
                                    foreach (ClarixProviderBase.lunInfo lun in lunList)
                                    {
                                        hluNumbers.Add(Convert.ToInt32(lun.hlu));
                                    }

                                    foreach (diskVolumeInfo diskVolume in box_diskVolumeList[ctrl_addressString])
                                    {
                                        // Get lun list
                                        int lun = ClarixProviderBase.GetHluNumber(diskVolume.diskVolume.Number, lunList);

                                        // Do you return it?
                                        if (lun != -1)
                                        {
                                            // Hlu number is same, or now Relation is not cut.
                                            if (lun == diskVolume.lun || diskVolume.lun == -1)
                                            {
                                                // Considered to have been added already.
                                                diskVolumeInfo info = new diskVolumeInfo();
                                                info.diskVolume = diskVolume.diskVolume;
                                                info.lun = lun;
                                                IsAddComplateList.Add(info);

                                                foreach (DiskController dCtrl in box_diskControllerList[ctrl_addressString])
                                                {
                                                    // It outputs log.
                                                    ZenvoNor.Provider.Clarix.ClarixProviderLog.DebugLog(
                                                        MethodInfo.GetCurrentMethod().ReflectedType.Name,
                                                        DLevel.TRACE,
                                                        string.Format(Resources.TraceDuplicateConnectedDiskVolume, diskVolume.diskVolume.Name, dCtrl.Name));
                                                }
                                                continue;
                                            }
                                            else
                                            {
                                                // Mapped at one HLU but requested at another, for
                                                // example mapped at 3 and requested 5, stops the
                                                // whole operation with an OperationException.
                                                ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorAlreadyConnectedDiskVolumeWithAnotherLun, diskVolume.diskVolume.Name, diskVolume.lun, lun));
                                                throw new OperationException(string.Format(Resources.ErrorAlreadyConnectedDiskVolumeWithAnotherLun, diskVolume.diskVolume.Name, diskVolume.lun, lun));
                                            }
                                        }

                                        // If lun designation exists
                                        if (diskVolume.lun != -1)
                                        {
                                            // If lun is not used already in this CTL
                                            if (!hluNumbers.Contains(diskVolume.lun))
                                            {
                                                hluNumbers.Add(diskVolume.lun);
                                            }
                                            else
                                            {
                                                ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorLunAlreadyExist, diskVolume.diskVolume.Name, diskVolume.lun));
                                                throw new OperationException(string.Format(Resources.ErrorLunAlreadyExist, diskVolume.diskVolume.Name, diskVolume.lun));
                                            }
                                        }
                                        // Only volumes not yet mapped in the group reach this
                                        // list; -1 requests get their number in the next loop.
                                        sgAddList.Add(diskVolume);
                                    }

                                    // The group name is quoted for the -gname argument of addhlu
                                    // and connecthost.
                                    string controller = '"' + ctrl_addressString + '"';
                                    // While DiskVolume is registered with the SG, one is done.
                                    foreach (diskVolumeInfo diskVolume in sgAddList)
                                    {
                                        int LunNum = 0;
                                        if (diskVolume.lun == -1)
                                        {
                                            // hluNumbers is passed by ref so AutoSelectNumber can
                                            // work on the same list that holds the reserved and
                                            // used numbers.
                                            LunNum = ClarixProviderBase.AutoSelectNumber(ref hluNumbers);
                                        }
                                        else
                                        {
                                            LunNum = diskVolume.lun;
                                        }

                                        // Maps the volume's array number (-alu) to the chosen host
                                        // LUN (-hlu); after the command succeeds the pair is
                                        // recorded for the database step.
                                        parameterFormat = " -h " + diskarray.IpAddress + " storagegroup -addhlu -gname " + controller + " -hlu " + LunNum + " -alu " + diskVolume.diskVolume.Number;
                                        addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);

                                        diskVolumeInfo info = new diskVolumeInfo();
                                        info.diskVolume = diskVolume.diskVolume;
                                        info.lun = LunNum;
                                        IsAddComplateList.Add(info);
                                    }

                                    // From inside SG, DiskVolume is registered in a Server.
                                    parameterFormat = " -h " + diskarray.IpAddress + " storagegroup -connecthost -host " + hostname + " -gname " + controller + " -o";
                                    addOutput = ExecuteCmd(exe_name, output_user_options + parameterFormat, debug_user_options + parameterFormat);

                                    // A processed relational database is done.
                                    foreach (DiskController disk in box_diskControllerList[ctrl_addressString])
                                    {
                                        foreach (diskVolumeInfo info in IsAddComplateList)
                                        {
                                            if (!ClarixProviderBase.IsDiskVolumeRelation(info.diskVolume, disk, info.lun, transaction))
                                            {
                                                daoDiskVolume.Connect(disk, info.diskVolume, info.lun);

                                                // It outputs log.
                                                ClarixProviderLog.DebugLog(
                                                    MethodInfo.GetCurrentMethod().ReflectedType.Name,
                                                    DLevel.TRACE,
                                                    string.Format(Resources.TraceConnectedDiskVolumeWithLun, info.diskVolume.Name, disk.Name, info.lun));
                                            }
                                            else
                                            {
                                                ClarixProviderLog.DebugLog(
                                                    MethodInfo.GetCurrentMethod().ReflectedType.Name,
                                                    DLevel.TRACE,
                                                    string.Format(Resources.TraceAlreadyConnectedDiskVolume, info.diskVolume.Name, disk.Name));
                                            }
                                        }
                                    }
                                }

                                // Restore
                                if (0 < backupList.Keys.Count)
                                {
                                    Dictionary<string, List<string>> dicLogInfo = new Dictionary<string, List<string>>();
                                    addOutput = ExecuteCmd(exe_name, output_user_options + " -h " + diskarray.IpAddress + " port -list", debug_user_options + " -h " + diskarray.IpAddress + " port -list");
                                    dicLogInfo = AnalyzeSPData(addOutput);
                                    addOutput = ExecuteCmd(exe_name, output_user_options + " -h " + diskarray.IpAddress + " getall -sg", debug_user_options + " -h " + diskarray.IpAddress + " getall -sg");
                                    ClarixProviderBase.AnalyzeSGData(addOutput, diskarray, dicLogInfo, transaction);
                                }
                            }
                        }

                        // Commit happens once after all arrays; an exception anywhere above skips
                        // it, so no database connection from this run is committed.
                        transaction.Commit();
                    }
                }
                catch (CliErrorException ex)
                {
                    string message;
                    // ErrId 0 marks the manager as not connected and keeps the exception's
                    // message; other codes report only the numeric id.
                    if (ex.ErrId == 0)
                    {
                        // If Agent is not executed, false is displayed.
                        ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.IsNotConnected);
                        message = ex.Message;
                    }
                    else
                    {
                        // When the AGENT is not executed, update information about manager.
                        if (ex.Output != null)
                        {
                            // Output is only checked for a non-running agent when the CLI returned
                            // some; then the manager is marked not connected as well.
                            bool errAgentValue = ClarixProviderBase.CheckAgentNotRunnning(ex.Output);
                            if (errAgentValue)
                            {
                                ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.IsNotConnected);
                            }
                        }

                        message = string.Format(Resources.ErrorID, ex.ErrId);
                    }

                    // It outputs log.
                    ClarixProviderLog.DebugLog(
                        MethodInfo.GetCurrentMethod().ReflectedType.Name,
                        DLevel.ERROR,
                        string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, message));

                    // Each CLI failure becomes an OperationException, which the outer catch then
                    // passes through ParseException.
                    throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, message));
                }

                // It outputs log.
                ZenvoNor.Provider.Clarix.ClarixProviderLog.DebugLog(
                    MethodInfo.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE,
                    string.Format(Resources.TraceAddStorage, Resources.End));
            }
            catch (Exception ex)
            {
                // ParseException builds the exception thrown to the caller from this provider's
                // Name and the caught exception.
                throw ParseException(Name, ex);
            }
        }
    }
}
