/*
 * Builds a tree of filter conditions for a smart group. Branch nodes carry a join type and hold
 * child conditions, and leaf nodes carry a target, a formula and a string value with JoinType
 * None. The joinType constructor makes a root with an empty parent Guid and order 1. AddNested and
 * the Add* methods create children whose ParentId is this node's Identifier and whose order comes
 * from getOrder. Setters other than Identifier and ConditionList pass each change to AddDiff
 * unless IgnoreDiffFlag is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	///----------------------------------------------------------------------
	/// <summary>
	///     SmartGroup Condition Class
	/// </summary>
	///----------------------------------------------------------------------
	[DataContract]
	public class SmartGroupCondition : ModelBase
	{

		/// <summary>
		/// This leaves ConditionList null and Identifier empty, so ConditionList must be assigned
		/// before any Add method is called, because getOrder reads its Count.
		/// </summary>
		public SmartGroupCondition()
		{
		}

		private SmartGroupCondition(Guid parentId, int order)
		{
			initialize(parentId, order);
		}

		/// <summary>
		/// Gives the node a new Identifier and a new empty child list, so any children already in
		/// ConditionList stop being referenced.
		/// </summary>
		private void initialize(Guid parentId, int order)
		{
			Identifier = Guid.NewGuid();
			ParentId = parentId;
			ConditionOrder = order;
			ConditionList = new List<SmartGroupCondition>();
		}

		// Top ノード用Constructor
		public SmartGroupCondition(ConditionJoinType joinType)
		{
			this.initialize(Guid.Empty, 1);
			// A root must be a branch, because JoinType None marks leaf conditions, so None is
			// logged and rejected.
			if (joinType == ConditionJoinType.None)
			{
				string msg = "joinType is illegal parameter.";
				LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msg);
				throw new ArgumentException(msg);
			}
			this.JoinType = joinType;
			this.TargetType = ConditionTargetType.None;
			this.FormulaType = ConditionFormulaType.None;
			this.FormulaValue = null;
		}

		// ネストする用
		public SmartGroupCondition AddNested(ConditionJoinType joinType)
		{
			return AddNested(null, joinType);
		}

		public SmartGroupCondition AddNested(SmartGroupCondition nestedCond, ConditionJoinType joinType)
		{
			if (joinType == ConditionJoinType.None)
			{
				string msg = "joinType is illegal parameter.";
				LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msg);
				throw new ArgumentException(msg);
			}
			// A node passed in by the caller is reinitialized rather than added as it is, so it
			// gets a new Identifier, this node as its parent and an empty ConditionList.
			if (nestedCond == null)
			{
				nestedCond = new SmartGroupCondition(this.Identifier, this.getOrder(this));
			}
			else
			{
				nestedCond.initialize(this.Identifier, this.getOrder(this));
			}
			nestedCond.JoinType = joinType;
			nestedCond.TargetType = ConditionTargetType.None;
			nestedCond.FormulaType = ConditionFormulaType.None;
			nestedCond.FormulaValue = null;
			this.ConditionList.Add(nestedCond);
			return nestedCond;
		}

		// 文字列条件を追加
		public void AddString(ConditionTargetType target, ConditionFormulaType formula, string value)
		{
			if (target == ConditionTargetType.None)
			{
				string msg = "target is illegal parameter.";
				LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msg);
				throw new ArgumentException(msg);
			}
			if (formula == ConditionFormulaType.None)
			{
				string msg = "formula is illegal parameter.";
				LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), msg);
				throw new ArgumentException(msg);
			}
			// value is not validated, so null is stored as it is in FormulaValue.
			SmartGroupCondition nestedCond = new SmartGroupCondition(this.Identifier, this.getOrder(this));
			nestedCond.JoinType = ConditionJoinType.None;
			nestedCond.TargetType = target;
			nestedCond.FormulaType = formula;
			nestedCond.FormulaValue = value;
			this.ConditionList.Add(nestedCond);
		}

		// 文字列条件を追加
		public void AddGuid(ConditionTargetType target, ConditionFormulaType formula, Guid value)
		{
			// Format "b" writes the Guid as hyphenated hex digits inside braces, so the stored
			// string carries the braces.
			AddString(target, formula, value.ToString("b"));
		}

		// 文字列条件を追加
		public void AddNumeric(ConditionTargetType target, ConditionFormulaType formula, int value)
		{
			AddString(target, formula, value.ToString());
		}

		// 追加済みのSmart条件をAddNestedで作った条件に連結する
		public void AddCondition(SmartGroupCondition condition)
		{
			// Unlike AddNested, this appends the node unchanged and does not rewrite its ParentId,
			// ConditionOrder or Identifier to match this node.
			this.ConditionList.Add(condition);
		}

		/// <summary>
		/// Walks from parent down the last child at each level until it reaches a leaf, then
		/// returns that leaf's ConditionOrder plus one. For example, a root with order 1 and no
		/// children yields 2. After child A (2) is added, the next call reaches A and yields 3. If
		/// A then gets child B (3), the next call on the root follows root, A, B and yields 4, so
		/// the numbers follow append order along the last branch.
		/// </summary>
		private int getOrder(SmartGroupCondition parent)
		{
			int order = 0;
			if (parent.ConditionList.Count > 0)
			{
				order = this.getOrder(parent.ConditionList[parent.ConditionList.Count - 1]);
			}
			else
			{
				order = parent.ConditionOrder + 1;
			}
			return order;
		}


		#region Property

		private Guid m_Identifier;
		[DataMember]
		public override Guid ElementId
		{
			get { return Identifier; } set { Identifier = value; }
		}
		[DataMember]
		public Guid Identifier
		{
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}

		private Guid m_ParentId;
		[DataMember]
		public Guid ParentId
		{
			get { return m_ParentId; }
			set { m_ParentId = value; if (!IgnoreDiffFlag) AddDiff("ParentId", "System.Guid", m_ParentId); }
		}
		private int m_ConditionOrder;
		[DataMember]
		public int ConditionOrder
		{
			get { return m_ConditionOrder; }
			set { m_ConditionOrder = value; if (!IgnoreDiffFlag) AddDiff("ConditionOrder", "System.Int32", m_ConditionOrder); }
		}
		private ConditionJoinType m_JoinType;
		[DataMember]
		public ConditionJoinType JoinType
		{
			get { return m_JoinType; }
			set { m_JoinType = value; if (!IgnoreDiffFlag) AddDiff("JoinType", "ConditionJoinType", m_JoinType); }
		}
		private ConditionTargetType m_TargetType;
		[DataMember]
		public ConditionTargetType TargetType
		{
			get { return m_TargetType; }
			set { m_TargetType = value; if (!IgnoreDiffFlag) AddDiff("TargetType", "ConditionTargetType", m_TargetType); }
		}
		private ConditionFormulaType m_FormulaType;
		[DataMember]
		public ConditionFormulaType FormulaType
		{
			get { return m_FormulaType; }
			set { m_FormulaType = value; if (!IgnoreDiffFlag) AddDiff("FormulaType", "ConditionFormulaType", m_FormulaType); }
		}
		private string m_FormulaValue;
		[DataMember]
		public string FormulaValue
		{
			get { return m_FormulaValue; }
			set { m_FormulaValue = value; if (!IgnoreDiffFlag) AddDiff("FormulaValue", "System.String", m_FormulaValue); }
		}
		private List<SmartGroupCondition> m_ConditionList;
		[DataMember]
		public List<SmartGroupCondition> ConditionList
		{
			get { return m_ConditionList; }
			set { m_ConditionList = value; }
		}
		#endregion
	}

	[CollectionDataContract]
	public class SmartGroupConditionCollection : ModelCollection<SmartGroupCondition>
	{
	}
}
