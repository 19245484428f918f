/*
 * Declares the engine that applies placement restrictions. AddTarget adds a host for both roles,
 * while AddSource and AddDestination add it for one role only.
 */
using System.Collections.Generic;

using ZenvoNor.Model;



namespace ZenvoNor.OptimalPlacement
{
	public interface IEngine_ApplyRestriction : IEngine_ImmediateVMPlacement
	{
		/// <summary>移動先、あるいは移動元となるサーバーを表すプロパティ</summary>
		IList<HostMachinePerformance> TargetHosts { get; }
		
		/// <summary>移動先、あるいは移動元となるサーバーを指定する</summary>
		/// <param name="host">物理サーバ</param>
		void AddTarget(Machine host);
		
		/// <summary>移動元となるサーバーを指定する</summary>
		/// <param name="host">物理サーバ</param>
		void AddSource(Machine host);
		
		/// <summary>移動先となるサーバーを指定する</summary>
		/// <param name="host">物理サーバ</param>
		void AddDestination(Machine host);
	}
}
