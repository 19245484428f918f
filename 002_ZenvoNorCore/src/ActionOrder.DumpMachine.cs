/*
 * Builds and reads the argument set of the machine dump action, which takes an array of machines
 * and a server group. DumpMachineOrder only constructs the ActionOrder at a caller-given index,
 * for use as one step of a sequence, while DumpMachine builds the same order at index 0 and
 * invokes it at once. DumpMachineResult reads both values back by name from an ActionFrame.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Core;

namespace ZenvoNor.Core
{
	public partial class ActionOrder
	{
		/// <summary>
		/// Dump the machine. Handling of action dumping the machine.
		/// </summary>
        [DescriptionAttribute("en", "Dump the machine", new string[] { "targetMachines", "targetGroup" }, new string[] { "Machine to be dumped.", "The group which has machines that dump." }, new string[] { "TARGET", "" }, new string[] { }, "Dump")]
        [DescriptionAttribute("ja", "マシンのダンプを採取する", new string[] { "targetMachines", "targetGroup" }, new string[] { "ダンプを採取するマシン", "ダンプを採取するマシンのグループ" }, new string[] { "TARGET", "" }, new string[] { }, "Dump")]
		public static ActionOrder DumpMachineOrder(Guid guid, int index, Machine[] targetMachines, ServerGroup targetGroup)
		{
			// Parameter positions 0 and 1 follow the order of the name arrays in both
			// DescriptionAttribute lines. Adding a parameter means changing the attributes, both
			// builders and the result reader together.
			return new ActionOrder(guid, index, "DumpMachine", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
				new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup)
			);
		}
		/// <summary>
		/// Result of DumpMachine
		/// </summary>
		public static void DumpMachineResult(ActionFrame order, ref Machine[] targetMachines, ref ServerGroup targetGroup)
		{
			Dictionary<string, object> param = order.Parameters;
			// Each lookup throws KeyNotFoundException if the name is missing from the frame's
			// parameters. A null entry comes back as null, because Machine[] is an array type.
			targetMachines = (Machine[])param["targetMachines"];
			targetGroup = (ServerGroup)param["targetGroup"];
		}
		/// <summary>
		/// Dump the machine.
		/// </summary>
		/// <param name="guid">GUID(設定すると二重実行を防げます。)</param>
		/// <param name="eventBase">親イベント</param>
		/// <param name="isSync">true:アクションの結果が取得出来るまで同期して待つ/false:非同期で即戻る</param>
        [DescriptionAttribute("en", "Dump the machine", new string[] { "targetMachines", "targetGroup" }, new string[] { "Machine to be dumped.", "The group which has machines that dump." }, new string[] { "TARGET", "" }, new string[] { }, "Dump")]
        [DescriptionAttribute("ja", "マシンのダンプを採取する", new string[] { "targetMachines", "targetGroup" }, new string[] { "ダンプを採取するマシン", "ダンプを採取するマシンのグループ" }, new string[] { "TARGET", "" }, new string[] { }, "Dump")]
		public static Job DumpMachine(Guid guid, EventBase[] eventBase, bool isSync, Machine[] targetMachines, ServerGroup targetGroup)
		{
			// Same names and positions as DumpMachineOrder, but with the index fixed at 0, so
			// DumpMachineResult can read an order made either way.
			ActionOrder actionOrder = new ActionOrder(guid, 0, "DumpMachine", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "targetMachines", ActionParameterType.Object, targetMachines),
				new ActionParameter(1, "targetGroup", ActionParameterType.Object, targetGroup)
			);
			return actionOrder.Invoke(eventBase, isSync);
		}
	}
}
