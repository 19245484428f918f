namespace ZenvoNor.Model {
    /// ----------------------------------------------------------------------<summary>
    /// Manage ResourcePool settings.
    ///  Mapping to ResourcePoolSetting of DTO
    /// </summary>
    /// ----------------------------------------------------------------------
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ResourcePoolSetting : ModelBase {
        
        private System.Guid IdentifierField;
        
        private System.Guid ResourcePoolCompoundIdField;
        
        private VcpuAllocationType TypeField;
        
        private int VcpuAllocationValueField;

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
        /// Vcpu Allocation object classification properties
        ///  Vcpu logical recognition for the physics core count of Host is set.
        ///  It is used at the time of the performance index ((Total number of assigned to VM vCPU / Total number of vCPU of the owned host) × 100 ) calculation of ResourcePool.
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VcpuAllocationType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VcpuAllocationValue {
            get {
                return this.VcpuAllocationValueField;
            }
            set {
                this.VcpuAllocationValueField = value;
            }
        }
    }
}
