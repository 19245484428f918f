namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMioc setthre command wrapper class: the lower control threshold (%) of a pool.
	/// </summary>
	public class iSMiocSetThre : beldeRenPoolCommand
	{
		/// <summary>
		/// The lower control threshold in percent.
		/// </summary>
		public int? Threshold = null;

		#region Properties
		public override string CommandBaseString
		{
			get { return "iSMioc setthre"; }
		}
		public override string CommandString
		{
			get
			{
				return string.Format("{0} -poolname {1}{2}",
					CommandBaseString,
					PoolName,
					Threshold != null ? string.Format(" -threshold {0}", Threshold.Value) : "");
			}
		}
		#endregion

		#region Constructor

		public iSMiocSetThre(iSMCLISshConnection conn, string poolName) : base(conn, poolName) { }

		#endregion
	}
}
