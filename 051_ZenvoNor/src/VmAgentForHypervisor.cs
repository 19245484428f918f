/*
 * Holds one DatastoreFile describing the agent ISO image. It is built once, when the type is first
 * used, with its name from resources and its type IsoImage.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor
{
    public class VmAgentForHypervisor
    {
        #region StaticConstructor

        static VmAgentForHypervisor()
        {
            InitVmAgentForHypervisorIso();
        }

        private static void InitVmAgentForHypervisorIso()
        {
            Iso = new DatastoreFile();
            Iso.Name = Resource.VmAgentForHypervisorIsoName;
            Iso.Type = DatastoreFileType.IsoImage;
        }
        #endregion


        /// <summary>
        /// VmAgentForHypervisorのISOファイルを取得します。
        /// </summary>
        /// <returns>VmAgentForHypervisorのISOファイル。</returns>
        public static DatastoreFile CreateVmAgentForHypervisorIso()
        {
            // Returns the same shared instance on every call, so changes a caller makes to it are
            // seen by all later callers.
            return Iso;
        }

        /// <summary>
        /// VmAgentForHypervisorのISOファイルの静的インスタンス。
        /// </summary>
        private static DatastoreFile Iso;
    }
}
