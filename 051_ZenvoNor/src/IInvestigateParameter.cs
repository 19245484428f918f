/*
 * Contract returning parameters as strings plus extended parameters as objects.
 */
namespace ZenvoNor
{
	public interface IInvestigateParameter
	{
		object[] GetExtendedParameters();

		string[] GetParameters();
	}
}
