/*
 * Internal contract that turns sensors, SEL entries and PET entries into string dictionaries and
 * gives a sensor group's category name.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor
{
    internal interface ILocalizeManager
    {
        Dictionary<string, string> GetSensorValue(Sensor sensor);

        string GetSensorCategoryName(SensorGroup group);
        Dictionary<string, string> GetSELMessage(SELEntry entry);
        Dictionary<string, string> GetPETMessage(PETEntry entry);
    }
}
