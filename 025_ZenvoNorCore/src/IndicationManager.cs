/*
 * Receives Indications and turns matching ones into ResourceEvents, as a singleton module. Load
 * builds the shared queue, duplicate table and wait handles, reads the rules, and starts the
 * worker thread and the listener. The listener calls IndicationHandler, which drops recent repeats
 * of a key, enqueues the rest and signals processHandle; takeOutRecvQueue dequeues each item and
 * sendResourceEvent sends the event chosen by the current rule list. Register reloads rules and
 * restarts the listener only when the port changes; Unregister removes registrations; Unload stops
 * the listener and ends the worker. Messages go to a caller's handler or to the operation log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Resource = ZenvoNor.Core.Resource;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Indicationによる外部起因の変更管理のリソースイベント通知を行う
    /// </summary>
    [Module(
        "IndicationManager",
        RequiredLicenses = OptionLicenses.IndicationLicense
    )]
    class IndicationManager : IModule, IIndicationFilter, IResourceEventFilter, IEventListener
    {
        /// <summary>終了待ち</summary>
        private const int waitTimeForStop = 5000;

        /// <summary>Eventのリスト</summary>
        private ResourceEvent[] eventList = new ResourceEvent[0];

        /// <summary>Indication用の設定情報を読み取るクラス</summary>
        private IndicationEventReader dataReader = null;

        /// <summary>HTTPサーバのインスタンス</summary>
        private IndicationListener indicationListener = null;

        /// <summary>受信したイベントを処理するスレッド</summary>
        private Thread processRecvQueue;

        /// <summary>受信Indication</summary>
        private static Queue<IndicationData> receiveData;

        /// <summary>既に受信したIndication情報</summary>
        private static Dictionary<string, DateTime> aliveData;

        /// <summary>受信キューを待つスレッドの終了用ハンドル</summary>
        private static ManualResetEvent terminateHandle;

        /// <summary>再チェックの必要性のあるフラグ</summary>
        private static ManualResetEvent processHandle;

        /// <summary>メッセージ通知情報のロック</summary>
        private object lockNotified = new object();

        /// <summary>通知対象のスレッドID</summary>
        private int msgNotifiedThreadId;

        /// <summary>メッセージ通知ハンドラ</summary>
        private MessageNotified messageNotified;

        /// <summary>通知対象スレッドで呼び出す非同期用のクラス</summary>
        private AsyncOperation asyncOperation;

        /// <summary>ResourceEventが有効か</summary>
        private bool eventEnable;

        /// <summary>
        /// Indicationマネージャのインスタンスを取得する
        /// </summary>
        private static IndicationManager indicationManager = new IndicationManager();

        /// <summary>
        /// Indicationマネージャのインスタンスを取得する
        /// </summary>
        public static IndicationManager Instance { get { return indicationManager; } }

        /// <summary>
        /// サービス名を取得する
        /// </summary>
        public string Name
        {
            // Returns the runtime type name, which the Module attribute above also uses.
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// モジュールバージョンを取得する
        /// </summary>
        public Version Version
        {
            // Reads the version of the assembly that declares the runtime type.
            get { return this.GetType().Assembly.GetName().Version; }
        }

        /// <summary>
        /// サービスをインストールする
        /// </summary>
        /// <returns>常にtrueを返す</returns>
        public bool Install()
        {
            return true;
        }

        /// <summary>
        /// サービスをアンインストールする
        /// </summary>
        /// <returns>常にtrueを返す</returns>
        public bool Uninstall()
        {
            return true;
        }
        
        /// <summary>
        /// Indicationマネージャの初期処理を行う
        /// </summary>
        /// <returns>
        /// <para>true:正常終了</para>
        /// <para>false:異常終了</para>
        /// </returns>
        public bool Load()
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName());
            try
            {
                // These shared objects are static and created only here, so IndicationHandler and
                // the worker depend on Load having run first.
                receiveData   = new Queue<IndicationData>();
                aliveData     = new Dictionary<string, DateTime>();
                terminateHandle = new ManualResetEvent(false);
                processHandle = new ManualResetEvent(false);

                // The reader loads the rule files in its constructor and does not throw on bad
                // files.
                dataReader = new IndicationEventReader();
                if (dataReader.IndicationRuleList.Enable)
                {
                    // eventList is replaced as a whole rather than modified, and only when the
                    // list is Enable.
                    eventList = dataReader.IndicationRuleList.MakeAllEvents();
                    
                    // 受信したイベントを処理するスレッドを開始する
                    processRecvQueue = new Thread(takeOutRecvQueue);
                    // The worker is started before the listener, and both only when the rule list
                    // is Enable.
                    processRecvQueue.Start();

                    // IndicationListener開始
                    try
                    {
                        // subscribe=true also runs rule.Subscribe on its own thread. A start
                        // failure is swallowed here: Start has already traced it and cleared
                        // indicationListener, so Load still returns true and a later Register
                        // starts the listener because the field is null.
                        Start(dataReader.IndicationRuleList, true);
                    }
                    catch{}
                }
                
                // Errors are reported even when the list is not Enable, and go straight to the
                // operation log rather than through NotifyMessage.
                if (dataReader.IndicationRuleList.HasError)
                {
                    dataReader.IndicationRuleList.ErrorString.Insert(0, Resource.InvalidFileIndicationSpecific);
                    var msg = string.Join(Environment.NewLine, dataReader.IndicationRuleList.ErrorString.ToArray());
                    //オペレーションログ出力
                    IndicationReceiverLog.OperationLog(msg, EventHistoryLevel.Warning);
                }
                // true means initialization ran; it does not mean the listener started or the
                // rules loaded without errors.
                return true;
            }
            catch (Exception e)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
            }
            // false is returned when creating the shared objects, reading the rules or starting
            // the worker throws.
            return false;
        }

        /// <summary>
        /// Indicationマネージャの終了処理を行う
        /// </summary>
        /// <returns>
        /// <para>true:正常終了</para>
        /// <para>false:異常終了</para>
        /// </returns>
        public bool Unload()
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName());
            try
            {
                try
                {
                    // Stop unsubscribes the current rules and stops the listener; the finally ends
                    // the worker even if that throws.
                    Stop(dataReader.IndicationRuleList);
                }
                finally
                {
                
                    // これらスレッドの終了
                    terminateHandle.Set();
                    // Waits up to waitTimeForStop (5000 ms) for the worker to see terminateHandle.
                    // If it has not finished, Abort raises ThreadAbortException, which
                    // takeOutRecvQueue resets so the thread ends after logging.
                    if (    processRecvQueue != null
                         && !processRecvQueue.Join(waitTimeForStop)
                    ){
                        processRecvQueue.Abort();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
            }
            // false when stopping or ending the worker threw; the exception is only traced.
            return false;
        }

        /// <summary>
        /// 継承先のインタフェースを取得する
        /// </summary>
        public Type[] GetListenerInterface()
        {
            // IIndicationFilter と IResourceEventFilter を継承する
            return new Type[]{
                typeof(IIndicationFilter),
                typeof(IResourceEventFilter)
            };
        }

        /// <summary>
        /// ベースモジュールを取得する
        /// </summary>
        /// <returns>必要なベースモジュール名が並んだ配列を設定する</returns>
        public string[] GetBaseModuleName()
        {
            // Empty: no other module has to be loaded first.
            return new string[]{
            };
        }

        /// <summary>
        /// ResourceEventの有効を設定する
        /// </summary>
        /// <param name="mode">
        /// <para>true:有効</para>
        /// <para>false:無効</para>
        /// </param>
        /// <remarks>この関数をcallされてもresourceeventを発火しない</remarks>
        public void EventEnable(bool mode)
        {
            // Only stores the flag returned by the overload below.
            eventEnable = mode;
        }

        /// <summary>
        /// ResourceEventの有効状態を返す
        /// </summary>
        public bool EventEnable()
        {
            return eventEnable;
        }
        
        /// <summary>
        /// 受信するResourceEventを全て返す
        /// </summary>
        /// <returns>受信するResourceEvent配列</returns>
        public ResourceEvent[] AllEvents()
        {
            // Returns the shared array itself, which stays empty until a rule list is loaded as
            // Enable.
            IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", Environment.NewLine + IndicationUtility.ObjectToString(eventList));
            return eventList;
        }

        /// <summary>
        /// ResourceEventのフィルタ
        /// </summary>
        /// <returns>ResourceEvent配列</returns>
        /// <remarks>使用しないため、nullを返す</remarks>
        public ResourceEvent[] Filter()
        {
            return null;
        }

        /// <summary>
        /// 配布サーバが受け取る有効なResourceEventを追加する
        /// </summary>
        /// <param name="item">ResourceEvent配列</param>
        /// <remarks>使用しないため、空の実装を行う</remarks>
        public void AddEnableEvents(ResourceEvent[] item)
        {
        }

        /// <summary>
        /// 配布サーバが受け取る有効なResourceEventを削除する
        /// </summary>
        /// <param name="item">ResourceEvent配列</param>
        /// <remarks>使用しないため、空の実装を行う</remarks>
        public void RemoveEnableEvents(ResourceEvent[] item)
        {
        }

        /// <summary>
        /// Indication通知先を登録する。
        /// </summary>
        /// <param name="msgHandler">
        /// <para>メッセージハンドラ</para>
        /// <para>既定値: null</para>
        /// </param>
        /// <remarks>
        /// <para>msgHandlerがnullの場合はオペレーションログにメッセージが出力される。</para>
        /// <para>msgHandlerがnull以外の場合は呼び出し元にメッセージが通知される。</para>
        /// </remarks>
        public void Register(MessageNotified msgHandler = null)
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName());
            // lock(this) serializes Register and Unregister; lockNotified guards only the
            // notification fields that NotifyMessage reads from other threads.
            lock (this)
            {
                lock(lockNotified)
                {
                    // The handler, this thread's id and an AsyncOperation bound to this thread's
                    // SynchronizationContext are stored. NotifyMessage calls made on this thread,
                    // including the warning from Reload, are then posted to msgHandler; a null
                    // handler sends them to the operation log.
                    messageNotified = msgHandler;
                    msgNotifiedThreadId = Thread.CurrentThread.ManagedThreadId;
                    asyncOperation = AsyncOperationManager.CreateOperation(null);
                }
                
                try
                {
                    // Reload throws when no usable rule file exists; that becomes the
                    // InvalidOperationException below, and the old rules stay as they were.
                    dataReader.Reload();

                    if (dataReader.IndicationRuleList.Enable)
                    {
                        // The event list is rebuilt from the new rules so AllEvents reflects them.
                        eventList = dataReader.IndicationRuleList.MakeAllEvents();

                        // 受信したイベントを処理するスレッドを開始する
                        if (processRecvQueue == null)
                        {
                            // The worker is created here only if Load did not start one, for
                            // example because the rules were not Enable at load time.
                            processRecvQueue = new Thread(takeOutRecvQueue);
                            processRecvQueue.Start();
                        }
                    }
                    
                    // No running listener, either on the first call or after a failed start in
                    // Load: start one without subscribing.
                    if (indicationListener == null) // 初回
                    {
                        // IndicationListener開始
                        Start(dataReader.IndicationRuleList);
                    }
                    else if(!indicationListener.IsSamePort(dataReader.IndicationRuleList._DestinationUri))
                    {
                        // The destination port changed. Stop unsubscribes the old rules and stops
                        // the listener, the old rules are unregistered, and a new listener starts
                        // on the new URI.
                        Stop(dataReader.OldRuleList);
                        dataReader.OldRuleList.Unregist();
                        
                        // IndicationListener開始
                        Start(dataReader.IndicationRuleList);
                    }
                    else
                    {
                        // Same port: the running listener is kept and only the old registrations
                        // are dropped.
                        dataReader.OldRuleList.Unregist(); // 更新前の設定を破棄
                    }
                    
                    // The new rules are registered last, after the listener for their port is
                    // running.
                    dataReader.IndicationRuleList.Regist();
                }
                catch (Exception e)
                {
                    IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
                    // Any failure, including the one from Reload, reaches the caller as
                    // InvalidOperationException with FailedRegistRule and the original as inner
                    // exception.
                    throw new InvalidOperationException(Resource.FailedRegistRule, e);
                }
            }
        }

        /// <summary>
        /// Indication通知先を解除する。
        /// </summary>
        /// <param name="msgHandler">
        /// <para>メッセージハンドラ</para>
        /// <para>既定値: null</para>
        /// </param>
        /// <param name="target">
        /// <para>Indication通知先</para>
        /// <para>既定値: null</para>
        /// </param>
        /// <remarks>
        /// <para>msgHandlerがnullの場合はオペレーションログにメッセージが出力される。</para>
        /// <para>msgHandlerがnull以外の場合は呼び出し元にメッセージが通知される。</para>
        /// </remarks>
        public void Unregister(MessageNotified msgHandler = null, string target = null)
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName());
            lock (this)
            {
                lock(lockNotified)
                {
                    // The message target is rebound just as in Register, so later notifications on
                    // this thread go to this call's handler.
                    messageNotified = msgHandler;
                    msgNotifiedThreadId = Thread.CurrentThread.ManagedThreadId;
                    asyncOperation = AsyncOperationManager.CreateOperation(null);
                }
                
                try
                {
                    // Without a usable list nothing is unregistered and the call returns quietly;
                    // target is passed on unchanged, including null.
                    if(dataReader.IndicationRuleList != null && dataReader.IndicationRuleList.Enable)
                    {
                        dataReader.IndicationRuleList.Unregist(target);
                    }
                }
                catch (Exception e)
                {
                    IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
                    // Failures reach the caller wrapped with FailedUnregistRule and the original
                    // as inner exception.
                    throw new InvalidOperationException(Resource.FailedUnregistRule, e);
                }
            }
        }
        
        /// <summary>
        /// オペレーションログに出力する。
        /// </summary>
        /// <remarks>
        /// <para>Register関数のmsgHandlerをnullで呼び出している際はオペレーションログに、</para>
        /// <para>msgHandlerがnull以外で呼び出されている際は引数に指定された通知先のコードブロックにメッセージを通知する。</para>
        /// </remarks>
        public void NotifyMessage(EventHistoryLevel level, string messageFormat, params object[] args)
        {
            var isExists = false;
            lock(lockNotified)
            {
                // Only calls from the thread that last ran Register or Unregister, with a non-null
                // handler, reach the handler; any other thread, such as the worker, writes to the
                // operation log.
                if(   msgNotifiedThreadId == Thread.CurrentThread.ManagedThreadId
                   && messageNotified != null
                   ){
                    isExists = true;
                }
            }
            
            if(!isExists)
            {
                // string.Format throws FormatException to the caller when messageFormat refers to
                // more arguments than args holds.
                IndicationReceiverLog.OperationLog(string.Format(messageFormat, args), level);
                return;
            }

            MessageEventArgs args_ = new MessageEventArgs(String.Format(messageFormat, args), level, 0);
            
            // Post queues the delegate to the SynchronizationContext captured in Register or
            // Unregister, so the handler may run later and on that context rather than on this
            // thread.
            asyncOperation.Post(
                delegate(object state){
                    try
                    {
                        // Exceptions from the handler are swallowed so they cannot escape into
                        // that context.
                        messageNotified(this, args_);
                    }
                    catch {}
                },
                args_);
        }

        /// <summary>
        /// サービスを開始する
        /// </summary>
        public void Start(IndicationRuleList rule, bool subscribe=false)
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", rule.ToString() + Environment.NewLine + IndicationUtility.ObjectToString(rule));
            try
            {
                // The new listener replaces the field, so any previous listener must already be
                // stopped, as Register does before calling Start.
                indicationListener = new IndicationListener(rule._DestinationUri, IndicationHandler);
                indicationListener.Start();
                
                if (subscribe)
                {
                    // Subscribing runs on a separate thread so Start returns without waiting for
                    // it.
                    Thread subscribeThread = new Thread(rule.Subscribe);
                    subscribeThread.Start();
                }
            }
            catch (Exception e)
            {
                // A listener that was created but failed to start is stopped and cleared, so
                // indicationListener is null after any failure and the next Register calls Start
                // again.
                if (indicationListener != null)
                {
                    indicationListener.Stop();
                    indicationListener = null;
                }
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
                throw;
            }
        }

        /// <summary>
        /// サービスを停止する
        /// </summary>
        public void Stop(IndicationRuleList rule)
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", rule.ToString() + Environment.NewLine + IndicationUtility.ObjectToString(rule));
            try
            {
                // Unsubscribe uses the rule list passed in, which in Register is the old list
                // rather than the current one.
                rule.Unsubscribe();
            }
            catch (Exception e)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
                throw;
            }
            finally
            {
                // The listener is stopped and cleared even when Unsubscribe throws; the exception
                // is then rethrown to the caller.
                if (indicationListener != null)
                {
                    indicationListener.Stop();
                    indicationListener = null;
                }
            }
        }
        
        /// <summary>
        /// Indication のハンドラ
        /// </summary>
        public void IndicationHandler(IndicationData data)
        {
            IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", data.ToString() + Environment.NewLine + IndicationUtility.ObjectToString(data));
            try
            {
                // Expiry, the duplicate check and the new expiry are done under one lock, so two
                // copies of the same key arriving together cannot both pass.
                lock (aliveData)
                {
                    var now = DateTime.UtcNow;
                    
                    //テーブルのメンテナンス
                    var discard = new List<string>();
                    // Expired entries are removed first, so the table only holds keys seen within
                    // the last AliveTime seconds.
                    foreach(KeyValuePair<string, DateTime> v in aliveData)
                    {
                        if(v.Value < now)
                        {
                            discard.Add(v.Key);
                        }
                    }
                    foreach(string key in discard)
                    {
                        aliveData.Remove(key);
                    }
                    
                    //前回送信した情報かどうか
                    try
                    {
                        // A key still in the table is a repeat and is dropped. The finally below
                        // also runs on this return, so each repeat pushes the expiry forward: if
                        // AliveTime were 30, a key seen at t=0 expires at t=30, and a repeat at
                        // t=10 is dropped and moves the expiry to t=40.
                        if(aliveData.ContainsKey(data.Key))
                        {
                            IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", "Discard Event.");
                            return;
                        }
                    }
                    finally
                    {
                        //状態通知の検知、もしくはStatusChangeEvent発生時のセット
                        aliveData[data.Key] = now.AddSeconds(EnvironmentData.AliveTime);
                    }
                }

                // Enqueue and Set happen under the same lock the worker uses for Dequeue and
                // Reset, so the worker cannot reset processHandle while an item is still queued.
                lock (receiveData)
                {
                    IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "<----", "receiveData.Enqueue()");
                    receiveData.Enqueue(data);
                    processHandle.Set();
                }
            }
            catch (Exception e)
            {
                // Errors are traced here and not passed back to the listener.
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
            }
        }
        
        /// <summary>
        /// 受信したイベントを処理するスレッド
        /// </summary>
        private void takeOutRecvQueue()
        {
            IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): Start.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()));
            try
            {
                // The order matters: WaitAny returns the lowest index among signaled handles, so
                // termination wins over pending items.
                WaitHandle[] handles = 
                    {
                        terminateHandle,
                        processHandle
                    };

                while (true)
                {
                    try
                    {
                        int n = WaitHandle.WaitAny(handles);
                        if (n == 0)
                        {
                            IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): End.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()));
                            break;
                        }
                        
                        IndicationData data = null;
                        lock (receiveData)
                        {
                            IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", "receiveData.Dequeue()");
                            // One item per wake-up; processHandle stays set while items remain, so
                            // WaitAny returns at once for the next one.
                            data = receiveData.Dequeue();
                            if (receiveData.Count == 0)
                            {
                                // Reset only when empty, under the same lock as Enqueue, so a
                                // newly queued item always leaves the handle set.
                                processHandle.Reset();
                            }
                        }

                        // 若干スレッドを譲る
                        Thread.Sleep(0);
                        
                        //ResourceEvent送信
                        sendResourceEvent(data);
                    }
                    catch (ThreadAbortException)
                    {
                        // ThreadAbortException is passed to the outer catch, where ResetAbort lets
                        // the thread end after one log line.
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Any other error is traced and the loop waits for the next item.
                        IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
                IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): Thread abort.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()));
            }
            catch (Exception e)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
            }
        }

        /// <summary>
        /// ResourceEventを送信する。
        /// </summary>
        /// <param name="data">部分マッチ条件</param>
        private void sendResourceEvent(IndicationData data)
        {
            //部分マッチにマッチしなければdefaultが返る
            try
            {
                // GetEvent returns null when no rule matches. The current rule list is read at
                // send time, so items queued before a Register are matched against the new rules.
                ResourceEvent ev = dataReader.IndicationRuleList.GetEvent(data);
                if (ev != null)
                {
                    IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", string.Format("ResourceEvent(TargetDevice={0}, Id={1}, Message={2})", ev.TargetDevice.Ip, ev.Detail.Id, ev.Detail.Messages));
                    IndicationReceiverLog.TraceDetail(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", ev.ToString() + Environment.NewLine + IndicationUtility.ObjectToString(ev));
                    // The ResourceEvent sends itself.
                    ev.SendEvent();
                }
                else
                {
                    IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "---->", "Discard data." + Environment.NewLine + IndicationUtility.ObjectToString(data));
                }
            }
            catch (Exception e)
            {
                // A failing send is only traced; the item is not queued again.
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
            }
        }
    }
}
