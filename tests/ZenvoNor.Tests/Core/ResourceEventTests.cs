using System;
using System.Collections.Generic;
using Xunit;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.Core
{
    // A provider raises a ResourceEvent; SendEvent hands it to every registered
    // IResourceEventListener (queue listeners on the sender's thread).
    public class ResourceEventTests
    {
        private class QueueListener : IResourceEventListener
        {
            public readonly List<ResourceEvent> Heard = new List<ResourceEvent>();
            public void Happened(ResourceEvent item) { Heard.Add(item); }
            public bool UseQueue() { return true; }
        }

        [Fact]
        public void SendEventReachesQueueListenersAndPolicyOnlyEventsNeedAPolicy()
        {
            var listener = new QueueListener();
            IListenerRegistry registry = ListenerRegistry.GetInstance(typeof(IResourceEventListener));
            registry.AddListener(listener);
            try
            {
                var sent = new ResourceEvent();
                sent.SendEvent();
                Assert.Same(sent, Assert.Single(listener.Heard));

                var policyOnly = new ResourceEvent { RunOnlyPolicyInfo = true };
                policyOnly.SendEvent();
                Assert.Single(listener.Heard);
            }
            finally
            {
                registry.RemoveListener(listener);
            }
        }
    }
}
