using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// 출력할 ActionOrder를 작성하는 class이다.
    /// 各種의 Factory 역할을 한다.
    /// </summary>
    public partial class ActionOrder
    {
        /// <summary>
        /// VM 작성 기동
        /// </summary>
        /// <param name="guid">ポリシ固有 Guid</param>
        /// <param name="eventBase">이벤트 목록</param>
        /// <param name="isSync">제어 모드</param>
        /// <param name="ticket">티켓</param>
        /// <param name="targetVm">작성 VM</param>
        /// <param name="targetVms">작성 VM이 소속하는 VM서버</param>
        /// <param name="targetDatastore">작성 VM의 데이터 스토어</param>
        /// <param name="machineProfile">마쉰프로파일</param>
        /// <param name="files">업로드 파일</param>
        /// <returns>출력할 Job</returns>
        [ZenvoNor.Core.Description("ja", "仮想マシンのインポート",
            new string[] { "ticket", "targetVm", "targetVms", "targetDatastore", "machineProfile", "files" },
            new string[] { "チケット", "作成するVM名", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "マインプロファイル", "ファイル" },
            new string[] { "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "Create")]
        /// <summary>
        /// import the virtual machine.
        /// </summary>
        /// <param name="guid">Policy unique guid</param>
        /// <param name="eventBase">Event list</param>
        /// <param name="isSync">Control mode</param>
        /// <param name="ticket">ticket</param>
        /// <param name="targetVm">VM to create</param>
        /// <param name="targetVms">VMS to which VM to create belongs</param>
        /// <param name="targetDatastore">Datastore of VM to create</param>
        /// <param name="machineProfile">the machine profile</param>
        /// <param name="files">The import files</param>
        /// <returns>Job</returns>
        [ZenvoNor.Core.Description("en", "import the virtual machine.",
            new string[] { "ticket", "targetVm", "targetVms", "targetDatastore", "machineProfile", "files" },
            new string[] { "ticket", "VM to create", "VMS to which VM to create belongs", "Datastore of VM to create", "the machine profile", "The import files" },
            new string[] { "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "Create")]
        public static Job ImportMachine(Guid guid, EventBase[] eventBase, bool isSync, string ticket, Machine targetVm, Manager targetVms, DiskPartition targetDatastore, MachineProfile machineProfile, DirectoryContents files )
        {
            // Index 0 is fixed because this order is invoked at once as a single action. Invoke
            // runs it as a job, waiting or not according to isSync.
            return new ActionOrder(guid, 0,
            "ImportMachine", PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
            new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(2, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(3, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(4, "machineProfile", ActionParameterType.Object, machineProfile),
            new ActionParameter(5, "files", ActionParameterType.Object, files)).Invoke(eventBase, isSync);
        }

        /// <summary>
        /// VM 작성 기동
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="eventBase">이벤트 목록</param>
        /// <param name="isSync">제어 모드</param>
        /// <param name="ticket">ticket</param>
        /// <param name="serverGroup">작성 VM을 稼動 시키는 그룹</param>
        /// <param name="targetVm">作成 VM</param>
        /// <param name="targetServerDefinition">작성 VM의 마쉰정의</param>
        /// <param name="chkMaxMachine">최대 稼動 台数를 체크</param>
        /// <param name="powerFlag">전원조작의 유무를 나타내는 플래그(without전원조작 : False, 전원조작 : True)</param>
        /// <param name="resourcePoolCompound">払出し元리소스～폴</param>
        /// <param name="dirContents">업로드 파일</param>
        /// <returns>출력할 Job</returns>
        [ZenvoNor.Core.Description("ja", "VMをインポートし、グループで稼動する",
            new string[] { "ticket", "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound", "dirContents" },
            new string[] { "チケット", "マシンを稼動させるグループ", "作成するVM名", "作成するVMのマシン定義", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "最大稼動台数をチェック", "電源操作有無フラグ", "払い出し元リソースプール", "アップロードファイル" },
            new string[] { "", "TARGET", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "Create")]
        /// <summary>
        /// importing a virtual machine and adding it to the group
        /// </summary>
        /// <param name="guid">Policy unique guid</param>
        /// <param name="eventBase">Event list</param>
        /// <param name="isSync">Control mode</param>
        /// <param name="ticket">ticket</param>
        /// <param name="serverGroup">the group to tend to importing the machine</param>
        /// <param name="targetVm">VM to create</param>
        /// <param name="targetServerDefinition">the machine definition of VM to create</param>
        /// <param name="chkMaxMachine">Check maximum count of running machine.</param>
        /// <param name="powerFlag">Flag showing the existence of the power operation (without power operation:False, power operation :True)</param>
        /// <param name="resourcePoolCompound">resource pool compound.</param>
        /// <param name="dirContents">uploading file</param>
        /// <returns>Job</returns>
        [ZenvoNor.Core.Description("en", "importing a virtual machine and adding it to the group",
            new string[] { "ticket", "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound", "dirContents" },
            new string[] { "ticket", "The group which works a machine", "VM to create", "The machine definition of VM to create", "VMS to which VM to create belongs", "Datastore of VM to create", "Check maximum count of running machine.", "Whether the power operation.", "Resource pool compound.", "uploading file" },
            new string[] { "", "TARGET", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "Create")]
        public static Job ImportMachineToGroup(Guid guid, EventBase[] eventBase, bool isSync, string ticket, ServerGroup serverGroup, Machine targetVm, ServerDefinition targetServerDefinition, Machine targetVms, DiskPartition targetDatastore, bool chkMaxMachine, bool powerFlag, ResourcePoolCompound resourcePoolCompound, DirectoryContents dirContents )
        {
            // The action name, the parameter names and their positions 0 to 9 make up the contract
            // with ImportMachineToGroupResult and with the Description attributes above. The names
            // in the attributes' first array follow the same order, so keep all of them aligned
            // when adding or reordering a parameter.
            return new ActionOrder(guid, 0,
            "ImportMachineToGroup", PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
            new ActionParameter(1, "serverGroup", ActionParameterType.Object, serverGroup),
            new ActionParameter(2, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(3, "targetServerDefinition", ActionParameterType.Object, targetServerDefinition),
            new ActionParameter(4, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(5, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(6, "chkMaxMachine", ActionParameterType.Bool, chkMaxMachine),
            new ActionParameter(7, "powerFlag", ActionParameterType.Bool, powerFlag),
            new ActionParameter(8, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound),
            new ActionParameter(9, "dirContents", ActionParameterType.Object, dirContents)).Invoke(eventBase, isSync);
        }

        /// <summary>
        /// VM 작성 기동
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="index">index</param>
        /// <param name="ticket">ticket</param>
        /// <param name="serverGroup">작성 VM을 稼動 시키는 그룹</param>
        /// <param name="targetVm">作成 VM</param>
        /// <param name="targetServerDefinition">작성 VM의 마쉰정의</param>
        /// <param name="chkMaxMachine">최대 稼動 台数를 체크</param>
        /// <param name="powerFlag">전원조작의 유무를 나타내는 플래그(without전원조작 : False, 전원조작 : True)</param>
        /// <param name="resourcePoolCompound">払出し元리소스～폴</param>
        /// <param name="dirContents">업로드 파일</param>
        /// <returns>출력할 Job</returns>
        [ZenvoNor.Core.Description("ja", "VMをインポートし、グループで稼動する",
            new string[] { "ticket", "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound", "dirContents" },
            new string[] { "チケット", "マシンを稼動させるグループ", "作成するVM名", "作成するVMのマシン定義", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "最大稼動台数をチェック", "電源操作有無フラグ", "払い出し元リソースプール", "アップロードファイル" },
            new string[] { "", "TARGET", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "Create")]
        /// <summary>
        /// importing a virtual machine and adding it to the group
        /// </summary>
        /// <param name="guid">Policy unique guid</param>
        /// <param name="index">index</param>
        /// <param name="ticket">ticket</param>
        /// <param name="serverGroup">the group to tend to importing the machine</param>
        /// <param name="targetVm">VM to create</param>
        /// <param name="targetServerDefinition">the machine definition of VM to create</param>
        /// <param name="chkMaxMachine">Check maximum count of running machine.</param>
        /// <param name="powerFlag">Flag showing the existence of the power operation (without power operation:False, power operation :True)</param>
        /// <param name="resourcePoolCompound">resource pool compound.</param>
        /// <param name="dirContents">uploading file</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("en", "importing a virtual machine and adding it to the group",
            new string[] { "ticket", "serverGroup", "targetVm", "targetServerDefinition", "targetVms", "targetDatastore", "chkMaxMachine", "powerFlag", "resourcePoolCompound", "dirContents" },
            new string[] { "ticket", "The group which works a machine", "VM to create", "The machine definition of VM to create", "VMS to which VM to create belongs", "Datastore of VM to create", "Check maximum count of running machine.", "Whether the power operation.", "Resource pool compound.", "uploading file" },
            new string[] { "", "TARGET", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "Create")]
        public static ActionOrder ImportMachineToGroupOrder(Guid guid, int index, string ticket, ServerGroup serverGroup, Machine targetVm, ServerDefinition targetServerDefinition, Machine targetVms, DiskPartition targetDatastore, bool chkMaxMachine, bool powerFlag, ResourcePoolCompound resourcePoolCompound, DirectoryContents dirContents)
        {
            // This builds the same order as ImportMachineToGroup but does not invoke it. The
            // caller supplies the index, which lets several orders be placed in sequence before
            // they run. The action name must stay identical to the Job variant so both resolve to
            // one action.
            return new ActionOrder(guid, index,
            "ImportMachineToGroup", PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
            new ActionParameter(1, "serverGroup", ActionParameterType.Object, serverGroup),
            new ActionParameter(2, "targetVm", ActionParameterType.Object, targetVm),
            new ActionParameter(3, "targetServerDefinition", ActionParameterType.Object, targetServerDefinition),
            new ActionParameter(4, "targetVms", ActionParameterType.Object, targetVms),
            new ActionParameter(5, "targetDatastore", ActionParameterType.Object, targetDatastore),
            new ActionParameter(6, "chkMaxMachine", ActionParameterType.Bool, chkMaxMachine),
            new ActionParameter(7, "powerFlag", ActionParameterType.Bool, powerFlag),
            new ActionParameter(8, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound),
            new ActionParameter(9, "dirContents", ActionParameterType.Object, dirContents));
        }

        /// <summary>
        /// Unpacks an ActionFrame built from an ImportMachineToGroup order into the caller's
        /// variables. Every ref argument is overwritten, so values passed in are discarded.
        /// </summary>
        public static void ImportMachineToGroupResult(ActionFrame order, ref string ticket, ref ServerGroup serverGroup, ref Machine targetVm, ref ServerDefinition targetServerDefinition, ref Machine targetVms, ref DiskPartition targetDatastore, ref bool chkMaxMachine, ref bool powerFlag, ref ResourcePoolCompound resourcePoolCompound, ref DirectoryContents dirContents )
        {
            // The keyed lookups below depend on Parameters being indexed by the names given at
            // construction.
            var list = order.Parameters;

            // Each key read here must match, character for character, the name given to the
            // ActionParameter of the same value in ImportMachineToGroup and
            // ImportMachineToGroupOrder. Renaming a parameter on one side only breaks this lookup.
            ticket = (string)list["ticket"];
            serverGroup = (ServerGroup)list["serverGroup"];
            targetVm = (Machine)list["targetVm"];
            targetServerDefinition = (ServerDefinition)list["targetServerDefinition"];
            // This is read back as Machine because the group import orders store a Machine under
            // "targetVms". ImportMachine stores a Manager under the same key, so its frames cannot
            // be read through this method.
            targetVms = (Machine)list["targetVms"];
            targetDatastore = (DiskPartition)list["targetDatastore"];
            // These unbox the stored value as bool. A stored null, or a value of any other type,
            // throws here rather than yielding false.
            chkMaxMachine = (bool)list["chkMaxMachine"];
            powerFlag = (bool)list["powerFlag"];
            resourcePoolCompound = (ResourcePoolCompound)list["resourcePoolCompound"];
            dirContents = (DirectoryContents)list["dirContents"];
        }

        /// <summary>
        /// VM의 템프레이트 작성 기동
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="eventBase">이벤트 목록</param>
        /// <param name="isSync">제어 모드</param>
        /// <param name="ticket">ticket</param>
        /// <param name="template">탬플릿</param>
        /// <param name="image">이미지</param>
        /// <param name="masterVm">마스터VM</param>
        /// <param name="machineProfile">마쉰프로파일</param>
        /// <param name="vmServerManager">VM서버</param>
        /// <param name="datastore">データストア</param>
        /// <param name="files">업로드 파일</param>
        /// <param name="isDefaultImage">デフォ이미지</param>
        /// <param name="force">강제의 유무</param>
        /// <returns>出力할 Job</returns>
        [ZenvoNor.Core.Description("ja", "テンプレートのインポート",
            new string[] { "ticket", "template", "image", "masterVm", "machineProfile", "vmServerManager", "datastore", "files", "isDefaultImage", "force" },
            new string[] { "チケット", "インポートするテンプレート", "インポートするイメージ", "マスタVM", "マシンプロファイル", "仮想マシンサーバ", "データストア", "インポートするファイル", "デフォルトイメージ", "強制" },
            new string[] { "", "", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "None")]
        /// <summary>
        /// Import the template
        /// </summary>
        /// <param name="guid">The policy-specific guid generated</param>
        /// <param name="eventBase">Event List</param>
        /// <param name="isSync">Control Mode</param>
        /// <param name="ticket">ticket</param>
        /// <param name="template">Scenario to import</param>
        /// <param name="image">Image to import</param>
        /// <param name="masterVm">Master virtual machine</param>
        /// <param name="machineProfile">Machine profile</param>
        /// <param name="vmServerManager">Virtual machine server</param>
        /// <param name="datastore">Datastore</param>
        /// <param name="files">The import files</param>
        /// <param name="isDefaultImage">Default image</param>
        /// <param name="force">Force or not</param>
        /// <returns>Job</returns>
        [ZenvoNor.Core.Description("en", "import the template.",
            new string[] { "ticket", "template", "image", "masterVm", "machineProfile", "vmServerManager", "datastore", "files", "isDefaultImage", "force" },
            new string[] { "ticket", "Scenario to import", "Image to import", "Master virtual machine", "Machine profile", "Virtual machine server", "Datastore", "The import files", "Default image", "Force" },
            new string[] { "", "", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "None")]
        public static Job ImportTemplate(Guid guid, EventBase[] eventBase, bool isSync, string ticket, Scenario template, ScenarioImage image, Machine masterVm, MachineProfile machineProfile, Manager vmServerManager, DiskPartition datastore, DirectoryContents files, bool isDefaultImage, bool force)
        {
            // Positions 0 to 9 and the key names must stay in step with ImportTemplateOrder and
            // ImportTemplateResult. The isDefaultImage and force flags are stored as Bool so that
            // the Result method can unbox them.
            return new ActionOrder(guid, 0,
            "ImportTemplate", PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
            new ActionParameter(1, "template", ActionParameterType.Object, template),
            new ActionParameter(2, "image", ActionParameterType.Object, image),
            new ActionParameter(3, "masterVm", ActionParameterType.Object, masterVm),
            new ActionParameter(4, "machineProfile", ActionParameterType.Object, machineProfile),
            new ActionParameter(5, "vmServerManager", ActionParameterType.Object, vmServerManager),
            new ActionParameter(6, "datastore", ActionParameterType.Object, datastore),
            new ActionParameter(7, "files", ActionParameterType.Object, files),
            new ActionParameter(8, "isDefaultImage", ActionParameterType.Bool, isDefaultImage),
            new ActionParameter(9, "force", ActionParameterType.Bool, force)).Invoke(eventBase, isSync);
        }

        /// <summary>
        /// VM의 템프레이트 작성 기동
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="index">index</param>
        /// <param name="ticket">ticket</param>
        /// <param name="template">탬플릿</param>
        /// <param name="image">이미지</param>
        /// <param name="masterVm">마스터 VM</param>
        /// <param name="machineProfile">마쉰프로파일</param>
        /// <param name="vmServerManager">VM서버</param>
        /// <param name="datastore">데이터 스토어</param>
        /// <param name="files">업로드 파일</param>
        /// <param name="isDefaultImage">デフォ이미지</param>
        /// <param name="force">강제의 유무</param>
        /// <returns>出力할 Job</returns>
        [ZenvoNor.Core.Description("ja", "テンプレートのインポート",
            new string[] { "ticket", "template", "image", "masterVm", "machineProfile", "vmServerManager", "datastore", "files", "isDefaultImage", "force" },
            new string[] { "チケット", "インポートするテンプレート", "インポートするイメージ", "マスタVM", "マシンプロファイル", "仮想マシンサーバ", "データストア", "インポートするファイル", "デフォルトイメージ", "強制" },
            new string[] { "", "", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "None")]
        /// <summary>
        /// Import the template
        /// </summary>
        /// <param name="guid">The policy-specific guid generated</param>
        /// <param name="index">index</param>
        /// <param name="ticket">ticket</param>
        /// <param name="template">Scenario to import</param>
        /// <param name="image">Image to import</param>
        /// <param name="masterVm">Master virtual machine</param>
        /// <param name="machineProfile">Machine profile</param>
        /// <param name="vmServerManager">Virtual machine server</param>
        /// <param name="datastore">Datastore</param>
        /// <param name="files">The import files</param>
        /// <param name="isDefaultImage">Default image</param>
        /// <param name="force">Force or not</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("en", "import the template.",
            new string[] { "ticket", "template", "image", "masterVm", "machineProfile", "vmServerManager", "datastore", "files", "isDefaultImage", "force" },
            new string[] { "ticket", "Scenario to import", "Image to import", "Master virtual machine", "Machine profile", "Virtual machine server", "Datastore", "The import files", "Default image", "Force" },
            new string[] { "", "", "", "", "", "", "", "", "", "" },
            new string[] { "VMGroup" }, "None")]
        public static ActionOrder ImportTemplateOrder(Guid guid, int index, string ticket, Scenario template, ScenarioImage image, Machine masterVm, MachineProfile machineProfile, Manager vmServerManager, DiskPartition datastore, DirectoryContents files, bool isDefaultImage, bool force)
        {
            // This is the unexecuted form of ImportTemplate, for placing at a chosen index in a
            // sequence of orders. Its action name and parameters must match the Job variant
            // exactly.
            return new ActionOrder(guid, index,
            "ImportTemplate", PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
            new ActionParameter(1, "template", ActionParameterType.Object, template),
            new ActionParameter(2, "image", ActionParameterType.Object, image),
            new ActionParameter(3, "masterVm", ActionParameterType.Object, masterVm),
            new ActionParameter(4, "machineProfile", ActionParameterType.Object, machineProfile),
            new ActionParameter(5, "vmServerManager", ActionParameterType.Object, vmServerManager),
            new ActionParameter(6, "datastore", ActionParameterType.Object, datastore),
            new ActionParameter(7, "files", ActionParameterType.Object, files),
            new ActionParameter(8, "isDefaultImage", ActionParameterType.Bool, isDefaultImage),
            new ActionParameter(9, "force", ActionParameterType.Bool, force));
        }

        /// <summary>
        /// Reads back the ten values stored by ImportTemplate or ImportTemplateOrder. Each ref
        /// argument is replaced, and reference-typed entries come back as null if null was stored.
        /// </summary>
        public static void ImportTemplateResult(ActionFrame order, ref string ticket, ref Scenario template, ref ScenarioImage image, ref Machine masterVm, ref MachineProfile machineProfile, ref Manager vmServerManager, ref DiskPartition datastore, ref DirectoryContents files, ref bool isDefaultImage, ref bool force)
        {
            // The keyed lookups below depend on Parameters being indexed by the names given at
            // construction.
            var list = order.Parameters;

            ticket = (string)list["ticket"];
            template = (Scenario)list["template"];
            image = (ScenarioImage)list["image"];
            masterVm = (Machine)list["masterVm"];
            machineProfile = (MachineProfile)list["machineProfile"];
            vmServerManager = (Manager)list["vmServerManager"];
            datastore = (DiskPartition)list["datastore"];
            files = (DirectoryContents)list["files"];
            // Unboxing throws if the stored value is null or is not a bool.
            isDefaultImage = (bool)list["isDefaultImage"];
            force = (bool)list["force"];
        }

        /// <summary>
        /// 물리머신의 진단, 電源Off
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="index">index</param>
        /// <param name="machine">진단 대상의 물리머신</param>
        /// <param name="Investigate">진단옵션</param>
        /// <param name="IsSafeShutdown">true:電源Off 전에 셧다운한다</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("ja", "マシンの診断",
            new string[] { "machine", "Investigate", "IsSafeShutdown" },
            new string[] { "診断するマシン", "診断オプション", "電源Offの前にシャットダウンする" },
            new string[] { "TARGET", "", "" },
            new string[] { }, "Shutdown")]
        /// <summary>
        /// Diagnose the machine, and Power Off
        /// </summary>
        /// <param name="guid">Unique id of this Order</param>
        /// <param name="index">index</param>
        /// <param name="machine">Machine to be diagnosed</param>
        /// <param name="Investigate">Diagnosis option</param>
        /// <param name="IsSafeShutdown">True: shutdown before Power Off</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("en", "Diagnose the machine",
            new string[] { "machine", "Investigate", "IsSafeShutdown" },
            new string[] { "Machine to be Diagnosed.", "Diagnosis option.", "shutdown before Power Off." },
            new string[] { "TARGET", "", "" },
            new string[] { }, "Shutdown")]
        public static ActionOrder InvestigateAndPowerOffOrder(Guid guid, int index, Machine machine, bool Investigate, bool IsSafeShutdown)
        {
            // The keys "machine", "Investigate" and "IsSafeShutdown" are case-sensitive and must
            // match InvestigateAndPowerOffResult. They keep the capitalised spelling of the method
            // parameters.
            return new ActionOrder(guid, index, "InvestigateAndPowerOff",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "machine", ActionParameterType.Object, machine),
            new ActionParameter(1, "Investigate", ActionParameterType.Bool, Investigate),
            new ActionParameter(2, "IsSafeShutdown", ActionParameterType.Bool, IsSafeShutdown));
        }


        /// <summary>
        /// Reverses InvestigateAndPowerOffOrder. Both flags are unboxed, so the frame must carry
        /// real bool values under these exact keys.
        /// </summary>
        public static void InvestigateAndPowerOffResult(ActionFrame order, ref Machine machine, ref bool Investigate, ref bool IsSafeShutdown)
        {
            var list = order.Parameters;
            machine = (Machine)list["machine"];
            Investigate = (bool)list["Investigate"];
            IsSafeShutdown = (bool)list["IsSafeShutdown"];
        }

        /// <summary>
        /// 물리머신의 진단, 電源Off
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="eventBase">이벤트 목록</param>
        /// <param name="isSync">제어 모드</param>
        /// <param name="machine">진단 대상의 물리머신</param>
        /// <param name="Investigate">진단옵션</param>
        /// <param name="IsSafeShutdown">true:電源Off 전에 셧다운한다</param>
        /// <returns>出력할 job</returns>
        [ZenvoNor.Core.Description("en", "Diagnose the machine",
            new string[] { "machine", "Investigate", "IsSafeShutdown" },
            new string[] { "Machine to be Diagnosed.", "Diagnosis option.", "shutdown before Power Off." },
            new string[] { "TARGET", "", "" },
            new string[] { }, "Shutdown")]
        [ZenvoNor.Core.Description("ja", "マシンの診断",
            new string[] { "machine", "Investigate", "IsSafeShutdown" },
            new string[] { "診断するマシン", "診断オプション", "電源Offの前にシャットダウンする" },
            new string[] { "TARGET", "", "" },
            new string[] { }, "Shutdown")]
        public static Job InvestigateAndPowerOff(Guid guid, EventBase[] eventBase, bool isSync, Machine machine, bool Investigate, bool IsSafeShutdown)
        {
            // Index 0 with an immediate Invoke; otherwise this is identical to
            // InvestigateAndPowerOffOrder.
            return new ActionOrder(guid, 0, "InvestigateAndPowerOff",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "machine", ActionParameterType.Object, machine),
            new ActionParameter(1, "Investigate", ActionParameterType.Bool, Investigate),
            new ActionParameter(2, "IsSafeShutdown", ActionParameterType.Bool, IsSafeShutdown)).Invoke(eventBase, isSync);
        }

        /// <summary>
        /// 물리머신의 진단
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="index">index</param>
        /// <param name="machine">진단 대상의 물리머신</param>
        /// <param name="investigateType">진단의 타입</param>
        /// <param name="investigateParameter">진단의 파라미터</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("ja", "指定タイプでのマシン診断",
            new string[] { "machine", "investigateType", "investigateParameter" },
            new string[] { "診断するマシン", "診断するタイプ", "診断パラメータ" },
            new string[] { "TARGET", "", "" },
            new string[] { }, "None")]
        /// <summary>
        /// Diagnose the machine
        /// </summary>
        /// <param name="guid">Unique id of this Order</param>
        /// <param name="index">index</param>
        /// <param name="machine">Machine to be diagnosed</param>
        /// <param name="investigateType">Diagnosis type</param>
        /// <param name="investigateParameter">Diagnosis parameter</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("en", "Diagnose the machine by Type",
            new string[] { "machine", "investigateType", "investigateParameter" },
            new string[] { "Machine to be Diagnosed.", "Diagnosis type.", "Diagnosis parameter." },
            new string[] { "TARGET", "", "" },
            new string[] { }, "None")]
        public static ActionOrder InvestigateMachineAndSetFaultedOrder(Guid guid, int index, Machine machine, InvestigateTargetType investigateType, object[] investigateParameter)
        {
            // The enum is stored as Object, so it stays boxed as InvestigateTargetType. The array
            // is stored as Object as well, with no copy made here, so the order refers to the
            // caller's array.
            return new ActionOrder(guid, index, "InvestigateMachineAndSetFaulted",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "machine", ActionParameterType.Object, machine),
            new ActionParameter(1, "investigateType", ActionParameterType.Object, investigateType),
            new ActionParameter(2, "investigateParameter", ActionParameterType.Object, investigateParameter));
        }


        /// <summary>
        /// Reverses InvestigateMachineAndSetFaultedOrder. The key names must match the
        /// ActionParameter names used there.
        /// </summary>
        public static void InvestigateMachineAndSetFaultedResult(ActionFrame order, ref Machine machine, ref InvestigateTargetType investigateType, ref object[] investigateParameter)
        {
            var list = order.Parameters;
            machine = (Machine)list["machine"];
            // Unboxing to an enum needs the boxed value to be this enum type or its underlying
            // type. A value of another enum type throws here.
            investigateType = (InvestigateTargetType)list["investigateType"];
            // Yields null when null was stored. The array is the one placed in the order, not a
            // copy.
            investigateParameter = (object[])list["investigateParameter"];
        }

        /// <summary>
        /// 물리머신의 진단
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="eventBase">이벤트 목록</param>
        /// <param name="isSync">제어 모드</param>
        /// <param name="machine">진단 대상의 물리머신</param>
        /// <param name="investigateType">진단의 타입</param>
        /// <param name="investigateParameter">진단의 파라미터</param>
        /// <returns>출력할 job</returns>
        [ZenvoNor.Core.Description("en", "Diagnose the machine by Type",
            new string[] { "machine", "investigateType", "investigateParameter" },
            new string[] { "Machine to be Diagnosed.", "Diagnosis type.", "Diagnosis parameter." },
            new string[] { "TARGET", "", "" },
            new string[] { }, "None")]
        [ZenvoNor.Core.Description("ja", "指定タイプでのマシン診断",
            new string[] { "machine", "investigateType", "investigateParameter" },
            new string[] { "診断するマシン", "診断するタイプ", "診断パラメータ" },
            new string[] { "TARGET", "", "" },
            new string[] { }, "None")]
        public static Job InvestigateMachineAndSetFaulted(Guid guid, EventBase[] eventBase, bool isSync, Machine machine, InvestigateTargetType investigateType, object[] investigateParameter)
        {
            // Same parameters and action name as InvestigateMachineAndSetFaultedOrder, run at once
            // with index 0.
            return new ActionOrder(guid, 0, "InvestigateMachineAndSetFaulted",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "machine", ActionParameterType.Object, machine),
            new ActionParameter(1, "investigateType", ActionParameterType.Object, investigateType),
            new ActionParameter(2, "investigateParameter", ActionParameterType.Object, investigateParameter)).Invoke(eventBase, isSync);
        }

        /// <summary>
        /// 물리머신　총합진단 회복설정
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="index">index</param>
        /// <param name="machine">진단 대상의 물리머신</param>
        /// <param name="actionType">진단의 액션타입</param>
        /// <param name="investigateParameter">진단의 파라미터</param>
        /// <param name="isHWPartsStatusCheckOnly">true:개별부품상태만진단</param>
        /// <param name="isPerfectHWPartsStatusCheck">true:개별부품상태진단을 완전체크한다</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("ja", "総合的な回復診断 回復設定",
            new string[] { "machine", "actionType", "investigateParameter", "isHWPartsStatusCheckOnly", "isPerfectHWPartsStatusCheck" },
            new string[] { "診断するマシン", "診断の動作タイプ", "診断パラメータ", "個別ステータスのみチェックする", "個別ステータス診断の完全チェック" },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { }, "None")]
        /// <summary>
        /// Diagnosing and set ready status
        /// </summary>
        /// <param name="guid">Unique id of this Order</param>
        /// <param name="index">index</param>
        /// <param name="machine">Machine to be diagnosed.</param>
        /// <param name="actionType">Diagnosis Action type.</param>
        /// <param name="investigateParameter">Diagnosis parameter.</param>
        /// <param name="isHWPartsStatusCheckOnly">True: Diagnose individual hardware parts status.</param>
        /// <param name="isPerfectHWPartsStatusCheck">True: Hardware parts status become normal if the parts completely recovered.</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("en", "Composite diagnosis and setting ready status",
            new string[] { "machine", "actionType", "investigateParameter", "isHWPartsStatusCheckOnly", "isPerfectHWPartsStatusCheck" },
            new string[] { "Machine to be diagnosed.", "Diagnosis Action type.", "Diagnosis parameter.", "True: Diagnose individual hardware parts status.", "True: Hardware parts status become normal if the parts completely recovered." },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { }, "None")]
        public static ActionOrder InvestigateMachineAndSetReadyOrder(Guid guid, int index, Machine machine, InvestigateActionType actionType, object[] investigateParameter, bool isHWPartsStatusCheckOnly, bool isPerfectHWPartsStatusCheck)
        {
            // The action type is stored boxed as Object and must be read back as
            // InvestigateActionType. The two check flags are stored as Bool at positions 3 and 4.
            return new ActionOrder(guid, index, "InvestigateMachineAndSetReady",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "machine", ActionParameterType.Object, machine),
            new ActionParameter(1, "actionType", ActionParameterType.Object, actionType),
            new ActionParameter(2, "investigateParameter", ActionParameterType.Object, investigateParameter),
            new ActionParameter(3, "isHWPartsStatusCheckOnly", ActionParameterType.Bool, isHWPartsStatusCheckOnly),
            new ActionParameter(4, "isPerfectHWPartsStatusCheck", ActionParameterType.Bool, isPerfectHWPartsStatusCheck));
        }


        /// <summary>
        /// Reverses InvestigateMachineAndSetReadyOrder. All five keys must be present with the
        /// stored types, or the bool unboxing throws.
        /// </summary>
        public static void InvestigateMachineAndSetReadyResult(ActionFrame order, ref Machine machine, ref InvestigateActionType actionType, ref object[] investigateParameter, ref bool isHWPartsStatusCheckOnly, ref bool isPerfectHWPartsStatusCheck)
        {
            var list = order.Parameters;
            machine = (Machine)list["machine"];
            // Unboxing succeeds only for a boxed InvestigateActionType or its underlying type.
            actionType = (InvestigateActionType)list["actionType"];
            investigateParameter = (object[])list["investigateParameter"];
            isHWPartsStatusCheckOnly = (bool)list["isHWPartsStatusCheckOnly"];
            isPerfectHWPartsStatusCheck = (bool)list["isPerfectHWPartsStatusCheck"];
        }

        /// <summary>
        /// 물리머신　총합진단 회복설정
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="eventBase">이벤트 목록</param>
        /// <param name="isSync">제어 모드</param>
        /// <param name="machine">진단 대상의 물리머신</param>
        /// <param name="actionType">진단의 액션타입</param>
        /// <param name="investigateParameter">진단의 파라미터</param>
        /// <param name="isHWPartsStatusCheckOnly">true:개별부품상태만진단</param>
        /// <param name="isPerfectHWPartsStatusCheck">true:개별부품상태진단을 완전체크한다</param>
        /// <returns>출력할 job</returns>
        [ZenvoNor.Core.Description("en", "Composite diagnosis and setting ready status",
            new string[] { "machine", "actionType", "investigateParameter", "isHWPartsStatusCheckOnly", "isPerfectHWPartsStatusCheck" },
            new string[] { "Machine to be diagnosed.", "Diagnosis Action type.", "Diagnosis parameter.", "True: Diagnose individual hardware parts status.", "True: Hardware parts status become normal if the parts completely recovered." },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { }, "None")]
        [ZenvoNor.Core.Description("ja", "総合的な回復診断 回復設定",
            new string[] { "machine", "actionType", "investigateParameter", "isHWPartsStatusCheckOnly", "isPerfectHWPartsStatusCheck" },
            new string[] { "診断するマシン", "診断の動作タイプ", "診断パラメータ", "個別ステータスのみチェックする", "個別ステータス診断の完全チェック" },
            new string[] { "TARGET", "", "", "", "" },
            new string[] { }, "None")]
        public static Job InvestigateMachineAndSetReady(Guid guid, EventBase[] eventBase, bool isSync, Machine machine, InvestigateActionType actionType, object[] investigateParameter, bool isHWPartsStatusCheckOnly, bool isPerfectHWPartsStatusCheck)
        {
            // Index 0 with an immediate Invoke; otherwise this mirrors
            // InvestigateMachineAndSetReadyOrder.
            return new ActionOrder(guid, 0, "InvestigateMachineAndSetReady",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "machine", ActionParameterType.Object, machine),
            new ActionParameter(1, "actionType", ActionParameterType.Object, actionType),
            new ActionParameter(2, "investigateParameter", ActionParameterType.Object, investigateParameter),
            new ActionParameter(3, "isHWPartsStatusCheckOnly", ActionParameterType.Bool, isHWPartsStatusCheckOnly),
            new ActionParameter(4, "isPerfectHWPartsStatusCheck", ActionParameterType.Bool, isPerfectHWPartsStatusCheck)).Invoke(eventBase, isSync);
        }

        /// <summary>
        /// 物理머신 LED를 소등하기
        /// </summary>
        /// <param name="guid">정책고유결과발생 고유Guid</param>
        /// <param name="index">index</param>
        /// <param name="targetMachines">LED를 소등하는 머신.</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("ja", "マシンのLEDを消灯する",
            new string[] { "targetMachines" },
            new string[] { "LEDを消灯するマシン" },
            new string[] { "TARGET" },
            new string[] { "NoLock" }, "LedTurnOff")]
        /// <summary>
        /// Turn off the LED of machine.
        /// </summary>
        /// <param name="guid">Unique id of this Order</param>
        /// <param name="index">index</param>
        /// <param name="targetMachines">Machine to turn off LED.</param>
        /// <returns>ActionOrder</returns>
        [ZenvoNor.Core.Description("en", "Turn off the LED of machine",
            new string[] { "targetMachines" },
            new string[] { "Machine to turn off LED." },
            new string[] { "TARGET" },
            new string[] { "NoLock" }, "LedTurnOff")]
        public static ActionOrder LedTurnOffMachineAsPolicyActionOrder(Guid guid, int index, Machine[] targetMachines)
        {
            // The whole Machine array travels as a single Object parameter rather than one
            // parameter per machine. The action name here differs from the method name, which
            // drops the Order suffix.
            return new ActionOrder(guid, index, "LedTurnOffMachineAsPolicyAction",
            PolicyActionType.ActionSequence,
            null,
            new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines));
        }


        /// <summary>
        /// Reads back the array stored by LedTurnOffMachineAsPolicyActionOrder. It is null if null
        /// was stored, and empty if an empty array was stored.
        /// </summary>
        public static void LedTurnOffMachineAsPolicyActionResult(ActionFrame order, ref Machine[] targetMachines)
        {
            var list = order.Parameters;
            targetMachines = (Machine[])list["targetMachines"];
        }
    }
}
