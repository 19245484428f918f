/*
 * Scans datastores for one VM server chosen by name, or for every machine under a VM server model
 * given with -model. The two choices cannot be combined. ParseParams fills vmsName or modelName.
 * Invoke turns that into vmsIdList and starts a scan job. PostProcess reuses vmsIdList to display
 * the storage profiles of the same servers. Logging starts in Invoke and completes in PostProcess,
 * so the log spans the job's wait.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// ScanDatastoreを処理するクラス
    /// </summary>
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 2, Options = new string[] { "-model" })]
    [Command("scan datastore", Help = "COMMANDScanDatastore", Description = "TargetScanDatastore")]
    class ScanDatastore : CommandBase
    {
        #region フィールド

        private string vmsName;
        private string modelName;
        private string[] formatList;
        private string showMode = string.Empty;

        // Shared between Invoke, which fills it, and PostProcess, which lists storage for the same
        // identifiers.
        private List<Guid> vmsIdList = new List<Guid>();

        #endregion

        #region CommandBaseのオーバーライト

        protected override bool ParseParams(string[] args)
        {
            Logger.StartMessage();

            // At most one positional parameter, the VM server name, is accepted.
            if (CommandParams.Length > 1)
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }

            if (OptionParamTable.ContainsKey("-model"))
            {
                // A server name and -model are mutually exclusive, and -model must carry exactly
                // one value.
                if (CommandParams.Length > 0)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.NotSpecifyWith, "-model", "VmsName");
                    return false;
                }
                if (OptionParamTable["-model"].Length != 1)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", "-model");
                    return false;
                }
            }


            if (CommandParams.Length > 0)
                vmsName = CommandParams[0];

            if (OptionParamTable.ContainsKey("-model"))
                modelName = OptionParamTable["-model"][0];

            Logger.CompleteMessage();
            return true;
        }

        protected override string Invoke()
        {
            Logger.StartMessage();

            // vmsName is non-null only when a positional parameter was given, so the else branch
            // is the -model case.
            if (vmsName != null)
            {
                int hitCount = 0;
                // The id is added before the hit count is checked. When more than one server
                // matches the name, the exception is raised before the list is used.
                vmsIdList.Add(Utility.GetVMServerIdByVmsName(vmsName, out hitCount));
                if (hitCount > 1)
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.DuplicateSpecify, "VmsName", vmsName));
            }

            else
            {
                TreeNodeItem node = null;
                int pathHit;
                node = Utility.GetTargetTreeNodeItem(ViewType.GroupView, modelName, out pathHit);
                if (node == null)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotFound, "ModelName", modelName));
                }

                // VM Server グループ直下のノードに対して一括適用する。
                UniversalConnectorServerClient proxy = Context.Instance.Proxy;
                // The path must name a category or model whose type is VMServer. A null result and
                // any other type both raise a type error.
                ServerGroup sg = proxy.GetCategoryOrModelByPath(modelName);
                if (sg == null || sg.Type != ServerGroupType.VMServer)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.TypeError, "ModelName", modelName));
                }
                List<string> alist = new List<string>();
                alist.Add(modelName);
                List<string> notFoundPath;
                // Replaces the list with every machine found under the model path. Any path that
                // went unresolved is reported as NotFound.
                this.vmsIdList = Utility.GetMachineListFromPath(ViewType.GroupView, alist, out notFoundPath);
                if (notFoundPath.Count > 0)
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        Resource.NotFound, "ModelName", modelName));

            }
            // The false argument is passed to the scan call unchanged. The returned job id becomes
            // the command result.
            string jobId = Context.Instance.Proxy.ScanDatastore(vmsIdList.ToArray(), false);
            // SilentWait is set after the job is queued.
            this.SilentWait = true;
            return jobId;
        }

         // Runs after the job, listing the storage profiles enumerated for the same vmsIdList that
         // was scanned.
         protected override void PostProcess()
        {
            ShowUtility.ShowStorageList(
                formatList, showMode, Utility.EnumerateStorageProfile(this.vmsIdList));
            Logger.CompleteMessage();
        }

        #endregion
    }
}
