/*
 * Packages the action that takes a running machine out of a server group, or shuts it down, as an
 * ActionOrder with seven parameters: the group, the machine, four bool flags and a
 * ModifyMachineType. The Order factory builds it with a caller-chosen index so it can sit inside a
 * larger sequence. The Job method builds an identical order at index 0 and runs it straight away
 * through Invoke. The Result method is the reverse of the factory and unpacks every parameter from
 * an ActionFrame by its key; nothing in this file acts on the flags themselves.
 */
using System;
using System.Data.Common;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// マシンをグループのプールに移動する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="serverGroup">移動するマシンが存在しているグループ、稼動しているグループ</param>
        /// <param name="targetMachine">移動するマシン</param>
        /// <param name="chkMinMachine">最小稼動台数のチェック</param>
        /// <param name="powerFlag">シャットダウンの有無</param>
        /// <param name="poolFlag">共通プール または グループプール</param>
        /// <param name="isForceRelease">解体する/しない</param>
        /// <param name="requiredModifyMachineType">制御種別</param>
        [DescriptionAttribute("en", "removing a running machine from the group, or shutdown a running machine",
            new string[] { "serverGroup", "targetMachine", "chkMinMachine", "powerFlag", "poolFlag", "isForceRelease", "requiredModifyMachineType" }, 
            new string[] { "The group in which the machine is running.", "Machine to be running in the group.", "Check minimum count of running machine.", "Whether the power operation.", "GroupPool or SharedPool.", "Remove linkage On / Off", "Control Type" }, 
            new string[] { "TARGET", "", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Release")]
        [DescriptionAttribute("ja", "グループで稼動しているマシンをシャットダウン、または割り当て解除する",
            new string[] { "serverGroup", "targetMachine", "chkMinMachine", "powerFlag", "poolFlag", "isForceRelease", "requiredModifyMachineType" }, 
            new string[] { "マシンが稼動しているグループ", "グループで稼動しているマシン", "最低稼動台数チェック", "電源操作の有無", "グループプールか共通プールか", "解体する/しない", "制御種別" }, 
            new string[] { "TARGET", "", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Release")]
        public static ActionOrder MoveFromGroupToPoolOrder(Guid guid, int index, ServerGroup serverGroup, Machine targetMachine, bool chkMinMachine, bool powerFlag,
            bool poolFlag, bool isForceRelease, ModifyMachineType requiredModifyMachineType)
        {
            // Positions 0 to 6 follow the method's parameter order and the name lists in the
            // description attributes. The four flags are stored with ActionParameterType.Bool,
            // while the group, the machine and the enum use Object. Adding or reordering a
            // parameter means changing this list, the Job variant below, the Result method and
            // both attributes together.
            return new ActionOrder(guid, index, "MoveFromGroupToPool", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine),
                new ActionParameter(2, "chkMinMachine", ActionParameterType.Bool, chkMinMachine),
                new ActionParameter(3, "powerFlag", ActionParameterType.Bool, powerFlag),
                new ActionParameter(4, "poolFlag", ActionParameterType.Bool, poolFlag),
                new ActionParameter(5, "isForceRelease", ActionParameterType.Bool, isForceRelease),
                new ActionParameter(6, "requiredModifyMachineType", ActionParameterType.Object, requiredModifyMachineType)
                );
        }

        /// <summary>
        /// Every ref argument is replaced by the frame's value for its key, so the caller's
        /// incoming values are ignored. Each bool cast is an unboxing, so every flag entry must
        /// hold a bool; a null cannot be unboxed to one.
        /// </summary>
        public static void MoveFromGroupToPoolResult(ActionFrame order, ref ServerGroup serverGroup, ref Machine targetMachine, ref bool chkMinMachine, ref bool powerFlag,
            ref bool poolFlag, ref bool isForceRelease, ref ModifyMachineType requiredModifyMachineType)
        {
            var param = order.Parameters;
            serverGroup = (ServerGroup)param["serverGroup"];
            targetMachine = (Machine)param["targetMachine"];
            // The flags are looked up by their own keys, so the order of these lines does not
            // matter, only the exact spelling of each key.
            chkMinMachine = (bool)param["chkMinMachine"];
            powerFlag = (bool)param["powerFlag"];
            poolFlag = (bool)param["poolFlag"];
            isForceRelease = (bool)param["isForceRelease"];
            // requiredModifyMachineType was stored boxed under the Object type, so it is unboxed
            // back to the enum here.
            requiredModifyMachineType = (ModifyMachineType)param["requiredModifyMachineType"];
        }

        /// <summary>
        /// マシンをグループのプールに移動する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="serverGroup">移動するマシンが存在しているグループ、稼動しているグループ</param>
        /// <param name="targetMachine">移動するマシン</param>
        /// <param name="chkMinMachine">最小稼動台数のチェック</param>
        /// <param name="powerFlag">シャットダウンの有無</param>
        /// <param name="poolFlag">共通プール または グループプール</param>
        /// <param name="isForceRelease">解体する/しない</param>
        /// <param name="requiredModifyMachineType">制御種別</param>
        [DescriptionAttribute("en", "removing a running machine from the group, or shutdown a running machine",
            new string[] { "serverGroup", "targetMachine", "chkMinMachine", "powerFlag", "poolFlag", "isForceRelease", "requiredModifyMachineType" },
            new string[] { "The group in which the machine is running.", "Machine to be running in the group.", "Check minimum count of running machine.", "Whether the power operation.", "GroupPool or SharedPool.", "Remove linkage On / Off", "Control Type" },
            new string[] { "TARGET", "", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Release")]
        [DescriptionAttribute("ja", "グループで稼動しているマシンをシャットダウン、または割り当て解除する",
            new string[] { "serverGroup", "targetMachine", "chkMinMachine", "powerFlag", "poolFlag", "isForceRelease", "requiredModifyMachineType" }, 
            new string[] { "マシンが稼動しているグループ", "グループで稼動しているマシン", "最低稼動台数チェック", "電源操作の有無", "グループプールか共通プールか", "解体する/しない", "制御種別" },
            new string[] { "TARGET", "", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Release")]
        public static Job MoveFromGroupToPool(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, Machine targetMachine, bool chkMinMachine, bool powerFlag, 
            bool poolFlag, bool isForceRelease, ModifyMachineType requiredModifyMachineType)
        {
            // Same seven parameters, in the same positions as the factory, with the index fixed at
            // 0.
            ActionOrder ao = new ActionOrder(guid, 0, "MoveFromGroupToPool", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine),
                new ActionParameter(2, "chkMinMachine", ActionParameterType.Bool, chkMinMachine),
                new ActionParameter(3, "powerFlag", ActionParameterType.Bool, powerFlag),
                new ActionParameter(4, "poolFlag", ActionParameterType.Bool, poolFlag),
                new ActionParameter(5, "isForceRelease", ActionParameterType.Bool, isForceRelease),
                new ActionParameter(6, "requiredModifyMachineType", ActionParameterType.Object, requiredModifyMachineType)
                );
            // The Job returned by Invoke goes back unchanged; eventBase and isSync are passed only
            // to Invoke.
            return ao.Invoke(eventBase, isSync);
        }
    }
}
