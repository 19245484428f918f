/*
 * Receives connection, display, authentication and remote-program notifications through the
 * IMsTscAxEvents interface and turns each one into a call on the owning
 * AxMsRdpClient6NotSafeForScripting control. Every callback packs its arguments into an
 * event-arguments object, or a plain EventArgs when it has none, and passes it to the matching
 * RaiseOnOn method with the parent as sender. Three callbacks have out parameters, and for these
 * the answer is read back from the same object after the Raise call returns. Handlers therefore
 * give their answer by changing the arguments they receive. The only state is the parent reference
 * set at construction.
 */
using System;
using System.Runtime.InteropServices;
using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// Defines the event multicaster.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient6NotSafeForScriptingEventMulticaster : IMsTscAxEvents
    {
        /// <summary>
        /// The control whose RaiseOnOn methods receive every forwarded notification. It is also
        /// passed as the sender, so handlers see the control rather than this multicaster.
        /// </summary>
        private AxMsRdpClient6NotSafeForScripting parent;

        /// <summary>
        /// The parent is not checked for null here, so a null parent only fails later, with a
        /// NullReferenceException on the first callback that arrives.
        /// </summary>
        public AxMsRdpClient6NotSafeForScriptingEventMulticaster(AxMsRdpClient6NotSafeForScripting parent)
        {
            this.parent = parent;
        }

        public virtual void OnConnecting()
        {
            // Callbacks that carry no data still create a new EventArgs each time rather than
            // sharing one instance.
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnConnecting(parent, e);
        }

        public virtual void OnConnected()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnConnected(parent, e);
        }

        public virtual void OnLoginComplete()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnLoginComplete(parent, e);
        }

        public virtual void OnDisconnected(int discReason)
        {
            // The disconnect reason is forwarded as the raw integer it arrived as, with no mapping
            // or validation here.
            IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(parent, e);
        }

        public virtual void OnEnterFullScreenMode()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(parent, e);
        }

        public virtual void OnLeaveFullScreenMode()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(parent, e);
        }

        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            // The channel name and the data string both go through unchanged and in the order
            // received.
            IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(parent, e);
        }

        public virtual void OnRequestGoFullScreen()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnRequestGoFullScreen(parent, e);
        }

        public virtual void OnRequestLeaveFullScreen()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnRequestLeaveFullScreen(parent, e);
        }

        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(parent, e);
        }

        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(parent, e);
        }

        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(parent, e);
        }

        public virtual void OnIdleTimeoutNotification()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(parent, e);
        }

        public virtual void OnRequestContainerMinimize()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(parent, e);
        }

        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            // The arguments object is built before raising so that handlers have somewhere to
            // write their decision.
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(parent, e);
            // This is read only after RaiseOnOnConfirmClose returns. It holds the last value
            // handlers left, or whatever the object held to begin with if no handler changed it.
            pfAllowClose = e.pfAllowClose;
        }

        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(parent, e);
            // This follows the OnConfirmClose pattern: the logon decision comes back through the
            // arguments object once the raise has finished.
            pfContinueLogon = e.pfContinueLogon;
        }

        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(parent, e);
            // The continue state left by handlers is returned to the caller. Here disconnectReason
            // and attemptCount are only inputs.
            pArcContinueStatus = e.pArcContinueStatus;
        }

        public virtual void OnAuthenticationWarningDisplayed()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(parent, e);
        }

        public virtual void OnAuthenticationWarningDismissed()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(parent, e);
        }

        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            // The result code already arrives typed as RemoteProgramResult and is stored as it is,
            // together with the program string and the executable flag.
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, e);
        }

        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            // The display information keeps its unsigned type all the way into the event object.
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
        }

        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(parent, e);
        }

        public virtual void OnFocusReleased(int iDirection)
        {
            IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(parent, e);
        }

        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(parent, e);
        }

        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            // As in every other callback, the raise runs inside this call, before it returns to
            // the interface caller.
            parent.RaiseOnOnMouseInputModeChanged(parent, e);
        }
    }
}
