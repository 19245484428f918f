
namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 管理ソフトのパラメータ条件句クラス
	/// </summary>
	public abstract class Manager : Core.ParamCondition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		public Manager(ElementType elementType)
			: base(elementType)
		{

		}
	}
}
