using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml;
using System.Xml.Serialization;

namespace VimApi
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vim25")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AddLicenseRequestType
    {

        private ManagedObjectReference _thisField;

        private string licenseKeyField;

        private KeyValue[] labelsField;

        public ManagedObjectReference _this
        {
            get
            {
                return this._thisField;
            }
            set
            {
                this._thisField = value;
            }
        }

        public string licenseKey
        {
            get
            {
                return this.licenseKeyField;
            }
            set
            {
                this.licenseKeyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("labels")]
        public KeyValue[] labels
        {
            get
            {
                return this.labelsField;
            }
            set
            {
                this.labelsField = value;
            }
        }
    }
}
