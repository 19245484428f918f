/*
 * Binds a disk volume from a storage pool according to a storage profile and a pool selection
 * algorithm, with retries. The constructor registers the two parameter keys and reads the
 * storage-reference flag, retry count and pool capacity surplus from the engine registry.
 * ValidatePartsParams checks the profile and settles the algorithm, and GetWorkflow then chains
 * one bind activity per attempt, each running only after the previous one fails.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.Resource;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{
    [Accessible]
    public class OptimizedBindDiskVolume : StorageParts
    {
        public const String keyStorageProfile = "StorageProfile";
        public const String keyAlgorithm = "Algorithm";

        public OptimizedBindDiskVolume()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyStorageProfile, typeof(StorageProfile)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyAlgorithm, typeof(StoragePoolSelectAlgorithm)));
            PartsDescription = PartsDescription_BindDiskVolume;

            // A registry value of zero, which is also the default, turns storage reference off;
            // any other value turns it on.
            isStorageReference = !(0 == EngineRegistry.GetValue<Int32>(registryKeyStorageReference, defaultStorageRef_CMDB));
            // The default of zero gives a single attempt with no retries.
            controlRetryCount = EngineRegistry.GetValue<Int32>(registryKeyRetryCount, 0);
            poolCapacitySurplus = EngineRegistry.GetValue<Int32>(registryKeyPoolCapacitySurplus, defaultPoolCapacitySurplus);
        }

        StorageProfile storageProfile;
        StoragePoolSelectAlgorithm algorithm;
        bool isStorageReference;
        int controlRetryCount;
        int poolCapacitySurplus;

        const String registryKeyAlgorithm          = "BindDiskVolume_Algorithm";
        const String registryKeyStorageReference   = "BindDiskVolume_StorageReference";
        const String registryKeyRetryCount         = "BindDiskVolume_RetryCount";
        const String registryKeyPoolCapacitySurplus = "BindDiskVolume_PoolCapacitySurplus";

        const String profileExtParam_Tag = "StoragePoolTag";
        
        const int defaultStorageRef_CMDB = 0;
        const int defaultPoolCapacitySurplus = 100;

        protected override void ValidatePartsParams()
        {
            base.ValidatePartsParams();
            if (!TryGetParameter(keyStorageProfile, out storageProfile))
            {
                ThrowArgumentException(keyStorageProfile);
            }
            else
            {
                // The profile must carry a non-empty StoragePoolTag and a positive size, and must
                // name its target by a non-empty GUID or a name.
                if (!storageProfile.ExtendedParameters.ContainsKey(profileExtParam_Tag))
                {
                    ThrowArgumentException(keyStorageProfile);
                }
                String tag = storageProfile.ExtendedParameters[profileExtParam_Tag];
                if (String.IsNullOrEmpty(tag) || storageProfile.Size <= 0)
                {
                    ThrowArgumentException(keyStorageProfile);
                }
                if (storageProfile.TargetGuid == Guid.Empty && String.IsNullOrEmpty(storageProfile.Name))
                {
                    ThrowArgumentException(keyStorageProfile);
                }
            }
            TryGetValueParameter(keyAlgorithm, out algorithm);
            // An Undefined algorithm falls back to the registry setting, which defaults to
            // AskCMDB.
            if (algorithm == StoragePoolSelectAlgorithm.Undefined)
            {
                algorithm = (StoragePoolSelectAlgorithm)EngineRegistry.GetValue<Int32>(
                    registryKeyAlgorithm, (int)StoragePoolSelectAlgorithm.AskCMDB);
            }
        }

        protected override Workflow GetWorkflow()
        {
            Workflow workflow = new Workflow();
            List<Activity> activity = new List<Activity>();
            // Creates controlRetryCount + 1 attempts; for example, 2 gives three activities, where
            // the second runs after the first fails and the third after the second fails. A
            // negative count yields an empty workflow.
            for (int i = 0; i <= controlRetryCount; i++)
            {
                activity.Add(ActivityMaker.BindDiskVolume(storageProfile, algorithm, isStorageReference, poolCapacitySurplus));
                workflow.Schedule(activity[i]);
                if (i > 0)
                {
                    activity[i].ScheduleAfterFailure(activity[i - 1]);
                }
            }
            return workflow;
        }

        protected override void Cleanup()
        {
            base.Cleanup();
        }
    }
}
