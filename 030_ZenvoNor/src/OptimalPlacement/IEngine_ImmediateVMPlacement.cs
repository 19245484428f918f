/*
 * Declares the base for engines that place VMs right away. Callers supply the CMDB cache, the
 * restriction cache and the group-level and host-level dependency managers, then read back the VMs
 * left unsolved and the VMs excluded by dependency.
 */
using System.Collections.Generic;

using ZenvoNor.Model;

using SystemModel=ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// NoSolutionVMs and ExcludedByDependency have getters only, so callers read the collections
	/// the engine fills rather than replacing them.
	/// </summary>
	public interface IEngine_ImmediateVMPlacement : IEngine
	{
		/// <summary>CMDBコネクタ</summary>
		CmdbCache_ImmediateVMPlacement Cmdb {get; set;}
		
		/// <summary>簡易計算を行うかを示すプロパティ</summary>
		bool IsQuick {get; set;}
		
		/// <summary>制約を除く計算を行うかを示すプロパティ</summary>
		bool EnabledAdditional {get; set;}
		
		/// <summary>グループ間の依存関係を取得するオブジェクト</summary>
		DependencyManager DependencyManager { get; set;}
		
		/// <summary>ホストレベルの依存関係を取得するオブジェクト</summary>
		DependencyManager DependencyManagerHost { get; set;}
		
		/// <summary>配置制約</summary>
		RestrictionManagerCache RestrictionManagers { get; set;}
		
		/// <summary>解決できなかった配置対象仮想サーバのリスト</summary>
		List<VirtualMachinePerformance> NoSolutionVMs {get;}
		
		/// <summary>依存関係による除外情報</summary>
		Dictionary<Machine, VirtualMachinePerformance> ExcludedByDependency { get; }
		
		/// <summary>被依存配置処理の対象を追加する</summary>
		void AddDependencyAttendant(ICollection<MachinePerformance> dependency);
	}
	
}
