using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Core;

namespace ZenvoNor.Provider.VM.VMware
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class ResourceEventMappingDefinition {
		
		private string identifierField;
		
		private string categoryField;
		
		private string surveillanceTypeField;
		
		private string subTypeField;
		
		private LocalizedMessageDefinition localizedMessageField;
		
		private PolicyDefinition policyField;
		
		internal ZenvoNor.Core.ResourceEvent ConvertTo(VMwareEventManageBase manage) {
			var res = manage.CreateResourceEventBase();
			res.AdvancedCategorySurveillance = GetAdvancedCategorySurveillance(SurveillanceType);
			res.AdvancedCategorySurveillanceSub = GetAdvancedCategorySurveillanceSub( SubType);
			res.Category = GetEventCategory( Category);
			res.Detail.Id = Identifier;
			res.Detail.Messages = LocalizedMessage.ToString();
			return res;
		}
		
		private string GetAdvancedCategorySurveillance(string value) {
			if(System.Enum.IsDefined( typeof(AdvancedEventCategory.SurveillanceType) , value)) {
				return value;
			}
			VMwareLogger.Trace5.Log("Not Defined Type : " + value);
			return System.Enum.GetName( typeof(AdvancedEventCategory.SurveillanceType) , AdvancedEventCategory.SurveillanceType.NONE);
		}

		private string GetAdvancedCategorySurveillanceSub(string value) {
			if(System.Enum.IsDefined( typeof(AdvancedEventCategory.SubType) , value)) {
				return value;
			}
			VMwareLogger.Trace5.Log("Not Defined Type : " + value);
			return System.Enum.GetName( typeof(AdvancedEventCategory.SubType) , AdvancedEventCategory.SubType.NONE);
		}

		private ZenvoNor.EventCategory GetEventCategory(string value) {
			if(System.Enum.IsDefined( typeof(ZenvoNor.EventCategory) , value)) {
				return (ZenvoNor.EventCategory) System.Enum.Parse( typeof(ZenvoNor.EventCategory) , value);
			}
			VMwareLogger.Trace5.Log("Not Defined Type : " + value);
			return ZenvoNor.EventCategory.WARNING;
		}

		/// <remarks/>
		public string Identifier {
			get {
				return this.identifierField;
			}
			set {
				this.identifierField = value;
			}
		}
		
		/// <remarks/>
		public string Category {
			get {
				return this.categoryField;
			}
			set {
				this.categoryField = value;
			}
		}
		
		/// <remarks/>
		public string SurveillanceType {
			get {
				return this.surveillanceTypeField;
			}
			set {
				this.surveillanceTypeField = value;
			}
		}
		
		/// <remarks/>
		public string SubType {
			get {
				return this.subTypeField;
			}
			set {
				this.subTypeField = value;
			}
		}
		
		/// <remarks/>
		public LocalizedMessageDefinition LocalizedMessage {
			get {
				return this.localizedMessageField;
			}
			set {
				this.localizedMessageField = value;
			}
		}
		
		/// <remarks/>
		public PolicyDefinition Policy {
			get {
				return this.policyField;
			}
			set {
				this.policyField = value;
			}
		}
	}
}
