using System.Collections.Generic;

namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// The iSMcfg setseize command wrapper class.
	/// </summary>
	public class iSMcfgSetseize : iSMCLICommand
	{
		/// <summary>
		/// The member names are written as-is into the command line through ToString, so they must
		/// stay lowercase "on" and "off".
		/// </summary>
		public enum SeizeMode
		{
			/// <summary>
			/// an enable setting (multiple backups is not supported)
			/// </summary>
			on,
			/// <summary>
			/// a disable setting (multiple backups is supported)
			/// </summary>
			off
		}

		/// <summary>
		/// The mode for Seize.
		/// </summary>
		public SeizeMode Mode = SeizeMode.off;
		/// <summary>
		/// Whether parameters are checked.
		/// </summary>
		public bool IsForce = false;
		
		#region Properties
		public override string CommandBaseString
		{
			get { return "iSMcfg setseize"; }
		}
		public override string CommandString
		{
			get
			{
				// For example, Mode off with IsForce gives "iSMcfg setseize -mode off -force".
				return string.Format("{0} -mode {1}{2}",				CommandBaseString,
					Mode.ToString(),
					IsForce ? " -force" : "");
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Exit status 1 is put on the retry list for this command.
		/// </summary>
		public iSMcfgSetseize(iSMCLISshConnection conn) : base(conn) { RetryErrorList = new List<int>{1}; }

		#endregion
	}
}
