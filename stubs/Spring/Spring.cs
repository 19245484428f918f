// Stand-in for Spring.NET (Spring.Core): an object container read from a Spring "objects" XML file.
// Holds only what 061 WebConsole calls: IApplicationContext/IObjectFactory.GetObject and
// GetObjectsOfType (an unknown name throws NoSuchObjectDefinitionException), and XmlApplicationContext reading <object id type singleton> elements with
// <property name value|ref> (or holding a <dictionary> of <entry key value|value-ref>) and <constructor-arg value|ref> children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Spring
{
    /// <summary>Thrown when an object definition cannot be found or built.</summary>
    public class ObjectsException : Exception
    {
        public ObjectsException(string message) : base(message) { }
        public ObjectsException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace Spring.Objects.Factory
{
    /// <summary>Thrown by GetObject for a name that no object definition has.</summary>
    public class NoSuchObjectDefinitionException : Spring.ObjectsException
    {
        public NoSuchObjectDefinitionException(string message) : base(message) { }
    }
}

namespace Spring.Objects.Factory
{
    public interface IObjectFactory
    {
        object GetObject(string name);
    }
}

namespace Spring.Context
{
    public interface IApplicationContext : Spring.Objects.Factory.IObjectFactory
    {
        IDictionary GetObjectsOfType(Type type);
    }
}

namespace Spring.Context.Support
{
    using Spring.Context;

    public class XmlApplicationContext : IApplicationContext
    {
        private class Definition
        {
            public string Id;
            public string TypeName;
            public bool Singleton = true;
            public XmlElement Element;
        }

        private readonly Dictionary<string, Definition> definitions = new Dictionary<string, Definition>();
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, object> singletons = new Dictionary<string, object>();

        public XmlApplicationContext(params string[] configurationLocations)
        {
            foreach (string location in configurationLocations)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ResolvePath(location));
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    XmlElement e = node as XmlElement;
                    if (e == null || e.LocalName != "object") continue;
                    Definition d = new Definition { Id = e.GetAttribute("id"), TypeName = e.GetAttribute("type"), Element = e };
                    if (d.Id.Length == 0) d.Id = e.GetAttribute("name");
                    if (e.HasAttribute("singleton")) d.Singleton = bool.Parse(e.GetAttribute("singleton"));
                    if (!definitions.ContainsKey(d.Id)) order.Add(d.Id);
                    definitions[d.Id] = d;
                }
            }
        }

        /// <summary>"~/x" and relative paths are read from the application's folder; "file://" is dropped.</summary>
        private static string ResolvePath(string location)
        {
            string path = location.Trim();
            if (path.StartsWith("file://")) path = path.Substring("file://".Length);
            if (path.StartsWith("~/")) path = path.Substring(2);
            if (!Path.IsPathRooted(path)) path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            return path;
        }

        public object GetObject(string name)
        {
            Definition d;
            if (!definitions.TryGetValue(name, out d))
            {
                throw new Spring.Objects.Factory.NoSuchObjectDefinitionException("No object named '" + name + "' is defined");
            }
            object o;
            if (d.Singleton && singletons.TryGetValue(name, out o)) return o;
            o = Create(d);
            if (d.Singleton) singletons[name] = o;
            return o;
        }

        public IDictionary GetObjectsOfType(Type type)
        {
            Hashtable result = new Hashtable();
            foreach (string id in order)
            {
                Type t = FindType(definitions[id].TypeName);
                if (type.IsAssignableFrom(t)) result[id] = GetObject(id);
            }
            return result;
        }

        private static Type FindType(string typeName)
        {
            Type t = Type.GetType(typeName, false);
            if (t != null) return t;
            string simple = typeName.Split(',')[0].Trim();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(simple, false);
                if (t != null) return t;
            }
            throw new ObjectsException("Type '" + typeName + "' cannot be found");
        }

        private object Value(XmlElement e, Type target)
        {
            if (e.HasAttribute("ref")) return GetObject(e.GetAttribute("ref"));
            string text = e.HasAttribute("value") ? e.GetAttribute("value") : e.InnerText;
            if (target == null || target == typeof(object) || target == typeof(string)) return text;
            if (target.IsEnum) return Enum.Parse(target, text);
            return Convert.ChangeType(text, target);
        }

        private object Create(Definition d)
        {
            Type type = FindType(d.TypeName);
            List<XmlElement> args = new List<XmlElement>();
            foreach (XmlNode n in d.Element.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e != null && e.LocalName == "constructor-arg") args.Add(e);
            }
            object obj = null;
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length != args.Count) continue;
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) values[i] = Value(args[i], ps[i].ParameterType);
                obj = c.Invoke(values);
                break;
            }
            if (obj == null)
            {
                throw new ObjectsException("No constructor of " + type.FullName + " takes " + args.Count + " arguments");
            }
            foreach (XmlNode n in d.Element.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e == null || e.LocalName != "property") continue;
                PropertyInfo p = type.GetProperty(e.GetAttribute("name"));
                if (p == null)
                {
                    throw new ObjectsException(type.FullName + " has no property " + e.GetAttribute("name"));
                }
                XmlElement dictionary = e["dictionary"];
                if (dictionary != null)
                {
                    // <dictionary><entry key value|value-ref/></dictionary> fills the dictionary the property holds.
                    IDictionary entries = (IDictionary)p.GetValue(obj, null);
                    foreach (XmlElement entry in dictionary.GetElementsByTagName("entry"))
                    {
                        entries[entry.GetAttribute("key")] = entry.HasAttribute("value-ref") ? GetObject(entry.GetAttribute("value-ref")) : entry.GetAttribute("value");
                    }
                    continue;
                }
                p.SetValue(obj, Value(e, p.PropertyType), null);
            }
            return obj;
        }
    }
}

