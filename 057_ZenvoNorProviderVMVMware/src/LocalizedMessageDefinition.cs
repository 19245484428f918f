using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    #pragma warning disable 1591

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class LocalizedMessageDefinition
    {
        private MessageDefinition[] messageField;

        private string langField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Message")]
        public MessageDefinition[] Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Lang
        {
            get
            {
                return this.langField;
            }
            set
            {
                this.langField = value;
            }
        }
        public string DefaultLang
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Lang)) return this.Lang;
                return "en";
            }
        }
        private string IsoLanguageName = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        public override string ToString()
        {
            // ローカライズしたメッセージがあれば
            if (string.IsNullOrEmpty(this.Lang))
            {
                var val = Array.Find(this.Message, msg => string.Compare(msg.Lang, this.IsoLanguageName, true) == 0);
                if (val != null)
                {
                    return val.Value;
                }
            }

            var val2 = Array.Find(this.Message, msg => string.Compare(msg.Lang, this.DefaultLang, true) == 0);
            if (val2 != null)
            {
                return val2.Value;
            }
            return string.Empty;
        }
    }
    #pragma warning restore 1591
}
