/*
 * Base for operations on a Xen VM's console. PreCheck turns the target machine into its XenAPI VM
 * record, or throws when the machine is not a VM or cannot be found. GetVmRfbLocation then takes
 * an RFB console location from that VM and rewrites it to use the manager's connection settings.
 */
using System;
using XenAPI;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// VMコンソール操作の基底
    /// </summary>
    public abstract class XenVMConsoleOperation : XenMachineOperation
    {
        /// <summary>
        /// VM　コンソール操作のコンストラクタ
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="machine">処理対象の機器</param>
        /// <param name="timeout">処理タイムアウト</param>
        public XenVMConsoleOperation(Manager manager, Machine machine, int timeout) : base(manager, machine, timeout) { }

        /// <summary>
        /// 事前チェック
        /// </summary>
        /// <returns>対象のVM</returns>
        protected XenAPI.VM PreCheck()
        {
            if (!IsVM(Machine))
            {
                throw new OperationException(Resources.XEN_LOG_HOST_IS_NOT_SUPPORT);
            }

            XenRef<XenAPI.VM> vmRef = GetReference<XenAPI.VM>(Machine);

            if (vmRef == null)
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
            }

            // The reference alone is not enough, because the caller needs the VM record, which
            // holds the console list.
            XenAPI.VM xenVM = Factory.VM.GetApi(vmRef);
            if (xenVM == null)
            {
                throw new OperationException(String.Format(Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name));
            }
            return xenVM;
        }

    	protected Uri GetVmRfbLocation(XenAPI.VM vm)
    	{
			string baseAddress = null;
			// Every console is queried and logged. When several are RFB consoles, the last one
			// listed wins.
			foreach (XenRef<XenAPI.Console> conRef in vm.consoles)
			{
				//XenAPI.ConsoleのURIを取得
				String rfbLocation = XenAPI.Console.get_location(Session, conRef);
				console_protocol protocol = XenAPI.Console.get_protocol(Session, conRef);
				Logger.TraceAll.Log(string.Format("Found console: {0}, {1}", protocol, rfbLocation));

				if (rfbLocation != null && protocol.ToString().ToLower() == "rfb")
				{
					baseAddress = rfbLocation;
				}
			}
			if (baseAddress == null)
			{
				throw new OperationException(Resources.NO_VM_CONSOLE_AVAILABLE);
			}

			Uri rfbUri = ConvertRfbLocation(baseAddress);
			Logger.Debug.Log(String.Format("RFB console: {0} (original {1})", 
				rfbUri, baseAddress));
			return rfbUri;
		}

		Uri ConvertRfbLocation(string rfbLocation)
    	{
			// UriBuilder keeps the host, path and query of the console location and replaces only
			// the scheme and port. For example, an http location without a port becomes one with
			// the manager URL's scheme and PortNo.
			return new UriBuilder(rfbLocation)
			{
				Scheme = Manager.Url.Scheme,
				Port = Manager.PortNo
			}.Uri;
    	}
    }
}
