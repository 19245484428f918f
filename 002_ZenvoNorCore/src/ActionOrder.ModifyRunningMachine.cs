/*
 * Describes reconfiguring a running machine as an ActionOrder with two parameters: the target
 * Machine at position 0 and a ModifyMachineType at position 1. The Order factory lets the caller
 * set the index for sequencing. The Job method fixes the index at 0 and runs the order with
 * Invoke. The Result method unpacks both values from an ActionFrame by name, so all three must
 * agree on the action name and the two parameter keys.
 */
using System;
using System.Data.Common;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// 稼動中のマシンを再構成する。
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="targetMachine">マシン</param>
        /// <param name="requiredModifyMachineType">制御種別</param>
        [DescriptionAttribute("en", "Modify the machine.",
            new string[] { "targetMachine", "requiredModifyMachineType" }, new string[] { "Modify the target machine", "Control Type" }, new string[] { "", "" }, new string[] { }, "Reconfigure")]
        [DescriptionAttribute("ja", "マシンの構成変更",
            new string[] { "targetMachine", "requiredModifyMachineType" }, new string[] { "構成変更を行うマシン", "制御種別" }, new string[] { "", "" }, new string[] { }, "Reconfigure")]
        public static ActionOrder ModifyRunningMachineOrder(Guid guid, int index, Machine targetMachine, ModifyMachineType requiredModifyMachineType)
        {
            // The enum value is stored with ActionParameterType.Object, so it is held boxed.
            // Positions 0 and 1 follow the parameter order listed in the description attributes.
            return new ActionOrder(guid, index, "ModifyRunningMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                new ActionParameter(1, "requiredModifyMachineType", ActionParameterType.Object, requiredModifyMachineType)
                );
        }

        /// <summary>
        /// Both ref arguments are overwritten from the frame. The casts expect the stored values to
        /// still be a Machine and a ModifyMachineType.
        /// </summary>
        public static void ModifyRunningMachineResult(ActionFrame order, ref Machine targetMachine, ref ModifyMachineType requiredModifyMachineType)
        {
            var param = order.Parameters;
            targetMachine = (Machine)param["targetMachine"];
            requiredModifyMachineType = (ModifyMachineType)param["requiredModifyMachineType"];
        }

        /// <summary>
        /// 稼動中のマシンを再構成する。
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="targetMachine">マシン</param>
        /// <param name="requiredModifyMachineType">制御種別</param>
        [DescriptionAttribute("en", "Modify the machine.",
            new string[] { "targetMachine", "requiredModifyMachineType" }, new string[] { "Modify the target machine", "Control Type" }, new string[] { "", "" }, new string[] { }, "Reconfigure")]
        [DescriptionAttribute("ja", "マシンの構成変更",
            new string[] { "targetMachine", "requiredModifyMachineType" }, new string[] { "構成変更を行うマシン", "制御種別" }, new string[] { "", "" }, new string[] { }, "Reconfigure")]
        public static Job ModifyRunningMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine targetMachine, ModifyMachineType requiredModifyMachineType)
        {
            // Builds the same two parameters as the factory above, at index 0.
            ActionOrder ao = new ActionOrder(guid, 0, "ModifyRunningMachine", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
                new ActionParameter(1, "requiredModifyMachineType", ActionParameterType.Object, requiredModifyMachineType)
                );

            // The Job from Invoke is returned directly; eventBase and isSync are used only by that
            // call.
            return ao.Invoke(eventBase, isSync);
        }
    }
}
