namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMioc setdfltlimit command wrapper class.
	/// </summary>
	public class iSMiocSetDfltLimit : beldeRenPoolCommand
	{
		/// <summary>
		/// The default volume upper limit as IOPS.
		/// </summary>
		public int? LimitDefault = null;
		/// <summary>
		/// The default volume lower limit as IOPS.
		/// </summary>
		public int? ReservationDefault = null;
		
		#region Properties
		public override string CommandBaseString
		{
			get { return "iSMioc setdfltlimit"; }
		}
		public override string CommandString
		{
			get
			{
				// A null default leaves that switch out, which gives just "-poolname" followed by
				// the name when neither default is set.
				return string.Format("{0} -poolname {1}{2}{3}",
					CommandBaseString,
					PoolName,
					LimitDefault != null ? string.Format(" -upperlimit {0}", LimitDefault.Value) : "",
					ReservationDefault != null ? string.Format(" -lowerlimit {0}", ReservationDefault.Value) : "");
			}
		}
		#endregion

		#region Constructor

		public iSMiocSetDfltLimit(iSMCLISshConnection conn, string poolName) : base(conn, poolName) { }

		#endregion
	}
}
