/*
 * Packs and unpacks the eight arguments of the ImportAndMoveMasterMachineToGroup action: a ticket,
 * the model group, the VM, its server definition, the VM server, the datastore, a resource pool
 * compound and the uploaded files. ImportAndMoveMasterMachineToGroupOrder builds the order at a
 * caller-given index without running it. ImportAndMoveMasterMachineToGroup builds it at index 0
 * and invokes it. ImportAndMoveMasterMachineToGroupResult reads the eight values back by name.
 * Only modelGroup is marked TARGET in the DescriptionAttribute lines, whose name arrays follow the
 * same order as parameter positions 0 to 7.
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
		/// マシンをグループに追加する
		/// Handling of action of Add a machine to group.
		/// </summary>
		/// <param name="modelGroup">The group which works a machine.</param>
		/// <param name="targetVm">Machine to be run.</param>
		/// <param name="serverDefinition">The machine definition for working a machine.</param>
		/// <param name="targetVms">VMS to which VM to create belongs</param>
		/// <param name="targetDatastore">Datastore of VM to create</param>
		/// <param name="resourcePoolCompound">Resource pool compound.</param>
		/// <param name="files">uploading file</param>
        [DescriptionAttribute("ja", "マシンをグループに追加する", new string[] { "ticket", "modelGroup", "targetVm", "serverDefinition", "targetVms", "targetDatastore", "resourcePoolCompound", "files" }, new string[] { "チケット", "マシンを稼動させるグループ", "稼動するマシン", "マシンを稼動させる為のマシン定義", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "払い出し元リソースプール", "アップロードファイル" }, new string[] { "", "TARGET", "", "", "", "", "", "" }, new string[] { "VMGroup" }, "Assign")]
        [DescriptionAttribute("en", "adding the machine to the group", new string[] { "ticket", "modelGroup", "targetVm", "serverDefinition", "targetVms", "targetDatastore", "resourcePoolCompound", "files" }, new string[] { "ticket", "The group which works a machine.", "Machine to be run.", "The machine definition for working a machine.", "VMS to which VM to create belongs", "Datastore of VM to create", "Resource pool compound.", "uploading file" }, new string[] { "", "TARGET", "", "", "", "", "", "" }, new string[] { "VMGroup" }, "Assign")]
		public static ActionOrder ImportAndMoveMasterMachineToGroupOrder(Guid guid, int index, string ticket, ServerGroup modelGroup, Machine targetVm, ServerDefinition serverDefinition, Machine targetVms, DiskPartition targetDatastore, ResourcePoolCompound resourcePoolCompound, DirectoryContents files)
		{
			// Only ticket is typed String; the other seven go in as Object. A value of the wrong
			// runtime type is therefore not rejected here, and surfaces only as an
			// InvalidCastException from the cast in the result reader.
			return new ActionOrder(guid, index, "ImportAndMoveMasterMachineToGroup", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "modelGroup", ActionParameterType.Object, modelGroup),
				new ActionParameter(2, "targetVm", ActionParameterType.Object, targetVm),
				new ActionParameter(3, "serverDefinition", ActionParameterType.Object, serverDefinition),
				new ActionParameter(4, "targetVms", ActionParameterType.Object, targetVms),
				new ActionParameter(5, "targetDatastore", ActionParameterType.Object, targetDatastore),
				new ActionParameter(6, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound),
				new ActionParameter(7, "files", ActionParameterType.Object, files)
			);
		}
		/// <summary>
		/// Result of ImportAndMoveMasterMachineToGroup
		/// </summary>
		public static void ImportAndMoveMasterMachineToGroupResult(ActionFrame order, ref string ticket, ref ServerGroup modelGroup, ref Machine targetVm, ref ServerDefinition serverDefinition, ref Machine targetVms, ref DiskPartition targetDatastore, ref ResourcePoolCompound resourcePoolCompound, ref DirectoryContents files)
		{
			// The eight reads run top to bottom. A missing key (KeyNotFoundException) or a
			// mismatched type (InvalidCastException) stops the method with the earlier ref
			// arguments already overwritten and the later ones left as the caller passed them.
			Dictionary<string, object> param = order.Parameters;
			ticket = (string)param["ticket"];
			modelGroup = (ServerGroup)param["modelGroup"];
			targetVm = (Machine)param["targetVm"];
			serverDefinition = (ServerDefinition)param["serverDefinition"];
			// targetVms holds a single Machine here, and the cast must stay Machine to match the
			// type the builders accept for that parameter.
			targetVms = (Machine)param["targetVms"];
			targetDatastore = (DiskPartition)param["targetDatastore"];
			resourcePoolCompound = (ResourcePoolCompound)param["resourcePoolCompound"];
			// files is the last key read, so it stays untouched whenever any earlier lookup
			// throws.
			files = (DirectoryContents)param["files"];
		}
		/// <summary>
		/// Add the machine to the group
		/// </summary>
		/// <param name="guid">GUID(設定すると二重実行を防げます。)</param>
		/// <param name="eventBase">親イベント</param>
		/// <param name="isSync">true:アクションの結果が取得出来るまで同期して待つ/false:非同期で即戻る</param>
		/// <param name="ticket">ticket</param>
		/// <param name="modelGroup">The group which works a machine.</param>
		/// <param name="targetVm">Machine to be run.</param>
		/// <param name="serverDefinition">The machine definition for working a machine.</param>
		/// <param name="targetVms">VMS to which VM to create belongs</param>
		/// <param name="targetDatastore">Datastore of VM to create</param>
		/// <param name="resourcePoolCompound">Resource pool compound.</param>
		/// <param name="files">uploading file</param>
        [DescriptionAttribute("en", "adding the machine to the group", new string[] { "ticket", "modelGroup", "targetVm", "serverDefinition", "targetVms", "targetDatastore", "resourcePoolCompound", "files" }, new string[] { "ticket", "The group which works a machine.", "Machine to be run.", "The machine definition for working a machine.", "VMS to which VM to create belongs", "Datastore of VM to create", "Resource pool compound.", "uploading file" }, new string[] { "", "TARGET", "", "", "", "", "", "" }, new string[] { "VMGroup" }, "Assign")]
        [DescriptionAttribute("ja", "マシンをグループに追加する", new string[] { "ticket", "modelGroup", "targetVm", "serverDefinition", "targetVms", "targetDatastore", "resourcePoolCompound", "files" }, new string[] { "チケット", "マシンを稼動させるグループ", "稼動するマシン", "マシンを稼動させる為のマシン定義", "作成するVMの所属するVMサーバ", "作成するVMのデータストア", "払い出し元リソースプール", "アップロードファイル" }, new string[] { "", "TARGET", "", "", "", "", "", "" }, new string[] { "VMGroup" }, "Assign")]
		public static Job ImportAndMoveMasterMachineToGroup(Guid guid, EventBase[] eventBase, bool isSync, string ticket, ServerGroup modelGroup, Machine targetVm, ServerDefinition serverDefinition, Machine targetVms, DiskPartition targetDatastore, ResourcePoolCompound resourcePoolCompound, DirectoryContents files)
		{
			// Same eight parameters, names and positions as the Order builder, with the index
			// fixed at 0. The two must change together so the result reader keeps working for
			// both.
			ActionOrder actionOrder = new ActionOrder(guid, 0, "ImportAndMoveMasterMachineToGroup", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "ticket", ActionParameterType.String, ticket),
				new ActionParameter(1, "modelGroup", ActionParameterType.Object, modelGroup),
				new ActionParameter(2, "targetVm", ActionParameterType.Object, targetVm),
				new ActionParameter(3, "serverDefinition", ActionParameterType.Object, serverDefinition),
				new ActionParameter(4, "targetVms", ActionParameterType.Object, targetVms),
				new ActionParameter(5, "targetDatastore", ActionParameterType.Object, targetDatastore),
				new ActionParameter(6, "resourcePoolCompound", ActionParameterType.Object, resourcePoolCompound),
				new ActionParameter(7, "files", ActionParameterType.Object, files)
			);
			// Invoke receives the parent events and isSync as given, and its Job is returned
			// unchanged.
			return actionOrder.Invoke(eventBase, isSync);
		}
	}
}
