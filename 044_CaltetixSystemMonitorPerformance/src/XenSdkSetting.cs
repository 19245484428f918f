using System;

namespace Caltetix.SystemMonitor.Performance
{
	[Serializable]
	public class XenSdkSetting
	{
		/// <summary>
		/// XEN サーバのXML-RPC用ポート番号
		/// </summary>
		public Int32 XenRPCPort;

		/// <summary>
		/// ctor
		/// </summary>
		public XenSdkSetting()
		{
			// XML-RPC port for Xen access, 443 by default.
			this.XenRPCPort = 443;
		}
	}
}
