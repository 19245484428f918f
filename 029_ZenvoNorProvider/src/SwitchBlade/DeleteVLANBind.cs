/*
 * Removes a port's untagged membership in a VLAN on the switch, then drops the binding from the
 * configuration database. Worker opens the protocol, checks the device and VLAN for pending
 * deletion, and validates the VLAN fields. It asks the device for the VLAN by ID, sends
 * DeleteVlanBind for each untagged entry naming the port, saves the configuration, and disconnects
 * the binding in one transaction. The database step runs even when the device listed no such
 * membership, so a binding already gone from the switch is still cleared from the database.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// VLAN結合を削除
    /// </summary>
    public class DeleteVLANBind : SwitchBladeOperationBase, IDeleteVLANBind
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
        /// VLAN結合を削除
        /// </summary>
        /// <param name="manager">対象Manager情報</param>
        /// <param name="device">対象物理Device情報</param>
        /// <param name="vlan">対象VLAN情報</param>
        /// <param name="port">対象物理Port情報</param>
        public DeleteVLANBind(Manager manager, NetworkDevice device, DeviceVlan vlan, DevicePort port)
            : base(manager)
        {
            // Stored as given and used unchanged by Worker; unlike the create operation, nothing
            // here replaces vlan.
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
                CultureInfo.CurrentCulture, Resources.TraceDeleteVlanBind, Resources.Start,
                getVlanString(vlan), Resources.SwitchBlade, getDeviceString(device),
                getPortString(port)));

            // Opened before the checks, which sit inside the try, so exceptions from those checks
            // reach DeleteProtocol.
            CreateProtocol(Manager);
            // In this try the device pending check passes DLevel.WARNING, where the create
            // operation passes DLevel.ERROR.
            try
            {

                // 削除予約中のチェック
                this.CheckDeletePending(NetworkUtility.GetMethodName(), device, DLevel.WARNING);
                this.CheckDeletePending(NetworkUtility.GetMethodName(), vlan);

                // 進捗率を25%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25);

                // 入力パラメータのチェック
                this.ThrowArgumentExceptionByVLANField(vlan);

                // 進捗率を50%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50);

                // No lock is taken and the VLAN is never created here. If GetVlan returns an empty
                // list, the loops send nothing to the device.
                List<Vlan> vlans = null;


                try
                {
                    vlans = protocol.GetVlan(vlan.VlanId);
                    // Names are compared after trimming and blank entries are skipped; for
                    // example, port "2.0.1" matches an entry "2.0.1 ". A match in more than one
                    // returned Vlan sends DeleteVlanBind once per match, and tagged membership is
                    // not checked.
                    foreach (Vlan vla in vlans)
                    {
                        foreach (string strPort in vla.UntaggedPorts)
                        {
                            if ((0 < strPort.Trim().Length) && (port.Name.Trim() == strPort.Trim()))
                            {
                                // VLAN結合削除
                                protocol.DeleteVlanBind(vlan.VlanId, port.Name);
                            }
                        }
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
                    // Rethrowing skips SaveConfig and keeps the database binding; the protocol is
                    // still released in finally.
                    throw;
                }

                // 抽象プロバイダのプロトコルを使用して変更内容をハードに反映
                try
                {
                    // Runs even when no DeleteVlanBind was sent.
                    protocol.SaveConfig();
                }
                catch (Exception ex)
                {
                    // 詳細トレースログ
                    SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                        String.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager, getVlanString(vlan), ex.Message, getManagerString(Manager)));
                    // 障害メッセージ
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleDevice,
                        getVlanString(vlan), ex.Message, Resources.SwitchBlade, getDeviceString(device)));
                    throw;
                }

                // DBから、置き換え処理
                using (Transaction tr = Cmdb.Default.GetTransaction())
                {
                    // DeviceVLAN結合から、VLAN結合情報削除
                    this.disconnectDeviceVlanRalation(tr, vlan, port);

                    // disconnectDeviceVlanRalation runs before the commit, so if it throws, the
                    // binding stays recorded even though the device configuration was already
                    // saved.
                    tr.Commit();
                }

                // 進捗率を100%に設定
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

                // 通知メッセージに成功の旨を投入
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.UsualDeleteVlanBind,
                    vlan.Name, Resources.SwitchBlade, device.Name, port.Name));

                // トレースログ終了
                SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceDeleteVlanBind, Resources.End,
                    getVlanString(vlan), Resources.SwitchBlade, getDeviceString(device),
                    getPortString(port)));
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
            get { return device; }
        }

        /// <summary>
        /// 対象VLAN情報を取得
        /// </summary>
        public DeviceVlan DeviceVlan
        {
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
