/*
 * Shared base for NetvisorPro network operations. It opens an HTTP client with a CIM namespace to
 * the manager and checks the reported product version. It validates VLAN, virtual-server and
 * real-server settings against both the CMDB and the live device, converts between device codes
 * and model enums, and reserves model objects for queued work. CreateProtocol must run before most
 * other helpers, because the name checks read protocol.NvProVersion and the device lookups go
 * through protocol; DeleteProtocol closes the client again. Each Error* helper logs and then
 * throws, so any validation call either returns normally or aborts its caller. ProductName and
 * ProductVersion are written by the constructors and by the version check, and ConvertNvProVersion
 * reads ProductName afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro {
	/// <summary>
	/// Has no work loop of its own (Worker is empty). Derived operations call the protected
	/// helpers, which share the protocol client and the product fields held per instance.
	/// </summary>
	public class NetvisorProOperationBase : NetworkOperationBase {
		/// <summary>
		/// Owner key passed to reserveModel and unreserveModel. Releasing must use the same key
		/// that reserving used.
		/// </summary>
		protected const string OWNER = "NetvisorProProvider";

		/// <summary>
		/// Registry key under HKLM that may hold a CIM timeout override. If the key or the value is
		/// absent, the 60 second default is kept.
		/// </summary>
		private const string REGISTRY_PATH			= "SOFTWARE\\CALTETIX\\PVM\\NetworkProvider\\NetvisorPro";
		private const string REGISTRY_WBEM_TIME_OUT = "CIMTimeOut";
		/// <summary>
		/// These two lock objects are static, so every instance of every derived operation shares
		/// them. Code that locks on them runs collect work, or create work, one at a time across
		/// the whole process.
		/// </summary>
		private static object collectLockInstance	= new object();
		private static object createLockInstance	= new object();

		internal static object CollectLockInstance {
			get { return collectLockInstance; }
		}

		internal static object CreateLockInstance {
			get { return createLockInstance; }
		}

		/// <summary>
		/// Created by CreateProtocol. It stays null until then, so the helpers that call protocol
		/// fail if used earlier.
		/// </summary>
		protected NetvisorProClientProtocol protocol;

		/// <summary>
		/// Resource default, replaced by the manager's product name in the second constructor and
		/// by ThrowSupportException once the version is known. ConvertNvProVersion decides the
		/// protocol flavour from this value.
		/// </summary>
		protected string ProductName		= "";
		protected string ProductVersion		= "";
		// [Add] 2013/07/24 リロード無しの機器情報収集時に待ち合わせする為のフィールドを追加 Start
		protected DateTime ProcessTime		= DateTime.MinValue;
		// [Add] 2013/07/24 リロード無しの機器情報収集時に待ち合わせする為のフィールドを追加 End
		private bool refreshSkip		= false;
		// [Add] 2013/08/14 存在する事がわかっているOSライブラリのWBEMのデフォルトタイムアウト値を指定する Start
		private int wbemTimeOut = 60 * 1000;	// 60秒
		// [Add] 2013/08/14 存在する事がわかっているOSライブラリのWBEMのデフォルトタイムアウト値を指定する End

		public NetvisorProOperationBase( Manager manager ) : base( manager, false ) {
			// Keeps the base flag false and refreshSkip false, so CreateProtocol always queries
			// the API version.
			ProductName = Resources.NetvisorProProductName;
		}

		/// <summary>
		/// With a non-null manager, the product name and version start from the manager record.
		/// refreshSkip is only stored in that case; a null manager leaves the version refresh
		/// enabled.
		/// </summary>
		public NetvisorProOperationBase( Manager manager, bool refreshSkip ) : base( manager, false ) {
			ProductName = Resources.NetvisorProProductName;
			if( manager != null ) {
				ProductName = manager.ProductName;
				ProductVersion = manager.Version;
				this.refreshSkip = refreshSkip;
			}
		}

		protected override void Worker() {}

		#region Method

		/// <summary>
		/// Logs, tells the user through notifyMessage, then throws ConnectionException. Code after
		/// a call to this never runs.
		/// </summary>
		protected void ErrorConnection( string methodName, string message ) {
			NetvisorProProviderLog.NetDebugLog( methodName, DLevel.ERROR, message );
			notifyMessage( message );
			throw new ConnectionException( message );
		}

		protected void ErrorOperation( string methodName, string message ) {
			NetvisorProProviderLog.NetDebugLog( methodName, DLevel.ERROR, message );
			notifyMessage( message );
			throw new OperationException( message );
		}

		/// <summary>
		/// Unlike the other Error* helpers, this one does not call notifyMessage; it only logs and
		/// throws CmdbOperationException.
		/// </summary>
		protected void ErrorCmdbOperation( string methodName, string message ) {
			NetvisorProProviderLog.NetDebugLog( methodName, DLevel.ERROR, message );
			throw new CmdbOperationException( message );
		}

		protected void ErrorArgument( string methodName, string message ) {
			NetvisorProProviderLog.NetDebugLog( methodName, DLevel.ERROR, message );
			notifyMessage( message );
			throw new ArgumentException( message );
		}

		/// <summary>
		/// Turns a protocol failure during VLAN work into the matching provider exception. Message
		/// errors and unknown types become ConnectionException, while command errors become
		/// OperationException. The two command-error branches differ only in the resource text and
		/// where ex.Message appears in it.
		/// </summary>
		protected void NetvisorProException( string methodName, NetworkDevice device, DeviceVlan vlan, NetvisorProException ex ) {
			NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, ex );
			if( ex.ErrorType == NetvisorProErrorType.NetvisorProMessageErr ) {
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.ErrorVlanConnectDevice,
					getVlanString( vlan ), Resources.Switch, getDeviceString( device ) ) );
			} else if( ex.ErrorType == NetvisorProErrorType.NetvisorProCommandErr ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleDevice,
					getVlanString( vlan ), ex.Message, Resources.Switch, getDeviceString( device ) ) );
			} else if( ex.ErrorType == NetvisorProErrorType.NetvisorProCommandErrMsg ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.ErrorVlanCommand,
					getVlanString( vlan ), Resources.Switch, getDeviceString( device ), ex.Message ) );
			} else {
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.ErrorVlanTroubleManager,
					getVlanString( vlan ), ex.Message, getManagerString( Manager ) ) );
			}
		}

		/// <summary>
		/// Load-balancer counterpart of the VLAN overload. Here an unrecognised error type becomes
		/// OperationException, not ConnectionException, and the methodName argument is used for
		/// logging.
		/// </summary>
		protected void NetvisorProException( string methodName, NetworkDevice device, LoadBalancerGroup group, NetvisorProException ex ) {
			NetvisorProProviderLog.NetExceptionLog( methodName, DLevel.ERROR, ex );
			if( ex.ErrorType == NetvisorProErrorType.NetvisorProMessageErr ) {
				ErrorConnection( methodName, string.Format( CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerConnectDevice,
					getVsString( group ), Resources.LoadBalancer, getDeviceString( device ) ) );
			} else if( ex.ErrorType == NetvisorProErrorType.NetvisorProCommandErr ) {
				ErrorOperation( methodName, string.Format( CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerTroubleDevice,
					getVsString( group ), ex.Message, Resources.LoadBalancer, getDeviceString( device ) ) );
			} else if( ex.ErrorType == NetvisorProErrorType.NetvisorProCommandErrMsg ) {
				ErrorOperation( methodName, string.Format( CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerCommand,
					getVsString( group ), Resources.LoadBalancer, getDeviceString( device ), ex.Message ) );
			} else {
				ErrorOperation( methodName, string.Format( CultureInfo.CurrentCulture, Resources.ErrorLoadBalancerTroubleManager,
					getVsString( group ), ex.Message, getManagerString( Manager ) ) );
			}
		}

		/// <summary>
		/// Does nothing unless the device is pending deletion. At DLevel.ERROR the operation is
		/// aborted. Any other level only logs at that level and notifies, and the caller carries
		/// on.
		/// </summary>
		protected void CheckDeletePending( string methodName, NetworkDevice device, DLevel level ) {
			if( !NetworkUtility.IsDeletePending( device.ManagedSubStatus ) ) return;

			string deviceType = Resources.Switch;
			string functionType = Resources.VLAN;
			// Switch and VLAN wording is the default, so any device type other than LoadBalancer
			// is reported as a switch.
			if( device.Type == NetworkDeviceType.LoadBalancer ) {
				deviceType = Resources.LoadBalancer;
				functionType = Resources.LoadBalancing;
			}

			if( level == DLevel.ERROR ) {
				ErrorOperation( methodName, string.Format( CultureInfo.CurrentCulture, Resources.ErrorTargetDeletePending,
					deviceType, getDeviceString( device ), functionType ) );
			} else {
				NetvisorProProviderLog.NetDebugLog( methodName, level, string.Format( CultureInfo.CurrentCulture,
					Resources.WarningTargetDeletePending, deviceType, getDeviceString( device ) ) );
				notifyMessage( string.Format( CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending,
					deviceType, getDeviceString( device ) ) );
			}
		}

		/// <summary>
		/// Pending deletion on a VLAN is only ever a warning here; it never throws.
		/// </summary>
		protected void CheckDeletePending( string methodName, DeviceVlan vlan ) {
			if( !NetworkUtility.IsDeletePending( vlan.ManagedSubStatus ) ) return;

			NetvisorProProviderLog.NetDebugLog( methodName, DLevel.WARN, string.Format( CultureInfo.CurrentCulture,
				Resources.WarningTargetDeletePending, Resources.VLAN, getVlanString( vlan ) ) );
			notifyMessage( string.Format( CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending, Resources.VLAN, getVlanString( vlan ) ) );
		}

		/// <summary>
		/// Same as the VLAN overload, but with load-balancing wording for a virtual-server group;
		/// it also never throws.
		/// </summary>
		protected void CheckDeletePending( string methodName, LoadBalancerGroup group ) {
			if( !NetworkUtility.IsDeletePending( group.ManagedSubStatus ) ) return;

			NetvisorProProviderLog.NetDebugLog( methodName, DLevel.WARN, string.Format( CultureInfo.CurrentCulture,
				Resources.WarningTargetDeletePending, Resources.LoadBalancing, getVsString( group ) ) );
			notifyMessage( string.Format( CultureInfo.CurrentCulture, Resources.WarningTargetDeletePending, Resources.LoadBalancing, getVsString( group ) ) );
		}
		#endregion

		#region Protocol

		/// <summary>
		/// The order of steps matters. The timeout must be read before the client is built. The
		/// connection must open before the version query. RefreshVersion may change ProductName, so
		/// NvProVersion is derived only after it. With refreshSkip set, NvProVersion comes from the
		/// constructor's ProductName.
		/// </summary>
		protected void CreateProtocol( Manager manager ) {
			try {
				// OpenSubKey returns null when the key is missing, so GetValue throws. The empty
				// catch below then keeps the 60000 ms default. A value that is not an int fails
				// the cast and is handled the same way.
				RegistryKey rootKey = Registry.LocalMachine.OpenSubKey( REGISTRY_PATH );
				// WbemTimeOut値はレジストリは秒単位
				wbemTimeOut = (int)rootKey.GetValue( REGISTRY_WBEM_TIME_OUT, 60 * 1000/1000 ) * 1000; // [Chg] 2013/08/14 WBEMのデフォルトタイムアウト値を参照して決める
				rootKey.Close();
			} catch {}

			// [Chg] 2013/08/14 WBEMのデフォルトタイムアウト値を参照して決める Start
			protocol = new NetvisorProClientProtocol(wbemTimeOut);
			// [Chg] 2013/08/14 WBEMのデフォルトタイムアウト値を参照して決める End
			if( manager.IpAddress != null ) {
				// The IP address takes priority over the host name. If both are null, no Url is
				// set before Open is called.
				protocol.Url = "http://" + manager.IpAddress + ":" + manager.PortNo;
			} else if( manager.HostName != null ) {
				protocol.Url = "http://" + manager.HostName + ":" + manager.PortNo;
			}

			protocol.CIMNameSpace = "root/netvisorpro";
			protocol.Credentials = new NetworkCredential( "netvisorpro_if", "PASSWORD_PLACEHOLDER" );

			// Opens the connection and records the manager's connection status. It throws
			// ConnectionException on failure, so the version refresh is never reached after a
			// failed open.
			ThrowConnectionException();
			// [Add] 2013/08/27 reloadスキップオプションを追加、コレクト時は不要 Start
			if( !refreshSkip) {
				RefreshVersion();
			}
			// [Add] 2013/08/27 reloadスキップオプションを追加、コレクト時は不要 End

			protocol.NvProVersion = ConvertNvProVersion( ProductName );

			NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TRACE, string.Format( CultureInfo.CurrentCulture, "[{0} {1}]",
				ProductName, protocol.NvProVersion ) );
		}

		/// <summary>
		/// Closing successfully marks the manager Normal. A connection or protocol failure marks it
		/// UnSuccessful and is re-raised as ConnectionException.
		/// </summary>
		protected void DeleteProtocol() {
			try {
				protocol.Close();
				updataManagerConnectionStatus( Manager, ConnectionStatus.Normal );
			} catch( ConnectionException e ) {
				updataManagerConnectionStatus( Manager, ConnectionStatus.UnSuccessful );
				NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, e );
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerConnect, getManagerString( Manager ) ) );
			} catch( NetvisorProException e ) {
				updataManagerConnectionStatus( Manager, ConnectionStatus.UnSuccessful );
				NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, e );
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerTrouble, getManagerString( Manager ), e.Message ) );
			}
		}

		/// <summary>
		/// Any failure to open marks the manager UnSuccessful before ErrorConnection throws. A
		/// ConnectionException thrown inside a catch block leaves this method; it is not caught by
		/// the later catch clauses.
		/// </summary>
		protected void ThrowConnectionException() {
			try {
				protocol.Open();
				updataManagerConnectionStatus( Manager, ConnectionStatus.Normal );
			} catch( ConnectionException e ) {
				updataManagerConnectionStatus( Manager, ConnectionStatus.UnSuccessful );
				NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, e );
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerConnect, getManagerString( Manager ) ) );
			} catch( InvalidOperationException e ) {
				updataManagerConnectionStatus( Manager, ConnectionStatus.UnSuccessful );
				NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, e );
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerConnect, getManagerString( Manager ) ) );
			} catch( NetvisorProException e ) {
				updataManagerConnectionStatus( Manager, ConnectionStatus.UnSuccessful );
				if( e.ErrorType == NetvisorProErrorType.WbemErr ) {
					// For these two WBEM error codes a second query is made. If GetVlanVersion
					// succeeds, the manager is reachable, and a version error is reported. If it
					// fails, a trouble error with that call's message is reported.
					if( e.ErrorCode == 5 || e.ErrorCode == 17 ) {
						try {
							protocol.GetVlanVersion();
							// The ConnectionException thrown here is not a NetvisorProException,
							// so the inner catch below does not catch it and it leaves the method
							// directly.
							ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
								Resources.ErrorManagerVersion, getManagerString( Manager ) ) );
						} catch( NetvisorProException exLock ) {
							NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, e );
							ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
								Resources.ErrorManagerTrouble, getManagerString( Manager ), exLock.Message ) );
						}
					}
				}
				// Reached for every other NetvisorProException, including WBEM errors with other
				// codes.
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerTrouble, getManagerString( Manager ), e.Message ) );
			}
		}
		#endregion

		#region Common

		/// <summary>
		/// Checks each API entry whose abbreviation names one of the two product variants. Entries
		/// with other abbreviations are ignored. When several entries match, each call may
		/// overwrite ProductName and ProductVersion, and the last one wins.
		/// </summary>
		protected void RefreshVersion() {
			List<APIVersion> fixAPI = protocol.GetAPIVersion();
			foreach( APIVersion api in fixAPI ) {
				if( api.AbbreviationName == Resources.NetvisorProV_AbbreviationName
					|| api.AbbreviationName == Resources.NetvisorPro_AbbreviationName ) {
					ThrowSupportException( api );
				}
			}
		}

		/// <summary>
		/// Accepts the entry when major.minor meets the variant's minimum from resources, and then
		/// sets ProductName to that variant. Otherwise it throws a version error through
		/// ErrorConnection. ProductVersion keeps all three parts.
		/// </summary>
		private void ThrowSupportException( APIVersion api ) {
			// Holds all three parts; for example, major 3, minor 1 and build 2 give "3.1.2". Only
			// this string is stored in ProductVersion.
			string targetVer = string.Format( "{0}.{1}.{2}", api.MajorVersion, api.MinorVersion, api.BuildNumber );
			// Only major and minor are compared; the build number is ignored. For example, 3 and 1
			// give "3.1", which is parsed as a version and compared against the minimum-version
			// resource.
			Version targetMinorVer = new Version( string.Format( CultureInfo.InvariantCulture, "{0}.{1}", api.MajorVersion, api.MinorVersion ) );
			Version supportMinorVer = new Version( 0, 0 );
			if( api.AbbreviationName == Resources.NetvisorProV_AbbreviationName ) {
				supportMinorVer = new Version( Resources.NetvisorProVMinimumVersion );
				if( targetMinorVer >= supportMinorVer) {
					ProductName = Resources.NetvisorProVProductName;
				}
			} else if( api.AbbreviationName == Resources.NetvisorPro_AbbreviationName ) {
				supportMinorVer = new Version( Resources.NetvisorProMinimumVersion );
				if(targetMinorVer >= supportMinorVer) {
					ProductName = Resources.NetvisorProProductName;
				}
			}
			// supportMinorVer stays 0.0 when neither abbreviation matches, so this check only fails
			// for a recognised product below its minimum. In that case ErrorConnection throws
			// before ProductVersion is updated.
			if( targetMinorVer < supportMinorVer ) { 
				ErrorConnection( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.ErrorManagerVersion, getManagerString( Manager ) ) ); }
			// The version is stored and logged only when it differs from the current value, so
			// repeated refreshes with the same version write no INFO log.
			if( ProductVersion != targetVer ) {
				ProductVersion = targetVer;
				NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 4 ), DLevel.INFO, string.Format( CultureInfo.CurrentCulture,
					"{0} {1}", api.ProductName, ProductVersion ) );
			}
		}

		/// <summary>
		/// Passes the enum's numeric value straight to the device. Unknown is rejected rather than
		/// sent.
		/// </summary>
		protected int ConvertVlanType( VlanType vlanType ) {
			if( vlanType == VlanType.Unknown ) { throw new ArgumentException( "VlanType is Unknown : " + vlanType ); }
			return (int)vlanType;
		}

		/// <summary>
		/// Sends the enum value minus one. The reverse conversion below reads device codes 0 to 3
		/// as the four named balancing types.
		/// </summary>
		protected int ConvertLoadBalanceType( LoadBalanceType loadBalanceType ) {
			if( loadBalanceType == LoadBalanceType.Unknown ) { throw new ArgumentException( "LoadBalanceType is Unknown : " + loadBalanceType ); }
			return (int)loadBalanceType - 1;
		}

		/// <summary>
		/// Device codes 1 to 4 map to the four VLAN kinds. Any other code yields Unknown rather
		/// than an exception.
		/// </summary>
		protected VlanType ConvertVlanType( int vlanType ) {
			if( vlanType == 1 ) return VlanType.PortBase;
			if( vlanType == 2 ) return VlanType.MACBase;
			if( vlanType == 3 ) return VlanType.ProtocolBase;
			if( vlanType == 4 ) return VlanType.SubnetBase;
			return VlanType.Unknown;
		}

		/// <summary>
		/// Codes 1 to 4 map to bind states. Anything else becomes NoInfo.
		/// </summary>
		protected BindStatus ConvertBindStatus( int status ) {
			if( status == 1 ) return BindStatus.UnBind;
			if( status == 2 ) return BindStatus.Bind;
			if( status == 3 ) return BindStatus.PartBind;
			if( status == 4 ) return BindStatus.Uplink;
			return BindStatus.NoInfo;
		}

		protected LoadBalanceType ConvertLoadBalanceType( int loadBalanceType ) {
			if( loadBalanceType == 0 ) return LoadBalanceType.RoundRobin;
			if( loadBalanceType == 1 ) return LoadBalanceType.LeastConnections;
			if( loadBalanceType == 2 ) return LoadBalanceType.WeightedRoundRobin;
			if( loadBalanceType == 3 ) return LoadBalanceType.WeightedLeastConnections;
			return LoadBalanceType.Unknown;
		}

		/// <summary>
		/// Uses the IP protocol numbers 6 (TCP) and 17 (UDP). Any other protocol type throws.
		/// </summary>
		protected int ConvertProtocolType( ProtocolType protocolType ) {
			if( protocolType == ProtocolType.Tcp ) return 6;
			if( protocolType == ProtocolType.Udp ) return 17;
			throw new ArgumentException( "ProtocolType is Unknown : " + protocolType );
		}

		/// <summary>
		/// The inverse of the method above. An unrecognised number yields Unknown instead of
		/// throwing.
		/// </summary>
		protected ProtocolType ConvertProtocolType( int protocolType ) {
			if( protocolType == 6 ) return ProtocolType.Tcp;
			if( protocolType == 17 ) return ProtocolType.Udp;
			return ProtocolType.Unknown;
		}

		/// <summary>
		/// Like the load-balance type, the enum value minus one is sent, and the inverse maps codes
		/// 0 to 3 back to None, Cookie, SourceIP and Nat.
		/// </summary>
		protected int ConvertSessionType( SessionType sessionType ) {
			if( sessionType == SessionType.Unknown ) { throw new ArgumentException( "SessionType is Unknown : " + sessionType ); }
			return (int)sessionType - 1;
		}

		protected SessionType ConvertSessionType( int sessionType ) {
			if( sessionType == 0 ) return SessionType.None;
			if( sessionType == 1 ) return SessionType.Cookie;
			if( sessionType == 2 ) return SessionType.SourceIP;
			if( sessionType == 3 ) return SessionType.Nat;
			return SessionType.Unknown;
		}

		/// <summary>
		/// Any name other than the NetvisorProV product name, including an empty one, selects the
		/// NetvisorPro flavour.
		/// </summary>
		protected eNvProVersion ConvertNvProVersion( string nvProName ) {
			return nvProName == Resources.NetvisorProVProductName ? eNvProVersion.NetvisorProV : eNvProVersion.NetvisorPro;
		}
		#endregion

		#region Check

		/// <summary>
		/// Throws ArgumentException when the manager is null, has neither an IP address nor a
		/// non-empty host name, or has a port outside 1 to 65535.
		/// </summary>
		protected void ThrowArgumentExceptionByManagerField( Manager manager ) {
			if( manager == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			// A host name is only required when there is no IP address; a present IP address
			// satisfies this check on its own.
			if( manager.IpAddress == null ) {
				if( manager.HostName == null || manager.HostName.Length == 0 ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorManagerHostOrIp, getManagerString( manager ) ) );
				}
			}
			if( manager.PortNo < 1 || manager.PortNo > 65535 ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerPort, getManagerString( manager ) ) );
			}
		}

		/// <summary>
		/// Rejects a manager whose host and port, or IP and port, already belong to a different
		/// stored manager. A match with the same Identifier is the manager itself and passes.
		/// </summary>
		protected void ThrowOperationExceptionByDoubleManager( Manager manager ) {
			if( manager == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			Manager val = null;
			try {
				using( Transaction trans = Cmdb.Default.GetTransaction() ) {
					ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
					// The lookup tries the host name first. The IP address is tried only when the
					// host name is empty or finds nothing.
					if( !string.IsNullOrEmpty( manager.HostName ) ) {
						val = managerDao.Find( manager.HostName, manager.PortNo );
					}
					if( val == null ) {
						if( manager.IpAddress != null ) {
							val = managerDao.Find( manager.IpAddress.ToString(), manager.PortNo );
						} else {
							// Side effect: when no IP address was given, the resolved address is
							// written back onto the manager. If resolution yields null, no IP
							// lookup is made.
							manager.IpAddress = NetworkUtility.GetHostIPAddress( manager.HostName );
							if( manager.IpAddress != null ) {
								val = managerDao.Find( manager.IpAddress.ToString(), manager.PortNo );
							}
						}
					}
				}
			} catch( Exception e ) {
				NetvisorProProviderLog.NetExceptionLog( NetworkUtility.GetMethodName(), DLevel.ERROR, e );
				ErrorCmdbOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorManagerInternally, getManagerString( manager ), e.Message ) );
			}
			if( val == null ) { return; }
			if( manager.Identifier != val.Identifier ) { ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorManagerDouble, getManagerString( manager ), getManagerString( val ) ) ); }
		}

		/// <summary>
		/// VLAN fields must satisfy the following: an ID from 1 to 4094, port-based type only, a
		/// name of 1 to 256 UTF-16 code units, and no characters rejected by the flavour's pattern.
		/// </summary>
		protected void ThrowArgumentExceptionByVlanField( DeviceVlan vlan ) {
			if( vlan == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			if( vlan.VlanId < 1 || vlan.VlanId > 4094 ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorVlanId, getVlanString( vlan ), "1 - 4094" ) );
			}
			if( vlan.Type != VlanType.PortBase ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorVlanType, getVlanString( vlan ) ) );
			}
			if( vlan.Name == null || vlan.Name.ToCharArray().Length < 1 || vlan.Name.ToCharArray().Length > 256 ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorVlanNameLen, getVlanString( vlan ), "1 - 256" ) );
			}
			// This uses .NET character-class subtraction. It matches any character outside
			// printable ASCII 0x20–0x7E, plus the listed characters \ / : * ? < > | ' and ". For
			// example, "vlan:1" fails on ":".
			string invalidChar = "[\\w\\W-[\\x20-\\x7E-[\\\\/:*?<>|'\"]]]";
			// The V flavour rejects only the listed punctuation, so non-ASCII characters are
			// allowed there.
			if( protocol.NvProVersion == eNvProVersion.NetvisorProV ) {
				invalidChar = "[\\\\/:*?<>|'\\\"]";
			}
			// The error message reports only the first offending character, taken from
			// Regex.Match.
			if( Regex.IsMatch( vlan.Name, invalidChar ) ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorVlanName, getVlanString( vlan ), Regex.Match( vlan.Name, invalidChar ).Value ) );
			}
		}

		/// <summary>
		/// Checks the name and ID first against the CMDB VLANs of this manager, then against the
		/// VLANs read live from the device. beforeVlan is the VLAN's current record during an edit,
		/// and it is excluded from both passes.
		/// </summary>
		protected void ThrowOperationExceptionByDoubleVlan( DeviceVlan vlan, DeviceVlan beforeVlan ) {
			if( vlan == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			List<DeviceVlan> vlanList = null;
			using( Transaction trans = Cmdb.Default.GetTransaction() ) {
				ZenvoNor.ConfigurationManagement.Dao.DeviceVlan vlanDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();
				vlanList = getDeviceVlans( trans, Manager );
			}
			foreach( var val in vlanList ) {
				// In the CMDB pass, the VLAN being edited is skipped by Identifier.
				if( beforeVlan != null && val.Identifier == beforeVlan.Identifier ) { continue; }
				// Names compare without regard to case, so "Sales" and "SALES" collide. A name
				// clash is reported before an ID clash is checked.
				if( val.Name.ToUpper() == vlan.Name.ToUpper() ) {
					ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorVlanNameDouble, getVlanString( vlan ), getVlanString( val ) ) );
				} else if( val.VlanId == vlan.VlanId ) {
					ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorVlanIdDouble, getVlanString( vlan ), getVlanString( val ) ) );
				}
			}
			List<Vlan> vlans = protocol.GetVlan();
			foreach( var vlanFabNV in vlans ) {
				DeviceVlan val = this.ConvertDeviceVlan( vlanFabNV );
				// Device VLANs carry no CMDB identifier, so the VLAN being edited is recognised by
				// an exact name and ID match.
				if( beforeVlan != null && val.Name == beforeVlan.Name && val.VlanId == beforeVlan.VlanId ) { continue; }
				// A device VLAN with the same name is accepted only if its ID and type are equal
				// too. An identical VLAN that already exists on the device therefore passes.
				if( val.Name.ToUpper() == vlan.Name.ToUpper() ) {
					if( val.VlanId != vlan.VlanId || val.Type != vlan.Type ) {
						ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
							Resources.ErrorVlanNameDouble, getVlanString( vlan ), getVlanString( val ) ) );
						continue;
					}
				}
				// The ID check mirrors the name check: the same ID is allowed only with the same
				// name (ignoring case) and the same type.
				if( val.VlanId == vlan.VlanId ) {
					if( val.Name.ToUpper() != vlan.Name.ToUpper() || val.Type != vlan.Type ) {
						ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
							Resources.ErrorVlanIdDouble, getVlanString( vlan ), getVlanString( val ) ) );
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the device has no bind for this VLAN, device and port, so a new bind
		/// is needed. Returns false when binds already exist and all of them share the port's tag
		/// type. Throws on the first bind whose tag type differs.
		/// </summary>
		protected bool ThrowOperationExceptionByCreateVlanBind( NetworkDevice device, DeviceVlan vlan, DevicePort port ) {
			if( device == null || vlan == null || port == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			List<VlanBind> bindVlanList = protocol.GetVlanBind( vlan.Name, device.IpAddress.ToString(), port.Name );
			if( bindVlanList.Count == 0 ) return true;
			string doubleInfo;
			foreach( VlanBind bind in bindVlanList ) {
				if( port.TagType != bind.Tag ) {
					doubleInfo = "Name:" + bind.VlanName + " Interface:" + bind.InterfaceName + " Tag:" + bind.Tag;
					ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorCreateTagTypeSetting, getVlanString( vlan ), getPortString( port ), doubleInfo ) );
				}
			}
			return false;
		}

		protected void ThrowOperationExceptionByApplyVlanBind( NetworkDevice device, DeviceVlan vlan, DevicePort port ) {
			if( device == null || vlan == null || port == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			// Unlike the create check, this query lists the port's binds to any VLAN, so conflicts
			// with other VLANs are found.
			List<VlanBind> bindVlanList = protocol.GetVlanBind( device.IpAddress, port.Name, true );
			if( bindVlanList.Count == 0 ) return;
			string doubleInfo;
			foreach( VlanBind bind in bindVlanList ) {
				doubleInfo = "Name:" + bind.VlanName + " Interface:" + bind.InterfaceName + " Tag:" + bind.Tag;
				// A different tag type always conflicts. An untagged port may carry only one VLAN,
				// so an untagged bind to a different VLAN name (ignoring case) conflicts too.
				if( port.TagType != bind.Tag ) {
					ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorApplyTagTypeSetting, getPortString( port ), getVlanString( vlan ), doubleInfo ) );
				} else if( port.TagType == false && vlan.Name.ToUpper() != bind.VlanName.ToUpper() ) {
					ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorApplyVlanDouble, getPortString( port ), getVlanString( vlan ), doubleInfo ) );
				}
			}
		}

		protected void ThrowOperationExceptionByDeleteVlanBind( NetworkDevice device, DeviceVlan vlan, DevicePort port ) {
			if( device == null || vlan == null || port == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			// Looks for a bind of this VLAN and port with the opposite tag type, passing !TagType
			// as a string. Finding any means the bind on the device differs from the port's
			// setting, and the delete is rejected.
			List<VlanBind> bindVlanList = protocol.GetVlanBind( vlan.Name, device.IpAddress.ToString(), port.Name, (!port.TagType).ToString() );
			if( bindVlanList.Count != 0 ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorDeleteTagTypeSetting, getVlanString( vlan ), getPortString( port ), port.TagType.ToString() ) );
			}
		}

		/// <summary>
		/// Only Create and Delete requests are allowed. Create requests must be port-based or
		/// protocol-based. A null list throws from the foreach.
		/// </summary>
		protected void ThrowArgumentExceptionByIllegalProfile( IList<NetworkProfile> profiles ) {
			foreach( NetworkProfile profile in profiles ) {
				if( profile.Request != ProfileRequest.Create && profile.Request != ProfileRequest.Delete ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorProfile, Resources.VLAN, typeof( ProfileRequest ), profile.Request ) );
				}
				if( profile.Request == ProfileRequest.Create && profile.ProfileVlanType != ProfileVlanType.PortBase && profile.ProfileVlanType != ProfileVlanType.ProtocolBase ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorProfile, Resources.VLAN, typeof( ProfileVlanType ), profile.ProfileVlanType ) );
				}
			}
		}

		/// <summary>
		/// Validates a virtual-server group in this order: the virtual port must parse to 1–65535,
		/// the name must pass the length and character checks, segment and netmask must be present,
		/// the cookie is checked, and finally the virtual IP is compared with the load balancers.
		/// </summary>
		protected void ThrowArgumentExceptionByVsField( LoadBalancerGroup group ) {
			if( group == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			// StringToInteger is applied to the text port, so a value that converts outside 1 to
			// 65535 is rejected.
			if( NetworkUtility.StringToInteger( group.VirtualPort ) < 1 || NetworkUtility.StringToInteger( group.VirtualPort ) > 65535 ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerVsPort, getVsString( group ), "1 - 65535" ) );
			}
			if( group.Name == null || group.Name.ToCharArray().Length < 1 || group.Name.ToCharArray().Length > 256 ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerVsNameLen, getVsString( group ), "1 - 256" ) );
			}
			string invalidChar = "[\\w\\W-[\\x20-\\x7E-[\\\\/:*?<>|'\"]]]";
			if( protocol.NvProVersion == eNvProVersion.NetvisorProV ) {
				invalidChar = "[\\\\/:*?<>|'\\\"]";
			}
			if( Regex.IsMatch( group.Name, invalidChar ) ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerVsName, getVsString( group ), Regex.Match( group.Name, invalidChar ).Value ) );
			}
			if( group.Segment == null ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerNetworkAddress, getVsString( group ) ) );
			}
			if( group.NetMask == null ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerNetworkMask, getVsString( group ) ) );
			}
			if( group.SessionType == SessionType.Cookie ) {
				// The cookie length is required only when the session type is Cookie.
				if( group.Cookie == null || group.Cookie.ToCharArray().Length < 1 || group.Cookie.ToCharArray().Length > 256 ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorLoadBalancerVsCookieLen, getVsString( group ), "1 - 256" ) );
				}
			}
			// [Chg] 2013/06/27 COOKIE名のチェック仕様変更のためパターンを変更 Start
			string invalidChar2 = "[^\\w\\-\\.]+";
			// [Chg] 2013/06/27 COOKIE名のチェック仕様変更のためパターンを変更 End
			if( group.Cookie != null && Regex.IsMatch( group.Cookie, invalidChar2 ) ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerVsCookie, getVsString( group ), Regex.Match( group.Cookie, invalidChar2 ).Value ) );
			}
			List<NetworkDevice> lbDeviceList = null;
			using( Transaction trans = Cmdb.Default.GetTransaction() ) {
				lbDeviceList = getLoadBalancers( trans, Manager );
			}
			// The virtual IP must not equal the management IP of any load balancer under this
			// manager.
			foreach( NetworkDevice device in lbDeviceList ) {
				if( device.IpAddress.Equals( group.VirtualIpAddress ) ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorLoadBalancerVsIpAddress, getVsString( group ), device.Name ) );
				}
			}
		}

		/// <summary>
		/// Compares a new group with an existing one and throws on the first conflict. A conflict
		/// is one of: same name but different virtual IP, or same IP but different name. On the
		/// same IP, the balancing type must also match. On the same IP and port, the protocol,
		/// session type and cookie must match as well.
		/// </summary>
		private void CheckDoubleVs( LoadBalancerGroup group, LoadBalancerGroup lbGroup ) {
			if( group.Name == lbGroup.Name && !lbGroup.VirtualIpAddress.Equals( group.VirtualIpAddress ) ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerDifferentVsIp, getVsString( group ), getVsString( lbGroup ) ) );
			} else if( lbGroup.VirtualIpAddress.Equals( group.VirtualIpAddress ) && group.Name != lbGroup.Name ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerDifferentVsName, getVsString( group ), getVsString( lbGroup ) ) );
			}
			// Groups on different virtual IPs are otherwise independent, so the remaining checks
			// apply only to a shared IP.
			if( !lbGroup.VirtualIpAddress.Equals( group.VirtualIpAddress ) ) {
				return;
			}
			if( group.LoadBalanceType != lbGroup.LoadBalanceType ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerDifferentVsLoadBalancing, getVsString( group ), getVsString( lbGroup ) ) );
			}
			// The virtual port is compared as a string. Different ports on one IP may differ in
			// protocol, session and cookie. For example, the same IP on ports "80" and "443" may
			// use different session types.
			if( group.VirtualPort != lbGroup.VirtualPort ) {
				return;
			}
			if( group.VirtualProtocol != lbGroup.VirtualProtocol ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerDifferentVsProtocol, getVsString( group ), getVsString( lbGroup ) ) );
			}
			if( group.SessionType != lbGroup.SessionType ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerDifferentVsSession, getVsString( group ), getVsString( lbGroup ) ) );
			}
			if( group.Cookie != lbGroup.Cookie ) {
				ErrorOperation( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerDifferentVsCookie, getVsString( group ), getVsString( lbGroup ) ) );
			}
		}

		/// <summary>
		/// Checks the group against every stored group on each load balancer of this manager. Each
		/// device's groups are read in their own short transaction. During an edit, beforeLBGroup
		/// excludes the group's own record by Identifier.
		/// </summary>
		protected void ThrowOperationExceptionByDoubleVs( LoadBalancerGroup group, LoadBalancerGroup beforeLBGroup = null ) {
			if( group == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			List<NetworkDevice> lbDeviceList = null;
			using( Transaction trans = Cmdb.Default.GetTransaction() ) {
				lbDeviceList = getLoadBalancers( trans, Manager );
			}
			foreach( NetworkDevice device in lbDeviceList ) {
				List<LoadBalancerGroup> lbGroupList = null;
				using( Transaction trans = Cmdb.Default.GetTransaction() ) {
					lbGroupList = getLoadBalancerGroups( trans, device );
				}
				foreach( LoadBalancerGroup lbGroup in lbGroupList ) {
					if( beforeLBGroup != null && lbGroup.Identifier == beforeLBGroup.Identifier ) { continue; }
					CheckDoubleVs( group, lbGroup );
				}
			}
		}

		/// <summary>
		/// When both server and ip are given, the real-server label includes them; otherwise only
		/// the group is used. Host name checks run only when a server is supplied.
		/// </summary>
		protected void ThrowArgumentExceptionByRsField( LoadBalancerGroup group, ServerDefinition server = null, IpAddressDefinition ip = null ) {
			if( group == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			string rsName = "";
			if( server == null || ip == null ) {
				rsName = getRsString( group );
			} else {
				rsName = getRsString( group, server, ip );
			}
			if( server != null ) {
				if( server.HostName == null || server.HostName.ToCharArray().Length < 1 || server.HostName.ToCharArray().Length > 256 ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorLoadBalancerRsNameLen, rsName, "1 - 256" ) );
				}
				string invalidChar = "[\\w\\W-[\\x20-\\x7E-[\\\\/:*?<>|'\"]]]";
				if( protocol.NvProVersion == eNvProVersion.NetvisorProV ) {
					invalidChar = "[\\\\/:*?<>|'\\\"]";
				}
				if( Regex.IsMatch( server.HostName, invalidChar ) ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorLoadBalancerRsName, rsName, Regex.Match( server.HostName, invalidChar ).Value ) );
				}
			}
			if( group.DefaultRealServerPort < 1 || group.DefaultRealServerPort > 65535 ) {
				ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorLoadBalancerRsPort, rsName, "1 - 65535" ) );
			}
			// The capacity range 1 to 65000 is enforced only for WeightedRoundRobin; other
			// balancing types skip it.
			if( group.LoadBalanceType == LoadBalanceType.WeightedRoundRobin ) {
				if( group.DefaultRealServerCapacity < 1 || group.DefaultRealServerCapacity > 65000 ) {
					ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorLoadBalancerRsWeight, rsName, "1 - 65000" ) );
				}
			}
		}

		protected void ThrowOperationExceptionByDoubleRs( LoadBalancerGroup group, ServerDefinition server, IpAddressDefinition ip ) {
			if( group == null || server == null || ip == null ) { ErrorArgument( NetworkUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture,
				Resources.ErrorArgumentNull ) ); }
			using( Transaction trans = Cmdb.Default.GetTransaction() ) {
				ZenvoNor.ConfigurationManagement.Dao.NetworkDevice deviceDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
				ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition ipDefinitionDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition>();
				foreach( NetworkDevice device in deviceDao.Enumerate( group ) ) {
					foreach( LoadBalancerGroup lbGroup in getLoadBalancerGroups( trans, device ) ) {
						foreach( ServerDefinition serverDef in getServerDefinitions( trans, lbGroup ) ) {
							foreach( IpAddressDefinition ipDef in ipDefinitionDao.Enumerate( serverDef ) ) {
								if( ipDef.IpAddress.Equals( ip.IpAddress ) ) {
									// lbGroup.NetMask must be non-null here, since Equals is
									// called on it.
									if( server.HostName != serverDef.HostName || (!lbGroup.NetMask.Equals( IPAddress.Broadcast ) && group.DefaultRealServerCapacity != lbGroup.DefaultRealServerCapacity) ) {
										ErrorOperation( NetworkUtility.GetCallMethodName( 2 ), String.Format( CultureInfo.CurrentCulture,
											Resources.ErrorLoadBalancerDoubleRsIp, getRsString( group, server, ip ), getRsString( lbGroup, serverDef, ipDef ) ) );
									}
									if( !lbGroup.NetMask.Equals( IPAddress.Broadcast ) && group.DefaultRealServerPort == lbGroup.DefaultRealServerPort ) {
										NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.INFO, String.Format( CultureInfo.CurrentCulture,
											Resources.TraceLoadBalancerDoubleRsIpPort, getRsString( lbGroup, serverDef, ipDef ) ) );
									}
								}
							}
						}
					}
				}
			}
		}
		#endregion

		#region Compare

		protected bool CheckNetworkSegment( IPAddress networkAddress, IPAddress networkMask, IPAddress ipAddress ) {
			byte[] network = networkAddress.GetAddressBytes();
			byte[] mask = networkMask.GetAddressBytes();
			byte[] ip = ipAddress.GetAddressBytes();
			if( (network[0] & mask[0]) != (ip[0] & mask[0]) ) { return false; }
			if( (network[1] & mask[1]) != (ip[1] & mask[1]) ) { return false; }
			if( (network[2] & mask[2]) != (ip[2] & mask[2]) ) { return false; }
			if( (network[3] & mask[3]) != (ip[3] & mask[3]) ) { return false; }
			return true;
		}
		#endregion

		#region Convert

		/// <summary>
		/// A null computer yields a blank NetworkDevice rather than null.
		/// </summary>
		protected NetworkDevice ConvertNetworkDevice( ComputerSystem computer ) {
			NetworkDevice provider = new NetworkDevice();
			if( computer != null ) {
				provider.Name = computer.Name;
				provider.IpAddress = computer.IpAddress;
				// VLAN support is tested first, so a system reporting both VLAN and LB support
				// becomes a Switch.
				if( computer.VlanSupport ) {
					provider.Type = NetworkDeviceType.Switch;
					provider.FunctionType = FunctionType.Vlan;
				} else if( computer.LbSupport ) {
					provider.Type = NetworkDeviceType.LoadBalancer;
					provider.FunctionType = FunctionType.LoadBalancing;
				} else {
					provider.Type = NetworkDeviceType.Unknown;
				}
				if( computer.AclSupport ) {
					// Adds two to the FunctionType value already set: Vlan or LoadBalancing, or
					// the object's initial value when neither kind is reported.
					provider.FunctionType = provider.FunctionType + 2;
				}
				provider.ManagedStatus = ManagedStatus.Managed;
				provider.ManagedSubStatus = ManagedSubStatus.Normal;
			}
			return provider;
		}

		protected DevicePort ConvertDevicePort( LANEndPoint lanEndPoint ) {
			DevicePort port = new DevicePort();
			if( lanEndPoint != null ) {
				port.Name = lanEndPoint.Name;
				port.Type = PortType.Port;
				port.ManagedStatus = ManagedStatus.Managed;
				port.ManagedSubStatus = ManagedSubStatus.Normal;
				port.ProtectFlag = false;
			}
			return port;
		}

		/// <summary>
		/// Port-based VLANs are marked Collected and unprotected. Every other VLAN type is marked
		/// Managed and protected.
		/// </summary>
		protected DeviceVlan ConvertDeviceVlan( Vlan vlan ) {
			DeviceVlan deviceVlan = new DeviceVlan();
			if( vlan != null ) {
				deviceVlan.Name = vlan.Name;
				deviceVlan.VlanId = vlan.Id;
				deviceVlan.Type = ConvertVlanType( vlan.Type );
				if( deviceVlan.Type == VlanType.PortBase ) {
					deviceVlan.ProtectFlag = false;
					deviceVlan.ManagedStatus = ManagedStatus.Collected;
					deviceVlan.ManagedSubStatus = ManagedSubStatus.Collected;
				} else {
					deviceVlan.ProtectFlag = true;
					deviceVlan.ManagedStatus = ManagedStatus.Managed;
					deviceVlan.ManagedSubStatus = ManagedSubStatus.Normal;
				}
			}
			return deviceVlan;
		}

		/// <summary>
		/// Builds one group per virtual server and port pair; a null vs or port yields a blank
		/// group. The default real-server capacity is 100 under WeightedRoundRobin and 0 otherwise.
		/// </summary>
		protected LoadBalancerGroup ConvertLoadBalancerGroup( VirtualServer vs, VirtualServerPort port ) {
			LoadBalancerGroup group = new LoadBalancerGroup();
			if( vs != null && port != null ) {
				group.Name = vs.Name;
				group.VirtualServerName = vs.Name;
				group.VirtualIpAddress = vs.IpAddress;
				group.LoadBalanceType = ConvertLoadBalanceType( vs.Type );

				group.VirtualPort = port.Port.ToString();
				group.SessionType = ConvertSessionType( port.SessionType );
				group.Cookie = port.Cookie;
				group.VirtualProtocol = ConvertProtocolType( port.Protocol );
				group.DefaultRealServerCapacity = group.LoadBalanceType == LoadBalanceType.WeightedRoundRobin ? 100 : 0;
				group.ManagedStatus = ManagedStatus.Collected;
				group.ManagedSubStatus = ManagedSubStatus.Collected;
				group.ProtectFlag = false;
			}
			return group;
		}

		/// <summary>
		/// Makes one protocol call per virtual server and flattens the ports, so a server with
		/// three ports contributes three groups. Servers with no ports contribute none.
		/// </summary>
		protected List<LoadBalancerGroup> ConvertLoadBalancerGroups( List<VirtualServer> vsServers ) {
			List<LoadBalancerGroup> lbGroups = new List<LoadBalancerGroup>();
			foreach( VirtualServer vs in vsServers ) {
				List<VirtualServerPort> vsPorts = protocol.GetVirtualServerPort( vs.Name );
				foreach( VirtualServerPort port in vsPorts ) {
					lbGroups.Add( ConvertLoadBalancerGroup( vs, port ) );
				}
			}
			return lbGroups;
		}
		#endregion

		#region VLAN RESOURCE ACTION

		// [Add] 2013/09/05 タグタイプ削除の処理を追加 Start
		protected void ReleseVlanTag( DevicePort port ) {
 			// The tag type is reset only when the CMDB holds no VLAN bound to this port any more.
 			// If any remain, the method returns without updating the port.
 			using( Transaction trans = Cmdb.Default.GetTransaction() ) {
				ZenvoNor.ConfigurationManagement.Dao.DeviceVlan iDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DeviceVlan>();
				List<DeviceVlan> vlans = new List<DeviceVlan>( iDao.Enumerate( port ) );
				if( vlans.Count != 0 ) { return; }
				ZenvoNor.ConfigurationManagement.Dao.DevicePort pDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();
				port.TagType = false;
				pDao.Update( port );
				trans.Commit();
			}
		}
		// [Add] 2013/09/05 タグタイプ削除の処理を追加 End
		#endregion

		#region LoadBalancerGroup RESOURCE ACTION

		protected List<VsRsBind> GetVsRsBind( LoadBalancerGroup lbGroup, ServerDefinition serverDef, IpAddressDefinition ipDef ) {
			List<VsRsBind> vsRsBind = protocol.GetVsRsBind( lbGroup.Name, lbGroup.VirtualPort, serverDef.HostName, lbGroup.DefaultRealServerPort );
			if( vsRsBind.Count == 0 ) {
				vsRsBind = protocol.GetVsRsBind( lbGroup.Name, lbGroup.VirtualPort, String.Format( "NVP_RS_{0}", ipDef.IpAddress ), lbGroup.DefaultRealServerPort );
			}
			if( vsRsBind.Count == 0 ) {
				vsRsBind = protocol.GetVsRsBind( String.Format( "NVP_VS_{0}", lbGroup.VirtualIpAddress ), lbGroup.VirtualPort, String.Format( "NVP_RS_{0}", ipDef.IpAddress ), lbGroup.DefaultRealServerPort );
			}
			return vsRsBind;
		}
		#endregion

		#region Queue Reserve/Unreserve

		/// <summary>
		/// Tries to reserve every device under OWNER. A failure is only logged, and the returned
		/// list holds just the successful identifiers; the caller must pass this list to
		/// ReleaseReserveModels.
		/// </summary>
		protected List<Guid> GetReserveData( List<NetworkDevice> remainingDevices ) {
			NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture, Resources.TraceReserve ) );
			List<Guid> reserveModels = new List<Guid>();
			foreach( NetworkDevice device in remainingDevices ) {
				if( reserveModel( device.Identifier, OWNER ) ) {
					reserveModels.Add( device.Identifier );
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture,
						Resources.TraceReserveSuccess, typeof( NetworkDevice ).Name, getDeviceString( device ) ) );
				} else {
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.ERROR, string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorNotReserve, typeof( NetworkDevice ).Name, getDeviceString( device ) ) );
				}
			}
			return reserveModels;
		}

		/// <summary>
		/// Same reservation pattern as the device overload, applied to VLAN identifiers.
		/// </summary>
		protected List<Guid> GetReserveData( List<DeviceVlan> remainingVlans ) {
			NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture, Resources.TraceReserve ) );
			List<Guid> reserveModels = new List<Guid>();
			foreach( DeviceVlan vlan in remainingVlans ) {
				if( reserveModel( vlan.Identifier, OWNER ) ) {
					reserveModels.Add( vlan.Identifier );
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture,
						Resources.TraceReserveSuccess, typeof( DeviceVlan ).Name, getVlanString( vlan ) ) );
				} else {
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.ERROR, string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorNotReserve, typeof( DeviceVlan ).Name, getVlanString( vlan ) ) );
				}
			}
			return reserveModels;
		}

		/// <summary>
		/// Same reservation pattern as the device overload, applied to port identifiers.
		/// </summary>
		protected List<Guid> GetReserveData( List<DevicePort> remainingPorts ) {
			NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture, Resources.TraceReserve ) );
			List<Guid> reserveModels = new List<Guid>();
			foreach( DevicePort port in remainingPorts ) {
				if( reserveModel( port.Identifier, OWNER ) ) {
					reserveModels.Add( port.Identifier );
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture,
						Resources.TraceReserveSuccess, typeof( DevicePort ).Name, getPortString( port ) ) );
				} else {
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.ERROR, string.Format( CultureInfo.CurrentCulture,
						Resources.ErrorNotReserve, typeof( DevicePort ).Name, getPortString( port ) ) );
				}
			}
			return reserveModels;
		}

		/// <summary>
		/// Guid.Empty is skipped without a reservation attempt. The list passed in is modified and
		/// returned, not copied.
		/// </summary>
		protected List<Guid> AddReserveData( Guid targetGuid, List<Guid> reserveModels ) {
			if( targetGuid == Guid.Empty ) { return reserveModels; }
			if( reserveModel( targetGuid, OWNER ) ) {
				reserveModels.Add( targetGuid );
				NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture,
					Resources.TraceReserveSuccess, typeof( Guid ).Name, targetGuid ) );
			} else {
				NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.ERROR, string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorNotReserve, typeof( Guid ).Name, targetGuid ) );
			}
			return reserveModels;
		}

		/// <summary>
		/// Releases only the identifiers in the list, which are the ones reserved successfully,
		/// using the same OWNER key.
		/// </summary>
		protected void ReleaseReserveModels( List<Guid> reserveModels ) {
			foreach( Guid reserveModelId in reserveModels ) {
				unreserveModel( reserveModelId, OWNER );
			}
			NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, string.Format( CultureInfo.CurrentCulture, Resources.TraceUnreserve ) );
		}

		#endregion

		protected void SetProgressPercentage( string method, int percentage ) {
			NetvisorProProviderLog.NetDebugLog( method, DLevel.TRACE, string.Format( CultureInfo.CurrentCulture, Resources.ProgressPercentage, percentage ) );
			ProgressPercentage = percentage;
		}

		/// <summary>
		/// Fills the missing manager fields. A port of 0 takes the configured default. An empty
		/// host name is copied from the IP address, which must then be non-null. A given host name
		/// is re-resolved, replacing any IP already set, possibly with null.
		/// </summary>
		protected void SupplementManagerParameter() {
			if( Manager.PortNo == 0 ) {
				Manager.PortNo = ZenvoNor.Provider.Properties.Settings.Default.Default_PortNumber;
			}
			if( String.IsNullOrEmpty( Manager.HostName ) ) {
				Manager.HostName = Manager.IpAddress.ToString();
				NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, getManagerString( Manager ) );
			} else {
				Manager.IpAddress = NetworkUtility.GetHostIPAddress( Manager.HostName );
				if( Manager.IpAddress != null ) {
					NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.TERSE, getManagerString( Manager ) );
				}
			}
		}

		/// <summary>
		/// The command reports failure through its Exception property rather than by throwing, so
		/// it is re-thrown here to stop the caller.
		/// </summary>
		protected void DeleteLBGroup( NetworkDevice device, LoadBalancerGroup lbGroup ) {
			DeleteManyVSRSBinds command = new DeleteManyVSRSBinds( Manager, device, lbGroup );
			command.Invoke();
			if( command.Exception != null ) {
				throw command.Exception;
			}
		}

		/// <summary>
		/// Missing server or IP definition lists produce a warning and no binds. Otherwise each IP
		/// definition is paired with its server through ServerDefinitionId. IPs outside the group's
		/// segment and netmask are skipped. The first failed bind throws, and the binds after it
		/// are not created.
		/// </summary>
		protected void CreateLBGroup( NetworkDevice device, LoadBalancerGroup lbGroup, List<ServerDefinition> realServerDefList, List<IpAddressDefinition> realServerIpDefList ) {
			if( realServerDefList == null || realServerIpDefList == null) {
				NetvisorProProviderLog.NetDebugLog( NetworkUtility.GetCallMethodName( 2 ), DLevel.WARN, string.Format( CultureInfo.CurrentCulture,
					Resources.ErrorNotFoundServerDefinition ) );
				notifyMessage( string.Format( CultureInfo.CurrentCulture, Resources.ErrorNotFoundServerDefinition ) );
				return;
			}
			foreach( ServerDefinition realServerDef in realServerDefList ) {
				foreach( IpAddressDefinition remainIpDef in realServerIpDefList.FindAll( remainIpDef => ( realServerDef.Identifier == remainIpDef.ServerDefinitionId ) ) ) {
					if( !CheckNetworkSegment( lbGroup.Segment, lbGroup.NetMask, remainIpDef.IpAddress ) ) {
						continue;
					}
					CreateVSRSBind command = new CreateVSRSBind( Manager, device, lbGroup, realServerDef, remainIpDef );
					command.Invoke();
					if( command.Exception != null ) {
						throw command.Exception;
					}
				}
			}
		}
	}
}
