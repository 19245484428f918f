using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	/// <summary>マシンを作成するアクティビティのインターフェイス</summary>
	public interface ICreateMachineActivity
	{
		/// <summary>作成されたマシン</summary>
		Machine CreatedMachine { get; }
	}
}
