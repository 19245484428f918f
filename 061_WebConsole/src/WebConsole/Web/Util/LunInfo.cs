/*
 * Records a size, a tag and a maximum value as SerializeAttribute(true) properties over private
 * fields. The class is internal, so only this assembly can use it.
 */
using System.Web;
using System.Xml.Serialization;

namespace WebConsole.Web.Util
{
    internal class LunInfo
    {
        private long MaxValueField;

        private long LunSizeField;

        private string LunTagField;

        [WebConsole.Serialize.SerializeAttribute(true)]
        public long LunSize
        {
            get
            {
                return LunSizeField;
            }
            set
            {
                LunSizeField = value;
            }
        }

        [WebConsole.Serialize.SerializeAttribute(true)]
        public string LunTag
        {
            get
            {
                return LunTagField;
            }
            set
            {
                LunTagField = value;
            }
        }

        /// <summary>
        /// Here MaxValue is a long, unlike the string MaxValue of DataStorageTag. LunSize and
        /// MaxValue default to 0 and LunTag to null. No check keeps LunSize within MaxValue.
        /// </summary>
        [WebConsole.Serialize.SerializeAttribute(true)]
        public long MaxValue
        {
            get
            {
                return MaxValueField;
            }
            set
            {
                MaxValueField = value;
            }
        }
    }
}
