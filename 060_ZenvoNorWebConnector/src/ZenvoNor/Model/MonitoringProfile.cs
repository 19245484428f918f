using System;
using System.Runtime.Serialization;
using ZenvoNor;

namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using ZenvoNor;
    using ZenvoNor.Model;
    
    
    /// <summary>
    /// There are no comments for MonitoringProfile in the schema.
    /// </summary>
    [DataContractAttribute(Name="MonitoringProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough()]
	public class MonitoringProfile : ModelBase
	{
		private string DescriptionField;
		private bool EnabledField;
		private System.Guid IdentifierField;
		private MonitoringSetting[] MonitoringSettingsField;
		private string NameField;
		private ZenvoNor.ResourcePoolType ResourcePoolTypeField;
		private bool TakeOverFlagField;
		private System.Guid TargetIdField;
		private string TenantIdField;
		[DataMemberAttribute()]
		public string Description
		{
			get
			{
				return this.DescriptionField;
			}
			set
			{
				this.DescriptionField = value;
			}
		}

		[DataMemberAttribute()]
		public bool Enabled
		{
			get
			{
				return this.EnabledField;
			}
			set
			{
				this.EnabledField = value;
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
		public MonitoringSetting[] MonitoringSettings
		{
			get
			{
				return this.MonitoringSettingsField;
			}
			set
			{
				this.MonitoringSettingsField = value;
			}
		}

		[DataMemberAttribute()]
		public string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}

		[DataMemberAttribute()]
		public ZenvoNor.ResourcePoolType ResourcePoolType
		{
			get
			{
				return this.ResourcePoolTypeField;
			}
			set
			{
				this.ResourcePoolTypeField = value;
			}
		}

		[DataMemberAttribute()]
		public bool TakeOverFlag
		{
			get
			{
				return this.TakeOverFlagField;
			}
			set
			{
				this.TakeOverFlagField = value;
			}
		}

		[DataMemberAttribute()]
		public System.Guid TargetId
		{
			get
			{
				return this.TargetIdField;
			}
			set
			{
				this.TargetIdField = value;
			}
		}

		[DataMemberAttribute()]
		public string TenantId
		{
			get
			{
				return this.TenantIdField;
			}
			set
			{
				this.TenantIdField = value;
			}
		}
	}
}
