/*
 * Internal enums for performance scope and type.
 */
using System;

using ZenvoNor.Model;
using ZenvoNor.Provider;

using SystemModel=ZenvoNor.Model;


namespace ZenvoNor.OptimalPlacement
{
	/// <summary>
	/// Host | VM = 0x3 means both.
	/// </summary>
	[Flags]
	internal enum MachinePerfScope
	{
		None = 0x0,
		Host = 0x1,
		VM = 0x2,
	}
	
	internal enum PerfType
	{
		Cpu,
		Capacity,
	}
}
