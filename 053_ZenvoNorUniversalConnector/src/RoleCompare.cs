using System;
using System.Collections.Generic;

using ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// RoleCompare.
    /// </summary>
    internal class RoleCompare : IComparer<ZenvoNor.Model.Role>
    {      
        /// <summary>
        /// Compare Role.
        /// </summary>
        public int Compare(ZenvoNor.Model.Role x,
                           ZenvoNor.Model.Role y)
        {
            // equals
            if (x.Name == y.Name)
            {
                // Names are compared before role types, so two roles with the same name are always
                // equal whatever their RoleType flags are.
                return 0;
            }
            // Between them, there is special Role
            else if (IsSpecialRoleType(x.RoleType) &&
                     IsSpecialRoleType(y.RoleType))
            {
                // The rank decides (see GetSpecialRank), and two roles of the same rank are ordered
                // by name.
                int xRank = GetSpecialRank(x.RoleType);
                int yRank = GetSpecialRank(y.RoleType);
                return xRank != yRank ? xRank.CompareTo(yRank) : x.Name.CompareTo(y.Name);
            }
            // If an X is Role of Special,
            // the X is young.
            else if (IsSpecialRoleType(x.RoleType) &&
                     !IsSpecialRoleType(y.RoleType))
            {
                // Every special role sorts before every ordinary role, whatever the names.
                return -1;
            }
            // If an Y is Role of Special,
            // the Y is young.
            else if (!IsSpecialRoleType(x.RoleType) &&
                     IsSpecialRoleType(y.RoleType))
            {
                return 1;
            }
            // Above in one case also do not,
            // it is compared by Name.
            else
            {
                // String.CompareTo is culture-sensitive, so the order of ordinary roles follows
                // the current culture, and a null Name on x throws.
                return x.Name.CompareTo(y.Name);
            }
        }

        /// <summary>
        /// Special determination of RoleType.
        /// </summary>
        private bool IsSpecialRoleType(RoleType type)
        {
            // A role is special if it carries System, MonitorEdit or MachineMgrView; a role with
            // Monitor and Admin but none of these is ordinary here, so the MonitorAdmin rank in
            // Compare is never reached for it.
            if ((type & RoleType.System) == RoleType.System ||
                (type & RoleType.MonitorEdit) == RoleType.MonitorEdit ||
                (type & RoleType.MachineMgrView) == RoleType.MachineMgrView)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rank of a special RoleType, in the order used by Compare: the System administrator role
        /// comes first, then SystemEnv, SystemOperate, the Monitor administrator, MonitorEdit and
        /// MachineMgrView; special roles that match none of these, for example System without
        /// Admin, SystemEnv or SystemOperate, come last.
        /// </summary>
        private int GetSpecialRank(RoleType type)
        {
            bool system = (type & RoleType.System) == RoleType.System;
            bool monitor = (type & RoleType.Monitor) == RoleType.Monitor;

            if (system && (type & RoleType.Admin) == RoleType.Admin) return 0;
            if (system && (type & RoleType.SystemEnv) == RoleType.SystemEnv) return 1;
            if (system && (type & RoleType.SystemOperate) == RoleType.SystemOperate) return 2;
            if (monitor && (type & RoleType.Admin) == RoleType.Admin) return 3;
            if (monitor && (type & RoleType.MonitorEdit) == RoleType.MonitorEdit) return 4;
            if ((type & RoleType.MachineMgrView) == RoleType.MachineMgrView) return 5;
            return 6;
        }
    }
}
