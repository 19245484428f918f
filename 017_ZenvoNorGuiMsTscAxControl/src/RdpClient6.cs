/*
 * Wraps the Remote Desktop ActiveX control in a Windows Forms user control and configures it for a
 * connection. A caller gets an instance through CreateRdpClient. It then pushes the target and
 * credentials with SetEndPoint, and the display and hotkey settings with SetConfig. Both setup
 * methods write into the same hosted control, partly through its advanced settings objects and
 * partly through the non-scriptable interface returned by Ocx. Failures from the COM layer are
 * rethrown as the two exception types declared at the end.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;
using ZenvoNor.Gui.Helper;
using ZenvoNor.Gui.MsTscAxControl.Interop;
using ZenvoNor.Gui.Natives;
using System;
using System.Collections.Generic;
 
namespace ZenvoNor.Gui.MsTscAxControl
{
    public class RdpClient6 : UserControl
    {
        private const string HyperVAuthenticationServiceClass = "Microsoft Virtual Console Service";

        /// <summary>
        /// Scan codes are looked up once per process and reused by SendCtrlAltDelete.
        /// </summary>
        private static readonly int ScanCodeCtrl = KeyHelper.ScanCodeFromKey(Key.RightCtrl);
        private static readonly int ScanCodeAlt = KeyHelper.ScanCodeFromKey(Key.RightAlt);
        private static readonly int ScanCodeDel = KeyHelper.ScanCodeFromKey(Key.Delete);

        private static readonly Version RdpControlVersion61 = new Version(6, 1);
        /// <summary>
        /// Keys hold only major.minor.build of the control's reported version, and values are the
        /// strings returned by ConnectionVersion.
        /// </summary>
        private static readonly Dictionary<Version, string> ControlVersionMapping = new Dictionary<Version, string>
        {
            { new Version(6, 0, 6001), "6.1" },
            { new Version(6, 0, 6002), "6.1" },
            { new Version(6, 1, 7600), "7.0" },
            { new Version(6, 1, 7601), "7.1" },
            { new Version(6, 2, 9200), "8.0" },
            { new Version(6, 3, 9600), "8.1" },
        };

        private IContainer components;
        private AxMsRdpClient6NotSafeForScripting rdp;

        public AxMsRdpClient6NotSafeForScripting Rdp
        {
            get { return this.rdp; }
        }

        /// <summary>
        /// The cast runs on every access and reaches the control's non-scriptable interface. That
        /// interface carries settings the Ax wrapper does not expose, such as the clear-text
        /// password.
        /// </summary>
        private IMsRdpClientNonScriptable3 Ocx
        {
            get { return (IMsRdpClientNonScriptable3)this.Rdp.GetOcx(); }
        }

        public string ConnectionVersion
        {
            get
            {
                // The revision part is dropped before lookup, so 6.1.7601.17514 becomes 6.1.7601
                // and maps to "7.1". Any build not in the table, for example 10.0.x, yields null.
                var full = this.ControlVersion;

                var major_minor_build = new Version(full.Major, full.Minor, full.Build);

                string v;
                return (ControlVersionMapping.TryGetValue(major_minor_build, out v))
                    ? v
                    : null;
            }
        }

        public Version ControlVersion
        {
            get { return new Version(this.Rdp.Version); }
        }

        public int RdpExtendedDisconnectReason
        {
            get { return (int)this.Rdp.ExtendedDisconnectReason; }
        }

        /// <summary>
        /// The constructor builds the ActiveX control in InitializeComponent, so a COMException
        /// raised there is reported as an unsupported control version.
        /// </summary>
        public static RdpClient6 CreateRdpClient()
        {
            try
            {
                return new RdpClient6();
            }
            catch(COMException ex)
            {
                throw new RdpControlInvalidVersionException("RDC 6.1 or later required.", ex);
            }
        }

        private RdpClient6()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// 接続エンドポイントの情報を流し込む
        /// </summary>
        public void SetEndPoint(IRdpEndPoint endPoint)
        {
            // Server and port go in first. Domain, user name and password are copied only when
            // non-null, and the Hyper-V settings are then applied on every call whatever the
            // endpoint holds.
            this.SetupBasicEndPoint(endPoint);
            this.SetupBasicCredentials(endPoint);
            this.SetupHyperVCredentials(endPoint);
            this.SetupHyperVEndPoint(endPoint);
        }

        private void SetupBasicCredentials(IRdpEndPoint endPoint)
        {
            if(endPoint.Domain != null)
                Rdp.Domain = endPoint.Domain;
            if(endPoint.UserName != null)
                Rdp.UserName = endPoint.UserName;
            if(endPoint.ClearPassword != null)
                this.Ocx.ClearTextPassword = endPoint.ClearPassword;
        }

        private void SetupHyperVCredentials(IRdpEndPoint endPoint)
        {
            // The Hyper-V service class is paired with authentication level zero, which lets the
            // connection proceed without server authentication.
            this.Rdp.AdvancedSettings7.AuthenticationServiceClass = RdpClient6.HyperVAuthenticationServiceClass;
            this.Rdp.AdvancedSettings7.AuthenticationLevel = 0u;
            this.Ocx.EnableCredSspSupport = true;

            try
            {
                // Setting this property can raise ArgumentException, and that case is reported to
                // the caller as CredSSP being unavailable.
                this.Ocx.NegotiateSecurityLayer = false;
            }
            catch(ArgumentException ex)
            {
                throw new CredSspNotAvailableException("CredSSP not available.", ex);
            }
        }

        private void SetupBasicEndPoint(IRdpEndPoint endPoint)
        {
            this.Rdp.Server = endPoint.TargetAddress.ToString();
            this.Rdp.AdvancedSettings2.RDPPort = endPoint.PortNo;
        }

        private void SetupHyperVEndPoint(IRdpEndPoint endPoint)
        {
            // The endpoint's TargetId is passed to the control as text through PCB.
            this.Rdp.AdvancedSettings7.PCB = endPoint.TargetId.ToString();
        }
        
        /// <summary>
        /// 接続設定情報を流し込む
        /// </summary>
        public void SetConfig(IConnectionConfig config)
        {
            this.Rdp.FullScreen = false;

            this.Rdp.AdvancedSettings.ContainerHandledFullScreen = 1;
            // The full control version is compared here, so 6.0.6002 falls below 6.1 and the pin
            // button setting is skipped.
            if (this.ControlVersion >= RdpControlVersion61)
                this.Rdp.AdvancedSettings6.ConnectionBarShowPinButton = false;
            
            this.Ocx.ConnectionBarText = config.ConnectionBarText;
            this.Rdp.AdvancedSettings7.allowBackgroundInput = 1;
            this.Rdp.AdvancedSettings2.SmartSizing = false;
            this.Rdp.AdvancedSettings2.minInputSendInterval = 20;

            // マウスポインタを相対モードに
            this.Rdp.AdvancedSettings7.RelativeMouseMode = true;

            // Wardenからの切断処理時に切断メッセージを出さないように
            this.Rdp.DisconnectedText = string.Empty;

            // A zero or negative timeout leaves the control's own value in place. Fractional
            // seconds are truncated, so 30.9 seconds becomes 30 and 0.5 seconds becomes 0.
            if(config.ConnectionTimeout.TotalSeconds > 0)
                this.Rdp.AdvancedSettings2.singleConnectionTimeout = (int)config.ConnectionTimeout.TotalSeconds;

            VirtualKey focusHotKey = config.VirtualKeyFocusRelease;
            // One configured key serves as both the left and the right focus-release hotkey.
            this.Rdp.AdvancedSettings7.HotKeyFocusReleaseLeft = (int)focusHotKey;
            this.Rdp.AdvancedSettings7.HotKeyFocusReleaseRight = (int)focusHotKey;
            this.Rdp.AdvancedSettings7.HotKeyFullScreen = (int)config.VirtualKeyFullScreen;
            this.Rdp.AdvancedSettings7.HotKeyCtrlAltDel = (int)config.VirtualKeyCtrlAltDel;
        }
        
        /// <summary>
        /// フォーカスを ActiveX へ移動
        /// </summary>
        public bool Focus()
        {
            return Rdp.Focus();
        }
        
        /// <summary>
        /// ActiveX へ CtrlAltDel キーシーケンスを送信する
        /// </summary>
        public void SendCtrlAltDelete()
        {
            // The six entries are paired by index. The first three press Ctrl, Alt and Delete, and
            // the last three, flagged true as key-up, release them in reverse order.
            this.Ocx.SendKeys(6,
                new[] { false,false,false, true, true, true },
                new[] { ScanCodeCtrl, ScanCodeAlt, ScanCodeDel, ScanCodeDel, ScanCodeAlt, ScanCodeCtrl });
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(RdpClient6));
            this.rdp = new ZenvoNor.Gui.MsTscAxControl.AxMsRdpClient6NotSafeForScripting();
            ((System.ComponentModel.ISupportInitialize)(this.rdp)).BeginInit();
            this.SuspendLayout();
            // 
            // rdp
            // 
            this.rdp.Enabled = true;
            this.rdp.Location = new System.Drawing.Point(0, 0);
            this.rdp.Margin = new System.Windows.Forms.Padding(0);
            this.rdp.Name = "rdp";
            this.rdp.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("rdp.OcxState")));
            this.rdp.Size = new System.Drawing.Size(640, 480);
            this.rdp.TabIndex = 0;
            // 
            // RdpClient6
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.rdp);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "RdpClient6";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.rdp)).EndInit();
            this.ResumeLayout(false);

        }
    }

    public class RdpControlInvalidVersionException : Exception
    {
        /// <summary>
        /// Raised by CreateRdpClient when the ActiveX control cannot be created.
        /// </summary>
        public RdpControlInvalidVersionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class CredSspNotAvailableException : Exception
    {
        /// <summary>
        /// Raised by SetEndPoint when the control rejects the security-layer setting.
        /// </summary>
        public CredSspNotAvailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
