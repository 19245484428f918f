namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenMemoryプロバイダクラス。
    /// </summary>
    public class XenMemory : PartsStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenMemory(Model.Parts model)
            : base(model) {
        }

        /// <summary>
        /// ホスト メトリクスからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="metrics">ホスト メトリクス。</param>
        /// <returns>XenMemoryインスタンス。</returns>
        internal static XenMemory Convert(XenApiFactory factory, XenAPI.Host_metrics metrics) {

            // Memory size is taken from the host metrics record.
            XenMemory convertResult = new XenMemory(Converter.ToPartsMemory(metrics));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VMからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenMemoryインスタンス。</returns>
        internal static XenMemory Convert(XenApiFactory factory, XenAPI.VM vm) {

            // Memory size is taken from the VM record itself, so it is available even when the VM
            // is not running.
            XenMemory convertResult = new XenMemory(Converter.ToPartsMemory(vm));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }
    }
}
