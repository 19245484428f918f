/*
 * Unbinds one server address from a load balancer group. It removes that address's real server
 * from the group's virtual server on the device and drops the relation in the configuration
 * database. Worker runs DeleteLBRealServer under the operation lock. That method checks parameters
 * and the delete-pending flag, opens SSH, and deletes the matching real server if the device has
 * one. It then disconnects the relation in a committed transaction, with SSHClose in finally. No
 * segment or duplicate check is made.
 */
using System;
using System.Globalization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 仮想サーバ割当解除オペレーションクラス
    /// </summary>
    public class DeleteVSRSBind : SLBOperationBase, IDeleteVSRSBind
    {
        /// <summary>
        /// ネットワーク装置オブジェクト
        /// </summary>
        private ZenvoNor.Model.NetworkDevice device;
        /// <summary>
        /// ロードバランサグループオブジェクト
        /// </summary>
        private ZenvoNor.Model.LoadBalancerGroup lbGroup;
        /// <summary>
        /// サーバ定義オブジェクト
        /// </summary>
        private ZenvoNor.Model.ServerDefinition serverDef;
        /// <summary>
        /// IPアドレス情報オブジェクト
        /// </summary>
        private ZenvoNor.Model.IpAddressDefinition ipDef;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">Managerオブジェクト</param>
        /// <param name="device">ネットワーク装置オブジェクト</param>
        /// <param name="lbGroup">ロードバランサグループオブジェクト</param>
        /// <param name="serverDef">サーバ定義オブジェクト</param>
        /// <param name="ipDef">IPアドレス情報オブジェクト</param>
        public DeleteVSRSBind(ZenvoNor.Model.Manager manager, ZenvoNor.Model.NetworkDevice device,
            ZenvoNor.Model.LoadBalancerGroup lbGroup, ZenvoNor.Model.ServerDefinition serverDef,
            ZenvoNor.Model.IpAddressDefinition ipDef)
            : base(manager)
        {
            // References are stored as given; only NetworkDevice and LoadBalancerGroup go through
            // CheckParameter later.
            this.device = device;
            this.lbGroup = lbGroup;
            this.serverDef = serverDef;
            this.ipDef = ipDef;
        }

        /// <summary>
        /// オペレーション作業を実行する
        /// </summary>
        protected override void Worker()
        {
            lock (OperationLockObject)
            {
                DeleteLBRealServer();
            }
        }

        /// <summary>
        /// ロードバランサ機器のリアルサーバ削除オペレーション
        /// </summary>
        private void DeleteLBRealServer()
        {
            //パラメータチェック
            CheckParameter(NetworkDevice);//03
            CheckParameter(LoadBalancerGroup);//03

            Logger.StartLog(Utility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationDeleteRealServer, GetParameterString(LoadBalancerGroup)), out ProcessTime);                                                                 //11
            Logger.DebugLog(Utility.GetMethodName(), ZenvoNor.DLevel.PARAMETER, GetParameterString(LoadBalancerGroup, ServerDefinition, IpAddressDefinition));

            // Only the delete-pending check runs, logged at DLevel.BRANCH; with no segment check,
            // an address outside the group's segment still reaches the device step.
            CheckArgumentParameter();//08 

            SetProgressPercentage(Utility.GetMethodName(), 25);

            // Opened outside the try: if it fails, the SSHClose in finally is not run.
            SSHOpen();//03
            SetProgressPercentage(Utility.GetMethodName(), 50);

            try
            {
                LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
                // The device is changed only when this lookup finds the group's virtual server
                // holding this server and address, and GetRealServer then returns a real server.
                // When the lookup fails or returns null, nothing is sent to the device.
                if (ContainsVirtualServer(LoadBalancerGroup, ServerDefinition, IpAddressDefinition, table))
                {
                    RealServer rs = GetRealServer(LoadBalancerGroup, ServerDefinition, IpAddressDefinition, table);
                    //リアルサーバ削除オペレーションを実行する
                    if (rs != null)
                    {
                        DeleteRealServer(LoadBalancerGroup, rs);//14                        
                    }
                }
                else
                {
                    // The skip is only traced; the relation below is still removed, so the unbind
                    // completes in the database even when the device held no such real server.
                    Logger.DebugLog(Utility.GetMethodName(), ZenvoNor.DLevel.FLOW, string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipDeleteCommand));
                }

                using (ZenvoNor.ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    // Runs after the device step in both branches; because Commit is the final
                    // call, the relation change is committed only if
                    // DisconnectLoadBalancerGroupRelation returns normally.
                    DisconnectLoadBalancerGroupRelation(tran, LoadBalancerGroup, ServerDefinition, IpAddressDefinition);
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                //スローされた例外情報をエラーログに記録する(コードガイドライン9)
                ThrowOperationException(
                    string.Format(
                    CultureInfo.CurrentCulture, 
                    Resources.ErrorOperation, Resources.OperationDeleteRealServer, GetParameterString(LoadBalancerGroup), ex.Message), ex);
            }
            finally
            {
                SSHClose();
            }
            // Progress reaches 100 only after the try block completes without an exception
            // escaping it.
            SetProgressPercentage(Utility.GetMethodName(), 100);
            // Reports address:DefaultRealServerPort and VirtualIpAddress:VirtualPort;
            // DefaultRealServerPort 8080 gives an endpoint ending ":8080", the same form the
            // registration message uses.
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteRealServer, string.Format("{0}:{1}",IpAddressDefinition.IpAddress,LoadBalancerGroup.DefaultRealServerPort), string.Format("{0}:{1}",LoadBalancerGroup.VirtualIpAddress,LoadBalancerGroup.VirtualPort)));
            Logger.EndLog(Utility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationDeleteRealServer), ProcessTime);
        }

        /// <summary>
        /// LBリアルサーバ削除時パラメータチェック関数
        /// </summary>
        private void CheckArgumentParameter()
        {
            //対象ネットワークデバイスの削除予定フラグがONの場合
            CheckDeletePending(Utility.GetMethodName(), NetworkDevice, ZenvoNor.DLevel.BRANCH);
        }

        /// <summary>
        /// ネットワーク装置オブジェクトを参照する
        /// </summary>
        public ZenvoNor.Model.NetworkDevice NetworkDevice
        {
            get { return device; }
        }

        /// <summary>
        /// ロードバランサグループオブジェクトを参照する
        /// </summary>
        public ZenvoNor.Model.LoadBalancerGroup LoadBalancerGroup
        {
            get { return lbGroup; }
        }

        /// <summary>
        /// サーバ定義オブジェクトを参照する
        /// </summary>
        public ZenvoNor.Model.ServerDefinition ServerDefinition
        {
            get { return serverDef; }
        }

        /// <summary>
        /// IPアドレス情報オブジェクトを参照する
        /// </summary>
        public ZenvoNor.Model.IpAddressDefinition IpAddressDefinition
        {
            get { return ipDef; }
        }
    }
}
