using System.Collections;

/*
 * [Caltetix.SystemMonitor.Performance.ServicePathContainer]
 * 
 **/



namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// PickUpServerForServiceメソッドが返す、サービスがあるPathを格納するクラス。
    /// </summary>
    public class ServicePathContainer
    {
        /// <summary>
        /// PVMパスリスト
        /// </summary>
        public ArrayList PvmPaths;

        /// <summary>
        /// Sysmonパスリスト
        /// </summary>
        public ArrayList SysmonPaths;
    }
}
