/*
 * Wraps a vSphere authorization manager object. Role creation and removal and entity permission
 * calls go to Conn.VimService, always with Self as the target object. Server failures are rethrown
 * as OperationException, except thread aborts. The privilege and role lookups search the
 * PrivilegeList and RoleList values, which are read by name through the property table that
 * CreatePropertyTable registers. An instance built from an ObjectContent is filled from its
 * propSet at construction, so those lists can be read without a further server call.
 */
using System;
using System.Web.Services;
using VimApi;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{

    public class AuthorizationManager : ManagedObject
    {
        /// <summary>
        /// Returns the role id the server assigns to the new role, which is built from the given
        /// privilege ids.
        /// </summary>
        public Int32 AddAuthorizationRole(string name, string[] privIds)
        {
            try
            {
                return Conn.VimService.AddAuthorizationRole(Self, name, privIds);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ThreadAbortException is caught ahead of the general handler and rethrown as is,
                // so an abort passes through unwrapped instead of becoming an OperationException.
                throw;
            }
            catch (Exception e)
            {
                // The server's message is put into the VimApiExecutionError text, and the original
                // exception is kept as the inner exception for callers that need the SOAP details.
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
        }

        /// <summary>
        /// failIfUsed is passed straight to the server, which decides whether a role still assigned
        /// to permissions may be removed.
        /// </summary>
        public void RemoveAuthorizationRole(Int32 roleId, Boolean failIfUsed)
        {
            try
            {
                Conn.VimService.RemoveAuthorizationRole(Self, roleId, failIfUsed);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
        }

        /// <summary>
        /// Reads entity.Self, so entity must not be null; inherited is passed through to ask for
        /// permissions inherited from parent entities as well.
        /// </summary>
        public Permission[] RetrieveEntityPermissions(ManagedEntity entity, Boolean inherited)
        {
            try
            {
                return Conn.VimService.RetrieveEntityPermissions(Self, entity.Self, inherited);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
        }

        /// <summary>
        /// Sends the whole permission array in one call on the given entity's reference.
        /// </summary>
        public void SetEntityPermissions(ManagedEntity entity, Permission[] permission)
        {
            try
            {
                Conn.VimService.SetEntityPermissions(Self, entity.Self, permission);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
        }

        /// <summary>
        /// Names a user, or a group when isGroup is true, whose permission on the entity is
        /// removed.
        /// </summary>
        public void RemoveEntityPermission(ManagedEntity entity, string user, Boolean isGroup)
        {
            try
            {
                Conn.VimService.RemoveEntityPermission(Self, entity.Self, user, isGroup);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string msg = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(msg, e);
            }
        }

        /// <summary>
        /// Searches the PrivilegeList value with a case-sensitive == compare; if that property
        /// holds null, Array.Exists throws ArgumentNullException.
        /// </summary>
        public Boolean ConstainsPrivilegeName(string name)
        {
            return Array.Exists(PrivilegeList, delegate(AuthorizationPrivilege Priv)
            {
                return Priv.name == name;
            });
        }

        /// <summary>
        /// Matches on privId, the privilege key, not on its display name.
        /// </summary>
        public Boolean ConstainsPrivilegeKey(string key)
        {
            return Array.Exists(PrivilegeList, delegate(AuthorizationPrivilege Priv)
            {
                return Priv.privId == key;
            });
        }

        public Boolean ConstainsRoleName(string name)
        {
            return Array.Exists(RoleList, delegate(AuthorizationRole Role)
            {
                return Role.name == name;
            });
        }

        /// <summary>
        /// Role keys are the integer roleId values, the same ids AddAuthorizationRole returns.
        /// </summary>
        public Boolean ConstainsRoleKey(Int32 Key)
        {
            return Array.Exists(RoleList, delegate(AuthorizationRole Role)
            {
                return Role.roleId == Key;
            });
        }

        /// <summary>
        /// Array.Find returns the first matching entry, or null when none matches.
        /// </summary>
        public AuthorizationPrivilege GetPrivilegeByName(string name)
        {
            return Array.Find(PrivilegeList, delegate(AuthorizationPrivilege Priv)
            {
                return Priv.name == name;
            });
        }

        public AuthorizationPrivilege GetPrivilegeByKey(string key)
        {
            return Array.Find(PrivilegeList, delegate(AuthorizationPrivilege Priv)
            {
                return Priv.privId == key;
            });
        }

        public AuthorizationRole GetRoleByName(string name)
        {
            return Array.Find(RoleList, delegate(AuthorizationRole Role)
            {
                return Role.name == name;
            });
        }

        /// <summary>
        /// Example: after AddAuthorizationRole returns 12, GetRoleByKey(12) finds that role only
        /// once RoleList holds a newer value, such as one read through RefreshRoleList.
        /// </summary>
        public AuthorizationRole GetRoleByKey(Int32 Key)
        {
            return Array.Find(RoleList, delegate(AuthorizationRole Role)
            {
                return Role.roleId == Key;
            });
        }

        public static string CLASS
        {
            get { return "AuthorizationManager"; }
        }

        public AuthorizationManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        /// <summary>
        /// Builds the object from oc.obj, then loads the properties delivered in oc.propSet.
        /// </summary>
        public AuthorizationManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// プロパティテーブルを作成する.
        /// </summary>
        /// <returns>プロパティテーブル。プロパティ名とそのタイプを含む。</returns>
        protected override System.Collections.Generic.Dictionary<string, Type> CreatePropertyTable()
        {
            // Adds this type's two list properties to the base table; Dictionary.Add throws on a
            // repeated name, so a subclass must not add these names again.
            System.Collections.Generic.Dictionary<string, Type> tbl = base.CreatePropertyTable();
            tbl.Add(PROP_PrivilegeList, typeof(AuthorizationPrivilege[]));
            tbl.Add(PROP_RoleList, typeof(AuthorizationRole[]));
            return tbl;
        }


        public static AuthorizationManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Array.ConvertAll wraps each reference through the connection's factory in order; a
            // null input array throws ArgumentNullException.
            return Array.ConvertAll(mors, conn.CreateAuthorizationManager);
        }

        public static AuthorizationManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateAuthorizationManager);
        }

        public static string PROP_PrivilegeList
        {
            get { return "privilegeList"; }
        }

        /// <summary>
        /// Reads the value held for privilegeList; the cast must match the array type registered in
        /// CreatePropertyTable.
        /// </summary>
        public AuthorizationPrivilege[] PrivilegeList
        {
            get
            {
                object obj = GetProperty(PROP_PrivilegeList);
                return (AuthorizationPrivilege[])obj;
            }
        }

        /// <summary>
        /// Goes through Refresh for the same property name and returns its result with the same
        /// cast as the getter.
        /// </summary>
        public AuthorizationPrivilege[] RefreshPrivilegeList()
        {
            object obj = Refresh(PROP_PrivilegeList);
                return (AuthorizationPrivilege[])obj;
        }

        public void TouchPrivilegeList()
        {
            Touch(PROP_PrivilegeList);
        }

        public static string PROP_RoleList
        {
            get { return "roleList"; }
        }

        /// <summary>
        /// Reads the value held for roleList and casts it to the array type registered for it.
        /// </summary>
        public AuthorizationRole[] RoleList
        {
            get
            {
                object obj = GetProperty(PROP_RoleList);
                return (AuthorizationRole[])obj;
            }
        }

        public AuthorizationRole[] RefreshRoleList()
        {
            object obj = Refresh(PROP_RoleList);
                return (AuthorizationRole[])obj;
        }

        public void TouchRoleList()
        {
            Touch(PROP_RoleList);
        }
    }

}
