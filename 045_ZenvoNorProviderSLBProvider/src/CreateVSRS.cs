/*
 * Registers a virtual server under a load balancer, both on the device over SSH and as a
 * LoadBalancerGroup in the CMDB. Parameters are checked and defaulted first. The device's existing
 * groups are read once and used for the duplicate checks, and then the device step and the CMDB
 * step are each skipped when their target already exists. A group already in the CMDB is restored
 * by clearing its delete-pending flag rather than created again.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.SLBProvider.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 配下仮想サーバ登録クラス
    /// </summary>
    /// <remarks>
    /// 配下仮想サーバ情報登録を行う。
    /// </remarks>
    public class CreateVSRS : SLBOperationBase, ICreateVSRS
    {
        /// <summary>
        /// ロードバランサ
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// 配下仮想サーバ
        /// </summary>
        private LoadBalancerGroup lbGroup;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバ</param>
        /// <param name="device">ロードバランサ</param>
        /// <param name="lbGroup">配下仮想サーバ</param>
        public CreateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup lbGroup) : base(manager)
        {
            this.device = device;
            this.lbGroup = lbGroup;
        }

        /// <summary>
        /// Operation実行
        /// </summary>
        protected override void Worker()
        {
            // Only one operation holding OperationLockObject runs this read-check-write sequence
            // at a time.
            lock (OperationLockObject)
            {
                CreateLBVirtualServer();
            }
        }

        /// <summary>
        /// 配下仮想サーバ情報登録処理
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void CreateLBVirtualServer()
        {
            CheckParameter(NetworkDevice);
            CheckParameter(LoadBalancerGroup);
            CheckNotSupport(NetworkDevice, LoadBalancerGroup);
            CheckVirtualPortSetting(LoadBalancerGroup.VirtualPort);
            // Defaults are applied after the support and virtual port checks and before logging,
            // so the start log and all later comparisons use the completed group.
            SetDefaultParameter(NetworkDevice, LoadBalancerGroup);
            Logger.StartLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationCreateVirtualServer, GetParameterString(LoadBalancerGroup)),
                out ProcessTime);

            List<LoadBalancerGroup> cmdbLBGroupList = new List<LoadBalancerGroup>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // This snapshot is read once and reused by both duplicate checks and by the
                // restore branch below; it is not read again after the SSH work.
                cmdbLBGroupList = GetLBGroups(transaction, NetworkDevice);
            }
            // An existing group with the same key is rejected unless it is pending deletion; that
            // one is restored by the else branch further down.
            if (ContainsLBGroup(LoadBalancerGroup, cmdbLBGroupList) && !Utility.IsDeletePending(GetLBGroup(LoadBalancerGroup, cmdbLBGroupList).ManagedSubStatus))
            {
                ThrowOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorDuplicateData));
            }

            CheckDuplicateVS(LoadBalancerGroup, cmdbLBGroupList);
            CheckDuplicateIp(LoadBalancerGroup, NetworkDevice);
            SetProgressPercentage(Utility.GetMethodName(), 25);

            SSHOpen();
            SetProgressPercentage(Utility.GetMethodName(), 50);
            try
            {
                // The device table is read over the open SSH session. When the virtual server is
                // already there, the create command is skipped and only logged, so an existing
                // device entry is kept as it is.
                if (!ContainsVirtualServer(LoadBalancerGroup, CollectLoadBalancerTable(NetworkDevice.FunctionType)))
                {
                    CreateVirtualServer(NetworkDevice, LoadBalancerGroup);
                }
                else
                {
                    Logger.DebugLog(
                        Utility.GetMethodName(),
                        DLevel.Lv2,
                        string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipCreateCommand));
                }

                // The same snapshot decides between inserting a new group and restoring the
                // delete-pending one found earlier.
                if (!ContainsLBGroup(LoadBalancerGroup, cmdbLBGroupList))
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        CreateLBGroup(transaction, NetworkDevice, LoadBalancerGroup);
                        transaction.Commit();
                    }
                }
                else
                {
                    SetDeletePendingOFF(cmdbLBGroupList);
                }
            }
            catch (Exception ex)
            {
                // A failure in the device step or the CMDB step is rewrapped with the operation
                // name, the group parameters and the original message.
                ThrowOperationException(
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, Resources.OperationCreateVirtualServer, GetParameterString(LoadBalancerGroup), ex.Message),
                    ex);
            }
            finally
            {
                SSHClose();
            }

            SetProgressPercentage(Utility.GetMethodName(), 100);
            // Sent after the SSH session is closed, naming both the group and the device.
            NotifyMessage(
                string.Format(CultureInfo.CurrentCulture, Resources.UsualCreateVirtualServer, GetParameterString(LoadBalancerGroup), GetParameterString(NetworkDevice)));
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationCreateVirtualServer),
                ProcessTime);
        }

        /// <summary>
        /// 配下実サーバを削除対象から復元する
        /// </summary>
        /// <param name="cmdbLBGroupList">配下仮想サーバリスト</param>
        private void SetDeletePendingOFF(List<LoadBalancerGroup> cmdbLBGroupList)
        {
            // The stored copy from the snapshot, not the caller's group, is passed to
            // ChangeDeletePending with false, in a transaction of its own.
            LoadBalancerGroup cmdbLBGroup = GetLBGroup(LoadBalancerGroup, cmdbLBGroupList);
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ChangeDeletePending(transaction, cmdbLBGroup, false);
                transaction.Commit();
            }
        }

        /// <summary>
        /// ロードバランサプロパティ
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return this.device; }
        }

        /// <summary>
        /// 配下仮想サーバプロパティ
        /// </summary>
        public LoadBalancerGroup LoadBalancerGroup
        {
            get { return this.lbGroup; }
        }
    }
}
