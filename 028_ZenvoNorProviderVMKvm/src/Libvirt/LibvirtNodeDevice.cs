/*
 * Wraps a libvirt node device handle and reads its details once. The constructor stores the name
 * and handle, then Update fetches the device XML, logs it, and fills the name, parent, capability
 * type, interface and address fields. The handle is freed in a finally block at the end of Update,
 * so every property afterwards comes from the cached fields, not from libvirt.
 */
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Class to manage Node Device by libvirt
    /// </summary>
    internal class LibvirtNodeDevice : LibvirtWrapperBase
    {
        /// <summary>
        /// Free is called on this handle before the constructor returns, so later code should not
        /// use it.
        /// </summary>
        private VirNodeDevicePtr nptr;
        private string name;
        private string type;
        private string iface;
        private string address;
        private string parent;

        /// <summary>
        /// Property <see langword="name"/> 
        /// </summary>
        internal string Name
        {
            get
            {
                return this.name;
            }
        }

        /// <summary>
        /// Property <see langword="type"/> 
        /// </summary>
        internal string Type
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// Property <see langword="iface"/> 
        /// </summary>
        internal string Iface
        {
            get
            {
                return this.iface;
            }
        }

        /// <summary>
        /// Property <see langword="address"/> 
        /// </summary>
        internal string Address
        {
            get
            {
                return this.address;
            }
        }

        /// <summary>
        /// Property <see langword="parent"/> 
        /// </summary>
        internal string Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nptr"></param>
        internal LibvirtNodeDevice(string name, VirNodeDevicePtr nptr)
        {
            // This name is only provisional, because Update overwrites it with the name element
            // from the device XML.
            this.name   = name;
            this.nptr   = nptr;

            Update();
        }

        /// <summary>
        /// update node device information
        /// </summary>
        private void Update()
        {
            // The finally block frees the handle even when fetching or parsing the XML throws, so
            // the exception leaves the constructor with the handle already released.
            try
            {
                // XML
                XElement element = XElement.Parse(Convert(virNodeDeviceGetXMLDesc(this.nptr, 0)));
                Verbose.LogOption("\r\n{0}", element.ToString());

                // Name
                name      = ParseStringElement(element, "name");

                // Parent
                parent    = ParseStringElement(element, XML_DEVICE_PARENT);

                // Detail
                XElement detail = element.Element(XML_DEVICE_CAPABILITY);
                // When there is no capability element, Type, Iface and Address keep their default
                // null.
                if (null != detail)
                {
                    // type is an attribute of the capability element, while interface and address
                    // are its child elements, not children of the root.
                    type    = ParseStringAttribute(detail, "type");
                    iface   = ParseStringElement(detail, "interface");
                    address = ParseStringElement(detail, "address");
                }

            }
            finally
            {
                // Free
                Free(this.nptr);
            }
        }
    }
}
