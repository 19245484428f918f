/*
 * Packs and unpacks the six arguments of the ImportMachine action: a ticket, the VM, a Manager for
 * the VM server, the datastore, a machine profile and the import files. ImportMachineOrder builds
 * an ActionOrder at the given index without invoking it. ImportMachineResult reads the same six
 * values back from an ActionFrame by name.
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
		/// 仮想マシンのインポート
		/// import the virtual machine.
		/// </summary>
		/// <param name="ticket">ticket</param>
		/// <param name="targetVm">VM to create</param>
		/// <param name="targetVms">VMS to which VM to create belongs</param>
		/// <param name="targetDatastore">Datastore of VM to create</param>
		/// <param name="machineProfile">machine profile</param>
		/// <param name="files">the import files</param>
        [DescriptionAttribute("ja", "仮想マシンのインポート", new string[] { "ticket", "targetVm", "targetVms", "targetDatastore", "machineProfile", "files" }, new string[] { "チケット", "作成するVM名", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "マインプロファイル", "ファイル" }, new string[] { "", "", "", "", "", "" }, new string[] { "VMGroup" }, "Create")]
        [DescriptionAttribute("en", "import the virtual machine.", new string[] { "ticket", "targetVm", "targetVms", "targetDatastore", "machineProfile", "files" }, new string[] { "ticket", "VM to create", "VMS to which VM to create belongs", "Datastore of VM to create", "the machine profile", "The import files" }, new string[] { "", "", "", "", "", "" }, new string[] { "VMGroup" }, "Create")]
		public static ActionOrder ImportMachineOrder(Guid guid, int index, string ticket, Machine targetVm, Manager targetVms, DiskPartition targetDatastore, MachineProfile machineProfile, DirectoryContents files)
		{
			// The ActionParameter names must match the keys in ImportMachineResult and the name
			// arrays of both DescriptionAttribute lines, in the same order from 0 to 5.
			return new ActionOrder(guid, index, "ImportMachine", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "targetVm", ActionParameterType.Object, targetVm),
				new ActionParameter(2, "targetVms", ActionParameterType.Object, targetVms),
				new ActionParameter(3, "targetDatastore", ActionParameterType.Object, targetDatastore),
				new ActionParameter(4, "machineProfile", ActionParameterType.Object, machineProfile),
				new ActionParameter(5, "files", ActionParameterType.Object, files)
			);
		}
		/// <summary>
		/// Result of ImportMachine
		/// </summary>
		public static void ImportMachineResult(ActionFrame order, ref string ticket, ref Machine targetVm, ref Manager targetVms, ref DiskPartition targetDatastore, ref MachineProfile machineProfile, ref DirectoryContents files)
		{
			// A missing key throws KeyNotFoundException and stops the reads partway, leaving the
			// earlier ref arguments already set.
			Dictionary<string, object> param = order.Parameters;
			ticket = (string)param["ticket"];
			targetVm = (Machine)param["targetVm"];
			// targetVms is read as a Manager, matching the type ImportMachineOrder accepts. A
			// Machine stored under this key would throw InvalidCastException.
			targetVms = (Manager)param["targetVms"];
			targetDatastore = (DiskPartition)param["targetDatastore"];
			machineProfile = (MachineProfile)param["machineProfile"];
			files = (DirectoryContents)param["files"];
		}
	}
}
