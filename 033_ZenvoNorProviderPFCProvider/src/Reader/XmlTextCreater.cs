/*
 * Builds the small XML request bodies sent with POST/PUT calls. Each public static method takes
 * one model object and returns an XDocument. That document has a single root element, and the
 * object's values are attributes on it. The methods keep no state between calls and do not depend
 * on each other. Each one wraps its construction in the same try/catch. A null argument, or a null
 * property value that XAttribute rejects, therefore reaches the caller as
 * OperationRequestException with the localized request-creation error, not as the underlying
 * exception.
 */
using System;
using System.Xml.Linq;
using ZenvoNor.Model;
using System.Globalization;
using System.Xml;

namespace ZenvoNor.Provider.PFCProvider.Reader
{
    /// <summary>
    /// XmlText(POST/PUT用XMLデータ)を作成するクラス
    /// </summary>
    public static class XmlTextCreater
    {
        #region * 共通定数宣言部 *

        /// <summary> objectId </summary>
        private const string OBJECT_ID = "objectId";
        /// <summary> name </summary>
        private const string NAME = "name";
        /// <summary> description </summary>
        private const string DESCRIPTION = "description";

        #endregion

        #region * VTN *

        /// <summary>
        /// VTNの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="vtn">VTN情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateVtn(VirtualTenantNetwork vtn) {

            // The try covers both reading vtn.Name and building the attribute, so a null vtn and a
            // null Name both end up in the catch below.
            try {
                // The result is one empty element: for example, a Name of "vtn1" gives <vtn
                // vtn_name="vtn1" />.
                return new XDocument(
                    new XElement("vtn",
                                 new XAttribute("vtn_name", vtn.Name)
                                 )
                    );
            }
            catch {
                // Every builder here reports failure with this same localized message, so the
                // message alone does not show which builder failed. String.Format is given no
                // arguments and just returns the resource text.
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        #endregion

        #region * Bridge *

        /// <summary>
        /// Bridgeの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="bridge">Bridge情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateBridge(NetworkDevice bridge) {

            try {
                // Same shape as the VTN body, with the bridge's Name written as vbr_name inside a
                // vbridge element.
                return new XDocument(
                    new XElement("vbridge",
                                 new XAttribute("vbr_name", bridge.Name)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        /// <summary>
        /// VLANの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="vlan">VLAN情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateVlanMap(DeviceVlan vlan) {

            try {
                // VlanId is passed to XAttribute as an object, so XAttribute formats it itself.
                // For a numeric id such as 100 this gives vlan_id="100", whatever the current
                // culture is.
                return new XDocument(
                    new XElement("vlanmap",
                                 new XAttribute("vlan_id", vlan.VlanId)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        #endregion

        #region * Router *

        /// <summary>
        /// Routerの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="router">Router情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateRouter(NetworkDevice router) {

            try {
                // Router bodies use a vrouter element with vrt_name, in parallel with the bridge
                // body.
                return new XDocument(
                    new XElement("vrouter",
                                 new XAttribute("vrt_name", router.Name)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        #endregion

        #region * Interface *

        /// <summary>
        /// Interfaceの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="port">IF情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateInterface(DevicePort port) {

            try {
                // Creating an interface sends only its name. Addresses are set through the two
                // methods below, which reuse the same interface element name but carry different
                // attributes.
                return new XDocument(
                    new XElement("interface",
                                 new XAttribute("if_name", port.Name)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        /// <summary>
        /// IpAddress設定用のXmlTextを作成する
        /// </summary>
        /// <param name="port">IF情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToSetIpAddress(DevicePort port) {

            try {
                return new XDocument(
                    new XElement("interface",
                                 new XAttribute("ipaddr", port.IpAddress),
                                 new XAttribute("netmask", port.Netmask)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        /// <summary>
        /// MacAddress設定用のXmlTextを作成する
        /// </summary>
        /// <param name="port">IF情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToSetMacAddress(DevicePort port) {

            try {
                // Only macaddr is sent under interface. The MacAddress value is written as it is,
                // with no format check in this method.
                return new XDocument(
                    new XElement("interface",
                                 new XAttribute("macaddr", port.MacAddress)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        #endregion

        #region * Routing *

        /// <summary>
        /// Routingの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="routing">ルーティング情報</param>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateRouting(DeviceRouting routing) {

            try {
                // Maps DestinationAddress, DestinationMask and RoutingGateway to ipaddr, netmask
                // and nexthopaddr. The attributes appear in the output in the order of the
                // constructor arguments.
                return new XDocument(
                    new XElement("static_iproute",
                                 new XAttribute("ipaddr", routing.DestinationAddress),
                                 new XAttribute("netmask", routing.DestinationMask),
                                 new XAttribute("nexthopaddr", routing.RoutingGateway)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        #endregion

        #region * VLink *

        /// <summary>
        /// VirtualLinkの作成用のXmlTextを作成する
        /// </summary>
        /// <param name="link">VirtualLink情報</param>
        /// <remarks>本メソッドではInterfaceを直接指定し作成する</remarks>
        /// <exception cref="OperationRequestException">XmlTextの作成に失敗した場合</exception>
        /// <returns>XmlText</returns>
        public static XDocument ConvertToCreateVirtualLink(VirtualLink link) {

            try {
                // Node1 and Interface1 are written as vbr_name and if_name, and Node2 and
                // Interface2 as vtnnode_name and vtnnode_if_name. Swapping the two ends of link
                // therefore changes which node is sent under vbr_name.
                return new XDocument(
                    new XElement("vlink",
                                 new XAttribute("vbr_name", link.Node1),
                                 new XAttribute("if_name", link.Interface1),
                                 new XAttribute("vtnnode_name", link.Node2),
                                 new XAttribute("vtnnode_if_name", link.Interface2)
                                 )
                    );
            }
            catch {
                throw new OperationRequestException(
                    String.Format(CultureInfo.CurrentCulture, Resources.ErrorCreateHttpRequest));
            }
        }

        #endregion
    }
}
