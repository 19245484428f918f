
namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// IP割当定義のパラメータ条件句クラス
	/// </summary>
	public abstract class IpAddressDefinition : Core.ParamCondition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		public IpAddressDefinition(ElementType elementType)
			: base(elementType)
		{

		}
	}
}
