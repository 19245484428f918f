using System.Net;

namespace ZenvoNor.OutOfBand
{
	/// <summary>
	/// IPMI クライアント生成
	/// </summary>
	public class PimIpmiClient : IIpmiClient
	{
		/// <summary>
		/// 標準機能をサポートしているChassisクラス
		/// </summary>
		protected IChassisCmds _chassCmds;
		/// <summary>
		/// 標準機能をサポートしているSdrクラス
		/// </summary>
		protected ISensorCmds _sensCmds;
		/// <summary>
		/// 標準機能をサポートしているAppクラス
		/// </summary>
		protected IAppCmds _appCmds;
		/// <summary>
		/// 標準機能をサポートしているStorageクラス
		/// </summary>
		protected IStorageCmds _storageCmds;
		/// <summary>
		/// 標準機能をサポートしているTransportクラス
		/// </summary>
		protected ITransCmds _transCmds;

		/// <summary>
		/// Rmcp Client
		/// </summary>
		protected IRmcpClientControl _rmcp;
		/// <summary>
		/// Rmcp処理を取得する
		/// </summary>
		public IRmcpClientControl Rmcp { get { return this._rmcp; } }

		/// <summary>
		/// 機器状態管理
		/// </summary>
		public virtual IChassisCmds Chassis
		{
			get
			{
				// Each command set is created on first access and bound to the same Rmcp, so all
				// of them share one session. The lazy creation is not thread-safe.
				if( this._chassCmds == null ) { this._chassCmds = new StdChassisCmds( this.Rmcp ); }
				return this._chassCmds;
			}
		}

		/// <summary>
		/// 機器センサ管理
		/// </summary>
		public virtual ISensorCmds Sensor
		{
			get
			{
				if( this._sensCmds == null ) { this._sensCmds = new StdSensorCmds( this.Rmcp ); }
				return this._sensCmds;
			}
		}

		/// <summary>
		/// 機器アプリケーション管理
		/// </summary>
		public virtual IAppCmds App
		{
			get
			{
				if( this._appCmds == null ) { this._appCmds = new StdAppCmds( this.Rmcp ); }
				return this._appCmds;
			}
		}

		/// <summary>
		/// 機器ストレージ管理
		/// </summary>
		public virtual IStorageCmds Storage
		{
			get
			{
				if( this._storageCmds == null ) { this._storageCmds = new StdStorageCmds( this.Rmcp ); }
				return this._storageCmds;
			}
		}

		/// <summary>
		/// 機器トランスポート管理
		/// </summary>
		public virtual ITransCmds Trans
		{
			get
			{
				if( this._transCmds == null ) { this._transCmds = new StdTransCmds( this.Rmcp ); }
				return this._transCmds;
			}
		}


		/// <summary>
		/// インスタンスを初期化する。
		/// </summary>
		/// <param name="rhost"></param>
		/// <param name="name"></param>
		/// <param name="pass"></param>
		public PimIpmiClient( IPAddress rhost, string name, string pass )
		{
			// This constructor builds its own RMCP client instead of sharing one that was passed
			// in.
			this._rmcp = new RmcpClientControl( rhost, name, pass );
		}

		/// <summary>
		/// インスタンスを初期化する。
		/// </summary>
		/// <param name="_irmcp"></param>
		/// <exception cref="PimIpmiArgumentException">parameter is null reference.</exception>
		public PimIpmiClient( IRmcpClientControl _irmcp )
		{
			// A null client is rejected here so that the lazy getters can always pass a non-null
			// Rmcp.
			if( _irmcp == null) { 	throw new PimIpmiArgumentException( "RmcpClientControl null reference." );	}
			this._rmcp = _irmcp;
		}
	}
}
