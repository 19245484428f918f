/*
 * Static helpers for a setup program that log to a text file, read and write values under
 * HKEY_LOCAL_MACHINE, run external commands, delete folders, show error dialogs and rotate MSI log
 * copies. InitLogFile should run first, because WriteLog does nothing until it sets the shared log
 * path. Nearly every helper reports through WriteLog. Most helpers swallow their exceptions and
 * signal failure through return values, but WriteValue ends the whole process on failure. Message
 * text comes from CMSG, which loads resources once and keeps them for later calls.
 */
#region
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;
#endregion

namespace PatchSetup
{
	/// <summary>
	/// 共通モジュール群
	/// </summary>

	class Common
	{
		/// <summary>
		/// Shared log target; while it is empty, WriteLog writes nothing.
		/// </summary>
		private static string logFilePath = string.Empty;
	    /// <summary>
	    /// Process exit code used by WriteValue when a registry write fails.
	    /// </summary>
	    private const int ERROR_PVM_FAILED_INSTALL_PVM = 8000;

		/// <summary>
		/// ログファイル初期化
		/// </summary>
		public static void InitLogFile()
		{
		    // Only ArgumentNullException falls back to the temp folder; any other exception from
		    // building the path or creating the folder leaves this method.
		    try
		    {
		        string userAppDataDir = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "TALTANOR");

		        DirectoryInfo di = new DirectoryInfo(userAppDataDir);
		        if (!di.Exists) Directory.CreateDirectory(userAppDataDir);
		        logFilePath = Path.Combine(userAppDataDir, "PVM_Patch_Setup.log");
		    }
		    catch(ArgumentNullException)
            {
                try
                {
                    logFilePath = Path.Combine(Path.GetTempPath(), "PVM_Patch_Setup.log");
                }
                catch (ArgumentNullException)
                {
                    logFilePath = string.Empty;
                    return;
                }
            }

		    // A log larger than 1048576 bytes (1 MiB) is deleted so the next write starts a fresh
		    // file; any failure here turns logging off by clearing the path.
		    try
		    {
				FileInfo FileLog = new FileInfo(logFilePath);
				if (FileLog.Exists && FileLog.Length > 1048576)
				{
					FileLog.Delete();
				}
			}
			catch(Exception)
			{
				logFilePath = string.Empty;
			}


        }

