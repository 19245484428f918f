using System;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.OptimalPlacement
{
    // 030's optimized suspend as the service runs it: an OptimizedSuspend order (002's
    // ActionOrder) runs as a job whose action sequence engine finds the stand-alone part, which
    // gathers the target machines and runs them through its inner part. A virtual machine whose
    // VM server cannot be found fails the action with that machine's failure.
    public class OptimizedPowerControlTests : IDisposable
    {
        private readonly M.Machine vm = new M.Machine();

        public OptimizedPowerControlTests()
        {
            ZenvoNor.ActionSequence.ActionSequenceJobMain.Instance.Load();
            ListenerRegistry.GetInstance(typeof(IJobListener)).AddListener(JobListener.Instance);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            vm.Name = "lost-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            vm.Type = MachineType.VM;
            vm.PowerStatus = PowerStatus.On;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(vm);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Delete(vm);
                tx.Commit();
            }
            ListenerRegistry.GetInstance(typeof(IJobListener)).RemoveListener(JobListener.Instance);
        }

        [Fact]
        public void AVirtualMachineWithoutItsServerFailsTheSuspendWithItsOwnFailure()
        {
            ActionOrder order = new ActionOrder(Guid.Empty, 0, "OptimizedSuspend", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "TargetMachines", ActionParameterType.Object, new[] { vm }),
                new ActionParameter(1, "TargetMachine", ActionParameterType.Object, null),
                new ActionParameter(2, "RequestOnly", ActionParameterType.Bool, false));
            Job job = new Job(new EventBase[] { new ResourceEvent() }, order);
            job.DoJob(true);
            ActionFrame frame = job.GetActionFrame()[0];

            Assert.True(frame.Resulted);
            Assert.IsType<ZenvoNor.ActionSequence.FailOperationException>(frame.HappenedException);
            Assert.Contains(vm.Name, frame.HappenedException.Message);
        }
    }
}
