/*
 * Creates a role named LinkedScenarioRole with all listed privileges except three, and grants it
 * to the connection's user on a VM. CreateOnlyPermissionCTRL must run before
 * SetLinkedSceanrioPermisssion, which looks the role up by that same name.
 */
using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class AuthorizationManagerUtils
    {
        private const string LinkedSceanrioRoleName = "LinkedScenarioRole";
        private AuthorizationManager am;
        private Connection conn;

        public AuthorizationManagerUtils(Connection conn)
        {
            this.conn = conn;
            am = new AuthorizationManager(conn, conn.ServiceContent.authorizationManager);
            am.RefreshAll();
        }

        /// <summary>
        /// Every key is validated before the name is checked, so an unknown key throws even when
        /// the role already exists. An existing role is left as is, and its privileges are not
        /// updated.
        /// </summary>
        public void CreateRole(string name, List<string> privKeyList)
        {

            // vCenter にないprivIKeyがあれば Exception
            foreach (var privKey in privKeyList)
            {
                if (!am.ConstainsPrivilegeKey(privKey))
                {
                    throw new ZenvoNor.Provider.OperationException("Not Found Privilege Key : " + privKey);
                }
            }

            // Role名が既に存在する場合は何もしない
            if (am.ConstainsRoleName(name))
            {
                VMwareOperation.Trace.Log("Already Role Name : " + name);
                return;
            }
            am.AddAuthorizationRole(name, privKeyList.ToArray());
        }

        public void CreateOnlyPermissionCTRL()
        {
            am.RefreshAll();
            var removePrivList = new List<string>();
            removePrivList.Add("Resource.ColdMigrate");
            removePrivList.Add("VirtualMachine.Inventory.Delete");
            removePrivList.Add("VirtualMachine.Provisioning.MarkAsTemplate");

            var privList = new List<string>();
            // Takes every privilege the manager lists after the refresh and drops only the three
            // ids above.
            foreach (var priv in am.PrivilegeList)
            {
                if (!removePrivList.Contains(priv.privId))
                {
                    privList.Add(priv.privId);
                }
            }

            CreateRole(LinkedSceanrioRoleName, privList);
        }

        public void SetLinkedSceanrioPermisssion(VirtualMachine vm)
        {
            am.RefreshAll();
            var role = am.GetRoleByName(LinkedSceanrioRoleName);
            // The role counts as already granted when any permission on the VM carries its roleId.
            var permissions = am.RetrieveEntityPermissions(vm, false);
            // Permission があるかどうか
            if (permissions != null && Array.Exists<Permission>(permissions, permission => permission.roleId == role.roleId))
            {
                return;
            }

            // The new permission is for the connection's user rather than a group, and it does not
            // propagate to child entities.
            var permission = new Permission();
            permission.group = false;
            permission.principal = conn.User;
            permission.propagate = false;
            permission.roleId = role.roleId;
            am.SetEntityPermissions(vm, new Permission[] { permission });
        }
    }
}
