/*
 * Creates a new working directory named after a fresh GUID and publishes it under the output key
 * as a DirectoryContents, so later parts can write into it.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using ZenvoNor.Model;

  public class CreateTemporaryDirectory : PartBase {
    public const string OUTPUT = "output";

    public CreateTemporaryDirectory() {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(OUTPUT, typeof(DirectoryContents)));

      this.PartsDescription = Resource.CreateTemporaryDirectory_PartsDescription;
      this.PartsParamsDescription.Add(OUTPUT, new ParamsDescription(Resource.CreateTemporaryDirectory_Param_Output, true));
    }

    public override void Invoke() {
      var uuid = Guid.NewGuid();
      var tempDir = this.GetTempWorkingDir(uuid.ToString());
      // Directory.CreateDirectory also creates any missing parent folders and does not fail if the
      // folder already exists.
      Directory.CreateDirectory(tempDir);

      var rv = new DirectoryContents()
      {
        BaseFullPath = tempDir
      };
      this.SetReturnValue(OUTPUT, rv);
    }
  }
}
