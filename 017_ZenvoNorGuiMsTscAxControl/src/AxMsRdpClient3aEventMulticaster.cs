/*
 * Receives callbacks from the remote desktop control through the IMsTscAxEvents interface and
 * forwards each one to the owning AxMsRdpClient3a wrapper as a .NET event. Each handler wraps its
 * arguments in an event-args object, or a new plain EventArgs when the callback has no parameters
 * at all, and calls the matching Raise method on the parent, passing the parent as the sender.
 * Three callbacks have out parameters: OnConfirmClose, OnReceivedTSPublicKey and
 * OnAutoReconnecting. For these, the handler reads the answer back from the same args object after
 * the Raise call returns, so subscribers on the parent decide what goes back to the control. The
 * single parent reference, set in the constructor, is the only state the handlers share.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    using System;
    using System.Runtime.InteropServices;



    /// <summary>
    /// イベントデリゲートを呼び出すサポートを追加するビルトイン インターフェイス IMsTscAxEvents に対するイベント多重化サポートを提供するクラスです。このクラスを継承しないでください。
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient3aEventMulticaster : global::ZenvoNor.Gui.MsTscAxControl.Interop.IMsTscAxEvents
    {
        /// <summary>
        /// Assigned only in the constructor and dereferenced by every handler, so a null parent
        /// makes each callback throw NullReferenceException when it runs, not when the instance is
        /// built.
        /// </summary>
        private AxMsRdpClient3a parent;

        /// <summary>
        /// Stores the wrapper whose Raise methods receive the forwarded events; nothing else is
        /// initialised here.
        /// </summary>
        public AxMsRdpClient3aEventMulticaster(AxMsRdpClient3a parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// A new EventArgs instance is built for each call, so no args object is reused between
        /// events.
        /// </summary>
        public virtual void OnConnecting()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnConnecting(parent, eventInstance);
        }

        public virtual void OnConnected()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnConnected(parent, eventInstance);
        }

        public virtual void OnLoginComplete()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnLoginComplete(parent, eventInstance);
        }

        /// <summary>
        /// The disconnect reason code is copied unchanged into the args object, without mapping or
        /// validation.
        /// </summary>
        public virtual void OnDisconnected(int discReason)
        {
            IMsTscAxEvents_OnDisconnectedEvent eventInstance = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(parent, eventInstance);
        }

        public virtual void OnEnterFullScreenMode()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(parent, eventInstance);
        }

        public virtual void OnLeaveFullScreenMode()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(parent, eventInstance);
        }

        /// <summary>
        /// The channel name and data strings are passed through as received, so null or empty
        /// values reach subscribers untouched.
        /// </summary>
        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            IMsTscAxEvents_OnChannelReceivedDataEvent eventInstance = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(parent, eventInstance);
        }

        public virtual void OnRequestGoFullScreen()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnRequestGoFullScreen(parent, eventInstance);
        }

        public virtual void OnRequestLeaveFullScreen()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnRequestLeaveFullScreen(parent, eventInstance);
        }

        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent eventInstance = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(parent, eventInstance);
        }

        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent eventInstance = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(parent, eventInstance);
        }

        /// <summary>
        /// Width and height go into the args in that order, so for a 1920 by 1080 desktop
        /// subscribers see width 1920 and height 1080.
        /// </summary>
        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent eventInstance = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(parent, eventInstance);
        }

        public virtual void OnIdleTimeoutNotification()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(parent, eventInstance);
        }

        public virtual void OnRequestContainerMinimize()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(parent, eventInstance);
        }

        /// <summary>
        /// The args are built with no input. The out value is whatever pfAllowClose holds once all
        /// subscribers have run, so the last subscriber that sets it decides the result.
        /// </summary>
        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            IMsTscAxEvents_OnConfirmCloseEvent eventInstance = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(parent, eventInstance);
            // Must come after the Raise call. Reading it earlier would return the value from
            // before subscribers ran and lose their decision. It also fulfils the C# rule that an
            // out parameter is assigned before the method returns.
            pfAllowClose = eventInstance.pfAllowClose;
        }

        /// <summary>
        /// The public key string goes to subscribers, and pfContinueLogon is read back after they
        /// return, so the logon continues or stops according to what they set.
        /// </summary>
        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent eventInstance = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(parent, eventInstance);
            pfContinueLogon = eventInstance.pfContinueLogon;
        }

        /// <summary>
        /// Both the disconnect reason and the attempt count reach subscribers. For example, a third
        /// retry arrives with attemptCount 3. The continue state they leave in the args is returned
        /// through pArcContinueStatus.
        /// </summary>
        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out ZenvoNor.Gui.MsTscAxControl.Interop.AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent eventInstance = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(parent, eventInstance);
            pArcContinueStatus = eventInstance.pArcContinueStatus;
        }

        public virtual void OnAuthenticationWarningDisplayed()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(parent, eventInstance);
        }

        public virtual void OnAuthenticationWarningDismissed()
        {
            System.EventArgs eventInstance = new System.EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(parent, eventInstance);
        }

        /// <summary>
        /// The program name, result value and executable flag are passed together in one args
        /// object, in the order received.
        /// </summary>
        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, ZenvoNor.Gui.MsTscAxControl.Interop.RemoteProgramResult lError, bool vbIsExecutable)
        {
            IMsTscAxEvents_OnRemoteProgramResultEvent eventInstance = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, eventInstance);
        }

        /// <summary>
        /// The uint display information is forwarded unchanged alongside the displayed flag.
        /// </summary>
        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent eventInstance = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(parent, eventInstance);
        }

        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent eventInstance = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(parent, eventInstance);
        }

        public virtual void OnFocusReleased(int iDirection)
        {
            IMsTscAxEvents_OnFocusReleasedEvent eventInstance = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(parent, eventInstance);
        }

        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent eventInstance = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(parent, eventInstance);
        }

        /// <summary>
        /// The relative-mouse flag is forwarded as is, so subscribers get the new input mode
        /// directly from the control.
        /// </summary>
        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent eventInstance = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(parent, eventInstance);
        }
    }
}
