using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
    /// <summary>
    /// Class to manage DirectPortGroup by libvirt
    /// </summary>
    internal class LibvirtNetwork : LibvirtWrapperBase
    {
         /// <summary>
         /// The network pointer is freed at the end of Update and must not be used afterward.
         /// </summary>
         private VirNetworkPtr nptr;
        private string        name;
        private Guid          uuid;
        private List<LibvirtPortGroup> portGroupList;

        /// <summary>
        /// Property <see langword="Name"/> 
        /// </summary>
        internal string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Property <see langword="UUID"/> 
        /// </summary>
        internal Guid Uuid
        {
            get
            {
                return uuid;
            }
        }

        /// <summary>
        /// Property <see langword="PortGroupList"/> 
        /// </summary>
        internal List<LibvirtPortGroup> PortGroupList
        {
            get
            {
                return portGroupList;
            }
        }

        /// <summary>
        /// DirectPortGroup information
        /// </summary>
        /// <param name="name">name of portgroup </param>
        /// <param name="nptr">pointer of portgroup </param>
        internal LibvirtNetwork(string name, VirNetworkPtr nptr)
        {
            this.name = name;
            this.nptr = nptr;

            Update();
        }

        /// <summary>
        /// update directportgroup information
        /// </summary>
        private void Update()
        {
            try
            {
                // get XML Description
                XElement element = XElement.Parse(Convert(virNetworkGetXMLDesc(this.nptr, 0)));
                Verbose.LogOption("\r\n{0}", element.ToString());
               
                // <uuid>4c9b47dc-e6a9-41cf-9b3b-87786ea63637</uuid>
                this.uuid = new Guid(ParseStringElement(element, "uuid"));

                //<portgroup name="pg1">
                //  <vlan>
                //    <tag id="5"/>
                //  </vlan>
                //</portgroup>
                IEnumerable<XElement> items = element.Elements("portgroup");
                // portGroupList stays null when the network has no portgroup elements, so callers
                // must check for null, as HasPortGroup does.
                if(null!= items && 0!= items.Count()){
                    portGroupList = new List<LibvirtPortGroup>();
                    foreach (XElement item in items)
                    {
                        // Only the portgroup name is kept; nested vlan tags are not read.
                        portGroupList.Add(new LibvirtPortGroup(ParseStringAttribute(item, "name")));
                    }
                }

            }
            finally
            {
                // free pointer
                Free(this.nptr);
            }
        }

        /// <summary>
        /// check portgroup name
        /// </summary>
        /// <param name="name">portgroup name</param>
        /// <returns>true - exists, false - not exists</returns>
        internal bool HasPortGroup(string name)
        {
            if (null == this.portGroupList)
            {
                return false;
            }
            // Port group names are compared ordinally and case-sensitively.
            return this.portGroupList.Exists(x => string.Equals(x.Name, name));
        }
    }

    /// <summary>
    /// Class to manage PortGroup by libvirt
    /// </summary>
    internal class LibvirtPortGroup : LibvirtWrapperBase
    {
        private string name;

        #region プロパティ

        /// <summary>
        /// PortGroup名
        /// </summary>
        internal string Name
        {
            get
            {
                return this.name;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">PortGroup name</param>
        internal LibvirtPortGroup(string name)
        {
            this.name = name;
        }

        #endregion
    }
}
