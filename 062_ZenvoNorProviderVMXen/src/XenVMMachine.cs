/*
 * Builds the machine item for one VM. Guest metrics are fetched first, because both the machine
 * model and the installed-software item are built from them, and then the VM's parts group is
 * attached. The factory also supplies the VM's disk SRs for Converter.ToMachine. Session and cache
 * entry points obtain a factory and forward to the shared overload; only the cache path releases
 * it, in a finally block.
 */
namespace ZenvoNor.Provider.VM.Xen {

    /// <summary>
    /// XenVMMachineプロバイダクラス。
    /// </summary>
    public class XenVMMachine : VMStructure {

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="model">ファイルから初期化する構成項目。</param>
        private XenVMMachine(Model.Machine model)
            : base(model) {
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="session">セッション。</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenVMMachineインスタンス。</returns>
        internal static XenVMMachine Convert(XenAPI.Session session, XenAPI.VM vm) {

            Logger.TraceAll.Log("start");

            XenApiFactory factory = XenApiFactory.GetInstance(session);

            return XenVMMachine.Convert(factory, vm);
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="cache">キャッシュ</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenVMMachineインスタンス。</returns>
        internal static XenVMMachine Convert(ApiCache cache, XenAPI.VM vm) {

            Logger.TraceAll.Log("start");

            try {

                XenApiFactory factory = XenApiFactory.GetInstance(cache);

                return XenVMMachine.Convert(factory, vm);

            } finally {
                XenApiFactory.Releace(cache);
            }
        }

        /// <summary>
        /// XenAPIからコンバートします。
        /// </summary>
        /// <param name="factory">Factoryインスタンス。</param>
        /// <param name="vm">VM。</param>
        /// <returns>XenVMMachineインスタンス。</returns>
        internal static XenVMMachine Convert(XenApiFactory factory, XenAPI.VM vm) {
            // Fetched once and shared by the machine model and the installed-software conversion
            // below.
            XenAPI.VM_guest_metrics vmGuestMetrics = factory.VMGuestMetrics.GetApi(vm);

            XenVMMachine convertResult = new XenVMMachine(Converter.ToMachine(vm, vmGuestMetrics, factory.SR.GetApiListOnlyDisk(vm)));

            convertResult.InstalledSoftware = XenInstaledSoftware.Convert(vmGuestMetrics);

            // XenPartsGroup adds the CPU, memory, NIC and HBA parts using the same factory, so the
            // per-VM lookups all go through it.
            convertResult.PartsGroup = XenPartsGroup.Convert(factory, vm);

            Logger.Debug.Log("Uuid [" + convertResult.Model.Uuid + "]\n");
            Logger.Debug.Log("Name [" + convertResult.Model.Name + "]\n");
            Logger.Debug.Log("PowerStatus [" + convertResult.Model.PowerStatus + "]\n");
            Logger.Debug.Log("OperatingSystemStatus [" + convertResult.Model.OperatingSystemStatus + "]\n");

            return convertResult;
        }
    }
}
