using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>先行起動を行うエンジンのインターフェイス</summary>
	public interface IEngine_PredictiveStartup : IEngine
	{
		/// <summary>操作対象の物理サーバー</summary>
		ICollection<Machine> TargetHosts { get;}
		
		/// <summary>操作対象の物理サーバーを追加する</summary>
		void AddTarget(Machine host);
		
		///<summary>予備機の台数を設定</summary>
		int NumReserveMachines { get; set;}
		
	}
}
