/*
 * Deletes the base directory of the input DirectoryContents recursively, including every file and
 * subfolder inside it.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using ZenvoNor.Model;

  public class RemoveTemporaryDirectory : PartBase {
    public const string INPUT = "input";

    private DirectoryContents Input
    {
      get
      {
        return PartsParams[INPUT] as DirectoryContents;
      }
    }

    public RemoveTemporaryDirectory() {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(INPUT, typeof(DirectoryContents)));

      this.PartsDescription = Resource.RemoveTemporaryDirectory_PartsDescription;
      this.PartsParamsDescription.Add(INPUT, new ParamsDescription(Resource.RemoveTemporaryDirectory_Param_Input, true));
    }

    public override void Invoke() {
      if (this.Input == null) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }

      // The recursive flag removes the contents too. A directory that no longer exists makes
      // Directory.Delete throw DirectoryNotFoundException.
      Directory.Delete(this.Input.BaseFullPath, true);
    }
  }
}
