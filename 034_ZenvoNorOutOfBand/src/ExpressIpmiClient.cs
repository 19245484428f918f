namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// Express IPMIクライアント
	/// </summary>
	public class ExpressIpmiClient : PimIpmiClient, IExpressIpmiClient
	{
		/// <summary>
		/// 拡張機能をサポートしているExpressOemCmdsクラス
		/// </summary>
		protected IExpressOemCmds _expressCmds;

		/// <summary>
		/// Express5800 サーバ独自機能管理
		/// </summary>
		public virtual IExpressOemCmds Oem
		{
			get
			{
				// The OEM command set reuses the base class's Rmcp, so it shares a session with
				// the standard command sets.
				if( this._expressCmds == null ) { this._expressCmds = new ExpressOemCmds( this.Rmcp ); }
				return this._expressCmds;
			}
		}

		/// <summary>
		/// インスタンスを初期化する。
		/// </summary>
		/// <param name="rhost"></param>
		/// <param name="name"></param>
		/// <param name="pass"></param>
		public ExpressIpmiClient( System.Net.IPAddress rhost, string name, string pass )
			:base(rhost, name, pass)
		{ }

		/// <summary>
		/// インスタンスを初期化する。
		/// </summary>
		/// <param name="_rmcp"></param>
		public ExpressIpmiClient( IRmcpClientControl _rmcp )
			:base(_rmcp)
		{ }

	}
}
