using System;

using ZenvoNor.Model;
using ZenvoNor.ActionSequence;


namespace ZenvoNor.OptimalPlacement
{
	/// <summary>フェールオーバ時のPC起動要否判断を行う</summary>
	public interface IEngine_FailoverStartup : IEngine_PowerControl, IMultipleMachinesParts
	{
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
		
		/// <summary>配置から除外するホストIDのリストを与える</summary>
		void AddExcludeHosts(Guid[] hostIds);
	}
}
