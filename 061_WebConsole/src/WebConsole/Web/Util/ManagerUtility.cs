/*
 * Builds the cells of the resource pool and manager list tables in the web console, and supplies
 * the small data and comparison types those pages use. The two pool table models read one
 * ResourcePoolAndVMNumber per row. For each column index they produce either a link cell for the
 * pool name or a progress cell. A progress cell's percent comes from
 * TALTANORUtility.GetRatePercent, and its threshold entry comes from the resourcePoolInfo
 * dictionary handed to the constructor. ManagerListTableModel turns a Manager into name,
 * connection status, vendor and URL cells, using ManagerUtility for status text and
 * GetLinkTargetGuid to decide whether the name is a link. The remaining classes are property
 * holders and IComparer implementations that order resource pools by a fixed type list or order
 * capacities by tag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Web.Util;


namespace WebConsole.Web.Util
{
    /// <summary>
    /// サブリソースプールリストテーブルのリンク作成
    /// </summary>
    internal class PoolListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// ページ
        /// </summary>
        private TALTANORPage page;

        /// <summary>
        /// リソースプールの情報
        /// </summary>
        private Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="columnCount">行数</param>
        /// <param name="page">Webページインスタンス</param>
        /// <param name="resourcePoolInfo">resourcePoolInfo</param>
        public PoolListTableModel(int columnCount, TALTANORPage page, Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo)
            : base(columnCount)
        {
            // Both values are kept only for ConvertToCell, which hands the page and the matching
            // threshold entry to every progress cell it creates.
            this.page = page;
            this.resourcePoolInfo = resourcePoolInfo;
        }

        /// <summary>
        /// セル作成
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        /// <param name="column">カラム番号</param>
        /// <returns>セルクラスのインスタンス</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Stays null when obj is not a ResourcePoolAndVMNumber or when column is outside 0 to
            // 4, so callers receive null for those cells.
            TALTANORTableCell cell = null;

            // The as cast yields null instead of throwing for any other row type, and the check
            // below turns that into a null cell.
            ResourcePoolAndVMNumber rpavn = obj as ResourcePoolAndVMNumber;
            if (rpavn == null)
            {
                return cell;
            }

            // Only an initial value: columns 1 to 3 overwrite it with the percent from
            // GetRatePercent, and columns 0 and 4 never read it.
            float rate = Single.Epsilon;
            string text = "";

            switch (column)
            {
                // Name column: a javascript link that opens the sub resource pool page for this
                // pool, with the identifier formatted by GuidToString and quoted inside the call.
                case 0:
                    // サブリソースプール名
                    cell = TALTANORTableCell.CreateLinkCell(
                        rpavn.ResourcePoolCompound.Name,
                        "javascript:showSubResourcePoolPage('" + TALTANORUtility.GuidToString(rpavn.ResourcePoolCompound.Identifier) + "')");
                    // Sorting on the displayed name orders the column by what the user sees rather
                    // than by the link target.
                    cell.SetSortValue(cell.text);
                    break;
                // CPU column: the consumed value is shown as a bare number with no unit, while the
                // bar compares consumed against capacity.
                case 1:
                    // CPU実装済みリソースプール
                    rate = TALTANORUtility.GetRatePercent(rpavn.CpuCurrentlyConsumed, rpavn.CpuCapacity);
                    text = rpavn.CpuCurrentlyConsumed.ToString();
                    // The dictionary indexer throws KeyNotFoundException if resourcePoolInfo has
                    // no entry for this row's resourcePoolType, so the caller must supply a
                    // threshold for every pool type that appears in the rows.
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, text, this.page, this.resourcePoolInfo[rpavn.resourcePoolType]);
                    break;
                // Memory column: values are shown in MB as stored; for example, 2048 consumed of
                // 4096 gives the text "2048" plus the MB unit text, and the rate GetRatePercent
                // returns for 2048 and 4096.
                case 2:
                    // メモリ実装済みリソースプール
                    rate = TALTANORUtility.GetRatePercent(rpavn.MemoryCurrentlyConsumed, rpavn.MemoryCapacity);
                    text = rpavn.MemoryCurrentlyConsumed.ToString() + " " + Resources.Messages.Text_Unit_MB;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, text, this.page, this.resourcePoolInfo[rpavn.resourcePoolType]);
                    break;
                // Disk column: consumption is stored in MB but shown in GB, so the value passes
                // through ChangeUnitMBToGB and gets the GB unit text, while the percent still uses
                // the raw MB values for both operands.
                case 3:
                    // ディスク実装済みリソースプール
                    rate = TALTANORUtility.GetRatePercent(rpavn.DiskCurrentlyConsumed, rpavn.DiskCapacity);
                    text = TALTANORUtility.ChangeUnitMBToGB(rpavn.DiskCurrentlyConsumed);
                    text += " " + Resources.Messages.Text_Unit_GB;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, text, this.page, this.resourcePoolInfo[rpavn.resourcePoolType]);
                    break;
                // Estimated allocation column: joins every EstimatedAllocation entry into one
                // slash-separated string; for example, values 3, -1 and 5 give "3/ /5".
                case 4:
                    StringBuilder eraDisplayStringBuilder = new StringBuilder();
                    for (int eraCounter = 0; eraCounter < rpavn.EstimatedAllocation.Length; eraCounter++)
                    {
                        // A null entry or a Value of -1 is shown as a single space, so each slash
                        // position still matches the entry order.
                        if (rpavn.EstimatedAllocation[eraCounter] != null && rpavn.EstimatedAllocation[eraCounter].Value != -1)
                        {
                            eraDisplayStringBuilder.Append(rpavn.EstimatedAllocation[eraCounter].Value);
                        }
                        else
                        {
                            eraDisplayStringBuilder.Append(" ");
                        }
                        // The separator follows every entry except the last, so n entries yield
                        // n-1 slashes, and an empty array yields an empty string.
                        if (eraCounter != (rpavn.EstimatedAllocation.Length - 1))
                        {
                            eraDisplayStringBuilder.Append("/");
                        }
                    }
                    // The joined text goes into a number cell, and no sort value is set here,
                    // unlike the name column.
                    cell = TALTANORTableCell.CreateNumberCell(eraDisplayStringBuilder.ToString());
                    break;
            }
            // Null for any column outside 0 to 4.
            return cell;
        }
    }

    /// <summary>
    /// Table model for the pool list inside the topology popup: the same name, CPU, memory and disk
    /// columns as PoolListTableModel, but the name link is built from the current request's
    /// topology view and each column gets a fixed width.
    /// </summary>
    internal class TopologyPopupPoolListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Passed to every progress cell, together with the threshold entry chosen from the
        /// dictionary below.
        /// </summary>
        TALTANORPage page;

        Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo;
               
        /// <summary>
        /// Embedded in the name link as "id" and formatted with "N", which gives 32 hex digits
        /// without hyphens.
        /// </summary>
        Guid resourcePoolId;

        /// <summary>
        /// Chooses the link style: VMServer groups open the VM server pool tab, and every other
        /// group type opens the sub resource pool setting view.
        /// </summary>
        ServerGroupType groupType;
               
        /// <summary>
        /// Stores all arguments unchanged with no validation; the only other input ConvertToCell
        /// reads is the current HTTP request.
        /// </summary>
        public TopologyPopupPoolListTableModel(int columnCount, TALTANORPage page, Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo, Guid resourcePoolId, ServerGroupType groupType)
            : base(columnCount)
        {
            this.page = page;
            this.resourcePoolInfo = resourcePoolInfo;
            this.resourcePoolId = resourcePoolId;
            this.groupType = groupType;
        }

        /// <summary>
        /// Returns null when the row is not a ResourcePoolAndVMNumber, when it has no
        /// ResourcePoolCompound, or when column is outside 0 to 3.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;

            ResourcePoolAndVMNumber rpavn = obj as ResourcePoolAndVMNumber;

            if (rpavn == null)
            {
                return cell;

            }

            // Checked before any column is built, so a row without a compound yields null for
            // every column, not only for the name column that reads its Name and Identifier.
            if (rpavn.ResourcePoolCompound == null)
            {
                return cell;
            }


            float rate = Single.Epsilon;

            string text = "";

            
            // Parsed from the current HTTP request on every call and for every column; Enum.Parse
            // ignores case here but throws if topologyviewtype is absent or not an
            // IntegratedTopologyNodeType name, so this model only works while serving a request
            // that carries that parameter.
            IntegratedTopologyNodeType viewType = (IntegratedTopologyNodeType)Enum.Parse(typeof(IntegratedTopologyNodeType), System.Web.HttpContext.Current.Request["topologyviewtype"], true);

            // parentId comes from the same request and only feeds the popup options built for the
            // name link.
            Guid parentId = TALTANORUtility.StringToGuid(System.Web.HttpContext.Current.Request["parentId"]);
                      
            switch (column)
            {
                case 0:
                    
                    // Both strings are spliced verbatim into the JavaScript object literals below;
                    // onclickOptions sits between a comma and the closing brace, so it must be a
                    // valid list of properties.
                    string onclickOptions = TopologyPopupUtility.GetPopupOptions(viewType,parentId);
                    string viewTypeString = TopologyPopupUtility.GetPopupFromPage(viewType);

                    // Two object literals carrying the same values in a different key order, one
                    // for the tab and one for the action; both hold the clicked pool's identifier,
                    // the popup's resourcePoolId and the from-page values.
                    string subRpTabParameters = "{ 'action': 'show', 'resourcePoolId': '" + TALTANORUtility.GuidToString(rpavn.ResourcePoolCompound.Identifier) + "', 'frompage': 'topology', id: '" + resourcePoolId.ToString("N") + "' ,eventFromPage:'" + viewTypeString + "'," + onclickOptions + "}";
                    string gmActionParameters = "{ 'action': 'show', 'resourcePoolId': '" + TALTANORUtility.GuidToString(rpavn.ResourcePoolCompound.Identifier) + "', id: '" + resourcePoolId.ToString("N") + "', 'frompage': 'topology', eventFromPage:'" + viewTypeString + "'," + onclickOptions + "}";
                    
                    // Doubled braces escape literal braces in String.Format, so the output
                    // contains {parameters:...,actionParameters:...} with the two literals
                    // substituted for {0} and {1}.
                    string subRpLink = groupType == ServerGroupType.VMServer ?
                        String.Format("javascript:showTopologyToVMServerPoolTabPanel('{0}', '{1}')", resourcePoolId.ToString("N"), viewType)
                        : String.Format("javascript:openSettingView('Operating/GroupTab/SubResourcePool.aspx','Operating/Action/GroupTabAction/SubResourcePoolAction.aspx',{{parameters:{0},actionParameters:{1}}})", subRpTabParameters, gmActionParameters);

                    // The visible text is the pool name, and clicking it runs the javascript
                    // chosen above.
                    cell = TALTANORTableCell.CreateLinkCell(rpavn.ResourcePoolCompound.Name, subRpLink);

                    // The four column widths add up to 100 percent: 31 plus three times 23.
                    cell.css = "breakword";

                    cell.width = "31%";
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    rate = TALTANORUtility.GetRatePercent(rpavn.CpuCurrentlyConsumed, rpavn.CpuCapacity);
                    text = rpavn.CpuCurrentlyConsumed.ToString();
                    // The CPU threshold is always looked up under ResourceType.Vcpu, whereas
                    // memory and disk use the row's resourcePoolType, so resourcePoolInfo needs a
                    // Vcpu entry whenever this column is rendered.
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, text, this.page, this.resourcePoolInfo[ResourceType.Vcpu]);
                    cell.width = "23%";
                    break;
                case 2:
                    rate = TALTANORUtility.GetRatePercent(rpavn.MemoryCurrentlyConsumed, rpavn.MemoryCapacity);
                    text = rpavn.MemoryCurrentlyConsumed.ToString() + " " + Resources.Messages.Text_Unit_MB;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, text, this.page, this.resourcePoolInfo[rpavn.resourcePoolType]);
                    cell.width = "23%";
                    break;
                // Same MB-to-GB display conversion as in PoolListTableModel, with the rate still
                // computed from the raw MB values.
                case 3:
                    rate = TALTANORUtility.GetRatePercent(rpavn.DiskCurrentlyConsumed, rpavn.DiskCapacity);
                    text = TALTANORUtility.ChangeUnitMBToGB(rpavn.DiskCurrentlyConsumed);
                    text += " " + Resources.Messages.Text_Unit_GB;
                    cell = TALTANORUtility.CreateResourcePoolProgressCell(rate, text, this.page, this.resourcePoolInfo[rpavn.resourcePoolType]);
                    cell.width = "23%";
                    break;
                // Any other column leaves cell null.
                default:
                    break;
            }

            return cell;
        }

       
    }

    /// <summary>
    /// リソースプールと仮想マシン数格納クラス
    /// </summary>
    internal class ResourcePoolAndVMNumber
    {
                
        /// <summary>
        /// Each consumed and capacity pair feeds TALTANORUtility.GetRatePercent in the table models.
        /// Memory is shown with an MB unit, and disk passes through ChangeUnitMBToGB before
        /// display. resourcePoolType selects the threshold entry in resourcePoolInfo.
        /// </summary>
        private ResourcePoolCompound resourcePoolCompoundField;
        
        /// <summary>
        /// Entries may be null or carry Value -1, and the estimated allocation column renders both
        /// as a blank between slashes.
        /// </summary>
        private EstimatedAllocation[] estimatedAllocationField;
        
        private ResourceType resourcePoolTypeField;
        
        private long cpuCurrentlyConsumedField;
        
        private long cpuCapacityField;
        
        private long memoryCurrentlyConsumedField;
        
        private long memoryCapacityField;
        
        private long diskCurrentlyConsumedField;
        
        private long diskCapacityField;

        public ResourceType resourcePoolType
        {
            get
            {
                return this.resourcePoolTypeField;
            }
            set
            {
                this.resourcePoolTypeField = value;
            }
        }

        public ResourcePoolCompound ResourcePoolCompound
        {
            get
            {
                return this.resourcePoolCompoundField;
            }
            set
            {
                this.resourcePoolCompoundField = value;
            }
        }

        public EstimatedAllocation[] EstimatedAllocation
        {
            get
            {
                return this.estimatedAllocationField;
            }
            set
            {
                this.estimatedAllocationField = value;
            }
        }

        public long CpuCurrentlyConsumed
        {
            get
            {
                return this.cpuCurrentlyConsumedField;
            }
            set
            {
                this.cpuCurrentlyConsumedField = value;
            }
        }

        public long CpuCapacity
        {
            get
            {
                return this.cpuCapacityField;
            }
            set
            {
                this.cpuCapacityField = value;
            }
        }

        public long MemoryCurrentlyConsumed
        {
            get
            {
                return this.memoryCurrentlyConsumedField;
            }
            set
            {
                this.memoryCurrentlyConsumedField = value;
            }
        }

        public long MemoryCapacity
        {
            get
            {
                return this.memoryCapacityField;
            }
            set
            {
                this.memoryCapacityField = value;
            }
        }

        public long DiskCurrentlyConsumed
        {
            get
            {
                return this.diskCurrentlyConsumedField;
            }
            set
            {
                this.diskCurrentlyConsumedField = value;
            }
        }

        public long DiskCapacity
        {
            get
            {
                return this.diskCapacityField;
            }
            set
            {
                this.diskCapacityField = value;
            }
        }  
    }

    /// <summary>
    /// Groups a server definition, its machine, an IP address definition and a server group; the
    /// constructor stores each reference as given, with no null checks, and all four fields stay
    /// public and writable.
    /// </summary>
    public class HostInformation
    {
        public ServerDefinition serverDefinition;
        public Machine machine;
        public IpAddressDefinition ipAddressDefinition;
        public ServerGroup model;

        public HostInformation(ServerDefinition serverDefinition, Machine machine, IpAddressDefinition ipAddressDefinition, ServerGroup model)
        {
            this.serverDefinition = serverDefinition;
            this.machine = machine;
            this.ipAddressDefinition = ipAddressDefinition;
            this.model = model;
        }
    }


    /// <summary>
    /// Class to represent resource and capacity
    /// </summary>
    public class ResourceCapacity
    {
        /// <summary>
        /// Field for type
        /// </summary>
        private string typeFiled;

        /// <summary>
        /// Field for units
        /// </summary>
        private string unitsFiled;

        /// <summary>
        /// Fiels for resource pool
        /// </summary>
        private ResourcePool resourcePoolFiled;

        /// <summary>
        /// Field for resource type
        /// </summary>
        private ResourceType resourceTypeField;

        /// <summary>
        /// Field for capacity
        /// </summary>
        private long capacityField;

        /// <summary>
        /// Field for Max Value
        /// </summary>
        private string maxValueField;

        /// <summary>
        /// Field for Id
        /// </summary>
        private Guid idField;

        /// <summary>
        /// Field for selected tag
        /// </summary>
        private string selectedTagField;

        /// <summary>
        /// Field for selected size
        /// </summary>
        private long selectedSizeField;

        /// <summary>
        /// Field for has tag
        /// </summary>
        private bool hasTagField;

        /// <summary>
        /// Gets or sets check tag boolean
        /// </summary>
        public bool hasTag
        {
            get
            {
                return this.hasTagField;
            }

            set
            {
                this.hasTagField = value;
            }
        }

        /// <summary>
        /// Gets or sets select size
        /// </summary>
        public long selectedSize
        {
            get
            {
                return this.selectedSizeField;
            }

            set
            {
                this.selectedSizeField = value;
            }
        }

        /// <summary>
        /// Gets or sets select tag
        /// </summary>
        public string selectedTag
        {
            get 
            { 
                 return this.selectedTagField; 
            }

            set
            {
                 this.selectedTagField = value; 
            }
        }

        /// <summary>
        /// Gets or sets ID of the resource
        /// </summary>
        public Guid id
        {
            get
            {
                return this.idField;
            }

            set
            {
                this.idField = value;
            }
        }

        /// <summary>
        /// Gets or sets capacity of resource
        /// </summary>
        public long Capacity
        {
            get
            {
                return this.capacityField;
            }

            set
            {
                this.capacityField = value;
            }
        }

        /// <summary>
        /// Gets or sets Max Value of resource
        /// </summary>
        public string MaxValue
        {
            get
            {
                return this.maxValueField;
            }

            set
            {
                this.maxValueField = value;
            }
        }

        /// <summary>
        /// Gets or sets type of resource
        /// </summary>
        public ResourceType resourceType
        {
            get
            {
                return this.resourceTypeField;
            }

            set
            {
                this.resourceTypeField = value;
            }
        }

        /// <summary>
        /// Gets or sets type of resource as string
        /// </summary>
        public string type
        {
            get
            {
                return this.typeFiled;
            }

            set
            {
                this.typeFiled = value;
            }
        }

        /// <summary>
        /// Gets or sets resource pool
        /// </summary>
        public ResourcePool resourcePool
        {
            get
            {
                return this.resourcePoolFiled;
            }

            set
            {
                this.resourcePoolFiled = value;
            }
        }
        /// <summary>
        /// Gets or sets units
        /// </summary>
        public string units
        {
            get
            {
                return this.unitsFiled;
            }

            set
            {
                this.unitsFiled = value;
            }
        }


    }

    /// <summary>
    /// Orders ResourcePool objects by the position of their Type in a fixed list that starts with
    /// ComputerSystem and then Processor.
    /// </summary>
    public class ResourceTypeCompare : IComparer<ResourcePool>
    {
        /// <summary>
        /// A type's index in this list is its sort key; a type not in the list gets -1 from IndexOf
        /// and so sorts before every listed type.
        /// </summary>
        private List<ResourceType> types = new List<ResourceType>();

        /// <summary>
        /// Sets up the resource type order used for comparison
        /// </summary>
        public ResourceTypeCompare()
        {
            types.Add(ResourceType.ComputerSystem);
            types.Add(ResourceType.Processor);
            types.Add(ResourceType.Vcpu);
            types.Add(ResourceType.Memory);
            types.Add(ResourceType.Capacity);
            types.Add(ResourceType.LogicalDisk);
            types.Add(ResourceType.StorageVolume);
        }

        /// <summary>
        /// Pools of equal type compare as 0, and List.Sort is not stable, so their relative order
        /// may change after sorting.
        /// </summary>
        int IComparer<ResourcePool>.Compare(ResourcePool resourcePoolX, ResourcePool resourcePoolY)
        {
            //Comparing
            int resourcePoolXIndex = types.IndexOf(resourcePoolX.Type);
            // For example, Memory is at index 3 and Processor at index 1, so comparing a Memory
            // pool with a Processor pool returns 1 and the Memory pool sorts after it.
            int resourcePoolYIndex = types.IndexOf(resourcePoolY.Type);

            if (resourcePoolXIndex < resourcePoolYIndex)
            {
                return -1;
            }

            if (resourcePoolXIndex > resourcePoolYIndex)
            {
                return 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Same comparison as ResourceTypeCompare, except that Processor comes before ComputerSystem.
    /// </summary>
    public class ResourceTypeCompareNew : IComparer<ResourcePool>
    {
        private List<ResourceType> types = new List<ResourceType>();

        /// <summary>
        /// Sets up the resource type order used for comparison
        /// </summary>
        public ResourceTypeCompareNew()
        {
            // Only the first two entries differ from ResourceTypeCompare; from Vcpu onward the
            // order is identical.
            types.Add(ResourceType.Processor);
            types.Add(ResourceType.ComputerSystem);
            types.Add(ResourceType.Vcpu);
            types.Add(ResourceType.Memory);
            types.Add(ResourceType.Capacity);
            types.Add(ResourceType.LogicalDisk);
            types.Add(ResourceType.StorageVolume);
        }

        int IComparer<ResourcePool>.Compare(ResourcePool resourcePoolX, ResourcePool resourcePoolY)
        {
            //Comparing
            int resourcePoolXIndex = types.IndexOf(resourcePoolX.Type);
            int resourcePoolYIndex = types.IndexOf(resourcePoolY.Type);

            if (resourcePoolXIndex < resourcePoolYIndex)
            {
                return -1;
            }

            if (resourcePoolXIndex > resourcePoolYIndex)
            {
                return 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// Class to compare tag in asceding order..
    /// </summary>
    public class DatastoreTagAsc: IComparer<DataStorageTag>
    {
        /// <summary>
        /// Method to compare tag one by one.
        /// </summary>
        /// <param name="tagX">Parameter one to compare</param>
        /// <param name="tagY">Parameter two to compare</param>
        /// <returns>integer houses greater than zero and less than zero</returns>
        int System.Collections.Generic.IComparer<DataStorageTag>.Compare(DataStorageTag tagX, DataStorageTag tagY)
        {
            // CompareTo is called on tagX.Tag, so the left operand and its Tag must be non-null;
            // ordering follows whatever that type's CompareTo defines.
            return tagX.Tag.CompareTo(tagY.Tag);
        }
    }

    /// <summary>
    /// Class to compare tag in asceding order..
    /// </summary>
    public class TagCompareAsc : IComparer<ResourceCapacity>
    {
        /// <summary>
        /// Method to compare tag one by one.
        /// </summary>
        /// <param name="tagX">Parameter one to compare</param>
        /// <param name="tagY">Parameter two to compare</param>
        /// <returns>integer houses greater than zero and less than zero</returns>
        int System.Collections.Generic.IComparer<ResourceCapacity>.Compare(ResourceCapacity tagX, ResourceCapacity tagY)
        {
            // Orders ResourceCapacity items by their pool's AllocationCondition, so every item
            // compared needs a resourcePool set.
            return tagX.resourcePool.AllocationCondition.CompareTo(tagY.resourcePool.AllocationCondition);
        }
    }

    /// <summary>
    /// Class to compare tag in asceding order..
    /// </summary>
    public class TagCompareAscForEdit : IComparer<ResourceCapacity>
    {
        /// <summary>
        /// Method to compare tag one by one.
        /// </summary>
        /// <param name="tagX">Parameter one to compare</param>
        /// <param name="tagY">Parameter two to compare</param>
        /// <returns>integer houses greater than zero and less than zero</returns>
        int System.Collections.Generic.IComparer<ResourceCapacity>.Compare(ResourceCapacity tagX, ResourceCapacity tagY)
        {
            // Orders by selectedTag rather than by the pool's AllocationCondition;
            // tagX.selectedTag must be non-null because CompareTo is invoked on it.
            return tagX.selectedTag.CompareTo(tagY.selectedTag);
        }
    }

    /// <summary>
    /// Holds alive-monitoring flags and a monitoring port as plain properties, each marked with
    /// DataMember.
    /// </summary>
    public class TALTANORWebAliveMonitoringDefinition
    {
        private bool DisplayEnableField;

        private bool EnableDefinitionField;

        private bool EnablePingMonitorField;

        private bool EnablePortMonitorField;

        private bool EnableVMSMonitorField;

        /// <summary>
        /// The port is kept as a string, so no numeric range is enforced at this level.
        /// </summary>
        private string MonitoringPortField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DisplayEnable
        {
            get
            {
                return this.DisplayEnableField;
            }
            set
            {
                this.DisplayEnableField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableDefinition
        {
            get
            {
                return this.EnableDefinitionField;
            }
            set
            {
                this.EnableDefinitionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnablePingMonitor
        {
            get
            {
                return this.EnablePingMonitorField;
            }
            set
            {
                this.EnablePingMonitorField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnablePortMonitor
        {
            get
            {
                return this.EnablePortMonitorField;
            }
            set
            {
                this.EnablePortMonitorField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableVMSMonitor
        {
            get
            {
                return this.EnableVMSMonitorField;
            }
            set
            {
                this.EnableVMSMonitorField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MonitoringPort
        {
            get
            {
                return this.MonitoringPortField;
            }
            set
            {
                this.MonitoringPortField = value;
            }
        }
    }

    /// <summary>Management DB上のURLリンク作成用ユーティリティクラスです。</summary>
    public class ManagerUtility
    {

        /// <summary>Manager操作画面のManager Typeの名称取得</summary>
        /// <param name="type">Type</param>
        /// <returns>名称</returns>
        public static string GetManagerTypeNameByManagerType(ManagerType type)
        {
            // Each returned name equals the enum member's name except SmisService, which maps to
            // "SMISService"; any value not listed returns "Unknown".
            switch (type)
            {
                case ManagerType.Clarix:
                    return "Clarix";
                case ManagerType.DpmHpux:
                    return "DpmHpux";
                case ManagerType.DpmWinLinux:
                    return "DpmWinLinux";
                case ManagerType.Esx:
                    return "Esx";
                case ManagerType.GlobalMaster:
                    return "GlobalMaster";
                case ManagerType.Gsx:
                    return "Gsx";
                case ManagerType.SeldaTor:
                    return "SeldaTor";
                case ManagerType.NetvisorPro:
                    return "NetvisorPro";
                case ManagerType.SwitchBlade:
                    return "SwitchBlade";
                case ManagerType.Symmetrix:
                    return "Symmetrix";
                case ManagerType.VirtualCenter:
                    return "VirtualCenter";
                case ManagerType.StandaloneEsxManager:
                    return "StandaloneEsxManager";
                case ManagerType.XenHost:
                    return "XenHost";
                case ManagerType.XenManager:
                    return "XenManager";
                case ManagerType.HyperVManager:
                    return "HyperVManager";
                case ManagerType.HyperVHost:
                    return "HyperVHost";
                case ManagerType.HyperVCluster:
                    return "HyperVCluster";
                case ManagerType.KvmManager:
                    return "KvmManager";
                case ManagerType.KvmHost:
                    return "KvmHost";
                case ManagerType.NetAppStorage:
                    return "NetAppStorage";
                case ManagerType.SoftwareLoadBalancer:
                    return "SoftwareLoadBalancer";
                // The one name whose casing differs from its enum member;
                // GetManagerTypeByManagerTypeName matches exactly this spelling.
                case ManagerType.SmisService:
                    return "SMISService";
                case ManagerType.ProgrammableFlowController:
                    return "ProgrammableFlowController";
                case ManagerType.VCloudNetworkAndSecurity:
                    return "VCloudNetworkAndSecurity";
                default:
                    return "Unknown";
            }
        }

        /// <summary>Manager操作画面のManager Typeの取得</summary>
        /// <param name="managerTypeName">名称</param>
        /// <returns>Type</returns>
        public static ManagerType GetManagerTypeByManagerTypeName(string managerTypeName)
        {
            // Inverse of GetManagerTypeNameByManagerType: matching is exact and case-sensitive, so
            // "esx" or a null name falls to default and yields ManagerType.Unknown, while every
            // listed type round-trips, such as SmisService to "SMISService" and back.
            switch (managerTypeName)
            {
                case "Clarix":
                    return ManagerType.Clarix;
                case "DpmHpux":
                    return ManagerType.DpmHpux;
                case "DpmWinLinux":
                    return ManagerType.DpmWinLinux;
                case "Esx":
                    return ManagerType.Esx;
                case "GlobalMaster":
                    return ManagerType.GlobalMaster;
                case "Gsx":
                    return ManagerType.Gsx;
                case "SeldaTor":
                    return ManagerType.SeldaTor;
                case "NetvisorPro":
                    return ManagerType.NetvisorPro;
                case "SwitchBlade":
                    return ManagerType.SwitchBlade;
                case "Symmetrix":
                    return ManagerType.Symmetrix;
                case "VirtualCenter":
                    return ManagerType.VirtualCenter;
                case "StandaloneEsxManager":
                    return ManagerType.StandaloneEsxManager;
                case "XenHost":
                    return ManagerType.XenHost;
                case "XenManager":
                    return ManagerType.XenManager;
                case "HyperVHost":
                    return ManagerType.HyperVHost;
                case "HyperVManager":
                    return ManagerType.HyperVManager;
                case "HyperVCluster":
                    return ManagerType.HyperVCluster;
                case "KvmHost":
                    return ManagerType.KvmHost;
                case "KvmManager":
                    return ManagerType.KvmManager;
                case "NetAppStorage":
                    return ManagerType.NetAppStorage;
                case "SoftwareLoadBalancer":
                    return ManagerType.SoftwareLoadBalancer;
                case "SMISService":
                    return ManagerType.SmisService;
                case "ProgrammableFlowController":
                    return ManagerType.ProgrammableFlowController;
                case "VCloudNetworkAndSecurity":
                    return ManagerType.VCloudNetworkAndSecurity;
                default:
                    return ManagerType.Unknown;
            }
        }

        /// <summary>接続状態の文字列取得</summary>
        /// <param name="connectionStatus">接続状態</param>
        /// <returns>接続状態の文字列</returns>
        public static string GetManagerConnectionStatusText(ConnectionStatus connectionStatus)
        {
            // Each known status maps to its localized resource text; Unknown and any unlisted
            // value both get the Unknown text.
            string managerStatusString = string.Empty;
            switch (connectionStatus)
            {
                case ConnectionStatus.Unknown:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_Unknown;
                    break;
                case ConnectionStatus.Connected:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_Connected;
                    break;
                case ConnectionStatus.Disconnected:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_Disconnected;
                    break;
                case ConnectionStatus.NotResponding:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_NotResponding;
                    break;
                case ConnectionStatus.MaintenanceMode:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_MaintenanceMode;
                    break;
                case ConnectionStatus.NotAuthenticate:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_NotAuthenticate;
                    break;
                case ConnectionStatus.Invalid:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_Invalid;
                    break;
                default:
                    managerStatusString = Resources.Messages.Text_ConnectionStatus_Unknown;
                    break;
            }
            return managerStatusString;
        }

        /// <summary>接続状態の文字列取得</summary>
        /// <param name="connectionStatus">接続状態</param>
        /// <returns>接続状態の文字列</returns>
        public static string GetManagerConnectionStatusText(string connectionStatus)
        {
            // A null or empty string ends up as the Unknown text, but a string that names no
            // ConnectionStatus makes GetManagerConnectionStatus throw, so this overload has no
            // fallback for such strings.
            ConnectionStatus status = GetManagerConnectionStatus(connectionStatus);
            return GetManagerConnectionStatusText(status);
        }

        /// <summary>接続状態を文字列から取得</summary>
        /// <param name="connectionStatus">接続状態</param>
        /// <returns>接続状態</returns>
        public static ConnectionStatus GetManagerConnectionStatus(string connectionStatus)
        {
            // Null or empty input maps to Unknown without attempting a parse.
            if (string.IsNullOrEmpty(connectionStatus))
            {
                return ConnectionStatus.Unknown;
            }
            // Parsing ignores case, so "connected" and "CONNECTED" both give Connected; Enum.Parse
            // also accepts numeric strings and throws ArgumentException for an unknown name.
            return (ConnectionStatus)Enum.Parse(typeof(ConnectionStatus), connectionStatus, true);
        }
    }

    /// <summary>TALTANORTableModel継承のManager一覧用クラスです。</summary>
    public class ManagerListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// When true, the name column links to a change-perspective view for managers that have a
        /// target GUID and shows plain image text for the rest; when false, every name links to the
        /// manager's own selected-item action.
        /// </summary>
        private bool isMonitorView;
        /// <summary>コンストラクタ</summary>
        /// <param name="columnCount">列数</param>
        /// <param name="isMonitorView">Monitor AP Viewの場とtrue</param>
        public ManagerListTableModel(int columnCount, bool isMonitorView)
            : base(columnCount)
        {
            // Fixed for the lifetime of the model and read on every name cell built.
            this.isMonitorView = isMonitorView;
        }

        /// <summary>TALTANORTableModelメソッドのオーバーライドです。</summary>
        /// <param name="obj">セル内容</param>
        /// <param name="column">列</param>
        /// <returns>TALTANORTableCell</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Starts as an empty cell, so an unhandled column returns a blank cell rather than
            // null, unlike the pool table models.
            TALTANORTableCell cell = new TALTANORTableCell();
            // The code for every column dereferences item, so each row must be a Manager instance.
            Manager item = obj as Manager;
            switch (column)
            {
                case 0:
                    // マネージャ名
                    Guid targetGuid = this.GetLinkTargetGuid(item);
                    // Only in monitor view does an empty target GUID remove the link; outside
                    // monitor view the link uses item.Identifier and targetGuid is not consulted.
                    if (isMonitorView && targetGuid.Equals(Guid.Empty))
                    {
                        // Display text falls back in order from host name to IP address, then URL,
                        // then empty; the same value is passed as both the text and the last
                        // argument.
                        if (!String.IsNullOrEmpty(item.HostName))
                        {
                            cell = TALTANORTableCell.CreateImageTextCell(item.HostName, ImageManager.GetImageByManagerType(item.Type), item.HostName);
                        }
                        else if (item.IpAddress != null && !string.IsNullOrEmpty(item.IpAddress.ToString()))
                        {
                            cell = TALTANORTableCell.CreateImageTextCell(item.IpAddress.ToString(), ImageManager.GetImageByManagerType(item.Type), item.IpAddress.ToString());
                        }
                        else if (item.Url != null && !String.IsNullOrEmpty(item.Url.ToString()))
                        {
                            cell = TALTANORTableCell.CreateImageTextCell(item.Url.ToString(), ImageManager.GetImageByManagerType(item.Type), item.Url.ToString());
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateImageTextCell(string.Empty, ImageManager.GetImageByManagerType(item.Type), string.Empty);
                        }
                    }
                    else
                    {
                        string url = string.Empty;
                        if (isMonitorView)
                        {
                            // Both GUID arguments are the same target, such as a host's
                            // InstalledMachineId for Esx or the manager's own Identifier for
                            // VirtualCenter.
                            url = TALTANORUtility.GetChangePerspectiveActionUrlByGuid(    "Virtual",targetGuid, targetGuid);
                        }
                        else
                        {
                            url = TALTANORUtility.GetActionSelectedUrlByGuid(item.Identifier);
                        }

                        // Same fallback order as the unlinked branch above, now with the URL
                        // chosen above as the link target.
                        if (!String.IsNullOrEmpty(item.HostName))
                        {
                            cell = TALTANORTableCell.CreateImageLinkCell(item.HostName, url, ImageManager.GetImageByManagerType(item.Type), item.HostName);
                        }
                        else if (item.IpAddress != null && !string.IsNullOrEmpty(item.IpAddress.ToString()))
                        {
                            cell = TALTANORTableCell.CreateImageLinkCell(item.IpAddress.ToString(), url, ImageManager.GetImageByManagerType(item.Type), item.IpAddress.ToString());
                        }
                        else if (item.Url != null && !String.IsNullOrEmpty(item.Url.ToString()))
                        {
                            cell = TALTANORTableCell.CreateImageLinkCell(item.Url.ToString(), url, ImageManager.GetImageByManagerType(item.Type), item.Url.ToString());
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateImageLinkCell(string.Empty, url, ImageManager.GetImageByManagerType(item.Type), string.Empty);
                        }
                    }
                    // Sorting uses the visible text, so rows sort by whichever of host name, IP
                    // address or URL was displayed.
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    // 接続状態
                    cell.text = ManagerUtility.GetManagerConnectionStatusText(item.ConnectionStatus);
                    // Sorted by the enum's numeric value rather than by the localized text, so the
                    // order is the same in every language.
                    cell.SetSortValue((int)item.ConnectionStatus);
                    cell.type = "text";
                    break;
                // Uses an empty string when ProductName is null or empty, so the sort value set
                // below is never null.
                case 2:
                    // ベンダー
                    if (!String.IsNullOrEmpty(item.ProductName))
                    {
                        cell = TALTANORTableCell.CreateTextCell(item.ProductName);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Empty);
                    }
                    cell.SetSortValue(cell.text);
                    break;
                // Shows the URL exactly as originally written (OriginalString), both as the text
                // and as the link target.
                case 3:
                    // URL
                    if (item.Url != null && item.Url.OriginalString != null)
                    {
                        cell = TALTANORTableCell.CreateLinkCell(item.Url.OriginalString, item.Url.OriginalString);
                    }
                    else 
                    {
                        cell = TALTANORTableCell.CreateTextCell(string.Empty); 
                    }
                    cell.SetSortValue(cell.text);
                    break;

                default:
                    break;
            }
            // Each column sets its own sort value, except that an unhandled column returns the
            // blank cell without one.
            return cell;
        }

        /// <summary>change perspectiveでのリンク対象となるGUIDを取得。</summary>
        /// <param name="manager">対象モデル</param>
        /// <returns>リンク対象Guid</returns>
        private Guid GetLinkTargetGuid(Manager manager)
        {
            // Host-type managers link to the machine they are installed on, and manager, cluster
            // and VirtualCenter types link to themselves; every other type returns Guid.Empty,
            // which removes the link in monitor view.
            switch(manager.Type)
            {
                case ManagerType.Esx:
                case ManagerType.XenHost:
                case ManagerType.HyperVHost:
                case ManagerType.KvmHost:
                    return manager.InstalledMachineId;
                case ManagerType.VirtualCenter:
                case ManagerType.XenManager:
                case ManagerType.StandaloneEsxManager:
                case ManagerType.HyperVManager:
                case ManagerType.HyperVCluster:
                case ManagerType.KvmManager:
                    return manager.Identifier;
                default:
                    return Guid.Empty;
            }
        }
    }
}
