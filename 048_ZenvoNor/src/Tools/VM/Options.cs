namespace ZenvoNor.Tools.VM
{
    /// <summary>
    /// Option names of the template commands (create template).
    /// </summary>
    internal static class Options
    {
        internal const string NAME = "-name";
        internal const string COST = "-cost";
        internal const string TYPE_FOR_TEMPLATE = "-type";
        internal const string IMAGE = "-image";
        internal const string VM_SERVER = "-vmserver";
        internal const string DATASTORE = "-datastore";
        internal const string SNAPSHOT = "-snapshot";
        internal const string MASTER_VM_PASSWORD = "-mastervmpasswd";
        internal const string OS_TYPE = "-ostype";
        internal const string OS_NAME = "-osname";
        internal const string FULLNAME = "-fullname";
        internal const string OWNER_NAME = "-ownername";
        internal const string ORGANIZATION_NAME = "-orgname";
        internal const string TIMEZONE = "-timezone";
        internal const string PRODUCT_KEY = "-productkey";
        internal const string LICENSE_MODE = "-license";
        internal const string FIXEDREPLICA = "-fixedreplica";
        internal const string CUSTOM_INFORMATION = "-custominfo";
        internal const string MODE_VM = "-modevm";
    }

    /// <summary>
    /// Values of the -type option of create template.
    /// </summary>
    internal static class Values
    {
        internal const string TYPE_FULLCLONE = "fullclone";
        internal const string TYPE_HWPROFILECLONE = "hwprofileclone";
        internal const string TYPE_DIFFCLONE = "diffclone";
        internal const string TYPE_DISKCLONE = "diskclone";
    }

    /// <summary>
    /// Option names of the datastore and home position commands (show datastore, vmop show-position).
    /// </summary>
    internal static class CommandConstants
    {
        internal const string PATH = "-path";
        internal const string VM = "-vm";
        internal const string TEMPLATE = "-template";
        internal const string VERTICAL = "-vertical";
        internal const string FORMAT = "-format";
        internal const string STORAGE = "-storage";
        internal const string VMS = "-vms";
        internal const string KEY = "-key";
    }
}
