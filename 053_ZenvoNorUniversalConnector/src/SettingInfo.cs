using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using ZenvoNor;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[XmlRoot(Namespace = "", IsNullable = false)]
	public class GraphSettings {

		private GraphSetting[] graphSettingField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("GraphSetting", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GraphSetting[] GraphSetting {
			get {
				return this.graphSettingField;
			}
			set {
				this.graphSettingField = value;
			}
		}

		private string everyDaySaveTimeField = "03:00:00";

		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string EveryDaySaveTime {
			get {
				return this.everyDaySaveTimeField;
			}
			set {
				this.everyDaySaveTimeField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[DataContract]
	public class GraphSetting {

		private SettingCondition settingConditionField;

		private Setting settingField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public SettingCondition SettingCondition {
			get {
				return this.settingConditionField;
			}
			set {
				this.settingConditionField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public Setting Setting {
			get {
				return this.settingField;
			}
			set {
				this.settingField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[DataContract]
	public class SettingCondition {

		private string userIDField;

		private string graphIDField;

		private string gUIDField;

		private string perfInfoField;

		private string hostIDField;

		private string modelIDField;

		private string ResourcePoolIdField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string UserID {
			get {
				return this.userIDField;
			}
			set {
				this.userIDField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string GraphID {
			get {
				return this.graphIDField;
			}
			set {
				this.graphIDField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string ResourcePoolId {
			get {
				return this.ResourcePoolIdField;
			}
			set {
				this.ResourcePoolIdField = value;
			}
		}


		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string GUID {
			get {
				return this.gUIDField;
			}
			set {
				this.gUIDField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string PerfInfo {
			get {
				return this.perfInfoField;
			}
			set {
				this.perfInfoField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string HostID {
			get {
				return this.hostIDField;
			}
			set {
				this.hostIDField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string ModelID {
			get {
				return this.modelIDField;
			}
			set {
				this.modelIDField = value;
			}
		}
	}

	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[DataContract]
	public class Setting {

		private int statisticField;

		private int graphTypeField;

		private int updateIntervalField;

		private string startTimeField;

		private string endTimeField;

		private int periodField;

		private int periodUnitField;

		private bool autoSetPlotIntervalField;

		private int plotIntervalField;

		private bool thresholdCheckBoxField;

		private string thresholdSelectField;

		private double upperLimitField;

		private double lowerLimitField;

		private ScaleSetting[] scaleSettingsField;

		private int pageSizeField;

		private FilterSetting filterSettingField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int Statistic {
			get {
				return this.statisticField;
			}
			set {
				this.statisticField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int GraphType {
			get {
				return this.graphTypeField;
			}
			set {
				this.graphTypeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int UpdateInterval {
			get {
				return this.updateIntervalField;
			}
			set {
				this.updateIntervalField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string StartTime {
			get {
				return this.startTimeField;
			}
			set {
				this.startTimeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string EndTime {
			get {
				return this.endTimeField;
			}
			set {
				this.endTimeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int Period {
			get {
				return this.periodField;
			}
			set {
				this.periodField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int PeriodUnit {
			get {
				return this.periodUnitField;
			}
			set {
				this.periodUnitField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public bool AutoSetPlotInterval {
			get {
				return this.autoSetPlotIntervalField;
			}
			set {
				this.autoSetPlotIntervalField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int PlotInterval {
			get {
				return this.plotIntervalField;
			}
			set {
				this.plotIntervalField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public bool ThresholdCheckBox {
			get {
				return this.thresholdCheckBoxField;
			}
			set {
				this.thresholdCheckBoxField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string ThresholdSelect {
			get {
				return this.thresholdSelectField;
			}
			set {
				this.thresholdSelectField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public double UpperLimit {
			get {
				return this.upperLimitField;
			}
			set {
				this.upperLimitField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public double LowerLimit {
			get {
				return this.lowerLimitField;
			}
			set {
				this.lowerLimitField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("ScaleSetting", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
		[System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public ScaleSetting[] ScaleSettings {
			get {
				return this.scaleSettingsField;
			}
			set {
				this.scaleSettingsField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public int PageSize {
			get {
				return this.pageSizeField;
			}
			set {
				this.pageSizeField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("FilterSetting", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
		[DataMember]
		public FilterSetting FilterSetting {
			get {
				return this.filterSettingField;
			}
			set {
				this.filterSettingField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[DataContract]
	public class ScaleSetting {

		private string perfInforNameField;

		private bool autoScaleField;

		private double scaleField;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string PerfInforName {
			get {
				return this.perfInforNameField;
			}
			set {
				this.perfInforNameField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public bool AutoScale {
			get {
				return this.autoScaleField;
			}
			set {
				this.autoScaleField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public double Scale {
			get {
				return this.scaleField;
			}
			set {
				this.scaleField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[DataContract]
	public class FilterSetting {

		private string[] machinePerfIndicatorsField;

		private string[] lUNPerfIndicatorsField;

		private string[] hostsField;

		private string[] lUNsField;

		private string machineMonitorProfileField;

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("MachinePerfIndicator", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string[] MachinePerfIndicators {
			get {
				return this.machinePerfIndicatorsField;
			}
			set {
				this.machinePerfIndicatorsField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("LUNPerfIndicator", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string[] LUNPerfIndicators {
			get {
				return this.lUNPerfIndicatorsField;
			}
			set {
				this.lUNPerfIndicatorsField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Host", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string[] Hosts {
			get {
				return this.hostsField;
			}
			set {
				this.hostsField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("LUN", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string[] LUNs {
			get {
				return this.lUNsField;
			}
			set {
				this.lUNsField = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[DataMember]
		public string MachineMonitorProfile {
			get {
				return this.machineMonitorProfileField;
			}
			set {
				this.machineMonitorProfileField = value;
			}
		}
	}
}
