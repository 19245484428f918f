/*
 * Entry point of the Hyper-V provider module. It claims managers of type WMI and acts as a factory
 * that returns a new operation object per call for collect, add, move and remove host, and
 * datacenter create, delete and modify requests. Protocol listing and checking go to the base
 * class with ManagerType.WMI. The constructor only logs the executing assembly's version at debug
 * level.
 */
using System;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
	/// <summary>
	/// HyperV Provider のクラスです。
	/// </summary>
	[Module("HyperVProvider"
	, RequiredLicenses = (OptionLicenses.Cluster | OptionLicenses.PerformanceManagement)
	)]
	public class HyperVProvider :
		HyperVProviderBase,
		ICollectGroupFactory,
		IAddVMServerFactory,
		IMoveVMServerFactory,
		IRemoveVMServerFactory,
		ICreateDatacenterFactory,
		IDeleteDatacenterFactory,
		IModifyDatacenterFactory,
		IGetProtocolsFactory,
		ICheckProtocolFactory,
		IOperationFactory
	{

		/// <summary>
		/// Creating the provider has no side effect other than a debug log line with the assembly
		/// version.
		/// </summary>
		public HyperVProvider()
		{
			System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

			Logger Info = new Logger(DLevel.Debug);
			Info.Log("Assembly Version: {0}", asm.GetName().Version);
		}


		/// <summary>
		/// Calls to this method are compiled only in builds that define DEBUG; it logs the last
		/// write time of the assembly file.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void CreatedDate(Logger Info, System.Reflection.Assembly asm)
		{
			System.IO.FileInfo fi = new System.IO.FileInfo(asm.Location);
			Info.Log(fi.LastWriteTime.ToString());
		}

		/// <summary>
		/// Only WMI managers are claimed; the WMIHost and ClusterFailoverWMI manager types used by
		/// other operations here do not pass this test.
		/// </summary>
		public override bool IsResponsible(Manager manager)
		{
			return manager.Type == ManagerType.WMI;
		}

		#region ICollectGroupFactory

		/// <summary>
		/// Each factory method here only constructs and returns a fresh operation from its
		/// arguments and does no work itself.
		/// </summary>
		public ICollectGroup CollectGroup(Manager manager, PhysicalGroup physicalGroup)
		{
			return new CollectGroup(manager, physicalGroup);
		}

		#endregion // ICollectGroupFactory members

		#region IAddVMServerFactory

		public IAddVMServer AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new AddVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}

		#endregion // IAddVMServerFactory members

		#region IMoveVMServerFactory

		public IMoveVMServer MoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
		{
			return new MoveVMServer(manager, vmServerManager, vmServerMachine, datacenter);
		}

		#endregion // IMoveVMServerFactory members

		#region IRemoveVMServerFactory

		public IRemoveVMServer RemoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
		{
			return new RemoveVMServer(manager, vmServerManager, vmServerMachine);
		}

		#endregion // IRemoveVMServerFactory members

		#region ICreateDatacenterFactory

		public ICreateDatacenter CreateDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new CreateDatacenter(manager, datacenter);
		}

		#endregion // ICreateDatacenterFactory members

		#region IDeleteDatacenterFactory

		public IDeleteDatacenter DeleteDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new DeleteDatacenter(manager, datacenter);
		}

		#endregion // IDeleteDatacenterFactory members

		#region IModifyDatacenterFactory

		public IModifyDatacenter ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
		{
			return new ModifyDatacenter(manager, datacenter);
		}

		#endregion // IModifyDatacenterFactory members

		#region IGetProtocolsFactory

		public IGetProtocols GetProtocols(Machine machine, ConnectType connectType)
		{
			// Delegates to the base overload and supplies ManagerType.WMI as its manager type;
			// CheckProtocol below does the same.
			return base.GetProtocols(machine, connectType, ManagerType.WMI);
		}

		#endregion // IGetProtocolsFactory members

		#region ICheckProtocolFactory

		public ICheckProtocol CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol)
		{
			return base.CheckProtocol(manager, machine, account, protocol, ManagerType.WMI);
		}

		#endregion // ICheckProtocolFactory members
	}
}
