/*
 * Holds the program's shared result codes and setting key names, a symmetric string cipher, and a
 * reader for Windows INI files. Crypto turns a text key into DES key and IV bytes through
 * ResizeBytesArray, then runs UTF-8 text through a CryptoStream, producing or accepting Base64.
 * EncryptString and DecryptString undo each other only when both are given the same key string.
 * IniFile keeps one file path and calls the kernel32 profile functions on every read or write. Its
 * trace lines reach a file only after Logger.StartLogging has run.
 */
using System;
using System.IO;
using System.Security.Cryptography ;
using System.Text;
using System.Threading;
using ac_pvm;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Security.Permissions;
using System.Net.NetworkInformation;
using ac_pvm.Properties;

namespace ac_pvm
{
	//#region Class Constants

	/// <summary>
	/// Description for Class Constants.
	/// Define Constants
	/// </summary>
	public class Constants
	{
		public const int NORMAL_VALUE = 0;
		public const int FEWPARAM_ERROR = 1;
		public const int UNKNOWN = 2;
		public const int INITIALIZE_ERROR = 6;
		public const int NORMAL_USE = 10;
		public const int ON_MAINTENANCE = 11;
		public const int LOGON_ERROR = 23;
		public const int ACCESSPARAM_ERROR = 24;
		public const int GETMNTMODE_ERROR = 26;
		public const int CHANGESETTING_ERROR = 28;
		public const int PARAM_ERROR = 37;
		public const int SEARCH_ERR = 60;
		public const int NODOTNET_ERR = 70;
		public const int NOEXPECTED_ERR = 80;
		public const int COMMAND_NOT_SUPPORTED = 99;
		public const int EXCEPTION_OCCURED = 100;

		/// <summary>
		/// Several codes share a value: ACCESSPARAM_ERROR and P_PARAM_ERROR are both 24, and
		/// GETMNTMODE_ERROR and NO_PARAM_ERROR are both 26. A returned code alone cannot tell those
		/// pairs apart.
		/// </summary>
		public const int P_PARAM_ERROR = 24;
		public const int PT_PARAM_ERROR = 25;
		public const int NO_PARAM_ERROR = 26;

		public const string IP_KEY = "IP";
		public const string SERVER_KEY = "Server";

		public const string VMNAME_KEY = "VMName";
		public const string MAINTENANCE_KEY = "Maintenance";
		/// <summary>
		/// IniCheckSection looks up this key to decide whether a section is present.
		/// </summary>
		public const string ONEXECUTE_KEY = "OnExecute";
		public const string AC_LOGON = "ACUserAccessCertification";
		//ここから変更備-#128コマンドラインの-SSハンドリング     
		public const string TALTANOR_CONNECTION = "TALTANORConnection";
		//ここまで変更
		//ここから変更備-#128拡張オプションの-Hハンドリング
		public const string CONNECTION = "Connection";
		//ここまで変更		
	}
	//#endregion

	//#region Class Crypto

	/// <summary>
	/// Description for Class Crypto
	/// Operation: convert initial password to encryption password
	/// </summary>
	public class Crypto 
	{

		/// <summary> 
		/// Encripts a string
		/// </summary>
		/// <param name="str">Natural</param>
		/// <param name="key">Key</param>
		/// <returns>Encoding Password</returns>
		public static string EncryptString(string str , string key) 
		{ 
			// Represent the string as an array of UTF-8 bytes 
			byte [] bytIn = System.Text.Encoding.UTF8.GetBytes(str); 

			// Create crypt service provider (CSP) object 
			DESCryptoServiceProvider des = new DESCryptoServiceProvider() ; 

			// Convert SK to byte array 
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key) ; 

			//Set 64 bit Secret Key and Initialization Vector (reinit vector) 
			des.Key = ResizeBytesArray(bytes,des.Key.Length); 
			// DES key and IV are both 8 bytes long, so the same key bytes fold into the same
			// 8-byte array for both. DecryptString must derive them the same way, or decryption
			// fails.
			des.IV = ResizeBytesArray(bytes,des.IV.Length); 

			// Create a memory stream to store the result 
			MemoryStream ms = new MemoryStream() ; 

