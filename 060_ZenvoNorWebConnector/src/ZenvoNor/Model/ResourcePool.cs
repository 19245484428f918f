using System;
using System.Runtime.Serialization;
using ZenvoNor;

namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using ZenvoNor;
    using ZenvoNor.Model;
    
    
    /// <summary>
    /// There are no comments for ResourcePool in the schema.
    /// </summary>
    [DataContractAttribute(Name="ResourcePool", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough()]
	public class ResourcePool : ModelBase
	{
		private string AllocationConditionField;
		private string AllocationUnitsField;
		private long CapacityField;
		private long CurrentlyConsumedField;
		private bool ExcludedField;
		private System.Guid IdentifierField;
		private long MaxConsumableResourceField;
		private long ReservedField;
		private System.Guid ResourcePoolCompoundIdField;
		private ZenvoNor.ResourceType TypeField;
		private long UsedField;
		[DataMemberAttribute()]
		public string AllocationCondition
		{
			get
			{
				return this.AllocationConditionField;
			}
			set
			{
				this.AllocationConditionField = value;
			}
		}

		[DataMemberAttribute()]
		public string AllocationUnits
		{
			get
			{
				return this.AllocationUnitsField;
			}
			set
			{
				this.AllocationUnitsField = value;
			}
		}

		[DataMemberAttribute()]
		public long Capacity
		{
			get
			{
				return this.CapacityField;
			}
			set
			{
				this.CapacityField = value;
			}
		}

		[DataMemberAttribute()]
		public long CurrentlyConsumed
		{
			get
			{
				return this.CurrentlyConsumedField;
			}
			set
			{
				this.CurrentlyConsumedField = value;
			}
		}

		[DataMemberAttribute()]
		public bool Excluded
		{
			get
			{
				return this.ExcludedField;
			}
			set
			{
				this.ExcludedField = value;
			}
		}

		[DataMemberAttribute()]
		public System.Guid Identifier
		{
			get
			{
				return this.IdentifierField;
			}
			set
			{
				this.IdentifierField = value;
			}
		}

		[DataMemberAttribute()]
		public long MaxConsumableResource
		{
			get
			{
				return this.MaxConsumableResourceField;
			}
			set
			{
				this.MaxConsumableResourceField = value;
			}
		}

		[DataMemberAttribute()]
		public long Reserved
		{
			get
			{
				return this.ReservedField;
			}
			set
			{
				this.ReservedField = value;
			}
		}

		[DataMemberAttribute()]
		public System.Guid ResourcePoolCompoundId
		{
			get
			{
				return this.ResourcePoolCompoundIdField;
			}
			set
			{
				this.ResourcePoolCompoundIdField = value;
			}
		}

		[DataMemberAttribute()]
		public ZenvoNor.ResourceType Type
		{
			get
			{
				return this.TypeField;
			}
			set
			{
				this.TypeField = value;
			}
		}

		[DataMemberAttribute()]
		public long Used
		{
			get
			{
				return this.UsedField;
			}
			set
			{
				this.UsedField = value;
			}
		}
	}
}
