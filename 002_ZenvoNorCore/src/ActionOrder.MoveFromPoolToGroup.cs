/*
 * Packages moving a machine from a group's pool into the group to run, or starting a stopped
 * machine, as an ActionOrder with six parameters. They are the target group, the machine, its
 * server definition, a maximum-count check flag, a power flag and the resource pool compound. The
 * Order factory builds the order with a caller-given index for placement in a sequence. The Job
 * method builds an identical order at index 0 and runs it with Invoke. The Result method unpacks
 * all six values from an ActionFrame by key, and only the two flags are typed Bool; the rest go in
 * as Object.
 */
using System;
using System.Data.Common;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public partial class ActionOrder
    {
        /// <summary>
        /// グループのカテゴリプールから、グループにマシンを移動する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="index">Index</param>
        /// <param name="targetMachineGroup">マシンを稼動させるグループ</param>
        /// <param name="targetMachine">グループのプールで待機しているマシン</param>
        /// <param name="targetMachineDefinition">マシンを稼動させる為のマシン定義</param>
        /// <param name="chkMaxMachine">最大稼動台数のチェック</param>
        /// <param name="powerFlag">起動の有無</param>
        /// <param name="resourcePoolCompound">払い出し元リソースプール</param>
        [DescriptionAttribute("en", "adding the machine to the group, or startup running machine", 
            new string[] { "targetMachineGroup", "targetMachine", "targetMachineDefinition", "chkMaxMachine", "powerFlag", "resourcePoolCompound" }, 
            new string[] { "The group which works a machine.", "The machine which is waiting to the pool of a group.", 
                "The machine definition for working a machine.", "Check minimum count of running machine.", "Whether the power operation.", "Resource pool compound." }, 
            new string[] { "TARGET", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Assign")]
        [DescriptionAttribute("ja", "マシンをグループに追加する、または停止中のマシンを起動する",
            new string[] { "targetMachineGroup", "targetMachine", "targetMachineDefinition", "chkMaxMachine", "powerFlag", "resourcePoolCompound" }, 
            new string[] { "マシンを稼動させるグループ", "グループのプールで待機しているマシン", "マシンを稼動させる為のマシン定義", "最大稼動台数をチェック", "電源操作の有無", "払い出し元リソースプール" }, 
            new string[] { "TARGET", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Assign")]
        public static ActionOrder MoveFromPoolToGroupOrder(Guid guid, int index, ServerGroup targetMachineGroup, Machine targetMachine, ServerDefinition targetMachineDefinition, bool chkMaxMachine, bool powerFlag, ResourcePoolCompound resourcePoolCompound)
        {
            // Positions 0 to 5 follow the method signature and the name lists in the attributes,
            // where only targetMachineGroup is marked TARGET. Any change to this list needs the
            // same change in the Job variant, the Result method and both attributes, because they
            // all rely on these keys.
            return new ActionOrder(guid, index, "MoveFromPoolToGroup", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachineGroup", ActionParameterType.Object, targetMachineGroup),
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine),
                new ActionParameter(2, "targetMachineDefinition", ActionParameterType.Object, targetMachineDefinition),
                new ActionParameter(3, "chkMaxMachine", ActionParameterType.Bool, chkMaxMachine),
                new ActionParameter(4, "powerFlag", ActionParameterType.Bool, powerFlag),
                new ActionParameter(5, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound)
                );
        }

        /// <summary>
        /// All six ref arguments are overwritten from the frame by key, whatever their position,
        /// and the incoming values are discarded.
        /// </summary>
        public static void MoveFromPoolToGroupResult(ActionFrame order, ref ServerGroup targetMachineGroup, ref Machine targetMachine, ref ServerDefinition targetMachineDefinition, ref bool chkMaxMachine, ref bool powerFlag, ref ResourcePoolCompound resourcePoolCompound)
        {
            var param = order.Parameters;
            targetMachineGroup = (ServerGroup)param["targetMachineGroup"];
            targetMachine = (Machine)param["targetMachine"];
            // The definition and the resource pool compound must have been stored as exactly these
            // types for the casts below to succeed.
            targetMachineDefinition = (ServerDefinition)param["targetMachineDefinition"];
            // Both flags are unboxed, so their entries must hold bools.
            chkMaxMachine = (bool)param["chkMaxMachine"];
            powerFlag = (bool)param["powerFlag"];
            resourcePoolCompound = (ResourcePoolCompound)param["resourcePoolCompound"];
        }

        /// <summary>
        /// グループのカテゴリプールから、グループにマシンを移動する
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <param name="eventBase">イベント配列</param>
        /// <param name="isSync">同期処理</param>
        /// <param name="targetMachineGroup">マシンを稼動させるグループ</param>
        /// <param name="targetMachine">グループのプールで待機しているマシン</param>
        /// <param name="targetMachineDefinition">マシンを稼動させる為のマシン定義</param>
        /// <param name="chkMaxMachine">最大稼動台数のチェック</param>
        /// <param name="powerFlag">起動の有無</param>
        /// <param name="resourcePoolCompound">払い出し元リソースプール</param>
        [DescriptionAttribute("en", "adding the machine to the group, or startup running machine", 
            new string[] { "targetMachineGroup", "targetMachine", "targetMachineDefinition", "chkMaxMachine", "powerFlag", "resourcePoolCompound" }, 
            new string[] { "The group which works a machine.", "The machine which is waiting to the pool of a group.", 
                "The machine definition for working a machine.", "Check minimum count of running machine.", "Whether the power operation.", "Resource pool compound." }, 
            new string[] { "TARGET", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Assign")]
        [DescriptionAttribute("ja", "マシンをグループに追加する、または停止中のマシンを起動する",
            new string[] { "targetMachineGroup", "targetMachine", "targetMachineDefinition", "chkMaxMachine", "powerFlag", "resourcePoolCompound" }, 
            new string[] { "マシンを稼動させるグループ", "グループのプールで待機しているマシン", "マシンを稼動させる為のマシン定義", "最大稼動台数をチェック", "電源操作の有無", "払い出し元リソースプール" }, 
            new string[] { "TARGET", "", "", "", "", "" },
            new string[] { "PhysicalGroup", "VMSGroup", "VMGroup" }, "Assign")]
        public static Job MoveFromPoolToGroup(Guid guid, EventBase[] eventBase, bool isSync, ServerGroup targetMachineGroup, Machine targetMachine, ServerDefinition targetMachineDefinition, bool chkMaxMachine, bool powerFlag, ResourcePoolCompound resourcePoolCompound)
        {
            // The parameter list is identical to the factory's, with the index fixed at 0.
            ActionOrder ao = new ActionOrder(guid, 0, "MoveFromPoolToGroup", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "targetMachineGroup", ActionParameterType.Object, targetMachineGroup),
                new ActionParameter(1, "targetMachine", ActionParameterType.Object, targetMachine),
                new ActionParameter(2, "targetMachineDefinition", ActionParameterType.Object, targetMachineDefinition),
                new ActionParameter(3, "chkMaxMachine", ActionParameterType.Bool, chkMaxMachine),
                new ActionParameter(4, "powerFlag", ActionParameterType.Bool, powerFlag),
                new ActionParameter(5, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound)
                );
            // Invoke receives eventBase and isSync, and its Job is returned as is.
            return ao.Invoke(eventBase, isSync);
        }
    }
}
