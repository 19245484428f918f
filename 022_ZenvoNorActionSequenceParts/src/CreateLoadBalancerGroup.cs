/*
 * Creates a load balancer group on a network device as one step of an action sequence. The
 * parameters are a non-empty Guid device id and a LoadBalancerGroup. Lock checks the id and takes
 * a read lock on that device, while Invoke checks it again, builds an operation through
 * OperationFactory.CreateVSRS and runs it via ProviderOperation. Errors from building or running
 * the operation are logged with their type name and message and rethrown.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Create LoadBalancerGroup
    /// </summary>
    [Accessible()]
    public class CreateLoadBalancerGroup : PartBase
    {
        #region Const
        private const string NETWORKDEVICEID = "networkDeviceId";
        private const string LOADBALANCERGROUP = "loadBalancerGroup";
        #endregion

        #region Property

        #endregion

        #region Constructor
        public CreateLoadBalancerGroup()
        {
            this.PartsDescription = Resource.CreateLoadBalancerGroup_PartsDescription;
            // Each parameter gets a description and an expected type under the same key.
            this.PartsParamsDescription.Add(NETWORKDEVICEID, new PartBase.ParamsDescription(Resource.CreateLoadBalancerGroup_ParamDescription_NetworkDeviceId));
            this.PartsParamsDescription.Add(LOADBALANCERGROUP, new PartBase.ParamsDescription(Resource.CreateLoadBalancerGroup_ParamDescription_LoadBalancerGroup));
            ParamKeyList.Add(new KeyValuePair<String, Type>(NETWORKDEVICEID, typeof(Guid)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(LOADBALANCERGROUP, typeof(LoadBalancerGroup)));
            //Event Code
            this.EventStart = 3076;
            this.EventEnd = 3077;
            this.EventCancel = 3078;
            this.EventError = 3079;
        }
        #endregion

        #region Action Sequence method

        public override void Lock()
        {
            // The is test rejects a null value or one of another type before the unboxing cast
            // below, and the empty Guid is rejected after it.
            if (!(this.PartsParams[NETWORKDEVICEID] is Guid))
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }
            Guid networkDeviceId = (Guid)this.PartsParams[NETWORKDEVICEID];
            if (networkDeviceId == Guid.Empty)
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }
            // Only a read lock is taken on the device, keyed by its id.
            this.LockTarget.AddLockTargetId(networkDeviceId, LockAction.READ,true);
            base.Lock();
        }

        public override void Invoke()
        {
            // Invoke repeats Lock's id check because it reads the parameter again itself.
            if (!(this.PartsParams[NETWORKDEVICEID] is Guid))
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }
            Guid networkDeviceId = (Guid)this.PartsParams[NETWORKDEVICEID];
            if (networkDeviceId == Guid.Empty)
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }
            // A missing group or a value of another type becomes null and is reported as a null
            // argument.
            LoadBalancerGroup loadBalancerGroup = this.PartsParams[LOADBALANCERGROUP] as LoadBalancerGroup;
            if (loadBalancerGroup == null)
            {
                this.ThrowArgumentNullException(LOADBALANCERGROUP);
            }
            try
            {
                this.Operation = OperationFactory.CreateVSRS(networkDeviceId, loadBalancerGroup);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);
                throw;
            }
            // A factory result of null is reported as unsupported rather than run.
            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.CreateLoadBalancerGroup_NotSupport);
            }
            try
            {
                // ProviderOperation is bound to this part to run the operation; any failure is
                // logged and rethrown unchanged.
                ProviderOperation nop = new ProviderOperation(this);
                nop.InvokeOperation<IOperation>(this.Operation);
            }
            catch (Exception e)
            {
                this.Logger(DLevel.ERROR, e.GetType().Name);
                this.Logger(DLevel.ERROR, e.Message);
                throw;
            }
        }
        #endregion
    }
}
