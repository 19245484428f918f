/*
 * Wraps thirteen named actions, from "DeleteImage" to "LedTurnOnMachine", as ActionOrder requests
 * whose arguments are stored as positional, named ActionParameter entries. In every region, an
 * Order method builds the request at a caller-chosen index without running it. A matching Result
 * method takes the same values back out of an ActionFrame's Parameters dictionary by the identical
 * names and casts them to the declared types. Most regions also have a method that builds the same
 * request at index 0, passes it straight to Invoke with the event receivers and sync flag, and
 * returns the Job. No state is shared; the action-name strings and parameter-name keys are what
 * bind the methods of a region together.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Core
{
    /// <summary>
    /// アクション実行依頼
    /// </summary>
    public partial class ActionOrder
    {
#region DeleteImageOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="scenarioimage">イメージ</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "イメージ削除", new string[] { "scenarioimage" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteImageOrder( Guid guid, int index , ZenvoNor.Model.ScenarioImage scenarioimage )
        {
            // Builds the request but does not run it. The action name "DeleteImage" and the single
            // parameter "scenarioimage" at position 0 are exactly what DeleteImageResult looks up
            // later, so a rename here must be mirrored there. Every constructor call in this file
            // passes PolicyActionType.ActionSequence and a null fifth argument, and the caller's
            // index is passed through unchanged.
            return new ActionOrder( guid ,
                                   index ,
                                   "DeleteImage" ,
                                   PolicyActionType.ActionSequence ,
                                   null ,
                                   new ActionParameter( 0 , "scenarioimage" , ActionParameterType.Object , scenarioimage ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="scenarioimage">イメージ</param>
        public static void DeleteImageResult( ActionFrame order , ref ZenvoNor.Model.ScenarioImage scenarioimage )
        {
            // Takes the values from the ActionFrame's Parameters dictionary, not from an
            // ActionOrder. The keys it expects are the names that DeleteImageOrder gave its
            // ActionParameter entries.
            Dictionary<string , object> parameters = order.Parameters;
            // The Dictionary indexer throws KeyNotFoundException when "scenarioimage" is absent,
            // and the cast throws InvalidCastException for an object of another type. A stored
            // null comes back as null. On success, the caller's ref variable is replaced without
            // its old value being read.
            scenarioimage = (ZenvoNor.Model.ScenarioImage)parameters[ "scenarioimage" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="scenarioimage">イメージ</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "イメージ削除", new string[] { "scenarioimage" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job DeleteImage( Guid guid ,
                                       EventBase[] eventBase ,
                                       bool isSync ,
                                       ZenvoNor.Model.ScenarioImage scenarioimage )
        {
            // Uses the same single parameter as DeleteImageOrder, but the index is fixed at 0;
            // only the Order variant lets a caller choose the position.
            var order = new ActionOrder( guid ,
                                         0 ,
                                         "DeleteImage" ,
                                         PolicyActionType.ActionSequence ,
                                         null ,
                                         new ActionParameter( 0 , "scenarioimage" , ActionParameterType.Object , scenarioimage ) );
            // Adds no waiting, error handling or result reading of its own. The returned Job is
            // whatever Invoke produces for these event receivers and this isSync value.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteLoadBalancerGroupOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="networkDeviceId">ネットワークデバイスのId</param>
        /// <param name="loadBalancerGroup">ロードバランサグループ</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "ロードバランサグループの削除", new string[] { "networkDeviceId" , "loadBalancerGroup" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteLoadBalancerGroupOrder( Guid guid, int index , Guid networkDeviceId , ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup )
        {
            // Example: DeleteLoadBalancerGroupOrder(g, 2, devId, group) yields an order at index
            // 2. Parameter 0 is "networkDeviceId", holding devId boxed as object because it is
            // tagged ActionParameterType.Object even though it is a Guid. Parameter 1 is
            // "loadBalancerGroup". Positions follow the order of the signature.
            return new ActionOrder(guid,
                                   index,
                                   "DeleteLoadBalancerGroup",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "networkDeviceId", ActionParameterType.Object, networkDeviceId),
                                   new ActionParameter( 1 , "loadBalancerGroup" , ActionParameterType.Object , loadBalancerGroup ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="networkDeviceId">ネットワークデバイスのId</param>
        /// <param name="loadBalancerGroup">ロードバランサグループ</param>
        public static void DeleteLoadBalancerGroupResult( ActionFrame order , ref Guid networkDeviceId , ref ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup )
        {
            // Both values come from one dictionary; the two keys below must match the names used
            // by DeleteLoadBalancerGroupOrder and DeleteLoadBalancerGroup.
            Dictionary<string, object> parameters = order.Parameters;
            // The Guid was stored boxed, so this line unboxes it. A missing key throws
            // KeyNotFoundException. A null entry, or one of another type, throws during unboxing
            // instead of producing an empty Guid.
            networkDeviceId = (Guid)parameters[ "networkDeviceId" ];
            // A reference cast: a null entry comes back as null, and a value of another type
            // throws InvalidCastException. Because networkDeviceId is already written back through
            // ref by this point, a failure here leaves the caller's first argument updated and the
            // second untouched.
            loadBalancerGroup = (ZenvoNor.Model.LoadBalancerGroup)parameters[ "loadBalancerGroup" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="networkDeviceId">ネットワークデバイスのId</param>
        /// <param name="loadBalancerGroup">ロードバランサグループ</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "ロードバランサグループの削除", new string[] { "networkDeviceId" , "loadBalancerGroup" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static Job DeleteLoadBalancerGroup( Guid guid, 
                                                   EventBase[] eventBase ,
                                                   bool isSync ,
                                                   Guid networkDeviceId , 
                                                   ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup )
        {
            // Repeats the two parameters of DeleteLoadBalancerGroupOrder with index 0. Names and
            // positions must stay in step with both that method and DeleteLoadBalancerGroupResult.
            var order = new ActionOrder(guid,
                                        0,
                                        "DeleteLoadBalancerGroup",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "networkDeviceId", ActionParameterType.Object, networkDeviceId),
                                        new ActionParameter( 1 , "loadBalancerGroup" , ActionParameterType.Object , loadBalancerGroup ) );
            // The Job comes straight from Invoke; the order object is not kept or returned.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteMachineAccountOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="Machine">マシン</param>
        /// <param name="MachineAccountIds">アカウントのId群</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "アカウントの削除", new string[] { "Machine" , "MachineAccountIds" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteMachineAccountOrder( Guid guid, int index , ZenvoNor.Model.Machine Machine , Guid[] MachineAccountIds )
        {
            // Stores the Machine at position 0 and the Guid array at position 1, both tagged
            // Object. Neither an empty array nor a null array is checked here; either is stored as
            // given.
            return new ActionOrder(guid,
                                   index,
                                   "DeleteMachineAccount",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                                   new ActionParameter( 1 , "MachineAccountIds" , ActionParameterType.Object , MachineAccountIds ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="Machine">マシン</param>
        /// <param name="MachineAccountIds">アカウントのId群</param>
        public static void DeleteMachineAccountResult( ActionFrame order , ref ZenvoNor.Model.Machine Machine , ref Guid[] MachineAccountIds )
        {
            // Reads from the frame's dictionary under the capitalized keys "Machine" and
            // "MachineAccountIds", the same strings the Order method used.
            Dictionary<string, object> parameters = order.Parameters;
            // Machine is written back first. If the next read fails, the caller already holds the
            // new Machine while MachineAccountIds keeps its old value.
            Machine = (ZenvoNor.Model.Machine)parameters[ "Machine" ];
            // The cast succeeds only for a Guid[] or null. An object[] that happens to hold Guids
            // throws InvalidCastException, because arrays of value types are not covariant.
            MachineAccountIds = (Guid[])parameters[ "MachineAccountIds" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="Machine">マシン</param>
        /// <param name="MachineAccountIds">アカウントのId群</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "アカウントの削除", new string[] { "Machine" , "MachineAccountIds" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static Job DeleteMachineAccount( Guid guid, 
                                                EventBase[] eventBase ,
                                                bool isSync ,
                                                ZenvoNor.Model.Machine Machine , 
                                                Guid[] MachineAccountIds )
        {
            // Same two parameters and action name as DeleteMachineAccountOrder, with the position
            // fixed at 0.
            var order = new ActionOrder(guid,
                                        0,
                                        "DeleteMachineAccount",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                                        new ActionParameter( 1 , "MachineAccountIds" , ActionParameterType.Object , MachineAccountIds ) );
            // Passes the event receivers and sync flag through unchanged and returns the Job from
            // Invoke.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteManagerOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="Manager">マネージャ</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "マネージャの削除", new string[] { "Manager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteManagerOrder( Guid guid, int index , ZenvoNor.Model.Manager Manager )
        {
            // Stores one parameter, "Manager", at position 0. DeleteManagerResult reads this exact
            // string, so the key's spelling is part of the contract between the two methods.
            return new ActionOrder(guid,
                                   index,
                                   "DeleteManager",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "Manager", ActionParameterType.Object, Manager));
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="Manager">マネージャ</param>
        public static void DeleteManagerResult( ActionFrame order , ref ZenvoNor.Model.Manager Manager )
        {
            // Takes the frame's Parameters dictionary; only the single "Manager" entry is
            // consulted.
            Dictionary<string, object> parameters = order.Parameters;
            // The cast to Manager throws InvalidCastException on a mismatched type and passes a
            // stored null through as null. A missing key throws before the cast is reached.
            Manager = (ZenvoNor.Model.Manager)parameters[ "Manager" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="Manager">マネージャ</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "マネージャの削除", new string[] { "Manager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job DeleteManager( Guid guid, EventBase[] eventBase ,
                                         bool isSync ,
                                         ZenvoNor.Model.Manager Manager )
        {
            // Same single parameter as DeleteManagerOrder, at index 0.
            var order = new ActionOrder(guid, 
                                        0, 
                                        "DeleteManager", 
                                        PolicyActionType.ActionSequence, 
                                        null,
                                        new ActionParameter(0, "Manager", ActionParameterType.Object, Manager));
            // Returns the Job from Invoke without inspecting it.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteTemplateOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="template">テンプレート</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "テンプレートの削除", new string[] { "template" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteTemplateOrder( Guid guid, int index , ZenvoNor.Model.Scenario template )
        {
            // The template action carries a Scenario model object under the name "template".
            // DeleteTemplateResult casts it back to Scenario, so the type stored here and the cast
            // there must agree.
            return new ActionOrder(guid,
                                   index,
                                   "DeleteTemplate",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "template", ActionParameterType.Object, template));
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="template">テンプレート</param>
        public static void DeleteTemplateResult( ActionFrame order , ref ZenvoNor.Model.Scenario template )
        {
            // The template is read from the frame by the key "template".
            Dictionary<string, object> parameters = order.Parameters;
            // The cast must be to Scenario, the type the Order method stored. A value of another
            // type throws InvalidCastException, and null stays null.
            template = (ZenvoNor.Model.Scenario)parameters[ "template" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="template">テンプレート</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "テンプレートの削除", new string[] { "template" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job DeleteTemplate( Guid guid, EventBase[] eventBase ,
                                          bool isSync ,
                                          ZenvoNor.Model.Scenario template )
        {
            // Same parameter as DeleteTemplateOrder, with the index fixed at 0.
            var order = new ActionOrder(guid, 
                                        0, 
                                        "DeleteTemplate", 
                                        PolicyActionType.ActionSequence, 
                                        null,
                                        new ActionParameter(0, "template", ActionParameterType.Object, template));
            // Invoke receives the event receivers and isSync as given; its Job is returned
            // directly.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteVirtualMachineServerOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="vmServerManager">仮想マシンサーバマネージャー</param>
        /// <param name="vmServerMachine">仮想マシンサーバマシン</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "仮想マシンサーバの削除", new string[] { "vmServerManager" , "vmServerMachine" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteVirtualMachineServerOrder( Guid guid, int index , ZenvoNor.Model.Manager vmServerManager , ZenvoNor.Model.Machine vmServerMachine )
        {
            // The keys are "vmServerManager" and "vmServerMachine", not the plain "Manager" and
            // "Machine" keys of other actions, even though the model types are the same.
            // DeleteVirtualMachineServerResult reads these prefixed names.
            return new ActionOrder( guid ,
                                   index ,
                                   "DeleteVirtualMachineServer" ,
                                   PolicyActionType.ActionSequence ,
                                   null ,
                                   new ActionParameter( 0 , "vmServerManager" , ActionParameterType.Object , vmServerManager ) ,
                                   new ActionParameter( 1 , "vmServerMachine" , ActionParameterType.Object , vmServerMachine ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="vmServerManager">仮想マシンサーバマネージャー</param>
        /// <param name="vmServerMachine">仮想マシンサーバマシン</param>
        public static void DeleteVirtualMachineServerResult( ActionFrame order , ref ZenvoNor.Model.Manager vmServerManager , ref ZenvoNor.Model.Machine vmServerMachine )
        {
            // Both values come from the frame's dictionary under the prefixed keys written by
            // DeleteVirtualMachineServerOrder.
            Dictionary<string , object> parameters = order.Parameters;
            // The Manager is assigned first. If the Machine read below throws, this ref argument
            // has already been updated.
            vmServerManager = (ZenvoNor.Model.Manager)parameters[ "vmServerManager" ];
            // The cast to Machine fails with InvalidCastException if the entry holds another type;
            // a stored null comes back as null.
            vmServerMachine = (ZenvoNor.Model.Machine)parameters[ "vmServerMachine" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="vmServerManager">仮想マシンサーバマネージャー</param>
        /// <param name="vmServerMachine">仮想マシンサーバマシン</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "仮想マシンサーバの削除", new string[] { "vmServerManager" , "vmServerMachine" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static Job DeleteVirtualMachineServer( Guid guid, 
                                                 EventBase[] eventBase ,
                                                 bool isSync ,
                                                 ZenvoNor.Model.Manager vmServerManager , 
                                                 ZenvoNor.Model.Machine vmServerMachine )
        {
            // Builds the same two-parameter request at index 0, in the same order: manager at 0,
            // machine at 1.
            var order = new ActionOrder(guid,
                                        0,
                                        "DeleteVirtualMachineServer",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager),
                                        new ActionParameter( 1 , "vmServerMachine" , ActionParameterType.Object , vmServerMachine ) );
            // Returns the Job produced by Invoke; nothing else is done with the order.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteVLANOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="networkDevice">スイッチ</param>
        /// <param name="deviceVlan">VLAN</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "指定されたVLANをスイッチから削除", new string[] { "networkDevice" , "deviceVlan" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteVLANOrder( Guid guid, int index , ZenvoNor.Model.NetworkDevice networkDevice , ZenvoNor.Model.DeviceVlan deviceVlan )
        {
            // DeleteVLAN and DeleteVLANBind take identical parameters, networkDevice at 0 and
            // deviceVlan at 1. The action name string is the only thing that tells the two
            // requests apart.
            return new ActionOrder(guid,
                                   index,
                                   "DeleteVLAN",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice),
                                   new ActionParameter( 1 , "deviceVlan" , ActionParameterType.Object , deviceVlan ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="networkDevice">スイッチ</param>
        /// <param name="deviceVlan">VLAN</param>
        public static void DeleteVLANResult( ActionFrame order , ref ZenvoNor.Model.NetworkDevice networkDevice , ref ZenvoNor.Model.DeviceVlan deviceVlan )
        {
            // Reads the switch and VLAN back by the keys DeleteVLANOrder used.
            Dictionary<string, object> parameters = order.Parameters;
            // The cast to NetworkDevice throws on a mismatched type, and a null entry is returned
            // as null.
            networkDevice = (ZenvoNor.Model.NetworkDevice)parameters[ "networkDevice" ];
            // Assigned after networkDevice, so a failure here leaves the first ref argument
            // already replaced.
            deviceVlan = (ZenvoNor.Model.DeviceVlan)parameters[ "deviceVlan" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="networkDevice">スイッチ</param>
        /// <param name="deviceVlan">VLAN</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "指定されたVLANをスイッチから削除", new string[] { "networkDevice" , "deviceVlan" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static Job DeleteVLAN( Guid guid, 
                                 EventBase[] eventBase ,
                                 bool isSync ,
                                 ZenvoNor.Model.NetworkDevice networkDevice , 
                                 ZenvoNor.Model.DeviceVlan deviceVlan )
        {
            // Same name and parameters as DeleteVLANOrder, with the position fixed at 0.
            var order = new ActionOrder(guid,
                                        0,
                                        "DeleteVLAN",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice),
                                        new ActionParameter( 1 , "deviceVlan" , ActionParameterType.Object , deviceVlan ) );
            // The Job returned by Invoke is passed back unchanged.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DeleteVLANBindOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="networkDevice">スイッチ</param>
        /// <param name="deviceVlan">VLAN</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "指定されたVLANの接続を解除します。", new string[] { "networkDevice" , "deviceVlan" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder DeleteVLANBindOrder( Guid guid, int index , ZenvoNor.Model.NetworkDevice networkDevice , ZenvoNor.Model.DeviceVlan deviceVlan )
        {
            // Same parameters as DeleteVLANOrder, but the name is "DeleteVLANBind". Copying
            // between the two regions requires changing this string, or the wrong action is
            // requested.
            return new ActionOrder(guid,
                                   index,
                                   "DeleteVLANBind",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice),
                                   new ActionParameter( 1 , "deviceVlan" , ActionParameterType.Object , deviceVlan ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="networkDevice">スイッチ</param>
        /// <param name="deviceVlan">VLAN</param>
        public static void DeleteVLANBindResult( ActionFrame order , ref ZenvoNor.Model.NetworkDevice networkDevice , ref ZenvoNor.Model.DeviceVlan deviceVlan )
        {
            // Uses the same keys as DeleteVLANResult, so either Result method can read the other
            // action's frame without error. Nothing here checks the action name.
            Dictionary<string, object> parameters = order.Parameters;
            // Mismatched types throw InvalidCastException; null passes through.
            networkDevice = (ZenvoNor.Model.NetworkDevice)parameters[ "networkDevice" ];
            // Written after networkDevice. An exception here leaves networkDevice already updated
            // in the caller.
            deviceVlan = (ZenvoNor.Model.DeviceVlan)parameters[ "deviceVlan" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="networkDevice">スイッチ</param>
        /// <param name="deviceVlan">VLAN</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "指定されたVLANの接続を解除します。", new string[] { "networkDevice" , "deviceVlan" }, new string[] { }, new string[] { "None" , "None" }, new string[] { }, "None")]
        public static Job DeleteVLANBind( Guid guid, 
                                      EventBase[] eventBase ,
                                      bool isSync ,
                                      ZenvoNor.Model.NetworkDevice networkDevice , 
                                      ZenvoNor.Model.DeviceVlan deviceVlan )
        {
            // Index 0 with the "DeleteVLANBind" name, otherwise identical to the DeleteVLAN job
            // method.
            var order = new ActionOrder(guid,
                                        0,
                                        "DeleteVLANBind",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "networkDevice", ActionParameterType.Object, networkDevice),
                                        new ActionParameter( 1 , "deviceVlan" , ActionParameterType.Object , deviceVlan ) );
            // Passes the event receivers and isSync to Invoke and returns its Job.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region DisconnectVirtualMachineServerOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="vmServerManager">仮想マシンサーバマネージャー</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "仮想マシンサーバのConnection切断", new string[] { "vmServerManager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static ActionOrder DisconnectVirtualMachineServerOrder( Guid guid, int index , ZenvoNor.Model.Manager vmServerManager )
        {
            // Stores one parameter under "vmServerManager", the same key
            // DeleteVirtualMachineServer uses for its manager.
            return new ActionOrder(guid,
                                   index,
                                   "DisconnectVirtualMachineServer",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager));
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="vmServerManager">仮想マシンサーバマネージャー</param>
        public static void DisconnectVirtualMachineServerResult( ActionFrame order , ref ZenvoNor.Model.Manager vmServerManager )
        {
            // Reads only the "vmServerManager" entry from the frame.
            Dictionary<string, object> parameters = order.Parameters;
            // A missing key throws KeyNotFoundException. A value that is not a Manager throws
            // InvalidCastException. Null stays null.
            vmServerManager = (ZenvoNor.Model.Manager)parameters[ "vmServerManager" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="vmServerManager">仮想マシンサーバマネージャー</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "仮想マシンサーバのConnection切断", new string[] { "vmServerManager" }, new string[] { }, new string[] { "None" }, new string[] { }, "None")]
        public static Job DisconnectVirtualMachineServer( Guid guid, EventBase[] eventBase ,
                                                     bool isSync ,
                                                     ZenvoNor.Model.Manager vmServerManager )
        {
            // Same single parameter as DisconnectVirtualMachineServerOrder, at index 0.
            var order = new ActionOrder(guid, 
                                        0, 
                                        "DisconnectVirtualMachineServer", 
                                        PolicyActionType.ActionSequence, 
                                        null,
                                        new ActionParameter(0, "vmServerManager", ActionParameterType.Object, vmServerManager));
            // Returns Invoke's Job; the order is not kept.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region ExecuteLocalScriptOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="ServerGroup">サーバグループ</param>
        /// <param name="Machine">マシン</param>
        /// <param name="ServerDefinition">サーバ定義情報</param>
        /// <param name="Scenario">シナリオ名</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "ローカルスクリプトの実行", new string[] { "ServerGroup" , "Machine" , "ServerDefinition" , "Scenario" }, new string[] { }, new string[] { "None" , "None" , "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder ExecuteLocalScriptOrder( Guid guid, int index , ZenvoNor.Model.ServerGroup ServerGroup , ZenvoNor.Model.Machine Machine , ZenvoNor.Model.ServerDefinition ServerDefinition , string Scenario )
        {
            // This is the only action here with a String-tagged parameter: Scenario at position 3
            // is ActionParameterType.String, while the three model objects are tagged Object.
            // Example: ExecuteLocalScriptOrder(g, 4, grp, m, def, "s") yields index 4 with
            // positions 0 through 3 in signature order.
            return new ActionOrder(guid,
                                   index,
                                   "ExecuteLocalScript",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "ServerGroup", ActionParameterType.Object, ServerGroup),
                                   new ActionParameter(1, "Machine", ActionParameterType.Object, Machine),
                                   new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                                   new ActionParameter( 3 , "Scenario" , ActionParameterType.String , Scenario ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="ServerGroup">サーバグループ</param>
        /// <param name="Machine">マシン</param>
        /// <param name="ServerDefinition">サーバ定義情報</param>
        /// <param name="Scenario">シナリオ名</param>
        public static void ExecuteLocalScriptResult( ActionFrame order , ref ZenvoNor.Model.ServerGroup ServerGroup , ref ZenvoNor.Model.Machine Machine , ref ZenvoNor.Model.ServerDefinition ServerDefinition , ref string Scenario )
        {
            // Four values are read from one dictionary, in the same order as the Order method's
            // positions.
            Dictionary<string, object> parameters = order.Parameters;
            // ServerGroup is written back first. Any failure in the reads that follow leaves the
            // earlier ref arguments already replaced.
            ServerGroup = (ZenvoNor.Model.ServerGroup)parameters[ "ServerGroup" ];
            // The cast to Machine throws for another type; a stored null yields null.
            Machine = (ZenvoNor.Model.Machine)parameters[ "Machine" ];
            // ServerDefinition follows the same cast rules: a mismatched type throws and null
            // passes through.
            ServerDefinition = (ZenvoNor.Model.ServerDefinition)parameters[ "ServerDefinition" ];
            // A string cast of a null entry gives null rather than an empty string. A non-string
            // value throws InvalidCastException.
            Scenario = (string)parameters[ "Scenario" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="ServerGroup">サーバグループ</param>
        /// <param name="Machine">マシン</param>
        /// <param name="ServerDefinition">サーバ定義情報</param>
        /// <param name="Scenario">シナリオ名</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "ローカルスクリプトの実行", new string[] { "ServerGroup" , "Machine" , "ServerDefinition" , "Scenario" }, new string[] { }, new string[] { "None" , "None" , "None" , "None" }, new string[] { }, "None")]
        public static Job ExecuteLocalScript( Guid guid, 
                                        EventBase[] eventBase ,
                                        bool isSync ,
                                        ZenvoNor.Model.ServerGroup ServerGroup , 
                                        ZenvoNor.Model.Machine Machine , 
                                        ZenvoNor.Model.ServerDefinition ServerDefinition , 
                                        string Scenario )
        {
            // Builds the same four parameters at index 0, with Scenario again tagged String.
            var order = new ActionOrder(guid,
                                        0,
                                        "ExecuteLocalScript",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "ServerGroup", ActionParameterType.Object, ServerGroup),
                                        new ActionParameter(1, "Machine", ActionParameterType.Object, Machine),
                                        new ActionParameter(2, "ServerDefinition", ActionParameterType.Object, ServerDefinition),
                                        new ActionParameter( 3 , "Scenario" , ActionParameterType.String , Scenario ) );
            // Invoke receives the event receivers and sync flag untouched, and its Job is
            // returned.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region InvestigateMachineOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="Machine">マシン</param>
        /// <param name="TargetType">診断対象</param>
        /// <param name="InvestigateParameter">診断パラメタ</param>
        /// <param name="IsFaulted">true=故障情報として登録する、false=診断として登録する</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "センサー診断", new string[] { "Machine" , "TargetType" , "InvestigateParameter" , "IsFaulted" }, new string[] { }, new string[] { "" , "" , "" , "" }, new string[] { }, "None")]
        public static ActionOrder InvestigateMachineOrder( Guid guid, int index , ZenvoNor.Model.Machine Machine , ZenvoNor.InvestigateTargetType TargetType , object[] InvestigateParameter , bool IsFaulted )
        {
            // Mixes three parameter kinds. TargetType, an enum, is boxed and tagged Object.
            // InvestigateParameter is an object[] tagged Object. IsFaulted is tagged Bool.
            // Example: InvestigateMachineOrder(g, 1, m, t, new object[0], true) stores an empty
            // array at position 2 and true at 3.
            return new ActionOrder(guid,
                                   index,
                                   "InvestigateMachine",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                                   new ActionParameter(1, "TargetType", ActionParameterType.Object, TargetType),
                                   new ActionParameter(2, "InvestigateParameter", ActionParameterType.Object, InvestigateParameter),
                                   new ActionParameter( 3 , "IsFaulted" , ActionParameterType.Bool , IsFaulted ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="Machine">マシン</param>
        /// <param name="TargetType">診断対象</param>
        /// <param name="InvestigateParameter">診断パラメタ</param>
        /// <param name="IsFaulted">true=故障情報として登録する、false=診断として登録する</param>
        public static void InvestigateMachineResult( ActionFrame order , ref ZenvoNor.Model.Machine Machine , ref ZenvoNor.InvestigateTargetType TargetType , ref object[] InvestigateParameter , ref bool IsFaulted )
        {
            // All four values come from the frame's dictionary under the keys the Order method
            // wrote.
            Dictionary<string, object> parameters = order.Parameters;
            // The Machine is written back first, before the value-type reads that can fail on a
            // null entry.
            Machine = (ZenvoNor.Model.Machine)parameters[ "Machine" ];
            // Unboxes the enum. A null entry throws, and so does a boxed value of an unrelated
            // type, rather than producing a default target type.
            TargetType = (ZenvoNor.InvestigateTargetType)parameters[ "TargetType" ];
            // The cast to object[] accepts any array of a reference type, such as string[],
            // through array covariance. An array of a value type, such as int[], throws
            // InvalidCastException.
            InvestigateParameter = (object[])parameters[ "InvestigateParameter" ];
            // Unboxes the flag. A null or non-bool entry throws, so the flag is never silently
            // false.
            IsFaulted = (bool)parameters[ "IsFaulted" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="Machine">マシン</param>
        /// <param name="TargetType">診断対象</param>
        /// <param name="InvestigateParameter">診断パラメタ</param>
        /// <param name="IsFaulted">true=故障情報として登録する、false=診断として登録する</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "センサー診断", new string[] { "Machine" , "TargetType" , "InvestigateParameter" , "IsFaulted" }, new string[] { }, new string[] { "" , "" , "" , "" }, new string[] { }, "None")]
        public static Job InvestigateMachine( Guid guid, 
                                        EventBase[] eventBase ,
                                        bool isSync ,
                                        ZenvoNor.Model.Machine Machine , 
                                        ZenvoNor.InvestigateTargetType TargetType , 
                                        object[] InvestigateParameter , 
                                        bool IsFaulted )
        {
            // Same four parameters as InvestigateMachineOrder, with the position fixed at 0.
            var order = new ActionOrder(guid,
                                        0,
                                        "InvestigateMachine",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "Machine", ActionParameterType.Object, Machine),
                                        new ActionParameter(1, "TargetType", ActionParameterType.Object, TargetType),
                                        new ActionParameter(2, "InvestigateParameter", ActionParameterType.Object, InvestigateParameter),
                                        new ActionParameter( 3 , "IsFaulted" , ActionParameterType.Bool , IsFaulted ) );
            // Returns the Job from Invoke with the caller's event receivers and isSync.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region LedTurnOffMachineOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="Machines">対象のマシン配列</param>
        /// <param name="Machine">指定したマシン</param>
        /// <param name="SubAction">true：Submachine0のLamcpを操作、false：Machine0のLampを操作</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "マシンへのLED消灯要求", new string[] { "Machines" , "Machine" , "SubAction" }, new string[] { }, new string[] { "None" , "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder LedTurnOffMachineOrder( Guid guid, int index , ZenvoNor.Model.Machine[] Machines , ZenvoNor.Model.Machine Machine , bool SubAction )
        {
            // Stores the Machines array at 0, the single Machine at 1 and SubAction, tagged Bool,
            // at 2. Nothing here checks that Machine is one of Machines, or that the array is
            // non-empty.
            return new ActionOrder(guid,
                                   index,
                                   "LedTurnOffMachine",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "Machines", ActionParameterType.Object, Machines),
                                   new ActionParameter(1, "Machine", ActionParameterType.Object, Machine),
                                   new ActionParameter( 2 , "SubAction" , ActionParameterType.Bool , SubAction ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="Machines">対象のマシン配列</param>
        /// <param name="Machine">指定したマシン</param>
        /// <param name="SubAction">true：Submachine0のLamcpを操作、false：Machine0のLampを操作</param>
        public static void LedTurnOffMachineResult( ActionFrame order , ref ZenvoNor.Model.Machine[] Machines , ref ZenvoNor.Model.Machine Machine , ref bool SubAction )
        {
            // Reads the three LED parameters back by the keys LedTurnOffMachineOrder used.
            Dictionary<string, object> parameters = order.Parameters;
            // The cast requires a Machine[] or null; an object[] holding Machines throws
            // InvalidCastException.
            Machines = (ZenvoNor.Model.Machine[])parameters[ "Machines" ];
            // Written after Machines, so if this read throws, the array ref argument is already
            // updated.
            Machine = (ZenvoNor.Model.Machine)parameters[ "Machine" ];
            // Unboxes SubAction. A missing key, null or a non-bool value throws, rather than
            // defaulting to false.
            SubAction = (bool)parameters[ "SubAction" ];
        }

        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="eventBase">レスポンスを通知するイベントメソッドを持つ抽象クラスの配列</param>
        /// <param name="isSync">処理を同期するかどうかを示す値</param>
        /// <param name="Machines">対象のマシン配列</param>
        /// <param name="Machine">指定したマシン</param>
        /// <param name="SubAction">true：Submachine0のLamcpを操作、false：Machine0のLampを操作</param>
        /// <returns>ジョブ</returns>
        [Description("ja-JP", "マシンへのLED消灯要求", new string[] { "Machines" , "Machine" , "SubAction" }, new string[] { }, new string[] { "None" , "None" , "None" }, new string[] { }, "None")]
        public static Job LedTurnOffMachine( Guid guid, 
                                        EventBase[] eventBase ,
                                        bool isSync ,
                                        ZenvoNor.Model.Machine[] Machines , 
                                        ZenvoNor.Model.Machine Machine , 
                                        bool SubAction )
        {
            // Same three parameters as LedTurnOffMachineOrder, at index 0.
            var order = new ActionOrder(guid,
                                        0,
                                        "LedTurnOffMachine",
                                        PolicyActionType.ActionSequence,
                                        null,
                                        new ActionParameter(0, "Machines", ActionParameterType.Object, Machines),
                                        new ActionParameter(1, "Machine", ActionParameterType.Object, Machine),
                                        new ActionParameter( 2 , "SubAction" , ActionParameterType.Bool , SubAction ) );
            // Hands the request to Invoke and returns the resulting Job.
            return order.Invoke( eventBase , isSync );
        }
#endregion        
#region LedTurnOnMachineOrder

        /// <summary>
        /// アクション実行依頼
        /// </summary>
        /// <param name="guid">Job実行時のGuid</param>
        /// <param name="index">ActionJobのindex</param>
        /// <param name="Machines">対象のマシン配列</param>
        /// <param name="Machine">指定したマシン</param>
        /// <param name="SubAction">true：Submachine0のLamcpを操作、false：Machine0のLampを操作</param>
        /// <returns>アクション実行依頼</returns>
        [Description("ja-JP", "マシンへのLED点灯要求", new string[] { "Machines" , "Machine" , "SubAction" }, new string[] { }, new string[] { "None" , "None" , "None" }, new string[] { }, "None")]
        public static ActionOrder LedTurnOnMachineOrder( Guid guid, int index , ZenvoNor.Model.Machine[] Machines , ZenvoNor.Model.Machine Machine , bool SubAction )
        {
            // Identical parameters to LedTurnOffMachineOrder; only the action name
            // "LedTurnOnMachine" differs, so that string is all that selects turning the LED on
            // rather than off.
            return new ActionOrder(guid,
                                   index,
                                   "LedTurnOnMachine",
                                   PolicyActionType.ActionSequence,
                                   null,
                                   new ActionParameter(0, "Machines", ActionParameterType.Object, Machines),
                                   new ActionParameter(1, "Machine", ActionParameterType.Object, Machine),
                                   new ActionParameter( 2 , "SubAction" , ActionParameterType.Bool , SubAction ) );
        }

        /// <summary>
        /// 出力パラメタ取得
        /// </summary>
        /// <param name="order">アクション実行依頼</param>
        /// <param name="Machines">対象のマシン配列</param>
        /// <param name="Machine">指定したマシン</param>
        /// <param name="SubAction">true：Submachine0のLamcpを操作、false：Machine0のLampを操作</param>
        public static void LedTurnOnMachineResult( ActionFrame order , ref ZenvoNor.Model.Machine[] Machines , ref ZenvoNor.Model.Machine Machine , ref bool SubAction )
        {
            // Uses the same keys as LedTurnOffMachineResult, so either method reads either
            // action's frame.
            Dictionary<string, object> parameters = order.Parameters;
            // The Machine[] cast fails for arrays of other element types; a stored null yields
            // null.
            Machines = (ZenvoNor.Model.Machine[])parameters[ "Machines" ];
            // A mismatched type throws InvalidCastException; if it does, Machines has already been
            // replaced through ref.
            Machine = (ZenvoNor.Model.Machine)parameters[ "Machine" ];
            // Unboxes SubAction. A null or non-bool entry throws instead of yielding false.
            SubAction = (bool)parameters[ "SubAction" ];
        }
#endregion     
    }
}
