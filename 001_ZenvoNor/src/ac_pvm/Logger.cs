/*
 * Writes program traces to one log file shared by every running copy, and rotates it into a single
 * backup file when it grows too large. StartLogging opens the file for append and attaches it to
 * System.Diagnostics.Trace, so it must run before any output reaches the file; StopLogging
 * detaches and closes it. Each write method takes the named mutex "ac_pvm" to order writes across
 * processes, adds an optional timestamp and process id, and then calls CheckFileSize, which may
 * stop, rename and restart logging. TraceWriteLine and TraceWriteLineIf ignore the trace level;
 * the levelled methods write only what the switch allows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ac_pvm {
	/// <summary>
	/// Logger の概要の説明です。
	/// </summary>
	public abstract class Logger{
		/// <summary>
		/// The file is opened with FileShare.Read, so other processes can read the log but cannot
		/// open it for writing while it is held. That is why StartLogging retries on IOException.
		/// </summary>
		private static FileStream logStream;
		private static TextWriterTraceListener textListener;
		/// <summary>
		/// Gate for the levelled methods. TraceLevel runs Off, Error, Warning, Info, Verbose, so
		/// Info lets Error, Warning and Info through but not Verbose.
		/// </summary>
		private static TraceSwitch tSwitch;

		private static string logFileName;						//　ログファイル名（フルパス）
		private static string backupLogFileName;			//　バックアップログファイル名（フルパス）
		private static uint maxLogFileSize;						//　ログファイルの最大サイズ						
		private static bool writeTimeStamp = false;		//　ログに書き込む時刻情報の表示/非表示
		/// <summary>
		/// Stops StartLogging from adding a second listener, and tells StopLogging and
		/// CheckFileSize whether a listener is attached.
		/// </summary>
		private static bool isLogging = false;				//　ログ出力状況

		//２重起動対象
		private static Mutex _mutex;	
		private static System.Threading.ReaderWriterLock rwl = new System.Threading.ReaderWriterLock();  

		//初期化
		static Logger(){
			//　デフォルトのトレースレベルを設定
			tSwitch = new TraceSwitch ("LoggerSwitch","Logger Tracing");
			// Until the five-argument StartLogging sets a level, TraceError, TraceWarning,
			// TraceInfo and TraceVerbose write nothing and never rotate.
			tSwitch.Level = TraceLevel.Off;			//　デフォルトのログ設定はOffで初期化しておく
		}

		/// <summary>
		/// ログの出力を開始します。最大ファイルサイズはアプリケーション起動の場合はこの値を使用する
		/// </summary>
		/// <param name="LogFileName">ログファイル名</param>
		/// <param name="BackupLogFileName">バックアップログファイル名</param>
		/// <param name="MaxLogFileSize">最大ファイルサイズ(byte)</param>
		/// <param name="WriteTimeStamp">日付と時刻の出力</param>
		///	<returns>処理結果</returns>
		public static bool StartLogging(string LogFileName,string BackupLogFileName,uint MaxLogFileSize,bool WriteTimeStamp)		{
			//　パラメータチェック
			if (LogFileName == null || BackupLogFileName == null || MaxLogFileSize == 0){
				// Null, empty or zero arguments are rejected before any field changes, so a
				// refused call leaves earlier settings intact.
				return false;
			}
			if (LogFileName == "" || BackupLogFileName == "" || MaxLogFileSize == 0 ){
				return false;
			}

			if (isLogging ){
				return false;
			}

			logFileName = LogFileName;		
			backupLogFileName = BackupLogFileName;		
			maxLogFileSize = MaxLogFileSize;		
			writeTimeStamp = WriteTimeStamp;

			FileInfo logFi = new FileInfo(Logger.logFileName);
			FileInfo backupLogFi = new FileInfo(Logger.backupLogFileName);
			// Both folders are created first, so that neither the open below nor a later rename
			// into the backup path fails for a missing directory.
			if (logFi.Directory.Exists == false){
				logFi.Directory.Create();
			}
			if (backupLogFi.Directory.Exists == false){
				backupLogFi.Directory.Create();
			}

			while (true) {
				try {
					// FileMode.Append creates the file if it is absent and starts at its end, so a
					// restart keeps earlier lines.
					logStream = new FileStream(logFileName, FileMode.Append, FileAccess.Write, FileShare.Read );	//readありで開く
					textListener	= new TextWriterTraceListener(logStream);
					Trace.Listeners.Add(textListener);
					// AutoFlush pushes each line to disk at once, so the size check in
					// CheckFileSize sees the bytes just written.
					Trace.AutoFlush = true;
					isLogging = true;
					break;
				}
				catch (IOException) {}	// held by another process: wait for it
				catch { return false; }
			}

			return true;
		}

		/// <summary>
		/// ログの出力を開始します。最大ファイルサイズの指定あり、ログレベルを指定
		/// </summary>
		/// <param name="LogFileName">ログファイル名</param>
		/// <param name="BackupLogFileName">バックアップログファイル名</param>
		/// <param name="MaxLogFileSize">最大ファイルサイズ(byte)</param>
		/// <param name="WriteTimeStamp">日付と時刻の出力</param>
		/// <param name="Level">出力ログレベル</param>
		///	<returns>処理結果</returns>
		public static bool StartLogging(string LogFileName,string BackupLogFileName,uint MaxLogFileSize,bool WriteTimeStamp,TraceLevel Level)		{
			//　パラメータチェック
			if (LogFileName == null || BackupLogFileName == null || MaxLogFileSize == 0 || Level == TraceLevel.Off){
				// Unlike the four-argument overload, this one also rejects TraceLevel.Off and sets
				// the switch. Rotation restarts through the four-argument overload, which leaves
				// the level as it was.
				return false;
			}
			if (LogFileName == "" || BackupLogFileName == "" || MaxLogFileSize == 0 ){
				return false;
			}
			if (isLogging){
				return false;
			}

			logFileName = LogFileName;		
			backupLogFileName = BackupLogFileName;		
			maxLogFileSize = MaxLogFileSize;		
			writeTimeStamp = WriteTimeStamp;

			FileInfo logFi = new FileInfo(Logger.logFileName);
			FileInfo backupLogFi = new FileInfo(Logger.backupLogFileName);
			if (logFi.Directory.Exists == false){
				logFi.Directory.Create();
			}
			if (backupLogFi.Directory.Exists == false){
				backupLogFi.Directory.Create();
			}
			while (true) {
				try {
					logStream = new FileStream(logFileName, FileMode.Append, FileAccess.Write, FileShare.Read );	//readありで開く
					textListener	= new TextWriterTraceListener(logStream);
					Trace.Listeners.Add(textListener);
					Trace.AutoFlush = true;
					tSwitch.Level = Level;
					isLogging = true;
					break;
				}
				catch (IOException) {}	// held by another process: wait for it
				catch { return false; }
			}

			return true;
		}

		/// <summary>
		/// ログの出力を停止します
		/// </summary>
		///	<returns>処理結果</returns>
		public static bool StopLogging()		{					
			
			if (!isLogging) {
				return false;
			}

			// Buffered lines are flushed, and the listener is closed before its stream, so
			// everything is in the file before CheckFileSize renames it.
			Trace.Flush();
			Trace.Listeners.Remove(textListener);
			textListener.Close();
			logStream.Close();
			isLogging = false;
			return true;
		}

		/// <summary>
		/// ログ情報を出力します
		/// </summary>
		/// <param name="Message">出力メッセージ</param>
		///	<returns>処理結果</returns>
		public static bool TraceWriteLine(string Message)		{
			// locked records whether this thread owns the mutex, so the finally block releases it
			// only after a successful acquire; releasing an unowned mutex throws.
			bool locked = false;

			try {
				bool hasLock;
				// If this call creates the named mutex, initiallyOwned makes this thread its owner
				// at once. If the mutex already exists, the ownership request is ignored and
				// WaitOne blocks until the current holder releases it.
				_mutex = new Mutex(true, "ac_pvm", out hasLock);
				if(!hasLock)_mutex.WaitOne();

				locked = true;
				if (writeTimeStamp) {
					// Produces a prefix such as "[date time:007] (4321)". D3 pads the millisecond
					// to three digits, and the message follows the closing parenthesis with no
					// space.
					string TimeString = "["+System.DateTime.Now.ToShortDateString()+" "+System.DateTime.Now.ToLongTimeString()+":"+System.DateTime.Now.Millisecond.ToString("D3")+"]"+" ("+GetProcessID()+")";
					Trace.WriteLine(TimeString + Message);
				}
				else{
					Trace.WriteLine(Message);
				}

				//ログファイルサイズのチェックを行いローテートする。
				if (!CheckFileSize()){
					return false;
				}

			}
			catch{
				return false;
			}
			finally {
				if (locked) _mutex.ReleaseMutex();	//２重起動制御
			}

			return true;
		}


		/// <summary>
		/// ログ情報を条件指定して出力します。
		/// </summary>
		/// <param name="Condition">出力条件</param>
		/// <param name="Message">出力メッセージ</param>
		///	<returns>処理結果</returns>
		public static bool TraceWriteLineIf(bool Condition,string Message)		{
			bool locked = false;

			try {
				bool hasLock;
				_mutex = new Mutex(true, "ac_pvm", out hasLock);
				if(!hasLock)_mutex.WaitOne();
				locked = true;
	
				if (writeTimeStamp) {
					string TimeString = "["+System.DateTime.Now.ToShortDateString()+" "+System.DateTime.Now.ToLongTimeString()+":"+System.DateTime.Now.Millisecond.ToString("D3")+"]"+" ("+GetProcessID()+")";
					// Only Condition decides whether anything is written; the trace switch plays
					// no part. The size check below runs even when nothing was written.
					Trace.WriteLineIf( Condition,TimeString + Message );
				}
				else{
					Trace.WriteLineIf( Condition,Message );
				}
				//ログファイルサイズのチェックを行いローテートする。
				if (!CheckFileSize()){
					return false;
				}


			}
			catch{
				return false;
			}
			finally {
				if (locked) _mutex.ReleaseMutex();	//２重起動制御
			}

			return true;
		}

		/// <summary>
		/// エラーログ情報を出力します。
		/// </summary>
		/// <param name="Message">出力メッセージ</param>
		///	<returns>処理結果</returns>
		public static bool TraceError(string Message)		{
			bool locked = false;
			
			try {

				bool hasLock;
				_mutex = new Mutex(true, "ac_pvm", out hasLock);
				if(!hasLock)_mutex.WaitOne();
				locked = true;

				//タイムスタンプ付きで出力
				if (writeTimeStamp) {
					string TimeString = "["+System.DateTime.Now.ToShortDateString()+" "+System.DateTime.Now.ToLongTimeString()+":"+System.DateTime.Now.Millisecond.ToString("D3")+"]"+" ("+GetProcessID()+")";
					Trace.WriteLineIf( tSwitch.TraceError,TimeString + Message );
				}
				else{
					Trace.WriteLineIf( tSwitch.TraceError,Message );
				}

				//ログファイルサイズのチェックを行いローテートする。
				if (tSwitch.TraceError) {
					if (!CheckFileSize()){
						return false;
					}
				}

			}
			catch {
				return false;
			}
			finally {
				if (locked) _mutex.ReleaseMutex();	//２重起動制御
			}

			return true;
		}

		/// <summary>
		/// 警告ログ情報を出力します。
		/// </summary>
		/// <param name="Message">出力メッセージ</param>
		///	<returns>処理結果</returns>
		public static bool TraceWarning(string Message)		{
			bool locked = false;
			
			try {

				bool hasLock;
				_mutex = new Mutex(true, "ac_pvm", out hasLock);
				if(!hasLock)_mutex.WaitOne();
				locked = true;

				//タイムスタンプ付きで出力
				if (writeTimeStamp) {
					string TimeString = "["+System.DateTime.Now.ToShortDateString()+" "+System.DateTime.Now.ToLongTimeString()+":"+System.DateTime.Now.Millisecond.ToString("D3")+"]"+" ("+GetProcessID()+")";
					Trace.WriteLineIf( tSwitch.TraceWarning, TimeString + Message );
				}
				else{
					Trace.WriteLineIf( tSwitch.TraceWarning, Message );
				}

				//ログファイルサイズのチェックを行いローテートする。
				if (tSwitch.TraceWarning) {
					if (!CheckFileSize()){
						return false;
					}
				}

			}
			catch {
				return false;
			}
			finally {
				if (locked) _mutex.ReleaseMutex();	//２重起動制御
			}

			return true;
		
		}

		/// <summary>
		/// 情報ログ情報を出力します。
		/// </summary>
		/// <param name="Message">出力メッセージ</param>
		///	<returns>処理結果</returns>
		public static bool TraceInfo(string Message)		{
			bool locked = false;
			
			try {

				bool hasLock;
				_mutex = new Mutex(true, "ac_pvm", out hasLock);
				if(!hasLock)_mutex.WaitOne();
				locked = true;

				//タイムスタンプ付きで出力
				if (writeTimeStamp) {
					string TimeString = "["+System.DateTime.Now.ToShortDateString()+" "+System.DateTime.Now.ToLongTimeString()+":"+System.DateTime.Now.Millisecond.ToString("D3")+"]"+" ("+GetProcessID()+")";
					Trace.WriteLineIf( tSwitch.TraceInfo, TimeString + Message );
				}
				else{
					Trace.WriteLineIf( tSwitch.TraceInfo,Message );
				}

				//ログファイルサイズのチェックを行いローテートする。
				if (tSwitch.TraceInfo) {
					if (!CheckFileSize()){
						return false;
					}
				}

			}
			catch {
				return false;
			}
			finally {
				if (locked) _mutex.ReleaseMutex();	//２重起動制御
			}

			return true;
		}

		/// <summary>
		/// 詳細ログ情報を出力します。
		/// </summary>
		/// <param name="Message">出力メッセージ</param>
		/// <returns>処理結果</returns>
		public static bool TraceVerbose(string Message)		{
			// This method locks on the Logger type instead of the named mutex, so it orders writes
			// within this process only.
			lock (typeof(Logger)) {

				//タイムスタンプ付きで出力
				if (writeTimeStamp) {
					string TimeString = "["+System.DateTime.Now.ToShortDateString()+" "+System.DateTime.Now.ToLongTimeString()+":"+System.DateTime.Now.Millisecond.ToString("D3")+"]"+" ("+GetProcessID()+")";
					Trace.WriteLineIf( tSwitch.TraceVerbose,TimeString + Message );
				}
				else{
					Trace.WriteLineIf( tSwitch.TraceVerbose,Message );
				}

				//ログファイルサイズのチェックを行いローテートする。
				if (tSwitch.TraceVerbose) {
					if (!CheckFileSize()){
						return false;
					}
				}

			}
			return true;
		}

		/// <summary>
		/// 出力ログファイルのサイズをチェックとローテート
		/// </summary>
		/// <returns>処理結果</returns>
		private static bool CheckFileSize() {
			// A fresh FileInfo makes Length reflect the current size on disk. A missing log file
			// counts as nothing to rotate.
			FileInfo logFi = new FileInfo(Logger.logFileName);
			FileInfo backupLogFi = new FileInfo(Logger.backupLogFileName);

			if (!logFi.Exists){
				return true;
			}
			bool stopped = false;
			try {

				//　ログファイルの最大サイズに達していたら、バックアップログファイルにリネームする
				if (logFi.Length > Logger.maxLogFileSize) {
					//　初めにバックアップファイルの削除を試みる
					if ( backupLogFi.Exists ) {
						// The single backup is deleted first because MoveTo fails when the target
						// exists. With a limit of 1024000, a log of 1024001 bytes is rotated and
						// one of exactly 1024000 bytes is not.
						backupLogFi.Delete();
					}
					//　ログ出力を停止する
					if (!StopLogging()){
						// The listener holds the file open, so it must be closed before the
						// rename. If stopping fails, nothing is moved.
						return false;
					}
					stopped = true;
					//　ログファイルをバックアップファイルに移動する（リネームする）
					logFi.MoveTo(Logger.backupLogFileName);
					//　ログ出力を再開する
					if (!StartLogging(Logger.logFileName,Logger.backupLogFileName,Logger.maxLogFileSize,Logger.writeTimeStamp)){
						return false;
					}
				}
				return true;
			}
			catch {
				// If the rename or the restart threw after logging was stopped, logging is
				// reopened at the same path so later writes still reach a file. The result of that
				// restart is ignored, and false is still returned.
				if (stopped && !isLogging){
					StartLogging(Logger.logFileName,Logger.backupLogFileName,Logger.maxLogFileSize,Logger.writeTimeStamp);
				}
				return false;
			}
		}

		/// <summary>
		/// The process id in the timestamp tells apart lines from different processes that share
		/// one file.
		/// </summary>
		private static int GetProcessID(){
			Process curProcess = Process.GetCurrentProcess();
			return curProcess.Id;			
		}

	}
}
