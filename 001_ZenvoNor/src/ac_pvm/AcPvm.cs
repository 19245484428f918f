/*
 * Runs as a command-line tool that talks to a remote machine-management service through a
 * generated service client, and returns a numeric exit code for each option. Main first calls
 * Initialize, which finds the install folder in the registry, loads settings from the data-folder
 * config and starts logging. Options that only touch local files (-h, -ht and the -m off precheck)
 * run before the client is built. The other options log on with stored credentials, then look up
 * machines by host name to read or change maintenance mode or to power a machine on. An ini file
 * in the data folder, held in a static field, records a connection flag and, in a section per
 * host, an OnExecute mark, so that turning maintenance off reverts only what this tool turned on.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using System.Text.RegularExpressions;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics;

namespace ac_pvm
{
    class AcPvm
    {
        /// <summary>
        /// Passed as the third argument of every LogOn call in this class.
        /// </summary>
        private const string AC_CERTIFICATION_NOTECODE = "ACUserAccessCertification";
        /// <summary>
        /// Set in Main to the ini file under the install folder's data directory; null until then.
        /// </summary>
        private static string IniFilePath = null;
	/// <summary>
	/// Shared ini wrapper used by every method that writes connection flags or OnExecute marks.
	/// Main creates it once the install path is known, so methods that use it must not run earlier.
	/// </summary>
	private static IniFile inifile = null;
        /// <summary>
        /// The single instance that Main works through; SetItem and SetEndpoint call GetInstallPath
        /// on it rather than on this.
        /// </summary>
        private static AcPvm Acpvm = null;
        
        /// <summary>
        /// Entry point; the returned int is the process exit code. Codes set here: 6 when
        /// Initialize fails, 70 without the framework folder, 23 on a refused log-on, 24 for -p
        /// usage errors and unknown options, 37 for -m usage errors, 99 for options handled without
        /// a service call, 100 for unhandled exceptions, and otherwise whatever the called helper
        /// returns. Example: "ac_pvm -m get web01" with valid stored credentials returns 11 when
        /// web01 is in maintenance mode.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            bool    found;
            int     ret = 0;
            // Tags which option is running (24 for -p, 26 for the no-argument check) so the catch
            // for an argument fault can choose its message and reset the connection flag; any
            // other value, including zero, leads to 100 there.
            int ExecInfo = 0;
            string UserName;
            string Password;
            string mode;
            string hostName;

	    Acpvm = new AcPvm();
            found = Acpvm.Initialize();

            // Initialize runs first because it loads Settings and starts the Logger that every
            // later step uses.
            if (false == found)
            {
                ret = 6;
                return ret;
            }

	    // .net framework 3.0の存在チェック
	    found = Acpvm.IsDotNetFrameworkExist();
	    // Checks only that the v3.0 folder under SystemRoot exists; without it the run ends with
	    // 70.
	    if (false == found)
	    {
		ret = 70;
                Logger.TraceWriteLine(" \tReturn Value : " + ret);
        	return ret;
	    }

	    // GetInstallPath already returned non-null inside Initialize, so the path built here is
	    // complete.
	    IniFilePath = (Acpvm.GetInstallPath())+@"\data\ac_pvm.ini";
	    Logger.TraceWriteLine(" \tIniFilePath :" + IniFilePath);
            inifile = new IniFile(IniFilePath);

	    // Logs the arguments, masking the password of a three-argument -p call.
	    Acpvm.PrintParam(args);

		// These options are handled before any service client exists; -h stores the host name in
		// appSettings and rewrites every client endpoint address in the data-folder config.
		if (0 < args.Length)
		{
			if (args[0] == "-h" || args[0] == "-H")
			{
				hostName = args[1];

				Acpvm.SetItem("PVMHostName", hostName);
				Acpvm.SetEndpoint(hostName);
				
				ret = 0;
			}
			else if (args[0] == "-ht" || args[0] == "-HT")
			{
				// Prints the host name that Settings read from the data-folder config during
				// Initialize.
				System.Console.WriteLine("HostName:{0}",Settings.PvmHostName);
				ret = 0;
			}
			else if (args[0] == "-m" || args[0] == "-M"
				 || args[0] == "-ml" || args[0] == "-ML"
				 || args[0] == "-mle" || args[0] == "-MLE")
			{
				mode = args[1];
				if(mode=="off" || mode=="OFF")
				{
				// In "off" mode the ini file must exist; without it the run ends with the current
				// ret, which is still 0.
				found = Acpvm.IsFileExist(IniFilePath);
				if (false == found)
				{
					Logger.TraceError(" \tIniFile is not found.");
					Acpvm.Terminate();
					return ret;
				}

				// Any nonzero result from CheckHostName ends the run here with exit code 0, and
				// the service is never contacted.
				ret = Acpvm.CheckHostName(args[0],args[2]);
				if (0 != ret)
				{
					ret = 0;
					Logger.TraceError(" \tReturn Value : " + ret.ToString());
					Acpvm.Terminate();
					return ret;
				}
				
				}
			}           
		}

	    // Every option that reaches the service runs inside this block, so client faults map to
	    // exit codes in the catch clauses below, and the client is disposed when the using block
	    // ends.
	    try
            {
		using (UniversalConnectorServerClient proxy = new UniversalConnectorServerClient())
                {
			// With no arguments the tool tests the stored credentials and records the outcome in
			// the ini file as the connection flag "1" or "0".
			if(args.Length == 0)
			{
				// 引数なし（テスト実行）：アクセス確認
                                ExecInfo = 26 ;
				Console.WriteLine("SystemProvisioningへのアクセス確認を行います。");
				Console.WriteLine("アクセス情報については、セットアップカードをご参照ください。");
				Console.WriteLine("事前に、SystemProvisioningにてLogOnが有効なアカウント情報を登録しておく必要があります。");
				Console.WriteLine("");
				Console.WriteLine("アカウント："+"["+Settings.PvmUserName+"]"+"　パスワード："+"["+Settings.PvmPassword+"]"+"でアクセスします。");
				Console.WriteLine("");
				// UserAccountType.None from LogOn counts as a refused log-on; any other value
				// counts as success.
				ZenvoNor.UserAccountType ExistUser = proxy.LogOn(Settings.PvmUserName, Settings.PvmPassword, AC_CERTIFICATION_NOTECODE);
				if (ZenvoNor.UserAccountType.None == ExistUser)
				{
					Console.WriteLine("Error - SystemProvisioningへアクセスできませんでした。");
					ret = 23;
	                        	inifile.IniWriteValue("TALTANORConnection", "Connection", "0");
					Logger.TraceError(" \tLogOn\t:  Faild");
				}
				else
				{
					Console.WriteLine("Success - SystemProvisioningへアクセスが確認できました。");
	                        	inifile.IniWriteValue("TALTANORConnection", "Connection", "1");
					Logger.TraceWriteLine(" \tLogOn   : Success");
					ret = 0;
				}
			}
			else
			{
				// -p checks the given account against the service and, on success, stores it
				// encrypted in the config's appSettings.
				if(args[0] == "-p" || args[0] == "-P" )
				{
                                                if(args[0] == "-p" || args[0] == "-P" )
                                                {
                                                    ExecInfo = 24 ; // NG->ac_pvm.exe -p(P) オプション起
                                                    
                                                    Console.WriteLine("SystemProvisioningへアクセスするLogOnが有効なアカウント情報を登録します。");
                                                    Console.WriteLine("");
                                                }
                                                else
                                                {
                                                    ExecInfo = 25 ; // NG->ac_pvm.exe -p(P) オプションエラー
                                                }
                                    // Needs the option, the account and the password; with fewer
                                    // than three arguments the run ends with 24 before any log-on.
                                    if(args.Length < 3)
                                    {
                                        Console.WriteLine("Error - Usage : ac_pvm.exe -p アカウント パスワード (SystemProvisioningにて登録した情報です。)");
                                        ret = 24;
                                        Logger.TraceError(" \tParam Error\t  :\t Faild");
                                        Acpvm.Terminate();
                                        return ret;
                                     }

					UserName = args[1];
					Password = args[2];

					Logger.TraceWriteLine(" \tUser   : " + UserName);
					// The credentials are checked with a live LogOn before anything is stored, so
					// a refused account leaves the saved values unchanged and sets the flag to
					// "0".
					ZenvoNor.UserAccountType ExistUser = proxy.LogOn(UserName, Password, AC_CERTIFICATION_NOTECODE);
					if (ZenvoNor.UserAccountType.None == ExistUser)
					{
		                        	Console.WriteLine("Error - 指定したアカウント情報でSystemProvisioningへアクセスできませんでした。SystemProvisioningにて登録したアカウント、パスワードを確認してください。");
						inifile.IniWriteValue("TALTANORConnection", "Connection", "0");
						ret = 23;
						Logger.TraceError(" \tLogOn\t:  Faild");

					}
					else
					{
						inifile.IniWriteValue("TALTANORConnection", "Connection", "1");
						if(args[0] == "-pt" || args[0] == "PT" )
						{
							Console.WriteLine("Success - SystemProvisioningで登録したアカウント、パスワードの接続が確認できました。");
							Logger.TraceWriteLine(" \tLogOn   : Connect Success");
							ret = 0 ;
						}
						else
						{
//---------------------------------
// Encrypt
					string tmpUserName = Crypto.EncryptString(UserName, "ENCRYPTION_KEY_PLACEHOLDER");
					// SetItem rewrites an existing appSettings "add" entry in the data-folder
					// config; Settings, read at startup, keeps the old values for the rest of this
					// run.
					Acpvm.SetItem("PVMUserName", tmpUserName);
					Logger.TraceWriteLine(" \tEncryptUserName   : " + tmpUserName);

					string tmpPassword = Crypto.EncryptString(Password, "ENCRYPTION_KEY_PLACEHOLDER");
					Acpvm.SetItem("PVMPassword", tmpPassword);
					// Only the encrypted user name is logged; the password is masked.
					Logger.TraceWriteLine(" \tEncryptPassword   : ********");
//---------------------------------

                                                	Console.WriteLine("Success - 指定したアカウント情報でSystemProvisioningへアクセスできました。");
                                                	Console.WriteLine("SystemProvisioningのアカウント、パスワードを保存しました。");
                                                	Console.WriteLine("SystemProvisioningでアカウント情報を変更した場合は再度本コマンドで登録願います。");

							Logger.TraceWriteLine(" \tSave Acount, Password   : Success");
							ret = 0 ;
						}
					}
				}
				else if(args[0] == "-s" || args[0] == "-S" )
				{
					// Returns 99 without calling the service; the same holds for -getinfo and for
					// the pon, poff, reboot and ponx modes below.
					ret = 99;

				}
				else if(args[0] == "-m" || args[0] == "-M" 
						|| args[0] == "-ml" || args[0] == "-ML" 
						|| args[0] == "-mle" || args[0] == "-MLE")
				{
					// A mode and a host name are required; for example "-m get" alone returns 37.
					if (args.Length < 3)
					{
						Console.WriteLine("Error - Usage : ac_pvm -m/-ml/-mle <Mode> <HostName>");
						ret = 37;
						Logger.TraceError("   Param Error\t  :\t Faild");
						Acpvm.Terminate();
						return ret ;
					}

					// Mode matching accepts only all-lower or all-upper spellings such as "on" or
					// "ON"; "On" falls through to the usage error and returns 37.
					mode = args[1];
					if (mode == "get" || mode =="GET")
					{
						ZenvoNor.UserAccountType ExistUser = proxy.LogOn(Settings.PvmUserName, Settings.PvmPassword, AC_CERTIFICATION_NOTECODE);
						if ( ZenvoNor.UserAccountType.None == ExistUser)
						{
							ret = 23 ;
						}
						else
						{
							// The code GetMaintenanceMode works out (11, 10, 2 or 60) becomes the
							// exit code.
							ret = Acpvm.GetMaintenanceMode(proxy, args[2]);
						}
					}
					else if(mode=="off" || mode=="OFF" 
						|| mode=="on" || mode=="ON" )
					{
						Boolean bMode = false;

						ZenvoNor.UserAccountType ExistUser = proxy.LogOn(Settings.PvmUserName, Settings.PvmPassword, AC_CERTIFICATION_NOTECODE);
						if ( ZenvoNor.UserAccountType.None == ExistUser)
						{
							ret = 23 ;
						}
						else
						{	
							if(mode=="on" || mode=="ON")
						       	{
						       		bMode = true;
						       	}
							// bMode stays false for "off" and "OFF", so one call serves both
							// directions.
							ret = Acpvm.SetMaintenanceMode(proxy, args[2],bMode);
						}
					}
					else if(mode=="pon" || mode=="PON" )
					{
						ret = 99 ;
					}
					else if(mode=="poff" || mode=="POFF"
						|| mode=="reboot" || mode=="REBOOT" )
					{
						ret = 99 ;
					}
					else if(mode=="ponx" || mode=="PONX" )
					{
						ret = 99 ;
					}
					else
					{
						Console.WriteLine("Error - Usage : ac_pvm -M <Mode> <HostName>");
						ret = 37 ;
					}
				}
				else if(args[0] == "-getinfo" || args[0] == "-GETINFO" )
				{
					ret = 99;

				}
				else if ( args[0] == "-h" ||  args[0] == "-H" 
						|| args[0] == "-ht" || args[0] == "-HT" )
				{
					// 接続前に処理済み
				}
				else if ( args[0] == "-pwon" || args[0] == "-PWON" )
				{
					// -pwon logs on, then powers on the host named in args[1] only if that host is
					// in maintenance mode.
					ZenvoNor.UserAccountType ExistUser = proxy.LogOn(Settings.PvmUserName, Settings.PvmPassword, AC_CERTIFICATION_NOTECODE);
					if ( ZenvoNor.UserAccountType.None == ExistUser)
					{
						ret = 23 ;
					}
					else
					{	
						ret = Acpvm.PowerOnMachine(proxy, args[1]);
					}
				}
				else
				{
					// Any option not listed above ends here with 24.
					Console.WriteLine("Error :::::::" );
					ret = 24 ;
					Logger.TraceError("   Param error\t  :\t 未定義オプション");
				}
			}
		}
            }
                catch (FaultException<ArgumentException> ae)
            {
                // An argument fault maps to 23 and a "0" connection flag only for the -p and
                // no-argument runs tagged in ExecInfo; every other option gets 100.
                Logger.TraceError(" \tCaught ArgumentException : " + ae.Message);
		if (24 == ExecInfo)
		{
                inifile.IniWriteValue("TALTANORConnection", "Connection", "0");
			Console.WriteLine("Error - 指定したアカウント情報でSystemProvisioningへアクセスできませんでした。SystemProvisioningにて登録したアカウント、パスワードを確認してください。");
			Logger.TraceError(" \tCould not access for SystemProvisioning. Because username or password was not defined.");
			ret = 23 ;
		}
		else if (25 == ExecInfo)
		{
                inifile.IniWriteValue("TALTANORConnection", "Connection", "0");
			Console.WriteLine("Error - 指定したアカウント情報でSystemProvisioningへアクセスできませんでした。SystemProvisioningにて登録したアカウント、パスワードを確認してください。");
			Logger.TraceError(" \tCould not access for SystemProvisioning. Because username or password was not defined.");
			ret = 23 ;
		}
		else if (26 == ExecInfo)
		{
                inifile.IniWriteValue("TALTANORConnection", "Connection", "0");
			Console.WriteLine("Error - SystemProvisioningへアクセスできませんでした。");
			Logger.TraceError(" \tCould not access for SystemProvisioning. Because username or password was not defined.");
			ret = 23 ;
		}
		else
		{
			ret = 100 ;
		}
            	}
            	catch (FaultException<ExecuteException> ee)
            	{
                	Logger.TraceError(" \tCaught ExecuteException : " + ee.Message);
			ret = 100 ;
            	}
            	catch (System.TimeoutException te)
            	{
                	Logger.TraceError(" \tCaught TimeoutException : " + te.Message);
			ret = 100 ;
            	}
            	catch (System.ServiceModel.CommunicationException ce)
            	{
                	Logger.TraceError(" \tCaught CommunicationException : " + ce.Message);
			ret = 100 ;
            	}
            	catch (Exception e)
            	{
                	Logger.TraceError(" \tCaught Exception : " + e.Message);
			ret = 100 ;
            	}
                // Reached on every path through the try block, including the catch clauses; the
                // earlier returns skip it.
                System.Console.WriteLine("Return Value : " + ret);
                Logger.TraceWriteLine(" \tReturn Value : " + ret);

		Acpvm.Terminate();
        	return ret;
	}

	/// <summary>
	/// Builds the path from the SystemRoot environment variable and looks only for the v3.0
	/// framework folder.
	/// </summary>
	private bool IsDotNetFrameworkExist()
	{
		// 環境変数からSystemRootを取得
		string winroot = Environment.GetEnvironmentVariable("SystemRoot");
		// .NETFramework 3.0のインストールパス
		string dotnetroot = winroot + @"\Microsoft.NET\Framework\v3.0";

		Logger.TraceVerbose(" [IsDotNetFrameworkExist] ");
		if (true == Directory.Exists(dotnetroot))
		{
			Logger.TraceVerbose(" \t.Net Framework 3.0 is installed.");
			return true;
		}

		Logger.TraceVerbose(" \t.Net Framework 3.0 is not installed.");

		return false;
	}

        /// <summary>
        /// Loads the data-folder config as XML, finds the first appSettings "add" element whose key
        /// attribute equals key, replaces its value attribute and saves the file. When no key
        /// matches, the file is saved with its content unchanged.
        /// </summary>
        public void SetItem(string key, string value)
        {
		Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
		
		string configPath = Acpvm.GetInstallPath()+@"\data\ac_pvm.exe.config";

        XmlDocument doc = new XmlDocument();
        doc.Load(configPath);

	        XmlElement XConfiguration = doc["configuration"];
	        XmlElement XAppSettings = XConfiguration["appSettings"];

		foreach(XmlNode node in XAppSettings)
		{
			if (node.Name == "add")
			{
				// keyを指定する
				if (node.Attributes.GetNamedItem("key").Value == key)
				{
					// valueを変更する
					node.Attributes.GetNamedItem("value").Value = value;
					break;
				}
			}
		}
        // Saving happens after the loop even when nothing changed.
        doc.Save(configPath);
        }

        /// <summary>
        /// Replaces the host part of every client endpoint address in the data-folder config with
        /// new_address, keeping the protocol, port and path.
        /// </summary>
        public void SetEndpoint(string new_address)
        {
		Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
		string configPath = Acpvm.GetInstallPath()+@"\data\ac_pvm.exe.config";

        XmlDocument doc = new XmlDocument();
        doc.Load(configPath);
		string config_address;
        Regex regex;
        Match match;
        string new_config_address;

        foreach (XmlNode node in doc.SelectNodes("/configuration/system.serviceModel/client/endpoint"))
		{
        //config address取得
        config_address = node.Attributes.GetNamedItem("address").Value;

        //正規表現ホスト名を変更したアドレスを作成
        regex = new Regex("(?<proto>[\\w\\.]*)://(?<target_addr>[\\w\\.]*):(?<port>[\\d]*)/(?<path>[\\w\\./]*)");
        match = regex.Match(config_address);
        // When the pattern finds no host part, the group is empty and the address is written back
        // unchanged; the pattern only matches addresses with an explicit port.
        if(match.Groups["target_addr"].Length != 0){
		        new_config_address = String.Concat(match.Groups["proto"].Value, "://", new_address,":", match.Groups["port"].Value, "/", match.Groups["path"].Value);
                }
        else{
                new_config_address = config_address;
                }

        //アドレス変更
        node.Attributes.GetNamedItem("address").Value = new_config_address;
		}
        doc.Save(configPath);
        }

	/// <summary>
	/// Reads the install folder from the PathName value of a fixed key under HKEY_LOCAL_MACHINE.
	/// Returns null when either the key or the value is missing, and closes the key on every path
	/// where it was opened.
	/// </summary>
	public string GetInstallPath()
	{
		RegistryKey keyRoot = Registry.LocalMachine.OpenSubKey( @"Software\CALTETIX\ESMPRO/ARC", false );
		if( keyRoot == null )
		{
			return( null );
		}

		string installPath = (string)keyRoot.GetValue( "PathName" );
		if ( installPath == null )
		{
			keyRoot.Close();
			return( null );
		}

		keyRoot.Close();

		return( installPath );
	}

	/// <summary>
	/// Prepares settings and logging before Main does anything else; a false result makes Main exit
	/// with 6. The order matters: the config file must be in place before Settings.Load, and
	/// Settings must be loaded before StartLogging because the log name, size and level come from
	/// it.
	/// </summary>
	public bool Initialize()
	{
        string LogFileName = null;
        string LogOldFileName = null;
        bool ret = true;

        Logger.TraceVerbose(" [Initialize] ");

        try
        {
		string installPath = GetInstallPath();
		if ( null == installPath )
		{
			return false;
		}

		// The upper-case DATA folder names the same folder the other methods write as data,
		// because Windows paths are normally case-insensitive.
		string fileName = installPath + @"\DATA\ac_pvm.exe.config";

		Logger.TraceWriteLine(" \tConfigFileName = " + fileName);			

		ret = IsFileExist(fileName); 
		if (false == ret)
		{
			try
			{
				// If the data-folder copy is missing, the config from the install root is copied
				// in (overwrite allowed), so later edits by SetItem and SetEndpoint land in the
				// data folder.
				File.Copy( installPath + @"\ac_pvm.exe.config", fileName, true );
			}
			catch
			{
				Logger.TraceError("File Copy Error");
				return false;
			}
		}

            // Load the settings bases on the config file.
            ret = Settings.Load(fileName);

           	if( false == ret )
            {
		Logger.TraceError(" \tSettings load error.");
                return false;
           	}
			
            // Example: a LogFileName setting of "acpvm" gives "<install>\data\acpvm.log" and
            // "<install>\data\acpvmOld.log"; the old name is built before ".log" is appended.
            LogFileName = installPath + @"\data\" + Settings.LogFileName;
            LogOldFileName = LogFileName + "Old.log";
            LogFileName = LogFileName + ".log";

	    ret = Logger.StartLogging(LogFileName, LogOldFileName
                                  , Settings.LogSizeByte
                                  , true
                                  , Settings.LogLevel       
                                  );
            if ( false == ret )
            {
		return false;
            }

    		// Hands the message level from Settings to ShowMessage.
    		ShowMessage.StartShowMessage(Settings.MessageLevel);
	}
        catch (FaultException<ArgumentException> ae)
	{
		Logger.TraceError(" \tCaught ArgumentException : " + ae.Message);
		return false;
	}
        catch (FaultException<ExecuteException> ee)
	{
		Logger.TraceError(" \tCaught ExecuteException : " + ee.Message);
		return false;
	}
        catch (System.TimeoutException te)
	{
		Logger.TraceError(" \tCaught TimeoutException : " + te.Message);
		return false;
	}
        catch (System.ServiceModel.CommunicationException ce)
	{
		Logger.TraceError(" \tCaught CommunicationException : " + ce.Message);
		return false;
	}
        catch (Exception e)
	{
		Logger.TraceError(" \tCaught Exception : " + e.Message);
		return false;
	}

	FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location );
	string fileVersionInfo = String.Empty;
	fileVersionInfo = fileVersion.FileVersion + fileVersion.FileMajorPart + fileVersion.FileMinorPart
							 + fileVersion.FileBuildPart + fileVersion.FilePrivatePart; 

	Logger.TraceVerbose("-------------------- Start( "+ fileVersionInfo + " )-------------------->");
        Logger.TraceVerbose(" [Settings]");
        Logger.TraceVerbose(" \tPvmHostName   : " + Settings.PvmHostName);
        Logger.TraceVerbose(" \tPvmUserName   : " + Settings.PvmUserName);

	return true;
	}

	/// <summary>
	/// Writes the closing log line; Main calls it before each return once logging has started.
	/// </summary>
	public void Terminate()
	{
      	 Logger.TraceVerbose("<------------------- End ---------------------");
	}

	/// <summary>
	/// Wraps File.Exists with verbose logging.
	/// </summary>
	private bool IsFileExist(string FileName)
	{
		Logger.TraceVerbose(" [IsFileExist]");
		if (true == File.Exists(FileName))
		{
			Logger.TraceVerbose(" \tSpecified file is existing.");
			return true;
		}
		
		Logger.TraceVerbose(" \tSpecified file is not existing.");

		return false;
	}

	/// <summary>
	/// Looks the host up through the service and returns 11 when the matching machine's status is
	/// On and 10 when it is Off. It returns 2 for any other status or when no result's Machine.Name
	/// equals the host name, and 60 when the search finds nothing.
	/// </summary>
	private int GetMaintenanceMode(UniversalConnectorServerClient proxy, string hostName)
	{
		int ret = 2;		// Off
		string strHostName;
		string matchName;
		string searchName = null;
		int cutpos = 0;

			
		Logger.TraceWriteLine(" [GetMaintenanceMode]");
		Logger.TraceWriteLine(" \tSearching hostName(" + hostName + ")");

		MachineDetailCollection colMachineDetail = proxy.Search(hostName, true);
		Logger.TraceWriteLine(" \tNumber of search result:" + colMachineDetail.Count);

		// When the full name finds nothing, the text before the first dot is tried. Example:
		// "web01.corp.local" is retried as "web01" and then compared as "web01"; a name with no
		// dot, or one that starts with a dot, is not retried.
		if (colMachineDetail.Count < 1)
		{
			cutpos = hostName.IndexOf('.');

			if (0 < cutpos)
			{
				searchName = hostName.Substring(0, cutpos);
				Logger.TraceWriteLine(" \t[S]Try to search by Simple HostName : " + searchName);			
				colMachineDetail = proxy.Search(searchName, true);
				Logger.TraceWriteLine(" \t[S]Number of search result:" + colMachineDetail.Count);
				Logger.TraceWriteLine(" \t[S]Succeeded in search");
			}
			if (colMachineDetail.Count < 1)
			{
				ret = 60;
				Logger.TraceError(" \tFailed to search");
				return ret;	
			}
		}
		else
		{
			Logger.TraceWriteLine(" \tSucceeded in search");
		}

		// cutpos is only nonzero when the fallback search ran, so matchName is the short name in
		// that case and the full name otherwise.
		if (0 < cutpos)
		{
			matchName = searchName.ToLower();
		}
		else
		{
			matchName = hostName.ToLower();	
		}

		Logger.TraceWriteLine(" \t\t  hostName(" + matchName + ")");

		foreach (MachineDetail machineDetail in colMachineDetail)
		{
           		Logger.TraceWriteLine(" \tMachine : " + "Identifier(" + machineDetail.Machine.Identifier + ")");
                Logger.TraceWriteLine(" \t \t  Type(" + machineDetail.Machine.Type.ToString() + ")");
                Logger.TraceWriteLine(" \t\t  HostName(" + machineDetail.HostName + ")");
                Logger.TraceWriteLine(" \t\t  Machine.Name(" + machineDetail.Machine.Name + ")");
			Logger.TraceWriteLine(" \t\t  hostName(" + hostName + ")");
		
				Logger.TraceWriteLine(" \t\t  MaintenanceStatus <<Before>>(" + machineDetail.Machine.MaintenanceStatus + ")");
	
			// Both sides are lowered, so the comparison ignores case; only Machine.Name is
			// compared, not the HostName field logged above.
			strHostName	=machineDetail.Machine.Name.ToLower();

			if(strHostName!=matchName)
               		{
				Logger.TraceWriteLine(" \t\t  hostA("+strHostName+") is not equale to hostB("+matchName+")");
              	 		continue;
               		}

               		Logger.TraceWriteLine(" \t\t  hostA("+strHostName+") is equale to hostB("+matchName+")");

			// The first exact match decides the result; later entries are not examined.
			if (ZenvoNor.MaintenanceStatus.On == machineDetail.Machine.MaintenanceStatus)
			{
				ret = 11;		// On
			}
			else if (ZenvoNor.MaintenanceStatus.Off == machineDetail.Machine.MaintenanceStatus)
			{
				ret = 10;		// Off
			}
			else
			{
				ret = 2;		// Off
			}
			Logger.TraceWriteLine(" \tReturn Value : " + ret);
			return ret;
            	}
		Logger.TraceWriteLine(" \tReturn Value : " + ret);
		
		return ret;
	}

	/// <summary>
	/// Finds the machine, then sends one maintenance-mode change for its guests (if it is a VM
	/// server) and one for the machine itself, recording OnExecute marks through the Write helpers.
	/// Returns 60 when the search finds nothing, 28 when either call reports failed machines, and 0
	/// otherwise, including when no result name matches exactly.
	/// </summary>
	private int SetMaintenanceMode(UniversalConnectorServerClient proxy, string hostName, bool isMainteMode)
	{
		int ret = 0;
		Guid[] maintenanceModeErrorList;
		string strHostName;
		string matchName;
		string searchName = null;
		int cutpos = 0;

		Logger.TraceWriteLine(" [SetMaintenanceMode]");
		Logger.TraceWriteLine(" \tSearching hostName(" + hostName + ")");

		MachineDetailCollection colMachineDetail = proxy.Search(hostName, true);
		Logger.TraceWriteLine(" \tNumber of search result:" + colMachineDetail.Count);
		// colSetMachineDetail collects the named host and colVMMachineDetail its guest machines,
		// so each group goes to the service in its own request.
		MachineDetailCollection colSetMachineDetail = new MachineDetailCollection();
		MachineDetailCollection colVMMachineDetail = new MachineDetailCollection();

		if (colMachineDetail.Count < 1)
		{
			cutpos = hostName.IndexOf('.');

			if (0 < cutpos)
			{
				searchName = hostName.Substring(0, cutpos);
				Logger.TraceWriteLine(" \t[S]Try to search by Simple HostName : " + searchName);			
				colMachineDetail = proxy.Search(searchName, true);
				Logger.TraceWriteLine(" \t[S]Number of search result:" + colMachineDetail.Count);
				Logger.TraceWriteLine(" \t[S]Succeeded in search");
			}
			if (colMachineDetail.Count < 1)
			{
				ret = 60;
				Logger.TraceError(" \tFailed to search");
				return ret;	
			}
		}
		else
		{
			Logger.TraceWriteLine(" \tSucceeded in search");
		}

		if (0 < cutpos)
		{
			matchName = searchName.ToLower();
		}
		else
		{
			matchName = hostName.ToLower();	
		}
	
		Logger.TraceWriteLine(" \t\t  hostName(" + matchName + ")");



		// Only the first result whose name matches is processed, because every path after a match
		// ends in break.
		foreach (MachineDetail machineDetail in colMachineDetail)
		{
           		Logger.TraceWriteLine(" \tMachine : " + "Identifier(" + machineDetail.Machine.Identifier + ")");
                	Logger.TraceWriteLine(" \t\t  Type(" + machineDetail.Machine.Type.ToString() + ")");
			Logger.TraceWriteLine(" \t\t  HostName(" + machineDetail.HostName + ")");
			Logger.TraceWriteLine(" \t\t  Machine.Name(" + machineDetail.Machine.Name + ")");
			Logger.TraceWriteLine(" \t\t  hostName(" + hostName + ")");
			Logger.TraceWriteLine(" \t\t  MaintenanceStatus <<Before>>(" + machineDetail.Machine.MaintenanceStatus + ")");

			strHostName	=machineDetail.Machine.Name.ToLower();

			if(strHostName!=matchName)
               		{
				Logger.TraceWriteLine(" \t\t  hostA("+strHostName+") is not equale to hostB("+matchName+")");
              	 		continue;
               		}
           
               		Logger.TraceWriteLine(" \t\t  hostA("+strHostName+") is equale to hostB("+matchName+")");

			// A new MachineDetail carrying only the Machine is queued; SetMachineMaintenanceMode
			// reads nothing but Machine fields.
			MachineDetail setMachineDetail ;
			setMachineDetail = new MachineDetail();
			setMachineDetail.Machine = machineDetail.Machine;
			colSetMachineDetail.Add(setMachineDetail);

				// Type is tested as a bit flag, so any type value that includes the VMServer bit
				// counts as a VM server.
				if (MachineType.VMServer != (machineDetail.Machine.Type & MachineType.VMServer))
				{
					Logger.TraceWriteLine(" \tNot VMServer");
                   			break;
               		}

               		// Guests are listed by the host's Identifier; when there are none, only the
               		// host itself is updated below.
               		ZenvoNor.Model.MachineCollection machineCollection = proxy.EnumerateMachineByVMServerMachineId(machineDetail.Machine.Identifier);
               		if (machineCollection.Count < 1)
               		{
				Logger.TraceWriteLine(" \tNot VM");
                   			break;
               		}

               		foreach (Machine machine in machineCollection)
               		{
               			MachineDetail setVMMachineDetail ;
                   		setVMMachineDetail = new MachineDetail();
                   		setVMMachineDetail.Machine = machine;
                   		colVMMachineDetail.Add(setVMMachineDetail);
               		}

               		// A null result means nothing needed changing, so no success or error list
               		// is written for the guests. A failed call is logged and passed on.
               		maintenanceModeErrorList = SetMachineMaintenanceMode(proxy, colVMMachineDetail, isMainteMode);

               		if (maintenanceModeErrorList == null)
               		{
                   			break;
               		}
               		// A non-empty array lists the guest Identifiers the service did not update,
               		// and ret becomes 28.
               		if (maintenanceModeErrorList.Length > 0)
               		{
                   			ret = 28;
                   			if (isMainteMode)
                   			{
                       			WriteMaintenanceModeOnErrorList(colVMMachineDetail, maintenanceModeErrorList);
						break;
                   			}
					else
					{
                       			WriteMaintenanceModeOffErrorList(colVMMachineDetail, maintenanceModeErrorList);
						break;
					}
				}
               		else
               		{
                   			if (isMainteMode)
                   			{
                       			WriteMaintenanceModeOnSuccessList(colVMMachineDetail);
						break;
                   			}
					else
					{
                       			WriteMaintenanceModeOffSuccessList(colVMMachineDetail);
						break;
					}
               		}
           		}

			// The host change is sent after the guests; a null result from
			// SetMachineMaintenanceMode writes no list and leaves ret as it was.
			if (0 < colSetMachineDetail.Count)
			{
				maintenanceModeErrorList = SetMachineMaintenanceMode(proxy, colSetMachineDetail, isMainteMode);

				if(maintenanceModeErrorList != null)
				{
					if (maintenanceModeErrorList.Length > 0)
					{
						ret = 28;
						if (isMainteMode)
						{
							WriteMaintenanceModeOnErrorList(colSetMachineDetail, maintenanceModeErrorList);
						}
						else
						{
                 				WriteMaintenanceModeOffErrorList(colSetMachineDetail, maintenanceModeErrorList);
						}
					}
					else
					{
						if (isMainteMode)
						{
							WriteMaintenanceModeOnSuccessList(colSetMachineDetail);
						}
						else
						{
                 				WriteMaintenanceModeOffSuccessList(colSetMachineDetail);
						}
					}
				}
			}
		// ret keeps 28 from the guest step even when the host request succeeds.
		return ret;
	}

        /// <summary>
        /// Used after a failed "off" request. Example: with machines A, B and C and a failed list
        /// of {B}, B is logged as an error and the marks of A and C are cleared.
        /// </summary>
        private void WriteMaintenanceModeOffErrorList(
	    MachineDetailCollection machineDetailCollection, 
	    Guid[] errorMachineGuidList)
	{
		Logger.TraceWriteLine(" [WriteMaintenanceModeOffErrorList]");
	        // The loop runs once per failed Guid and, for each, clears the mark on every machine
	        // that is not in the failed list. Failed machines keep their mark.
	        foreach (Guid errorMachineGuid in errorMachineGuidList)
        	{
            		foreach (MachineDetail machineDetail in machineDetailCollection)
            		{
               			if (machineDetail.Machine.Identifier == errorMachineGuid)
                		{
                   			Logger.TraceError(" \tMaintenanceMode Off Error : " + "(" + machineDetail.Machine.Name + ")");
                		}
                		else if (Array.IndexOf(errorMachineGuidList, machineDetail.Machine.Identifier) < 0)
                		{
                   			inifile.IniWriteValue(machineDetail.Machine.Name, "OnExecute", null);
                		}
            		}
        	}           
	}

        /// <summary>
        /// Used after a failed "on" request. Example: with A (Off), B (Off, failed) and C (already
        /// On), B is logged as an error, A is marked "ON" and C is left unmarked, since C did not
        /// enter maintenance through this request.
        /// </summary>
        private void WriteMaintenanceModeOnErrorList(
	    MachineDetailCollection machineDetailCollection, 
	    Guid[] errorMachineGuidList)
	{
		Logger.TraceWriteLine(" [WriteMaintenanceModeOnErrorList]");

		// The same nesting as the off case applies: only machines that did not fail and were not
		// already On are marked "ON".
		foreach (Guid errorMachineGuid in errorMachineGuidList)
	        {
               foreach (MachineDetail machineDetail in machineDetailCollection)
               {
                   if (machineDetail.Machine.Identifier == errorMachineGuid)
                   {
                       Logger.TraceError(" \tMaintenanceMode On Error : " + "(" + machineDetail.Machine.Name + ")");
                   }
                   else if (Array.IndexOf(errorMachineGuidList, machineDetail.Machine.Identifier) < 0
                            && ZenvoNor.MaintenanceStatus.On != machineDetail.Machine.MaintenanceStatus)
                   {
                       inifile.IniWriteValue(machineDetail.Machine.Name, "OnExecute", "ON");
                   }
               }
        	}
	}

        /// <summary>
        /// Clears the OnExecute mark of every machine in the collection after a fully successful
        /// "off" request.
        /// </summary>
        private void WriteMaintenanceModeOffSuccessList(MachineDetailCollection machineDetailCollection)
	{
		Logger.TraceWriteLine(" [WriteMaintenanceModeOffSuccessList]");
		foreach (MachineDetail machineDetail in machineDetailCollection)
        	{
			inifile.IniWriteValue(machineDetail.Machine.Name, "OnExecute", null);
	   		Logger.TraceWriteLine(" \tMaintenanceMode <<Off>> Succeeded. hostName(" + machineDetail.Machine.Name + ")");
       		}
	}

	/// <summary>
	/// Marks a machine "ON" only if its status, as read before the request, was not already On. A
	/// machine an operator had put into maintenance therefore stays unmarked, and a later "off"
	/// leaves it alone.
	/// </summary>
	private void WriteMaintenanceModeOnSuccessList(MachineDetailCollection machineDetailCollection)
	{
		Logger.TraceWriteLine(" [WriteMaintenanceModeOnSuccessList]");
		foreach (MachineDetail machineDetail in machineDetailCollection)
        	{
        		if (ZenvoNor.MaintenanceStatus.On != machineDetail.Machine.MaintenanceStatus)
            		{
				inifile.IniWriteValue(machineDetail.Machine.Name, "OnExecute", "ON");
			}
			Logger.TraceWriteLine(" \tMaintenanceMode <<On>> Succeeded. hostName(" + machineDetail.Machine.Name + ")");
        	}	        
	}

	/// <summary>
	/// Combines the OnExecute mark with the machine's current status: 11 when it is marked "ON" and
	/// still On, 10 when it is marked "ON" but no longer On, and 28 when the mark is anything else,
	/// including absent.
	/// </summary>
	private int GetPreviousCondition(MachineDetail machineDetail)
	{
		int ret = 11;

		Logger.TraceWriteLine(" [GetPreviousCondision]");

		// Each machine's mark lives in an ini section named after its Machine.Name.
		string Condition = inifile.IniReadValue(machineDetail.Machine.Name, "OnExecute");

		if( Condition == "ON" )
		{
			if (ZenvoNor.MaintenanceStatus.On != machineDetail.Machine.MaintenanceStatus)
			{
				ret = 10;
			}
		}
		else
		{
			ret = 28;
		}

		return ret;
	}

        /// <summary>
        /// Chooses which machines need a change and sends them in one request. It returns the
        /// service's array of Identifiers that failed to update, or null when no machine needed a
        /// change. For "on", machines already On are skipped; for "off", only machines with result
        /// 11 from GetPreviousCondition are sent, and the others have their mark cleared without a
        /// request. Example: A, marked "ON" and On, is sent, while B, unmarked and On, keeps its
        /// maintenance mode.
        /// </summary>
        private Guid[] SetMachineMaintenanceMode(UniversalConnectorServerClient proxy, MachineDetailCollection machineDetailCollection, bool isMaintenanceMode)
        {
		int ret = 0;

            Logger.TraceWriteLine(" [SetMachineMaintenanceMode]");
	    Logger.TraceWriteLine(" \tisMaintenanceMode\t:\t" + isMaintenanceMode);
	    Logger.TraceWriteLine(" \tmachineDetailCollection.Count\t:\t" + machineDetailCollection.Count);

            MachineDetailCollection machineModeUpdateCandidateCollection = new MachineDetailCollection();

            try
            {
                foreach (MachineDetail machineDetail in machineDetailCollection)
                {
                    Logger.TraceWriteLine(" \tMaintenanceStatus <<Before>>(" + machineDetail.Machine.MaintenanceStatus + ")");

			ret  = GetPreviousCondition(machineDetail);

                    if (false == isMaintenanceMode)
		    {
			if (ret != 11)
			{
				inifile.IniWriteValue(machineDetail.Machine.Name, "OnExecute", null);
			}
			else
			{
	                    machineModeUpdateCandidateCollection.Add(machineDetail);
			}
                    }
                    else
                    {
                        // Only machines already On are skipped; Off or any other status is queued
                        // for the request.
                        if (
                                true == isMaintenanceMode &&
                                ZenvoNor.MaintenanceStatus.On == machineDetail.Machine.MaintenanceStatus
                                )
                        {
                            Logger.TraceWriteLine(" \tMaintenanceStatus is already ON.");
                            continue;
                        }
                        else
                        {
                            machineModeUpdateCandidateCollection.Add(machineDetail);
                        }
                    }
                }

                // A null return here means there was nothing to update. Caught faults are logged
                // and passed on to the caller.
                if (0 >= machineModeUpdateCandidateCollection.Count)
                {
                    return null;
                }

                // Builds the Identifier array in the collection's order for a single service
                // request.
                int i = 0;
                Guid[] machineIdentifiers = new Guid[machineModeUpdateCandidateCollection.Count];

                foreach (MachineDetail machineDetail in machineModeUpdateCandidateCollection)
                {
                    machineIdentifiers[i] = machineDetail.Machine.Identifier;
                    i++;
                }

                MaintenanceStatus maintenanceStatus = MaintenanceStatus.Off;
                if (isMaintenanceMode)
                {
                    maintenanceStatus = MaintenanceStatus.On;
                }

                // The returned array holds the Identifiers the service could not update; faults
                // are logged by the catch clauses below and rethrown to the caller.
                Guid[] result = proxy.SetMaintenanceMode(machineIdentifiers, maintenanceStatus);
                return result;
            }
            catch (FaultException<ArgumentException> ae)
            {
                Logger.TraceError(" \tCaught ArgumentException : " + ae.Message);
                throw;
            }
            catch (FaultException<ExecuteException> ee)
            {
                Logger.TraceError(" \tCaught ExecuteException : " + ee.Message);
                throw;
            }
            catch (System.TimeoutException te)
            {
                Logger.TraceError(" \tCaught TimeoutException : " + te.Message);
                throw;
            }
            catch (System.ServiceModel.CommunicationException ce)
            {
                Logger.TraceError(" \tCaught CommunicationException : " + ce.Message);
                throw;
            }
            catch (Exception e)
            {
                Logger.TraceError(" \tCaught Exception : " + e.Message);
                throw;
            }
        }

	/// <summary>
	/// Passes on the result of the ini section check for hostName. When that result is 80, which
	/// the log line describes as the host not having been put into maintenance by this tool, -mle
	/// turns it into 0, while -m and -ml keep 80.
	/// </summary>
	private int CheckHostName(string cmd, string hostName)
	{
		int ret = 0;

		Logger.TraceWriteLine(" [CheckHostName]");

		ret = inifile.IniCheckSection(hostName);
		if ( ret == 80 )
		{
			Logger.TraceWriteLine(" \tThis server was not changed into MaintenanceMode on by ac_pvm.exe. But returns normal. ");
			if (cmd=="-mle" || cmd=="-MLE")
			{
				ret = 0;	// サーバがオペレータ設定したメンテナンスモードであれば、ac_pvm -mleのときは正常終了
			}
		}

		return ret;
	}

	/// <summary>
	/// Logs up to three arguments as one command line, masking the third (the password) as
	/// "********" for -p or -P; four or more arguments are not logged.
	/// </summary>
	private void PrintParam(string[] args)
	{
        	Logger.TraceWriteLine(" [PrintParam]");

	    if (0 == args.Length)
		{
	        Logger.TraceWriteLine(" \tParam" + " : " + "(ac_pvm.exe)");
		}
            else if (1 == args.Length)
            {
                Logger.TraceWriteLine(" \tParam" + " : " + "(ac_pvm.exe " + args[0] + ")");
            }
            else if (2 == args.Length)
            {
                Logger.TraceWriteLine(" \tParam" + " : " + "(ac_pvm.exe " + args[0] + " " + args[1] + ")");
            }
            else if (3 == args.Length)
            {
                Logger.TraceWriteLine(" \tParam" + " : " + "(ac_pvm.exe " + args[0] + " " + args[1] + " " + ((args[0] == "-p" || args[0] == "-P") ? "********" : args[2]) + ")");
	    }
	}

	/// <summary>
	/// Powers on the named host only when GetMaintenanceMode reports it in maintenance mode (11).
	/// Any other result, including 60 for a failed search, makes it return 10 without a power-on
	/// request.
	/// </summary>
	private int PowerOnMachine(UniversalConnectorServerClient proxy,string hostName)
	{
		int ret = 0;
		string strHostName;
		string matchName;
		// Holds a single Identifier; when several results match, the last one is kept.
		Guid[] powerOnMachineIdentifiers = new Guid[1];
		string searchName = null;
		int cutpos = 0;

		Logger.TraceWriteLine(" [PowerOnMachine]");
		Logger.TraceWriteLine(" \tSearching hostName(" + hostName + ")");

		MachineDetailCollection colMachineDetail = proxy.Search(hostName, true);
		Logger.TraceWriteLine(" \tNumber of search result:" + colMachineDetail.Count);

		if (colMachineDetail.Count < 1)
		{
			cutpos = hostName.IndexOf('.');

			if (0 < cutpos)
			{
				searchName = hostName.Substring(0, cutpos);
				Logger.TraceWriteLine(" \t[S]Try to search by Simple HostName : " + searchName);			
				colMachineDetail = proxy.Search(searchName, true);
				Logger.TraceWriteLine(" \t[S]Number of search result:" + colMachineDetail.Count);
				Logger.TraceWriteLine(" \t[S]Succeeded in search");
			}
			if (colMachineDetail.Count < 1)
			{
				ret = 60;
				Logger.TraceError(" \tFailed to search");
				return ret;	
			}
		}
		else
		{
			Logger.TraceWriteLine(" \tSucceeded in search");
		}

		if (0 < cutpos)
		{
			matchName = searchName.ToLower();
		}
		else
		{
			matchName = hostName.ToLower();	
		}

		foreach (MachineDetail machineDetail in colMachineDetail)
        	{
            		Logger.TraceWriteLine(" \tMachine : " + "Identifier(" + machineDetail.Machine.Identifier + ")");
                	Logger.TraceWriteLine(" \t \t  Type(" + machineDetail.Machine.Type.ToString() + ")");
                	Logger.TraceWriteLine(" \t\t  HostName(" + machineDetail.HostName + ")");
                	Logger.TraceWriteLine(" \t\t  Machine.Name(" + machineDetail.Machine.Name + ")");
			Logger.TraceWriteLine(" \t\t  hostName(" + hostName + ")");

					strHostName=machineDetail.Machine.Name;
                
                		strHostName=strHostName.ToLower();

				if(strHostName!=matchName)
                		{
					Logger.TraceWriteLine(" \t\t  hostA("+strHostName+") is not equale to hostB("+matchName+")");
                			continue;
                		}
               
                		Logger.TraceWriteLine(" \t\t  hostA("+strHostName+") is equale to hostB("+matchName+")");
					powerOnMachineIdentifiers[0] = machineDetail.Machine.Identifier;
            	}

		// The maintenance check searches the service again with the original hostName and the same
		// short-name fallback. If no name matched above, it returns 2, so the unfilled Identifier
		// slot is never sent.
		ret = GetMaintenanceMode(proxy,hostName);
		if(ret!= 11)
		{
			return 10;
		}

		// Faults from the power-on call are logged and passed on to the caller, so the method
		// returns 0 only when the service accepted the request.
		try
                {
               		 proxy.PowerOnMachine(powerOnMachineIdentifiers);
        	}
		catch (FaultException<ArgumentException> ae)
		{
			Logger.TraceError(" \tCaught ArgumentException : " + ae.Message);
			throw;
		}
		catch (FaultException<ExecuteException> ee)
		{
			Logger.TraceError(" \tCaught ExecuteException : " + ee.Message);
			throw;
		}
		catch (System.TimeoutException te)
		{
			Logger.TraceError(" \tCaught TimeoutException : " + te.Message);
			throw;
		}
		catch (System.ServiceModel.CommunicationException ce)
		{
			Logger.TraceError(" \tCaught CommunicationException : " + ce.Message);
			throw;
		}
		catch (Exception e)
		{
			Logger.TraceError(" \tCaught Exception : " + e.Message);
			throw;
		}
        	// Reached only after the client's PowerOnMachine call returns without throwing.
        	return 0;
	}
    }
}
