using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// The calls of the CustomObjectManager that the pages make (implemented by CustomObjectManager, looked up by TALTANORUtility.GetManagerByType).
    /// </summary>
    public interface ICustomObjectManager
    {
        IEnumerable<CustomObject> EnumerateCustomObject();
        CustomObjectDetail QueryCustomObjectDetail(Guid id);
        CustomObjectNodeDetail QueryCustomObjectNodeDetail(Guid id);
        string ResetObjectHardwareStatus(Guid[] targetIds, ZenvoNor.ElementType type);
    }
}
