/*
 * Builds a VLAN device structure from a Xen network together with the list of PIFs passed with it.
 * Converter.ToDeviceVlan derives the model from both, the private constructor wraps it, and the
 * name and description are traced before return. No factory is taken, so everything comes from the
 * two arguments.
 */
using System.Collections.Generic;
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenDeviceVlanプロバイダクラス。
    /// </summary>
    public class XenDeviceVlan : DeviceVlanStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenDeviceVlan(Model.DeviceVlan model)
            : base(model) {
        }

        /// <summary>
        /// PIFからコンバートします。
        /// </summary>
        /// <param name="network">ネットワーク。</param>
        /// <param name="pifList">PIF。</param>
        /// <returns>XenDeviceVlanインスタンス。</returns>
        internal static XenDeviceVlan Convert(XenAPI.Network network, List<XenAPI.PIF> pifList) {

            XenDeviceVlan convertResult = new XenDeviceVlan(Converter.ToDeviceVlan(network, pifList));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.TraceAll.Log("Description [" + convertResult.Model.Description + "]\n");

            return convertResult;
        }

    }
}
