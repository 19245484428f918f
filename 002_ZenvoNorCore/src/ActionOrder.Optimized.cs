// ActionOrder.cs 非同期Actionを呼出す  マネージャ : 実行、制御、他マネージャ呼出し
//                              更新情報のフィードバック用 ActionEventSenderを内包、操作情報の取得用 ActionInformationManagerを内包
// CreateDate       : 2018/02/08
// Version          : v1.0.0

using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Core {
    /// <summary>
    /// アクションオーダーのアクセス用クラスです。
    /// </summary>
    public partial class ActionOrder {
        #region アクションオーダーの定義
        #region OptimizedCreateEmptyVM
        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの作成
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・VM                            Machine 
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool             
        /// ・OSNameInfo                    OsNameInformation
        /// ・ImageFiles                    DatastoreFile[]
        /// ・InstanceVM                    Machine
        /// 
        /// 【Out Refs.】
        /// ・ImageFiles                    DatastoreFile[]
        /// ・VM                            Machine 
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの作成", new string[] { "VM", "ModelGroup", "ServerDefinition", "VMServer", "Datastore", "ResourcePool", "OSNameInfo", "ImageFiles", "InstanceVM" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static Job OptimizedCreateEmptyVM(
            Guid guid,
            EventBase[] eventBase, //イベントベース
            bool isSync,           //同期実行
            Machine VM,
            ServerGroup ModelGroup,
            ServerDefinition ServerDefinition,
            Manager VMServer,
            DiskPartition Datastore,
            ResourcePoolCompound ResourcePool,
            OsNameInformation OSNameInfo,
            DatastoreFile[] ImageFiles,
            Machine InstanceVM // インスタンス
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedCreateEmptyVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                new ActionParameter(1, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(3, "VMServer", ActionParameterType.Object, VMServer),
                new ActionParameter(4, "Datastore", ActionParameterType.Object, Datastore),
                new ActionParameter(5, "ResourcePool", ActionParameterType.Object, ResourcePool),
                new ActionParameter(6, "OSNameInfo", ActionParameterType.Object, OSNameInfo),
                new ActionParameter(7, "ImageFiles", ActionParameterType.Object, ImageFiles),
                new ActionParameter(8, "InstanceVM", ActionParameterType.Object, InstanceVM));

            // The order passed to Invoke has index 0 and nine named parameters at positions 0
            // through 8. They follow the same sequence as the name array in the Description
            // attribute above, so "VM" is first and "InstanceVM" is ninth in both. Adding or
            // reordering a parameter means changing both lists. The Job comes straight from Invoke
            // with the caller's eventBase and isSync. This method reads nothing back from the
            // order after Invoke returns.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedCreateVM
        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの作成
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・VM                            Machine 
        /// ・Templates                     Scenario[]
        /// ・Images                        ScenarioImage[]
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// ・AutoOn                        false
        /// ・InstanceVM                    Machine
        /// 
        /// 【Out Refs.】
        /// ・VM                            Machine 
        /// ・Templates                     Scenario[]
        /// ・Images                        ScenarioImage[]
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの作成", new string[] { "VM", "Templates", "Images", "ModelGroup", "ServerDefinition", "VMServer", "Datastore", "ResourcePool", "AutoOn", "InstanceVM" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static ActionOrder OptimizedCreateVMOrder(
            Guid guid,
            int index,
            Machine VM,
            Scenario[] Templates,
            ScenarioImage[] Images,
            ServerGroup ModelGroup,
            ServerDefinition ServerDefinition,
            Manager VMServer,
            DiskPartition Datastore,
            ResourcePoolCompound ResourcePool,
            bool AutoOn,
            Machine InstanceVM // インスタンス
            ) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedCreateVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                new ActionParameter(1, "Templates", ActionParameterType.Object, Templates),
                new ActionParameter(2, "Images", ActionParameterType.Object, Images),
                new ActionParameter(3, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(4, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(5, "VMServer", ActionParameterType.Object, VMServer),
                new ActionParameter(6, "Datastore", ActionParameterType.Object, Datastore),
                new ActionParameter(7, "ResourcePool", ActionParameterType.Object, ResourcePool),
                new ActionParameter(8, "AutoOn", ActionParameterType.Bool, AutoOn),
                new ActionParameter(9, "InstanceVM", ActionParameterType.Object, InstanceVM));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedCreateVM
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedCreateVMResult(
           ActionFrame order
            , ref Machine VM
            , ref Scenario[] Templates
            , ref ScenarioImage[] Images
            , ref ServerGroup ModelGroup
            , ref ServerDefinition ServerDefinition
            , ref Manager VMServer
            , ref DiskPartition Datastore
            , ref ResourcePoolCompound ResourcePool
            , ref bool AutoOn
            , ref Machine InstanceVM
            ) {
            // Parameters is fetched once into a local, and every lookup below indexes it with a
            // string. Each string is spelled the same as the ActionParameter name that
            // OptimizedCreateVMOrder and OptimizedCreateVM give. If a parameter is renamed in one
            // place but not here, the Dictionary indexer throws KeyNotFoundException at the
            // matching line.
            Dictionary<string, Object> outs = order.Parameters;
            // The caller's incoming VM is never read; it is replaced by whatever the entry holds.
            // For this reference-type cast, a null entry gives null. An object of an unrelated
            // type throws InvalidCastException.
            VM = (Machine)outs["VM"];
            // The whole Scenario[] is taken as one object. An empty array comes back as the same
            // empty array, and no element is checked or copied here.
            Templates = (Scenario[])outs["Templates"];
            // Images is cast the same way as Templates. A null entry leaves the caller holding
            // null, so code that later walks Images has to allow for that.
            Images = (ScenarioImage[])outs["Images"];
            // ModelGroup, ServerDefinition and VMServer are plain reference casts. Each one
            // overwrites the caller's variable at the moment it runs, not when the method returns.
            ModelGroup = (ServerGroup)outs["ModelGroup"];
            // The local type name and the parameter name are both ServerDefinition. The cast
            // target here resolves to the type, and the assignment target resolves to the ref
            // parameter.
            ServerDefinition = (ServerDefinition)outs["ServerDefinition"];
            // The entry must hold a Manager or a derived type, or be null. Anything else stops the
            // method here with InvalidCastException, and later ref arguments keep the caller's
            // values.
            VMServer = (Manager)outs["VMServer"];
            // Datastore is typed DiskPartition, so the stored object must be one too, whatever its
            // key suggests.
            Datastore = (DiskPartition)outs["Datastore"];
            // The entry must be a ResourcePoolCompound, matching the type the order methods store
            // under "ResourcePool".
            ResourcePool = (ResourcePoolCompound)outs["ResourcePool"];
            // AutoOn is an unboxing cast, so the entry must hold a boxed bool. A null entry throws
            // NullReferenceException. A boxed int 1 throws InvalidCastException instead of
            // becoming true. OptimizedCreateVMOrder stores AutoOn as ActionParameterType.Bool,
            // which is the value this cast expects.
            AutoOn = (bool)outs["AutoOn"];
            // AutoOn and InstanceVM are assigned too, though the remarks do not list them among
            // the Out Refs. A normal return therefore replaces all ten ref arguments. If, say, the
            // AutoOn cast throws, VM through ResourcePool already hold their new values and
            // InstanceVM keeps the caller's.
            InstanceVM = (Machine)outs["InstanceVM"];
        }

        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの作成
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・VM                            Machine 
        /// ・Templates                     Scenario[]
        /// ・Images                        ScenarioImage[]
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// ・AutoOn                        false
        /// ・InstanceVM                    Machine
        /// 
        /// 【Out Refs.】
        /// ・VM                            Machine 
        /// ・Templates                     Scenario[]
        /// ・Images                        ScenarioImage[]
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの作成", new string[] { "VM", "Templates", "Images", "ModelGroup", "ServerDefinition", "VMServer", "Datastore", "ResourcePool", "AutoOn", "InstanceVM" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static Job OptimizedCreateVM(
            Guid guid,
            EventBase[] eventBase, //イベントベース
            bool isSync,           //同期実行
            Machine VM,
            Scenario[] Templates,
            ScenarioImage[] Images,
            ServerGroup ModelGroup,
            ServerDefinition ServerDefinition,
            Manager VMServer,
            DiskPartition Datastore,
            ResourcePoolCompound ResourcePool,
            bool AutoOn,
            Machine InstanceVM // インスタンス
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedCreateVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                new ActionParameter(1, "Templates", ActionParameterType.Object, Templates),
                new ActionParameter(2, "Images", ActionParameterType.Object, Images),
                new ActionParameter(3, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(4, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(5, "VMServer", ActionParameterType.Object, VMServer),
                new ActionParameter(6, "Datastore", ActionParameterType.Object, Datastore),
                new ActionParameter(7, "ResourcePool", ActionParameterType.Object, ResourcePool),
                new ActionParameter(8, "AutoOn", ActionParameterType.Bool, AutoOn),
                new ActionParameter(9, "InstanceVM", ActionParameterType.Object, InstanceVM));

            // OptimizedCreateVM builds the same ten parameters as OptimizedCreateVMOrder, but
            // fixes the index at 0 instead of taking it from the caller. AutoOn sits at position 8
            // with ActionParameterType.Bool, and every other parameter is passed as Object. The
            // result is whatever Job Invoke returns for the caller's eventBase and isSync.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedCustomizeVM
        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの個性反映
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetVM                      Machine
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・ResourcePool                  ResourcePool
        /// 
        /// 【Out Refs.】
        /// ・TargetVM                      Machine
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・ResourcePool                  ResourcePool
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの個性反映", new string[] { "TargetVM", "ModelGroup", "ServerDefinition", "ResourcePool" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                        //処理概要説明
        public static ActionOrder OptimizedCustomizeVMOrder(
            Guid guid,
            int index,
            Machine TargetVM, 
            ServerGroup ModelGroup, 
            ServerDefinition ServerDefinition, 
            ResourcePoolCompound ResourcePool) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedCustomizeVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetVM", ActionParameterType.Object, TargetVM),
                new ActionParameter(1, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(3, "ResourcePool", ActionParameterType.Object, ResourcePool));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedCustomizeVM
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedCustomizeVMResult(
            ActionFrame order
            , ref Machine TargetVM
            , ref ServerGroup ModelGroup
            , ref ServerDefinition ServerDefinition
            , ref ResourcePoolCompound ResourcePool
            ) {
            // A single dictionary read serves all four lookups. The keys "TargetVM", "ModelGroup",
            // "ServerDefinition" and "ResourcePool" match the ActionParameter names used by
            // OptimizedCustomizeVMOrder and OptimizedCustomizeVM.
            Dictionary<string, Object> outs = order.Parameters;
            // The key is "TargetVM", not "VM" as in the create and import results. Reusing this
            // code for another action would make the indexer throw KeyNotFoundException when the
            // names differ.
            TargetVM = (Machine)outs["TargetVM"];
            // The caller's ModelGroup is replaced without being read. A null entry leaves the
            // caller with null.
            ModelGroup = (ServerGroup)outs["ModelGroup"];
            // The cast target resolves to the ServerDefinition type, and the assignment resolves
            // to the ref parameter of the same name.
            ServerDefinition = (ServerDefinition)outs["ServerDefinition"];
            // After a normal return, all four ref arguments hold the order's values. If a cast
            // throws part way through, the arguments assigned before it keep their new values and
            // the rest keep the caller's values.
            ResourcePool = (ResourcePoolCompound)outs["ResourcePool"];
        }

        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの個性反映
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetVM                      Machine
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・ResourcePool                  ResourcePool
        /// 
        /// 【Out Refs.】
        /// ・TargetVM                      Machine
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・ResourcePool                  ResourcePool
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの個性反映", new string[] { "TargetVM", "ModelGroup", "ServerDefinition", "ResourcePool" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                        //処理概要説明
        public static Job OptimizedCustomizeVM(
            Guid guid, EventBase[] eventBase, //イベントベース
            bool isSync,							//同期実行
            Machine TargetVM,
            ServerGroup ModelGroup,
            ServerDefinition ServerDefinition,
            ResourcePoolCompound ResourcePool
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedCustomizeVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetVM", ActionParameterType.Object, TargetVM),
                new ActionParameter(1, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(3, "ResourcePool", ActionParameterType.Object, ResourcePool));

            // The four customize parameters sit at positions 0 to 3 in the order listed in the
            // Description attribute. The Job returned is the one Invoke produces, and the method
            // reads nothing from the order afterwards.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedImportVM
        /// <summary>
        /// アクションオーダーメソッド:仮想マシンのインポート
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・VM                            Machine 
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// ・ImportFile                    DirectoryContents
        /// ・InstanceVM                    Machine
        /// 
        /// 【Out Refs.】
        /// ・VM                            Machine 
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンのインポート", new string[] { "VM", "ModelGroup", "ServerDefinition", "VMServer", "Datastore", "ResourcePool", "ImportFile", "InstanceVM" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static ActionOrder OptimizedImportVMOrder(
            Guid guid,
            int index,
            Machine VM,
            ServerGroup ModelGroup,
            ServerDefinition ServerDefinition,
            Manager VMServer,
            DiskPartition Datastore,
            ResourcePoolCompound ResourcePool,
            DirectoryContents ImportFile,
            Machine InstanceVM // インスタンス
            ) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedImportVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                new ActionParameter(1, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(3, "VMServer", ActionParameterType.Object, VMServer),
                new ActionParameter(4, "Datastore", ActionParameterType.Object, Datastore),
                new ActionParameter(5, "ResourcePool", ActionParameterType.Object, ResourcePool),
                new ActionParameter(6, "ImportFile", ActionParameterType.Object, ImportFile),
                new ActionParameter(7, "InstanceVM", ActionParameterType.Object, InstanceVM));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedImportVM
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedImportVMResult(
           ActionFrame order
            , ref Machine VM
            , ref ServerGroup ModelGroup
            , ref ServerDefinition ServerDefinition
            , ref Manager VMServer
            , ref DiskPartition Datastore
            , ref ResourcePoolCompound ResourcePool
             , ref DirectoryContents ImportFile
            , ref Machine InstanceVM
            ) {
            // The lookups below use the eight names given to ActionParameter in
            // OptimizedImportVMOrder and OptimizedImportVM. A missing key throws
            // KeyNotFoundException at its line.
            Dictionary<string, Object> outs = order.Parameters;
            // VM is overwritten from the entry. A null entry yields null and an unrelated type
            // throws InvalidCastException.
            VM = (Machine)outs["VM"];
            // ModelGroup follows the same reference-cast rule. The caller's earlier value plays no
            // part in the result.
            ModelGroup = (ServerGroup)outs["ModelGroup"];
            // ServerDefinition comes from the entry of the same name, cast to the type of the same
            // name.
            ServerDefinition = (ServerDefinition)outs["ServerDefinition"];
            // VMServer is stored and read as a Manager under the key "VMServer".
            VMServer = (Manager)outs["VMServer"];
            // Datastore must hold a DiskPartition, as the import order methods pass one under this
            // key.
            Datastore = (DiskPartition)outs["Datastore"];
            // ResourcePool is cast to ResourcePoolCompound, matching what the order methods store.
            ResourcePool = (ResourcePoolCompound)outs["ResourcePool"];
            // ImportFile is written back even though the remarks leave it out of the Out Refs. A
            // caller that wants to keep its own DirectoryContents must keep a separate copy of the
            // reference.
            ImportFile = (DirectoryContents)outs["ImportFile"];
            // InstanceVM is assigned last. If any earlier cast throws, the caller still holds its
            // original InstanceVM while the earlier ref arguments already hold new values.
            InstanceVM = (Machine)outs["InstanceVM"];
        }

        /// <summary>
        /// アクションオーダーメソッド:仮想マシンのインポート
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・VM                            Machine 
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// ・ImportFile                    DirectoryContents
        /// ・InstanceVM                    Machine
        /// 
        /// 【Out Refs.】
        /// ・VM                            Machine 
        /// ・ModelGroup                    ServerGroup
        /// ・ServerDefinition              ServerDefinition
        /// ・VMServer                      Manager
        /// ・Datastore                     DiskPartition
        /// ・ResourcePool                  ResourcePool         
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンのインポート", new string[] { "VM", "ModelGroup", "ServerDefinition", "VMServer", "Datastore", "ResourcePool", "ImportFile", "InstanceVM" }, new string[] { }, new string[] { "", "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static Job OptimizedImportVM(
            Guid guid,
            EventBase[] eventBase, //イベントベース
            bool isSync,           //同期実行
            Machine VM,
            ServerGroup ModelGroup,
            ServerDefinition ServerDefinition,
            Manager VMServer,
            DiskPartition Datastore,
            ResourcePoolCompound ResourcePool,
            DirectoryContents ImportFile,
            Machine InstanceVM // インスタンス
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedImportVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                new ActionParameter(1, "ModelGroup", ActionParameterType.Object, ModelGroup),
                new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                new ActionParameter(3, "VMServer", ActionParameterType.Object, VMServer),
                new ActionParameter(4, "Datastore", ActionParameterType.Object, Datastore),
                new ActionParameter(5, "ResourcePool", ActionParameterType.Object, ResourcePool),
                new ActionParameter(6, "ImportFile", ActionParameterType.Object, ImportFile),
                new ActionParameter(7, "InstanceVM", ActionParameterType.Object, InstanceVM));

            // The import order gets index 0 and eight Object parameters at positions 0 to 7, in
            // the sequence of the Description attribute's name array. The Job comes directly from
            // Invoke with the caller's eventBase and isSync.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedReboot
        /// <summary>
        /// アクションオーダーメソッド:マシンの再起動
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsQuick                       false
        /// 
        /// 【Out Refs.】
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsQuick                       false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "マシンの再起動", new string[] { "TargetMachines", "TargetMachine", "RequestOnly", "IsQuick" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                              //処理概要説明
        public static ActionOrder OptimizedRebootOrder(
            Guid guid,
            int index,
            Machine[] TargetMachines, 
            Machine TargetMachine, 
            bool RequestOnly, 
            bool IsQuick) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedReboot",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly),
                new ActionParameter(3, "IsQuick", ActionParameterType.Bool, IsQuick));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedReboot
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedRebootResult(
            ActionFrame order
            , ref Machine[] TargetMachines
            , ref Machine TargetMachine
            , ref bool RequestOnly
            , ref bool IsQuick
            ) {
            // Each of the four reboot lookups indexes this dictionary with a name used by
            // OptimizedRebootOrder and OptimizedReboot.
            Dictionary<string, Object> outs = order.Parameters;
            // TargetMachines and TargetMachine are separate entries and both are written back.
            // Nothing here requires one of them to be non-null or requires TargetMachine to be an
            // element of TargetMachines.
            TargetMachines = (Machine[])outs["TargetMachines"];
            // TargetMachine is a reference cast, so a null entry is accepted and passed on to the
            // caller as null.
            TargetMachine = (Machine)outs["TargetMachine"];
            // RequestOnly is unboxed, so the entry must be a boxed bool. A null entry throws
            // NullReferenceException, and a boxed integer such as 0 throws InvalidCastException
            // instead of being read as false.
            RequestOnly = (bool)outs["RequestOnly"];
            // IsQuick follows the same unboxing rule. If it throws, TargetMachines, TargetMachine
            // and RequestOnly have already been overwritten in the caller.
            IsQuick = (bool)outs["IsQuick"];
        }

        /// <summary>
        /// アクションオーダーメソッド:マシンの再起動
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsQuick                       false
        /// 
        /// 【Out Refs.】
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsQuick                       false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "マシンの再起動", new string[] { "TargetMachines", "TargetMachine", "RequestOnly", "IsQuick" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                              //処理概要説明
        public static Job OptimizedReboot(
            Guid guid, EventBase[] eventBase, //イベントベース
            bool isSync,							//同期実行
            Machine[] TargetMachines,
            Machine TargetMachine,
            bool RequestOnly,
            bool IsQuick
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedReboot",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly),
                new ActionParameter(3, "IsQuick", ActionParameterType.Bool, IsQuick));

            // Positions 2 and 3 carry RequestOnly and IsQuick as ActionParameterType.Bool, which
            // is what OptimizedRebootResult unboxes. The order index is fixed at 0 here, while
            // OptimizedRebootOrder takes it from its caller.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedReconstructVM
        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの再構成
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetVM                      Machine
        /// ・RequestType                   ReconstructRequestType
        /// ・Force                         false
        /// ・Templates                     Scenario[]
        /// ・ExecutedReconstruct           false
        /// ・IsActive                      false
        /// ・ExecutedApplyProfile          false
        /// 
        /// 【Out Refs.】
        /// ・TargetVM                      Machine
        /// ・RequestType                   ReconstructRequestType
        /// ・Force                         false
        /// ・Templates                     Scenario[]
        /// ・ExecutedReconstruct           false
        /// ・IsActive                      false
        /// ・ExecutedApplyProfile          false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの再構成", new string[] { "TargetVM", "RequestType", "Force", "Templates", "ExecutedReconstruct", "IsActive", "ExecutedApplyProfile" }, new string[] { }, new string[] { "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static ActionOrder OptimizedReconstructVMOrder(
            Guid guid,
            int index,
            Machine TargetVM, 
            ReconstructRequestType RequestType, 
            bool Force, 
            Scenario[] Templates, 
            bool ExecutedReconstruct, 
            bool IsActive, 
            bool ExecutedApplyProfile) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedReconstructVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetVM", ActionParameterType.Object, TargetVM),
                new ActionParameter(1, "RequestType", ActionParameterType.Object, RequestType),
                new ActionParameter(2, "Force", ActionParameterType.Bool, Force),
                new ActionParameter(3, "Templates", ActionParameterType.Object, Templates),
                new ActionParameter(4, "ExecutedReconstruct", ActionParameterType.Bool, ExecutedReconstruct),
                new ActionParameter(5, "IsActive", ActionParameterType.Bool, IsActive),
                new ActionParameter(6, "ExecutedApplyProfile", ActionParameterType.Bool, ExecutedApplyProfile));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedReconstructVM
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedReconstructVMResult(
            ActionFrame order
            , ref Machine TargetVM
            , ref ReconstructRequestType RequestType
            , ref bool Force
            , ref Scenario[] Templates
            , ref bool ExecutedReconstruct
            , ref bool IsActive
            , ref bool ExecutedApplyProfile
            ) {
            // The seven reconstruct lookups below use the names given to ActionParameter by
            // OptimizedReconstructVMOrder and OptimizedReconstructVM.
            Dictionary<string, Object> outs = order.Parameters;
            // TargetVM is replaced from the entry. A null entry yields null and an unrelated type
            // throws InvalidCastException.
            TargetVM = (Machine)outs["TargetVM"];
            // RequestType is unboxed, although the order methods pass it as
            // ActionParameterType.Object. The entry must hold a boxed ReconstructRequestType
            // value; a null entry throws NullReferenceException rather than producing a default
            // member.
            RequestType = (ReconstructRequestType)outs["RequestType"];
            // Force must be a boxed bool, as stored with ActionParameterType.Bool at position 2.
            Force = (bool)outs["Force"];
            // Templates is taken as a whole Scenario[] reference. An empty array stays empty, and
            // null passes through as null.
            Templates = (Scenario[])outs["Templates"];
            // ExecutedReconstruct, IsActive and ExecutedApplyProfile are the three flags at
            // positions 4 to 6. Each one needs a boxed bool, so they are read by unboxing like
            // Force.
            ExecutedReconstruct = (bool)outs["ExecutedReconstruct"];
            // IsActive is overwritten even if the action did not change it, because every ref
            // argument here is assigned from the dictionary on a normal return.
            IsActive = (bool)outs["IsActive"];
            // ExecutedApplyProfile is assigned last. If an earlier unboxing throws, this flag
            // keeps the caller's value while the earlier ones already hold the order's values.
            ExecutedApplyProfile = (bool)outs["ExecutedApplyProfile"];
        }

        /// <summary>
        /// アクションオーダーメソッド:仮想マシンの再構成
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetVM                      Machine
        /// ・RequestType                   ReconstructRequestType
        /// ・Force                         false
        /// ・Templates                     Scenario[]
        /// ・ExecutedReconstruct           false
        /// ・IsActive                      false
        /// ・ExecutedApplyProfile          false
        /// 
        /// 【Out Refs.】
        /// ・TargetVM                      Machine
        /// ・RequestType                   ReconstructRequestType
        /// ・Force                         false
        /// ・Templates                     Scenario[]
        /// ・ExecutedReconstruct           false
        /// ・IsActive                      false
        /// ・ExecutedApplyProfile          false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "仮想マシンの再構成", new string[] { "TargetVM", "RequestType", "Force", "Templates", "ExecutedReconstruct", "IsActive", "ExecutedApplyProfile" }, new string[] { }, new string[] { "", "", "", "", "", "", "" }, new string[] { }, "None")]                             //処理概要説明
        public static Job OptimizedReconstructVM(
            Guid guid,
            EventBase[] eventBase, //イベントベース
            bool isSync,           //同期実行
            Machine TargetVM,
            ReconstructRequestType RequestType,
            bool Force,
            Scenario[] Templates,
            bool ExecutedReconstruct,
            bool IsActive,
            bool ExecutedApplyProfile
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedReconstructVM",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetVM", ActionParameterType.Object, TargetVM),
                new ActionParameter(1, "RequestType", ActionParameterType.Object, RequestType),
                new ActionParameter(2, "Force", ActionParameterType.Bool, Force),
                new ActionParameter(3, "Templates", ActionParameterType.Object, Templates),
                new ActionParameter(4, "ExecutedReconstruct", ActionParameterType.Bool, ExecutedReconstruct),
                new ActionParameter(5, "IsActive", ActionParameterType.Bool, IsActive),
                new ActionParameter(6, "ExecutedApplyProfile", ActionParameterType.Bool, ExecutedApplyProfile));

            // The seven reconstruct parameters are laid out at positions 0 to 6 in the Description
            // attribute's order. RequestType is boxed as Object and the four flags are passed as
            // Bool. The returned Job is Invoke's result for eventBase and isSync.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedShutdown
        /// <summary>
        /// アクションオーダーメソッド:マシンのシャットダウン
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsSafe                        false
        /// 
        /// 【Out Refs.】
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsSafe                        false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "マシンのシャットダウン", new string[] { "TargetMachines", "TargetMachine", "RequestOnly", "IsSafe" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                              //処理概要説明
        public static ActionOrder OptimizedShutdownOrder(
            Guid guid,
            int index,
            Machine[] TargetMachines, 
            Machine TargetMachine, 
            bool RequestOnly,
            bool IsSafe) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedShutdown",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly),
                new ActionParameter(3, "IsSafe", ActionParameterType.Bool, IsSafe));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedShutdown
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedShutdownResult(
            ActionFrame order
            , ref Machine[] TargetMachines
            , ref Machine TargetMachine
            , ref bool RequestOnly
            , ref bool IsSafe
            ) {
            // The four shutdown lookups use the names that OptimizedShutdownOrder and
            // OptimizedShutdown give their parameters.
            Dictionary<string, Object> outs = order.Parameters;
            // TargetMachines is cast as a whole Machine[]. An empty array comes back empty and no
            // element is examined.
            TargetMachines = (Machine[])outs["TargetMachines"];
            // TargetMachine is a separate entry from the array and is written back independently
            // of it.
            TargetMachine = (Machine)outs["TargetMachine"];
            // RequestOnly must be a boxed bool. A null entry throws NullReferenceException and a
            // boxed int throws InvalidCastException.
            RequestOnly = (bool)outs["RequestOnly"];
            // The fourth flag here is IsSafe, not IsQuick as in reboot and startup. Sharing code
            // between these results would break on the key name.
            IsSafe = (bool)outs["IsSafe"];
        }

        /// <summary>
        /// アクションオーダーメソッド:マシンのシャットダウン
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsSafe                        false
        /// 
        /// 【Out Refs.】
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsSafe                        false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "マシンのシャットダウン", new string[] { "TargetMachines", "TargetMachine", "RequestOnly", "IsSafe" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                              //処理概要説明
        public static Job OptimizedShutdown(
            Guid guid, EventBase[] eventBase, //イベントベース
            bool isSync,							//同期実行
            Machine[] TargetMachines,
            Machine TargetMachine,
            bool RequestOnly,
            bool IsSafe
            ) {
            //アクションオーダーを作成
            //オーダーメソッドで書き換えがあるパラメータはオブジェクトの変更をお忘れなく
            ActionOrder action = new ActionOrder(
                guid,
                0,
                "OptimizedShutdown",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly),
                new ActionParameter(3, "IsSafe", ActionParameterType.Bool, IsSafe));

            // The shutdown order has index 0 and four parameters, with RequestOnly and IsSafe
            // passed as Bool at positions 2 and 3. The method returns the Job from Invoke and
            // reads nothing back from the order.
            return action.Invoke(eventBase, isSync);
        }
        #endregion
        #region OptimizedStartup
        /// <summary>
        /// アクションオーダーメソッド:マシンの起動
        /// 最適配置プロセスへ処理を切替
        /// </summary>
        /// <remarks>
        /// アクションで使用したパラメータは以下の通りです。
        /// 
        /// 【In Refs.】                    ※デフォルト値
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsQuick                       false
        /// 
        /// 【Out Refs.】
        /// ・TargetMachines                Machine[]
        /// ・TargetMachine                 Machine
        /// ・RequestOnly                   false
        /// ・IsQuick                       false
        /// </remarks>
        ///******************************** System Specific Code Here. *****
        [Description("ja-JP", "マシンの起動", new string[] { "TargetMachines", "TargetMachine", "RequestOnly", "IsQuick" }, new string[] { }, new string[] { "", "", "", "" }, new string[] { }, "None")]                                //処理概要説明
        public static ActionOrder OptimizedStartupOrder(
            Guid guid,
            int index,
            Machine[] TargetMachines, 
            Machine TargetMachine, 
            bool RequestOnly,
            bool IsQuick) {
            //アクションオーダーを作成
            return new ActionOrder(
                guid,
                index,
                "OptimizedStartup",
                PolicyActionType.ActionSequence,
                null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, TargetMachines),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, TargetMachine),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, RequestOnly),
                new ActionParameter(3, "IsQuick", ActionParameterType.Bool, IsQuick));
        }

        /// <summary>
        /// アクションオーダーメソッド:OptimizedStartup
        /// </summary>
        /// <param name="order">アクションオーダー</param>
        ///******************************** System Specific Code Here. *****
        public static void OptimizedStartupResult(
            ActionFrame order
            , ref Machine[] TargetMachines
            , ref Machine TargetMachine
            , ref bool RequestOnly
            , ref bool IsQuick
            ) {
            // The startup lookups use the four names from OptimizedStartupOrder, which are the
            // same key set as the reboot result.
            Dictionary<string, Object> outs = order.Parameters;
            // TargetMachines is replaced by the stored Machine[] reference. A null entry yields
            // null in the caller.
            TargetMachines = (Machine[])outs["TargetMachines"];
            // TargetMachine is read independently of the array, and a null entry passes through
            // unchanged.
            TargetMachine = (Machine)outs["TargetMachine"];
            // RequestOnly is unboxed from the entry. It has to be a boxed bool, as
            // OptimizedStartupOrder stores it with ActionParameterType.Bool.
            RequestOnly = (bool)outs["RequestOnly"];
            // IsQuick is unboxed last. If it throws, the other three ref arguments already hold
            // the order's values while IsQuick keeps the caller's.
            IsQuick = (bool)outs["IsQuick"];
        }
        #endregion
        #endregion
    }
}
