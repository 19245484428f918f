using System;
using System.Linq;
using System.Threading;
using Xunit;
using ZenvoNor.Core;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Core
{
    // 042 as the service joins it: ComponentManager registers ResourceEventListener as an
    // IResourceEventListener and loads it; a provider's ResourceEvent on a group goes through its
    // consumer threads (event history, analysis), the analyzer picks the group's policy from the
    // CMDB (the SQL Server stand-in), and the policy's action is queued as a job for the job
    // listeners, its parameters resolved.
    public class ResourceEventListenerTests
    {
        private class JobCatcher : IJobListener
        {
            public Job Job;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public void DoJob(Job item) { Job = item; Done.Set(); }
            public void CancelJob(Job item) { }
            public void CancelJob(Job item, string msg) { }
            public void GetStatus(Job item) { }
            public Job[] GetJobList() { return new Job[0]; }
            public void Lock(Job item) { }
        }

        private class Target : ITargetIdentifier
        {
            public string LogMessage { get; set; }
            public Guid Guid { get; set; }
            public Guid Uuid { get { return Guid.Empty; } }
        }

        [Fact]
        public void AnEventOnAGroupQueuesTheActionOfTheGroupsPolicy()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string name = Guid.NewGuid().ToString("N").Substring(0, 8);
            M.ServerGroup group = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "grp-" + name, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(group);
            ZenvoNor.DataAccess.Policy.Create(new M.Policy { Name = "pol-" + name, Type = PolicyType.LogicalGroup });
            M.Policy policy = ZenvoNor.DataAccess.Policy.GetPolicy("pol-" + name);
            ZenvoNor.DataAccess.PolicyActionOrder order = new ZenvoNor.DataAccess.PolicyActionOrder();
            order.PolicyAction = new M.PolicyAction { Action = "Notify", Type = PolicyActionType.Dummy, Description = "notify" };
            order.Parameters.Add(new M.PolicyParameters { ParameterIndex = 0, Type = PolicyParametersType.Modelobject, Parameter = "Group", Description = "TargetGroup" });
            ZenvoNor.DataAccess.Policy.CreateOrder(policy, new M.PolicySetting { ProviderId = "Test" + name, EventId = "E1", Description = "event E1" }, new[] { order });
            using (var tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>().Connect(group, new[] { policy });
                tran.Commit();
            }

            JobCatcher jobs = new JobCatcher();
            IListenerRegistry jobRegistry = ListenerRegistry.GetInstance(typeof(IJobListener));
            jobRegistry.AddListener(jobs);
            ResourceEventListener listener = ResourceEventListener.Instance;
            ListenerRegistry.AddListenersFromModule(listener);
            try
            {
                Assert.True(listener.Load());
                ResourceEvent item = new ResourceEvent
                {
                    ProviderId = "Test" + name,
                    Target = new Target { LogMessage = group.Name, Guid = group.Identifier },
                    Detail = new ResourceEventDetail { Id = "E1", Messages = "test event", Time = DateTime.UtcNow },
                };
                item.SendEvent();

                Assert.True(jobs.Done.WaitOne(TimeSpan.FromSeconds(60)), "no job was queued");
                ActionOrder action = Assert.Single(jobs.Job.GetActionFrame()).Action;
                Assert.Equal("Notify", action.Action);
                ActionParameter parameter = Assert.Single(action.Parameters);
                Assert.Equal(group.Identifier, ((M.ServerGroup)parameter.Parameter).Identifier);
            }
            finally
            {
                // The job's thread (InvokeJob) ends before the listener is unloaded, as it would
                // before a service stop; it must not run on into the tests that follow.
                var running = (System.Collections.IList)typeof(ResourceEventListener).GetField("invokeJobThreadList",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                for (int i = 0; i < 100 && running.Count > 0; i++) Thread.Sleep(100);
                listener.Unload();
                ListenerRegistry.GetInstance(typeof(IResourceEventListener)).RemoveListener(listener);
                jobRegistry.RemoveListener(jobs);
                ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteGroupTree(group.Identifier);
            }
        }
    }
}
