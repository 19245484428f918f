/*
 * Software kind values where each non-zero member is one distinct bit, so a combined value can be
 * tested per member with a mask.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebSoftwareType
    {
        Unknown = 0x00000000,

        // scenario software
        Script          = 0x00000004, // WebScriptType.OSCommand, Ssh
        LocalScript     = 0x00000008, // WebScriptType.LocalCommand
        DeployFile      = 0x00000010, // WebScriptType.FileDeploy

        // templates
        Update          = 0x00000400,
        Application     = 0x00000800,
        Backup          = 0x00001000,
        Restore         = 0x00002000,
        Analyze         = 0x00004000,
        /// <summary>
        /// Template (0x2) and OsImage (0x80) fall outside the 0x400 to 0x4000 run used by the other
        /// template members.
        /// </summary>
        Template        = 0x00000002,
        OsImage         = 0x00000080,
    }
}
