
namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 導入済インベントリのパラメータ条件句クラス
	/// </summary>
	public abstract class InstalledSoftware : Core.ParamCondition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		public InstalledSoftware(ElementType elementType)
			: base(elementType)
		{

		}
	}
}
