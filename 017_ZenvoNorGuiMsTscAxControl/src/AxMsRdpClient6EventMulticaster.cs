/*
 * Receives the COM callbacks of the `Interop.IMsTscAxEvents` interface and forwards each one to
 * the owning `AxMsRdpClient6` by calling its matching `RaiseOnOn...` method, always passing that
 * parent as the sender. Callbacks with no data create a new `EventArgs`. Callbacks with data wrap
 * their arguments, unchanged, in the matching `IMsTscAxEvents_*Event` object. Three callbacks have
 * out parameters, and for them the answer is read back from the event object after the `Raise`
 * call returns, so handlers must set it synchronously. `ClassInterfaceType.None` stops COM from
 * getting a generated class interface, so only the implemented event interface is exposed.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenvoNor.Gui.MsTscAxControl
{
    // http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.classinterfacetype.aspx
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient6EventMulticaster : Interop.IMsTscAxEvents
    {
        /// <summary>
        /// Set once by the constructor and used by every callback, so a null parent makes the first
        /// callback throw `NullReferenceException`.
        /// </summary>
        private AxMsRdpClient6 parent;
        /// <summary>
        /// Must be given the control whose events it raises before the instance is handed to COM as
        /// the event sink.
        /// </summary>
        public AxMsRdpClient6EventMulticaster(AxMsRdpClient6 parent)
        {
            this.parent = parent;
        }
        virtual public void OnConnecting()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnConnecting(this.parent, e);
        }
        virtual public void OnConnected()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnConnected(this.parent, e);
        }
        virtual public void OnLoginComplete()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnLoginComplete(this.parent, e);
        }
        virtual public void OnDisconnected(int discReason)
        {
            // `discReason` is passed through as the raw integer the control reported, with no
            // mapping or validation here.
            IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(this.parent, e);
        }
        virtual public void OnEnterFullScreenMode()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(this.parent, e);
        }
        virtual public void OnLeaveFullScreenMode()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(this.parent, e);
        }
        virtual public void OnChannelReceivedData(string chanName, string data)
        {
            // The channel name and data are passed through as strings, so the receiver must know
            // which channel it expects.
            IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(this.parent, e);
        }
        virtual public void OnRequestGoFullScreen()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnRequestGoFullScreen(this.parent, e);
        }
        virtual public void OnRequestLeaveFullScreen()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnRequestLeaveFullScreen(this.parent, e);
        }
        virtual public void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(this.parent, e);
        }
        virtual public void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(this.parent, e);
        }
        /// <summary>
        /// `width` and `height` are forwarded as the control supplied them, with no range check.
        /// </summary>
        virtual public void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(this.parent, e);
        }
        virtual public void OnIdleTimeoutNotification()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(this.parent, e);
        }
        virtual public void OnRequestContainerMinimize()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(this.parent, e);
        }
        virtual public void OnConfirmClose(out bool pfAllowClose)
        {
            // The event object is built with its parameterless constructor, so `pfAllowClose`
            // starts at whatever default that class gives it.
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(this.parent, e);
            // Whatever value the handlers leave in `e.pfAllowClose` once `RaiseOnOnConfirmClose`
            // returns becomes the answer sent back to the control.
            pfAllowClose = e.pfAllowClose;
        }
        virtual public void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(this.parent, e);
            // The logon goes on or stops according to the `pfContinueLogon` value that handlers
            // left on the event for the given `publicKey`.
            pfContinueLogon = e.pfContinueLogon;
        }
        virtual public void OnAutoReconnecting(int disconnectReason, int attemptCount, out Interop.AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(this.parent, e);
            // Handlers see `disconnectReason` and `attemptCount` and choose the reconnect
            // behaviour by setting `pArcContinueStatus` before the raise call returns.
            pArcContinueStatus = e.pArcContinueStatus;
        }
        virtual public void OnAuthenticationWarningDisplayed()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(this.parent, e);
        }
        virtual public void OnAuthenticationWarningDismissed()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(this.parent, e);
        }
        virtual public void OnRemoteProgramResult(string bstrRemoteProgram, Interop.RemoteProgramResult lError, bool vbIsExecutable)
        {
            // `lError` arrives already typed as the `Interop.RemoteProgramResult` enum, and
            // `vbIsExecutable` as a `bool`.
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(this.parent, e);
        }
        virtual public void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            // `uDisplayInformation` stays an unsigned `uint` and is forwarded without conversion.
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(this.parent, e);
        }
        virtual public void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(this.parent, e);
        }
        virtual public void OnFocusReleased(int iDirection)
        {
            // `iDirection` is forwarded as a plain integer, so handlers interpret the direction
            // themselves.
            IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(this.parent, e);
        }
        virtual public void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(this.parent, e);
        }
        virtual public void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            // `fMouseModeRelative` passes the control's new mouse input mode through as a `bool`.
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(this.parent, e);
        }
    }
}
