/*
 * Builds OsServiceSetting models for a machine, either from a "name/display name/startup type"
 * string or from separate values, and stamps them with the machine's Identifier.
 */
using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VMwareOsServiceSetting
    {
        internal readonly OsServiceSetting Model;

        private VMwareOsServiceSetting(String name, String displayName, ServiceStartupType startupType)
        {
            this.Model = new OsServiceSetting
            {
                DisplayName = displayName,
                Name = name,
                StartupType = startupType,
            };
        }

        static private String[] SLASH = { "/" };
        
        // parse "<name>/<display name>/<startup type>"
        internal static VMwareOsServiceSetting Convert(Machine machine, String service)
        {
            // For "w32time/Windows/Time/Manual" the name is "w32time", the display name rejoins
            // the middle parts into "Windows/Time", and "Manual" must parse as ServiceStartupType.
            // Fewer than three parts, or an unparsable last part, returns null.
            String[] valuse = service.Split(SLASH, StringSplitOptions.None);
            if (valuse.Length < 3)
            {
                return null;
            }
                
            String name = valuse.First();
            String displayName =
                String.Join("/",
                    valuse.Skip(1).Take(valuse.Length - 2)
                    );

            ServiceStartupType startupType;
            if (!Enum.TryParse(valuse.Last(), out startupType))
            {
                return null;
            }
            return Convert(machine, name, displayName, startupType);
        }

        internal static VMwareOsServiceSetting Convert(Machine machine, String name, String displayName, ServiceStartupType startupType)
        {
            // The nested initializer sets MachineId on the object the constructor already created;
            // it does not replace the readonly Model field.
            return new VMwareOsServiceSetting(name, displayName, startupType)
            {
                Model =
                {
                    MachineId = machine.Identifier,
                },
            };
        }
    }
}
