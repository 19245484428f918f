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
    /// There are no comments for ResourcePoolSetting in the schema.
    /// </summary>
    [DataContractAttribute(Name="ResourcePoolSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough()]
	public class ResourcePoolSetting : ModelBase
	{
		private System.Guid IdentifierField;
		private System.Guid ResourcePoolCompoundIdField;
		private ZenvoNor.VcpuAllocationType TypeField;
		private int VcpuAllocationValueField;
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
		public ZenvoNor.VcpuAllocationType Type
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
		public int VcpuAllocationValue
		{
			get
			{
				return this.VcpuAllocationValueField;
			}
			set
			{
				this.VcpuAllocationValueField = value;
			}
		}
	}
}
