/*
 * A concrete droplet with all base behaviour, so its text is the raw Keyword.
 */
namespace WebConsole.Serialize.TagCloud
{
    public class DefaultTALTANORTagCloudDroplet : TALTANORTagCloudDroplet
    {
    }
}
