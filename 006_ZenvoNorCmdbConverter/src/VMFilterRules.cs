namespace ZenvoNor.CmdbConverter {
    
    /// <summary>
    /// Root of the old system monitor's VM filter rule file (UserVmFilterRules.xml / VmFilterRules.xml),
    /// in the form of ESMFilterRules: a Data list of VMFilterRule entries. Written from RegistryConvert,
    /// which reads it; the generated file is not in the tree.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class VMFilterRules {
        
        private VMFilterRule[] dataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("VMFilterRule", IsNullable=false)]
        public VMFilterRule[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }
}
