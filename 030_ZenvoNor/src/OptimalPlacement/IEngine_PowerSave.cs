using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>省電力を行うエンジンのインターフェイス</summary>
	public interface IEngine_PowerSave : IEngine_VMPlacement
	{
		/// <summary>予約機の台数を設定</summary>
		int NumReserveMachines {get; set;}
		
		///<summary>推奨状態を取得する</summary>
		RecommendationState RecommendationState { get; set;}
	}
}
