/*
 * Creates an edge cache replica VM by copying the master replica of a scenario image onto a given
 * datastore of a VM server. Invoke builds a Machine that carries only a generated name, looks up
 * the master replica in the configuration database, runs a CopyVM operation through TryOperation,
 * and then records in a committed transaction that the new VM is connected to the image.
 * GetReplicaVmByDatastore looks up a replica of the same image by the datastore's name.
 * GetMasterReplicaVM does the same lookup with no datastore name.
 */
using System;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using MachineAccessor = ZenvoNor.ConfigurationManagement.Dao.Machine;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class CreateEdgeCacheReplicaUnit : ReplicaControlUnitBase
    {
        private Scenario template;
        private ScenarioImage image;
        private DiskPartition datastore;     // ストレージパーティション

        public Scenario Template
        {
            get { return this.template; }
        }

        public ScenarioImage Image
        {
            get { return this.image; }
        }

        public DiskPartition Datastore
        {
            get { return this.datastore; }
        }

        public CreateEdgeCacheReplicaUnit(PartBase caller, Scenario template, ScenarioImage image, DiskPartition datastore)
            : base(caller)
        {
            this.template = template;
            this.image = image;
            this.datastore = datastore;

            // Initialize only writes trace lines for whichever of template, image and datastore
            // are present. Null arguments are not rejected here.
            this.Initialize();
        }

        public Machine Invoke(Manager vmsManager)
        {
            if (vmsManager == null)
            {
                throw new ArgumentException("vmsManager is invalid.");
            }

            Machine newEdgeCacheVmData = CreateEdgeCacheReplicaData(this.template, this.image, vmsManager);
            Machine replicaVmOnVms     = GetMasterReplicaVM();
            // The copy goes from the master replica to a machine that carries only the generated
            // name, and it lands on this unit's datastore.
            this.operation = OperationFactory.CopyVM(newEdgeCacheVmData, replicaVmOnVms, vmsManager, this.datastore, true);

            if (this.operation == null)
            {
                throw new NotSupportedException("CopyVM Operation.");
            }

            this.TryOperation();

            // The VM taken from the copy operation, not newEdgeCacheVmData, is the one linked to
            // the image and returned.
            Machine createdEdgeCacheVm = ((ICopyVM)this.operation).VM;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                MachineAccessor machineAccessor = transaction.GetDao<MachineAccessor>();

                // The link between image and VM is written inside the transaction, and Commit is
                // called before the using block disposes it.
                machineAccessor.Connect(this.image, createdEdgeCacheVm);

                transaction.Commit();
            }

            return createdEdgeCacheVm;
        }

        public Machine GetReplicaVmByDatastore()
        {
            // Without a datastore name there is nothing to match on, so the database lookup is
            // skipped and null is returned.
            if (string.IsNullOrEmpty(this.datastore.Name))
            {
                return null;
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                MachineAccessor machineAccessor = transaction.GetDao<MachineAccessor>();

                return machineAccessor.GetReplicaVM(this.image, this.datastore.Name);
            }
        }

        public Machine GetMasterReplicaVM()
        {
            Machine masterReplica = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                MachineAccessor machineAccessor = transaction.GetDao<MachineAccessor>();

                // Passes null where GetReplicaVmByDatastore passes a datastore name. An empty
                // result is turned into a FailOperationException, so this method never returns
                // null.
                masterReplica = machineAccessor.GetReplicaVM(this.image, null);
            }

            if (masterReplica == null)
            {
                throw new FailOperationException(Resource.MasterReplicaNotFound);
            }

            return masterReplica;
        }


        private Machine CreateEdgeCacheReplicaData(Scenario template, ScenarioImage image, Manager vmsManager)
        {
            ReplicaNameBuilder rnb = new ReplicaNameBuilder();

            // The template argument is not used. The name comes from the image and the VM server
            // manager, and the returned Machine carries only that name.
            string edgeCacheVmName = rnb.CreateEdgeReplicaVmName(image, vmsManager);

            return new Machine { Name = edgeCacheVmName };
        }

        private void Initialize()
        {
            if (this.template != null && this.template.ManagedName != null)
            {
                this.Trace3("Template[{0}]", this.template.ManagedName);
            }

            if (this.image != null && this.image.Name != null)
            {
                this.Trace3("Image[{0}]", this.image.Name);
            }

            if (this.datastore != null && this.datastore.Name != null)
            {
                this.Trace3("Datastore[{0}]", this.datastore.Name);
            }
        }
    }
}
