/*
 * Maps integer codes for the Resource tree's root nodes to fixed node ids. Each code selects one
 * hard-coded Guid in GetNodeIdByType, which returns it in the 32-digit N form, and any code
 * without a case throws ArgumentException.
 */
using System;

namespace WebConsole.Perspective.Resource
{
    /// <summary>
    /// tree node id utility
    /// </summary>
    public class TreeNodeIdUtility
    {
        /// <summary>
        /// Codes run from 0 to 21 with 16 unused; each defined code has a case below, so values
        /// such as 16 or 22 throw.
        /// </summary>
        public const int TreeNodeResourceRoot = 0;
        public const int TreeNodeMachineRoot = 1;
        public const int TreeNodeStorageRoot = 2;
        public const int TreeNodeSwitchRoot = 3;
        public const int TreeNodeLoadBalenceRoot = 4;
        public const int TreeNodeSoftwareRoot = 5;
        public const int TreeNodeOsImageScenarioRoot = 6;
        public const int TreeNodeTemplateRoot = 7;
        public const int TreeNodeScriptRoot = 8;
        public const int TreeNodeNetworkDeviceRoot = 9;
        public const int TreeNodeAppUpdateRoot = 10;
        public const int TreeNodeOthersRoot = 11;
        public const int TreeNodeBackupTaskRoot = 12;
        public const int TreeNodeProfileRoot = 13;
        public const int TreeNodeMachineProfileRoot = 14;
        public const int TreeNodeHostProfileRoot = 15;
        public const int TreeNodeMonitorProfileRoot = 17;
        public const int TreeNodeFirewallRoot = 18;
        public const int TreeNodeDeployFileRoot = 19;
        public const int TreeNodeBackupImageRoot = 20;
        public const int TreeNodeCustomObjectRoot = 21;
        // EventDetailAction (another version's NodeType.MachineStatus): the Resource tree node a machine's
        // status opens under, the machine root (this tree's own).
        public const int TreeNodeMachineStatus = TreeNodeMachineRoot;


        /// <summary>
        /// get node id by type
        /// </summary>
        /// <param name="treeNodeType"></param>
        /// <returns></returns>
        public static string GetNodeIdByType(int treeNodeType)
        { 
            // This is the empty Guid, but it is never returned, because every case overwrites it
            // and the default throws.
            Guid nodeId = new Guid();
            // Case labels cannot repeat a value, so TreeNodeMachineStatus, which equals
            // TreeNodeMachineRoot, is handled by the machine root case.
            switch (treeNodeType)
            { 
                case TreeNodeResourceRoot:
                    nodeId = new Guid("{3C97DB28-1E9E-4b61-95C4-C0471B92CB17}");
                    break;
                case TreeNodeMachineRoot:
                    nodeId = new Guid("{E69D9E4F-6168-46f2-8F02-BA34E6EA81D2}");
                    break;
                case TreeNodeStorageRoot:
                    nodeId = new Guid("{F5B93E4C-EA9E-4b9b-8D0B-A3C58D25A514}");
                    break;
                case TreeNodeSwitchRoot:
                    nodeId = new Guid("{f796fa6b-8f75-415b-a920-97ba4ebf5b55}");
                    break;
                case TreeNodeLoadBalenceRoot:
                    nodeId = new Guid("{351E73E7-2392-4f18-88C5-F7BB3E12EE18}");
                    break;
                case TreeNodeSoftwareRoot:
                    nodeId = new Guid("{FFE374F0-F8AD-4274-9BF0-0217850D5ADE}");
                    break;
                case TreeNodeProfileRoot:
                    nodeId = new Guid("{C4CAADD6-5759-49e0-A1C3-835470D19A85}");
                    break;
                case TreeNodeMachineProfileRoot:
                    nodeId = new Guid("{6CB3E44A-0092-4f67-86D0-D079DEB9F555}");
                    break;
                case TreeNodeHostProfileRoot:
                    nodeId = new Guid("{49B09541-E266-47c9-B77B-4B9C3BC466EB}");
                    break;
                case TreeNodeMonitorProfileRoot:
                    nodeId = new Guid("{DBA354C7-87B0-4f38-8A25-5157F23975A0}");
                    break;
                case TreeNodeOsImageScenarioRoot:
                    nodeId = new Guid("{8CDD18C3-1F05-445d-8993-CE5155BA3F7C}");
                    break;
                case TreeNodeTemplateRoot:
                    nodeId = new Guid("{5C840B31-7F38-47c2-A980-35360EE7BD04}");
                    break;
                case TreeNodeBackupTaskRoot:
                    nodeId = new Guid("{49521662-8AAB-4423-BB1F-362B9DB5A576}");
                    break;
                case TreeNodeBackupImageRoot:
                    nodeId = new Guid("{49661662-8A6B-4423-BB1F-362B9DB6A576}");
                    break;
                case TreeNodeScriptRoot:
                    nodeId = new Guid("{9FECEDB2-FF55-4752-80E6-62D2CB06ABB7}");
                    break;                
                case TreeNodeNetworkDeviceRoot:
                    nodeId = new Guid("{9FECEDB7-FF55-4752-80E6-62D2CB06ABB9}");
                    break;
                case TreeNodeCustomObjectRoot:
                    nodeId = new Guid("{6FEAEDA3-FF53-4353-84E6-2AD4CB465AC9}");
                    break;
                case TreeNodeAppUpdateRoot:
                    nodeId = new Guid("{8CDD18C3-1F05-445d-8994-CE5155BA3F7C}");
                    break;
                case TreeNodeOthersRoot:
                    nodeId = new Guid("{B8FE8AAB-7903-44ce-BB7B-7391706247D9}");
                    break;
                case TreeNodeFirewallRoot:
                    nodeId = new Guid("{5ae4422b-2f2a-e211-a28e-0027104445d8}");
                    break;
                case TreeNodeDeployFileRoot:
                    nodeId = new Guid("{0E3E8973-1F41-4EA4-869B-344DC0038E5C}");
                    break;

                default:  
                    // Thrown without a message or parameter name.
                    throw new ArgumentException();
            }

            // Casing and braces in the literals make no difference: Guid parsing ignores case, and
            // the N format writes lowercase hex digits with no hyphens or braces.
            return nodeId.ToString("N");

        }
    }
}
