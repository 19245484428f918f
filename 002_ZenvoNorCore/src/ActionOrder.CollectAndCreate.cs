/*
 * Builds ActionOrder definitions for collection, connection, creation and deletion actions, and
 * reads their parameter values back out. Each action has up to three static entry points: an
 * ...Order factory that returns an order that has not been run, with a caller-chosen index; a
 * method named after the action that builds the same order with index 0 and runs it at once
 * through Invoke(eventBase, isSync), returning the Job; and a ...Result method that copies named
 * values from an ActionFrame's Parameters dictionary into ref variables. These entry points are
 * tied together only by string literals: the action name and every parameter name must be spelled
 * the same in all of them. Every order here uses PolicyActionType.ActionSequence and passes null
 * as the fifth constructor argument.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// ソフトウェアストレージやロードバランサ等のプロビジョニング処理を実行させるためのプロセスの定義を生成するクラスです。
    /// </summary>
    public partial class ActionOrder
    {
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        /// <param name="order">ジョブの情報。</param>
        /// <param name="Group">対象グループ。</param>
        /// <param name="CollectTargetRequest">収集対象。</param>
        /// <param name="CollectPriority">収集優先度。</param>
        public static void CollectGroupResult(ActionFrame order, ref PhysicalGroup Group, ref CollectTargetMap CollectTargetRequest, ref CollectPriority CollectPriority)
        {
            // Reads the three values under the keys that CollectGroup gives its ActionParameters.
            // If "Group" has no entry, the Dictionary indexer throws KeyNotFoundException before
            // any ref argument is written. If only a later key has no entry, the arguments read
            // before it are already overwritten.
            Dictionary<string, object> dictionary = order.Parameters;
            // The explicit cast throws InvalidCastException when the stored object is not a
            // PhysicalGroup. It does not quietly produce null the way an "as" conversion would.
            Group = (PhysicalGroup)(dictionary["Group"]);
            CollectTargetRequest = (CollectTargetMap)(dictionary["CollectTargetRequest"]);
            // Here the key string, the parameter name and the type name are all CollectPriority.
            // In the cast, the name is looked up as a type, because type-name lookup ignores the
            // parameter, so the line compiles as a conversion to the type.
            CollectPriority = (CollectPriority)(dictionary["CollectPriority"]);
        }
        /// <summary>
        /// 指定したグループ配下の情報収集を実行します。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="Group">対象グループ。</param>
        /// <param name="CollectTargetRequest">収集対象。</param>
        /// <param name="CollectPriority">収集優先度。</param>
        /// <returns>Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "指定されたグループ配下の収集", new string[] { "Group", "CollectTargetRequest", "CollectPriority" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job CollectGroup(System.Guid guid, EventBase[] eventBase, bool isSync, PhysicalGroup Group, CollectTargetMap CollectTargetRequest, CollectPriority CollectPriority)
        {
            // Ordinals 0, 1 and 2 follow the order of the names in the DescriptionAttribute above,
            // and all three are tagged ActionParameterType.Object. The index is fixed at 0 here,
            // so this path cannot choose a round-robin slot.
            ActionOrder order = new ActionOrder(guid, 0, "CollectGroup", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "Group", ActionParameterType.Object, Group), new ActionParameter(1, "CollectTargetRequest", ActionParameterType.Object, CollectTargetRequest), new ActionParameter(2, "CollectPriority", ActionParameterType.Object, CollectPriority) });
            // The Job from Invoke is returned without inspection. This method neither waits on it
            // nor checks it, whatever isSync is, so the caller is responsible for watching its
            // Progress and Result.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// "CollectLoadBalancer" ジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        [DescriptionAttribute("ja-JP", "ロードバランサ情報の収集", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static ActionOrder CollectLoadBalancerOrder(System.Guid guid, int index)
        {
            // Returns the definition without running it. An empty ActionParameter array, not null,
            // stands for "no parameters". The index is passed straight to the constructor with no
            // range check, so a negative number arrives there unchanged.
            return new ActionOrder(guid, index, "CollectLoadBalancer", PolicyActionType.ActionSequence, null, new ActionParameter[] { });
        }

        /// <summary>
        /// ロードバランサ情報の収集を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "ロードバランサ情報の収集", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static Job CollectLoadBalancer(System.Guid guid, EventBase[] eventBase, bool isSync)
        {
            // Builds the same definition as CollectLoadBalancerOrder except that the index is
            // fixed at 0. The two methods describe one action only because both use the literal
            // "CollectLoadBalancer".
            ActionOrder order = new ActionOrder(guid, 0, "CollectLoadBalancer", PolicyActionType.ActionSequence, null, new ActionParameter[] { });
            // With an empty parameter array, only eventBase and isSync come from the caller.
            // Nothing about which load balancer to collect from is passed along from here.
            return order.Invoke(eventBase, isSync);
        }


        /// <summary>
        /// 指定したマネージャの情報を "CollectManager" ジョブに受け渡して返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="Manager">対象のManager</param>
        [DescriptionAttribute("ja-JP", "指定されたマネージャ配下の収集を実行", new string[] { "Manager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder CollectManagerOrder(System.Guid guid, int index, Manager Manager)
        {
            // Holds one parameter at ordinal 0 under the key "Manager". CollectManagerResult reads
            // that same key, so if this string is renamed, the Result method must be changed with
            // it.
            return new ActionOrder(guid, index, "CollectManager", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "Manager", ActionParameterType.Object, Manager) });
        }
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        /// <param name="Manager">対象のManager</param>
        public static void CollectManagerResult(ActionFrame order, ref Manager Manager)
        {
            // Overwrites the caller's Manager variable and ignores whatever value it held before.
            // If the frame has no "Manager" entry, KeyNotFoundException is thrown and the caller's
            // variable keeps its old value.
            Dictionary<string, object> dictionary = order.Parameters;
            // The cast throws InvalidCastException if the stored object is not a Manager.
            Manager = (Manager)(dictionary["Manager"]);
        }
        

        /// <summary>
        /// 指定したマネージャ配下の収集を実行
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="Manager">対象のManager</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "指定されたマネージャ配下の収集を実行", new string[] { "Manager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job CollectManager(System.Guid guid, EventBase[] eventBase, bool isSync, Manager Manager)
        {
            // Writes out the same single-entry array as CollectManagerOrder, with the index fixed
            // at 0. The two literal arrays are separate, so a parameter added to one must also be
            // added to the other and read in CollectManagerResult.
            ActionOrder order = new ActionOrder(guid, 0, "CollectManager", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "Manager", ActionParameterType.Object, Manager) });
            // Returns the Job from Invoke directly. Whether it has finished when it comes back
            // depends on isSync as handled by Invoke, not on anything in this method.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// 指定したシナリオに定義されているデバイスの情報収集を行うジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="scenarioType">対象となる収集シナリオを指定します。</param>
        [DescriptionAttribute("ja-JP", "シナリオの収集", new string[] { "scenarioType" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder CollectScenarioOrder(System.Guid guid, int index, ScenarioType scenarioType)
        {
            // scenarioType is tagged ActionParameterType.Object, so it is stored as object
            // whatever ScenarioType is. CollectScenarioResult has to cast it back to that exact
            // type.
            return new ActionOrder(guid, index, "CollectScenario", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "scenarioType", ActionParameterType.Object, scenarioType) });
        }
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        public static void CollectScenarioResult(ActionFrame order, ref ScenarioType scenarioType)
        {
            // Reads only the single key "scenarioType". The frame's other entries, if any, are
            // ignored.
            Dictionary<string, object> dictionary = order.Parameters;
            // If ScenarioType is a value type, this is an unboxing cast: a null entry throws
            // NullReferenceException, and a boxed value of any other type throws
            // InvalidCastException.
            scenarioType = (ScenarioType)(dictionary["scenarioType"]);
        }
        
        /// <summary>
        /// 指定したシナリオに定義されているデバイスの情報収集を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="scenarioType">対象となる収集シナリオを指定します。</param>
        /// <returns>Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "シナリオの収集", new string[] { "scenarioType" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job CollectScenario(System.Guid guid, EventBase[] eventBase, bool isSync, ScenarioType scenarioType)
        {
            // Uses the same action name and the same single parameter as CollectScenarioOrder,
            // with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "CollectScenario", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "scenarioType", ActionParameterType.Object, scenarioType) });
            // The Job is returned without inspection, so any progress or failure shows up only on
            // the returned object.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// "CollectStorage" ジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        [DescriptionAttribute("ja-JP", "ストレージ情報の収集", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static ActionOrder CollectStorageOrder(System.Guid guid, int index)
        {
            // Takes no parameters, so the only things that tell one CollectStorage order apart
            // from another are the guid and the caller's index.
            return new ActionOrder(guid, index, "CollectStorage", PolicyActionType.ActionSequence, null, new ActionParameter[] { });
        }

        /// <summary>
        /// ストレージ情報を収集します。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "ストレージ情報の収集", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static Job CollectStorage(System.Guid guid, EventBase[] eventBase, bool isSync)
        {
            // Builds the same definition as CollectStorageOrder with the index fixed at 0. The
            // action name "CollectStorage" has to match exactly in both places.
            ActionOrder order = new ActionOrder(guid, 0, "CollectStorage", PolicyActionType.ActionSequence, null, new ActionParameter[] { });
            // Runs immediately and returns the Job without checking it.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// "CollectSwitch" ジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        [DescriptionAttribute("ja-JP", "ネットワークデバイス(スイッチ)情報の収集", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static ActionOrder CollectSwitchOrder(System.Guid guid, int index)
        {
            // Takes no parameters. The index is forwarded unchecked, in the same way as in the
            // other ...Order factories.
            return new ActionOrder(guid, index, "CollectSwitch", PolicyActionType.ActionSequence, null, new ActionParameter[] { });
        }

        /// <summary>
        /// ネットワークデバイス (スイッチ) の情報収集を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "ネットワークデバイス(スイッチ)情報の収集", new string[] { }, new string[] { }, new string[] { }, new string[] { }, "None")]
        public static Job CollectSwitch(System.Guid guid, EventBase[] eventBase, bool isSync)
        {
            // Builds the same definition as CollectSwitchOrder with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "CollectSwitch", PolicyActionType.ActionSequence, null, new ActionParameter[] { });
            // The Job is passed back as is. Callers follow it through its Progress (0 to 100) and
            // read Result once it ends.
            return order.Invoke(eventBase, isSync);
        }


        /// <summary>
        /// 仮想マシンサーバのConnectionを行うジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="vmServerManager">管理対象となる仮想マシンサーバManager</param>
        [DescriptionAttribute("ja-JP", "仮想マシンサーバのConnection接続", new string[] { "vmServerManager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder ConnectVirtualMachineServerOrder(System.Guid guid, int index, Manager vmServerManager)
        {
            // The key is "vmServerManager", not the "Manager" key that CollectManager uses, even
            // though both carry a Manager. Each Result method must read its own action's key.
            return new ActionOrder(guid, index, "ConnectVirtualMachineServer", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager) });
        }
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        /// <param name="vmServerManager">管理対象となる仮想マシンサーバManager</param>
        public static void ConnectVirtualMachineServerResult(ActionFrame order, ref Manager vmServerManager)
        {
            // Reads the one value stored by ConnectVirtualMachineServerOrder or
            // ConnectVirtualMachineServer.
            Dictionary<string, object> dictionary = order.Parameters;
            // If the frame stored the object under "Manager" instead, this lookup throws
            // KeyNotFoundException rather than finding it.
            vmServerManager = (Manager)(dictionary["vmServerManager"]);
        }
        

        /// <summary>
        /// 仮想マシンサーバのConnectionを行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="vmServerManager">管理対象となる仮想マシンサーバManager</param>
        /// <returns>Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "仮想マシンサーバのConnection接続", new string[] { "vmServerManager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job ConnectVirtualMachineServer(System.Guid guid, EventBase[] eventBase, bool isSync, Manager vmServerManager)
        {
            // Uses the same single parameter and key as ConnectVirtualMachineServerOrder, with the
            // index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "ConnectVirtualMachineServer", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager) });
            // Returns Invoke's Job unchanged.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// OSなしの仮想マシンを作成するジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="vm">作成したい仮想マシンを格納する仮想マシンオブジェクトを指定します。</param>
        /// <param name="serverdefinition">作成したい仮想マシンを含む、仮想マシンサーバClusterへの定義情報を格納する定義オブジェクトを指定します。</param>
        /// <param name="vmServerManager">作成したい仮想マシンが格納されている仮想マシンサーバClusterのManagerを格納したManagerオブジェクトを指定します。</param>
        /// <param name="datastore">作成したい仮想マシンを格納する対象となるデータストア情報のDiskPartitionオブジェクトを指定します。</param>
        /// <param name="instanceVM">作成したい仮想マシンの基となる仮想マシンを格納する仮想マシンオブジェクトを指定します。</param>
        /// <param name="alternative_vmname">作成したい仮想マシンの仮想マシンテンプレート名が格納されている文字列を指定します。</param>
        /// <param name="serverGroup">作成したい仮想マシンが所属する仮想マシンサーバのClusterの情報を格納しているServerGroupオブジェクトを指定します。</param>
        /// <param name="machineProfile">作成したい仮想マシンのスペック情報を格納したMachineProfileオブジェクトを指定します。</param>
        /// <param name="osNameInfo">作成したい仮想マシンに搭載されるOSのOS情報を格納したOsNameInformationオブジェクトを指定します。</param>
        /// <param name="imageFiles">作成したい仮想マシンに関連づくDatastoreFileオブジェクト配列を指定します。</param>
        [DescriptionAttribute("ja-JP", "OSなしの仮想マシン作成", new string[] { "vm", "serverdefinition", "vmServerManager", "datastore", "instanceVM", "alternative_vmname", "serverGroup", "machineProfile", "osNameInfo", "imageFiles" }, new string[] { }, new string[] { "None", "None", "None", "None", "None", "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder CreateEmptyVirtualMachineOrder(System.Guid guid, int index, Machine vm, ServerDefinition serverdefinition, Manager vmServerManager, DiskPartition datastore, Machine instanceVM, string alternative_vmname, ServerGroup serverGroup, MachineProfile machineProfile, OsNameInformation osNameInfo, DatastoreFile[] imageFiles)
        {
            // Ten parameters sit at ordinals 0 to 9, in the same order as the DescriptionAttribute
            // name list. For example, instanceVM is at ordinal 4, is the fifth name in that list,
            // and has the fifth "None" of the ten in the third array. alternative_vmname is the
            // only one tagged ActionParameterType.String; the others, including the
            // DatastoreFile[] array, are Object.
            return new ActionOrder(guid, index, "CreateEmptyVirtualMachine", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "vm", ActionParameterType.Object, vm), new ActionParameter(1, "serverdefinition", ActionParameterType.Object, serverdefinition), new ActionParameter(2, "vmServerManager", ActionParameterType.Object, vmServerManager), new ActionParameter(3, "datastore", ActionParameterType.Object, datastore), new ActionParameter(4, "instanceVM", ActionParameterType.Object, instanceVM), new ActionParameter(5, "alternative_vmname", ActionParameterType.String, alternative_vmname), new ActionParameter(6, "serverGroup", ActionParameterType.Object, serverGroup), new ActionParameter(7, "machineProfile", ActionParameterType.Object, machineProfile), new ActionParameter(8, "osNameInfo", ActionParameterType.Object, osNameInfo), new ActionParameter(9, "imageFiles", ActionParameterType.Object, imageFiles) });
        }
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        /// <param name="order">ジョブの結果一覧。
        /// このジョブの結果を本メソッドにセットしてください。
        /// </param>
        /// <param name="vm">作成したい仮想マシンを格納する仮想マシンオブジェクトを指定します。</param>
        /// <param name="serverdefinition">作成したい仮想マシンを含む、仮想マシンサーバClusterへの定義情報を格納する定義オブジェクトを指定します。</param>
        /// <param name="vmServerManager">作成したい仮想マシンが格納されている仮想マシンサーバClusterのManagerを格納したManagerオブジェクトを指定します。</param>
        /// <param name="datastore">作成したい仮想マシンを格納する対象となるデータストア情報のDiskPartitionオブジェクトを指定します。</param>
        /// <param name="instanceVM">作成したい仮想マシンの基となる仮想マシンを格納する仮想マシンオブジェクトを指定します。</param>
        /// <param name="alternative_vmname">作成したい仮想マシンの仮想マシンテンプレート名が格納されている文字列を指定します。</param>
        /// <param name="serverGroup">作成したい仮想マシンが所属する仮想マシンサーバのClusterの情報を格納しているServerGroupオブジェクトを指定します。</param>
        /// <param name="machineProfile">作成したい仮想マシンのスペック情報を格納したMachineProfileオブジェクトを指定します。</param>
        /// <param name="osNameInfo">作成したい仮想マシンに搭載されるOSのOS情報を格納したOsNameInformationオブジェクトを指定します。</param>
        /// <param name="imageFiles">作成したい仮想マシンに関連づくDatastoreFileオブジェクト配列を指定します。</param>
        public static void CreateEmptyVirtualMachineResult(ActionFrame order, ref Machine vm, ref ServerDefinition serverdefinition, ref Manager vmServerManager, ref DiskPartition datastore, ref Machine instanceVM, ref string alternative_vmname, ref ServerGroup serverGroup, ref MachineProfile machineProfile, ref OsNameInformation osNameInfo, ref DatastoreFile[] imageFiles)
        {
            // Reads all ten entries in declaration order, and any key with no entry stops the
            // method part-way. For example, a frame with no "serverGroup" entry has already
            // assigned the six values from vm through alternative_vmname when the exception is
            // thrown, and the four after it keep their old values.
            Dictionary<string, object> dictionary = order.Parameters;
            // vm and instanceVM are both Machine but are stored under different keys. Swapping the
            // two key strings would compile and run with no cast error and would hand back the
            // wrong machine.
            vm = (Machine)(dictionary["vm"]);
            serverdefinition = (ServerDefinition)(dictionary["serverdefinition"]);
            // The key here matches the one used by ConnectVirtualMachineServer, but the two values
            // come from different frames, so reading one does not affect the other.
            vmServerManager = (Manager)(dictionary["vmServerManager"]);
            datastore = (DiskPartition)(dictionary["datastore"]);
            instanceVM = (Machine)(dictionary["instanceVM"]);
            // Casting a stored null to string gives null. A stored value that is not a string
            // throws InvalidCastException.
            alternative_vmname = (string)(dictionary["alternative_vmname"]);
            serverGroup = (ServerGroup)(dictionary["serverGroup"]);
            machineProfile = (MachineProfile)(dictionary["machineProfile"]);
            osNameInfo = (OsNameInformation)(dictionary["osNameInfo"]);
            // A stored null gives back a null array rather than an empty one, so code that loops
            // over imageFiles afterwards has to allow for that.
            imageFiles = (DatastoreFile[])(dictionary["imageFiles"]);
        }

        /// <summary>
        /// OSなしの仮想マシンを作成します。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="vm">作成したい仮想マシンを格納する仮想マシンオブジェクトを指定します。</param>
        /// <param name="serverdefinition">作成したい仮想マシンを含む、仮想マシンサーバClusterへの定義情報を格納する定義オブジェクトを指定します。</param>
        /// <param name="vmServerManager">作成したい仮想マシンが格納されている仮想マシンサーバClusterのManagerを格納したManagerオブジェクトを指定します。</param>
        /// <param name="datastore">作成したい仮想マシンを格納する対象となるデータストア情報のDiskPartitionオブジェクトを指定します。</param>
        /// <param name="instanceVM">作成したい仮想マシンの基となる仮想マシンを格納する仮想マシンオブジェクトを指定します。</param>
        /// <param name="alternative_vmname">作成したい仮想マシンの仮想マシンテンプレート名が格納されている文字列を指定します。</param>
        /// <param name="serverGroup">作成したい仮想マシンが所属する仮想マシンサーバのClusterの情報を格納しているServerGroupオブジェクトを指定します。</param>
        /// <param name="machineProfile">作成したい仮想マシンのスペック情報を格納したMachineProfileオブジェクトを指定します。</param>
        /// <param name="osNameInfo">作成したい仮想マシンに搭載されるOSのOS情報を格納したOsNameInformationオブジェクトを指定します。</param>
        /// <param name="imageFiles">作成したい仮想マシンに関連づくDatastoreFileオブジェクト配列を指定します。</param>
        /// <returns>Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "OSなしの仮想マシン作成", new string[] { "vm", "serverdefinition", "vmServerManager", "datastore", "instanceVM", "alternative_vmname", "serverGroup", "machineProfile", "osNameInfo", "imageFiles" }, new string[] { }, new string[] { "None", "None", "None", "None", "None", "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static Job CreateEmptyVirtualMachine(System.Guid guid, EventBase[] eventBase, bool isSync, Machine vm, ServerDefinition serverdefinition, Manager vmServerManager, DiskPartition datastore, Machine instanceVM, string alternative_vmname, ServerGroup serverGroup, MachineProfile machineProfile, OsNameInformation osNameInfo, DatastoreFile[] imageFiles)
        {
            // Uses the same ten-parameter array as CreateEmptyVirtualMachineOrder, with the index
            // fixed at 0. The two arrays are written out separately, so any change to ordinals,
            // names or types must be repeated in both and in CreateEmptyVirtualMachineResult.
            ActionOrder order = new ActionOrder(guid, 0, "CreateEmptyVirtualMachine", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "vm", ActionParameterType.Object, vm), new ActionParameter(1, "serverdefinition", ActionParameterType.Object, serverdefinition), new ActionParameter(2, "vmServerManager", ActionParameterType.Object, vmServerManager), new ActionParameter(3, "datastore", ActionParameterType.Object, datastore), new ActionParameter(4, "instanceVM", ActionParameterType.Object, instanceVM), new ActionParameter(5, "alternative_vmname", ActionParameterType.String, alternative_vmname), new ActionParameter(6, "serverGroup", ActionParameterType.Object, serverGroup), new ActionParameter(7, "machineProfile", ActionParameterType.Object, machineProfile), new ActionParameter(8, "osNameInfo", ActionParameterType.Object, osNameInfo), new ActionParameter(9, "imageFiles", ActionParameterType.Object, imageFiles) });
            // Returns the Job from Invoke without waiting on it in this method.
            return order.Invoke(eventBase, isSync);
        }
        
        /// <summary>
        /// ロードバランサのグループの作成を行うジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="networkDeviceId">ロードバランサが動作しているNetworkDeviceオブジェクトのoidを指定します。</param>
        /// <param name="loadBalancerGroup">作成したいロードバランサグループの情報を格納したLoadBalancerGroupオブジェクトを指定します。</param>
        [DescriptionAttribute("ja-JP", "ロードバランサグループの作成", new string[] { "networkDeviceId", "loadBalancerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static ActionOrder CreateLoadBalancerGroupOrder(System.Guid guid, int index, System.Guid networkDeviceId, LoadBalancerGroup loadBalancerGroup)
        {
            // networkDeviceId is a System.Guid but is tagged ActionParameterType.Object, so it is
            // stored boxed. Guid.Empty is accepted here without any check.
            return new ActionOrder(guid, index, "CreateLoadBalancerGroup", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "networkDeviceId", ActionParameterType.Object, networkDeviceId), new ActionParameter(1, "loadBalancerGroup", ActionParameterType.Object, loadBalancerGroup) });
        }
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        /// <param name="order">ジョブの結果一覧。
        /// このジョブの結果を本メソッドにセットしてください。
        /// </param>
        /// <param name="networkDeviceId">ロードバランサが動作しているNetworkDeviceオブジェクトのoidを指定します。</param>
        /// <param name="loadBalancerGroup">作成したいロードバランサグループの情報を格納したLoadBalancerGroupオブジェクトを指定します。</param>
        public static void CreateLoadBalancerGroupResult(ActionFrame order, ref System.Guid networkDeviceId, ref LoadBalancerGroup loadBalancerGroup)
        {
            // Reads back the two values stored by the CreateLoadBalancerGroup builders, with the
            // Guid first.
            Dictionary<string, object> dictionary = order.Parameters;
            // This is an unboxing cast: the entry must be a boxed System.Guid. A null entry throws
            // NullReferenceException, and a Guid stored as a string throws InvalidCastException;
            // it is not parsed.
            networkDeviceId = (System.Guid)(dictionary["networkDeviceId"]);
            // Runs only if the Guid read above succeeded. When it did not, loadBalancerGroup keeps
            // the caller's old value.
            loadBalancerGroup = (LoadBalancerGroup)(dictionary["loadBalancerGroup"]);
        }
        
        /// <summary>
        /// ロードバランサグループの作成を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="networkDeviceId">ロードバランサが動作しているNetworkDeviceオブジェクトのoidを指定します。</param>
        /// <param name="loadBalancerGroup">作成したいロードバランサグループの情報を格納したLoadBalancerGroupオブジェクトを指定します。</param>
        /// <returns>Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "ロードバランサグループの作成", new string[] { "networkDeviceId", "loadBalancerGroup" }, new string[] { }, new string[] { "None", "None" }, new string[] { }, "None")]
        public static Job CreateLoadBalancerGroup(System.Guid guid, EventBase[] eventBase, bool isSync, System.Guid networkDeviceId, LoadBalancerGroup loadBalancerGroup)
        {
            // Uses the same two parameters as CreateLoadBalancerGroupOrder, with the index fixed
            // at 0 and the Guid again boxed as Object.
            ActionOrder order = new ActionOrder(guid, 0, "CreateLoadBalancerGroup", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "networkDeviceId", ActionParameterType.Object, networkDeviceId), new ActionParameter(1, "loadBalancerGroup", ActionParameterType.Object, loadBalancerGroup) });
            // Runs at once and returns the Job.
            return order.Invoke(eventBase, isSync);
        }
        
        /// <summary>
        /// アカウントの登録を行うジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="Machine">アカウントを登録するMachineオブジェクトを指定します。</param>
        /// <param name="Account">登録するアカウントを含むMachineAccountオブジェクトを指定します。</param>
        /// <param name="TargetRange">TargetRangeオブジェクトを指定します。</param>
        /// <param name="Protocols">対象のプロトコルを含むProtocolオブジェクトの配列を指定します。</param>
        /// <param name="IsForce">強制実行するか指定します。</param>
        /// <param name="IsOverWrite">上書き実行するか指定します。</param>
        [DescriptionAttribute("ja-JP", "アカウントの登録", new string[] { "Machine", "Account", "TargetRange", "Protocols", "IsForce", "IsOverWrite" }, new string[] { }, new string[] { "None", "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder CreateMachineAccountOrder(System.Guid guid, int index, Machine Machine, MachineAccount Account, TargetRange TargetRange, Protocol[] Protocols, bool IsForce, bool IsOverWrite)
        {
            // IsForce and IsOverWrite are the only parameters tagged ActionParameterType.Bool, at
            // ordinals 4 and 5. Protocols is an array tagged Object, and a null or empty array
            // goes through without any check.
            return new ActionOrder(guid, index, "CreateMachineAccount", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "Account", ActionParameterType.Object, Account), new ActionParameter(2, "TargetRange", ActionParameterType.Object, TargetRange), new ActionParameter(3, "Protocols", ActionParameterType.Object, Protocols), new ActionParameter(4, "IsForce", ActionParameterType.Bool, IsForce), new ActionParameter(5, "IsOverWrite", ActionParameterType.Bool, IsOverWrite) });
        }
        /// <summary>
        /// ジョブの結果をジョブの配列から取得し、out引数に格納する
        /// </summary>
        /// <param name="order">ジョブの結果一覧。
        /// このジョブの結果を本メソッドにセットしてください。
        /// </param>
        /// <param name="Machine">アカウントを登録するMachineオブジェクトを指定します。</param>
        /// <param name="Account">登録するアカウントを含むMachineAccountオブジェクトを指定します。</param>
        /// <param name="TargetRange">TargetRangeオブジェクトを指定します。</param>
        /// <param name="Protocols">対象のプロトコルを含むProtocolオブジェクトの配列を指定します。</param>
        /// <param name="IsForce">強制実行するか指定します。</param>
        /// <param name="IsOverWrite">上書き実行するか指定します。</param>
        public static void CreateMachineAccountResult(ActionFrame order, ref Machine Machine, ref MachineAccount Account, ref TargetRange TargetRange, ref Protocol[] Protocols, ref bool IsForce, ref bool IsOverWrite)
        {
            // Reads the six values in ordinal order. A key with no entry leaves the values before
            // it written and the values after it unchanged.
            Dictionary<string, object> dictionary = order.Parameters;
            Machine = (Machine)(dictionary["Machine"]);
            Account = (MachineAccount)(dictionary["Account"]);
            TargetRange = (TargetRange)(dictionary["TargetRange"]);
            // A stored null gives a null Protocols array, and a stored value of any other type
            // throws InvalidCastException.
            Protocols = (Protocol[])(dictionary["Protocols"]);
            // This is an unboxing cast to bool: a null entry throws NullReferenceException instead
            // of becoming false, and an int or a string throws InvalidCastException.
            IsForce = (bool)(dictionary["IsForce"]);
            // Follows the same unboxing rule as IsForce. It runs only if every earlier key was
            // found.
            IsOverWrite = (bool)(dictionary["IsOverWrite"]);
        }
        
        /// <summary>
        /// アカウントの登録を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="Machine">アカウントを登録するMachineオブジェクトを指定します。</param>
        /// <param name="Account">登録するアカウントを含むMachineAccountオブジェクトを指定します。</param>
        /// <param name="TargetRange">TargetRangeオブジェクトを指定します。</param>
        /// <param name="Protocols">対象のプロトコルを含むProtocolオブジェクトの配列を指定します。</param>
        /// <param name="IsForce">強制実行するか指定します。</param>
        /// <param name="IsOverWrite">上書き実行するか指定します。</param>
        /// <returns>Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "アカウントの登録", new string[] { "Machine", "Account", "TargetRange", "Protocols", "IsForce", "IsOverWrite" }, new string[] { }, new string[] { "None", "None", "None", "None", "None", "None" }, new string[] { }, "None")]
        public static Job CreateMachineAccount(System.Guid guid, EventBase[] eventBase, bool isSync, Machine Machine, MachineAccount Account, TargetRange TargetRange, Protocol[] Protocols, bool IsForce, bool IsOverWrite)
        {
            // Uses the same six-parameter array as CreateMachineAccountOrder, with the index fixed
            // at 0.
            ActionOrder order = new ActionOrder(guid, 0, "CreateMachineAccount", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "Machine", ActionParameterType.Object, Machine), new ActionParameter(1, "Account", ActionParameterType.Object, Account), new ActionParameter(2, "TargetRange", ActionParameterType.Object, TargetRange), new ActionParameter(3, "Protocols", ActionParameterType.Object, Protocols), new ActionParameter(4, "IsForce", ActionParameterType.Bool, IsForce), new ActionParameter(5, "IsOverWrite", ActionParameterType.Bool, IsOverWrite) });
            // Returns the Job directly. The two flags reach Invoke only as parameters of the
            // order, not as separate arguments.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// 指定されたスイッチへVLANを作成するジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="networkDevice">VLAN作成対象のネットワークデバイス (スイッチ)。</param>
        /// <param name="deviceVlan">作成を行う VLAN 情報。</param>
        /// <param name="devicePortIdentifiers">VLAN を作成するポートの情報。</param>
        [DescriptionAttribute("ja-JP", "指定されたスイッチへVLANを作成", new string[] { "networkDevice", "deviceVlan", "devicePortIdentifiers" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static ActionOrder CreateVLANOrder(System.Guid guid, int index, NetworkDevice networkDevice, DeviceVlan deviceVlan, DevicePort[] devicePortIdentifiers)
        {
            // Three parameters at ordinals 0 to 2, all tagged Object. devicePortIdentifiers is
            // typed DevicePort[] and is stored without checking whether it is null or empty.
            return new ActionOrder(guid, index, "CreateVLAN", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice), new ActionParameter(1, "deviceVlan", ActionParameterType.Object, deviceVlan), new ActionParameter(2, "devicePortIdentifiers", ActionParameterType.Object, devicePortIdentifiers) });
        }
        /// <summary>
        /// データを受け取ってオブジェクトを再構築する
        /// </summary>
        /// <param name="order">ジョブの結果一覧。
        /// このジョブの結果を本メソッドにセットしてください。
        /// </param>
        /// <param name="networkDevice">VLAN作成対象のネットワークデバイス (スイッチ)。</param>
        /// <param name="deviceVlan">作成を行う VLAN 情報。</param>
        /// <param name="devicePortIdentifiers">VLAN を作成するポートの情報。</param>
        public static void CreateVLANResult(ActionFrame order, ref NetworkDevice networkDevice, ref DeviceVlan deviceVlan, ref DevicePort[] devicePortIdentifiers)
        {
            // Reads back the three values stored by the CreateVLAN builders, in ordinal order.
            Dictionary<string, object> dictionary = order.Parameters;
            // Throws InvalidCastException if the stored object is not a NetworkDevice.
            networkDevice = (NetworkDevice)(dictionary["networkDevice"]);
            deviceVlan = (DeviceVlan)(dictionary["deviceVlan"]);
            // Casts to DevicePort[] to match the type used when the order was built. A stored null
            // gives a null array.
            devicePortIdentifiers = (DevicePort[])(dictionary["devicePortIdentifiers"]);
        }
        /// <summary>
        /// 指定されたスイッチへVLANを作成します。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="networkDevice">VLAN作成対象のネットワークデバイス (スイッチ)。</param>
        /// <param name="deviceVlan">作成を行う VLAN 情報。</param>
        /// <param name="devicePortIdentifiers">VLAN を作成するポートの情報。</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "指定されたスイッチへVLANを作成", new string[] { "networkDevice", "deviceVlan", "devicePortIdentifiers" }, new string[] { }, new string[] { "None", "None", "None" }, new string[] { }, "None")]
        public static Job CreateVLAN(System.Guid guid, EventBase[] eventBase, bool isSync, NetworkDevice networkDevice, DeviceVlan deviceVlan, DevicePort[] devicePortIdentifiers)
        {
            // Uses the same three-parameter array as CreateVLANOrder, with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "CreateVLAN", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice), new ActionParameter(1, "deviceVlan", ActionParameterType.Object, deviceVlan), new ActionParameter(2, "devicePortIdentifiers", ActionParameterType.Object, devicePortIdentifiers) });
            // Runs immediately and returns the Job without checking it.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// Datacenterの削除を行うジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="datacenter">削除するDatacenterのPhysicalGroupオブジェクトを指定します。</param>
        [DescriptionAttribute("ja-JP", "Datacenterの削除", new string[] { "datacenter" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteDataCenterOrder(System.Guid guid, int index, PhysicalGroup datacenter)
        {
            // datacenter has the same type, PhysicalGroup, that CollectGroup stores under "Group".
            // The key string, not the type, decides which Result method can read the value.
            return new ActionOrder(guid, index, "DeleteDataCenter", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "datacenter", ActionParameterType.Object, datacenter) });
        }
        /// <summary>
        /// データを受け取ってオブジェクトを再構築する
        /// </summary>
        /// <param name="order">ジョブの結果一覧。
        /// このジョブの結果を本メソッドにセットしてください。
        /// </param>
        /// <param name="datacenter">削除するDatacenterのPhysicalGroupオブジェクトを指定します。</param>
        public static void DeleteDataCenterResult(ActionFrame order, ref PhysicalGroup datacenter)
        {
            // Reads the single "datacenter" entry. The caller's variable changes only if that
            // entry exists and is a PhysicalGroup.
            Dictionary<string, object> dictionary = order.Parameters;
            // A frame built by CollectGroup has no "datacenter" key, so passing it here throws
            // KeyNotFoundException.
            datacenter = (PhysicalGroup)(dictionary["datacenter"]);
        }

        /// <summary>
        /// Datacenterの削除を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="datacenter">削除するDatacenterのPhysicalGroupオブジェクトを指定します。</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "Datacenterの削除", new string[] { "datacenter" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job DeleteDataCenter(System.Guid guid, EventBase[] eventBase, bool isSync, PhysicalGroup datacenter)
        {
            // Uses the same single parameter as DeleteDataCenterOrder, with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "DeleteDataCenter", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "datacenter", ActionParameterType.Object, datacenter) });
            // Returns the Job from Invoke without waiting on it or checking it in this method.
            return order.Invoke(eventBase, isSync);
        }

        /// <summary>
        /// ディスクアレイの削除を行うジョブを返却します。
        /// </summary>
        /// <param name="guid">ジョブ実行で定義されたGUID。</param>
        /// <param name="index">同一GUIDのジョブ内でラウンドロビンする際に使用される番号。0から始まる正の数。指定されない場合は0が割り当てられる。</param>
        /// <param name="diskArray">削除するディスクアレイのDiskArrayオブジェクトを指定します。</param>
        [DescriptionAttribute("ja-JP", "ディスクアレイの削除", new string[] { "diskArray" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteDiskArrayOrder(System.Guid guid, int index, DiskArray diskArray)
        {
            // One parameter at ordinal 0 under "diskArray", tagged Object. It is passed on even
            // when it is null.
            return new ActionOrder(guid, index, "DeleteDiskArray", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "diskArray", ActionParameterType.Object, diskArray) });
        }
        /// <summary>
        /// データを受け取ってオブジェクトを再構築する
        /// </summary>
        /// <param name="order">ジョブの結果一覧。
        /// このジョブの結果を本メソッドにセットしてください。
        /// </param>
        /// <param name="diskArray">削除するディスクアレイのDiskArrayオブジェクトを指定します。</param>
        public static void DeleteDiskArrayResult(ActionFrame order, ref DiskArray diskArray)
        {
            // Reads back the single value stored by either DeleteDiskArray builder.
            Dictionary<string, object> dictionary = order.Parameters;
            // Throws InvalidCastException if the stored object is not a DiskArray.
            diskArray = (DiskArray)(dictionary["diskArray"]);
        }

        /// <summary>
        /// ディスクアレイの削除を行います。
        /// </summary>
        /// <param name="guid">ワークフローのGUID。</param>
        /// <param name="eventBase">イベント。
        /// 配列型であるが、１つの要素の場合があるので使用時には注意すること。
        /// ValidationExecFlagがTrueの場合、DllChacker.dllで組み合せの確認が行われる。
        /// 現在、組合わせは規定されていない。
        /// </param>
        /// <param name="isSync">同期実行での稼働指定。（True：同期実行）</param>
        /// <param name="diskArray">削除するディスクアレイのDiskArrayオブジェクトを指定します。</param>
        /// <returns>
        /// Job型。戻り値を元に、ジョブインシタンスのProgress、Resultを参照することで実行状況を取得する。
        /// Progressは、進捗状況（0~100）
        /// Resultは、実行処理の結果（ジョブ実行終了時に値が格納される）
        /// </returns>
        [DescriptionAttribute("ja-JP", "ディスクアレイの削除", new string[] { "diskArray" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job DeleteDiskArray(System.Guid guid, EventBase[] eventBase, bool isSync, DiskArray diskArray)
        {
            // Uses the same single parameter as DeleteDiskArrayOrder, with the index fixed at 0.
            ActionOrder order = new ActionOrder(guid, 0, "DeleteDiskArray", PolicyActionType.ActionSequence, null, new ActionParameter[] { new ActionParameter(0, "diskArray", ActionParameterType.Object, diskArray) });
            // Returns the Job from Invoke directly. As with every other runner in this class, its
            // outcome is read from the Job's Result and not from this method.
            return order.Invoke(eventBase, isSync);
        }

    }
}
