/*
 * Declares the failover engine on top of the search-based placement contract, mostly as switches.
 * They set which move kinds are allowed (live migration, storage move, cold migration) and how
 * they run. Others allow scale-out and moving every VM, and an optional fixed destination can be
 * set.
 */
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>障害時移動を行うエンジンのインターフェイス</summary>
	public interface IEngine_Failover : IEngine_VMPlacement
	{
		/// <summary>指定した物理サーバーに障害時移動の場合でもキャパシティ拡張を許可するかを設定するプロパティ</summary>
		bool AllowScaleout {get; set;}
		
		/// <summary>指定した物理サーバーから障害時移動の場合でもすべての仮想サーバーを別の物理サーバーに移動させるかを設定するプロパティ</summary>
		bool MoveAllVM {get; set;}
		
		/// <summary>ライブマイグレーション要否</summary>
		bool DoMigrate {get; set;}
		/// <summary>ストレージ移動要否</summary>
		bool DoMove {get; set;}
		/// <summary>コールドマイグレーション要否</summary>
		bool DoFailover {get; set;}
		/// <summary>ライブマイグレーション方式がSuspendかどうかを示すプロパティ</summary>
		bool MigrateWithSuspend {get; set;}
		/// <summary>ストレージ移動時にシャットダウンを伴うかを示す</summary>
		bool MoveWithShutdown {get; set;}
		/// <summary>ストレージ移動でシステムディスクのみを行うかを示す</summary>
		bool MoveOnlySystemDisk {get; set;}
		
		/// <summary>依存関係による再起動を行うかを示すプロパティ</summary>
		bool DependentReboot {get; set;}
		
		/// <summary>移動先物理サーバを指定するプロパティ</summary>
		Machine SpecifiedDestination {get;set;}
		
		/// <summary>
		/// Getter only here, unlike the settable DependencyManager of IEngine_ImmediateVMPlacement,
		/// which this interface does not derive from.
		/// </summary>
		DependencyManager DependencyManager {get;}
	}
}
