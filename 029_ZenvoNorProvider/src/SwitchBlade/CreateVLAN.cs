/*
 * Creates a VLAN on a SwitchBlade device and records it in the configuration database. Worker
 * takes a static lock and runs CreateVlanData. That method opens a protocol, validates the VLAN,
 * rejects a duplicate and asks the device for the VLAN ID. It creates the VLAN on the device only
 * if absent, saves the device configuration, writes the database record and sends a success
 * message. Device errors are logged, sent as a message and rethrown unchanged. The protocol is
 * deleted in a finally once it has been created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;


using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.SwitchBlade
{
    /// <summary>
    /// VLAN情報の作成（新規）を行う。
    /// </summary>
    public class CreateVLAN : SwitchBladeOperationBase
    {
        /// <summary>
        /// VLAN情報
        /// </summary>
        private DeviceVlan vlan;

        /// <summary>
        /// 新しいCreateVLANオブジェクトを作成する。
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        /// <param name="device">ネットワーク装置</param>
        /// <param name="vlan">VLAN情報</param>
        public CreateVLAN(Manager manager, NetworkDevice device, DeviceVlan vlan)
            : base(manager)
        {
            // Kept by reference; the DeviceVlan property returns this same object.
            this.vlan = vlan;
        }

        /// <summary>
        /// ロックを取得してVLAN情報の作成を行う。
        /// </summary>
        protected override void Worker()
        {
            //ロック取得
            lock (SwitchBladeOperationBase.CreateLockInstance)
            {
                // The whole creation runs under the lock, from the duplicate check through the
                // database commit. Two creations in this process that lock the same object
                // therefore cannot interleave between checking for a duplicate and storing the new
                // VLAN.
                CreateVlanData();
            }
        }

        /// <summary>
        /// 0．トレース出力（開始）
        /// 1-2．プロトコル作成、進捗記録
        /// 2-1．VLAN情報の指定不正をチェック
        /// 2-2．VLANの重複登録をチェック
        /// 3．進捗記録
        /// 4．装置からVLAN情報を取得
        /// 5．VLANが存在しない場合は装置にVLANを作成
        /// 6．設定の保存
        /// 7．VLAN情報の作成（データベースに保存）
        /// 8．進捗記録
        /// 9．メッセージ通知
        /// 10．トレース出力（終了）
        /// 11．プロトコル削除
        /// </summary>
        private void CreateVlanData()
        {
            //0
            SwitchBladeProviderLog.NetDebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.INFO,
                String.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceCreateVlan,
                    Resources.Start,
                    NetworkOperationBase.getVlanString(vlan),
                    getManagerString(Manager)));

            //1-2
            CreateProtocol(Manager);
            try
            {
                // The protocol is created before the VLAN checks. If a check throws, the finally
                // below still calls DeleteProtocol.
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 25);

                //2-1
                ThrowArgumentExceptionByVLANField(vlan);
                //2-2
                ThrowOperationExceptionByDoubleVLAN(vlan);

                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50);

                //接続・読込
                List<Vlan> v = null;
                try
                {
                    // The device is asked for VLANs with this ID. An empty result means the device
                    // does not have it yet.
                    v = protocol.GetVlan(vlan.VlanId);
                }
                catch (Exception ex)
                {
                    // A read failure is logged with the full exception, while the create and save
                    // failures below log only the formatted message. In every case the message is
                    // also sent through notifyMessage, and the bare throw rethrows the original
                    // exception with its stack trace.
                    SwitchBladeProviderLog.NetExceptionLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.TRACE,
                        ex);

                    SwitchBladeProviderLog.NetDebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.TRACE,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorVlanTroubleManager,
                            NetworkOperationBase.getVlanString(vlan),
                            ex.Message,
                            getManagerString(Manager)));
                    base.notifyMessage(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorVlanTroubleManager,
                            NetworkOperationBase.getVlanString(vlan),
                            ex.Message,
                            getManagerString(Manager)));

                    throw;
                }

                // If the device already has this ID, creation on the device is skipped. The
                // configuration is still saved and the database record still written, so an
                // existing device VLAN is taken into the database.
                if (v.Count == 0)
                {
                    try
                    {
                        protocol.CreateVlan(vlan.Name, vlan.VlanId);
                    }
                    catch (Exception ex)
                    {
                        SwitchBladeProviderLog.NetDebugLog(
                            MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.TRACE,
                            string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorVlanTroubleManager,
                            NetworkOperationBase.getVlanString(vlan),
                            ex.Message,
                            getManagerString(Manager)));

                        base.notifyMessage(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ErrorVlanTroubleManager,
                                NetworkOperationBase.getVlanString(vlan),
                                ex.Message,
                                getManagerString(Manager)));

                        throw;
                    }
                }

                try
                {
                    // Saving runs whether or not a VLAN was just created on the device.
                    protocol.SaveConfig();
                }
                catch (Exception ex)
                {
                    SwitchBladeProviderLog.NetDebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.TRACE,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorVlanTroubleManager,
                            NetworkOperationBase.getVlanString(vlan),
                            ex.Message,
                            getManagerString(Manager)));

                    base.notifyMessage(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ErrorVlanTroubleManager,
                            NetworkOperationBase.getVlanString(vlan),
                            ex.Message,
                            getManagerString(Manager)
                        )
                    );

                    throw;
                }

                // The database write comes after the device configuration has been saved. If
                // createDeviceVlan or Commit throws, the VLAN stays on the device with no database
                // record. That failure is neither logged nor messaged here; it only propagates,
                // with the finally still deleting the protocol.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    createDeviceVlan(
                        session,
                        Manager,
                        vlan);

                    session.Commit();
                }
                SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

                // The success message names the VLAN and the manager's host name, and it is sent
                // only after the commit.
                base.notifyMessage(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.UsualCreateVlan,
                        vlan.Name,
                        Manager.HostName)
                );
                //10
                SwitchBladeProviderLog.NetDebugLog(
                   MethodBase.GetCurrentMethod().ReflectedType.Name,
                   DLevel.INFO,
                   String.Format(
                       CultureInfo.CurrentCulture,
                       Resources.TraceCreateVlan,
                       Resources.End,
                       NetworkOperationBase.getVlanString(vlan),
                       getManagerString(Manager)));
            }
            finally
            {
                //切断
                //プロトコル削除
                DeleteProtocol();
            }
        }
        /// <summary>
        /// ネットワーク装置を取得する。
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// VLAN情報を取得する。
        /// </summary>
        public DeviceVlan DeviceVlan
        {
            get
            {
                return vlan;
            }
        }
    }
}
