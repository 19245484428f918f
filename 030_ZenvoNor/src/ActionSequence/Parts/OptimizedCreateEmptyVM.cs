/*
 * Builds the placement engine for creating an empty VM. The constructor registers the accepted
 * parameter keys and their types. ValidatePartsParams runs the base checks, then reads the OS name
 * information and image files into fields. CreateEngine gets an engine from the factory, applies
 * the shared setup, and then copies those two fields onto it. ValidatePartsParams must therefore
 * run before CreateEngine, or the engine receives unset values.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts {
    [Accessible]
    public class OptimizedCreateEmptyVM : OptimizedCreateVMWithoutTemplateParts {
        public const string keyOSNameInfo = "OSNameInfo";
        public const string keyImageFiles = "ImageFiles";

        private OsNameInformation osNameInfo;
        private DatastoreFile[] imageFiles;
        
        /// <summary>
        /// Typed reference to the engine that CreateEngine built, so that its specific properties
        /// can be set. Engine returns null until CreateEngine has run.
        /// </summary>
        private IEngine_CreateEmptyVM engine;
        protected override IEngine_CreateMachine Engine {
            get { return engine; }
        }

        public OptimizedCreateEmptyVM() {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMModelGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMServer, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyStorage, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyResourcePool, typeof(ResourcePoolCompound)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyOSNameInfo, typeof(OsNameInformation)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyImageFiles, typeof(DatastoreFile[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyInstanceVM, typeof(Machine)));
            PartsDescription = Resource.PartsDescription_CreateVM;
        }

        protected override void ValidatePartsParams() {
            base.ValidatePartsParams();
            // The return values are ignored, so both parameters are optional. A missing key leaves
            // each field with whatever value TryGetParameter writes to it.
            TryGetParameter(keyOSNameInfo, out osNameInfo);
            TryGetParameter(keyImageFiles, out imageFiles);
        }

        protected sealed override IEngine_Create CreateEngine() {
            engine = EngineFactory.CreateEmptyVM();
            SetupEngine(engine);
            // Assigned after SetupEngine, so these values are set after the common setup.
            engine.OSNameInfo = osNameInfo;
            engine.ImageFiles = imageFiles;
            return engine;
        }
    }
}
