/*
 * Entry point that hands a single Service instance to the service control manager and blocks while
 * it runs.
 */
using System.ServiceProcess;

namespace ZenvoNor.Core
{
    static class PvmMainService
    {
        static void Main()
        {
            ServiceBase[] servicesToRun;
            servicesToRun = new ServiceBase[] { new Service() };
            ServiceBase.Run(servicesToRun);
        }
    }
}
