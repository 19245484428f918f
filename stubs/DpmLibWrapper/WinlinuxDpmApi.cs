// Stand-in for the deployment manager's (DPM) library wrapper API (WinlinuxDpmApi and its event
// hubs; no registry serves it). The DPM server it commands is a host this machine lacks: each
// call answers as an unreachable manager does (a connection error code and message on every
// entry, false), and no event is ever raised. Only the members that 009's DPM providers call.
// Compiled into the library.
namespace ZenvoNor.Provider.DpmProvider.DpmLibWrapper
{
    using System;
    using System.Collections.Generic;

    public class WinlinuxDpmApi
    {
        /// <summary>The code of a manager that cannot be reached (one of Utility.IsConnectedError's).</summary>
        public const uint ConnectionErrorCode = 7203;

        private static string Message(string webIp)
        {
            return string.Format("The deployment manager {0} cannot be reached.", webIp ?? string.Empty);
        }

        private static bool Fail(string webIp, ref uint errCode, ref string errMes)
        {
            errCode = ConnectionErrorCode;
            errMes = Message(webIp);
            return false;
        }

        private static bool Fail(string webIp, IEnumerable<DpmTgtSnr> targets)
        {
            foreach (DpmTgtSnr t in targets ?? new DpmTgtSnr[0])
            {
                if (t == null) { continue; }
                t.Result = false; t.ErrCode = ConnectionErrorCode; t.ErrMsg = Message(webIp);
            }
            return false;
        }

        public static bool UnInitialize()
        {
            return true;
        }

        public bool GetTgtData(string webIp, DpmTgtData[] targets)
        {
            foreach (DpmTgtData t in targets ?? new DpmTgtData[0])
            {
                if (t == null) { continue; }
                t.Result = false; t.ErrCode = ConnectionErrorCode; t.ErrMes = Message(webIp);
            }
            return false;
        }

        public bool GetSnrData(string webIp, DpmSnrData[] scenarios)
        {
            foreach (DpmSnrData s in scenarios ?? new DpmSnrData[0])
            {
                if (s == null || s.Snr == null) { continue; }
                s.Snr.Result = false; s.Snr.ErrCode = ConnectionErrorCode; s.Snr.ErrMsg = Message(webIp);
            }
            return false;
        }

        public bool GetDpmSvInfo(string webIp, DpmDpmSvInfo info, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool GetWebSvInfo(string webIp, ref DpmWebSvInfo[] infos, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool GetWebServer(ref DpmWebSvCon[] webServers, ref uint errCode, ref string errMes)
        {
            // The registered web servers live in this process: none is registered until
            // SetWebServer succeeds, and it cannot reach a manager here.
            webServers = new DpmWebSvCon[0];
            return true;
        }

        public bool SetWebServer(DpmWebSvCon webServer, bool add, bool connect, ref uint errCode, ref string errMes)
        {
            return Fail(webServer == null ? null : webServer.WebSvName, ref errCode, ref errMes);
        }

        public bool CheckPassword(string webIp, string password, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool GetImageList(string webIp, uint imageType, int imageFormat, ref DpmImageInfo[] images, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool GetImageList(string webIp, int imageType, int imageFormat, ref DpmImageInfo[] images, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool GetUpdatePrivilege(string webIp, ref string message, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool ReleaseUpdatePrivilege(string webIp, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool CreateComputer(string webIp, string password, DpmComputerData[] computers)
        {
            foreach (DpmComputerData c in computers ?? new DpmComputerData[0])
            {
                if (c == null) { continue; }
                c.Result = false; c.ErrCode = ConnectionErrorCode; c.ErrMsg = Message(webIp);
            }
            return false;
        }

        public bool DeleteComputer(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool DeleteTgtSpecInfo(string webIp, string password, DpmTgtData[] targets)
        {
            return GetTgtData(webIp, targets);
        }

        public bool ModifyComputerInfo(string webIp, string password, ref DpmModifyComputerInfo change)
        {
            if (change != null)
            {
                change.Result = false; change.ErrCode = ConnectionErrorCode; change.ErrMsg = Message(webIp);
            }
            return false;
        }

        public bool MoveComputer(string webIp, string password, DpmComputerMoveInfo[] moves, bool create)
        {
            foreach (DpmComputerMoveInfo m in moves ?? new DpmComputerMoveInfo[0])
            {
                if (m != null) { Fail(webIp, m.TgtList); }
            }
            return false;
        }

        public bool MoveComputerGroup(string webIp, string password, string groupPath, string groupPathDest, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool RenameComputerGroup(string webIp, string password, string groupPath, string newName, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }

        public bool PowOn(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool Shutdown(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool Reboot(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool ResetErrStatus(string webIp, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool AssignScenario(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool ExecScenario(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool InterruptScenario(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool ReleaseScenario(string webIp, string password, DpmTgtSnr[] targets)
        {
            return Fail(webIp, targets);
        }

        public bool CreatePrepFile(string webIp, string name, bool isScenario, bool isDefault, DpmPrepCompData[] data)
        {
            foreach (DpmPrepCompData d in data ?? new DpmPrepCompData[0])
            {
                if (d == null) { continue; }
                d.Result = false; d.ErrCode = ConnectionErrorCode; d.ErrMsg = Message(webIp);
            }
            return false;
        }

        public bool CreateLinuxPrepFile(string webIp, string name, bool isScenario, bool isDefault, DpmPrepLinuxData[] data)
        {
            foreach (DpmPrepLinuxData d in data ?? new DpmPrepLinuxData[0])
            {
                if (d == null) { continue; }
                d.Result = false; d.ErrCode = ConnectionErrorCode; d.ErrMes = Message(webIp);
            }
            return false;
        }

        public bool ModifyESXParameterFile(string webIp, string password, DpmESXParaInfo[] data)
        {
            foreach (DpmESXParaInfo d in data ?? new DpmESXParaInfo[0])
            {
                if (d == null) { continue; }
                d.ErrCode = ConnectionErrorCode; d.ErrMes = Message(webIp);
            }
            return false;
        }

        public bool FileOperation(string webIp, string password, DpmFileOperationInfo operation)
        {
            if (operation != null)
            {
                operation.ErrCode = ConnectionErrorCode; operation.ErrMsg = Message(webIp);
            }
            return false;
        }

        public bool SendSysprepData(string webIp, string password, DpmPrepFileCopyDataInfo file, DpmPrepFileCopyComputerInfo computer, ref uint errCode, ref string errMes)
        {
            return Fail(webIp, ref errCode, ref errMes);
        }
    }

    /// <summary>Where the wrapper raises the manager's change notices.</summary>
    public static class WinlinuxDpmNoticeEvent
    {
        public static EventHandler<DpmNoticeEventArgs> eventHandler;
    }

    /// <summary>Where the wrapper raises the scenario progress callbacks.</summary>
    public static class WinlinuxDpmScenarioCallbackEvent
    {
        public static DpmScenarioCallbackHandler eventHandler;
    }
}
