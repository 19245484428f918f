/*
 * Reads and writes settings in an XML file located by joining the application base directory with
 * the CustomizationConfig app setting. One shared instance loads the file into a read-only
 * XPathDocument when the type is initialised, and the Get methods query that copy. The Add methods
 * instead reload the file into an XmlDocument, edit it and save it back. Dotted section and key
 * names become element paths under the Configuration root, and failures fall back to a default or
 * are only logged.
 */
using System;
using ZenvoNor;
using System.Configuration;
using System.Xml.XPath;
using System.Xml;
using WebConsole.Web.Util;
using log4net;
using ESMPro.Interface;

public sealed class CustomConfigManager : ICustomConfigManager
{
    private XPathDocument document;
    private string fullPathFileName;
    private static ILog logger = LogManager.GetLogger(typeof(TALTANORUtility).Name);

    public CustomConfigManager()
    {
        // The path is built by plain string concatenation, with no separator added between the two
        // parts.
        this.fullPathFileName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["CustomizationConfig"];
        // Loaded once here; GetStringValue never reloads it, so values saved later by
        // AddStringValue are not seen through this instance.
        this.document = new XPathDocument(fullPathFileName);
    }

    /// <summary>
    /// Created during type initialisation, so a missing or malformed file makes the first use of
    /// the type throw.
    /// </summary>
    private static readonly CustomConfigManager instance = new CustomConfigManager();

    public static CustomConfigManager Instance
    {
        get
        {
            return instance;
        }
    }

    public string GetStringValue(string section, string key, string defaultValue)
    {
        try
        {
            key = key.Replace(".", "/");

            // Example: section "Web.Tree" and key "Node.Limit" give
            // /Configuration/Web/Tree/Node/Limit.
            string xPath = "/Configuration/" + section.Replace(".", "/") + "/" + key;

            XPathNavigator navigator = document.CreateNavigator();
            XPathNodeIterator iterator = (XPathNodeIterator)navigator.Evaluate(xPath);
            // Exactly one matching node is needed; zero matches and several matches both give
            // defaultValue.
            if (iterator.Count==1&&iterator.MoveNext())
            {
                return iterator.Current.Value;
            }
            else
            {
                return defaultValue;
            }
        }
        catch (Exception e)
        {
            // An invalid path expression or any other failure is logged and treated like a missing
            // value.
            logger.Error(e.Message, e);
            return defaultValue;
        }
    }

    public int GetIntValue(string section, string key, int defaultValue)
    {
        try
        {
            // The default goes in as text, so a missing key parses back to it; text that won't
            // parse also ends in defaultValue.
            return int.Parse(this.GetStringValue(section, key, defaultValue.ToString()));
        }
        catch
        {
            return defaultValue;
        }
    }

    public long GetLongValue(string section, string key, long defaultValue)
    {
        try
        {
            return long.Parse(this.GetStringValue(section, key, defaultValue.ToString()));
        }
        catch
        {
            return defaultValue;
        }
    }

    public double GetDoubleValue(string section, string key, double defaultValue)
    {
        try
        {
            return double.Parse(this.GetStringValue(section, key, defaultValue.ToString()));
        }
        catch
        {
            return defaultValue;
        }
    }

    public void AddIntValue(string section, string key, int value)
    {
        this.AddStringValue(section, key, value.ToString());
    }

    public void AddLongValue(string section, string key, long value)
    {
        this.AddStringValue(section, key, value.ToString());
    }

    public void AddDoubleValue(string section, string key, double value)
    {
        this.AddStringValue(section, key, value.ToString());
    }

    public void AddStringValue(string section, string key, string value)
    {
        try
        {
            // Section elements are only navigated, never created; only the key parts below them
            // are added when absent.
            string[] sections = section.Split('.');

            XmlDocument doc = new XmlDocument();
            doc.Load(fullPathFileName);

            XPathNavigator navigator = doc.CreateNavigator();
            navigator.MoveToChild("Configuration", "");
            foreach(string subSection in sections)
            {
                navigator.MoveToChild(subSection, "");
            }
            string[] keys = key.Split('.');
            // Every key part but the last is an intermediate element, created if missing. Example:
            // key "A.B.C" ensures A and B exist, then treats C as the leaf.
            for (int i = 0; i < keys.Length - 1; i++)
            {
                if (!navigator.MoveToChild(keys[i], ""))
                {
                    navigator.AppendChildElement("", keys[i], "", null);
                    navigator.MoveToChild(keys[i], "");
                }
            }
            string leaf = keys[keys.Length - 1];
            // An existing leaf has its text replaced; otherwise a new leaf element holding value
            // is appended under the current node.
            if (navigator.MoveToChild(leaf, ""))
            {
                navigator.SetValue(value.ToString());
            }
            else
            {
                navigator.AppendChild("<" + leaf + ">" + value.ToString() + "</" + leaf + ">");
            }

            // The whole document is written back to the same path. A failure anywhere above is
            // logged and the method still returns normally.
            doc.Save(fullPathFileName);

            
        }
        catch (Exception e)
        {
            logger.Error(e.Message, e);
        }
    }
}
