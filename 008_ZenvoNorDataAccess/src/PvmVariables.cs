/*
 * Builds a dictionary of PVM variables that describe one target machine: host name, NIC MAC and
 * IPv4 settings, model, group and category paths, tag keywords, machine identity, and storage
 * reached through FC HBAs. Keys come from one of two name formats. GetPvmVariables is the only
 * public entry point. It picks the name format, resets the dictionary, resolves the host name,
 * then runs the network, storage, tag, group and machine collectors in that order inside one CMDB
 * transaction, and finally logs every pair. Every value goes through AddVariable, and storage data
 * is assembled in the nested DiskArrayInfo, HbaInfo and LDInfo helpers before it is written out.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.CustomizationIdentity;
using ZenvoNor.Model;
namespace ZenvoNor.DataAccess {

    /// <summary>
    /// The instance fields carry state between the collectors of one GetPvmVariables call.
    /// TgtServerDefinition, TgtServerGroup, HostName and varType are set or replaced during that
    /// call, so the collectors depend on the order in which it runs them.
    /// </summary>
    public class PvmVariables
    {
        // DaoとModelを準備
        private ZenvoNor.Model.Machine TgtMachine;
        /// <summary>
        /// Replaced inside GetPvmVariables by the definition read for TgtMachine whenever the
        /// machine has a non-empty identifier. The value given to the constructor is used only when
        /// that identifier is empty.
        /// </summary>
        private ZenvoNor.Model.ServerDefinition TgtServerDefinition { get; set; }
        /// <summary>
        /// May be null or have an empty identifier on entry, in which case GetGroupInfo tries to
        /// resolve a group from the CMDB and stores it here.
        /// </summary>
        private ZenvoNor.Model.ServerGroup TgtServerGroup;
        private ZenvoNor.Model.CustomProfile TgtCustomProfile;
        private ZenvoNor.Model.Scenario TgtScenario;

        /// <summary>
        /// The same dictionary instance is returned by every call, and each call clears it first,
        /// so a caller still holding an earlier result sees its contents replaced.
        /// </summary>
        private Dictionary<string, string> Variables;
        /// <summary>
        /// Resolved once at the start of GetPvmVariables and used by both GetMachineInfo and
        /// WriteVariables.
        /// </summary>
        private string HostName;

        /// <summary>
        /// A 2 x 27 name table: the row is varType (0 = LocalScript, 1 = CommandOption) and the
        /// column is a KeyName value. The {n:d} placeholders take 1-based indexes; for example,
        /// PVM_IP_ADDRESS for NIC 2, address 1 under CommandOption formats to "$:IP_ADDRESS_2_1".
        /// </summary>
        private string[,] VariableName = new string[,]
        {
            { "PVM_HOST_NAME", "PVM_NIC_COUNT", "PVM_MAC_ADDRESS_{0:d}", "PVM_MAC_ADDRESS_H_{0:d}", "PVM_IP_ADDRESS_{0:d}_{1:d}", "PVM_IP_NETMASK_{0:d}_{1:d}", "PVM_IP_GATEWAY_{0:d}_{1:d}", "PVM_MODEL_PATH", "PVM_GROUP_PATH", "PVM_CATEGORY_PATH", "PVM_DEFAULT_GROUP_PATH", "PVM_MACHINE_TAG_COUNT", "PVM_MACHINE_TAG_{0:d}", "PVM_SERVER_DEFINITION_TAG_COUNT", "PVM_SERVER_DEFINITION_TAG_{0:d}", "PVM_HOST_UUID", "PVM_MACHINE_SLOT_ID", "PVM_PHYSICAL_MACHINE_UUID", "PVM_PHYSICAL_MACHINE_SLOT_ID", "PVM_LOGICAL_MACHINE_PROFILE", "PVM_PHYSICAL_MACHINE_EM_IP", "PVM_STORAGE_COUNT", "PVM_STORAGE_ID_{0:d}", "PVM_HBA_WWN_COUNT_{0:d}", "PVM_HBA_WWN_{0:d}_{1:d}", "PVM_STORAGE_DEV_COUNT_{0:d}_{1:d}", "PVM_STORAGE_DEV_{0:d}_{1:d}_{2:d}" }
            , { "$:HOST_NAME", "$:NIC_COUNT", "$:MAC_ADDRESS_{0:d}", "$:MAC_ADDRESS_H_{0:d}", "$:IP_ADDRESS_{0:d}_{1:d}", "$:IP_NETMASK_{0:d}_{1:d}", "$:IP_GATEWAY_{0:d}_{1:d}", "$:MODEL_PATH", "$:GROUP_PATH", "$:CATEGORY_PATH", "$:DEFAULT_GROUP_PATH", "$:MACHINE_TAG_COUNT", "$:MACHINE_TAG_{0:d}", "$:SERVER_DEFINITION_TAG_COUNT", "$:SERVER_DEFINITION_TAG_{0:d}", "$:HOST_UUID", "$:MACHINE_SLOT_ID", "$:PHYSICAL_MACHINE_UUID", "$:PHYSICAL_MACHINE_SLOT_ID", "$:LOGICAL_MACHINE_PROFILE", "$:PHYSICAL_MACHINE_EM_IP", "$:STORAGE_COUNT", "$:STORAGE_ID_{0:d}", "$:HBA_WWN_COUNT_{0:d}", "$:HBA_WWN_{0:d}_{1:d}", "$:STORAGE_DEV_COUNT_{0:d}_{1:d}", "$:STORAGE_DEV_{0:d}_{1:d}_{2:d}" }
        };
        /// <summary>
        /// The members must stay in the same order as the columns of VariableName, because their
        /// numeric values are used as column indexes. A new key needs a column at the same position
        /// in both rows.
        /// </summary>
        private enum KeyName { PVM_HOST_NAME, PVM_NIC_COUNT, PVM_MAC_ADDRESS, PVM_MAC_ADDRESS_H, PVM_IP_ADDRESS, PVM_IP_NETMASK, PVM_IP_GATEWAY, PVM_MODEL_PATH, PVM_GROUP_PATH, PVM_CATEGORY_PATH, PVM_DEFAULT_GROUP_PATH, PVM_MACHINE_TAG_COUNT, PVM_MACHINE_TAG, PVM_SERVER_DEFINITION_TAG_COUNT, PVM_SERVER_DEFINITION_TAG, PVM_HOST_UUID, PVM_MACHINE_SLOT_ID, PVM_PHYSICAL_MACHINE_UUID, PVM_PHYSICAL_MACHINE_SLOT_ID, PVM_LOGICAL_MACHINE_PROFILE, PVM_PHYSICAL_MACHINE_EM_IP, PVM_STORAGE_COUNT, PVM_STORAGE_ID, PVM_HBA_WWN_COUNT, PVM_HBA_WWN, PVM_STORAGE_DEV_COUNT, PVM_STORAGE_DEV };
        /// <summary>
        /// The numeric values 0 and 1 are cast to uint and used directly as the row index into
        /// VariableName.
        /// </summary>
        public enum VariableType { LocalScript, CommandOption };
        /// <summary>
        /// Holds the VariableName row chosen by the latest GetPvmVariables call; AddVariable
        /// callers read it in every collector.
        /// </summary>
        private uint varType;

        /// <summary>
        /// Stores references only, without null checks. The machine, the custom profile with its
        /// OsCustomSetting, and the scenario are dereferenced unconditionally later and must not be
        /// null. The server group and server definition may be null.
        /// </summary>
        public PvmVariables(Model.Machine machine, Model.CustomProfile customProfile, Model.ServerGroup serverGroup, Model.ServerDefinition definition, Model.Scenario scenario)
        {
            this.Variables = new Dictionary<string, string>();
            TgtMachine = machine;
            TgtScenario = scenario;
            TgtCustomProfile = customProfile;
            TgtServerGroup = serverGroup;
            TgtServerDefinition = definition;
        }

        public Dictionary<string, string> GetPvmVariables(VariableType type)
        {
            LogWriter.DebugLogRaw("Start to get PVM variables.");
            // Must be set before any collector runs, because every key lookup indexes VariableName
            // by this row.
            varType = (uint)type;
            if (this.Variables == null)
            {
                this.Variables = new Dictionary<string, string>();
            }
            else
            {
                this.Variables.Clear();
            }

            // Runs before the transaction opens. It may write the machine name back into the
            // caller's custom profile as a side effect.
            HostName = GetHostName();

            using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // The storage, tag and group collectors all read TgtServerDefinition, so this
                // lookup has to happen before them.
                if (TgtMachine.Identifier != Guid.Empty)
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerDefinition daoServerDefinition = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                    TgtServerDefinition  = daoServerDefinition.Read(TgtMachine);
                }
                // GetGroupInfo may replace TgtServerGroup, but the collectors before it do not
                // read that field. All five collectors share this one session.
                GetNetworkInfo(session);
                GetStorageInfo(session);
                GetTagKeywords(session);
                GetGroupInfo(session);
                GetMachineInfo(session);
            }

            // Runs after the transaction has been disposed and only logs; it does not change the
            // dictionary.
            WriteVariables();
            LogWriter.DebugLogRaw("End to get PVM variables.");
            return this.Variables;
        }

        /// <summary>
        /// IP settings come from the custom profile through TcpIp.Convert, and NICs come from the
        /// machine's CMDB parts of type ND. A machine with an empty identifier gets an empty NIC
        /// list, so only a NIC count of 0 is written.
        /// </summary>
        private void GetNetworkInfo(Transaction session)
        {
            TcpIp ipList = TcpIp.Convert(TgtCustomProfile);
            ZenvoNor.ConfigurationManagement.Dao.Parts daoParts = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            List<ZenvoNor.Model.Parts> nicList = new List<Model.Parts>();
            if (TgtMachine != null && TgtMachine.Identifier != Guid.Empty)
            {
                nicList = new List<Model.Parts>(daoParts.EnumerateGeneral(TgtMachine, PartsType.ND));
            }

            SetNetworkInfo(ipList, nicList);
        }

        // ネットワーク情報(IP、MAC)を編集
        private void SetNetworkInfo(TcpIp ipList, List<ZenvoNor.Model.Parts> nicList)
        {
            // The NIC count is written even when it is 0. The NIC at list position i is paired
            // with profile interface key i+1, so the pairing is purely by position. A MAC
            // "00:1a:2b:3c:4d:5e" gives "00:1A:2B:3C:4D:5E" and, in the _H form,
            // "00-1A-2B-3C-4D-5E".
            AddVariable(VariableName[varType, (uint)KeyName.PVM_NIC_COUNT], nicList.Count.ToString());
            for (int nicIndex = 0; nicIndex < nicList.Count; nicIndex++)
            {
                AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_MAC_ADDRESS], nicIndex + 1), nicList[nicIndex].Address.ToUpper());
                AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_MAC_ADDRESS_H], nicIndex + 1), nicList[nicIndex].Address.Replace(":", "-").ToUpper());
                TcpIp.Interface interfaceInfo = null;
                // A NIC with no matching profile interface gets only its two MAC variables.
                if (ipList.InterfaceList.TryGetValue((nicIndex + 1), out interfaceInfo))
                {
                    // Counts only IPv4 entries, so numbering has no gaps. For example, addresses
                    // [IPv6, IPv4, IPv4] produce only _1 and _2, for the two IPv4 addresses.
                    int ipIndex = 0;
                    foreach (KeyValuePair<int, string> ipInfo in interfaceInfo.IpAddressList)
                    {
                        if (TcpIp.IsIPAddress(ipInfo.Value, AddressFamily.InterNetwork)){
                            AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_IP_ADDRESS], nicIndex + 1, ipIndex + 1), ipInfo.Value);
                            // The netmask and gateway are looked up with the same key as the
                            // address, so the three lists are assumed to be aligned per interface.
                            AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_IP_NETMASK], nicIndex + 1, ipIndex + 1), ipList.InterfaceList[nicIndex + 1].SubNetMaskList[ipInfo.Key]);
                            string gatewayAddress = ipList.InterfaceList[nicIndex + 1].GateWayList[ipInfo.Key];
                            // A blank gateway writes no variable at all, rather than an empty
                            // value.
                            if (!string.IsNullOrWhiteSpace(gatewayAddress))
                            {
                                AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_IP_GATEWAY], nicIndex + 1, ipIndex + 1), gatewayAddress);
                            }
                            ipIndex = ipIndex + 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group types other than Group, Model, RunningGroup and ServerGroup write no path
        /// variables. A null group only logs.
        /// </summary>
        private void SetServerGroupInfo(Transaction session)
        {
            if (TgtServerGroup == null)
            {
                LogWriter.DebugLogRaw("TgtServerGroup = null");
                return;
            }
            LogWriter.DebugLogRaw(string.Format("TgtServerGroup.Type = {0}", TgtServerGroup.Type.ToString()));
            if (TgtServerGroup.Type == ServerGroupType.Group)
            {
                SetGroupInfo(session);
            }
            else if ((TgtServerGroup.Type == ServerGroupType.Model) ||
                     (TgtServerGroup.Type == ServerGroupType.RunningGroup) ||
                     (TgtServerGroup.Type == ServerGroupType.ServerGroup))
            {
                SetModelInfo(session);
            }
        }

        // モデル情報を編集
        private void SetModelInfo(Transaction session)
        {
            // For a model, the model path is the group's own name, the group path is its parent's
            // name, and the category path comes from the parent's ancestors.
            AddVariable(VariableName[varType, (uint)KeyName.PVM_MODEL_PATH], TgtServerGroup.Name);
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup daoGroup = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            Model.ServerGroup parentServerGroup = daoGroup.GetParent(TgtServerGroup);
            if (parentServerGroup != null)
            {
                AddVariable(VariableName[varType, (uint)KeyName.PVM_GROUP_PATH], parentServerGroup.Name);
                string categoryPath = GetCategoryPath(session, parentServerGroup);
                if (categoryPath != string.Empty)
                {
                    AddVariable(VariableName[varType, (uint)KeyName.PVM_CATEGORY_PATH], categoryPath);
                }
            }
            // Leading backslashes are trimmed from the full path, for example "\\A\\B" becomes
            // "A\\B". An empty result writes no default group path.
            string defaultGroupPath = daoGroup.GetFullPath(TgtServerGroup).TrimStart(new char[] { '\\' });
            if (string.IsNullOrEmpty(defaultGroupPath))
            {
                return;
            }
            AddVariable(VariableName[varType, (uint)KeyName.PVM_DEFAULT_GROUP_PATH], defaultGroupPath);
        }

        // グループ情報を編集
        private void SetGroupInfo(Transaction session)
        {
            // For a plain group, the category path comes from the group's own ancestors, and the
            // group path is its own name.
            string categoryPath = GetCategoryPath(session, TgtServerGroup);
            if (categoryPath != string.Empty)
            {
                AddVariable(VariableName[varType, (uint)KeyName.PVM_CATEGORY_PATH], categoryPath);
            }
            AddVariable(VariableName[varType, (uint)KeyName.PVM_GROUP_PATH], TgtServerGroup.Name);
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup daoGroup = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            string defaultGroupPath = daoGroup.GetFullPath(TgtServerGroup).TrimStart(new char[] { '\\' });
            if (string.IsNullOrEmpty(defaultGroupPath))
            {
                return;
            }
            AddVariable(VariableName[varType, (uint)KeyName.PVM_DEFAULT_GROUP_PATH], defaultGroupPath);
        }

        /// <summary>
        /// Walks upward from groupModel's parent and collects consecutive Category ancestors,
        /// stopping at the first non-category or at the root. Each name is inserted at position 0,
        /// so the path reads from the top down. For example, parent X (category) under Y (category)
        /// under nothing gives "Y\X". The result is empty when the immediate parent is not a
        /// category.
        /// </summary>
        private string GetCategoryPath(Transaction session, Model.ServerGroup groupModel)
        {
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup daoGroup = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            List<string> categoryPathList = new List<string>();
            Model.ServerGroup tgtServerGroup = groupModel;
            while (true)
            {
                tgtServerGroup = daoGroup.GetParent(tgtServerGroup);
                if (tgtServerGroup == null || tgtServerGroup.Type != ServerGroupType.Category)
                {
                    break;
                }
                categoryPathList.Insert(0, tgtServerGroup.Name);
            }
            return string.Join("\\", categoryPathList.ToArray());
        }

        /// <summary>
        /// Both tag counts are always written. Server definition tags are counted as 0 when there
        /// is no definition. The machine is dereferenced without a null check.
        /// </summary>
        private void GetTagKeywords(Transaction session)
        {
            ZenvoNor.ConfigurationManagement.Dao.Tag tag = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Tag>();

            List<Model.Tag> machineTags = new List<Model.Tag>(tag.Enumerate(TgtMachine.ElementId));
            AddVariable(VariableName[varType, (uint)(KeyName.PVM_MACHINE_TAG_COUNT)], machineTags.Count.ToString());
            for (int index = 0; index < machineTags.Count; index++)
            {
                AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_MACHINE_TAG], index + 1), machineTags[index].Keyword);
            }

            List<Model.Tag> serverDefinitionTags = new List<Model.Tag>();
            if (TgtServerDefinition != null)
            {
                serverDefinitionTags = new List<Model.Tag>(tag.Enumerate(TgtServerDefinition.ElementId));
            }
            AddVariable(VariableName[varType, (uint)KeyName.PVM_SERVER_DEFINITION_TAG_COUNT], serverDefinitionTags.Count.ToString());
            for (int index = 0; index < serverDefinitionTags.Count; index++)
            {
                AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_SERVER_DEFINITION_TAG], index + 1), serverDefinitionTags[index].Keyword);
            }

        }
      
        /// <summary>
        /// When no usable group was given, tries three sources in order and keeps the first
        /// non-null result: the running group by server definition, then the running group by
        /// machine, then the owner group by server definition. If all three fail, the original null
        /// or empty-identifier group is left in place for SetServerGroupInfo.
        /// </summary>
        private void GetGroupInfo(Transaction session)
        {
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup daoGroup = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            Model.ServerGroup daoTgtServerGroup = null;
            if (TgtServerGroup == null || TgtServerGroup.Identifier == Guid.Empty)
            {
                if (TgtServerDefinition != null)
                {
                    LogWriter.DebugLogRaw("Get RunningGroup (Model) by ServerDefinition");
                    daoTgtServerGroup = daoGroup.GetRunning(TgtServerDefinition);
                }
                if ((daoTgtServerGroup == null) && (TgtMachine != null))
                {
                    LogWriter.DebugLogRaw("Get RunningGroup (Model) by Machine");
                    daoTgtServerGroup = daoGroup.GetRunning(TgtMachine);
                }

                if ((daoTgtServerGroup == null) && (TgtServerDefinition != null))
                {
                    LogWriter.DebugLogRaw("Get OwnerGroup (Group) by ServerDefinition");
                    daoTgtServerGroup = daoGroup.GetOwner(TgtServerDefinition);
                }
                if (daoTgtServerGroup != null)
                {
                    LogWriter.DebugLogRaw("Set ServerGroup");
                    TgtServerGroup = daoTgtServerGroup;
                }
            }
            SetServerGroupInfo(session);
        }

        /// <summary>
        /// The host name, UUID and slot number are always written. Physical machine details, the
        /// logical profile path and the EM IP are written only for machines with the Logical
        /// subtype flag.
        /// </summary>
        private void GetMachineInfo(Transaction session)
        {
            AddVariable(VariableName[varType, (uint)KeyName.PVM_HOST_NAME], HostName);
            AddVariable(VariableName[varType, (uint)KeyName.PVM_HOST_UUID], TgtMachine.Uuid.ToString());
            AddVariable(VariableName[varType, (uint)KeyName.PVM_MACHINE_SLOT_ID], TgtMachine.Number.ToString());
            // A bit test on the flags value, so other subtype bits may also be set.
            if ((TgtMachine.MachineSubType & MachineSubType.Logical) != 0)
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine daoMachine = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                Model.Machine physicalMachine = daoMachine.ReadPhysical(TgtMachine);
                if (physicalMachine != null)
                {
                    AddVariable(VariableName[varType, (uint)KeyName.PVM_PHYSICAL_MACHINE_UUID], physicalMachine.Uuid.ToString());
                    AddVariable(VariableName[varType, (uint)KeyName.PVM_PHYSICAL_MACHINE_SLOT_ID], physicalMachine.Number.ToString());
                }
                else
                {
                    LogWriter.DebugLogRaw(string.Format("WARNING PhysicalMachine is not found: {0}", GetServerName(TgtMachine)));
                }
                if (!string.IsNullOrEmpty(TgtMachine.Path))
                {
                    AddVariable(VariableName[varType, (uint)KeyName.PVM_LOGICAL_MACHINE_PROFILE], TgtMachine.Path);
                }
                else
                {
                    LogWriter.DebugLogRaw(string.Format("WARNING LogicalMachine.Path is null or empty: {0}", GetServerName(TgtMachine)));
                }
                // The logical profile variable has already been written at this point; only the
                // physical-machine EM IP step is skipped.
                if (physicalMachine == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(physicalMachine.Location))
                {
                    string[] locationStr = physicalMachine.Location.Split('/');
                    IPAddress locationIPAddress = null;
                    if ((locationStr.Length > 0) && (IPAddress.TryParse(locationStr[0], out locationIPAddress)))
                    {
                        AddVariable(VariableName[varType, (uint)KeyName.PVM_PHYSICAL_MACHINE_EM_IP], locationIPAddress.ToString());
                    }
                    else
                    {
                        LogWriter.DebugLogRaw(string.Format("WARNING PhysicalMachine.Location is invalid format : {0}", GetServerName(physicalMachine)));
                    }
                }
                else
                {
                    LogWriter.DebugLogRaw(string.Format("WARNING PhysicalMachine.Location is null or empty: {0}", GetServerName(physicalMachine)));
                }
            }
        }
        /// <summary>
        /// Builds a label for log messages only: the literal "null" when there is no name, the name
        /// alone when there is no unit name, and otherwise "Name/UnitName".
        /// </summary>
        private string GetServerName(Model.Machine machine)
        {
            if (string.IsNullOrEmpty(machine.Name))
            {
                return "null";
            }
            if (string.IsNullOrEmpty(machine.UnitName))
            {
                return machine.Name;
            }
            return string.Format("{0}/{1}", machine.Name, machine.UnitName);
        }

        /// <summary>
        /// Collects the machine's FC HBAs and the disk volumes assigned to the server definition.
        /// For each HBA it finds a disk array through the HBA's controllers and groups HBAs by
        /// array in first-seen order. It then attaches to each HBA entry only those volumes behind
        /// it that also belong to the definition, and writes the nested counts and values.
        /// </summary>
        private void GetStorageInfo(Transaction session)
        {
            List<DiskArrayInfo> diskArrays = new List<DiskArrayInfo>();
            ZenvoNor.ConfigurationManagement.Dao.Parts daoParts = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
            List<ZenvoNor.Model.Parts> partsHbaList = new List<Model.Parts>();
            if (TgtMachine != null && TgtMachine.Identifier != Guid.Empty)
            {
                partsHbaList = new List<Model.Parts>(daoParts.EnumerateGeneral(TgtMachine, PartsType.FC));
            }
            ZenvoNor.ConfigurationManagement.Dao.DiskVolume daoDiskVolume = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
            ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail daoDiskVolumeDetail = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail>();
            List<ZenvoNor.Model.DiskVolume> startupDiskList = new List<Model.DiskVolume>();
            if (TgtServerDefinition != null && TgtServerDefinition.Identifier != Guid.Empty)
            {
                // Each detail is copied into a plain DiskVolume. Only its Identifier is used
                // below, for matching against the volumes found behind each HBA.
                foreach (Model.DiskVolumeDetail definitionDiskVolumeDetail in daoDiskVolumeDetail.EnumerateAll(TgtServerDefinition))
                {
                    Model.DiskVolume definitionDiskVolume = new Model.DiskVolume();
                    definitionDiskVolume.Copy<Model.DiskVolume>(definitionDiskVolumeDetail);
                    startupDiskList.Add(definitionDiskVolume);
                }
                
            }
            {
                ZenvoNor.ConfigurationManagement.Dao.DiskArray daoDiskArray = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                {
                    ZenvoNor.ConfigurationManagement.Dao.DiskController daoDiskController = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskController>();
                    foreach (Model.Parts hbaParts in partsHbaList)
                    {
                        List<Model.DiskController> controllers = new List<Model.DiskController>(daoDiskController.Enumerate(hbaParts));
                        Model.DiskArray tgtDiskArray = null;
                        // The first controller that leads to a disk array decides the HBA's array,
                        // and later controllers are not checked.
                        foreach (Model.DiskController controller in controllers)
                        {
                            tgtDiskArray = daoDiskArray.Read(controller);
                            if (tgtDiskArray != null) { break; }
                        }
                        // An HBA whose controllers lead to no array is skipped and is not counted
                        // anywhere.
                        if (tgtDiskArray != null)
                        {
                            bool isNewRecord = true;
                            // A linear search by identifier; an HBA joins an existing array entry,
                            // or else starts a new one.
                            foreach (DiskArrayInfo arrayInfo in diskArrays)
                            {
                                if (arrayInfo.DiskArray.Identifier == tgtDiskArray.Identifier)
                                {
                                    arrayInfo.AddHba(hbaParts);
                                    isNewRecord = false;
                                    break;
                                }
                            }
                            if (isNewRecord)
                            {
                                diskArrays.Add(new DiskArrayInfo(tgtDiskArray, hbaParts));
                            }
                        }
                    }

                    foreach (DiskArrayInfo arrayInfo in diskArrays)
                    {
                        // HbaList can hold two entries for one HBA part (plain and expanded
                        // address). Both entries enumerate the same controllers, so they collect
                        // the same disks.
                        foreach (HbaInfo hbaInfo in arrayInfo.HbaList)
                        {
                            foreach (Model.DiskController tgtController in daoDiskController.Enumerate(hbaInfo.Hba))
                            {
                                foreach (Model.DiskVolume tgtDisk in daoDiskVolume.Enumerate(tgtController))
                                {
                                    // The break stops one volume from being added twice when the
                                    // definition list repeats it.
                                    foreach (Model.DiskVolume definitionDisk in startupDiskList)
                                    {
                                        if (tgtDisk.Identifier == definitionDisk.Identifier)
                                        {
                                            hbaInfo.AddLd(tgtDisk);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // For example, one array with one HBA entry and two matching disks writes
                    // STORAGE_COUNT=1, STORAGE_ID_1, HBA_WWN_COUNT_1=1, HBA_WWN_1_1,
                    // STORAGE_DEV_COUNT_1_1=2, STORAGE_DEV_1_1_1 and STORAGE_DEV_1_1_2.
                    // HBA_WWN_COUNT counts HbaInfo entries, not HBA parts.
                    AddVariable(VariableName[varType, (uint)KeyName.PVM_STORAGE_COUNT], diskArrays.Count.ToString());
                    for (int arrayIndex = 0; arrayIndex < diskArrays.Count; arrayIndex++)
                    {
                        AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_STORAGE_ID], arrayIndex + 1), diskArrays[arrayIndex].ID);
                        AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_HBA_WWN_COUNT], arrayIndex + 1), diskArrays[arrayIndex].HbaList.Count.ToString());
                        for (int hbaIndex = 0; hbaIndex < diskArrays[arrayIndex].HbaList.Count; hbaIndex++)
                        {
                            AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_HBA_WWN], arrayIndex + 1, hbaIndex + 1), diskArrays[arrayIndex].HbaList[hbaIndex].WWN);
                            AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_STORAGE_DEV_COUNT], arrayIndex + 1, hbaIndex + 1), diskArrays[arrayIndex].HbaList[hbaIndex].LdList.Count.ToString());
                            for (int diskIndex = 0; diskIndex < diskArrays[arrayIndex].HbaList[hbaIndex].LdList.Count; diskIndex++)
                            {
                                AddVariable(string.Format(VariableName[varType, (uint)KeyName.PVM_STORAGE_DEV], arrayIndex + 1, hbaIndex + 1, diskIndex + 1), diskArrays[arrayIndex].HbaList[hbaIndex].LdList[diskIndex].Device);
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Falls back to the machine name when the profile has no host name, logs that at error
        /// level, and stores the fallback in the profile so that later reads see it.
        /// </summary>
        private string GetHostName()
        {
            if (string.IsNullOrEmpty(TgtCustomProfile.OsCustomSetting.HostName))
            {
                LogWriter.ErrorLogRaw(string.Format("HostName is nothing. Use MachineName: {0}", TgtMachine.Name));
                TgtCustomProfile.OsCustomSetting.HostName = TgtMachine.Name;
            }
            return TgtCustomProfile.OsCustomSetting.HostName;
        }

        /// <summary>
        /// Silently skips a null key or value. The indexer overwrites an existing key, so the last
        /// write for a key wins.
        /// </summary>
        private void AddVariable(string key, string value)
        {
            if ((key != null) && (value != null))
            {
                Variables[key] = value;
            }
        }

        /// <summary>
        /// Keys are lowercased only in the log text; the dictionary keeps their original case.
        /// </summary>
        private void WriteVariables()
        {
            LogWriter.DebugLogRaw(string.Format("Variables({0} to {1})", TgtScenario.ManagedName, HostName));
            foreach (KeyValuePair<string, string> pair in Variables)
            {
                LogWriter.DebugLogRaw(string.Format("    {0} = {1}", pair.Key.ToLower(), pair.Value));
            }
        }

        /// <summary>
        /// Device is taken from the volume's name once, in the constructor, and is what becomes the
        /// STORAGE_DEV value.
        /// </summary>
        private class LDInfo
        {
            internal Model.DiskVolume LD;
            internal String Device;
            /// <summary>
            /// コンストラクタ
            /// </summary>
            internal LDInfo(Model.DiskVolume ld)
            {
                LD     = ld;
                Device = ld.Name;
            }
        }

        /// <summary>
        /// Represents one disk array and the HBA entries that reach it. ID starts as the array
        /// number, and is replaced by the STO_SPADDRESS parameter of the first controller of the
        /// array that has one.
        /// </summary>
        private class DiskArrayInfo
        {
            /// <summary>
            /// When the registry delimiter setting equals this value, hyphens are kept in plain
            /// WWNs; any other value strips them.
            /// </summary>
            private const int DelimiterHyphen = 1;
            private const string REGISTRY_SUBKEY_DpmProvider = "SOFTWARE\\CALTETIX\\PVM\\DPMProvider\\";
            /// <summary>
            /// Read once per instance in the constructor, so all HBAs added to the same array use
            /// the same setting.
            /// </summary>
            private readonly int delimiter = 0;
            internal String ID
            {
                get { return this.id; }
            }
            private String id = "";
            internal Model.DiskArray DiskArray;
            internal List<HbaInfo> HbaList = new List<HbaInfo>();
            internal DiskArrayInfo(Model.DiskArray diskArray, Model.Parts hba)
            {
                this.DiskArray = diskArray;
                this.id          = String.Format("{0:D}", diskArray.Number);
                // This property reads the registry, so the value is looked up once for every
                // DiskArrayInfo created.
                this.delimiter   = DelimiterWwn;
                AddHbaInfo(hba);
                ZenvoNor.ConfigurationManagement.Dao.DiskController daoController = null;
                // Opens a transaction of its own instead of using the session that GetStorageInfo
                // holds.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    daoController = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskController>();
                    foreach (Model.DiskController controller in daoController.Enumerate(diskArray))
                    {
                        if (controller.ExtendedParameters.ContainsKey("STO_SPADDRESS"))
                        {
                            id = controller.ExtendedParameters["STO_SPADDRESS"];
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Ignores an HBA part whose identifier is already in the list, so it cannot be added
            /// twice to the same array.
            /// </summary>
            internal void AddHba(Model.Parts hba)
            {
                foreach (HbaInfo info in HbaList)
                {
                    if (info.Hba.Identifier == hba.Identifier)
                    {
                        return;
                    }
                }
                AddHbaInfo(hba);
            }

            /// <summary>
            /// When an HBA has both Address and ExpandedAddress, it adds two entries, each
            /// converted to the colon format. Otherwise it adds one entry from Address, with
            /// hyphens removed unless the delimiter setting is 1.
            /// </summary>
            private void AddHbaInfo(Model.Parts hba)
            {
                //Create WWN in ":" separate format. 
                if (!string.IsNullOrEmpty(hba.Address) && !string.IsNullOrEmpty(hba.ExpandedAddress))
                {
                    string hbaAddress = ConvertDelimiterColon(hba.Address);
                    HbaList.Add(new HbaInfo(hba, hbaAddress));
                    string hbaExpandAddress = ConvertDelimiterColon(hba.ExpandedAddress);
                    HbaList.Add(new HbaInfo(hba, hbaExpandAddress));
                    return;
                }

                //Other
                string wwn = hba.Address;
                if (this.delimiter != DelimiterHyphen)
                {
                    wwn = EraceDelimiter(wwn);
                } 
                HbaList.Add(new HbaInfo(hba, wwn));
            }


            /// <summary>
            /// delimiter that between WWNs (setting from registry)
            /// </summary>
            internal int DelimiterWwn
            {
                // Reads DelimiterWwn under HKEY_LOCAL_MACHINE and defaults to 0 when the value is
                // absent. A missing subkey makes OpenSubKey return null, so the GetValue call
                // throws; the handler catches that, logs it and returns 0.
                get
                {
                    int delimiterId = 0;
                    try
                    {
                        using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(REGISTRY_SUBKEY_DpmProvider))
                        {
                            delimiterId = Convert.ToInt32(reg.GetValue("DelimiterWwn", 0));
                        }
                        LogWriter.DebugLogRaw(String.Format("Key=[{0}{1}], Value=[{2}]", REGISTRY_SUBKEY_DpmProvider, "DelimiterWwn", delimiterId));
                    }
                    catch (Exception)
                    {
                        LogWriter.DebugLogRaw(String.Format("{0} Key=[{1}{2}], Default[{3}]", "Failed to read value.use default value.", REGISTRY_SUBKEY_DpmProvider, "DelimiterWwn", delimiterId));
                    }
                    return delimiterId;
                }
            }

            /// <summary>
            /// Accepts only four groups of four hex digits joined by hyphens, in either case;
            /// anything else is logged and returns an empty string. For example,
            /// "1000-0000-c9ab-cdef" becomes "10:00:00:00:c9:ab:cd:ef". Pairs are taken left to
            /// right and never span a hyphen, because every group has an even length.
            /// </summary>
            private string ConvertDelimiterColon(string wwn)
            {
                const string hex = "(\\d|[a-f])";
                const string f4 = hex + "{4}";
                string hex2 = hex + hex;
                string f2hex2 = String.Format("{0}-{0}-{0}-{0}", f4);

                if (wwn == null || !Regex.IsMatch(wwn, String.Format("^{0}$", f2hex2), RegexOptions.IgnoreCase))
                {
                    LogWriter.ErrorLogRaw(String.Format("WWN({0}) is illegal.", wwn ?? "null"));
                    return "";
                }
                MatchCollection matches = Regex.Matches(wwn, hex2, RegexOptions.IgnoreCase);
                StringBuilder sb = new StringBuilder();
                foreach (Match match in matches)
                {
                    sb.Append(match.Value);
                    sb.Append(":");
                }
                // Drops the trailing colon. Validation guarantees at least one pair, so the
                // builder is never empty here.
                sb.Remove(sb.Length - 1, 1);
                return sb.ToString();
            }

            /// <summary>
            /// A null WWN is logged and becomes an empty string. Otherwise every hyphen is removed,
            /// for example "10-00-ab" becomes "1000ab".
            /// </summary>
            private string EraceDelimiter(string wwn)
            {
                if(wwn == null)
                {
                    LogWriter.ErrorLogRaw(String.Format("WWN({0}) is illegal.", wwn ?? "null"));
                    return "";
                }
                return wwn.Replace("-", "");
            }
        }

        /// <summary>
        /// Holds one WWN of an HBA part and the disks reached through it. The Hba reference is kept
        /// so that the part's controllers can be enumerated again when disks are attached.
        /// </summary>
        private class HbaInfo
        {
            internal Model.Parts Hba;
            internal List<LDInfo> LdList = new List<LDInfo>();
            internal string WWN = "";

            internal HbaInfo(Model.Parts hba, string wwn)
            {
                Hba = hba;
                WWN = wwn;
            }

            /// <summary>
            /// Does no duplicate check of its own; the caller's matching loop supplies at most one
            /// match per volume enumerated.
            /// </summary>
            internal void AddLd(Model.DiskVolume ld)
            {
                LdList.Add(new LDInfo(ld));
            }
        }
    }
}
