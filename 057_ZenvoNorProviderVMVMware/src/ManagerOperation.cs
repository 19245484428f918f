using System;
using System.Collections.Generic;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Base of the VMware operations on a whole manager (add, modify, remove, collect all); written
    /// from its callers: a VMware operation on the manager with the caller's timeout in seconds.
    /// </summary>
    public abstract class ManagerOperation : VMwareOperation
    {
        protected ManagerOperation(Manager manager, int timeout)
            : base(manager, timeout)
        { }

        /// <summary>The stored manager with this identifier.</summary>
        protected Manager GetManager(Guid id)
        {
            return DbUtil.ReadManager(id);
        }

        /// <summary>The stored managers of this operation's manager type.</summary>
        protected Manager[] GetManagers()
        {
            return GetManagers(Manager.Type);
        }

        /// <summary>The stored managers of a type.</summary>
        protected Manager[] GetManagers(ManagerType type)
        {
            return DbUtil.GetManagers(type).ToArray();
        }

        /// <summary>
        /// Refuses a manager whose host name another stored manager of the manager's type already has.
        /// </summary>
        protected void CheckNotAlreadyExists(Manager manager)
        {
            CheckNotAlreadyExists(manager, manager.Type);
        }

        /// <summary>
        /// Refuses a manager whose host name another stored manager of the type already has; the
        /// manager itself (same identifier) does not count, and host names compare without case.
        /// </summary>
        protected void CheckNotAlreadyExists(Manager manager, ManagerType type)
        {
            foreach (Manager m in GetManagers(type))
            {
                if (m.Identifier != manager.Identifier
                    && string.Equals(m.HostName, manager.HostName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new DuplicateNameException();
                }
            }
        }

        /// <summary>
        /// Whether the account or the address of the manager differs from the stored one (a new
        /// manager counts as modified): only then is the cached connection of the old settings
        /// dropped.
        /// </summary>
        protected bool InvalidateUnmodifiedColumns(Manager manager)
        {
            Manager stored = DbUtil.ReadManager(manager.Identifier);
            if (stored == null)
            {
                return true;
            }
            return stored.UserId != manager.UserId
                || stored.Password != manager.Password
                || !Equals(stored.IpAddress, manager.IpAddress);
        }
    }
}
