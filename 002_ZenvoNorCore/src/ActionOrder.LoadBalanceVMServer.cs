/*
 * Wraps VM server load balancing as an ActionOrder that takes a single source Machine. The Order
 * method builds it with a chosen index for use inside a sequence. The Job method builds it at
 * index 0 and runs it via Invoke. The Result method recovers the source machine from an
 * ActionFrame by the "sourceMachine" key.
 */
using System;
using System.Data.Common;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// VMサーバ間のロードバランシングを行う
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="sourceMachine">Source VM Server</param>
        [DescriptionAttribute("en", "Execute Load Balancing for VM Server",
            new string[] { "sourceMachine" }, new string[] { "Source VM Server." }, new string[] { "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        [DescriptionAttribute("ja", "VMサーバのロードバランスを実行する",
            new string[] { "sourceMachine" }, new string[] { "対象VMサーバ" }, new string[] { "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        public static ActionOrder LoadBalanceVMServerOrder(Guid guid, int index, Machine sourceMachine)
        {
            // Unlike the LED actions, this stores one Machine rather than an array. The Result
            // method casts back to Machine, so storing an array under this key would make that
            // cast fail.
            return new ActionOrder(guid, index, "LoadBalanceVMServer", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine)
                );
        }

        /// <summary>
        /// Assigns the frame's "sourceMachine" entry to the ref argument, discarding the value that
        /// was passed in.
        /// </summary>
        public static void LoadBalanceVMServerResult(ActionFrame order, ref Machine sourceMachine)
        {
            var param = order.Parameters;
            sourceMachine = (Machine)param["sourceMachine"];
        }

        /// <summary>
        /// VMサーバ間のロードバランシングを行う
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="sourceMachine">Source VM Server</param>
        [DescriptionAttribute("ja", "VMサーバのロードバランスを実行する",
            new string[] { "sourceMachine" }, new string[] { "対象VMサーバ" }, new string[] { "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        [DescriptionAttribute("en", "Execute Load Balancing for VM Server",
            new string[] { "sourceMachine" }, new string[] { "Source VM Server." }, new string[] { "TARGET" }, new string[] { "VMS" }, "OptimizedPlacement")]
        public static Job LoadBalanceVMServer(Guid guid, EventBase[] eventBase, bool isSync, Machine sourceMachine)
        {
            // Uses the same name and key as the factory above, with the index fixed at 0.
            ActionOrder ao = new ActionOrder(guid, 0, "LoadBalanceVMServer", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine)
                );

            // isSync is only forwarded to Invoke; this method adds no waiting of its own.
            return ao.Invoke(eventBase, isSync);
        }
    }
}
