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
                // Two roles of the same rank are ordered by name.
                if (GetSpecialRank(x.RoleType) == GetSpecialRank(y.RoleType))
                {
                    return x.Name.CompareTo(y.Name);
                }

                // The System administrator role comes first.
                // SystemAdmin < other
                if ((x.RoleType & RoleType.System) == RoleType.System &&
                    (x.RoleType & RoleType.Admin) == RoleType.Admin)
                {
                    // The checks run in a fixed rank order and x is tested before y at each rank;
                    // roles of the same rank were already ordered by name above.
                    return -1;
                }
                else if ((y.RoleType & RoleType.System) == RoleType.System &&
                         (y.RoleType & RoleType.Admin) == RoleType.Admin)
                {
                    return 1;
                }

                // The SystemEnv role comes next.
                // SystemEnv < other
                else if ((x.RoleType & RoleType.System) == RoleType.System &&
                         (x.RoleType & RoleType.SystemEnv) == RoleType.SystemEnv)
                {
                    return -1;
                }
                else if ((y.RoleType & RoleType.System) == RoleType.System &&
                         (y.RoleType & RoleType.SystemEnv) == RoleType.SystemEnv)
                {
                    return 1;
                }

                // The SystemOperate role comes next.
                // SystemOperate < other
                else if ((x.RoleType & RoleType.System) == RoleType.System &&
                         (x.RoleType & RoleType.SystemOperate) == RoleType.SystemOperate)
                {
                    return -1;
                }
                else if ((y.RoleType & RoleType.System) == RoleType.System &&
                         (y.RoleType & RoleType.SystemOperate) == RoleType.SystemOperate)
                {
                    return 1;
                }

                // The Monitor administrator role comes next.
                // MonitorAdmin < other
                else if ((x.RoleType & RoleType.Monitor) == RoleType.Monitor &&
                         (x.RoleType & RoleType.Admin) == RoleType.Admin)
                {
                    return -1;
                }
                else if ((y.RoleType & RoleType.Monitor) == RoleType.Monitor &&
                         (y.RoleType & RoleType.Admin) == RoleType.Admin)
                {
                    return 1;
                }

                // The MonitorEdit role comes next.
                // MonitorEdit < other
                else if ((x.RoleType & RoleType.Monitor) == RoleType.Monitor &&
                         (x.RoleType & RoleType.MonitorEdit) == RoleType.MonitorEdit)
                {
                    return -1;
                }
                else if ((y.RoleType & RoleType.Monitor) == RoleType.Monitor &&
                         (y.RoleType & RoleType.MonitorEdit) == RoleType.MonitorEdit)
                {
                    return 1;
                }

                // The MachineMgrView role comes next.
                // MachineMgrView < other
                else if ((x.RoleType & RoleType.MachineMgrView) == RoleType.MachineMgrView)
                {
                    return -1;
                }
                else if ((y.RoleType & RoleType.MachineMgrView) == RoleType.MachineMgrView)
                {
                    return 1;
                }
                else
                {
                    // Special roles that match none of the ranked flag pairs, for example
                    // System without Admin, SystemEnv or SystemOperate, are ordered by name above.
                    return x.Name.CompareTo(y.Name);
                }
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
        /// Rank of a special RoleType, in the order used by Compare.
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