			// Specify transformation action (encoding) 
			ICryptoTransform encoder = des.CreateEncryptor() ; 

			// Create crypt transit data flow 
			CryptoStream encStream = new CryptoStream(ms, encoder, CryptoStreamMode.Write) ; 

			// Convert the character serial (byte) to encode to the Crypt data flow 
			encStream.Write(bytIn, 0, bytIn.Length) ; 
			// FlushFinalBlock pads and writes the last block, which uses PKCS7 by default, so ms
			// holds the full ciphertext before ToArray. For example, a 5-byte input yields 8 bytes
			// (12 Base64 characters), and an 8-byte input gains a whole padding block, giving 16
			// bytes (24 characters).
			encStream.FlushFinalBlock() ; 

			// Output variation 
			byte[] bytOut =  ms.ToArray() ; 

			encStream.Close() ; 
			ms.Close() ; 
			// Base64 lets the binary ciphertext be stored as text, as in the settings file that
			// Settings.Load decrypts.
			return Convert.ToBase64String( bytOut ) ; 
		}

		/// <summary> 
		/// Decode Data
		/// </summary>
		/// <param name="str">暗号化された文字列を渡します</param> 
		/// <param name="key">秘密鍵を渡します(Encryption is the same as the value) </param> 
		/// <returns>復号された文字列</returns> 
		public static string DecryptString(string str , string key) 
		{ 
			// Create crypt service provider (CSP) object 
			DESCryptoServiceProvider des = new DESCryptoServiceProvider() ; 

			//Convert SK to byte array 
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key) ; 

			//64 bit SC and IV initial vector for setting up decoding 
			des.Key = ResizeBytesArray(bytes,des.Key.Length); 
			// A different key string gives different bytes here, and decryption then throws or
			// returns garbled text.
			des.IV = ResizeBytesArray(bytes,des.IV.Length); 

			//Convert string to byte array 
			byte [] bytIn = Convert.FromBase64String(str) ; 

			//Specify byte array as MemoryStream 
			MemoryStream ms = new MemoryStream(bytIn) ; 

			//Specify the conversion method (decode) 
			ICryptoTransform decoder = des.CreateDecryptor() ; 

			//Setting this to make it the data flow conscious of decoding 
			CryptoStream cs = new CryptoStream(ms , decoder , CryptoStreamMode.Read) ; 

			//StreamReader as a text
			StreamReader reader = new StreamReader(cs, System.Text.Encoding.UTF8);

			// Make use of the data flow to the variable to get a string (decode 
			string result = reader.ReadToEnd() ; 

			// A FormatException from FromBase64String or a CryptographicException from the stream
			// passes straight to the caller; in Settings.Load that is its catch-all.
			reader.Close();
			cs.Close() ; 
			ms.Close() ; 

