
namespace ZenvoNor.ConfigurationManagement.Condition
{
	/// <summary>
	/// 機器プロトコル情報のパラメータ条件句クラス
	/// </summary>
	public abstract class MachineProtocol : Core.ParamCondition
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="elementType">パラメータ条件要素タイプ</param>
		public MachineProtocol(ElementType elementType)
			: base(elementType)
		{
		}
	}

}
