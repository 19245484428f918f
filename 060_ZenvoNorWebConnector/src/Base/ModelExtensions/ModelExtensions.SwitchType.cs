/*
 * Translates between the web switch types and the component's network device types in both
 * directions. The web physical switch covers two device types, so one direction returns arrays and
 * the other collapses them.
 */
using Model = ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// スイッチに関する拡張メソッドを定義します。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// Web 窓口サービス向けのスイッチ種別をコンポーネントが扱うネットワークデバイスの種別に変換します。
        /// </summary>
        /// <param name="type">Web 窓口サービス向けのスイッチ種別。</param>
        /// <returns>コンポーネントが扱うネットワークデバイスの種別。</returns>
        internal static ZenvoNor.NetworkDeviceType[] ToNetworkDeviceTypes(this WebSwitchType type)
        {
            switch (type)
            {
                case WebSwitchType.VirtualSwitch:
                    return new ZenvoNor.NetworkDeviceType[] { ZenvoNor.NetworkDeviceType.VirtualSwitch };
                case WebSwitchType.DistributedVirtualSwitch:
                    return new ZenvoNor.NetworkDeviceType[] { ZenvoNor.NetworkDeviceType.DistributedVirtualSwitch };
                case WebSwitchType.PhysicalSwitch:
                    // PhysicalSwitch expands to two device types, GeneralSwitch and SwitchBlade.
                    // ToWebSwitchType maps either one back to PhysicalSwitch, so converting there
                    // and back returns PhysicalSwitch.
                    return new ZenvoNor.NetworkDeviceType[] { ZenvoNor.NetworkDeviceType.GeneralSwitch, ZenvoNor.NetworkDeviceType.SwitchBlade };
            }

            // Unmatched web types, including Unknown, return a one-element array holding
            // NetworkDeviceType.Unknown, never an empty array.
            return new ZenvoNor.NetworkDeviceType[] { ZenvoNor.NetworkDeviceType.Unknown };
        }

        /// <summary>
        /// コンポーネントが扱うネットワークデバイスの種別を Web 窓口サービス向けのスイッチ種別に変換します。
        /// </summary>
        /// <param name="type">コンポーネントが扱うネットワークデバイスの種別。</param>
        /// <returns>Web 窓口サービス向けのスイッチ種別。</returns>
        internal static WebSwitchType ToWebSwitchType(this ZenvoNor.NetworkDeviceType type)
        {
            switch (type)
            {
                case ZenvoNor.NetworkDeviceType.VirtualSwitch:
                    return WebSwitchType.VirtualSwitch;
                case ZenvoNor.NetworkDeviceType.DistributedVirtualSwitch:
                    return WebSwitchType.DistributedVirtualSwitch;
                case ZenvoNor.NetworkDeviceType.GeneralSwitch:
                case ZenvoNor.NetworkDeviceType.SwitchBlade:
                    return WebSwitchType.PhysicalSwitch;
            }

            // Any device type outside the four handled, such as Unknown, maps to
            // WebSwitchType.Unknown.
            return WebSwitchType.Unknown;
        }
    }
}
