using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMioc show command wrapper class: the IOPS settings of one pool and of its LDs.
	/// </summary>
	public class iSMiocShow : iSMCLICommand
	{
		/// <summary>
		/// IOPS settings of the pool.
		/// </summary>
		public class IOPSStoragePool
		{
			public bool LimitControl { get { return LimitControlString == "on"; } }
			public bool ReservationControl { get { return ReservationControlString == "on"; } }
			/// <summary>"on" or "off", as the array reports it.</summary>
			public string LimitControlString { get; set; }
			/// <summary>"on" or "off", as the array reports it.</summary>
			public string ReservationControlString { get; set; }
			public long TotalLimit { get; set; }
			public long TotalReservation { get; set; }
			public int Threshold { get; set; }
			/// <summary>The lower control status as the array reports it.</summary>
			public string ControlStatus { get; set; }
			/// <summary>0 when the array reports none.</summary>
			public int LimitDefault { get { return ToLimit(LimitDefaultString); } }
			/// <summary>0 when the array reports none.</summary>
			public int ReservationDefault { get { return ToLimit(ReservationDefaultString); } }
			/// <summary>A number or "none", as the array reports it.</summary>
			public string LimitDefaultString { get; set; }
			/// <summary>A number or "none", as the array reports it.</summary>
			public string ReservationDefaultString { get; set; }
		}

		/// <summary>
		/// IOPS settings of one LD of the pool.
		/// </summary>
		public class IOPSDiskVolume
		{
			public int LDNumber { get; set; }
			/// <summary>0 when the array reports none.</summary>
			public int Limit { get; set; }
			/// <summary>0 when the array reports none.</summary>
			public int Reservation { get; set; }
			public bool LimitReport { get { return LimitReportString == "on"; } }
			/// <summary>"on" or "off", as the array reports it.</summary>
			public string LimitReportString { get; set; }
		}

		/// <summary>
		/// Name of the target pool
		/// </summary>
		public string PoolName { get; private set; }

		/// <summary>
		/// The pool settings of the last run.
		/// </summary>
		public IOPSStoragePool IOPSPool { get; private set; }

		/// <summary>
		/// The LD settings of the last run.
		/// </summary>
		public List<IOPSDiskVolume> IOPSVolumes { get; private set; }

		#region Properties
		public override string CommandBaseString
		{
			get { return "iSMioc show"; }
		}

		public override string CommandString
		{
			get { return string.Format("{0} -poolname {1}", CommandBaseString, PoolName); }
		}
		#endregion

		#region Constructor

		public iSMiocShow(iSMCLISshConnection conn, string poolName) : base(conn) { PoolName = poolName; }

		#endregion

		public override void Preprocess()
		{
			base.Preprocess();
			IOPSPool = null;
			IOPSVolumes = new List<IOPSDiskVolume>();
		}

		/// <summary>
		/// Reads the pool section (the eight groups of the pool regular expression) and every LD
		/// line (number, upper limit, lower limit, upper report) from the output.
		/// </summary>
		public override void Postprocess()
		{
			if (string.IsNullOrEmpty(RawData))
			{
				throw new iSMCLIException("The command execution is not successful or not called yet.");
			}
			var m = new Regex(iSMCLIEnvironmentData.GetiSMiocShowPoolInfoRegex(Connection.Hostname)).Match(RawData);
			if (!m.Success)
			{
				iSMCLIAnalysisException ex = new iSMCLIAnalysisException(this);
				iSMCLILog.TraceError(Name, ex.Message, ex);
				iSMCLILog.TraceDetail(Name, Connection.promptReg.Replace(RawData, ""));
				throw ex;
			}
			IOPSPool = new IOPSStoragePool
			{
				LimitControlString = m.Groups[1].Value,
				ReservationControlString = m.Groups[2].Value,
				TotalLimit = long.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture),
				TotalReservation = long.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture),
				Threshold = int.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture),
				ControlStatus = m.Groups[6].Value.Trim(),
				LimitDefaultString = m.Groups[7].Value,
				ReservationDefaultString = m.Groups[8].Value,
			};
			// The LD lines follow the pool section.
			string volumes = RawData.Substring(m.Index + m.Length);
			foreach (Match v in new Regex(iSMCLIEnvironmentData.GetiSMiocShowVolumeInfoRegex(Connection.Hostname)).Matches(volumes))
			{
				int number;
				if (!TryParseLDNumber(v.Groups[1].Value, out number))
				{
					continue;
				}
				IOPSVolumes.Add(new IOPSDiskVolume
				{
					LDNumber = number,
					Limit = ToLimit(v.Groups[2].Value),
					Reservation = ToLimit(v.Groups[3].Value),
					LimitReportString = v.Groups[4].Value,
				});
			}
		}

		private static int ToLimit(string value)
		{
			return value == "none" ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An LD number is written in hexadecimal with a trailing "h" (such as "001Ah"), or in decimal.
		/// </summary>
		private static bool TryParseLDNumber(string text, out int number)
		{
			if (text.EndsWith("h", StringComparison.OrdinalIgnoreCase))
			{
				return int.TryParse(text.Substring(0, text.Length - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number);
			}
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
		}
	}
}
