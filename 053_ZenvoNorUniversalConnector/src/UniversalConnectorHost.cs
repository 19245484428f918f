/*
 * Runs the UniversalConnector module. Load opens a WCF ServiceHost for UniversalConnectorServer
 * and, when the host has an http base address, starts a Collector thread. That thread repeatedly
 * calls CollectManagementServerInformation on the same address through a WSHttpBinding client.
 * Unload stops the thread and closes the host, and graph settings are loaded or saved only when
 * that step succeeded. As an event filter, AllEvents merges the events stored in
 * EventCatalogData.xml with those from the event catalog file, then writes the merged list back.
 * The service host and collector thread are static and shared through Instance, and both XML files
 * are looked up in the directory of the executing assembly.
 */
using System;
using System.IO;
using System.Threading;
using System.ServiceModel;
using System.Xml.Serialization;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using System.ServiceModel.Description;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.DirectoryServices;
using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Registered as the module named UniversalConnector; it names CacheManager as its base module
    /// and IResourceEventFilter as its listener interface.
    /// </summary>
    [Module("UniversalConnector")]
    public class UniversalConnectorHost : IModule, IResourceEventFilter
    {
        /// <summary>
        /// Shared instance returned by Instance. No constructor is declared, so the implicit public
        /// one still exists, but the service host and collector fields are static and shared by
        /// every instance.
        /// </summary>
        private static UniversalConnectorHost universalConnectorServer = new UniversalConnectorHost();
        /// <summary>
        /// Assigned by StartService and closed by StopService; while it is still null, StopService
        /// returns false.
        /// </summary>
        private static ServiceHost serviceHost = null;
        /// <summary>
        /// Keys read through the general parameter DAO by the collector thread to override the
        /// first delay and the polling interval; values that do not parse as int fall back to the
        /// defaults below.
        /// </summary>
        private const String MonitoringStartTime = "UCMonitoringStartTime";
        private const String MonitoringIntervalTime = "UCMonitoringIntervalTime";
        /// <summary>
        /// Default delay in seconds before the first collection call, e.g. 60 becomes new
        /// TimeSpan(0, 0, 60), one minute after the thread starts.
        /// </summary>
        private const int InitStartTime = 60;
        /// <summary>
        /// Default pause in seconds after each collection attempt, whether it succeeded or failed,
        /// e.g. 120 is two minutes.
        /// </summary>
        private const int InitIntervalTime = 120;
        /// <summary>
        /// Thread running Collector.Invoke; it is only created when the host exposes an http base
        /// address, so it may stay null.
        /// </summary>
        private static Thread collector;
        /// <summary>
        /// File name, relative to the assembly directory, of the stored event data read by
        /// readEventCatalogData and written by writeEventCatalogData; AllEvents also locks on the
        /// string object held here.
        /// </summary>
        internal static String EventCatalogDataFileName = "EventCatalogData.xml";

        /// <summary>
        /// IResourceEventFilter.EventEnableを実装
        /// </summary>
        private bool eventEnable;
        
        /// <summary>
        /// IModule,IRuimtimeModuleを実装した場合に必要なプロパティ
        /// </summary>
        public static UniversalConnectorHost Instance
        {
            get { return universalConnectorServer; }
        }

        public string Name
        {
            get { return "UniversalConnector"; }
        }

        public Version Version
        {
            // Taken from the assembly of the runtime type of this instance.
            get { return this.GetType().Assembly.GetName().Version; }
        }

        public Type[] GetListenerInterface()
        {
            // Declares that this module listens through IResourceEventFilter, which this class
            // implements.
            return new Type[]{typeof(IResourceEventFilter)};
        }

        public string[] GetBaseModuleName()
        {
            return new string[] { "CacheManager" };
        }

        public bool Install()
        {
            return true;
        }

        public bool Uninstall()
        {
            return true;
        }

        /// <summary>
        /// One row of EventCatalogData.xml. Besides the source event's category, provider, id and
        /// message, it has edit fields and an Enable flag that both constructors set to
        /// SoftwareFailure, null and true.
        /// </summary>
        [XmlRoot(Namespace = "", IsNullable = true)]
        public class EventCatalogdata
        {
            private EventCategory category;
            private EventCategory editCategory;
            private string providerId;
            private string eventId;
            private string message;
            private string editMessage;
            private bool enable;

            [XmlElement("Category")]
            public EventCategory Category
            {
                set { this.category = value; }
                get { return this.category; }
            }

            [XmlElement("EditCategory")]
            public EventCategory EditCategory
            {
                set { this.editCategory = value; }
                get { return this.editCategory; }
            }

            [XmlElement("ProviderId")]
            public string ProviderId
            {
                set { this.providerId = value; }
                get { return this.providerId; }
            }

            [XmlElement("EventId")]
            public string EventId
            {
                set { this.eventId = value; }
                get { return this.eventId; }
            }

            [XmlElement("Message")]
            public string Message
            {
                set { this.message = value; }
                get { return this.message; }
            }

            [XmlElement("EditMessage")]
            public string EditMessage
            {
                set { this.editMessage = value; }
                get { return this.editMessage; }
            }

            [XmlElement("Enable")]
            public bool Enable
            {
                set { this.enable = value; }
                get { return this.enable; }
            }

            /// <summary>
            /// Parameterless constructor needed by XmlSerializer; Edit and Enable elements present
            /// in the file replace these defaults during deserialization.
            /// </summary>
            public EventCatalogdata()
            {
                this.editCategory = EventCategory.SoftwareFailure;
                this.editMessage = null;
                this.enable = true;
            }

            /// <summary>
            /// Copies the event's identity and message; data.Detail must not be null. The edit
            /// fields get the same defaults as the parameterless constructor, so they never come
            /// from the event.
            /// </summary>
            public EventCatalogdata(Core.ResourceEvent data)
            {
                this.category = data.Category;
                this.providerId = data.ProviderId;
                this.eventId = data.Detail.Id;
                this.message = data.Detail.Messages;
                this.editCategory = EventCategory.SoftwareFailure;
                this.editMessage = null;
                this.enable = true;
            }
        };

        /// <summary>
        /// Root of EventCatalogData.xml; because Catalog carries XmlElement, each array item is
        /// written as a repeated Catalog element directly under the root, with no wrapper element.
        /// </summary>
        [XmlRoot(Namespace = "", IsNullable = true)]
        public class ArrayOfEventCatalogdata
        {
            private EventCatalogdata[] catalog;

            [XmlElement("Catalog")]
            public EventCatalogdata[] Catalog
            {
                set { this.catalog = value; }
                get { return this.catalog; }
            }

            public ArrayOfEventCatalogdata()
            {
            }

            public ArrayOfEventCatalogdata(EventCatalogdata[] data)
            {
                this.catalog = data;
            }
        };

        /// <summary>
        /// 自モジュールのサービスを起動する
        /// </summary>
        /// <returns>true:成功, false:失敗</returns>
        private bool StartService()
        {
            // ログ出力
            Logger.StartLogging(Utility.GetMethodName());

            // Stays null unless some base address has the http scheme; if several do, the last one
            // in the loop is used.
            Uri uriAddress = null;
            // Mono measure: Mono's NetTcpBinding opens its listener inside a TransactionScope it never
            // disposes, which would stay this thread's ambient transaction (the modules loaded after this
            // one and the unload run on this thread, and their CMDB connections would try to enlist in it):
            // the thread's ambient transaction is put back once the host is opened.
            System.Transactions.Transaction ambient = System.Transactions.Transaction.Current;
            try
            {
                // WCFサービス機能の設定
                serviceHost = new ServiceHost(typeof(UniversalConnectorServer));

                // リモート接続時の認証処理を有効にする
                serviceHost.Credentials.WindowsAuthentication.AllowAnonymousLogons = true;

                // WCFサービス機能の実行を開始 
                // 通信待ち受け可能な状態となる
                serviceHost.Open();

                Logger.DebugLogging(DLevel.TRACE, "Opened ServiceHost");

                // Every base address is logged, but only an http one is given to the collector,
                // because the client it builds uses WSHttpBinding.
                foreach (Uri uri in serviceHost.BaseAddresses)
                {
                    Logger.DebugLogging(DLevel.TRACE, "uri : " + uri.ToString());
                    if (uri.Scheme == "http")
                        uriAddress = uri;
                }
                // With no http base address, no collector thread is started and the collector
                // field keeps its previous value.
                if (uriAddress != null)
                {
                    // 監視用スレッド生成
                    Collector process = new Collector(uriAddress);
                    collector = new Thread(process.Invoke);
                    // Started only after Open has returned, so the collector's calls go to a host
                    // that is already listening.
                    collector.Start();
                }
            }
            catch (System.TimeoutException e)
            {
                // Each failure path returns false, which makes Load skip loading graph settings
                // and leaves CompleteLogging unwritten.
                Logger.TimeoutExceptionLogging(e);
                return false;
            }
            catch (CommunicationException e)
            {
                Logger.CommunicationExceptionLogging(e);
                return false;
            }
            catch (Exception e)
            {
                Logger.ExceptionLogging(e);
                return false;
            }
            finally
            {
                // Because this is in finally, the captured transaction is restored on all three
                // false returns as well as on success.
                System.Transactions.Transaction.Current = ambient;
            }

            // ログ出力
            Logger.CompleteLogging(Utility.GetMethodName());

            return true;
        }

        /// <summary>
        /// 自モジュールのサービスを停止する
        /// </summary>
        /// <returns>true:成功, false:失敗</returns>
        private bool StopService()
        {
            // ログ出力
            Logger.StartLogging(Utility.GetMethodName());

            // The collector is stopped before the host is closed, and its errors are only logged,
            // so a thread problem does not keep the host from closing.
            try
            {
                if (collector != null)
                {
                    // Abort raises ThreadAbortException inside Collector.Invoke, which logs it and
                    // calls ResetAbort so the thread finishes normally; Join then blocks until it
                    // has ended.
                    collector.Abort();
                    collector.Join();
                }
            }
            catch (Exception e)
            {
                //Thread already stop.
                Logger.DebugLogging(DLevel.ERROR, e.Message);
            }

            // Both early exits return false without CompleteLogging, so Unload does not save graph
            // settings when the host was never created or is already closed.
            if (serviceHost == null)
            {
                Logger.DebugLogging(DLevel.TRACE, "ServiceHost is Null");
                return false;
            }

            if (serviceHost.State == CommunicationState.Closed)
            {
                Logger.DebugLogging(DLevel.TRACE, "CommunicationState is Closed");
                return false;
            }

            // Any failure while closing is logged and returns false, which also makes Unload skip
            // saving graph settings.
            try
            {
                // WCFサービス機能の実行を終了
                // 通信を無効にする
                serviceHost.Close();

                Logger.DebugLogging(DLevel.TRACE, "Closed ServiceHost");
            }
            catch (System.TimeoutException e)
            {
                Logger.TimeoutExceptionLogging(e);
                return false;
            }
            catch (CommunicationException e)
            {
                Logger.CommunicationExceptionLogging(e);
                return false;
            }
            catch (Exception e)
            {
                Logger.ExceptionLogging(e);
                return false;
            }

            // ログ出力
            Logger.CompleteLogging(Utility.GetMethodName());

            return true;
        }

        public bool Load()
        {
            // Graph settings are loaded only after the service started, and the start result is
            // returned either way.
            bool result = StartService();
            if (result == true)
            {
                //Load GraphSetting
                GraphSettingManager.Instance.LoadGraphSettings();
            }

            return result;
        }

        public bool Unload()
        {
            // Settings are saved only after a successful stop; a second Unload finds the host
            // closed, gets false and saves nothing.
            bool result = StopService();
            if (result == true)
            {
                //Save GraphSetting
                GraphSettingManager.Instance.SaveGraphSettings();
            }

            return result;
        }

        /// <summary>
        /// Setter and getter overloads for the same flag; in this class the flag is only stored and
        /// returned.
        /// </summary>
        public void EventEnable(bool mode)
        {
            this.eventEnable = mode;
        }

        public bool EventEnable()
        {
            return eventEnable;
        }

        /// <summary>
        /// Stored events from EventCatalogData.xml come first and keep their stored values. A
        /// catalog entry is appended only when no entry already in the list has the same ProviderId
        /// and Detail.Id. Example: stored A/1 and B/2 plus catalog B/2 and C/3 give A/1, B/2 with
        /// its stored message, and C/3. The merged list is written back to the file. Returns null
        /// if the catalog cannot be read or if any step throws.
        /// </summary>
        public Core.ResourceEvent[] AllEvents()
        {
            String typeName = UniversalConnectorHost.EventCatalogDataFileName;
            string methodname = Utility.GetMethodName();

            // ログ出力
            Logger.StartLogging(methodname);

            List<Core.ResourceEvent> list = new List<Core.ResourceEvent>();
            try
            {
                // Locking on the file-name string object keeps concurrent AllEvents calls from
                // interleaving their read, merge and write of the data file; the static read and
                // write helpers do not take this lock themselves.
                lock (typeName)
                {
                    // EventCatalogDataから取得する
                    list = readEventCatalogData();
                    // readEventCatalogData returns an empty list, not null, when the data file is
                    // missing or unreadable, so the merge then starts with only the catalog
                    // entries.
                    if (list.Count > 0)
                    {
                        Logger.DebugLogging(DLevel.TRACE, "ResourceEvent[] from XML (" + list.Count + ")");
                    }

                    //現在のOSのLanguageがJaのときtrue
                    bool isJa = false;
                    // Japanese catalog text is used only when the current UI culture's two-letter
                    // language name is ja; every other language gets the English text.
                    if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("ja"))
                        isJa = true;

                    //EventCatalog.xmlからオブジェクトを構築
                    EventCatalog[] eventCatalog = ReadEventCatalog();
                    // An unreadable or empty catalog returns null before anything is written, even
                    // when stored events exist, and leaves the data file unchanged.
                    if ((eventCatalog == null) || (eventCatalog.Length <= 0))
                    {
                        Logger.DebugLogging(DLevel.TRACE, "Failed to ReadEventCatalog");
                        return null;
                    }

                    Logger.DebugLogging(DLevel.TRACE, "EventCatalog Count(" + eventCatalog.Length + ")");

                    //オブジェクトよりResouceEventリストを構築
                    foreach (EventCatalog info in eventCatalog)
                    {
                        Core.ResourceEvent tmp = new Core.ResourceEvent();
                        tmp.ProviderId = info.ProviderId;
                        // Enum.Parse here is case-sensitive; a category name that is not an
                        // EventCategory member throws, and the outer catch turns that into a null
                        // result for the whole call.
                        tmp.Category = (EventCategory)Enum.Parse(typeof(EventCategory), info.EventCategory);
                        tmp.Detail = new Core.ResourceEventDetail();
                        tmp.Detail.Id = info.EventId;
                        if (!isJa)
                            tmp.Detail.Messages = info.EventSourceEn;
                        else
                            tmp.Detail.Messages = info.EventSourceJa;
                        
                        //新規登録したResourceEventかどうかチェック
                        bool isNewResourceEvent = true;
                        // The check runs against the growing list, so a provider and id pair
                        // repeated in the catalog is also added only once, and its first
                        // occurrence wins.
                        foreach (Core.ResourceEvent rEvent in list)
                        {
                            if ((rEvent.ProviderId == tmp.ProviderId) && (rEvent.Detail.Id == tmp.Detail.Id))
                            {
                                isNewResourceEvent = false;
                                break;
                            }
                        }

                        //EventCatalogDataに新規登録されたResourceEventのみ追加する
                        if (isNewResourceEvent == true)
                        {
                            Logger.DebugLogging(DLevel.TRACE, "ProviderId : " + tmp.ProviderId);
                            Logger.DebugLogging(DLevel.TRACE, "Category   : " + tmp.Category );
                            Logger.DebugLogging(DLevel.TRACE, "Id         : " + tmp.Detail.Id );
                            Logger.DebugLogging(DLevel.TRACE, "Messages   : " + tmp.Detail.Messages );

                            list.Add(tmp);
                        }
                    }

                    //EventCatalogData.xmlの作成
                    try
                    {
                        // A failed write is only logged; the merged events are still returned.
                        writeEventCatalogData(list.ToArray());
                    }
                    catch (Exception e)
                    {
                        Logger.ExceptionLogging(e);
                    }

                }

            }
            catch (Exception e)
            {
                Logger.ExceptionLogging(e);
                return null;
            }

            if (list.Count <= 0)
            {
                Logger.DebugLogging(DLevel.TRACE, "Failed to ReadEventCatalog");
                return null;
            }

            // ログ出力
            Logger.CompleteLogging(methodname);

            return list.ToArray();
        }

        public Core.ResourceEvent[] Filter()
        {
            return null;
        }

        public void AddEnableEvents(Core.ResourceEvent[] resourceEventList)
        {
        }

        public void RemoveEnableEvents(Core.ResourceEvent[] resourceEventList)
        {
        }

        /// <summary>
        /// 【拡張】メッセージ受信リストの読み込み
        /// 通知条件機能の拡張を行わない場合はメソッドを修正は不要
        /// </summary>
        /// <returns>メッセージ受信リスト</returns>
        EventCatalog[] ReadEventCatalog()
        {
            // Finds the first EventCatalogList element anywhere in the file and deserializes each
            // EventCatalog element inside its subtree. The do-while then moves to the next sibling
            // element with the name given in the while condition, whose subtree must again begin
            // with EventCatalogList. Any read or parse failure returns null rather than a partial
            // array.
            string methodname = Utility.GetMethodName();

            // ログ出力
            Logger.StartLogging(methodname);

            //ファイルからXmlReaderを設定
            XmlReader reader = null;

            //自ExeのPathを取得
            FileInfo fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // The catalog is resolved in the directory of the executing assembly, not the working
            // directory, and the path is joined with a backslash.
            string filepath = fileInfo.Directory.FullName + "\\" + Resource.EventCatalogFile;

            Logger.DebugLogging(DLevel.TRACE, "Read EventCatalog from Xml : filepath(" + filepath + ")");

            try
            {
                reader = XmlReader.Create(filepath);
            }
            catch (InvalidOperationException e)
            {
                Logger.InvalidOperationExceptionLogging(e);

                return null;
            }
            catch (FileNotFoundException e)
            {
                Logger.FileNotFoundExceptionLogging(e);
                return null;
            }
            catch (Exception e)
            {
                Logger.ExceptionLogging(e);
                return null;
            }

            // A file with no EventCatalogList element yields null.
            if (!reader.ReadToFollowing("EventCatalogList"))
            {
                Logger.DebugLogging(DLevel.TRACE, "Failed to Read Xml : EventCatalogList");
                return null;
            }

            List<EventCatalog> list = new List<EventCatalog>();

            Logger.DebugLogging(DLevel.TRACE, "Start to read Xml at EventCatalogLis");

            try
            {
                do
                {
                    XmlReader reader2 = reader.ReadSubtree();

                    reader2.ReadStartElement("EventCatalogList");

                    while (reader2.ReadToNextSibling("EventCatalog"))
                    {
                        // A new XmlSerializer is created for each EventCatalog element, and every
                        // deserialized item is collected in document order.
                        XmlSerializer ser = new XmlSerializer(typeof(EventCatalog));
                        Object tmp = ser.Deserialize(reader2);

                        list.Add((EventCatalog)tmp);
                    }
                } while (reader.ReadToNextSibling("TALTANOREvent"));
            }
            catch (XmlException e)
            {
                Logger.XmlExceptionLogging(e);
                return null;
            }
            catch (InvalidOperationException e)
            {
                Logger.InvalidOperationExceptionLogging(e);
                return null;
            }
            catch (Exception e)
            {
                Logger.ExceptionLogging(e);
                return null;
            }
            reader.Close();

            // ログ出力
            Logger.CompleteLogging(methodname);

            return list.ToArray();
        }

        /// <summary>
        /// 管理サーバのSynchronizationTaskによって
        /// EventCatalogDataの行を削除・追加に用いられるメソッド
        /// </summary>
        /// <param name="data">EventCatalogDataのエントリ情報</param>
        internal static void writeEventCatalogData(Core.ResourceEvent[] data)
        {
            // Every event is turned into a row with default edit fields and Enable true, so edit
            // or Enable values already in the file are not carried over when it is rewritten. data
            // must not be null, since the conversion runs before the try. Write errors are logged
            // and swallowed, and the end trace is only logged after a successful write.
            string methodName = Utility.GetMethodName();
            // ログ出力
            Logger.StartLogging(methodName);
            List<EventCatalogdata> data2 = new List<EventCatalogdata>();
            foreach (var ev in data)
            {
                data2.Add(new EventCatalogdata(ev));
            }

            ArrayOfEventCatalogdata list = new ArrayOfEventCatalogdata(data2.ToArray());

            //EventCatalogData.xmlを取得して、XmlSerializerを生成する
            FileInfo fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            string filepath = fileInfo.Directory.FullName + "\\" + EventCatalogDataFileName;

            Logger.DebugLogging(DLevel.TRACE, "start - Write EventCatalog to xml : (" + filepath + ")");

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ArrayOfEventCatalogdata));

                // FileMode.Create replaces an existing file, so the file ends up holding exactly
                // the rows passed in.
                FileStream fs = new FileStream(filepath, FileMode.Create);

                serializer.Serialize(fs, list);

                fs.Close();
            }
            catch (Exception ex)
            {
                Logger.ExceptionLogging(ex);
                return;
            }

            Logger.DebugLogging(DLevel.TRACE, "end - Write EventCatalog to xml : (" + filepath + ")");
        }

        /// <summary>
        /// 管理サーバのSynchronizationTaskなどによって
        /// EventCatalogDataのエントリ情報を取得するメソッド
        /// </summary>
        /// <returns>EventCatalogDataのエントリ情報</returns>
        internal static List<Core.ResourceEvent> readEventCatalogData()
        {
            // Maps each row's category, provider, id and message to a new ResourceEvent and
            // ignores the edit and Enable fields. Any failure is logged and gives an empty list.
            List<Core.ResourceEvent> list = new List<Core.ResourceEvent>();

            string methodName = Utility.GetMethodName();
            // ログ出力
            Logger.StartLogging(methodName);

            FileInfo fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            string filepath = fileInfo.Directory.FullName + "\\" + EventCatalogDataFileName;

            Logger.DebugLogging(DLevel.TRACE, "start - Read EventCatalog from xml : (" + filepath.ToString() + ")");

            try
            {
                //EventCatalogData.xmlを取得して、XmlSerializerを生成する
                XmlSerializer deserializer = new XmlSerializer(typeof(ArrayOfEventCatalogdata));

                //XmlSerializerからObjectを生成
                FileStream fs = new FileStream(filepath.ToString(), FileMode.Open);
                // A root with no Catalog elements leaves Catalog null, so the foreach below throws
                // into the catch and the result is an empty list.
                ArrayOfEventCatalogdata items = (ArrayOfEventCatalogdata)deserializer.Deserialize(fs);
                EventCatalogdata[] item = items.Catalog;
                fs.Close();

                foreach (var row in item)
                {
                    Core.ResourceEvent eventSource = new Core.ResourceEvent();
                    eventSource.Detail = new Core.ResourceEventDetail();
                    eventSource.Category = row.Category;
                    eventSource.ProviderId = row.ProviderId;
                    eventSource.Detail.Id = row.EventId;
                    eventSource.Detail.Messages = row.Message;

                    list.Add(eventSource);
                }
            }
            catch (Exception ex)
            {
                Logger.ExceptionLogging(ex);
                // Clearing drops rows converted before the failure, so callers never get a partial
                // list.
                list.Clear();
                return list;
            }

            Logger.DebugLogging(DLevel.TRACE, "end - read EventCatalog from xml : (" + filepath.ToString() + ")");

            return list;
        }

        /// <summary>
        /// Body of the collector thread. It reads the delay and interval overrides once, sleeps for
        /// the delay, then loops: it opens a client to the host's own http address, calls
        /// CollectManagementServerInformation, and sleeps for the interval after every attempt. The
        /// loop only ends through ThreadAbortException; an exception thrown before the loop, or by
        /// a sleep, ends the thread via the outer catch.
        /// </summary>
        private class Collector
        {
            private Uri address;
            public Collector(Uri addr)
            {
                this.address = addr;
            }

            public void Invoke()
            {
                Logger.StartLogging("Collector.Invoke()");

                try
                {
                    if (address == null)
                    {
                        Logger.DebugLogging(DLevel.TRACE, "Not running CollectManagementServerInformation. because address is null. ");
                        return;
                    }
                    int initStartTime = InitStartTime;
                    int initIntervalTime = InitIntervalTime;
                    // Parameters are read once per thread start, so changed values take effect
                    // only after the service restarts; e.g. a stored 30 makes the first call
                    // happen 30 seconds after start.
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ConfigurationManagement.Dao.GeneralParameter>();
                        Model.GeneralParameter temporaryStartTime = dao.Read(MonitoringStartTime);
                        // TryParse sets the out value to 0 when it fails, so the default is
                        // assigned again; a missing parameter keeps the default as well. A
                        // negative stored value makes Thread.Sleep throw, which ends the thread
                        // through the outer catch.
                        if (temporaryStartTime != null)
                            if (!int.TryParse(temporaryStartTime.Value, out initStartTime))
                                initStartTime = InitStartTime;
                        Model.GeneralParameter temporaryIntervalTime = dao.Read(MonitoringIntervalTime);
                        if (temporaryIntervalTime != null)
                            if (!int.TryParse(temporaryIntervalTime.Value, out initIntervalTime))
                                initIntervalTime = InitIntervalTime;
                    }

                    Thread.Sleep(new TimeSpan(0, 0, initStartTime));

                    while (true)
                    {
                        ChannelFactory<IUniversalConnectorServer> factory = null;
                        try
                        {
                            // Message security without reliable sessions; a new factory is built
                            // for every attempt, so a failed channel is never reused.
                            WSHttpBinding binding = new WSHttpBinding(SecurityMode.Message, false);
                            factory = new ChannelFactory<IUniversalConnectorServer>(new ServiceEndpoint(
                                ContractDescription.GetContract(typeof(IUniversalConnectorServer)),
                                binding,
                                new EndpointAddress(address)));

                            // 認証レベルの指定 AllowedImpersonationLevel => バックグラウンドで動作していることから
                            // 認証へのアクセスを拒否することで利用を制限する。
                            factory.Credentials.Windows.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Anonymous;

                            //AllowNtlm = false => NT LAN Managerの利用禁止
                            factory.Credentials.Windows.AllowNtlm = true;

                            IUniversalConnectorServer client = factory.CreateChannel();

                            // A channel returned by CreateChannel starts in the Created state, so
                            // it is opened with a one-minute timeout before the call.
                            if (((IClientChannel)client).State != CommunicationState.Opened)
                                ((IClientChannel)client).Open(new TimeSpan(0, 1, 0));
                            client.CollectManagementServerInformation();
                            // Closing the factory also closes the channel it created; if anything
                            // throws first, the finally block aborts the factory instead.
                            factory.Close();
                        }
                        catch (ThreadAbortException)
                        {
                            // After this catch the runtime raises the abort again, so the finally
                            // block below runs first and the outer handler then resets the abort.
                            Logger.DebugLogging(DLevel.DEBUG, "loop end.");
                            break;
                        }
                        catch (Exception ex)
                        {
                            Logger.ExceptionDetailLogging(ex);
                        }
                        finally
                        {
                            // Runs after every attempt; a factory left open by a failure is
                            // aborted rather than closed gracefully.
                            if (factory != null && factory.State != CommunicationState.Closed)
                                factory.Abort();
                        }
                        // This sleep is outside the inner try, so an abort during the wait goes
                        // straight to the outer handler.
                        Thread.Sleep(new TimeSpan(0, 0, initIntervalTime));
                    }
                }
                catch (ThreadAbortException)
                {
                    // ResetAbort cancels the pending abort, so the finally block logs completion
                    // and the thread ends without the exception escaping; the Join in StopService
                    // then returns.
                    Logger.DebugLogging(DLevel.DEBUG, "thread end.");
                    // 例外をキャッチすると次の処理に行かない為。
                    Thread.ResetAbort();
                }
                catch (Exception ex)
                {
                    Logger.ExceptionDetailLogging(ex);
                }
                finally
                {
                    Logger.CompleteLogging("Collector.Invoke()");
                }
            }

        }

    }

}
