/*
 * Wraps a Xen physical interface (PIF) or virtual interface (VIF) as a device port structure. Each
 * Convert overload hands its API object to Converter.ToDevicePorts and passes the resulting model
 * to the private constructor. It then logs the name and MAC address at trace level and returns the
 * wrapper. The factory argument is accepted but never read.
 */
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenDevicePortプロバイダクラス。
    /// </summary>
    public class XenDevicePort : DevicePortStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenDevicePort(Model.DevicePort model)
            : base(model) {
        }

        /// <summary>
        /// PIFからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="pif">PIF。</param>
        /// <returns>XenDevicePortインスタンス。</returns>
        internal static XenDevicePort Convert(XenApiFactory factory, XenAPI.PIF pif) {

            // The mapping from PIF fields to name and MAC address happens entirely in Converter;
            // this class adds no fields of its own.
            XenDevicePort convertResult = new XenDevicePort(Converter.ToDevicePorts(pif));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.TraceAll.Log("MacAddress [" + convertResult.Model.MacAddress + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VIFからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vif">VIF。</param>
        /// <returns>XenDevicePortインスタンス。</returns>
        internal static XenDevicePort Convert(XenApiFactory factory, XenAPI.VIF vif) {

            XenDevicePort convertResult = new XenDevicePort(Converter.ToDevicePorts(vif));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.TraceAll.Log("MacAddress [" + convertResult.Model.MacAddress + "]\n");

            return convertResult;
        }
    }
}
