/*
 * Deletes a datacenter through a provider operation. The datacenter is first re-read from the data
 * store, and the deletion is refused when any machine in it is a hypervisor cluster. Locking is
 * declared in the constructor by parameter key with Exclusion, and no Lock override is defined.
 */
using System;
using System.Collections.Generic;
using DataAccess = ZenvoNor.DataAccess;
using Model = ZenvoNor.Model;
using Provider = ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
     /// <summary>
     /// Part to delete a datacenter.
     /// </summary>
    [AccessibleAttribute]
    public class DeleteDataCenter : PartBase
    {
        #region Resource Key of Parameters
        private const string DATACENTER = "datacenter";
        #endregion

        #region field
        private Model.PhysicalGroup datacenter = null;
        #endregion

        #region Constructor

        /// <summary>
        /// A constructor
        /// </summary>
        public DeleteDataCenter()
            : base()
        {
            // Description of Part
            this.PartsDescription = Resource.DeleteDataCenter_PartsDescription;

            // Description of parameters
            this.PartsParamsDescription.Add(DATACENTER, new ParamsDescription(Resource.DeleteDataCenter_Param_DATACENTER));

            // Registration of parameters type
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DATACENTER, typeof(Model.PhysicalGroup)));
            // Locks by parameter key rather than by identifier, so the lock uses whatever
            // datacenter is passed under this key.
            this.LockTarget.AddLockTargetKey(DATACENTER, ASLockManager.LockAction.Exclusion, true);

            // Event identifiers for start, end, cancel and error, the block right after
            // CreateVLAN's.
            this.EventStart = 3092;
            this.EventEnd = 3093;
            this.EventCancel = 3094;
            this.EventError = 3095;
        }
        #endregion

        #region Public method

        /// <summary>
        /// Execute function of a Part.
        /// </summary>
        public override void Invoke()
        {
            ValidateParameter();

            // A missing provider is reported before the cluster check, so an unsupported
            // datacenter fails with NotSupported even if it contains clusters.
            this.Operation = Provider.OperationFactory.DeleteDatacenter(datacenter);
            if (null == this.Operation)
            {
                // Error notice if the execution Provider cannot be found.
                ThrowNotSupportedException(Resource.DeleteDataCenter_NotSupport);
            }

            // Runs before the operation starts, so a datacenter containing a cluster is never
            // passed to the provider.
            CheckDataCenter();

            try
            {
                // Failures are logged, turned into a status naming the datacenter, and rethrown.
                ProviderOperation po = new ProviderOperation(this);
                po.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                this.StatusDescription = string.Format(Resource.DeleteDataCenter_Fail, datacenter.Name);
                throw;
            }
        }
        #endregion

        #region private method

        /// <summary>
        /// Validates the parameter.
        /// </summary>
        private void ValidateParameter()
        {
            // The parameter must be a PhysicalGroup with a non-empty identifier.
            datacenter = this.PartsParams[DATACENTER] as Model.PhysicalGroup;
            if (datacenter == null || datacenter.Identifier == Guid.Empty)
            {
                base.ThrowArgumentException(Resource.Part_DatacenterInfo);
            }
            
            // Replaces the parameter with the stored record, so deletion and the cluster check use
            // current data; a datacenter no longer stored fails here.
            datacenter = DataAccess.PhysicalGroup.Read(datacenter.Identifier);
            if (datacenter == null || datacenter.Identifier == Guid.Empty)
            {
                this.Logger(DLevel.FATAL, "latest datacenter infomation is Invalid");
                base.ThrowArgumentException(Resource.Part_DatacenterInfo);
            }

        }
        
        /// <summary>
        /// Checks the data center.
        /// </summary>
        private void CheckDataCenter()
        {
            // Throws on the first machine whose type includes the hypervisor cluster flag and
            // names it in the message; an empty datacenter passes.
            foreach (Model.Machine vm in DataAccess.Machine.Enumerate(datacenter))
            {
                if ((vm.Type & MachineType.HypervisorCluster) == MachineType.HypervisorCluster)
                {
                    base.ThrowFailOperationException(string.Format(Resource.DeleteDataCenter_CannotExecute, vm.Name));
                }
            }
        }
        #endregion
    }
}
