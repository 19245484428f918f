/*
 * Lists the software templates a server group can use. They come from the resource pools linked to
 * the group, or, for a group without pools, from the lookup done with an empty pool id.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ServerGroup = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;

namespace ZenvoNor.UniversalConnector
{

    internal class EnumerateAvailableTemplateByGroupId : OperationContract<IEnumerable<SoftwareDetail>>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Operators; }
        }

        private string GroupIdKey = "groupIdKey";
        private Guid serverGroupId;

        public EnumerateAvailableTemplateByGroupId(Guid groupId)
        {
            this.ParameterList[GroupIdKey] = groupId;
            this.serverGroupId = groupId;
        }

        protected override IEnumerable<SoftwareDetail> InvokeImpl()
        {
            Logger.DebugLogging(DLevel.TRACE, "group         : " + serverGroupId);

            List<SoftwareDetail> resultList = new List<SoftwareDetail>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ServerGroup serverGroupDao = session.GetDao<ServerGroup>();
                Model.ServerGroup serverGroup = serverGroupDao.Read(this.serverGroupId);
                // An unknown group id fails with the resource's message and "Group" as the
                // parameter name.
                if (serverGroup == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotFound, "Group");
                }

                IEnumerable<ResourcePoolCompound> rpList = DataAccess.ResourcePoolCompound.Enumerate(serverGroup);
                // Count() walks the pool sequence once, and the foreach below walks it again.
                if (rpList.Count() != 0)
                {   // 関連付いたリソースプールがある場合
                    foreach (ResourcePoolCompound rp in rpList)
                    {
                        Logger.DebugLogging(DLevel.TRACE, "resource pool : " + rp.Identifier );
                        SoftwareDetail[] info = DataAccess.Scenario.EnumerateSoftwareDetailByResourcePoolCompound(rp.Identifier);
                        for (int index = 0; index < info.Length; index++)
                        {
                            // 同じテンプレートが存在しない場合のみ追加
                            if (resultList.Exists((e) => { return e.Identifier == info[index].Identifier; }) == false)
                            {   // まだ存在しなければ追加
                                resultList.Add(info[index]);
                            }
                        }
                    }
                }
                else
                {   // 関連付いたリソースプールがない場合
                    // Here Guid.Empty is passed as the pool id, and its results are added as
                    // returned, with no identifier check.
                    resultList.AddRange(DataAccess.Scenario.EnumerateSoftwareDetailByResourcePoolCompound(Guid.Empty ));
                }
            }

            return resultList;
        }
    }

}
