/*
 * Holds a serializable tree of groups. PvmInformation keeps a top-level list, and each PvmGroup
 * has a name, full name, VM threshold strings and its own untyped child list; all of these lists
 * start empty.
 */
using System;
using System.Collections;

namespace Caltetix.SystemMonitor.Performance
{
	[System.Serializable]
	public class PvmInformation
	{
		public ArrayList GroupList;
		
		public PvmInformation()
		{
			this.GroupList = new ArrayList();
		}
	}

	[System.Serializable]
	public class PvmGroup
	{
		/// <summary>
		/// 物理サーバリソースモニタで管理するグループ
		/// </summary>
		public string Name;				//物理サーバリソースモニタで管理するグループ名
		public string FullName;
		public string VMHighValue;			//VMの閾値（上限値）
		public string VMLowValue;			//VMの閾値（下限値）
		public ArrayList GroupList;

		/// <summary>
		/// グループリストを初期化
		/// </summary>
		public PvmGroup()
		{
			this.GroupList = new ArrayList();
		}
	}
}
