/*
 * Builds an event detail from a PET entry using only its occurrence time. Every other field gets a
 * fixed value: an empty id and message, unknown alert, informational severity, unprocessed, and
 * PimProvider for all three names.
 */
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim
{
    public class PetResourceEventDetail : ZenvoNor.Core.ResourceEventDetail
    {
        public PetResourceEventDetail(PETEntry petEntry)
        {
            this.Id = "";
            this.AlertType = AlertType.Unknown;
            this.Severity = Severity.Informational;
            this.Time = petEntry.OccurredDate;
            this.SystemName = "PimProvider";
            this.ProviderName = "PimProvider";
            this.OwningName = "PimProvider";
            this.Resulted = Resulted.Unprocessed;
            this.Messages = "";
        }
    }
}
