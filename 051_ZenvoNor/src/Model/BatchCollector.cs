/*
 * Declares a class with no fields and an empty constructor, so instances carry no state.
 */
namespace ZenvoNor.Model
{
    public class BatchCollector
    {
        public BatchCollector()
        {
        }
    }
}
