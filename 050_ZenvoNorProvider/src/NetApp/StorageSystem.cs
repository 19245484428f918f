/*
 * Describes a filer by sending system-get-info as soon as it is constructed and copying the system
 * name, vendor id and serial number into a DiskArray model object. Construction therefore needs a
 * working session and throws whatever Invoke throws.
 */
using NetApp.Manage;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Netapp ストレージシステム (filer) を表します。
    /// </summary>
    internal class StorageSystem : TALTANORObjectBase<DiskArray>
    {
        #region public property

        /// <summary>
        /// Storage Manager が割り当てる名前。
        /// </summary>
        public string Name
        {
            get { return taltanorObj.Name; }
            set { taltanorObj.Name = value; }
        }

        /// <summary>
        /// 固有の番号。
        /// </summary>
        public string SerialNumber
        {
            get { return taltanorObj.SerialNumber; }
            set { taltanorObj.SerialNumber = value; }
        }

        /// <summary>
        /// system-get-infoで取得できたvendor-id。
        /// </summary>
        public string VendorId { get; set; }

        #endregion

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="sess"></param>
        public StorageSystem(ONTAP sess)
        {
            session = sess;

            // filerから情報を取得
            // system get-information
            NaElement n = new NaElement("system-get-info");
            NaElement outElem = Invoke(n);

            // Every child of the response is read in turn, so if several are returned, the last
            // one's values win.
            foreach (NaElement element in outElem.GetChildren())
            {
                Name = element.GetChildContent("system-name");
                VendorId = element.GetChildContent("vendor-id");
                SerialNumber = element.GetChildContent("system-serial-number"); 
            }
        }
    }
}
