using System;
using System.Runtime.InteropServices;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
	// libvirt's handles and structures that the DllImports of LibvirtWrapperBase pass to and from
	// libvirt.so.0 (Debian's libvirt0). Widths follow the LP64 C ABI: C "unsigned long" is native
	// width, so those fields are UIntPtr and read through uint properties, as the callers use them.

	/// <summary>virConnectPtr. Closed by LibvirtWrapper through virConnectClose, never on Free.</summary>
	internal sealed class VirConnectPtr : VirStructPtr
	{
		public IntPtr Address { get { return handle; } }

		/// <summary>Forgets the pointer without closing it (the connection is reset).</summary>
		public void Initialize() { SetHandle(IntPtr.Zero); }

		public override void Free() { }

		protected override bool ReleaseHandle() { return true; }
	}

	/// <summary>virDomainPtr.</summary>
	internal sealed class VirDomainPtr : VirStructPtr
	{
		protected override bool ReleaseHandle() { return LibvirtWrapperBase.virDomainFree(handle) == 0; }
	}

	/// <summary>virStoragePoolPtr.</summary>
	internal sealed class VirStoragePoolPtr : VirStructPtr
	{
		protected override bool ReleaseHandle() { return LibvirtWrapperBase.virStoragePoolFree(handle) == 0; }
	}

	/// <summary>virStorageVolPtr.</summary>
	internal sealed class VirStorageVolPtr : VirStructPtr
	{
		protected override bool ReleaseHandle() { return LibvirtWrapperBase.virStorageVolFree(handle) == 0; }
	}

	/// <summary>virNetworkPtr.</summary>
	internal sealed class VirNetworkPtr : VirStructPtr
	{
		protected override bool ReleaseHandle() { return LibvirtWrapperBase.virNetworkFree(handle) == 0; }
	}

	/// <summary>virInterfacePtr.</summary>
	internal sealed class VirInterfacePtr : VirStructPtr
	{
		protected override bool ReleaseHandle() { return LibvirtWrapperBase.virInterfaceFree(handle) == 0; }
	}

	/// <summary>virNodeDevicePtr.</summary>
	internal sealed class VirNodeDevicePtr : VirStructPtr
	{
		protected override bool ReleaseHandle() { return LibvirtWrapperBase.virNodeDeviceFree(handle) == 0; }
	}

	/// <summary>virErrorPtr from virGetLastError: libvirt keeps it (per thread), so Free leaves it.</summary>
	internal sealed class VirErrorPtr : VirStructPtr
	{
		public override void Free() { }

		protected override bool ReleaseHandle() { return true; }

		/// <summary>The error the pointer refers to; an empty error for an invalid pointer.</summary>
		public VirError Value
		{
			get { return IsInvalid ? new VirError() : (VirError)Marshal.PtrToStructure(handle, typeof(VirError)); }
		}

		public string Message { get { return GetMessage(Value); } }

		public static string GetMessage(VirError err)
		{
			return LibvirtWrapperBase.ConvertWithoutFree(err.message);
		}
	}

	/// <summary>virNodeInfo.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal class VirNodeInfo
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string model;
		private UIntPtr memoryKiB;
		public uint cpus;
		public uint mhz;
		public uint nodes;
		public uint sockets;
		public uint cores;
		public uint threads;

		public uint memory { get { return (uint)memoryKiB.ToUInt64(); } }

		public override string ToString()
		{
			return string.Format("model={0} memory={1} cpus={2} mhz={3} nodes={4} sockets={5} cores={6} threads={7}",
				model, memory, cpus, mhz, nodes, sockets, cores, threads);
		}
	}

	/// <summary>virDomainInfo.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class VirDomainInfo
	{
		public VirDomainState state;
		private UIntPtr maxMemKiB;
		private UIntPtr memoryKiB;
		public ushort nrVirtCpu;
		public ulong cpuTime;

		public uint maxMem { get { return (uint)maxMemKiB.ToUInt64(); } }
		public uint memory { get { return (uint)memoryKiB.ToUInt64(); } }

		public override string ToString()
		{
			return string.Format("state={0} maxMem={1} memory={2} nrVirtCpu={3} cpuTime={4}",
				state, maxMem, memory, nrVirtCpu, cpuTime);
		}
	}

	/// <summary>virNodeCPUStats.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct VirNodeCPUStats
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string field;
		public ulong value;
	}

	/// <summary>virNodeMemoryStats.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct VirNodeMemoryStats
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string field;
		public ulong value;
	}

	/// <summary>virVcpuInfo.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct VirVcpuInfo
	{
		public uint number;
		public int state;
		public ulong cpuTime;
		public int cpu;
	}

	/// <summary>virTypedParameterType.</summary>
	internal enum VirTypedParameterType : int
	{
		VIR_TYPED_PARAM_INT = 1,
		VIR_TYPED_PARAM_UINT = 2,
		VIR_TYPED_PARAM_LLONG = 3,
		VIR_TYPED_PARAM_ULLONG = 4,
		VIR_TYPED_PARAM_DOUBLE = 5,
		VIR_TYPED_PARAM_BOOLEAN = 6,
		VIR_TYPED_PARAM_STRING = 7,
	}

	/// <summary>virTypedParameter.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct VirTypedParameter
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string field;
		public VirTypedParameterType type;
		public TypedValue value;
	}

	/// <summary>virSchedParameterType.</summary>
	internal enum VirSchedParameterType : int
	{
		VIR_DOMAIN_SCHED_FIELD_INT = 1,
		VIR_DOMAIN_SCHED_FIELD_UINT = 2,
		VIR_DOMAIN_SCHED_FIELD_LLONG = 3,
		VIR_DOMAIN_SCHED_FIELD_ULLONG = 4,
		VIR_DOMAIN_SCHED_FIELD_DOUBLE = 5,
		VIR_DOMAIN_SCHED_FIELD_BOOLEAN = 6,
	}

	/// <summary>virSchedParameter (one parameter, passed by pointer).</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal class VirSchedParameter
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string field;
		public VirSchedParameterType type;
		public SchedValue value;
	}

	/// <summary>virDomainJobInfo.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class VirDomainJobInfo
	{
		public VirDomainJobType type;
		public ulong timeElapsed;
		public ulong timeRemaining;
		public ulong dataTotal;
		public ulong dataProcessed;
		public ulong dataRemaining;
		public ulong memTotal;
		public ulong memProcessed;
		public ulong memRemaining;
		public ulong fileTotal;
		public ulong fileProcessed;
		public ulong fileRemaining;
	}

	/// <summary>virDomainInterfaceStatsStruct.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class VirDomainInterfaceStatsStruct
	{
		public long rx_bytes;
		public long rx_packets;
		public long rx_errs;
		public long rx_drop;
		public long tx_bytes;
		public long tx_packets;
		public long tx_errs;
		public long tx_drop;
	}

	/// <summary>virStoragePoolInfo.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class VirStoragePoolInfo
	{
		public int state;
		public ulong capacity;
		public ulong allocation;
		public ulong available;
	}

	/// <summary>virStorageVolInfo.</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class VirStorageVolInfo
	{
		public VirStorageVolType type;
		public ulong capacity;
		public ulong allocation;
	}

	/// <summary>virStorageVolType.</summary>
	internal enum VirStorageVolType : int
	{
		VIR_STORAGE_VOL_FILE = 0,
		VIR_STORAGE_VOL_BLOCK = 1,
		VIR_STORAGE_VOL_DIR = 2,
		VIR_STORAGE_VOL_NETWORK = 3,
	}

	/// <summary>virStoragePoolBuildFlags.</summary>
	[Flags]
	internal enum VirStoragePoolBuildFlags : uint
	{
		VIR_STORAGE_POOL_BUILD_NEW = 0,
		VIR_STORAGE_POOL_BUILD_REPAIR = 1,
		VIR_STORAGE_POOL_BUILD_RESIZE = 2,
		VIR_STORAGE_POOL_BUILD_NO_OVERWRITE = 4,
		VIR_STORAGE_POOL_BUILD_OVERWRITE = 8,
	}

	/// <summary>virInterfaceXMLFlags.</summary>
	[Flags]
	internal enum VirInterfaceXMLFlags : uint
	{
		VIR_INTERFACE_XML_INACTIVE = 1,
	}
}
