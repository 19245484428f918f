namespace ZenvoNor.Model {
    /// ----------------------------------------------------------------------<summary>
    /// ResourceManageGroup
    /// </summary>
    /// ----------------------------------------------------------------------
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePool", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ResourcePool : ModelBase {
        
        private string AllocationConditionField;
        
        private string AllocationUnitsField;
        
        private long CapacityField;
        
        private long CurrentlyConsumedField;
        
        private bool ExcludedField;
        
        private System.Guid IdentifierField;
        
        private long MaxConsumableResourceField;
        
        private long ReservedField;
        
        private System.Guid ResourcePoolCompoundIdField;
        
        private ResourceType TypeField;
        
        private long UsedField;

        /// ----------------------------------------------------------------------<summary>
        /// AllocationCondition properties
        ///  UsedResource formula of ResourcePool. 
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AllocationCondition {
            get {
                return this.AllocationConditionField;
            }
            set {
                this.AllocationConditionField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// AllocationUnits properties
        ///  AllocationUnits of ResourcePool.
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AllocationUnits {
            get {
                return this.AllocationUnitsField;
            }
            set {
                this.AllocationUnitsField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Capacity properties
        ///  The total resource amount. 
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Capacity {
            get {
                return this.CapacityField;
            }
            set {
                this.CapacityField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// CurrentlyConsumed properties
        ///  The amount of currently consumed resource amount. 
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long CurrentlyConsumed {
            get {
                return this.CurrentlyConsumedField;
            }
            set {
                this.CurrentlyConsumedField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Excluded properties
        ///  It is whether resource management exclusion.
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Excluded {
            get {
                return this.ExcludedField;
            }
            set {
                this.ExcludedField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Identifier properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// MaxConsumableResource properties
        ///  Maximum contactable amount of a resource pool.Caluculated from Capacity and Reserved. 
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long MaxConsumableResource {
            get {
                return this.MaxConsumableResourceField;
            }
            set {
                this.MaxConsumableResourceField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Reserved properties
        ///  The reserved value of the resource pool.
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Reserved {
            get {
                return this.ReservedField;
            }
            set {
                this.ReservedField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// ResourcePoolCompoundId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ResourcePoolCompoundId {
            get {
                return this.ResourcePoolCompoundIdField;
            }
            set {
                this.ResourcePoolCompoundIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Type properties
        ///  Type of the resource pool. 
        ///  CPU
        ///  Memory
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourceType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Used properties
        ///  Used value of ResoucePool. 
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Used {
            get {
                return this.UsedField;
            }
            set {
                this.UsedField = value;
            }
        }
    }
}
