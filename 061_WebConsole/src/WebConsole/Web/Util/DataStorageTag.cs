/*
 * Holds a tag together with a maximum value, kept both as text and as a long megabyte figure. All
 * three properties are plain get/set pairs over private fields and carry SerializeAttribute(true)
 * for the program's serializer.
 */
namespace WebConsole.Web.Util {
    
    
    public class DataStorageTag {
        
        private string MaxValueField;
        
        private string TagField;

        private long MaxMBValueField;

        [WebConsole.Serialize.SerializeAttribute(true)]
        public string MaxValue {
            get {
                return this.MaxValueField;
            }
            set {
                this.MaxValueField = value;
            }
        }
        
        [WebConsole.Serialize.SerializeAttribute(true)]
        public string Tag {
            get {
                return this.TagField;
            }
            set {
                this.TagField = value;
            }
        }

        /// <summary>
        /// Nothing here links MaxValue and MaxMBValue. Setting one leaves the other unchanged, and
        /// MaxMBValue stays 0 until it is assigned.
        /// </summary>
        [WebConsole.Serialize.SerializeAttribute(true)]
        public long MaxMBValue
        {
            get
            {
                return this.MaxMBValueField;
            }
            set
            {
                this.MaxMBValueField = value;
            }
        }
    }
}
