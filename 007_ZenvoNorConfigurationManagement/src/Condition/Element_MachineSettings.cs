using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition.Attributies;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Condition
{
#if DUPLICATE_MACHINESETTINGS // MachineSettings is built from Condition/MachineSettings.cs
    //機器設定
    public abstract class MachineSettings : ParamCondition
    {
        /// <summary>
        /// Common base for machine settings conditions; subclasses decide whether their filter
        /// lands in the where list or the having list.
        /// </summary>
        public MachineSettings(ElementType elementType) : base(elementType) { }
    }
#endif

}
namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on the machine settings network name; the filter goes into the having list, not the
    /// where list.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachineSettingsNetworkName, ValueType = typeof(String))]
    public class NetworkName : MachineSettings
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public NetworkName(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // A single filter is added with no join, so it is the first and only entry of its
            // list.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds one having filter on the network name column, creating the list when it is still
        /// null; each call appends, so repeated calls pile up filters.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.HavingParams == null)
                this.HavingParams = new List<DataFilters>();

            this.HavingParams.Add(
            new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("macset.NetworkName", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on the machine account address; note that the column written below is
    /// macact.HostName.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachineAccountOobAddress, ValueType = typeof(String))]
    public class OobAddress : MachineAccount
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public OobAddress(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // One filter with no join, built once at construction time.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds a where filter on macact.HostName, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("macact.HostName", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on the machine account user, macact.UserName.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachineAccountOobUser, ValueType = typeof(String))]
    public class OobUser : MachineAccount
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public OobUser(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // One filter with no join, built once at construction time.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds a where filter on macact.UserName, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("macact.UserName", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on the machine OS status; the enum value is stored as its integer.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachineOperatingSystemStatus, ValueType = typeof(ZenvoNor.OperatingSystemStatus))]
    public class OperatingSystemStatus : Machine
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public OperatingSystemStatus(ElementType elementType, ConditionFormulaType formula, ZenvoNor.OperatingSystemStatus value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Cast to int so the parameter matches the integer column rather than the enum type.
            this.SetParam(formula, (int)value, null);
        }

        /// <summary>
        /// Adds a where filter on mac.OperatingSystemStatus, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("mac.OperatingSystemStatus", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters installed software by name through the having list.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.InstalledSoftwareOsName, ValueType = typeof(String))]
    public class OsName : InstalledSoftware
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public OsName(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // One filter with no join.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds a having filter on instsoft.Name, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.HavingParams == null)
                this.HavingParams = new List<DataFilters>();

            this.HavingParams.Add(
            new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("instsoft.Name", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    //バーチャルマシンマネージャーのデータセンターで絞り込み
    [Condition(TargetType = ConditionTargetType.HostIdParentDataCenterId, ValueType = typeof(Guid))]
    public class ParentDataCenterIdGetVmsId : Manager
    {

        /// <summary>
        /// Formula and data center id are held until query time, because the child groups can only
        /// be looked up with a live session.
        /// </summary>
        ConditionFormulaType _formula;
        Guid _parentDataCenterId;
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public ParentDataCenterIdGetVmsId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {

            // No filter is built here; BeforehandGetSqlInternal builds them from these fields.
            _formula = formula;
            _parentDataCenterId = value;

        }


        /// <summary>
        /// Expands the data center into every manager group under it and ORs one filter per group
        /// id together. If the lookup yields nothing, WhereParams stays null and no filter is
        /// added.
        /// </summary>
        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            // Cleared first so that running this again does not append a second copy of the
            // expanded filters.
            this.WhereParams = null;

            Dao.Manager dao = session.GetDao<Dao.Manager>();

            // The first filter has no join, and every later one is joined with OR, for example g1,
            // OR g2, OR g3.
            ConditionJoinType? nextJoin = null;

            foreach (Guid vmsId in dao.EnumerateAllGroupInParentByDataCenterId(_parentDataCenterId))
            {
                this.SetParam(_formula, vmsId, nextJoin);
                nextJoin = ConditionJoinType.OR;

            }

            return;
        }



        /// <summary>
        /// Adds a where filter on mgr.Identifier, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();


            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                            TargetField = new TargetColumn("mgr.Identifier", this.ParamValueType , this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }

    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    //バーチャルマシンマネージャーの親グループで絞り込み
    [Condition(TargetType = ConditionTargetType.ManagerParentManagerId, ValueType = typeof(Guid))]
    public class ParentManagerIdGetVmsId : Manager
    {

        /// <summary>
        /// Formula and parent id are held until query time for the same reason as the data center
        /// condition.
        /// </summary>
        ConditionFormulaType _formula;
        Guid _parentManagerId;
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public ParentManagerIdGetVmsId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Filters are built later, in BeforehandGetSqlInternal.
            _formula = formula;
            _parentManagerId = value;

        }


        /// <summary>
        /// Expands the parent manager into all its descendant groups and ORs a filter for each one.
        /// An empty result leaves WhereParams null.
        /// </summary>
        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            // Reset so a repeated call rebuilds the list rather than appending to it.
            this.WhereParams = null;

            Dao.Manager dao = session.GetDao<Dao.Manager>();

            // The first entry has no join and the rest use OR.
            ConditionJoinType? nextJoin = null;

            foreach (Guid vmsId in dao.EnumerateAllGroupInParent(_parentManagerId))
            {
                this.SetParam(_formula, vmsId, nextJoin);
                nextJoin = ConditionJoinType.OR;

            }

            return;
        }



        /// <summary>
        /// Adds a where filter on mgr.Identifier, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();


            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                            TargetField = new TargetColumn("mgr.Identifier", this.ParamValueType , this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }

    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Parent physical group condition; the group is expanded into its descendants at query time.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PhysicalGroupIdParentGroupIdElement, ValueType = typeof(Guid))]
    public class ParentPhysicalGroupId : PhysicalGroup
    {
        /// <summary>
        /// The element type is kept because SetParam chooses its column from it.
        /// </summary>
        ConditionFormulaType _formula;
        Guid _parentGroupId;
        ElementType _elementType;

        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public ParentPhysicalGroupId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {

            // No filter is built yet; BeforehandGetSqlInternal builds them.
            _formula = formula;
            _parentGroupId = value;
            _elementType = elementType;
        }


        /// <summary>
        /// Rebuilds the having filters as one OR chain over every group the DAO returns for the
        /// parent. An empty result leaves HavingParams null.
        /// </summary>
        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            // Reset first so that repeated calls do not pile up duplicate filters.
            this.HavingParams = null;

            Dao.PhysicalGroup dao = session.GetDao<Dao.PhysicalGroup>();

            // The first entry has no join and each later one uses OR.
            ConditionJoinType? nextJoin = null;

            foreach (Guid physicalGroupId in dao.EnumerateAllGroupInParent(_parentGroupId, null))
            {
                this.SetParam(_formula, physicalGroupId, nextJoin);
                nextJoin = ConditionJoinType.OR;

            }

            return;
        }

        /// <summary>
        /// Adds a having filter whose column depends on the element type given at construction.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.HavingParams == null)
                this.HavingParams = new List<DataFilters>();

            string targetColumn = "";

            // Machine settings and host NIC settings queries match on the relation table's group
            // id; every other element type matches phygrp.Identifier.
            switch (_elementType)
            {
                case ElementType.MachineSettings:
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.HostNicSettings:
#endif
                    targetColumn = "phygrprel.PhysicalGroupId";
                    break;
                default:
                    targetColumn = "phygrp.Identifier";
                    break;
            }

            this.HavingParams.Add(
            new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn(targetColumn, this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Base for server group conditions; it only passes the element type on.
    /// </summary>
    public abstract class ServerGroup : ParamCondition
    {
        public ServerGroup(ElementType elementType) : base(elementType) { }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Parent server group condition, expanded at query time; the top dummy id means all groups.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.ServerGroupParentGroupIdElement, ValueType = typeof(Guid))]
    public class ParentServerGroupId : ServerGroup
    {
        /// <summary>
        /// The element type is kept because SetParam chooses its column from it.
        /// </summary>
        ConditionFormulaType _formula;
        Guid _parentGroupId;
        ElementType _elementType;

        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
       [ConditionInitializer]
       [SupportComparisonValidiate]
        public ParentServerGroupId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {

            // Filters are built later, in BeforehandGetSqlInternal.
            _formula = formula;
            _parentGroupId = value;
            _elementType = elementType;
        }


        /// <summary>
        /// Builds an OR chain of server group ids. For the top dummy id it uses every group plus
        /// the dummy id itself; otherwise it uses the descendants of the parent.
        /// </summary>
        protected internal override void BeforehandGetSqlInternal(Transaction session, ElementType elementType)
        {
            // Reset so that repeated calls do not duplicate the filters.
            this.WhereParams = null;

            Dao.ServerGroup dao = session.GetDao<Dao.ServerGroup>();

            // The first entry has no join and each later one uses OR.
            ConditionJoinType? nextJoin = null;

            
            // The top dummy id is a fixed id, so it takes a separate branch that enumerates every
            // server group instead of expanding one parent.
            if( _parentGroupId == FixedDummyId.OperationTopDummyId )
            {
                foreach (Model.ServerGroup group in dao.Enumerate())
                {
                    this.SetParam(_formula, group.Identifier, nextJoin);
                    nextJoin = ConditionJoinType.OR;
                }
                //ダミーIDも条件に追加する
                this.SetParam(_formula, FixedDummyId.OperationTopDummyId, nextJoin);
            }
            else
            {
                // If this yields nothing, WhereParams stays null and no group filter applies.
                foreach (Guid serverGroupId in dao.EnumerateAllGroupInParent(_parentGroupId, null))
                {
                    this.SetParam(_formula, serverGroupId, nextJoin);
                    nextJoin = ConditionJoinType.OR;
                }
            }

            return;
        }

        /// <summary>
        /// Adds a where filter whose column depends on the element type given at construction.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            string targetColumn = "";

            // Custom fields match grprel.GroupId, machine and NIC settings match the owner group,
            // and all other element types match svrgrp.Identifier.
            switch( _elementType )
            {
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.CustomField:
                    targetColumn = "grprel.GroupId";
                    break;
#endif
                case ElementType.MachineSettings:
#if ELEMENT_KINDS_OF_ANOTHER_VERSION // this version's ElementType has no such element kind (a new member would break the per-element DAO map of Transaction)
                case ElementType.HostNicSettings:
#endif
                    targetColumn = "svrdef.OwnerGroupId";
                    break;
                default:
                    targetColumn = "svrgrp.Identifier";                    
                    break;
            }

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                            TargetField = new TargetColumn(targetColumn, this.ParamValueType , this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on a single physical group id; there is no expansion into child groups.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PhysicalGroupId, ValueType = typeof(Guid))]
    public class PhysicalGroupId : PhysicalGroup
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
       [ConditionInitializer]
       [SupportComparisonValidiate]
        public PhysicalGroupId(ElementType elementType, ConditionFormulaType formula, Guid value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // One filter with no join.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds a having filter on phygrp.Identifier, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.HavingParams == null)
                this.HavingParams = new List<DataFilters>();

            this.HavingParams.Add(
            new DataFilters()
            {
                Target = new HavingTargetData()
                {
                            TargetField = new TargetColumn("phygrp.Identifier", this.ParamValueType , this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on the physical group type.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.PhysicalGroupType, ValueType = typeof(ZenvoNor.PhysicalGroupType))]
    public class PhysicalGroupType : PhysicalGroup
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
       [ConditionInitializer]
       [SupportComparisonValidiate]
        public PhysicalGroupType(ElementType elementType, ConditionFormulaType formula, ZenvoNor.PhysicalGroupType value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Unlike the other enum conditions, the value is passed as the enum itself, not cast
            // to int.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds a having filter on phygrp.Type, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.HavingParams == null)
                this.HavingParams = new List<DataFilters>();

            this.HavingParams.Add(
            new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("phygrp.Type", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on the machine power status, stored as its integer.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachinePowerStatus, ValueType = typeof(ZenvoNor.PowerStatus))]
    public class PowerStatus : Machine
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
       [ConditionInitializer]
       [SupportComparisonValidiate]
        public PowerStatus(ElementType elementType, ConditionFormulaType formula, ZenvoNor.PowerStatus value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Cast to int to match the integer column.
            this.SetParam(formula, (int)value, null);
        }

        /// <summary>
        /// Adds a where filter on mac.PowerStatus, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("mac.PowerStatus", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters event history by provider type, stored as its integer.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.EventHistoryProviderType, ValueType = typeof(EventHistoryProviderIdType))]
    public class ProviderType : EventHistory
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public ProviderType(ElementType elementType, ConditionFormulaType formula, EventHistoryProviderIdType value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Cast to int to match the integer column.
            this.SetParam(formula, (int)value, null);
        }

        /// <summary>
        /// Adds a where filter on evthis.ProviderType, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("evthis.ProviderType", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters by the related operations group name through the having list.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.IsolatedRelatedOperationGroupName, ValueType = typeof(String))]
    public class RelatedOperationGroupName : Isolated
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public RelatedOperationGroupName(ElementType elementType, ConditionFormulaType formula, string value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // One filter with no join.
            this.SetParam(formula, value, null);
        }

        /// <summary>
        /// Adds a having filter on maclist.OperationsGroupName, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.HavingParams == null)
                this.HavingParams = new List<DataFilters>();

            this.HavingParams.Add(
            new DataFilters()
            {
                Target = new HavingTargetData()
                {
                    TargetField = new TargetColumn("maclist.OperationsGroupName", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on running status; asking for 0 or Normalized matches both values.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.MachineRunningStatus, ValueType = typeof(ZenvoNor.RunningStatus))]
    public class RunningStatus : Machine
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
        [ConditionInitializer]
        [SupportComparisonValidiate]
        public RunningStatus(ElementType elementType, ConditionFormulaType formula, ZenvoNor.RunningStatus value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            /// RUNNINGSTATUSは運用中が0,1どちらもありえるので
            if (value == 0 || value == ZenvoNor.RunningStatus.Normalized)
            {
                //運用中条件の結合タイプは基本「OR」だけど、
                //「運用中に等しくない場合」だけは「AND」にする。
                //つまり、「運用中ではない場合」に、「0,1以外」を条件に加えていく。
                ConditionJoinType secondJoin = ConditionJoinType.OR;
                // With a negated formula the two values are joined with AND, as in "not 1 AND not
                // 0", because an OR of two negations would match every row.
                switch (formula)
                {
                    case ConditionFormulaType.BelongIsNot:
                    case ConditionFormulaType.IsNot:
                    case ConditionFormulaType.NotContain:
                    case ConditionFormulaType.Unequal:
                        secondJoin = ConditionJoinType.AND;
                        break;
                }

                // The first filter has no join, and the second one carries the join chosen above.
                this.SetParam(formula, 1, null);
                this.SetParam(formula, 0, secondJoin);
            }
            else
            {
                // Any other value is a single integer filter.
                this.SetParam(formula, (int)value, null);
            }
        }

        /// <summary>
        /// Adds a where filter on mac.RunningStatus, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("mac.RunningStatus", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Base for sensor conditions; it only passes the element type on.
    /// </summary>
    public abstract class Sensor : ParamCondition
    {
        public Sensor(ElementType elementType) : base(elementType) { }
    }
}

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// Filters on sensor status; asking for Error also covers Warning.
    /// </summary>
    [Condition(TargetType = ConditionTargetType.SensorStatus, ValueType = typeof(ZenvoNor.SensorStatus))]
    public class SensorStatus : Sensor
    {
        /// <summary>
        /// 条件生成で使用できるコンストラクタ
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="formula"></param>
        /// <param name="value"></param>
        /// <param name="conditionPattern"></param>
       [ConditionInitializer]
       [SupportComparisonValidiate]
        public SensorStatus(ElementType elementType, ConditionFormulaType formula, ZenvoNor.SensorStatus value, ConditionUtility.ConditionPattern conditionPattern)
            : base(elementType)
        {
            // Error expands into Error plus Warning, so a search for Error also catches Warning.
            if (value == ZenvoNor.SensorStatus.Error)
            {
                // ERROR/WARNINGを判定できるようにする
                // warnningteがあるかないかなので、ERRORの時は、結合タイプは基本「OR」
                //パターンはステータス条件に見合うように条件に追加する

                ConditionJoinType secondJoin = ConditionJoinType.OR;
                // Negated formulas join with AND, so "not Error AND not Warning" excludes both
                // values; OR would match everything.
                switch (formula)
                {
                    case ConditionFormulaType.BelongIsNot:
                    case ConditionFormulaType.IsNot:
                    case ConditionFormulaType.NotContain:
                    case ConditionFormulaType.Unequal:
                        secondJoin = ConditionJoinType.AND;
                        break;
                }

                // Error comes first with no join, then Warning with the chosen join.
                this.SetParam(formula, (int)ZenvoNor.SensorStatus.Error, null);
                this.SetParam(formula, (int)ZenvoNor.SensorStatus.Warning, secondJoin);
            }
            else
            {
                this.SetParam(formula, (int)value, null);
            }
        }

        /// <summary>
        /// Adds a where filter on sensor.Status, creating the list on first use.
        /// </summary>
        internal override void SetParam(ConditionFormulaType formula, object value, ConditionJoinType? join)
        {
            if (this.WhereParams == null)
                this.WhereParams = new List<DataFilters>();

            this.WhereParams.Add(
            new DataFilters()
            {
                Target = new WhereTargetData()
                {
                    TargetField = new TargetColumn("sensor.Status", this.ParamValueType, this.BitComparison, this.InitialValue),
                    Formula = formula,
                    ParamValue = value
                },
                Join = join
            }
            );
        }
    }
}
