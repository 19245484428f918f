using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>停止を行うエンジンのインターフェイス</summary>
	public interface IEngine_Shutdown : IEngine
	{
		/// <summary>操作対象の物理サーバー</summary>
		ICollection<Machine> TargetHosts { get;}
		
		/// <summary>操作対象の物理サーバーを追加する</summary>
		void AddTarget(Machine host);
		
		///<summary>アイドル電力削減が設定されているかを取得する</summary>
		bool IsSafe { get; set; }
	}
}
