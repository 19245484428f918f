using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>仮想サーバインポートを行うエンジンのインターフェイス</summary>
	public interface IEngine_ImportVM : IEngine_CreateMachine
	{
		/// <summary>インポート対象ファイル情報</summary>
		DirectoryContents ImportFile { get; set; }
	}
}
