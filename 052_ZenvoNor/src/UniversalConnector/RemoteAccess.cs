/*
 * Wraps a WCF client proxy to a remote server and turns the server's model objects (groups, server
 * definitions, machines, parts, managers, datacenters) into the caller-facing result types such as
 * GroupId, HostId, ServerInfo1, PvmServerStatus, PvmVIVm and PvmModuleLinkId. The expected call
 * order is: construct, which reads UC_Client.cfg to decide whether debug logging is on; Connect,
 * which only builds the proxy and points it at the host; AdvanceLogin, which opens the channel and
 * logs on; then any number of queries; and finally AdvanceLogout and Disconnect. All state is
 * shared through the single ucProxy field and the debug-log settings, and each query first checks
 * that the proxy is in the Opened state. Service exceptions are caught, written to the debug log
 * by ExceptionLog and turned into a null or false result. A large set of members marked Obsolete
 * make no service call and only log their name before returning fixed values.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Xml;
using System.Threading;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Parts = ZenvoNor.Model.Parts;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using DomainDefinition = ZenvoNor.Model.DomainDefinition;


namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Each query method looks at ucProxy.State before doing anything, so data can only be fetched
    /// between a successful AdvanceLogin, which opens the channel, and Disconnect or a fault.
    /// Before that point those methods log an "NG: not Connection." line and return null or false.
    /// </summary>
    public class RemoteAccess
    {
        /// <summary>
        /// Directory in which UC_Client.cfg was found, or null if it was not found anywhere. It is
        /// also the prefix for the debug log file names, and it is joined to them by plain string
        /// concatenation with no separator added.
        /// </summary>
        public string CfgDir;
        /// <summary>
        /// Stays false unless CfgLoad reads a Log element whose text is exactly "true"; DBCLog
        /// writes nothing while it is false.
        /// </summary>
        private bool DebugLog = false;
        /// <summary>
        /// Path of the log file DBCLog appends to; it is set only together with DebugLog.
        /// </summary>
        private string DebugLogFile;
        /// <summary>
        /// Rollover target: when DebugLogFile grows past the size limit, DBCLog moves it to this
        /// path, replacing any earlier copy.
        /// </summary>
        private string DebugLogFileB;
        /// <summary>
        /// Null until Connect runs; each Connect call assigns a new proxy to this field.
        /// </summary>
        private UniversalConnectorServerClient ucProxy;

        /// <summary>
        /// Returns the raw client so callers can reach service operations this class does not wrap.
        /// It returns null before Connect and is not checked for the Opened state.
        /// </summary>
        public UniversalConnectorServerClient Proxy
        {
            get
            {
                return ucProxy;
            }
        }


		#region Initialize Constructor
        /// <summary>
        /// Loading the configuration first means the debug-log flags are settled before any other
        /// method calls DBCLog.
        /// </summary>
        public RemoteAccess()
        {
            CfgLoad();
        }

        /// <summary>
        /// Probes candidate directories in a fixed order and stops at the first one that contains
        /// UC_Client.cfg: the relative ".\" folder, the current directory, then the AppDomain base,
        /// dynamic and relative-search directories, and finally the setup's ApplicationBase and
        /// DynamicBase. Each candidate is joined to the file name by plain concatenation. Every
        /// exception, from probing or from parsing, is swallowed, so a missing or broken file
        /// simply leaves logging off.
        /// </summary>
        internal void CfgLoad()
        {
            try
            {
                // The file name is fixed; only the directory varies between candidates.
                string cfgFile = "UC_Client.cfg";
                string dir = null;

                // A relative path, so it is resolved against the process's current working
                // directory at call time.
                if (File.Exists(@".\" + cfgFile))
                {
                    dir = @".\";
                }
                else if (File.Exists(Environment.CurrentDirectory + cfgFile))
                {
                    dir = Environment.CurrentDirectory;
                }
                else
                {
                    // The AppDomain supplies the remaining candidate directories once the two
                    // working-directory probes fail.
                    AppDomain dom = AppDomain.CurrentDomain;
                    // The setup object is read only for the last two candidates, ApplicationBase
                    // and DynamicBase.
                    AppDomainSetup setup = dom.SetupInformation;
                    if (dom.BaseDirectory != null && File.Exists(dom.BaseDirectory + cfgFile))
                    {
                        dir = dom.BaseDirectory;
                    }
                    else if (dom.BaseDirectory != null && File.Exists(dom.BaseDirectory + cfgFile))
                    {
                        dir = dom.BaseDirectory;
                    }
                    else if (dom.DynamicDirectory != null && File.Exists(dom.DynamicDirectory + cfgFile))
                    {
                        dir = dom.DynamicDirectory;
                    }
                    else if (dom.RelativeSearchPath != null && File.Exists(dom.BaseDirectory + dom.RelativeSearchPath + cfgFile))
                    {
                        dir = dom.BaseDirectory + dom.RelativeSearchPath;
                    }
                    else if (setup.ApplicationBase != null && File.Exists(setup.ApplicationBase + cfgFile))
                    {
                        dir = setup.ApplicationBase;
                    }
                    else if (setup.DynamicBase != null && File.Exists(setup.DynamicBase + cfgFile))
                    {
                        dir = setup.DynamicBase;
                    }
                }

                // CfgDir is assigned even when no candidate matched, in which case it becomes
                // null.
                CfgDir = dir;
                // Examples: a dir of ".\" gives ".\UC_Client.cfg"; a null dir gives just
                // "UC_Client.cfg", because C# treats a null operand of string concatenation as
                // empty, so the check below falls back to the current directory.
                cfgFile = dir + cfgFile;
                if (File.Exists(cfgFile))
                {
                    // The reader opens the file at this point; the Close after the inner try
                    // releases it again.
                    XmlTextReader reader = new XmlTextReader(cfgFile);
                    // Dropping whitespace nodes lets each Read step land on the next element, text
                    // or end tag rather than on formatting between elements.
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // This inner catch swallows XML errors so that execution continues to
                    // reader.Close and the file handle is released even when parsing fails.
                    try
                    {
                        // The outer loop only reacts to <configuration>; other nodes are skipped.
                        // A Log value other than the exact, case-sensitive string
                        // "true" leaves logging disabled.
                        while (!reader.EOF)
                        {
                            // IsStartElement moves past non-content nodes and tests the element
                            // name; the Read that follows steps inside the configuration element.
                            if (reader.IsStartElement("configuration"))
                            {
                                reader.Read();
                                while (!reader.EOF)
                                {
                                    // Only a Debug child of configuration is examined; every other
                                    // child is skipped as a whole subtree.
                                    if (reader.IsStartElement("Debug"))
                                    {
                                        reader.Read();
                                        while (!reader.EOF)
                                        {
                                            // The Log element's text is read with ReadString,
                                            // which concatenates its text content and leaves the
                                            // reader just past that text.
                                            if (reader.IsStartElement("Log"))
                                            {
                                                // When logging is switched on, both log paths are
                                                // CfgDir plus a fixed name. With CfgDir ".\" they
                                                // become ".\UC_Client_debug0.log" and
                                                // ".\UC_Client_debug1.log".
                                                if (reader.ReadString().Equals("true"))
                                                {
                                                    DebugLog = true;
                                                    DebugLogFile = CfgDir + "UC_Client_debug0.log";
                                                    DebugLogFileB = CfgDir + "UC_Client_debug1.log";
                                                }
                                            }
                                            else
                                            {
                                                // Any other node inside Debug is stepped over one
                                                // node at a time until an end tag is reached.
                                                reader.Read();
                                            }

                                            // The Debug loop ends at the first end-element node
                                            // the reader stands on, so no further Debug children
                                            // are read after that point.
                                            if (reader.NodeType == XmlNodeType.EndElement) break;
                                        }
                                    }
                                    else
                                    {
                                        // Skip moves past an element together with all of its
                                        // children, so unrelated sections are not walked node by
                                        // node.
                                        reader.Skip();
                                    }
                                }
                            }
                            else
                            {
                                // Nodes before or outside configuration, such as the XML
                                // declaration, are skipped the same way until EOF.
                                reader.Skip();
                            }
                        }
                    }
                    catch
                    {}

                    // Runs after both success and a swallowed parse error.
                    reader.Close();
                }
            }
            catch
            {}
        }
 
        public string GetVer()
        {
            Version _v = this.GetType().Assembly.GetName().Version;
            string ver = _v.Major.ToString() + "." + _v.Minor.ToString();
            DBCLog("GetVer()= {0}", ver);
            return ver;
        }
        #endregion

        #region Connect
        public virtual bool Connect(string host)
        {
            DBCLog("Connect({0})", host);
            try
            {
                // The string names the endpoint configuration the proxy is built from, which
                // supplies the binding; if that configuration cannot be found, the constructor
                // throws and Connect returns false.
                ucProxy = new UniversalConnectorServerClient("NetTcpBinding_IUniversalConnectorServer");
                // The address from the configuration is replaced here, so only the host name comes
                // from the caller while the port and path stay fixed.
                ucProxy.Endpoint.Address = new System.ServiceModel.EndpointAddress("net.tcp://" + host + ":26102/UniversalConnectorServer");

                return true;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return false;
            }
        }

        /// <summary>
        /// Closes an Opened channel gracefully and aborts a Faulted one; a proxy in any other
        /// state, such as Created after Connect without login, is left as it is. The ucProxy field
        /// is not cleared, so a later IsActive call reports false because of the state rather than
        /// a null proxy.
        /// </summary>
        public void Disconnect()
        {
             DBCLog("Disconnect()");
             try
             {
                 // Close lets the channel finish its shutdown handshake, which Abort would skip.
                 if (ucProxy != null && ucProxy.State == System.ServiceModel.CommunicationState.Opened)
                 {
                     ucProxy.Close();
                 }

                 // This test is separate from the first one, so a proxy that was already Faulted
                 // on entry is torn down with Abort instead of Close.
                 if (ucProxy != null && ucProxy.State == System.ServiceModel.CommunicationState.Faulted)
                 {
                     ucProxy.Abort();
                 }
             }
             catch ( Exception ex )
             {
                 // Any failure while closing is logged, and then the channel is aborted so that it
                 // is not left half-closed.
                 ExceptionLog ( ex );
                // No return
                 ucProxy.Abort();
             }
        }

        /// <summary>
        /// Only the Opened state counts as active: a proxy that has been built by Connect but not
        /// yet opened by AdvanceLogin returns false, and so do Closed and Faulted proxies.
        /// </summary>
        public bool IsActive()
        {
            DBCLog("IsActive()");
            if (ucProxy != null && ucProxy.State == System.ServiceModel.CommunicationState.Opened)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region AdvanceLogin, AdvanceLogout
        /// <summary>
        /// Requires Connect to have run. It sets Windows credentials, opens the channel and then
        /// calls LogOn. Any exception, whether from authentication, the network or the server, is
        /// logged and reported as false.
        /// </summary>
        public bool AdvanceLogin(string account, string pass)
        {
            if (ucProxy == null)
            {
                DBCLog("AdvanceLogin NG: not Connection.");
                return false ;
            }
            DBCLog("AdvanceLogin()");
            try
            {
                // Credentials have to be set before Open, because WCF does not allow client
                // credentials to be changed once the channel is open.
                ucProxy.ClientCredentials.Windows.ClientCredential.UserName = account;
                ucProxy.ClientCredentials.Windows.ClientCredential.Password = pass;
                // Opening moves the proxy to the Opened state that every query method checks for.
                ucProxy.Open();
                // The same account and password are also passed to the service's LogOn, together
                // with the fixed caller name "UC_CLIENT.DLL".
                ucProxy.LogOn(account, pass, "UC_CLIENT.DLL");
                return true;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return false;
            }
        }

        /// <summary>
        /// Calls LogOff only while the channel is Opened and leaves the channel itself open, so
        /// Disconnect is still needed afterwards to release it.
        /// </summary>
        public void AdvanceLogout()
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("AdvanceLogout NG: not Connection.");
                return ;
            }
            DBCLog("AdvanceLogout()");
            try
            {
                ucProxy.LogOff();
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
            }
        }
        #endregion

        #region Method to get group information
        /// <summary>
        /// Enumerates the top-level groups and expands each one through GetGroupIdDetail, which
        /// makes several more service calls per group. An empty server result gives an empty array;
        /// null means the proxy is not open or some call threw, in which case the groups already
        /// converted are discarded.
        /// </summary>
        public GroupId[] GetTopGroupIds()
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetTopGroupIds NG: not Connection.");
                return null;
            }

            DBCLog("GetTopGroupIds()");
            try
            {
                List<GroupId> l = new List<GroupId>();

                foreach (ServerGroup item in this.ucProxy.EnumerateGroupTop())
                {
                    GroupId g = this.GetGroupIdDetail(item);
                    l.Add(g);
                }

                return l.ToArray();
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists the direct subgroups of the given group, leaving out those whose type is Physical,
        /// VM or VMServer. A null group gives null. An id that does not parse as a GUID throws
        /// FormatException inside the try, which is logged and gives null.
        /// </summary>
        public GroupId[] GetSubGroupIds(GroupId group)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetSubGroupIds NG: not Connection.");
                return null;
            }

            DBCLog("GetSubGroupIds()");
            try
            {
                if (group == null)
                {
                    DBCLog("GetSubGroupIds Parameter error: group is null.");
                    return null ;
                }

                List<GroupId> l = new List<GroupId>();

                // The Guid constructor accepts the braced "B" form that GetGroupIdDetail writes,
                // so a GroupId returned by GetTopGroupIds can be passed back here unchanged.
                Guid id = new Guid(group.id);
                
                foreach (ServerGroup item in this.ucProxy.EnumerateSubgroup(id))
                {
                    // Groups of any other type, including Category and General, are kept.
                    if (item.Type != ServerGroupType.Physical && item.Type != ServerGroupType.VM && item.Type != ServerGroupType.VMServer)
                    {
                        GroupId g = this.GetGroupIdDetail(item);
                        l.Add(g);
                    }
                }

                return l.ToArray();
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Builds a GroupId from one ServerGroup and queries the server for the full path, the
        /// first subgroup, the first policy, the first load balancer, the domain definition and the
        /// host profile. It does no connection check and has no catch of its own, so any exception
        /// goes up to the calling public method.
        /// </summary>
        private GroupId GetGroupIdDetail(ServerGroup item)
        {
            GroupId g = new GroupId();
            // The "B" format gives 32 hex digits with hyphens, wrapped in braces; every id this
            // class returns uses this same form.
            g.id = item.Identifier.ToString("B");
            g.FullName = this.ucProxy.GetGroupFullPath(item.Identifier);
            g.groupName = item.Name;
            g.Discription = item.Description;
            // Only Category groups are marked DUMMY; every other group type gives NOT_DUMMY.
            g.dummy = (item.Type == ServerGroupType.Category) ? GroupId.dummyType.DUMMY : GroupId.dummyType.NOT_DUMMY;

            // Maps the operating-system type to a one-digit code string plus an OSType value; for
            // example, Linux gives "1" and LINUX. None and any value not listed both give an empty
            // string and UNKNOWN.
            switch (item.OperatingSystemType)
            {
                case OperatingSystemType.None:
                    g.PF = "";
                    g.OS = GroupId.OSType.UNKNOWN;
                    break;

                case OperatingSystemType.WindowsServer:
                    g.PF = "0";
                    g.OS = GroupId.OSType.WINDOWS;
                    break;

                case OperatingSystemType.Linux:
                    g.PF = "1";
                    g.OS = GroupId.OSType.LINUX;
                    break;

                case OperatingSystemType.Hpux:
                    g.PF = "2";
                    g.OS = GroupId.OSType.HP_UX;
                    break;

                case OperatingSystemType.WindowsClient:
                    g.PF = "3";
                    g.OS = GroupId.OSType.WINDOWS_CLIENT;
                    break;

                case OperatingSystemType.WindowsIpf:
                    g.PF = "4";
                    g.OS = GroupId.OSType.WINDOWS_IPF;
                    break;

                case OperatingSystemType.LinuxIpf:
                    g.PF = "5";
                    g.OS = GroupId.OSType.LINUX_IPF;
                    break;

                default:
                    g.PF = "";
                    g.OS = GroupId.OSType.UNKNOWN;
                    break;
            }

            // NOT_VIRTUAL is the default. A group of type VM is VIRTUAL directly; a General group
            // is VIRTUAL only when its first subgroup is a VM.
            g.Virtual = GroupId.VirtualType.NOT_VIRTUAL;
            if (item.Type == ServerGroupType.VM)
            {
                g.Virtual = GroupId.VirtualType.VIRTUAL;
            }
            else if (item.Type == ServerGroupType.General)
            {
                // Check first subgroup is VM.
                foreach (ServerGroup subItem in this.ucProxy.EnumerateSubgroup(item.Identifier))
                {
                    if (subItem.Type == ServerGroupType.VM)
                    {
                        g.Virtual = GroupId.VirtualType.VIRTUAL;
                    }
                    // The break is unconditional, so only the first subgroup is examined; a
                    // General group with no subgroups stays NOT_VIRTUAL.
                    break;
                }
            }

            // Only the GroupOnly search mode gives NOT_POOL; every other pool search mode gives
            // POOL.
            g.pool = item.PoolServerSearchMode == PoolRange.GroupOnly ? GroupId.PoolType.NOT_POOL : GroupId.PoolType.POOL;

            // Policy ...
            foreach (var p in this.ucProxy.EnumeratePolicyOfGroup(item.Identifier))
            {
                // Only the first policy returned is used; when the group has none, policy is not
                // assigned here.
                g.policy = p.Name;
                break;
            }

            // LoadBalancer ...
            foreach (var p in this.ucProxy.EnumerateLoadBalancerGroupByServerGroupId(item.Identifier))
            {
                // The same first-item rule as for the policy: only the first load-balancer group's
                // name is used.
                g.loadbalance = p.Name;
                break;
            }

            // Priority is passed on as text.
            g.priority = item.Priority.ToString();

            // Entries are appended in a fixed order: PASS, then WORKGROUP, DOMAIN, DOMAIN_ACC,
            // DOMAIN_PASS and DOMAIN_SUFFIX, then DNS_IP1 to DNS_IP3. Each entry appears only when
            // its source value is present.
            List<GroupId.networkData> n = new List<GroupId.networkData>();

            if (!string.IsNullOrEmpty(item.DefaultPassword))
            {
                GroupId.networkData nd = new GroupId.networkData();
                nd.type = GroupId.networkDataType.PASS;
                // For the default password only its presence is reported; data is set to an empty
                // string, so the password itself is not copied into the result.
                nd.data = "";
                n.Add(nd);
            }

            // When the group has no domain definition, all five domain-related entries are left
            // out.
            DomainDefinition domain = this.ucProxy.GetDomainDefinition(item.Identifier);
            if (domain != null)
            {
                if (!string.IsNullOrEmpty(domain.WorkgroupName))
                {
                    GroupId.networkData nd = new GroupId.networkData();
                    nd.type = GroupId.networkDataType.WORKGROUP;
                    nd.data = domain.WorkgroupName;
                    n.Add(nd);
                }

                if (!string.IsNullOrEmpty(domain.DomainName))
                {
                    GroupId.networkData nd = new GroupId.networkData();
                    nd.type = GroupId.networkDataType.DOMAIN;
                    nd.data = domain.DomainName;
                    n.Add(nd);
                }

                if (!string.IsNullOrEmpty(domain.Account))
                {
                    GroupId.networkData nd = new GroupId.networkData();
                    nd.type = GroupId.networkDataType.DOMAIN_ACC;
                    nd.data = domain.Account;
                    n.Add(nd);
                }

                if (!string.IsNullOrEmpty(domain.Password))
                {
                    GroupId.networkData nd = new GroupId.networkData();
                    nd.type = GroupId.networkDataType.DOMAIN_PASS;
                    // Like PASS, the domain password entry only signals that a password is set;
                    // its data stays empty.
                    nd.data = "";
                    n.Add(nd);
                }

                if (!string.IsNullOrEmpty(domain.Suffix))
                {
                    GroupId.networkData nd = new GroupId.networkData();
                    nd.type = GroupId.networkDataType.DOMAIN_SUFFIX;
                    nd.data = domain.Suffix;
                    n.Add(nd);
                }
            }

            // The host profile is looked up for the group itself, identified by
            // ElementType.ServerGroup.
            CustomProfile cp = this.ucProxy.GetHostProfile(ElementType.ServerGroup, item.Identifier);
            if (cp != null)
            {
                if (cp.NetworkCustomDefinitions != null)
                {
                    foreach (var d in cp.NetworkCustomDefinitions)
                    {
                        // Only the profile entry for NIC number 1 with a DNS name-server type is
                        // used; the break after it stops at the first such entry.
                        if (d.NicNumber == 1 && d.NameServerType == NameServerType.Dns)
                        {
                            // Each of the three addresses is optional on its own. For example, a
                            // primary and a tertiary address with no secondary give DNS_IP1 and
                            // DNS_IP3 entries but no DNS_IP2.
                            if (d.PrimaryIpAddress != null)
                            {
                                GroupId.networkData nd = new GroupId.networkData();
                                nd.type = GroupId.networkDataType.DNS_IP1;
                                nd.data = d.PrimaryIpAddress.ToString();
                                n.Add(nd);
                            }

                            if (d.SecondaryIpAddress != null)
                            {
                                GroupId.networkData nd = new GroupId.networkData();
                                nd.type = GroupId.networkDataType.DNS_IP2;
                                nd.data = d.SecondaryIpAddress.ToString();
                                n.Add(nd);
                            }

                            if (d.TertiaryIpAddress != null)
                            {
                                GroupId.networkData nd = new GroupId.networkData();
                                nd.type = GroupId.networkDataType.DNS_IP3;
                                nd.data = d.TertiaryIpAddress.ToString();
                                n.Add(nd);
                            }
                            break;
                        }
                    }
                }
            }

            // The network array is always set and is empty when no source value was present.
            g.network = n.ToArray();

            return g;
        }
        #endregion

        #region Method to get host information
        /// <summary>
        /// Returns the hosts of a group that are currently in use, meaning each one has both a
        /// machine and a running group. An id that is not a GUID throws FormatException, which is
        /// logged and gives null. A group with no hosts in use gives an empty array.
        /// </summary>
        public HostId[] GetHostIdFromGroupId(string id)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetHostIdFromGroupId NG: not Connection.");
                return null;
            }

            DBCLog("GetHostIdFromGroupId()");
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    DBCLog("GetHostIdFromGroupId Parameter error : id is null or empty.");
                    return null ;
                }

                List<HostId> l = new List<HostId>();

                Guid groupId = new Guid(id);

                foreach (ServerDefinition item in this.ucProxy.EnumerateServerDefinitionOfGroup(groupId))
                {
                    // Use in only
                    if (item.MachineId == Guid.Empty || item.RunningGroupId == Guid.Empty)
                    {
                        // A definition with an empty GUID in either field is skipped, so
                        // unassigned host definitions are not returned.
                        continue;
                    }

                    HostId h = new HostId();
                    h.id = item.Identifier.ToString("B");
                    h.hostName = item.HostName;
                    // The OS is passed on as the enum member's name text.
                    h.OperationSystem = item.OperatingSystem.ToString();

                    l.Add(h);
                }

                return l.ToArray();
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists the group's definitions that the server reports as unused. Unlike
        /// GetHostIdFromGroupId, it applies no machine or running-group filter of its own; the id
        /// parsing and null rules are the same.
        /// </summary>
        public HostId[] GetStandbyHostIdFromGroupId(string id)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetStandbyHostIdFromGroupId NG: not Connection.");
                return null;
            }

            DBCLog("GetStandbyHostIdFromGroupId()");
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    DBCLog("GetStandbyHostIdFromGroupId Parameter error : id is null or empty.");
                    return null ;
                }

                List<HostId> l = new List<HostId>();

                Guid groupId = new Guid(id);

                foreach (ServerDefinition item in this.ucProxy.EnumerateUnusedServerDefinitionOfGroup(groupId))
                {
                    HostId h = new HostId();
                    h.id = item.Identifier.ToString("B");
                    h.hostName = item.HostName;
                    h.OperationSystem = item.OperatingSystem.ToString();

                    l.Add(h);
                }

                return l.ToArray();
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Kept under the old misspelled name and only forwards to GetServerInformation.
        /// </summary>
        [Obsolete("typo. Use GetServerInformation()")]
        public ServerInfo1 GetServerInfomation(string hostName)
        {
            return GetServerInformation(hostName);
        }

        /// <summary>
        /// Get Server Information.
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        public ServerInfo1 GetServerInformation(string hostName)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetServerInformation NG: not Connection.");
                return null;
            }

            DBCLog("GetServerInformation()");
            try
            {
                if (string.IsNullOrEmpty(hostName))
                {
                    DBCLog("GetServerInformation Parameter error: hostName is null or empty.");
                    return null ;
                }

                ServerDefinition serverDef = null;

                // The full definition list is fetched and scanned on every call.
                foreach (ServerDefinition item in this.ucProxy.EnumerateServerDefinition())
                {
                    if (item.HostName == hostName)
                    {
                        serverDef = item;
                        break;
                    }
                }

                if (serverDef == null)
                {
                    return null;
                }

                // Not use in
                if (serverDef.MachineId == Guid.Empty)
                {
                    return null;
                }

                // The machine record holds the hardware details; the server definition only links
                // to it through MachineId.
                Machine machine = this.ucProxy.QueryMachine(serverDef.MachineId);
                if (machine == null)
                {
                    return null;
                }

                return GetServerInfo1(machine);
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Old misspelled name of the group-scoped overload; it only forwards.
        /// </summary>
        [Obsolete("typo. Use GetServerInformation()")]
        public ServerInfo1 GetServerInfomation(string hostName, string GroupFullname)
        {
            return GetServerInformation(hostName, GroupFullname);
        }

        /// <summary>
        /// Same as the single-argument overload, but it first resolves the group by its full path
        /// in the group view and searches only that group's definitions. This lets a host name that
        /// appears in more than one group be told apart.
        /// </summary>
        public ServerInfo1 GetServerInformation(string hostName, string GroupFullname)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetServerInformation NG: not Connection.");
                return null;
            }

            DBCLog("GetServerInformation()");
            try
            {
                if (string.IsNullOrEmpty(hostName))
                {
                    DBCLog("GetServerInformation Parameter error: hostName is null or empty.");
                    return null ;
                }

                if (string.IsNullOrEmpty(GroupFullname))
                {
                    DBCLog("GetServerInformation Parameter error: GroupFullname is null or empty.");
                    return null ;
                }

                // A path that resolves to no group gives null without a log line.
                ServerGroup group = this.ucProxy.QueryGroupByPath(ViewType.GroupView, GroupFullname);
                if (group == null)
                {
                    return null;
                }

                ServerDefinition serverDef = null;

                foreach (ServerDefinition item in this.ucProxy.EnumerateServerDefinitionOfGroup(group.Identifier))
                {
                    if (item.HostName == hostName)
                    {
                        serverDef = item;
                        break;
                    }
                }

                if (serverDef == null)
                {
                    return null;
                }

                // Not use in
                if (serverDef.MachineId == Guid.Empty)
                {
                    return null;
                }

                Machine machine = this.ucProxy.QueryMachine(serverDef.MachineId);
                if (machine == null)
                {
                    return null;
                }

                return GetServerInfo1(machine);
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Builds ServerInfo1 from a machine and its processor, memory and NIC parts, with one
        /// service call per part type. For a virtual machine that reports exactly one processor
        /// part, that part is repeated up to its Quantity; physical machines get one CPU entry per
        /// processor part as reported.
        /// </summary>
        private ServerInfo1 GetServerInfo1(Machine machine)
        {
            if (machine == null)
            {
                return null ;
            }
            
            ServerInfo1 info = new ServerInfo1();
            info.hostName = machine.Name;

            // MachineType is tested as bit flags, so a machine with other bits set alongside
            // VirtualMachine still counts as a virtual machine.
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine )
            {
                info.kind = PVMServerKind.VIRTUALMACHINE;
            }
            else
            {
                info.kind = PVMServerKind.PHYSICALSERVER;
            }
            
            info.HardwareID = machine.ProductName;
            info.Location = machine.Location;

            List<PvmCpu> cpuList = new List<PvmCpu>();
            Parts vmCpu = null;
            
            foreach (Parts item in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Processor))
            {
                PvmCpu cpu = new PvmCpu();
                cpu.Product = item.Name;
                cpu.Version = item.Version;
                cpu.Clock = item.Spec.ToString();
                cpuList.Add(cpu);

                // For a virtual machine this keeps the last processor part seen; it is used only
                // when exactly one part was returned.
                if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine )
                {
                    vmCpu = item;
                }
            }

            // Example: a VM with one processor part of Quantity 4 gets three more copies, from i=1
            // to 3, for four CPU entries in all. A Quantity of 0 or 1 adds nothing, and a VM with
            // two processor parts is left at two entries.
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine && cpuList.Count == 1 && vmCpu != null)
            {
                for (int i = 1; i < vmCpu.Quantity; i++ )
                {
                    PvmCpu cpu = new PvmCpu();
                    cpu.Product = vmCpu.Name;
                    cpu.Version = vmCpu.Version;
                    cpu.Clock = vmCpu.Spec.ToString();
                    cpuList.Add(cpu);
                }
            }
            
            info.CPU = cpuList.ToArray();
            
            List<PvmMem> memList = new List<PvmMem>();
            foreach (Parts item in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Memory))
            {
                PvmMem mem = new PvmMem();
                mem.Name = item.Name;
                // The part's Spec value is reported as the bank size, as text.
                mem.BankSize = item.Spec.ToString();

                memList.Add(mem);
            }
            info.Memory = memList.ToArray();

            List<PvmNic> nicList = new List<PvmNic>();
            foreach (Parts item in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic))
            {
                PvmNic nic = new PvmNic();
                // The NIC part's Address is reported as the MAC.
                nic.Mac = item.Address;
                nicList.Add(nic);
            }
            info.NIC = nicList.ToArray();

            return info;
        }
        #endregion

        #region Method to get status information
        /// <summary>
        /// Finds the host by name in the same way as GetServerInformation and then converts the
        /// machine's status fields with the private overload. The null results follow the same
        /// rules.
        /// </summary>
        public PvmServerStatus GetServerStatus(string hostname)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetServerStatus NG: not Connection.");
                return null;
            }

            DBCLog("GetServerStatus()");
            try
            {
                if (string.IsNullOrEmpty(hostname))
                {
                    DBCLog("GetServerStatus Parameter error: hostname is null or empty.");
                    return null ;
                }

                ServerDefinition serverDef = null;

                foreach (ServerDefinition item in this.ucProxy.EnumerateServerDefinition())
                {
                    if (item.HostName == hostname)
                    {
                        serverDef = item;
                        break;
                    }
                }

                if (serverDef == null)
                {
                    return null;
                }

                // Not use in
                if (serverDef.MachineId == Guid.Empty)
                {
                    return null;
                }

                Machine machine = this.ucProxy.QueryMachine(serverDef.MachineId);
                if (machine == null)
                {
                    return null;
                }

                return GetServerStatus ( machine );
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Group-scoped variant: the host is looked for only among the definitions of the group
        /// found by its full path.
        /// </summary>
        public PvmServerStatus GetServerStatus(string hostname, string GroupFullname)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetServerStatus NG: not Connection.");
                return null;
            }

            DBCLog("GetServerStatus()");
            try
            {
                if (string.IsNullOrEmpty(hostname))
                {
                    DBCLog("GetServerStatus Parameter error: hostname is null or empty.");
                    return null ;
                }

                if (string.IsNullOrEmpty(GroupFullname))
                {
                    DBCLog("GetServerStatus Parameter error: GroupFullname is null or empty.");
                    return null ;
                }


                ServerGroup group = this.ucProxy.QueryGroupByPath(ViewType.GroupView, GroupFullname);
                if (group == null)
                {
                    return null;
                }

                ServerDefinition serverDef = null;

                foreach (ServerDefinition item in this.ucProxy.EnumerateServerDefinitionOfGroup(group.Identifier))
                {
                    if (item.HostName == hostname)
                    {
                        serverDef = item;
                        break;
                    }
                }

                if (serverDef == null)
                {
                    return null;
                }

                // Not use in
                if (serverDef.MachineId == Guid.Empty)
                {
                    return null;
                }

                Machine machine = this.ucProxy.QueryMachine(serverDef.MachineId);
                if (machine == null)
                {
                    return null;
                }

                return GetServerStatus(machine);
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Converts the machine's individual status enums into PvmServerStatus. Each field starts
        /// from a default, and only the values listed below change it.
        /// </summary>
        private PvmServerStatus GetServerStatus(Machine machine)
        {
            if (machine == null)
            {
                return null ;
            }

            PvmServerStatus status = new PvmServerStatus();
            
            // Maintenance takes priority over execution state. For example, a machine in
            // maintenance whose job is InProcess still reports Disable; Abort maps to Dirty, and
            // any execution state not listed falls back to Wait.
            if (machine.MaintenanceStatus == MaintenanceStatus.On)
            {
                status.pvmStatus = PVMServerStatus.PvmStatus.Disable;
            }
            else if (machine.ExecuteStatus == ExecuteStatus.InProcess)
            {
                status.pvmStatus = PVMServerStatus.PvmStatus.InProcess;
            }
            else if (machine.ExecuteStatus == ExecuteStatus.Abort)
            {
                status.pvmStatus = PVMServerStatus.PvmStatus.Dirty;
            }
            else if (machine.ExecuteStatus == ExecuteStatus.Wait)
            {
                status.pvmStatus = PVMServerStatus.PvmStatus.Wait;
            }
            else
            {
                status.pvmStatus = PVMServerStatus.PvmStatus.Wait;
            }

            
            // Discovered is the default; only ManagedStatus.Managed changes it.
            status.managed = PVMServerStatus.Managed.Discovered;
            if (machine.ManagedStatus == ManagedStatus.Managed)
            {
                status.managed = PVMServerStatus.Managed.Managed;
            }

            // Ready, Faulted and Degraded are passed through; any other hardware state stays
            // Unknown.
            status.hardware = PVMServerStatus.Hardware.Unknown;
            if (machine.HardwareStatus == HardwareStatus.Ready)
            {
                status.hardware = PVMServerStatus.Hardware.Ready;
            }
            else if (machine.HardwareStatus == HardwareStatus.Faulted)
            {
                status.hardware = PVMServerStatus.Hardware.Faulted;
            }
            else if (machine.HardwareStatus == HardwareStatus.Degraded)
            {
                status.hardware = PVMServerStatus.Hardware.Degraded;
            }

            // Off, On and Suspend are mapped; any other power state stays Invalid.
            status.power = PVMServerStatus.Power.Invalid;
            if (machine.PowerStatus == PowerStatus.Off)
            {
                status.power = PVMServerStatus.Power.OFF;
            }
            else if (machine.PowerStatus == PowerStatus.On)
            {
                status.power = PVMServerStatus.Power.ON;
            }
            else if (machine.PowerStatus == PowerStatus.Suspend)
            {
                status.power = PVMServerStatus.Power.Suspended;
            }
            
            // DedicatedStatus Off and On map to the Fixed OFF and ON values; anything else stays
            // Invalid.
            status.fixed_ = PVMServerStatus.Fixed.Invalid;
            if (machine.DedicatedStatus == DedicatedStatus.Off)
            {
                status.fixed_ = PVMServerStatus.Fixed.OFF;
            }
            else if (machine.DedicatedStatus == DedicatedStatus.On)
            {
                status.fixed_ = PVMServerStatus.Fixed.ON;
            }
            
            // The pool value is the reverse of running state: a machine that is not running (Off)
            // is Available, and a running one (On) is Unavailable.
            status.pool = PVMServerStatus.Pool.Invalid;
            if (machine.RunningStatus == RunningStatus.Off)
            {
                status.pool = PVMServerStatus.Pool.Available;
            }
            else if (machine.RunningStatus == RunningStatus.On)
            {
                status.pool = PVMServerStatus.Pool.Unavailable;
            }

            return status;
        }
        #endregion

        #region Method to Manager from AdmiralServer
        /// <summary>
        /// Lists the managers of the six virtualization-manager types, the same set
        /// IsTartgetVirtualManager accepts. The web version and build fields are left empty. It
        /// returns true with a possibly empty array, and VC stays null whenever it returns false.
        /// </summary>
        public bool GetVirtualCenterList ( out PvmVIVc[] VC )
        {
            VC = null;
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                  DBCLog("GetVirtualCenterList NG: not Connection.");
                  return false;
            }
  
            DBCLog ( "GetVirtualCenterList()" );
            try
            {
                List<PvmVIVc> l = new List<PvmVIVc>();

                foreach ( ZenvoNor.Model.Manager item in this.ucProxy.EnumerateManager() )
                {
                    if (item.Type == ManagerType.VirtualCenter ||
                        item.Type == ManagerType.XenManager ||
                        item.Type == ManagerType.StandaloneEsxManager ||
                        item.Type == ManagerType.HyperVManager ||
                        item.Type == ManagerType.HyperVCluster ||
                        item.Type == ManagerType.KvmManager)
                    {
                        PvmVIVc i = new PvmVIVc();
                        // The url comes from GetUrl, so it can be passed back to GetVCServerfarm,
                        // GetVCVMS or GetVMSPvmModuleLinkId, which look the manager up by
                        // comparing against the same kind of string.
                        i.url = GetUrl(item);
                        i.version = item.Version;
                        i.Webversion = "";
                        i.WebBuild = "";

                        l.Add(i);
                    }
                }

                VC = l.ToArray();
                return true ;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return false;
            }
        }

        /// <summary>
        /// Finds the first manager whose url string matches and lists its datacenters, repeating
        /// the manager's url in each entry and leaving status empty. An empty url is rejected with
        /// false, and ServerFarm stays null on any false result.
        /// </summary>
        public bool GetVCServerfarm ( string url, out PvmVISf[] ServerFarm )
        {
           ServerFarm = null;
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                  DBCLog("GetVCServerfarm NG: not Connection.");
                  return false;
            }

            DBCLog ( "GetVCServerfarm()" );
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    DBCLog("GetVCServerfarm Parameter error: url is null or empty.");
                    return false ;
                }

                Manager manager = null;
                foreach (Manager item in this.ucProxy.EnumerateManager())
                {
                    if (IsTartgetVirtualManager(url, item))
                    {
                        manager = item;
                        break;
                    }
                }

                List<PvmVISf> l = new List<PvmVISf>();

                foreach ( PhysicalGroup item in this.ucProxy.EnumerateDataCenterByManagerId ( manager.Identifier ) )
                {
                    PvmVISf i = new PvmVISf();
                    i.url = GetUrl(manager);
                    i.name = item.Name;
                    i.status = "";

                    l.Add(i);
                }
                ServerFarm = l.ToArray();
                return true ;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return false;
            }
        }

        /// <summary>
        /// Resolves the manager by url and the datacenter by exact name, then lists the
        /// datacenter's machines that have a host-type manager (Esx, Gsx, XenHost, HyperVHost or
        /// KvmHost) installed on them. Machines without such a manager are left out. A manager or
        /// datacenter that cannot be found gives false without a log line.
        /// </summary>
        public bool GetVCVMS ( string url, string ServerFarm, out PvmVIVms[] VMS )
        {
            VMS = null;
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                  DBCLog("GetVCVMS NG: not Connection.");
                  return false;
            }

            DBCLog( "GetVCVMS()" );
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    DBCLog("GetVCVMS Parameter error: url is null or empty.");
                    return false ;
                }

                if (string.IsNullOrEmpty(ServerFarm))
                {
                    DBCLog("GetVCVMS Parameter error: ServerFarm is null or empty.");
                    return false ;
                }

                Manager virtualManager = null;
                foreach (Manager item in this.ucProxy.EnumerateManager())
                {
                    if (IsTartgetVirtualManager(url, item))
                    {
                        virtualManager = item;
                        break;
                    }
                }

                // Not found manager info
                if (virtualManager == null)
                {
                    return false;
                }

                PhysicalGroup sGroup = null;
                foreach (PhysicalGroup item in this.ucProxy.EnumerateDataCenterByManagerId(virtualManager.Identifier))
                {
                    if (item.Name == ServerFarm)
                    {
                        sGroup = item;
                        break;
                    }
                }

                // Not found datacenter info
                if (sGroup == null)
                {
                    return false;
                }

                List<PvmVIVms> l = new List<PvmVIVms>();
                foreach (Machine item_m in this.ucProxy.EnumerateMachineByPhysicalGroupId(sGroup.Identifier))
                {
                    // The whole manager list is fetched again for every machine, so the service is
                    // called once per machine in the datacenter.
                    Manager vmServerManager = null;
                    foreach (Manager item_manager in this.ucProxy.EnumerateManager())
                    {
                        if (item_manager.Type == ManagerType.Esx || item_manager.Type == ManagerType.Gsx ||
                            item_manager.Type == ManagerType.XenHost || item_manager.Type == ManagerType.HyperVHost ||
                            item_manager.Type == ManagerType.KvmHost)
                        {
                            // A host manager belongs to this machine when its InstalledMachineId
                            // equals the machine's identifier.
                            if (item_m.Identifier == item_manager.InstalledMachineId)
                            {
                                vmServerManager = item_manager;
                                break;
                            }
                        }
                    }

                    if (vmServerManager != null)
                    {
                        PvmVIVms i = new PvmVIVms();
                        i.url = GetUrl ( virtualManager );
                        i.sf = sGroup.Name;
                        if (!string.IsNullOrEmpty(vmServerManager.HostName))
                        {
                            i.name = vmServerManager.HostName;
                        }
                       else
                        {
                             // VM Server is an ESX/GSX/Xen server and doesn't have HostName.
                             i.name = vmServerManager.IpAddress.ToString();
                        }
                        // IP and Platform are always empty strings in these entries.
                        i.IP = "";
                        i.version = vmServerManager.Version;
                        // The type is passed on as the enum member's name, for example "KvmHost".
                        i.type = vmServerManager.Type.ToString();
                        i.Platform = "";

                        // Client only use Connected of these
                        if (item_m.PowerStatus == PowerStatus.On && item_m.OperatingSystemStatus == OperatingSystemStatus.On)
                        {
                            i.status = "connected";
                        }
                        else
                        {
                            i.status = "disconnected";
                        }
                        l.Add(i);
                    }
                }

                VMS = l.ToArray();
                return true ;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return false;
            }
        }
        #endregion

        #region Method to VM manage from AdmiralServer

       
        /// <summary>
        /// Follows the host id to its server definition and then to its machine, which must be a
        /// virtual machine. It then collects the virtualization manager and host manager linked to
        /// that machine and finds the datacenter holding the host server. Each lookup failure is
        /// logged and gives null; url, sf and vms stay empty strings when their source was not
        /// found.
        /// </summary>
        public PvmVIVm GetVMFromHostId(HostId host)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                  DBCLog("GetVMFromHostId NG: not Connection.");
                  return null;
            }

            DBCLog("GetVMFromHostId()");
            try
            {
                if (host == null)
                {
                    DBCLog("GetVMFromHostId Parameter error : host is null.");
                    return null ;
                }

                // host.id must parse as a GUID; otherwise the FormatException is caught, logged
                // and gives null.
                Guid hostId = new Guid(host.id);
                ServerDefinition sd = this.ucProxy.QueryServerDefinition(hostId);
                if (sd == null )
                {
                    DBCLog("GetVMFromHostId error : Don't get ServerDefinition by host.id.");
                    return null;
                }

                Machine machine = null;
                if ( sd.MachineId != Guid.Empty )
                {
                    machine = this.ucProxy.QueryMachine(sd.MachineId);
                }

                if ( machine == null )
                {
                    DBCLog("GetVMFromHostId error : Don't get Machine information.");
                    return null ;
                }

                // A physical machine or VM server linked to this host is rejected, because only
                // virtual machines are described here.
                if ((machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine )
                {
                    DBCLog("GetVMFromHostId error : Machine({0}) is not Virtual machine", machine.Name);
                    return null;
                }

                Manager vmManager = null;
                Manager serverManager = null;

                // There is no break, so when several managers of one category are linked to the
                // machine, the last one enumerated is kept.
                foreach ( Manager item in this.ucProxy.EnumerateManagerByMachineId ( machine.Identifier ) )
                {
                    if (item.Type == ManagerType.VirtualCenter ||
                        item.Type == ManagerType.XenManager ||
                        item.Type == ManagerType.StandaloneEsxManager ||
                        item.Type == ManagerType.HyperVManager ||
                        item.Type == ManagerType.HyperVCluster ||
                        item.Type == ManagerType.KvmManager)
                    {
                        vmManager = item;
                    }
                    else if (item.Type == ManagerType.Esx || item.Type == ManagerType.Gsx || item.Type == ManagerType.XenHost ||
                        item.Type == ManagerType.HyperVHost || item.Type == ManagerType.KvmHost)
                    {
                        serverManager = item;
                    }
                }

                PhysicalGroup pg = null;
                // The datacenter search runs only when both managers were found. The nested loops
                // stop at the first datacenter of the virtualization manager that contains the
                // host server's machine.
                if (vmManager != null && serverManager != null)
                {
                    foreach (PhysicalGroup item in this.ucProxy.EnumerateDataCenterByManagerId(vmManager.Identifier))
                    {
                        foreach (Machine item_m in this.ucProxy.EnumerateMachineByPhysicalGroupId(item.Identifier))
                        {
                            // The datacenter is matched through the machine the host manager is
                            // installed on, not through the virtual machine itself.
                            if (serverManager.InstalledMachineId == item_m.Identifier)
                            {
                                pg = item;
                                break;
                            }
                        }

                        if (pg != null)
                        {
                            break;
                        }
                    }
                }

                PvmVIVm vm = new PvmVIVm();
                // VC/VMS/SF ... Not use in.
                vm.url = string.Empty;
                if (vmManager != null)
                {
                    vm.url = GetUrl(vmManager);
                }

                vm.sf = string.Empty;
                if (pg != null)
                {
                    vm.sf = pg.Name;
                }

                vm.vms = string.Empty;
                if (serverManager != null )
                {
                     // VM Server is an ESX/GSX/Xen server and doesn't have HostName.
                    if (!string.IsNullOrEmpty(serverManager.HostName))
                    {
                        vm.vms = serverManager.HostName;
                    }
                    else
                    {
                        vm.vms = serverManager.IpAddress.ToString();
                    }
                }
                // Server name.
                vm.name = sd.HostName;
                // VM name
                vm.VMname = machine.Name;
                vm.Os = sd.OperatingSystem.ToString();

                // stand-by/powered On/suspended
                switch ( machine.PowerStatus )
                {
                    case PowerStatus.On :
                        vm.status = "poweredOn";
                    break ;
                    case PowerStatus.Suspend :
                        vm.status = "suspended";
                    break ;
                    case PowerStatus.Off :
                    default :
                        vm.status = "poweredOff";
                    break ;
                }

                // These checks run after the power mapping and replace its text. For example, a
                // powered-on VM in maintenance reports "Maintenance", and one whose last job
                // aborted reports "Abort"; the maintenance check comes first.
                if (machine.MaintenanceStatus == MaintenanceStatus.On)
                {
                    vm.status = "Maintenance";
                }
                else if (machine.ExecuteStatus == ExecuteStatus.InProcess)
                {
                    vm.status = "InProcess";
                }
                else if (machine.ExecuteStatus == ExecuteStatus.Abort)
                {
                    vm.status = "Abort";
                }

                // Power on/off
                vm.power = VMPowerStatus.OFF;
                // Only PowerStatus.On counts as ON; a suspended VM reports OFF here, although its
                // status text is "suspended".
                if (machine.PowerStatus == PowerStatus.On)
                {
                    vm.power = VMPowerStatus.ON;
                }

                // mangaed/discovered
                vm.managed = false;
                if (machine.ManagedStatus == ManagedStatus.Managed)
                {
                    vm.managed = true;
                }

                // The VM decision no use in.
                vm.canMigrateVM = false;
                vm.canMoveVM = false;
                vm.canClone = false;

                return vm;
            }
            catch ( Exception ex)
            {
                ExceptionLog ( ex );
                return null;
            }
        }

        /// <summary>
        /// Forwards to GetVMSDetailAndPerfT with the same arguments.
        /// </summary>
        public PvmVmsDetailAndPerf[] GetVMSDetailAndPerf(string VC, string[] VMS)
        {
            return GetVMSDetailAndPerfT(VC, VMS);
        }

        /// <summary>
        /// Get detailed information of VMS
        /// </summary>
        /// <param name="VC"></param>
        /// <param name="VMS"></param>
        /// <returns></returns>
        public PvmVmsDetailAndPerf[] GetVMSDetailAndPerfT(string VC, string[] VMS)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetVMSDetailAndPerfT NG: not Connection.");
                return null;
            }

            DBCLog("GetVMSDetailAndPerfT()");
            try
            {
                if (string.IsNullOrEmpty(VC))
                {
                    DBCLog("GetVMSDetailAndPerfT Parameter error : VC is null or empty.");
                    return null ;
                }

                if (VMS == null || VMS.Length <= 0 )
                {
                    DBCLog("GetVMSDetailAndPerfT Parameter error : VMS is null or empty.");
                    return null ;
                }
                // The array is sized to the input, and PVMSDAPListNo is advanced on every path, so
                // slot i always corresponds to VMS[i].
                PvmVmsDetailAndPerf[] PVMSDAPList = new PvmVmsDetailAndPerf[VMS.Length];
                int PVMSDAPListNo = 0;
                foreach (string VMS_name in VMS)
                {
                    Manager manager = null;
                    foreach (Manager item in this.ucProxy.EnumerateManager())
                    {
                        // A name matches a host-type manager by its non-empty HostName or by the
                        // text of its IP address.
                        if ((item.Type == ManagerType.Esx || item.Type == ManagerType.Gsx || item.Type == ManagerType.XenHost ||
                            item.Type == ManagerType.HyperVHost || item.Type == ManagerType.KvmHost) &&
                            ((!string.IsNullOrEmpty(item.HostName) && item.HostName == VMS_name) ||
                              item.IpAddress != null && item.IpAddress.ToString() == VMS_name))
                        {
                            manager = item;
                            break;
                        }
                    }

                    // Not found manager info
                    if (manager == null)
                    {
                        PVMSDAPList[PVMSDAPListNo] = null;
                        PVMSDAPListNo++;
                        continue;
                    }

                    // InstalledMachineId leads from the host manager to the machine it runs on,
                    // whose parts are reported.
                    Machine machine = this.ucProxy.QueryMachine(manager.InstalledMachineId);
                    // Not found machine info
                    if (machine == null)
                    {
                        PVMSDAPList[PVMSDAPListNo] = null;
                        PVMSDAPListNo++;
                        continue;
                    }

                    PvmVmsDetailAndPerf DAP = new PvmVmsDetailAndPerf();
                    DAP.name = VMS_name;
                    // Every entry that is built reports SUCCESS; failures are shown only by a null
                    // slot.
                    DAP.result = PVM_VI_Result.SUCCESS;

                    //Get CPU
                    List<PvmCpu> cpu = new List<PvmCpu>();
                    foreach (Parts item in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Processor))
                    {
                        PvmCpu p = new PvmCpu();
                        p.Product = item.Name;
                        p.Version = item.Version;
                        p.Clock = item.Spec.ToString();
                        cpu.Add(p);
                    }
                    DAP.CpuInfo = cpu.ToArray();


                    //Get MEM
                    List<PvmMem> mem = new List<PvmMem>();
                    foreach (Parts item in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Memory))
                    {
                        PvmMem m = new PvmMem();
                        m.Name = item.Name;
                        m.BankSize = item.Spec.ToString();
                        mem.Add(m);
                    }
                    DAP.MemInfo = mem.ToArray();


                    //Get NIC
                    List<PvmNic> nic = new List<PvmNic>();
                    foreach (Parts item in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic))
                    {
                        PvmNic n = new PvmNic();
                        n.Mac = item.Address;
                        nic.Add(n);
                    }
                    DAP.NicInfo = nic.ToArray();

                    DAP.MigrationEnable = false;

                    // The per-CPU usage array has one "0" for each processor part found, so its
                    // length matches CpuInfo.
                    DAP.Cpu = new string[cpu.Count];
                    for (int i = 0; i < cpu.Count; i++)
                    {
                        DAP.Cpu[i] = "0";
                    }
                    DAP.cpu = "0";
                    DAP.Mem = "0";
                    DAP.mem = "0";

                    List<PvmVmfsPerf> vmfs = new List<PvmVmfsPerf>();

                    foreach (DiskPartition item in this.ucProxy.EnumerateDiskPartitionByMachineId(machine.Identifier))
                    {
                        // Datastore only
                        if ((item.Type & DiskType.DataStore) != DiskType.DataStore)
                        {
                            // DiskType is tested as flags; partitions without the DataStore bit
                            // are skipped.
                            continue;
                        }

                        PvmVmfsPerf vmfsPerf = new PvmVmfsPerf();
                        vmfsPerf.name = item.Name;
                        // Used space is reported as "0" and the partition's whole size as not
                        // used.
                        vmfsPerf.used = "0";
                        vmfsPerf.Nonused = item.Size.ToString();

                        List<string> users = new List<string>();

                        // The users of a datastore are the machines of the hosts on that volume; a
                        // host whose machine cannot be loaded is left out of the list.
                        foreach (ServerDefinition userHost in this.ucProxy.EnumerateHostByDiskVolumeId(item.Identifier))
                        {
                            Machine userMachine = this.ucProxy.QueryMachine(userHost.MachineId);
                            if (userMachine != null)
                            {
                                users.Add(userMachine.Name);
                            }
                        }
                        vmfsPerf.users = users.ToArray();

                        vmfs.Add(vmfsPerf);
                    }

                    DAP.VMFS = vmfs.ToArray();
                    DAP.Interval = "0";
                    // A local timestamp with milliseconds after a colon, for example "2000/01/02
                    // 03:04:05:678".
                    DAP.Time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff");

                    PVMSDAPList[PVMSDAPListNo] = DAP;
                    PVMSDAPListNo++;
                }
                return PVMSDAPList;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return null;
            }
        }
        #endregion

        #region Method to get Link ID
        /// <summary>
        /// Follows a host id to its in-use server definition and then to its machine, and describes
        /// that machine as a module link. The type starts as CPU and becomes VMS, with extra
        /// VM-server entries, when the machine has the VMServer flag. Each failure is logged and
        /// gives null.
        /// </summary>
        public PvmModuleLinkId GetPvmModuleLinkIdFromHostId(string id)
        {

            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetPvmModuleLinkIdFromHostId NG: not Connection.");
                return null;
            }

            DBCLog("GetPvmModuleLinkIdFromHostId()");
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    DBCLog("GetPvmModuleLinkIdFromHostId Parameter error : id is null or empty.");
                    return null ;
                }

                // A string that is not a GUID throws here and is caught; the null check below
                // covers a valid GUID that matches no definition.
                ServerDefinition serverDef = this.ucProxy.QueryServerDefinition(new Guid(id));
                if (serverDef == null)
                {
                    DBCLog("GetPvmModuleLinkIdFromHostId Parameter error : id is not GUID.");
                    return null;
                }

                // Not use in
                if (serverDef.MachineId == Guid.Empty || serverDef.RunningGroupId == Guid.Empty )
                {
                    DBCLog("GetPvmModuleLinkIdFromHostId error : Not running is {0}.", serverDef.HostName);
                    return null ;
                }

                Machine machine = this.ucProxy.QueryMachine(serverDef.MachineId);
                if (machine == null)
                {
                    DBCLog("GetPvmModuleLinkIdFromHostId error : Not found machine is {0}.", serverDef.MachineId.ToString("B"));
                    return null;
                }

                PvmModuleLinkId pvmLink = new PvmModuleLinkId();
                // The link id is the machine's identifier in braced form, the same value as the
                // LINK_ID entry.
                pvmLink.linkId = machine.Identifier.ToString("B");
                pvmLink.type = PvmModuleType.CPU;

                // The common entries come first and the VM-server entries are appended after them,
                // so the info array's order is fixed by these two calls.
                List<PvmModuleInfo> pvmModuleInfoList = GetPvmModuleInfo(machine);

                if ((machine.Type & MachineType.VMServer) == MachineType.VMServer )
                {
                    pvmLink.type = PvmModuleType.VMS;
                    GetPvmModuleInfoOfVMS(machine, pvmModuleInfoList);
                }

                pvmLink.info = pvmModuleInfoList.ToArray();

                return pvmLink;
            }
            catch ( Exception ex )
            {
                ExceptionLog ( ex );
                return null;
            }
        }

        /// <summary>
        /// Builds the entries every module link carries, in this order: LINK_ID, UUID, SLOT, HWID,
        /// HWNAME and CHASSIS_TYPE, followed by MAC only when the NIC at location "1" has a
        /// non-empty address.
        /// </summary>
        private List<PvmModuleInfo> GetPvmModuleInfo(Machine machine)
        {
            List<PvmModuleInfo> pvmModuleInfo = new List<PvmModuleInfo>();

            // linkId
            PvmModuleInfo info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.LINK_ID;
            info.data = machine.Identifier.ToString("B");
            pvmModuleInfo.Add(info);

            // Uuid
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.UUID;
            // UUID uses the hyphenated "D" format without braces, unlike the braced "B" format
            // used for LINK_ID.
            info.data = machine.Uuid.ToString("D");
            pvmModuleInfo.Add(info);

            // Slot number
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.SLOT;
            info.data = machine.Number.ToString();
            pvmModuleInfo.Add(info);

            // Serial No
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.HWID;
            info.data = machine.SerialNo;
            pvmModuleInfo.Add(info);

            // Hardware No
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.HWNAME;
            info.data = machine.ProductName;
            pvmModuleInfo.Add(info);

            // Machine Type
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.CHASSIS_TYPE;
            // The first flag that matches in this order decides the chassis type: VirtualMachine,
            // SigmaBlade, Blade, Unitary, VMServer. For example, a machine flagged Blade and
            // VMServer reports "CHASSISTYPE_BLADE"; one with none of these flags reports
            // "CHASSISTYPE_UNKNOWN".
            if ((machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                info.data = "CHASSISTYPE_VM";
            }
            else if ((machine.Type & MachineType.SigmaBlade) == MachineType.SigmaBlade)
            {
                info.data = "CHASSISTYPE_SIGMA";
            }
            else if ((machine.Type & MachineType.Blade) == MachineType.Blade)
            {
                info.data = "CHASSISTYPE_BLADE";
            }
            else if ((machine.Type & MachineType.Unitary) == MachineType.Unitary)
            {
                info.data = "CHASSISTYPE_UNITARY";
            }
            else if ((machine.Type & MachineType.VMServer) == MachineType.VMServer)
            {
                info.data = "CHASSISTYPE_VMS";
            }
            else
            {
                info.data = "CHASSISTYPE_UNKNOWN";
            }
            pvmModuleInfo.Add(info);

            // Nic MACAddress
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.MAC;
            foreach (Parts parts in this.ucProxy.EnumeratePartsByMachineIdAndType(machine.Identifier, PartsType.Nic))
            {
                // Location is compared as the string "1", and the first NIC part at that location
                // supplies the MAC.
                if (parts.Location == "1")
                {
                    info.data = parts.Address;
                    break;
                }
            }

            // Without such a NIC, or with an empty address, no MAC entry is added, so callers
            // cannot count on a fixed number of entries.
            if (!string.IsNullOrEmpty(info.data))
            {
                pvmModuleInfo.Add(info);
            }
            
            return pvmModuleInfo;
        }

        /// <summary>
        /// Appends VM-server entries for a machine by looking its details up on the server:
        /// VMS_LINK_ID, VMS from the first host-type manager installed on it, VM_SF_NAME from its
        /// first Datacenter resource, VM_VC_NAME from that datacenter's virtual manager, VMS_NAME,
        /// and OTHER from the host manager's IP. VMS_LINK_ID and VMS_NAME are always added; each of
        /// the others is added only when its source was found.
        /// </summary>
        private void GetPvmModuleInfoOfVMS(Machine machine, List<PvmModuleInfo> list)
        {
            PvmModuleInfo info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VMS_LINK_ID;
            info.data = machine.Identifier.ToString ( "B" );
            list.Add(info);

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VMS;
            // The matched host manager is kept so that its IP address can fill the OTHER entry at
            // the end.
            Manager manager = null;
            foreach (Manager item in this.ucProxy.EnumerateManager())
            {
                if (item.Type == ManagerType.Esx || item.Type == ManagerType.Gsx || item.Type == ManagerType.XenHost ||
                    item.Type == ManagerType.HyperVHost || item.Type == ManagerType.KvmHost)
                {
                    if (item.InstalledMachineId == machine.Identifier)
                    {
                        manager = item;
                        info.data = item.ProductName;
                        list.Add(info);
                        break;
                    }
                }
            }

            // A new entry object is started here; if no host manager matched, the VMS entry
            // prepared above was never added and is dropped.
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VM_SF_NAME;
            PhysicalGroup datacenter = null;
            foreach (PhysicalGroup item in this.ucProxy.EnumerateResourceByMachineId(machine.Identifier))
            {
                if (item.Type == PhysicalGroupType.Datacenter)
                {
                    datacenter = item;
                    info.data = item.Name;
                    list.Add(info);
                    break;
                }
            }
    
            // VC Name
            if (datacenter != null)
            {
                info = new PvmModuleInfo();
                info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VM_VC_NAME;
                // The VC name is the url string of the virtual manager that owns the datacenter,
                // found by the datacenter's identifier.
                Manager manager_vc = this.ucProxy.GetVirtualManagerByDataCenterId(datacenter.Identifier);
                if (manager_vc != null)
                {
                    info.data = GetUrl(manager_vc);
                    list.Add(info);
                }
            }

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VMS_NAME;
            info.data = machine.Name;
            list.Add(info);

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.OTHER;
            if (manager != null && manager.IpAddress != null)
            {
                info.data = manager.IpAddress.ToString();
                list.Add(info);
            }
        }

        /// <summary>
        /// Variant used by GetVMSPvmModuleLinkId, which has already resolved and null-checked vc,
        /// datacenter and vms. It appends the same keys in the same order without any further
        /// lookups, and only the OTHER entry depends on a value being present, the host manager's
        /// IP.
        /// </summary>
        private void GetPvmModuleInfoOfVMS(Manager vc, PhysicalGroup datacenter, Manager vms, Machine machine, List<PvmModuleInfo> list)
        {
            PvmModuleInfo info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VMS_LINK_ID;
            info.data = machine.Identifier.ToString ( "B" );
            list.Add(info);

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VMS;
            info.data = vms.ProductName;
            list.Add ( info );

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VM_SF_NAME;
            info.data = datacenter.Name;
            list.Add ( info );
               
            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VM_VC_NAME;
            info.data = GetUrl(vc);
            list.Add ( info );

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.VMS_NAME;
            info.data = machine.Name;
            list.Add ( info );

            info = new PvmModuleInfo();
            info.Key = PvmModuleInfo.PvmModuleInfoKeyType.OTHER;
            if ( vms != null && vms.IpAddress != null )
            {
                info.data = vms.IpAddress.ToString();
                list.Add ( info );
            }
        }

        /// <summary>
        /// Resolves a VM server from its manager url, datacenter name and host name or IP, and
        /// returns its module link of type VMS. Each step is logged and gives null when it fails:
        /// missing input fields, no matching virtualization manager, no datacenter with that name
        /// under it, no matching host manager, or no machine for it.
        /// </summary>
        public PvmModuleLinkId GetVMSPvmModuleLinkId(PvmVIVms_in VMS)
        {
            if (ucProxy == null || ucProxy.State != System.ServiceModel.CommunicationState.Opened)
            {
                DBCLog("GetVMSPvmModuleLinkId NG: not Connection.");
                return null;
            }

            DBCLog("GetVMSPvmModuleLinkId()");
            try
            {
                if (VMS == null)
                {
                    DBCLog("GetVMSPvmModuleLinkId Parameter error : VMS is null.");
                    return null;
                }

                if (string.IsNullOrEmpty(VMS.url))
                {
                    DBCLog("GetVMSPvmModuleLinkId Parameter error : VMS.url is null or empty.");
                    return null;
                }

                if (string.IsNullOrEmpty(VMS.sf))
                {
                    DBCLog("GetVMSPvmModuleLinkId Parameter error : VMS.sf is null or empty.");
                    return null;
                }

                if (string.IsNullOrEmpty(VMS.name))
                {
                    DBCLog("GetVMSPvmModuleLinkId Parameter error : VMS.name is null or empty.");
                    return null;
                }


                Manager vc = null;
                foreach (Manager item in this.ucProxy.EnumerateManager())
                {
                    if (IsTartgetVirtualManager(VMS.url, item))
                    {
                        vc = item;
                        break;
                    }
                }

                if (vc == null)
                {
                    DBCLog("GetVMSPvmModuleLinkId error : vc is null. " + VMS.url);
                    return null;
                }

                PhysicalGroup datacenter = null;
                // The datacenter must belong to the manager found above; the same name under
                // another manager does not match.
                foreach (PhysicalGroup item in this.ucProxy.EnumerateDataCenterByManagerId(vc.Identifier))
                {
                    if (item.Name == VMS.sf)
                    {
                        datacenter = item;
                        break;
                    }
                }

                if (datacenter == null)
                {
                    DBCLog("GetVMSPvmModuleLinkId error : datacenter is null. " + VMS.sf);
                    return null;
                }

                Manager vms = null;
                // The host manager is searched across all managers rather than only within the
                // chosen datacenter, and it is matched by non-empty HostName or by IP text.
                foreach (Manager item in this.ucProxy.EnumerateManager())
                {
                    if (item.Type == ManagerType.Esx || item.Type == ManagerType.Gsx || item.Type == ManagerType.XenHost ||
                        item.Type == ManagerType.HyperVHost || item.Type == ManagerType.KvmHost)
                    {
                        if ((!string.IsNullOrEmpty(item.HostName) && item.HostName == VMS.name) ||
                            item.IpAddress != null && item.IpAddress.ToString() == VMS.name)
                        {
                            vms = item;
                            break;
                        }
                    }
                }

                if (vms == null)
                {
                    DBCLog("GetVMSPvmModuleLinkId error : vms is null. " + VMS.name);
                    return null;
                }

                // The machine record comes from the host manager's InstalledMachineId.
                Machine vmServer = this.ucProxy.QueryMachine(vms.InstalledMachineId);
                if (vmServer == null)
                {
                    DBCLog("GetVMSPvmModuleLinkId error : vmServer is null.");
                    return null;
                }


                PvmModuleLinkId pvmLink = new PvmModuleLinkId();
                pvmLink.linkId = vmServer.Identifier.ToString("B");
                pvmLink.type = PvmModuleType.VMS;

                // The common machine entries come first and the VM-server entries from the
                // resolved objects are appended after them.
                List<PvmModuleInfo> pvmModuleInfoList = GetPvmModuleInfo(vmServer);
                GetPvmModuleInfoOfVMS(vc, datacenter, vms, vmServer, pvmModuleInfoList);

                pvmLink.info = pvmModuleInfoList.ToArray();

                return pvmLink;
            }
            catch (Exception ex)
            {
                ExceptionLog(ex);
                return null;
            }
        }
        #endregion

        #region Public DBCLog(), ExceptionLog(), etc
        /// <summary>
        /// Appends one line to the debug log when logging is enabled. When the current file is
        /// larger than 512000 bytes, it first deletes the old rollover file and moves the current
        /// file into its place, so at most two log files exist. The file is opened and closed on
        /// every call, and any I/O or format error is swallowed so that logging cannot break the
        /// caller.
        /// </summary>
        internal void DBCLog(string format, params object[] arg)
        {
            if (DebugLog && DebugLogFile != null)
            {
                try
                {
                    FileInfo fi;
                    if (File.Exists(DebugLogFile))
                    {
                        fi = new FileInfo(DebugLogFile);
                        if (fi.Length > 512000)
                        {
                            // The old rollover file is deleted first because FileInfo.MoveTo
                            // throws when the destination already exists.
                            if (File.Exists(DebugLogFileB)) File.Delete(DebugLogFileB);
                            fi.MoveTo(DebugLogFileB);
                        }
                    }
                    // Append mode adds to the existing file, or creates it again right after a
                    // rollover.
                    StreamWriter sw = new StreamWriter(DebugLogFile, true);
                    // First pass: the message is prefixed with a millisecond timestamp and the
                    // managed thread id padded to six digits, for example "[000012]". The caller's
                    // format string is inserted as plain text at this stage.
                    string data = String.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1:d6}] {2}", DateTime.Now, Thread.CurrentThread.ManagedThreadId, format);
                    // Second pass: WriteLine fills the placeholders in the caller's text from arg,
                    // so DBCLog("Connect({0})", "srv01") writes "... [000012] Connect(srv01)".
                    sw.WriteLine(data, arg);
                    sw.Flush();
                    sw.Close();
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Walks the exception and then each InnerException in turn, outermost first, logging
        /// source, type, message and the stack trace, one trace line per DBCLog call. Anything
        /// thrown while logging is swallowed.
        /// </summary>
        internal void ExceptionLog(Exception e)
        {
            try
            {
                DBCLog ( "Caught     : Exception" );
                Exception ie;
                for (ie = e; ie != null; ie = ie.InnerException)
                {
                    DBCLog ( "Source     : " + ie.Source );
                    DBCLog ( "Type       : " + ie.GetType().ToString() );
                    DBCLog ( "Message    : " + ie.Message );
                    DBCLog ( "StackTrace : " );
                    string[] lines, nl = { "\n\r" };
                    // The stack trace is split on the separator string held in nl, and empty
                    // pieces are dropped before each remaining piece is logged.
                    lines = ie.StackTrace.Split(nl, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string l in lines)
                    {
                        DBCLog ( l );
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the first one available of: the host name, the IP address text, the Url text. A
        /// null manager, or one with none of these, gives an empty string.
        /// </summary>
        internal string GetManagerName(Manager manager)
        {
            string ret = "";

            if ( manager == null )
            {
                return ret ;
            }

            if (!string.IsNullOrEmpty(manager.HostName))
            {
                //VMS is an ESX/GSX/Xen. VC is a Virtual Center.
                ret = manager.HostName;
            }
            else if (manager.IpAddress != null)
            {
                //VMS is an ESX/GSX/Xen. VC is a Virtual Center.
                ret = manager.IpAddress.ToString();
            }
            else if (manager.Url != null)
            {
                ret = manager.Url.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Builds the identifying string for a manager: its Url when it has one; otherwise, for a
        /// HyperVCluster, its name from GetManagerName; otherwise the enum member name, so a
        /// KvmManager without a Url gives "KvmManager". A null manager gives an empty string.
        /// </summary>
        internal string GetUrl(Manager manager)
        {
            string ret = "";

            if ( manager == null )
            {
                return ret ;
            }

            if (manager.Url != null)
            {
                ret = manager.Url.ToString();
            }
            else if (manager.Type == ManagerType.HyperVCluster)
            {
                ret = GetManagerName(manager);
            }
            else
            {
                ret = manager.Type.ToString("G");
            }

            return ret;
        }

        /// <summary>
        /// Decides whether a manager is the virtualization manager named by targetUrl. Only the six
        /// virtualization-manager types can match. A HyperVCluster is compared by its
        /// GetManagerName text; any other type is compared by its Url text, or by its enum name
        /// when it has no Url. For example, targetUrl "XenManager" matches a XenManager that has no
        /// Url.
        /// </summary>
        internal bool IsTartgetVirtualManager(string targetUrl, Manager manager)
        {
            bool ret = false;

            if (manager == null || string.IsNullOrEmpty(targetUrl))
            {
                return ret ;
            }

            if (manager.Type != ManagerType.VirtualCenter &&
                manager.Type != ManagerType.XenManager &&
                manager.Type != ManagerType.StandaloneEsxManager &&
                manager.Type != ManagerType.HyperVManager &&
                manager.Type != ManagerType.HyperVCluster &&
                manager.Type != ManagerType.KvmManager)
            {
                return ret ;
            }

            if(manager.Type == ManagerType.HyperVCluster)
            {
                if(targetUrl == GetManagerName(manager))
                {
                    ret = true;
                }
                return ret ;
            }

            // These two checks cannot both apply, because Url is either null or set, so at most
            // one of them can make the result true.
            if (manager.Url == null && manager.Type.ToString("G") == targetUrl)
            {
                ret = true;
            }

            if (manager.Url != null && manager.Url.ToString() == targetUrl)
            {
                ret = true;
            }

            return ret;
        }
        #endregion

        #region Method to get all group informations - NOT SUPPORTED
        /// <summary>
        /// Every member of this region, like this one, makes no service call and performs no
        /// connection check; it logs its own name and returns null.
        /// </summary>
        [Obsolete("Not Support.")]
        public string GetServerVer()
        {
            DBCLog ( "GetServerVer() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public Group[] GetGroupAll()
        {
            DBCLog ( "GetGroupAll() is not support." );
            return null ;
        }

		[Obsolete("Not Support.")]
        public Group[] GetTopGroups()
        {
            DBCLog ( "GetTopGroups() is not support." );
            return null ;
        }

		[Obsolete("Not Support.")]
        public Group[] GetSubGroups(string GroupFullname)
        {
            DBCLog ( "GetSubGroups() is not support." );
            return null ;
        }

		[Obsolete("Not Support.")]
        public Server[] GetGroupServers(string GroupFullname)
        {
            DBCLog ( "GetGroupServers() is not support." );
            return null ;
        }

		[Obsolete("Not Support.")]
        public Server[] GetGroupPoolServers(string GroupFullname)
        {
            DBCLog ( "GetGroupPoolServers() is not support." );
            return null ;
        }

		[Obsolete("Not Support.")]
        public Server[] GetGroupStandbyServers(string GroupFullname)
        {
            DBCLog ( "GetGroupStandbyServers() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public Server[] GetGroupStandbyServer(string GroupFullname)
        {
            DBCLog("GetGroupStandbyServer() is not support.");
            return null ;
        }
        #endregion

        #region Method to get status and information
        /// <summary>
        /// The network-information members make no service call; the misspelled overloads below
        /// only forward to these and so also return null.
        /// </summary>
        [Obsolete("Not Support.")]
        public NetworkInfo[] GetServerNetworkInformation(string hostName)
        {
            DBCLog ( "GetServerNetworkInformation() is not support." );
            return null ;
        }


        /// <summary>
        /// Misspelled name kept for callers; it forwards to GetServerNetworkInformation.
        /// </summary>
        [Obsolete("Not Support.")]
        public NetworkInfo[] GetServerNetworkInfomation(string hostName)
        {
            return GetServerNetworkInformation(hostName);
        }

        [Obsolete("Not Support.")]
        public NetworkInfo[] GetServerNetworkInformation(string hostName, string GroupFullname)
        {
            DBCLog ( "GetServerNetworkInformation() is not support." );
            return null ;
        }

        /// <summary>
        /// Misspelled two-argument name; it forwards to the matching overload.
        /// </summary>
        [Obsolete("Not Support.")]
        public NetworkInfo[] GetServerNetworkInfomation(string hostName, string GroupFullname)
        {
            return GetServerNetworkInformation(hostName, GroupFullname);
        }

        [Obsolete("Not Support.")]
        public NetworkInfo[] GetNetworkInformationById(string id)
        {
            DBCLog ( "GetNetworkInformationById() is not support." );
            return null ;
        }
        #endregion


        #region Method to manage from vc - NOT SUPPORTED
        /// <summary>
        /// The members of this region make no service call: each sets any out parameter to null,
        /// logs its name and returns false or null.
        /// </summary>
        [Obsolete("Not Support.")]
       public bool GetVirtualItems(PVM_VI_ENUM InType, Object Indata, PVM_VI_ENUM OutType, out Object[] Outdata)
        {
            Outdata = null;
            DBCLog ( "GetVirtualItems() is not support." );
            return false ;
        }

        //template ***
        [Obsolete("Not Support.")]
        public bool GetVCtemplates ( string url, out PvmVITemplate[] Template )
        {
            Template = null;
            DBCLog ( "GetVCtemplates() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public string[] AddVCTemplates ( string url, PvmVITemplate[] Template )
        {
            DBCLog ( "AddVCTemplates() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public string[] RemoveVCTemplates ( string url, string[] Template )
        {
            DBCLog ( "RemoveVCTemplates() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public bool GetVCTemplateInfo ( string url, string[] name, out PvmVITemplate[] Template )
        {
            Template = null;
            DBCLog ( "GetVCTemplateInfo() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public string[] GetVCTimezoneList ( )
        {
            DBCLog ( "GetVCTimezoneList() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public bool CreateVCTemplate ( string url, string Base, PvmVIDuplicate Duplicate, string Description )
        {
            DBCLog ( "CreateVCTemplate() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public string[] UpdateVCTemplates ( string url, PvmVITemplate[] Template )
        {
            DBCLog ( "UpdateVCTemplates() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public string[] DeleteVCTemplates ( string url, string[] Tempalte )
        {
            DBCLog ( "DeleteVCTemplates() is not support." );
            return null ;
        }

        //VMS ***
        [Obsolete("Not Support.")]
        public string[] AddVCVMS ( string url, string ServerFarm, string[] VMS )
        {
            DBCLog ( "AddVCVMS() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public string[] RemoveVCVMS ( string url, string ServerFarm, string[] VMS )
        {
            DBCLog ( "RemoveVCVMS() is not support." );
            return null ;
        }

        //VM ***                                     
        [Obsolete("Not Support.")]
        public bool GetVCVM(string url, string Serverfarm, string VMS, out PvmVIVm[] VM)
        {
            VM = null;
            DBCLog ( "GetVCVM() is not support." );
            return false ;
        }

        //Although you specified url, Serverfarm, VMS and VMname, unnecessary argument always comes. Specify only VMname.
        [Obsolete("Not Support.")]
        public bool GetVmStatus ( string url, string Serverfarm, string VMS, string[] VMname, out PvmVIVm[] VM )
        {
            VM = null;
            DBCLog ( "GetVmStatus() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public string[] AddVCVM ( string url, string ServerFarm, string VMS, string[] VM )
        {
            DBCLog ( "AddVCVM() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public string[] RemoveVCVM ( string url, string ServerFarm, string VMS, string[] VM )
        {
            DBCLog ( "RemoveVCVM() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public bool GetTemplateFromGroup(string group, out PvmVITemplate_in[] template)
        {
            template = null;
            DBCLog("GetTemplateFromGroup() is not support.");
            return false ;
        }

        //Enables to call by template information without option
        [Obsolete("Not Support.")]
        public bool GetTemplateFromGroup(string group, out PvmVITemplate[] template)
        {
            template = null;
            DBCLog("GetTemplateFromGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetTemplateToGroup(string group, PvmVITemplate_in template)
        {
            DBCLog("SetTemplateToGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetGroupFromTemplate(PvmVITemplate_in template, out string[] group)
        {
            group = null;
            DBCLog("GetGroupFromTemplate() is not support.");
            return false ;
        }

        //duplicate
        [Obsolete("Not Support.")]
        public string[] GetDuplicatelist ( )
        {
            DBCLog ( "GetDuplicatelist() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public bool GetDuplicateInfo ( string[] name, out PvmVIDuplicate[] duplicate )
        {
            duplicate = null;
            DBCLog ( "GetDuplicateInfo() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public string GetGroupFromVM(PvmVIVm_in VM)
        {
            DBCLog ( "GetGroupFromVM() is not support." );
            return null ;
        }

        [Obsolete("Not Support.")]
        public bool GetVMFromHost(string group, string host, out PvmVIVm VM)
        {
            VM = null;
            DBCLog ( "GetVMFromHost() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public bool CheckVPC(string VC, string VMS, string[] VPCname, out ASResult[] name_result, string[] VPCIP, out ASResult[] IP_result)
        {
            name_result = null;
            IP_result = null;
            DBCLog ( "CheckVPC() is not support." );
            return false ;
        }

        //Because VIDescription is not managed by AdmiralServer, returning false is always for VIDescription only method.
        [Obsolete("Not Support.")]
        public bool GetVIDescription(PVM_VI_ENUM Type, object[] Indata, out string[] Description)
        {
            Description = null;
            DBCLog ( "GetVIDescription() is not support." );
            return false ;
        }

        [Obsolete("Not Support.")]
        public bool SetVIDescription(PVM_VI_ENUM Type, object Indata, string Description)
        {
            DBCLog ( "SetVIDescription() is not support." );
            return false ;
        }
        #endregion

        #region Method to get Deployment and Legacy - NOT SUPPORTED
        /// <summary>
        /// Produces a one-element result array holding an ERROR entry with a version-mismatch
        /// message, and returns false. Unlike the stubs below, it gives callers a non-null results
        /// array to inspect.
        /// </summary>
        private bool NoServiceASResult(out ASResult[] results)
        {
            DBCLog("NoServiceASResult");
            results = new ASResult[1];
            results[0] = new ASResult();
            results[0].Message = "ERROR: version mismatch";
            results[0].Result = ASResult.Kind.ERROR;
            return false;
        }

        //Deployment ***
        [Obsolete("Not Support.")]
        public bool AddServer(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("AddServer() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool AddServer(string group, int count, out ASResult[] results)
        {
            results = null;
            DBCLog("AddServer() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool AddServerEx(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("AddServerEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool AddServerEx(string group, int count, out ASResult[] results)
        {
            results = null;
            DBCLog("AddServerEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DelServer(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("DelServer() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DelServer(string group, int count, out ASResult[] results)
        {
            results = null;
            DBCLog("DelServer() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DelServerEx(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("DelServerEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DelServerEx(string group, int count, out ASResult[] results)
        {
            results = null;
            DBCLog("DelServerEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ReplaceServer(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("ReplaceServer() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ReplaceServerEx(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("ReplaceServerEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeployScenario(string group, string[] servers, Scenario[] scenario, out ASResult[] results)
        {
            results = null;
            DBCLog("DeployScenario() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeployScenarioEx(string group, string[] servers, Scenario[] scenario, out ASResult[] results)
        {
            results = null;
            DBCLog("DeployScenarioEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool WakeupServers(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("WakeupServers() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool WakeupServersEx(string group, string[] servers, out ASResult[] results)
        {
            results = null;
            DBCLog("WakeupServersEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ShutdownServers(string group, string[] servers, bool reboot, out ASResult[] results)
        {
            results = null;
            DBCLog("ShutdownServers() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ShutdownServersEx(string group, string[] servers, bool reboot, out ASResult[] results)
        {
            results = null;
            DBCLog("ShutdownServersEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetMaintenanceMode(string group, string[] servers, bool mode, out ASResult[] results)
        {
            results = null;
            DBCLog("SetMaintenanceMode() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetMaintenanceModeEx(string group, string[] servers, bool mode, out ASResult[] results)
        {
            results = null;
            DBCLog("SetMaintenanceModeEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public MaintenanceMode[] GetMaintenanceMode(string group, string[] servers)
        {
            DBCLog("GetMaintenanceMode() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public Scenario[] GetDeploymentSoftwareList(string group, string server, Scenario.ScenarioKind kind)
        {
            DBCLog("GetDeploymentSoftwareList() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public string[] GetJobTable()
        {
            DBCLog("GetJobTable() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public string[] GetJobTable(bool ASaccess)
        {
            DBCLog("GetJobTable() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public string[] GetJobTable(string[] IDs)
        {
            DBCLog("GetJobTable() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public string[] GetJobTable(string[] IDs, bool ASaccess)
        {
            DBCLog("GetJobTable() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public string[] GetJobTable(ASResult[] res)
        {
            DBCLog("GetJobTable() is not support.");
            return null;
        }

        /// <summary>
        /// Private helper that only logs and returns null.
        /// </summary>
        private String GetJobIDFromASResult(ASResult r)
        {
            DBCLog("GetJobIDFromASResult() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public ASResult[] CancelJobs(string[] IDs)
        {
            DBCLog("CancelJobs() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public ASResult[] CancelJobs(ASResult[] res)
        {
            DBCLog("CancelJobs() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public ASResult[] GetJobStatus(string[] IDs)
        {
            DBCLog("GetJobStatus() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public ASResult[] GetJobStatus(ASResult[] res)
        {
            DBCLog("GetJobStatus() is not support.");
            return null;
        }
        [Obsolete("Not Support.")]
        public string[] GetAdvCodeList(string account, string pass)
        {
            DBCLog("GetAdvCodeList() is not support.");
            return null ;
        }

        /// <summary>
        /// Private helper that sets ans to null, logs and returns false; its other arguments are
        /// not read.
        /// </summary>
        private bool CheckAsStatus(String[] res, out ASResult[] ans, bool noRunning, int interval)
        {
            ans = null;
            DBCLog("CheckAsStatus() is not support.");
            return false ;
        }

        [Obsolete("Not Support.")]
        public PvmASResultInfo[] GetJobInfo(string[] job)
        {
            DBCLog("GetJobInfo() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public PvmASResultInfo[] GetJobInfo(ASResult[] indata)
        {
            DBCLog("GetJobInfo() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public bool CreateVCVM(PvmVIVms_in VMS, PvmVCTemplateTraget Traget, out ASResult[] result)
        {
            result = null;
            DBCLog("CreateVCVM() is not support.");
            return false ;
        }

        [Obsolete("Not Support.")]
        public bool CreateVCVMEx(PvmVIVms_in VMS, PvmVCTemplateTraget Traget, out ASResult[] result)
        {
            result = null;
            DBCLog("CreateVCVMEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool WakeupVPCs(string VC, string VMS, string[] VMname, out ASResult[] result)
        {
            result = null;
            DBCLog("WakeupVPCs() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool WakeupVPCsEx(string VC, string VMS, string[] VMname, out ASResult[] result)
        {
            result = null;
            DBCLog("WakeupVPCsEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ShutdownVPCs(string VC, string VMS, string[] VMname, PVM_VCShutdown_mode mode, out ASResult[] result)
        {
            result = null;
            DBCLog("ShutdownVPCs() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ShutdownVPCsEx(string VC, string VMS, string[] VMname, PVM_VCShutdown_mode mode, out ASResult[] result)
        {
            result = null;
            DBCLog("ShutdownVPCsEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool MigrateVPCs(string VC, string FromVMS, string toVMS, string[] VMname, PVM_VMMigrate_mode mode, out ASResult[] results)
        {
            results = null;
            DBCLog("MigrateVPCs() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool MigrateVPCsEx(string VC, string FromVMS, string toVMS, string[] VMname, PVM_VMMigrate_mode mode, out ASResult[] results)
        {
            results = null;
            DBCLog("MigrateVPCsEx() is not support.");
            return false;
        }

        /// <summary>
        /// Appends to ULogList the entries of ULog that follow the first entry equal to inLog,
        /// comparing Time, Level, Type and Log with !=; entries equal to inLog are not appended.
        /// When inLog is not found, entries are appended from the start instead. An iMax of 0 means
        /// no limit. Example with ULog [A,B,C,D]: inLog=B and iMax=0 gives C,D; iMax=1 gives C; a
        /// missing inLog with iMax=3 gives A,B,C.
        /// </summary>
        private void SetULogList( PvmUsualLogData[] ULog, PvmUsualLogData inLog, ArrayList ULogList, int iMax)
        {
            int ListCn = 0;
            bool hit = false;
            for (int j = 0; j < ULog.Length; j++)
            {
                // The limit is checked before each addition, so exactly iMax entries are appended
                // when enough follow the match.
                if (ListCn == iMax && iMax != 0)
                {
                    break;
                }
                if (ULog[j].Time != inLog.Time || ULog[j].Level != inLog.Level ||
                    ULog[j].Type != inLog.Type || ULog[j].Log != inLog.Log)
                {
                    if (hit)
                    {
                        ULogList.Add(ULog[j]);
                        ListCn++;
                    }
                }
                else
                {
                    // The match itself is not appended; it only switches on copying of the entries
                    // after it.
                    hit = true;
                }
            }

            // The fallback runs only when no match was found; in that case nothing was appended
            // above and ListCn is still 0, so the full iMax is available.
            if (!hit)
            {
                for (int j = 0; j < ULog.Length; j++)
                {
                    if (ListCn == iMax && iMax != 0)
                    {
                        return;
                    }
                    ULogList.Add(ULog[j]);
                    ListCn++;
                }
            }
        }

        [Obsolete("Not Support.")]
        public bool GetUsualLog(PvmUsualLogData OldLog, int Oldtime, int MaxLog, int TimeRange, PVM_UsualLog_mode mode, bool getmode, out PvmUsualLogData[] Log)
        {
            Log = null;
            DBCLog("GetUsualLog() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetUsualLog(int MaxLog, PVM_UsualLog_mode mode, out PvmUsualLogData[] Log)
        {
            Log = null;
            DBCLog("GetUsualLog() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetUsualLog(int TimeRange, PVM_UsualLog_mode mode, bool getmode, out PvmUsualLogData[] Log)
        {
            Log = null;
            DBCLog("GetUsualLog() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public PvmUsualLogInfo[] GetUsualLogInfo(PvmUsualLogData[] Log)
        {
            DBCLog("GetUsualLogInfo() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public PvmUsualLogInfo GetUsualLogInfo(PvmUsualLogData Log)
        {
            DBCLog("GetUsualLogInfo() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public ASResult[] GetJobStatusFromLog(PvmUsualLogData Log)
        {
            DBCLog("GetJobStatusFromLog() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public bool GetDebugLog(PvmDebugLogData OldLog, int Oldtime, int MaxLog, int TimeRange, PVM_DebugLog_mode mode, bool getmode, out PvmDebugLogData[] Log)
        {
            Log = null;
            DBCLog("GetDebugLog() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public ServerManageInfo1 GetServerManageInformation(string hostName, string GroupFullname)
        {
            DBCLog("GetServerManageInformation() is not support.");
            return null;
        }

        /// <summary>
        /// Forwards with a null linkId; the callee assigns lb again, so the earlier assignment has
        /// no effect on the result.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool GetLB(out PvmLB[] lb)
        {
            lb = null;
            return GetLB(null, out lb);
        }

        [Obsolete("Not Support.")]
        public bool GetLB(String linkId, out PvmLB[] lb)
        {
            lb = null;
            DBCLog("GetLB() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetLBGroup(PvmLB lb, out PvmLBGroup[] lbg)
        {
            lbg = null;
            DBCLog("GetLBGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetGroupFromLBGroup(PvmLBGroup lbg, out GroupId[] group)
        {
            group = null;
            DBCLog("GetGroupFromLBGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetLBGroupFromGroup(GroupId group, out PvmLBGroup[] lbg)
        {
            lbg = null;
            DBCLog("GetLBGroupFromGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetSwitch(String LinkId, out PvmSwitch[] sw)
        {
            sw = null;
            DBCLog("GetSwitch() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetSwitchPort(PvmSwitch sw, out PvmSwitchPort[] port)
        {
            port = null;
            DBCLog("GetSwitchPort() is not support.");
            return false;
        }

        /// <summary>
        /// Unlike the other stubs, nic receives a new PvmNic rather than null, while host is set to
        /// null.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool GetSwitchPortConnection(PvmSwitchPort port, out HostId host, out PvmNic nic)
        {
            host = null;
            nic = new PvmNic();
            DBCLog("GetSwitchPortConnection() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetVlanFromSwitch(PvmSwitch sw, out PvmVLAN[] vlan)
        {
            vlan = null;
            DBCLog("GetVlanFromSwitch() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetVlanGroup(String name, out PvmVLANGroup[] vlanGroup)
        {
            vlanGroup = null;
            DBCLog("GetVlanGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetVlanFromVLANGroup(PvmVLANGroup vlanGroup, out PvmVLAN[] vlan)
        {
            vlan = null;
            DBCLog("GetVlanFromVLANGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetGroupFromVLANGroup(PvmVLANGroup vlanGroup, out GroupId[] group)
        {
            group = null;
            DBCLog("GetGroupFromVLANGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetGroupFromVLANGroup(String vlanGroup, out GroupId[] group)
        {
            group = null;
            DBCLog("GetGroupFromVLANGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetVLANGroupFromGroup(GroupId group, out PvmVLANGroup[] vlanGroup)
        {
            vlanGroup = null;
            DBCLog("GetVLANGroupFromGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetStorage(String linkId, out PvmStorage[] storage)
        {
            storage = null;
            DBCLog("GetStorage() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetStorageLDset(PvmStorage storage, bool Provider, out PvmStorageLDset[] LDset)
        {
            LDset = null;
            DBCLog("GetStorageLDset() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetStorageLD(PvmStorage storage, bool Provider, out PvmStorageLD[] LD)
        {
            LD = null;
            DBCLog("GetStorageLD() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public PvmStorageLDsetInformation GetStorageLDsetInfo(PvmStorageLDset LDset)
        {
            DBCLog("GetStorageLDsetInfo() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public bool GetStorageHBA(out PvmStorageHBA[] HBA)
        {
            HBA = null;
            DBCLog("GetStorageHBA() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetStorageHBAFromHost(String group, String host, out PvmStorageHBA[] HBA)
        {
            HBA = null;
            DBCLog("GetStorageHBAFromHost() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetStorageLDsetFromHBA(PvmStorageHBA host, out PvmStorageLDset[] ldset)
        {
            ldset = null;
            DBCLog("GetStorageLDsetFromHBA() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetTotalLicenceInformation(out PvmLicence.TotalInfo totalLicenceInfo)
        {
            totalLicenceInfo = null;
            DBCLog("GetTotalLicenceInformation() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetLicenceInformation(out PvmLicence.Info[] licenceInfo)
        {
            licenceInfo = null;
            DBCLog("GetLicenceInformation() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ResetFailedStatus(String groupFullName, String server, PvmResetKind kind)
        {
            DBCLog("ResetFailedStatus() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ResetFailedStatus(String id, PvmResetKind kind)
        {
            DBCLog("ResetFailedStatus() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ReCollectInformation(PvmReCollectKind kind, out ASResult result)
        {
            result = null;
            DBCLog("ReCollectInformation() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetStorageLDFromHost(String group, String host, out PvmStorageLD[] ld)
        {
            ld = null;
            DBCLog("GetStorageLDFromHost() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetHostFromStorageLD(PvmStorageLD ld, out String group, out String host)
        {
            group = null;
            host = null;
            DBCLog("GetHostFromStorageLD() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetHostFromStorageLDset(PvmStorageLDset ldset, out String group, out String host)
        {
            group = null;
            host = null;
            DBCLog("GetHostFromStorageLDset() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetHostFromStorageHBA(PvmStorageHBA HBA, out String group, out String host)
        {
            group = null;
            host = null;
            DBCLog("GetHostFromStorageHBA() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public GroupId GetGroupIdFromName(String groupName)
        {
            DBCLog("GetGroupIdFromName() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public GroupId GetGroupIdFromId(String Id)
        {
            DBCLog("GetGroupIdFromId() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public HostId[] GetHostIdFromGroupName(String groupName)
        {
            DBCLog("GetHostIdFromGroupName() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public PvmModuleLinkId[] GetPoolLinkIdFromGroupId(String id)
        {
            DBCLog("GetPoolLinkIdFromGroupId() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public PvmModuleLinkId[] GetPoolLinkIdFromGroupName(String groupName)
        {
            DBCLog("GetPoolLinkIdFromGroupName() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public HostId[] GetStandbyHostIdFromGroupName(String groupName)
        {
            DBCLog("GetStandbyHostIdFromGroupName() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public GroupId GetGroupIdFromHostId(String linkId)
        {
            DBCLog("GetGroupIdFromHostId() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public GroupId[] GetGroupIdFromPvmModuleLinkId(String linkId)
        {
            DBCLog("GetGroupIdFromPvmModuleLinkId() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public HostId GetHostIdFromPvmModuleLinkId(String linkId)
        {
            DBCLog("GetHostIdFromPvmModuleLinkId() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public HostId GetHostIdFromName(String group, String host)
        {
            DBCLog("GetHostIdFromName() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public bool GetNameFromHostId(String Id, out String group, out String host)
        {
            group = null;
            host = null;
            DBCLog("GetNameFromHostId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetCpuModuleInformation(String id, out ServerInfo1 info, out String slot)
        {
            info = null;
            slot = null;
            DBCLog("GetCpuModuleInformation() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public PvmServerStatus GetCpuModuleStatus(String id)
        {
            DBCLog("GetCpuModuleStatus() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public bool GetModuleInformation(String linkId, PvmModuleInfo.PvmModuleInfoKeyType[] type, out PvmModuleInfo[] info)
        {
            info = null;
            DBCLog("GetModuleInformation() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetFrame(PvmFrame Base, String number, out PvmFrame[] rack)
        {
            rack = null;
            DBCLog("GetFrame() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetFrame(PvmFrame Base, PvmFrame[] frame)
        {
            DBCLog("SetFrame() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteFrame(PvmFrame[] frame)
        {
            DBCLog("DeleteFrame() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetFrameData(PvmFrame Base, String number, out PvmChassis[] rack, out PvmModulePart[] parts)
        {
            rack = null;
            parts = null;
            DBCLog("GetFrameData() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetFrameData(PvmFrame frame, PvmChassis[] chassis, PvmModulePart[] parts)
        {
            DBCLog("SetFrameData() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteChassis(PvmChassis[] chassis)
        {
            DBCLog("DeleteChassis() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteModule(PvmModule[] module)
        {
            DBCLog("DeleteModule() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteModulePart(PvmModulePart[] parts)
        {
            DBCLog("DeleteModulePart() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetChassisLinkId(PvmLinkIdMode mode, PvmChassisType type, out PvmChassisLinkId[] linkItem)
        {
            linkItem = null;
            DBCLog("GetChassisLinkId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetModuleLinkId(PvmLinkIdMode mode, PvmModuleType type, out PvmModuleLinkId[] linkItem)
        {
            linkItem = null;
            DBCLog("GetModuleLinkId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetModuleLinkIdFromChassisLinkId(PvmChassisLinkId chassis, out PvmModuleLinkId[] linkItem)
        {
            linkItem = null;
            DBCLog("GetModuleLinkIdFromChassisLinkId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetChassisLinkIdFromModuleLinkId(PvmModuleLinkId module, out PvmChassisLinkId chassis)
        {
            chassis = null;
            DBCLog("GetChassisLinkIdFromModuleLinkId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetChassisData(PvmChassis Base, String number, out PvmChassis[] chassis, out PvmModule[] module, out PvmModulePart[] parts)
        {
            chassis = null;
            module = null;
            parts = null;
            DBCLog("GetChassisData() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetChassisData(PvmChassis Chassis, PvmChassis[] chassis, PvmModule[] module, PvmModulePart[] parts)
        {
            DBCLog("SetChassisData() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetChassisFromChassisLinkId(String linkId, out PvmChassis[] chassis)
        {
            chassis = null;
            DBCLog("GetChassisFromChassisLinkId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetModuleFromModuleLinkId(String linkId, out PvmModule[] module)
        {
            module = null;
            DBCLog("GetModuleFromModuleLinkId() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetFrameFromChassis(PvmChassis Base, out PvmFrame frame, out PvmChassis chassis)
        {
            frame = null;
            chassis = null;
            DBCLog("GetFrameFromChassis() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetFrameFromFrame(PvmFrame Base, out PvmFrame frame)
        {
            frame = null;
            DBCLog("GetFrameFromFrame() is not support.");
            return false;
        }

        /// <summary>
        /// This stub reports PvmLoginResult.FAIL and returns false; the real logon is done by
        /// AdvanceLogin.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool Login(String account, String password, out PvmLoginResult result)
        {
            result = PvmLoginResult.FAIL;
            DBCLog("Login() is not support.");
            return false;
        }

        /// <summary>
        /// Stub that returns false; AdvanceLogout is the member that actually calls LogOff.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool Logout()
        {
            DBCLog("Logout() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetNodeInfo(PvmNodeInfo Base, String number, out PvmNodeInfo[] node)
        {
            node = null;
            DBCLog("GetNodeInfo() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetNodeInfoFromNodeInfo(PvmNodeInfo Base, out PvmNodeInfo node, out String number)
        {
            node = null;
            number = null;
            DBCLog("GetNodeInfoFromNodeInfo() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SetNodeInfo(PvmNodeInfo Base, PvmNodeInfo[] node)
        {
            DBCLog("SetNodeInfo() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteNodeInfo(PvmNodeInfo[] node)
        {
            DBCLog("DeleteNodeInfo() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetChassisFromModule(PvmModule Base, out PvmChassis data)
        {
            data = null;
            DBCLog("GetChassisFromModule() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ChangeServerUsage(String srcGroup, String[] srcHost, String destGroup, String[] destHost, out ASResult[] results)
        {
            results = null;
            DBCLog("ChangeServerUsage() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ChangeServerUsage(String srcGroup, int count, String destGroup, out ASResult[] results)
        {
            results = null;
            DBCLog("ChangeServerUsage() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ChangeServerUsageEx(String srcGroup, String[] srcHost, String destGroup, String[] destHost, out ASResult[] results)
        {
            results = null;
            DBCLog("ChangeServerUsageEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool ChangeServerUsageEx(String srcGroup, int count, String destGroup, out ASResult[] results)
        {
            results = null;
            DBCLog("ChangeServerUsageEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public string[] GetVMPvmModuleLinkIdFromVMS(String VMS)
        {
            DBCLog("GetVMPvmModuleLinkIdFromVMS() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public PvmModuleLinkId[] GetVMSPvmModuleLinkIdFromVM(String linkId)
        {
            DBCLog("GetVMSPvmModuleLinkIdFromVM() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public PvmVIVm GetVMFromLinkId(String linkId)
        {
            DBCLog("GetVMFromLinkId() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public String GetLinkIdFromVM(PvmVIVm_in VM)
        {
            DBCLog("GetLinkIdFromVM() is not support.");
            return null;
        }

        [Obsolete("Not Support.")]
        public HostId GetHostIdFromVM(PvmVIVm_in VM)
        {
            DBCLog("GetHostIdFromVM() is not support.");
            return null;
        }

        /// <summary>
        /// The cost is reported as 0 along with false.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool GetVMLoadCost(PvmVIVm_in vm, String ID, out int cost)
        {
            cost = 0;
            DBCLog("GetVMLoadCost() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetVMTemplateLoadCost(PvmVITemplate_in template, String ID, out int cost)
        {
            cost = 0;
            DBCLog("GetVMTemplateLoadCost() is not support.");
            return false;
        }

        /// <summary>
        /// All three out values are set to 0 before returning false.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool GetVMSLoadCapacity(PvmVIVms_in vms, String ID, out int capacity, out int VMcount, out int used)
        {
            capacity = 0;
            VMcount = 0;
            used = 0;
            DBCLog("GetVMSLoadCapacity() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool GetVCDefaultLoadCost(PvmVIVc_in vc, String ID, out int cost)
        {
            cost = 0;
            DBCLog("GetVCDefaultLoadCost() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool AddVMs(String group, PvmAddVM_in[] host, out ASResult[] results)
        {
            results = null;
            DBCLog("AddVMs() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool AddVMsEx(String group, PvmAddVM_in[] host, out ASResult[] results)
        {
            results = null;
            DBCLog("AddVMsEx() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteVMs(String group, String[] host, out ASResult[] results)
        {
            results = null;
            DBCLog("DeleteVMs() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool DeleteVMsEx(String group, String[] host, out ASResult[] results)
        {
            results = null;
            DBCLog("DeleteVMsEx() is not support.");
            return false;
        }

        /// <summary>
        /// The public pair differs only in the sync flag, true here and false in the Ex variant;
        /// both reach the same private stub.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool AddVMWithVMname(String group, String host, String VMname, PvmAddVM_in VM, out ASResult result)
        {
            return this.AddVMWithVMname(group, host, VMname, VM, out result, true);
        }

        [Obsolete("Not Support.")]
        public bool AddVMWithVMnameEx(String group, String host, String VMname, PvmAddVM_in VM, out ASResult result)
        {
            return this.AddVMWithVMname(group, host, VMname, VM, out result, false);
        }

        /// <summary>
        /// The sync flag is accepted but this private stub logs and returns false whatever its
        /// value.
        /// </summary>
        private bool AddVMWithVMname(String group, String host, String VMname, PvmAddVM_in VM, out ASResult result, bool sync)
        {
            result = null;
            DBCLog("AddVMWithVMname() is not support.");
            return false;
        }

        /// <summary>
        /// Same pattern as AddVMWithVMname: this member passes sync as true, and the Ex variant
        /// passes false.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool AddVMFromResource(String group, String host, String VMname, PvmVIVms_in VMS, bool dontDeploy, out ASResult result)
        {
            return this.AddVMFromResource(group, host, VMname, VMS, dontDeploy, out result, true);
        }

        [Obsolete("Not Support.")]
        public bool AddVMFromResourceEx(String group, String host, String VMname, PvmVIVms_in VMS, bool dontDeploy, out ASResult result)
        {
            return this.AddVMFromResource(group, host, VMname, VMS, dontDeploy, out result, false);
        }

        private bool AddVMFromResource(String group, String host, String VMname, PvmVIVms_in VMS, bool dontDeploy, out ASResult result, bool sync)
        {
            result = null;
            DBCLog("AddVMFromResource() is not support.");
            return false;
        }

        /// <summary>
        /// Same pattern: the plain name passes sync as true and the Ex variant passes false to the
        /// private member.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool RemoveVMFromGroup(String group, String host, String VMname, out ASResult result)
        {
            return RemoveVMFromGroup(group, host, VMname, out result, true);
        }

        [Obsolete("Not Support.")]
        public bool RemoveVMFromGroupEx(String group, String host, String VMname, out ASResult result)
        {
            return RemoveVMFromGroup(group, host, VMname, out result, false);
        }

        private bool RemoveVMFromGroup(String group, String host, String VMname, out ASResult result, bool sync)
        {
            result = null;
            DBCLog("RemoveVMFromGroup() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SuspendMachine(String group, String[] name, out ASResult[] results)
        {
            results = null;
            DBCLog("SuspendMachine() is not support.");
            return false;
        }

        /// <summary>
        /// Both out arrays are set to null before returning false.
        /// </summary>
        [Obsolete("Not Support.")]
        public bool WakeupVirtualMachine(String group, VmSearchConditionType search, VmConditionType type, int count, out String[] names, out ASResult[] results)
        {
            names = null;
            results = null;
            DBCLog("WakeupVirtualMachine() is not support.");
            return false;
        }

        [Obsolete("Not Support.")]
        public bool SearchPvmDataBase(PvmSearchCondition condition, PvmSearchResultType[] request, out PvmSearchResult[] data)
        {
            data = null;
            DBCLog("SearchPvmDataBase() is not support.");
            return false;
        }
        #endregion
    }
}
