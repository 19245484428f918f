/*
 * Deletes a VLAN from the switch and removes its DeviceVlan record from the configuration
 * database. After the pending and argument checks, Worker loads the manager's DeviceVlans. It asks
 * the device to drop the VLAN only when getDeviceVlanCount reports exactly one for the VLAN's
 * name, ID and type and the device still lists that ID. The configuration is then saved and the
 * record removed in its own transaction, so the switch side is settled before the database
 * changes.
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
    /// VLANを削除
    /// </summary>
    public class DeleteVLAN : SwitchBladeOperationBase
    {
        /// <summary>
        /// 対象VLAN情報
        /// </summary>
        private DeviceVlan vlan;

        /// <summary>
        /// VLANを削除
        /// </summary>
        /// <param name="manager">対象Manager情報</param>
        /// <param name="device">対象物理Device情報</param>
        /// <param name="vlan">対象VLAN情報</param>
        public DeleteVLAN(Manager manager, NetworkDevice device, DeviceVlan vlan)
            : base(manager)
        {
            // Only vlan is kept; the manager goes to the base class and the device argument is not
            // stored.
            this.vlan = vlan;
        }
        #region  IOperation メンバ
        /// <summary>
        /// 本体処理
        /// </summary>
        protected override void Worker()
        {
            // トレースログ開始
            SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.TraceDeleteVlan, Resources.Start,
                getVlanString(vlan), this.getManagerString(this.Manager)));

            // Opened before the pending and argument checks, which run inside the try, so an
            // exception there reaches DeleteProtocol.
            CreateProtocol(Manager);
            try
            {

                // 削除予約中のチェック
                this.CheckDeletePending(NetworkUtility.GetMethodName(), vlan);

                // 進捗率を25%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25);

                // 入力パラメータのチェック
                this.ThrowArgumentExceptionByVLANField(vlan);

                // 進捗率を50%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50);

                // The manager's DeviceVlans are copied into a list inside a transaction that is
                // never committed, since it is only read.
                List<DeviceVlan> vlans = null;
                using (Transaction tr = Cmdb.Default.GetTransaction())
                {
                    Dao.DeviceVlan deviceVlanDao = tr.GetDao<Dao.DeviceVlan>();
                    vlans = new List<DeviceVlan>(deviceVlanDao.Enumerate(Manager));
                }
                // 結合情報を削除可否確認用情報
                int i = this.getDeviceVlanCount(vlan.Name, vlan.VlanId, vlan.Type, vlans);

                // For example, with a count of 2 the VLAN stays on the switch and only this record
                // is removed below. A count of 0 also skips the device call, yet the record
                // removal still runs.
                if (1 == i)
                {
                    // 結合情報が、本プロバイダを利用する唯一つ情報であるときのみ
                    // 装置からのVLAN情報を削除する
                    List<Vlan> boundVlans = protocol.GetVlan(vlan.VlanId);
                    // An empty answer means the device has no VLAN with this ID. DeleteVlan is
                    // then not sent and the operation carries on to SaveConfig.
                    if (boundVlans.Count > 0)
                    {
                        try
                        {
                            protocol.DeleteVlan(vlan.VlanId);
                        }
                        catch (Exception ex)
                        {
                            // トレースログ
                            SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, ex);
                            // 詳細トレースログ
                            SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ex.Message, getManagerString(Manager)));
                            // 障害メッセージ
                            notifyMessage(String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ex.Message, getManagerString(Manager)));
                            // Rethrowing skips SaveConfig and leaves the database record in place.
                            // The notify message here uses the manager text, where the bind
                            // operations use the device text.
                            throw;
                        }
                    }
                }

                // 抽象プロバイダのプロトコルを使用して変更内容をハードに反映
                try
                {
                    // Called even when no device command was sent.
                    protocol.SaveConfig();
                }
                catch (Exception ex)
                {
                    // 詳細トレースログ
                    SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                        String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ex.Message, getManagerString(Manager)));
                    // 障害メッセージ
                    notifyMessage(String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ex.Message, getManagerString(Manager)));
                    throw;
                }

                // DBから、DeviceVLAN情報削除
                using (Transaction tr = Cmdb.Default.GetTransaction())
                {
                    // The record is removed only after the device configuration was saved; if
                    // removeDeviceVlan throws, Commit is not reached.
                    this.removeDeviceVlan(tr, vlan);

                    tr.Commit();
                }

                // 進捗率を100%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

                // 通知メッセージに成功の旨を投入
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVlan, vlan.Name, Manager.HostName));

                // 呼び出し終了トレースログ
                SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceDeleteVlan, Resources.End,
                    getVlanString(vlan), this.getManagerString(this.Manager)));
            }
            finally
            {
                DeleteProtocol();
            }
        }

        #endregion
        #region プロパティ
        /// <summary>
        /// 対象物理Device情報を取得
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return null; }
        }

        /// <summary>
        /// 対象VLAN情報を取得
        /// </summary>
        public DeviceVlan DeviceVlan
        {
            get { return vlan; }
        }
        #endregion
    }
}
