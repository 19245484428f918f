namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenCpuプロバイダクラス。
    /// </summary>
    public class XenCpu : PartsStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenCpu(Model.Parts model)
            : base(model) {
        }

        /// <summary>
        /// ホストからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="cpu">ホストCPU。</param>
        /// <param name="cpuIndex">インデックス。</param>
        /// <returns>XenCpuインスタンス。</returns>
        internal static XenCpu Convert(XenApiFactory factory, XenAPI.Host_cpu cpu, int cpuIndex) {

            // The index is passed through so each CPU part gets a distinct position.
            XenCpu convertResult = new XenCpu(Converter.ToPartsCpu(cpu, cpuIndex));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }

        /// <summary>
        /// VMからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenCpuインスタンス。</returns>
        internal static XenCpu Convert(XenApiFactory factory, XenAPI.VM vm) {

            // One CPU part stands for all of the VM's virtual CPUs.
            XenCpu convertResult = new XenCpu(Converter.ToPartsCpu(vm));

            Logger.TraceAll.Log("Name [" + convertResult.Model.Name + "]\n");

            return convertResult;
        }
    }
}
