/*
 * Gives access to a Properties.Resources instance created with each ConsoleResources object,
 * through a read-only property.
 */
namespace ZenvoNor.Gui.Models
{
    public class ConsoleResources
    {
        private Properties.Resources resources = new Properties.Resources();

        public Properties.Resources Resources
        {
            get { return resources; }
        }
    }
}
