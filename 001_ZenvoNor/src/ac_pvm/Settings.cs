/*
 * Keeps the program's settings as static values that Load fills from an XML file whose add
 * elements carry key and value attributes. The text and size properties return built-in defaults
 * when a value is null, empty or zero. LogLevel and MessageLevel stay at their zero value, Off,
 * unless they are loaded. User name and password are stored as Base64 ciphertext and decrypted
 * with Crypto.DecryptString as they are read.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace ac_pvm {
	public class Settings {
		/// <summary>
		/// The order matches TraceLevel, so ShowMessage can compare levels with &gt;=.
		/// </summary>
		public enum ShowMessageLevel {
			Off,
			Error,
			Warning,
			Info,
			Verbose
		}

		//設定ファイルのキー
		protected const string KEY_PVMHOSTNAME = "PVMHostName";
		protected const string KEY_PVMUSERNAME = "PVMUserName";
		protected const string KEY_PVMPASSWORD = "PVMPassword";
		protected const string KEY_LOGLEVEL = "LogLevel";
		protected const string KEY_LOGSIZEBYTE = "LogSizeByte";
		protected const string KEY_LOGFILENAME = "LogFileName";
		protected const string KEY_MESSAGELEVEL = "MessageLevel";

		//デフォルト定数
		//＊　設定ファイルがない時や指定なしの場合は、以下の値が使用される
		protected const string DEFAULT_PVMHOSTNAME = "localhost";
		protected const string DEFAULT_PVMUSERNAME = "ac_user";
		protected const string DEFAULT_PVMPASSWORD = "<default-password>";
		protected	const uint DEFAULT_LOGSIZEBYTE = 1024000;
		protected const string DEFAULT_LOGFILENAME = "ac_pvm";

		//静的メンバ
		protected static string pvmHostName_;		//  PVM通信時のホスト名
		protected static string pvmUserName_;		//  PVM接続時のユーザー名
		protected static string pvmPassword_;		// PVM接続時のパスワード
		protected static TraceLevel logLevel_;		// ログ出力のトレースレベル
		protected static uint logSizeByte_;		// ログファイルの最大サイズbyte
		protected static string logFileName_;		//  ログファイル名
		protected static string logFilePath_;		//  ログファイル格納場所
		protected static Settings.ShowMessageLevel messageLevel_;		//  コンソールメッセージ出力のトレースレベル

		//プロパティ定義
		public static string PvmHostName {
			get {
				if (pvmHostName_ == null || pvmHostName_ == "") {
					return DEFAULT_PVMHOSTNAME;
				}
				else {
					return pvmHostName_;
				}
			}
		}

		public static string PvmUserName {
			get {
				if (pvmUserName_ == null || pvmUserName_ == "") {
					return DEFAULT_PVMUSERNAME;
				}
				else {
					return pvmUserName_;
				}
			}
		}

		public static string PvmPassword {
			get {
				if (pvmPassword_ == null || pvmPassword_ == "") {
					return DEFAULT_PVMPASSWORD;
				}
				else {
					return pvmPassword_;
				}
			}
		}

		public static TraceLevel LogLevel {
			get {
				return logLevel_;
			}
		}

		public static uint LogSizeByte {
			get {
				// A uint cannot be negative, so this catches only zero, which is also the value
				// when the key was never loaded.
				if (logSizeByte_ <= 0) {
					return DEFAULT_LOGSIZEBYTE;
				}
				else {
					return logSizeByte_;
				}
			}
		}

		public static string LogFileName {
			get {
				if (logFileName_ == null || logFileName_ == "") {
					return DEFAULT_LOGFILENAME;
				}
				else {
					return logFileName_;
				}
			}
		}

		public static string LogFilePath {
			get {
				return logFilePath_;
			}
		}

		public static Settings.ShowMessageLevel MessageLevel {
			get {
				return messageLevel_;
			}
		}

		/// <summary>
		/// 設定ファイルをXMLファイルとして読み込み。パラメータを取得する。
		/// </summary>
		/// <param name="ConfFileName">設定ファイル名</param>
		/// <returns></returns>
		public static bool Load(string ConfFileName) {
			try {
				XmlDocument xmldoc = new XmlDocument();
				// With no resolver, a DTD or external entity named in the file is not fetched.
				xmldoc.XmlResolver = null;
				//XML文書を読み込む。
				xmldoc.Load(ConfFileName);
	
				//ルート要素を取得.
				XmlElement xmlRootElem = xmldoc.DocumentElement;
				//add要素リストを取得.
				XmlNodeList addNodeList = xmlRootElem.GetElementsByTagName("add");
				//要素数は読み込んだ要素の数だけ差し替え
				for (int i = 0; i < addNodeList.Count; i++) {
					Logger.TraceWriteLine(addNodeList[i].Attributes.GetNamedItem("key").Value);
					Logger.TraceWriteLine(addNodeList[i].Attributes.GetNamedItem("value").Value);
	
					// Keys match exactly and are case-sensitive. Unknown keys are skipped, and a
					// repeated key keeps its last value. An add element without a key or value
					// attribute makes GetNamedItem return null, which throws and ends Load with
					// false.
					switch (addNodeList[i].Attributes.GetNamedItem("key").Value) { 
						case KEY_PVMHOSTNAME:
							pvmHostName_ = addNodeList[i].Attributes.GetNamedItem("value").Value;
							break;
						case KEY_PVMUSERNAME:
							pvmUserName_ = addNodeList[i].Attributes.GetNamedItem("value").Value;
							// An empty value stays empty, so PvmUserName returns its default. Any
							// other value must be ciphertext from Crypto.EncryptString under the
							// same key, or DecryptString throws and Load fails.
							if (pvmUserName_ != "") {
								pvmUserName_ = Crypto.DecryptString( addNodeList[i].Attributes.GetNamedItem("value").Value , "<decryption-key>");
							}
							break;
						case KEY_PVMPASSWORD:
							pvmPassword_ = addNodeList[i].Attributes.GetNamedItem("value").Value;
							if (pvmPassword_ != "") {
								// The same rule applies as for the user name: an empty value falls
								// back to the default, and anything else is decrypted.
								pvmPassword_ = Crypto.DecryptString( addNodeList[i].Attributes.GetNamedItem("value").Value , "<decryption-key>");
							}
							break;
						case KEY_LOGLEVEL:
							string logLevel = addNodeList[i].Attributes.GetNamedItem("value").Value;
							// Codes "0" to "4" map to TraceLevel Off through Verbose. Any other
							// text, such as "5" or "info", becomes Info.
							switch(logLevel) {
								case "0":
									logLevel_ = System.Diagnostics.TraceLevel.Off;
									break;
								case "1":
									logLevel_ = System.Diagnostics.TraceLevel.Error;
									break;
								case "2":
									logLevel_ = System.Diagnostics.TraceLevel.Warning;
									break;
								case "3":
									logLevel_ = System.Diagnostics.TraceLevel.Info;
									break;
								case "4":
									logLevel_ = System.Diagnostics.TraceLevel.Verbose;
									break;
								default:
									logLevel_ = System.Diagnostics.TraceLevel.Info;
									break;
							}
							break;
						case KEY_LOGSIZEBYTE:
							string logSize = addNodeList[i].Attributes.GetNamedItem("value").Value;
							// Parse throws on text such as "-1" or "1MB", or on values above
							// 4294967295, which ends Load. "0" parses and makes LogSizeByte fall
							// back to its default.
							logSizeByte_ = System.UInt32.Parse(logSize);
							break;
						case KEY_LOGFILENAME:
							logFileName_ = addNodeList[i].Attributes.GetNamedItem("value").Value;
							break;
						case KEY_MESSAGELEVEL:
							string messageLevel = addNodeList[i].Attributes.GetNamedItem("value").Value;
							switch(messageLevel) {
								case "0":
									messageLevel_ = Settings.ShowMessageLevel.Off;
									break;
								case "1":
									messageLevel_ = Settings.ShowMessageLevel.Error;
									break;
								case "2":
									messageLevel_ = Settings.ShowMessageLevel.Warning;
									break;
								case "3":
									messageLevel_ = Settings.ShowMessageLevel.Info;
									break;
								case "4":
									messageLevel_ = Settings.ShowMessageLevel.Verbose;
									break;
								default:
									messageLevel_ = Settings.ShowMessageLevel.Info;
									break;
							}
							break;
						default:
							break;
					}
				}
				return true;
			}
			catch(Exception ex){
				 string strErrorMessage = ex.Message ;
				// Any exception, from a missing file to a bad value, becomes false. Elements
				// applied before the failure keep their values, and the remaining elements are not
				// read.
				return false;
			}
		}
	}
}
