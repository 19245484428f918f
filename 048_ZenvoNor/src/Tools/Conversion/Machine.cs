/*
 * Resolves each parameter to one Model.Machine, trying it as a UUID, then as a MAC address, then
 * as a tree path, and otherwise as a logical server name. The Utility lookups return machine
 * identifiers along with lists of entries they could not resolve; any leftover, or no identifier
 * at all, raises an error. The first identifier is then loaded in detail through the proxy, and an
 * optional list of type strings filters the result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;
using Model = ZenvoNor.Model;


namespace ZenvoNor.Tools.Conversion
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    internal class Machine : IParameterConversion
    {
        #region IParameterConversion Member

        /// <summary>
        /// Get Machine from UUID, MAC address, path or name
        /// </summary>
        /// <param name="parameters">UUID, MAC address, path or name</param>
        /// <param name="searchType">Type of Machine</param>
        /// <returns>Machine array</returns>
        public object[] GetData(string[] parameters, string[] searchType, Guid identifier)
        {
            List<Model.Machine> machineList = new List<Model.Machine>();
            Model.Machine machine = null;
            List<string> nameList;
            List<string> uuidList;
            List<string> pathList;
            List<Guid> machineIdList;

            foreach (string parameter in parameters)
            {
                // Recreated for each parameter so that leftovers from one parameter cannot fail
                // the next.
                nameList = new List<string>();
                uuidList = null;
                pathList = null;
                machineIdList = null;

                // The Utility lookups take lists, so each parameter is passed as a one-element
                // list.
                nameList.Add(parameter);

               // The order of these tests decides how a string is read; one that looks like a UUID
               // is never tried as a name.
               if (Utility.IsUUID(parameter))
                {
                    // UUID
                    machineIdList = Utility.GetMachineListFromUuid(nameList, out uuidList, out pathList);
                }
                else if (Utility.IsMACAddress(parameter))
                {
                    // MACAddress
                    machineIdList = Utility.GetMachineListFromMac(nameList, out uuidList, out pathList);
                }
                else if (Utility.IsPath(parameter))
                {
                    // Path

                    int hitCount;
                    // A path is accepted only when it leads to a node that is a machine and
                    // matches at most once. Otherwise it is kept as unresolved and fails the check
                    // below.
                    TreeNodeItem node = Utility.SearchTargetTreeNodeItem(ViewType.ResourceView, parameter, out hitCount, false);
                    if (node != null && node.MachineType != MachineType.None && hitCount <= 1)
                    {
                        if (machineIdList == null)
                            machineIdList = new List<Guid>();
                        machineIdList.Add(node.Guid);
                    }
                    else
                    {
                        if (pathList == null)
                            pathList = new List<string>();
                        pathList.Add(parameter);
                    }
                }
                else
                {
                    // LogicalServerName
                    machineIdList = Utility.GetMachineListFromName(nameList, out pathList);
                }

                // Both unknown and ambiguous input land here, hence the shared
                // not-found-or-duplicate message. When the check passes, only the first identifier
                // is used.
                if ((machineIdList == null || machineIdList.Count == 0) ||
                    ((uuidList != null && uuidList.Count > 0) || (pathList != null && pathList.Count > 0)))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFoundOrDuplicate, "Machine", parameter));
                }

                // Mutch Machine Check.
                machine = Context.Instance.Proxy.GetMachineDetailByMachineId(machineIdList[0]).Machine;
                if (searchType != null)
                {
                    if (!IsTargetMachineType(machine.Type, searchType))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TypeError, "Machine", parameter));
                    }
                }

                machineList.Add(machine);
            }

            return machineList.ToArray();
        }

        /// <summary>
        /// Null entries are skipped, and a null or empty list accepts every type.
        /// </summary>
        private bool IsTargetMachineType(MachineType targetType, string[] searchType)
        {
            // searchType is null
            if (searchType == null || searchType.Length == 0)
            {
                return true;
            }

            Logger.DebugLogging(String.Format("Machine Type = {0}", targetType.ToString()));

            // Search
            foreach (string item in searchType)
            {
                if (item != null)
                {
                    // A substring test ignoring case; for example, "virtual" matches a type whose
                    // name is VirtualMachine.
                    if (targetType.ToString().ToLower().IndexOf(item.ToLower()) >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
