using System.IO;
using System.Xml.Serialization;
using ZenvoNor;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class StateAlarmDefinition : AlarmDefinition {
		
		private string typeField;
		
		private string pathField;
		
		private string yellowField;
		
		private string redField;
		
		private string operatorField;

		protected override bool IsIncludeInside(AlarmExpression exp) {
			var s = exp as StateAlarmExpression;
			if(s == null) {
				return false;
			}
			if( string.Compare (s.type, this.Type, true) != 0) {
				return false;
			}

			if( string.Compare (s.statePath, this.Path, true) != 0) {
				return false;
			}

			if( string.Compare (s.@operator.ToString(), this.Operator, true) != 0) {
				return false;
			}
			return true;
		}
		
		/// <remarks/>
		public string Type {
			get {
				return this.typeField;
			}
			set {
				this.typeField = value;
			}
		}
		
		/// <remarks/>
		public string Path {
			get {
				return this.pathField;
			}
			set {
				this.pathField = value;
			}
		}
		
		/// <remarks/>
		public string Yellow {
			get {
				return this.yellowField;
			}
			set {
				this.yellowField = value;
			}
		}
		
		/// <remarks/>
		public string Red {
			get {
				return this.redField;
			}
			set {
				this.redField = value;
			}
		}
		
		/// <remarks/>
		public string Operator {
			get {
				return this.operatorField;
			}
			set {
				this.operatorField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class StateAlarmMappingDefinition : AlarmMappingDefinition {
		
		private StateAlarmDefinition conditionField;

		internal override bool Valid() {
			if(string.IsNullOrEmpty( Identifier)) {
				return false;
			}

			if( Condition == null) {
				return false;
			}
			if(string.IsNullOrEmpty( Condition.Type)) {
				return false;
			}
			if( string.IsNullOrEmpty(Condition.Path)) {
				return false;
			}
			if( string.IsNullOrEmpty(Condition.Operator)) {
				return false;
			}
			return true;
		}

		public override string ToString() {
			return string.Format("({0},{1},{2}) --> {3}" , Condition.Type , Condition.Path , Condition.Operator , Identifier);
		}

		/// <remarks/>
		public StateAlarmDefinition Condition {
			get {
				return this.conditionField;
			}
			set {
				this.conditionField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class VMwareEventIdentifier : System.IEquatable<VMwareEventIdentifier> {
		
		private string typeNameField;
		
		private string canonicalNameField;

		internal string ExtraId { get; private set; }

		public VMwareEventIdentifier() {
		}

		public VMwareEventIdentifier( string typeName , string canonicalName) {
			TypeName = typeName;
			CanonicalName = canonicalName;
		}

		public bool Equals(VMwareEventIdentifier other) {
			return string.Compare(ToString(), other.ToString(), true) == 0;
		}

		public override bool Equals(object obj) {
			VMwareEventIdentifier vei = obj as VMwareEventIdentifier;
			if(vei == null) {
				return false;
			}
			return Equals(vei);
		}

		public override int GetHashCode() {
			return ToString().GetHashCode();
		}

		public override string ToString() {
			return string.Format("{0}({1})" , TypeName , CanonicalName).ToLower();
		}

		internal static VMwareEventIdentifier Create( AlarmStatusChangedEvent item , EventMappingDefinition mapping) {
			string cid = null;
			if(mapping is AlarmMappingDefinition || mapping is NameMappingDefinition) {
				string from = item.from.ToLower();
				string to = item.to.ToLower();
				cid = string.Format("{0} changed from {1} to {2}", mapping.Identifier ,from , to );
			}else if(mapping != null) {
				cid = mapping.Identifier;
			} else {
				cid = item.alarm.name;
			}

			return new VMwareEventIdentifier() {
				TypeName = item.GetType().Name,
				ExtraId = item.alarm.name,
				CanonicalName = cid
			};
		}

		internal static VMwareEventIdentifier Create( EventEx item , EventMappingDefinition mapping) {
			var res = new VMwareEventIdentifier();
			res.TypeName = item.GetType().Name;
			res.ExtraId = item.eventTypeId;
			if(mapping == null) {
				res.CanonicalName = item.eventTypeId;
				return res;
			}
			res.CanonicalName = mapping.Identifier;
			return res;
		}

		internal static VMwareEventIdentifier Create( TaskEvent item , EventMappingDefinition mapping) {
			var res = new VMwareEventIdentifier();
			res.TypeName = item.GetType().Name;
			res.ExtraId = item.info.descriptionId;
			if(mapping == null) {
				res.CanonicalName = item.info.descriptionId;
				return res;
			}
			res.CanonicalName = mapping.Identifier;
			return res;
		}
		
		internal static VMwareEventIdentifier Create( ExtendedEvent item , EventMappingDefinition mapping) {
			var res = new VMwareEventIdentifier();
			res.TypeName = item.GetType().Name;
			res.ExtraId = item.eventTypeId;
			if(mapping == null) {
				res.CanonicalName = item.eventTypeId;
				return res;
			}
			res.CanonicalName = mapping.Identifier;
			return res;
		}

		internal static VMwareEventIdentifier Create( Event item , EventMappingDefinition mapping) {
			if(item is AlarmStatusChangedEvent) {
				var res = Create(item as AlarmStatusChangedEvent , mapping);
				if( res != null) {
					return res;
				}
			}

			if(item is EventEx) {
				var res = Create(item as EventEx , mapping);
				if(res != null) {
					return res;
				}
			}

			if(item is TaskEvent) {
				var res = Create(item as TaskEvent , mapping);
				if(res != null) {
					return res;
				}
			}

			if(item is ExtendedEvent) {
				var res = Create(item as ExtendedEvent , mapping);
				if(res != null) {
					return res;
				}
			}

			{
				var res = new VMwareEventIdentifier();
				res.TypeName = item.GetType().Name;
				if(mapping != null) {
					res.CanonicalName = mapping.Identifier;
				}
				return res;
			}
		}

		/// <remarks/>
		public string TypeName {
			get {
				return this.typeNameField;
			}
			set {
				this.typeNameField = value;
			}
		}
		
		/// <remarks/>
		public string CanonicalName {
			get {
				return this.canonicalNameField;
			}
			set {
				this.canonicalNameField = value;
			}
		}
	}
}
