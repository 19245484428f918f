/*
 * Exposes one Resources instance per object, created when the object is constructed.
 */
namespace ZenvoNor.Gui.HyperVConsole.Models
{
    using ZenvoNor.Gui.HyperVConsole.Properties;

    public class HyperVConsoleResources
    {
        public Resources Resources
        {
            get { return resources; }
        }

        Resources resources = new Resources();
    }
}
