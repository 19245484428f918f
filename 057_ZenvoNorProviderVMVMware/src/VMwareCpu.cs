/*
 * Converts CPU data from the VMware API into processor part models, either as one entry for a
 * virtual machine or as one entry per hardware thread for a host. The VM path reads the vCPU count
 * and CPU allocation, turning share levels, limit and reservation into model fields. The host path
 * reads the package description and clock speed. CreateCpuProfile later reads these model fields
 * back into a resource allocation profile. Both Convert methods log and return whatever list they
 * have built if construction throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
	public class VMwareCpu : PartsStructure
	{
		/// <summary>
		/// One part stands for all of the VM's vCPUs: Quantity carries the count, and
		/// ConvertMetrics fills ShareValue, Limit and Reservation from the VM's CPU allocation.
		/// </summary>
		VMwareCpu(VirtualMachine vm)
		{
			Model.Uuid = Guid.Empty;
			Model.Name = "VirtualCPU";
			Model.Product = "VMware Virtual CPU";
			Model.Version = string.Empty;
			Model.HardwareStatus = HardwareStatus.Other;
			Model.ManagedStatus = ManagedStatus.Unmanaged;

			Model.Type = PartsType.Processor;
			Model.Spec = 0;
			Model.Location = "0";
			Model.Address = null;

			Model.Quantity = vm.CPU;

			ConvertMetrics(this, vm);
		}

		// host
		VMwareCpu(HostSystem host, int id)
		{
			Model.Uuid = Guid.Empty;
			Model.Name = "cpu" + id;
			Model.ShareValue = "normal";   // デフォルト値が通知されないので、足しておく
			try
			{
				// Only the first CPU package's description is used. If the array is null or empty,
				// the exception is logged and Product stays unset.
				Model.Product = host.Hardware.cpuPkg[0].description;
			}
			catch (Exception)
			{
				Logger.Information.Error("Failed to get CPU Product.");
			}
			Model.Version = string.Empty;
			Model.HardwareStatus = HardwareStatus.Other;
			Model.ManagedStatus = ManagedStatus.Unmanaged;

			Model.Type = PartsType.Processor;
			Model.Spec = ConvertClockInMHz(host);
			Model.Location = id.ToString();
			Model.Address = null;
		}

		/// <summary>
		/// Copies the model's quantity, share, limit and reservation into a processor allocation
		/// profile. ShareValue is expected to hold a number as text, which ConvertMetrics writes.
		/// </summary>
		internal ResourceAllocationBase CreateCpuProfile()
		{
			ResourceAllocationBase profile = new ResourceAllocationBase();
			profile.ResourceType = ResourceType.Processor;
			profile.VirtualQuantity = Model.Quantity;
			int weight = 1000;
			int.TryParse(Model.ShareValue, out weight);
			profile.Weight = weight;
			profile.Limit = Model.Limit;
			profile.Reservation = Model.Reservation;
			return (profile);
		}

		/// <summary>
		/// Fields written before an exception keep their values, so a failure while reading the
		/// reservation still leaves the share and limit set.
		/// </summary>
		void ConvertMetrics(VMwareCpu cpu, VirtualMachine vm)
		{
			try
			{
				// The zero check keeps ConvertShare's custom branch from dividing by a zero CPU
				// count.
				if (vm.CPU != 0)
				{
					int shareValue = ConvertShare(vm.CpuAllocation.shares, vm.CPU);
					cpu.Model.ShareValue = shareValue.ToString();
				}
				cpu.Model.Limit = (int)vm.CpuAllocation.limit;
				if (cpu.Model.Limit == -1)
				{
					// 値が入っていないときは、設定値がない扱いとする
					// 現在のvSphereでは、何も入っていないときに-1が表示される
					cpu.Model.Limit = 0;
				}
				cpu.Model.Reservation = (int)vm.CpuAllocation.reservation;
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
				return;
			}
			return;
		}

		/// <summary>
		/// Returns a per-CPU share. For a custom level, the VM's total shares are split evenly:
		/// 4000 shares on 4 vCPUs gives 1000. The named levels map to fixed values of 2000, 1000
		/// and 500. A null info or an unrecognised level gives 0.
		/// </summary>
		internal static int ConvertShare(SharesInfo info, int numCPU)
		{
			if (info == null)
			{
				Logger.Information.Trace1("info is null.");
				return (0);
			}
			if (SharesLevel.custom.Equals(info.level))
			{
				return (info.shares / numCPU);  // customの場合はVMのシェアを返す
			}
			if (SharesLevel.high.Equals(info.level))
			{
				return (2000);
			}
			if (SharesLevel.normal.Equals(info.level))
			{
				return (1000);
			}
			if (SharesLevel.low.Equals(info.level))
			{
				return (500);
			}
			Logger.Information.Trace1("level is unknown.");
			return (0);
		}

		static int CpuNum(HostSystem host)
		{
			int num = 0;
			try
			{
				num = host.Hardware.cpuInfo.numCpuThreads;
			}
			catch (Exception e)
			{
				Logger.Information.Error("host cpu num failed : " + e.Message);
				// CPUの個数が取得できなかったとしても、処理は継続する
			}
			// Returns at least 1, so a host with an unreadable or zero thread count still yields
			// one CPU part.
			return (num > 0) ? num : 1;
		}

		static int ConvertClockInMHz(HostSystem host)
		{
			// CPUのクロック数を取得し、
			// 端数を切り捨ててHzからMHzに変換して保持する
			if (host.Hardware != null && host.Hardware.cpuInfo != null)
			{
				// Integer division drops the fraction: 2,400,000,000 Hz becomes 2400 MHz. If the
				// hardware data is missing, the result is 0.
				return (int)(host.Hardware.cpuInfo.hz / 1000000L);
			}
			return (0);
		}

		internal static VMwareCpu[] Convert(VirtualMachine vm)
		{
			Logger.Information.Trace5("called : " + vm.Name);

			List<VMwareCpu> cpus = new List<VMwareCpu>();
			try
			{
				VMwareCpu cpu = new VMwareCpu(vm);
				cpus.Add(cpu);
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
			}
			return (cpus.ToArray());
		}

		internal static VMwareCpu[] Convert(HostSystem host)
		{
			Logger.Information.Trace5("called : " + host.Name);

			List<VMwareCpu> cpus = new List<VMwareCpu>();
			try
			{
				// One part is created per hardware thread, not per core or socket.
				int num = CpuNum(host);
				for (int cpuId = 0; cpuId < num; cpuId++)
				{
					cpus.Add(new VMwareCpu(host, cpuId));
				}
			}
			catch (Exception e)
			{
				Logger.Information.Error(e.Message);
			}
			return (cpus.ToArray());
		}
	}
}
