using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
	/// <summary>
	/// IModifyVMベースクラス操作
	/// </summary>
	[Obsolete]
	public interface IModifyVMObsolete : IOperation
	{
		/// <summary>
		/// Machine
		/// </summary>
		Machine VM { get; }

		/// <summary>
		/// 再構成種別
		/// </summary>
		ReconstructionRequests<Parts> ReconstructionRequests { get; }
	}
}
