/*
 * A resource event that carries one PET entry and provides the IInvestigateParameter view of it:
 * the entry itself as the extended parameter and a fixed nine-line text summary of its fields.
 */
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Pim
{
    public class PetResourceEvent : ResourceEvent, IInvestigateParameter
    {
        public PETEntry PETEntry { get; set; }

        #region IInvestigateParameter メンバ

        public object[] GetExtendedParameters()
        {
            return new object[] { PETEntry };
        }

        public string[] GetParameters()
        {
            // Each element is one labelled line. SensorNumber, EventType, SensorType and
            // EventOffset are written as two hex digits and the trap as eight, with dates in
            // year-first 24-hour form.
            string[] param = new string[9];
            param[0] = "Uuid = " + PETEntry.Uuid.ToString();
            param[1] = "AgentAddress = " + PETEntry.AgentAddress.ToString();
            param[2] = "SequenceNumber = " + PETEntry.SequenceNumber.ToString() + ", OccurredDate = " + PETEntry.OccurredDate.ToString("yyyy/MM/dd HH:mm:ss");
            param[3] = "AcceptDate = " + PETEntry.AcceptDate.ToString("yyyy/MM/dd HH:mm:ss");
            param[4] = "SensorStatus = " + PETEntry.SensorStatus.ToString() + ", SensorNumber = " + PETEntry.SensorNumber.ToString("X2") + ", specificTrap = 0x" + PETEntry.SpecificTrap.ToString("X8");
            param[5] = "EventType = " + PETEntry.EventType.ToString("X2") + ", SensorType = " + PETEntry.SensorType.ToString("X2") + ", EventOffset = " + PETEntry.EventOffset.ToString("X2");
            // Only the low byte of ManufacturerId is shown, because it is cast to byte before
            // formatting.
            param[6] = "ManufacturerId = " + ((byte)PETEntry.ManufacturerId).ToString("X2");
            param[7] = "EsmEventType = " + PETEntry.EsmEventType.ToString();
            param[8] = "Inverse = " + (PETEntry.Inverse ? 1 : 0);
            return param;
        }

        #endregion
    }
}
