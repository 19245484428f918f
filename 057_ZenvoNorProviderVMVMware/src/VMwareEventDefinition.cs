using System;
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// EventMappingDefinition
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(NameMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(TaskMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(TypeMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ExtendedEventMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ShortEventMessageMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(EventExMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(FullFormatEventMessageMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(MetricAlarmMappingDefinition))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(StateAlarmMappingDefinition))]
	public abstract class EventMappingDefinition
	{
		private string identifierField;

		internal abstract bool Valid();
		
		internal abstract void Prepare();

		internal static EventMappingDefinition[] Filter<T>(EventMappingDefinition[] items) where T : EventMappingDefinition
		{
			if(items == null)
				return new EventMappingDefinition[0]; // empty array
			
			return Array.FindAll(items, delegate(EventMappingDefinition item){
			                      	return item is T;
			                      });
		}

		internal static EventMappingDefinition Get(VimApi.Event item, VMwareEventMonitorBase monitor)
		{
			if(item is VimApi.AlarmStatusChangedEvent)
			{
				var result = AlarmMappingDefinition.Get(item as VimApi.AlarmStatusChangedEvent, monitor);
				if(result != null) 
					return result;
			}
			if(item is VimApi.EventEx)
			{
				var result = EventExMappingDefinition.Get(item as VimApi.EventEx, monitor);
				if(result != null) 
					return result;
			}
			if(item is VimApi.AlarmEvent)
			{
				var result = NameMappingDefinition.Get(item as VimApi.AlarmEvent, monitor);
				if(result != null) 
					return result;
			}
			if(item is VimApi.ExtendedEvent)
			{
				var result = ExtendedEventMappingDefinition.Get(item as VimApi.ExtendedEvent, monitor);
				if(result != null) 
					return result;
			}
			if(item is VimApi.GeneralEvent)
			{
				var result = ShortEventMessageMappingDefinition.Get(item as VimApi.GeneralEvent, monitor);
				if(result != null) 
					return result;
			}
			if(item is VimApi.TaskEvent)
			{
				var result = TaskMappingDefinition.Get(item as VimApi.TaskEvent, monitor);
				if(result != null) 
					return result;
			}
			{
				var result = TypeMappingDefinition.Get(item, monitor);
				if(result != null) 
					return result;
			}
			return FullFormatEventMessageMappingDefinition.Get(item, monitor);
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Identifier {
			get {
				return this.identifierField;
			}
			set {
				this.identifierField = value;
			}
		}
	}

	/// <summary>
	/// ExtendedEventMappingDefinition
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public class ExtendedEventMappingDefinition : EventMappingDefinition
	{
		private string eventTypeIdField;

		internal override bool Valid()
		{
			if(string.IsNullOrEmpty(this.Identifier))
				return false;
			if(string.IsNullOrEmpty(this.EventTypeId))
				return false;
			
			return true;
		}
		
		internal override void Prepare()
		{
		}

		internal static ExtendedEventMappingDefinition Get(VimApi.ExtendedEvent item, VMwareEventMonitorBase monitor)
		{
			if(item == null || string.IsNullOrEmpty(item.eventTypeId))
				return null;
			
			if(monitor.ExtendedEventTable == null)
				return null;
			
			if( !monitor.ExtendedEventTable.ContainsKey(item.eventTypeId.ToLower()))
				return null;
			
			return monitor.ExtendedEventTable[item.eventTypeId.ToLower()];
		}
		
		public override string ToString()
		{
			return string.Format("{0} --> {1}", this.EventTypeId, this.Identifier);
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string EventTypeId {
			get {
				return this.eventTypeIdField;
			}
			set {
				this.eventTypeIdField = value;
			}
		}
	}
}
