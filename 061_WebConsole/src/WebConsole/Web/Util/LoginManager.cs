/*
 * Keeps per-user login state in the ASP.NET session. The credential, account type and
 * certification type are stored under fixed session keys. The getters fall back to null, an empty
 * string or a default enum value when the context, session or entry is missing. UserName and
 * HasLogon are derived from the stored credential, so a user counts as logged on only after a
 * credential with a non-empty name is set. The class also serializes client request details to
 * JSON. Logout calls the user manager's LogOff, signs out of forms authentication, clears the
 * session and ends the response with a JSON body holding the login URL.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using log4net;
using ZenvoNor;
using ZenvoNor.DataAccess;
using WebConsole.Business;
using WebConsole.Perspective.Common;
using WebConsole.Perspective.Resource;
using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// LoginManager
    /// </summary>
    public class LoginManager
    {
        /// <summary>
        /// Used only by the logout path, to record failures from LogOff.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(LoginManager).Name);

        /// <summary>
        /// User Credential
        /// </summary>
        public static NetworkCredential UserCredential
        {
            get 
            {
                // The catch covers a missing context or session, and a stored value that is not a
                // NetworkCredential. A key that was never set gives null through the cast.
                try
                {
                    return (NetworkCredential)HttpContext.Current.Session["TALTANORLoginCredential"];
                }
                catch { return null; }
            }
            set
            { 
                HttpContext.Current.Session["TALTANORLoginCredential"] = value; 
            }
        }

        public static string UserName
        {
            get
            {
                try
                {
                    // With no credential stored, UserCredential is null and this throws, so the
                    // catch turns "not logged in" into "".
                    return (UserCredential.UserName);
                }
                catch { return ""; }
            }
        }

        public static bool HasLogon
        {
            get
            {
                try
                {
                    // Relies on UserName returning "" rather than null-failing, so any lookup
                    // problem reads as not logged on.
                    bool hasLogon = !String.IsNullOrEmpty(LoginManager.UserName);
                    return hasLogon;
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// UserAccountType
        /// </summary>
        public static UserAccountType UserAccountType
        {
            get
            {
                try
                {
                    // Unboxing a missing entry (null) throws, so before login this returns
                    // Unknown.
                    UserAccountType uat = (UserAccountType)HttpContext.Current.Session["TALTANORLoginUserType"];
                    return uat;
                }
                catch (Exception) { return UserAccountType.Unknown; }
            }
            set
            {
                HttpContext.Current.Session["TALTANORLoginUserType"] = value;
            }
        }

        public static string UserAccountTypeName
        {
            get
            {
                try
                {
                    UserAccountType uat = (UserAccountType)HttpContext.Current.Session["TALTANORLoginUserType"];
                    // Each listed type yields its localized label wrapped in parentheses. A value
                    // outside the list gives "", and a missing session entry throws, which also
                    // gives "".
                    switch (uat)
                    {
                        case UserAccountType.Administrators: return "(" + (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_Administrator") + ")";
                        case UserAccountType.Operators: return "(" + (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_Operator") + ")";
                        case UserAccountType.Users: return "(" + (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_User") + ")";
                        case UserAccountType.UserSetting: return "(" + (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_UserSetting") + ")";
                        case UserAccountType.Unknown: return "(" + (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_Unknown") + ")";
                        default: return "";
                    }
                }
                catch (Exception) { return ""; }
            }
        }

        public static CertificationType CertificationType
        {
            get
            {
                try
                {
                    // An unset value falls back to LocalUser, while the account type falls back to
                    // Unknown.
                    CertificationType uat = (CertificationType)HttpContext.Current.Session["CertificationType"];
                    return uat;
                }
                catch (Exception) { return CertificationType.LocalUser; }
            }
            set
            {
                HttpContext.Current.Session["CertificationType"] = value;
            }
        }

        public static string CertificationTypeName
        {
            get
            {
                try
                {
                    // This reads the session directly rather than through CertificationType, so a
                    // missing entry gives "" here instead of the LocalUser text.
                    CertificationType uat = (CertificationType)HttpContext.Current.Session["CertificationType"];
                    switch (uat)
                    {
                        case CertificationType.SystemLDAP: return (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_CertificationType_SystemLDAP");
                        case CertificationType.LocalUser: return (string)HttpContext.GetGlobalResourceObject("Messages", "Text_User_CertificationType_LocalUser");
                        // UserLDAP shares the default branch and therefore has no label.
                        case CertificationType.UserLDAP:
                        default: return "";
                    }
                }
                catch (Exception) { return ""; }
            }
        }

        /// <summary>
        /// Carries the four values that GetJsonString writes out as JSON members.
        /// </summary>
        public class ClientInformation
        {
            [DataMember]
            public string MachineName { get; set; }

            [DataMember]
            public string ApplicationPath { get; set; }

            [DataMember]
            public string SessionID { get; set; }

            [DataMember]
            public string ClientIPAddress { get; set; }
        }

        /// <summary>
        /// The JSON is rebuilt on every read, so it reflects the current request and session.
        /// </summary>
        public static string ClientInfomation
        {
            get
            {
                return GetJsonString();
            }
        }

        public static String GetClientIP()
        {
            // When a Via header is present, the address comes from X-Forwarded-For. That header
            // can be null or hold more than one address. Otherwise the direct peer address is
            // used.
            if (HttpContext.Current.Request.ServerVariables["HTTP_VIA"] != null)
                return HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            else
                return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
        }

        public static string GetJsonString()
        {
            ClientInformation client = new ClientInformation()
            {
                MachineName= HttpContext.Current.Server.MachineName,
                ApplicationPath = HttpContext.Current.Request.ApplicationPath,
                SessionID = HttpContext.Current.Session.SessionID,
                ClientIPAddress = GetClientIP()
            };

            DataContractJsonSerializer jsonSeriliazer = new DataContractJsonSerializer(typeof(ClientInformation));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            jsonSeriliazer.WriteObject(ms, client);
            // The stream is rewound after writing; without this, ReadToEnd would start at the end
            // and return an empty string.
            ms.Position = 0;
            System.IO.StreamReader sr = new System.IO.StreamReader(ms);
            string content = sr.ReadToEnd();
            return content;
        }
        /// <summary>
        /// If the loginSession object is null, then return;else clear the loginSession
        /// </summary>
        public static void ClearSession()
        {
            // Lets logout and other callers run in requests that have no session without throwing.
            if (HttpContext.Current.Session == null)
            {
                return ;
            }

            HttpContext.Current.Session.Clear();
        }

        public static void TALTANORLogout()
        {
            try
            {
                // Any exception from the manager lookup or from LogOff is only logged, so logout
                // still proceeds.
                IUserManager userManager = TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as IUserManager;
                userManager.LogOff();
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }
            finally
            {
                // Sign-out and session clearing sit in finally, so they happen even when LogOff
                // fails.
                FormsAuthentication.SignOut();

                ClearSession();

                // The reply carries status 500 and a JSON object whose loginUrl key holds the
                // forms login URL.
                HttpContext.Current.Response.StatusCode = 500;
                Hashtable htable = new Hashtable();
                htable.Add("loginUrl", FormsAuthentication.LoginUrl);
                HttpContext.Current.Response.Write(JsonSerializer.GetInstance().ToJson(htable));
                // Response.End stops request processing here, so code after the call to
                // TALTANORLogout does not run.
                HttpContext.Current.Response.End();
            }
        }
    }
}
