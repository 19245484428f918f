/*
 * Holds fixed display names for storage system types. They are const, so their values are compiled
 * into every caller that uses them.
 */
namespace WebConsole.Web.Util
{
    public class StorageTypeName
    {
        public const string StorageTypeName_iStorage = "iStorage";
        public const string StorageTypeName_SeldaTor = "SeldaTor"; 
        public const string StorageTypeName_Symmetrix = "Symmetrix";
        public const string StorageTypeName_CLARiX = "CLARiX";
        public const string StorageTypeName_CLARiiON = "CLARiiON";
        public const string StorageTypeName_NetAppStorage = "NetAppStorage";
		public const string StorageTypeName_Smis = "SMI-S";
    }
}
