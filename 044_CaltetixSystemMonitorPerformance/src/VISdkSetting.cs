/*
 * Holds web-service connection defaults and sampling limits for a virtualization SDK, nested in
 * InitializedData through its VISdkSetting field.
 */
using System;
using System.Windows.Forms;

namespace Caltetix.SystemMonitor.Performance
{
	[Serializable]
	public class VISdkSetting
	{
		public string VIWebServiceProtocol;                            //vCenter Server Webサービスのプロトコル
		public int VIWebServicePort;							//vCenter ServerのWebサービスのポート
		public string VIWebServicePath;                         //vCenter ServerのWebサービスのパス
		public int RealTimeInterval;                           //リアルタイムのinterval
		public int HistoricalInterval;                            //ヒストリカルのinterval
		public long MaxInterval20sec;							//20秒intervalでの最大取得時間(3600 = 1時間)
		public long MaxInterval300sec;								//300秒intervalでの最大取得時間(86400 = 1日)
		public long ESXiMaxInterval;							//20秒intervalでの最大取得時間(ESXi 3600 = 1時間)
		public Int32 ReLogonInterval;							//vCenterサーバへ再ログインする頻度（単位：秒）

		/// <summary>
		/// 新規作成時のデフォルト値を設定
		/// </summary>
		public VISdkSetting()
		{
			this.VIWebServiceProtocol = "https";
			this.VIWebServicePort = 443;
			this.VIWebServicePath = @"/sdk";
			this.RealTimeInterval = 20;
			this.HistoricalInterval = 300;
			this.MaxInterval300sec = 24 * 60 * 60;  // 86400
			this.ReLogonInterval = 300;
			// ESXiMaxInterval defaults to 3600, the same as MaxInterval20sec, but the two are set
			// separately and can differ.
			this.ESXiMaxInterval = 60 * 60;
			this.MaxInterval20sec = 60 * 60;  // 3600
		}
	}
}
