/*
 * Runs "iSMview -d" over the SSH connection and parses its raw output into the storage serial
 * number, IOPS-control availability, controller IP addresses and floating IP address. Each
 * property parses RawData lazily on its first read, using regular expressions looked up by the
 * connection hostname in iSMCLIEnvironmentData, and caches the result in a private field. Reading
 * a property before a run has filled RawData throws iSMCLIException, so the command must be
 * executed first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using ZenvoNor;

namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMview command wrapper class.
	/// </summary>
	public class iSMview : iSMCLICommand
	{
		#region Properties

		public override string CommandBaseString
		{
			get { return "iSMview -d"; }
		}
		public override string CommandString
		{
			get { return CommandBaseString; }
		}

		#endregion

		#region Public Properties
		private string _serialNumber;
		/// <summary>
		/// The storage device unique identification information to analyze the command execution result.
		/// </summary>
		public string SerialNumber
		{
			get
			{
				if (_serialNumber != null)
				{
					return _serialNumber;
				}
				// The cache check comes first, so values parsed earlier stay readable; otherwise
				// an empty RawData means there has been no successful run to analyze.
				if (string.IsNullOrEmpty(RawData))
				{
					throw new iSMCLIException("The command execution is not successful or not called yet.");
				}
				var regex = new Regex(iSMCLIEnvironmentData.GetiSMviewSerialNumberRegex(Connection.Hostname));
				var m = regex.Match(RawData);
				if (m.Success)
				{
					// Group 1 is the first capture of the serial regex; with the default pattern,
					// output "Serial Number : ABC123" yields "ABC123".
					_serialNumber = m.Groups[1].Value;
				}
				else
				{
					iSMCLIAnalysisException ex = new iSMCLIAnalysisException(this);
					iSMCLILog.TraceError(Name, ex.Message, ex);
					// The detail trace removes prompt text with the connection's prompt regex, so
					// the log holds only the command output.
					iSMCLILog.TraceDetail(Name, Connection.promptReg.Replace(RawData, ""));
					throw ex;
				}
				return _serialNumber;
			}
		}

		private CapabilityOfIOPS? _capabilityOfIops = null;
		/// <summary>
		/// The IOPS availability to analyze the command execution result.
		/// </summary>
		public CapabilityOfIOPS CapabilityOfIops
		{
			get
			{
				if (_capabilityOfIops != null)
				{
					return (CapabilityOfIOPS)_capabilityOfIops;
				}
				if (string.IsNullOrEmpty(RawData))
				{
					throw new iSMCLIException("The command execution is not successful or not called yet.");
				}
				// The available pattern is tried first and the not-available pattern only if it
				// fails. If neither matches, the result is NotSupported rather than an error, so
				// this getter throws only when RawData is empty.
				var regex = new Regex(iSMCLIEnvironmentData.GetiSMviewAvailableRegex(Connection.Hostname));
				var m = regex.Match(RawData);
				if (m.Success)
				{
					_capabilityOfIops = CapabilityOfIOPS.Available;
				}
				else
				{
					regex = new Regex(iSMCLIEnvironmentData.GetiSMviewNotavailableRegex(Connection.Hostname));
					m = regex.Match(RawData);
					if (m.Success)
					{
						_capabilityOfIops = CapabilityOfIOPS.Unavailable;
					}
					else
					{
						_capabilityOfIops = CapabilityOfIOPS.NotSupported;
					}
				}
				return (CapabilityOfIOPS)_capabilityOfIops;
			}
		}

		/// <summary>
		/// The enumeration of IOPS Availability
		/// </summary>
		public enum CapabilityOfIOPS
		{
			Available,
			Unavailable,
			NotSupported
		}

		private List<IPAddress> _controllerIpAddresses;
		/// <summary>
		/// The storage controller unique IP address information to analyze the command execution result.
		/// </summary>
		public List<IPAddress> ControllerIpAddresses
		{
			get
			{
				if (_controllerIpAddresses != null)
				{
					return _controllerIpAddresses;
				}
				if (string.IsNullOrEmpty(RawData))
				{
					throw new iSMCLIException("The command execution is not successful or not called yet.");
				}
				_controllerIpAddresses = new List<IPAddress>();
				// The section regex first cuts out the block between the admin port and BMC port
				// headers, so the per-controller regex below only sees that block.
				var regex = new Regex(iSMCLIEnvironmentData.GetiSMviewContIpSectionRegex(Connection.Hostname));
				var m = regex.Match(RawData);
				string ipPart;
				if (m.Success)
				{
				    ipPart = m.Value;
				}
                else
                {
                    _controllerIpAddresses = null;
                    iSMCLIAnalysisException ex = new iSMCLIAnalysisException(this);
					iSMCLILog.TraceError(Name, ex.Message, ex);
					iSMCLILog.TraceDetail(Name, Connection.promptReg.Replace(RawData, ""));
					throw ex;
                }

				regex = new Regex(iSMCLIEnvironmentData.GetiSMviewContIpRegex(Connection.Hostname));
				try
				{
					IPAddress ipTemp;
					// Each match gives the controller number in group 1, IPv4 text in group 2 and
					// IPv6 text in group 3. IPv4 is used when it parses, IPv6 otherwise, and a
					// controller with neither is skipped. If nothing matches, an empty list is
					// cached and returned.
					foreach (Match m2 in regex.Matches(ipPart))
					{
						ipTemp = null;
						if (!IPAddress.TryParse(m2.Groups[2].Value, out ipTemp))
						{
							IPAddress.TryParse(m2.Groups[3].Value, out ipTemp);
						}
						if (ipTemp != null)
						{
							_controllerIpAddresses.Add(ipTemp);
							iSMCLILog.TraceDetail(Name, string.Format("contNo.(h) : {0}, IP : {1}", m2.Groups[1], ipTemp.ToString()));
						}
					}
				}
				catch (Exception ex)
				{
					// Resetting the cache before rethrowing stops a partly filled list from being
					// returned by later reads.
					_controllerIpAddresses = null;
					iSMCLILog.TraceError(Name, ex.Message, ex);
					iSMCLILog.TraceDetail(CommandBaseString, Connection.promptReg.Replace(RawData, ""));
					throw new iSMCLIAnalysisException(this, ex);
				}
				return _controllerIpAddresses;
			}
		}

		private IPAddress _floatingIpAddress;
		/// <summary>
		/// The storage device unique Floating IP address information to analyze the command execution result.
		/// </summary>
		public IPAddress FloatingIpAddres
		{
			get
			{
				if (_floatingIpAddress != null)
				{
					return _floatingIpAddress;
				}
				if (string.IsNullOrEmpty(RawData))
				{
					throw new iSMCLIException("The command execution is not successful or not called yet.");
				}
				var regex = new Regex(iSMCLIEnvironmentData.GetiSMviewFloatingIpRegex(Connection.Hostname));
				var m = regex.Match(RawData);
				if (m.Success)
				{
					IPAddress ipTemp = null;
					// IPv4 in group 1 wins over IPv6 in group 2. If the block matches but neither
					// address parses, the field stays null and null is returned, so the next read
					// parses again.
					if (!IPAddress.TryParse(m.Groups[1].Value, out ipTemp))
					{
						IPAddress.TryParse(m.Groups[2].Value, out ipTemp);
					}
					if (ipTemp != null)
					{
						_floatingIpAddress = ipTemp;
						iSMCLILog.TraceDetail(Name, "FloatingIP : " + ipTemp.ToString());
					}
				}
				else
				{
					_floatingIpAddress = null;
					iSMCLIAnalysisException ex = new iSMCLIAnalysisException(this);
					iSMCLILog.TraceError(Name, ex.Message, ex);
					iSMCLILog.TraceDetail(Name, Connection.promptReg.Replace(RawData, ""));
					throw ex;
				}
				return _floatingIpAddress;
			}
		}

		#endregion

		#region Constructor

		public iSMview(iSMCLISshConnection conn) : base(conn) { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Clears the serial-number and IOPS caches before base preprocessing, so those two values
		/// are parsed again from the new run's output.
		/// </summary>
		public override void Preprocess()
		{
			_serialNumber = null;
			_capabilityOfIops = null;
			base.Preprocess();
		}
		#endregion
	}
}
