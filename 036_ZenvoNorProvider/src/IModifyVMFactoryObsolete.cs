using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
/// <summary>
	/// IModifyVMベースクラス Factory操作
	/// </summary>
	[Obsolete]
	public interface IModifyVMFactoryObsolete : IOperationFactory
	{
		/// <summary>
		/// VM変更操作
		/// </summary>
		/// <param name="manager">変更先 Manager</param>
		/// <param name="vm">変更対象 Machine</param>
		/// <param name="reconstructionRequests">再構成種別</param>
		/// <returns>VM変更操作</returns>
		IModifyVMObsolete ModifyVM(Manager manager, Machine vm, ReconstructionRequests<Parts> reconstructionRequests);
	}
}
