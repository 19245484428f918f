/*
 * Looks up restriction groups in the configuration DB for a reader-level caller, either by parent
 * server group or by group type. The constructor records only the non-default arguments, and
 * InvokeImpl picks a query from whichever parameter keys are present. When neither is present, it
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 配置制約グループリスト取得API
    /// </summary>
    /// <remarks>
    /// 構成管理DBから制約グループリストを取得し、リストとして返します。
    /// </remarks>
    internal class EnumerateRestrictionGroup : OperationContract<IEnumerable<RestrictionGroup>>
    {
        /// <summary>
        /// Parameter-list keys; the presence of a key, not its value, tells InvokeImpl which query
        /// to run.
        /// </summary>
        const string parentIdParamKey = "groupId";
        const string groupTypeParamKey = "groupType";


        protected override UserAccountType Authority {
            get { return UserAccountType.Reader; }
        }


        /// <summary>
        /// Guid.Empty and RestrictionGroupType.Undefined mean "not given" and leave their key
        /// absent, so passing both yields an empty result.
        /// </summary>
        public EnumerateRestrictionGroup(Guid parentId, RestrictionGroupType type)
        {
            if (type != RestrictionGroupType.Undefined)
            {
                this.ParameterList[groupTypeParamKey] = type;
            }
            if (parentId != Guid.Empty)
            {
                this.ParameterList[parentIdParamKey] = parentId;
            }
        }


        /// <summary>
        /// When both keys are set, the parent id wins and the type is ignored.
        /// </summary>
        protected override IEnumerable<RestrictionGroup> InvokeImpl()
        {
            List<RestrictionGroup> list;

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                if (this.ParameterList.ContainsKey(parentIdParamKey))
                {
                    Guid parentId = (Guid)this.ParameterList[parentIdParamKey];
                    Logger.DebugLogging(DLevel.INFO, "Group Identifier       : " + parentId);

                    ConfigurationManagement.Dao.ServerGroup serverGroup = tran.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                    ConfigurationManagement.Dao.RestrictionGroup restrictionGroup = tran.GetDao<ConfigurationManagement.Dao.RestrictionGroup>();

                    // The server group is read first so that an unknown id raises
                    // ArgumentException instead of returning an empty list.
                    var restGroup = serverGroup.Read(parentId);
                    if (restGroup == null) throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);

                    // The enumeration is copied into a List while the transaction is still open,
                    // before it is disposed.
                    list = new List<RestrictionGroup>(restrictionGroup.Enumerate(restGroup));
                }
                else if (this.ParameterList.ContainsKey(groupTypeParamKey))
                {
                    RestrictionGroupType type = (RestrictionGroupType)this.ParameterList[groupTypeParamKey];
                    Logger.DebugLogging(DLevel.INFO, "RestrictionGroupType   : " + type.ToString());

                    ConfigurationManagement.Dao.RestrictionGroup restrictionGroup = tran.GetDao<ConfigurationManagement.Dao.RestrictionGroup>();
                    list = new List<RestrictionGroup>(restrictionGroup.Enumerate(type));
                }
                else
                {
                    list = new List<RestrictionGroup>();
                }
            }

            return list;
        }
    }
}
