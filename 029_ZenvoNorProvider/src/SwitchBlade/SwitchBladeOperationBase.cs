/*
 * Base class for SwitchBlade provider operations. It reads telnet settings from the registry and
 * opens and closes a SwitchBladeClientProtocol session. It checks managers, VLANs and profiles
 * against fixed rules and the CMDB, turns switch data into NetworkDevice, DevicePort and
 * DeviceVlan models, and reserves and releases model ids under one owner name. CreateProtocol must
 * run before any method that uses the protocol field, and DeleteProtocol ends the session. Most
 * failures follow one pattern: a debug log entry, a notifyMessage call, then an ArgumentException,
 * OperationException or ConnectionException; CMDB read failures instead become
 * CmdbOperationException without a notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

using G = ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;

using Microsoft.Win32;
using System.Reflection;

namespace ZenvoNor.Provider.SwitchBlade
{

    //JP--２項目
    // <summary>
    // <para>概要　　　：SwitchBlade用プロバイダオペレーションの基底クラス</para>
    // </summary>

    public class SwitchBladeOperationBase : NetworkOperationBase
    {

        #region　フィールド

        /// <summary>
        /// Owner name passed to both reserveModel and unreserveModel, so every reservation taken
        /// here is released under the same name.
        /// </summary>
        protected const string OWNER = "SwitchBladeProvider";
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that CreateProtocol reads; the two value names below are
        /// looked up inside it.
        /// </summary>
        private const string REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\NetworkProvider\SwitchBlade";
        /// <summary>
        /// Holds the telnet timeout in seconds; CreateProtocol multiplies it by 1000 before storing
        /// it.
        /// </summary>
        private const string REGISTRY_TelnetTIME_OUT = "TelnetTimeOut";
        /// <summary>
        /// Read as an integer; any non-zero value switches notSpanningTreeMode on.
        /// </summary>
        private const string REGISTRY_NOT_SPANNING_TREE = "NotSpanningTreeMode";

        /// <summary>
        /// Timeout in milliseconds handed to the protocol constructor; it stays 5000 when the
        /// registry read fails before assigning it.
        /// </summary>
        private int telnetTimeOut = 5000;
        /// <summary>
        /// Session created by CreateProtocol; RefreshVersion, DeleteProtocol and the connect step
        /// all dereference it, so CreateProtocol has to come first.
        /// </summary>
        protected SwitchBladeClientProtocol protocol;
        /// <summary>
        /// Filled from the switch description once CreateProtocol has connected; Version below is
        /// filled from GetVersion at the same point.
        /// </summary>
        protected string ProductName = "";    
        protected string Version = "";
        /// <summary>
        /// Passed to the protocol constructor; it only becomes true through the registry value read
        /// in CreateProtocol.
        /// </summary>
        private bool notSpanningTreeMode = false;
        /// <summary>
        /// Static, so a single lock object is shared by every instance of this class and of its
        /// subclasses.
        /// </summary>
        private static object createLockInstance = new object();


        #endregion


        #region プロパティ
        //JP--８項目
        /// <summary>
        /// 同期用オブジェクトのインスタンスを取得する。
        /// </summary>
        internal static object CreateLockInstance
        {
            // Returns the same static object on every call, so callers that lock on it are
            // serialized with each other across all instances.
            get
            {
                return SwitchBladeOperationBase.createLockInstance;
            }
        }

        //JP--ここまで

        #endregion


        #region コンストラクタ

        public SwitchBladeOperationBase(M.Manager manager)
            :
            base(manager, false) { }

        //JP--１項目
        /// <summary>
        /// 子クラスの為のワーカスレッドのメソッド
        /// </summary>
        protected override void Worker()
        {
        }

        #endregion
        //JP--ここまで

        #region メソッド
        //JP--15項目

        /// <summary>
        /// エラー発生した場合回復する
        /// </summary>
        protected void ErrorOperation(string methodName, string message)
        {
            // Logs, reports through notifyMessage, then throws OperationException, so a call to
            // this method never returns normally.
            SwitchBladeProviderLog.NetDebugLog(methodName, DLevel.ERR_LOG, message);
            notifyMessage(message);
            throw new OperationException(message);
        }

        /// <summary>
        /// DELETE PENDINGのチェック
        /// </summary>
        /// <param name="methodName">呼び出し元メソッド名</param>
        /// <param name="device">ネットワーク機器</param>
        /// <param name="level">ログレベル</param>
        protected void CheckDeletePending(string methodName, NetworkDevice device, DLevel level)
        {
            // Nothing happens unless the device's sub-status marks it as delete-pending.
            if (NetworkUtility.IsDeletePending(device.ManagedSubStatus) == false) 
            {
                return;
            }

            // Only ERR_LOG aborts, by going through ErrorOperation and throwing
            // OperationException; any other level logs and notifies, then returns so the caller
            // carries on.
            if (level == DLevel.ERR_LOG) 
            {
                ErrorOperation(methodName, string.Format(CultureInfo.CurrentCulture, Resources.ErrorTargetDeletePending,
                    Resources.SwitchBlade, getDeviceString(device), Resources.VLAN));
            }
            else 
            {
                //※Warningの意味不明で
                SwitchBladeProviderLog.NetDebugLog(methodName, level, string.Format(CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending,
                    Resources.Switch, getDeviceString(device)));
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending, Resources.SwitchBlade, getDeviceString(device)));
            }
        }

        /// <summary>
        /// DELETE PENDINGのチェック
        /// </summary>
        /// <param name="methodName">呼び出し元メソッド名</param>
        /// <param name="vlan">VLAN</param>
        protected void CheckDeletePending(string methodName, DeviceVlan vlan)
        {
            // This overload only warns: it logs at WARN_LOG and notifies, and it never throws.
            if (NetworkUtility.IsDeletePending(vlan.ManagedSubStatus) == false)
            {
                return;
            }
            SwitchBladeProviderLog.NetDebugLog(methodName, DLevel.WARN_LOG, string.Format(CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending,
                Resources.VLAN, getVlanString(vlan)));
            notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending, Resources.VLAN, getVlanString(vlan)));

        }

        /// <summary>
        /// 通信プロトコルインスタンスを作成する
        /// </summary>
        protected void CreateProtocol(Manager manager)
        {
            try
            {
                // OpenSubKey opens the key read-only and returns null when the key is absent; the
                // GetValue call below then throws, and the catch turns that into a log entry.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH);
                // The stored value is in seconds with 5 as the default, e.g. a stored 10 gives
                // 10000 ms; a value that is not an int fails the cast and lands in the catch.
                this.telnetTimeOut = ((int)key.GetValue(REGISTRY_TelnetTIME_OUT, 5)) * 1000;

                // If this read throws, the timeout assigned on the line above is kept and the
                // spanning-tree mode stays false.
                int notSplit = (int)key.GetValue(REGISTRY_NOT_SPANNING_TREE, 0);
                if (notSplit != 0)
                {
                    notSpanningTreeMode = true;
                }

                key.Close();
            }
            catch (Exception e)
            {
                // Registry errors are logged but not rethrown, so the session is still created
                // with whatever settings were read before the failure.
                SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, e);
                SwitchBladeProviderLog.NetDebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(Manager), e.Message));
            }

            // The registry values must be read before this line, because they are passed into the
            // constructor here.
            protocol = new SwitchBladeClientProtocol(manager.IpAddress.ToString(), manager.UserId, Encoding.Decode(manager.Password), this.telnetTimeOut, notSpanningTreeMode);

            // Connects and marks the manager CONNECTED, or marks it FAIL and throws
            // ConnectionException, in which case the queries below are never reached.
            throwConnectionException();

            // These queries need an open connection, which is why they run only after the connect
            // step.
            SwitchBladeInfo si = protocol.GetSwitchBlade();

            this.ProductName = si.Description;
            this.Version = protocol.GetVersion();
        }

        /// <summary>
        /// 通信プロトコルインスタンスを削除する
        /// </summary>
        protected void DeleteProtocol()
        {
            try
            {
                // After a successful Disconnect the manager's connection status is set to
                // CONNECTED.
                this.protocol.Disconnect();
                updataManagerConnectionStatus(Manager, ConnectionStatus.CONNECTED);
            }
            catch (Exception err)
            {
                // Any exception from Disconnect marks the manager FAIL, is logged and reported,
                // then is rethrown as ConnectionException carrying the ErrorManagerConnect
                // message.
                updataManagerConnectionStatus(Manager, ConnectionStatus.FAIL);
                SwitchBladeProviderLog.NetExceptionLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, err);
                SwitchBladeProviderLog.NetDebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerConnect, getManagerString(Manager)));
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerConnect, getManagerString(Manager)));
                throw new ConnectionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerConnect, getManagerString(Manager)));
            }
        }

        private void throwConnectionException()
        {
            try
            {
                // Every exception from Connect is wrapped into ConnectionException, so callers see
                // one exception type for connection failures; the original exception survives only
                // in the log.
                this.protocol.Connect();
                updataManagerConnectionStatus(Manager, ConnectionStatus.CONNECTED);
            }
            catch (Exception err)
            {
                updataManagerConnectionStatus(Manager, ConnectionStatus.FAIL);
                SwitchBladeProviderLog.NetExceptionLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, err);
                SwitchBladeProviderLog.NetDebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerConnect, getManagerString(Manager)));
                notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerConnect, getManagerString(Manager)));
                throw new ConnectionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerConnect, getManagerString(Manager)));
            }
        }

        /// <summary>
        /// スイッチと管理対象のバージョンを更新する
        /// </summary>
        protected void RefreshVersion()
        {
            // Reads the switch info over the open session and writes its name, description and
            // contact to the debug log at DEBUG level.
            SwitchBladeInfo si = protocol.GetSwitchBlade();
            SwitchBladeProviderLog.NetDebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", si.Name, si.Description, si.Contact));
        }

        /// <summary>
        /// 管理対象情報がArgumentExceptionかどうかをチェックする
        /// </summary>
        /// <exception cref="ArgumentException">管理対象のパラメータが正しわない場合</exception>
        protected void ThrowArgumentExceptionByManagerField(Manager manager)
        {
            // A null manager passes with no checks at all.
            if (manager != null)
            {
                // HostName is used only when it is non-null and non-empty.
                if (!(manager.HostName == null || manager.HostName.Length <= 0))
                {
                    try
                    {
                        // ホスト名からある場合は、必ずIPアドレスでチェックするので、
                        // IPアドレスにセットする
                        manager.IpAddress = IPAddress.Parse(manager.HostName);
                    }
                    catch (Exception fe)
                    {
                        SwitchBladeProviderLog.NetExceptionLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, fe);
                        SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerIp, getManagerString(Manager)));
                        notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerIp, getManagerString(Manager)));
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerIp, getManagerString(Manager)));
                    }
                }

                // This is also reached when HostName is empty, so a manager needs either a
                // parseable host name or an IpAddress that is already set.
                if (manager.IpAddress == null)
                {
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerIp, getManagerString(Manager)));
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerIp, getManagerString(Manager)));
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerIp, getManagerString(Manager)));
                }

                // Both the user id and the password must be non-null and non-empty; if either is
                // missing the error is ErrorManagerUserPassword.
                if ((manager.UserId == null) || (manager.UserId != null && manager.UserId.Length == 0) || (manager.Password == null) || (manager.Password != null && manager.Password.Length == 0))
                {
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerUserPassword, getManagerString(Manager)));
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerUserPassword, getManagerString(Manager)));
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerUserPassword, getManagerString(Manager)));
                }
            }
        }

        /// <summary>
        /// 重複した管理対象がOperationExceptionかどうかをチェックする
        /// </summary>
        /// <exception cref="OperationException">重複した管理対象の場合</exception>
        protected void ThrowOperationExceptionByDoubleManager(Manager manager)
        {
            // Stays null when the manager is null or has no IpAddress, which makes the duplicate
            // test below pass.
            Manager m = null;
            if (manager != null)
            {
                // The transaction is disposed when the using block ends on every path, including
                // the throws below.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.Manager mdao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

                    try
                    {
                        // Without an IpAddress no lookup runs at all.
                        if (manager.IpAddress != null)
                        {
                            // The lookup key is the address plus the port, so the same address on
                            // a different port does not count as a duplicate.
                            m = mdao.Find(manager.IpAddress.ToString(), manager.PortNo);
                        }
                    }
                    catch (Exception err)
                    {
                        // Lookup failures become CmdbOperationException; unlike the other errors
                        // in this method they are not sent through notifyMessage.
                        SwitchBladeProviderLog.NetExceptionLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, err);
                        SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(Manager), err.Message));
                        throw new CmdbOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString(Manager), err.Message));
                    }

                    // A stored record with the same address and port counts as a duplicate only
                    // when its Identifier differs, so re-checking a manager that is already stored
                    // passes.
                    if (m != null && manager.Identifier != m.Identifier)
                    {
                        SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerDouble, getManagerString(Manager), getManagerString(m)));
                        notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerDouble, getManagerString(Manager), getManagerString(m)));
                        throw new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerDouble, getManagerString(Manager), getManagerString(m)));
                    }
                }
            }
        }

        protected NetworkDevice ConvertNetworkDevice(SwitchBladeInfo switchBlade)
        {
            // A null input still yields a new NetworkDevice with only default values.
            NetworkDevice networkDevice = new NetworkDevice();
            if (switchBlade != null)
            {
                networkDevice.Name = switchBlade.Name;
                // The address comes from this operation's Manager, not from the switch info.
                networkDevice.IpAddress = this.Manager.IpAddress;
                networkDevice.Type = NetworkDeviceType.SWITCH;
                networkDevice.FunctionType = FunctionType.LAYER_2;
                networkDevice.ManagedStatus = ManagedStatus.Adaptive;
                // New devices start as Adaptive and not delete-pending.
                networkDevice.ManagedSubStatus = ManagedSubStatusUtility.NotDeletePending;
            }
            return networkDevice;
        }


        protected DevicePort ConvertDevicePort(LANEndPoint lanEndPoint)
        {
            // A null input yields an empty DevicePort.
            DevicePort devicePort = new DevicePort();
            if (lanEndPoint != null)
            {
                devicePort.Name = lanEndPoint.PortName;
                // The tests run in this order on case-sensitive substring matches, and the first
                // hit wins. "lan1" gives LAN, a name containing both "mng" and "lan" gives
                // MANAGEMENT, and any other name gives UNKNOWN.
                if (lanEndPoint.PortName.IndexOf("mng") >= 0)
                {
                    //管理用ポート
                    devicePort.Type = PortType.MANAGEMENT;
                }
                else if (lanEndPoint.PortName.IndexOf("lan") >= 0)
                {
                    devicePort.Type = PortType.LAN;
                }
                else if (lanEndPoint.PortName.IndexOf("cpu") >= 0)
                {
                    devicePort.Type = PortType.CPU;
                }
                else
                {
                    devicePort.Type = PortType.UNKNOWN;
                }
                // Ports share the device defaults: Adaptive and not delete-pending.
                devicePort.ManagedStatus = ManagedStatus.Adaptive;
                devicePort.ManagedSubStatus = ManagedSubStatusUtility.NotDeletePending;
            }
            return devicePort;
        }

        protected DeviceVlan ConvertDeviceVlan(Vlan vlan)
        {
            // A null input yields an empty DeviceVlan.
            DeviceVlan deviceVlan = new DeviceVlan();
            if (vlan != null)
            {
                deviceVlan.Name = vlan.Name;
                deviceVlan.VlanId = vlan.Id;
                if (vlan.IPAddress.Trim().Length != 0)
                {
                    deviceVlan.IpAddress = IPAddress.Parse(vlan.IPAddress.Substring(0, vlan.IPAddress.IndexOf(@"/")));
                }
                deviceVlan.Type = VlanType.VLAN;
                // When a subnet is given it overrides the address set above: IpAddress becomes the
                // subnet address, and NetMask is built from the prefix length after the slash.
                if (vlan.SubnetAddress.Trim().Length != 0)
                {
                    string subnetAddress = vlan.SubnetAddress.Substring(0, vlan.SubnetAddress.IndexOf('/'));
                    string networkBit = vlan.SubnetAddress.Substring(vlan.SubnetAddress.IndexOf('/') + 1);
                    int networkBitNo = int.Parse(networkBit, CultureInfo.CurrentCulture);
                    long networkMask = 0;
                    for (int i = 0; i < networkBitNo; i++)
                    {
                        networkMask <<= 1;
                        networkMask++;
                    }
                    networkMask <<= (32 - networkBitNo);

                    deviceVlan.IpAddress = IPAddress.Parse(subnetAddress);
                    // Bytes are taken most significant first, which is the network byte order that
                    // the IPAddress byte-array constructor expects.
                    deviceVlan.NetMask = new IPAddress(new byte[] { (byte)((networkMask >> 24) & 0xFF), (byte)((networkMask >> 16) & 0xFF), (byte)((networkMask >> 8) & 0xFF), (byte)(networkMask & 0xFF) }); ;
                }
                // VLAN 1 is the only VLAN marked as protected.
                if (vlan.Id == 1)
                {
                    deviceVlan.ProtectFlag = true;
                }
                else
                {
                    deviceVlan.ProtectFlag = false;
                }
                // Converted VLANs get Instructed status and sub-status, unlike devices and ports,
                // which get Adaptive and NotDeletePending.
                deviceVlan.ManagedStatus = ManagedStatus.Instructed;
                deviceVlan.ManagedSubStatus = ManagedSubStatus.Instructed;
            }
            return deviceVlan;
        }

        /// <summary>
        /// VLANオブジェクトがArgumentExceptionかどうかをチェックする
        /// </summary>
        /// <exception cref="ArgumentException">VLANオブジェクトのパラメータが正しわない場合</exception>
        protected void ThrowArgumentExceptionByVLANField(DeviceVlan vlan)
        {
            // Matches any run of characters that are neither word characters nor one of the listed
            // symbols. A space in "my vlan" is one example; the first such run is quoted in the
            // error.
            string pattern = @"[^\w/:<>\|'\.;!""`@#$%&\(\)=\-~\^\{\}\[\]\+\*\,\?@\\]+";
            if (vlan != null)
            {
                // Accepts 1 to 4094 inclusive; 0 and 4095 are both rejected.
                if (vlan.VlanId <= 0 || vlan.VlanId >= 4095)
                {
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanId, getVlanString(vlan), "1 - 4094"));
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanId, getVlanString(vlan), "1 - 4094"));
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanId, getVlanString(vlan), "1 - 4094"));
                }

                if (vlan.Type != VlanType.VLAN)
                {
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanType, getVlanString(vlan)));
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanType, getVlanString(vlan)));
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanType, getVlanString(vlan)));
                }

                // Length is counted in chars and must be 1 to 40. This check also ensures that
                // Name is non-null before Regex.IsMatch, which throws on a null input.
                if (vlan.Name == null || (vlan.Name != null && vlan.Name.ToCharArray().Length == 0) || (vlan.Name != null && vlan.Name.ToCharArray().Length > 40))
                {
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanNameLen, getVlanString(vlan), "1 - 40"));
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanNameLen, getVlanString(vlan), "1 - 40"));
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanNameLen, getVlanString(vlan), "1 - 40"));
                }

                // The checks run in the order id, type, length, characters, and the first one that
                // fails throws, so each call reports only one problem.
                if (Regex.IsMatch(vlan.Name, pattern))
                {
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanName, getVlanString(vlan), Regex.Match(vlan.Name, pattern).Value));
                    notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanName, getVlanString(vlan), Regex.Match(vlan.Name, pattern).Value));
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanName, getVlanString(vlan), Regex.Match(vlan.Name, pattern).Value));
                }

            }
        }

        /// <summary>
        /// 重複したVLANがOperationExceptionかどうかをチェックする
        /// </summary>
        /// <exception cref="OperationException">重複したVLANの場合</exception>
        protected void ThrowOperationExceptionByDoubleVLAN(DeviceVlan vlan)
        {
            if (vlan != null)
            {
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    // The DAO comes from the transaction and is used only while the using block is
                    // open.
                    ZenvoNor.ConfigurationManagement.Dao.DeviceVlan vdao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();

                    IEnumerable<DeviceVlan> vlans = null;
                    try
                    {
                        // Compares against every VLAN stored in the CMDB for this operation's
                        // Manager, not against the switch itself.
                        vlans = vdao.Enumerate(this.Manager);
                    }
                    catch (Exception e)
                    {
                        SwitchBladeProviderLog.NetExceptionLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, e);
                        SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanInternally, getVlanString(vlan), e.Message));
                        throw new CmdbOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanInternally, getVlanString(vlan), e.Message));
                    }

                    // For each stored VLAN the name is checked before the id, and the first match
                    // throws.
                    foreach (DeviceVlan v in vlans)
                    {
                        // Names are compared case-insensitively through ToUpper, so "Sales" and
                        // "SALES" clash.
                        if (v.Name.ToUpper() == vlan.Name.ToUpper())
                        {
                            SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanNameDouble, getVlanString(vlan), getVlanString(v)));
                            notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanNameDouble, getVlanString(vlan), getVlanString(v)));
                            throw new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanNameDouble, getVlanString(vlan), getVlanString(v)));
                        }
                        // Equal ids clash even when the names differ.
                        if (v.VlanId == vlan.VlanId)
                        {
                            SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanIdDouble, getVlanString(vlan), getVlanString(v)));
                            notifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanIdDouble, getVlanString(vlan), getVlanString(v)));
                            throw new OperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorVlanIdDouble, getVlanString(vlan), getVlanString(v)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// プロファイルがArgumentExceptionかどうかをチェックする
        /// </summary>
        /// <exception cref="ArgumentException">プロファイルのパラメータが正しわない場合</exception>
        protected void ThrowArgumentExceptionByIllegalProfile(IList<NetworkProfile> profiles)
        {
            string errStr = "";
            // An empty list passes; a null list throws at the foreach.
            foreach (NetworkProfile profile in profiles)
            {
                // Only CreateNew and UpdateOrCreateNew are accepted; any other request is rejected
                // at once.
                if (profile.Request != ProfileRequest.CreateNew && profile.Request != ProfileRequest.UpdateOrCreateNew)
                {
                    errStr = string.Format(CultureInfo.CurrentCulture, Resources.ErrorProfile, Resources.VLAN, typeof(ProfileRequest), profile.Request);
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, errStr);
                    notifyMessage(errStr);
                    throw new ArgumentException(errStr);
                }
                // CreateNew also limits the profile VLAN type to CnCOSS_SWB_VLAN or TNAS_VLAN,
                // while UpdateOrCreateNew has no type limit.
                if (profile.Request == ProfileRequest.CreateNew && profile.ProfileVlanType != ProfileVlanType.CnCOSS_SWB_VLAN && profile.ProfileVlanType != ProfileVlanType.TNAS_VLAN)
                {
                    errStr = string.Format(CultureInfo.CurrentCulture, Resources.ErrorProfile, Resources.VLAN, typeof(ProfileVlanType), profile.ProfileVlanType);
                    SwitchBladeProviderLog.NetDebugLog(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERR_LOG, errStr);
                    notifyMessage(errStr);
                    throw new ArgumentException(errStr);
                }
            }
        }

        /// <summary>
        /// 管理対象機器を利用ありにする
        /// </summary>
        /// <exception cref="CmdbOperationException">管理対象機器を利用ありに失敗した場合</exception>
        protected System.Collections.Generic.List<Guid> GetReserveModels(List<NetworkDevice> remainingDevices)
        {
            // Log entries are attributed to the name returned by
            // NetworkUtility.GetCallMethodName(2) rather than to this method.
            SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, Resources.TraceReserve));

            List<Guid> reservedModels = new List<Guid>();
            foreach (NetworkDevice networkDevice in remainingDevices)
            {
                // A failed reservation is logged and skipped, not thrown, so the returned list
                // holds only ids that were actually reserved. That list is what
                // ReleaseReserveModels expects.
                if (reserveModel(networkDevice.Identifier, OWNER))
                {
                    reservedModels.Add(networkDevice.Identifier);
                    SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveSuccess, typeof(NetworkDevice).Name, getDeviceString(networkDevice)));
                }
                else
                {
                    SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof(NetworkDevice).Name, getDeviceString(networkDevice)));
                }
            }

            return reservedModels;
        }

        /// <summary>
        /// 管理対象機器を利用ありにする
        /// </summary>
        /// <exception cref="CmdbOperationException">管理対象機器を利用ありに失敗した場合</exception>
        protected System.Collections.Generic.List<Guid> GetReserveModels(List<DeviceVlan> remainingVlans)
        {
            SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, Resources.TraceReserve));

            List<Guid> reservedModels = new List<Guid>();
            foreach (DeviceVlan deviceVlan in remainingVlans)
            {
                // Follows the same rule as the device overload: only successfully reserved VLAN
                // ids are added, and failures are only logged.
                if (reserveModel(deviceVlan.Identifier, OWNER))
                {
                    reservedModels.Add(deviceVlan.Identifier);
                    SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveSuccess, typeof(DeviceVlan).Name, getVlanString(deviceVlan)));
                }
                else
                {
                    SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof(DeviceVlan).Name, getVlanString(deviceVlan)));
                }
            }

            return reservedModels;
        }

        /// <summary>
        /// リザーブするモデルリストに追加する
        /// </summary>
        /// <exception cref="CmdbOperationException">管理対象機器を利用ありに失敗した場合</exception>
        protected System.Collections.Generic.List<Guid> AddReserveData(Guid targetGuid, System.Collections.Generic.List<Guid> reserveModels)
        {
            // Guid.Empty is ignored and the list is returned unchanged, without any attempt to
            // reserve it.
            if (Guid.Empty == targetGuid)
            {
                return reserveModels;
            }

            // The given list is modified in place and then returned, so repeated calls can build
            // up one shared list.
            if (reserveModel(targetGuid, OWNER))
            {
                reserveModels.Add(targetGuid);
                SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, Resources.TraceReserveSuccess, typeof(Guid).Name, targetGuid));
            }
            else
            {
                SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.ERR_LOG, string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof(Guid).Name, targetGuid));
            }

            return reserveModels;
        }

        /// <summary>
        /// 管理対象機器を利用なしにする
        /// </summary>
        /// <exception cref="CmdbOperationException">管理対象機器を利用を解放が失敗した場合</exception>
        protected void ReleaseReserveModels(List<Guid> reserveModels)
        {
            // Each id is unreserved under OWNER; the list itself is not cleared.
            foreach (Guid guid in reserveModels)
            {
                unreserveModel(guid, OWNER);
            }
            SwitchBladeProviderLog.NetDebugLog(NetworkUtility.GetCallMethodName(2), DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, Resources.TraceUnreserve));
        }
        //JP--ここまで
        protected void SetProgressPercentage(string method, int percentage)
        {
            // Logs at VERBOSE, then stores the value in the inherited ProgressPercentage.
            SwitchBladeProviderLog.NetDebugLog(method, DLevel.VERBOSE, string.Format(CultureInfo.CurrentCulture, Resources.ProgressPercentage, percentage));
            ProgressPercentage = percentage;
        }

        #endregion
    }

}
