// 057 VMware guest-OS deploy classes, written from their callers (EntityOperation, RunScenario,
// GuestOsUtils, CheckProtocol, QuickReboot, CollectVirtualMachine): a file is copied into a guest
// through the vSphere guest operations API (InitiateFileTransferToGuest/FromGuest, then an HTTP
// PUT/GET against the ESX host that runs the VM).
using System;
using System.IO;
using System.Linq;
using System.Net;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Guest OS credentials, read from the custom profile's properties (names given as formats of
	/// the guest family: "{0}Account" gives "WindowsAccount" or "LinuxAccount").
	/// </summary>
	class GuestOsAuth
	{
		internal readonly string UserName;
		internal readonly string Password;

		public GuestOsAuth(string userName, string password)
		{
			this.UserName = userName;
			this.Password = password;
		}

		internal bool IsValid
		{
			get { return !string.IsNullOrEmpty(this.UserName); }
		}

		/// <summary>The guest operations API's authentication object.</summary>
		internal GuestAuthentication Create()
		{
			return new NamePasswordAuthentication { username = this.UserName, password = this.Password };
		}

		internal static GuestOsAuth Create(ZenvoNor.Model.Machine machine, ZenvoNor.Model.CustomProfile customProfile, string guestId, string accountFormat, string passwordFormat)
		{
			var family = IsWindowsGuestId(guestId) ? "Windows" : "Linux";
			var properties = customProfile == null ? null : customProfile.CustomProperties;
			return new GuestOsAuth(
				FindProperty(properties, string.Format(accountFormat, family)),
				FindProperty(properties, string.Format(passwordFormat, family)));
		}

		internal static bool IsWindowsGuestId(string guestId)
		{
			return guestId != null && guestId.StartsWith("win", StringComparison.OrdinalIgnoreCase);
		}

		private static string FindProperty(System.Collections.Generic.IEnumerable<ZenvoNor.Model.CustomProperty> properties, string name)
		{
			if (properties == null)
			{
				return null;
			}
			var property = properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
			return property == null ? null : property.Value;
		}
	}

	/// <summary>
	/// The ESX host that runs the VM: the transfer URLs that the guest operations API returns name
	/// it as "*", and its account signs the HTTP transfer.
	/// </summary>
	class EsxOsAuth
	{
		internal readonly string HostName;
		internal readonly string UserName;
		internal readonly string Password;

		public EsxOsAuth(ZenvoNor.Model.Manager esxManager)
		{
			this.HostName = string.IsNullOrEmpty(esxManager.HostName) ? Convert.ToString(esxManager.IpAddress) : esxManager.HostName;
			this.UserName = esxManager.UserId;
			this.Password = esxManager.Password;
		}

		/// <summary>Puts the host's name in place of "*" in a transfer URL.</summary>
		internal Uri ResolveUrl(string url)
		{
			var builder = new UriBuilder(url.Replace("://*", "://" + this.HostName));
			return builder.Uri;
		}

		internal HttpWebRequest CreateRequest(string url, string method, int timeoutSec)
		{
			var request = (HttpWebRequest)WebRequest.Create(ResolveUrl(url));
			request.Method = method;
			request.Credentials = new NetworkCredential(this.UserName, this.Password);
			if (timeoutSec > 0)
			{
				request.Timeout = timeoutSec * 1000;
				request.ReadWriteTimeout = timeoutSec * 1000;
			}
			return request;
		}
	}

	/// <summary>
	/// A file to transfer: its source path, the destination folder and name, and (Linux) the
	/// permissions and owner the file gets.
	/// </summary>
	abstract class TransferFile
	{
		internal string SourcePath { get; private set; }
		internal string DestinationFullPath { get; private set; }
		internal string FileName { get; private set; }
		internal int FilePermission { get; private set; }
		internal int DirectoryPermission { get; private set; }
		internal string UserName { get; private set; }
		internal bool IsExecute { get; private set; }

		internal abstract string PathSep { get; }

		internal string DestinationFileFullPath
		{
			get
			{
				if (string.IsNullOrEmpty(this.DestinationFullPath))
				{
					return this.FileName;
				}
				return this.DestinationFullPath.EndsWith(this.PathSep)
					? this.DestinationFullPath + this.FileName
					: this.DestinationFullPath + this.PathSep + this.FileName;
			}
		}

		/// <summary>Guest file attributes of the destination file.</summary>
		internal abstract GuestFileAttributes CreateFileAttributes();

		internal static TransferFile Create(OperatingSystemType osType, string sourcePath, string destinationPath, string fileName,
			int filePermission, int directoryPermission, string userName, bool isExecute)
		{
			TransferFile file = IsWindows(osType) ? new WindowsTransferFile() : new LinuxTransferFile();
			file.SourcePath = sourcePath;
			file.DestinationFullPath = destinationPath;
			file.FileName = fileName;
			file.FilePermission = filePermission;
			file.DirectoryPermission = directoryPermission;
			file.UserName = userName;
			file.IsExecute = isExecute;
			return file;
		}

		internal static bool IsWindows(OperatingSystemType osType)
		{
			return (osType & (OperatingSystemType.WindowsServer | OperatingSystemType.WindowsClient | OperatingSystemType.WindowsIpf)) != 0;
		}
	}

	class WindowsTransferFile : TransferFile
	{
		internal override string PathSep { get { return "\\"; } }

		internal override GuestFileAttributes CreateFileAttributes()
		{
			return new GuestFileAttributes();
		}
	}

	class LinuxTransferFile : TransferFile
	{
		internal override string PathSep { get { return "/"; } }

		internal override GuestFileAttributes CreateFileAttributes()
		{
			var attributes = new GuestPosixFileAttributes();
			// An executed file gets at least the owner's execute bit (0100).
			var permissions = this.FilePermission | (this.IsExecute ? Convert.ToInt32("100", 8) : 0);
			if (permissions != 0)
			{
				attributes.permissions = permissions;
				attributes.permissionsSpecified = true;
			}
			return attributes;
		}
	}

	/// <summary>A file deployed into one guest: the VM, its credentials and its file/process managers.</summary>
	abstract class DeployFile
	{
		internal TransferFile TransferFile { get; private set; }
		internal VirtualMachine Vm { get; private set; }
		internal GuestOsAuth Auth { get; private set; }
		internal GuestFileManager FileManager { get; private set; }
		internal GuestProcessManager ProcessManager { get; private set; }
		internal bool Overwrite { get; private set; }

		internal static DeployFile Create(TransferFile transferFile, VirtualMachine vm, GuestOsAuth auth, bool overwrite)
		{
			DeployFile file = transferFile is WindowsTransferFile ? new WindowsDeployFile() : new LinuxDeployFile();
			file.TransferFile = transferFile;
			file.Vm = vm;
			file.Auth = auth;
			file.Overwrite = overwrite;

			var conn = vm.Conn;
			var os = new GuestOperationsManager(conn, conn.ServiceContent.guestOperationsManager);
			os.RefreshAll();
			file.FileManager = new GuestFileManager(conn, os.FileManager);
			file.ProcessManager = new GuestProcessManager(conn, os.ProcessManager);
			return file;
		}

		/// <summary>
		/// Makes the destination folder, then uploads the source file to it; checkState runs before
		/// each guest call so that a VM that went away stops the deploy.
		/// </summary>
		internal void Deploy(EsxOsAuth esxAuth, int timeoutSec, Action checkState)
		{
			var bytes = File.ReadAllBytes(this.TransferFile.SourcePath);

			if (!string.IsNullOrEmpty(this.TransferFile.DestinationFullPath))
			{
				if (checkState != null) { checkState(); }
				this.FileManager.MakeDirectoryInGuest(this.Vm, this.Auth.Create(), this.TransferFile.DestinationFullPath, true);
			}

			if (checkState != null) { checkState(); }
			var url = this.FileManager.InitiateFileTransferToGuest(this.Vm, this.Auth.Create(),
				this.TransferFile.DestinationFileFullPath, this.TransferFile.CreateFileAttributes(), bytes.LongLength, this.Overwrite);

			var request = esxAuth.CreateRequest(url, "PUT", timeoutSec);
			request.ContentLength = bytes.LongLength;
			using (var stream = request.GetRequestStream())
			{
				stream.Write(bytes, 0, bytes.Length);
			}
			using (request.GetResponse())
			{
			}
		}
	}

	class WindowsDeployFile : DeployFile
	{
	}

	class LinuxDeployFile : DeployFile
	{
	}

	/// <summary>Fetches a guest file (TransferFile.SourcePath) into a local folder.</summary>
	class CollectFile
	{
		private readonly TransferFile File;
		private readonly VirtualMachine Vm;
		private readonly GuestOsAuth Auth;

		public CollectFile(TransferFile file, VirtualMachine vm, GuestOsAuth auth)
		{
			this.File = file;
			this.Vm = vm;
			this.Auth = auth;
		}

		internal void Collect(EsxOsAuth esxAuth, int timeoutSec)
		{
			var conn = this.Vm.Conn;
			var os = new GuestOperationsManager(conn, conn.ServiceContent.guestOperationsManager);
			os.RefreshAll();
			var fileManager = new GuestFileManager(conn, os.FileManager);
			var info = fileManager.InitiateFileTransferFromGuest(this.Vm, this.Auth.Create(), this.File.SourcePath);

			var localPath = Path.Combine(this.File.DestinationFullPath, this.File.FileName);
			var request = esxAuth.CreateRequest(info.url, "GET", timeoutSec);
			using (var response = request.GetResponse())
			using (var input = response.GetResponseStream())
			using (var output = System.IO.File.Create(localPath))
			{
				input.CopyTo(output);
			}
		}
	}

	/// <summary>A local temporary folder, deleted with its content on Dispose.</summary>
	class TempDirectory : IDisposable
	{
		internal DirectoryInfo DirectoryInfo { get; private set; }

		internal static TempDirectory Create()
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			return new TempDirectory { DirectoryInfo = Directory.CreateDirectory(path) };
		}

		public void Dispose()
		{
			if (this.DirectoryInfo.Exists)
			{
				this.DirectoryInfo.Delete(true);
			}
		}
	}

	/// <summary>Reading and formatting of the script output files that GuestOsScript downloads.</summary>
	static class FileUtils
	{
		/// <summary>
		/// The guest's LANG charset when it names a known encoding, else the OS encoding of the
		/// custom properties (which fall back to the registry values).
		/// </summary>
		internal static System.Text.Encoding GetEncoding(string lang, CustomPropertyUtils customProperties, bool isWindows)
		{
			var name = lang;
			if (string.IsNullOrEmpty(name) || !TryGetEncoding(name, out var encoding))
			{
				var properties = customProperties ?? new CustomPropertyUtils(null);
				name = isWindows ? properties.WindowsOsEncoding() : properties.LinuxOsEncoding();
				if (!TryGetEncoding(name, out encoding))
				{
					encoding = System.Text.Encoding.Default;
				}
			}
			return encoding;
		}

		private static bool TryGetEncoding(string name, out System.Text.Encoding encoding)
		{
			encoding = null;
			try
			{
				int codePage;
				encoding = int.TryParse(name, out codePage) ? System.Text.Encoding.GetEncoding(codePage) : System.Text.Encoding.GetEncoding(name);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (NotSupportedException)
			{
				return false;
			}
		}

		/// <summary>The lines of a log file, read up to maxBytes; a missing file gives no lines.</summary>
		internal static string[] GetScriptOutputLog(string path, System.Text.Encoding encoding, int maxBytes)
		{
			if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
			{
				return new string[0];
			}
			byte[] bytes;
			using (var stream = System.IO.File.OpenRead(path))
			{
				var length = (int)Math.Min(stream.Length, Math.Max(maxBytes, 0));
				bytes = new byte[length];
				var read = 0;
				while (read < length)
				{
					var n = stream.Read(bytes, read, length - read);
					if (n <= 0) { break; }
					read += n;
				}
			}
			var text = encoding.GetString(bytes);
			return text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
				.Reverse().SkipWhile(string.IsNullOrEmpty).Reverse().ToArray();
		}

		/// <summary>The lines joined by spaces, cut at limitChars characters.</summary>
		internal static string FormatManagementLog(string[] lines, int limitChars)
		{
			var text = string.Join(" ", lines ?? new string[0]);
			return (limitChars >= 0 && text.Length > limitChars) ? text.Substring(0, limitChars) : text;
		}

		/// <summary>The lines joined by "\n" escapes, so one log entry stays on one line.</summary>
		internal static string FormatDebugLog(string[] lines)
		{
			return string.Join("\\n", lines ?? new string[0]);
		}
	}
}
