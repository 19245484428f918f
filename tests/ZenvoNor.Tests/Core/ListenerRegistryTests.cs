using System;
using Xunit;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.Core
{
    // The service joins each loaded module to the registries of the listener interfaces it names;
    // senders take the listeners from there.
    public class ListenerRegistryTests
    {
        public interface ISampleListener : IEventListener
        {
            string Heard { get; }
        }

        public interface IOtherListener : IEventListener
        {
        }

        private class SampleModule : IModule, ISampleListener, IOtherListener
        {
            public string Name { get { return "Sample"; } }
            public Version Version { get { return new Version(1, 0); } }
            public string Heard { get { return "sample"; } }
            public bool Install() { return true; }
            public bool Uninstall() { return true; }
            public bool Load() { return true; }
            public bool Unload() { return true; }
            public Type[] GetListenerInterface() { return new[] { typeof(ISampleListener), typeof(IOtherListener) }; }
            public string[] GetBaseModuleName() { return new string[0]; }
        }

        [Fact]
        public void ModuleJoinsTheRegistryOfEachListenerInterfaceItNames()
        {
            var module = new SampleModule();
            ListenerRegistry.AddListenersFromModule(module);

            IEventListener[] sample = ListenerRegistry.GetInstance(typeof(ISampleListener)).Listeners();
            Assert.Contains(module, sample);
            Assert.Equal("sample", ((ISampleListener)sample[Array.IndexOf(sample, module)]).Heard);
            Assert.Contains(module, ListenerRegistry.GetInstance(typeof(IOtherListener)).Listeners());
            Assert.Same(ListenerRegistry.GetInstance(typeof(ISampleListener)), ListenerRegistry.GetInstance(typeof(ISampleListener)));

            ListenerRegistry.GetInstance(typeof(ISampleListener)).RemoveListener(module);
            Assert.DoesNotContain(module, ListenerRegistry.GetInstance(typeof(ISampleListener)).Listeners());
        }

        [Fact]
        public void OnlyInterfacesDerivedFromIEventListenerHaveARegistry()
        {
            Assert.Throws<ArgumentException>(() => ListenerRegistry.GetInstance(typeof(IEventListener)));
            Assert.Throws<ArgumentException>(() => ListenerRegistry.GetInstance(typeof(IDisposable)));
            Assert.Throws<ArgumentNullException>(() => ListenerRegistry.GetInstance(null));
        }
    }
}
