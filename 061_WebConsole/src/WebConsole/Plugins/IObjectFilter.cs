/*
 * Lets a plugin answer, per object, whether that object is filtered.
 */
namespace WebConsole.Plugins
{
    public interface IObjectFilter
    {
        bool IsFiltered(object obj);
    }
}
