/*
 * Runs programs inside a VM's guest OS through vSphere guest operations. GuestOsCommand reads the
 * guest environment when it is built and passes the current variables to the started process. It
 * then polls the stored process id for the end time and exit code, so calls must go in the order
 * Execute, WaitForProcess, GetOutput. GuestOsScript adds output capture: when logLevel is nonzero
 * it creates a guest temp directory and a local temp directory. It also builds a Windows or bash
 * command line that redirects stdout and stderr into the guest directory, downloads those files
 * after the run and formats them into event and debug logs. Dispose removes both directories.
 */
using ZenvoNor.Provider.VM.VMware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Web;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	class GuestOsCommand
	{
		internal const string ENV_TALTANOR_STARTUP_SERVICE_NAMES = "TALTANOR_STARTUP_SERVICE_NAMES";

		internal const string ENV_TALTANOR_STARTUP_SERVICE_TIMEOUT = "TALTANOR_STARTUP_SERVICE_TIMEOUT";

		protected GuestProgramSpec ProgramSpec;

		internal readonly VirtualMachine Vm;

		internal readonly GuestOsAuth Auth;

		internal readonly GuestFileManager FileManager;

		internal readonly GuestProcessManager ProcessManager;

		internal readonly Dictionary<string, string> EnvironmentVariables;

		internal string Lang
		{
			get
			{
				// A miss yields the default pair, whose null key is tested below.
				var pair = EnvironmentVariables.FirstOrDefault(e => string.Equals(e.Key, "lang", StringComparison.InvariantCultureIgnoreCase));
				if (pair.Key.IsNull())
				{
					return null;
				}

				// Only the part after the last dot is kept and lowercased, so "ja_JP.UTF-8" gives
				// "utf-8" and "C" gives "c".
				var values = pair.Value.Split('.');
				var lang = values.LastOrDefault();
				if (string.IsNullOrWhiteSpace(lang))
				{
					return null;
				}
				return lang.ToLowerInvariant();
			}
		}
		/// <summary>
		/// Stays -1 until GetOutput reads the exit code. OutputScriptLog reports whatever value it
		/// holds.
		/// </summary>
		protected int ReturnCode = -1;
		/// <summary>
		/// Set by Execute. Until then it is -1, and every later poll refers to that process.
		/// </summary>
		private long ProcessId = -1L;

		public GuestOsCommand(VirtualMachine vm, GuestOsAuth guestOsAuth, GuestProgramSpec spec)
		{
			this.Vm = vm;
			this.Auth = guestOsAuth;

			var conn = vm.Conn;
			// The manager is refreshed before its FileManager and ProcessManager references are
			// read.
			var os = new GuestOperationsManager(conn, conn.ServiceContent.guestOperationsManager);
			os.RefreshAll();
			this.FileManager = new GuestFileManager(conn, os.FileManager);
			this.ProcessManager = new GuestProcessManager(conn, os.ProcessManager);

			// 起動時の環境変数
			this.EnvironmentVariables = ReadEnvironmentVar();
			this.ProgramSpec = spec;
		}

		/// <summary>
		/// Leaves ProgramSpec unset. GuestOsScript assigns it after its log paths are known.
		/// </summary>
		internal GuestOsCommand(VirtualMachine vm, GuestOsAuth auth, GuestFileManager fManager, GuestProcessManager pManager)
		{
			this.Vm = vm;
			this.Auth = auth;
			this.FileManager = fManager;
			this.ProcessManager = pManager;

			// 起動時の環境変数
			this.EnvironmentVariables = ReadEnvironmentVar();
		}

		public Dictionary<string, string> ReadEnvironmentVar(IEnumerable<string> variblaes = null)
		{
			CheckState();

			// A null list is passed through as null rather than converted to an empty array.
			var envs = this.ProcessManager.ReadEnvironmentVariableInGuest(this.Vm, this.Auth.Create(), variblaes.IsNotNull() ? variblaes.ToArray() : null);

			// "foo=bar=hoge" の分割に対応
			return envs.Select(e => e.Split(new[] { '=' }, 2)).ToDictionary(s => s[0].Trim(), s => s[1].Trim());
		}

		public void UpdateEnvironmentVar(Dictionary<string, string> variables)
		{
			// Adds new keys and overwrites existing ones. The changes reach the guest only on the
			// next Execute.
			foreach (var pair in variables)
			{
				EnvironmentVariables[pair.Key] = pair.Value;
			}
		}

		public long Execute()
		{
			CheckState();

			// updates envVariables
			ProgramSpec.envVariables = EnvironmentVariables.Select(v => string.Format("{0}={1}", v.Key, v.Value)).ToArray();

			ProcessId = this.ProcessManager.StartProgramInGuest(this.Vm, this.Auth.Create(), ProgramSpec);
			return ProcessId;
		}

		public bool CheckForProcess()
		{
			var pids = new long[] { ProcessId };
			var info = this.ProcessManager.ListProcessesInGuest(this.Vm, this.Auth.Create(), pids);
			// All on an empty list is true, so a pid the guest no longer reports counts as
			// finished.
			return info.All(p => p.endTimeSpecified && (p.endTime != DateTime.MinValue));
		}

		public void WaitForProcess(int timeout)
		{
			var pids = new long[] { ProcessId };
			CheckState();

			// The deadline is timeout seconds from now, and it is checked only after a poll fails.
			// With timeout 10 and fast calls, polls run at 0, 3, 6, 9 and 12 seconds, and the
			// fifth failed poll throws.
			var dt = DateTime.UtcNow.AddSeconds(timeout);
			while (CheckForProcess().Not())
			{
				if (dt < DateTime.UtcNow)
				{
					throw new TimeoutException(string.Format("VM = {0}, PID = {1}", Vm.Name, pids[0]));
				}
				System.Threading.Thread.Sleep(3000);
			}
		}

		public virtual int GetOutput(int timeout)
		{
			var pids = new long[] { ProcessId };
			CheckState();

			var info = this.ProcessManager.ListProcessesInGuest(this.Vm, Auth.Create(), pids);
			// Exactly one entry must come back for the pid. Otherwise an ArgumentException is
			// thrown.
			if (info == null || info.Length != 1)
			{
				throw new ArgumentException(string.Format("VM = {0}, PID = {1}", Vm.Name, pids[0]));
			}

			// A process that is still running, or has no exit code, throws instead of returning a
			// code. WaitForProcess should come first.
			if (info[0].endTimeSpecified.Not() || info[0].exitCodeSpecified.Not())
			{
				throw new InvalidOperationException(string.Format("VM = {0}, PID = {1}", Vm.Name, pids[0]));
			}

			ReturnCode = info[0].exitCode;
			return ReturnCode;
		}

		public void Terminate()
		{
			CheckState();

			// Nothing is stopped here: an ended process returns quietly, and one still running
			// raises a VMwareMessagingException naming the VM and pid.
			if (CheckForProcess())
			{
				return;
			}

			throw new VMwareMessagingException(EventHistoryLevel.None, string.Format(Resource.InProcessInGuestOs, Vm.Name, ProcessId));
		}

		private void CheckState()
		{
			if (this.Vm == null)
			{
				throw new InvalidOperationException();
			}

			if (this.Vm.OperationsReady.Not())
			{
				throw new InvalidOperationException(this.Vm.Name);
			}
		}
	}

	class GuestOsScript : GuestOsCommand, IDisposable
	{
		// output file name
		const string StdoutFileName = "stdout.txt";
		const string StderrFileName = "stderr.txt";

		// script log file directory in VM
		private readonly string RemoteLogDirectory;
		private readonly string RemoteStdoutFilePath;
		private readonly string RemoteStderrFilePath;

		// download.ScriptLog(SC710269) 追加処理  START
		// script log file directory in provider server
		private readonly TempDirectory LocalLogDirectory;
		internal readonly string LocalStdoutFilePath;
		internal readonly string LocalStderrFilePath;
		// download.ScriptLog(SC710269) 追加処理  END

		internal readonly DeployFile DeployFile;

		private readonly EsxOsAuth EsxOsAuth;
		private readonly int LogLevel;

		public GuestOsScript(DeployFile file, EsxOsAuth esxOsAuth = null, int logLevel = 2)
			: base(file.Vm, file.Auth, file.FileManager, file.ProcessManager)
		{
			this.DeployFile = file;
			this.EsxOsAuth = esxOsAuth;
			this.LogLevel = logLevel;

			// A logLevel of 0 creates no directories. The remote paths stay null, so the command
			// line gets no redirects and GetOutput downloads nothing.
			if (logLevel != 0)
			{
				if (this.EsxOsAuth.IsNull())
				{
					throw new ArgumentNullException("esxOsAuth");
				}

				this.RemoteLogDirectory =
					this.FileManager.CreateTemporaryDirectoryInGuest(this.Vm, this.Auth.Create(), "PVM-", "-CmdLog", null);
				// The guest path separator comes from the transfer file, which lets one format
				// serve Windows and Linux guests.
				this.RemoteStdoutFilePath = string.Format("{0}{1}{2}", this.RemoteLogDirectory, file.TransferFile.PathSep, StdoutFileName);
				this.RemoteStderrFilePath = string.Format("{0}{1}{2}", this.RemoteLogDirectory, file.TransferFile.PathSep, StderrFileName);

				// スクリプトログ取得
				this.LocalLogDirectory = TempDirectory.Create();
				LocalStdoutFilePath = System.IO.Path.Combine(this.LocalLogDirectory.DirectoryInfo.FullName, StdoutFileName);
				LocalStderrFilePath = System.IO.Path.Combine(this.LocalLogDirectory.DirectoryInfo.FullName, StderrFileName);
			}

			// The spec is built last because both builders read the remote log paths set above.
			// Any file that is not a WindowsDeployFile gets the bash spec.
			switch (file)
			{
				case WindowsDeployFile _:
					this.ProgramSpec = this.GetWindowsGuestProgramSpec(file);
					break;
				default:
					this.ProgramSpec = this.GetLinuxGuestProgramSpec(file);
					break;
			}
		}

		public void Dispose()
		{
			try
			{
				try
				{
					// A process still running raises VMwareMessagingException, which is rethrown.
					// Other errors are only logged. In both cases the finally block still removes
					// the directories.
					this.Terminate();
				}
				catch (VMwareMessagingException)
				{
					throw;
				}
				catch (Exception e)
				{
					Logger.Out.Exception(e);
				}
			}
			finally
			{
				// Each cleanup step has its own try, so a failed guest delete does not keep the
				// local directory alive.
				try
				{
					if (ObjectExtension.IsNotNull(this.RemoteLogDirectory))
					{
						this.FileManager.DeleteDirectoryInGuest(this.Vm, this.Auth.Create(), this.RemoteLogDirectory, true);
					}
				}
				catch (Exception e)
				{
					Logger.Out.Exception(e);
				}
				// download.ScriptLog(SC710269) 追加処理  START
				try
				{
					if (ObjectExtension.IsNotNull(this.LocalLogDirectory))
					{
						this.LocalLogDirectory.Dispose();
					}
				}
				catch (Exception e)
				{
					Logger.Out.Exception(e);
				}
				// download.ScriptLog(SC710269) 追加処理  END
			}
		}

		public override int GetOutput(int timeout)
		{
			// The base call throws if the process has not ended, so no download runs for an
			// unfinished script.
			var returnCode = base.GetOutput(timeout);

			if (ObjectExtension.IsNull(this.RemoteLogDirectory))
			{
				return returnCode;
			}

			// download.ScriptLog(SC710269) 追加処理  START
			// 出力ファイル取得
			Dictionary<string, string> logFiles = new Dictionary<string, string>();

			// 出力レベル=1 の場合は、実行結果が成功時は 標準出力。失敗時は 標準エラー のみ取得
			if (LogLevel == 1)
			{
				// At level 1 only one file is fetched: stdout on exit code 0, stderr on any other
				// code.
				if (returnCode == 0)
				{
					logFiles.Add(RemoteStdoutFilePath, LocalStdoutFilePath);
				}
				else
				{
					logFiles.Add(RemoteStderrFilePath, LocalStderrFilePath);
				}
			}
			else
			{
				logFiles.Add(RemoteStdoutFilePath, LocalStdoutFilePath);
				logFiles.Add(RemoteStderrFilePath, LocalStderrFilePath);
			}

			foreach (var logFile in logFiles)
			{
				// CollectFile (TransferFileObject) 作成　
				try
				{
					// The guest path is the key and the local file name comes from the value, so
					// each file lands in the local log directory under the same name.
					var transferFileToCollect =
						TransferFile.Create(ZenvoNor.OperatingSystemType.LinuxOrUnix,
							logFile.Key,
							this.LocalLogDirectory.DirectoryInfo.FullName,
							Path.GetFileName(logFile.Value),
							0, 0, null, false);

					// CollectFile (Class) 作成
					var collector = new CollectFile(transferFileToCollect, Vm, this.Auth);
					//ファイル取得
					collector.Collect(this.EsxOsAuth, timeout);
				}
				catch (Exception e)
				{
					// A failed download is logged and the next file is still tried. The exit code
					// is returned regardless.
					Logger.Out.Exception(e);
					continue;
				}
			}
			// download.ScriptLog(SC710269) 追加処理  END
			return returnCode;
		}

		public string[][] GetScriptOutputLog(CustomPropertyUtils customProperties)
		{
			// The encoding depends on the guest's lang suffix, the custom properties and whether
			// the transfer file targets Windows.
			var encoding = FileUtils.GetEncoding(this.Lang, customProperties, this.DeployFile.TransferFile is WindowsTransferFile);

			// Get stdout/stderr.
			var maxBytes = RegistryUtility.MaxScriptOutputBytes;
			// Each file is read up to the configured byte limit. The array holds stdout at index 0
			// and stderr at index 1.
			var stdout = FileUtils.GetScriptOutputLog(this.LocalStdoutFilePath, encoding, maxBytes);
			var stderr = FileUtils.GetScriptOutputLog(this.LocalStderrFilePath, encoding, maxBytes);

			return new[] { stdout, stderr };
		}

		public void OutputScriptLog(string jobId, CustomPropertyUtils customProperties, VMwareOperation.NotifyMessageMethod notifyMessage, EventHistoryLevel warningLevel)
		{
			var logs = this.GetScriptOutputLog(customProperties);
			var stdout = logs[0];
			var stderr = logs[1];

			// Exit code 0 is reported at Low, and any other code, including the initial -1, at the
			// caller's warning level.
			var level = this.ReturnCode == 0 ? EventHistoryLevel.Low : warningLevel;
			var limitChars = RegistryUtility.LogOutputNumberOfCharacters;

			notifyMessage(level, "script=[{0}]", this.DeployFile.TransferFile.FileName);
			notifyMessage(level, "exitcode=[{0}] stdout=[{1}] stderr=[{2}]", this.ReturnCode, FileUtils.FormatManagementLog(stdout, limitChars), FileUtils.FormatManagementLog(stderr, limitChars));

			// Writes one comma-separated line with job id, script name, exit code, stdout and
			// stderr.
			Logger.ScriptResponse.Output(string.Empty, "ScriptResponse", DLevel.Default, string.Empty, ",{0},{1},{2},{3},{4}", jobId, this.DeployFile.TransferFile.FileName, this.ReturnCode, FileUtils.FormatDebugLog(stdout), FileUtils.FormatDebugLog(stderr));
		}

		internal GuestProgramSpec GetWindowsGuestProgramSpec(DeployFile file)
		{
			// NOTE: vSphere Web services SDK ProgramSpec.arguments length >= 3000 unsupported
			// - https://www.vmware.com/support/developer/vc-sdk/visdk410pubs/ReferenceGuide/vim.vm.guest.ProcessManager.ProgramSpec.html#arguments
			var programPath = RegistryUtility.WinCmdExePath;
			var argFormat = RegistryUtility.WinCmdArgFormat;
			var extension = System.IO.Path.GetExtension(file.TransferFile.FileName);
			// The extension check ignores case, so "RUN.PS1" also switches to the PowerShell
			// argument format.
			if (String.Compare(extension, ".ps1", true) == 0)
			{
				argFormat = RegistryUtility.WinPsArgFormat;
			}

			// Windows redirects wrap the path in double quotes, for example ` >
			// "C:\T\stdout.txt"`. With no log directory they are empty strings.
			var stdout = this.RemoteStdoutFilePath.IsNull() ? string.Empty : string.Format(" > \"{0}\"", this.RemoteStdoutFilePath);
			var stderr = this.RemoteStderrFilePath.IsNull() ? string.Empty : string.Format(" 2> \"{0}\"", this.RemoteStderrFilePath);
			// The format receives the script path as {0}, the stdout redirect as {1} and the
			// stderr redirect as {2}. The working directory is the script's destination folder.
			return new GuestWindowsProgramSpec
			{
				programPath = programPath,
				arguments = string.Format(argFormat, file.TransferFile.DestinationFileFullPath, stdout, stderr),
				workingDirectory = file.TransferFile.DestinationFullPath,
				startMinimized = true,
			};
		}

		internal GuestProgramSpec GetLinuxGuestProgramSpec(DeployFile file)
		{
			var programPath = RegistryUtility.LinuxBashExePath;
			var argFormat = RegistryUtility.LinuxBashArgFormat;
			// Linux paths go through EscapedArgumentInLinux instead of plain quotes before being
			// joined into the bash arguments.
			var stdout = this.RemoteStdoutFilePath.IsNull() ? string.Empty : string.Format(" > {0}", GuestProcessManager.EscapedArgumentInLinux(this.RemoteStdoutFilePath));
			var stderr = this.RemoteStderrFilePath.IsNull() ? string.Empty : string.Format(" 2> {0}", GuestProcessManager.EscapedArgumentInLinux(this.RemoteStderrFilePath));
			var path = GuestProcessManager.EscapedArgumentInLinux(file.TransferFile.DestinationFileFullPath);
			return new GuestProgramSpec
			{
				programPath = programPath,
				arguments = string.Format(argFormat, path, stdout, stderr),
				workingDirectory = file.TransferFile.DestinationFullPath,
			};
		}
	}
}
