/*
 * Provides two IDpmWatcher checks. Each call decides, from one DpmTgtData snapshot, whether a
 * DPM-managed server has reached a target power state. ShutdownWatcher keeps no state and answers
 * true as soon as the power status maps to OperatingSystemStatus.NotRunning. RebootWatcher keeps
 * one flag across calls. It first waits for NotRunning, and on later calls it reports true once
 * the status maps to Running, so the same instance must be checked repeatedly for the same
 * machine. In both classes a nonzero ErrCode only yields false. A nonzero OPErrCode seen while
 * waiting for the shutdown is raised to the caller as OperationException.
 */
using System;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// シャットダウンを監視するクラス
    /// </summary>
    /// <remarks>
    /// DPMにシャットダウンイベントがなく代替として使用されている。
    /// </remarks>
    internal class ShutdownWatcher : IDpmWatcher
    {
        /// <summary>
        /// シャットダウンしているかどうかを確認する。
        /// </summary>
        /// <param name="dpmMachine">確認対象のDPM上のサーバ情報</param>
        /// <returns>
        /// 対象サーバがシャットダウンしている場合はtrue、していない場合はfalseを返す。
        /// </returns>
        public bool Check(DpmTgtData dpmMachine)
        {
            try
            {
                // The null check must come first, because both catch blocks below read
                // dpmMachine.ServerName when they build their trace text.
                if (dpmMachine == null)
                {
                    DpmProviderLog.Error(Utility.GetClassName(), "Watch machine is null");
                    return false;
                }

                // A nonzero ErrCode is not treated as an error: the check answers false and logs
                // nothing.
                if (dpmMachine.ErrCode != 0)
                {
                    return false;
                }

                // OPErrCode is looked at only when ErrCode is zero. Its message becomes an
                // OperationException, which the first catch logs and rethrows.
                if (dpmMachine.OPErrCode != 0)
                {
                    throw new OperationException(dpmMachine.OPErrMsg);
                }

                // Only NotRunning counts as shut down; every other mapped status returns false.
                OperatingSystemStatus os = Utility.GetOperatingSystemStatus(dpmMachine.PowerStatus);
                if (os != OperatingSystemStatus.NotRunning)
                {
                    return false;
                }

                DpmProviderLog.TargetInfo(Utility.GetClassName(), dpmMachine.ServerName, dpmMachine.Uuid, dpmMachine.PowerStatus);
                return true;
            }
            catch (OperationException e)
            {
                DpmProviderLog.Trace(Utility.GetClassName(), string.Format("Machine:{0}, targetStatus:{1}, Exception : {2}"
                    , dpmMachine.ServerName ?? "null"
                    , OperatingSystemStatus.NotRunning, e.Message));
                // OperationException reaches the caller. Any other exception falls to the next
                // catch, is only traced, and ends in false.
                throw;
            }
            catch (Exception e)
            {
                DpmProviderLog.Trace(Utility.GetClassName(), string.Format("Machine:{0}, targetStatus:{1}, Exception : {2}"
                    , dpmMachine.ServerName ?? "null"
                    , OperatingSystemStatus.NotRunning, e.Message));
            }
            // Reached only after a non-OperationException was traced and swallowed.
            return false;
        }

    }

    /// <summary>
    /// リブートを監視するクラス
    /// </summary>
    /// <remarks>
    /// DPMの機能ではリブートを検知できないので、一度シャットダウンを検知したあと、
    /// 再度DPMがサーバを認識したとき、リブート完了と判定する
    /// </remarks>
    internal class RebootWatcher : IDpmWatcher
    {
        /// <summary>
        /// False while waiting for the shutdown. Check sets it true once a snapshot maps to
        /// NotRunning and never sets it back, so one instance follows a single reboot.
        /// </summary>
        private bool alreadyPowerOff;

        public RebootWatcher()
        {
            this.alreadyPowerOff = false;
        }

        public bool Check(DpmTgtData dpmMachine)
        {
            if (dpmMachine == null)
            {
                DpmProviderLog.Error(Utility.GetClassName(), "Watch machine is null");
                return false;
            }

            // The status is mapped before the branch so that both phases use the same value.
            OperatingSystemStatus os = Utility.GetOperatingSystemStatus(dpmMachine.PowerStatus);

            // Second phase: the result is true only when ErrCode is zero and the status maps to
            // Running; an exception here is traced and gives false.
            if (this.alreadyPowerOff)
            {
                try
                {
                    if (dpmMachine.ErrCode != 0)
                    {
                        return false;
                    }

                    if (os == OperatingSystemStatus.Running)
                    {
                        DpmProviderLog.TargetInfo(Utility.GetClassName(), dpmMachine.ServerName, dpmMachine.Uuid, dpmMachine.PowerStatus);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    DpmProviderLog.Trace(Utility.GetClassName(), string.Format("Machine:{0}, targetStatus:{1}, Exception : {2}"
                        , dpmMachine.ServerName ?? "null"
                        , OperatingSystemStatus.Running, e.Message));
                }
                return false;
            }

            // Starts true and is switched to false for any status other than NotRunning or for a
            // swallowed exception. The early ErrCode return and the rethrown OperationException
            // both skip the assignment below, so the flag stays false.
            bool state = true;

            try
            {
                if (dpmMachine.ErrCode != 0)
                {
                    return false;
                }

                if (dpmMachine.OPErrCode != 0)
                {
                    throw new OperationException(dpmMachine.OPErrMsg);
                }

                if (os != OperatingSystemStatus.NotRunning)
                {
                    state = false;
                }
                else
                {
                    DpmProviderLog.TargetInfo(Utility.GetClassName(), dpmMachine.ServerName
                        , dpmMachine.Uuid, dpmMachine.PowerStatus);
                }
            }
            catch (OperationException e)
            {
                DpmProviderLog.Trace(Utility.GetClassName(), string.Format("Machine:{0}, targetStatus:{1}, Exception : {2}"
                    , dpmMachine.ServerName ?? "null"
                    , OperatingSystemStatus.NotRunning, e.Message));
                throw;
            }
            catch (Exception e)
            {
                DpmProviderLog.Trace(Utility.GetClassName(), string.Format("Machine:{0}, targetStatus:{1}, Exception : {2}"
                    , dpmMachine.ServerName ?? "null"
                    , OperatingSystemStatus.NotRunning, e.Message));
                state = false;
            }

            // シャットダウンを検知した場合は、次回以降リブート完了を監視する
            this.alreadyPowerOff = state;

            // The first phase never returns true, even on the call that detects the shutdown. A
            // reboot therefore needs at least two calls: one that sees NotRunning and a later one
            // that sees Running.
            return false;
        }
    }
}
