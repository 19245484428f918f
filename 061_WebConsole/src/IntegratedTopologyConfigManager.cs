using System;
using System.Xml.XPath;
using System.Configuration;
using System.Xml;
using System.Collections;
using WebConsole.Web.Util;
using log4net;
using ESMPro.Interface;

/// <summary>
/// 拓扑视图配置ファイル読取クラス
/// </summary>
public sealed class IntegratedTopologyConfigManager : IIntegratedTopologyConfigManager
{
    /// <summary>
    /// Singleton実例
    /// </summary>
    public static IntegratedTopologyConfigManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// 構造体
    /// </summary>
    public ArrayList ary { get; set; }
   
    /// <summary>
    /// Reads the XML file named by the IntegratedTopologyConfig app setting, relative to the
    /// application base directory; a missing file makes the type initializer throw.
    /// </summary>
    public IntegratedTopologyConfigManager()
    {
        fullPathFileName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["IntegratedTopologyConfig"];
        // Reads use this XPathDocument, which AddStringValue reloads after each write so the
        // getters see saved values.
        document = new XPathDocument(fullPathFileName);
    }

    /// <summary>
    /// 設定情報をStringで取得します
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="defaultValue">デフォルトの値</param>
    /// <returns>取得したStringの値</returns>
    public string GetStringValue(string section, string key, string defaultValue)
    {
        try
        {

            // key = dir1.dir2.key
            key = key.Replace(".", "/");

            // XPathをつくる /Configuration/section/key
            string XPath = "/Configuration/" + section + "/" + key;

            // currentNavigatorを取得
            XPathNavigator currentNavigator = document.CreateNavigator();

            // XPathに該当するNodeを取得する
            XPathNodeIterator nodeList = (XPathNodeIterator)currentNavigator.Evaluate(XPath);

            // Only an exact single match counts; zero or several matches fall back to
            // defaultValue.
            if (nodeList.Count == 1 && nodeList.MoveNext())
            {
                // 見つけたら、returnする
                return nodeList.Current.Value;
            }

            return defaultValue;

        }
        catch (Exception e)
        {
            logger.Error(e.Message, e);
            return defaultValue;
        }
    }

    /// <summary>
    /// 設定情報をBoolで取得します
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="defaultValue">デフォルトの値</param>
    /// <returns>取得したBoolの値</returns>
    public bool GetBoolValue(string section, string key, string defaultValue)
    {
        string val = GetStringValue(section, key, defaultValue);
        // The default is a string as well, and Convert.ToBoolean throws on any text other than
        // "True" or "False" in any letter case, after trimming.
        return Convert.ToBoolean(val);
    }

    /// <summary>
    /// 設定情報をStringで取得します
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <returns>取得したStringの値のリスト</returns>
    public ArrayList GetHierarchyArrayValue(string section, string key)
    {
        try
        {
            ArrayList aryVal = new ArrayList();

            // key = dir1.dir2.key
            key = key.Replace(".", "/");

            // XPathをつくる /Configuration/section/key
            string XPath = "/Configuration/" + section + "/" + key;

            // currentNavigatorを取得
            XPathNavigator currentNavigator = document.CreateNavigator();

            // XPathに該当するNodeを取得する
            XPathNodeIterator nodeList = (XPathNodeIterator)currentNavigator.Evaluate(XPath);

            // Each matching node yields one entry; if its content is a run of Beside elements,
            // their contents are joined with commas, for example "a,b".
            if (nodeList.Count > 0)
            {
                // 見つけたら、パースする
                string xmlxStr = "";
                while (nodeList.MoveNext())
                {
                    XPathNavigator node = nodeList.Current;
                    xmlxStr = node.InnerXml;
                    if (xmlxStr.StartsWith("<Beside>") && xmlxStr.EndsWith("</Beside>") && node.MoveToFirstChild()
                        && node.LocalName.Equals("Beside"))
                    {
                        xmlxStr = node.InnerXml;
                        while (node.MoveToNext() && node.LocalName.Equals("Beside"))
                        { xmlxStr = xmlxStr + "," + node.InnerXml; }
                    }
                    aryVal.Add(xmlxStr);
                }
            }

            return aryVal;
        }
        catch (Exception e)
        {
            logger.Error(e.Message, e);
            // On error this returns the ary property rather than the list built so far.
            return ary;
        }
    }

