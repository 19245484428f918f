/*
 * Packs the input directory's listed files into one new zip file named by the output
 * DirectoryContents. ValidateParameter fixes the zip path and refuses a path that already holds a
 * file. CreateZipFile then adds one entry per listed path. Any failure, including a cancel through
 * the shared token, deletes the partly written zip before rethrowing.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.IO.Compression;
  using System.Threading;
  using ZenvoNor.Model;

  public class ZipContents : PartBase {
    public const string INPUT = "input";
    public const string OUTPUT = "output";

    private string ZipFilePath;
    private readonly CancellationTokenSource ticket;

    private DirectoryContents Input
    {
      get
      {
        return PartsParams[INPUT] as DirectoryContents;
      }
    }

    private DirectoryContents Output
    {
      get
      {
        return PartsParams[OUTPUT] as DirectoryContents;
      }
    }

    public ZipContents() {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(INPUT, typeof(DirectoryContents)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(OUTPUT, typeof(DirectoryContents)));

      this.PartsDescription = Resource.ZipContents_PartsDescription;
      this.PartsParamsDescription.Add(INPUT, new ParamsDescription(Resource.ZipContents_Param_Input, true));
      this.PartsParamsDescription.Add(OUTPUT, new ParamsDescription(Resource.ZipContents_Param_Output, true));

      ticket = new CancellationTokenSource();
    }

    public override void Invoke() {
      this.ValidateParameter();

      try {
        this.CreateZipFile();
      }
      catch {
        // The using blocks have closed the file before this catch runs, so the delete is not
        // blocked by the archive's own handle.
        this.DeleteZipFile();
        throw;
      }
    }

    public override void Cancel() {
      try {
        this.ticket.Cancel();
      }
      finally {
        base.Cancel();
      }
    }

    private void ValidateParameter() {
      if (this.Input == null ||
          this.Input.BaseFullPath == null ||
          this.Input.RelativeFilePathList == null) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }

      if (this.Output == null ||
          this.Output.BaseFullPath == null ||
          this.Output.RelativeFilePathList == null ||
          this.Output.RelativeFilePathList.Length != 1) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }

      // Output must name exactly one relative path, which becomes the zip file under its base
      // path.
      this.ZipFilePath = Path.Combine(this.Output.BaseFullPath, this.Output.RelativeFilePathList[0]);

      // Rejecting an existing file means DeleteZipFile removes only a zip this run created, never
      // one that was already there.
      if (File.Exists(this.ZipFilePath)) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }
    }

    private void CreateZipFile() {
      using (var fs = File.OpenWrite(this.ZipFilePath)) {
        using (var za = new ZipArchive(fs, ZipArchiveMode.Create)) {
          var baseFullPath = this.Input.BaseFullPath;
          foreach (var fileName in this.Input.RelativeFilePathList) {
            this.ArchiveFile(baseFullPath, fileName, za);
          }
        }
      }
    }

    private void DeleteZipFile() {
      if (File.Exists(this.ZipFilePath)) {
        File.Delete(this.ZipFilePath);
      }
    }

    private void ArchiveFile(string dirPath, string fileName, ZipArchive archive) {
      var filePath = Path.Combine(dirPath, fileName);

      using (var fs = File.OpenRead(filePath)) {
        // The entry keeps the relative path as given, so a path such as sub/a.txt is stored with
        // its folder.
        var entory = archive.CreateEntry(fileName);

        using (var stream = entory.Open()) {
          // Waiting on the async copy lets cancellation stop a large file. The cancel then
          // propagates out of Invoke after the zip is deleted.
          fs.CopyToAsync(stream, 4096, this.ticket.Token).Wait();
        }
      }
    }
  }
}
