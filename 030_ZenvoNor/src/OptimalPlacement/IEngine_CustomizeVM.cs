using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>カスタマイズを行うエンジンのインターフェイス</summary>
	public interface IEngine_CustomizeVM : IEngine_Reconfigure
	{
		/// <summary>対象となる仮想サーバが所属するグループ</summary>
		ServerGroup VMModelGroup {get; set;}
	}
}
