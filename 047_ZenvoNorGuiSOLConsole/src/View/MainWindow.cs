/*
 * Runs a serial-over-LAN console window: on load it fixes the rich text box to the size of a
 * terminal buffer, builds a SolHandler and starts it, then draws each received byte block into
 * that buffer and places the caret. Key presses and text input are turned into byte sequences and
 * sent through SolHandler.InputMessage. ConnectionStateHelper holds the connection state, and its
 * change event drives the toolbar, the status bar and DisconnectedEvent, which closing waits on.
 * lockObject guards creating, using and disposing SolHandler, because the UI thread, queued
 * workers and handler callbacks all touch it.
 */
namespace ZenvoNor.Gui.SOLConsole.View
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    using ZenvoNor.Gui.Helper;
    using ZenvoNor.Gui.Logger;
    using ZenvoNor.Gui.Models;
    using ZenvoNor.Gui.SOLConsole.Logger;
    using ZenvoNor.Gui.SOLConsole.Model;
    using ZenvoNor.Gui.SOLConsole.Properties;
    using ZenvoNor.OutOfBand;
    using ZenvoNor.OutOfBand.Rmcp;

    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Propetyis
        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(MainWindow));

        /// <summary>
        /// 接続状態を管理するヘルパオブジェクト
        /// </summary>
        private ConnectionStateHelper ConnectionHelper { get; set; }

        /// <summary>
        /// 切断イベント
        /// </summary>
        private ManualResetEvent DisconnectedEvent { get; set; }

        /// <summary>
        /// アプリケーションのバージョン情報
        /// </summary>
        public Gui.ProductInfo ProductInfo { get; set; }

        /// <summary>
        /// Console起動時に渡された情報
        /// </summary>
        public Model.SolConsoleArguments Arguments { get; set; }

        /// <summary>
        /// SolHandlerオブジェクト
        /// </summary>
        /// <remarks>説明</remarks>
        public ISolHandler SolHandler { get; set; }

        /// <summary>
        /// ターミナルバッファのインスタンス
        /// </summary>
        private WPFTerminalBuffer term = new WPFTerminalBuffer();

        /// <summary>
        /// SolHandlerへのアクセスを排他するためのロックオブジェクト
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// ショートカットキーに対応するキーコード可変長配列 各値でInputMessageを実行する
        /// </summary>
        public static readonly Dictionary<System.Windows.Input.Key, byte[]> OneKeyDictionary = new Dictionary<System.Windows.Input.Key, byte[]>()
        {
            {Key.Space,new byte[] { (byte)' ' }},
            {Key.Tab,new byte[] { 0x09 }},
            {Key.Back,new byte[] { 0x08 }},
            {Key.Return,new byte[] { 0x0D }},//ConsoleKey.Enter
            {Key.Delete,new byte[] { 0x7F }},//Key.Delete
            {Key.Up,new byte[] { 0x1B, (byte)'[', (byte)'A' }},
            {Key.Down, new byte[] { 0x1B, (byte)'[', (byte)'B' } },
            {Key.Right,new byte[] { 0x1B, (byte)'[', (byte)'C' } },
            {Key.Left,new byte[] { 0x1B, (byte)'[', (byte)'D' } },
            {Key.F1,new byte[] { 0x1B, (byte)'1' } },
            {Key.F2,new byte[] { 0x1B, (byte)'2' } },
            {Key.F3,new byte[] { 0x1B, (byte)'3' } },
            {Key.F4,new byte[] { 0x1B, (byte)'4' } },
            {Key.F5,new byte[] { 0x1B, (byte)'5' } },
            {Key.F6,new byte[] { 0x1B, (byte)'6' } },
            {Key.F7,new byte[] { 0x1B, (byte)'7' } },
            {Key.F8,new byte[] { 0x1B, (byte)'8' } },
            {Key.F9,new byte[] { 0x1B, (byte)'9' } },
            {Key.F10,new byte[] { 0x1B, (byte)'0' } },
            {Key.F11,new byte[] { 0x1B, (byte)'!' }	},	//保守用F1
            {Key.F12,new byte[] { 0x1B, (byte)'@' }	},//保守用F2
            {Key.Home,new byte[] { 0x1B, (byte)'h' }	},
            {Key.End,new byte[] { 0x1B, (byte)'k' }	},
            {Key.Insert,new byte[] { 0x1B, (byte)'+' }	},
            {Key.Prior,new byte[] { 0x1B, (byte)'?' }	},
            {Key.Next,new byte[] { 0x1B, (byte)'/' }	},
        };

        /// <summary>
        /// Ctrlキーと組み合わせたキーに対応するコントロールコード
        /// </summary>
        public static readonly Dictionary<System.Windows.Input.Key, byte> CtrlCodeCharDictionary = new Dictionary<System.Windows.Input.Key, byte>()
        {
            {Key.Oem4,0x1B},	//エスケープ
            {Key.Oem5,0x1C},
            {Key.Oem102,0x1C},
            {Key.Oem6,0x1D}//]
        };

        /// <summary>
        /// Ctrl+Shiftキーと組み合わせたキーに対応するコントロールコード
        /// </summary>
        public static readonly Dictionary<System.Windows.Input.Key, byte> CtrlCodeCharShiftDictionary = new Dictionary<System.Windows.Input.Key, byte>()
        {
            {Key.Oem7,0x1E    },	//＾
            {Key.Oem2,0x1F    },
        };

        /// <summary>
        /// アプリケーションの特殊キーの除去 - VP509-133
        /// </summary>
        public static readonly HashSet<ShortCutKey> SystemShortCutSet = new HashSet<ShortCutKey>()
        {
            new ShortCutKey(true, false, false, Key.F4),              //AltF4 プログラム終了
            new ShortCutKey(true, false, false, Key.Space),           //AltSpace アイコンメニュー
            new ShortCutKey(false, true, false, Key.F10),             //ControlF10
        };
        #endregion

        #region IConstructer
        /// <summary>
        /// Initializes a new instance of the MainWindow class.
        /// </summary>
        public MainWindow()
        {
            // InitializeComponent has to run first, because the lines below attach handlers to
            // SolTextBox, which it creates.
            this.InitializeComponent();
            this.ConnectionHelper = new ConnectionStateHelper();
            // Starts unsignaled; ConnectionHelper_ConnectionStateChanged sets it only in the
            // Disconnected state, and OnClosed waits on it.
            this.DisconnectedEvent = new ManualResetEvent(false);
            // OnLoaded reads ProductInfo and Arguments, so the creator has to assign both before
            // the window loads.
            this.Loaded += this.OnLoaded;
            this.Closed += this.OnClosed;

            // プレビューテキストinputイベントを追加 - VP509-131
            this.SolTextBox.AddHandler(PreviewKeyDownEvent, new KeyEventHandler(this.OnKeyEvent), true);
            // Passing true as handledEventsToo makes both handlers run even when the text box has
            // already marked the key or text event as handled.
            this.SolTextBox.AddHandler(PreviewTextInputEvent, new TextCompositionEventHandler(this.SolTextInput), true);
            // OnCopy cancels copies that come from drag and drop, so console text cannot be
            // dragged out of or around the box.
            DataObject.AddCopyingHandler(this.SolTextBox, this.OnCopy);
        }
        #endregion

        #region Window Events
        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Both ProductInfo and Arguments are dereferenced here, so a window shown without them
            // throws at load.
            this.Title = this.ProductInfo.CreateTitle(this.Arguments.MachineName);
            // These static logger fields belong to the out-of-band libraries, so assigning them
            // affects every client in the process, not just this window.
            ZenvoNor.OutOfBand.Logging.Logger = new IpmiClientLogger();
            ZenvoNor.OutOfBand.Rmcp.Logging._logger = new RmcpClientLogger();

            //フォント未設定時の対策
            this.SelectFont();

            //WPF表示サイズを固定する
            this.term = new WPFTerminalBuffer();
            // The document is emptied and given only the paragraph owned by the new buffer, so
            // later UpdateParagraph calls redraw the whole console.
            this.SolTextBox.Document.Blocks.Clear();
            this.SolTextBox.Document.Blocks.Add(this.term.CreateParagraph());
            // The paragraph is filled before measuring, so GetDocumentSize measures rendered
            // terminal text rather than an empty block.
            this.term.UpdateParagraph();
            WPFTerminalBuffer.Size size = this.term.GetDocumentSize(this.SolTextBox);

            //本来の初期枠設定サイズをセット
            this.SolTextBox.Document.PageWidth = (int)(size.Widht
                                                        + this.SolTextBox.Document.PagePadding.Left
                                                        + this.SolTextBox.Document.PagePadding.Right
                                                        + this.SolTextBox.Padding.Left
                                                        + this.SolTextBox.Padding.Right
                                                        + this.SolTextBox.BorderThickness.Left
                                                        + this.SolTextBox.BorderThickness.Right);

            // Height is set from the measured size alone, while the width above also adds page
            // padding, control padding and border thickness.
            this.SolTextBox.Document.PageHeight = (int)size.Height;

            // ウィンドウの最大サイズ、最小サイズは同じサイズにする
            this.SolTextBox.MaxWidth = this.SolTextBox.MinWidth = (int)(this.SolTextBox.Document.PageWidth);
            // Equal max and min values lock the box size. Example: measured height 400, padding 2
            // on each side, page padding 5 on each side, border 1 on each side, and a first block
            // with zero margin and padding give 400+4+10+2 = 416.
            this.SolTextBox.MaxHeight = this.SolTextBox.MinHeight = (int)(size.Height
                                                                            + this.SolTextBox.Padding.Bottom
                                                                            + this.SolTextBox.Padding.Top
                                                                            + this.SolTextBox.Document.PagePadding.Bottom
                                                                            + this.SolTextBox.Document.PagePadding.Top
                                                                            + this.SolTextBox.BorderThickness.Bottom
                                                                            + this.SolTextBox.BorderThickness.Top
                                                                            + this.SolTextBox.Document.Blocks.First().Margin.Bottom
                                                                            + this.SolTextBox.Document.Blocks.First().Margin.Top
                                                                            + this.SolTextBox.Document.Blocks.First().Padding.Bottom
                                                                            + this.SolTextBox.Document.Blocks.First().Padding.Top);

            // 最大化ボタンを無効にする - VP509-141
            this.ResizeMode = ResizeMode.CanMinimize;

            // ステータスバーのウィンドウ幅をSOLに合わせる
            this.StatusBar.MaxWidth = this.SolTextBox.MaxWidth;

            // 接続状態のイベントをセットする
            this.SetupConnectionEventHandler();

            // ツールバーを更新する
            this.UpdateToolbar();

            // テキストボックスにフォーカスをセットする - VP509-137
            this.SolTextBox.Focus();

            // Connecting last means the state-change handler is already subscribed, so the
            // OnConnecting state it sets updates the toolbar and status bar.
            this.ConnectAsync();
        }

        /// <summary>
        /// 閉じられたイベント
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void OnClosed(object sender, EventArgs e)
        {
            // A window that is already disconnected closes at once, with no wait and no disposal
            // step.
            if (this.ConnectionHelper.IsDisconnected)
            {
                return;
            }

            // While disconnecting, the worker queued by DisconnectAsync is disposing the handler;
            // its switch to Disconnected sets DisconnectedEvent, which releases this wait.
            if (this.ConnectionHelper.IsDisconnecting)
            {
                // 切断中の場合は、切断完了の変更通知が飛んでくる
                int timeout = 10000;

                // The handler is read under the lock because the worker may null it at the same
                // moment; when it is already null, the 10000 ms default stays.
                lock (this.lockObject)
                {
                    if (this.SolHandler != null)
                    {
                        timeout = this.SolHandler.ThreadTimeout;
                    }
                }

                // Blocks the UI thread for at most the timeout and goes on whether or not the
                // event was signaled.
                this.DisconnectedEvent.WaitOne(timeout);
            }
            else
            {
                // In any other state (connecting or connected) the handler is disposed right here
                // on the UI thread.
                this.DisposeSOL();
            }
        }

        #endregion

        #region SOL

        /// <summary>
        /// SolHandlerのイベントをセットする
        /// </summary>
        private void SetupConnectionEventHandler()
        {
            //イベントハンドラをセットする
            this.ConnectionHelper.ConnectionStateChanged += this.ConnectionHelper_ConnectionStateChanged;
        }

        /// <summary>
        /// 接続状態が変わった時
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void ConnectionHelper_ConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Keeps the event in step with the state: signaled only in Disconnected, reset in
            // every other state, so a new connection makes OnClosed wait again.
            if (this.ConnectionHelper.IsDisconnected)
            {
                this.DisconnectedEvent.Set();
            }
            else
            {
                this.DisconnectedEvent.Reset();
            }
            // On disconnection the terminal buffer is reset and redrawn, so the last session's
            // output does not stay on screen. The status text then reads as the localized state, a
            // colon and the host name.
            if (this.ConnectionHelper.IsDisconnected)
            {
                // 切断されたらクリアー
                this.ClearScreen();
            }

            // ボタンの活性/非活性を切り替える
            this.UpdateToolbar();

            // ステータスバーにメッセージを出す
            this.SetStatus(string.Format("{0}: {1}", e.Current.ToLocalizedString(), this.Arguments.HostName));
        }

        /// <summary>
        /// SolHandlerのインスタンスを作成する
        /// </summary>
        /// <returns></returns>
        private ISolHandler CreateSolHandler()
        {
            // Each connect builds a fresh handler; DisposeSOL disposes and drops the previous one.
            logger.Debug("Create sol handler.");

            // IPAddress.Parse accepts only a literal IPv4 or IPv6 address, so a host name in
            // HostName throws FormatException here. A null password is sent as an empty string.
            var ret = new SolHandler(IPAddress.Parse(this.Arguments.HostName), this.Arguments.Account, this.Arguments.ClearPassword ?? "", this.Arguments.Config);
            // The handler raises this event when a console session is already active on the
            // target, and reads e.ForceActivate afterwards.
            ret.AlreadyActivated += delegate(object sender, AlreadyActivatedEventArgs e)
            {
                // Dispatcher.Invoke is synchronous, so the raising thread stays blocked until the
                // user answers and ForceActivate has been set.
                this.Dispatcher.Invoke(
                delegate
                {
                    MessageBoxResult result = MessageBox.Show(Properties.Resources.Msg_Dialog_AlreadyActivated, "SOL Console Message", MessageBoxButton.YesNo);
                    // Yes forces activation; No and any other result, such as closing the dialog,
                    // leave the existing session alone.
                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            e.ForceActivate = true;
                            break;

                        case MessageBoxResult.No:
                            e.ForceActivate = false;
                            break;

                        default:
                            e.ForceActivate = false;
                            break;
                    }
                });
            };
            // Received bytes, failures and the connected notice all come back through these three
            // events.
            ret.MessageReceived += this.OnReceiveMessage;
            ret.ExceptionOccurred += this.OnExceptionOccurred;
            ret.SolConnected += this.SolConnected;

            return ret;
        }

        /// <summary>
        /// SOLが接続された時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void SolConnected(object sender, SolConnectedEventArgs e)
        {
            // Setting the state raises ConnectionStateChanged on the handler's thread; the toolbar
            // and status updates it causes are dispatched to the UI thread.
            this.ConnectionHelper.State = ConnectionState.Connected;
        }

        /// <summary>
        /// 非同期で接続する
        /// </summary>
        private void ConnectAsync()
        {
            // The CanConnect gate makes repeated clicks and the reconnect callback no-ops unless
            // the state allows a new connection.
            if (!this.ConnectionHelper.CanConnect)
            {
                return;
            }
            // The state becomes OnConnecting before Start, so the toolbar disables Connect while
            // the attempt runs. Connected is set later by SolConnected.
            lock (this.lockObject)
            {
                this.ConnectionHelper.State = ConnectionState.OnConnecting;
                this.SolHandler = this.CreateSolHandler();
                this.SolHandler.Start();
            }
        }

        /// <summary>
        /// 非同期で切断する
        /// </summary>
        private void DisconnectAsync()
        {
            // Same as the overload below, with no follow-up action.
            this.DisconnectAsync(null);
        }

        /// <summary>
        /// 非同期で切断する
        /// </summary>
        /// <param name="callback">切断終了後のコールバック</param>
        private void DisconnectAsync(Action callback)
        {
            // Calls in a state that cannot disconnect are ignored.
            if (!this.ConnectionHelper.CanDisconnect)
            {
                return;
            }
            // The state is set on the calling thread before work is queued, so OnClosed and the
            // toolbar see OnDisconnecting right away.
            this.ConnectionHelper.State = ConnectionState.OnDisconnecting;
            // Disposal runs on a pool thread so the UI does not block on the handler's shutdown;
            // Disconnected is set only after disposal has finished.
            ApplicationBase.QueueUserWorkItem(
                _ =>
                {
                    this.DisposeSOL();
                    this.ConnectionHelper.State = ConnectionState.Disconnected;
                    if (callback != null)
                    {
                        // The callback runs on that pool thread, after the state is already
                        // Disconnected.
                        callback();
                    }
                });
        }

        /// <summary>
        /// 非同期で接続し直す
        /// </summary>
        private void ReconnectAsync()
        {
            // When connected or connecting, the connection is torn down first and ConnectAsync
            // runs as the callback; otherwise a connection starts directly.
            if (this.ConnectionHelper.CanDisconnect)
            {
                this.DisconnectAsync(this.ConnectAsync);
            }
            else
            {
                this.ConnectAsync();
            }
        }

        /// <summary>
        /// 例外が発生した時のイベント
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="eventarg">イベント引数</param>
        private void OnExceptionOccurred(object sender, OutOfBand.ExceptionEventArgs eventarg)
        {
            // The exception is logged on the raising thread; everything else runs later on the UI
            // thread.
            var ex = eventarg.OccuredException;
            logger.Exception(ex, "Error occured in SOL Handler.");
            // BeginInvoke returns at once, so the handler's thread is not held while the dialog is
            // open.
            this.Dispatcher.BeginInvoke(
                () =>
                {
                    string message;
                    // Disconnected is set before disposal, which also signals DisconnectedEvent
                    // and clears the screen through the state-change handler.
                    this.ConnectionHelper.State = ConnectionState.Disconnected;

                    // SOL 切断
                    this.DisposeSOL();

                    // ハンドリング
                    bool fshutdown = SolConsoleUtility.ExceptionHandling(ex, out message);
                    // The text from ExceptionHandling is used as a format string whose placeholder
                    // takes the machine name; fshutdown says whether the console should exit.
                    message = string.Format(message, this.Arguments.MachineName);

                    // ダイアログ表示は OnExceptionOccurred のスレッド内ではできないので処理を分ける
                    Action dialogAct = () =>
                    {
                        // MessageBox.Show is modal, so the status line and any shutdown wait until
                        // the user presses OK.
                        MessageBox.Show(message, "SOL Console Message", MessageBoxButton.OK);
                    };
                    dialogAct();

                    // ビューワエラー内容表示
                    this.SetStatus(message);

                    // コンソールシャットダウン
                    if (fshutdown)
                    {
                        // The whole application exits, not just this window.
                        Application.Current.Shutdown();
                    }
                });
        }

        /// <summary>
        /// SOLを破棄する
        /// </summary>
        protected void DisposeSOL()
        {
            logger.Trace("Disposing SOL.");

            // The lock keeps disposal from overlapping InputMessage calls on other threads;
            // nulling the field makes later calls do nothing.
            lock (this.lockObject)
            {
                if (this.SolHandler != null)
                {
                    this.SolHandler.Dispose();
                    this.SolHandler = null;
                }
            }
        }

        /// <summary>
        /// メッセージを受け取った時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        protected void OnReceiveMessage(object sender, MessageReceivedEventArgs e)
        {
            // Raw bytes from the handler, escape sequences included, are passed to the terminal
            // buffer unchanged.
            byte[] bin = e.Message;

            // データをターミナルバッファに書き込む
            this.term.Write(bin);

            // 画面を描く
            this.DrawScreen();
        }

        /// <summary>
        /// テキストが入力された時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        /// <remarks>
        /// テキストボックスにプレビューテキスト入力イベントを追加しているので
        /// このイベントからテキストが送信される。システムの入力テキストはテキストボックスに
        /// 書き込まれないのでここから送信しないと文字化けする - VP509-131
        /// </remarks>
        private void SolTextInput(object sender, TextCompositionEventArgs e)
        {
            // 半角スペースを入力すると、半角スペースが二個連続で入力される問題に対応するhack - VP509-131
            if (e.Text == string.Empty && e.SystemText == " ")
            {
                // A space already goes out from OnKeyEvent through OneKeyDictionary, so this
                // composition returns without sending, which avoids a second space.
                return;
            }

            // テキストボックスには書き込まない
            e.Handled = true;
            // Handled is already true, so text typed while not connected is dropped and never
            // reaches the box.
            if (!this.ConnectionHelper.IsConnected)
            {
                return;
            }

            lock (this.lockObject)
            {
                // The handler is checked again under the lock because a worker may have disposed
                // it after the state check.
                if (this.SolHandler == null)
                {
                    return;
                }

                // Text is sent UTF-8 encoded: "a" becomes the single byte 0x61, while a non-ASCII
                // character becomes several bytes.
                this.SolHandler.InputMessage(Encoding.UTF8.GetBytes(e.Text));
            }
        }

        /// <summary>
        /// プロセスキーイベントが発生したときの処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void OnKeyEvent(object sender, KeyEventArgs e)
        {
            // プレビューキーイベントでキーイベントを送る
            bool isShift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            // Modifiers come from the global Keyboard state, not from the event arguments.
            bool isControl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            bool isAlt = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;

            // アプリケーションの特殊キーの除去 - VP509-133
            if (SystemShortCutSet.Contains(new ShortCutKey(isAlt, isShift, isControl, e.Key))
                || SystemShortCutSet.Contains(new ShortCutKey(isAlt, isShift, isControl, e.SystemKey)))
            {
                // These combinations return without Handled, so the window keeps its normal
                // behavior for them. Both Key and SystemKey are checked because with Alt held WPF
                // reports the real key in SystemKey.
                return;
            }

            // テキストボックスには書き込まない - VP509-131
            if (!this.ConnectionHelper.IsConnected)
            {
                // Marking the key handled stops it from editing the console box while no session
                // is connected.
                e.Handled = true;
                return;
            }

            // Keys the IME is composing are left to PreviewTextInput, which sends the finished
            // text through SolTextInput.
            if (e.Key == Key.ImeProcessed)
            {
                return;
            }

            // プレビューテキスト入力イベントに任せる
            byte[] bin = null;

            // Ctrl+Alt combinations are logged and swallowed without sending anything.
            if (isControl)
            {
                if (isAlt)
                {
                    logger.Info("Alt + Ctrl key is not supported. Mod = {0}, Key = {1}", Keyboard.Modifiers, e.Key);
                    e.Handled = true;
                    return;
                }
            }

            if (isControl)
            {
                // Pressing Ctrl by itself produces no code.
                if (e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl)
                {
                    if (e.Key == Key.Space)
                    {
                        // Ctrl+Space sends NUL.
                        bin = new byte[] { 0x00 };
                    }
                    else if (!isShift && CtrlCodeCharDictionary.ContainsKey(e.Key))
                    {
                        // Without Shift, the OEM bracket and backslash keys map to codes 0x1B to
                        // 0x1D; with Shift, the next branch maps two more keys to 0x1E and 0x1F.
                        bin = new byte[] { CtrlCodeCharDictionary[e.Key] };
                    }
                    else if (isShift && CtrlCodeCharShiftDictionary.ContainsKey(e.Key))
                    {
                        bin = new byte[] { CtrlCodeCharShiftDictionary[e.Key] };
                    }
                    else
                    {
                        // Key.A to Key.Z are consecutive in the enum, so Ctrl+C gives 2+1 = 3,
                        // sent as 0x03. Keys outside A..Z fall outside 1 to 26 and send nothing.
                        int line = (int)e.Key - (int)Key.A + 1;
                        if (line >= 1 &&
                            line <= 26)
                        {
                            bin = new byte[] { (byte)line };
                        }
                    }
                }
            }
            else if (isAlt)
            {
                // With Alt, the letter arrives in SystemKey; Alt+X sends ESC, '}' and 'X'.
                if (e.SystemKey != Key.LeftAlt && e.SystemKey != Key.RightAlt)
                {
                    byte key = (byte)(e.SystemKey - Key.A + (byte)'A');
                    bin = new byte[] { 0x1b, (byte)'}', key };
                }
            }
            else if (OneKeyDictionary.ContainsKey(e.Key))
            {
                // Plain keys use the table; Up sends ESC '[' 'A'.
                bin = OneKeyDictionary[e.Key];
            }
            else if (OneKeyDictionary.ContainsKey(e.SystemKey))
            {
                // The SystemKey lookup catches keys WPF reports as system keys without Alt, such
                // as F10.
                bin = OneKeyDictionary[e.SystemKey];
            }

            // Only keys that produced bytes are marked handled; other keys, such as printable
            // characters, go on to text input and are sent by SolTextInput.
            if (bin != null)
            {
                e.Handled = true;
                lock (this.lockObject)
                {
                    // Handled is already set, so the key is swallowed even when there is no
                    // handler to send it to.
                    if (this.SolHandler == null)
                    {
                        return;
                    }

                    this.SolHandler.InputMessage(bin);
                }
            }
        }

        /// <summary>
        /// Send Resetボタンがおされた時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void SendReset_Clicked(object sender, RoutedEventArgs e)
        {
            logger.Debug("Send Reset clicked.");

            // Reset is sent only while connected, and under the lock so the handler cannot be
            // disposed mid-call.
            if (!this.ConnectionHelper.IsConnected)
            {
                return;
            }
            lock (this.lockObject)
            {
                if (this.SolHandler != null)
                {
                    //エスケープシーケンスをSOLHandlerに送信する
                    this.SolHandler.InputMessage(new byte[] { 0x1b, (byte)'R', 0x1b, (byte)'r', 0x1b, (byte)'R' });
                }
            }
        }

        /// <summary>
        /// Connectボタンがおされた時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void Connect_Clicked(object sender, RoutedEventArgs e)
        {
            logger.Debug("Connect clicked.");
            // ConnectAsync applies its own CanConnect check, so a click in the wrong state does
            // nothing.
            this.ConnectAsync();
        }

        /// <summary>
        /// Reconnectボタンがおされた時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void Reconnect_Clicked(object sender, RoutedEventArgs e)
        {
            logger.Debug("Reconnect clicked.");
            // Connected or connecting sessions are closed first, then connected again.
            this.ReconnectAsync();
        }

        /// <summary>
        /// Disconnectボタンがおされた時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void Disconnect_Clicked(object sender, RoutedEventArgs e)
        {
            logger.Debug("Disconnect clicked.");
            // Disposal happens on a pool thread; the click returns at once.
            this.DisconnectAsync();
        }

        /// <summary>
        /// Informationボタンがおされた時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void Information_Clicked(object sender, RoutedEventArgs e)
        {
            // バージョン情報
            logger.Info("Information clicked.");
            // The about dialog lists the target address and the assembly version of the IPMI
            // client library.
            this.ProductInfo.ShowAboutDialog(
                this,
                new OrderedDictionary()
                {
                    { Gui.Properties.Resources.Label_Address, this.Arguments.HostName },
                    { Properties.Resources.Label_IpmiClientVersion, this.GetIpmiClientVersion() },
                });
        }

        /// <summary>
        /// ShowLogボタンがおされた時の処理
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void ShowLog_Clicked(object sender, RoutedEventArgs e)
        {
            // The log window gets a snapshot of the terminal buffer's history taken at the moment
            // of the click.
            logger.Debug("ShowLog clicked.");

            // ログ取得箇所の修正 - VP509-136
            LogWindow logWindow = new LogWindow(this.term.GetHistory());
            logWindow.Owner = this;
            // The machine name is appended so several console windows can be told apart.
            logWindow.Title += "(" + this.Arguments.MachineName + ")";

            // Modal, owned by this window; incoming data keeps being written to the buffer
            // meanwhile.
            logWindow.ShowDialog();
        }

        /// <summary>
        /// ツールバーを更新する
        /// </summary>
        private void UpdateToolbar()
        {
            // 非同期でUIを更新する
            this.Dispatcher.BeginInvoke(
                () =>
                {
                    // Each button's enablement is computed when the dispatched action runs, so it
                    // reflects the state at that moment rather than when UpdateToolbar was called.
                    this._Connect.IsEnabled = this.CanConnectButtonExecute();
                    // Reconnect and Disconnect share the CanDisconnect rule, so they are always
                    // enabled together.
                    this._Reconnect.IsEnabled = this.CanReconnectButtonExecute();
                    this._Disconnect.IsEnabled = this.CanDisconnectButtonExecute();
                    this._SendReset.IsEnabled = this.CanSendResetButtonExecute();
                    this._ShowLog.IsEnabled = this.CanShowLogButtonExecute();
                    this._Information.IsEnabled = this.CanInformationButtonExecute();
                });
        }
        #endregion

        #region Enable/Disable Button
        /// <summary>
        /// 接続ボタンが活性化しているかどうか返す
        /// </summary>
        /// <returns>活性化しているかどうか</returns>
        private bool CanConnectButtonExecute()
        {
            // Enabled only when ConnectionStateHelper permits a new connection.
            return this.ConnectionHelper.CanConnect;
        }

        /// <summary>
        /// 再接続ボタンが活性化しているかどうか返す
        /// </summary>
        /// <returns>活性化しているかどうか</returns>
        private bool CanReconnectButtonExecute()
        {
            // Same rule as Disconnect: reconnecting starts by disconnecting.
            return this.ConnectionHelper.CanDisconnect;
        }

        /// <summary>
        /// 切断ボタンが活性化しているかどうか返す
        /// </summary>
        /// <returns>活性化しているかどうか</returns>
        private bool CanDisconnectButtonExecute()
        {
            return this.ConnectionHelper.CanDisconnect;
        }

        /// <summary>
        /// SendResetボタンが活性化しているかどうか返す
        /// </summary>
        /// <returns>活性化しているかどうか</returns>
        private bool CanSendResetButtonExecute()
        {
            // Send Reset is usable only in the Connected state.
            return this.ConnectionHelper.IsConnected;
        }

        /// <summary>
        /// ShowLogボタンが活性化しているかどうか返す
        /// </summary>
        /// <returns>活性化しているかどうか</returns>
        private bool CanShowLogButtonExecute()
        {
            //常時表示可能に変更 - VP509-134
            return true;
        }

        /// <summary>
        /// Informationボタンが活性化しているかどうか返す
        /// </summary>
        /// <returns>活性化しているかどうか</returns>
        private bool CanInformationButtonExecute()
        {
            // The about dialog needs no connection.
            return true;
        }
        #endregion

        #region Update UI
        /// <summary>
        /// ステータスバーにメッセージを追加し、テキストバッファを更新する。
        /// </summary>
        /// <param name="status">ステータスバー上に表示させるテキスト</param>
        private void SetStatus(string status)
        {
            // 非同期でUIを更新する
            this.Dispatcher.BeginInvoke(
                () =>
                {
                    // The tooltip repeats the text so a long message cut off in the status bar can
                    // still be read.
                    this._StatusText.Content = status;
                    this._StatusText.ToolTip = status;
                });
        }

        /// <summary>
        /// 画面の描画と同時に、キャレットを描く
        /// </summary>
        private void DrawScreen()
        {
            // Invoke is synchronous, so a thread delivering received data waits here until the
            // screen and caret have been updated.
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    // The paragraph is rebuilt from the buffer first, because the caret search
                    // below walks the freshly drawn text.
                    this.term.UpdateParagraph();

                    //キャレットの位置指定
                    int idx = this.term.CalcCellIndex(this.term.CursorPos.X, this.term.CursorPos.Y);

                    // ワイド文字によるキャレット表示位置のズレ対応 - VP509-138
                    int length = Math.Max(Math.Min(idx, this.term.Cells.Length), 0);
                    // A cell holding a character at or above 0x100 counts as two cells but is one
                    // character in the document, so the target shrinks by one and the next cell is
                    // skipped. Example: cursor at cell 5, with a wide character in cells 0 and 1,
                    // gives idx 4.
                    for (int i = 0; i < length; i++)
                    {
                        if (this.term.Cells[i].Char >= 0x100)
                        {
                            idx--;
                            i++;
                        }
                    }

                    // The pointer walks forward from the start of the document, counting each step
                    // that sits in front of text, until it has passed idx characters.
                    int foundIdx = 0;
                    TextPointer pos = this.SolTextBox.Document.ContentStart;

                    // ワイド文字によるキャレット表示位置のズレ対応 - VP509-138
                    while (foundIdx < idx)
                    {
                        pos.GetPointerContext(LogicalDirection.Forward);
                        if (pos.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                        {
                            foundIdx++;
                        }

                        //次のPointerを取得する前に、可能であれば、現在位置が一致判定できるオブジェクトを保存しておく - VP509-140
                        TextPointer prevpos = pos;
                        // At the end of the document SafeIncrementTextPointer returns the same
                        // pointer, which the check below uses to stop the loop.
                        pos = SafeIncrementTextPointer(pos, 1);

                        if (pos.Equals(prevpos))
                        {
                            // 直前のカーソルが前回と同じ場合は増やしても無駄（圧倒的にページの外である場合もあり得るのでTextPosition.Equalsではなく参照一致判定）
                            break;
                        }
                    }

                    // For column 0 on any row but the first, the pointer moves three more
                    // positions so the caret is not drawn inside the preceding line break; the
                    // move is clamped at the document end.
                    if (this.term.CursorPos.X == 0
                        && this.term.CursorPos.Y != 0)
                    {
                        // Startと同じ位置にポインターがあると<LF>内に表示されてしまう（Startは<LF>の外にあるのに）ので、設定されていなければ、（ほとんどないと思うが）ずらす - VP509-140
                        pos = SafeIncrementTextPointer(pos, 3);
                    }

                    // Setting CaretPosition also moves the caret's insertion point in the box.
                    this.SolTextBox.CaretPosition = pos;

                    this.InvalidateVisual();
                }));
        }
        #endregion

        #region that
        /// <summary>
        /// Resets the terminal buffer and then redraws, which leaves an empty console on screen.
        /// </summary>
        private void ClearScreen()
        {
            this.term.Init();
            this.DrawScreen();
        }

        private Version GetIpmiClientVersion()
        {
            // Reports the assembly version of the library that contains PimIpmiClient.
            return SystemInfo.GetAssemblyVersion(typeof(PimIpmiClient));
        }
        #endregion

        #region Context Menu Opened
        /// <summary>
        /// コンテキストメニュー「編集」のポップアップ。
        /// 選択されているテキストボックスによって動作を変更する
        /// </summary>
        /// <param name="sender">入力したオブジェクト</param>
        /// <param name="e">入力イベント</param>
        private void cxm_Opened(object sender, RoutedEventArgs e)
        {
            //Copy
            if (string.IsNullOrEmpty(this.SolTextBox.Selection.Text))
            {
                // Copy is offered only when the box has a non-empty selection.
                this.cxmItemCopy.IsEnabled = false;
            }
            else
            {
                this.cxmItemCopy.IsEnabled = true;
            }

            // Paste is offered only when the clipboard holds text.
            if (Clipboard.ContainsText())
            {
                this.cxmItemPaste.IsEnabled = true;
            }
            else
            {
                this.cxmItemPaste.IsEnabled = false;
            }
        }

        /// <summary>
        /// コピーボタンが押された時
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void cxmItemCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copyだったらそのまま動作させる
            logger.Debug("Context menu's copy is clicked.");
            // Copies the selected console text to the clipboard; nothing is sent to the target.
            this.SolTextBox.Copy();
        }

        /// <summary>
        /// 貼り付けボタンが押された時
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void cxmItemPaste_Click(object sender, RoutedEventArgs e)
        {
            // ペースト設定
            logger.Debug("Context menu's paste is clicked.");

            // Clipboard calls can throw, for example when another process holds the clipboard; the
            // exception is logged and the paste is dropped.
            try
            {
                //クリップボードにテキスト系が入っていたらSolHandlerに送信する
                if (Clipboard.ContainsText())
                {
                    string text = Clipboard.GetText();
                    lock (this.lockObject)
                    {
                        if (this.SolHandler != null)
                        {
                            // Pasted text goes out as UTF-8 bytes in one InputMessage call; unlike
                            // typed input, only a null handler stops it, not the connection state.
                            this.SolHandler.InputMessage(Encoding.UTF8.GetBytes(text));
                        }
                    }
                }
            }
            catch (Exception pex)
            {
                logger.Exception(pex, "cannot paste text data from the clipboard.");
            }
        }

        /// <summary>
        /// コンソール表示部でのドラッグによる文字移動を禁ずる
        /// DragMoveイベント
        /// </summary>
        /// <param name="sender">呼出元</param>
        /// <param name="e">引数</param>
        private void OnCopy(object sender, DataObjectCopyingEventArgs e)
        {
            // Only drag-and-drop copies are cancelled; keyboard and menu copies go ahead.
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// ポインターの値がRangeを超えている場合でも、
        /// ドキュメントの最後を示すPointerを返すPointerやGetPointerAtOffsetメソッドです。
        /// 不正なPointerへの値代入によるExceptionの回避
        /// </summary>
        /// <param name="pos">更新対象のTextPointer</param>
        /// <param name="offset">ポインタの値の増減量</param>
        /// <returns>戻り値</returns>
        private static TextPointer SafeIncrementTextPointer(TextPointer pos, int offset)
        {
            var curpos = pos;
            // GetPositionAtOffset returns null when the offset would move past either end of the
            // document.
            var newpos = pos.GetPositionAtOffset(offset);

            // Returning the original pointer instead of null lets callers detect the end by
            // comparing with the pointer they passed in.
            if (newpos == null)
            {
                // 次のポインターが存在しない場合は戻せないのでそのまま返す
                return curpos;
            }
            else
            {
                return newpos;
            }
        }
        #endregion

        #region Another Function
        /// <summary>
        /// フォント未設定対策・・フォント未設定だと、RenderOptions.SetEdgeModeが動作するのでフォント選択する
        /// </summary>
        private void SelectFont()
        {
            // The FontFamily set on the box is compared with each installed system font family.
            var fontname = this.SolTextBox.FontFamily;
            foreach (var font in System.Windows.Media.Fonts.SystemFontFamilies)
            {
                if (font.Equals(fontname))
                {
                    //フォントが存在するならそのまま返す
                    logger.Debug("MS Gothic Font is installed.");
                    return;
                }
            }

            // When it is not installed, the box falls back to the WPF composite font "Global
            // Monospace".
            this.SolTextBox.FontFamily = new FontFamily("Global Monospace");

            //別フォント使用時、Edgeがスムーズになり文字がぼやけるのでアンチエイリアス解除
            RenderOptions.SetEdgeMode(this.SolTextBox, EdgeMode.Aliased);
            // The fallback family is logged so the substitution can be seen in the log.
            logger.Info("Use alternate font. {0}", this.SolTextBox.FontFamily);
        }
        #endregion
    }
}
