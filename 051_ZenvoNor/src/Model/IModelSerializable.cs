using System;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Marks a model that XmlSerializData may carry in its data list (written from its callers:
    /// ModelBase, MachineProfile, CustomProfile and the template export/import).
    /// </summary>
    public interface IModelSerializable
    {
    }
}
