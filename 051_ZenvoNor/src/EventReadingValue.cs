namespace ZenvoNor
{
    /// <summary>
    /// IPMI event/reading type codes of a sensor (Sensor.EventReadingByte) that EventIdTranslator
    /// tells apart: the 'digital' Discrete type (IPMI v2.0 table 42-2, code 03h).
    /// </summary>
    public enum EventReadingValue : byte
    {
        Discrete = 0x03,
    }
}
