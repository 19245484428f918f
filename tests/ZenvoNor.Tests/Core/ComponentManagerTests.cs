using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.Core
{
    /// <summary>ComponentManager: the modules found in a DLL (licence rule) and the load order of StartIModules.</summary>
    public class ComponentManagerTests
    {
        private class Module : IModule
        {
            private readonly List<string> loads;
            private readonly string[] bases;

            public Module(string name, List<string> loads, params string[] bases)
            {
                this.Name = name;
                this.loads = loads;
                this.bases = bases;
            }

            public string Name { get; private set; }
            public Version Version { get { return new Version(1, 0); } }
            public bool Install() { return true; }
            public bool Uninstall() { return true; }
            public bool Load() { this.loads.Add(this.Name); return true; }
            public bool Unload() { return true; }
            public Type[] GetListenerInterface() { return new Type[0]; }
            public string[] GetBaseModuleName() { return this.bases; }
        }

        private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        private static void Start(params IModule[] modules)
        {
            ComponentManager manager = ComponentManager.Instance;
            typeof(ComponentManager).GetField("components", Private).SetValue(manager, new List<IModule>(modules));
            try
            {
                typeof(ComponentManager).GetMethod("StartIModules", Private).Invoke(manager, new object[] { "test-job" });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void ModulesLoadAfterTheirBaseModules()
        {
            List<string> loads = new List<string>();
            Start(new Module("C", loads, "B"), new Module("B", loads, "A"), new Module("A", loads));

            Assert.Equal(new[] { "A", "B", "C" }, loads);
        }

        [Fact]
        public void AModuleWhoseBaseNeverLoadsFailsTheStartAndIsNamed()
        {
            List<string> loads = new List<string>();
            Exception e = Assert.ThrowsAny<Exception>(() => Start(new Module("A", loads), new Module("C", loads, "Missing")));

            Assert.Equal(new[] { "A" }, loads);
            Assert.Equal("ModuleLoadException", e.GetType().Name);
            Assert.Equal(new[] { "C" }, (string[])e.GetType().GetProperty("Names").GetValue(e));
        }

        [Fact]
        public void TheLibrarysModulesAreFoundAndThoseNeedingALicenceTheCmdbLacksAreSkipped()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            ComponentManager manager = ComponentManager.Instance;
            FieldInfo components = typeof(ComponentManager).GetField("components", Private);
            components.SetValue(manager, new List<IModule>());
            typeof(ComponentManager).GetMethod("LoadModules", Private).Invoke(manager, new object[] { new[] { typeof(ComponentManager).Assembly.Location } });

            List<string> names = ((List<IModule>)components.GetValue(manager)).Select(m => m.Name).ToList();
            Assert.Contains("CacheManager", names);
            Assert.Contains("JobScheduler", names);
            Assert.DoesNotContain("MachineEventManager", names);
            Assert.DoesNotContain("KvmProvider", names);
        }
    }
}
