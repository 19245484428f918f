/*
 * Represents a registered SMI-S profile and picks one profile by name. Version parses
 * RegisteredVersion lazily into a VersionInformation, whose flattened number drives the comparison
 * in Get. The Link methods walk from the profile to conforming computer systems and software
 * identities.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
	internal class RegisteredProfileObj : SMISObjectBase
	{
		public const string CIM_NAME = "CIM_RegisteredProfile";
		public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

		public string RegisteredName;
		public string RegisteredVersion;
		public string RegisteredOrganization;

		/// <summary>
		/// バージョンの比較を行う時に利用
		/// </summary>
		private VersionInformation _version;

		public VersionInformation Version
		{
			get
			{
				// Parsed lazily and cached; stays null while RegisteredVersion is empty.
				if (_version == null && !string.IsNullOrEmpty(RegisteredVersion))
				{
					_version = new VersionInformation(RegisteredVersion);
				}
				return _version;
			}
			set { _version = value; }
		}

		/// <summary>
		/// Names match case-insensitively. When several match, a later one replaces the current
		/// pick if its version number is equal or higher, so the highest version wins and ties go
		/// to the last seen. A missing version counts as 0, and null is returned when nothing
		/// matches.
		/// </summary>
		public static RegisteredProfileObj Get(WbemStorageClient client, string name)
		{
			RegisteredProfileObj target = null;

			foreach (var o in RegisteredProfileObj.Enumerate(client))
			{
				if (o.RegisteredName.Equals(name, StringComparison.CurrentCultureIgnoreCase))
				{
					if (target == null)
					{
						target = o;
					}
					else if ((target.Version ?? new VersionInformation("")).EqualOrLater(o.Version ?? new VersionInformation("")))
					{
						target = o;
					}
				}
			}

			return target;

		}

		public static IEnumerable<RegisteredProfileObj> Enumerate(WbemStorageClient client)
		{
			return Enumerate<RegisteredProfileObj>(client, CIM_NAME, client.EnumerateInstances(CIM_NAME));
		}

		#region Link

		public IEnumerable<ComputerSystemObj> EnumerateStorageSystem()
		{
			return this.AssociatorsOf<ComputerSystemObj>("CIM_ElementConformsToProfile", "CIM_ComputerSystem");
		}

		public IEnumerable<SoftwareIdentityObj> EnumerateSoftwareIdentity()
		{
			return this.AssociatorsOf<SoftwareIdentityObj>("CIM_ElementSoftwareIdentity", "CIM_SoftwareIdentity");
		}
		#endregion

		#region Version
		internal class VersionInformation
		{
			/// <summary>
			/// メジャーバージョン
			/// </summary>
			public readonly uint Major = 0;
			/// <summary>
			/// マイナーバージョン
			/// </summary>
			public readonly uint Minor = 0;
			/// <summary>
			/// アップデートバージョン
			/// </summary>
			public readonly uint Update = 0;
			/// <summary>
			/// バージョンの比較を行う時に利用
			/// </summary>
			private readonly uint version = 0;

			public readonly string OriginalString = "";

			/// <summary>
			/// Only strings with exactly three dot-separated parts are parsed; any other string
			/// leaves every number at 0, and a part that fails to parse stays 0. The comparison
			/// value joins the digits, e.g. "1.6.1" gives 161.
			/// </summary>
			public VersionInformation(string verString)
			{
				OriginalString = verString;
				var w = verString.Split('.');
				if (w.Length != 3) return;
				uint.TryParse(w[0], out Major);
				uint.TryParse(w[1], out Minor);
				uint.TryParse(w[2], out Update);
				uint.TryParse(verString.Replace(".", ""), out version);
			}

			public bool Equal(string verString)
			{
				var v = new VersionInformation(verString);
				return this.Equal(v);
			}
			public bool Equal(VersionInformation ver)
			{
				return this.version == ver.version;
			}

			public bool EqualOrLater(string verString)
			{
				var v = new VersionInformation(verString);
				return this.EqualOrLater(v);
			}
			public bool EqualOrLater(VersionInformation ver)
			{
				// True when the argument's number is equal to or greater than this one's, e.g.
				// this 150 against an argument of 161 gives true.
				return this.version <= ver.version;
			}
		}
		#endregion
	}
}
