using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>ロードバランスを行うエンジンのインターフェイス</summary>
	public interface IEngine_LoadBalance : IEngine_VMPlacement
	{
		/// <summary>指定した物理サーバーにキャパシティ拡張を許可するかを設定するプロパティ</summary>
		bool AllowScaleout { get; set;}
		
		/// <summary>マイグレーションの最大回数</summary>
		int MaxMigrations { get; set;}
	}
}
