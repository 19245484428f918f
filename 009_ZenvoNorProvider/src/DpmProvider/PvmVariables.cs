/*
 * Collects the facts a provisioning script or command needs about one target machine and turns
 * them into a dictionary of named variables: host name, NIC MAC, IP, netmask and gateway values,
 * disk arrays with HBA WWNs and allocated logical disk devices, tag keywords, group, model and
 * category paths, and UUID, slot and profile data. The constructor stores the target objects and
 * builds a two-row table of name templates. GetPvmVariables picks the row from the requested
 * VariableType, clears the dictionary, resolves the host name and runs every collector inside one
 * transaction; each collector writes through AddVariable. All collectors share varType, HostName
 * and the Tgt fields, and a call may overwrite TgtServerDefinition and TgtServerGroup. The nested
 * classes group HBAs under the disk array they reach and logical disks under each HBA.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Net;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// PvmVariables
    /// </summary>
    internal class PvmVariables
    {
        #region Fields
        private static string className = Utility.GetClassName();

        /// <summary>
        /// VariableType
        /// </summary>
        public enum VariableType : int
        {
            /// <summary>
            /// LocalScript
            /// </summary>
            LocalScript = 0,

            /// <summary>
            /// CommandOption
            /// </summary>
            CommandOption = 1
        }
        /// <summary>
        /// KeyName
        /// </summary>
        private enum KeyName : int
        {
            /// <summary>
            /// Each member is a column index into VariableName. Only the first value is explicit
            /// and the rest count up by one, so PVM_STORAGE_DEV is 26, and the enum order must
            /// match the template order in the constructor exactly.
            /// </summary>
            PVM_HOST_NAME = 0,
            PVM_NIC_COUNT,
            PVM_MAC_ADDRESS,
            PVM_MAC_ADDRESS_H,
            PVM_IP_ADDRESS,
            PVM_IP_NETMASK,
            PVM_IP_GATEWAY,
            PVM_MODEL_PATH,
            PVM_GROUP_PATH,
            PVM_CATEGORY_PATH,
            PVM_DEFAULT_GROUP_PATH,
            PVM_MACHINE_TAG_COUNT,
            PVM_MACHINE_TAG,
            PVM_SERVER_DEFINITION_TAG_COUNT,
            PVM_SERVER_DEFINITION_TAG,
            PVM_HOST_UUID,
            PVM_MACHINE_SLOT_ID,
            PVM_PHYSICAL_MACHINE_UUID,
            PVM_PHYSICAL_MACHINE_SLOT_ID,
            PVM_LOGICAL_MACHINE_PROFILE,
            PVM_PHYSICAL_MACHINE_EM_IP,
            PVM_STORAGE_COUNT,
            PVM_STORAGE_ID,
            PVM_HBA_WWN_COUNT,
            PVM_HBA_WWN,
            PVM_STORAGE_DEV_COUNT,
            PVM_STORAGE_DEV
        }

        private Machine TgtMachine;
        private ServerGroup TgtServerGroup;
        private CustomProfile TgtCustomProfile;
        /// <summary>
        /// Starts as the definition passed to the constructor, but GetPvmVariables replaces it
        /// whenever the machine has a non-empty Identifier.
        /// </summary>
        private ServerDefinition TgtServerDefinition
        {
            get; set;
        }

        private Scenario TgtScenario;

        /// <summary>
        /// This is the instance GetPvmVariables returns, so a later call on the same object clears
        /// and refills a dictionary that a caller may still hold.
        /// </summary>
        private Dictionary<string, string> Variables;
        private string HostName;

        /// <summary>
        /// Indexed as [varType, KeyName]: row 0 holds the LocalScript names and row 1 holds the
        /// CommandOption names.
        /// </summary>
        private string[,] VariableName;
        /// <summary>
        /// Holds the row index for the current call. A VariableType value other than 0 or 1 makes
        /// the first VariableName lookup throw IndexOutOfRangeException.
        /// </summary>
        private uint varType;
        #endregion

        #region PvmVariables
        /// <summary>
        /// PvmVariables
        /// </summary>
        /// <param name="machine">machine</param>
        /// <param name="customProfile">customProfile</param>
        /// <param name="serverGroup">serverGroup</param>
        /// <param name="definition">definition</param>
        /// <param name="scenario">scenario</param>
        public PvmVariables(Machine machine, CustomProfile customProfile, ServerGroup serverGroup,
            ServerDefinition definition, Scenario scenario)
        {
            Variables = new Dictionary<string, string>();
            // Templates with {0:d}, {1:d} and {2:d} placeholders are filled with 1-based indices
            // by string.Format. For example, row 0, column 4 with (2, 1) gives
            // "PVM_IP_ADDRESS_2_1", and row 1 gives "$:IP_ADDRESS_2_1".
            VariableName = new string[,] {
                {"PVM_HOST_NAME", 					// 変数名(0)
                 "PVM_NIC_COUNT",					// 変数名(1)
                 "PVM_MAC_ADDRESS_{0:d}",			// 変数名(2)
                 "PVM_MAC_ADDRESS_H_{0:d}",			// 変数名(3)
                 "PVM_IP_ADDRESS_{0:d}_{1:d}",		// 変数名(4)
                 "PVM_IP_NETMASK_{0:d}_{1:d}",		// 変数名(5)
                 "PVM_IP_GATEWAY_{0:d}_{1:d}",		// 変数名(6)
                 "PVM_MODEL_PATH",					// 変数名(7)
                 "PVM_GROUP_PATH",					// 変数名(8)
                 "PVM_CATEGORY_PATH",				// 変数名(9)
                 "PVM_DEFAULT_GROUP_PATH",			// 変数名(10)
                 "PVM_MACHINE_TAG_COUNT",			// 変数名(11)
                 "PVM_MACHINE_TAG_{0:d}",			// 変数名(12)
                 "PVM_SERVER_DEFINITION_TAG_COUNT", // 変数名(13)
                 "PVM_SERVER_DEFINITION_TAG_{0:d}", // 変数名(14)
                 "PVM_HOST_UUID",					// 変数名(15)
                 "PVM_MACHINE_SLOT_ID",				// 変数名(16)
                 "PVM_PHYSICAL_MACHINE_UUID",		// 変数名(17)
                 "PVM_PHYSICAL_MACHINE_SLOT_ID",	// 変数名(18)
                 "PVM_LOGICAL_MACHINE_PROFILE",		// 変数名(19)
                 "PVM_PHYSICAL_MACHINE_EM_IP",		// 変数名(20)
                 "PVM_STORAGE_COUNT",				// 変数名(21)
                 "PVM_STORAGE_ID_{0:d}",			// 変数名(22)
                 "PVM_HBA_WWN_COUNT_{0:d}",			// 変数名(23)
                 "PVM_HBA_WWN_{0:d}_{1:d}",			// 変数名(24)
                 "PVM_STORAGE_DEV_COUNT_{0:d}_{1:d}",// 変数名(25)
                 "PVM_STORAGE_DEV_{0:d}_{1:d}_{2:d}" // 変数名(26)
                },
                {"$:HOST_NAME", 					// 変数名(0)
                 "$:NIC_COUNT",						// 変数名(1)
                 "$:MAC_ADDRESS_{0:d}",				// 変数名(2)
                 "$:MAC_ADDRESS_H_{0:d}",			// 変数名(3)
                 "$:IP_ADDRESS_{0:d}_{1:d}",		// 変数名(4)
                 "$:IP_NETMASK_{0:d}_{1:d}",		// 変数名(5)
                 "$:IP_GATEWAY_{0:d}_{1:d}",		// 変数名(6)
                 "$:MODEL_PATH",					// 変数名(7)
                 "$:GROUP_PATH",					// 変数名(8)
                 "$:CATEGORY_PATH",					// 変数名(9)
                 "$:DEFAULT_GROUP_PATH",			// 変数名(10)
                 "$:MACHINE_TAG_COUNT",				// 変数名(11)
                 "$:MACHINE_TAG_{0:d}",				// 変数名(12)
                 "$:SERVER_DEFINITION_TAG_COUNT",	// 変数名(13)
                 "$:SERVER_DEFINITION_TAG_{0:d}",	// 変数名(14)
                 "$:HOST_UUID",						// 変数名(15)
                 "$:MACHINE_SLOT_ID",				// 変数名(16)
                 "$:PHYSICAL_MACHINE_UUID",			// 変数名(17)
                 "$:PHYSICAL_MACHINE_SLOT_ID",		// 変数名(18)
                 "$:LOGICAL_MACHINE_PROFILE",		// 変数名(19)
                 "$:PHYSICAL_MACHINE_EM_IP",		// 変数名(20)
                 "$:STORAGE_COUNT",					// 変数名(21)
                 "$:STORAGE_ID_{0:d}",				// 変数名(22)
                 "$:HBA_WWN_COUNT_{0:d}",			// 変数名(23)
                 "$:HBA_WWN_{0:d}_{1:d}",			// 変数名(24)
                 "$:STORAGE_DEV_COUNT_{0:d}_{1:d}",	// 変数名(25)
                 "$:STORAGE_DEV_{0:d}_{1:d}_{2:d}"	// 変数名(26)
                }
            };
            // References are stored without checks. machine, customProfile and scenario must be
            // non-null because later code dereferences them directly, while serverGroup and
            // definition may be null.
            this.TgtMachine				= machine;
            this.TgtScenario			= scenario;
            this.TgtCustomProfile		= customProfile;
            this.TgtServerGroup			= serverGroup;
            this.TgtServerDefinition	= definition;
        }
        #endregion 

        #region GetPvmVariables
        /// <summary>
        /// GetPvmVariables
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>Dictionary<string, string/></returns>
        public Dictionary<string, string> GetPvmVariables(VariableType type)
        {
            String methodName = Utility.GetMethodName();
            DpmProviderLog.Trace(methodName, "Start to get PVM variables.");

            // Set before any collector runs, because every collector reads varType to choose the
            // name row.
            varType = (uint)type;
            if (Variables == null)
            {
                Variables = new Dictionary<string, string>();
            }
            else
            {
                // Clearing drops keys from an earlier call, such as extra NIC or tag entries when
                // the counts have since dropped.
                Variables.Clear();
            }
            // Resolved before the transaction opens. GetHostName may copy the machine name into
            // the custom profile as a side effect.
            HostName = GetHostName();

            // The one transaction is passed to every collector and disposed after the last one.
            // DiskArrayInfo still opens a transaction of its own while this one is open.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // With no machine Identifier, the constructor's definition is kept. Otherwise the
                // definition found for the machine replaces it, and the storage, tag and group
                // collectors then read that replacement.
                if (TgtMachine.Identifier != Guid.Empty)
                {
                    TgtServerDefinition = Utility.GetServerDefinition(session, TgtMachine);
                }
                // The collectors run in this fixed order. GetGroupInfo may assign TgtServerGroup
                // before SetServerGroupInfo reads it, and GetMachineInfo uses the HostName
                // resolved earlier.
                GetNetworkInfo(session);
                GetStorageInfo(session);
                GetTagKeywords(session);
                GetGroupInfo(session);
                GetMachineInfo(session);
            }

            // Only logs the collected pairs and does not change the dictionary.
            WriteVariables();

            DpmProviderLog.Trace(methodName, "End to get PVM variables.");
            return (Variables);
        }
        #endregion 

        #region GetNetworkInfo
        /// <summary>
        /// Gathers the IP address definitions from the profile's Public network definitions and the
        /// machine's NIC parts, and lets Utility.GetNicInfoList pair them. It then writes a NIC
        /// count and, for each NIC, its MAC, IP, netmask and gateway variables with 1-based
        /// indices.
        /// </summary>
        private void GetNetworkInfo(Transaction session)
        {
            List<IpAddressDefinition> owners = new List<IpAddressDefinition>();
            foreach (NetworkCustomDefinition customDef in this.TgtCustomProfile.NetworkCustomDefinitions)
            {
                // Null entries and definitions of any other NameServerType add no IP definitions.
                if (customDef != null && customDef.NameServerType == NameServerType.Public)
                {
                    foreach (IpAddressDefinition def in customDef.IpAddressDefinitions)
                    {
                        owners.Add(def);
                    }
                }
            }
            ConfigurationManagement.Dao.Parts dao = session.GetDao<ConfigurationManagement.Dao.Parts>();
            List<Parts> nics = new List<Parts>();
            // A null machine, or one with an empty Identifier, leaves the NIC list empty, but the
            // owner list is still passed to GetNicInfoList.
            if (this.TgtMachine != null && this.TgtMachine.Identifier != Guid.Empty)
            {
                nics = new List<Parts>(dao.EnumerateGeneral(this.TgtMachine, PartsType.Nic));
            }
            DpmLibWrapper.DpmNICInfo[] nlist = Utility.GetNicInfoList(owners, nics);

            // The count is always written, so "0" appears when GetNicInfoList returns no entries.
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_NIC_COUNT], nlist.Length.ToString());
            for (int i = 0; i < nlist.Length; i++)
            {
                // Two forms of the same address are written. For example, "aa:bb:cc:dd:ee:ff"
                // becomes "AA:BB:CC:DD:EE:FF" and the _H form becomes "AA-BB-CC-DD-EE-FF".
                AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_MAC_ADDRESS],
                    new object[] { (i + 1) }),
                    nlist[i].MacAddress.ToUpper());
                AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_MAC_ADDRESS_H],
                    new object[] { (i + 1) }),
                    nlist[i].MacAddress.Replace(":", "-").ToUpper());
                // The address and netmask share the index j, so IP_ADDRESS_1_2 and IP_NETMASK_1_2
                // describe the same entry. Gateways are numbered on their own in the next loop.
                for (int j = 0; j < nlist[i].IpInfoList.Length; j++)
                {
                    AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_IP_ADDRESS],
                        new object[] { (i + 1), (j + 1) }),
                        nlist[i].IpInfoList[j].IPAddress);
                    AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_IP_NETMASK],
                        new object[] { (i + 1), (j + 1) }),
                        nlist[i].IpInfoList[j].NetMask);
                }
                for (int j = 0; j < nlist[i].GateWayList.Length; j++)
                {
                    AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_IP_GATEWAY],
                        new object[] { (i + 1), (j + 1) }),
                        nlist[i].GateWayList[j]);
                }
            }
        }
        #endregion 

        #region SetServerGroupInfo
        /// <summary>
        /// Dispatches on the server group type. Group goes to SetGroupInfo, and the three model
        /// types go to SetModelInfo. A null group, or any other type, adds no group variables.
        /// </summary>
        private void SetServerGroupInfo(Transaction session)
        {
            String methodName = Utility.GetMethodName();
            DpmProviderLog.Begin(methodName);

            if (this.TgtServerGroup == null)
            {
                DpmProviderLog.Trace(methodName, "TgtServerGroup = null");
                return;
            }
			DpmProviderLog.Trace(methodName, "TgtServerGroup.Type = " + this.TgtServerGroup.Type.ToString());

			if (this.TgtServerGroup.Type == ServerGroupType.Group)
            {
                SetGroupInfo(session);
            }
            else if (this.TgtServerGroup.Type == ServerGroupType.MasterModel ||// マスターモデル
                this.TgtServerGroup.Type == ServerGroupType.ExecutableModel ||  // 実行モデル
                this.TgtServerGroup.Type == ServerGroupType.ReservedModel)      // 予約モデル
            {
                SetModelInfo(session);
            }
            DpmProviderLog.End(methodName);
        }
        #endregion 

        #region SetModelInfo
        /// <summary>
        /// For a model, MODEL_PATH is the model's own name, GROUP_PATH is its parent's name,
        /// CATEGORY_PATH is the category chain above that parent, and DEFAULT_GROUP_PATH is the
        /// model's full path.
        /// </summary>
        private void SetModelInfo(Transaction session)
        {
            // Variable: グループ情報（Modelの場合）
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_MODEL_PATH],
                this.TgtServerGroup.Name);

            ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            ServerGroup parent = dao.GetParent(this.TgtServerGroup);
            if (parent != null)
            {
                // Variable: 親のグループ情報
                AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_GROUP_PATH],
                    parent.Name);
                // Variable: 親のカテゴリパス
                String path = GetCategoryPath(session, parent);
                // GetCategoryPath returns an empty string when no category lies directly above,
                // and in that case the variable is left out rather than written empty.
                if (path != String.Empty)
                {
                    AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_CATEGORY_PATH], path);
                }
            }

            // TrimStart removes every leading backslash, so a full path of "\\Cat\\Grp\\Model" is
            // stored as "Cat\\Grp\\Model". An empty result adds nothing.
            String dgp = dao.GetFullPath(this.TgtServerGroup).TrimStart(new char[] { '\\' });
            if (String.IsNullOrEmpty(dgp))
            {
                return;
            }
            // Variable: デフォルトモデルグループパス
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_DEFAULT_GROUP_PATH], dgp);
        }
        #endregion 

        #region SetGroupInfo
        /// <summary>
        /// SetGroupInfo
        /// </summary>
        /// <param name="session">Transaction</param>
        private void SetGroupInfo(Transaction session)
        {
            // Variable: カテゴリパス
            String path = GetCategoryPath(session, this.TgtServerGroup);
            // Here the category chain starts above the group itself. SetModelInfo starts it above
            // the model's parent instead.
            if (path != String.Empty)
            {
                AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_CATEGORY_PATH], path);
            }

            // Variable: グループ情報
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_GROUP_PATH],
                        this.TgtServerGroup.Name);

            ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            // Uses the same trimming rule as SetModelInfo: leading backslashes are removed, and an
            // empty path adds no DEFAULT_GROUP_PATH.
            String dgp = dao.GetFullPath(this.TgtServerGroup).TrimStart(new char[] { '\\' });
            if (String.IsNullOrEmpty(dgp))
            {
                return;
            }
            // Variable: デフォルトモデルグループパス
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_DEFAULT_GROUP_PATH], dgp);
        }
        #endregion 

        #region GetCaregoryPath
        /// <summary>
        /// Walks up from the parent of groupModel while each ancestor has the Category type,
        /// inserting at the front so the result reads from the top down. For example, with G under
        /// category B under category A under no parent, the list becomes [B] and then [A, B],
        /// giving "A\\B". The name of groupModel is never included.
        /// </summary>
        private string GetCategoryPath(Transaction session, ServerGroup groupModel)
        {
            ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

            List<String> paths = new List<String>();
            ServerGroup parent = groupModel;
            while (true)
            {
                parent = dao.GetParent(parent);
                if (parent == null || parent.Type != ServerGroupType.Category)
                {
                    break;
                }
                paths.Insert(0, parent.Name);
            }
            return String.Join("\\", paths.ToArray());
        }
        #endregion 

        #region GetTagKeywords
        /// <summary>
        /// Writes the machine's tag keywords and then the server definition's tag keywords, each as
        /// a count followed by 1-based entries. With no server definition, the definition tag count
        /// is written as "0".
        /// </summary>
        private void GetTagKeywords(Transaction session)
        {
            ConfigurationManagement.Dao.Tag Dao = session.GetDao<ConfigurationManagement.Dao.Tag>();

            // Tags are looked up by ElementId, not Identifier. The machine must be non-null here
            // because there is no check.
            List<Tag> machineTag = new List<Tag>(Dao.Enumerate(this.TgtMachine.ElementId));
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_MACHINE_TAG_COUNT],
                machineTag.Count.ToString());
            for (int i = 0; i < machineTag.Count; i++)
            {
                AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_MACHINE_TAG],
                    i + 1),
                    machineTag[i].Keyword);
            }
            List<Tag> serverDefinitionTag = new List<Tag>();
            if (this.TgtServerDefinition != null)
            {
                serverDefinitionTag = new List<Tag>(Dao.Enumerate(
                    this.TgtServerDefinition.ElementId));
            }
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_SERVER_DEFINITION_TAG_COUNT],
                serverDefinitionTag.Count.ToString());
            for (int i = 0; i < serverDefinitionTag.Count; i++)
            {
                AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_SERVER_DEFINITION_TAG],
                    i + 1),
                    serverDefinitionTag[i].Keyword);
            }
        }
        #endregion 

        #region GetGroupInfo
        /// <summary>
        /// When no usable group was given (null or empty Identifier), tries three lookups in order
        /// and keeps the first non-null result: the running model by server definition, the running
        /// model by machine, and then the owning group by server definition.
        /// </summary>
        private void GetGroupInfo(Transaction session)
        {
            String methodName = Utility.GetMethodName();
            ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
            ServerGroup runningModel = null;
            if (this.TgtServerGroup == null || this.TgtServerGroup.Identifier == Guid.Empty)
            {
                if (this.TgtServerDefinition != null)
                {
                    DpmProviderLog.Trace(methodName, "Get RunningGroup (Model) by ServerDefinition");
                    runningModel = dao.GetRunning(this.TgtServerDefinition);
                }
                if (runningModel == null && this.TgtMachine != null)
                {
                    DpmProviderLog.Trace(methodName, "Get RunningGroup (Model) by Machine");
                    runningModel = dao.GetRunning(this.TgtMachine);
                }
                if (runningModel == null && this.TgtServerDefinition != null)
                {
                    DpmProviderLog.Trace(methodName, "Get OwnerGroup (Group) by ServerDefinition");
                    runningModel = dao.GetOwner(this.TgtServerDefinition);
                }
                if (runningModel != null)
                {
                    DpmProviderLog.Trace(methodName, "Set ServerGroup");
                    // The found group overwrites the field, so a later call on this instance skips
                    // the lookup unless that group's Identifier is empty.
                    this.TgtServerGroup = runningModel;
                }
            }
            // Runs even when every lookup failed. SetServerGroupInfo then returns early for a null
            // group, but it does use a non-null group whose Identifier is empty.
            SetServerGroupInfo(session);
        }
        #endregion 

        #region GetMachineInfo
        /// <summary>
        /// Always writes the host name, UUID and slot number. Only for machines with the Logical
        /// subtype flag does it add the physical machine's UUID and slot, the profile path, and the
        /// enclosure management IP.
        /// </summary>
        private void GetMachineInfo(Transaction session)
        {
            String methodName = Utility.GetMethodName();
            // Variable: 相当したノード名
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_HOST_NAME], HostName);

            // Variable: ホストUUID
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_HOST_UUID],
                DpmProviderLog.ParameterCheck(this.TgtMachine.Uuid, methodName, "UUID"));

            // Variable: スロット番号   
            AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_MACHINE_SLOT_ID],
                this.TgtMachine.Number.ToString());

            // Tests one bit of the subtype flags, so other flags set alongside Logical do not
            // affect the result.
            if ((this.TgtMachine.MachineSubType & MachineSubType.Logical) != 0)
            {
                ConfigurationManagement.Dao.Machine dao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                // If no physical machine is found, only a warning is logged and its UUID and slot
                // variables are left out.
                Machine pm = dao.ReadPhysical(this.TgtMachine);
                if (pm != null)
                {
                    // Variable: 物理マシンのUUID
                    AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_PHYSICAL_MACHINE_UUID],
                        pm.Uuid.ToString());

                    // Variable: スロット番号   
                    AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_PHYSICAL_MACHINE_SLOT_ID],
                        pm.Number.ToString());
                }
                else
                {
                    DpmProviderLog.Warning(methodName, 
                        string.Format("WARNING PhysicalMachine is not found: {0}",
                            Utility.GetServerName(this.TgtMachine)));
                }
                // The profile path does not depend on the physical machine, so it is written even
                // when pm is null.
                if (String.IsNullOrEmpty(this.TgtMachine.Path) == false)
                {
                    // Variable: プロファイル名
                    AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_LOGICAL_MACHINE_PROFILE],
                        this.TgtMachine.Path);

                }
                else
                {
                    DpmProviderLog.Warning(methodName, 
                        string.Format("WARNING LogicalMachine.Path is null or empty: {0}",
                            Utility.GetServerName(this.TgtMachine)));
                }

                // The management IP comes from the physical machine's Location, so nothing more
                // can be added without pm.
                if (pm == null)
                {
                    return;
                }

                if (String.IsNullOrEmpty(pm.Location) == false)
                {
                    // Only the text before the first '/' is parsed. Split always returns at least
                    // one element, so a Location with no '/' is parsed as a whole. Text that does
                    // not parse as an address only logs a warning.
                    string[] lcs = pm.Location.Split(new char[] { '/' });
                    IPAddress address = null;
                    if (lcs.Length > 0 && IPAddress.TryParse(lcs[0], out address))
                    {
                        // Variable: 物理マシンの筐体内管理IPv4
                        AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_PHYSICAL_MACHINE_EM_IP],
                            address.ToString());
                    }
                    else
                    {
                        DpmProviderLog.Warning(methodName,
                            string.Format("WARNING PhysicalMachine.Location is invalid format : {0}",
                                Utility.GetServerName(pm)));
                    }
                }
                else
                {
                    DpmProviderLog.Warning(methodName,
                        string.Format("WARNING PhysicalMachine.Location is null or empty: {0}",
                            Utility.GetServerName(pm)));
                }
            }
        }
        #endregion 

        #region GetStorageInfo
        /// <summary>
        /// Runs in three passes. The first groups the machine's HBAs by the first disk array
        /// reachable through their controllers. The second keeps, for each HBA entry, the logical
        /// disks that are also allocated to the server definition. The third writes counts and
        /// 1-based entries, for example STORAGE_ID_1, HBA_WWN_1_2 and STORAGE_DEV_1_2_3.
        /// </summary>
        private void GetStorageInfo(Transaction session)
        {
            List<DiskArrayInfo> diskArrayInfos = new List<DiskArrayInfo>();

            ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ConfigurationManagement.Dao.Parts>();
            List<Parts> hbas = new List<Parts>();
            if (this.TgtMachine != null && this.TgtMachine.Identifier != Guid.Empty)
            {
                hbas = new List<Parts>(partsDao.EnumerateGeneral(this.TgtMachine, PartsType.Hba));
            }
            ConfigurationManagement.Dao.DiskVolume ldDao = session.GetDao<ConfigurationManagement.Dao.DiskVolume>();
            ConfigurationManagement.Dao.DiskVolumeDetail ldDetailDao = session.GetDao<ConfigurationManagement.Dao.DiskVolumeDetail>();
            List<DiskVolume> osAllocatedLds = new List<DiskVolume>();
            if (this.TgtServerDefinition != null && this.TgtServerDefinition.Identifier != Guid.Empty)
            {
                // Each allocated detail record is copied into a new DiskVolume. Only its
                // Identifier is compared later, to filter the disks reached through controllers.
                foreach (var ld in ldDetailDao.EnumerateAll(this.TgtServerDefinition))
                {
                    DiskVolume osLd = new DiskVolume();
                    osLd.Copy<DiskVolume>(ld);
                    osAllocatedLds.Add(osLd);
                }
            }
            {
                ConfigurationManagement.Dao.DiskArray diskArrayDao = session.GetDao<ConfigurationManagement.Dao.DiskArray>();
                ConfigurationManagement.Dao.DiskController Dao = session.GetDao<ConfigurationManagement.Dao.DiskController>();
                foreach (var hba in hbas)
                {
                    List<DiskController> diskControllers = new List<DiskController>(Dao.Enumerate(hba));
                    DiskArray diskArray = null;
                    // The first controller that has a non-empty DiskArrayId and an array that
                    // reads back non-null decides the array. An HBA with no such controller is
                    // dropped and contributes no WWN.
                    foreach (var diskController in diskControllers)
                    {
                        if (diskController.DiskArrayId == Guid.Empty)
                        {
                            continue;
                        }
                        diskArray = diskArrayDao.Read(diskController);
                        if (diskArray != null)
                        {
                            break;
                        }
                    }
                    if (diskArray != null)
                    {
                        // isSameDiskArray stays true only when no existing entry has this array's
                        // Identifier, and in that case a new DiskArrayInfo is created.
                        bool isSameDiskArray = true;
                        foreach (var diskArrayInfo in diskArrayInfos)
                        {
                            if (diskArrayInfo.DiskArray.Identifier == diskArray.Identifier)
                            {
                                // Adds the HBA to the existing entry for this array. AddHba
                                // ignores an HBA whose Identifier is already listed.
                                diskArrayInfo.AddHba(hba);
                                isSameDiskArray = false;
                                break;
                            }
                        }
                        if (isSameDiskArray == true)
                        {
                            diskArrayInfos.Add(new DiskArrayInfo(diskArray, hba));
                        }
                    }
                }

                // Controllers are enumerated again for each HBA entry. Disks come from every
                // controller with a non-empty DiskArrayId, not only from the array the HBA was
                // grouped under, and an HBA listed twice (Address and ExpandedAddress) gets the
                // same disks in both entries.
                foreach (var diskArrayInfo in diskArrayInfos)
                {
                    foreach (var hbaInfo in diskArrayInfo.HbaList)
                    {
                        foreach (var diskController in Dao.Enumerate(hbaInfo.Hba))
                        {
                            if (diskController.DiskArrayId == Guid.Empty)
                            {
                                continue;
                            }
                            foreach (var ld in ldDao.Enumerate(diskController))
                            {
                                foreach (var osLd in osAllocatedLds)
                                {
                                    // A disk is kept only if its Identifier matches an allocated
                                    // one. The break stops the search at the first match.
                                    if (ld.Identifier == osLd.Identifier)
                                    {
                                        hbaInfo.AddLd(ld);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // The count is always written, so "0" appears when no HBA reached a disk array.
                AddVariable(this.VariableName[this.varType, (uint)KeyName.PVM_STORAGE_COUNT],
                    diskArrayInfos.Count.ToString());
                for (int i = 0; i < diskArrayInfos.Count; i++)
                {
                    // ID is the array Number, unless a controller of the array supplied an
                    // STO_SPADDRESS value (see DiskArrayInfo).
                    AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_STORAGE_ID],
                        new object[] { (i + 1) }),
                        diskArrayInfos[i].ID);
                    AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_HBA_WWN_COUNT],
                        new object[] { (i + 1) }),
                        diskArrayInfos[i].HbaList.Count.ToString());
                    for (int j = 0; j < diskArrayInfos[i].HbaList.Count; j++)
                    {
                        // Each HbaInfo entry is numbered separately, so an HBA with both addresses
                        // contributes two WWN indices under the same array.
                        AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_HBA_WWN],
                            new object[] { (i + 1), (j + 1) }),
                            diskArrayInfos[i].HbaList[j].WWN);
                        AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_STORAGE_DEV_COUNT],
                            new object[] { (i + 1), (j + 1) }),
                            diskArrayInfos[i].HbaList[j].LdList.Count.ToString());
                        for (int k = 0; k < diskArrayInfos[i].HbaList[j].LdList.Count; k++)
                        {
                            AddVariable(string.Format(this.VariableName[this.varType, (uint)KeyName.PVM_STORAGE_DEV],
                            new object[] { (i + 1), (j + 1), (k + 1) }),
                            diskArrayInfos[i].HbaList[j].LdList[k].Device);
                        }
                    }
                }
            }
        }
        #endregion 

        #region GetHostName
        /// <summary>
        /// If the profile's host name is null or empty, the machine name is written into the
        /// profile's OsCustomSetting and then returned. Other holders of that profile see the
        /// change.
        /// </summary>
        private string GetHostName()
        {
            if (string.IsNullOrEmpty(this.TgtCustomProfile.OsCustomSetting.HostName))
            {
                DpmProviderLog.Information(Utility.GetMethodName(), string.Format(
                    "HostName is nothing. Use MachineName: {0}", this.TgtMachine.Name));
                this.TgtCustomProfile.OsCustomSetting.HostName = this.TgtMachine.Name;
            }
            return (this.TgtCustomProfile.OsCustomSetting.HostName);
        }
        #endregion 

        #region AddVariable
        /// <summary>
        /// A null key or value is skipped without an error. Assigning through the indexer means a
        /// repeated key overwrites the earlier value instead of throwing.
        /// </summary>
        private void AddVariable(String key, String value)
        {
            if (key != null && value != null)
            {
                this.Variables[key] = value;
            }
        }
        #endregion 

        #region WriteVariables
        private void WriteVariables()
        {
            String methodName = Utility.GetMethodName();
            // Keys are lowercased only in the trace output. The dictionary keeps the original
            // case.
            DpmProviderLog.Trace(methodName, string.Format("Variables({0} to {1})",
                this.TgtScenario.ManagedName, HostName));
            foreach (var pair in this.Variables)
            {
                DpmProviderLog.Trace(methodName, 
                    string.Format("    {0} = {1}", pair.Key.ToLower(), pair.Value));
            }
        }
        #endregion 

        #region LDInfo
        /// <summary>
        /// LDInfo
        /// </summary>
        class LDInfo
        {
            /// <summary>
            /// Device is copied from the disk's Name when the LDInfo is built, and it is the value
            /// written to STORAGE_DEV variables.
            /// </summary>
            internal DiskVolume LD;
            internal string		Device;
            internal LDInfo(DiskVolume ld)
            {
                this.LD = ld;
                this.Device = ld.Name;
            }
        }
        #endregion 

        #region DiskArrayInfo
        /// <summary>
        /// Groups the HBA entries that reach one disk array. The ID defaults to the array Number
        /// and is replaced by the STO_SPADDRESS value of the first controller of the array that has
        /// that parameter.
        /// </summary>
        class DiskArrayInfo
        {
            internal DiskArray DiskArray;
            internal string ID
            {
                get
                {
                    return (this.id);
                }
            }

            internal List<HbaInfo> HbaList = new List<HbaInfo>();

            private string id = "";
            /// <summary>
            /// Compared with the DelimiterWwn setting. When they are equal, a single-address WWN
            /// keeps its delimiters; otherwise the delimiters are removed.
            /// </summary>
            private const int DelimiterHyphen = 1;
            private readonly int delimiter;

            internal DiskArrayInfo(DiskArray diskArray, Parts hba)
            {
                this.DiskArray = diskArray;
                this.id = string.Format("{0:D}", diskArray.Number);
                // The delimiter must be read before AddHbaInfo, because AddHbaInfo uses it to
                // format the first HBA's WWN.
                this.delimiter = DpmProviderSetting.DelimiterWwn;

                // The first HBA is added before the ID lookup, so the early return at the
                // STO_SPADDRESS match does not lose it.
                AddHbaInfo(hba);

                // Opens its own transaction, separate from the one GetPvmVariables holds while
                // this constructor runs.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.DiskController dao = session.GetDao<ConfigurationManagement.Dao.DiskController>();
                    foreach (var controller in dao.Enumerate(diskArray))
                    {
                        if (controller.ExtendedParameters.ContainsKey("STO_SPADDRESS"))
                        {
                            this.id = controller.ExtendedParameters["STO_SPADDRESS"];
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// Rejects an HBA whose Identifier is already listed. An HBA that produced two entries
            /// is matched by either entry, since both hold the same Parts.
            /// </summary>
            internal void AddHba(Parts hba)
            {
                foreach (var hbaInfo in this.HbaList)
                {
                    if (hbaInfo.Hba.Identifier == hba.Identifier)
                    {
                        return;
                    }
                }
                AddHbaInfo(hba);
            }

            /// <summary>
            /// When Address and ExpandedAddress are both non-empty, two entries are added, each
            /// converted with Utility.ConvertDelimiterColon. Otherwise a single entry uses Address,
            /// with delimiters removed by Utility.EraceDelimiter unless the setting equals
            /// DelimiterHyphen.
            /// </summary>
            private void AddHbaInfo(Parts hba)
            {
                if (string.IsNullOrEmpty(hba.Address) == false
                    && string.IsNullOrEmpty(hba.ExpandedAddress) == false)
                {
                    {
                        string wwn = Utility.ConvertDelimiterColon(hba.Address);
                        this.HbaList.Add(new HbaInfo(hba, wwn));
                    }
                    {
                        string wwn = Utility.ConvertDelimiterColon(hba.ExpandedAddress);
                        this.HbaList.Add(new HbaInfo(hba, wwn));
                    }
                }
                else
                {
                    string wwn = hba.Address;
                    if (delimiter != DelimiterHyphen)
                    {
                        wwn = Utility.EraceDelimiter(wwn);
                    }
                    this.HbaList.Add(new HbaInfo(hba, wwn));
                }
            }
        }
        #endregion 

        #region HbaInfo
        /// <summary>
        /// Holds one WWN of an HBA with the allocated logical disks matched through that HBA's
        /// controllers. Two entries may share the same Hba.
        /// </summary>
        class HbaInfo
        {
            internal Parts Hba;
            internal string WWN = "";
            internal List<LDInfo> LdList = new List<LDInfo>();

            internal HbaInfo(Parts hba, string wwn)
            {
                this.Hba = hba;
                this.WWN = wwn;
            }

            /// <summary>
            /// Appends without checking for duplicates, so a disk reached through two controllers
            /// of the HBA is listed twice.
            /// </summary>
            internal void AddLd(DiskVolume ld)
            {
                this.LdList.Add(new LDInfo(ld));
            }
        }
        #endregion 
    }
}
