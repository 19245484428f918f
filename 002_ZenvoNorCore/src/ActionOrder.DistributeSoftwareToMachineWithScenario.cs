/*
 * Lets callers start the software-distribution action for one machine with a collection of
 * scenarios, and lets the handling side read those two arguments back from an action frame.
 * DistributeSoftwareToMachineWithScenario packs both values as named Object parameters into an
 * ActionOrder at index 0 and invokes it at once. DistributeSoftwareToMachineWithScenarioResult
 * looks them up by the same names, so the names must stay identical on both sides.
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
		///マシンに対してソフトウェアを配布する ソフトウェア配布アクションの引数を返します。
		/// </summary>
		public static void DistributeSoftwareToMachineWithScenarioResult(ActionFrame order, ref Machine targetMachine, ref ScenarioCollection scenarioList)
		{
			Dictionary<string, object> param = order.Parameters;

			// The cast back to Machine throws InvalidCastException if the stored value is some
			// other type, and KeyNotFoundException comes from the indexer if the key is absent; a
			// null entry comes through as null.
			targetMachine = (Machine)param["targetMachine"];
			scenarioList = (ScenarioCollection)param["scenarioList"];
		}
		/// <summary>
		/// Distribute software to the machine. Handling of action distributing software.
		/// </summary>
        [DescriptionAttribute("en", "distributing software to the machine", new string[] { "targetMachine", "scenarioList" }, new string[] { "Machine to distribute a software.", "Software list distributed to a machine." }, new string[] { "TARGET", "" }, new string[] { "Machine" }, "Deploy")]
        [DescriptionAttribute("ja", "マシンに対してソフトウェアを配布する", new string[] { "targetMachine", "scenarioList" }, new string[] { "ソフトウェア配布するマシン", "マシンに配布するソフトウェア一覧" }, new string[] { "TARGET", "" }, new string[] { "Machine" }, "Deploy")]
		public static Job DistributeSoftwareToMachineWithScenario(Guid guid, EventBase[] eventBase, bool isSync, Machine targetMachine, ScenarioCollection scenarioList)
		{
			ActionOrder actionOrder = new ActionOrder(guid, 0, "DistributeSoftwareToMachineWithScenario", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "targetMachine", ActionParameterType.Object, targetMachine),
				new ActionParameter(1, "scenarioList", ActionParameterType.Object, scenarioList)
			);
			return actionOrder.Invoke(eventBase, isSync);
		}
	}
}
