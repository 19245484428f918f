/*
 * Builds the parts-group model that holds a machine's CPU topology and, for virtual machines, its
 * parts collection. A VM has no sockets or cores, so both are 0 and its vCPU count fills the
 * thread and logical CPU counts. A host takes packages, cores and threads from its CPU info. Both
 * Convert methods log and return null if construction throws, for example when the host's hardware
 * data is missing.
 */
using System;

using ZenvoNor.Model;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwarePartsGroup : PartsGroupStructure
	{
		VMwarePartsGroup(VirtualMachine vm)
		{
			Model.Uuid = Guid.Empty;
			Model.Name = "parts group";
			Model.Type = PartsGroupType.Simple;
			Model.Size = string.Empty;
			Model.CpuSockets = 0;
			Model.CpuCores = 0;
			Model.CpuThreads = vm.CPU;
			Model.LogicalCpus = vm.CPU;
			Model.HardwareStatus = HardwareStatus.Other;
			Model.PowerStatus = PowerStatus.Unknown;
			Model.ManagedStatus = ManagedStatus.Unmanaged;
		}

		VMwarePartsGroup(HostSystem host)
		{
			Model.Uuid = Guid.Empty;
			Model.Name = "parts group";
			Model.Type = PartsGroupType.Simple;
			Model.Size = string.Empty;
			Model.CpuSockets = host.Hardware.cpuInfo.numCpuPackages;
			Model.CpuCores = host.Hardware.cpuInfo.numCpuCores;
			Model.CpuThreads = host.Hardware.cpuInfo.numCpuThreads;
			// Logical CPUs take the thread count.
			Model.LogicalCpus = host.Hardware.cpuInfo.numCpuThreads;
			Model.HardwareStatus = HardwareStatus.Other;
			Model.PowerStatus = PowerStatus.Unknown;
			Model.ManagedStatus = ManagedStatus.Unmanaged;
		}

		internal static VMwarePartsGroup Convert(VirtualMachine vm)
		{
			Logger.Information.Trace5("called : " + vm.Name);
			try
			{
				VMwarePartsGroup result = new VMwarePartsGroup(vm);
				return (result);
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
			}
			return (null);
		}

		internal static VMwarePartsGroup Convert(HostSystem host)
		{
			Logger.Information.Trace5("called : " + host.Name);
			try
			{
				VMwarePartsGroup result = new VMwarePartsGroup(host);
				return (result);
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
			}
			return (null);
		}
	}
}
