/*
 * Null-safe helpers over VimApi virtual devices: they find a device by type and unit number, list
 * the devices attached to a controller, and read file names and device names out of backing
 * objects. VirtualCdromObject reads CD-ROM backings through the getters here, and each getter
 * returns null for a null backing.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想デバイスの基本構造体API格納オブジェクト
    /// </summary>
    internal class VirtualDeviceObject
    {
        /// <summary>
        /// VirtualDeviceInfoの情報からコントローラーを検索し
        /// そのデバイスのノード情報を返却する
        /// </summary>
        /// <param name="vdevices">仮想デバイス情報</param>
        /// <param name="unitNumber">ユニットナンバー</param>
        /// <returns>VirtualDeviceのノード情報</returns>
        internal static T GetVirtualDevice<T>(VimApi.VirtualDevice[] vdevices, int unitNumber) where T : VimApi.VirtualDevice
        {
            // Matches on type and unit number only, not on controllerKey, so if several
            // controllers have a device with the same unit number, the first one in array order is
            // returned.
            Predicate<VirtualDevice> condition = target =>
            {
                return
                    (target as T != null)
                    && target.unitNumber == unitNumber;
            };

            return Array.Find(vdevices, condition) as T;
        }

        /// <summary>
        /// 仮想デバイスの情報からバスナンバー情報に展開して返す
        /// </summary>
        /// <param name="vdevices">仮想デバイスの情報</param>
        /// <returns>仮想デバイスのツリー情報</returns>
        internal static VimApi.VirtualDevice[] FindByController(VimApi.VirtualDevice[] vdevices, VimApi.VirtualController ctrl)
        {
            // A null controller gives null, not an empty array.
            if (ctrl == null)
            {
                return null;
            }

            // Returns every device whose controllerKey equals the controller's key; the array is
            // empty when none matches.
            return Array.FindAll(vdevices, vDevice =>
            {
                if (vDevice.controllerKey != ctrl.key)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// iso オブジェクトから データストアパスを取得
        /// </summary>
        internal static string GetDeviceFileName(VirtualDeviceFileBackingInfo backing)
        {
            // A null backing gives null instead of throwing, which lets callers pass the result of
            // an as-cast directly.
            if (backing == null)
            {
                return null;
            }

            return backing.fileName;
        }

        /// <summary>
        /// VirtualCdromIsoBackingInfo オブジェクトからデバイス名を取得
        /// </summary>
        internal static string GetDeviceName(VimApi.VirtualDeviceDeviceBackingInfo backing)
        {
            if (backing == null)
            {
                return null;
            }

            return backing.deviceName;
        }

        /// <summary>
        /// VirtualCdromIsoBackingInfo オブジェクトからデバイス名を取得
        /// </summary>
        internal static string GetDeviceName(VimApi.VirtualDeviceRemoteDeviceBackingInfo backing)
        {
            if (backing == null)
            {
                return null;
            }

            return backing.deviceName;
        }
    }
}
