/*
 * Builds the serializable tag-cloud model. Each cluster droplet is converted through
 * TagCloudConfigManager's factory and filed into an "All" container and into the configured
 * container named by its ContainerName. The containers are then sorted by Index. The droplet base
 * class computes Display, TooltipDisplay and isAbnormality on every read from the virtual
 * GetDisplay, SetEllipsis and AbnormalityInfo. Its Equals and GetHashCode on Keyword and Kind
 * drive the duplicate checks.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Web.Util;

namespace WebConsole.Serialize.TagCloud
{
    public class TALTANORTagCloud : TALTANORDataType
    {
        [SerializeAttribute(true)]
        public TALTANORDropletContainer[] Containers
        {
            get { return ContainersField; }
            set { ContainersField = value; }
        }

        private TALTANORDropletContainer[] ContainersField;

        [SerializeAttribute(true)]
        public TALTANORTagCloudDroplet[] SelectedTags
        {
            get { return SelectedTagsField; }
            set { SelectedTagsField = value; }
        }

        private TALTANORTagCloudDroplet[] SelectedTagsField;

        [SerializeAttribute(true)]
        public Int32 Paginate
        {
            get { return PaginateField; }
            set { PaginateField = value; }
        }

        private Int32 PaginateField;

        /// <summary>
        /// SelectedTags is stored as given, without a copy. A null cluster adds no tags, but the
        /// configured containers and All are still built and sorted.
        /// </summary>
        public TALTANORTagCloud(TagCloudCluster cluster, TALTANORTagCloudDroplet[] SelectedTags)
        {
            this.SelectedTagsField = SelectedTags;

            TagCloudDroplet[] droplets;
            if (cluster == null)
            {
                droplets = new TagCloudDroplet[0]; //Default Value: Empty Array.
            }
            else
            {
                droplets = cluster.Droplets.ToArray();
            }

            TagCloudConfigManager tagConfigManager = TagCloudConfigManager.Instance;
            this.Paginate = tagConfigManager.GetPaginate();

            TALTANORDropletContainer defaultContainer = new TALTANORDropletContainer();
            defaultContainer.TagContainerName = "All";
            defaultContainer.ResourceKey = "Text_All";

            // Tags are added directly into the container objects in this map. "All" is later
            // inserted with Dictionary.Add, which throws ArgumentException if the map already
            // holds an "All" key.
            Dictionary<string, TALTANORDropletContainer> containerMap = tagConfigManager.GetAllContainers();

            //Add the "all" tag droplets
            foreach (TagCloudDroplet droplet in droplets)
            {
                // Department droplets are skipped before conversion, so they reach neither All nor
                // any configured container. A null result from the factory drops a droplet too.
                if (droplet.Target == ConditionTargetType.Department)
                {
                    continue; // Remove the Department tagcloud.
                }

                TALTANORTagCloudDroplet dropletConverted = tagConfigManager.TALTANORTagCloudDropletFactory(droplet);
                if (dropletConverted != null)
                {
                    // Contains uses the overridden Equals. A later droplet of the same type with
                    // the same Keyword and Kind is ignored, and its Count is not merged into the
                    // first.
                    if (!defaultContainer.Tags.Contains(dropletConverted))
                    {
                        defaultContainer.Tags.Add(dropletConverted);
                    }

                    string containerName = dropletConverted.ContainerName;
                    // A ContainerName with no configured container leaves the tag in All only.
                    if (containerMap.ContainsKey(containerName))
                    {
                        TALTANORDropletContainer container = containerMap[containerName];
                        if (!container.Tags.Contains(dropletConverted))
                        {
                            container.Tags.Add(dropletConverted);
                        }
                    }
                }
            }

            // All gets the largest Int32 Index, so an ascending Index sort places it after every
            // configured container.
            defaultContainer.Index = Int32.MaxValue;
            containerMap.Add("All", defaultContainer);

            //Re-sort the Map into List
            List<TALTANORDropletContainer> containerList = new List<TALTANORDropletContainer>();
            foreach (string containerKey in containerMap.Keys)
            {
                containerList.Add(containerMap[containerKey]);
            }
            IntFieldComparer<TALTANORDropletContainer> comparer = new IntFieldComparer<TALTANORDropletContainer>("Index");
            // Dictionary key order is not guaranteed, hence the sort. List.Sort is unstable, so
            // containers sharing an Index may come out in either order.
            containerList.Sort(comparer);

            this.Containers = containerList.ToArray();
        }
    }


    public class TALTANORDropletContainer : TALTANORDataType
    {
        [SerializeAttribute(true)]
        public string TagContainerName
        {
            get { return TagContainerNameField; }
            set { TagContainerNameField = value; }
        }

        private string TagContainerNameField;

        [SerializeAttribute(true)]
        public List<TALTANORTagCloudDroplet> Tags
        {
            get { return TagsField; }
            set { TagsField = value; }
        }

        /// <summary>
        /// Starts as an empty list so the constructor can call Contains and Add without a null
        /// check.
        /// </summary>
        private List<TALTANORTagCloudDroplet> TagsField = new List<TALTANORTagCloudDroplet>();

        [SerializeAttribute(true)]
        public string ResourceKey
        {
            get { return ResourceKeyField; }
            set { ResourceKeyField = value; }
        }

        private string ResourceKeyField;

        [SerializeAttribute(true)]
        public Int32 Index
        {
            get { return IndexField; }
            set { IndexField = value; }
        }

        private Int32 IndexField;
    }


    public class TALTANORTagCloudDroplet : TALTANORDataType, IComparable
    {
        [SerializeAttribute(true)]
        public string Keyword
        {
            get { return KeywordField; }
            set { KeywordField = value; }
        }

        /// <summary>
        /// The "None" default keeps GetHashCode working on a fresh droplet. Subclasses that
        /// int.Parse the keyword throw on it, though.
        /// </summary>
        private string KeywordField = "None";

        [SerializeAttribute(true)]
        public string Display
        {
            // Recomputed on every read as GetDisplay shortened by SetEllipsis. The value passed to
            // the setter is stored but never returned. TooltipDisplay gives the same text
            // unshortened.
            get { return this.SetEllipsis(this.GetDisplay()); }
            set { DisplayField = value; }
        }

        private string DisplayField = "";

        [SerializeAttribute(true)]
        public string TooltipDisplay
        {
            get { return this.GetDisplay(); }
            set { TooltipDisplayField = value; }
        }

        private string TooltipDisplayField = "";

        [SerializeAttribute(true)]
        public string Kind
        {
            get { return KindField; }
            set { KindField = value; }
        }

        private string KindField = "";

        [SerializeAttribute(true)]
        public Int32 Count
        {
            get { return CountField; }
            set { CountField = value; }
        }

        private Int32 CountField;

        [SerializeAttribute(true)]
        public Int64 Popularity
        {
            get { return PopularityField; }
            set { PopularityField = value; }
        }

        private Int64 PopularityField;

        [SerializeAttribute(true)]
        public Int64 Freshness
        {
            get { return FreshnessField; }
            set { FreshnessField = value; }
        }

        private Int64 FreshnessField;

        [SerializeAttribute(true)]
        public Int64 Frequency
        {
            get { return FrequencyField; }
            set { FrequencyField = value; }
        }

        private Int64 FrequencyField;

        [SerializeAttribute(true)]
        public string TagClassification
        {
            get { return TagClassificationField; }
            set { TagClassificationField = value; }
        }

        private string TagClassificationField = "";

        [SerializeAttribute(true)]
        public string ContainerName
        {
            get { return ContainerNameField; }
            set { ContainerNameField = value; }
        }

        private string ContainerNameField = "";

        [SerializeAttribute(true)]
        public bool isAbnormality
        {
            get
            {
                // Read from AbnormalityInfo each time, so the flag follows the subclass rule for
                // the current Keyword.
                return this.AbnormalityInfo();
            }
            set { isAbnormalityField = value; }
        }

        private bool isAbnormalityField;

        public int CompareTo(object obj)
        {
            TALTANORTagCloudDroplet objTag = (TALTANORTagCloudDroplet)obj;
            // Orders by Keyword alone with a culture-sensitive comparison. Droplets of different
            // Kinds with the same Keyword therefore compare as 0.
            return this.Keyword.CompareTo(objTag.Keyword);
        }

        public override bool Equals(object obj)
        {
            // Equality requires the same runtime type, Keyword and Kind. A base droplet and a
            // subclass droplet with equal fields are therefore not equal.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            TALTANORTagCloudDroplet that = (TALTANORTagCloudDroplet)obj;
            return this.Keyword == that.Keyword
                && this.Kind == that.Kind;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals uses, computing (17 * 37 + hash(Keyword)) * 37 +
            // hash(Kind). A null Keyword or Kind throws here.
            int result = 17;
            result = result * 37 + this.Keyword.GetHashCode();
            result = result * 37 + this.Kind.GetHashCode();
            return result;
        }

        public override string ToString()
        {
            // {3} is Count and {2} is Kind, so Keyword "On", Kind "K" and Count 5 give "<TypeName:
            // On (5, K)>".
            return string.Format("<{0}: {1} ({3}, {2})>", this.GetType().Name, this.Keyword, this.Kind, this.Count);
        }

        public virtual string GetDisplay()
        {
            return this.Keyword;
        }

        public virtual string SetEllipsis(string orginalDisplay)
        { 

            TagCloudConfigManager cfm = TagCloudConfigManager.Instance;
            // The limit from GetMaxLength is compared against Encoding.Default byte counts, not
            // pixels or characters.
            int pixelWide = cfm.GetMaxLength();

            // Only runs of the ASCII space collapse; for example, "a   b" becomes "a b" before
            // measuring. Other whitespace is kept.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(" +");
            orginalDisplay = regex.Replace(orginalDisplay, " ");//All blank becomes to halfwidth.

            string resultStr = "";
            Byte[] disPutByte = System.Text.Encoding.Default.GetBytes(orginalDisplay);
            if (disPutByte.Length > pixelWide)
            {
                // A byte count that differs from the char count means some character takes several
                // bytes. The cut must then walk character by character instead of using Substring.
                if (disPutByte.Length != orginalDisplay.Length)
                {
                    //Put location: Position 10 is in double length char, length is 11.
                    // " 1234567/" + "6" / 0x2F36
                    List<Byte> tempList = new List<Byte>();
                    System.Char[] disPutChar = orginalDisplay.ToCharArray();
                    int k = 0;
                    while (tempList.Count < pixelWide)
                    {
                        Byte[] tmpByte = System.Text.Encoding.Default.GetBytes(disPutChar[k].ToString());
                        // This refuses a two-byte char that would overrun the limit. With limit 5
                        // and "ab" followed by two-byte chars, the counts go 1, 2, 4; the next
                        // char is refused, leaving "ab" plus one wide char.
                        if (tempList.Count == pixelWide - 1 && tmpByte.Length == 2)
                        {
                            break;
                        }
                        tempList.AddRange(tmpByte);
                        k++;
                    }
                    resultStr = System.Text.Encoding.Default.GetString(tempList.ToArray()) + Resources.Messages.Symbol_Ellipsis;
                }
                else
                {
                    // Every char is one byte here, so limit 10 and "abcdefghijkl" give
                    // "abcdefghij" followed by the Symbol_Ellipsis text.
                    resultStr = orginalDisplay.Substring(0, pixelWide) + Resources.Messages.Symbol_Ellipsis;
                }
            }
            else {
                resultStr = orginalDisplay;
            }
            return resultStr;
        }

        public virtual bool AbnormalityInfo()
        {
            // Base droplets are never abnormal; status droplets override this.
            return false;
        }
    }
}
