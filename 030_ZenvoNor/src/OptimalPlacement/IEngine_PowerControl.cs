/*
 * Declares the startup and reboot engine, fed target VMs with their candidate hosts.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
	public interface IEngine_PowerControl : IEngine_ImmediateVMPlacement, IMultipleMachinesParts
	{
		/// <summary>
		/// Each VM brings its own hosts and balance policy.
		/// </summary>
		void AddTargetVMAndCandidateHosts(VirtualMachinePerformance vm, ICollection<Machine> candidateHosts, BalancePolicy balancePolicy);
		
		void AddAdditionalCandidateHost(Machine candidateHost);
	}
}
