/*
 * Builds tag cloud droplets, containers and history conditions from an XML file named by the
 * TagCloudConfig app setting, which the singleton reads once into an XPathDocument. Most lookups
 * first map the session's current perspective to a view name. They then query nodes under
 * /Configuration/TagCloud/<view> using an XPath predicate on a child value, and a setting counts
 * only when exactly one node matches. The droplet and container factories return null when a
 * required setting is empty or missing, while building a history entry needs no configuration.
 * Every call that resolves the view needs a live HTTP session that holds a PerspectiveManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.XPath;
using System.Configuration;
using System.Collections;
using ZenvoNor.Model;
using WebConsole.Serialize.TagCloud;
using WebConsole.Web.Util;
using WebConsole.Plugins;
using log4net;
using ZenvoNor;

/// <summary>
/// TagCloud factory
/// </summary>
public sealed class TagCloudConfigManager
{
    /// <summary>
    /// Logs under the TALTANORUtility type name, so errors from this class appear under that
    /// logger.
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(TALTANORUtility).Name);

    /// <summary>
    /// Singleton実例
    /// </summary>
    public static TagCloudConfigManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The file is loaded only here, so later edits to it are not seen by this instance; if it
    /// cannot be loaded, the throw happens during static initialization and surfaces as a
    /// TypeInitializationException on first use of the class.
    /// </summary>
    public TagCloudConfigManager()
    {
        fullPathFileName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["TagCloudConfig"];
        document = new XPathDocument(fullPathFileName);
    }


    /// <summary>
    /// TALTANORTagCloudDroplet factory from TagCloudDroplet
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    public TALTANORTagCloudDroplet TALTANORTagCloudDropletFactory(TagCloudDroplet tag)
    {
        // Finds the TagDroplet whose Type child equals the target's name; a Target whose
        // ToString() is Foo gives the predicate [Type='Foo'] on every lookup below.
        string ViewName = GetViewNameStr();

        string section = "/Configuration/TagCloud/" + ViewName + "/TagDroplets/TagDroplet";
        string condition = "[Type='" + tag.Target.ToString() + "']";
        // GetValueByCondition prepends another slash, so the query starts with // and searches
        // from the document root for the Configuration element.
        string classification = GetValueByCondition(section, "Classification", condition);
        string containerName = GetValueByCondition(section, "TagContainerName", condition);
        string className = GetValueByCondition(section, "Class", condition);

        // All three settings must be non-empty; otherwise null is returned and the caller must
        // handle it.
        if (!string.IsNullOrEmpty(classification) && !string.IsNullOrEmpty(containerName) && !string.IsNullOrEmpty(className))
        {
            // Without an assembly name, Type.GetType resolves only types in the calling assembly
            // or mscorlib and returns null otherwise, in which case CreateInstance throws.
            Type type = Type.GetType(className);
            // The true argument lets a non-public parameterless constructor be used.
            TALTANORTagCloudDroplet droplet = (TALTANORTagCloudDroplet)Activator.CreateInstance(type, true);
            droplet.TagClassification = classification;
            droplet.ContainerName = containerName;
            droplet.Keyword = tag.Keyword;
            // Kind holds the string form that the other overload and TagCloudHistoryFactory read
            // back.
            droplet.Kind = TALTANORUtility.ConvertEnumTypeToString(tag.Target);
            droplet.Count = tag.Count;
            droplet.Popularity = tag.Popularity;
            droplet.Freshness = tag.Freshness;
            droplet.Frequency = tag.Frequency;
            return droplet;
        }

        return null;
    }

    /// <summary>
    /// TALTANORTagCloudDroplet factory from other TALTANORTagCloudDroplet
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    public TALTANORTagCloudDroplet TALTANORTagCloudDropletFactory(TALTANORTagCloudDroplet tag)
    {
        // Same steps as the overload above, but the Type predicate comes from the droplet's string
        // Kind, so an existing droplet is re-resolved against the current view's configuration and
        // its values are copied.
        string ViewName = GetViewNameStr();

        string section = "/Configuration/TagCloud/" + ViewName + "/TagDroplets/TagDroplet";
        string condition = "[Type='" + tag.Kind + "']";
        string classification = GetValueByCondition(section, "Classification", condition);
        string containerName = GetValueByCondition(section, "TagContainerName", condition);
        string className = GetValueByCondition(section, "Class", condition);

        if (!string.IsNullOrEmpty(classification) && !string.IsNullOrEmpty(containerName) && !string.IsNullOrEmpty(className))
        {
            Type type = Type.GetType(className);
            TALTANORTagCloudDroplet droplet = (TALTANORTagCloudDroplet)Activator.CreateInstance(type, true);
            droplet.TagClassification = classification;
            droplet.ContainerName = containerName;
            droplet.Keyword = tag.Keyword;
            droplet.Kind = tag.Kind;
            droplet.Count = tag.Count;
            droplet.Popularity = tag.Popularity;
            droplet.Freshness = tag.Freshness;
            droplet.Frequency = tag.Frequency;
            return droplet;
        }

        return null;
    }


    /// <summary>
    /// TagCloudHistory factory from TALTANORTagCloudDroplet
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    public TagCloudHistory TagCloudHistoryFactory(TALTANORTagCloudDroplet tag)
    {
        TagCloudHistory history = new TagCloudHistory();
        // Kind is converted back to ConditionTargetType; the two DaysTo targets compare with
        // LessEqual, and every other target compares with Equal.
        history.Target = (ConditionTargetType)TALTANORUtility.ConvertStringToEnum(typeof(ConditionTargetType), tag.Kind);  
        if (history.Target == ConditionTargetType.DaysToServiceStart_NotRunning ||
            history.Target == ConditionTargetType.DaysToServiceEnd_Running)
        {
            history.Formula = ConditionFormulaType.LessEqual;
        }
        else
        {
            history.Formula = ConditionFormulaType.Equal;
        }        
        history.Value = tag.Keyword.ToString();
        return history;
    }

    /// <summary>
    /// TALTANORTagCloudContainer factory from container name
    /// </summary>
    /// <param name="ContainerName"></param>
    /// <returns></returns>
    public TALTANORDropletContainer ContainerFactory(string ContainerName)
    {
        string ViewName = GetViewNameStr();

        string section = "/Configuration/TagCloud/" + ViewName + "/Containers/TagContainer";
        string condition = "[Name='" + ContainerName + "']";

        // Name is read back through its own predicate, so it equals ContainerName only when
        // exactly one container has that name, and it is null otherwise.
        string containerName = GetValueByCondition(section, "Name", condition);
        string resourceKey = GetValueByCondition(section, "ResourceKey", condition);
        // Index must resolve to exactly one node holding an integer; when it is missing, int.Parse
        // receives null and throws out of this method instead of returning null.
        int index = int.Parse(GetValueByCondition(section, "Index", condition));

        // Also rejects negative configured positions.
        if (!string.IsNullOrEmpty(containerName) && !string.IsNullOrEmpty(resourceKey) && index >=0)
        {
            TALTANORDropletContainer container = new TALTANORDropletContainer();
            container.TagContainerName = containerName;
            container.ResourceKey = resourceKey;
            container.Index = index;

            return container;
        }

        return null;
    }

    /// <summary>
    /// get all containers
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, TALTANORDropletContainer> GetAllContainers()
    {
        string ViewName = GetViewNameStr();

        Dictionary<string, TALTANORDropletContainer> list = new Dictionary<string, TALTANORDropletContainer>();

        string ContainersSec = "/Configuration/TagCloud/" + ViewName + "/Containers" + "/TagContainer";
        string key = "Name";
        // Takes every TagContainer Name under the current view and passes each one to
        // ContainerFactory; a container that the factory rejects is stored with a null value.
        string[] containerArray = GetValuesByKeyType(ContainersSec, key);
        foreach (string name in containerArray)
        {
            TALTANORDropletContainer container = ContainerFactory(name);
            list.Add(name, container);
        }

        return list;
    }

    /// <summary>
    /// get max length
    /// </summary>
    public int GetMaxLength()
    {
        const int DEFAULTMAXLENGTH = 36;


        // The section ends in a slash and the condition is empty, so the query is
        // //Configuration/TagCloud//MaxLength, which matches a MaxLength at any depth under
        // TagCloud; the value is used only if exactly one exists, otherwise 36 is returned.
        string section = "/Configuration/TagCloud/";
        string key = "MaxLength";
        string value = GetValueByCondition(section, key, "");
        if (value != null)
        {
            // A value that is not an integer throws here rather than falling back to the default.
            return int.Parse(value);
        }
        else
        {
            return DEFAULTMAXLENGTH;
        }
    }
    
    /// <summary>
    /// Same lookup as GetMaxLength, but for Paginate, with a default of 50.
    /// </summary>
    public int GetPaginate()
    {
        const int DEFAULTPAGINATE = 50;


        string section = "/Configuration/TagCloud/";
        string key = "Paginate";
        string value = GetValueByCondition(section, key, "");
        if (value != null)
        {
            return int.Parse(value);
        }
        else
        {
            return DEFAULTPAGINATE;
        }
    }    
   

    #region private methods
    /// <summary>
    /// get all values of the same key type 
    /// </summary>
    /// <param name="section"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    private string[] GetValuesByKeyType(string section, string key)
    {
        try
        {
            // With the section from GetAllContainers this builds
            // //Configuration/TagCloud/<view>/Containers/TagContainer/Name.
            string XPath = "/" + section + "/" + key;

            XPathNavigator currentNavigator = document.CreateNavigator();
            XPathNodeIterator nodeList = (XPathNodeIterator)currentNavigator.Evaluate(XPath);
            IEnumerator nodeListEnumerator = nodeList.GetEnumerator();
            List<string> list = new List<string>();
            while (nodeListEnumerator.MoveNext())
            {
                // Converting an XPathNavigator to a string yields its Value, the node's text.
                list.Add(Convert.ToString(nodeListEnumerator.Current));
            }

            return list.ToArray();
        }
        catch (Exception e)
        {
            logger.Error(e.Message, e);
            // On failure the caller receives null, not an empty array.
            return null;
        }
    }

    /// <summary>
    /// get value by target section, key, and condition
    /// </summary>
    /// <param name="section"></param>
    /// <param name="key"></param>
    /// <param name="condition"></param>
    /// <returns></returns>
    private string GetValueByCondition(string section, string key, string condition)
    {
        try
        {
            // No brackets are added here, so condition must carry its own; [Name='Main'] with key
            // Index gives
            // //Configuration/TagCloud/<view>/Containers/TagContainer[Name='Main']/Index.
            string XPath = "/" + section + condition + "/" + key;

            XPathNavigator currentNavigator = document.CreateNavigator();
            XPathNodeIterator nodeList = (XPathNodeIterator)currentNavigator.Evaluate(XPath);
            // No match and several matches both give null, so a duplicated entry reads as missing.
            if (nodeList.Count == 1 && nodeList.MoveNext())
            {
                return nodeList.Current.Value;
            }
            return null;

        }
        catch (Exception e)
        {
            logger.Error(e.Message, e);
            return null;
        }
    }

    private string GetViewNameStr()
    {
        // Requires HttpContext.Current with a session that holds an IPerspectiveManager under
        // PerspectiveManager; without one this line or the next throws.
        IPerspectiveManager persimamanger = HttpContext.Current.Session["PerspectiveManager"] as IPerspectiveManager;
        IPerspective currentPerspective = persimamanger.CurrentPerspective;

        string ViewName;
        switch (currentPerspective.Name)
        {
            case "Resource":
                ViewName = "Resource";
                break;
            // Monitor shares the Resource section, while Resource, Operating and every other name
            // map to themselves, so Monitor is the only name this switch changes.
            case "Monitor":
                ViewName = "Resource";
                break;
            case "Operating":
                ViewName = "Operating";
                break;
            default:
                ViewName = currentPerspective.Name;
                break;
        }

        return ViewName;
    }
    #endregion

    private XPathDocument document;
    private string fullPathFileName;

    // Singleton実例
    private static readonly TagCloudConfigManager instance = new TagCloudConfigManager();
}
