/*
 * Turns XML response text from the VCNS web API into model objects and plain strings, and looks up
 * localized error text in an XML file that sits next to the assembly. Each Convert method parses
 * the text with XElement.Parse, reads the root's namespace, and puts that namespace in front of
 * every element name it looks for, so responses that declare a default namespace still match.
 * GetElement and GetAttribute return an empty string for a missing node instead of null, so absent
 * fields become defaults rather than errors. ConvertToApiVersion and ConvertToConnectInfo turn any
 * failure into an OperationRequestException, while the two list conversions log the failure and
 * return an empty list.
 */
namespace ZenvoNor.Provider.VCNSProvider.Reader
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using ZenvoNor;
    using ZenvoNor.Model;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlTextReader Class for VMware vCenter Network And Security.
    /// </summary>
    public static class XmlTextReader
    {
        #region XmlValue

        /// <summary>
        /// OBJECT_ID Value.
        /// </summary>
        private const string OBJECT_ID = "objectId";

        /// <summary>
        /// NAME Value.
        /// </summary>
        private const string NAME = "name";

        /// <summary>
        /// DESCRIPTION Value.
        /// </summary>
        private const string DESCRIPTION = "description";

        /// <summary>
        /// Load error meesages xml file.
        /// </summary>
        /// <param name="message">out string message.</param>
        /// <returns>object ApiErrorMessageList</returns>
        private static VCNSErrorMessage LoadFile(out string message)
        {
            // Stays null when loading fails; the caller tells failure apart by checking the out
            // message, not this value.
            VCNSErrorMessage apiErrorses = null;
            message = null;

            FileInfo mudule = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // The error-message file is expected in the same directory as the executing assembly.
            string filePath = mudule.Directory.FullName + @"\VCNSErrorMessage.xml";

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(VCNSErrorMessage));

                using (XmlReader reader = XmlReader.Create(filePath))
                {
                    apiErrorses = (VCNSErrorMessage)serializer.Deserialize(reader);
                }
            }
            catch
            {
                // Any failure here ends in this branch: a missing file, malformed XML, or content
                // that does not fit the VCNSErrorMessage shape. The method then returns null with
                // the load-error text set.
                message = string.Format(CultureInfo.CurrentCulture, Resources.ErrorLoadXml);
            }

            return apiErrorses;
        }

        /// <summary>
        /// Convert To API Version
        /// </summary>
        /// <param name="respose">Response Text</param>
        /// <returns>API Version</returns>
        public static string ConvertToApiVersion(string respose)
        {
            XElement xRoot = null;
            IEnumerable<string> mains = null;

            try
            {
                #region Create XML Text
                //// Create XML Text
                xRoot = XElement.Parse(respose);

                // The root's namespace is reused for every child lookup below; an element in a
                // different namespace would not be found.
                XNamespace ns = xRoot.Name.Namespace;

                // version->module  :  VirtualWire  :  major
                mains =
                from element in
                    (from element in xRoot.Elements(ns + "version").Elements(ns + "module")
                     where GetAttribute(NAME, element) == "VirtualWire"
                     select element)
                select GetAttribute("version", element);
                #endregion

                // No VirtualWire module gives an empty string. Exactly one gives its version
                // attribute. Two or more make Single throw, and the catch below turns that into an
                // OperationRequestException.
                return mains.Count() == 0 ? string.Empty : mains.Single();
            }
            catch
            {
                throw new OperationRequestException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReceiveHttpResponse));
            }
        }

        /// <summary>
        /// Convert To Connect Information.
        /// </summary>
        /// <param name="respose">Response Text</param>
        /// <returns>IP Address</returns>
        public static string ConvertToConnectInfo(string respose)
        {
            try
            {
                #region Create XML Text

                // Create Dictionary object
                XElement xRoot = XElement.Parse(respose);

                XNamespace ns = xRoot.Name.Namespace;

                // vcInfo  :  ipAddress
                XElement ipElemnet = xRoot.Element(ns + "vcInfo");
                // A response without vcInfo yields an empty string rather than an exception; a
                // vcInfo without ipAddress also yields an empty string, through GetElement.
                if (ipElemnet == null)
                {
                    return string.Empty;
                }

                return GetElement(ns + "ipAddress", ipElemnet);

                #endregion
            }
            catch
            {
                throw new OperationRequestException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReceiveHttpResponse));
            }
        }

        /// <summary>
        /// Convert To A List Of VirtualNetworkScope.
        /// </summary>
        /// <param name="respose">Response Text</param>
        /// <returns>A List Of VirtualNetworkScope</returns>
        public static List<VirtualNetworkScope> ConvertToVirtualNetworkScope(string respose)
        {
            // Starting with an empty list means both the early return and a failure inside the try
            // hand back an empty list, never null.
            List<VirtualNetworkScope> scopes = new List<VirtualNetworkScope>();
            XElement xRoot;
            IEnumerable<XElement> xScopes;
            try
            {
                #region Create XML Text
                //// Create XML Text
                xRoot = XElement.Parse(respose);

                XNamespace ns = xRoot.Name.Namespace;

                // vdnScope -> clusters -> cluster -> cluster -> scope
                xScopes =
                    from element in xRoot.Elements(ns + "vdnScope").Elements(ns + "clusters").Elements(ns + "cluster").Elements(ns + "cluster").Elements(ns + "scope")
                    select element;
                #endregion

                // This checks for a scope element anywhere along the full
                // vdnScope/clusters/cluster/cluster/scope path. If the response has vdnScope
                // elements but none of them reach a scope, the result is an empty list.
                if (xScopes.Count() == 0)
                {
                    return scopes;
                }

                // Builds one VirtualNetworkScope per vdnScope element. The name of each nested
                // scope element becomes a PhysicalGroup in DatacenterList. Once any scope exists
                // in the response, a vdnScope without one is still included, with an empty
                // DatacenterList.
                scopes = new List<VirtualNetworkScope>(
                    from element in
                        (from element in xRoot.Elements(ns + "vdnScope")
                         select element)
                    select new VirtualNetworkScope
                    {
                        Name = GetElement(ns + NAME, element),
                        Description = GetElement(ns + DESCRIPTION, element),
                        ExternalId = GetElement(ns + OBJECT_ID, element),
                        DatacenterList = new List<PhysicalGroup>(
                            from element2 in
                                (from element2 in
                                    (from element2 in
                                        (from element2 in element.Elements(ns + "clusters")
                                         select element2).Elements(ns + "cluster")
                                     select element2).Elements(ns + "cluster")
                                 select element2).Elements(ns + "scope")
                            select new PhysicalGroup
                            {
                                Name = GetElement(ns + NAME, element2),
                            })
                    });
            }
            catch
            {
                // scopes is assigned only after the whole list has been built, so a failure while
                // building leaves the empty list from the start of the method.
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorReceiveHttpResponse));
            }

            return scopes;
        }

        /// <summary>
        /// Convert To A List Of OverlayVlanSetting.
        /// </summary>
        /// <param name="respose">Response Text</param>
        /// <returns>A List Of OverlayVlanSetting</returns>
        public static List<OverlayVlanSetting> ConvertToOverlayVlanSetting(string respose)
        {
            List<OverlayVlanSetting> settings = new List<OverlayVlanSetting>();
            XElement xRoot;
            try
            {
                #region Create XML Text

                //// Create XML Text
                xRoot = XElement.Parse(respose);

                XNamespace ns = xRoot.Name.Namespace;

                // sortedDataPage->reference  :  objectType, objectTypeName, types, backingValue, backingType 
                // sortedDataPage->datapart  :  class(virtualWire)  -> objectId, objectTypeName, revision, name, description, vdnId, multicastAddr, vdsContextWithBacking, type, backingValue, backingType
                settings = new List<OverlayVlanSetting>(
                from element in
                (from element in xRoot.Elements(ns + "sortedDataPage").Elements(ns + "datapart")
                where GetAttribute("class", element) == "virtualWire"
                select element)
                select new OverlayVlanSetting
                {
                    // A missing vdnId gives ExtendId 0, and a missing multicastAddr gives
                    // IPAddress.Any. Non-numeric or badly formed values make long.Parse or
                    // IPAddress.Parse throw, which ends in the catch below.
                    // PortGroupExternalIdList takes the backingValue of each vdsContextWithBacking
                    // child.
                    Name = GetElement(ns + NAME, element),
                    Description = GetElement(ns + DESCRIPTION, element),
                    Type = OverlayVlanType.VCNS,
                    ExtendId = GetElement(ns + "vdnId", element) == string.Empty ? 0 : long.Parse(GetElement(ns + "vdnId", element)),
                    MulticastAddress = GetElement(ns + "multicastAddr", element) == string.Empty ? System.Net.IPAddress.Any : System.Net.IPAddress.Parse(GetElement(ns + "multicastAddr", element)),
                    ExternalId = GetElement(ns + OBJECT_ID, element),
                    PortGroupExternalIdList = new List<string>((from element2 in element.Elements(ns + "vdsContextWithBacking")
                                                                select GetElement(ns + "backingValue", element2)).ToArray())
                });

                // The first query reads sortedDataPage/datapart elements whose class attribute is
                // exactly "virtualWire". The dataPage/virtualWire layout below is tried only when
                // that query finds nothing.
                if (settings.Count != 0)
                {
                    return settings;
                }

                // dataPage->reference  :  objectType, objectTypeName, types, backingValue, backingType 
                // dataPage->virtualWire  :  class(virtualWire)  -> objectId, objectTypeName, revision, name, description, vdnId, multicastAddr, vdsContextWithBacking, type, backingValue, backingType
                settings = new List<OverlayVlanSetting>(
                from element in
                (from element in xRoot.Elements(ns + "dataPage").Elements(ns + "virtualWire")
                where GetElement(ns + "objectTypeName", element) == "VirtualWire"
                select element)
                select new OverlayVlanSetting
                {
                    // Same field mapping as the sortedDataPage query, but an element is selected
                    // by its objectTypeName child being exactly "VirtualWire", not by an
                    // attribute.
                    Name = GetElement(ns + NAME, element),
                    Description = GetElement(ns + DESCRIPTION, element),
                    Type = OverlayVlanType.VCNS,
                    ExtendId = GetElement(ns + "vdnId", element) == string.Empty ? 0 : long.Parse(GetElement(ns + "vdnId", element)),
                    MulticastAddress = GetElement(ns + "multicastAddr", element) == string.Empty ? System.Net.IPAddress.Any : System.Net.IPAddress.Parse(GetElement(ns + "multicastAddr", element)),
                    ExternalId = GetElement(ns + OBJECT_ID, element),
                    PortGroupExternalIdList = new List<string>((from element2 in element.Elements(ns + "vdsContextWithBacking")
                                                                select GetElement(ns + "backingValue", element2)).ToArray())
                });
                #endregion
            }
            catch
            {
                // The second query runs only after the first one came back empty, so a failure in
                // either query returns an empty list.
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, Resources.ErrorReceiveHttpResponse));
            }

            return settings;
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        /// <param name="name">XML element name.</param>
        /// <param name="element">XML element</param>
        /// <returns>The element</returns>
        private static string GetElement(XName name, XElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }

            // Value concatenates all text inside the first matching child, including text in
            // nested elements. Only direct children are searched.
            return element.Element(name) != null ? element.Element(name).Value : string.Empty;
        }

        /// <summary>
        /// Gets the attribute.
        /// </summary>
        /// <param name="name">XML element name.</param>
        /// <param name="element">XML element</param>
        /// <returns>The attribute value</returns>
        private static string GetAttribute(XName name, XElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }

            // Only attributes on this element itself are read; a missing attribute compares
            // unequal to any non-empty expected value.
            return element.Attribute(name) != null ? element.Attribute(name).Value : string.Empty;
        }
        #endregion

        /// <summary>
        /// Read Web API Error Message.
        /// </summary>
        /// <param name="code">Error Code.</param>
        /// <returns>Message String.</returns>
        public static string ReadWebApiErrorMessage(string code)
        {
            string message = string.Empty;
            VCNSErrorMessage apiErrorses = LoadFile(out message);
            // When loading fails, the load-error text itself is returned as the message, and no
            // lookup by code takes place.
            if (!string.IsNullOrEmpty(message))
            {
                return message;
            }

            //// Get first index of WebAPIError Node that has specific error code from XML file
            VCNSErrorMessageWebAPIErrorMessage[] arryyMessages = new VCNSErrorMessageWebAPIErrorMessage[0];
            try
            {
                // Takes the Message array of the first WebAPIError whose Code equals code. If
                // nothing matches, or Items is null, an exception is thrown and swallowed by the
                // empty catch. The array then stays empty, the loop below does nothing, and the
                // unknown-error text is returned.
                arryyMessages = apiErrorses.Items.Where(apiError => apiError.Code == code).Select(apiError => apiError.Message).First();
            }
            catch
            {
            }

            foreach (VCNSErrorMessageWebAPIErrorMessage message1 in arryyMessages)
            {
                // A message whose CultureInfo is a prefix of the current two-letter language name
                // wins and ends the search. For example, with a ja-JP culture and entries [en,
                // ja], the en entry is stored first, then ja matches and replaces it. With fr-FR
                // and the same entries, the en text is kept.
                if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower().StartsWith(message1.CultureInfo.ToLower()))
                {
                    message = message1.Value;
                    break;
                }

                // An "en" entry serves as the fallback; if there are several, the last one seen
                // before a culture match wins.
                if (message1.CultureInfo.ToLower() == "en")
                {
                    message = message1.Value;
                }
            }

            if (string.IsNullOrEmpty(message))
            {
                // Reached when no entry matches the current language and there is no "en" entry,
                // including when the code was not found; the code is inserted into the
                // unknown-error text.
                return string.Format(CultureInfo.CurrentCulture, Resources.ExceptionWebApiUnknownError, code);
            }

            return message;
        }
    }
}
