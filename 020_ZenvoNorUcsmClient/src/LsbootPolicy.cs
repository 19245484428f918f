/*
 * Maps UCS Manager boot policy and power objects onto classes for XmlSerializer, and flattens a
 * boot policy into comma-separated text lines. LsbootPolicy.ToString walks bootList in order and
 * writes one line per boot device. Virtual media gives "order,type". Storage and LAN entries give
 * one line per local disk, SAN image or LAN image path, each prefixed with the parent's
 * "order,type". Before writing, SAN images and LAN image paths are reordered so "primary" comes
 * first. The reordered lists are stored back on the storage and LAN objects, so ToString changes
 * its own data.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// The XmlRoot and XmlAttribute names bind these properties to the dn and state attributes of
    /// an lsPower element.
    /// </summary>
    [XmlRoot("lsPower")]
    public class LsPowerInfo
    {
        [XmlAttribute("dn")]
        public string Dn { get; set; }
        [XmlAttribute("state")]
        public string State { get; set; }


        /// <summary>
        /// Produces "dn: &lt;dn&gt;, state: &lt;state&gt;", and a null property appears as empty
        /// text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("dn: {0}, state: {1}",Dn,State);
        }
    }

    /// <summary>
    /// Attribute values are kept as raw strings; none of them, including rebootOnUpdate, is parsed.
    /// </summary>
    [XmlRoot("lsbootPolicy")]
    public class LsbootPolicy
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("name")]
        public string name { get; set; }
        [XmlAttribute("descr")]
        public string descr { get; set; }
        [XmlAttribute("enforceVnicName")]
        public string enforceVnicName { get; set; }
        [XmlAttribute("intId")]
        public string intId { get; set; }
        [XmlAttribute("purpose")]
        public string purpose { get; set; }
        [XmlAttribute("rebootOnUpdate")]
        public string rebootOnUpdate { get; set; }

        /// <summary>
        /// Holds LsbootVirtualMedia, LsbootStorage and LsbootLan objects in boot order; listSort
        /// ignores entries of any other type. The field is not initialized here, so it must be set
        /// before ToString is called.
        /// </summary>
        public List<object> bootList;

        /// <summary>
        /// Reordering rule: "primary" is inserted at index 0, "secondary" at index 1 if the list
        /// already has an entry (otherwise appended), and any other type is appended. Types
        /// [secondary, primary] give [secondary], then [primary, secondary]. Types [x, secondary,
        /// primary] give [x], then [x, secondary], then [primary, x, secondary]. A later primary
        /// goes in front of an earlier one.
        /// </summary>
        private string listSort()
        {
            StringBuilder write_data = new StringBuilder();

            foreach (object obj in bootList)
            {
                if (obj is LsbootVirtualMedia)
                {
                    LsbootVirtualMedia cd = obj as LsbootVirtualMedia;
                    write_data.AppendLine(cd.ToString());
                    continue;
                }
                if (obj is LsbootStorage)
                {
                    LsbootStorage storage = obj as LsbootStorage;

                    List<LsbootSanImage> list = storage.bootSan;
                    List<LsbootSanImage> sort_list = new List<LsbootSanImage>();
                    foreach (LsbootSanImage sanimg in list)
                    {
                        if (sanimg.type == "primary")
                        {
                            sort_list.Insert(0, sanimg);
                        }
                        else if (sanimg.type == "secondary")
                        {
                            if (sort_list.Count != 0)
                            {
                                sort_list.Insert(1, sanimg);
                            }
                            else
                            {
                                sort_list.Add(sanimg);
                            }
                        }
                        else
                        {
                            sort_list.Add(sanimg);
                        }

                    }

                    // Because the sorted list is written back, a second ToString call sorts it
                    // again, and that can change the order. For example, [primary, x, secondary]
                    // becomes [primary, secondary, x].
                    storage.bootSan = sort_list;

                    // Local disks are written before SAN images. Each line is the storage's
                    // "order,type" plus the child's text. A storage with no local disks and no SAN
                    // images writes no line at all.
                    foreach (LsbootLocalStorage local in storage.bootLocal)
                    {
                        write_data.AppendLine(storage.ToString() + "," + local.ToString());
                    }
                    foreach (LsbootSanImage sanimg in storage.bootSan)
                    {
                        write_data.AppendLine(storage.ToString() + "," + sanimg.ToString());
                    }
                    continue;
                }
                // A LAN entry writes one line per image path as "order,type,type,vnicName", and
                // writes nothing if it has no image paths.
                if (obj is LsbootLan)
                {
                    LsbootLan lan = obj as LsbootLan;

                    List<LsbootLanImagePath> lanImg = lan.bootLanImage;
                    List<LsbootLanImagePath> sort_lanImg = new List<LsbootLanImagePath>();
                    foreach (LsbootLanImagePath lanimg in lanImg)
                    {
                        if (lanimg.type == "primary")
                        {
                            sort_lanImg.Insert(0, lanimg);
                        }
                        else if (lanimg.type == "secondary")
                        {
                            if (sort_lanImg.Count != 0)
                            {
                                sort_lanImg.Insert(1, lanimg);
                            }
                            else
                            {
                                sort_lanImg.Add(lanimg);
                            }
                        }
                        else
                        {
                            sort_lanImg.Add(lanimg);
                        }

                    }

                    lan.bootLanImage = sort_lanImg;

                    foreach (LsbootLanImagePath lanimg in lan.bootLanImage)
                    {
                        write_data.AppendLine(lan.ToString() + "," + lanimg.ToString());
                    }
                }
                
            }
            return write_data.ToString();
        }

        public override string ToString()
        {
            return listSort();
        }
    }

    /// <summary>
    /// ToString returns "order,type"; dn and access are not written.
    /// </summary>
    [XmlRoot("lsbootVirtualMedia")]
    public class LsbootVirtualMedia : Ilsboot
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("access")]
        public string access { get; set; }
        [XmlAttribute("order")]
        public string order { get; set; }
        [XmlAttribute("type")]
        public string type { get; set; }

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();
            string tmp = string.Format("{0},{1}", order, type);
            write_data.Append(tmp);

            return write_data.ToString();
        }
    }

    /// <summary>
    /// bootSan and bootLocal start as empty lists, so listSort can iterate them on a new object.
    /// ToString gives only "order,type", and listSort adds each child's text after it.
    /// </summary>
    [XmlRoot("lsbootStorage")]
    public class LsbootStorage : Ilsboot
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("access")]
        public string access { get; set; }
        [XmlAttribute("order")]
        public string order { get; set; }
        [XmlAttribute("type")]
        public string type { get; set; }

        public List<LsbootSanImage> bootSan = new List<LsbootSanImage>();
        public List<LsbootLocalStorage> bootLocal = new List<LsbootLocalStorage>();

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();

            string tmp = string.Format("{0},{1}", order, type);
            write_data.Append(tmp);
            return write_data.ToString();
        }
    }

    /// <summary>
    /// bootLocalSanImg starts empty and is left out of ToString, which returns "type,vnicName".
    /// </summary>
    [XmlRoot("lsbootSanImage")]
    public class LsbootSanImage
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("type")]
        public string type { get; set; }
        [XmlAttribute("vnicName")]
        public string vnicName { get; set; }

        public List<LsbootSanImagePath> bootLocalSanImg = new List<LsbootSanImagePath>();

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();

            string tmp = string.Format("{0},{1}", type, vnicName);
            write_data.Append(tmp);
            return write_data.ToString();
        }
    }

    /// <summary>
    /// ToString returns "lun,type,vnicName,wwn", with null values appearing as empty fields.
    /// </summary>
    [XmlRoot("lsbootSanImagePath")]
    public class LsbootSanImagePath
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("lun")]
        public string lun { get; set; }
        [XmlAttribute("type")]
        public string type { get; set; }
        [XmlAttribute("vnicName")]
        public string vnicName { get; set; }
        [XmlAttribute("wwn")]
        public string wwn { get; set; }

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();

            string tmp = string.Format("{0},{1},{2},{3}",lun,type,vnicName,wwn);
            write_data.Append(tmp);
            return write_data.ToString();
        }
    }

    /// <summary>
    /// ToString returns only rn.
    /// </summary>
    [XmlRoot("lsbootLocalStorage")]
    public class LsbootLocalStorage
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("rn")]
        public string rn { get; set; }

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();

            string tmp = string.Format("{0}",rn);
            write_data.Append(tmp);
            return write_data.ToString();
        }
    }

    /// <summary>
    /// bootLanImage starts empty. ToString returns "order,type" and leaves out prot and access.
    /// </summary>
    [XmlRoot("lsbootLan")]
    public class LsbootLan : Ilsboot
    {
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("access")]
        public string access { get; set; }
        [XmlAttribute("order")]
        public string order { get; set; }
        [XmlAttribute("prot")]
        public string prot { get; set; }
        [XmlAttribute("type")]
        public string type { get; set; }
        public List<LsbootLanImagePath> bootLanImage = new List<LsbootLanImagePath>();

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();

            string tmp = string.Format("{0},{1}", order, type);
            write_data.Append(tmp);
            return write_data.ToString();
        }
    }

    /// <summary>
    /// ToString returns "type,vnicName"; the policy-name properties are not written.
    /// </summary>
    [XmlRoot("lsbootLanImagePath")]
    public class LsbootLanImagePath
    {
        [XmlAttribute("bootIpPolicyName")]
        public string bootIpPolicyName { get; set; }
        [XmlAttribute("dn")]
        public string dn { get; set; }
        [XmlAttribute("rn")]
        public string rn { get; set; }
        [XmlAttribute("imgPolicyName")]
        public string imgPolicyName { get; set; }
        [XmlAttribute("imgSecPolicyName")]
        public string imgSecPolicyName { get; set; }
        [XmlAttribute("provSrvPolicyName")]
        public string provSrvPolicyName { get; set; }
        [XmlAttribute("type")]
        public string type { get; set; }
        [XmlAttribute("vnicName")]
        public string vnicName { get; set; }

        public override string ToString()
        {
            StringBuilder write_data = new StringBuilder();

            string tmp = string.Format("{0},{1}", type, vnicName);
            write_data.Append(tmp);
            return write_data.ToString();
        }
    }
}
