/*
 * Declares the base for search-based placement engines such as load balance, power save and
 * failover. Callers register source and destination hosts, each with a path, and set the usage
 * bounds and groups. The host manager, restriction manager and source host are read back from the
 * engine.
 */
using ZenvoNor.Model;

using SystemModel=ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// MaxUsage and MinUsage have setters only, so the usage range can be set but never read back
	/// through this interface.
	/// </summary>
	public interface IEngine_VMPlacement : IEngine
	{
		/// <summary>ホストマネージャー</summary>
		VMPlacementHostManager HostManager { get;}
		
		/// <summary>制約管理オブジェクト</summary>
		RestrictionManager RestrictionManager { get;}

		/// <summary>負荷判定のレンジとして使われる、計算に用いた最大値</summary>
		int MaxUsage {set;}

		/// <summary>負荷判定のレンジとして使われる、計算に用いた最小値</summary>
		int MinUsage {set;}
		
		/// <summary>負荷分散計算データの作成において、計算で用いた配置元サーバーのパフォーマンス</summary>
		HostMachinePerformance SourceHost { get;}
		
		/// <summary>計算で使用するIEにひもづいているグループを指定するプロパティ</summary>
		ServerGroup OwnerGroup {get; set;}
		
		/// <summary>計算で使用することができない、動いているリソースのみに属するグループを指定するプロパティ</summary>
		ServerGroup RunningGroup {get; set;}
		
		/// <summary>計算でOwnerGroupにある仮想サーバを使用するかを指定するプロパティ</summary>
		bool UseOwner {get; set;}
		
		/// <summary>移動元となるサーバーを指定する</summary>
		/// <param name="host">物理サーバ</param>
		void AddSource(Machine host, string path);

		/// <summary>移動先となるサーバーを指定する</summary>
		/// <param name="host">物理サーバ</param>
		void AddDestination(Machine host, string path);
	}
	
}
