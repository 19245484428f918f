/*
 * Declares the engines that reconfigure an existing VM. The base takes the target VM, its host
 * with resource pools and the storage profiles to search, and holds warning messages.
 * IEngine_ReconstructVM adds the request type and a flag that forces the target's own group.
 */
using System.Collections.Generic;

using ZenvoNor.Model;
using Model=ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>APIの再構成処理を行うエンジンのインターフェイス</summary>
	public interface IEngine_Reconfigure : IEngine_Create
	{
		/// <summary>仮想サーバ オブジェクト</summary>
		Machine TargetVM {get; set;}
		
		/// <summary>
		/// Partition for the system disk, set together with TargetVM.
		/// </summary>
		Model.DiskPartition SystemDiskLocation {get; set;}
		
		/// <summary>ワーニングメッセージ</summary>
		List<string> WarningMessages {get;set;}

		/// <summary>対象となる仮想サーバが所属する物理サーバを指定する</summary>
		/// <param name="host">仮想サーバが所属する物理サーバ</param>
		/// <param name="resourcePools">物理サーバが所属するリソースプール</param>
		void AddHost(Machine host, List<Provider.ResourcePoolSummary> resourcePools);

		/// <summary>検索対象となるストレージプロファイルを指定する</summary>
		/// <param name="profiles">ストレージプロファイルのリスト</param>
		void AddStorageProfilesToCreate(List<Model.StorageProfile> profiles);
	}
	
	/// <summary>再構成処理を行うエンジンのインターフェイス</summary>
	public interface IEngine_ReconstructVM : IEngine_Reconfigure
	{
		/// <summary>再構成操作の指定</summary>
		ReconstructRequestType RequestType {get;set;}
		
		/// <summary>ターゲットと同じグループを強制的に選ぶ</summary>
		bool Force {get;set;}
	}
}
