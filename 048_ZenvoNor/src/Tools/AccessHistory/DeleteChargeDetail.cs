/*
 * Implements the changehistory delete command, which removes stored access history in one of three
 * ways chosen while parsing arguments. ParseParams must run before Invoke: it records the flags,
 * decides which flag each plain argument belongs to, and sets optParam to pick the branch. With no
 * -name, -uuid or group path, Invoke passes the -charged, -old and -ghost flags to the proxy's
 * bulk delete calls. Otherwise it resolves machine ids through ShowChargeDetail helpers, and
 * deleteAccessHistoryOfMachineId deletes every valid history entry of those machines except the
 * last one listed for each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZenvoNor.Tools.AccessHistory
{
    [Command("changehistory delete", Help = "COMMANDdeleteChargeDetail", Description = "TargetDeleteChargeDetail")]
    [CommandConstants(MinParamNumber = 1)]
    class DeleteChargeDetail : CommandBase
    {
        /// <summary>
        /// Says which kind of value the next plain argument supplies; none means a plain argument
        /// is rejected.
        /// </summary>
        enum addParmType
        {
            none,
            days,
            machineName,
            uuid,
            groupPath,
        }
        /// <summary>
        /// Chooses the Invoke branch; it is set by -name, -uuid or a leading group path, and stays
        /// none when only flags are given.
        /// </summary>
        enum optParamType
        {
            none,
            chargeId,
            nameAndOrUuid,
            groupPath,
        };
        bool charged = false;
        bool oldDelete = false;
        /// <summary>
        /// Day count for -old; -1 means not given, and ParseParams resets it to -1 on each call.
        /// </summary>
        int oldDays;
        bool noMachineDelete = false;
        string machineName = null;
        /// <summary>
        /// Stays Guid.Empty unless -uuid is given.
        /// </summary>
        Guid uuid;
        string groupPath = null;
        optParamType optParam = optParamType.none;
        protected override bool ParseParams(string[] args)
        {
            this.optParam = optParamType.none;
            this.oldDays = -1;

            // Only the very first argument can be a group path, because every flag changes addPos:
            // "Root/A -charged" is accepted but "-charged Root/A" is rejected.
            addParmType addPos = addParmType.groupPath;
            foreach (string arg in args)
            {
                if (arg.Equals("-charged", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.charged = true;
                    addPos = addParmType.none;
                    continue;
                }

                if (arg.Equals("-ghost", StringComparison.CurrentCultureIgnoreCase))
                {
                    // -ghost, -name and -uuid are refused once a machine selector (name, uuid or
                    // group path) is set, so "Root/A -ghost" fails while "-ghost -name X" passes
                    // this check.
                    if (this.optParam != optParamType.none)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", arg);
                        return false;
                    }
                    this.noMachineDelete = true;
                    addPos = addParmType.none;
                    continue;
                }

                if (arg.Equals("-old", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.oldDelete = true;
                    addPos = addParmType.days;
                    continue;
                }

                if (arg.Equals("-name", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Only one of -name and -uuid can be used, because the first one sets optParam
                    // and the second then fails this check.
                    if (this.optParam != optParamType.none)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", arg);
                        return false;
                    }
                    this.optParam = optParamType.nameAndOrUuid;
                    addPos = addParmType.machineName;
                    continue;
                }

                if (arg.Equals("-uuid", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (this.optParam != optParamType.none)
                    {
                        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", arg);
                        return false;
                    }
                    this.optParam = optParamType.nameAndOrUuid;
                    addPos = addParmType.uuid;
                    continue;
                }

                switch (addPos)
                {
                    case addParmType.days:
                        addPos = addParmType.none;
                        // A negative count falls to the error branch, while "-old 30" leaves
                        // oldDays at 30.
                        int.TryParse(arg, out this.oldDays);
                        if (this.oldDays < 0)
                        {
                            goto default;
                        }
                        break;
                    case addParmType.machineName:
                        addPos = addParmType.none;
                        this.machineName = arg;
                        break;
                    case addParmType.uuid:
                        addPos = addParmType.none;
                        // The Guid constructor throws on text that is not a GUID instead of
                        // reporting through ParameterCheckErrorString.
                        this.uuid = new Guid(arg);
                        break;
                    case addParmType.groupPath:
                        addPos = addParmType.none;
                        this.groupPath = arg;
                        this.optParam = optParamType.groupPath;
                        break;
                    case addParmType.none:
                    default:
                        ParameterCheckErrorString = string.Format(
                            CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", arg);
                        return false;
                }
            }
            // When -old is the last argument, the days case is never reached, so oldDays keeps its
            // -1 and the command fails here.
            if (this.oldDelete && (this.oldDays < 0))
            {
                this.ParameterCheckErrorString = "need Days..." + "(" + this.oldDays + ")";
                return false;
            }
            return true;
        }

        protected override string Invoke()
        {
            List<Guid> machineIds;
            switch (this.optParam)
            {
                // With no selector the flags act independently: -charged deletes charged history,
                // and -old and -ghost share one DeleteAccessHistoryByMode call, so -charged alone
                // makes only the first call.
                case optParamType.none:
                    if (this.charged)
                    {
                        Context.Instance.Proxy.DeleteCharged();
                    }
                    if (!this.oldDelete)
                    {
                        // Makes sure -1 is passed as the day count when only -ghost asked for the
                        // mode delete.
                        this.oldDays = -1;
                    }
                    if (this.oldDelete || this.noMachineDelete)
                    {
                        Context.Instance.Proxy.DeleteAccessHistoryByMode(noMachineDelete, oldDays);
                    }
                    break;
                // -charged, -old and -ghost are not used in this branch or in the group path
                // branch.
                case optParamType.nameAndOrUuid:
                    // Unset inputs arrive as Guid.Empty or null; a null or empty result stops the
                    // command before anything is deleted.
                    machineIds = ShowChargeDetail.getMachinesByNameOther(this.uuid, this.machineName);
                    if ((null == machineIds) || (machineIds.Count < 1))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound3, "Machine"));
                    }
                    this.deleteAccessHistoryOfMachineId(false, machineIds.ToArray());
                    break;
                case optParamType.groupPath:
                    machineIds = ShowChargeDetail.getMachineIdsByGroupPath(this.groupPath);
                    if ((null == machineIds) || (machineIds.Count < 1))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound6, "GroupName", groupPath));
                    }
                    this.deleteAccessHistoryOfMachineId(false, machineIds.ToArray());
                    break;
                default:
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.OptionNoExistError, optParam));
            }
            return null;
        }

        /// <summary>
        /// Collects the history ids of the given machines and deletes them in one
        /// DeleteAccessHistoryByIds call; with lastRev false, the last valid entry returned for
        /// each machine is kept. Example: a machine with entries h1, h2 and h3 loses h1 and h2, a
        /// machine with one entry loses nothing, and if no ids remain the proxy is not called.
        /// </summary>
        private void deleteAccessHistoryOfMachineId(bool lastRev, Guid[] machineIds)
        {
            Dictionary<Guid, Model.MachineAccessHistoryDetail[]> values = Context.Instance.Proxy.EnumerateMachineAccessHistoryDetailByMachineIds(
                false, false, false, machineIds);
            List<Guid> ids = new List<Guid>();
            int ct = 0;
            foreach (Guid mKey in values.Keys)
            {
                // Marks where this machine's ids begin, so the removal below can only drop an id
                // that this machine added.
                int machineStart = ids.Count;
                foreach (Model.MachineAccessHistoryDetail ds in values[mKey])
                {
                    // Entries with no history object or with an empty identifier are skipped and
                    // cannot be the one that is kept.
                    if ((null != ds.MachineAccessHistory) && (Guid.Empty != ds.MachineAccessHistory.Identifier))
                    {
                        ids.Add(ds.MachineAccessHistory.Identifier);
                        ct++;
                    }
                }
                if (!lastRev && (ids.Count > machineStart))
                {
                    ids.RemoveAt(ids.Count - 1); // erase last rev
                }
            }
            if (ids.Count > 0)
            {
                Context.Instance.Proxy.DeleteAccessHistoryByIds(ids.ToArray());
            }
        }
    }
}
