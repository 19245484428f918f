using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// The saved state that a graph target carries with it; a graph target's copy gets its own.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public SaveData Copy()
        {
            return (SaveData)MemberwiseClone();
        }
    }
}
