/*
 * Wraps the XenAPI slave-local login, local logout and emergency transition to master over the
 * inherited proxy. Login stores the returned session value, logout clears it, and the transition
 * needs it set, so login must come first. Each proxy call is serialized on a caller-supplied lock
 * object when one is given. A non-success response is logged and thrown as an exception. Dispose
 * logs out when a session value is still held.
 */
using System;
using XenAPI;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.Xen
{
    public class XenLocalSession : XenSession, IDisposable
    {
        /// <summary>
        /// Holds the value returned by login and is cleared by logout; null means not logged in.
        /// </summary>
        private string _uuid;
        /// <summary>
        /// Shared with the caller so that these proxy calls can be serialized with other work; when
        /// it is null, the calls run unlocked.
        /// </summary>
        private object _cancelLock;

        private object CancelLock { get { return _cancelLock; } }

        public XenLocalSession(int timeout, string host, int port, object cancelLock)
            : base(timeout, host, port, 0)
        {
            _cancelLock = cancelLock;
        }

        public void slave_local_login_with_password(string username, string password)
        {
            Response<string> response = new Response<string>();
            if (CancelLock == null)
            {
                response = proxy.session_slave_local_login_with_password(username, password);
            }
            else
            {
                lock (CancelLock)
                {
                    response = proxy.session_slave_local_login_with_password(username, password);
                }
            }
            // The response is checked before _uuid is assigned, so a failed login throws and
            // leaves the previous value untouched.
            checkResponse(response);

            _uuid = response.Value;
        }

        public void local_logout()
        {
            if (_uuid == null)
            {
                return;
            }

            Response<string> response = new Response<string>();
            if (CancelLock == null)
            {
                response = proxy.session_local_logout(_uuid);
            }
            else
            {
                lock (CancelLock)
                {
                    response = proxy.session_local_logout(_uuid);
                }
            }
            // A failed logout throws before _uuid is cleared, so the value is kept and Dispose
            // will try to log out again.
            checkResponse(response);

            _uuid = null;
        }

        public void emergency_transition_to_master()
        {
            if (_uuid == null)
            {
                throw new OperationException("Session didn't log in");
            }

            Response<string> response = new Response<string>();
            if (CancelLock == null)
            {
                response = proxy.pool_emergency_transition_to_master(_uuid);
            }
            else
            {
                lock (CancelLock)
                {
                    response = proxy.pool_emergency_transition_to_master(_uuid);
                }
            }

            checkResponse(response);
        }

        private void checkResponse(Response<string> response)
        {
            // Any status other than "Success" is logged and thrown: an authentication failure
            // becomes CertificationException, and anything else becomes OperationException.
            if (!response.Status.Equals("Success"))
            {
                Failure failure = new Failure(response.ErrorDescription);
                ErrorCode errorCode = XenApiUtilities.GetErrorCode(failure);
                string errorMsg = XenApiUtilities.CreateErrorMessage(failure);

                Error.Log(errorMsg);

                if (errorCode == ErrorCode.SESSION_AUTHENTICATION_FAILED)
                {
                    throw new CertificationException(errorMsg, failure);
                }
                throw new OperationException(errorMsg, failure);
            }
        }

        public void Dispose()
        {
            if (_uuid != null)
            {
                local_logout();
            }
        }
    }
}