		/// <summary>
		/// ログ出力
		/// </summary>
		public static void WriteLog(string logMessage)
		{
			// Each call opens the file in append mode, writes one tab-separated line starting with
			// the local time, then closes it; write errors are ignored.
			string logFile = logFilePath;
			try
			{
				if (logFile != string.Empty)
				{
					StreamWriter sw = new StreamWriter(logFile, true);
					sw.WriteLine(System.DateTime.Now.ToString()+"\t" + logMessage);
					sw.Close();
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Built on the first CMSG call from that caller's assembly and resource base name, then
		/// reused for every later key.
		/// </summary>
		static ResourceManager ResMan;
		
		/// <summary>
		/// メッセージ生成
		/// </summary>
		public static string CMSG(string key)
		{
			if (ResMan == null)
				ResMan = new ResourceManager(Assembly.GetCallingAssembly().GetName().Name + ".Resource", Assembly.GetCallingAssembly());
			return ResMan.GetString(key);
		}

		/// <summary>
		/// プロセス実行
		/// </summary>
		public static int ExecCommand(string command, string options, int waitTime, bool outputLog)
		{
			// When outputLog is false, the arguments are logged as asterisks; the real options
			// still go to the process.
			bool exitByTimeout;
			int exitCode;
			string optionsOutLog;

			if(outputLog){
				optionsOutLog = options;
			} else {
				optionsOutLog = "******";
			}
			
			try
			{
				Process process = new Process();
				process.StartInfo.FileName = command;
				process.StartInfo.Arguments = options;
				process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

				WriteLog(command + " " + optionsOutLog + "\t:run");
				process.Start();

				// waitTime is in milliseconds; after a timeout the process is killed and its exit
				// code is still read.
				exitByTimeout = process.WaitForExit(waitTime);
				if (!exitByTimeout)
				{
					process.Kill();
					WriteLog(command + " " + optionsOutLog + "\t:Command timeout");
				}

				exitCode=process.ExitCode;
			}
			catch(Exception)
			{
				WriteLog(command + " " + optionsOutLog + "\t:Exception error occurred");
				// -1 marks any exception during start, wait, kill or exit-code read; the
				// termination line is logged in every case.
				exitCode=-1;
			}
	
			WriteLog(command + " " + optionsOutLog + "\t:termination");
			return exitCode;
		}
	
		/// <summary>
		/// レジストリ読み込み
		/// </summary>
		public static object ReadValue(string regSubKeyPath, string regValueName, bool outputLog)
		{
			// Returns null when the key or value is missing or reading fails; a log line is
			// written only when a value is found.
			object regValue=null;
			RegistryKey regKey;

			try
			{
				regKey=Registry.LocalMachine.OpenSubKey(regSubKeyPath);
				if (regKey != null)
				{
					regValue=regKey.GetValue(regValueName);
					if(!(regValue==null))
					{
						regKey.Close();
						if(outputLog){
							WriteLog(regSubKeyPath + "\t" + regValueName + "\t" + regValue + "\t:read registry values.");
						}else{
							WriteLog(regSubKeyPath + "\t" + regValueName + "\t******" + "\t:read registry values.");
						}
						return regValue;
					}
					regKey.Close();
				}
			}
			catch(Exception)
			{
			}
			return regValue;
		}

		/// <summary>
		/// レジストリ書き込み
		/// </summary>
		public static void WriteValue(string regSubKeyPath, string regValueName, object regValue, bool outputLog)
		{
			try
			{
				// Opens an existing key for writing without creating it; a missing key is treated
				// as a failure.
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regSubKeyPath, true);

				if (regKey == null)
				{
					throw new Exception();
				}

				regKey.SetValue(regValueName, regValue);

				if(outputLog){
					WriteLog(regSubKeyPath + "\t" + regValueName + "\t" + regValue + "\t:write registry values.");
				}else{
					WriteLog(regSubKeyPath + "\t" + regValueName  + "\t******" + "\t:write registry values.");
				}

				regKey.Close();
			}
			catch(Exception)
			{
				WriteLog(regSubKeyPath + "\t" + regValueName + "\t:Cannot write registry values.");
				// Any failure ends the process here, so callers never see WriteValue return after
				// an error.
				System.Environment.Exit(ERROR_PVM_FAILED_INSTALL_PVM);
			}
		}

		/// <summary>
		/// レジストリ削除
		/// </summary>
		public static bool DeleteRegValue(string regSubKeyPath, string regValueName)
		{
			RegistryKey regKey = null;

			try
			{
				regKey = Registry.LocalMachine.OpenSubKey(regSubKeyPath, true);

				if (regKey == null)
				{
					WriteLog("Attempted to delete the registry key, but the key does not exits. : " + regSubKeyPath + "\t" + regValueName);
					return false;
				}

				// With false, a missing value raises no exception, so true is also returned when
				// there was nothing to delete.
				regKey.DeleteValue(regValueName, false);
				WriteLog("Deleted the registry. : " + regSubKeyPath + "\t" + regValueName);

				return true;
			}
			catch
			{
				WriteLog("Failed to delete the registry. : " + regSubKeyPath + "\t" + regValueName);
				return false;
			}
			finally
			{
				if (regKey != null)
				{
					regKey.Close();
				}
			}
		}

		/// <summary>
		/// フォルダ削除
		/// </summary>
		public static void DeleteFolder(DirectoryInfo root)
		{
			// Subfolders are emptied and removed depth-first so that each folder may be empty when
			// its own Delete runs; file and folder delete errors are ignored, but enumeration
			// errors propagate.
			foreach (DirectoryInfo d in root.GetDirectories())
			{
				DeleteFolder(d);
			}

			foreach (FileInfo f in root.GetFiles())
			{
                try
                {
                    f.Delete();
                }
                catch (Exception)
                {
                }
			}

            try
            {
                root.Delete();
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// ◆◆◆◆◆エラーメッセージ表示
		/// </summary>
		public static void DisplayErrorMessage(bool install, bool exit, string strErrMsg, string strOtherMsg, int ErrCode)
		{
			string msg = strErrMsg;
			if (msg != ""){
				msg = msg + " ";
			}
			if (exit){
				if(install){
					msg = msg + CMSG("MSG_INSTALL_TERMINATED");
				}
				if(!install){
					msg = msg + CMSG("MSG_UNINSTALL_TERMINATED");
				}
			}
			// An ErrCode of 0 adds no code text to the message.
			if(!(ErrCode == 0)) 
			{
				msg = msg + CMSG("MSG_ERROR_CODE") + ErrCode;
			}
		
			MessageBox.Show(msg, CMSG("TITLE_SYSTEMPROVISIONING"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly, false); 

			// strOtherMsg goes only into the log, after the dialog text.
			msg = msg + " : " + strOtherMsg;
			WriteLog(msg);
		}

		/// <summary>
		/// Rotation starts only if the unnumbered log exists in the TALTANOR folder under local
		/// application data.
		/// </summary>
		public static void BackupMsiLog(string LogFileName)
		{
			FileInfo FileMsiLog;
			string selfFolder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "TALTANOR");

			string strSrcFile = Path.Combine(selfFolder, LogFileName );
			FileMsiLog = new FileInfo(strSrcFile);

			int LogNumber=0;

			if (FileMsiLog.Exists)
			{
				RenameMsiLog(LogFileName, LogNumber);
			}
		}


		/// <summary>
		/// Shifts numbered copies up by one, newest last: for log X, call 0 recurses to move X.1 to
		/// X.2, which first moves X.2 to X.3, and so on. Only then is X copied to X.1. The
		/// recursion stops at 5, so X.4 overwrites X.5 and the oldest copy is lost. Copies
		/// overwrite existing files and the original X stays in place.
		/// </summary>
		private static bool RenameMsiLog(string LogFileName, int LogNumber)
		{
			const int MaxLogNumber = 5;	// ログファイルの退避世代数
			if (LogNumber >= MaxLogNumber)
			{
				return true;
			}

			try
			{
				FileInfo FileMsiLog;

				string selfFolder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "TALTANOR");

				string strSrcFile = Path.Combine(selfFolder, LogFileName );
				if (LogNumber != 0)
				{
					strSrcFile = strSrcFile + "." + LogNumber.ToString();
				}

				string strDstFile = Path.Combine(selfFolder, LogFileName );
				LogNumber = LogNumber + 1;
				strDstFile = strDstFile + "." + LogNumber.ToString();
				

				FileMsiLog = new FileInfo(strSrcFile);
				if (FileMsiLog.Exists)
				{
					// The recursive result is ignored; a failure deeper in the chain does not stop
					// this copy.
					RenameMsiLog(LogFileName, LogNumber);
					File.Copy(strSrcFile, strDstFile, true);
				}

				return true;
			}
			catch( Exception )
			{
			}

			return false;
		}


		public static bool delreg(string subkey, string valuename)
	{

		RegistryKey regkey = null;
		
		try
		{
			// CreateSubKey opens the key for writing and creates it if it is absent.
			regkey = Registry.LocalMachine.CreateSubKey(subkey);	

			if (regkey == null)
			{
				WriteLog("Attempted to delete the registry key, but the key does not exits. : " + subkey + "\t" + valuename);
				return false;

			}
			
			// An empty valuename takes the DeleteSubKeyTree branch with that name; any other name
			// deletes just that value, ignoring its absence.
			if (valuename == "")
			{
				regkey.DeleteSubKeyTree(valuename);
			}
			else
			{
				
				regkey.DeleteValue(valuename, false);
			}
			WriteLog("Deleted the registry. : " + subkey + "\t" + valuename);

			return true;

		}
		catch
		{
            WriteLog("Failed to delete the registry. : " + subkey + "\t" + valuename);
            return false;
        }
        finally
        {
            if (regkey != null)
            {
                regkey.Close();
            }
        }
     }
  }                                                                                                                                                                                   
}
