/*
 * Extracts a single zip file into an output directory and returns the output DirectoryContents
 * with its file list filled in. ValidateParameter resolves the zip path and resets the list of
 * extracted names. ExtractZipFile writes each entry and records its name, and on any failure
 * DeleteZipFile removes the recorded files before the error propagates. Cancel trips the token
 * used by each entry copy, so a cancelled run fails inside extraction and gets the same cleanup.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.IO.Compression;
  using System.Threading;
  using ZenvoNor.Model;

  public class UnzipContents : PartBase {
    public const string INPUT = "input";
    public const string OUTPUT = "output";

    private string ZipFilePath;
    /// <summary>
    /// Names written during the current run, in entry order. The cleanup path deletes exactly these
    /// from the output directory.
    /// </summary>
    private readonly List<string> fileNameList;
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

    public UnzipContents() {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(INPUT, typeof(DirectoryContents)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(OUTPUT, typeof(DirectoryContents)));

      this.PartsDescription = Resource.UnzipContents_PartsDescription;
      this.PartsParamsDescription.Add(INPUT, new ParamsDescription(Resource.UnzipContents_Param_Input, true));
      this.PartsParamsDescription.Add(OUTPUT, new ParamsDescription(Resource.UnzipContents_Param_Output, true));

      fileNameList = new List<string>();
      ticket = new CancellationTokenSource();
    }

    public override void Invoke() {
      this.ValidateParameter();

      try {
        this.ExtractZipFile();
      }
      catch {
        this.DeleteZipFile();
        throw;
      }

      this.SetReturnValue(OUTPUT, this.Output);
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
      // Input must name exactly one relative path, the zip itself. An empty list and a two-path
      // list are both rejected.
      if (this.Input == null ||
          this.Input.BaseFullPath == null ||
          this.Input.RelativeFilePathList == null ||
          this.Input.RelativeFilePathList.Length != 1) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }

      if (this.Output == null ||
          this.Output.BaseFullPath == null) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }

      this.ZipFilePath = Path.Combine(this.Input.BaseFullPath, this.Input.RelativeFilePathList[0]);

      if (!File.Exists(this.ZipFilePath)) {
        this.ThrowArgumentException(Resource.Part_Contents);
      }

      // Clearing here keeps a reused instance from deleting files that an earlier run extracted.
      this.fileNameList.Clear();
    }

    private void ExtractZipFile() {
      using (var fs = File.OpenRead(this.ZipFilePath)) {
        using (var za = new ZipArchive(fs, ZipArchiveMode.Read)) {
          var baseFullPath = this.Output.BaseFullPath;
          foreach (var archive in za.Entries) {
            // Directory entries have an empty Name and are skipped.
            if (string.IsNullOrEmpty(archive.Name)) {
              continue;
            }
            // Only the entry's file name is used, so folders inside the archive are flattened into
            // the output base path, and a later entry with the same name overwrites an earlier
            // one.
            this.ExtractFile(baseFullPath, archive);
            this.fileNameList.Add(archive.Name);
          }

          // The list is set only after every entry has succeeded, so a failed run leaves the
          // output's previous list as it was.
          this.Output.RelativeFilePathList = this.fileNameList.ToArray();
        }
      }
    }

    private void DeleteZipFile() {
      foreach (var fileName in this.fileNameList) {
        var filePath = Path.Combine(this.Output.BaseFullPath, fileName);
        if (File.Exists(filePath)) {
          File.Delete(filePath);
        }
      }
    }

    private void ExtractFile(string dirPath, ZipArchiveEntry archive) {
      var filePath = Path.Combine(dirPath, archive.Name);

      // Create truncates an existing file, so a shorter entry leaves none of the old file's
      // tail in place.
      using (var fs = File.Create(filePath)) {
        using (var stream = archive.Open()) {
          // Waiting on the async copy lets the cancellation token stop a long entry. A cancel
          // surfaces as an AggregateException that reaches Invoke's catch.
          stream.CopyToAsync(fs, 4096, this.ticket.Token).Wait();
        }
      }
    }
  }
}
