/*
 * Holds an integer index alongside an ExtendDiskInfo value, through two read/write properties that
 * do not validate their input.
 */
using System;
using WebConsole;

namespace WebConsole.Web.Util
{
    public class ExtendDiskInfoList
    {
        private int index;
        private ExtendDiskInfo extendDiskInfo;

        public int Index
        {
            get { return index; }
            set { this.index = value; }
        }

        public ExtendDiskInfo ExtendDisk
        {
            get { return extendDiskInfo; }
            set { this.extendDiskInfo = value; }
        }
    }
}
