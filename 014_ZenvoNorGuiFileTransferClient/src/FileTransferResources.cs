/*
 * Wraps one Properties.Resources instance in a read-only property, so its strings can be reached
 * through an object.
 */
namespace ZenvoNor.Gui.FileTransferClient
{
    public class FileTransferResources
    {
        public Properties.Resources Resources { get { return resources; } }
        private Properties.Resources resources = new Properties.Resources();
    }
}
