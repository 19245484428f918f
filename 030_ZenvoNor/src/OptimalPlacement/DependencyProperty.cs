/*
 * Mutable holder that pairs a dependency target's Guid with three flags. The constructor assigns
 * all four values without checking them, and every property can be changed afterwards.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
	//==========================================
	/// <summary>
	/// 依存リソースの対象性質クラス
	///  対象ID + 有効フラグ を保持する。
	/// </summary>
	//==========================================
	public class DependencyProperty
	{
		public Guid Id { get; set; }  
		public bool Enabled { get; set; }  
		public bool Auto { get; set; }  
		public bool Weak { get; set; }  
		public DependencyProperty(Guid id, bool enabled, bool auto, bool weak)
		{
			Id = id;
			Enabled = enabled;
			Auto = auto;
			Weak = weak;
		}
	}
}
