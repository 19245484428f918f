/*
 * Starts the LED turn-off action for a set of machines as a Job. The machine array is packed into
 * a one-parameter ActionOrder named after the action, and running the order is handed to that
 * order's Invoke.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// Ledをオフにする
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="targetMachines">マシン配列</param>
        [DescriptionAttribute("en", "Turn off the LED of machine",
            new string[] { "targetMachines" }, new string[] { "Machine to turn off LED." }, new string[] { "TARGET" }, new string[] { "NoLock" }, "LedTurnOff")]
        [DescriptionAttribute("ja", "マシンのLEDを消灯する",
            new string[] { "targetMachines" }, new string[] { "LEDを消灯するマシン" }, new string[] { "TARGET" }, new string[] { "NoLock" }, "LedTurnOff")]
        public static Job LedTurnOffMachineAsPolicyAction(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines)
        {
            // The array is stored as an Object parameter at position 0 under the key
            // "targetMachines". The index is fixed at 0.
            var actionOrder = new ActionOrder(guid, 0, "LedTurnOffMachineAsPolicyAction", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines)
                );

            // eventBase and isSync go straight through to Invoke, and the Job it produces is
            // returned as is.
            return actionOrder.Invoke(eventBase, isSync);
        }

    }
}
