/*
 * Builds the placement engine for importing a VM from a file. The constructor registers the
 * accepted parameter keys and their types. Validation runs the base checks and then requires the
 * ImportFile parameter. CreateEngine gets an engine from the factory, applies the shared setup,
 * and then sets the import file. Validation must run first, because it fills the importFile field.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Resource = ZenvoNor.ActionSequence.Resource;


namespace ZenvoNor.ActionSequence.Parts {
    [Accessible]
    public class OptimizedImportVM : OptimizedCreateVMWithoutTemplateParts {
        public const string keyImportFile = "ImportFile";

        private DirectoryContents importFile;

        /// <summary>
        /// Typed reference to the engine that CreateEngine built. Engine returns null until
        /// CreateEngine has run.
        /// </summary>
        private IEngine_ImportVM engine;
        protected override IEngine_CreateMachine Engine {
            get { return engine; }
        }

        public OptimizedImportVM() {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVM, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMModelGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyVMServer, typeof(Manager)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyStorage, typeof(DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyResourcePool, typeof(ResourcePoolCompound)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyImportFile, typeof(DirectoryContents)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyInstanceVM, typeof(Machine)));
            PartsDescription = Resource.PartsDescription_ImportVM;
        }

        protected override void ValidatePartsParams() {
            base.ValidatePartsParams();

            // Unlike the optional inputs of the empty-VM part, the import file is required. If it
            // is absent, ThrowArgumentException is called with the key name.
            if (!TryGetParameter(keyImportFile, out importFile)) {
                ThrowArgumentException(keyImportFile);
            }
        }

        protected sealed override IEngine_Create CreateEngine() {
            engine = EngineFactory.ImportVM();
            SetupEngine(engine);
            engine.ImportFile = importFile;
            return engine;
        }
    }
}
