/*
 * A collect-all operation that runs a full firewall collection through CollectFirewall
 * synchronously, on the calling thread.
 */
namespace ZenvoNor.Provider.FirewallProvider.Operation
{
    using ZenvoNor.Model;

    public class CollectAll : FirewallOperationBase, ICollectAll
    {
        public CollectAll()
            : base(null, null)
        {
        }

        protected override void Worker()
        {
            var firewall = new CollectFirewall();
            firewall.InvokeApi();
        }
    }
}
