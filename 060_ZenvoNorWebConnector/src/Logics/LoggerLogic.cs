/*
 * Writes connector data to the log as Info lines. DumpJobDetail formats a job and its sub-jobs as
 * strings and passes them to DumpParentAndChildrenLog, which chooses a layout by the number of
 * children. LogSoftwares prints nested deploy settings, adding two spaces of indent per level and
 * writing "null" or "[]" for missing or empty parts. OutputLog writes the manager's fields on one
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using ZenvoNor.WebConnector.Models.Common.v20151201;
using ZenvoNor.WebConnector.Models.Responses.v20110902;

namespace ZenvoNor.WebConnector.Logics
{
    [Logger]
    public class LoggerLogic : LogicBase, ILoggerLogic
    {
        public void DumpJobDetail(JobDetail jobDetail)
        {
            var jobDetailLog = string.Format("JobID={0}, Failed={1}, Completed={2}", jobDetail.Id, jobDetail.Failed, jobDetail.Completed);
            // ToEmptyIfNull turns a null Jobs list into no children. ToList materializes the
            // strings once, because the callee enumerates them several times (IsEmpty, Count,
            // First, foreach).
            var jobLogs = jobDetail.Jobs.ToEmptyIfNull().Select(e => string.Format("SubJobID={0}, Summary={1}", e.Id, e.Summary)).ToList();
            DumpParentAndChildrenLog(jobDetailLog, jobLogs);
        }

        internal void DumpParentAndChildrenLog(string parentLog, IEnumerable<string> childLogs)
        {
            // No children gives one line with the parent alone, one child gives "parent; child" on
            // one line, and more gives "parent:" followed by each child on its own
            // two-space-indented line. For example, three sub-jobs produce four log lines.
            if (childLogs.IsEmpty())
            {
                Logger.Info(parentLog);
            }
            else if (childLogs.Count() == 1)
            {
                Logger.Info("{0}; {1}", parentLog, childLogs.First());
            }
            else
            {
                Logger.Info("{0}:", parentLog);
                foreach (var childLog in childLogs)
                {
                    Logger.Info("  {0}", childLog);
                }
            }
        }

        public void LogSoftwares(DeploySoftwareSettings softwares)
        {
            // An empty settings collection is logged as a single "Softwares = []" line and nothing
            // else.
            if (softwares.IsEmpty())
            {
                Logger.Info("Softwares = []");
                return;
            }
            foreach (var software in softwares.AsSafeEnumerable())
            {
                // The "Softwares:" header is written inside the loop, so each software entry
                // begins with its own header line.
                Logger.Info("Softwares:");
                Logger.Info("  Point = {0}", software.Point);
                Logger.Info("  Type = {0}", software.Type);
                Logger.Info("  Name = {0}", software.Name);
                Logger.Info("  DeploymentManager = {0}", software.DeploymentManager);
                // A null SoftwareSetting is written as "= null" so that it stays distinguishable
                // from a present setting with an empty option list, which is written as "[]".
                if (software.SoftwareSetting == null)
                {
                    Logger.Info("  SoftwareSetting = null");
                }
                else
                {
                    Logger.Info("  SoftwareSetting:");
                    Logger.Info("    PackageResult = {0}", software.SoftwareSetting.PackageResult);
                    if (software.SoftwareSetting.PackageOptions.IsEmpty())
                    {
                        Logger.Info("    PackageOptions = []");
                    }
                    else
                    {
                        Logger.Info("    PackageOptions:");
                        foreach (var packageOption in software.SoftwareSetting.PackageOptions.AsSafeEnumerable())
                        {
                            Logger.Info("      Package = {0}", packageOption.Package);
                            Logger.Info("      Option = {0}", packageOption.Option);
                        }
                    }
                }
                // FilePermissionSetting follows the same rule: null is written as "= null" and
                // empty permissions as "[]".
                if (software.FilePermissionSetting == null)
                {
                    Logger.Info("  FilePermissionSetting = null");
                }
                else
                {
                    Logger.Info("  FilePermissionSetting:");
                    Logger.Info("    DeployPath = {0}", software.FilePermissionSetting.DeployPath);
                    Logger.Info("    UserName = {0}", software.FilePermissionSetting.UserName);
                    Logger.Info("    ExecuteScript = {0}", software.FilePermissionSetting.ExecuteScript);
                    if (software.FilePermissionSetting.Permissions.IsEmpty())
                    {
                        Logger.Info("    Permissions = []");
                    }
                    else
                    {
                        Logger.Info("    Permissions:");
                        foreach (var permission in software.FilePermissionSetting.Permissions.AsSafeEnumerable())
                        {
                            // Each permission takes one line, with its five flags shown under the
                            // short labels r, w, x, m and f.
                            Logger.Info("      Role = {0}, Target = {1}, Permissions = [r:{2}, w:{3}, x:{4}, m:{5}, f:{6}]", permission.Role, permission.Target, permission.Read, permission.Write, permission.Execute, permission.Modify, permission.FullControl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the manager sent to the connector under the operation's name; the password is
        /// shown only as given or not.
        /// </summary>
        public void OutputLog(string operation, ZenvoNor.Model.Manager manager)
        {
            // PortNo is logged under the label Port and UserId under Account. The password value
            // itself is never passed to the logger, only an empty string or five asterisks.
            Logger.Info("{0}: Type = {1}, HostName = {2}, IPAddress = {3}, Port = {4}, URL = {5}, Account = {6}, Password = {7}",
                operation, manager.Type, manager.HostName, manager.IpAddress, manager.PortNo, manager.Url, manager.UserId,
                manager.Password.IsBlank() ? "" : "*****");
        }
    }
}
