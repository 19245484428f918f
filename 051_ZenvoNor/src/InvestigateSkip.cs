/*
 * Declares an empty class with no state and only a parameterless constructor.
 */
namespace ZenvoNor
{
    public class InvestigateSkip
    {
        public InvestigateSkip()
        {
        }
    }
}
