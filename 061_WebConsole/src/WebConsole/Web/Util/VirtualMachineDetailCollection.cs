namespace WebConsole.Web.Util
{
    using System.Collections.Generic;

    /// <summary>
    /// This class is collection of VirtualMachineDetail instance.
    /// </summary>
    public class VirtualMachineDetailCollection : List<VirtualMachineDetail>
    {
    }
}
