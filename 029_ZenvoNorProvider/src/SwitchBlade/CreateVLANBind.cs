/*
 * Binds a physical switch port to a VLAN as an untagged member, on the switch and in the
 * configuration database. Worker opens the protocol and runs the pending and argument checks.
 * Under a lock, CreateVLAN makes sure the VLAN exists on the device and in the database. Worker
 * then adds the port binding only when the device does not already list the port as untagged,
 * saves the device configuration, and finally records the binding as Alive in one transaction.
 * Device changes are saved before the database is written, so a failure in the last transaction
 * leaves the switch already changed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System.Net.Sockets;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// VLAN結合を作成
    /// </summary>
    public class CreateVLANBind : SwitchBladeOperationBase, ICreateVLANBind
    {
        /// <summary>
        /// 対象物理Device情報
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// 対象VLAN情報
        /// </summary>
        private DeviceVlan vlan;

        /// <summary>
        /// 対象物理Port情報
        /// </summary>
        private DevicePort port;

        /// <summary>
        /// VLAN結合を設定
        /// </summary>
        /// <param name="manager">対象Manager情報</param>
        /// <param name="device">対象物理Device情報</param>
        /// <param name="vlan">対象VLAN情報</param>
        /// <param name="port">対象物理Port情報</param>
        public CreateVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port)
            : base(manager)
        {
            // The targets are stored as given, with no checks. CreateVLAN later replaces vlan with
            // the entry read back from the database.
            this.device = device;
            this.vlan = vlan;
            this.port = port;
        }
        #region  IOperation メンバ

        /// <summary>
        /// 本体処理
        /// </summary>
        protected override void Worker()
        {

            // トレースログ開始
            SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.TraceCreateVlanBind, Resources.Start,
                getVlanString(vlan), Resources.SwitchBlade, getDeviceString(device),
                getPortString(port)));

            // The protocol is opened before the delete-pending checks and the argument check, and
            // the finally below calls DeleteProtocol after a failure in those steps too.
            CreateProtocol(Manager);
            try
            {

                // 削除保留中のチェック
                this.CheckDeletePending(NetworkUtility.GetMethodName(), device, DLevel.ERROR);
                this.CheckDeletePending(NetworkUtility.GetMethodName(), vlan);

                // 進捗率を25%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25);

                // 入力パラメータのチェック
                this.ThrowArgumentExceptionByVLANField(vlan);

                // 進捗率を50%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50);

                // vlans holds the device's answer for this VLAN ID. state turns true once the port
                // is found among its untagged ports and never turns back.
                List<Vlan> vlans = null;
                bool state = false;
                // CreateVLAN runs under CreateLockInstance, so callers sharing that lock do the
                // check-then-create one at a time. This try also covers CreateVLAN, so a failure
                // while creating the VLAN or writing its record is logged and reported as device
                // trouble like a failed bind, then rethrown.
                try
                {
                    // 排他領域
                    lock (CreateLockInstance)
                    {
                        // 管理領域へ情報を登録
                        CreateVLAN();
                    }
                    // 登録情報取得
                    vlans = protocol.GetVlan(vlan.VlanId);
                    // Names are compared after trimming and blank entries are skipped. For
                    // example, port "1.0.5" matches an untagged entry " 1.0.5 ", so no second bind
                    // is sent. Only UntaggedPorts are searched, and the loops do not stop at the
                    // first match.
                    foreach (Vlan vla in vlans)
                    {
                        foreach (string strPort in vla.UntaggedPorts)
                        {
                            if ((0 < strPort.Trim().Length) && (port.Name.Trim() == strPort.Trim()))
                            {
                                state = true;
                            }
                        }
                    }
                    // 結合状態チェック
                    if (state == false)
                    {
                        // VLAN結合追加
                        protocol.CreateVlanBind(vlan.VlanId, port.Name);
                    }
                }
                catch (Exception ex)
                {
                    // トレースログ
                    SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, ex);
                    // 詳細トレースログ
                    SwitchBladeProviderLog.NetDebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                        String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager,
                        getVlanString(vlan), ex.Message, getManagerString(Manager)));
                    // 障害メッセージ
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleDevice,
                        getVlanString(vlan), ex.Message, Resources.SwitchBlade, getDeviceString(device)));
                    // Rethrowing stops Worker before SaveConfig and the database write; the
                    // finally still releases the protocol.
                    throw;
                }

                // 抽象プロバイダのプロトコルを使用して変更内容をハードに反映
                try
                {
                    // Runs even when the port was already bound and no bind command was sent.
                    protocol.SaveConfig();
                }
                catch (Exception ex)
                {
                    // 詳細トレースログ
                    SwitchBladeProviderLog.NetDebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                        String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager,
                        getVlanString(vlan), ex.Message, getManagerString(Manager)));
                    // 障害メッセージ
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleDevice,
                        getVlanString(vlan), ex.Message, Resources.SwitchBlade, getDeviceString(device)));
                    throw;
                }

                // The binding is written with BindStatus.Alive only after the device accepted and
                // saved it. If connectDeviceVlanRalation throws, Commit is not reached.
                using (Transaction tr = Cmdb.Default.GetTransaction())
                {
                    // VLAN結合情報の登録
                    connectDeviceVlanRalation(tr, vlan, port, BindStatus.Alive);

                    tr.Commit();
                }
                // 進捗率を100%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

                // 通知メッセージに成功の旨を投入
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualCreateVlanBind,
                    vlan.Name, Resources.SwitchBlade, device.Name, port.Name));

                // トレースログ終了
                SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceCreateVlanBind, Resources.End,
                    getVlanString(vlan), Resources.SwitchBlade, getDeviceString(device),
                    getPortString(port)));
            }
            finally
            {
                DeleteProtocol();
            }
        }
        /// <summary>
        /// VLAN情報、VALNプロバイダ情報の登録
        /// </summary>
        private void CreateVLAN()
        {
            // Creates the VLAN on the device, with the stored name, only when the lookup by ID
            // comes back empty. An existing VLAN with that ID is reused whatever its name.
            List<Vlan> vlans = protocol.GetVlan(vlan.VlanId);
            if (vlans.Count == 0)
            {
                //VLAN追加
                protocol.CreateVlan(vlan.Name, vlan.VlanId);
            }

            // A record is created only when containsDeviceVlan finds none for this name, ID and
            // type among the manager's DeviceVlans. Otherwise the transaction is disposed without
            // a commit.
            using (Transaction tr = Cmdb.Default.GetTransaction())
            {
                if (!this.containsDeviceVlan(vlan.Name, vlan.VlanId, vlan.Type,
                    this.getDeviceVlans(tr, Manager)))
                {
                    // 存在しなければ、登録
                    this.createDeviceVlan(tr, Manager, vlan);
                    tr.Commit();
                }
            }
            // The second transaction sets vlan to the entry getDeviceVlan picks from the manager's
            // DeviceVlans, whether it was just created or already there. The bind record and the
            // DeviceVlan property then use that entry.
            using (Transaction tr = Cmdb.Default.GetTransaction())
            {
                vlan = this.getDeviceVlan(vlan.Name, vlan.VlanId, vlan.Type,
                    this.getDeviceVlans(tr, Manager));

                // 削除予約を解除
                this.changeDeletePending(tr, vlan, false);
                // The delete-pending flag is set to false and committed, so a VLAN marked for
                // deletion is taken back into use by this bind.
                tr.Commit();
            }
        }
        #endregion
        #region プロパティ

        /// <summary>
        /// 対象物理Device情報を取得
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return device; }
        }

        /// <summary>
        /// 対象VLAN情報を取得
        /// </summary>
        public DeviceVlan DeviceVlan
        {
            // After Worker has run, this returns the entry read back in CreateVLAN, not the object
            // passed to the constructor.
            get { return vlan; }
        }

        /// <summary>
        /// 対象物理Port情報を取得
        /// </summary>
        public DevicePort DevicePort
        {
            get { return port; }
        }

        #endregion
    }
}
