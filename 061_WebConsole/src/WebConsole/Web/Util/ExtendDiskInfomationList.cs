/*
 * Pairs an integer index with a single ExtendDiskInfomation through two plain properties, with no
 * logic; the index is 0 and the disk null until a caller sets them.
 */
using System;


namespace WebConsole.Web.Util
{
    /// <summary>
    /// 增设磁盘信息列表类.
    /// </summary>
    public class ExtendDiskInfomationList
    {
        private int index;

        /// <summary>
        /// 磁盘索引号.
        /// </summary>       
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
           
        private ExtendDiskInfomation extendDiskInfo;
        /// <summary>
        /// 磁带信息.
        /// </summary>
        public ExtendDiskInfomation ExtendDisk
        {
            get { return extendDiskInfo; }
            set { extendDiskInfo = value; }
        }

    }
}
