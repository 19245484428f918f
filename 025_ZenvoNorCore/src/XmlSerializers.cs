namespace ZenvoNor.Core {
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Events {
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.NonSerializedAttribute()]
        public System.Collections.Generic.List<ZenvoNor.WBEM.INSTANCE> _ActualFilterList;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.NonSerializedAttribute()]
        public System.Collections.Generic.List<ZenvoNor.WBEM.INSTANCE> _ActualListenerList;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.NonSerializedAttribute()]
        public System.Collections.Generic.List<ZenvoNor.WBEM.INSTANCE> _ActualSubscriptionList;
        
        public string SourceNameSpace;
        
        public string QueryLanguage;
        
        public string NamePrefix;
        
        [System.Xml.Serialization.XmlElementAttribute("Event")]
        public Event[] Event;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string _Prefix {
            get {
                if (!string.IsNullOrEmpty(NamePrefix))
                    return NamePrefix;
                return "DA7D3CEB1BBF4E6783DD027B1942C068";
            }
        }
        
        public void Regist(IndicationRule owner) {
            if (owner._Client == null) return;
            
            _ActualFilterList = owner._Client.EnumerateInstances("CIM_IndicationFilter");
            _ActualListenerList = owner._Client.EnumerateInstances("CIM_ListenerDestinationCIMXML");
            _ActualSubscriptionList = owner._Client.EnumerateInstances("CIM_IndicationSubscription");
            
            var FailedRegists = new System.Collections.Generic.List<string>();
            foreach (var Event in this.Event) {
                try {
                    IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", string.Format("Event : {0}", Event.eventId));
                    Event.Regist(owner);
                } catch (System.Exception e) {
                    FailedRegists.Add(Event.eventId);
                    IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed. [{2}]", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), Event.eventId), e);
                }
            }
            
            if (0 < FailedRegists.Count) {
                string Message = string.Format(ZenvoNor.Core.Resource.FailedRegistEvents, string.Join(Environment.NewLine, FailedRegists.ToArray()));
                
                IndicationManager.Instance.NotifyMessage(ZenvoNor.EventHistoryLevel.Fatal, Message);
            }
        }
        
        public void Subscribe(IndicationRule owner) {
            if (owner._Client == null) return;
            
            _ActualFilterList = owner._Client.EnumerateInstances("CIM_IndicationFilter");
            _ActualListenerList = owner._Client.EnumerateInstances("CIM_ListenerDestinationCIMXML");
            _ActualSubscriptionList = owner._Client.EnumerateInstances("CIM_IndicationSubscription");
            
            var FailedRegists = new System.Collections.Generic.List<string>();
            foreach (var Event in this.Event) {
                try {
                    IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", string.Format("Event : {0}", Event.eventId));
                    Event.Subscribe(owner);
                } catch (System.Exception e) {
                    FailedRegists.Add(Event.eventId);
                    IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed. [{2}]", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), Event.eventId), e);
                }
            }
            
            if (0 < FailedRegists.Count) {
                string Message = string.Format(ZenvoNor.Core.Resource.FailedRegistEvents, string.Join(Environment.NewLine, FailedRegists.ToArray()));
                
                IndicationManager.Instance.NotifyMessage(ZenvoNor.EventHistoryLevel.Fatal, Message);
            }
        }
        
        public void Unsubscribe(IndicationRule owner) {
            if (owner._Client == null) return;
            
            delete(owner, "CIM_ListenerDestinationCIMXML", IndicationUtility.GetMethodName(), "Handler");
        }
        
        public void Unregist(IndicationRule owner) {
            Unsubscribe(owner);
            if (owner._Client == null) return;
            
            delete(owner, "CIM_IndicationFilter", IndicationUtility.GetMethodName(), "Filter");
        }
        
        private void delete(IndicationRule owner, string cimName, string method, string pName) {
            _ActualSubscriptionList = owner._Client.EnumerateInstances("CIM_IndicationSubscription");
            
            var enumCIMList = new System.Collections.Generic.List<ZenvoNor.WBEM.INSTANCE>();
            foreach (var instance in owner._Client.EnumerateInstances(cimName)) {
                var Name = instance._Properties["Name"].ConvertToString();
                if (!Name.StartsWith(_Prefix)) continue;
                
                enumCIMList.Add(instance);
                
                var subscriptionList = owner.Events._ActualSubscriptionList.Where((x) => ((ZenvoNor.WBEM.PROPERTYREFERENCE)x._Properties[pName]).Equals(instance._InstanceName, StringComparison.CurrentCultureIgnoreCase)).ToArray();
                foreach (var subscribed in subscriptionList) {
                    try {
                        owner._Client.DeleteInstance(subscribed._InstanceName);
                        owner.Events._ActualSubscriptionList.Remove(subscribed);
                    } catch (System.Exception e) {
                        IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), method, "====>", string.Format("WbemClient.DeleteInstance({0}): failed.", subscribed._InstanceName.ToString()), e);
                    }
                }
            }
            
            foreach (var Event in this.Event) {
                Event._InstanceName = null;
                if (cimName == ListenerDefinition.CIM_NANE) Event.ListenerDefinition._InstanceName = null;
                if (cimName == FilterDefinition.CIM_NANE) Event.FilterDefinition._InstanceName = null;
            }
            
            var FailedDeletes = new System.Collections.Generic.List<string>();
            foreach (var enumCIM in enumCIMList) {
                var Name = enumCIM._Properties["Name"].ConvertToString();
                try {
                    IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), method, "---->", string.Format("{0}[{1}]: deleted.", pName, Name));
                    owner._Client.DeleteInstance(enumCIM._InstanceName);
                } catch (System.Exception e) {
                    FailedDeletes.Add(Name);
                    IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), method, "====>", string.Format("WbemClient.DeleteInstance({0}): failed.", Name), e);
                }
            }
            if (0 < FailedDeletes.Count) {
                string Message = string.Format(ZenvoNor.Core.Resource.FailedUnregistEvents, _Prefix);
                
                IndicationManager.Instance.NotifyMessage(ZenvoNor.EventHistoryLevel.Fatal, Message);
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Event : IRuleItem {
        
        [System.NonSerialized()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public const string CIM_NANE = "CIM_IndicationSubscription";
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.NonSerializedAttribute()]
        public ZenvoNor.WBEM.INSTANCENAME _InstanceName;
        
        public string Message;
        
        public string Category;
        
        public string Severity;
        
        public string MessageRef;
        
        public FilterDefinition FilterDefinition;
        
        public ListenerDefinition ListenerDefinition;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string eventId;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string _Name {
            get {
                return eventId;
            }
        }
        
        public void Regist(IndicationRule owner) {
            this.FilterDefinition.Regist(owner);
            Subscribe(owner);
        }
        
        public void Subscribe(IndicationRule owner) {
            if (this.FilterDefinition.Inquire(owner))
                this.ListenerDefinition.Regist(owner);
            
            try {
                if (this.Inquire(owner)) return;
                if (owner._Client == null) return;
                if (this.FilterDefinition._InstanceName == null || this.ListenerDefinition._InstanceName == null) return;
                
                IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", string.Format("Subscription[{0} <--> {1}]: added.", this.FilterDefinition.Name, this.ListenerDefinition._Name));
                var instance = new ZenvoNor.WBEM.INSTANCE(CIM_NANE);
                var items = new System.Collections.Generic.List<ZenvoNor.WBEM.PROPERTYREFERENCE>();
                items.Add(new ZenvoNor.WBEM.PROPERTYREFERENCE("Filter", new ZenvoNor.WBEM.VALUEREFERENCE(this.FilterDefinition._InstanceName)));
                items.Add(new ZenvoNor.WBEM.PROPERTYREFERENCE("Handler", new ZenvoNor.WBEM.VALUEREFERENCE(this.ListenerDefinition._InstanceName)));
                instance.Items = items.ToArray();
                this._InstanceName = owner._Client.CreateInstance(instance);
            } catch (System.Exception e) {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", String.Format("WbemClient.CreateInstance({0} <--> {1}): failed.", this.FilterDefinition.Name, this.ListenerDefinition._Name), e);
                throw;
            }
        }
        
        public bool Inquire(IndicationRule owner) {
            if (this._InstanceName != null) return true;
            if (!this.FilterDefinition.Inquire(owner) || !this.ListenerDefinition.Inquire(owner)) return false;
            
            int index = owner.Events._ActualSubscriptionList.FindIndex((x) => ((ZenvoNor.WBEM.PROPERTYREFERENCE)x._Properties["Filter"]).Equals(this.FilterDefinition._InstanceName, StringComparison.CurrentCultureIgnoreCase) && ((ZenvoNor.WBEM.PROPERTYREFERENCE)x._Properties["Handler"]).Equals(this.ListenerDefinition._InstanceName, StringComparison.CurrentCultureIgnoreCase));
            if (0 <= index) {
                this._InstanceName = owner.Events._ActualSubscriptionList[index]._InstanceName;
                owner.Events._ActualSubscriptionList.RemoveAt(index);
                return true;
            }
            else
                return false;
        }
        
        public ResourceEvent ToResourceEvent(IndicationRule owner, IndicationData data = null) {
            var RE = new ResourceEvent();
            RE.Detail = new ResourceEventDetail();
            RE.ProviderId = ZenvoNor.EventHistoryProviderIdType.Indication.ToString();
            
            ZenvoNor.EventCategory category = ZenvoNor.EventCategory.Detail;
            if (Category != null && Enum.IsDefined(typeof(ZenvoNor.EventCategory), Category))
                category = (ZenvoNor.EventCategory)Enum.Parse(typeof(ZenvoNor.EventCategory), Category);
            RE.Category = category;
            if (data == null) {
                RE.Target = new IndicationTargetIdentifier("");
                RE.TargetDevice = new IndicationTargetDeviceIdentifier(null, null);
                RE.Detail.Id = eventId;
                RE.Detail.Messages = Message;
            }
            else {
                string SourceAddress = "";
                if (owner._ManagementTarget.Alias != null) {
                    var fallbackAddress = "";
                    foreach (var ip in owner._ManagementTarget.Alias.Where((x) => x.SourceAddress)) {
                        System.Net.IPAddress address;
                        if (!System.Net.IPAddress.TryParse(ip.Value, out address)) continue;
                        if (string.IsNullOrEmpty(fallbackAddress)) fallbackAddress = address.ToString();
                        if (address.ToString().Equals(data.SourceAddress)) {
                            SourceAddress = data.SourceAddress;
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(SourceAddress)) SourceAddress = fallbackAddress;
                }
                if (string.IsNullOrEmpty(SourceAddress)) SourceAddress = owner._ManagementTarget._Uri.Host;
                RE.Target = new IndicationTargetIdentifier(owner._ResourceEventProperties["LogMessage"].GetValue(owner, data));
                RE.TargetDevice = new IndicationTargetDeviceIdentifier(SourceAddress, null);
                RE.Detail.Id = owner._ResourceEventProperties["EventId"].GetValue(owner, data);
                RE.Detail.Messages = owner._ResourceEventProperties[this.MessageRef].GetValue(owner, data);
                RE.Detail.Time = data.OccurredDate;
                RE.Detail.Severity = ZenvoNor.Core.Severity.Information;
                if (string.IsNullOrEmpty(this.Severity)) {
                    RE.Detail.Severity = data.Severity;
                }
                else {
                    Severity severity;
                    if (Enum.TryParse<Severity>(this.Severity, out severity) && Enum.IsDefined(typeof(Severity), severity)) {
                        RE.Detail.Severity = severity;
                    }
                    else {
                        IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("cannot parse <Severity>[{0}]/EventId[{1}].", this.Severity, RE.Detail.Id));
                    }
                }
            }
            
            return RE;
        }
        
        public bool Equals(IndicationRule owner, IndicationData data) {
            return this.eventId.Equals(owner._ResourceEventProperties["EventId"].GetValue(owner, data), StringComparison.CurrentCultureIgnoreCase);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class FilterDefinition {
        
        [System.NonSerialized()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public const string CIM_NANE = "CIM_IndicationFilter";
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.NonSerializedAttribute()]
        public ZenvoNor.WBEM.INSTANCENAME _InstanceName;
        
        public string Name;
        
        public string Query;
        
        public void Regist(IndicationRule owner) {
            string Name = string.Join(":", new string[] { owner.Events._Prefix, this.Name });
            try {
                if(this.Inquire(owner)) return;
                if(owner._Client == null) return ;
                
                IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", string.Format("Filter[{0}]: added.", Name));
                var instance = new ZenvoNor.WBEM.INSTANCE(CIM_NANE);
                var items = new System.Collections.Generic.List<ZenvoNor.WBEM.PROPERTY>();
                items.Add(new ZenvoNor.WBEM.PROPERTY("SourceNamespace", ZenvoNor.WBEM.PROPERTYTYPE.string_, owner.Events.SourceNameSpace));
                items.Add(new ZenvoNor.WBEM.PROPERTY("QueryLanguage", ZenvoNor.WBEM.PROPERTYTYPE.string_, owner.Events.QueryLanguage));
                items.Add(new ZenvoNor.WBEM.PROPERTY("Name", ZenvoNor.WBEM.PROPERTYTYPE.string_, Name));
                items.Add(new ZenvoNor.WBEM.PROPERTY("Query", ZenvoNor.WBEM.PROPERTYTYPE.string_, Query));
                instance.Items = items.ToArray();
                this._InstanceName = owner._Client.CreateInstance(instance);
            } catch (System.Exception e) {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", String.Format("WbemClient.CreateInstance({0}): failed.", Name), e);
                throw;
            }
        }
        
        public bool Inquire(IndicationRule owner) {
            if (this._InstanceName != null) return true;
            
            string name = string.Join(":", new string[] { owner.Events._Prefix, Name });
            int index = owner.Events._ActualFilterList.FindIndex((x) => x._Properties["Name"].ConvertToString().Equals(name, StringComparison.CurrentCultureIgnoreCase));
            if (0 <= index) {
                this._InstanceName = owner.Events._ActualFilterList[index]._InstanceName;
                owner.Events._ActualFilterList.RemoveAt(index);
                return true;
            }
            else
                return false;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ListenerDefinition {
        
        [System.NonSerialized()]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public const string CIM_NANE = "CIM_ListenerDestinationCIMXML";
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.NonSerializedAttribute()]
        public ZenvoNor.WBEM.INSTANCENAME _InstanceName;
        
        public string Name;
        
        public string RawURL;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string _Name {
            get {
                if (!string.IsNullOrEmpty(Name))
                    return Name;
                return RawURL;
            }
        }
        
        public void Regist(IndicationRule owner) {
            string Name = string.Join(":", new string[] { owner.Events._Prefix, this._Name });
            try {
                if(this.Inquire(owner)) return;
                if(owner._Client == null) return;
                
                IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", string.Format("Listener[{0}]: added.", Name));
                var uriBuild = new UriBuilder(owner._DestinationUri);
                uriBuild.Path = this.RawURL;
                if (uriBuild.Uri.Host == uriBuild.Uri.Authority)
                    uriBuild.Port = IndicationListener.DefaultPort;
                var instance = new ZenvoNor.WBEM.INSTANCE(CIM_NANE);
                var items = new System.Collections.Generic.List<ZenvoNor.WBEM.PROPERTY>();
                items.Add(new ZenvoNor.WBEM.PROPERTY("Name", ZenvoNor.WBEM.PROPERTYTYPE.string_, Name));
                items.Add(new ZenvoNor.WBEM.PROPERTY("Destination", ZenvoNor.WBEM.PROPERTYTYPE.string_, uriBuild.Uri.AbsoluteUri));
                instance.Items = items.ToArray();
                this._InstanceName = owner._Client.CreateInstance(instance);
            } catch (System.Exception e) {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", String.Format("WbemClient.CreateInstance({0}): failed.", Name), e);
                throw;
            }
        }
        
        public bool Inquire(IndicationRule owner) {
            if (this._InstanceName != null) return true;
            
            string name = string.Join(":", new string[] { owner.Events._Prefix, this._Name });
            int index = owner.Events._ActualListenerList.FindIndex((x) => x._Properties["Name"].ConvertToString().Equals(name, StringComparison.CurrentCultureIgnoreCase));
            if (0 <= index) {
                this._InstanceName = owner.Events._ActualListenerList[index]._InstanceName;
                owner.Events._ActualListenerList.RemoveAt(index);
                return true;
            }
            else
                return false;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Alias {
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SourceAddress;
        
        public Alias() {
            this.SourceAddress = false;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ResourceEventProperties {
        
        [System.Xml.Serialization.XmlElementAttribute("ResourceEventProperty")]
        public ResourceEventProperty[] ResourceEventProperty;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Params {
        
        [System.Xml.Serialization.XmlElementAttribute("Param")]
        public Param[] Param;
    }
}
