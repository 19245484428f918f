/*
 * Holds one extended disk's settings as plain get/set properties, with no logic or validation.
 * Path, storage name, source, size, emptiness, tag, tag flag and target LUN are strings,
 * independence is a bool, the identifier is a Guid, and type, datastore, bus number and position
 * are TALTANORMenu objects.
 */
using System;
using System.Web.UI;


using System.IO;
using System.Web;
using System.Drawing.Imaging;

using WebConsole.Serialize;

using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

using log4net;



namespace WebConsole.Web.Util
{
     public class ExtendDiskInfo
    {
        /// <summary>
        /// No field has an initializer, so every string and TALTANORMenu property reads null until
        /// it is set.
        /// </summary>
        string path;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        string storageName;

        public string StorageName
        {
            get { return storageName; }
            set { storageName = value; }
        }

        string extendDiskSource;
        /// <summary>
        /// 磁盘来源
        /// </summary>
        public string ExtendDiskSource
        {
            get { return extendDiskSource; }
            set { extendDiskSource = value; }
        }

        TALTANORMenu extendDiskType;
        /// <summary>
        /// 磁盘类型
        /// </summary>
        public TALTANORMenu ExtendDiskType
        {
            get { return extendDiskType; }
            set { extendDiskType = value; }
        }

        /// <summary>
        /// A bool field, so an unset instance reports false.
        /// </summary>
        bool isExtendDiskIndependent;
        /// <summary>
        /// 是否独立磁盘
        /// </summary>
        public bool IsExtendDiskIndependent
        {
            get { return isExtendDiskIndependent; }
            set { isExtendDiskIndependent = value; }
        }


        /// <summary>
        /// Size is kept as text, so no unit or numeric range is checked here.
        /// </summary>
        string extendDiskSize;

        public string ExtendDiskSize
        {
            get { return extendDiskSize; }
            set { extendDiskSize = value; }
        }

        TALTANORMenu extendDiskDatastore;

        public TALTANORMenu ExtendDiskDatastore
        {
            get { return extendDiskDatastore; }
            set { extendDiskDatastore = value; }
        }

        /// <summary>
        /// Emptiness is a string rather than a bool; this class puts no limit on its values.
        /// </summary>
        string extendIsEmpty;
        /// <summary>
        /// 是否空
        /// </summary>
        public string ExtendIsEmpty
        {
            get { return extendIsEmpty; }
            set { extendIsEmpty = value; }
        }

        string extendDiskTag;
        /// <summary>
        /// 磁盘Tag
        /// </summary>
        public string ExtendDiskTag
        {
            get { return extendDiskTag; }
            set { extendDiskTag = value; }
        }

        /// <summary>
        /// The tag and its flag are separate strings, and nothing here keeps them in step.
        /// </summary>
        string extendDiskTagFlag;

        public string ExtendDiskTagFlag
        {
            get { return extendDiskTagFlag; }
            set { extendDiskTagFlag = value; }
        }

        /// <summary>
        /// Guid is a value type, so Identifier is never null; an unset instance holds
        /// default(Guid).
        /// </summary>
        Guid identifier;
        /// <summary>
        /// 磁盘Identifier
        /// </summary>
        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        TALTANORMenu extendDiskBusNumber;
        /// <summary>
        /// 磁盘BusNumber
        /// </summary>
        public TALTANORMenu ExtendDiskBusNumber
        {
            get { return extendDiskBusNumber; }
            set { extendDiskBusNumber = value; }
        }

        TALTANORMenu extendDiskPosition;
        /// <summary>
        /// 磁盘Position
        /// </summary>
        public TALTANORMenu ExtendDiskPosition
        {
            get { return extendDiskPosition; }
            set { extendDiskPosition = value; }
        }

        string extendDiskTargetLun;
        /// <summary>
        /// 磁盘TargetLun
        /// </summary>
        public string ExtendDiskTargetLun
        {
            get { return extendDiskTargetLun; }
            set { extendDiskTargetLun = value; }
        }


    }
}
