/*
 * Links a load balancer group Guid to a target Guid and carries four ints for that link: a
 * real-server port, a capacity, a NIC number and an IP index. None of its setters calls AddDiff,
 * so changes here pass through no diff recording. The two-argument constructor fills both Guids;
 * the parameterless one leaves every field at its default.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class LoadBalancerGroupRelation : ModelBase
	{
        #region << Constructors >>

		#region << コンストラクタ >>


        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public LoadBalancerGroupRelation() { }

        /// <summary>
        ///  コンストラクタ
        /// </summary>
        /// <param name="elementId">ID</param>
        /// <param name="targetId">対象ID</param>
        public LoadBalancerGroupRelation(Guid elementId, Guid targetId)
		{
			// Goes through ElementId, which writes LoadBalancerGroupId, so both names hold
			// elementId afterwards.
			this.ElementId = elementId;
			this.TargetId = targetId;
		}
        #endregion
        #endregion

        #region << Properties >>

		#region << プロパティ >>
		/// <summary>
        /// 一般的なID（各モデル毎の独自IDではない共通のID属性）を取得・設定します。
        /// このプロパティはデータベースへの登録では使用されません。
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId has no field of its own; it is another name for LoadBalancerGroupId.
            get { return this.LoadBalancerGroupId; }
            set { this.LoadBalancerGroupId = value; }
        }

		private Guid m_LoadBalancerGroupId;
        /// <summary>
        /// ID属性を取得または設定します。
        /// </summary>
		[DataMember]
        public Guid LoadBalancerGroupId
		{
			get{return m_LoadBalancerGroupId;}
			set{m_LoadBalancerGroupId=value;}
		}
		/// <summary>
		/// Guid.Empty after the parameterless constructor until set.
		/// </summary>
		private Guid m_TargetId;
        /// <summary>
        /// 対象IDを取得または設定します。
        /// </summary>
		[DataMember]
        public Guid TargetId
		{
			get{return m_TargetId;}
			set{m_TargetId=value;}
		}
		/// <summary>
        /// 実サーバーのポート番号を保持します。
		/// </summary>
		private int m_RealServerPort;
        /// <summary>
        /// 実サーバーのポート番号を取得または設定します。
        /// </summary>
		[DataMember]
        public int RealServerPort
		{
			get{return m_RealServerPort;}
			set{m_RealServerPort=value;}
		}
		/// <summary>
		/// Capacity, NicNumber and IpIndex are plain stores with no range checks, defaulting to
		/// zero.
		/// </summary>
		private int m_Capacity;
		[DataMember]
        public int Capacity
		{
			get{return m_Capacity;}
			set{m_Capacity=value;}
		}
		private int m_NicNumber;
		[DataMember]
        public int NicNumber
		{
			get{return m_NicNumber;}
			set{m_NicNumber=value;}
		}
		private int m_IpIndex;
		[DataMember]
        public int IpIndex
		{
			get{return m_IpIndex;}
			set{m_IpIndex=value;}
		}
        #endregion
        #endregion
    }
}
