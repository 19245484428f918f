/*
 * Builds the installed-software item for either a VM or a host. The VM overload converts the guest
 * metrics object, which XenVMMachine fetches through the factory before calling it. The host
 * overload converts the Host object directly. Both wrap the Converter result in the private
 * constructor and log the name and version at debug level rather than trace level, returning a new
 * wrapper each time.
 */
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenInstaledSoftwareプロバイダクラス。
    /// </summary>
    public class XenInstaledSoftware : InstalledSoftwareStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenInstaledSoftware(Model.InstalledSoftware model)
            : base(model) {
        }

        /// <summary>
        /// VM のオペレーティングシステム のバージョンに関する情報から、 XenAPIからコンバートされます。
        /// </summary>
        /// <param name="api">VM のオペレーティングシステム のバージョンに関する情報。</param>
        /// <returns>XenInstaledSoftwareインスタンス。</returns>
        internal static XenInstaledSoftware Convert(XenAPI.VM_guest_metrics api) {

            XenInstaledSoftware convertResult = new XenInstaledSoftware(Converter.ToInstalledSoftware(api));

            Logger.Debug.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.Debug.Log("Version [" + convertResult.Model.Version + "]\n");

            return convertResult;
        }

        /// <summary>
        /// ホストからコンバートします。
        /// </summary>
        /// <param name="host">ホスト。</param>
        /// <returns>XenInstaledSoftwareインスタンス。</returns>
        internal static XenInstaledSoftware Convert(XenAPI.Host host) {

            XenInstaledSoftware convertResult = new XenInstaledSoftware(Converter.ToInstalledSoftware(host));

            Logger.Debug.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.Debug.Log("Version [" + convertResult.Model.Version + "]\n");

            return convertResult;
        }
    }
}
