/*
 * Exposes the service operations for firewall settings and profiles, virtual tenant networks,
 * VXLAN scopes and IDs, and paged reads of management log history and job history. Most operations
 * build a command object from their arguments and return whatever its Invoke produces. The history
 * reads run a delegate through TryInvokeUsers and open a Cmdb transaction. They read through DAOs
 * and filter rows by event category, an optional search word and the logged-on user's visible
 * target names, stopping at 100 items. A page is anchored either on a reference record's date or
 * on a given dateTime. A signed days count sets the window's direction and sort order, and an
 * empty backward page with nothing older throws ArgumentException to tell the caller there is no
 * more data.
 */
using System;
using System.ServiceModel;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel.Description;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Provides the web service for the Universal Connector.
    /// </summary>
    public partial class UniversalConnectorServer :
        IUniversalConnectorServer, IDisposable
    {
        #region IUniversalConnectorServer メンバ
        /// <summary>
        /// Enumerates FirewallProfile.
        /// </summary>
        /// <returns>An instance of the FirewallProfile entity.</returns>
        public IEnumerable<Model.FirewallProfile> EnumerateFirewallProfile()
        {
            // Construction only captures the call; the profiles are produced when Invoke runs, and
            // the sequence it returns is handed back unchanged.
            var obj = new EnumerateFirewallProfile();
            return obj.Invoke();
        }

        /// <summary>
        /// Collect the existing firewall settings on network device
        /// </summary>
        /// <returns>collected result list: JSON string</returns>
        [APIAttribute(Outline = "CollectFirewall")]
        public string CollectFirewall()
        {
            var obj = new CollectFirewall();
            // The JSON string built by the command is returned as is, without parsing or checks
            // here.
            return obj.Invoke();
        }

        /// <summary>
        /// Apply the firewall settings from network device
        /// </summary>
        /// <param name="networkDevice">NetworkDevice entity</param>
        public void CreateFirewall(Model.NetworkDevice networkDevice)
        {
            var obj = new CreateFirewall(networkDevice);
            // The command's result is not used, so this operation reports failure only through
            // exceptions thrown during Invoke.
            obj.Invoke();
        }

        /// <summary>
        /// Release the firewall settings
        /// </summary>
        /// <param name="networkDeviceIds">List of NetworkDeviceIdentifier</param>
        public void ReleaseFirewall(IEnumerable<Guid> networkDeviceIds)
        {
            var obj = new ReleaseFirewall(networkDeviceIds);
            // The identifier list is passed to the command untouched; an empty list is not
            // rejected here.
            obj.Invoke();
        }

        /// <summary>
        /// Create the firewall profile
        /// </summary>
        /// <param name="firewallProfile">FirewallProfile entity</param>
        public object CreateFirewallProfile(Model.FirewallProfile firewallProfile)
        {
            var obj = new CreateFirewallProfile(firewallProfile);
            // The untyped result of the command is returned to the caller unchanged, as in the
            // delete and update profile operations.
            return obj.Invoke();
        }

        /// <summary>
        /// Delete the firewall profile
        /// </summary>
        /// <param name="firewallProfileIds">FirewallProfileIdentifier List</param>
        public object DeleteFirewallProfile(IEnumerable<Guid> firewallProfileIds)
        {
            var obj = new DeleteFirewallProfile(firewallProfileIds);
            return obj.Invoke();
        }

        /// <summary>
        /// Update the firewall profile
        /// </summary>
        /// <param name="firewallProfile">FirewallProfile entity</param>
        public object UpdateFirewallProfile(Model.FirewallProfile firewallProfile)
        {
            var obj = new UpdateFirewallProfile(firewallProfile);
            return obj.Invoke();
        }

        /// <summary>
        /// Update the firewall setting status
        /// </summary>
        /// <param name="networkId">Network identifier</param>
        /// <returns>Status</returns>
        [APIAttribute(Outline = "UpdateFirewallSettingStatus")]
        public string UpdateFirewallSettingStatus(Guid networkId)
        {
            var obj = new UpdateFirewallSettingStatus(networkId);
            // The status string comes straight from the command for the given network identifier.
            return obj.Invoke();
        }

        /// <summary>
        /// Reapply Firewall Setting
        /// </summary>
        /// <param name="networkId">Network Identifier</param>
        /// <returns>Reapply job identifier</returns>
        [APIAttribute(Outline = "ReapplyFirewallSetting")]
        public string ReapplyFirewallSetting(Guid networkId)
        {
            var obj = new ReapplyFirewallSetting(networkId);
            // Returns the string from the reapply command, which the XML documentation describes
            // as a job identifier.
            return obj.Invoke();
        }

        /// <summary>
        /// Apply virtual tenant network.
        /// </summary>
        /// <returns>job id.</returns>
        [APIAttribute(Outline = "ApplyVirtualTenantNetwork")]
        public string ApplyVirtualTenantNetwork(Guid networkId)
        {
            var obj = new ApplyVirtualTenantNetwork(networkId);

            // Invoke's string result is returned unchanged, as in the other job-returning network
            // operations.
            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate virtual switch network.
        /// </summary>
        /// <returns>An instance of the VSN entity.</returns>
        [APIAttribute(Outline = "EnumerateVirtualTenantNetwork")]
        public IEnumerable<VirtualTenantNetwork> EnumerateVirtualTenantNetwork()
        {
            var obj = new EnumerateVirtualTenantNetwork();

            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate virtual switch network.
        /// </summary>
        /// <param name="controllerId">Controller Identifier</param>
        /// <returns>An instance of the VSN entity.</returns>
        [APIAttribute(Outline = "EnumerateVirtualTenantNetworkByControllerId")]
        public IEnumerable<VirtualTenantNetwork> EnumerateVirtualTenantNetworkByControllerId(System.Guid controllerId)
        {
            // Same as the unfiltered enumeration, except the command is built with the controller
            // identifier.
            var obj = new EnumerateVirtualTenantNetworkByControllerId(controllerId);

            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate virtual switch network.
        /// </summary>
        /// <returns>An instance of the VSN entity.</returns>
        [APIAttribute(Outline = "EnumerateVirtualTenantNetworkInfo")]
        public IEnumerable<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfo()
        {
            var obj = new EnumerateVirtualTenantNetworkInfo();

            // Returns the info-form sequence from the command rather than the plain
            // VirtualTenantNetwork entities.
            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate virtual switch network.
        /// </summary>
        /// <param name="controllerId">Controller Identifier</param>
        /// <returns>An instance of the VSN entity.</returns>
        [APIAttribute(Outline = "EnumerateVirtualTenantNetworkInfoByControllerId")]
        public IEnumerable<VirtualTenantNetworkInfo> EnumerateVirtualTenantNetworkInfoByControllerId(System.Guid controllerId)
        {
            var obj = new EnumerateVirtualTenantNetworkInfoByControllerId(controllerId);

            return obj.Invoke();
        }

        /// <summary>
        /// Get virtual switch network.
        /// </summary>
        /// <param name="vtnId">VSN identifier.</param>
        /// <returns>An instance of the VSN entity.</returns>
        [APIAttribute(Outline = "GetVirtualTenantNetworkInfo")]
        public VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Guid vtnId)
        {
            var obj = new GetVirtualTenantNetworkInfo(vtnId);

            // The single info object from the command is returned unchanged.
            return obj.Invoke();
        }

        /// <summary>
        /// Delete virtual switch network.
        /// </summary>
        /// <param name="targetIds">Target identifier.</param>
        /// <returns>job id.</returns>
        [APIAttribute(Outline = "DeleteVirtualTenantNetwork")]
        public string DeleteVirtualTenantNetwork(Guid[] targetIds, NetworkNodeType type)
        {
            // Both the identifier array and the node type go to the command unchanged; nothing
            // here checks for null or an empty array.
            var obj = new DeleteVirtualTenantNetwork(targetIds, type);

            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate providable VXLAN scope.
        /// </summary>
        /// <param name="serverId">server identifier.</param>
        /// <returns>lnfo of providable VXLAN scope.</returns>
        [APIAttribute(Outline = "EnumerateVxlanScope")]
        public IEnumerable<VirtualNetworkScope> EnumerateVxlanScope(Guid serverId)
        {
            // Uses the same command class as EnumerateVxlanScopeInfo; the only difference between
            // the two operations is the false flag passed here.
            var obj = new EnumerateVxlanScope(serverId, false);

            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate providable VXLAN scope info.
        /// </summary>
        /// <param name="serverId">server identifier.</param>
        /// <returns>lnfo of providable VXLAN scope.</returns>
        [APIAttribute(Outline = "EnumerateVxlanScopeInfo")]
        public IEnumerable<VirtualNetworkScope> EnumerateVxlanScopeInfo(Guid serverId)
        {
            // Passing true is what separates this operation from EnumerateVxlanScope; both return
            // VirtualNetworkScope sequences.
            var obj = new EnumerateVxlanScope(serverId, true);

            return obj.Invoke();
        }

        /// <summary>
        /// Get VirtualNetworkScope
        /// </summary>
        /// <param name="scopeId">scope identifier.</param>
        /// <returns>An instance of the VirtualNetworkScope entity.</returns>
        [APIAttribute(Outline = "QueryVirtualNetworkScope")]
        public VirtualNetworkScope QueryVirtualNetworkScope(Guid scopeId)
        {
            var obj = new QueryVirtualNetworkScope(scopeId);
            return obj.Invoke();
        }

        /// <summary>
        /// Create VXLAN ID
        /// </summary>
        /// <param name="vxlanSetting">Instance of Vxlan setting</param>
        /// <returns>job id</returns>
        [APIAttribute(Outline = "CreateVxlan")]
        public string CreateVxlan(Model.OverlayVlanSetting vxlanSetting)
        {
            var obj = new CreateVxlan(vxlanSetting);
            // The overlay VLAN setting goes to the command as given, and its string result is
            // returned.
            return obj.Invoke();
        }

        /// <summary>
        /// Delete VXLAN ID
        /// </summary>
        /// <param name="vxlanId">VXLAN Id</param>
        /// <returns>job id</returns>
        [APIAttribute(Outline = "DeleteVxlan")]
        public string DeleteVxlan(Guid vxlanId)
        {
            var obj = new DeleteVxlan(vxlanId);
            // The command deletes by the VXLAN Guid and returns its string result.
            return obj.Invoke();
        }

        /// <summary>
        /// Enumerate logHistory.
        /// </summary>
        /// <returns>LogList</returns>
        public ManagementLogHistoryCollection EnumerateLogHistory(Guid guid, DateTime dateTime, int days, EventHistoryLevel level, Dictionary<string, string> search)
        {
            // The delegate either returns an empty collection for "nothing to show", returns the
            // filled collection, or throws ArgumentException. The cast assumes TryInvokeUsers
            // passes the delegate's object back through.
            return (ManagementLogHistoryCollection)TryInvokeUsers(
                delegate()
                {
                    // Every parameter is traced at DEBUGENTER level, including each search pair,
                    // with a null value written as the text "null".
                    DLevel l = DLevel.DEBUGENTER;
                    Logger.DebugLogging(l, "guid  : " + guid.ToString());
                    Logger.DebugLogging(l, string.Format("dateTime  : {0}",
                        dateTime.ToLocalTime().ToString("yyyy/MM/dd hh:mm:ss.fff")));
                    Logger.DebugLogging(l, "days  : " + days.ToString());
                    Logger.DebugLogging(l, "level : " + level.ToString());
                    // A null search dictionary is allowed: every lookup below checks for null
                    // first, so null leaves all three categories on and turns off word, target and
                    // IP filtering.
                    if (search != null)
                    {
                        foreach (KeyValuePair<string, string> dic in search)
                        {
                            Logger.DebugLogging(l, string.Format("Key=[{0}], Value=[{1}]",
                                dic.Key, dic.Value != null ? dic.Value : "null"));
                        }
                    }

                    // Search specified word is ON/OFF
                    bool searchUser = true;
                    bool searchPolicy = true;
                    bool searchSystem = true;
                    bool isDaoRead = false;
                    bool isEventNumber = false;
                    string sTargetInformation = null;
                    string sTargetIPAddress = null;

                    // creating return value
                    ManagementLogHistoryCollection returnValue = new ManagementLogHistoryCollection();
                    // A category is switched off by any value other than "ON" in any letter case,
                    // for example "off" or "1". A missing key leaves the category on.
                    if (search != null && search.ContainsKey("UserEvent"))
                    {
                        if (search["UserEvent"].ToUpper() != "ON")
                        {
                            searchUser = false;
                        }
                        Logger.DebugLogging(l, "search: userEvent is " + searchUser.ToString());
                    }
                    if (search != null && search.ContainsKey("PolicyEvent"))
                    {
                        if (search["PolicyEvent"].ToUpper() != "ON")
                        {
                            searchPolicy = false;
                        }
                        Logger.DebugLogging(l, "search: policyEvent is " + searchPolicy.ToString());
                    }
                    if (search != null && search.ContainsKey("SystemEvent"))
                    {
                        if (search["SystemEvent"].ToUpper() != "ON")
                        {
                            searchSystem = false;
                        }
                        Logger.DebugLogging(l, "search: systemEvent is " + searchSystem.ToString());
                    }
                    // The target filter is trimmed. If it is empty after trimming, it applies no
                    // filter, because the later comparison is skipped for null or empty.
                    if (search != null && search.ContainsKey("TargetInformation"))
                    {
                        sTargetInformation = search["TargetInformation"];
                        sTargetInformation = sTargetInformation.Trim();
                        Logger.DebugLogging(l, "search: TargetInformation is " + sTargetInformation);
                    }
                    // The IP filter is kept as trimmed text here and is parsed only when rows are
                    // compared.
                    if (search != null && search.ContainsKey("TargetIPAddress"))
                    {
                        sTargetIPAddress = search["TargetIPAddress"];
                        sTargetIPAddress = sTargetIPAddress.Trim();
                        Logger.DebugLogging(l, "search: TargetIPAddress is " + sTargetIPAddress);
                    }
                    // the key is invalid character or event number or job id
                    if (search != null && search.ContainsKey("SearchKey") && !string.IsNullOrEmpty(search["SearchKey"]))
                    {
                        // A key that doesn't begin with SY, RE, UC or DE (in any case) is treated
                        // as a job number and sets isEventNumber. Despite that flag's name, it
                        // selects job-number matching below. Such a key must pass
                        // Utility.IsFreeString with the pattern "[0-9-]", otherwise an empty
                        // collection is returned at once.
                        if (!search["SearchKey"].ToUpper().StartsWith("SY")
                            && !search["SearchKey"].ToUpper().StartsWith("RE")
                            && !search["SearchKey"].ToUpper().StartsWith("UC")
                            && !search["SearchKey"].ToUpper().StartsWith("DE"))
                        {
                            isEventNumber = true;
                            if (!Utility.IsFreeString(search["SearchKey"], "[0-9-]"))
                            {
                                Logger.DebugLogging(l, string.Format("the searchkey ({0}) is ineffective ",
                                         search["SearchKey"].ToString()));
                                return new ManagementLogHistoryCollection();
                            }
                        }
                        // isDaoRead marks that a search word is active; it decides both how the
                        // date window is built and whether rows are matched against the word.
                        isDaoRead = true;
                        Logger.DebugLogging(l, "search: seachKey is " + isDaoRead.ToString());
                        Logger.DebugLogging(l, "      : seach word is " + search["SearchKey"].ToString());
                    }

                    // All reads below share one transaction, so the window lookups, the main
                    // enumeration and the no-more-data probe use the same connection scope.
                    using (var tran = Cmdb.Default.GetTransaction())
                    {
                        ManagementLogHistory managementLogHistoryById = null;
                        var dao = tran.GetDao<Dao.ManagementLogHistory>();
                        DateTime dataLimitPosition = new DateTime();
                        DateTime dataLimitPositionOther = new DateTime();
                        // Starts as 0 and is always replaced by one of the two branches before the
                        // enumeration uses it.
                        SortOrder sortOrderSpec = 0;

                        // search key is not null, guid is no value, specify it by event ID, job id, or the part of string them.
                        if (isDaoRead && Guid.Empty == guid)
                        {
                            // adjustRange records whether a matching event history row was found
                            // to centre the window on.
                            bool adjustRange = false;
                            var evdao = tran.GetDao<Dao.EventHistory>();

                            if (isEventNumber)
                            {
                                // Only the part before the first hyphen is looked up, so "1234-5"
                                // searches job number "1234". Each match overwrites the window, so
                                // the last match wins: from 10 minutes before its AcceptDate to 10
                                // minutes after its JobUpdateDate.
                                string[] splitKey = search["SearchKey"].Split('-');
                                foreach (EventHistory eh in evdao.EnumerateByJobNumber(splitKey[0]))
                                {
                                    dataLimitPosition = eh.JobUpdateDate.AddMinutes(10);
                                    dataLimitPositionOther = eh.AcceptDate.AddMinutes(-10);
                                    adjustRange = true;
                                }
                            }
                            else
                            {
                                // For event numbers, the first match sets the window and
                                // adjustRange. A second match resets adjustRange to false and
                                // breaks, so the window is built only when exactly one event
                                // matches. With two or more, the call returns an empty collection
                                // below.
                                foreach (EventHistory eh in
                                    evdao.EnumerateByEventNumber(search["SearchKey"]))
                                {
                                    dataLimitPosition = eh.JobUpdateDate.AddMinutes(10);
                                    dataLimitPositionOther = eh.OccurredDate.AddMinutes(-10);
                                    if (adjustRange)
                                    {
                                        adjustRange = false;
                                        break;
                                    }
                                    adjustRange = true;
                                }
                            }
                            // Reached with adjustRange false when nothing matched, or when more
                            // than one event number matched; either way the result is empty.
                            if (!adjustRange)
                            {
                                Logger.DebugLogging(l, string.Format("no job id or event number which is in agreement with the specified word ({0}).",
                                         search["SearchKey"].ToString()));
                                return new ManagementLogHistoryCollection();
                            }
                            // The window inverts when the update date is more than 20 minutes
                            // before the accept or occurred date. For example, update 09:00 and
                            // accept 09:30 give an upper bound of 09:10 and a lower bound of
                            // 09:20. In that case the window opens to the full DateTime range
                            // instead.
                            if (dataLimitPosition < dataLimitPositionOther)
                            {
                                dataLimitPosition = DateTime.MaxValue;
                                dataLimitPositionOther = DateTime.MinValue;
                                Logger.DebugLogging(l, "change to all search : start time replace end time.");
                            }
                            // In this branch days is neither range-checked nor normalised, so 0
                            // yields ascending order and also skips the later no-more-data probe,
                            // which needs days below zero.
                            sortOrderSpec = days < 0 ? SortOrder.Descending : SortOrder.Ascending;
                        }
                        else
                        {
                            // With a reference guid, the row must exist, or ArgumentException is
                            // thrown with "Log" as the message argument. The row's EntryDate then
                            // becomes the anchor, overriding any dateTime the caller passed.
                            if (Guid.Empty != guid)
                            {
                                managementLogHistoryById = dao.Read(guid);
                                if (null == managementLogHistoryById)
                                {
                                    Logger.DebugLogging(l, "managementLogHistoryById is not found.");
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageSpecifyNotFound,
                                            "Log"));
                                }

                                dateTime = managementLogHistoryById.EntryDate;
                            }
                            else if (DateTime.MaxValue != dateTime)
                            {
                                if (dateTime < LowerLimitOfDateTime)
                                {
                                    // dateTime is too old
                                    throw new ArgumentException(
                                        string.Format(
                                            CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageNoMoreData));
                                }
                                else if (UpperLimitOfDateTime < dateTime)
                                {
                                    return new ManagementLogHistoryCollection();
                                }
                            }

                            // The date checks run first, so a too-old date reports no more data
                            // even when days is also out of range.
                            if (LimitOfDays < Math.Abs(days))
                            {
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                        "days"));
                            }

                            // A zero day count is treated as one day backward, so the window is
                            // never empty and descending order is used.
                            if (days == 0)
                            {
                                days = -1;
                                Logger.DebugLogging(l, "modify days  : 0 -> -1");
                            }

                            // For the latest page, the window runs from now minus |days| days up
                            // to DateTime.MaxValue whatever the sign. The sign then only picks the
                            // sort order; for example, days = 3 lists the last three days oldest
                            // first.
                            if (DateTime.MaxValue == dateTime)
                            {
                                dataLimitPosition = DateTime.MaxValue;
                                dataLimitPositionOther = DateTime.UtcNow.AddDays(-Math.Abs(days));
                            }
                            else
                            {
                                // Otherwise the window spans |days| days on one side of the anchor
                                // T. days = -2 gives T-2d to T, and days = 2 gives T to T+2d. The
                                // first variable is always the upper bound and the second the
                                // lower, matching the argument order of Enumerate.
                                dataLimitPosition = days < 0 ? dateTime : dateTime.AddDays(days);
                                dataLimitPositionOther = days < 0 ? dateTime.AddDays(days) : dateTime;
                            }

                            sortOrderSpec = days < 0 ? SortOrder.Descending : SortOrder.Ascending;
                        }

                        // Privilege confirmation
                        List<string> targetNames = UserManagement.GetLogOnUserAndChildUserNameList(tran);
                        foreach (Model.ManagementLogHistory managementLogHistory in
                            dao.Enumerate(
                                level,
                                dataLimitPosition,
                                dataLimitPositionOther,
                                sortOrderSpec))
                        {
                            // Rows sharing the reference's EntryDate are ordered by
                            // EventReferenceNumber: a row is skipped when days times the
                            // comparison is negative. With days < 0, rows with a larger reference
                            // number are skipped; with days > 0, smaller ones are skipped. The
                            // reference row itself (comparison 0) is kept. The guid check
                            // guarantees managementLogHistoryById was read.
                            if (guid != Guid.Empty && managementLogHistory.EntryDate == managementLogHistoryById.EntryDate)
                            {
                                if (days * managementLogHistory.EventReferenceNumber.CompareTo(
                                    managementLogHistoryById.EventReferenceNumber) < 0)
                                {
                                    continue;
                                }
                            }

                            // userEvent setting level check
                            if (String.IsNullOrEmpty(managementLogHistory.EventIndividualNumber)
                                || ((searchUser
                                    || !managementLogHistory.EventIndividualNumber.StartsWith("UC"))
                                && (searchPolicy
                                    || !managementLogHistory.EventIndividualNumber.StartsWith("RE"))
                                && (searchSystem
                                    || !managementLogHistory.EventIndividualNumber.StartsWith("SY"))))
                            {
                                // Search specified word
                                if (!isDaoRead
                                    || ((!isEventNumber
                                        || (managementLogHistory.JobNumber != null
                                            && managementLogHistory.JobNumber.ToUpper().StartsWith(search["SearchKey"].ToUpper())))
                                    && (isEventNumber
                                        || String.IsNullOrEmpty(managementLogHistory.EventIndividualNumber)
                                        || managementLogHistory.EventIndividualNumber.ToUpper().Equals(search["SearchKey"].ToUpper()))))
                                {
                                    if (targetNames == null || targetNames.Contains(managementLogHistory.TargetInformation))
                                    {
                                        // The target name filter is an exact match apart from
                                        // case, using current-culture comparison; it is not a
                                        // substring search.
                                        if (String.IsNullOrEmpty(sTargetInformation) || string.Equals(sTargetInformation, managementLogHistory.TargetInformation, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            // With an IP filter, rows without an address are
                                            // dropped. If the filter text doesn't parse as an
                                            // IPAddress, every row fails the check, so the page
                                            // comes back empty.
                                            if (!String.IsNullOrEmpty(sTargetIPAddress))
                                            {
                                                if (managementLogHistory.TargetIPAddress == null)
                                                {
                                                    continue;
                                                }
                                                IPAddress ip = null;
                                                if (!(IPAddress.TryParse(sTargetIPAddress, out ip)
                                                    && ip.Equals(managementLogHistory.TargetIPAddress)))
                                                {
                                                    continue;
                                                }
                                            }
                                            // Rows are added in enumeration order, so the result
                                            // follows sortOrderSpec, and enumeration stops once
                                            // 100 rows are collected.
                                            returnValue.Add(managementLogHistory);

                                            // count over is 100
                                            if (returnValue.Count >= 100)
                                            {
                                                break;
                                            }
                                        } 
                                    }
                                }
                            }
                        }

                        // no more data to return
                        if (returnValue.Count == 0 && days < 0)
                        {
                            bool remaining = false;
                            foreach (Model.ManagementLogHistory mlh in
                                dao.Enumerate(
                                   level,
                                   dataLimitPositionOther,
                                   DateTime.MinValue,
                                   sortOrderSpec))
                            {
                                remaining = true;
                                break;
                            }
                            if (!remaining)
                            {
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageNoMoreData));
                            }
                        }
                    }
                    Logger.DebugLogging(l, string.Format("count : {0}", returnValue.Count.ToString()));
                    return returnValue;
                });
        }

        /// <summary>
        /// Enumerate job detail with the last update time
        /// </summary>
        /// <param name="lastUpdateTime">Last time that the job result is updated.</param>
        /// <returns>The JobDetail sequence.</returns>
        public JobDetail[] EnumerateJobDetailLastUpdate(DateTime lastUpdateTime)
        {
            // Returns jobs whose update date is at or after lastUpdateTime, limited to what the
            // logged-on user may see, as an array of at most 100 entries.
            return (JobDetail[])TryInvokeUsers(
                delegate()
                {
                    // Unlike EnumerateLogHistory, entry and count tracing here depend on the
                    // isDebugLog field.
                    if (this.isDebugLog)
                    {
                        Logger.DebugLogging(DLevel.DEBUGENTER,
                        "lastUpdateTime  : " + lastUpdateTime.ToLocalTime().ToString());
                    }
                    List<JobDetail> returnValue = new List<JobDetail>();

                    using (var tran = Cmdb.Default.GetTransaction())
                    {
                        var evdao = tran.GetDao<Dao.EventHistory>();
                        var aevdao = tran.GetDao<Dao.EventAction>();

                        // Privilege confirmation
                        List<string> targetNames = UserManagement.GetLogOnUserAndChildUserNameList(tran);
                        JobDetail jobDetail;

                        // The upper bound comes first and the lower bound second, as in the other
                        // window reads. Ascending order means that when more than 100 jobs
                        // qualify, the earliest updated ones are returned.
                        foreach (EventHistory eventHistory in
                            evdao.EnumerateByJobUpdateDate(DateTime.MaxValue,
                                lastUpdateTime,
                                SortOrder.Ascending))
                        {
                            // Rows without a job number are skipped, and so are jobs whose
                            // Situation is exactly "Started". This comparison is case-sensitive,
                            // unlike the uppercased one in EnumerateJobDetail.
                            if (!string.IsNullOrEmpty(eventHistory.JobNumber)
                                && eventHistory.Situation != "Started")
                            {
                                if (targetNames == null || targetNames.Contains(eventHistory.TargetInformation))
                                {
                                    // Each qualifying job gets its event actions through a
                                    // separate EventAction enumeration, so the number of DAO reads
                                    // grows with the number of jobs returned.
                                    jobDetail = new JobDetail(eventHistory);
                                    foreach (EventAction ea in
                                        aevdao.Enumerate(eventHistory))
                                    {
                                        jobDetail.EventActionList.Add(ea);
                                    }

                                    returnValue.Add(jobDetail);

                                    // count over is 100
                                    if (returnValue.Count >= 100)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (this.isDebugLog)
                    {
                        Logger.DebugLogging(DLevel.DEBUGENTER,
                            string.Format("count : {0}", returnValue.Count.ToString()));
                    }

                    // The array is built after the transaction is disposed; the JobDetail objects
                    // keep the actions already copied into them.
                    return returnValue.ToArray();
                });
        }

        /// <summary>
        /// Enumerate JobDetail.
        /// </summary>
        /// <returns>JobDetailList</returns>
        public JobDetail[] EnumerateJobDetail(Guid guid, DateTime dateTime, int days, Dictionary<string, string> search)
        {
            // Pages job history the same way EnumerateLogHistory pages log rows, but anchored on
            // AcceptDate and JobNumber, with no word search and with an extra dashboard mode.
            return (JobDetail[])TryInvokeUsers(
                delegate()
                {
                    DLevel l = DLevel.DEBUGENTER;
                    if (this.isDebugLog)
                    {
                        Logger.DebugLogging(l, "guid  : " + guid.ToString());
                        Logger.DebugLogging(l, string.Format("dateTime  : {0}",
                            dateTime.ToLocalTime().ToString("yyyy/MM/dd hh:mm:ss.fff")));
                        Logger.DebugLogging(l, "days  : " + days.ToString());
                    }
                    // creating return value
                    List<JobDetail> returnValue = new List<JobDetail>();

                    // Search specified word is ON/OFF
                    bool isDashboardDisplay = false;
                    bool searchUser = true;
                    bool searchPolicy = true;
                    bool searchSystem = true;
                    // Dashboard mode is on only for the value "TRUE" in any letter case; any other
                    // value or a missing key leaves it off.
                    if (search != null && search.ContainsKey("Dashboard"))
                    {
                        if (search["Dashboard"].ToUpper() == "TRUE")
                        {
                            isDashboardDisplay = true;
                        }
                        if (this.isDebugLog)
                        {
                            Logger.DebugLogging(l, "search: dashboard is " + isDashboardDisplay.ToString());
                        }
                    }
                    // Category switches follow the same rule as in EnumerateLogHistory: only a
                    // value other than "ON" turns a category off.
                    if (search != null && search.ContainsKey("UserEvent"))
                    {
                        if (search["UserEvent"].ToUpper() != "ON")
                        {
                            searchUser = false;
                        }
                        if (this.isDebugLog)
                        {
                            Logger.DebugLogging(l, "search: userEvent is " + searchUser.ToString());
                        }
                    }
                    if (search != null && search.ContainsKey("PolicyEvent"))
                    {
                        if (search["PolicyEvent"].ToUpper() != "ON")
                        {
                            searchPolicy = false;
                        }
                        if (this.isDebugLog)
                        {
                            Logger.DebugLogging(l, "search: policyEvent is " + searchPolicy.ToString());
                        }
                    }
                    if (search != null && search.ContainsKey("SystemEvent"))
                    {
                        if (search["SystemEvent"].ToUpper() != "ON")
                        {
                            searchSystem = false;
                        }
                        if (this.isDebugLog)
                        {
                            Logger.DebugLogging(l, "search: systemEvent is " + searchSystem.ToString());
                        }
                    }

                    using (var tran = Cmdb.Default.GetTransaction())
                    {
                        var evdao = tran.GetDao<Dao.EventHistory>();

                        EventHistory eventHistoryById = null;
                        // The reference job must exist, or ArgumentException is thrown with "Job".
                        // Its AcceptDate replaces any dateTime passed in.
                        if (Guid.Empty != guid)
                        {
                            eventHistoryById = evdao.Read(guid);
                            if (null == eventHistoryById)
                            {
                                Logger.DebugLogging(l, "eventHistoryById is not found.");
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                                        "Job"));
                            }

                            dateTime = eventHistoryById.AcceptDate;
                        }
                        else if (DateTime.MaxValue != dateTime)
                        {
                            if (this.isDebugLog)
                            {
                                Logger.DebugLogging(l, "dateTime is not MaxValue");
                            }
                            // A too-old date is logged at INFO level with the lower limit before
                            // the no-more-data exception is thrown.
                            if (dateTime < LowerLimitOfDateTime)
                            {
                                Logger.DebugLogging(DLevel.INFO, string.Format("dateTime < {0}",
                                    LowerLimitOfDateTime.ToLocalTime().ToString("yyyy/MM/dd hh:mm:ss.fff")));
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageNoMoreData));
                            }
                            else if (UpperLimitOfDateTime < dateTime)
                            {
                                // A date past the upper limit returns the still-empty list as an
                                // array rather than throwing.
                                Logger.DebugLogging(l, "dateTime is UpperLimitOfDateTime");
                                return returnValue.ToArray();
                            }
                        }

                        // The days limit and the 0 to -1 change work exactly as in
                        // EnumerateLogHistory, and the window bounds below are built the same way.
                        if (LimitOfDays < Math.Abs(days))
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                    "days"));
                        }

                        if (days == 0)
                        {
                            days = -1;
                            Logger.DebugLogging(l, "modify days  : 0 -> -1");
                        }

                        DateTime dataLimitPosition = new DateTime();
                        DateTime dataLimitPositionOther = new DateTime();
                        if (DateTime.MaxValue == dateTime)
                        {
                            dataLimitPosition = DateTime.MaxValue;
                            dataLimitPositionOther = DateTime.UtcNow.AddDays(-Math.Abs(days));
                        }
                        else
                        {
                            dataLimitPosition = days < 0 ? dateTime : dateTime.AddDays(days);
                            dataLimitPositionOther = days < 0 ? dateTime.AddDays(days) : dateTime;
                        }

                        var aevdao = tran.GetDao<Dao.EventAction>();
                        SortOrder sortOrderSpec = days < 0 ? SortOrder.Descending : SortOrder.Ascending;

                        // The dashboard period is in minutes and defaults to
                        // dashboardDisplayFinJobWaitTime. A GeneralParameter stored under
                        // DashboardDisplayPeriodKey overrides it when the value parses as a
                        // double. double.TryParse sets its output to 0 on failure, so the reset is
                        // needed to avoid a zero period from bad text. A missing or empty
                        // parameter keeps the default.
                        double dashboardDisplayPeriod = dashboardDisplayFinJobWaitTime;
                        if (isDashboardDisplay)
                        {
                            var gpdao =
                                tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                            var glpm = gpdao.Read(DashboardDisplayPeriodKey);
                            if (glpm != null
                                && !string.IsNullOrEmpty(glpm.Value)
                                && !double.TryParse(glpm.Value, out dashboardDisplayPeriod))
                            {
                                dashboardDisplayPeriod = dashboardDisplayFinJobWaitTime;
                            }
                            if (isDebugLog)
                            {
                                Logger.DebugLogging(DLevel.DEBUG,
                                    string.Format("Dashboard Display Period : {0}", dashboardDisplayPeriod.ToString()));
                            }
                        }
                        // The cutoff is computed in every mode but used only in dashboard mode.
                        // Math.Abs makes a negative setting act like a positive one; for example,
                        // 30 gives now minus 30 minutes.
                        DateTime lastDashboardDisplayTime = DateTime.UtcNow.AddMinutes(-Math.Abs(dashboardDisplayPeriod));

                        // Privilege confirmation
                        List<string> targetNames = UserManagement.GetLogOnUserAndChildUserNameList(tran);
                        int actionNumber = 0;
                        foreach (EventHistory eventHistory in
                            evdao.EnumerateByAcceptDate(
                                dataLimitPosition,
                                dataLimitPositionOther,
                                sortOrderSpec))
                        {
                            // Event history rows without a job number are not jobs and are never
                            // returned.
                            if (!string.IsNullOrEmpty(eventHistory.JobNumber))
                            {
                                // In dashboard mode, jobs still in "Started" are always shown.
                                // Jobs in any other situation are dropped once their last update
                                // is older than the cutoff.
                                if (isDashboardDisplay
                                    && eventHistory.Situation.ToUpper() != "Started".ToUpper())
                                {
                                    if (eventHistory.JobUpdateDate.CompareTo(lastDashboardDisplayTime) < 0)
                                    {
                                        continue;
                                    }
                                }

                                // For rows sharing the reference's AcceptDate, job numbers decide
                                // the order, using string comparison rather than numeric, so "10"
                                // sorts before "9". The test uses <= 0, so the reference job
                                // itself is excluded. With days = -1 and reference "0005", "0006"
                                // and "0005" are skipped and "0004" is kept.
                                if (guid != Guid.Empty && eventHistory.AcceptDate == eventHistoryById.AcceptDate)
                                {
                                    if (days * eventHistory.JobNumber.CompareTo(eventHistoryById.JobNumber) <= 0)
                                    {
                                        continue;
                                    }
                                }

                                // userEvent setting level check
                                if (String.IsNullOrEmpty(eventHistory.EventNumber)
                                    || ((searchUser
                                        || !eventHistory.EventNumber.StartsWith("UC"))
                                    && (searchPolicy
                                        || !eventHistory.EventNumber.StartsWith("RE"))
                                    && (searchSystem
                                        || !eventHistory.EventNumber.StartsWith("SY"))))
                                {
                                    if (targetNames == null || targetNames.Contains(eventHistory.TargetInformation))
                                    {
                                        JobDetail jobDetail = new JobDetail(eventHistory);
                                        foreach (EventAction eventAction in
                                            aevdao.Enumerate(eventHistory))
                                        {
                                            jobDetail.EventActionList.Add(eventAction);
                                        }

                                        returnValue.Add(jobDetail);
                                        // actionNumber totals event actions across the returned
                                        // jobs. Enumeration stops at 100 jobs or once the total
                                        // reaches MaxEventActionNumbers, and the job that crosses
                                        // the limit is still included.
                                        actionNumber += jobDetail.EventActionList.Count;

                                        // count over is 100
                                        if (returnValue.Count >= 100 || actionNumber >= MaxEventActionNumbers)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                        }

                        // no more data to return
                        if (returnValue.Count == 0 && days < 0 && !isDashboardDisplay)
                        {
                            bool remaining = false;
                            foreach (EventHistory eh in
                                evdao.EnumerateByAcceptDate(
                                    dataLimitPositionOther,
                                    DateTime.MinValue,
                                    sortOrderSpec))
                            {
                                if (!string.IsNullOrEmpty(eh.JobNumber))
                                {
                                    remaining = true;
                                    break;
                                }
                            }
                            if (!remaining)
                            {
                                Logger.DebugLogging(l, "no more data to return");
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageNoMoreData));
                            }
                        }
                    }
                    if (this.isDebugLog)
                    {
                        Logger.DebugLogging(l, string.Format("count : {0}", returnValue.Count.ToString()));
                    }
                    return returnValue.ToArray();
                });
        }

        /// <summary>
        /// EnumerateEventActionParameterByEventActionIdentifier
        /// </summary>
        /// <param name="eventActionIdentifier">EventActionIdentifier</param>
        /// <returns>EventActionParameterCollection</returns>
        public EventActionParameterCollection EnumerateEventActionParameterByEventActionIdentifier(Guid eventActionIdentifier)
        {
            return (EventActionParameterCollection)TryInvokeUsers(
                delegate()
                {
                    // guid null check
                    if (eventActionIdentifier == Guid.Empty)
                    {
                        throw new ArgumentNullException("eventActionIdentifier");
                    }
                    List<EventActionParameter> listEventActionParameter = new List<EventActionParameter>();
                    using (var tran = Cmdb.Default.GetTransaction())
                    {
                        var eaPramdao = tran.GetDao<Dao.EventActionParameter>();

                        // EventActionParameter List
                        foreach (EventActionParameter eaparam
                            in eaPramdao.Enumerate())
                        {
                            if (eaparam.EventActionId == eventActionIdentifier)
                            {
                                listEventActionParameter.Add(eaparam);
                            }
                        }
                    }
                    // Sorting EventActionParameter
                    listEventActionParameter.Sort(new EventActionParameterComparerByEventActionId());

                    EventActionParameterCollection returnValue = new EventActionParameterCollection();
                    foreach (EventActionParameter e in listEventActionParameter)
                    {
                        returnValue.Add(e);
                    }
                    return returnValue;
                });
        }
        #endregion
    }
}
