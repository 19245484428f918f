// Stand-in for the NetApp Manage ONTAP SDK (namespace NetApp.Manage), which no package registry serves.
// Only the members that 050_ZenvoNorProvider/src/NetApp calls: an ONTAPI element tree that writes itself
// as ONTAPI XML and is read back from a filer's answer.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace NetApp.Manage
{
    /// <summary>One ONTAPI element: a name, text content or child elements.</summary>
    public class NaElement
    {
        private readonly string name;
        private string content;
        private readonly List<NaElement> children = new List<NaElement>();
        private readonly Dictionary<string, string> attrs = new Dictionary<string, string>();

        public NaElement(string name)
        {
            this.name = name;
        }

        public NaElement(string name, string value) : this(name)
        {
            this.content = value;
        }

        public string GetName() { return name; }

        public string GetContent() { return content; }

        public void SetContent(string value) { content = value; }

        public bool HasChildren() { return children.Count > 0; }

        public List<NaElement> GetChildren() { return new List<NaElement>(children); }

        public void AddChildElement(NaElement child) { children.Add(child); }

        public void AddNewChild(string childName, string value) { children.Add(new NaElement(childName, value)); }

        /// <summary>The first child of that name, or null.</summary>
        public NaElement GetChildByName(string childName)
        {
            foreach (NaElement c in children) {
                if (c.name == childName) return c;
            }
            return null;
        }

        /// <summary>The text of the first child of that name, or null when there is none.</summary>
        public string GetChildContent(string childName)
        {
            NaElement c = GetChildByName(childName);
            return c == null ? null : c.content;
        }

        public string GetAttr(string attrName)
        {
            string v;
            return attrs.TryGetValue(attrName, out v) ? v : null;
        }

        public void AddAttr(string attrName, string value) { attrs[attrName] = value; }

        /// <summary>The element as ONTAPI XML text.</summary>
        public string ToEncodedString()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true })) {
                Write(w);
            }
            return sb.ToString();
        }

        public override string ToString() { return ToEncodedString(); }

        internal void Write(XmlWriter w)
        {
            w.WriteStartElement(name);
            foreach (KeyValuePair<string, string> a in attrs) w.WriteAttributeString(a.Key, a.Value);
            if (content != null) w.WriteString(content);
            foreach (NaElement c in children) c.Write(w);
            w.WriteEndElement();
        }

        /// <summary>Builds the element tree of an XML element (namespaces dropped).</summary>
        internal static NaElement FromXml(XmlElement x)
        {
            NaElement e = new NaElement(x.LocalName);
            foreach (XmlAttribute a in x.Attributes) {
                if (a.Prefix != "xmlns" && a.LocalName != "xmlns") e.attrs[a.LocalName] = a.Value;
            }
            bool hasElement = false;
            foreach (XmlNode n in x.ChildNodes) {
                if (n is XmlElement) {
                    hasElement = true;
                    e.children.Add(FromXml((XmlElement)n));
                }
            }
            if (!hasElement && x.HasChildNodes) e.content = x.InnerText;
            return e;
        }
    }
}
