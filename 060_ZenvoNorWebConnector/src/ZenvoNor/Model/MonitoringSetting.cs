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
    /// There are no comments for MonitoringSetting in the schema.
    /// </summary>
    [DataContractAttribute(Name="MonitoringSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough()]
	public class MonitoringSetting : ModelBase
	{
		private bool EnabledField;
		private System.Guid IdentifierField;
		private int IntervalField;
		private int MetricIdField;
		private System.Guid MonitoringProfileIdField;
		private MonitoringThreshold[] MonitoringThresholdsField;
		private string NameField;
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
		public int Interval
		{
			get
			{
				return this.IntervalField;
			}
			set
			{
				this.IntervalField = value;
			}
		}

		[DataMemberAttribute()]
		public int MetricId
		{
			get
			{
				return this.MetricIdField;
			}
			set
			{
				this.MetricIdField = value;
			}
		}

		[DataMemberAttribute()]
		public System.Guid MonitoringProfileId
		{
			get
			{
				return this.MonitoringProfileIdField;
			}
			set
			{
				this.MonitoringProfileIdField = value;
			}
		}

		[DataMemberAttribute()]
		public MonitoringThreshold[] MonitoringThresholds
		{
			get
			{
				return this.MonitoringThresholdsField;
			}
			set
			{
				this.MonitoringThresholdsField = value;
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
	}
}
