/*
 * Applies a batch of deploy file permission changes in one transaction. The list given to the
 * constructor supplies both the target ids reported through TargetResourceIdList and the entries
 * InvokeImpl processes. Each non-null entry is either deleted or related to the scenario found
 * through its ScenarioImageId, and a single commit follows the loop.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using DeployFilePermissionDao = ZenvoNor.ConfigurationManagement.Dao.DeployFilePermission;
using ScenarioImageDao = ZenvoNor.ConfigurationManagement.Dao.ScenarioImage;
using ScenarioDao = ZenvoNor.ConfigurationManagement.Dao.Scenario;

namespace ZenvoNor.UniversalConnector
{
    class UpdateFilePermission : OperationContract<object>
    {
        private List<DeployFilePermission> permissionList;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        protected override string PrivilegeKeyword
        {
            get { return "setsoftwareall"; }
        }

        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                // One id per entry in list order, so a target that appears in several entries is
                // listed several times.
                List<Guid> TargetResourceIdList = new List<Guid>();
                foreach (DeployFilePermission permission in permissionList)
                {
                    TargetResourceIdList.Add(permission.TargetId);
                }
                return TargetResourceIdList;
            }
        }

        public UpdateFilePermission(List<DeployFilePermission> deployFilePermissionList)
        {
            permissionList = deployFilePermissionList;
        }

        protected override object InvokeImpl()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                DeployFilePermissionDao dao = session.GetDao<DeployFilePermissionDao>();
                ScenarioImageDao scenarioImageDao = session.GetDao<ScenarioImageDao>();
                ScenarioDao scenarioDao = session.GetDao<ScenarioDao>();

                foreach (DeployFilePermission permission in permissionList)
                {
                    // Null entries are skipped instead of failing the batch.
                    if (permission != null)
                    {
                        Guid targetId = permission.TargetId;
                        ScenarioPoint scenariopoint = permission.ScenarioPoint;

                        // Deleted only when the deploy path is empty and the entry already has an
                        // identifier. An entry with an empty path and Guid.Empty still goes to the
                        // Relate branch.
                        if (string.IsNullOrEmpty(permission.DeployPath) && permission.Identifier != Guid.Empty)
                        {
                            dao.Delete(permission);
                        }
                        else
                        {
                            // The scenario is resolved in two steps, first the scenario image by
                            // ScenarioImageId and then the scenario owning that image.
                            ScenarioImage scenarioImage = scenarioImageDao.Read(permission.ScenarioImageId);
                            Model.Scenario scenario = scenarioDao.Read(scenarioImage);
                            dao.Relate(targetId, scenariopoint, scenario.Identifier, permission);
                        }
                    }
                }
                // A single commit covers all entries, so an exception from any entry prevents all
                // of them from being committed.
                session.Commit();
            }
            return null;
        }
    }
}
