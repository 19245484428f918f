using ZenvoNor.OptimalPlacement.TaltanorDev;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	///エンジンファクトリの実装クラス
	/// </summary>
	public class DefaultEngineFactory : IEngineFactory
	{
		#region インスタンス取得

		/// <summary>
		/// インスタンスを返す
		/// </summary>
		public static IEngineFactory Instance
		{
			// Process-wide shared factory; each method returns a new engine, so engines hold no
			// state in common.
			get { return instance; }
		}

		/// <summary>
		/// 唯一のインスタンス
		/// </summary>
		private static IEngineFactory instance = new DefaultEngineFactory();
		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DefaultEngineFactory()
		{
		}
		#endregion

		#region エンジン

		/// <summary>
		/// ロードバランスエンジン生成
		/// </summary>
		/// <returns>ロードバランスエンジンを返す</returns>
		public IEngine_LoadBalance LoadBalance()
		{
			return new Engine_LoadBalance<Strategy_LoadBalance>();
		}

		/// <summary>
		/// パワーセーブエンジン生成
		/// </summary>
		/// <returns>パワーセーブエンジンを返す</returns>
		public IEngine_PowerSave PowerSave()
		{
			return new Engine_PowerSave<Strategy_PowerSave>();
		}

		/// <summary>
		/// 障害フェイルオーバエンジン生成
		/// </summary>
		/// <returns>障害フェイルオーバエンジンを返す</returns>
		public IEngine_Failover Failover()
		{
			return new Engine_Failover<Strategy_Failover>();
		}

		/// <summary>
		/// VM生成エンジン生成
		/// </summary>
		/// <returns>VM生成エンジンを返す</returns>
		public IEngine_CreateVM CreateVM()
		{
			return new Engine_CreateVM<Strategy_CreateVM>();
		}

		/// <summary>
		/// VM新規生成エンジン生成
		/// </summary>
		/// <returns>VM新規生成エンジンを返す</returns>
		public IEngine_CreateEmptyVM CreateEmptyVM()
		{
			return new Engine_CreateEmptyVM<Strategy_CreateVMWithoutTemplate>();
		}

		/// <summary>
		/// VM取込みエンジン生成
		/// </summary>
		/// <returns>VM取込エンジンを返す</returns>
		public IEngine_ImportVM ImportVM()
		{
			return new Engine_ImportVM<Strategy_CreateVMWithoutTemplate>();
		}

		/// <summary>
		/// VM再構成エンジン生成
		/// </summary>
		/// <returns>VM再構成エンジンを返す</returns>
		public IEngine_ReconstructVM ReconstructVM()
		{
			// Reconstruct and customise share Strategy_Reconfigure and differ only in the activity
			// they build.
			return new Engine_ReconstructVM<Strategy_Reconfigure>();
		}

		/// <summary>
		/// VMカスタマイズエンジン生成
		/// </summary>
		/// <returns>VMカスタマイズエンジン</returns>
		public IEngine_CustomizeVM CustomizeVM()
		{
			return new Engine_CustomizeVM<Strategy_Reconfigure>();
		}

		/// <summary>
		/// 起動エンジン生成
		/// </summary>
		/// <returns>起動エンジンを返す</returns>
		public IEngine_PowerControl Startup()
		{
			return new Engine_Startup<Strategy_Startup>();
		}

		/// <summary>
		/// 再起動エンジン生成
		/// </summary>
		/// <returns>再起動エンジンを返す</returns>
		public IEngine_PowerControl Reboot()
		{
			return new Engine_Reboot<Strategy_Reboot>();
		}

		/// <summary>
		/// 系統制御エンジン生成
		/// </summary>
		/// <returns>系統制御エンジンを返す</returns>
		public IEngine_ApplyRestriction ApplyRestriction()
		{
			return new Engine_ApplyRestriction<Strategy_ApplyRestriction>();
		}

		/// <summary>
		/// ホームポジション制御エンジン生成
		/// </summary>
		/// <returns>ホームポジション制御エンジン</returns>
		public IEngine_ApplyHomePosition ApplyHomePosition()
		{
			return new Engine_ApplyHomePosition<Strategy_ApplyHomePosition>();
		}

		#region 最適化予約系エンジン

		/// <summary>
		/// シャットダウンエンジン生成
		/// </summary>
		/// <returns>シャットダウンエンジンを返す</returns>
		public IEngine_Shutdown Shutdown()
		{
			// The shutdown and predictive-startup engines are not generic and have no strategy
			// type.
			return new Engine_Shutdown();
		}

		/// <summary>
		/// 電源投入エンジン生成
		/// </summary>
		/// <returns>電源投入エンジンを返す</returns>
		public IEngine_PredictiveStartup PredictiveStartup()
		{
			return new Engine_PredictiveStartup();
		}
		#endregion

		#region 障害系エンジン
		/// <summary>
		/// 障害ホスト起動エンジン生成
		/// </summary>
		/// <returns>障害ホスト起動エンジン</returns>
		public IEngine_FailoverStartup FailoverStartup()
		{
			// Failover startup reuses the ordinary startup strategy.
			return new Engine_FailoverStartup<Strategy_Startup>();
		}

		#endregion

		#endregion
	}
}