			return result ; 
		}

		/// <summary>
		/// Set appropriate size to bytes array
		/// </summary>
		/// <param name="bytes">bytes rray</param>
		/// <param name="newSize">neew size </param>
		/// <returns>Array bytes after consideration</returns>
		private static byte[] ResizeBytesArray(byte[] bytes, int newSize) 
		{ 
			// Folds a key of any length into exactly newSize bytes. A shorter key is copied and
			// zero-padded: 5 bytes into 8 leaves positions 5 to 7 at zero. A longer key wraps and
			// is XORed: a 10-byte key fills positions 0 to 7, then bytes 8 and 9 are XORed into
			// positions 0 and 1.
			byte[] newBytes = new byte[newSize]; 

			if ( bytes.Length <= newSize ) 
			{ 
				for (int i = 0 ; i < bytes.Length ; i++ ) 
				{ 
					newBytes[i] = bytes[i]; 
				} 
			} 
			else 
			{ 
				int j = 0; 
				for ( int i = 0 ; i < bytes.Length ; i++ ) 
				{ 
					// The new array starts at zero, so the first pass of XOR is a plain copy and
					// only later passes combine bytes.
					newBytes[j++] ^= bytes[i]; 

					if ( j >= newBytes.Length ) 
					{ 
						j = 0; 
					} 
				}
			} 
			return newBytes; 
		} 
	}
	//#endregion

	//#region Class IniFile

	/// <summary>
	/// Class IniFile【Util】
	/// Item must refer to parameters defined from external INI-file 
	/// INI Excelle Class
	/// Explanation: Accessing the INI file specified by kernel32.dll
	/// </summary>
	public class IniFile
	{
		
		/// <summary>
		/// This path goes unchanged to the kernel32 calls. If it has no directory part, Windows
		/// looks for the file in the Windows directory, not in the working directory.
		/// </summary>
		public string path;//パス

		[DllImport("kernel32", EntryPoint="WritePrivateProfileString")]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

		/// <summary>
		/// Copies at most size minus one characters plus a terminator into retVal and returns the
		/// number copied. When the key is missing, it copies def instead.
		/// </summary>
		[DllImport("kernel32", EntryPoint="GetPrivateProfileString")]
		private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath) ;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="INIPath">INI file path</param>
		public IniFile(string INIPath)
		{
			path = INIPath;
		}

		/// <summary>
		/// INIファイルに値を書き込む
		/// </summary>
		/// <param name="Section">initialization file's section name</param> 
		/// <param name="Key">initialization file's key name</param>
		/// <param name="Value">value</param>
		public void IniWriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, path);
		}

		/// <summary>
		/// INIファイルから値を読み込む
		/// </summary>
		/// <param name="Section">文字列型</param>
		/// <param name="Key">文字列型</param>
		/// <returns>バリュー</returns>
		public string IniReadValue(string Section, string Key)
		{

			// TraceWriteLine ignores the trace level, so every read is logged once logging has
			// started.
			Logger.TraceWriteLine(" [IniReadValue]" );

			// 一時的な変数を調整する
			StringBuilder temp = new StringBuilder(255) ;

			// 定義内容を取得する
			int i = GetPrivateProfileString(Section, Key, "", temp, 255, path) ;

			Logger.TraceWriteLine(" \tIniReadValue : " + i.ToString() );

			// A missing key and a key with an empty value both return an empty string. Values
			// longer than 254 characters come back cut to 254, because the 255-character buffer
			// includes the terminator.
			return temp.ToString() ;

		}

		/// <summary>
		/// Monitor Section
		/// Can get initialization file informaiton,transforming string types into file object
		/// </summary>
		/// <param name="Section">initialization file's section name</param> 
		/// <returns>0:Sucessful 80:Failue</returns>
	
		public int IniCheckSection(string Section)
		{
			Logger.TraceWriteLine(" [IniCheckSection]" );

			int iniReadErr = 0;

			// 一時的な変数を調整する
			StringBuilder temp = new StringBuilder(255) ;
			bool isSectionFind = false;

			// Reads OnExecute from the section named by Section. A count above zero means the key
			// holds a non-empty value, and that alone is taken as proof that the section exists.
			int i = GetPrivateProfileString(Section, Constants.ONEXECUTE_KEY , "", temp , 255 , path);

			Logger.TraceWriteLine(" \thostName : " + Section );
			Logger.TraceWriteLine(" \tNumber of Sections : " + i.ToString() );
			Logger.TraceWriteLine(" \ttemp size :" + temp.Length );

			if( i > 0 )
			{
				string strKey=temp.ToString();
				Logger.TraceWriteLine(" \tKey : " + strKey );
				Logger.TraceWriteLine(" \tKey(size) : " + strKey.Length );

				isSectionFind =true;
			}
			else
			{
				// OnExecuteがない場合
				iniReadErr = 80;
				Logger.TraceError(" \thostName is not found.");

			}
			
			if( !isSectionFind )
			{
				// ホスト名がない場合
				iniReadErr = 80;
				Logger.TraceError(" \thostName is not found.");
			}
			else
			{
				Logger.TraceWriteLine(" \thostName is found. ");
			}
			// A section with OnExecute present and non-empty gives 0. A missing section, a missing
			// key or an empty value all give 80, the same number as Constants.NOEXPECTED_ERR.
			return iniReadErr;

		} //End of IniCheckSection

	}//IniFile Class
	//#End region

}//ac_pvm
