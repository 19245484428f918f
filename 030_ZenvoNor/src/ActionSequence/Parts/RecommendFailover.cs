/*
 * Supplies the failover engine to the shared VM-placement recommendation flow. DoMigrate, DoMove
 * and DoFailover are required flags. The other flags fall back to defaults, and DependentReboot is
 * kept as text until the engine is built. Before engine setup, PrepareSetup waits for a write lock
 * on the source server. IsDestination limits candidates to the named destination when one is
 * given.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class RecommendFailover : Recommend_VMPlacement
    {
        public const string keyDestinationVMServer = "DestinationVMServer";
        public const string keyDoMigrate = "DoMigrate";
        public const string keyDoMove = "DoMove";
        public const string keyDoFailover = "DoFailover";
        public const string keyAllowScaleout = "AllowScaleout";
        public const string keyMoveAllVM = "MoveAllVM";
        public const string keyMigrateWithSuspend = "MigrateWithSuspend";
        public const string keyMoveWithShutdown = "MoveWithShutdown";
        public const string keyMoveOnlySystemDisk = "MoveOnlySystemDisk";
        public const string keyDependentReboot = "DependentReboot";

        private Machine destinationVMServer;
        private bool doMigrate, doMove, doFailover, allowScaleout, moveAllVM, migrateWithSuspend, moveWithShutdown, moveOnlySystemDisk;
        private string dependentReboot;
        /// <summary>
        /// Values that mean "off" for DependentReboot once trimmed and lower-cased.
        /// </summary>
        private static readonly string[] DisableParameters = new string[] { "0", "false" };

        public RecommendFailover()
        {
            this.PartsDescription = Resource.PartsDescription_Failover;
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDestinationVMServer, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDoMigrate, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDoMove, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDoFailover, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyAllowScaleout, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMoveAllVM, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMigrateWithSuspend, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMoveWithShutdown, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMoveOnlySystemDisk, typeof(Boolean)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyDependentReboot, typeof(string)));
            this.PlacementType = OptimalPlacementType.Failover;
        }

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();
            // Optional; a null destination lets any eligible host be a destination.
            TryGetParameter<Machine>(keyDestinationVMServer, out this.destinationVMServer);
            // The three action flags have no default, so a missing one is rejected.
            if (! TryGetValueParameter<bool>(keyDoMigrate, out doMigrate)) { ThrowArgumentException(keyDoMigrate); }
            if (! TryGetValueParameter<bool>(keyDoMove, out doMove)) { ThrowArgumentException(keyDoMove); }
            if (! TryGetValueParameter<bool>(keyDoFailover, out doFailover)) { ThrowArgumentException(keyDoFailover); }
            // Each optional flag defaults to false except MoveWithShutdown, which defaults to
            // true.
            TryGetValueParameter<bool>(keyAllowScaleout, out this.allowScaleout, false);
            TryGetValueParameter<bool>(keyMoveAllVM, out this.moveAllVM, false);
            TryGetValueParameter<bool>(keyMigrateWithSuspend, out this.migrateWithSuspend, false);
            TryGetValueParameter<bool>(keyMoveWithShutdown, out this.moveWithShutdown, true);
            TryGetValueParameter<bool>(keyMoveOnlySystemDisk, out this.moveOnlySystemDisk, false);
            // Kept as raw text and converted only in SetupEngineImpl.
            TryGetParameter<string>(keyDependentReboot, out this.dependentReboot);
        }

        // I/F in Recommend_VMPlacement
        protected override IEngine_VMPlacement SetupEngineImpl()
        {
            IEngine_Failover failover = EngineFactory.Failover();
            failover.AllowScaleout = this.allowScaleout;
            failover.MoveAllVM = this.moveAllVM;
            failover.DoMigrate = this.doMigrate;
            failover.DoMove = this.doMove;
            failover.DoFailover = this.doFailover;
            failover.MigrateWithSuspend = this.migrateWithSuspend;
            failover.MoveWithShutdown = this.moveWithShutdown;
            failover.MoveOnlySystemDisk = this.moveOnlySystemDisk;
            // For example, "False " gives false, while "1", "yes" and even "no" give true.
            failover.DependentReboot = ParseEditableBoolParameter(this.dependentReboot);
            if (this.destinationVMServer != null)
            {
                // Set only when given; otherwise the engine keeps its own default.
                failover.SpecifiedDestination = this.destinationVMServer;
            }

            Trace.Log("dependent reboot: {0} (parameter: {1})", failover.DependentReboot, this.dependentReboot);

            return failover;
        }

        protected override void PrepareSetup()
        {
            // With int.MaxValue seconds, the wait ends in practice only on success, cancellation
            // or a non-lock error.
            LockForSourceServer(int.MaxValue);
        }

        protected override bool IsDestination(Machine host)
        {
            // Hosts are compared by Identifier. By the time this runs, the base has already
            // excluded the source and any invalid or restrained host.
            return ((this.destinationVMServer == null) || (host.Identifier == this.destinationVMServer.Identifier));
        }

        private bool ParseEditableBoolParameter(string parameter)
        {
            // Null, empty or whitespace-only text counts as off.
            if (String.IsNullOrWhiteSpace(parameter))
            {
                return false;
            }

            string normalized = parameter.Trim().ToLower();
            // Anything not listed in DisableParameters counts as on.
            return (Array.Exists<string>(DisableParameters, p => p == normalized) == false);
        }
    }
}
