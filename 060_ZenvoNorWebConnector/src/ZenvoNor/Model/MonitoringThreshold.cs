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
    /// There are no comments for MonitoringThreshold in the schema.
    /// </summary>
    [DataContractAttribute(Name="MonitoringThreshold", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough()]
	public class MonitoringThreshold : ModelBase
	{
		private int ConsecutivePeriodField;
		private bool EnabledField;
		private string ExceededEventIdField;
		private System.Guid IdentifierField;
		private System.Guid MonitoringSettingIdField;
		private string RecoveryEventIdField;
		private bool RenotifyField;
		private ZenvoNor.StatisticalMethod StatisticalMethodField;
		private ZenvoNor.TargetNodeType TargetNodeTypeField;
		private float ThresholdValueField;
		private ZenvoNor.ThresholdType TypeField;
		[DataMemberAttribute()]
		public int ConsecutivePeriod
		{
			get
			{
				return this.ConsecutivePeriodField;
			}
			set
			{
				this.ConsecutivePeriodField = value;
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
		public string ExceededEventId
		{
			get
			{
				return this.ExceededEventIdField;
			}
			set
			{
				this.ExceededEventIdField = value;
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
		public System.Guid MonitoringSettingId
		{
			get
			{
				return this.MonitoringSettingIdField;
			}
			set
			{
				this.MonitoringSettingIdField = value;
			}
		}

		[DataMemberAttribute()]
		public string RecoveryEventId
		{
			get
			{
				return this.RecoveryEventIdField;
			}
			set
			{
				this.RecoveryEventIdField = value;
			}
		}

		[DataMemberAttribute()]
		public bool Renotify
		{
			get
			{
				return this.RenotifyField;
			}
			set
			{
				this.RenotifyField = value;
			}
		}

		[DataMemberAttribute()]
		public ZenvoNor.StatisticalMethod StatisticalMethod
		{
			get
			{
				return this.StatisticalMethodField;
			}
			set
			{
				this.StatisticalMethodField = value;
			}
		}

		[DataMemberAttribute()]
		public ZenvoNor.TargetNodeType TargetNodeType
		{
			get
			{
				return this.TargetNodeTypeField;
			}
			set
			{
				this.TargetNodeTypeField = value;
			}
		}

		[DataMemberAttribute()]
		public float ThresholdValue
		{
			get
			{
				return this.ThresholdValueField;
			}
			set
			{
				this.ThresholdValueField = value;
			}
		}

		[DataMemberAttribute()]
		public ZenvoNor.ThresholdType Type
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
	}
}
