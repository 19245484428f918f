/*
 * Represents one policy action as an ActionOrder: a resource id, an index, the action's name, a
 * PolicyActionType, a condition, positional ActionParameter values and a description localized for
 * the current culture. The actions here each come as three static methods. XxxOrder builds an
 * order at a given index. Xxx builds one at index 0 and runs it at once through Invoke, which
 * wraps it in a one-order Job. XxxResult reads the same named parameters back out of an
 * ActionFrame. GetMethodAttribute takes localized DescriptionAttribute metadata from an
 * ActionSequenceExecution lookup for PartsList names, from fixed sets for five constant names, or
 * from reflection on the ActionOrder method of that name; Actions lists method attributes filtered
 * by culture and constraint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;
using System.Text.RegularExpressions;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// These five names skip both the PartsList lookup and reflection in GetMethodAttribute;
        /// each maps to its own fixed DescriptionAttribute set in the switch there, so a name added
        /// here needs a matching case.
        /// </summary>
        internal const string PVMREPORT = "PvmReport";
        internal const string PVMREPORTMAIL = "PvmReportMail";
        internal const string PVMREPORTEVENTLOG = "PvmReportEventlog";
        internal const string RESETRESULT = "ResetResult";
        internal const string WAITFORACTIONEXECUTE = "WaitForActionExecute";

        /// <summary>
        /// Set only by the constructors, like index, action, type and parameters, none of which has
        /// a setter.
        /// </summary>
        Guid resourceId;
        string action;
        PolicyActionType type;
        /// <summary>
        /// Stored exactly as passed; with the params form and no extra arguments it is an empty
        /// array, and it is null if a caller passes null explicitly.
        /// </summary>
        ActionParameter[] parameters;
        /// <summary>
        /// Either given directly or resolved from localized metadata in the first constructor; it
        /// stays settable afterwards.
        /// </summary>
        string description;
        /// <summary>
        /// Position of this order in a sequence; the immediate-run methods below always pass 0.
        /// </summary>
        int index;
        string condition;
        /// <summary>
        /// Only the second constructor sets this; the first leaves it null until the setter is
        /// used.
        /// </summary>
        string conditionLabel;

        public Guid ResourceId
        {
            get { return resourceId; }
        }

        public string Action
        {
            get { return action; }
        }

        public PolicyActionType Type
        {
            get { return type; }
        }

        public ActionParameter[] Parameters
        {
            get { return parameters; }
        }


        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public int Index
        {
            get { return index; }
        }

        public string Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        public string ConditionLabel
        {
            get { return conditionLabel; }
            set { conditionLabel = value; }
        }

        /// <summary>
        /// Resolves the description from the action's DescriptionAttribute for the current culture;
        /// GetMethodAttribute(action) falls back to English on its own.
        /// </summary>
        public ActionOrder(Guid resource, int index, string action, PolicyActionType type, string condition, params ActionParameter[] parameters)
        {
            this.resourceId = resource;
            this.index = index;
            this.action = action;
            this.type = type;
            this.condition = condition;
            this.parameters = parameters;

            // Any failure lands in the catch. A null attribute makes the property read throw. An
            // action name with no public ActionOrder method makes the reflection step throw. In
            // both cases the raw action name becomes the description, e.g. an unknown "Foo" yields
            // "Foo".
            try
            {
                this.description = GetMethodAttribute(action).ActionSequenceDescription;
            }
            catch
            {
                this.description = action;
            }
        }

        /// <summary>
        /// Takes the description as given and does no metadata lookup; this is the only constructor
        /// that sets conditionLabel.
        /// </summary>
        public ActionOrder(Guid resource, int index, string action, PolicyActionType type, string description, string condition, string conditionLabel, params ActionParameter[] parameters)
        {
            this.resourceId = resource;
            this.index = index;
            this.action = action;
            this.type = type;
            this.description = description;
            this.condition = condition;
            this.conditionLabel = conditionLabel;
            this.parameters = parameters;
        }

        /// <summary>
        /// Runs just this order. It is wrapped in a one-element array so Job receives the same
        /// shape as for a multi-order sequence, DoJob is called with isSync passed through, and the
        /// Job is handed back to the caller.
        /// </summary>
        Job Invoke(EventBase[] eventBase, bool isSync)
        {
            ActionOrder[] orders = new ActionOrder[1] { this };
            Job job = new Job(eventBase, orders);
            job.DoJob(isSync);
            return job;
        }

        /// <summary>
        /// Uses the thread's current culture.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, DescriptionAttribute>> Actions(DescriptionAttribute.Constraint type)
        {
            // Unlike GetMethodAttribute(name), there is no English fallback here, so a culture
            // with no matching attributes yields an empty sequence.
            return ActionOrder.Actions(type, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Scans only public static methods of ActionOrder, so a new action is discovered only when
        /// its methods are public and static. Of a method's attributes, those of the culture (its
        /// full name, two-letter or three-letter code, as GetMethodAttribute matches them) are
        /// listed.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, DescriptionAttribute>> Actions(DescriptionAttribute.Constraint type, CultureInfo cultureInfo)
        {
            // Both the XxxOrder builders and the Xxx runners are public static, so each is visited
            // and yields its own entry when its attributes match; AcpiShutdownMachineOrder and
            // AcpiShutdownMachine would both appear.
            System.Reflection.MethodInfo[] methods = typeof(ActionOrder).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.MethodInfo method in methods)
            {
                object[] attributes = method.GetCustomAttributes(typeof(DescriptionAttribute), false);
                for (int i = 0; i < attributes.Length; i++)
                {
                    DescriptionAttribute descriptionAttribute = attributes[i] as DescriptionAttribute;
                    // Attributes without a constraint list are skipped. Unlike GetMethodAttribute,
                    // every culture-matching attribute counts, so a method carrying both "en" and
                    // "en-US" attributes yields two entries for culture en-US.
                    if (descriptionAttribute.ActionSequenceConstraintList != null
                        && (descriptionAttribute.CultureName == cultureInfo.Name
                            || descriptionAttribute.CultureName == cultureInfo.TwoLetterISOLanguageName
                            || descriptionAttribute.CultureName == cultureInfo.ThreeLetterISOLanguageName))
                    {
                        // The break stops at the first matching constraint, so one attribute
                        // yields at most one pair even if its list repeats the type.
                        for (int j = 0; j < descriptionAttribute.ActionSequenceConstraintList.Count; j++)
                        {
                            if (descriptionAttribute.ActionSequenceConstraintList[j] == type)

                            {
                                // Results are produced lazily: reflection runs only as the caller
                                // enumerates, and runs again on each new enumeration.
                                yield return new KeyValuePair<string, DescriptionAttribute>(method.Name, descriptionAttribute);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matching of the name is case-sensitive in every branch; exceptions from the reflection
        /// branch are not caught here and reach the caller.
        /// </summary>
        public static DescriptionAttribute GetMethodAttribute(string name, CultureInfo cultureInfo)
        {
            // PartsList builds a new list on each access, and Contains searches it linearly.
            if (PartsList.Contains(name))
            {
                // A new ActionSequenceExecution is created per lookup; its description fields are
                // copied into a DescriptionAttribute so callers see one type whatever the source.
                ZenvoNor.ActionSequence.Description actionSequenceDescription = new ZenvoNor.ActionSequence.ActionSequenceExecution().GetPartsDescription(name, cultureInfo);
                // A missing parts description returns null at once without trying the name as a
                // method, so GetMethodAttribute(name) then retries with English.
                if (actionSequenceDescription == null)
                {
                    return null;
                }
                string[] actionParameters = actionSequenceDescription.ParameterNameList;
                DescriptionAttribute descriptionAttribute = new DescriptionAttribute(actionSequenceDescription.CultureName, actionSequenceDescription.ActionSequenceDescription, actionParameters, actionSequenceDescription.ParameterDescriptionList, actionSequenceDescription.ParameterUsageList, actionSequenceDescription.ParameterConstraintList);
                return descriptionAttribute;
            }
            else
            {
                DescriptionAttribute[] attributes = null;
                switch (name)
                {
                    case PVMREPORT:
                        attributes = pvmReportDescription;
                        break;
                    case PVMREPORTMAIL:
                        attributes = pvmReportMailDescription;
                        break;
                    case PVMREPORTEVENTLOG:
                        attributes = pvmReportEventlogDescription;
                        break;
                    case RESETRESULT:
                        attributes = resetResultDescription;
                        break;
                    case WAITFORACTIONEXECUTE:
                        attributes = waitForActionExecuteDescription;
                        break;
                    default:
                        {
                            // GetMethod(name) looks up a public method by the action name (e.g.
                            // AcpiShutdownMachine, not the XxxOrder builder). An unknown name
                            // gives null and the next line throws. More than one public overload
                            // of that name makes GetMethod throw AmbiguousMatchException.
                            System.Reflection.MethodInfo info = typeof(ActionOrder).GetMethod(name);
                            // With no DescriptionAttribute on the method, the loop below finds
                            // nothing and null is returned.
                            attributes = info.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
                            break;
                        }
                }
                // Attributes are checked in the order they come back. Each one is tested against
                // the full culture name, then the two-letter code, then the three-letter code, so
                // the first attribute matching at any level wins. For en-US with attributes ["en",
                // "en-US"] in that order, "en" matches by two-letter code and is returned before
                // "en-US" is seen; for [ja, en] it skips ja and returns en.
                foreach (DescriptionAttribute attribute in attributes)
                {
                    if (attribute.CultureName == cultureInfo.Name)
                    {
                        return attribute;
                    }
                    else if (attribute.CultureName == cultureInfo.TwoLetterISOLanguageName)
                    {
                        return attribute;
                    }
                    else if (attribute.CultureName == cultureInfo.ThreeLetterISOLanguageName)
                    {
                        return attribute;
                    }
                }
                // No attribute matched any of this culture's three names.
                return null;
            }
        }

        /// <summary>
        /// Tries the current culture first, then the neutral "en" culture, whose codes are "en" and
        /// "eng". Under fr-FR with only ja and en attributes, the first pass returns null and the
        /// second returns the en attribute. A null from both passes is returned as null.
        /// </summary>
        public static DescriptionAttribute GetMethodAttribute(string name)
        {
            DescriptionAttribute description = GetMethodAttribute(name, System.Globalization.CultureInfo.CurrentCulture);
            if (description == null)
            {
                return GetMethodAttribute(name, new System.Globalization.CultureInfo("en"));
            }
            else
            {
                return description;
            }
        }

        public static string[] MethodList
        {
            get
            {
                // A new array is built on each read, so a caller can change the returned copy
                // without affecting later reads. The entries from AcquireTransferFile to the end
                // are the PartsList names; the earlier ones take the reflection branch when passed
                // to GetMethodAttribute.
                return new string[] {
                    "AcpiShutdownMachine",
                    "ApplyOptimizedPlacementRule",
                    "ApplyVMPosition",
                    "ChangeServerGroup",
                    "CreateEmptyMachineToGroup",
                    "CreateImage",
                    "CreateMachineToGroup",
                    "CreateSnapshot",
                    "CreateTemplate",
                    "DeleteManagedVirtualMachine",
                    "DeleteSnapshot",
                    "DeleteVirtualMachine",
                    "DistributeSoftwareToMachine",
                    "DistributeSoftwareToMachinesInGroup",
                    "DistributeSoftwareToMachinesInGroupWithScenario",
                    "DistributeSoftwareToMachineWithScenario",
                    "DumpMachine",
                    "ExportMachine",
                    "ExportTemplate",
                    "FailoverVMServer",
                    "ImportAndMoveMasterMachineToGroup",
                    "ImportMachine",
                    "ImportMachineToGroup",
                    "ImportTemplate",
                    "InvestigateAndPowerOff",
                    "InvestigateMachineAndSetFaulted",
                    "InvestigateMachineAndSetReady",
                    "LedTurnOffMachineAsPolicyAction",
                    "LedTurnOnMachineAsPolicyAction",
                    "LoadBalanceVMServer",
                    "ModifyRunningMachine",
                    "MoveFromGroupToPool",
                    "MoveFromManagedToPool",
                    "MoveFromPoolToGroup",
                    "MoveFromPoolToManaged",
                    "MoveMachine",
                    "MoveMasterMachineToGroup",
                    "PowerCycleMachine",
                    "PowerOffMachine",
                    "PowerOnMachine",
                    "PowerSaveVMserver",
                    "PredictiveShutdownVMServer",
                    "PredictiveStartupVMServer",
                    "RebootMachine",
                    "ReconstructVirtualMachine",
                    "ResetMachine",
                    "RevertSnapshot",
                    "ScaleIn",
                    "ScaleOut",
                    "SetMaintenanceStatus",
                    "SetVirtualMachine",
                    "ShutdownAtScaleIn",
                    "ShutdownMachine",
                    "StartupAtScaleOut",
                    "StartupMachine",
                    "SuspendAtScaleIn",
                    "SuspendMachine",
                    "TakeOverMachine",
                    "WaitForJobComplete",
                    "AcquireTransferFile",
                    "AddDataCenter",
                    "AddDiskArray",
                    "AddManager",
                    "AddVirtualMachineServer",
                    "ConfigureVirtualTenantNetwork",
                    "ConfigureOverlayVlanSetting",
                    "SetMaintenanceStatusWrapper" ,
                    "UpdateMachine" ,
                    "UpdateServerManager",
                    "IndicationUnregisterFilter",
                    "IndicationRegisterFilter",
                    "ModifyStoragePool",
                    "MountDatastore",
                    "UnmountDatastore",
                    "BindDiskVolume",
                    "CheckCustomProfile",
                    "CheckMachineProfile",
                    "CleanupTransferFile",
                    "ConnectDiskVolumeToMachine",
                    "CopyVirtualMachine",
                    "CreateDatastore",
                    "CreateVirtualSwitchVLAN" ,
                    "DeleteDatastore" ,
                    "DeleteDatastoreFile",
                    "DeleteInformation" ,
                    "DeleteVirtualSwitchVLAN",
                    "DeleteVSRSBind",
                    "DisonnectDiskVolumeToMachine",
                    "DownloadFile",
                    "ExportVirtualMachine",
                    "GetCustomProfile",
                    "GetMachineProfile",
                    "ImportVirtualMachine",
                    "NotifyGroupEdit",
                    "ClearSELRecord",
                    "CloneVirtualMachine",
                    "CollectAll" ,
                    "CollectGroup" ,
                    "CollectLoadBalancer" ,
                    "CollectManager" ,
                    "CollectScenario" ,
                    "CollectStorage" ,
                    "CollectSwitch" ,
                    "ConnectVirtualMachineServer",
                    "CreateEmptyVirtualMachine" ,
                    "CreateLoadBalancerGroup",
                    "CreateMachineAccount",
                    "CreateVLAN",
                    "DeleteDataCenter",
                    "DeleteDiskArray",
                    "DeleteImage",
                    "DeleteLoadBalancerGroup",
                    "DeleteMachineAccount",
                    "DeleteManager" ,
                    "DeleteTemplate",
                    "DeleteVirtualMachineServer",
                    "DeleteVLAN",
                    "DeleteVLANBind",
                    "DisconnectVirtualMachineServer",
                    "ExecuteLocalScript",
                    "InvestigateMachine",
                    "LedTurnOffMachine",
                    "LedTurnOnMachine",
                    "ModifyDiskArray",
                    "ModifyDiskVolume",
                    "ModifyLoadBalancerGroup",
                    "ModifyManager" ,
                    "ModifySnapshot",
                    "ModifyVirtualSwitchVLAN" ,
                    "NotifyGroupMove",
                    "NotifyMachineMove",
                    "MoveVirtualMachineServer",
                    "NotifyMachineLocation" ,
                    "NotifyMachineLocationAll" ,
                    "RecoverFailover",
                    "RefreshAll", 
                    "RefreshDiskArray" ,
                    "RefreshMachine",
                    "RefreshNetworkDevice" ,
                    "RegisterPortToVLAN",
                    "ReleaseDeviceVlan",
                    "ReleaseHba",
                    "RequestDownloadFile",
                    "ScanDatastore",
                    "SetDataCenter" ,
                    "SetDegradedStatus" ,
                    "SetDeviceVlan" ,
                    "SetFaultedStatus" ,
                    "SetHba" ,
                    "SetReadyStatus" ,
                    "SyncLDAPUser",
                    "UpdateTransferFile",
                    "UploadFile",
                    "TotalInvestigation", 
                    "UnbindDiskVolume",
                    "UnregisterPortToVLAN",
                    "UpdateMachineAccount", 
                    "InvestigateTaget",
                    "RegisterMachineByType",
                    "UnregisterMachineByType",
                    "DeleteLogicalMachine",
                    "ConfigureFirewallRule",
                    "CollectFirewall",
                    "ApplyVirtualTenantNetwork",
                    "ApplyHomePosition",
                    "ApplyPlacementRestriction",
                    "MigrateVM",
                    "OptimizedBindDiskVolume",
                    "OptimizedCreateEmptyVM",
                    "OptimizedCreateVM",
                    "OptimizedCustomizeVM",
                    "OptimizedImportVM",
                    "OptimizedReboot",
                    "OptimizedReconstructVM",
                    "OptimizedShutdown",
                    "OptimizedStartup",
                    "OptimizedSuspend",
                    "PredictiveShutdown",
                    "PredictiveStartup",
                    "AcceptRecommendation",
		            "RecommendFailover",
		            "RecommendLoadBalance",
		            "RecommendPowerSave",
                };
            }
        }

        /// <summary>
        /// Names whose descriptions come from ActionSequenceExecution instead of from attributes on
        /// ActionOrder methods. A fresh list is returned each time, so edits to it do not persist,
        /// and each GetMethodAttribute call pays for building it.
        /// </summary>
        private static List<string> PartsList
        {
            get
            {
                List<string> returnList = new List<string>();
                string[] partsNames =
                {"AcquireTransferFile",
                    "AddDataCenter",
                    "AddDiskArray",
                    "AddManager",
                    "AddVirtualMachineServer",
                    "ConfigureVirtualTenantNetwork",
                    "ConfigureOverlayVlanSetting",
                    "SetMaintenanceStatusWrapper" ,
                    "UpdateMachine" ,
                    "UpdateServerManager",
                    "IndicationUnregisterFilter",
                    "IndicationRegisterFilter",
                    "ModifyStoragePool",
                    "MountDatastore",
                    "UnmountDatastore",
                    "BindDiskVolume",
                    "CheckCustomProfile",
                    "CheckMachineProfile",
                    "CleanupTransferFile",
                    "ConnectDiskVolumeToMachine",
                    "CopyVirtualMachine",
                    "CreateDatastore",
                    "CreateVirtualSwitchVLAN" ,
                    "DeleteDatastore" ,
                    "DeleteDatastoreFile",
                    "DeleteInformation" ,
                    "DeleteVirtualSwitchVLAN",
                    "DeleteVSRSBind",
                    "DisonnectDiskVolumeToMachine",
                    "DownloadFile",
                    "ExportVirtualMachine",
                    "GetCustomProfile",
                    "GetMachineProfile",
                    "ImportVirtualMachine",
                    "NotifyGroupEdit",
                    "ClearSELRecord",
                    "CloneVirtualMachine",
                    "CollectAll" ,
                    "CollectGroup" ,
                    "CollectLoadBalancer" ,
                    "CollectManager" ,
                    "CollectScenario" ,
                    "CollectStorage" ,
                    "CollectSwitch" ,
                    "ConnectVirtualMachineServer",
                    "CreateEmptyVirtualMachine" ,
                    "CreateLoadBalancerGroup",
                    "CreateMachineAccount",
                    "CreateVLAN",
                    "DeleteDataCenter",
                    "DeleteDiskArray",
                    "DeleteImage",
                    "DeleteLoadBalancerGroup",
                    "DeleteMachineAccount",
                    "DeleteManager" ,
                    "DeleteTemplate",
                    "DeleteVirtualMachineServer",
                    "DeleteVLAN",
                    "DeleteVLANBind",
                    "DisconnectVirtualMachineServer",
                    "ExecuteLocalScript",
                    "InvestigateMachine",
                    "LedTurnOffMachine",
                    "LedTurnOnMachine",
                    "ModifyDiskArray",
                    "ModifyDiskVolume",
                    "ModifyLoadBalancerGroup",
                    "ModifyManager" ,
                    "ModifySnapshot",
                    "ModifyVirtualSwitchVLAN" ,
                    "NotifyGroupMove",
                    "NotifyMachineMove",
                    "MoveVirtualMachineServer",
                    "NotifyMachineLocation" ,
                    "NotifyMachineLocationAll" ,
                    "RecoverFailover",
                    "RefreshAll", 
                    "RefreshDiskArray" ,
                    "RefreshMachine",
                    "RefreshNetworkDevice" ,
                    "RegisterPortToVLAN",
                    "ReleaseDeviceVlan",
                    "ReleaseHba",
                    "RequestDownloadFile",
                    "ScanDatastore",
                    "SetDataCenter" ,
                    "SetDegradedStatus" ,
                    "SetDeviceVlan" ,
                    "SetFaultedStatus" ,
                    "SetHba" ,
                    "SetReadyStatus" ,
                    "SyncLDAPUser",
                    "UpdateTransferFile",
                    "UploadFile",
                    "TotalInvestigation", 
                    "UnbindDiskVolume",
                    "UnregisterPortToVLAN",
                    "UpdateMachineAccount", 
                    "InvestigateTaget",
                    "RegisterMachineByType",
                    "UnregisterMachineByType",
                    "DeleteLogicalMachine",
                    "ConfigureFirewallRule",
                    "CollectFirewall",
                    "ApplyVirtualTenantNetwork",
                    "ApplyHomePosition",
                    "ApplyPlacementRestriction",
                    "MigrateVM",
                    "OptimizedBindDiskVolume",
                    "OptimizedCreateEmptyVM",
                    "OptimizedCreateVM",
                    "OptimizedCustomizeVM",
                    "OptimizedImportVM",
                    "OptimizedReboot",
                    "OptimizedReconstructVM",
                    "OptimizedShutdown",
                    "OptimizedStartup",
                    "OptimizedSuspend",
                    "PredictiveShutdown",
                    "PredictiveStartup",
                    "AcceptRecommendation",
		            "RecommendFailover",
		            "RecommendLoadBalance",
                    "RecommendPowerSave",};
                returnList.AddRange(partsNames);
                return returnList;
            }
        }

        #region Action

        #region VMOpmization_pvmWeb

        /// <summary>AcpiShutdown the machine</summary>
        /// <param name="targetMachines">Machine to be acpishutdown.</param>
        /// <param name="targetGroup">The group which has machines that acpishutdown.</param>
        [DescriptionAttribute("en", "AcpiShutdown the machine", new string[] { "targetMachines", "targetGroup" }, new string[] { "Machine to be acpishutdown.", "The group which has machines that acpishutdown." }, new string[] { "TARGET", "" }, new string[] { }, "AcpiShutdown")]
        [DescriptionAttribute("ja", "マシンをACPIシャットダウンする", new string[] { "targetMachines", "targetGroup" }, new string[] { "ACPIシャットダウンするマシン", "ACPIシャットダウンするマシンのグループ" }, new string[] { "TARGET", "" }, new string[] { }, "AcpiShutdown")]
        public static ActionOrder AcpiShutdownMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // A null condition selects the first constructor, which looks up the description for
            // "AcpiShutdownMachine". Each ActionParameter carries its position and name. The names
            // must match the keys read in AcpiShutdownMachineResult and the parameter names listed
            // in the attributes.
            return new ActionOrder(guid, index, "AcpiShutdownMachine", PolicyActionType.ActionSequence, null, new ActionParameter[] {
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup) });
        }
        /// <summary>
        /// Reverses the builder: reads each parameter back by name from the frame's dictionary and
        /// casts it. A missing key throws KeyNotFoundException and a value of another type throws
        /// InvalidCastException, while a stored null comes back as null.
        /// </summary>
        public static void AcpiShutdownMachineResult(ActionFrame order, ref Machine[] targetMachines, ref ServerGroup targetGroup)
        {
            Dictionary<string, object> parameters = order.Parameters;
            targetMachines = (Machine[])parameters["targetMachines"];
            targetGroup = (ServerGroup)parameters["targetGroup"];
        }

        /// <summary>
        /// The ja/en order of these attributes does not change which one GetMethodAttribute
        /// returns, since for any culture at most one of the two codes can match.
        /// </summary>
        [DescriptionAttribute("ja", "マシンをACPIシャットダウンする", new string[] { "targetMachines", "targetGroup" }, new string[] { "ACPIシャットダウンするマシン", "ACPIシャットダウンするマシンのグループ" }, new string[] { "TARGET", "" }, new string[] { }, "AcpiShutdown")]
        [DescriptionAttribute("en", "AcpiShutdown the machine", new string[] { "targetMachines", "targetGroup" }, new string[] { "Machine to be acpishutdown.", "The group which has machines that acpishutdown." }, new string[] { "TARGET", "" }, new string[] { }, "AcpiShutdown")]
        public static Job AcpiShutdownMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup)
        {
            // Same parameters as the builder, but fixed at index 0 and run at once. Because the
            // description lookup reflects on the action name, the text comes from this runner's
            // own attributes, not the builder's.
            return new ActionOrder(guid, 0, "AcpiShutdownMachine", PolicyActionType.ActionSequence, null, new ActionParameter[] {
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
                new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup) }).Invoke(eventBase, isSync);
        }

        /// <summary>Apply VM Optimized Placement Rule</summary>
        /// <param name="TargetVMServerGroup">Target Group.</param>
        /// <param name="TargetVMServer">Target VM Server.</param>
        [DescriptionAttribute("en", "Apply VM Optimized Placement Rule", new string[] { "TargetVMServerGroup", "TargetVMServer" }, new string[] { "Target Group.", "Target VM Server." }, new string[] { "TARGET", "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        [DescriptionAttribute("ja", "VM配置制約を適用する", new string[] { "TargetVMServerGroup", "TargetVMServer" }, new string[] { "対象グループ", "対象VMサーバ" }, new string[] { "TARGET", "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        public static ActionOrder ApplyOptimizedPlacementRuleOrder(Guid guid, int index, ServerGroup TargetVMServerGroup, ServerDefinition TargetVMServer)
        {
            // Both parameters are tagged Object here, while the attributes mark both as TARGET;
            // the order itself records only the two objects by position and name.
            return new ActionOrder(guid, index, "ApplyOptimizedPlacementRule", PolicyActionType.ActionSequence, null, new ActionParameter[] {
                new ActionParameter(0, "TargetVMServerGroup", ActionParameterType.Object, TargetVMServerGroup),
                new ActionParameter(1, "TargetVMServer", ActionParameterType.Object, TargetVMServer) });
        }
        public static void ApplyOptimizedPlacementRuleResult(ActionFrame order, ref ServerGroup TargetVMServerGroup, ref ServerDefinition TargetVMServer)
        {
            Dictionary<string, object> parameters = order.Parameters;
            // Keys must match the names used in ApplyOptimizedPlacementRuleOrder exactly,
            // including the leading capitals, or the dictionary lookup throws.
            TargetVMServerGroup = (ServerGroup)parameters["TargetVMServerGroup"];
            TargetVMServer = (ServerDefinition)parameters["TargetVMServer"];
        }

        [DescriptionAttribute("en", "Apply VM Optimized Placement Rule", new string[] { "TargetVMServerGroup", "TargetVMServer" }, new string[] { "Target Group.", "Target VM Server." }, new string[] { "TARGET", "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        [DescriptionAttribute("ja", "VM配置制約を適用する", new string[] { "TargetVMServerGroup", "TargetVMServer" }, new string[] { "対象グループ", "対象VMサーバ" }, new string[] { "TARGET", "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        public static Job ApplyOptimizedPlacementRule(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup TargetVMServerGroup, ServerDefinition TargetVMServer)
        {
            // Index 0 and an immediate Invoke, as with the other runners; the returned Job comes
            // straight from Invoke.
            return new ActionOrder(guid, 0, "ApplyOptimizedPlacementRule", PolicyActionType.ActionSequence, null, new ActionParameter[] {
                new ActionParameter(0, "TargetVMServerGroup", ActionParameterType.Object, TargetVMServerGroup),
                new ActionParameter(1, "TargetVMServer", ActionParameterType.Object, TargetVMServer) }).Invoke(eventBase, isSync);
        }

        /// <summary>Apply VM Position</summary>
        /// <param name="TargetGroup">Target Group.</param>
        /// <param name="TargetHost">Target Host.</param>
        /// <param name="Keyword">Keyword.</param>
        [DescriptionAttribute("en", "Apply VM Position", new string[] { "TargetGroup", "TargetHost", "Keyword" }, new string[] { "Target Group.", "Target Host.", "Keyword." }, new string[] { "TARGET", "TARGET", "TARGET" }, new string[] { }, "OptimizedPlacement")]
        [DescriptionAttribute("ja", "VM配置情報を適用する", new string[] { "TargetGroup", "TargetHost", "Keyword" }, new string[] { "対象グループ", "対象サーバ", "キーワード" }, new string[] { "TARGET", "TARGET", "TARGET" }, new string[] { }, "OptimizedPlacement")]
        public static ActionOrder ApplyVMPositionOrder(Guid guid, int index, ServerGroup TargetGroup, ServerDefinition TargetHost, string Keyword)
        {
            // Keyword is the only parameter tagged ActionParameterType.String; the group and host
            // go in as Object, matching the casts in ApplyVMPositionResult.
            return new ActionOrder(guid, index, "ApplyVMPosition", PolicyActionType.ActionSequence, null, new ActionParameter[] {
                new ActionParameter(0, "TargetGroup", ActionParameterType.Object, TargetGroup),
                new ActionParameter(1, "TargetHost", ActionParameterType.Object, TargetHost),
                new ActionParameter(2, "Keyword", ActionParameterType.String, Keyword) });
        }
        public static void ApplyVMPositionResult(ActionFrame order, ref ServerGroup TargetGroup, ref ServerDefinition TargetHost, ref string Keyword)
        {
            Dictionary<string, object> parameters = order.Parameters;
            TargetGroup = (ServerGroup)parameters["TargetGroup"];
            TargetHost = (ServerDefinition)parameters["TargetHost"];
            // Cast to string, so a non-string value stored under Keyword throws
            // InvalidCastException, while null passes through.
            Keyword = (string)parameters["Keyword"];
        }

        [DescriptionAttribute("ja", "VM配置情報を適用する", new string[] { "TargetGroup", "TargetHost", "Keyword" }, new string[] { "対象グループ", "対象サーバ", "キーワード" }, new string[] { "TARGET", "TARGET", "TARGET" }, new string[] { }, "OptimizedPlacement")]
        [DescriptionAttribute("en", "Apply VM Position", new string[] { "TargetGroup", "TargetHost", "Keyword" }, new string[] { "Target Group.", "Target Host.", "Keyword." }, new string[] { "TARGET", "TARGET", "TARGET" }, new string[] { }, "OptimizedPlacement")]
        public static Job ApplyVMPosition(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup TargetGroup, ServerDefinition TargetHost, string Keyword)
        {
            // Builds the same three named parameters as ApplyVMPositionOrder at index 0 and
            // invokes at once; the names and ActionParameterType tags must stay in step with the
            // builder and the Result reader.
            return new ActionOrder(guid, 0, "ApplyVMPosition", PolicyActionType.ActionSequence, null, new ActionParameter[] {
                new ActionParameter(0, "TargetGroup", ActionParameterType.Object, TargetGroup),
                new ActionParameter(1, "TargetHost", ActionParameterType.Object, TargetHost),
                new ActionParameter(2, "Keyword", ActionParameterType.String, Keyword) }).Invoke(eventBase, isSync);
        }
        #endregion

        #endregion
    }

}
