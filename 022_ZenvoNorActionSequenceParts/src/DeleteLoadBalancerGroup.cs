/*
 * Deletes a load balancer group on a network device as an action-sequence part. Two parameters are
 * registered: the device id as a Guid and the group object. Lock validates the device id and
 * write-locks the device, while the group is write-locked through the parameter key registered in
 * the constructor. Invoke repeats the id check and requires the group. It then builds a DeleteVSRS
 * operation from the device id and the group's ElementId and runs it through ProviderOperation,
 * logging and rethrowing any exception from either step.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using static ZenvoNor.ActionSequence.ASLockManager;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// 管理対象のロードバランサーグループを削除します
    /// </summary>
    [Accessible]
    public class DeleteLoadBalancerGroup : PartBase
    {
        /// <summary>
        /// NetworkDeviceId
        /// </summary>
        private const string NETWORKDEVICEID = "networkDeviceId";

        /// <summary>
        /// loadBalancerGroup
        /// </summary>
        private const string LOADBALANCERGROUP = "loadBalancerGroup";

        /// <summary>
        /// Initializes a new instance of the DeleteLoadBalancerGroup class.
        /// </summary>
        public DeleteLoadBalancerGroup()
        {
            this.PartsDescription = Resource.DeleteLoadBalancerGroup_PartsDescription;
            this.PartsParamsDescription.Add(NETWORKDEVICEID, new PartBase.ParamsDescription(Resource.DeleteLoadBalancerGroup_ParamDescription_NetworkDeviceId));
            this.PartsParamsDescription.Add(LOADBALANCERGROUP, new PartBase.ParamsDescription(Resource.DeleteLoadBalancerGroup_ParamDescription_LoadBalancerGroup));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(NETWORKDEVICEID, typeof(Guid)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(LOADBALANCERGROUP, typeof(LoadBalancerGroup)));
            // Only the group is locked by key here; the device id is a plain Guid, so Lock adds it
            // by id instead.
            this.LockTarget.AddLockTargetKey(LOADBALANCERGROUP, LockAction.Write, true);

            this.EventStart = 3112;
            this.EventEnd = 3113;
            this.EventCancel = 3114;
            this.EventError = 3115;
        }

        /// <summary>
        /// Lock
        /// </summary>
        public override void Lock()
        {
            // The is-check rejects both a missing value and a value of another type before the
            // unboxing cast below.
            if (!(this.PartsParams[NETWORKDEVICEID] is Guid))        /* 一応nullチェックは入れる */
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }

            Guid networkDeviceId = (Guid)this.PartsParams[NETWORKDEVICEID];

            // Guid.Empty is treated as no device and rejected the same way as a missing value.
            if (networkDeviceId == Guid.Empty)
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }

            this.LockTarget.AddLockTargetId(networkDeviceId, LockAction.Write, true);

            base.Lock();
        }

        /// <summary>
        /// ロードバランサーグループを削除します。
        /// </summary>
        public override void Invoke()
        {
            // The checks are repeated because Invoke reads the parameter again and does not reuse
            // the value read in Lock.
            if (!(this.PartsParams[NETWORKDEVICEID] is Guid))        /* 一応nullチェックは入れる */
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }

            Guid networkDeviceId = (Guid)this.PartsParams[NETWORKDEVICEID];

            if (networkDeviceId == Guid.Empty)
            {
                this.ThrowArgumentException(NETWORKDEVICEID);
            }

            LoadBalancerGroup loadBalancerGroup = this.PartsParams[LOADBALANCERGROUP] as LoadBalancerGroup;
            if (loadBalancerGroup == null)
            {
                this.ThrowArgumentNullException(LOADBALANCERGROUP);
            }

            try
            {
                // The device id and the group's ElementId are the only values passed to the
                // factory.
                this.Operation = OperationFactory.DeleteVSRS(networkDeviceId, loadBalancerGroup.ElementId);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                throw;
            }

            if (this.Operation == null)
            {
                // A null operation means no delete operation is available for this group, and it
                // is reported as not supported.
                this.ThrowNotSupportedException(Resource.DeleteLoadBalancerGroup_NotSupport);
            }

            try
            {
                /* ProvirderCommonの機能を使用して、Providerをコールする */
                ProviderOperation provider = new ProviderOperation(this);
                provider.InvokeOperation(this.Operation);
            }
            catch (Exception ex)
            {
                this.Logger(DLevel.ERROR, ex.GetType().Name);
                this.Logger(DLevel.ERROR, ex.Message);
                throw;
            }
        }
    }
}