    /// <summary>
    /// 設定情報をintで取得します
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="defaultValue">デフォルトの値</param>
    /// <returns>取得したintの値</returns>
    public int GetIntValue(string section, string key, int defaultValue)
    {
        try
        {
            // A missing value comes back as the default's text; a value that cannot be parsed also
            // falls back to the default.
            return int.Parse(GetStringValue(section, key, defaultValue.ToString()));
        }
        catch
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// 設定情報をlongで取得します
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="defaultValue">デフォルトの値</param>
    /// <returns>取得したlongの値</returns>
    public long GetLongValue(string section, string key, long defaultValue)
    {
        try
        {
            return long.Parse(GetStringValue(section, key, defaultValue.ToString()));
        }
        catch
        {
            return defaultValue;
        }
    }

    /// <summary>
    /// 設定情報をdoubleで取得します
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="defaultValue">デフォルトの値</param>
    /// <returns>取得したdoubleの値</returns>
    public double GetDoubleValue(string section, string key, double defaultValue)
    {
        try
        {
            return double.Parse(GetStringValue(section, key, defaultValue.ToString()));
        }
        catch
        {
            return defaultValue;
        }
    }
    
    /// <summary>
    /// intの値を置換して保存する
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="value">保存する値</param>
    public void AddIntValue(string section, string key, int value)
    {
        AddStringValue(section, key, value.ToString());
    }

    /// <summary>
    /// longの値を置換して保存する
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="value">保存する値</param>
    public void AddLongValue(string section, string key, long value)
    {
        AddStringValue(section, key, value.ToString());
    }

    /// <summary>
    /// doubleの値を置換して保存する
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="value">保存する値</param>
    public void AddDoubleValue(string section, string key, double value)
    {
        AddStringValue(section, key, value.ToString());
    }

    /// <summary>
    /// Stringの値を置換して保存する
    /// </summary>
    /// <param name="section">セクション名</param>
    /// <param name="key">キー名</param>
    /// <param name="value">保存する値</param>
    public void AddStringValue(string section, string key, string value)
    {
        try
        {
            // The section is dot-separated, for example "A.B" for /Configuration/A/B.
            string[] sections = section.Split('.');

            //Configファイルを改めてXmlDocumentで読み込む
            XmlDocument document = new XmlDocument();
            document.Load(fullPathFileName);

            XPathNavigator xpn = document.CreateNavigator();

            // /Configuration/*
            xpn.MoveToChild("Configuration", "");

            // /Configuration/section
            foreach (string sec in sections)
            {
                // moveTochildで移動

                xpn.MoveToChild(sec, ""); 
            }

            // Replaces an existing element of the same name, or appends a new one; key and value
            // are inserted as raw markup.
            XPathNavigator existing = xpn.SelectSingleNode(key);
            if (existing != null)
            {
                existing.ReplaceSelf("<" + key + ">" + value.ToString() + "</" + key + ">");
            }
            else
            {
                xpn.AppendChild("<" + key + ">" + value.ToString() + "</" + key + ">");
            }

            document.Save(fullPathFileName);
            this.document = new XPathDocument(fullPathFileName);
            
        }
        catch (Exception e)
        {
            logger.Error(e.Message, e);
        }

    }

    private static ILog logger = LogManager.GetLogger(typeof(TALTANORUtility).Name);

    private XPathDocument document;
    private string fullPathFileName;

    // Singleton実例
    private static readonly IntegratedTopologyConfigManager instance = new IntegratedTopologyConfigManager();
}
