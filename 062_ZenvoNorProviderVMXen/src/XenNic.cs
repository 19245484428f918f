/*
 * Builds NIC parts for both physical interfaces on a host and virtual interfaces on a VM. The
 * caller, XenPartsGroup, supplies the index that orders NICs within a parts group, starting at 1.
 * Each overload passes that index to Converter.ToPartsNic, wraps the result, and logs the name,
 * address and location at debug level.
 */
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenNicプロバイダクラス。
    /// </summary>
    public class XenNic : PartsStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenNic(Model.Parts model)
            : base(model) {
        }

        /// <summary>
        /// PIFからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="pif">PIF。</param>
        /// <param name="nicIndex">インデックス。</param>
        /// <returns>XenNicインスタンス。</returns>
        internal static XenNic Convert(XenApiFactory factory, XenAPI.PIF pif, int nicIndex) {

            XenNic convertResult = new XenNic(Converter.ToPartsNic(pif, nicIndex));

            Logger.Debug.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.Debug.Log("Address [" + convertResult.Model.Address + "]\n");
            Logger.Debug.Log("Location [" + convertResult.Model.Location + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VIFからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vif">VIF。</param>
        /// <param name="nicIndex">インデックス。</param>
        /// <returns>XenNicインスタンス。</returns>
        internal static XenNic Convert(XenApiFactory factory, XenAPI.VIF vif, int nicIndex) {

            // A VIF refers to its network by reference, so the network is fetched through the
            // factory to supply its name_label to the converter; the PIF overload needs no such
            // lookup.
            XenAPI.Network network = factory.Network.GetApi(vif.network);

            XenNic convertResult = new XenNic(Converter.ToPartsNic(vif, nicIndex, network.name_label));

            Logger.Debug.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.Debug.Log("Address [" + convertResult.Model.Address + "]\n");
            Logger.Debug.Log("Location [" + convertResult.Model.Location + "]\n");

            return convertResult;
        }
    }
}
