using System.Collections.Generic;

using ZenvoNor.Model;
using Model=ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{

	/// <summary>仮想サーバ作成を行うエンジンのインターフェイス</summary>
	public interface IEngine_Create : IEngine
	{
		/// <summary>CMDBキャッシュ</summary>
		CmdbCache_Create Cmdb {get; set;}
		
		/// <summary>RestrictionManagerのキャッシュ</summary>
		RestrictionManagerCache RestrictionManagers {get; set;}
		
		/// <summary>仮想サーバ プロファイル</summary>
		Model.MachineProfile VMProfile {get; set;}
		
		/// <summary>仮想サーバの動的な部分を定義したオブジェクト</summary>
		Model.ServerDefinition VMDefinition {get; set;}
		
		/// <summary>グループやストレージなどの仮想サーバ作成、再構成に必要なリソース情報</summary>
		Provider.ResourceSet VMResource {get; set;}
		
		/// <summary>リソースプール情報</summary>
		Model.ResourcePoolCompound ResourcePool {get;}
		
		/// <summary>仮想サーバ作成で確保したリソースの解放</summary>
		void UnreserveResources();
	}

	/// <summary>仮想サーバ作成を行うエンジンのインターフェイス</summary>
	public interface IEngine_CreateEmptyVM : IEngine_CreateMachine
	{
		/// <summary>OS名称情報</summary>
		OsNameInformation OSNameInfo {get; set;}
		
		/// <summary>仮想ディスクファイル</summary>
		Model.DatastoreFile[] ImageFiles {get; set;}
	}
	
	/// <summary>仮想サーバ作成を行うエンジンのインターフェイス</summary>
	public interface IEngine_CreateMachine : IEngine_Create
	{
		/// <summary>仮想サーバ名</summary>
		string VMName {get; set;}
		
		/// <summary>対象となる仮想サーバが所属するグループ</summary>
		Model.ServerGroup VMModelGroup {get; set;}
		
		/// <summary>データの格納先</summary>
		Model.DiskPartition DestinationStorage {get; set;}
		
		/// <summary>指定した配置先を使用するかどうか</summary>
		bool SpecifiedDestinationVMServer {get; set;}
		
		/// <summary>候補となる物理サーバおよびリソースプールの情報を追加する</summary>
		/// <param name="hosts">仮想サーバが所属する物理サーバ群</param>
		/// <param name="resourcePool">物理サーバが所属するリソースプール</param>
		void AddCandidates(List<Model.Machine> hosts, Provider.ResourcePoolSummary resourcePool);
	}
	
	/// <summary>仮想サーバ作成を行うエンジンのインターフェイス</summary>
	public interface IEngine_CreateVM : IEngine_CreateMachine
	{
		/// <summary>自動起動の有無</summary>
		bool AutoOn {set; get;}

		/// <summary>テンプレートを指定して、対象となる仮想テンプレートの情報を生成する</summary>
		/// <param name="template">テンプレートオブジェクト</param>
		/// <param name="image">イメージオブジェクト</param>
		void AddTemplate(Model.Scenario template, Model.ScenarioImage image);
	}
}
