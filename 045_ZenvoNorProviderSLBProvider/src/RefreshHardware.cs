/*
 * Keeps the device passed to its constructor and exposes it through HardwareDevice. Its Worker
 * body is empty, so running this operation collects nothing.
 */
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SLBProvider
{
    public class RefreshHardware : SLBOperationBase, IRefreshHardware
    {
        private ModelBase targetDevice = null;

        public RefreshHardware(ModelBase device)
            : base(null)
        {
            targetDevice = device;
        }

        protected override void Worker()
        {
        }

        public ModelBase HardwareDevice
        {
            get { return targetDevice; }
        }
    }
}
