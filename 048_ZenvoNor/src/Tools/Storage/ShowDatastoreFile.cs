/*
 * Lists the files in a datastore of a VM host and prints one labelled block per named file.
 * ParseParams requires -vms and -datastore with one value each. It also accepts the optional
 * -path, -type (a DatastoreFileType member name), -size (a non-negative integer) and -index with
 * start= and count= tokens, and keeps all of these in fields. Invoke resolves the host name to a
 * machine id, then the datastore name to a partition id on that machine, builds a FileSearchOption
 * from the fields and prints each enumerated file. The host lookup tries VM server machines first
 * and then VM server managers.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Storage
{
	[CommandAttribute("ls datastorefile", Alias = "datastorefile show")]
    [CommandAttribute("datastorefile show", Help = "COMMANDShowDatastoreFile", Description = "TargetDatastoreFile")]
    [CommandConstants(MinParamNumber = 4, MaxParamNumber = 13, Options = new string[] { "-vms", "-datastore", "-path", "-type", "-size", "-index" })]
    [Command("showdatastorefile", Alias = "datastorefile show")]
    [Command("lsdatastorefile", Alias = "datastorefile show")]
    internal class ShowDatastoreFile : CommandBase
    {

        // This title labels each printed block, for example "[DatastoreFile-3]".
        private const string datastorefileTitle = "DatastoreFile";
		private const string vmsKey = "-vms";
		private const string datastoreKey = "-datastore";
		private const string pathKey = "-path";
		private const string typeKey = "-type";
		private const string sizeKey = "-size";
		private const string indexKey = "-index";

		// With the defaults, an empty name marks a missing required option, a null path lists
		// without a folder prefix, and a zero start and count mean no range is requested.
		private string vmsName = "";
		private string datastoreName = "";
		private string path = null;

		private long size = 0;
		private int start = 0;
		private int count = 0;
		private string type = "";

		protected override bool ParseParams(string[] args)
		{
			// All input comes through options, so any positional value makes parsing fail.
			if (this.CommandParams.Length > 0)
			{
				return false;
			}
			else if (this.OptionParamTable.ContainsKey(vmsKey) && this.OptionParamTable[vmsKey].Length >= 1)
			{
				// When more than one value is given, the error shows them joined by spaces, so
				// "-vms a b" reports "a b"; a key present with no value falls through to
				// NotOmissible.
				if (this.OptionParamTable[vmsKey].Length > 1)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.InvalidValueError, vmsKey, string.Join(" ", this.OptionParamTable[vmsKey]));
					return false;
				}
				vmsName = this.OptionParamTable[vmsKey][0];
			}
			else
			{
				this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.NotOmissible, vmsKey);
				return false;
			}
			
			if (this.OptionParamTable.ContainsKey(datastoreKey) && this.OptionParamTable[datastoreKey].Length >= 1)
			{
				if (this.OptionParamTable[datastoreKey].Length > 1)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.InvalidValueError, datastoreKey, string.Join(" ", this.OptionParamTable[datastoreKey]));
					return false;
				} 
				datastoreName = this.OptionParamTable[datastoreKey][0];
			}
			else
			{
				this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.NotOmissible, datastoreKey);
				return false;
			}

			// -path is optional, and giving the key with no value leaves path null.
			if (this.OptionParamTable.ContainsKey(pathKey))
			{
				if (this.OptionParamTable[pathKey].Length > 1)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.InvalidValueError, pathKey, string.Join(" ", this.OptionParamTable[pathKey]));
					return false;
				}
				else if (this.OptionParamTable[pathKey].Length == 1)
				{
					path = this.OptionParamTable[pathKey][0];
				}
			}

			if (this.OptionParamTable.ContainsKey(typeKey))
			{
				if (this.OptionParamTable[typeKey].Length > 1)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.InvalidValueError, typeKey, string.Join(" ", this.OptionParamTable[typeKey]));
					return false;
				}
				else if (this.OptionParamTable[typeKey].Length == 1)
				{
					// Enum.IsDefined with a string checks member names exactly, case included, so
					// a differently cased name or a numeric value is rejected.
					if (Enum.IsDefined(typeof(DatastoreFileType), this.OptionParamTable[typeKey][0]))
					{
						type = this.OptionParamTable[typeKey][0];
					}
					else
					{
						this.ParameterCheckErrorString = string.Format(
							CultureInfo.CurrentCulture,
							Resource.IllegalValueError, typeKey, this.OptionParamTable[typeKey][0]);
						return false;
					}
				}
			}

			if (this.OptionParamTable.ContainsKey(sizeKey))
			{
				
				if (this.OptionParamTable[sizeKey].Length > 1)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.InvalidValueError, sizeKey, string.Join(" ", this.OptionParamTable[sizeKey]));
					return false;
				}
				else if (this.OptionParamTable[sizeKey].Length == 1 && !GetSizeValue(this.OptionParamTable[sizeKey][0], out size))
				{ 
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.IllegalValueError, sizeKey, this.OptionParamTable[sizeKey][0]);
					return false;
				}
			}

			// -index takes up to two key=value tokens with case-insensitive keys; for example
			// "-index start=10 count=5" gives start 10 and count 5, while "-index count=20" leaves
			// start at 0. Tokens with another key or without exactly one '=' are ignored.
			const string VERSTART="start";
			const string COUNT="count";
			if (this.OptionParamTable.ContainsKey(indexKey))
			{
				int iStart=0;
				int iCount=0;
				bool isExsistCount = false;

				if (this.OptionParamTable[indexKey].Length > 2)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.InvalidValueError, indexKey, string.Join(" ", this.OptionParamTable[indexKey]));
					return false;
				}

				foreach (string atmp in this.OptionParamTable[indexKey])
				{
					string[] temp = atmp.Split(new char[] { '=' });
					// A non-numeric value fails only when its key is start; otherwise iStart keeps
					// its last value.
					if (temp.Length == 2 && temp[0].ToLower() == VERSTART && !int.TryParse(temp[1], out iStart))
					{
						this.ParameterCheckErrorString = string.Format(
							CultureInfo.CurrentCulture,
							Resource.IllegalValueError, VERSTART, temp[1]);
						return false;
					}
					if (temp.Length == 2 && temp[0].ToLower() == COUNT)
					{
						isExsistCount = true;
						if (!int.TryParse(temp[1], out iCount))
						{
							this.ParameterCheckErrorString = string.Format(
								CultureInfo.CurrentCulture,
								Resource.IllegalValueError, "-count", temp[1]);
							return false;
						}
					}
				}

				// count is mandatory whenever -index is present, even though start is not.
				if (!isExsistCount)
				{
					this.ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.NotOmissible2, indexKey, COUNT);
					return false;
				}

				// The fields are assigned only after every token has passed its checks.
				start = iStart;
				count = iCount;

			}

			return true;
		}

        protected override string Invoke()
        {
			Guid vmsId = Guid.Empty;

			if (!String.IsNullOrEmpty(vmsName))
			{
				vmsId = GetVMServer(vmsName);
			}

			// Both an unknown host and an empty name end here with NotFound naming -vms and its
			// raw value, thrown as ArgumentException.
			if (Guid.Empty.Equals(vmsId))
			{
				ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.NotFound, vmsKey, OptionParamTable[vmsKey][0]);
					throw new ArgumentException(ParameterCheckErrorString);
			}

			UniversalConnectorServerClient proxy = Context.Instance.Proxy;

			Manager manager = proxy.GetVMServerManagerByVmsMachineId(vmsId);

			Guid datastoreId = Guid.Empty;

			if (!String.IsNullOrEmpty(datastoreName))
			{
				// The lookup is given the host's machine id, not the manager's identifier.
				datastoreId = GetDatestore(vmsId, datastoreName);
			}

			if (Guid.Empty.Equals(datastoreId))
			{
				ParameterCheckErrorString = string.Format(
						CultureInfo.CurrentCulture,
						Resource.NotFound, datastoreKey, datastoreName);
					throw new ArgumentException(ParameterCheckErrorString);
			}

			FileSearchOption option = GetFileSearchOption();

			int ticket = proxy.GetTicketForDatastoreFile();

			// The index advances only for printed entries, so skipping a file with an empty name
			// leaves no gap in the numbering.
			int index=1;
			foreach (DatastoreFile file in proxy.EnumerateDatastoreFileByFolderPathWithOption(manager.Identifier, datastoreId, path, option, ticket))
			{
				if (!String.IsNullOrEmpty(file.Name))
				{
					Console.WriteLine("");
					Console.WriteLine("[{0}]", datastorefileTitle+"-"+index);
					string fullpath ="";
					if(String.IsNullOrEmpty(path))
					{
						fullpath=file.Name;
					}else{
						// Leading and trailing slashes are trimmed from path before joining, so
						// path "/vm/disk/" with file "a.vmdk" prints "vm/disk/a.vmdk".
						fullpath = String.Format("{0}/{1}",path.Trim(new char[]{'/'}),file.Name);
					}
					Console.WriteLine("{0}:{1}", "FullPath", fullpath);
					// Size is divided by 1024 and shown with two decimals under the KB label.
					Console.WriteLine("{0}:{1}", "Size(KB)", (file.Size/1024).ToString("F2"));
					Console.WriteLine("{0}:{1}", "Type", file.Type);
					// The DiskType line appears only for virtual disk entries.
					if (file.Type == DatastoreFileType.VirtualDisk)
					{
						Console.WriteLine("{0}:{1}", "DiskType", GetDiskTypeText(file.VirtualDiskType));
					}
					Console.WriteLine("{0}:{1}", "UpdateDate", GetLocalTime(file.LastUpdateTime));
					index++;
				}
			}
			
			return null;
		
		}

		// Returns false for text that does not parse as Int64 or is negative, for example "-5" or
		// "1KB".
		private bool GetSizeValue(string param, out long value )
		{
			value = 0;
			if (!Int64.TryParse(param, out value) || value < 0 || value > Int64.MaxValue)
			{
				return false;
			}
			return true;
		}

		// Both DateTime.MinValue and SqlDateTime.MinValue are treated as unset and print as empty;
		// any other value is converted to local time.
		private string GetLocalTime(DateTime dateTime)
		{
			if (DateTime.MinValue.Equals(dateTime) || dateTime==SqlDateTime.MinValue.Value)
			{
				return "";
			}
			return dateTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
		}

		// The size filter is always attached with IsAbove set, using 0 when -size is absent. The
		// type filter is the one chosen type or every DatastoreFileType value.
		private FileSearchOption GetFileSearchOption()
		{
			FileSearchOption option = new FileSearchOption();
			option.Size = new FileSearchOptionSize();
			option.Size.Size = size;
			option.Size.IsAbove = true;
			
			// TypeFlags
			if (!string.IsNullOrEmpty(type))
			{
				option.Types = new DatastoreFileType[] { (DatastoreFileType)Enum.Parse(typeof(DatastoreFileType), type) };
			}
			else
			{
				option.Types = (DatastoreFileType[])Enum.GetValues(typeof(DatastoreFileType));
			}

			// A range is attached only when start or count is non-zero, so "-index start=0
			// count=0" behaves the same as omitting -index.
			if (start != 0 || count != 0)
			{
				FileSearchOptionRange range = option.Range = new FileSearchOptionRange();
				range.Start = start;
				range.Count = count;
			}

			return option;
		}

		// The disk type is put into a new StorageProfile because ShowUtility.GetDiskTypeString
		// takes a profile.
		private string GetDiskTypeText(DiskType diskType)
		{
			StorageProfile storageProfile = new StorageProfile();
			storageProfile.DiskType = diskType;

			return ShowUtility.GetDiskTypeString(storageProfile);
		}

		/// <summary>
		/// 指定した名前のVM Hostを取得します。
		/// </summary>
		/// <param name="vmsName">VM Host名</param>
		/// <returns>VM Host</returns>
		private Guid GetVMServer(string vmsName)
		{
			// The name is read straight from the -vms option and compared lower-cased. A machine
			// carrying the VMServer flag wins before any manager is checked, and a matching
			// manager yields the id of the machine it is installed on.
			foreach (ZenvoNor.Model.Machine machine in Context.Instance.Proxy.EnumerateMachine())
			{
				if ((machine.Type & ZenvoNor.MachineType.VMServer) == ZenvoNor.MachineType.VMServer)
				{
					if (machine.Name.ToLower() == OptionParamTable[vmsKey][0].ToLower())
					{
						return machine.Identifier;
					}
				}
			}
			foreach (ZenvoNor.Model.Manager mgr in Context.Instance.Proxy.EnumerateManager())
			{
				if (ManagerUtility.IsVmserverManager(mgr))
				{
					if (ManagerUtility.IsManagerByName(mgr, OptionParamTable[vmsKey][0]))
					{
						return mgr.InstalledMachineId;
					}
				}
			}
			return Guid.Empty;
		}

		private Guid GetDatestore(Guid managerIdentifier, string datastoreName)
		{
			// Only partitions with a non-empty name and the DataStore flag are considered; names
			// compare lower-cased and the first match is returned.
			foreach (ZenvoNor.Model.DiskPartition diskPartition in Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(managerIdentifier))
			{
				if (!string.IsNullOrEmpty(diskPartition.Name) && (diskPartition.Type & DiskType.DataStore) == DiskType.DataStore)
				{
					if (diskPartition.Name.ToLower() == datastoreName.ToLower())
					{
						return diskPartition.Identifier;
					}
				}
			}
			return Guid.Empty;
		}

    }

}
