/*
 * Declares the engine that applies home positions on top of the immediate-placement contract.
 * Callers add target VMs, target hosts and destination hosts and set the position utility.
 * ScheduleInactiveVMs then places the inactive VMs into a given workflow on its own.
 */
using System.Collections.Generic;

using ZenvoNor.Model;
using Machine=ZenvoNor.Model.Machine;

namespace ZenvoNor.OptimalPlacement
{
	public interface IEngine_ApplyHomePosition : IEngine_ImmediateVMPlacement
	{
		/// <summary>移動先、あるいは移動元となるサーバーを表すプロパティ</summary>
		IList<HostMachinePerformance> TargetHosts { get; }
		
		/// <summary>移動先候補のないVMを取得する</summary>
		IList<VirtualMachinePerformance> NoSolutionWithInactiveVMs {get;}
		
		/// <summary>
		/// Has a getter only; the engine supplies the position bookkeeping.
		/// </summary>
		PositionManager PositionManager { get; }

		#region methods
		/// <summary>対象となる仮想サーバを指定する</summary>
		/// <param name="vm">仮想サーバ</param>
		void AddTargetVM(Machine vm);
		
		/// <summary>移動先、あるいは移動元となるサーバーを指定する</summary>
		/// <param name="vms">物理サーバ</param>
		void AddTargetHost(Machine vms);
		
		/// <summary>移動先となるサーバーを指定する</summary>
		/// <param name="vms">物理サーバ</param>
		void AddDestinationHost(Machine vms);
		
		/// <summary>ホームポジション制約適用の作業グループの項目名称を指定する</summary>
		void SetPositionUtil(HomePositionUtil util, string keyword);
		#endregion
		
		/// <summary>起動制御・シャットダウンを伴わない配置を行う</summary>
		Workflow ScheduleInactiveVMs(Workflow wf);
	}
}
