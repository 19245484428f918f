/*
 * Converts between a StorageProfile's controller type, bus number and position and the web device
 * slot text "<controller><bus>:<position>". An Unknown controller and blank text are the matching
 * empty cases in the two directions.
 */
using System;
using System.Text.RegularExpressions;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// ストレージプロファイル情報に定義した拡張メソッドです。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// <see cref="StorageProfile"/> から Web 向けに組み立てられたデバイススロット情報を返します。
        /// </summary>
        /// <param name="diskProfile">ディスク情報。</param>
        /// <returns>Web 向けのデバイススロット情報。コントローラ種別が不明の場合は <c>null</c>。</returns>
        public static String GetDeviceSlot(this StorageProfile diskProfile)
        {
            // An Unknown controller yields null, the counterpart of SetDeviceSlot resetting the
            // profile to Unknown on blank input.
            if (diskProfile.ControllerType == ControllerType.Unknown) { return null; }
            return String.Format("{0}{1}:{2}", diskProfile.ControllerType.ToUpperString(), diskProfile.BusNumber, diskProfile.Position);
        }

        /// <summary>
        /// デバイススロット情報を <see cref="StorageProfile"/> に設定します。
        /// </summary>
        /// <param name="diskProfile">ディスク情報。</param>
        /// <param name="deviceSlot">デバイススロット情報を示す文字列。</param>
        public static void SetDeviceSlot(this StorageProfile diskProfile, String deviceSlot)
        {
            // Blank input clears all three fields to Unknown, 0 and 0 instead of failing.
            if (deviceSlot.IsBlank())
            {
                diskProfile.ControllerType = ControllerType.Unknown;
                diskProfile.BusNumber = 0;
                diskProfile.Position = 0;
                return;
            }

            // Expects letters or underscores, then digits, a colon and digits, anchored to the
            // whole string: "scsi0:12" splits into "scsi", "0" and "12", while "scsi0:12 " and
            // "0:1" fail.
            var match = Regex.Match(deviceSlot, @"\A([a-zA-Z_]+)(\d+):(\d+)\z");
            if (!match.Success) { throw new HttpInvalidArgumentException(String.Format("Invalid DeviceSlot format: {0}", deviceSlot)); }
            // The controller name is parsed into ControllerType, with "Disks.DeviceSlot" passed
            // along as the field label.
            diskProfile.ControllerType = Extensions.Extensions.ToEnum<ControllerType>(match.Groups[1].Value, "Disks.DeviceSlot");
            diskProfile.BusNumber = match.Groups[2].Value.ToInt32(10);
            diskProfile.Position = match.Groups[3].Value.ToInt32(10);
        }
    }
}
