using System;

namespace ZenvoNor.Provider.Clarix
{
    public abstract class ClarixProviderBase : OperationBase
    {
        protected ClarixProviderBase(Model.Manager manager, bool cancelSupported)
            : base(manager, cancelSupported)
        {
        }

        /// <summary>
        /// ディスクボリュームと接続する LUN 番号の組（LUN 未指定は -1）
        /// </summary>
        public class diskVolumeInfo
        {
            public Model.DiskVolume diskVolume;
            public int lun;
        }
    }
}
