/*
 * Receives the remote desktop ActiveX control's COM event callbacks and turns each one into a .NET
 * event on the AxMsRdpClient3NotSafeForScripting control it was built with. Every callback follows
 * the same path: it packs its COM arguments into an event-args object (a plain EventArgs when
 * there are none) and passes it to the matching RaiseOn method, with the control as sender. Three
 * callbacks also send an answer back to COM through an out parameter. They read that answer from
 * the args object after the RaiseOn call returns, so handlers decide it by setting a field on the
 * args. The only state is the parent reference, set once in the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM reaches this object
    /// only through the interfaces it implements, here IMsTscAxEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient3NotSafeForScriptingEventMulticaster : IMsTscAxEvents
    {
        /// <summary>
        /// Target of every forwarded callback and the sender handlers receive, so subscribers see
        /// the control rather than this sink. A null parent would make every callback throw
        /// NullReferenceException.
        /// </summary>
        private AxMsRdpClient3NotSafeForScripting parent;
    
        public AxMsRdpClient3NotSafeForScriptingEventMulticaster( AxMsRdpClient3NotSafeForScripting parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Callbacks without COM arguments create a new EventArgs on each call, so no args object
        /// is shared between raises.
        /// </summary>
        public virtual void OnConnecting()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnConnecting(this.parent, eventArgs);
        }
    
        public virtual void OnConnected()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnConnected(this.parent, eventArgs);
        }
    
        public virtual void OnLoginComplete()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnLoginComplete(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The disconnect reason code is forwarded as-is inside the args; it is not interpreted
        /// here.
        /// </summary>
        public virtual void OnDisconnected(int discReason)
        {
            IMsTscAxEvents_OnDisconnectedEvent eventArgs = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(this.parent, eventArgs);
        }
    
        public virtual void OnEnterFullScreenMode()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(this.parent, eventArgs);
        }
    
        public virtual void OnLeaveFullScreenMode()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(this.parent, eventArgs);
        }
    
        /// <summary>
        /// Channel name and payload reach handlers exactly as the control supplied them.
        /// </summary>
        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            IMsTscAxEvents_OnChannelReceivedDataEvent eventArgs = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(this.parent, eventArgs);
        }
    
        public virtual void OnRequestGoFullScreen()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnRequestGoFullScreen(this.parent, eventArgs);
        }
    
        public virtual void OnRequestLeaveFullScreen()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnRequestLeaveFullScreen(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The error code is wrapped unchanged; how the connection ends after a fatal error is left
        /// to the control and its handlers.
        /// </summary>
        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent eventArgs = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(this.parent, eventArgs);
        }
    
        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent eventArgs = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(this.parent, eventArgs);
        }
    
        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent eventArgs = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(this.parent, eventArgs);
        }
    
        public virtual void OnIdleTimeoutNotification()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(this.parent, eventArgs);
        }
    
        public virtual void OnRequestContainerMinimize()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The value returned to COM is whatever pfAllowClose holds once RaiseOnOnConfirmClose
        /// returns. A handler must set it during the raise, because setting it later has no effect.
        /// The read-back must stay after the raise.
        /// </summary>
        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            IMsTscAxEvents_OnConfirmCloseEvent eventArgs = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(this.parent, eventArgs);
            pfAllowClose = eventArgs.pfAllowClose;
        }
    
        /// <summary>
        /// The public key is forwarded to handlers, and pfContinueLogon is copied back after the
        /// raise, so a handler's choice during the event decides whether logon continues.
        /// </summary>
        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent eventArgs = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(this.parent, eventArgs);
            pfContinueLogon = eventArgs.pfContinueLogon;
        }
    
        /// <summary>
        /// Handlers see both the disconnect reason and the attempt count. The
        /// AutoReconnectContinueState they leave in the args is what COM receives, for example a
        /// different choice when attemptCount reaches some limit of their own.
        /// </summary>
        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent eventArgs = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(this.parent, eventArgs);
            pArcContinueStatus = eventArgs.pArcContinueStatus;
        }
    
        public virtual void OnAuthenticationWarningDisplayed()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(this.parent, eventArgs);
        }
    
        public virtual void OnAuthenticationWarningDismissed()
        {
            EventArgs eventArgs = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The program name, result and executable flag are bundled into one args object so that
        /// handlers get all three together.
        /// </summary>
        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            IMsTscAxEvents_OnRemoteProgramResultEvent eventArgs = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The uint display information is passed through untouched, with no range checking here.
        /// </summary>
        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent eventArgs = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(this.parent, eventArgs);
        }
    
        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent eventArgs = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The direction value is forwarded without translation.
        /// </summary>
        public virtual void OnFocusReleased(int iDirection)
        {
            IMsTscAxEvents_OnFocusReleasedEvent eventArgs = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(this.parent, eventArgs);
        }
    
        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent eventArgs = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(this.parent, eventArgs);
        }
    
        /// <summary>
        /// The mouse-mode flag is forwarded unchanged, so the sink keeps no record of the current
        /// mode.
        /// </summary>
        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent eventArgs = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(this.parent, eventArgs);
        }
    }
}
