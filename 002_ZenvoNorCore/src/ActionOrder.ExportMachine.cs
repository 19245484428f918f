/*
 * Carries the arguments of the virtual machine export action: a ticket string, the VM, the export
 * format and the directory contents. ExportMachineOrder builds the order at a caller-chosen index
 * without running it. ExportMachine builds it at index 0 and invokes it with the parent events.
 * ExportMachineResult unpacks the four values from an ActionFrame by the same names used when
 * packing.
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
		/// export the virtual machine. Handling of action exporting the machine.
		/// </summary>
		/// <param name="ticket">ticket</param>
		/// <param name="targetVm">VM to export</param>
		/// <param name="format">the format to export</param>
        [DescriptionAttribute("ja", "仮想マシンのエクスポート", new string[] { "ticket", "targetVm", "format", "files" }, new string[] { "チケット", "エクスポートするVM", "エクスポートするフォーマット", "エクスポートするファイル" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
        [DescriptionAttribute("en", "export the virtual machine.", new string[] { "ticket", "targetVm", "format", "files" }, new string[] { "ticket", "VM to export", "the format to export", "The export files" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
		public static ActionOrder ExportMachineOrder(Guid guid, int index, string ticket, Machine targetVm, VirtualMachineFormat format, DirectoryContents files)
		{
			// The ticket is the only parameter typed as String; the other three go in as Object
			// with no type check at this point. ExportMachineResult later casts them back to their
			// declared types.
			return new ActionOrder(guid, index, "ExportMachine", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
				new ActionParameter(2, "format", ActionParameterType.Object, format),
				new ActionParameter(3, "files", ActionParameterType.Object, files)
			);
		}
		/// <summary>
		/// Result of ExportMachine
		/// </summary>
		public static void ExportMachineResult(ActionFrame order, ref string ticket, ref Machine targetVm, ref VirtualMachineFormat format, ref DirectoryContents files)
		{
			Dictionary<string, object> param = order.Parameters;
			// The reads run in a fixed order. If one key is missing or one value has the wrong
			// type, the KeyNotFoundException or InvalidCastException leaves the earlier ref
			// arguments already overwritten and the later ones as the caller passed them.
			ticket = (string)param["ticket"];
			targetVm = (Machine)param["targetVm"];
			format = (VirtualMachineFormat)param["format"];
			files = (DirectoryContents)param["files"];
		}
		/// <summary>
		/// export the virtual machine.
		/// </summary>
		/// <param name="guid">GUID(設定すると二重実行を防げます。)</param>
		/// <param name="eventBase">親イベント</param>
		/// <param name="isSync">true:アクションの結果が取得出来るまで同期して待つ/false:非同期で即戻る</param>
		/// <param name="ticket">ticket</param>
		/// <param name="targetVm">VM to export</param>
		/// <param name="format">the format to export</param>
        [DescriptionAttribute("en", "export the virtual machine.", new string[] { "ticket", "targetVm", "format", "files" }, new string[] { "ticket", "VM to export", "the format to export", "The export files" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
        [DescriptionAttribute("ja", "仮想マシンのエクスポート", new string[] { "ticket", "targetVm", "format", "files" }, new string[] { "チケット", "エクスポートするVM", "エクスポートするフォーマット", "エクスポートするファイル" }, new string[] { "", "", "", "" }, new string[] { "VMGroup" }, "None")]
		public static Job ExportMachine(Guid guid, EventBase[] eventBase, bool isSync, string ticket, Machine targetVm, VirtualMachineFormat format, DirectoryContents files)
		{
			// Same parameter list as ExportMachineOrder, but fixed at index 0. Keep the two lists
			// in step so that ExportMachineResult can read both kinds of order.
			ActionOrder actionOrder = new ActionOrder(guid, 0, "ExportMachine", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
				new ActionParameter(2, "format", ActionParameterType.Object, format),
				new ActionParameter(3, "files", ActionParameterType.Object, files)
			);
			return actionOrder.Invoke(eventBase, isSync);
		}
	}
}
