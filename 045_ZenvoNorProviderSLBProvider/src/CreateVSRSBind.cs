/*
 * Adds one server address as a real server behind a load balancer group's virtual server and
 * records that binding in the configuration database. Worker takes the operation lock and runs
 * AddLBRealServer. That method checks the inputs and stops on an address outside the group's
 * segment. It then opens SSH, has CreateVS create the virtual server if the device lacks it, and
 * adds the real server unless an equal one is already bound. Last, it commits the relation and a
 * cleared delete-pending flag in one transaction. The base class's ProcessTime field carries the
 * start time from StartLog to EndLog.
 */
using System;
using System.Globalization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// RS登録オペレーションクラス
    /// </summary>
    public class CreateVSRSBind : SLBOperationBase, ICreateVSRSBind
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
        public CreateVSRSBind(ZenvoNor.Model.Manager manager, ZenvoNor.Model.NetworkDevice device,
            ZenvoNor.Model.LoadBalancerGroup lbGroup, ZenvoNor.Model.ServerDefinition serverDef,
            ZenvoNor.Model.IpAddressDefinition ipDef)
            : base(manager)
        {
            // References are stored without any check; AddLBRealServer later passes only
            // NetworkDevice and LoadBalancerGroup to CheckParameter.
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
            // The device commands and the database transaction all run while OperationLockObject
            // is held, so they do not interleave with other code that locks the same object.
            lock (OperationLockObject)
            {
                AddLBRealServer();
            }
        }

        /// <summary>
        /// ロードバランサ機器のリアルサーバ追加オペレーション
        /// </summary>
        private void AddLBRealServer()
        {   
            //パラメータチェック
            CheckParameter(NetworkDevice);//03
            CheckParameter(LoadBalancerGroup);//03

            // StartLog writes the start trace and fills ProcessTime through out; EndLog receives
            // that same field at the end of this method.
            Logger.StartLog(Utility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationCreateRealServer, GetParameterString(LoadBalancerGroup)), out ProcessTime);                                                                 //11
            Logger.DebugLog(Utility.GetMethodName(), ZenvoNor.DLevel.PARAMETER, GetParameterString(LoadBalancerGroup, ServerDefinition, IpAddressDefinition));
       
            // The delete-pending check and the duplicate real server check run before the segment
            // check and before any SSH session is opened.
            CheckArgumentParameter();//08 

            // An address outside Segment/NetMask ends the operation with a WARNING notification
            // and a plain return: no SSH session, no device or database change, and neither 100%
            // progress nor the end log is reported.
            if (!Utility.IsRangeOfSegment(ipDef.IpAddress, lbGroup.Segment, lbGroup.NetMask))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningOutOfSegment, GetParameterString(lbGroup));
                Logger.DebugLog(Utility.GetCallMethodName(2), ZenvoNor.DLevel.BRANCH, message);
                NotifyMessage(ZenvoNor.EventHistoryLevel.WARNING, message);
                return;
            }
            // Progress is reported as 25 after the local checks, 50 once SSH is open, and 100
            // after the try block completes.
            SetProgressPercentage(Utility.GetMethodName(), 25);

            // SSHOpen sits outside the try, so if it fails, the finally with SSHClose is never
            // entered.
            SSHOpen();//03
            SetProgressPercentage(Utility.GetMethodName(), 50);

            try
            {
                //RS登録オペレーションを実行する
                CreateVS();//14

                // The table is collected again instead of reusing the one from CreateVS, because
                // CreateVS may have just created the virtual server, and this lookup must see it.
                LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
                // This overload matches on group, server and address; when an equal real server is
                // already bound, the device is left as is, but the database steps below still run
                // and record the relation.
                if (!ContainsVirtualServer(LoadBalancerGroup, ServerDefinition, IpAddressDefinition, table))
                {
                    AddRealServer(LoadBalancerGroup, ServerDefinition, IpAddressDefinition);
                }
                else
                {
                    //既存LBリアルサーバーと同一定義リアルサーバーの場合はスキップする
                    Logger.DebugLog(Utility.GetMethodName(), ZenvoNor.DLevel.FLOW, string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipCreateCommand));
                }

                // Commit is the last call in the block, so the relation and the cleared flag are
                // committed together, and neither is committed if either call throws.
                using (ZenvoNor.ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ConectLoadBalancerGroupRelation(tran, LoadBalancerGroup, ServerDefinition, IpAddressDefinition);
                    // 削除予定フラグをクリアする
                    ChangeDeletePending(tran, LoadBalancerGroup, false);
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                //スローされた例外情報をエラーログに記録する(コードガイドライン9)
                ThrowOperationException(
                    string.Format(
                    CultureInfo.CurrentCulture, 
                    Resources.ErrorOperation, Resources.OperationCreateRealServer,GetParameterString(LoadBalancerGroup), ex.Message), ex);
            }
            finally
            {
                // Runs on success and on exception, so the session opened above is closed on both
                // paths.
                SSHClose();
            }
            SetProgressPercentage(Utility.GetMethodName(), 100);
            // Both endpoints are built as address:port; an IpAddress A with DefaultRealServerPort
            // 8080 gives "A:8080". The real server side always uses the group's default port.
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualCreateRealServer, string.Format("{0}:{1}",IpAddressDefinition.IpAddress,LoadBalancerGroup.DefaultRealServerPort), string.Format("{0}:{1}", LoadBalancerGroup.VirtualIpAddress, LoadBalancerGroup.VirtualPort)));
            Logger.EndLog(Utility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationCreateRealServer), ProcessTime);
        }

        /// <summary>
        /// LBリアルサーバ追加時パラメータチェック関数
        /// </summary>
        private void CheckArgumentParameter()
        {
            //対象ネットワークデバイスの削除予定フラグがONの場合
            CheckDeletePending(Utility.GetMethodName(), NetworkDevice, ZenvoNor.DLevel.INCIDENT);
            //リアルサーバIPアドレスが重複している場合
            CheckDuplicateRealServer(NetworkDevice, LoadBalancerGroup, ServerDefinition, IpAddressDefinition);
        }

        /// <summary>
        /// 仮想サーバ作成を作成する
        /// </summary>
        private void CreateVS()
        {
            //仮想サーバの存在チェック
            LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
            // LBデバイスで既存定義の仮想サーバ情報
            if (ContainsVirtualServer(LoadBalancerGroup, table))
            {
                // An existing virtual server for the group is reused as it is; only a missing one
                // is created on the device.
                return;
            }
            CreateVirtualServer(NetworkDevice, LoadBalancerGroup);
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
