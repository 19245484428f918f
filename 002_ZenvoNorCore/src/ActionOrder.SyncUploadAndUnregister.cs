/*
 * Each policy action here has a helper that builds an ActionOrder and runs it as a Job, and a
 * Result reader that takes its arguments back out of an ActionFrame. Every action except
 * SetReadyStatus also has an XxxOrder builder that returns the unrun order for a caller-chosen
 * index. Arguments travel as ActionParameter entries, each with a position, a string key, a type
 * tag and a value, and the Result reader looks them up by that same key in the frame's Parameters
 * dictionary and casts them back. The keys and types used when building must therefore match those
 * read back, and the name list in each Description attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using ZenvoNor.Model;
namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// Reads the single "Machine" entry from the frame and casts it back to Machine. A missing
        /// key makes the dictionary indexer throw KeyNotFoundException, and a stored value of
        /// another type throws InvalidCastException. A null entry comes back as null.
        /// </summary>
        public static void SetReadyStatusResult(ActionFrame order, ref Machine Machine)
        {
            Dictionary<string, Object> param = order.Parameters;
            Machine = (Machine)param["Machine"];
        }
        /// <summary>
        /// The first name array lists the parameter keys in the order they are built below. Unlike
        /// the other actions in this class, this attribute's fourth array holds "NoLock" rather
        /// than being empty.
        /// </summary>
        [Description("ja-JP", "マシンにReadyステータスを設定", new string[] { "Machine" }, new string[] { }, new string[] { "None" }, new string[] { "NoLock" }, "None")]
        public static Job SetReadyStatus(System.Guid guid, EventBase[] eventBase, bool isSync, Machine Machine)
        {
            // Builds the order with index 0 and runs it at once. All the Job helpers here pass the
            // same null fifth argument and PolicyActionType.ActionSequence, and they differ only
            // in the action name and parameter list.
            return new ActionOrder(guid, 0, "SetReadyStatus", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "LDAPサーバとの同期", new string[] { "ldaploginuserinfo" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder SyncLDAPUserOrder(System.Guid guid, int index, ZenvoNor.Model.SyncLDAPLoginUserInfo ldaploginuserinfo)
        {
            // The caller's index is passed through unchanged, so the order can take a chosen
            // position. The Job-returning twin below always uses 0.
            return new ActionOrder(guid, index, "SyncLDAPUser", PolicyActionType.ActionSequence, null, new ActionParameter(0, "ldaploginuserinfo", ActionParameterType.Object, ldaploginuserinfo));
        }
        /// <summary>
        /// Mirrors SyncLDAPUserOrder. The key "ldaploginuserinfo" must match the one used there
        /// letter for letter, because Dictionary lookups are case-sensitive and an entry under
        /// "LdapLoginUserInfo" would not be found.
        /// </summary>
        public static void SyncLDAPUserResult(ActionFrame order, ref ZenvoNor.Model.SyncLDAPLoginUserInfo ldaploginuserinfo)
        {
            Dictionary<string, Object> param = order.Parameters;
            ldaploginuserinfo = (ZenvoNor.Model.SyncLDAPLoginUserInfo)param["ldaploginuserinfo"];
        }
        [Description("ja-JP", "LDAPサーバとの同期", new string[] { "ldaploginuserinfo" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job SyncLDAPUser(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.SyncLDAPLoginUserInfo ldaploginuserinfo)
        {
            // Same parameter list as SyncLDAPUserOrder, but with index 0. The Job comes back from
            // Invoke, and isSync is handed to it unchanged.
            return new ActionOrder(guid, 0, "SyncLDAPUser", PolicyActionType.ActionSequence, null, new ActionParameter(0, "ldaploginuserinfo", ActionParameterType.Object, ldaploginuserinfo)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "ファイル転送のための情報を更新する", new string[] { "ticket" ,"contents"}, new string[] { }, new string[] {"None","None" }, new string[] { }, "None")]
        public static ActionOrder UpdateTransferFileOrder(System.Guid guid, int index, string ticket, ZenvoNor.Model.DirectoryContents contents)
        {
            // The ticket is tagged ActionParameterType.String and the contents are tagged Object.
            // Their positions 0 and 1 follow the order of the Description name array above.
            return new ActionOrder(guid, index, "UpdateTransferFile", PolicyActionType.ActionSequence, null, new ActionParameter(0, "ticket", ActionParameterType.String, ticket), new ActionParameter(1, "contents", ActionParameterType.Object, contents));
        }
        /// <summary>
        /// Both ref arguments are overwritten in order, ticket first. If the contents cast throws,
        /// the caller's ticket has already been replaced while contents keeps its old value.
        /// </summary>
        public static void UpdateTransferFileResult(ActionFrame order, ref string ticket, ref ZenvoNor.Model.DirectoryContents contents)
        {
            Dictionary<string, Object> param = order.Parameters;
            // A string cast of a null entry yields null without throwing. Only an absent key or a
            // non-string value raises an exception here.
            ticket = (string)param["ticket"];
            contents = (ZenvoNor.Model.DirectoryContents)param["contents"];
        }
        [Description("ja-JP", "ファイル転送のための情報を更新する", new string[] { "ticket","contents"}, new string[] { }, new string[] { "None","None"}, new string[] { }, "None")]
        public static Job UpdateTransferFile(System.Guid guid, EventBase[] eventBase, bool isSync, string ticket, ZenvoNor.Model.DirectoryContents contents)
        {
            // Builds the same two parameters as UpdateTransferFileOrder with index 0 and runs them
            // through Invoke.
            return new ActionOrder(guid, 0, "UpdateTransferFile", PolicyActionType.ActionSequence, null, new ActionParameter(0, "ticket", ActionParameterType.String, ticket), new ActionParameter(1, "contents", ActionParameterType.Object, contents)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "ファイルをアップロードする", new string[] { "ticket" ,"type","contents","uploadedcontents","serverDefinitions"}, new string[] { }, new string[] {"None","None","None","None","None" }, new string[] { }, "None")]
        public static ActionOrder UploadFileOrder(System.Guid guid, int index, string ticket, ZenvoNor.FileExtensionType type, ZenvoNor.Model.FileContents[] contents, ZenvoNor.Model.DirectoryContents uploadedcontents, ZenvoNor.Model.ServerDefinition[] serverDefinitions)
        {
            // Five parameters at positions 0 to 4. The enum type goes in as Object, so it is
            // boxed, and the two arrays go in as Object references.
            return new ActionOrder(guid, index, "UploadFile", PolicyActionType.ActionSequence, null, new ActionParameter(0, "ticket", ActionParameterType.String, ticket), new ActionParameter(1, "type", ActionParameterType.Object, type), new ActionParameter(2, "contents", ActionParameterType.Object, contents), new ActionParameter(3, "uploadedcontents", ActionParameterType.Object, uploadedcontents), new ActionParameter(4, "serverDefinitions", ActionParameterType.Object, serverDefinitions));
        }
        /// <summary>
        /// Reads back all five UploadFile entries in build order. A throw on any key leaves the
        /// earlier ref arguments already assigned. For example, a failure on "uploadedcontents"
        /// leaves ticket, type and contents updated but uploadedcontents and serverDefinitions
        /// untouched.
        /// </summary>
        public static void UploadFileResult(ActionFrame order, ref string ticket, ref ZenvoNor.FileExtensionType type, ref ZenvoNor.Model.FileContents[] contents, ref ZenvoNor.Model.DirectoryContents uploadedcontents, ref ZenvoNor.Model.ServerDefinition[] serverDefinitions)
        {
            Dictionary<string, Object> param = order.Parameters;
            ticket = (string)param["ticket"];
            // Unboxes the stored enum. If the entry is null this throws NullReferenceException,
            // because an enum is a value type and cannot be null.
            type = (ZenvoNor.FileExtensionType)param["type"];
            // The array cast is a reference conversion and does not copy the array. The caller
            // receives the very instance the frame holds, so changes to its elements are visible
            // through both.
            contents = (ZenvoNor.Model.FileContents[])param["contents"];
            uploadedcontents = (ZenvoNor.Model.DirectoryContents)param["uploadedcontents"];
            serverDefinitions = (ZenvoNor.Model.ServerDefinition[])param["serverDefinitions"];
        }
        [Description("ja-JP", "ファイルをアップロードする", new string[] { "ticket","type","contents","uploadedcontents","serverDefinitions" }, new string[] { }, new string[] { "None","None","None","None","None" }, new string[] { }, "None")]
        public static Job UploadFile(System.Guid guid, EventBase[] eventBase, bool isSync, string ticket, ZenvoNor.FileExtensionType type, ZenvoNor.Model.FileContents[] contents, ZenvoNor.Model.DirectoryContents uploadedcontents, ZenvoNor.Model.ServerDefinition[] serverDefinitions)
        {
            // Index 0 plus the same five parameters as UploadFileOrder, then Invoke with the
            // caller's events and sync flag.
            return new ActionOrder(guid, 0, "UploadFile", PolicyActionType.ActionSequence, null, new ActionParameter(0, "ticket", ActionParameterType.String, ticket), new ActionParameter(1, "type", ActionParameterType.Object, type), new ActionParameter(2, "contents", ActionParameterType.Object, contents), new ActionParameter(3, "uploadedcontents", ActionParameterType.Object, uploadedcontents), new ActionParameter(4, "serverDefinitions", ActionParameterType.Object, serverDefinitions)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "VMS状態、センサー状態を基にした総合診断", new string[] { "Machine" ,"ActionType","InvestigateParameter","IsHWPartsStatusCheckOnly","IsPerfectHWPartsStatusCheck","Result"}, new string[] { }, new string[] {"None","None","None","None","None","None" }, new string[] { }, "None")]
        public static ActionOrder TotalInvestigationOrder(System.Guid guid, int index, ZenvoNor.Model.Machine Machine, ZenvoNor.InvestigateActionType ActionType, object[] InvestigateParameter, bool IsHWPartsStatusCheckOnly, bool IsPerfectHWPartsStatusCheck, bool Result)
        {
            // Six parameters: the Machine, the ActionType enum and the object[] go in as Object,
            // and the three flags go in tagged Bool. Result is supplied as an input like the
            // others, so the frame carries whatever value the caller passes here.
            return new ActionOrder(guid, index, "TotalInvestigation", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "ActionType", ActionParameterType.Object, ActionType), new ActionParameter(2, "InvestigateParameter", ActionParameterType.Object, InvestigateParameter), new ActionParameter(3, "IsHWPartsStatusCheckOnly", ActionParameterType.Bool, IsHWPartsStatusCheckOnly), new ActionParameter(4, "IsPerfectHWPartsStatusCheck", ActionParameterType.Bool, IsPerfectHWPartsStatusCheck), new ActionParameter(5, "Result", ActionParameterType.Bool, Result));
        }
        /// <summary>
        /// Restores all six TotalInvestigation entries. The object[] comes back as the same array
        /// reference, and the elements inside it stay typed as object for the caller to cast
        /// further.
        /// </summary>
        public static void TotalInvestigationResult(ActionFrame order, ref ZenvoNor.Model.Machine Machine, ref ZenvoNor.InvestigateActionType ActionType, ref object[] InvestigateParameter, ref bool IsHWPartsStatusCheckOnly, ref bool IsPerfectHWPartsStatusCheck, ref bool Result)
        {
            Dictionary<string, Object> param = order.Parameters;
            Machine = (ZenvoNor.Model.Machine)param["Machine"];
            ActionType = (ZenvoNor.InvestigateActionType)param["ActionType"];
            InvestigateParameter = (object[])param["InvestigateParameter"];
            // Each bool read is an unboxing conversion, so the stored value must be a boxed bool.
            // A null entry throws NullReferenceException, and a boxed int throws
            // InvalidCastException, even one holding 1.
            IsHWPartsStatusCheckOnly = (bool)param["IsHWPartsStatusCheckOnly"];
            IsPerfectHWPartsStatusCheck = (bool)param["IsPerfectHWPartsStatusCheck"];
            Result = (bool)param["Result"];
        }
        [Description("ja-JP", "VMS状態、センサー状態を基にした総合診断", new string[] { "Machine" ,"ActionType","InvestigateParameter","IsHWPartsStatusCheckOnly","IsPerfectHWPartsStatusCheck","Result"}, new string[] { }, new string[] { "None","None","None","None","None","None" }, new string[] { }, "None")]
        public static Job TotalInvestigation(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine Machine, ZenvoNor.InvestigateActionType ActionType, object[] InvestigateParameter, bool IsHWPartsStatusCheckOnly, bool IsPerfectHWPartsStatusCheck, bool Result)
        {
            // Runs TotalInvestigation immediately at index 0, with the parameters in the same
            // order as TotalInvestigationOrder.
            return new ActionOrder(guid, 0, "TotalInvestigation", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "ActionType", ActionParameterType.Object, ActionType), new ActionParameter(2, "InvestigateParameter", ActionParameterType.Object, InvestigateParameter), new ActionParameter(3, "IsHWPartsStatusCheckOnly", ActionParameterType.Bool, IsHWPartsStatusCheckOnly), new ActionParameter(4, "IsPerfectHWPartsStatusCheck", ActionParameterType.Bool, IsPerfectHWPartsStatusCheck), new ActionParameter(5, "Result", ActionParameterType.Bool, Result)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "DiskVolumeの削除", new string[] { "storageProfile" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder UnbindDiskVolumeOrder(System.Guid guid, int index, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Wraps a single StorageProfile under the key "storageProfile", which starts with a
            // lowercase s. The Result reader below uses that exact key.
            return new ActionOrder(guid, index, "UnbindDiskVolume", PolicyActionType.ActionSequence, null, new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile));
        }
        public static void UnbindDiskVolumeResult(ActionFrame order, ref ZenvoNor.Model.StorageProfile storageProfile)
        {
            Dictionary<string, Object> param = order.Parameters;
            // A reference cast, so a null StorageProfile stored when the order was built comes
            // back as null rather than throwing.
            storageProfile = (ZenvoNor.Model.StorageProfile)param["storageProfile"];
        }
        [Description("ja-JP", "DiskVolumeの削除", new string[] { "storageProfile" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job UnbindDiskVolume(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.StorageProfile storageProfile)
        {
            // Same single parameter as UnbindDiskVolumeOrder, at index 0, invoked straight away.
            return new ActionOrder(guid, 0, "UnbindDiskVolume", PolicyActionType.ActionSequence, null, new ActionParameter(0, "storageProfile", ActionParameterType.Object, storageProfile)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "VLANからポートを解除", new string[] { "NetworkDevice" ,"DeviceVlan","DevicePort"}, new string[] { }, new string[] {"None","None","None" }, new string[] { }, "None")]
        public static ActionOrder UnregisterPortToVLANOrder(System.Guid guid, int index, ZenvoNor.Model.NetworkDevice NetworkDevice, ZenvoNor.Model.DeviceVlan DeviceVlan, ZenvoNor.Model.DevicePort DevicePort)
        {
            // The device, VLAN and port are stored at positions 0, 1 and 2, matching the
            // Description name array "NetworkDevice", "DeviceVlan", "DevicePort".
            return new ActionOrder(guid, index, "UnregisterPortToVLAN", PolicyActionType.ActionSequence, null, new ActionParameter(0, "NetworkDevice", ActionParameterType.Object, NetworkDevice), new ActionParameter(1, "DeviceVlan", ActionParameterType.Object, DeviceVlan), new ActionParameter(2, "DevicePort", ActionParameterType.Object, DevicePort));
        }
        public static void UnregisterPortToVLANResult(ActionFrame order, ref ZenvoNor.Model.NetworkDevice NetworkDevice, ref ZenvoNor.Model.DeviceVlan DeviceVlan, ref ZenvoNor.Model.DevicePort DevicePort)
        {
            Dictionary<string, Object> param = order.Parameters;
            // The three reads happen in build order. A bad "DeviceVlan" entry throws after
            // NetworkDevice has been reassigned but before DevicePort is touched.
            NetworkDevice = (ZenvoNor.Model.NetworkDevice)param["NetworkDevice"];
            DeviceVlan = (ZenvoNor.Model.DeviceVlan)param["DeviceVlan"];
            DevicePort = (ZenvoNor.Model.DevicePort)param["DevicePort"];
        }
        [Description("ja-JP", "VLANからポートを解除", new string[] { "NetworkDevice" ,"DeviceVlan","DevicePort"}, new string[] { }, new string[] { "None","None","None" }, new string[] { }, "None")]
        public static Job UnregisterPortToVLAN(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.NetworkDevice NetworkDevice, ZenvoNor.Model.DeviceVlan DeviceVlan, ZenvoNor.Model.DevicePort DevicePort)
        {
            // Index 0 and the same three parameters as UnregisterPortToVLANOrder, returned as the
            // Job produced by Invoke.
            return new ActionOrder(guid, 0, "UnregisterPortToVLAN", PolicyActionType.ActionSequence, null, new ActionParameter(0, "NetworkDevice", ActionParameterType.Object, NetworkDevice), new ActionParameter(1, "DeviceVlan", ActionParameterType.Object, DeviceVlan), new ActionParameter(2, "DevicePort", ActionParameterType.Object, DevicePort)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "アカウントの更新", new string[] { "Machine" ,"AccountId","Account","TargetRange","Protocols","IsForce"}, new string[] { }, new string[] {"None","None","None","None","None","None" }, new string[] { }, "None")]
        public static ActionOrder UpdateMachineAccountOrder(System.Guid guid, int index, ZenvoNor.Model.Machine Machine, System.Guid AccountId, ZenvoNor.Model.MachineAccount Account, ZenvoNor.TargetRange TargetRange, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol,bool>[] Protocols, bool IsForce)
        {
            // AccountId is a Guid passed as Object, so it is boxed when the parameter is created.
            // Protocols is an array of protocol/flag pairs, and IsForce is the only argument
            // tagged Bool.
            return new ActionOrder(guid, index, "UpdateMachineAccount", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "AccountId", ActionParameterType.Object, AccountId), new ActionParameter(2, "Account", ActionParameterType.Object, Account), new ActionParameter(3, "TargetRange", ActionParameterType.Object, TargetRange), new ActionParameter(4, "Protocols", ActionParameterType.Object, Protocols), new ActionParameter(5, "IsForce", ActionParameterType.Bool, IsForce));
        }
        public static void UpdateMachineAccountResult(ActionFrame order, ref ZenvoNor.Model.Machine Machine, ref System.Guid AccountId, ref ZenvoNor.Model.MachineAccount Account, ref ZenvoNor.TargetRange TargetRange, ref System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol,bool>[] Protocols, ref bool IsForce)
        {
            Dictionary<string, Object> param = order.Parameters;
            Machine = (ZenvoNor.Model.Machine)param["Machine"];
            // Unboxes the Guid. The stored value must be a boxed System.Guid, so a string form of
            // the id would throw InvalidCastException instead of being parsed.
            AccountId = (System.Guid)param["AccountId"];
            Account = (ZenvoNor.Model.MachineAccount)param["Account"];
            TargetRange = (ZenvoNor.TargetRange)param["TargetRange"];
            // The cast needs exactly a KeyValuePair<Protocol,bool>[]. A List or Dictionary holding
            // the same pairs would throw InvalidCastException.
            Protocols = (System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol,bool>[])param["Protocols"];
            IsForce = (bool)param["IsForce"];
        }
        [Description("ja-JP", "アカウントの更新", new string[] { "Machine" ,"AccountId","Account","TargetRange","Protocols","IsForce"}, new string[] { }, new string[] { "None","None","None","None","None","None" }, new string[] { }, "None")]
        public static Job UpdateMachineAccount(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine Machine, System.Guid AccountId, ZenvoNor.Model.MachineAccount Account, ZenvoNor.TargetRange TargetRange, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol,bool>[] Protocols, bool IsForce)
        {
            // Runs UpdateMachineAccount at index 0 with the six parameters in the same order and
            // tags as UpdateMachineAccountOrder.
            return new ActionOrder(guid, 0, "UpdateMachineAccount", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "AccountId", ActionParameterType.Object, AccountId), new ActionParameter(2, "Account", ActionParameterType.Object, Account), new ActionParameter(3, "TargetRange", ActionParameterType.Object, TargetRange), new ActionParameter(4, "Protocols", ActionParameterType.Object, Protocols), new ActionParameter(5, "IsForce", ActionParameterType.Bool, IsForce)).Invoke(eventBase, isSync);
        }
        /// <summary>
        /// The third array of this attribute holds five empty strings rather than "None", still one
        /// entry per parameter name. The action name InvestigateTaget is spelled the same way in
        /// every string and method here, and lookups depend on that exact spelling.
        /// </summary>
        [Description("ja-JP", "指定マシンの診断", new string[] { "Machine" ,"Investigate","PreProcess","PowerOff","shutdown_VM_on_VMS"}, new string[] { }, new string[] {"","","","","" }, new string[] { }, "None")]
        public static ActionOrder InvestigateTagetOrder(System.Guid guid, int index, ZenvoNor.Model.Machine Machine, bool Investigate, bool PreProcess, bool PowerOff, bool shutdown_VM_on_VMS)
        {
            // The Machine goes in as Object, and the four flags at positions 1 to 4 are each
            // tagged Bool.
            return new ActionOrder(guid, index, "InvestigateTaget", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "Investigate", ActionParameterType.Bool, Investigate), new ActionParameter(2, "PreProcess", ActionParameterType.Bool, PreProcess), new ActionParameter(3, "PowerOff", ActionParameterType.Bool, PowerOff), new ActionParameter(4, "shutdown_VM_on_VMS", ActionParameterType.Bool, shutdown_VM_on_VMS));
        }
        public static void InvestigateTagetResult(ActionFrame order, ref ZenvoNor.Model.Machine Machine, ref bool Investigate, ref bool PreProcess, ref bool PowerOff, ref bool shutdown_VM_on_VMS)
        {
            Dictionary<string, Object> param = order.Parameters;
            Machine = (ZenvoNor.Model.Machine)param["Machine"];
            // All four flags are unboxed the same way, so none of the entries may be null. Each
            // must hold a boxed bool.
            Investigate = (bool)param["Investigate"];
            PreProcess = (bool)param["PreProcess"];
            PowerOff = (bool)param["PowerOff"];
            shutdown_VM_on_VMS = (bool)param["shutdown_VM_on_VMS"];
        }
        [Description("ja-JP", "指定マシンの診断", new string[] { "Machine" ,"Investigate","PreProcess","PowerOff","shutdown_VM_on_VMS"}, new string[] { }, new string[] { "","","","","" }, new string[] { }, "None")]
        public static Job InvestigateTaget(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine Machine, bool Investigate, bool PreProcess, bool PowerOff, bool shutdown_VM_on_VMS)
        {
            // Index 0 plus the same Machine and four flags as InvestigateTagetOrder, then Invoke.
            return new ActionOrder(guid, 0, "InvestigateTaget", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "Investigate", ActionParameterType.Bool, Investigate), new ActionParameter(2, "PreProcess", ActionParameterType.Bool, PreProcess), new ActionParameter(3, "PowerOff", ActionParameterType.Bool, PowerOff), new ActionParameter(4, "shutdown_VM_on_VMS", ActionParameterType.Bool, shutdown_VM_on_VMS)).Invoke(eventBase, isSync);
        }
        [Description("ja-JP", "DeploymentManagerにマシン登録", new string[] { "Machine" ,"Group","IsAlreadyPower","Manager","MachineType","MachineSubType"}, new string[] { }, new string[] {"None","None","None","None","None","None" }, new string[] { }, "None")]
        public static ActionOrder RegisterMachineByTypeOrder(System.Guid guid, int index, ZenvoNor.Model.Machine Machine, ZenvoNor.Model.ServerGroup Group, bool IsAlreadyPower, ZenvoNor.Model.Manager Manager, ZenvoNor.MachineType MachineType, ZenvoNor.MachineSubType MachineSubType)
        {
            // The Machine, Group and Manager go in as Object, IsAlreadyPower is the one Bool, and
            // MachineType and MachineSubType are enums boxed as Object.
            return new ActionOrder(guid, index, "RegisterMachineByType", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "Group", ActionParameterType.Object, Group), new ActionParameter(2, "IsAlreadyPower", ActionParameterType.Bool, IsAlreadyPower), new ActionParameter(3, "Manager", ActionParameterType.Object, Manager), new ActionParameter(4, "MachineType", ActionParameterType.Object, MachineType), new ActionParameter(5, "MachineSubType", ActionParameterType.Object, MachineSubType));
        }
        public static void RegisterMachineByTypeResult(ActionFrame order, ref ZenvoNor.Model.Machine Machine, ref ZenvoNor.Model.ServerGroup Group, ref bool IsAlreadyPower, ref ZenvoNor.Model.Manager Manager, ref ZenvoNor.MachineType MachineType, ref ZenvoNor.MachineSubType MachineSubType)
        {
            Dictionary<string, Object> param = order.Parameters;
            Machine = (ZenvoNor.Model.Machine)param["Machine"];
            Group = (ZenvoNor.Model.ServerGroup)param["Group"];
            // IsAlreadyPower is unboxed between two reference casts. A null flag therefore throws
            // after Machine and Group are assigned and leaves Manager and both types unchanged.
            IsAlreadyPower = (bool)param["IsAlreadyPower"];
            Manager = (ZenvoNor.Model.Manager)param["Manager"];
            MachineType = (ZenvoNor.MachineType)param["MachineType"];
            MachineSubType = (ZenvoNor.MachineSubType)param["MachineSubType"];
        }
        [Description("ja-JP", "DeploymentManagerにマシン登録", new string[] { "Machine" ,"Group","IsAlreadyPower","Manager","MachineType","MachineSubType"}, new string[] { }, new string[] { "None","None","None","None","None","None" }, new string[] { }, "None")]
        public static Job RegisterMachineByType(System.Guid guid, EventBase[] eventBase, bool isSync, ZenvoNor.Model.Machine Machine, ZenvoNor.Model.ServerGroup Group, bool IsAlreadyPower, ZenvoNor.Model.Manager Manager, ZenvoNor.MachineType MachineType, ZenvoNor.MachineSubType MachineSubType)
        {
            // Runs RegisterMachineByType at index 0 with the same six parameters, so a Result read
            // on its frame uses the keys listed in RegisterMachineByTypeResult.
            return new ActionOrder(guid, 0, "RegisterMachineByType", PolicyActionType.ActionSequence, null, new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "Group", ActionParameterType.Object, Group), new ActionParameter(2, "IsAlreadyPower", ActionParameterType.Bool, IsAlreadyPower), new ActionParameter(3, "Manager", ActionParameterType.Object, Manager), new ActionParameter(4, "MachineType", ActionParameterType.Object, MachineType), new ActionParameter(5, "MachineSubType", ActionParameterType.Object, MachineSubType)).Invoke(eventBase, isSync);
        }
    }
}
