/*
 * Maps each control tree node type to a fixed Guid, so every call for the same type returns an
 * equal id. Any type without a case throws.
 */
using System;
using WebConsole.Perspective.Resource;


namespace WebConsole.Perspective.Resource
{
    public class ControlTreeNodeUtility
    {
        public static Guid GetNodeIdByType(ControlTreeNodeType type)
        {
            // Every listed case overwrites this value, and the default case throws. Guid.Empty is
            // therefore never returned.
            Guid result = Guid.Empty;

            switch (type)
            {
                case ControlTreeNodeType.RootNode:
                    result = new Guid("{1849639F-F749-4ca5-B1C9-796C64202980}");
                    break;

                case ControlTreeNodeType.LicenseNode:
                    result = new Guid("{D1274785-24B2-4e20-B978-74E60074A5AB}");
                    break;

                case ControlTreeNodeType.UserNode:
                    result = new Guid("{F8F18498-BE79-428b-859B-F0419C26BE02}");
                    break;

                case ControlTreeNodeType.PolicyNode:
                    result = new Guid("{D80161B5-DED1-4849-94F2-17EEA0024488}");
                    break;

                case ControlTreeNodeType.SubSystemNode:
                    result = new Guid("{241D2A52-1DF3-4152-B8E1-9AF31C0BEC61}");
                    break;

                case ControlTreeNodeType.EnvironmentNode:
                    result = new Guid("{0FF90F78-2180-4121-88D5-BD287AE45181}");
                    break;

                // An enum value without a case here, including a member added later, ends in an
                // ArgumentException with no message or parameter name.
                default:
                    throw new ArgumentException();
            }

            return result;
        }
    }
}
