namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMioc setmode command wrapper class.
	/// </summary>
	public class iSMiocSetMode : beldeRenPoolCommand
	{
		/// <summary>
		/// An enable or disable setting of the method for Volume IOPS limit. (false=Off, true=On)
		/// </summary>
		public bool? LimitControl = false;
		/// <summary>
		/// An enable or disable setting of the method for Volume IOPS reservation. (false=Off, true=On)
		/// </summary>
		public bool? ReservationControl = false;
		
		#region Properties
		public override string CommandBaseString
		{
			get { return "iSMioc setmode"; }
		}
		public override string CommandString
		{
			get
			{
				// Both modes default to false, so unless a caller sets them to null the command
				// sends "-uppermode off -lowermode off" and turns both controls off.
				return string.Format("{0} -poolname {1}{2}{3}",
					CommandBaseString,
					PoolName,
					LimitControl != null ? string.Format(" -uppermode {0}", LimitControl.Value ? "on" : "off") : "",
					ReservationControl != null ? string.Format(" -lowermode {0}", ReservationControl.Value ? "on" : "off") : "");
			}
		}
		#endregion

		#region Constructor

		public iSMiocSetMode(iSMCLISshConnection conn, string poolName) : base(conn, poolName) { }

		#endregion
	}
}
