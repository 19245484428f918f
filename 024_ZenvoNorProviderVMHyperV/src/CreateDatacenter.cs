/*
 * Adds a datacenter group under a manager. Under the Cmdb lock it rejects duplicates, gives the
 * group a fresh Guid, marks it managed and writes it to the CMDB.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
	public class CreateDatacenter :
		HyperVManagerOperation,
		ICreateDatacenter
	{
		public PhysicalGroup Datacenter
		{
			get { return datacenter; }
		}

		public CreateDatacenter(Manager manager, PhysicalGroup datacenter) :
			base(manager)
		{
			this.manager = manager;
			this.datacenter = datacenter;
		}

		protected override void WorkerImpl()
		{
			lock (HyperVMutex.Cmdb)
			{
				CheckNotAlreadyExists(Datacenter);

				Datacenter.Uuid = Guid.NewGuid();
				Datacenter.ManagedStatus = ManagedStatus.Managed;

				CmdbUtility.CreateDatacenter( new DatacenterStructure( Datacenter ), manager, NotifyMessage );
			}
		}


		private PhysicalGroup datacenter;
		/// <summary>
		/// Declared with new, so it hides the inherited member; the constructor stores the same
		/// manager that it passes to base.
		/// </summary>
		private new Manager manager;
	}
}
