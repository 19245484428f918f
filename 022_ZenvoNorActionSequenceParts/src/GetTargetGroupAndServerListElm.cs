/*
 * Holds one candidate entry for target group and server selection. It links the model group, work
 * group, category and the physical and logical machines, plus priorities, resource type, reference
 * mode, origin and status values. It is a plain data holder with no behaviour beyond property
 * access. The five object properties ignore null assignments, while the value properties accept
 * any value. The constructor sets the resource, origin and status defaults; the three priorities
 * and the reference mode start at zero.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Target server element class
    /// </summary>
    class GetTargetGroupAndServerListElm
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public GetTargetGroupAndServerListElm()
        {
            // Only these three enum fields get explicit defaults; the Int32 fields keep the
            // default of 0 and the object references start as null.
            m_eServerResource = GetTargetGroupAndServerDef.SRVREF_SRV_RSC.REAL;
            m_iServerFrom = PreviousPoolStatus.Register;
            m_eServerStatus = GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_POOL;
        }
        #endregion

        #region Private Member

        /// <summary>
        /// These references stay null until set through their properties, and because those setters
        /// drop nulls, a filled field can never be cleared back to null.
        /// </summary>
        private ServerGroup modelGroup;
        private ServerGroup workGroup;
        private ServerGroup category;
        private Machine physicalServer;
        private Machine logicalServer;

        /// <summary>
        /// The priority fields have no range check, so any Int32, including a negative value, is
        /// stored as given.
        /// </summary>
        private Int32 m_iServerPriority;
        private Int32 m_iModelGroupPriority;
        private Int32 m_iWorkGroupPriority;
        private GetTargetGroupAndServerDef.SRVREF_SRV_RSC m_eServerResource;
        private Int32 m_iServerReferenceMode;
        private PreviousPoolStatus m_iServerFrom;
        private GetTargetGroupAndServerDef.SRVREF_SRV_STS m_eServerStatus;

        #endregion

        #region Public Member

        /// <summary>
        /// Model group object
        /// </summary>
        public ServerGroup ModelGroup
        {
            get
            {
                return this.modelGroup;
            }
            set
            {
                // A null value is ignored, so assigning null leaves the previous model group in
                // place: setting group A and then null still returns A.
                if (value != null)
                {
                    this.modelGroup = value;
                }
            }
        }

        /// <summary>
        /// Work group object
        /// </summary>
        public ServerGroup WorkGroup
        {
            get
            {
                return this.workGroup;
            }
            set
            {
                // The same null-skipping rule as ModelGroup applies: assigning null keeps the
                // current work group.
                if (value != null)
                {
                    this.workGroup = value;
                }
            }
        }

        /// <summary>
        /// Category object
        /// </summary>
        public ServerGroup Category
        {
            get
            {
                return this.category;
            }
            set
            {
                // Assigning null keeps the current category.
                if (value != null)
                {
                    this.category = value;
                }
            }
        }

        /// <summary>
        /// Physical server object
        /// </summary>
        public Machine PhysicalServer
        {
            get
            {
                return this.physicalServer;
            }
            set
            {
                // Assigning null keeps the current physical server.
                if (value != null)
                {
                    this.physicalServer = value;
                }
            }
        }

        /// <summary>
        /// Logical server object
        /// </summary>
        public Machine LogicalServer
        {
            get
            {
                return this.logicalServer;
            }
            set
            {
                // Assigning null keeps the current logical server.
                if (value != null)
                {
                    this.logicalServer = value;
                }
            }
        }

        /// <summary>
        /// Priority of server
        /// </summary>
        public Int32 iServerPriority
        {
            get
            {
                return m_iServerPriority;
            }
            set
            {
                // The value is stored without validation, unlike the object properties, which skip
                // null.
                m_iServerPriority = value;
            }
        }
        /// <summary>
        /// Priority of model group
        /// </summary>
        public Int32 iModelGroupPriority
        {
            get
            {
                return m_iModelGroupPriority;
            }
            set
            {
                m_iModelGroupPriority = value;
            }
        }
        /// <summary>
        /// Priority of work group
        /// </summary>
        public Int32 iWorkGroupPriority
        {
            get
            {
                return m_iWorkGroupPriority;
            }
            set
            {
                m_iWorkGroupPriority = value;
            }
        }

        /// <summary>
        /// Resource type of server
        /// </summary>
        public GetTargetGroupAndServerDef.SRVREF_SRV_RSC eServerResource
        {
            get
            {
                return m_eServerResource;
            }
            set
            {
                // Overwrites the REAL default set in the constructor.
                m_eServerResource = value;
            }
        }
        /// <summary>
        /// Reference of server
        /// </summary>
        public Int32 iServerReferenceMode
        {
            get
            {
                return m_iServerReferenceMode;
            }
            set
            {
                // The constructor sets no default here, so this reads 0 until it is assigned.
                m_iServerReferenceMode = value;
            }
        }
        /// <summary>
        /// From of server
        /// </summary>
        public PreviousPoolStatus iServerFrom
        {
            get
            {
                return m_iServerFrom;
            }
            set
            {
                // Overwrites the Register default set in the constructor.
                m_iServerFrom = value;
            }
        }
        /// <summary>
        /// Status of server
        /// </summary>
        public GetTargetGroupAndServerDef.SRVREF_SRV_STS eServerStatus
        {
            get
            {
                return m_eServerStatus;
            }
            set
            {
                // Overwrites the MY_GRP_POOL default set in the constructor.
                m_eServerStatus = value;
            }
        }
        #endregion
    }
}
