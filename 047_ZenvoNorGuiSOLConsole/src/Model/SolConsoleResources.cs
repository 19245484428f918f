/*
 * Wraps one instance of the generated resources class behind a read-only property.
 */
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.SOLConsole.Model
{
    public class SolConsoleResources
    {
        public Properties.Resources Resources { get { return resources; } }
        private Properties.Resources resources = new Properties.Resources();
    }
}
