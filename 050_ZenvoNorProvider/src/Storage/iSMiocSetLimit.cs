namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMioc setlimit command wrapper class
	/// </summary>
	public class iSMiocSetLimit : iSMCLICommand
	{
		/// <summary>
		/// LD Number of the target LD
		/// </summary>
		public int LDNumber { get; private set; }
		/// <summary>
		/// The target volume uppper limit as IOPS
		/// </summary>
		public int? Limit = null;
		/// <summary>
		/// The target volume lower limit as IOPS.
		/// </summary>
		public int? Reservation = null;
		/// <summary>
		/// An enable or disable setting of the command sending report. (false=Off, true=On)
		/// </summary>
		public bool? LimitReport = null;
		
		#region Properties
		public override string CommandBaseString
		{
			get { return "iSMioc setlimit"; }
		}

		public override string CommandString
		{
			get
			{
				// Each optional switch is added only when its value is set, so unset values leave
				// the array's current setting unchanged. For example, LD 5 with only Limit 1000
				// gives "iSMioc setlimit -ldn 5 -upperlimit 1000".
				return string.Format("{0} -ldn {1}{2}{3}{4}",
					CommandBaseString,
					LDNumber,
					Limit != null ? string.Format(" -upperlimit {0}", Limit.Value) : "",
					Reservation != null ? string.Format(" -lowerlimit {0}", Reservation.Value) : "",
					LimitReport != null ? string.Format(" -upperreport {0}", LimitReport.Value ? "on" : "off") : "");
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// The LD number is fixed for the object's lifetime; the limits can be set afterwards.
		/// </summary>
		public iSMiocSetLimit(iSMCLISshConnection conn, int ldNumber) : base(conn) { LDNumber = ldNumber; }

		#endregion
	}
}
