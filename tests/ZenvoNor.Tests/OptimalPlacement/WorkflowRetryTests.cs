using Xunit;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.Tests.OptimalPlacement
{
    // A chain of attempts as OptimizedBindDiskVolume builds it (each one ScheduleAfterFailure the
    // one before) run by a Workflow: an attempt runs only after the one before it failed, and the
    // workflow's result is the last attempt that ran.
    public class WorkflowRetryTests
    {
        private class Attempt : Activity
        {
            private readonly ActivityResult outcome;
            public bool Ran;

            public Attempt(ActivityResult outcome)
            {
                this.outcome = outcome;
            }

            public override ActivityResult Execute()
            {
                Ran = true;
                if (outcome == ActivityResult.failure) throw new System.InvalidOperationException("attempt failed");
                return outcome;
            }
        }

        private static ActivityResult Run(params Attempt[] attempts)
        {
            Workflow workflow = new Workflow();
            for (int i = 0; i < attempts.Length; i++)
            {
                workflow.Schedule(attempts[i]);
                if (i > 0) attempts[i].ScheduleAfterFailure(attempts[i - 1]);
            }
            workflow.Init("job", 0);
            return workflow.Execute();
        }

        [Fact]
        public void ARetryAfterAFailureStandsForIt()
        {
            Attempt first = new Attempt(ActivityResult.failure), second = new Attempt(ActivityResult.success), third = new Attempt(ActivityResult.success);

            Assert.Equal(ActivityResult.success, Run(first, second, third));
            Assert.True(second.Ran);
            Assert.False(third.Ran);
            Assert.Equal(ActivityResult.none, third.Result);
        }

        [Fact]
        public void NoRetryRunsAfterASuccessAndTheLastFailureFailsTheWorkflow()
        {
            Attempt first = new Attempt(ActivityResult.success), second = new Attempt(ActivityResult.success), third = new Attempt(ActivityResult.success);
            Assert.Equal(ActivityResult.success, Run(first, second, third));
            Assert.False(second.Ran);
            Assert.False(third.Ran);

            Assert.Equal(ActivityResult.failure, Run(new Attempt(ActivityResult.failure), new Attempt(ActivityResult.failure)));
        }
    }
}
