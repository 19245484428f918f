/*
 * Runs the placement simulation over the collected records. Initialize gathers the data, then
 * resets each host's estimated cost, CPU, memory and reserved amounts to measured values, charging
 * each VM's cost to its actual parent. Move and Undo shift a VM's cost, CPU, memory and reserved
 * amounts between hosts' estimates and set SimulatedParent and IsSelected. Undo restores the
 * earlier state only when called after the Move it reverses.
 */
using System.Linq;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// 配置シミュレーション計算に必要な主処理を提供する基底クラスです。
	/// </summary>
	internal class PerformanceSimulator : PerformanceDataCollector
	{
		/// <summary>
		/// Upper bound in percent, 100 by default; the lower bound below defaults to 0.
		/// </summary>
		private int maxUsage = 100;
		/// <summary>
		/// 最大使用率(%指定)を取得または設定します。
		/// </summary>
		public int MaxUsage
		{
			get { return maxUsage; }
			set { maxUsage = value; }
		}

		private int minUsage;
		/// <summary>
		/// 最小使用率(%指定)を取得または設定します。
		/// </summary>
		public int MinUsage
		{
			get { return minUsage; }
			set { minUsage = value; }
		}

		/// <summary>
		/// 配置シミュレーションのための計算を可能にするために内部状態を初期化します。
		/// </summary>
		public virtual void Initialize()
		{
			EngineLogger.Trace1.Log("called");
			RetrieveAll();
			// The complement hook runs after retrieval so it sees the data, and ResetPerfs runs
			// last so the estimates start from the completed values.
			ComplementPerformance();
			ResetPerfs();
		}

		protected virtual void ComplementPerformance()
		{
		}

		protected virtual void ResetPerfs()
		{
			EngineLogger.Trace5.Log("reset performances");
			foreach (var hostPerf in hostPerfs.Values)
			{
				hostPerf.EstimatedCost = 0;
				// Estimated CPU is normalized usage times CPU count; for example, 30 on 4 CPUs
				// gives 120. Move and Undo add and subtract in the same unit.
				hostPerf.EstimatedUsage = hostPerf.NormalizedUsage * hostPerf.CpuCount;
				hostPerf.EstimatedMemoryUsage = hostPerf.MemoryUsage;
				hostPerf.EstimatedReservedCpuMHz = hostPerf.ReservedCpuMHz;
				hostPerf.EstimatedReservedMemorySize = hostPerf.ReservedMemorySize;
				hostPerf.IsSelected = false;
			}
			foreach (var vmPerf in vmPerfs.Values)
			{
				// Cost was zeroed in the loop above, so each host ends with the sum of its VMs'
				// active costs.
				vmPerf.Parent.EstimatedCost += vmPerf.ActiveCost;
				vmPerf.SimulatedParent = vmPerf.Parent;
				vmPerf.IsSelected = false;
			}
		}

		/// <summary>
		/// 指定VMを指定ホスト上へ擬似配置します。
		/// </summary>
		/// <param name="vm"></param>
		/// <param name="to"></param>
		public virtual void Move(VirtualMachinePerformance vm, HostMachinePerformance to)
		{
			HostMachinePerformance from = vm.Parent;
			int cost = vm.ActiveCost;
			// Scaled by the source host's CPU count, and the same figure is added to the target.
			// For example, 20 on a 2-CPU source moves 40 even when the target has 8 CPUs.
			int cpuUsage = vm.NormalizedUsage * from.CpuCount;
			int memoryUsage = GetMemoryUsage(vm);
			int reservedCPU = vm.ReservedCpuMHz;
			int reservedMemory = vm.ReservedMemorySize;
			from.EstimatedCost -= cost;
			from.EstimatedUsage -= cpuUsage;
			from.EstimatedMemoryUsage -= memoryUsage;
			from.EstimatedReservedCpuMHz -= reservedCPU;
			from.EstimatedReservedMemorySize -= reservedMemory;
			to.EstimatedCost += cost;
			to.EstimatedUsage += cpuUsage;
			to.EstimatedMemoryUsage += memoryUsage;
			to.EstimatedReservedCpuMHz += reservedCPU;
			to.EstimatedReservedMemorySize += reservedMemory;
			vm.SimulatedParent = to;
			vm.IsSelected = true;
			// Members of EqGroup follow the VM's placement and selection, but their own costs and
			// usages are not moved here.
			if (vm.EqGroup != null)
			{
				foreach (var tmp in vm.EqGroup)
				{
					tmp.SimulatedParent = to;
					tmp.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// 直前の擬似配置結果を取り消します。
		/// </summary>
		/// <param name="vm"></param>
		public virtual void Undo(VirtualMachinePerformance vm)
		{
			HostMachinePerformance newTo = vm.SimulatedParent;
			HostMachinePerformance newFrom = vm.Parent;
			int cost = vm.ActiveCost;
			// Uses the actual parent's CPU count, as Move does, so the figures cancel exactly.
			int cpuUsage = vm.NormalizedUsage * newFrom.CpuCount;
			int memoryUsage = GetMemoryUsage(vm);
			int reservedCPU = vm.ReservedCpuMHz;
			int reservedMemory = vm.ReservedMemorySize;
			newTo.EstimatedCost -= cost;
			newTo.EstimatedUsage -= cpuUsage;
			newTo.EstimatedMemoryUsage -= memoryUsage;
			newTo.EstimatedReservedCpuMHz -= reservedCPU;
			newTo.EstimatedReservedMemorySize -= reservedMemory;
			newFrom.EstimatedCost += cost;
			newFrom.EstimatedUsage += cpuUsage;
			newFrom.EstimatedMemoryUsage += memoryUsage;
			newFrom.EstimatedReservedCpuMHz += reservedCPU;
			newFrom.EstimatedReservedMemorySize += reservedMemory;
			vm.SimulatedParent = newFrom;
			vm.IsSelected = false;
			if (vm.EqGroup != null)
			{
				foreach (var tmp in vm.EqGroup)
				{
					tmp.SimulatedParent = newFrom;
					tmp.IsSelected = false;
				}
			}
		}

		/// <summary>
		/// VMパフォーマンスから消費メモリ量を取得します。
		/// </summary>
		/// <param name="vmPerf"></param>
		/// <returns></returns>
		protected virtual int GetMemoryUsage(VirtualMachinePerformance vmPerf)
		{
			// A negative usage is treated as unknown: the memory size is used instead, or 0 when
			// that is negative too.
			if (vmPerf.MemoryUsage < 0)
			{
				return vmPerf.MemorySize >= 0 ? vmPerf.MemorySize : 0;
			}
			return vmPerf.MemoryUsage;
		}
	}
}
