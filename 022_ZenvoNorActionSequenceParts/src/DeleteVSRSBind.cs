/*
 * A Part that removes the binding between a load balancer group's virtual server and a real
 * server, the latter given by a ServerDefinition and an IpAddressDefinition. ValidateParameter
 * reads the three parameters into fields and resolves the network device from the load balancer
 * group; Lock and Invoke both call it, so the fields are filled whichever runs first. Lock adds
 * the device, server definition and IP definition as lock targets before calling the base lock,
 * and Invoke builds the provider operation from the four identifiers and runs it through
 * TryOperation. Exceptions from the provider are left to propagate.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class DeleteVSRSBind : PartBase
    {
        /// <summary>パラメータキー：ロードバランサーグループ</summary>
        private const string LOADBALANCERGROUP = "LoadBalancerGroup";
        /// <summary>パラメータキー：Replica対象</summary>
        private const string SERVERDEFINITION = "ServerDefinition";
        /// <summary>パラメータキー：内部NIC対象</summary>
        private const string IPADDRESSDEFINITION = "IpAddressDefinition";

        /// <summary>
        /// Resolved from lbGroup by ValidateParameter rather than passed as a parameter; its
        /// Identifier is both locked and sent to the operation.
        /// </summary>
        private NetworkDevice device;
        private LoadBalancerGroup lbGroup;
        private ServerDefinition serverDef;
        private IpAddressDefinition ipDef;

        /// <summary>
        /// <see cref="DeleteVSRSBind"/> クラスのインスタンスを初期化します。
        /// </summary>
        public DeleteVSRSBind()
        {
            this.PartsDescription = Resource.DeleteVSRSBind_PartsDescription;

            //パラメータ設定
            this.PartsParamsDescription.Add(LOADBALANCERGROUP, new ParamsDescription(Resource.DeleteVSRSBind_ParamDescription_LoadBalancerGroup));
            this.PartsParamsDescription.Add(SERVERDEFINITION, new ParamsDescription(Resource.DeleteVSRSBind_ParamDescription_ServerDefinition));
            this.PartsParamsDescription.Add(IPADDRESSDEFINITION, new ParamsDescription(Resource.DeleteVSRSBind_ParamDescription_IpAddressDefinition));

            //指定されたパラメータがあるか
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(LOADBALANCERGROUP, typeof(LoadBalancerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ServerDefinition)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(IPADDRESSDEFINITION, typeof(IpAddressDefinition)));

            // The load balancer group is locked by parameter key here; the other objects are
            // locked by identifier in Lock, once ValidateParameter has resolved them.
            LockTarget.AddLockTargetKey(LOADBALANCERGROUP, LockAction.DELETE, true);

            //Partのステータス
            this.EventStart = 3320; // DeleteVSRSBind を開始しました
            this.EventEnd = 3321;   // DeleteVSRSBind を完了しました
            this.EventCancel = 3322;// DeleteVSRSBind を取消しました
            this.EventError = 3323; // DeleteVSRSBind で問題が発生しました
        }

        /// <summary>
        /// Partのロック。
        /// </summary>
        public override void Lock()
        {
            // Must run before the lock ids are added: device, serverDef and ipDef stay null until
            // it fills them.
            ValidateParameter();

            // ロードバランサーグループの削除のために、指定されたネットワークデバイスをロックする。
            this.LockTarget.AddLockTargetId(this.device.Identifier, LockAction.DELETE_CHILD, true);
            // The server definition is locked with DELETE_CHILD like the device, while the IP
            // definition itself gets a DELETE lock.
            this.LockTarget.AddLockTargetId(this.serverDef.Identifier, LockAction.DELETE_CHILD, true);
            this.LockTarget.AddLockTargetId(this.ipDef.Identifier, LockAction.DELETE, true);
            // The base lock runs last, so the ids added above are already registered when it runs.
            base.Lock();
        }

        /// <summary>
        /// Partの処理。
        /// </summary>
        public override void Invoke()
        {
            // Parameters are read again here, so Invoke does not depend on Lock having been called
            // on this instance.
            ValidateParameter();

            ProviderOperation providerOperation = new ProviderOperation(this);

            Logger(DLevel.TRACE, "DeleteVSRSBind(Device:{0}/VSName:{1}/VSIP:{2}/RSName:{3}/RSIP:{4}]",
                device.Name, lbGroup.VirtualServerName, lbGroup.VirtualIpAddress,
                serverDef.HostName, ipDef.IpAddress);

            //プロバイダー作成
            Operation = OperationFactory.DeleteVSRSBind(device.Identifier, lbGroup.Identifier, serverDef.Identifier, ipDef.Identifier);
            // Operation is assigned just above; TryOperation checks it for null before using it.
            this.TryOperation(providerOperation);
        }

        /// <summary>
        /// Providerの実行。
        /// </summary>
        /// <param name="providerOperation"></param>
        private void TryOperation(ProviderOperation providerOperation)
        {
            // OperationFactoryで対応するOperationが見つからない場合は、処理を中止
            // NotSupportedExceptionに処理を任せる
            if (Operation == null)
            {
                ThrowNotSupportedException(Resource.DeleteVSRSBind_NotSupport);
            }

            // Providerの実行
            // 例外処理はPartsEngineが行う
            providerOperation.InvokeOperation((IDeleteVSRSBind)Operation);
        }

        /// <summary>
        /// Partのパラメータを取得・検証する。
        /// </summary>
        private void ValidateParameter()
        {
            // An as cast yields null for a missing or wrongly typed value, and each null stops
            // with an ArgumentNullException naming its key.
            lbGroup = (this.PartsParams[LOADBALANCERGROUP]) as LoadBalancerGroup;
            if (lbGroup == null)
            {
                ThrowArgumentNullException(LOADBALANCERGROUP);
            }
            serverDef = (this.PartsParams[SERVERDEFINITION]) as ServerDefinition;
            if (serverDef == null)
            {
                ThrowArgumentNullException(SERVERDEFINITION);
            }
            ipDef = (this.PartsParams[IPADDRESSDEFINITION]) as IpAddressDefinition;
            if (ipDef == null)
            {
                ThrowArgumentNullException(IPADDRESSDEFINITION);
            }

            //ネットワークデバイス
            this.device = NetworkOperationUtl.GetNetworkDevice(lbGroup);
            if (this.device == null)
            {
                // ネットワークデバイスの指定がない場合には失敗として処理を終了する。
                ThrowFailOperationException(Resource.DeleteVSRSBind_FailedToGettingNetworkDevice);
            }
        }
    }
}
