/*
 * Builds and runs action requests for these jobs: removing a machine from DeploymentManager,
 * removing a logical machine, configuring and collecting firewall settings, applying P-Flow
 * settings, applying placement information and restrictions, migrating VMs, creating disk volumes
 * and creating empty VMs. Most actions come in up to three forms. An ...Order method packs the
 * arguments into a new ActionOrder at a caller-chosen index. A ...Result method reads the same
 * values back by key from an ActionFrame's Parameters into ref variables. An execute method builds
 * the same ActionOrder at index 0 and returns the Job from Invoke. Lookups are by string, so the
 * action name and the parameter names must match across these methods and their Description
 * attributes.
 */
namespace ZenvoNor.Core
{
    using System;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// アクションのパラメータクラスです。
    /// パラメータの説明は、アクション API の仕様を参照してください。
    /// </summary>
    public partial class ActionOrder
    {
        /// <summary>
        /// DeploymentManagerからマシンを削除 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="Machine">対象物理マシンクラスのインスタンスです。</param>
        /// <param name="IsFollowSetting">マシンの必要数設定に従うかどうかを選択します。</param>
        /// <param name="MachineType">登録先デフォルト機種です。</param>
        /// <param name="MachineSubType">登録先デフォルトサブ機種です。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "DeploymentManagerからマシンを削除",
                    new string[] { "Machine",
                                   "IsFollowSetting",
                                   "MachineType",
                                   "MachineSubType"},
                    new string[] { },
                    new string[] { "None",
                                   "None",
                                   "None",
                                   "None"},
                    new string[] {},
                    "None")]
        public static ActionOrder UnregisterMachineByTypeOrder(Guid guid, int index, Machine Machine, bool IsFollowSetting, MachineType MachineType, MachineSubType MachineSubType)
        {
            // The action name "UnregisterMachineByType" and the four parameter names must stay
            // identical to those in the execute method below. The names must also match the keys
            // that UnregisterMachineByTypeResult reads. Positions 0 to 3 follow the order of the
            // names in the Description attribute. IsFollowSetting is tagged Bool, while the
            // machine, type and subtype are tagged Object. The index is passed through unchanged,
            // so the caller decides where this order sits in its sequence.
            return  new ActionOrder(guid, index,
                                    "UnregisterMachineByType",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                                        new ActionParameter(1, "IsFollowSetting", ActionParameterType.Bool, IsFollowSetting),
                                        new ActionParameter(2, "MachineType", ActionParameterType.Object, MachineType),
                                        new ActionParameter(3, "MachineSubType", ActionParameterType.Object, MachineSubType)
                                    });
        }

        /// <summary>
        /// DeploymentManagerからマシンを削除 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="Machine">対象物理マシンクラスのインスタンスです。</param>
        /// <param name="IsFollowSetting">マシンの必要数設定に従うかどうかを選択します。</param>
        /// <param name="MachineType">登録先デフォルト機種です。</param>
        /// <param name="MachineSubType">登録先デフォルトサブ機種です。</param>
        public static void UnregisterMachineByTypeResult(ActionFrame order, ref Machine Machine, ref bool IsFollowSetting, ref MachineType MachineType, ref MachineSubType MachineSubType)
        {
            // Fetches the parameter collection once. Each later line looks a value up by the exact
            // key the Order method stored it under. If a key is renamed on only one side, the
            // lookup no longer finds the value it expects.
            var parameters = order.Parameters;
            // The cast throws if the stored object is not a Machine. The incoming ref value is
            // never read, only overwritten, but C# still requires the caller to assign it before
            // the call.
            Machine = (Machine)parameters["Machine"];
            // An unboxing cast to bool fails on a null entry or a non-bool value. This line relies
            // on the frame holding the Bool-tagged IsFollowSetting value that the Order method
            // stores.
            IsFollowSetting = (bool)parameters["IsFollowSetting"];
            // The value stored at position 2 under this key is cast back to MachineType. A frame
            // that stored some other type here makes the cast throw, and MachineSubType below is
            // then left untouched.
            MachineType = (MachineType)parameters["MachineType"];
            // Assigned last. Each ref assignment takes effect at once, so if an earlier cast
            // throws, the variables already assigned keep their new values and the rest keep the
            // caller's values.
            MachineSubType = (MachineSubType)parameters["MachineSubType"];
        }


        /// <summary>
        /// DeploymentManagerからマシンを削除 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="Machine">対象物理マシンクラスのインスタンスです。</param>
        /// <param name="IsFollowSetting">マシンの必要数設定に従うかどうかを選択します。</param>
        /// <param name="MachineType">登録先デフォルト機種です。</param>
        /// <param name="MachineSubType">登録先デフォルトサブ機種です。</param>
        [Description("ja-JP",
                    "DeploymentManagerからマシンを削除",
                    new string[] { "Machine",
                                   "IsFollowSetting",
                                   "MachineType",
                                   "MachineSubType"},
                    new string[] { },
                    new string[] { "None",
                                   "None",
                                   "None",
                                   "None"},
                    new string[] {},
                    "None")]
        public static Job UnregisterMachineByType(Guid guid, EventBase[] eventBase, bool isSync, Machine Machine, bool IsFollowSetting, MachineType MachineType, MachineSubType MachineSubType)
        {
            // Builds the same four-parameter ActionOrder as UnregisterMachineByTypeOrder, but
            // passes 0 as the index instead of a caller value. The parameter list is written out
            // again rather than shared, so any change to names, positions or types must be copied
            // into both places.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "UnregisterMachineByType",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                                        new ActionParameter(1, "IsFollowSetting", ActionParameterType.Bool, IsFollowSetting),
                                        new ActionParameter(2, "MachineType", ActionParameterType.Object, MachineType),
                                        new ActionParameter(3, "MachineSubType", ActionParameterType.Object, MachineSubType)
                                    });
            // Passes the event list and the isSync flag to Invoke and returns its Job unchanged.
            // This method adds no waiting, retry or error handling of its own.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// マシンの論理化解除 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="targetMachine">対象物理マシンクラスのインスタンスです。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "マシンの論理化解除",
                    new string[] { "targetMachine"},
                    new string[] { },
                    new string[] { "None"},
                    new string[] {},
                    "None")]
        public static ActionOrder DeleteLogicalMachineOrder(Guid guid, int index, Machine targetMachine)
        {
            // Single-parameter order. targetMachine sits at position 0, tagged Object. Its name
            // must equal both the only name in the Description attribute and the key that
            // DeleteLogicalMachineResult reads.
            return  new ActionOrder(guid, index,
                                    "DeleteLogicalMachine",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine)
                                    });
        }

        /// <summary>
        /// マシンの論理化解除 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="targetMachine">対象物理マシンクラスのインスタンスです。</param>
        public static void DeleteLogicalMachineResult(ActionFrame order, ref Machine targetMachine)
        {
            // Only one key is read from this frame. Any other entries the frame may hold are
            // ignored.
            var parameters = order.Parameters;
            // The cast throws if the entry under "targetMachine" is not a Machine. A null entry
            // passes the cast and is assigned as null.
            targetMachine = (Machine)parameters["targetMachine"];
        }


        /// <summary>
        /// マシンの論理化解除 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="targetMachine">対象物理マシンクラスのインスタンスです。</param>
        [Description("ja-JP",
                    "マシンの論理化解除",
                    new string[] { "targetMachine"},
                    new string[] { },
                    new string[] { "None"},
                    new string[] {},
                    "None")]
        public static Job DeleteLogicalMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine targetMachine)
        {
            // Same single parameter as DeleteLogicalMachineOrder, with the index fixed at 0. The
            // action name string must match the Order method's name exactly.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "DeleteLogicalMachine",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine)
                                    });
            // Returns the Job from Invoke directly. Whether the call blocks depends only on how
            // Invoke treats isSync.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// ファイアウォール設定を構成します。 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="networkDevice">設定値の記載された入力データを読み込む NetworkDevice クラスのインスタンスです。</param>
        /// <param name="network">ネットワーククラスのインスタンスです。</param>
        /// <param name="packetFilteringRule">パケットフィルタリングルールクラスのインスタンスです。</param>
        /// <param name="addressTranslationRule">アドレス変換ルールクラスのインスタンスです。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "ファイアウォール設定を構成します。",
                    new string[] { "networkDevice",
                                   "network",
                                   "packetFilteringRule",
                                   "addressTranslationRule"},
                    new string[] { },
                    new string[] { "None",
                                   "None",
                                   "None",
                                   "None"},
                    new string[] {},
                    "None")]
        public static ActionOrder ConfigureFirewallRuleOrder(Guid guid, int index, NetworkDevice networkDevice, Network network, PacketFilteringRule[] packetFilteringRule, AddressTranslationRule[] addressTranslationRule)
        {
            // The two rule arrays are tagged Object, not stored as a collection type.
            // ConfigureFirewallRuleResult therefore casts them back to PacketFilteringRule[] and
            // AddressTranslationRule[]. Nothing here checks for null or empty arrays. Positions 0
            // to 3 follow the four names in the Description attribute.
            return  new ActionOrder(guid, index,
                                    "ConfigureFirewallRule",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice),
                                        new ActionParameter(1, "network", ActionParameterType.Object, network),
                                        new ActionParameter(2, "packetFilteringRule", ActionParameterType.Object, packetFilteringRule),
                                        new ActionParameter(3, "addressTranslationRule", ActionParameterType.Object, addressTranslationRule)
                                    });
        }

        /// <summary>
        /// ファイアウォール設定を構成します。 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="networkDevice">設定値の記載された入力データを読み込む NetworkDevice クラスのインスタンスです。</param>
        /// <param name="network">ネットワーククラスのインスタンスです。</param>
        /// <param name="packetFilteringRule">パケットフィルタリングルールクラスのインスタンスです。</param>
        /// <param name="addressTranslationRule">アドレス変換ルールクラスのインスタンスです。</param>
        public static void ConfigureFirewallRuleResult(ActionFrame order, ref NetworkDevice networkDevice, ref Network network, ref PacketFilteringRule[] packetFilteringRule, ref AddressTranslationRule[] addressTranslationRule)
        {
            // Reads the four firewall entries by the same keys ConfigureFirewallRuleOrder wrote.
            // The order of the reads below does not depend on the stored positions.
            var parameters = order.Parameters;
            // Cast back to NetworkDevice. This throws if another type was stored under the key.
            networkDevice = (NetworkDevice)parameters["networkDevice"];
            // Cast back to Network. A null entry is assigned as null without error.
            network = (Network)parameters["network"];
            // Array cast. It succeeds only if the stored object is a PacketFilteringRule[] or an
            // array type that the runtime allows to be treated as one. Otherwise it throws, and
            // the earlier ref assignments have already happened.
            packetFilteringRule = (PacketFilteringRule[])parameters["packetFilteringRule"];
            // Cast back to AddressTranslationRule[], read under the key written at position 3.
            addressTranslationRule = (AddressTranslationRule[])parameters["addressTranslationRule"];
        }


        /// <summary>
        /// ファイアウォール設定を構成します。 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="networkDevice">設定値の記載された入力データを読み込む NetworkDevice クラスのインスタンスです。</param>
        /// <param name="network">ネットワーククラスのインスタンスです。</param>
        /// <param name="packetFilteringRule">パケットフィルタリングルールクラスのインスタンスです。</param>
        /// <param name="addressTranslationRule">アドレス変換ルールクラスのインスタンスです。</param>
        [Description("ja-JP",
                    "ファイアウォール設定を構成します。",
                    new string[] { "networkDevice",
                                   "network",
                                   "packetFilteringRule",
                                   "addressTranslationRule"},
                    new string[] { },
                    new string[] { "None",
                                   "None",
                                   "None",
                                   "None"},
                    new string[] {},
                    "None")]
        public static Job ConfigureFirewallRule(Guid guid, EventBase[] eventBase, bool isSync, NetworkDevice networkDevice, Network network, PacketFilteringRule[] packetFilteringRule, AddressTranslationRule[] addressTranslationRule)
        {
            // Repeats the four-parameter firewall order with index 0. The array arguments are
            // stored as given, with the same Object tagging as in ConfigureFirewallRuleOrder.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "ConfigureFirewallRule",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice),
                                        new ActionParameter(1, "network", ActionParameterType.Object, network),
                                        new ActionParameter(2, "packetFilteringRule", ActionParameterType.Object, packetFilteringRule),
                                        new ActionParameter(3, "addressTranslationRule", ActionParameterType.Object, addressTranslationRule)
                                    });
            // Hands the order to Invoke along with the event list and sync flag, and returns the
            // resulting Job.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// ファイアウォール情報の収集 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "ファイアウォール情報の収集",
                    new string[] { },
                    new string[] { },
                    new string[] { },
                    new string[] {},
                    "None")]
        public static ActionOrder CollectFirewallOrder(Guid guid, int index)
        {
            // CollectFirewall takes no arguments, so its ActionParameter array is empty. This
            // matches the empty name list in its Description attribute. Only the action name and
            // the index distinguish this order.
            return  new ActionOrder(guid, index,
                                    "CollectFirewall",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                    });
        }

        /// <summary>
        /// ファイアウォール情報の収集 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        [Description("ja-JP",
                    "ファイアウォール情報の収集",
                    new string[] { },
                    new string[] { },
                    new string[] { },
                    new string[] {},
                    "None")]
        public static Job CollectFirewall(Guid guid, EventBase[] eventBase, bool isSync)
        {
            // Same empty-parameter order as CollectFirewallOrder, with the index fixed at 0.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "CollectFirewall",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                    });
            // The Job from Invoke is the only output. This action returns no parameter values.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// P-Flow設定を適用する の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="network">ネットワーククラスのインスタンスです。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "P-Flow設定を適用する",
                    new string[] { "network"},
                    new string[] { },
                    new string[] { "None"},
                    new string[] {},
                    "None")]
        public static ActionOrder ApplyVirtualTenantNetworkOrder(Guid guid, int index, Network network)
        {
            // One Network parameter at position 0, tagged Object. "network" is the key that
            // ApplyVirtualTenantNetworkResult reads.
            return  new ActionOrder(guid, index,
                                    "ApplyVirtualTenantNetwork",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "network", ActionParameterType.Object, network)
                                    });
        }

        /// <summary>
        /// P-Flow設定を適用する の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="network">ネットワーククラスのインスタンスです。</param>
        public static void ApplyVirtualTenantNetworkResult(ActionFrame order, ref Network network)
        {
            // Reads the one entry this action stores.
            var parameters = order.Parameters;
            // The cast throws if the stored value is not a Network. A null entry is assigned as
            // null.
            network = (Network)parameters["network"];
        }


        /// <summary>
        /// P-Flow設定を適用する を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="network">ネットワーククラスのインスタンスです。</param>
        [Description("ja-JP",
                    "P-Flow設定を適用する",
                    new string[] { "network"},
                    new string[] { },
                    new string[] { "None"},
                    new string[] {},
                    "None")]
        public static Job ApplyVirtualTenantNetwork(Guid guid, EventBase[] eventBase, bool isSync, Network network)
        {
            // Builds the same one-parameter order with index 0. The name
            // "ApplyVirtualTenantNetwork" must match the Order method.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "ApplyVirtualTenantNetwork",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "network", ActionParameterType.Object, network)
                                    });
            // Returns the Job from Invoke, passing isSync through unchanged.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// 配置情報の適用 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="TargetGroup">対象グループクラスのインスタンスです。</param>
        /// <param name="TargetHost">対象ホストクラスのインスタンスです。</param>
        /// <param name="Keyword">対象単位です。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "配置情報の適用",
                    new string[] { "TargetGroup",
                                   "TargetHost",
                                   "Keyword"},
                    new string[] { },
                    new string[] { "",
                                   "",
                                   ""},
                    new string[] {},
                    "None")]
        public static ActionOrder ApplyHomePositionOrder(Guid guid, int index, ServerGroup TargetGroup, ServerDefinition TargetHost, String Keyword)
        {
            // Keyword is the only String-tagged parameter in this file. TargetGroup and TargetHost
            // are tagged Object. Unlike the earlier actions, the Description attribute lists empty
            // strings instead of "None" for each of the three names, and it still has one entry
            // per name.
            return  new ActionOrder(guid, index,
                                    "ApplyHomePosition",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "TargetGroup", ActionParameterType.Object, TargetGroup),
                                        new ActionParameter(1, "TargetHost", ActionParameterType.Object, TargetHost),
                                        new ActionParameter(2, "Keyword", ActionParameterType.String, Keyword)
                                    });
        }

        /// <summary>
        /// 配置情報の適用 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="TargetGroup">対象グループクラスのインスタンスです。</param>
        /// <param name="TargetHost">対象ホストクラスのインスタンスです。</param>
        /// <param name="Keyword">対象単位です。</param>
        public static void ApplyHomePositionResult(ActionFrame order, ref ServerGroup TargetGroup, ref ServerDefinition TargetHost, ref String Keyword)
        {
            // Reads three entries by the keys ApplyHomePositionOrder stored at positions 0 to 2.
            var parameters = order.Parameters;
            // Cast back to ServerGroup. This throws if another type was stored under
            // "TargetGroup".
            TargetGroup = (ServerGroup)parameters["TargetGroup"];
            // Cast back to ServerDefinition under the "TargetHost" key.
            TargetHost = (ServerDefinition)parameters["TargetHost"];
            // A reference cast to String succeeds on null. A null Keyword therefore comes back as
            // null rather than throwing, and a non-string value throws.
            Keyword = (String)parameters["Keyword"];
        }


        /// <summary>
        /// 配置情報の適用 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="TargetGroup">対象グループクラスのインスタンスです。</param>
        /// <param name="TargetHost">対象ホストクラスのインスタンスです。</param>
        /// <param name="Keyword">対象単位です。</param>
        [Description("ja-JP",
                    "配置情報の適用",
                    new string[] { "TargetGroup",
                                   "TargetHost",
                                   "Keyword"},
                    new string[] { },
                    new string[] { "",
                                   "",
                                   ""},
                    new string[] {},
                    "None")]
        public static Job ApplyHomePosition(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup TargetGroup, ServerDefinition TargetHost, String Keyword)
        {
            // Repeats the three-parameter home-position order with index 0, including the String
            // tag for Keyword.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "ApplyHomePosition",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "TargetGroup", ActionParameterType.Object, TargetGroup),
                                        new ActionParameter(1, "TargetHost", ActionParameterType.Object, TargetHost),
                                        new ActionParameter(2, "Keyword", ActionParameterType.String, Keyword)
                                    });
            // Passes the event list and isSync to Invoke and returns the Job unchanged.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// 配置制約の適用 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="TargetVMServerGroup">対象仮想化サーバグループクラスのインスタンスです。</param>
        /// <param name="TargetVMServer">対象仮想化サーバクラスのインスタンスです。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "配置制約の適用",
                    new string[] { "TargetVMServerGroup",
                                   "TargetVMServer"},
                    new string[] { },
                    new string[] { "",
                                   ""},
                    new string[] {},
                    "None")]
        public static ActionOrder ApplyPlacementRestrictionOrder(Guid guid, int index, ServerGroup TargetVMServerGroup, ServerDefinition TargetVMServer)
        {
            // Two Object-tagged parameters: the server group at position 0 and the single server
            // at position 1. Their names must match both the Description attribute and the keys
            // read by ApplyPlacementRestrictionResult.
            return  new ActionOrder(guid, index,
                                    "ApplyPlacementRestriction",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "TargetVMServerGroup", ActionParameterType.Object, TargetVMServerGroup),
                                        new ActionParameter(1, "TargetVMServer", ActionParameterType.Object, TargetVMServer)
                                    });
        }

        /// <summary>
        /// 配置制約の適用 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="TargetVMServerGroup">対象仮想化サーバグループクラスのインスタンスです。</param>
        /// <param name="TargetVMServer">対象仮想化サーバクラスのインスタンスです。</param>
        public static void ApplyPlacementRestrictionResult(ActionFrame order, ref ServerGroup TargetVMServerGroup, ref ServerDefinition TargetVMServer)
        {
            // Reads the two placement-restriction entries by key.
            var parameters = order.Parameters;
            // Cast back to ServerGroup. This throws if the stored value has another type.
            TargetVMServerGroup = (ServerGroup)parameters["TargetVMServerGroup"];
            // Cast back to ServerDefinition. If the previous line threw, this assignment never
            // happens.
            TargetVMServer = (ServerDefinition)parameters["TargetVMServer"];
        }


        /// <summary>
        /// 配置制約の適用 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="TargetVMServerGroup">対象仮想化サーバグループクラスのインスタンスです。</param>
        /// <param name="TargetVMServer">対象仮想化サーバクラスのインスタンスです。</param>
        [Description("ja-JP",
                    "配置制約の適用",
                    new string[] { "TargetVMServerGroup",
                                   "TargetVMServer"},
                    new string[] { },
                    new string[] { "",
                                   ""},
                    new string[] {},
                    "None")]
        public static Job ApplyPlacementRestriction(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup TargetVMServerGroup, ServerDefinition TargetVMServer)
        {
            // Same two-parameter order with the index fixed at 0.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "ApplyPlacementRestriction",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "TargetVMServerGroup", ActionParameterType.Object, TargetVMServerGroup),
                                        new ActionParameter(1, "TargetVMServer", ActionParameterType.Object, TargetVMServer)
                                    });
            // Returns the Job from Invoke. No result values are read back here.
            return Action.Invoke(eventBase, isSync);
        
        }



        /// <summary>
        /// 仮想マシンの移動 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="targetVMs">対象物理マシンクラスのインスタンスの配列です。</param>
        /// <param name="targetVMServer">対象仮想サーバクラスのインスタンスです。</param>
        /// <param name="targetDatastore">対象ディスクパーティションクラスのインスタンスです。</param>
        /// <param name="doMigrate">true の時 マイグレートを実施し、false の時 実施しない事を表します。</param>
        /// <param name="doMove">true の時 ストレージ移動を実施し、false の時 実施しない事を表します。</param>
        /// <param name="doFailover">true の時 フェールオーバーを実施し、false の時 実施しない事を表します。</param>
        /// <param name="autoOn">true の時 仮想マシン起動が行われた場合は、移動完了後仮想マシンを電源 ON にし、false の時 仮想マシン起動が行われた場合は、移動完了後仮想マシンを電源 OFF の状態にします。</param>
        /// <param name="migrateWithSuspend">true の時 仮想マシンの一時停止状態でマイグレートを行います。マイグレートできないときはエラーとなります。false の時 仮想マシンの状態に関わらずマイグレートを行います。条件を満たしていない場合はエラーとなります。</param>
        /// <param name="moveWithShutdown">true の時 仮想マシンのシャットダウン状態でストレージ移動を行います。 ストレージ移動できないときはエラーとなります。false の時 仮想マシンの状態に関わらずストレージ移動を行います。 条件を満たしていない場合はエラーとなります。</param>
        /// <param name="moveOnlySystemDisk">true のとき、移動する仮想マシンのシステムデバイスのみ移動します。false のとき、移動する仮想マシンの仮想ディスクデバイスのすべてを移動します。</param>
        /// <param name="ignorePlacementRule">true のとき配置制約を無視します。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "仮想マシンの移動",
                    new string[] { "targetVMs",
                                   "targetVMServer",
                                   "targetDatastore",
                                   "doMigrate",
                                   "doMove",
                                   "doFailover",
                                   "autoOn",
                                   "migrateWithSuspend",
                                   "moveWithShutdown",
                                   "moveOnlySystemDisk",
                                   "ignorePlacementRule"},
                    new string[] { },
                    new string[] { "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   ""},
                    new string[] {},
                    "None")]
        public static ActionOrder MigrateVMOrder(Guid guid, int index, Machine[] targetVMs, Manager targetVMServer, DiskPartition targetDatastore, bool doMigrate, bool doMove, bool doFailover, bool autoOn, bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk, bool ignorePlacementRule)
        {
            // Eleven parameters. Three objects sit at positions 0 to 2, then eight Bool flags at
            // positions 3 to 10, in the same order as the Description attribute. For example,
            // doMigrate true with doMove false stores true at position 3 and false at position 4.
            // The flags are stored exactly as given; nothing here rejects combinations.
            return  new ActionOrder(guid, index,
                                    "MigrateVM",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "targetVMs", ActionParameterType.Object, targetVMs),
                                        new ActionParameter(1, "targetVMServer", ActionParameterType.Object, targetVMServer),
                                        new ActionParameter(2, "targetDatastore", ActionParameterType.Object, targetDatastore),
                                        new ActionParameter(3, "doMigrate", ActionParameterType.Bool, doMigrate),
                                        new ActionParameter(4, "doMove", ActionParameterType.Bool, doMove),
                                        new ActionParameter(5, "doFailover", ActionParameterType.Bool, doFailover),
                                        new ActionParameter(6, "autoOn", ActionParameterType.Bool, autoOn),
                                        new ActionParameter(7, "migrateWithSuspend", ActionParameterType.Bool, migrateWithSuspend),
                                        new ActionParameter(8, "moveWithShutdown", ActionParameterType.Bool, moveWithShutdown),
                                        new ActionParameter(9, "moveOnlySystemDisk", ActionParameterType.Bool, moveOnlySystemDisk),
                                        new ActionParameter(10, "ignorePlacementRule", ActionParameterType.Bool, ignorePlacementRule)
                                    });
        }

        /// <summary>
        /// 仮想マシンの移動 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="targetVMs">対象物理マシンクラスのインスタンスの配列です。</param>
        /// <param name="targetVMServer">対象仮想サーバクラスのインスタンスです。</param>
        /// <param name="targetDatastore">対象ディスクパーティションクラスのインスタンスです。</param>
        /// <param name="doMigrate">true の時 マイグレートを実施し、false の時 実施しない事を表します。</param>
        /// <param name="doMove">true の時 ストレージ移動を実施し、false の時 実施しない事を表します。</param>
        /// <param name="doFailover">true の時 フェールオーバーを実施し、false の時 実施しない事を表します。</param>
        /// <param name="autoOn">true の時 仮想マシン起動が行われた場合は、移動完了後仮想マシンを電源 ON にし、false の時 仮想マシン起動が行われた場合は、移動完了後仮想マシンを電源 OFF の状態にします。</param>
        /// <param name="migrateWithSuspend">true の時 仮想マシンの一時停止状態でマイグレートを行います。マイグレートできないときはエラーとなります。false の時 仮想マシンの状態に関わらずマイグレートを行います。条件を満たしていない場合はエラーとなります。</param>
        /// <param name="moveWithShutdown">true の時 仮想マシンのシャットダウン状態でストレージ移動を行います。 ストレージ移動できないときはエラーとなります。false の時 仮想マシンの状態に関わらずストレージ移動を行います。 条件を満たしていない場合はエラーとなります。</param>
        /// <param name="moveOnlySystemDisk">true のとき、移動する仮想マシンのシステムデバイスのみ移動します。false のとき、移動する仮想マシンの仮想ディスクデバイスのすべてを移動します。</param>
        /// <param name="ignorePlacementRule">true のとき配置制約を無視します。</param>
        public static void MigrateVMResult(ActionFrame order, ref Machine[] targetVMs, ref Manager targetVMServer, ref DiskPartition targetDatastore, ref bool doMigrate, ref bool doMove, ref bool doFailover, ref bool autoOn, ref bool migrateWithSuspend, ref bool moveWithShutdown, ref bool moveOnlySystemDisk, ref bool ignorePlacementRule)
        {
            // Reads eleven entries by the keys MigrateVMOrder wrote. The key spellings must match
            // exactly, including case.
            var parameters = order.Parameters;
            // Cast back to Machine[]. The stored array is whatever object MigrateVMOrder received
            // as targetVMs.
            targetVMs = (Machine[])parameters["targetVMs"];
            // Cast back to Manager, the type used for the target VM server throughout this file.
            targetVMServer = (Manager)parameters["targetVMServer"];
            // Cast back to DiskPartition under the "targetDatastore" key.
            targetDatastore = (DiskPartition)parameters["targetDatastore"];
            // The first of eight unboxing casts to bool. Each one fails on a null or non-bool
            // entry. When a cast fails, every variable assigned before it has already changed.
            doMigrate = (bool)parameters["doMigrate"];
            // Read under the key written at position 4.
            doMove = (bool)parameters["doMove"];
            // Read under the key written at position 5.
            doFailover = (bool)parameters["doFailover"];
            // Read under the key written at position 6.
            autoOn = (bool)parameters["autoOn"];
            // Read under the key written at position 7.
            migrateWithSuspend = (bool)parameters["migrateWithSuspend"];
            // Read under the key written at position 8.
            moveWithShutdown = (bool)parameters["moveWithShutdown"];
            // Read under the key written at position 9.
            moveOnlySystemDisk = (bool)parameters["moveOnlySystemDisk"];
            // Read last, under the key written at position 10. It is assigned only if all ten
            // earlier casts succeeded.
            ignorePlacementRule = (bool)parameters["ignorePlacementRule"];
        }


        /// <summary>
        /// 仮想マシンの移動 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="targetVMs">対象物理マシンクラスのインスタンスの配列です。</param>
        /// <param name="targetVMServer">対象仮想サーバクラスのインスタンスです。</param>
        /// <param name="targetDatastore">対象ディスクパーティションクラスのインスタンスです。</param>
        /// <param name="doMigrate">true の時 マイグレートを実施し、false の時 実施しない事を表します。</param>
        /// <param name="doMove">true の時 ストレージ移動を実施し、false の時 実施しない事を表します。</param>
        /// <param name="doFailover">true の時 フェールオーバーを実施し、false の時 実施しない事を表します。</param>
        /// <param name="autoOn">true の時 仮想マシン起動が行われた場合は、移動完了後仮想マシンを電源 ON にし、false の時 仮想マシン起動が行われた場合は、移動完了後仮想マシンを電源 OFF の状態にします。</param>
        /// <param name="migrateWithSuspend">true の時 仮想マシンの一時停止状態でマイグレートを行います。マイグレートできないときはエラーとなります。false の時 仮想マシンの状態に関わらずマイグレートを行います。条件を満たしていない場合はエラーとなります。</param>
        /// <param name="moveWithShutdown">true の時 仮想マシンのシャットダウン状態でストレージ移動を行います。 ストレージ移動できないときはエラーとなります。false の時 仮想マシンの状態に関わらずストレージ移動を行います。 条件を満たしていない場合はエラーとなります。</param>
        /// <param name="moveOnlySystemDisk">true のとき、移動する仮想マシンのシステムデバイスのみ移動します。false のとき、移動する仮想マシンの仮想ディスクデバイスのすべてを移動します。</param>
        /// <param name="ignorePlacementRule">true のとき配置制約を無視します。</param>
        [Description("ja-JP",
                    "仮想マシンの移動",
                    new string[] { "targetVMs",
                                   "targetVMServer",
                                   "targetDatastore",
                                   "doMigrate",
                                   "doMove",
                                   "doFailover",
                                   "autoOn",
                                   "migrateWithSuspend",
                                   "moveWithShutdown",
                                   "moveOnlySystemDisk",
                                   "ignorePlacementRule"},
                    new string[] { },
                    new string[] { "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   ""},
                    new string[] {},
                    "None")]
        public static Job MigrateVM(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetVMs, Manager targetVMServer, DiskPartition targetDatastore, bool doMigrate, bool doMove, bool doFailover, bool autoOn, bool migrateWithSuspend, bool moveWithShutdown, bool moveOnlySystemDisk, bool ignorePlacementRule)
        {
            // Builds the same eleven-parameter migration order with index 0. All eight bool
            // arguments are adjacent and share one type, so swapping two of them at a call site
            // still compiles but changes which flag is set.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "MigrateVM",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "targetVMs", ActionParameterType.Object, targetVMs),
                                        new ActionParameter(1, "targetVMServer", ActionParameterType.Object, targetVMServer),
                                        new ActionParameter(2, "targetDatastore", ActionParameterType.Object, targetDatastore),
                                        new ActionParameter(3, "doMigrate", ActionParameterType.Bool, doMigrate),
                                        new ActionParameter(4, "doMove", ActionParameterType.Bool, doMove),
                                        new ActionParameter(5, "doFailover", ActionParameterType.Bool, doFailover),
                                        new ActionParameter(6, "autoOn", ActionParameterType.Bool, autoOn),
                                        new ActionParameter(7, "migrateWithSuspend", ActionParameterType.Bool, migrateWithSuspend),
                                        new ActionParameter(8, "moveWithShutdown", ActionParameterType.Bool, moveWithShutdown),
                                        new ActionParameter(9, "moveOnlySystemDisk", ActionParameterType.Bool, moveOnlySystemDisk),
                                        new ActionParameter(10, "ignorePlacementRule", ActionParameterType.Bool, ignorePlacementRule)
                                    });
            // Returns the Job produced by Invoke for the migration order.
            return Action.Invoke(eventBase, isSync);
        
        }




        /// <summary>
        /// ディスクボリュームの最適作成 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="StorageProfile">対象ディスク装置説明クラスのインスタンスです。</param>
        /// <param name="Algorithm">使用アルゴリズムです。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "ディスクボリュームの最適作成",
                    new string[] { "StorageProfile",
                                   "Algorithm"},
                    new string[] { },
                    new string[] { "",
                                   ""},
                    new string[] {},
                    "None")]
        public static ActionOrder OptimizedBindDiskVolumeOrder(Guid guid, int index, StorageProfile StorageProfile, StoragePoolSelectAlgorithm Algorithm)
        {
            // Two Object-tagged parameters: the StorageProfile at position 0 and the
            // StoragePoolSelectAlgorithm at position 1. The Description attribute again uses empty
            // strings for both names.
            return  new ActionOrder(guid, index,
                                    "OptimizedBindDiskVolume",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "StorageProfile", ActionParameterType.Object, StorageProfile),
                                        new ActionParameter(1, "Algorithm", ActionParameterType.Object, Algorithm)
                                    });
        }

        /// <summary>
        /// ディスクボリュームの最適作成 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="StorageProfile">対象ディスク装置説明クラスのインスタンスです。</param>
        /// <param name="Algorithm">使用アルゴリズムです。</param>
        public static void OptimizedBindDiskVolumeResult(ActionFrame order, ref StorageProfile StorageProfile, ref StoragePoolSelectAlgorithm Algorithm)
        {
            // Reads the two disk-volume entries by the keys OptimizedBindDiskVolumeOrder stored.
            var parameters = order.Parameters;
            // Cast back to StorageProfile. This throws if the stored object is of another type.
            StorageProfile = (StorageProfile)parameters["StorageProfile"];
            // Cast back to StoragePoolSelectAlgorithm under the "Algorithm" key. The key name
            // differs from the type name, so both spellings matter.
            Algorithm = (StoragePoolSelectAlgorithm)parameters["Algorithm"];
        }


        /// <summary>
        /// ディスクボリュームの最適作成 を実行し、終了を待ちます。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="eventBase">事象です。</param>
        /// <param name="isSync">同期実行の時は true。非同期実行の時は false。</param>
        /// <param name="StorageProfile">対象ディスク装置説明クラスのインスタンスです。</param>
        /// <param name="Algorithm">使用アルゴリズムです。</param>
        [Description("ja-JP",
                    "ディスクボリュームの最適作成",
                    new string[] { "StorageProfile",
                                   "Algorithm"},
                    new string[] { },
                    new string[] { "",
                                   ""},
                    new string[] {},
                    "None")]
        public static Job OptimizedBindDiskVolume(Guid guid, EventBase[] eventBase, bool isSync, StorageProfile StorageProfile, StoragePoolSelectAlgorithm Algorithm)
        {
            // Same two-parameter order with the index fixed at 0.
            ActionOrder Action = new ActionOrder(guid, 0,
                                    "OptimizedBindDiskVolume",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "StorageProfile", ActionParameterType.Object, StorageProfile),
                                        new ActionParameter(1, "Algorithm", ActionParameterType.Object, Algorithm)
                                    });
            // Passes the event list and sync flag to Invoke and returns its Job.
            return Action.Invoke(eventBase, isSync);
        
        }




        /// <summary>
        /// 仮想マシンの作成 の引数を設定します。
        /// </summary>
        /// <param name="guid">MCJ (Management Controller Job: 管理コントローラのジョブ) のGUIDです。</param>
        /// <param name="index">ポリシーの処理順序番号です。</param>
        /// <param name="VM">対象物理マシンクラスのインスタンスです。</param>
        /// <param name="ModelGroup">対象グループクラスのインスタンスです。</param>
        /// <param name="ServerDefinition">対象ホストクラスのインスタンスです。</param>
        /// <param name="VMServer">対象仮想サーバクラスのインスタンスです。</param>
        /// <param name="Datastore">対象ディスクパーティションクラスのインスタンスです。</param>
        /// <param name="ResourcePool">対象のリソースプールのインスタンスです。</param>
        /// <param name="OSNameInfo">対象ゲスト OS 情報です。</param>
        /// <param name="ImageFiles">データストアファイルクラスのインスタンスの配列です。</param>
        /// <param name="InstanceVM">対象物理マシンクラスのインスタンスです。</param>
        /// <returns>アクションパラメータクラスのインスタンスです。</returns>
        [Description("ja-JP",
                    "仮想マシンの作成",
                    new string[] { "VM",
                                   "ModelGroup",
                                   "ServerDefinition",
                                   "VMServer",
                                   "Datastore",
                                   "ResourcePool",
                                   "OSNameInfo",
                                   "ImageFiles",
                                   "InstanceVM"},
                    new string[] { },
                    new string[] { "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   "",
                                   ""},
                    new string[] {},
                    "None")]
        public static ActionOrder OptimizedCreateEmptyVMOrder(Guid guid, 
            int index, 
            Machine VM, 
            ServerGroup ModelGroup, 
            ServerDefinition ServerDefinition, 
            Manager VMServer, 
            DiskPartition Datastore, 
            ResourcePoolCompound ResourcePool, 
            OsNameInformation OSNameInfo, 
            DatastoreFile[] ImageFiles, 
            Machine InstanceVM)
        {
            // Nine parameters, all tagged Object, at positions 0 to 8 in Description order. VM and
            // InstanceVM are both Machine, so only their positions 0 and 8 tell them apart, and
            // swapped arguments would still compile. The key "ServerDefinition" has the same
            // spelling as its type.
            return  new ActionOrder(guid, index,
                                    "OptimizedCreateEmptyVM",
                                    PolicyActionType.ActionSequence,
                                    null,
                                    new ActionParameter[]
                                    {
                                        new ActionParameter(0, "VM", ActionParameterType.Object, VM),
                                        new ActionParameter(1, "ModelGroup", ActionParameterType.Object, ModelGroup),
                                        new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                                        new ActionParameter(3, "VMServer", ActionParameterType.Object, VMServer),
                                        new ActionParameter(4, "Datastore", ActionParameterType.Object, Datastore),
                                        new ActionParameter(5, "ResourcePool", ActionParameterType.Object, ResourcePool),
                                        new ActionParameter(6, "OSNameInfo", ActionParameterType.Object, OSNameInfo),
                                        new ActionParameter(7, "ImageFiles", ActionParameterType.Object, ImageFiles),
                                        new ActionParameter(8, "InstanceVM", ActionParameterType.Object, InstanceVM)
                                    });
        }

        /// <summary>
        /// 仮想マシンの作成 の戻り値を取得します。
        /// </summary>
        /// <param name="order">アクションパラメータのクラスのインスタンスです。</param>
        /// <param name="VM">対象物理マシンクラスのインスタンスです。</param>
        /// <param name="ModelGroup">対象グループクラスのインスタンスです。</param>
        /// <param name="ServerDefinition">対象ホストクラスのインスタンスです。</param>
        /// <param name="VMServer">対象仮想サーバクラスのインスタンスです。</param>
        /// <param name="Datastore">対象ディスクパーティションクラスのインスタンスです。</param>
        /// <param name="ResourcePool">対象のリソースプールのインスタンスです。</param>
        /// <param name="OSNameInfo">対象ゲスト OS 情報です。</param>
        /// <param name="ImageFiles">データストアファイルクラスのインスタンスの配列です。</param>
        /// <param name="InstanceVM">対象物理マシンクラスのインスタンスです。</param>
        public static void OptimizedCreateEmptyVMResult(ActionFrame order, 
            ref Machine VM, 
            ref ServerGroup ModelGroup, 
            ref ServerDefinition ServerDefinition, 
            ref Manager VMServer, 
            ref DiskPartition Datastore, 
            ref ResourcePoolCompound ResourcePool, 
            ref OsNameInformation OSNameInfo, 
            ref DatastoreFile[] ImageFiles, 
            ref Machine InstanceVM)
        {
            // Reads the nine VM-creation entries by the keys OptimizedCreateEmptyVMOrder wrote.
            var parameters = order.Parameters;
            // Cast back to Machine under the "VM" key, written at position 0.
            VM = (Machine)parameters["VM"];
            // Cast back to ServerGroup under "ModelGroup".
            ModelGroup = (ServerGroup)parameters["ModelGroup"];
            // Cast back to ServerDefinition. Here the ref parameter and the type share the name
            // ServerDefinition, and the cast still names the type.
            ServerDefinition = (ServerDefinition)parameters["ServerDefinition"];
            // Cast back to Manager under "VMServer".
            VMServer = (Manager)parameters["VMServer"];
            // Cast back to DiskPartition under "Datastore".
            Datastore = (DiskPartition)parameters["Datastore"];
            // Cast back to ResourcePoolCompound under the "ResourcePool" key.
            ResourcePool = (ResourcePoolCompound)parameters["ResourcePool"];
            // Cast back to OsNameInformation under "OSNameInfo".
            OSNameInfo = (OsNameInformation)parameters["OSNameInfo"];
            // Cast back to DatastoreFile[]. A null entry passes the reference cast and is assigned
            // as null.
            ImageFiles = (DatastoreFile[])parameters["ImageFiles"];
            // Assigned last, from the entry written at position 8. It is set only if every earlier
            // cast in this method succeeded.
            InstanceVM = (Machine)parameters["InstanceVM"];
        }

    }
}
