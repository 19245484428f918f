/*
 * Defines the argument set for the action that moves or fails over VMs from one VM server to
 * another: two machines, nine boolean switches and a reboot string. FailoverVMServerOrder builds
 * an ActionOrder at a given index for later invocation. FailoverVMServer builds the same order at
 * index 0 and invokes it. FailoverVMServerResult unpacks all eleven values from an ActionFrame by
 * name. These three members must stay aligned in name and position with each other and with the
 * name arrays of the DescriptionAttribute lines, where only sourceMachine is marked TARGET.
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
		/// VMサーバ上に存在するVMの退避/フェイルオーバをする
		/// Handling of action of Evacuation and failover of VM in VM Server.
		/// </summary>
        [DescriptionAttribute("ja", "VMサーバ上に存在するVMの退避/フェイルオーバをする", new string[] { "sourceMachine", "destinationMachine", "doMigrate", "doMove", "doFailover", "allowScaleout", "moveAllVM", "MigrateWithSuspend", "MoveWithShutdown", "MoveOnlySystemDisk", "DependentReboot" }, new string[] { "移動元VMサーバ", "移動先VMサーバ", "Migration", "Storage Migration", "Failover", "Scaleout", "moveAllVM", "サスペンド後に移動(Quick Migration)", "停止後に移動(Move)", "拡張ディスク除外指定", "再起動を要求する" }, new string[] { "TARGET", "", "", "", "", "", "", "", "", "", "" }, new string[] { "VMS" }, "Failover")]
        [DescriptionAttribute("en", "Move/Failover VMs on the specified VM Server", new string[] { "sourceMachine", "destinationMachine", "doMigrate", "doMove", "doFailover", "allowScaleout", "moveAllVM", "MigrateWithSuspend", "MoveWithShutdown", "MoveOnlySystemDisk", "DependentReboot" }, new string[] { "Source VM Server.", "Target VM Server.", "Migration.", "Storage Migration.", "Failover.", "Scaleout.", "moveAllVM.", "Migrate after suspend(Quick Migration).", "Move after shutdown(Move).", "Move excluding the extended disk.", "Request reboot action." }, new string[] { "TARGET", "", "", "", "", "", "", "", "", "", "" }, new string[] { "VMS" }, "Failover")]
		public static ActionOrder FailoverVMServerOrder(Guid guid, int index, Machine sourceMachine, Machine destinationMachine, bool doMigrate,
			bool doMove, bool doFailover, bool allowScaleout, bool moveAllVM, bool MigrateWithSuspend, bool MoveWithShutdown, bool MoveOnlySystemDisk, string DependentReboot)
		{
			// Positions run 0 to 10 in the same order as the method's parameters. sourceMachine
			// and destinationMachine are passed as Object, the nine switches as Bool and
			// DependentReboot as String, so each ActionParameterType matches the C# type of its
			// argument.
			return new ActionOrder(guid, index, "FailoverVMServer", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine),
				new ActionParameter(1, "destinationMachine", ActionParameterType.Object, destinationMachine),
				new ActionParameter(2, "doMigrate", ActionParameterType.Bool, doMigrate),
				new ActionParameter(3, "doMove", ActionParameterType.Bool, doMove),
				new ActionParameter(4, "doFailover", ActionParameterType.Bool, doFailover),
				new ActionParameter(5, "allowScaleout", ActionParameterType.Bool, allowScaleout),
				new ActionParameter(6, "moveAllVM", ActionParameterType.Bool, moveAllVM),
				new ActionParameter(7, "MigrateWithSuspend", ActionParameterType.Bool, MigrateWithSuspend),
				new ActionParameter(8, "MoveWithShutdown", ActionParameterType.Bool, MoveWithShutdown),
				new ActionParameter(9, "MoveOnlySystemDisk", ActionParameterType.Bool, MoveOnlySystemDisk),
				new ActionParameter(10, "DependentReboot", ActionParameterType.String, DependentReboot)
			);
		}
		/// <summary>
		/// Result of FailoverVMServer
		/// </summary>
		public static void FailoverVMServerResult(ActionFrame order, ref Machine sourceMachine, ref Machine destinationMachine, ref bool doMigrate,
			ref bool doMove, ref bool doFailover, ref bool allowScaleout, ref bool moveAllVM, ref bool MigrateWithSuspend, ref bool MoveWithShutdown, ref bool MoveOnlySystemDisk, ref string DependentReboot)
		{
			// The keys mix lowerCamel and Pascal names, such as doMigrate and MigrateWithSuspend.
			// Each must be spelled and capitalized exactly as in both builders.
			Dictionary<string, object> param = order.Parameters;
			// Assignments happen one by one, so an exception on a later key leaves the earlier ref
			// arguments already updated and the rest as the caller passed them.
			sourceMachine = (Machine)param["sourceMachine"];
			destinationMachine = (Machine)param["destinationMachine"];
            // Unboxing each switch with (bool) throws NullReferenceException if the stored value
            // is null, and InvalidCastException if it is boxed as any other type. Unlike the
            // machine and string reads, a boolean entry therefore never comes back empty.
            doMigrate = (bool)param["doMigrate"];
			doMove = (bool)param["doMove"];
			doFailover = (bool)param["doFailover"];
			allowScaleout = (bool)param["allowScaleout"];
			moveAllVM = (bool)param["moveAllVM"];
			MigrateWithSuspend = (bool)param["MigrateWithSuspend"];
			// Nothing here checks combinations of the flags; each one is read back exactly as it
			// was stored.
			MoveWithShutdown = (bool)param["MoveWithShutdown"];
			MoveOnlySystemDisk = (bool)param["MoveOnlySystemDisk"];
			// DependentReboot is read with a plain string cast. A null entry yields null, and any
			// non-string value throws InvalidCastException.
			DependentReboot = (string)param["DependentReboot"];
		}
		/// <summary>
		/// Failover the VM on the specified VM Server.
		/// </summary>
		/// <param name="guid">GUID（設定すると二重実行を防げます。）</param>
		/// <param name="eventBase">親イベント</param>
		/// <param name="isSync">true:アクションの結果が取得出来るまで同期して待つ/false:非同期で即戻る</param>
		/// <param name="sourceMachine">Source VM Server.</param>
		/// <param name="destinationMachine">Target VM Server.</param>
        /// <param name="doMigrate">Migration.</param>
		/// <param name="doMove">Storage Migration.</param>
		/// <param name="doFailover">Failover.</param>
		/// <param name="allowScaleout">Scaleout.</param>
		/// <param name="moveAllVM">moveAllVM.</param>
		/// <param name="MigrateWithSuspend">Migrate after suspend(Quick Migration).</param>
		/// <param name="MoveWithShutdown">Move after shutdown(Move).</param>
		/// <param name="MoveOnlySystemDisk">Move excluding the extended disk.</param>
		/// <param name="DependentReboot">Request reboot action.</param>
        [DescriptionAttribute("ja", "VMサーバ上に存在するVMの退避/フェイルオーバをする", new string[] { "sourceMachine", "destinationMachine", "doMigrate", "doMove", "doFailover", "allowScaleout", "moveAllVM", "MigrateWithSuspend", "MoveWithShutdown", "MoveOnlySystemDisk", "DependentReboot" }, new string[] { "移動元VMサーバ", "移動先VMサーバ", "Migration", "Storage Migration", "Failover", "Scaleout", "moveAllVM", "サスペンド後に移動(Quick Migration)", "停止後に移動(Move)", "拡張ディスク除外指定", "再起動を要求する" }, new string[] { "TARGET", "", "", "", "", "", "", "", "", "", "" }, new string[] { "VMS" }, "Failover")]
        [DescriptionAttribute("en", "Move/Failover VMs on the specified VM Server", new string[] { "sourceMachine", "destinationMachine", "doMigrate", "doMove", "doFailover", "allowScaleout", "moveAllVM", "MigrateWithSuspend", "MoveWithShutdown", "MoveOnlySystemDisk", "DependentReboot" }, new string[] { "Source VM Server.", "Target VM Server.", "Migration.", "Storage Migration.", "Failover.", "Scaleout.", "moveAllVM.", "Migrate after suspend(Quick Migration).", "Move after shutdown(Move).", "Move excluding the extended disk.", "Request reboot action." }, new string[] { "TARGET", "", "", "", "", "", "", "", "", "", "" }, new string[] { "VMS" }, "Failover")]
		public static Job FailoverVMServer(Guid guid, EventBase[] eventBase, bool isSync, Machine sourceMachine, Machine destinationMachine, bool doMigrate,
			bool doMove, bool doFailover, bool allowScaleout, bool moveAllVM, bool MigrateWithSuspend, bool MoveWithShutdown, bool MoveOnlySystemDisk, string DependentReboot)
		{
			// Mirrors FailoverVMServerOrder but fixes the index at 0. Any change to a name,
			// position or ActionParameterType must be made in both builders and in
			// FailoverVMServerResult.
			ActionOrder actionOrder = new ActionOrder(guid, 0, "FailoverVMServer", PolicyActionType.ActionSequence, null,
				new ActionParameter(0, "sourceMachine", ActionParameterType.Object, sourceMachine),
				new ActionParameter(1, "destinationMachine", ActionParameterType.Object, destinationMachine),
				new ActionParameter(2, "doMigrate", ActionParameterType.Bool, doMigrate),
				new ActionParameter(3, "doMove", ActionParameterType.Bool, doMove),
				new ActionParameter(4, "doFailover", ActionParameterType.Bool, doFailover),
				new ActionParameter(5, "allowScaleout", ActionParameterType.Bool, allowScaleout),
				new ActionParameter(6, "moveAllVM", ActionParameterType.Bool, moveAllVM),
				new ActionParameter(7, "MigrateWithSuspend", ActionParameterType.Bool, MigrateWithSuspend),
				new ActionParameter(8, "MoveWithShutdown", ActionParameterType.Bool, MoveWithShutdown),
				new ActionParameter(9, "MoveOnlySystemDisk", ActionParameterType.Bool, MoveOnlySystemDisk),
				new ActionParameter(10, "DependentReboot", ActionParameterType.String, DependentReboot)
			);
			// The eleven values reach Invoke only through actionOrder. The returned Job is
			// whatever Invoke yields for the given parent events and isSync flag.
			return actionOrder.Invoke(eventBase, isSync);
		}
	}
}
