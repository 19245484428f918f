/*
 * Receives event callbacks from the remote desktop ActiveX control through IMsTscAxEvents and
 * forwards each one to the matching RaiseOnOn method of the AxMsRdpClient2 it was built with,
 * passing that same parent as the sender. Callbacks that carry no data raise a new EventArgs.
 * Callbacks with arguments pack them unchanged into an IMsTscAxEvents_ event object. The three
 * callbacks with out parameters read their answer back from that event object once the Raise call
 * returns, so any handler that wants to decide the outcome must set the field before it returns.
 */
using System;
using System.Runtime.InteropServices;
using ZenvoNor.Gui.MsTscAxControl;
using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// ClassInterfaceType.None makes COM see this object only through the interfaces it implements,
    /// here IMsTscAxEvents, and not through a generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient2EventMulticaster
        : IMsTscAxEvents
    {
        /// <summary>
        /// The one control every callback reports to. It is set only in the constructor, and each
        /// callback dereferences it, so a null parent makes every callback throw
        /// NullReferenceException.
        /// </summary>
        private AxMsRdpClient2 parent;

        /// <summary>
        /// The constructor stores the parent without checking it. The multicaster does nothing
        /// until the control's events call into it.
        /// </summary>
        public AxMsRdpClient2EventMulticaster(AxMsRdpClient2 parent)
        {
            this.parent = parent;
        }

        #region IMsTscAxEvents Members

        public virtual void OnConnecting()
        {
            // Callbacks without arguments carry no data, so a plain EventArgs is enough. A new
            // instance is made on each call.
            EventArgs _onconnectingevent = new EventArgs();
            parent.RaiseOnOnConnecting(parent, _onconnectingevent);
        }

        public virtual void OnConnected()
        {
            EventArgs _onconnectedevent = new EventArgs();
            parent.RaiseOnOnConnected(parent, _onconnectedevent);
        }

        public virtual void OnLoginComplete()
        {
            EventArgs _onlogincompleteevent = new EventArgs();
            parent.RaiseOnOnLoginComplete(parent, _onlogincompleteevent);
        }

        public virtual void OnDisconnected(int discReason)
        {
            // discReason is passed through as given. Its meaning is left to the handlers.
            IMsTscAxEvents_OnDisconnectedEvent _ondisconnectedevent = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(parent, _ondisconnectedevent);
        }

        public virtual void OnEnterFullScreenMode()
        {
            EventArgs _onenterfullscreenmodeevent = new EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(parent, _onenterfullscreenmodeevent);
        }

        public virtual void OnLeaveFullScreenMode()
        {
            EventArgs _onleavefullscreenmodeevent = new EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(parent, _onleavefullscreenmodeevent);
        }

        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            // Both the channel name and its data string are forwarded together in one event
            // object, in that order.
            IMsTscAxEvents_OnChannelReceivedDataEvent _onchannelreceiveddataevent = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(parent, _onchannelreceiveddataevent);
        }

        public virtual void OnRequestGoFullScreen()
        {
            EventArgs _onrequestgofullscreenevent = new EventArgs();
            parent.RaiseOnOnRequestGoFullScreen(parent, _onrequestgofullscreenevent);
        }

        public virtual void OnRequestLeaveFullScreen()
        {
            EventArgs _onrequestleavefullscreenevent = new EventArgs();
            parent.RaiseOnOnRequestLeaveFullScreen(parent, _onrequestleavefullscreenevent);
        }

        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent _onfataleventevent = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(parent, _onfataleventevent);
        }

        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent _onwarningevent = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(parent, _onwarningevent);
        }

        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent _onremotedesktopsizechangeevent = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(parent, _onremotedesktopsizechangeevent);
        }

        public virtual void OnIdleTimeoutNotification()
        {
            EventArgs _onidletimeoutnotificationevent = new EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(parent, _onidletimeoutnotificationevent);
        }

        public virtual void OnRequestContainerMinimize()
        {
            EventArgs _onrequestcontainerminimizeevent = new EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(parent, _onrequestcontainerminimizeevent);
        }

        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            // This event object starts with no arguments and acts only as a carrier for the
            // handlers' answer.
            IMsTscAxEvents_OnConfirmCloseEvent _onconfirmcloseevent = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(parent, _onconfirmcloseevent);
            // The value is read only after RaiseOnOnConfirmClose returns, so it reflects whatever
            // the handlers last set. If no handler set it, the event object's initial value is
            // returned. C# requires the out parameter to be assigned on every path, which this
            // line does.
            pfAllowClose = _onconfirmcloseevent.pfAllowClose;
        }

        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            // The public key string is handed to handlers, which answer through pfContinueLogon on
            // the same object.
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent _onreceivedtspublickeyevent = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(parent, _onreceivedtspublickeyevent);
            // As with OnConfirmClose, the logon decision is taken from the event object after all
            // handlers have run.
            pfContinueLogon = _onreceivedtspublickeyevent.pfContinueLogon;
        }

        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            // Both the disconnect reason and the attempt count are forwarded, so handlers can
            // choose to stop after some number of tries.
            IMsTscAxEvents_OnAutoReconnectingEvent _onautoreconnectingevent = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(parent, _onautoreconnectingevent);
            // The handlers' chosen AutoReconnectContinueState goes back to the control. If none
            // set it, the event object's initial value is used.
            pArcContinueStatus = _onautoreconnectingevent.pArcContinueStatus;
        }

        public virtual void OnAuthenticationWarningDisplayed()
        {
            EventArgs _onauthenticationwarningdisplayedevent = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(parent, _onauthenticationwarningdisplayedevent);
        }

        public virtual void OnAuthenticationWarningDismissed()
        {
            EventArgs _onauthenticationwarningdismissedevent = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(parent, _onauthenticationwarningdismissedevent);
        }

        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            // The program name, result value and executable flag are forwarded in the same order
            // as the parameters.
            IMsTscAxEvents_OnRemoteProgramResultEvent _onremoteprogramresultevent = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, _onremoteprogramresultevent);
        }

        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            // The unsigned display information is forwarded with no conversion.
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent _onremoteprogramdisplayedevent = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(parent, _onremoteprogramdisplayedevent);
        }

        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent _onlogoneventevent = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(parent, _onlogoneventevent);
        }

        public virtual void OnFocusReleased(int iDirection)
        {
            IMsTscAxEvents_OnFocusReleasedEvent _onfocusreleasedevent = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(parent, _onfocusreleasedevent);
        }

        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent _onusernameacquiredevent = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(parent, _onusernameacquiredevent);
        }

        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent _onmouseinputmodechangedevent = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            // The relative-mouse flag reaches handlers exactly as the control reported it.
            parent.RaiseOnOnMouseInputModeChanged(parent, _onmouseinputmodechangedevent);
        }

        #endregion
    }
}
