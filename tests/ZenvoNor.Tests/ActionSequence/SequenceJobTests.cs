using System;
using System.IO;
using Microsoft.Win32;
using Xunit;
using ZenvoNor.ActionSequence;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.ActionSequence
{
    // An action order of type ActionSequence runs as a job: the job listener (027) hands it to the
    // job processor, whose action frame (002) has the action sequence engine (003) read the
    // sequence file from the ActionSequence folder (registry ASPath) and run its parts (005
    // ReportActionResult) with the order's parameters. The sequence takes the name of one of the
    // engine's sequence actions (ActionOrder.PartsList) whose part is no stand-alone ([Accessible]) part.
    public class SequenceJobTests : IDisposable
    {
        private const string Sequence =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<ActionSequence>\n" +
            "  <Description CultureInfo=\"en\">Check the result counts</Description>\n" +
            "  <Summary>\n" +
            "    <Syntax>\n" +
            "      <Parameter Name=\"ErrorCount\" Category=\"System.Int32\" Usage=\"IN\" />\n" +
            "      <Parameter Name=\"CancelCount\" Category=\"System.Int32\" Usage=\"IN\" />\n" +
            "    </Syntax>\n" +
            "    <Variable />\n" +
            "  </Summary>\n" +
            "  <Action Method=\"Parts\" Stage=\"1\">\n" +
            "    <Function>ReportActionResult</Function>\n" +
            "    <Parameter>ErrorCount</Parameter>\n" +
            "    <Parameter>CancelCount</Parameter>\n" +
            "  </Action>\n" +
            "  <Exception />\n" +
            "  <Archives />\n" +
            "</ActionSequence>\n";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "zn-as-" + Guid.NewGuid().ToString("N"));
        private readonly object previous;

        public SequenceJobTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "UnregisterPortToVLAN.xml"), Sequence);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
            {
                previous = key.GetValue("ASPath");
                key.SetValue("ASPath", folder);
            }
            ActionSequenceJobMain.Instance.Load();
            ListenerRegistry.GetInstance(typeof(IJobListener)).AddListener(JobListener.Instance);
        }

        public void Dispose()
        {
            ListenerRegistry.GetInstance(typeof(IJobListener)).RemoveListener(JobListener.Instance);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence"))
            {
                if (previous == null) key.DeleteValue("ASPath", false); else key.SetValue("ASPath", previous);
            }
            Directory.Delete(folder, true);
        }

        private static ActionFrame Run(int errorCount)
        {
            ActionOrder order = new ActionOrder(Guid.Empty, 0, "UnregisterPortToVLAN", PolicyActionType.ActionSequence, null,
                new ActionParameter(0, "ErrorCount", ActionParameterType.Int, errorCount),
                new ActionParameter(1, "CancelCount", ActionParameterType.Int, 0));
            Job job = new Job(new EventBase[] { new ResourceEvent() }, order);
            job.DoJob(true);
            ActionFrame frame = job.GetActionFrame()[0];
            Assert.True(frame.Resulted);
            return frame;
        }

        [Fact]
        public void ASequenceRunsItsPartsAsAJobAndAFailingPartFailsTheAction()
        {
            Assert.Null(Run(0).HappenedException);
            Assert.NotNull(Run(2).HappenedException);
        }
    }
}
