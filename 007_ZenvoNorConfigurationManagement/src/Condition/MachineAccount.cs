
namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 機器アカウントのパラメータ条件句クラス
	/// </summary>
	public abstract class MachineAccount : Core.ParamCondition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		public MachineAccount(ElementType elementType)
			: base(elementType)
		{

		}
	}
}
