using System;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022's DeleteImage as the service runs it: the connector's DeleteImage order (002's
    // ActionOrder) runs as a job whose action sequence engine finds the stand-alone part. An image
    // copied from a snapshot (stored with its SnapshotName, 007's IsCustomizedImage) is refused;
    // another image of the template is deleted from the CMDB. DeleteTemplate (the connector's
    // DeleteTemplate order) refuses a template that holds such an image before it touches any.
    public class ImagePartsTests : IDisposable
    {
        private readonly M.Scenario template = new M.Scenario();
        private readonly M.ScenarioImage plain = new M.ScenarioImage();
        private readonly M.ScenarioImage copy = new M.ScenarioImage();
        private readonly Reservation host;

        public ImagePartsTests()
        {
            // the parts' locks reserve in the host's table, which the service holds in Host mode
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (System.IO.IOException) { } // another host (a running service) holds the table
            ZenvoNor.ActionSequence.ActionSequenceJobMain.Instance.Load();
            ListenerRegistry.GetInstance(typeof(IJobListener)).AddListener(JobListener.Instance);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            template.Name = template.ManagedName = "tmpl-" + suffix;
            template.Type = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Scenario>().Create(template);
                plain.Name = "plain-" + suffix;
                plain.ScenarioId = template.Identifier;
                copy.Name = "copy-" + suffix;
                copy.ScenarioId = template.Identifier;
                copy.SnapshotName = "snap-" + suffix;
                tx.GetDao<Dao.ScenarioImage>().Create(plain);
                tx.GetDao<Dao.ScenarioImage>().Create(copy);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (M.ScenarioImage image in tx.GetDao<Dao.ScenarioImage>().Enumerate(template))
                {
                    tx.GetDao<Dao.ScenarioImage>().Delete(image);
                }
                tx.GetDao<Dao.Scenario>().Delete(template);
                tx.Commit();
            }
            ListenerRegistry.GetInstance(typeof(IJobListener)).RemoveListener(JobListener.Instance);
        }

        private static ActionFrame Run(ActionOrder order)
        {
            Job job = new Job(new EventBase[] { new ResourceEvent() }, order);
            job.DoJob(true);
            ActionFrame frame = job.GetActionFrame()[0];
            Assert.True(frame.Resulted);
            return frame;
        }

        private static M.ScenarioImage Read(M.ScenarioImage image)
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                return tx.GetDao<Dao.ScenarioImage>().Read(image.Identifier);
            }
        }

        [Fact]
        public void AnImageCopiedFromASnapshotIsNotDeletedAndAnotherImageIs()
        {
            ActionFrame refused = Run(ActionOrder.DeleteImageOrder(Guid.Empty, 0, copy));
            Assert.IsType<ZenvoNor.ActionSequence.FailOperationException>(refused.HappenedException);
            Assert.Contains("snapshot", refused.HappenedException.Message);
            Assert.Contains(copy.Name, refused.HappenedException.Message);
            Assert.NotNull(Read(copy));

            ActionFrame deleted = Run(ActionOrder.DeleteImageOrder(Guid.Empty, 0, plain));
            Assert.Null(deleted.HappenedException);
            Assert.Null(Read(plain));
        }

        [Fact]
        public void ATemplateHoldingAnImageCopiedFromASnapshotIsNotDeleted()
        {
            ActionFrame refused = Run(ActionOrder.DeleteTemplateOrder(Guid.Empty, 0, template));

            Assert.IsType<ZenvoNor.ActionSequence.FailOperationException>(refused.HappenedException);
            Assert.Contains(copy.Name, refused.HappenedException.Message);
            Assert.NotNull(Read(plain));
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Assert.NotNull(tx.GetDao<Dao.Scenario>().Read(template.Identifier));
            }
        }
    }
}
