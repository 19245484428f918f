/*
 * Drives a remote manager's XML API through sessions of login, queries and logout, with each
 * public operation wrapped in Execute. Each request starts from a template element loaded from
 * ucsm.xml under ConfigFilePath. The code fills in attributes such as the session cookie and
 * search keys, then sends the element's OuterXml through xmlRequest. Replies go through
 * CheckReturnXml, which turns error attributes and empty results into exceptions and returns the
 * outConfigs or outConfig element. Each child of that element is then deserialized on its own into
 * an info object. The sessionCookie field is the shared state: Login sets it and every later query
 * in the same session reads it. Assign and release operations then poll blade and profile state
 * until the change finishes or the retry count runs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Threading;

using System.Xml;

using ZenvoNor.UcsmClient;

namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// Builds on UCSXmlAPIClient for its xmlRequest transport, ConfigFilePath and retry constants.
    /// An instance holds one sessionCookie, which each Execute call replaces at login.
    /// </summary>
    public class UcsCommands : UCSXmlAPIClient
    {
        /// <summary>
        /// Cookie taken from the login reply and written into the cookie or inCookie attribute of
        /// each later request. Execute also reads it to decide whether a logout is sent. It starts
        /// empty and stays empty until a Login on this instance succeeds.
        /// </summary>
        private String sessionCookie="";
        private String ucsmURL="";
        /// <summary>
        /// The credentials are read only by Login, at the start of each Execute, so a change takes
        /// effect on the next public call.
        /// </summary>
        public String UserName { get; set; }
        public String Password { get; set; }
        /// <summary>
        /// Both initial values are overwritten in the constructor. They bound the polling in
        /// AssignServiceProfile and DeassignServiceProfile: up to retryCount status checks, each
        /// followed by a Thread.Sleep of retryInterval milliseconds. With the initial 5 and 60000
        /// this would be about 5 × 60 s = 300 s before a timeout exception.
        /// </summary>
        private int retryCount = 5;
        private int retryInterval = 60000;

        /// <summary>
        /// Stores only the endpoint URL and the credentials, and takes the retry settings from the
        /// base class constants. No request is sent until a public method runs Execute.
        /// </summary>
        public UcsCommands(String url, String user, String pass)
        {
            ucsmURL = url;
            UserName = user;
            Password = pass;
            retryCount = RETRYCOUNT;
            retryInterval = POLLING_INTERVAL;
        }

        /// <summary>
        /// Logs in with UserName and Password and stores the returned cookie in sessionCookie,
        /// which each query in the same Execute call depends on.
        /// </summary>
        private void Login()
        {
            Logging.Write(Logging.Loglevel.Info, "Login()");
            //Prepare login xml
            XmlDocument xmlDoc = new XmlDocument();
            // A fresh XmlDocument is loaded on each call, so filling in the template's attributes
            // never carries over into later requests. The request element is the FirstChild of the
            // /ucsm/query/login node.
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode loginXml = xmlDoc.SelectSingleNode("/ucsm/query/login").FirstChild;
            loginXml.Attributes["inName"].Value = UserName;
            loginXml.Attributes["inPassword"].Value = Password;

            String loginStr = loginXml.CreateNavigator().OuterXml;
            // Transport failures from xmlRequest and a null reply (UcsmInvalidResponseException)
            // reach the caller unchanged. Only a reply with errorCode, raised as
            // UcsmQueryErrorException, is turned into UcsmLoginException, and it keeps the same
            // ErrorCode.
            XmlNode returnXml = xmlRequest(loginStr, ucsmURL);
            try
            {
                // A login reply holds no outConfig element, so the return value is null and is
                // ignored. The call is made only for its null and errorCode checks.
                this.CheckReturnXml(returnXml);
            }
            catch (UcsmQueryErrorException ex)
            {
                Logging.Write(Logging.Loglevel.Error, String.Format("Login is faild: {0} Error: {1}",ex.Message, ex.ErrorCode));
                throw new UcsmLoginException(String.Format("Query Error {0}", ex.Message), ex.ErrorCode);
            }
            // The cookie is the outCookie attribute of the reply's root element. From here on it
            // is stamped into each request of this session.
            sessionCookie = returnXml.Attributes["outCookie"].Value;
            if(sessionCookie == null){
                Logging.Write(Logging.Loglevel.Error, "Login is failed. session cookie is null");
                throw new UcsmLoginException("Login Failed");
            }
            Logging.Write(Logging.Loglevel.Info, "Login() OK");
        }

        /// <summary>
        /// Sends a logout for the current cookie. Every failure, including a transport error, is
        /// logged and swallowed, because Execute calls this from a finally block where a new
        /// exception would replace the one thrown by the work itself.
        /// </summary>
        private void LogOut()
        {
            Logging.Write(Logging.Loglevel.Info, "LogOut()");
            //Prepare logout xml
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode logoutXml = xmlDoc.SelectSingleNode("/ucsm/query/logout").FirstChild;
            logoutXml.Attributes["inCookie"].Value = sessionCookie;

            String logoutStr = logoutXml.CreateNavigator().OuterXml;
            try
            {
                XmlNode returnXml = xmlRequest(logoutStr, ucsmURL);
                this.CheckReturnXml(returnXml);
            }
            catch {
                //No throw.
                Logging.Write(Logging.Loglevel.Error, "LogOut is failed. but no exception is thrown.");
            }

            // Written even after a swallowed failure, because the catch falls through to here.
            Logging.Write(Logging.Loglevel.Info, "LogOut() OK");
        }

        
        /// <summary>
        /// Apply service profile to compute blade
        /// </summary>
        public void AssignServiceProfile(String pUUID, String targetID, SerchType type)
        {
            // Binds the service profile found by targetID and type to the blade whose originalUuid
            // is pUUID, then polls until the change completes. It returns quietly if that exact
            // binding already exists. It throws UcsmInvalidOperationException if either side is
            // bound elsewhere or the blade is not free.
            Logging.Write(Logging.Loglevel.Info, "AssignServiceProfile() ");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            String spDn="";
            ComputeBladeInfo cbi = null;
            ServiceProfileInfo spi = null;
            // The template is loaded before Execute but filled inside it, after Login, so the
            // cookie written into it belongs to the current session.
            XmlNode assignXml = xmlDoc.SelectSingleNode("/ucsm/query/apply-service-profile").FirstChild;
            Logging.Write(Logging.Loglevel.Info, "AssignServiceProfile()");
            Execute(() =>
            {
                try
                {
                    // Index 0 picks the first match. Both lookups throw UcsmInstanceNullException
                    // when nothing matches, so the index is only reached with at least one
                    // element. Any lookup failure is logged and rethrown, and the logout in
                    // Execute still runs.
                    cbi = this.GetComputeBlade(pUUID, SerchType.BypUUID)[0];
                    spi = this.GetServiceProfile(targetID, type)[0];
                    spDn = spi.Dn;
                }
                catch (Exception ex)
                {
                    Logging.Write(Logging.Loglevel.Error, String.Format("ApplyServiceProfile get pre-condition informantion failed.\n Exception: {0}", ex.ToString()));
                    throw;
                }

                // Cases: if the blade's AssignedToDn is "" and the profile is not "associated", go
                // on. If the blade's AssignedToDn equals the profile Dn, there is nothing to do
                // and it returns. If the blade is bound to another profile, or the profile is
                // associated while the blade's AssignedToDn is "" or different, it throws "Already
                // applyed.".
                if (cbi.AssignedToDn != "" || spi.AssocState == "associated")
                {
                    if (cbi.AssignedToDn == spi.Dn)
                    {
                        Logging.Write(Logging.Loglevel.Info, "Already the aim relation is constructed.");
                        return;
                    }
                    else
                    {
                        Logging.Write(Logging.Loglevel.Error, "Already applyed.");
                        throw new UcsmInvalidOperationException("Already applyed.");
                    }
                }
                // A blade that passed the check above must still report Association "none" and
                // Availability "available". For example, Availability "unavailable" throws here
                // before any change is sent.
                if (cbi.Association != "none" || cbi.Availability != "available")
                {
                    Logging.Write(Logging.Loglevel.Error, "Not Ready to apply.");
                    throw new UcsmInvalidOperationException("Not Ready to apply.");
                }

                String cbiDn = cbi.Dn;

                // Fills the apply template by position: the root gets cookie and dn, and the
                // element two levels down repeats the profile dn. That element's first child
                // receives the blade Dn as pnDn. Reordering the elements of the
                // apply-service-profile template in ucsm.xml would put these values on the wrong
                // nodes.
                assignXml.Attributes["cookie"].Value = sessionCookie;
                assignXml.Attributes["dn"].Value = spDn;
                assignXml.FirstChild.FirstChild.Attributes["dn"].Value = spDn;
                assignXml.FirstChild.FirstChild.FirstChild.Attributes["pnDn"].Value = cbiDn;

                String assignStr = assignXml.CreateNavigator().OuterXml;
                try
                {
                    // The apply request is checked before polling starts, so a server error reply
                    // throws UcsmQueryErrorException without any wait.
                    XmlNode returnXml = xmlRequest(assignStr, ucsmURL);
                    this.CheckReturnXml(returnXml);

                    // Wait until prograss == 100% or timeout
                    bool res = false;
                    // Each round re-reads blade and profile by the same keys. The blade's FsmProgr
                    // equal to the string "100" ends the wait, either as success or as failure.
                    // Example with retryCount 5: progress "30", "70", "100" is decided in the
                    // third round, after two sleeps.
                    for (int count = 0; count < retryCount; count++)
                    {
                        ComputeBladeInfo bi = this.GetComputeBlade(pUUID, SerchType.BypUUID)[0];
                        ServiceProfileInfo si = this.GetServiceProfile(targetID, type)[0];
                        String state = bi.FsmProgr;
                        String asso = si.AssocState;
                        Console.WriteLine("Progress: {0}%, State: {1}", state, asso);
                        if (state == "100")
                        {
                            if (asso == "associated")
                            {
                                // Success needs AssocState "associated" and both operational
                                // states "ok" or "power-off". Anything else at 100 % throws
                                // UcsmOperationFailedExeption at once instead of polling further;
                                // for example, associated with blade OperState "config".
                                if ((bi.OperState == "ok" || bi.OperState == "power-off") &&
                                    (si.OperState == "ok" || si.OperState == "power-off"))
                                {
                                    res = true;
                                    break;
                                }
                            }
                            String errMsg = String.Format(
                                    "Applying Service-Profile is failed. Association:{0}, Blade Operation State:{1}, Service Profile Operation State:{2}", asso, bi.OperState, si.OperState);
                            Console.WriteLine(errMsg);
                            Logging.Write(Logging.Loglevel.Error, errMsg);
                            throw new UcsmOperationFailedExeption("Applying Service-Profile is failed.");
                        }
                        // The sleep follows each unfinished round, including the last, so a
                        // timeout comes after about retryCount × retryInterval milliseconds.
                        Thread.Sleep(retryInterval);
                    }
                    // res stays false only if FsmProgr never read "100" within retryCount rounds.
                    if (!res)
                    {
                        Logging.Write(Logging.Loglevel.Error, "polling timeout");
                        Console.WriteLine("Timeout");
                        throw new UcsmOperationTimeoutException("Timeout");
                    }
                }
                catch
                {
                    // Rethrows unchanged, so timeout and failure exceptions leave through Execute,
                    // which still logs out.
                    throw;
                }
                Logging.Write(Logging.Loglevel.Info, "AssignServiceProfile() OK");
            });
        }

        /// <summary>
        /// Releases a service profile binding, found from either the blade side or the profile
        /// side. With BypUUID, KeyVale is the blade's originalUuid and the profile Dn comes from
        /// its AssignedToDn. Any other type is passed to GetServiceProfile, which accepts only
        /// ByvUUID, ByName and SpDn and throws ArgumentException otherwise. If no binding exists it
        /// returns without sending anything.
        /// </summary>
        public void DeassignServiceProfile(String KeyVale, SerchType type) {
            Logging.Write(Logging.Loglevel.Info, "DeassignServiceProfile() ");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            String spDn = "";
            ComputeBladeInfo cbi = null;
            ServiceProfileInfo spi = null;
            XmlNode deassignXml = xmlDoc.SelectSingleNode("/ucsm/query/release-service-profile").FirstChild;
            Execute(() =>
            {
                try
                {

                    if (type == SerchType.BypUUID)
                    {
                        cbi = this.GetComputeBlade(KeyVale, SerchType.BypUUID)[0];
                        // An empty AssignedToDn means the blade carries no profile. The return
                        // leaves only the lambda, and Execute still logs out.
                        if (cbi.AssignedToDn == "")
                        {
                            Logging.Write(Logging.Loglevel.Info, "No association is found.");
                            return;
                        }
                        spDn = cbi.AssignedToDn;
                    }
                    else
                    {
                        spi = this.GetServiceProfile(KeyVale, type)[0];
                        // Any AssocState other than "associated" counts as unbound here, so
                        // nothing is sent.
                        if (spi.AssocState != "associated")
                        {
                            Logging.Write(Logging.Loglevel.Info, "No association is found.");
                            return;
                        }
                        spDn = spi.Dn;
                    }
                    // Same positional layout as the apply template, except that the innermost
                    // element gets status "deleted" instead of a blade pnDn.
                    deassignXml.Attributes["cookie"].Value = sessionCookie;
                    deassignXml.Attributes["dn"].Value = spDn;
                    deassignXml.FirstChild.FirstChild.Attributes["dn"].Value = spDn;
                    deassignXml.FirstChild.FirstChild.FirstChild.Attributes["status"].Value = "deleted";


                    String deassignStr = deassignXml.CreateNavigator().OuterXml;
                    XmlNode returnXml = xmlRequest(deassignStr, ucsmURL);
                
                    this.CheckReturnXml(returnXml);
                    bool res = false;

                    // Polling follows the key that was used. A blade key watches that blade's
                    // FsmProgr. A profile key watches only the profile's AssocState, read through
                    // GetServiceProfilebySpDn with the Dn found above.
                    if (type == SerchType.BypUUID)
                    {
                        // Wait until prograss == 100% or timeout
                        for (int count = 0; count < retryCount; count++)
                        {
                            ComputeBladeInfo bi = this.GetComputeBlade(KeyVale, SerchType.BypUUID)[0];

                            String state = bi.FsmProgr;
                            String operState = bi.OperState;
                            Console.WriteLine("Progress: {0}%, State: {1}", state, operState);
                            if (state == "100")
                            {

                                // At 100 % the blade must report OperState "unassociated". Any
                                // other state throws UcsmInvalidOperationException at once rather
                                // than retrying.
                                if (operState == "unassociated")
                                {
                                    res = true;
                                    break;
                                }
                                else {
                                    Console.WriteLine("Removing Service-Profile is failed.");
                                    throw new UcsmInvalidOperationException("Removing Service-Profile is failed. Please check blade status.");
                                }
                            }
                            Thread.Sleep(retryInterval);
                        }
                    }
                    else {
                        // Wait until service profile delete
                        for (int count = 0; count < retryCount; count++)
                        {
                            // Any state other than "associated" ends the wait as success. The
                            // sleep again follows each unfinished round, so a timeout takes about
                            // retryCount × retryInterval milliseconds.
                            String operState = this.GetServiceProfilebySpDn(spDn).AssocState;
                            Console.WriteLine("State: {0}",  operState);
                            if (operState != "associated")
                            {
                                res = true;
                                break;
                            }
                            Thread.Sleep(retryInterval);
                        }
                    }
                    if (!res)
                    {
                        Logging.Write(Logging.Loglevel.Error, "polling timeout");
                        Console.WriteLine("Timeout");
                        throw new UcsmOperationTimeoutException();
                    }
                }
                catch
                {
                    throw;
                }

                Logging.Write(Logging.Loglevel.Info, "DeassignServiceProfile() OK");
            });
        }

        /// <summary>
        /// Runs act inside one session, with Login first because each query reads sessionCookie.
        /// The finally block sends a logout after act returns or throws, and then the exception
        /// from act or Login propagates to the caller. The logout is skipped while sessionCookie is
        /// still empty, for instance when the first Login on this instance fails.
        /// </summary>
        private void Execute(System.Action act)
        {
            try
            {
                this.Login();
                act.Invoke();
            }
            finally
            {
                if (sessionCookie != "")
                {
                    this.LogOut();
                }
            }
        }



        #region SessionCommand

        
        /// <summary>
        /// Each Session* method opens its own session for a single lookup. outPut is set inside the
        /// lambda and returned after Execute has logged out. If anything throws, the exception
        /// propagates and nothing is returned.
        /// </summary>
        public List<ComputeBladeInfo> SessionGetComputeBlades(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "SessionGetComputeBlades() ");
            List<ComputeBladeInfo> outPut = null;
            Execute(() =>
            {
                outPut = GetComputeBlade(keyValue, type);
            });
            Logging.Write(Logging.Loglevel.Info, "SessionGetComputeBlades() OK");
            
            return outPut;
        }

        /// <summary>
        /// Like SessionGetComputeBlades, but each blade also carries its adaptors and management
        /// controllers, which costs several extra requests per blade.
        /// </summary>
        public List<ComputeBladeInfo> SessionGetComputeBladesDetail(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "SessionGetComputeBladesDetail() ");
            List<ComputeBladeInfo> outPut = null;
            Execute(() =>
            {
                outPut = GetComputeBladeDetail(keyValue, type);
            });
            Logging.Write(Logging.Loglevel.Info, "SessionGetComputeBladesDetail() OK");
            return outPut;
        }

        /// <summary>
        /// Starts from GetComputeBlade's list and appends, for each blade Dn, the results of
        /// GetAdopterInfo to AdaptorList and of GetControllerInfo to ControllerList. Both return
        /// empty lists when nothing is found, so a blade without adaptors keeps empty lists instead
        /// of failing. Example: 3 blades with 2 adaptors each need 1 blade query, 3 adaptor
        /// queries, 3 controller queries and 6 adaptor detail queries. On top of that comes one
        /// query per controller and one per host interface.
        /// </summary>
        private List<ComputeBladeInfo> GetComputeBladeDetail(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "SessionGetComputeBladesDetail() ");
            List<ComputeBladeInfo> outPut = null;
            outPut = GetComputeBlade(keyValue, type);
            for (int i = 0; i < outPut.Count; i++)
            {
                List<AdaptorUnitInfo> tmpUnit = GetAdopterInfo(outPut[i].Dn);
                List<ControllerInfo> tmpCont = GetControllerInfo(outPut[i].Dn);
                outPut[i].AdaptorList.AddRange(tmpUnit);
                outPut[i].ControllerList.AddRange(tmpCont);
            }
            Logging.Write(Logging.Loglevel.Info, "GetComputeBladeDetail() OK");
            return outPut;
        }
        
        /// <summary>
        /// Queries blades through the shared search template and forces classId and the filter
        /// class to computeBlade. A null keyValue drops the filter, so all blades are returned.
        /// Otherwise type picks the compared property: BypUUID gives originalUuid, PnDn gives dn
        /// and ByvUUID gives uuid; any other type throws UcsmException. The result holds at least
        /// one element, because an empty or missing result throws.
        /// </summary>
        private List<ComputeBladeInfo> GetComputeBlade(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "GetComputeBladeBypUUID() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/service-profile-search-by-uuid").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["classId"].Value = "computeBlade";
            if (keyValue == null)
            {
                // The filter is the template's first child, and removing it leaves a bare class
                // query. The type is not checked in this branch, so any SerchType is accepted with
                // a null key.
                serchXml.RemoveChild(serchXml.FirstChild);
            }
            else
            {
                serchXml.FirstChild.FirstChild.Attributes["class"].Value = "computeBlade";
                switch (type)
                {
                    case SerchType.BypUUID:
                        serchXml.FirstChild.FirstChild.Attributes["property"].Value = "originalUuid";
                        break;
                    case SerchType.PnDn:
                        serchXml.FirstChild.FirstChild.Attributes["property"].Value = "dn";
                        break;
                    case SerchType.ByvUUID:
                        serchXml.FirstChild.FirstChild.Attributes["property"].Value = "uuid";
                        break;
                    default:
                        throw new UcsmException("Invalid Argument");
                }
                serchXml.FirstChild.FirstChild.Attributes["value"].Value = keyValue;
            }

            String basroomStr = serchXml.CreateNavigator().OuterXml;
            Logging.Write(Logging.Loglevel.Debug, String.Format("Send query: {0}", basroomStr));
            XmlNode returnXml = xmlRequest(basroomStr, ucsmURL);
            XmlNode outPutXml = this.CheckReturnXml(returnXml);
            // CheckReturnXml already throws for an empty outConfigs. This branch handles a reply
            // with no outConfigs or outConfig element at all, and logs the raw reply before
            // throwing UcsmInstanceNullException.
            if (outPutXml == null || !outPutXml.HasChildNodes)
            {
                if (returnXml != null)
                {
                    Logging.Write(Logging.Loglevel.Error, String.Format("UnexpectedResponce: {0}", returnXml.OuterXml));
                }
                else {
                    Logging.Write(Logging.Loglevel.Error, "response null");
                }
                throw new UcsmInstanceNullException("UnexpectedResponse");
            }
            XmlSerializer xmlSer = new XmlSerializer(typeof(ComputeBladeInfo));
            List<ComputeBladeInfo> conbInfs = new List<ComputeBladeInfo>();
            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                ComputeBladeInfo conbInf = null;
                // Each result child is serialized to its own UTF-8 byte stream, so the
                // XmlSerializer reads it as a document whose root is that single element.
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {
                    conbInf = (ComputeBladeInfo)xmlSer.Deserialize(mStream);
                    mStream.Close();
                }
                conbInfs.Add(conbInf);
            }
            Logging.Write(Logging.Loglevel.Info, "GetComputeBladeBypUUID() OK ");
            return conbInfs;
        }

        public List<ServiceProfileInfo> SessionGetServiceProfile(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "SessionGetServiceProfile() ");
            List<ServiceProfileInfo> outPut = null;
            Execute(() =>
            {
                outPut = GetServiceProfile(keyValue, type);
            });
            Logging.Write(Logging.Loglevel.Info, "SessionGetServiceProfile() OK ");
            return outPut;
        }

        /// <summary>
        /// Opens its own session and returns profiles with their vNICs, boot order and controller
        /// entries filled in.
        /// </summary>
        public List<ServiceProfileInfo> SessionGetServiceProfileDetail(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "SessionGetServiceProfileDetail() ");
            List<ServiceProfileInfo> outPut = null;
            Execute(() =>
            {
                outPut = GetServiceProfileDetail(keyValue, type);
            });
            Logging.Write(Logging.Loglevel.Info, "SessionGetServiceProfileDetail() OK ");
            return outPut;
        }

        /// <summary>
        /// Adds three kinds of detail to each profile found. Its vNICs from GetProfileVnicInfo are
        /// split by runtime type into VnicEhter and VnicFc. A boot policy gets the sorted result of
        /// GetBootOrder as its bootList. The controller entries of the profile Dn go into ContIF.
        /// </summary>
        private List<ServiceProfileInfo> GetServiceProfileDetail(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "GetServiceProfileDetail() ");
            List<ServiceProfileInfo> outPut = null;
            outPut = GetServiceProfile(keyValue, type);
            for (int i = 0; i < outPut.Count; i++)
            {
                List<object> vnicList = GetProfileVnicInfo(outPut[i].Dn);
                foreach (object unit in vnicList)
                {
                    // An object that is neither VnicEtherInfo nor VnicFcInfo is skipped.
                    VnicEtherInfo tmpVehr = unit as VnicEtherInfo;
                    if (tmpVehr != null)
                    {
                        outPut[i].VnicEhter.Add(tmpVehr);
                    }
                    else
                    {
                        VnicFcInfo tmpVfc = unit as VnicFcInfo;
                        if (tmpVfc != null)
                        {
                            outPut[i].VnicFc.Add(tmpVfc);
                        }
                    }
                }

                LsbootPolicy lsbp = new LsbootPolicy();
                // OperBootPolicyName is sent as the inDn of the boot-policy query, so it must hold
                // a Dn. When nothing is found, bootList is an empty list.
                List<object> bootList = GetBootOrder(outPut[i].OperBootPolicyName);
                lsbp.bootList = bootList;
                outPut[i].bootPolicy = lsbp;

                // Each entry is cast directly to ControllerEthStaticIfInfo, so this path expects
                // the detail query for a profile Dn to yield only static-address entries.
                List<object> ContIFList = GetControllerDetailInfo(outPut[i].Dn);
                foreach (object unit in ContIFList)
                {
                    outPut[i].ContIF.Add((ControllerEthStaticIfInfo)unit);
                }
            }
            Logging.Write(Logging.Loglevel.Info, "GetServiceProfileDetail() OK ");
            return outPut;

        }

        /// <summary>
        /// Uses the same search template as GetComputeBlade but keeps the classId and filter class
        /// stored in ucsm.xml; it sets only property and value. ByvUUID gives uuid, ByName gives
        /// name and SpDn gives dn; other types throw ArgumentException. A null keyValue removes the
        /// filter and returns all profiles, whatever the type.
        /// </summary>
        private List<ServiceProfileInfo> GetServiceProfile(String keyValue, SerchType type)
        {
            Logging.Write(Logging.Loglevel.Info, "GetServiceProfile() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/service-profile-search-by-uuid").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;

            if (keyValue == null)
            {
                serchXml.RemoveChild(serchXml.FirstChild);
            }
            else
            {
                switch (type)
                {
                    case SerchType.ByvUUID:
                        serchXml.FirstChild.FirstChild.Attributes["property"].Value = "uuid";
                        serchXml.FirstChild.FirstChild.Attributes["value"].Value = keyValue;
                        break;
                    case SerchType.ByName:
                        serchXml.FirstChild.FirstChild.Attributes["property"].Value = "name";
                        serchXml.FirstChild.FirstChild.Attributes["value"].Value = keyValue;
                        break;
                    case SerchType.SpDn:
                        serchXml.FirstChild.FirstChild.Attributes["property"].Value = "dn";
                        serchXml.FirstChild.FirstChild.Attributes["value"].Value = keyValue;
                        break;
                    default:
                        throw new ArgumentException("Invalid argument");
                }
            }

            String getLsServerStr = serchXml.CreateNavigator().OuterXml;
            Logging.Write(Logging.Loglevel.Debug, String.Format("Send query: {0}", getLsServerStr));
            XmlNode returnXml = xmlRequest(getLsServerStr, ucsmURL);
            XmlNode outPutXml = this.CheckReturnXml(returnXml);
            if (outPutXml == null || !outPutXml.HasChildNodes)
            {
                if (returnXml != null)
                {
                    Logging.Write(Logging.Loglevel.Error, String.Format("UnexpectedResponce: {0}", returnXml.OuterXml));
                }
                else
                {
                    Logging.Write(Logging.Loglevel.Error, "response null");
                }
                throw new UcsmInstanceNullException("UnexpectedResponse");
            }
            // Same per-child deserialization as for blades. The list holds one ServiceProfileInfo
            // per result child, in reply order.
            XmlSerializer xmlSer = new XmlSerializer(typeof(ServiceProfileInfo));
            List<ServiceProfileInfo> spInfs = new List<ServiceProfileInfo>();
            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                ServiceProfileInfo spInf = null;
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {
                    spInf = (ServiceProfileInfo)xmlSer.Deserialize(mStream);
                    mStream.Close();
                }
                spInfs.Add(spInf);
            }
            Logging.Write(Logging.Loglevel.Info, "GetServiceProfile() OK ");
            return spInfs;
        }

        /// <summary>
        /// Reads one profile by Dn through the get-service-profile template, which needs only
        /// cookie and value. If the reply holds several children, only the first is deserialized.
        /// </summary>
        private ServiceProfileInfo GetServiceProfilebySpDn(String spDn)
        {
            Logging.Write(Logging.Loglevel.Info, "GetServiceProfilebySpDn() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-service-profile").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.FirstChild.FirstChild.Attributes["value"].Value = spDn;

            String getLsServerStr = serchXml.CreateNavigator().OuterXml;
            XmlNode returnXml = xmlRequest(getLsServerStr, ucsmURL);
            XmlNode outPutXml = this.CheckReturnXml(returnXml);
            if (outPutXml == null || !outPutXml.HasChildNodes)
            {
                if (returnXml != null)
                {
                    Logging.Write(Logging.Loglevel.Error, String.Format("UnexpectedResponce: {0}", returnXml.OuterXml));
                }
                else
                {
                    Logging.Write(Logging.Loglevel.Error, "response null");
                }
                throw new UcsmInstanceNullException("UnexpectedResponse");
            }
            XmlSerializer xmlSer = new XmlSerializer(typeof(ServiceProfileInfo));
            ServiceProfileInfo spInf = null;
            using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.FirstChild.CreateNavigator().OuterXml)))
            {
                spInf = (ServiceProfileInfo)xmlSer.Deserialize(mStream);
                mStream.Close();
            }

            Logging.Write(Logging.Loglevel.Info, "GetServiceProfilebySpDn() OK");
            return spInf;
        }

        /// <summary>
        /// Returns the first match's Dn. An empty result has already thrown inside
        /// GetServiceProfile.
        /// </summary>
        private String GetServiceProfileDn(String keyValue, SerchType type)
        {
            return GetServiceProfile(keyValue, type)[0].Dn;
        }

        /// <summary>
        /// Fetches the management controllers under a blade Dn in search mode. A reply with no
        /// result returns an empty list instead of throwing, while server errors and null replies
        /// still throw. Each controller triggers one more detail query, and only entries that are
        /// ControllerEthIfInfo are added to its ContIP.
        /// </summary>
        private List<ControllerInfo> GetControllerInfo(String bladeDn)
        {
            Logging.Write(Logging.Loglevel.Info, "MgmtControllerInfo() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-mgmt-controller").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["inDn"].Value = bladeDn;

            String serchStr = serchXml.CreateNavigator().OuterXml;
            XmlNode returnXml = xmlRequest(serchStr, ucsmURL);
            XmlNode outPutXml = null;
            List<ControllerInfo> contInfs = new List<ControllerInfo>();
            try
            {
                outPutXml = this.CheckReturnXml(returnXml);
                if (outPutXml == null || !outPutXml.HasChildNodes)
                {
                    return contInfs;
                }
            }
            catch (UcsmInstanceNullException)
            {
                //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                return contInfs;
            }

            // Reached only with a non-empty outConfigs element, and one serializer instance is
            // reused for every child.
            XmlSerializer xmlSer = new XmlSerializer(typeof(ControllerInfo));
            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                ControllerInfo contInf = null;
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {
                    contInf = (ControllerInfo)xmlSer.Deserialize(mStream);
                    mStream.Close();
                    List<object> contIFList = this.GetControllerDetailInfo(contInf.Dn);
                    foreach (object unit in contIFList)
                    {
                        ControllerEthIfInfo tmpEthIf = unit as ControllerEthIfInfo;
                        if (tmpEthIf != null)
                        {
                            contInf.ContIP.Add(tmpEthIf);
                        }
                    }
                    contInfs.Add(contInf);
                }
            }
            Logging.Write(Logging.Loglevel.Info, "MgmtControllerInfo() OK ");
            return contInfs;
        }

        /// <summary>
        /// Lists the address entries under a Dn as a mixed list. vnicIpV4PooledAddr becomes
        /// ControllerEthIfInfo, vnicIpV4StaticAddr becomes ControllerEthStaticIfInfo, and any other
        /// element is skipped; callers pick out the type they need. Only a null result is checked,
        /// because an empty outConfigs makes CheckReturnXml throw UcsmInstanceNullException, which
        /// is caught below.
        /// </summary>
        private List<object> GetControllerDetailInfo(String controllerDn)
        {
            Logging.Write(Logging.Loglevel.Info, "GetControllerDetailInfo() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-controller-detailes").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["inDn"].Value = controllerDn;

            String serchStr = serchXml.CreateNavigator().OuterXml;
            List<object> outPutList = new List<object>();

            XmlNode returnXml = xmlRequest(serchStr, ucsmURL);
            XmlNode outPutXml = null;
            try
            {
                outPutXml = this.CheckReturnXml(returnXml);
                if (outPutXml == null)
                {
                    return outPutList;
                }
            }
            catch (UcsmInstanceNullException)
            {
                //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                return outPutList;
            }

            // A stream is built for each child but read only when the name matches one of the two
            // branches. The names differ, so at most one branch runs per child.
            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {

                    if (outPutXml.ChildNodes[i].Name == "vnicIpV4PooledAddr")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(ControllerEthIfInfo));
                        ControllerEthIfInfo contInf = (ControllerEthIfInfo)xmlSer.Deserialize(mStream);
                        outPutList.Add(contInf);
                    }
                    if (outPutXml.ChildNodes[i].Name == "vnicIpV4StaticAddr")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(ControllerEthStaticIfInfo));
                        ControllerEthStaticIfInfo contInf = (ControllerEthStaticIfInfo)xmlSer.Deserialize(mStream);
                        outPutList.Add(contInf);
                    }

                    mStream.Close();
                }
            }
            Logging.Write(Logging.Loglevel.Info, "GetControllerDetailInfo() OK ");
            return outPutList;
        }

        /// <summary>
        /// Fetches the adaptor units under a blade Dn in search mode, with the same empty-result
        /// rule as GetControllerInfo. Each adaptor's details from GetAdapterDetailInfo are sorted
        /// by runtime type into HostEthInfo, HostFcInfo and ExtEthInfo, and objects of none of
        /// these types are dropped.
        /// </summary>
        private List<AdaptorUnitInfo> GetAdopterInfo(String bladeDn)
        {
            Logging.Write(Logging.Loglevel.Info, "GetAdopterInfo() ");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-host-adaptor").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["inDn"].Value = bladeDn;

            String serchStr = serchXml.CreateNavigator().OuterXml;

            XmlNode returnXml = xmlRequest(serchStr, ucsmURL);
            XmlNode outPutXml = null;
            List<AdaptorUnitInfo> AdaptorUnitInfos = new List<AdaptorUnitInfo>();
            try
            {
                outPutXml = this.CheckReturnXml(returnXml);
                if (outPutXml == null || !outPutXml.HasChildNodes)
                {
                    return AdaptorUnitInfos;
                }
            }
            catch (UcsmInstanceNullException)
            {
                //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                return AdaptorUnitInfos;
            }
            XmlSerializer xmlSer = new XmlSerializer(typeof(AdaptorUnitInfo));
            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                AdaptorUnitInfo adapterInf = null;
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {
                    adapterInf = (AdaptorUnitInfo)xmlSer.Deserialize(mStream);
                    mStream.Close();
                    List<object> vnicList = this.GetAdapterDetailInfo(adapterInf.Dn);
                    foreach (object unit in vnicList)
                    {
                        AdaptorHostEthIfInfo tmpEthIf = unit as AdaptorHostEthIfInfo;
                        if (tmpEthIf != null)
                        {
                            adapterInf.HostEthInfo.Add(tmpEthIf);
                        }
                        else {
                            AdaptorHostFcIFInfo tmpFcIf = unit as AdaptorHostFcIFInfo;
                            if (tmpFcIf != null)
                            {
                                adapterInf.HostFcInfo.Add(tmpFcIf);
                            }
                            else {
                                AdaptorExtEthIfInfo tmpExtIf = unit as AdaptorExtEthIfInfo;
                                if (tmpExtIf != null)
                                {
                                    adapterInf.ExtEthInfo.Add(tmpExtIf);
                                }
                            }
                        }
                    }
                    AdaptorUnitInfos.Add(adapterInf);
                }
            }
            Logging.Write(Logging.Loglevel.Info, "GetAdopterInfo() OK ");
            return AdaptorUnitInfos;
        }

        /// <summary>
        /// Lists an adaptor's interfaces by element name. Host Ethernet and host FC interfaces each
        /// trigger one more get-vnic query for the Dn in their vnicDn attribute; only vnicEtherIf
        /// or vnicFcIf children are kept, respectively. External Ethernet interfaces need no extra
        /// query, and other element names are skipped.
        /// </summary>
        private List<object> GetAdapterDetailInfo(String adaptorDn)
        {
            Logging.Write(Logging.Loglevel.Info, "GetAdapterDetailInfo() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-adaptor-detailes").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["inDn"].Value = adaptorDn;

            String serchStr = serchXml.CreateNavigator().OuterXml;
            List<object> outPutList = new List<object>();

            XmlNode returnXml = xmlRequest(serchStr, ucsmURL);
            XmlNode outPutXml = null;
            try
            {
                outPutXml = this.CheckReturnXml(returnXml);
                if (outPutXml == null)
                {
                    return outPutList;
                }
            }
            catch (UcsmInstanceNullException)
            {
                //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                return outPutList;
            }

            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {

                    if (outPutXml.ChildNodes[i].Name == "adaptorHostEthIf")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(AdaptorHostEthIfInfo));
                        AdaptorHostEthIfInfo adHostIfInfo = (AdaptorHostEthIfInfo)xmlSer.Deserialize(mStream);

                        // The get-vnic template comes from the document already loaded for this
                        // call. Its cookie and inDn are overwritten for each interface, so one
                        // template load serves them all.
                        XmlNode respVnicXml = xmlDoc.SelectSingleNode("/ucsm/query/get-vnic").FirstChild;
                        respVnicXml.Attributes["cookie"].Value = sessionCookie;
                        respVnicXml.Attributes["inDn"].Value = outPutXml.ChildNodes[i].Attributes["vnicDn"].Value;
                        String serchVnicStr = respVnicXml.CreateNavigator().OuterXml;

                        XmlNode returnVnicXml = xmlRequest(serchVnicStr, ucsmURL);
                        XmlNode outPutVnicXml = null;
                        // If a get-vnic query finds nothing, the method returns at once with the
                        // entries gathered so far. The current interface and all later children of
                        // the reply are then left out of the list.
                        try
                        {
                            outPutVnicXml = this.CheckReturnXml(returnVnicXml);
                            if (outPutVnicXml == null)
                            {
                                return outPutList;
                            }
                        }
                        catch (UcsmInstanceNullException)
                        {
                            //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                            return outPutList;
                        }
                        // Children of the vnic reply with other names are ignored, and the
                        // interface is added even if none match.
                        for (int j = 0; j < outPutVnicXml.ChildNodes.Count; j++)
                        {
                            using (MemoryStream vnicStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutVnicXml.ChildNodes[j].CreateNavigator().OuterXml)))
                            {
                                if (outPutVnicXml.ChildNodes[j].Name == "vnicEtherIf")
                                {
                                    XmlSerializer xmlSerVnic = new XmlSerializer(typeof(VnicEtherIf));
                                    VnicEtherIf vif = (VnicEtherIf)xmlSerVnic.Deserialize(vnicStream);
                                    adHostIfInfo.VnicEtherIf.Add(vif);
                                }
                            }
                        }
                        outPutList.Add(adHostIfInfo);
                    }
                    else if (outPutXml.ChildNodes[i].Name == "adaptorHostFcIf")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(AdaptorHostFcIFInfo));
                        AdaptorHostFcIFInfo adFcIfInfo = (AdaptorHostFcIFInfo)xmlSer.Deserialize(mStream);

                        XmlNode respVnicXml = xmlDoc.SelectSingleNode("/ucsm/query/get-vnic").FirstChild;
                        respVnicXml.Attributes["cookie"].Value = sessionCookie;
                        respVnicXml.Attributes["inDn"].Value = outPutXml.ChildNodes[i].Attributes["vnicDn"].Value;
                        String serchVnicStr = respVnicXml.CreateNavigator().OuterXml;

                        XmlNode returnVnicXml = xmlRequest(serchVnicStr, ucsmURL);
                        XmlNode outPutVnicXml = null;
                        try
                        {
                            outPutVnicXml = this.CheckReturnXml(returnVnicXml);
                            if (outPutVnicXml == null)
                            {
                                return outPutList;
                            }
                        }
                        catch (UcsmInstanceNullException)
                        {
                            //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                            return outPutList;
                        }
                        for (int j = 0; j < outPutVnicXml.ChildNodes.Count; j++)
                        {
                            using (MemoryStream vnicStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutVnicXml.ChildNodes[j].CreateNavigator().OuterXml)))
                            {
                                if (outPutVnicXml.ChildNodes[j].Name == "vnicFcIf")
                                {
                                    XmlSerializer xmlSerVnic = new XmlSerializer(typeof(VnicFcIf));
                                    VnicFcIf vif = (VnicFcIf)xmlSerVnic.Deserialize(vnicStream);
                                    adFcIfInfo.VnicFcIf.Add(vif);
                                }
                            }
                        }
                        outPutList.Add(adFcIfInfo);
                    }
                    else if (outPutXml.ChildNodes[i].Name == "adaptorExtEthIf")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(AdaptorExtEthIfInfo));
                        AdaptorExtEthIfInfo contInf = (AdaptorExtEthIfInfo)xmlSer.Deserialize(mStream);
                        outPutList.Add(contInf);
                    }

                    mStream.Close();
                }
            }
            Logging.Write(Logging.Loglevel.Info, "GetAdapterDetailInfo() OK ");
            return outPutList;

        }

        /// <summary>
        /// Lists a profile's vNICs by sending the profile Dn through the get-adaptor-detailes
        /// template. Unlike GetAdapterDetailInfo, it reads the nested vnicEtherIf and vnicFcIf
        /// interfaces from grandchildren of the same reply, so no further query is sent. Other
        /// element names are skipped.
        /// </summary>
        private List<object> GetProfileVnicInfo(String spDn)
        {
            Logging.Write(Logging.Loglevel.Info, "GetProfileVnicInfo() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-adaptor-detailes").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["inDn"].Value = spDn;

            String serchStr = serchXml.CreateNavigator().OuterXml;
            List<object> outPutList = new List<object>();

            XmlNode returnXml = xmlRequest(serchStr, ucsmURL);
            XmlNode outPutXml = null;
            try
            {
                outPutXml = this.CheckReturnXml(returnXml);
                if (outPutXml == null)
                {
                    return outPutList;
                }
            }
            catch (UcsmInstanceNullException)
            {
                //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                return outPutList;
            }

            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {

                    if (outPutXml.ChildNodes[i].Name == "vnicEther")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(VnicEtherInfo));
                        VnicEtherInfo contInf = (VnicEtherInfo)xmlSer.Deserialize(mStream);
                        for (int j = 0; j < outPutXml.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            using (MemoryStream vnicStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].ChildNodes[j].CreateNavigator().OuterXml)))
                            {
                                if (outPutXml.ChildNodes[i].ChildNodes[j].Name == "vnicEtherIf")
                                {
                                    XmlSerializer xmlSerVnic = new XmlSerializer(typeof(VnicEtherIf));
                                    VnicEtherIf vif = (VnicEtherIf)xmlSerVnic.Deserialize(vnicStream);
                                    contInf.VnicEtherIf.Add(vif);
                                }
                            }
                        }
                        outPutList.Add(contInf);
                    }
                    else if (outPutXml.ChildNodes[i].Name == "vnicFc")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(VnicFcInfo));
                        VnicFcInfo contInf = (VnicFcInfo)xmlSer.Deserialize(mStream);
                        for (int j = 0; j < outPutXml.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            using (MemoryStream vnicStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].ChildNodes[j].CreateNavigator().OuterXml)))
                            {
                                if (outPutXml.ChildNodes[i].ChildNodes[j].Name == "vnicFcIf")
                                {
                                    XmlSerializer xmlSerVnic = new XmlSerializer(typeof(VnicFcIf));
                                    VnicFcIf vif = (VnicFcIf)xmlSerVnic.Deserialize(vnicStream);
                                    contInf.VnicFcIf.Add(vif);
                                }
                            }
                        }
                        outPutList.Add(contInf);
                    }

                    mStream.Close();
                }
            }
            Logging.Write(Logging.Loglevel.Info, "GetProfileVnicInfo() OK ");
            return outPutList;

        }

        /// <summary>
        /// Reads the boot devices under the given Dn. lsbootVirtualMedia is taken as is,
        /// lsbootStorage with its lsbootSanImage and lsbootLocalStorage children, and lsbootLan
        /// with its lsbootLanImagePath children. Other element names are skipped, and the list is
        /// returned sorted by boot order.
        /// </summary>
        private List<object> GetBootOrder(String bootDn)
        {
            Logging.Write(Logging.Loglevel.Info, "GetBootOrder() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode serchXml = xmlDoc.SelectSingleNode("/ucsm/query/get-bootPolicy").FirstChild;
            serchXml.Attributes["cookie"].Value = sessionCookie;
            serchXml.Attributes["inDn"].Value = bootDn;

            String serchStr = serchXml.CreateNavigator().OuterXml;
            List<object> outPutList = new List<object>();

            XmlNode returnXml = xmlRequest(serchStr, ucsmURL);
            XmlNode outPutXml = null;
            try
            {
                outPutXml = this.CheckReturnXml(returnXml);
                if (outPutXml == null)
                {
                    return outPutList;
                }
            }
            catch (UcsmInstanceNullException)
            {
                //SercheModeはNullExceptionをエラーとしない。別関数から読み出されてExceptionが上がった際に対処する。
                return outPutList;
            }

            for (int i = 0; i < outPutXml.ChildNodes.Count; i++)
            {
                using (MemoryStream mStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].CreateNavigator().OuterXml)))
                {

                    if (outPutXml.ChildNodes[i].Name == "lsbootVirtualMedia")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(LsbootVirtualMedia));
                        LsbootVirtualMedia lsbVm = (LsbootVirtualMedia)xmlSer.Deserialize(mStream);
                        outPutList.Add(lsbVm);
                    }
                    else if (outPutXml.ChildNodes[i].Name == "lsbootStorage")
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(LsbootStorage));
                        LsbootStorage lsbStgs = (LsbootStorage)xmlSer.Deserialize(mStream);
                        for (int j = 0; j < outPutXml.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            using (MemoryStream bootVnicStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].ChildNodes[j].CreateNavigator().OuterXml)))
                            {
                                if (outPutXml.ChildNodes[i].ChildNodes[j].Name == "lsbootSanImage")
                                {
                                    XmlSerializer xmlSerScan = new XmlSerializer(typeof(LsbootSanImage));
                                    LsbootSanImage Scani = (LsbootSanImage)xmlSerScan.Deserialize(bootVnicStream);
                                    lsbStgs.bootSan.Add(Scani);
                                }
                                else if (outPutXml.ChildNodes[i].ChildNodes[j].Name == "lsbootLocalStorage")
                                {
                                    XmlSerializer xmlSerLoc = new XmlSerializer(typeof(LsbootLocalStorage));
                                    LsbootLocalStorage Loc = (LsbootLocalStorage)xmlSerLoc.Deserialize(bootVnicStream);
                                    lsbStgs.bootLocal.Add(Loc);
                                }
                                bootVnicStream.Close();
                            }
                        }
                        outPutList.Add(lsbStgs);
                    }
                    else if (outPutXml.ChildNodes[i].Name == "lsbootLan")
                    {
                        XmlSerializer xmlSerLsbLan = new XmlSerializer(typeof(LsbootLan));
                        LsbootLan lsbLan = (LsbootLan)xmlSerLsbLan.Deserialize(mStream);
                        for (int j = 0; j < outPutXml.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            using (MemoryStream bootVnicStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(outPutXml.ChildNodes[i].ChildNodes[j].CreateNavigator().OuterXml)))
                            {
                                if (outPutXml.ChildNodes[i].ChildNodes[j].Name == "lsbootLanImagePath")
                                {
                                    XmlSerializer xmlSerImgPath = new XmlSerializer(typeof(LsbootLanImagePath));
                                    LsbootLanImagePath LanImg = (LsbootLanImagePath)xmlSerImgPath.Deserialize(bootVnicStream);
                                    lsbLan.bootLanImage.Add(LanImg);
                                }
                                bootVnicStream.Close();
                            }
                        }
                        outPutList.Add(lsbLan);
                    }

                    mStream.Close();
                }
            }
            // Sorts ascending by the numeric order field, so items with order "3", "1", "2" come
            // out as 1, 2, 3. Each item must implement Ilsboot with an order string that int.Parse
            // accepts, or the sort throws.
            outPutList.Sort(
                delegate(object x, object y)
                {
                    Ilsboot Ix = x as Ilsboot;
                    Ilsboot Iy = y as Ilsboot;

                    int xx = int.Parse(Ix.order);
                    int yy = int.Parse(Iy.order);

                    // The difference is negative, zero or positive as Sort expects. For order 1
                    // against 3 it gives -2, so order 1 goes first.
                    return (xx - yy);
                });


            Logging.Write(Logging.Loglevel.Info, "GetBootOrder() OK ");
            return outPutList;

        }

        public String SessionGetFwVersion()
        {
            Logging.Write(Logging.Loglevel.Info, "SessionGetFwVersion() ");
            string outPut = null;
            Execute(() =>
            {
                outPut = GetFwVersion();
            });
            Logging.Write(Logging.Loglevel.Info, "SessionGetFwVersion() OK ");
            return outPut;
        }

        /// <summary>
        /// Returns the version attribute of the first child in the firmware reply. A missing or
        /// empty result throws UcsmInstanceNullException, as in the other strict lookups.
        /// </summary>
        private String GetFwVersion() {
            Logging.Write(Logging.Loglevel.Info, "GetFwVersion() ");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(ConfigFilePath, "ucsm.xml"));
            XmlNode getXml = xmlDoc.SelectSingleNode("/ucsm/query/get-system-firmware").FirstChild;
            getXml.Attributes["cookie"].Value = sessionCookie;

            String getStr = getXml.CreateNavigator().OuterXml;
            XmlNode returnXml = xmlRequest(getStr, ucsmURL);
            XmlNode outPutXml = null;
            outPutXml = this.CheckReturnXml(returnXml);
            if (outPutXml == null || !outPutXml.HasChildNodes)
            {
                if (returnXml != null)
                {
                    Logging.Write(Logging.Loglevel.Error, String.Format("UnexpectedResponce: {0}", returnXml.OuterXml));
                }
                else
                {
                    Logging.Write(Logging.Loglevel.Error, "response null");
                }
                throw new UcsmInstanceNullException("UnexpectedResponse");
            }

            return outPutXml.FirstChild.Attributes["version"].Value;
        }
        #endregion

        
        /// <summary>
        /// Reply check used for each request. A null reply throws UcsmInvalidResponseException. A
        /// root with an errorCode attribute throws UcsmQueryErrorException carrying errorDescr and
        /// the parsed code; for example, errorCode "101" gives ErrorCode 101. Otherwise the first
        /// child named outConfigs or outConfig is returned if it has children, an empty one throws
        /// UcsmInstanceNullException, and a reply with neither returns null.
        /// </summary>
        private XmlNode CheckReturnXml(XmlNode ret)
        {
            Logging.Write(Logging.Loglevel.Info, "CheckReturnXml() ");
            if (ret == null)
            {
                Logging.Write(Logging.Loglevel.Error, "Null response. ");
                throw new UcsmInvalidResponseException();
            }
            // Attributes are checked before children, so an error reply throws even if it also
            // carries a payload element.
            foreach (XmlAttribute attr in ret.Attributes)
            {
                if (attr.Name == "errorCode")
                {
                    Logging.Write(Logging.Loglevel.Error, String.Format("error:{0} :{1}", attr.Value, ret.Attributes["errorDescr"].Value));
                    // This assumes errorDescr is present and errorCode is an integer string.
                    throw new UcsmQueryErrorException(String.Format("error:{0} :{1}", attr.Value, ret.Attributes["errorDescr"].Value), int.Parse(attr.Value));
                }
            }
            // Only the first child named outConfigs or outConfig is considered, and any later ones
            // are ignored.
            foreach (XmlNode unit in ret.ChildNodes)
            {
                if (unit.Name == "outConfigs" || unit.Name == "outConfig")
                {
                    if (!unit.HasChildNodes)
                    {
                        Logging.Write(Logging.Loglevel.Error, "Instance Null");
                        throw new UcsmInstanceNullException("No Instance is found.");
                    }
                    Logging.Write(Logging.Loglevel.Info, "CheckReturnXml() OK");
                    return unit;
                }
            }
            // Callers read null as no payload: Login ignores it, strict lookups turn it into
            // UnexpectedResponse and search-mode lookups into an empty list.
            Logging.Write(Logging.Loglevel.Info, "No outConfig");
            return null;
        }
    }
}
