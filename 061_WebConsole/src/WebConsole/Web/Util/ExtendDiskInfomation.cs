/*
 * Extends ExtendDiskInfo with three plain settable values and no logic of its own: a TALTANORMenu
 * that holds the disk type, the datastore name for the extra disk, and the disk file. Each getter
 * returns whatever was last assigned, and the values are null until a caller assigns them.
 */
using WebConsole.Serialize;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// 增设磁盘信息类.
    /// </summary>
    public class ExtendDiskInfomation : ExtendDiskInfo
    {
        private WebConsole.Serialize.TALTANORMenu extendDiskModelType;

        /// <summary>
        /// 磁盘类型
        /// </summary>
        public WebConsole.Serialize.TALTANORMenu ExtendDiskModelType
        {
            get { return extendDiskModelType; }
            set { extendDiskModelType = value; }
        }

        private string extDiskDatastore;

        /// <summary>
        /// 扩充盘存储区
        /// </summary>
        public string ExtDiskDatastore
        {
            get { return extDiskDatastore; }
            set { this.extDiskDatastore = value; }
        }

        private string extendDiskfile;
        /// <summary>
        /// 增设磁盘文件
        /// </summary>
        public string ExtendDiskfile
        {
            get { return extendDiskfile; }
            set { extendDiskfile = value; }
        }


    }
}
