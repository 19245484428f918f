/*
 * Records one collection assignment: which performance information is gathered for which node, at
 * what interval, and with what PVM flag. The constructors, Set and Copy move all six fields
 * together, Check compares all six and DebugString prints them. A new field has to be added to
 * each of these for them to stay consistent.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
	[Serializable]
	public class PerformanceCollectTarget
	{
		public int ID;
		public int PerformanceInformationID;
		public int NodeID;
		public RmTargetNodeLevel NodeType;
		public TimeSpan GatheringTimeSpan;
		public bool PvmFlag;

		public PerformanceCollectTarget()
		{
			this.ID = 0;
			this.PerformanceInformationID = 0;
			this.NodeID = 0;
			this.NodeType = RmTargetNodeLevel.Root;
			// The default interval is one minute, since TimeSpan(0,1,0) takes hours, minutes and
			// seconds.
			this.GatheringTimeSpan = new TimeSpan(0,1,0);
			this.PvmFlag = false;
		}

		/// <summary>
		/// ID starts at 0 and PvmFlag at false; the five-argument overload sets the flag.
		/// </summary>
		public PerformanceCollectTarget(int pfmInfID, int nodeID, RmTargetNodeLevel nodeType, TimeSpan gatherSpan)
		{
			this.ID = 0;
			this.PerformanceInformationID = pfmInfID;
			this.NodeID = nodeID;
			this.NodeType = nodeType;
			this.GatheringTimeSpan = gatherSpan;
			this.PvmFlag = false;
		}
		public PerformanceCollectTarget(int pfmInfID, int nodeID, RmTargetNodeLevel nodeType, TimeSpan gatherSpan,bool pvmFlag)
		{
			this.ID = 0;
			this.PerformanceInformationID = pfmInfID;
			this.NodeID = nodeID;
			this.NodeType = nodeType;
			this.GatheringTimeSpan = gatherSpan;
			this.PvmFlag = pvmFlag;
		}
		/// <summary>
		/// Overwrites this instance in place; a null target throws NullReferenceException.
		/// </summary>
		public void Set(PerformanceCollectTarget target)
		{
			this.ID = target.ID;
			this.PerformanceInformationID = target.PerformanceInformationID;
			this.NodeID = target.NodeID;
			this.NodeType = target.NodeType;
			this.GatheringTimeSpan = target.GatheringTimeSpan;
			this.PvmFlag = target.PvmFlag;
		}

		public PerformanceCollectTarget Copy() 
		{
			PerformanceCollectTarget copy = new PerformanceCollectTarget() ;
			copy.ID = this.ID;
			copy.PerformanceInformationID = this.PerformanceInformationID;
			copy.NodeID = this.NodeID;
			copy.NodeType = this.NodeType;
			copy.GatheringTimeSpan = this.GatheringTimeSpan;
			copy.PvmFlag = this.PvmFlag;
			return copy ;
		}
		/// <summary>
		/// Compares every field including ID, so two targets that differ only in ID do not match.
		/// </summary>
		public bool Check(PerformanceCollectTarget target) 
		{
			if (target.ID == this.ID &&
				target.PerformanceInformationID == this.PerformanceInformationID &&
				target.NodeID == this.NodeID &&
				target.NodeType == this.NodeType &&
				target.GatheringTimeSpan == this.GatheringTimeSpan &&
				target.PvmFlag == this.PvmFlag)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Prints a tab-prefixed comma list whose order differs from the field order: ID, NodeID,
		/// NodeType, PerformanceInformationID, span, flag. For example, the output is
		/// "\t3,7,Root,12,00:01:00,False".
		/// </summary>
		public string DebugString()
		{
			return String.Format("\t{0},{1},{2},{3},{4},{5}",
				this.ID,
				this.NodeID,
				this.NodeType,
				this.PerformanceInformationID,
				this.GatheringTimeSpan,
				this.PvmFlag);
		}
	}
}
