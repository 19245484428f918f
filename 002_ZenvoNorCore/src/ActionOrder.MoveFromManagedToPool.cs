/*
 * Packages adding a machine to a group's pool as a two-parameter ActionOrder holding a ServerGroup
 * and a Machine. The Order factory lets the caller choose the index for sequencing. The Job method
 * builds the same order at index 0 and runs it with Invoke. The Result method reads both values
 * back from an ActionFrame by key.
 */
using System;
using System.Data.Common;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// グループのカテゴリプールにマシンを移動する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="serverGroup">移動先のグループ</param>
        /// <param name="targetMachine">移動するマシン</param>
        [DescriptionAttribute("en", "adding the machine to the group pool",
            new string[] { "serverGroup", "targetMachine" },  
            new string[] { "The group of a movement place.", "Machine to move." }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        [DescriptionAttribute("ja", "マシンをグループのプールに追加する",
            new string[] { "serverGroup", "targetMachine" },   
            new string[] { "移動先のグループ", "移動するマシン" }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        public static ActionOrder MoveFromManagedToPoolOrder(Guid guid, int index, ServerGroup serverGroup, Machine targetMachine)
        {
            // serverGroup is the destination group and goes at position 0, with the machine at
            // position 1, matching the name order in the description attributes. The keys here
            // must match those read in the Result method.
            return new ActionOrder(guid, index, "MoveFromManagedToPool", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine)
                );
        }

        /// <summary>
        /// Replaces both ref arguments with the frame's entries. The casts return the references
        /// held in the frame and expect a ServerGroup and a Machine.
        /// </summary>
        public static void MoveFromManagedToPoolResult(ActionFrame order, ref ServerGroup serverGroup, ref Machine targetMachine)
        {
            var param = order.Parameters;
            serverGroup = (ServerGroup)param["serverGroup"];
            targetMachine = (Machine)param["targetMachine"];
        }

        /// <summary>
        /// グループのカテゴリプールにマシンを移動する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="serverGroup">移動先のグループ</param>
        /// <param name="targetMachine">移動するマシン</param>
        [DescriptionAttribute("ja", "マシンをグループのプールに追加する",
            new string[] { "serverGroup", "targetMachine" },  
            new string[] { "移動先のグループ", "移動するマシン" }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        [DescriptionAttribute("en", "adding the machine to the group pool",
            new string[] { "serverGroup", "targetMachine" }, 
            new string[] { "The group of a movement place.", "Machine to move." }, 
            new string[] { "TARGET", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "None")]
        public static Job MoveFromManagedToPool(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup serverGroup, Machine targetMachine)
        {
            // The parameters match the factory exactly; only the index differs, fixed at 0.
            ActionOrder ao = new ActionOrder(guid, 0, "MoveFromManagedToPool", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "serverGroup", ActionParameterType.Object, serverGroup),
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine)
                );
            // The Job from Invoke is returned directly; isSync is passed on without being read
            // here.
            return ao.Invoke(eventBase, isSync);
        }
    }
}
