/*
 * Packages removing a machine from a group's pool as a two-parameter ActionOrder holding a
 * ServerGroup and a Machine. The Order factory sets a caller-chosen index for sequencing. The Job
 * method builds the same order at index 0 and runs it through Invoke. The Result method reads both
 * values back from an ActionFrame.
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
        /// グループのプールからマシンを削除する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="serverGroup">移動するマシンが存在しているグループ</param>
        /// <param name="machine">移動するマシン</param>
        [DescriptionAttribute("en", "removing the machine from the group pool",
            new string[] { "serverGroup", "machine" },              
            new string[] { "The group in which the machine which moves exists.", "Machine to move." }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        [DescriptionAttribute("ja", "マシンをグループのプールから削除する",
            new string[] { "serverGroup", "machine" },   
            new string[] { "移動するマシンが存在しているグループ", "移動するマシン" }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        public static ActionOrder MoveFromPoolToManagedOrder(Guid guid, int index, ServerGroup serverGroup, Machine machine)
        {
            // The machine is stored under the key "machine", not "targetMachine" as in the other
            // group and pool actions. Code reading this order's parameters therefore has to use
            // "machine".
            return new ActionOrder(guid, index, "MoveFromPoolToManaged", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                new ActionParameter(1, "machine", ActionParameterType.Object, machine)
                );
        }

        /// <summary>
        /// Reads "serverGroup" and "machine" from the frame into the ref arguments, overwriting
        /// whatever was passed. These keys match the ones set by both builders in this file.
        /// </summary>
        public static void MoveFromPoolToManagedResult(ActionFrame order, ref ServerGroup serverGroup, ref Machine machine)
        {
            var param = order.Parameters;
            serverGroup = (ServerGroup)param["serverGroup"];
            machine = (Machine)param["machine"];
        }

        /// <summary>
        /// グループのプールからマシンを削除する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="serverGroup">移動するマシンが存在しているグループ</param>
        /// <param name="machine">移動するマシン</param>
        [DescriptionAttribute("ja", "マシンをグループのプールから削除する",
            new string[] { "serverGroup", "machine" },   
            new string[] { "移動するマシンが存在しているグループ", "移動するマシン" }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        [DescriptionAttribute("en", "removing the machine from the group pool",
            new string[] { "serverGroup", "machine" },               
            new string[] { "The group in which the machine which moves exists.", "Machine to move." }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        public static Job MoveFromPoolToManaged(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, Machine machine)
        {
            // Uses the same keys and positions as the factory, with the index fixed at 0.
            ActionOrder ao = new ActionOrder(guid, 0, "MoveFromPoolToManaged", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                new ActionParameter(1, "machine", ActionParameterType.Object, machine)
                );
            // Returns the Job that Invoke produces for the given events and sync flag.
            return ao.Invoke(eventBase, isSync);
        }
    }
}
