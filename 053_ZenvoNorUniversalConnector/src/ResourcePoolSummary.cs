/*
 * Serializable holder pairing one resource pool compound with details and summaries of its
 * machines, as GetResourcePoolSummary fills it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// リソースプールのサマリ情報を保持するクラスです。
	/// </summary>
	[DataContract]
	public class ResourcePoolSummary
	{
		private ResourcePoolCompound m_ResourcePoolCompound;
		private Dictionary<MachineDetail,MachineSummary> m_MachineSummaryList;
		/// <summary>
		/// リソースプールのリソースプールコンパウンドを取得または設定します。
		/// </summary>
		[DataMember]
		public ResourcePoolCompound ResourcePoolCompound 
		{
			get { return m_ResourcePoolCompound; }
			set { m_ResourcePoolCompound = value; }
		}

		/// <summary>
		/// Keys are machine details; a value is null when no live summary was gathered for that
		/// machine.
		/// </summary>
		[DataMember]
		public Dictionary<MachineDetail,MachineSummary> MachineSummaryList
		{
			get{ return this.m_MachineSummaryList;}
			set{ this.m_MachineSummaryList = value;}
		}
	}
}
