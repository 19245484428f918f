/*
 * Updates a load-balancer group on a given network device as one action-sequence part. The
 * constructor registers the device-id and LoadBalancerGroup parameters, plus an update lock keyed
 * on the group parameter. Lock validates the device id and adds it as a further lock target by
 * identifier before the base locking runs. Invoke validates both parameters again, builds the
 * provider operation from the id and the group, and runs it through ProviderOperation, logging and
 * rethrowing any exception.
 */
using System;
using System.Collections.Generic;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VSグループ変更パートクラスです。
    /// </summary>
    [AccessibleAttribute]
    public class ModifyLoadBalancerGroup : PartBase
    {
        #region パート定義定数
        /// <summary>パラメタキー NetworkDeviceId</summary>
        private const string NETWORKDEVICEID = "networkDeviceId";

        /// <summary>パラメタキー LoadBalancerGroup</summary>
        private const string LOADBALANCERGROUP = "loadBalancerGroup";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// VSグループ変更パートが使用するパートのパラメタの
        /// 説明の設定をします。
        /// </summary>
        public ModifyLoadBalancerGroup()
        {
            this.PartsDescription = Resource.ModifyLoadBalancerGroup_PartsDescription;      // VSグループ変更の引数

            PartsParamsDescription.Add(NETWORKDEVICEID, new ParamsDescription(Resource.ModifyLoadBalancerGroup_ParamDescription_NetworkDeviceId));
            PartsParamsDescription.Add(LOADBALANCERGROUP, new ParamsDescription(Resource.ModifyLoadBalancerGroup_ParamDescription_LoadBalancerGroup));

            ParamKeyList.Add(new KeyValuePair<string, System.Type>(NETWORKDEVICEID, typeof(Guid)));
            ParamKeyList.Add(new KeyValuePair<string, System.Type>(LOADBALANCERGROUP, typeof(Model.LoadBalancerGroup)));

            // Only the group is locked by parameter key here. The device is added by its id in
            // Lock, once that id has been validated.
            LockTarget.AddLockTargetKey(LOADBALANCERGROUP, LockAction.Update, true);

            EventStart = 3184;      // VSグループ変更処理開始（3184）
            EventEnd = 3185;        // VSグループ変更処理終了（3185）
            EventCancel = 3186;     // VSグループ変更処理中断（3186）
            EventError = 3187;      // VSグループ変更処理異常終了（3187）
        }
        #endregion

        #region オーバーライドされた処理
        /// <summary>
        /// AS実行時に使用されるLock処理です。
        /// </summary>
        public override void Lock()
        {
            // The is test is false both for a missing or null value and for a value of another
            // type, so the cast below cannot fail.
            if ((PartsParams[NETWORKDEVICEID] is Guid) == false)
            {
                ThrowArgumentException(NETWORKDEVICEID);
            }
            Guid networkDeviceId = (Guid)PartsParams[NETWORKDEVICEID];
            // An empty GUID passes the type test but names no device, so it is rejected as well.
            if (networkDeviceId == Guid.Empty)
            {
                ThrowArgumentException(NETWORKDEVICEID);
            }

            // The id is added before base.Lock is called, so it is already among the lock targets
            // when the base locking runs.
            LockTarget.AddLockTargetId(networkDeviceId, ASLockManager.LockAction.Update, true);

            base.Lock();
        }

        /// <summary>
        /// AS実行によって呼び出されるVSグループ変更メソッドです。
        /// </summary>
        public override void Invoke()
        {
            // Invoke repeats the checks from Lock because it reads the parameter again instead of
            // keeping the value Lock validated.
            if ((PartsParams[NETWORKDEVICEID] is Guid) == false)
            {
                ThrowArgumentException(NETWORKDEVICEID);
            }
            Guid networkDeviceId = (Guid)PartsParams[NETWORKDEVICEID];
            if (networkDeviceId == Guid.Empty)
            {
                ThrowArgumentException(NETWORKDEVICEID);
            }
            Model.LoadBalancerGroup loadBalancerGroup = PartsParams[LOADBALANCERGROUP] as Model.LoadBalancerGroup;
            if (loadBalancerGroup == null)
            {
                ThrowArgumentNullException(LOADBALANCERGROUP);
            }

            try
            {
                // オペレーションを生成
                Operation = OperationFactory.UpdateVSRS(networkDeviceId, loadBalancerGroup);
            }
            catch (System.Exception e)
            {
                Logger(DLevel.Trace, e.GetType().Name);
                Logger(DLevel.Trace, e.Message);
                throw;
            }

            // A null from the factory is reported as the group update not being supported, rather
            // than as a failed run.
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.ModifyLoadBalancerGroup_NotSupport);
            }

            try
            {
                // オペレーションを実行
                var providerOperation = new ProviderOperation(this);
                providerOperation.InvokeOperation(Operation);
            }
            catch (System.Exception e)
            {
                Logger(DLevel.Trace, e.GetType().Name);
                Logger(DLevel.Trace, e.Message);
                throw;
            }
        }
        #endregion
    }
}
