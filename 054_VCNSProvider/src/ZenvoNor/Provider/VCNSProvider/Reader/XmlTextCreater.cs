namespace ZenvoNor.Provider.VCNSProvider.Reader
{
    using System.Globalization;
    using System.Xml.Linq;
    using ZenvoNor.Model;

    /// <summary>
    /// XmlTextCreater Class for VMware vCenter Network And Security.
    /// </summary>
    public static class XmlTextCreater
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
        /// Convert To XML Text for Vxlan Creation.
        /// </summary>
        /// <param name="vxlan">OverlayVlanSetting Object.</param>
        /// <returns>XML Text Data.</returns>
        public static XDocument ConvertToCreateVxlan(OverlayVlanSetting vxlan)
        {
            try
            {
                // tenantId is sent as an empty element; name and description come from the
                // setting.
                XDocument x = new XDocument(
                new XElement("virtualWireCreateSpec",
                    new XElement(NAME, vxlan.Name),
                    new XElement(DESCRIPTION, vxlan.Description),
                    new XElement("tenantId")));
                return x;
            }
            catch
            {
                // Any failure while building the document is reported as a request error.
                throw new OperationRequestException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorReceiveHttpResponse));
            }
        }

        #endregion
    }
}
