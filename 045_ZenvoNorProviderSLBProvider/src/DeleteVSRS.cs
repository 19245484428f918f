/*
 * Removes a load balancer group's virtual server from a device and deletes the group from the
 * configuration database. Worker runs DeleteLBVirtualServer under the operation lock. After the
 * delete-pending check it opens SSH and removes the group's default real servers. It removes the
 * virtual server only when no real server remains, then deletes the group record in a committed
 * transaction. DeleteRsData and DeleteVsData each read a fresh device table, so the second one
 * sees what the first removed.
 */
using System;
using System.Globalization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 仮想サーバ削除オペレーションクラス
    /// </summary>
    public class DeleteVSRS : SLBOperationBase, IDeleteVSRS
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
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">Managerオブジェクト</param>
        /// <param name="device">ネットワーク装置オブジェクト</param>
        /// <param name="lbGroup">ロードバランサグループオブジェクト</param>
        public DeleteVSRS(ZenvoNor.Model.Manager manager, ZenvoNor.Model.NetworkDevice device,
            ZenvoNor.Model.LoadBalancerGroup lbGroup)
            : base(manager)
        {
            this.device = device;
            this.lbGroup = lbGroup;
        }

        /// <summary>
        /// オペレーション作業を実行する
        /// </summary>
        protected override void Worker()
        {
            // The device work and the database work run as one unit under OperationLockObject.
            lock (OperationLockObject)
            {
                DeleteLBVirtualServer();
            }
        }

        /// <summary>
        /// ロードバランサ機器の仮想サーバ削除オペレーション
        /// </summary>
        private void DeleteLBVirtualServer()
        {   
            //パラメータチェック
            CheckParameter(NetworkDevice);//03
            CheckParameter(LoadBalancerGroup);//03

            Logger.StartLog(Utility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationDeleteVirtualServer, GetParameterString(LoadBalancerGroup)), out ProcessTime);                                                                 //11

            // Checked at DLevel.INCIDENT, before any SSH connection is made.
            CheckDeletePending(Utility.GetMethodName(), NetworkDevice, ZenvoNor.DLevel.INCIDENT);
            SetProgressPercentage(Utility.GetMethodName(), 25);

            SSHOpen();//03
            SetProgressPercentage(Utility.GetMethodName(), 50);

            try
            {
                //仮想サーバ削除処理
                DeleteRsData();//13
                // Order matters: DeleteVsData refuses to remove a virtual server that still lists
                // any real server, so DeleteRsData must first clear the group's own real servers.
                DeleteVsData();//14

                using (ZenvoNor.ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    // Runs whether or not DeleteVsData removed the virtual server; the ERROR
                    // notification raised there does not stop this step.
                    DeleteLBGroup(tran, LoadBalancerGroup);

                    //正常終了
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                //スローされた例外情報をエラーログに記録する(コードガイドライン9)
                ThrowOperationException(
                    string.Format(
                    CultureInfo.CurrentCulture, 
                    Resources.ErrorOperation, Resources.OperationDeleteVirtualServer, GetParameterString(LoadBalancerGroup), ex.Message), ex);
            }
            finally
            {
                // Closes the session on success and on failure; a failure in SSHOpen itself never
                // gets here, because SSHOpen is outside the try.
                SSHClose();
            }
            SetProgressPercentage(Utility.GetMethodName(), 100);
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVirtualServer,GetParameterString(LoadBalancerGroup), GetParameterString(NetworkDevice)));
            Logger.EndLog(Utility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationDeleteVirtualServer), ProcessTime);
        }

        /// <summary>
        /// リアルサーバ情報削除
        /// </summary>
        private void DeleteRsData()
        {
            // When the table has no virtual server for the group, or GetVirtualServer returns
            // null, no real server is touched.
            LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
            //既存LBリアルサーバー情報
            if (!ContainsVirtualServer(LoadBalancerGroup, table))
            {
                return;
            }
            
            //リアルサーバーが複数存在するケースを想定し
            VirtualServer virtualServer = GetVirtualServer(LoadBalancerGroup, table);
            if (virtualServer == null)
            {
                return;
            }
            // A real server is removed only when all of these hold. Its address lies in the
            // group's Segment under NetMask. Its Port string equals DefaultRealServerPort as text.
            // Its Weight equals DefaultRealServerCapacity. And either the device FunctionType
            // counts as InterSecVmlb per Utility, or its OptionInfo maps to the group's
            // ForwardType. With DefaultRealServerPort 80, Port "80" matches, while "8080" or "080"
            // is kept.
            foreach (RealServer rs in virtualServer.RsList)
            {
                //対象リアルサーバー以外は削除しない
                if (LoadBalancerGroup.Segment.Equals(Utility.GetNetworkAddress(rs.Ip, LoadBalancerGroup.NetMask)))
                {
                    if (LoadBalancerGroup.DefaultRealServerPort.ToString() == rs.Port && LoadBalancerGroup.DefaultRealServerCapacity == rs.Weight)
                    {
                        // LBグループの転送方式で定義されたリアルサーバの場合
                        if (Utility.IsInterSecVmlb(NetworkDevice.FunctionType)
                            || LoadBalancerGroup.ForwardType == Utility.ToForwardType(rs.OptionInfo))
                        {
                            //リアルサーバを削除する
                            DeleteRealServer(LoadBalancerGroup, rs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 仮想サーバ情報削除
        /// </summary>
        private void DeleteVsData()
        {
            // Reads the table again so that real servers removed by DeleteRsData are no longer
            // counted.
            LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
            //削除対象の仮想サーバが存在しない場合は何もしない
            if (!ContainsVirtualServer(LoadBalancerGroup, table))
            {
                // A missing virtual server only logs a skip trace, and the operation still goes on
                // to delete the group record.
                Logger.DebugLog(Utility.GetMethodName(), ZenvoNor.DLevel.FLOW, string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipDeleteCommand));
                return;
            }

            //リアルサーバ一件でも存在すると警告
            VirtualServer virtualServer = GetVirtualServer(LoadBalancerGroup, table);
            if (virtualServer == null)
            {
                return;
            }

            // Any remaining real server keeps the virtual server on the device, for example one of
            // another segment, port or weight that DeleteRsData left. The method then raises an
            // ERROR notification rather than an exception.
            if (virtualServer.RsList.Count != 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningNotDeleteVirtualServer, LoadBalancerGroup.Name, NetworkDevice.Name);
                Logger.DebugLog(Utility.GetMethodName(), ZenvoNor.DLevel.INCIDENT, message);
                NotifyMessage(ZenvoNor.EventHistoryLevel.ERROR, message);
                return;
            }
            //仮想サーバ削除
            DeleteVirtualServer(LoadBalancerGroup);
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
    }
}
