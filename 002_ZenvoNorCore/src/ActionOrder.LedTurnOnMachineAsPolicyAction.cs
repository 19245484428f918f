/*
 * Offers the LED turn-on action for machines in two forms that build the same ActionOrder. One
 * form returns the order with a caller-chosen index so it can be placed in a sequence. The other
 * builds it at index 0, runs it at once through Invoke and returns the Job. A third method reads
 * the machine array back out of an ActionFrame built from such an order, using the same parameter
 * key.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// Ledをオンにする
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="targetMachines">マシン配列</param>
        [DescriptionAttribute("ja", "マシンのLEDを点灯する",
            new string[] { "targetMachines" }, new string[] { "LEDを点灯するマシン" }, new string[] { "TARGET" }, new string[] { "NoLock" }, "LedTurnOn")]
        [DescriptionAttribute("en", "Turn on the LED of machine",
            new string[] { "targetMachines" }, new string[] { "Machine to turn on LED." }, new string[] { "TARGET" }, new string[] { "NoLock" }, "LedTurnOn")]
        public static ActionOrder LedTurnOnMachineAsPolicyActionOrder(Guid guid, int index, Machine[] targetMachines)
        {
            // The action name string and the "targetMachines" key must stay identical to those in
            // the Job variant below and to the key read in the Result method, or lookups by name
            // will not match.
            return new ActionOrder(guid, index, "LedTurnOnMachineAsPolicyAction", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines)
                );
        }

        /// <summary>
        /// Overwrites targetMachines with whatever the frame holds under that key, whatever the
        /// caller passed in. The cast hands back the array reference held by the frame, not a copy
        /// of it.
        /// </summary>
        public static void LedTurnOnMachineAsPolicyActionResult(ActionFrame order, ref Machine[] targetMachines)
        {
            var param = order.Parameters;
            targetMachines = (Machine[])param["targetMachines"];
        }

        /// <summary>
        /// Ledをオンにする
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="targetMachines">マシン配列</param>
        [DescriptionAttribute("en", "Turn on the LED of machine",
            new string[] { "targetMachines" }, new string[] { "Machine to turn on LED." }, new string[] { "TARGET" }, new string[] { "NoLock" }, "LedTurnOn")]
        [DescriptionAttribute("ja", "マシンのLEDを点灯する",
            new string[] { "targetMachines" }, new string[] { "LEDを点灯するマシン" }, new string[] { "TARGET" }, new string[] { "NoLock" }, "LedTurnOn")]
        public static Job LedTurnOnMachineAsPolicyAction(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines)
        {
            // Builds the same order as the factory above, except that the index is fixed at 0.
            ActionOrder ao = new ActionOrder(guid, 0, "LedTurnOnMachineAsPolicyAction", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines)
                );
            // isSync is passed to Invoke untouched, and the resulting Job goes back to the caller
            // unchanged.
            return ao.Invoke(eventBase, isSync);
        }

    }
}
