using System.Collections.Generic;

namespace ZenvoNor.WBEM.Storage
{
    /// <summary>
    /// Follows CIM relations with a WbemStorageClient.
    /// </summary>
    public static class WbemStorageUtility
    {
        /// <summary>
        /// The instances reached from one instance by walking each step of the relation (one
        /// Associators call per instance and step). An instance reached twice is returned once.
        /// </summary>
        public static List<INSTANCEPATH> GetInstanceList(WbemStorageClient client, INSTANCE instance, ElementList elements)
        {
            List<INSTANCENAME> current = new List<INSTANCENAME> { instance._InstanceName };
            List<INSTANCEPATH> result = new List<INSTANCEPATH>();
            foreach (Element step in elements)
            {
                result = new List<INSTANCEPATH>();
                HashSet<string> seen = new HashSet<string>();
                foreach (INSTANCENAME name in current)
                {
                    ParamSettingsForAssoc param = new ParamSettingsForAssoc(name);
                    param.AssocClass = new CLASSNAME(step.AssocClass);
                    param.ResultClass = new CLASSNAME(step.ResultClass);
                    if (step.Role != null) param.Role = step.Role;
                    if (step.ResultRole != null) param.ResultRole = step.ResultRole;
                    foreach (INSTANCEPATH path in client.Associators(param))
                    {
                        if (seen.Add(path.INSTANCENAME.ToString()))
                        {
                            result.Add(path);
                        }
                    }
                }
                current = result.ConvertAll(p => p.INSTANCENAME);
            }
            return result;
        }
    }
}
