
namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 管理ソフト機器紐付けのパラメータ条件句クラス
	/// </summary>
	public abstract class ManagerRel : Core.ParamCondition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		public ManagerRel(ElementType elementType)
			: base(elementType)
		{

		}
	}
}
