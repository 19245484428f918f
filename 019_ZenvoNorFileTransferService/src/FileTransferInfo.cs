/*
 * Tracks one transfer's state in a process-wide registry keyed by its context id, holds the
 * streams opened for it, and relays notifications to a callback client and to event subscribers.
 * Per-fragment methods call the client first and then raise the matching event with the fragment
 * attached. One-time state changes (ready, all completed, canceled, cancel requested from either
 * side) share one lock, set their flag once, and replay the event at once to handlers added after
 * the flag is set. Assign replaces the no-op placeholder client with a real one and forwards
 * ready, canceled and server cancel-request events to it.
 */
namespace ZenvoNor.FileTransferService
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using ZenvoNor.FileTransfer;

    public class FileTransferInfo
    {
        #region 静的プロパティ/メソッド

        /// <summary>
        /// Shared by every instance in the process; entries are keyed by Context.Id and live until
        /// Remove takes them out.
        /// </summary>
        private static ConcurrentDictionary<string, FileTransferInfo> Repository { get; set; }

        static FileTransferInfo()
        {
            Repository = new ConcurrentDictionary<string, FileTransferInfo>();
        }

        /// <summary>
        /// Returns false with info set to null when the id is absent; a null, empty or whitespace
        /// id throws instead of returning false.
        /// </summary>
        public static bool Find(string id, out FileTransferInfo info)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentNullException("id");

            return Repository.TryGetValue(id, out info);
        }

        public static bool Add(FileTransferInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            if (info.Context == null)
                throw new ArgumentNullException("info.Context");

            if (string.IsNullOrWhiteSpace(info.Context.Id))
                throw new ArgumentNullException("info.Context.Id");

            // A duplicate id throws here, but another thread can add the same id between this
            // check and TryAdd, in which case TryAdd returns false.
            if (Repository.ContainsKey(info.Context.Id))
                throw new ArgumentException("info.Context.id");

            return Repository.TryAdd(info.Context.Id, info);
        }

        /// <summary>
        /// Only takes the entry out of the registry; its streams stay open until ClearResources or
        /// Remove(Stream) disposes them.
        /// </summary>
        public static bool Remove(string id, out FileTransferInfo info)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentNullException("id");

            return Repository.TryRemove(id, out info);
        }

        #endregion

        #region デフォルトパブリック

        /// <summary>
        /// Streams registered through Add(Stream); the list object itself is the lock for every
        /// access to it.
        /// </summary>
        private List<Stream> usedResource;

        /// <summary>
        /// Client starts as the no-op placeholder so notification methods can call it before
        /// Assign. A non-null folderPath reads drive sizes into Context at once, so it needs a
        /// non-null context.
        /// </summary>
        public FileTransferInfo(FileTransferContext context = null, string folderPath = null)
        {
            Context = context;
            FolderFullPath = folderPath;
            Client = new NullFileTransferClient();

            this.usedResource = new List<Stream>();

            if (folderPath != null)
                UpdateTotalSizeAndFreeSpece();
        }

        #endregion

        #region 公開様式

        public FileTransferContext Context { get; set; }

        /// <summary>
        /// Only the first Assign succeeds, because a second call finds Client is no longer the
        /// placeholder and throws. The subscriptions are added after the lock is released, and the
        /// add accessors replay state that is already set, so a client assigned late still receives
        /// TransferReady or Canceled once.
        /// </summary>
        public void Assign(IFileTransferCallback client)
        {
            if (client == null)
                throw new ArgumentNullException("client");

            lock (this.lockObject)
            {
                if (! (this.Client is NullFileTransferClient))
                    throw new ArgumentException("client");

                this.Client = client;
            }

            this.OnTransferReady += (o, e) =>
            {
                this.Client.TransferReady(e.Context);
            };
            this.OnCanceled += (o, e) =>
            {
                this.Client.Canceled(e.Context);
            };
            this.OnCancelRequestFromServer += (o, e) =>
            {
                this.Client.CancelRequestFromRemoteServer(e.Context);
            };
        }

        public void Add(Stream file)
        {
            // Registering does not take ownership beyond later disposal; the caller still writes
            // through the stream.
            lock (this.usedResource)
                this.usedResource.Add(file);
        }

        /// <summary>
        /// Disposes the stream even when it was not in the list, because Dispose runs whatever
        /// List.Remove returned.
        /// </summary>
        public void Remove(Stream file)
        {
            lock (this.usedResource)
            {
                this.usedResource.Remove(file);
                this.ClearResource(file);
            }
        }

        /// <summary>
        /// Disposes every registered stream but keeps them in the list, so a second call disposes
        /// them again.
        /// </summary>
        public void ClearResources()
        {
            lock (this.usedResource)
                this.usedResource.ForEach(ClearResource);
        }

        /// <summary>
        /// Exceptions from Dispose, including a null stream, are swallowed so that one failing
        /// stream does not stop ClearResources from disposing the rest.
        /// </summary>
        public void ClearResource(Stream file)
        {
            try
            {
                file.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Starting each event with an empty handler lets the raise methods invoke it without a
        /// null check.
        /// </summary>
        public event EventHandler<FileTransferEventArgs> OnTransferStarted = (o, a) => { };
        public void TransferStarted(FileTransferFragment file)
        {
            // The client is called before event subscribers; if the client throws, the event is
            // not raised.
            this.Client.TransferStarted(file, this.Context);
            this.OnTransferStarted(this, new FileTransferEventArgs()
            {
                Context = this.Context,
                Fragment = file
            });
        }

        public event EventHandler<FileTransferEventArgs> OnProgressChanged = (o, a) => { };
        public void ProgressChanged(FileTransferFragment file)
        {
            // Drive free space and total size are refreshed on Context first, so the client and
            // handlers see current figures with each progress report.
            this.UpdateTotalSizeAndFreeSpece();
            this.Client.ProgressChanged(file, this.Context);
            this.OnProgressChanged(this, new FileTransferEventArgs()
            {
                Context = this.Context,
                Fragment = file
            });
        }

        public event EventHandler<FileTransferEventArgs> OnTransferSuccessed = (o, a) => { };
        public void TransferSuccessed(FileTransferFragment file)
        {
            this.Client.TransferSuccessed(file, this.Context);
            this.OnTransferSuccessed(this, new FileTransferEventArgs()
            {
                Context = this.Context,
                Fragment = file
            });
        }

        public event EventHandler<FileTransferEventArgs> OnTransferFailed = (o, a) => { };
        public void TransferFailed(FileTransferFragment file)
        {
            this.Client.TransferFailed(file, this.Context);
            this.OnTransferFailed(this, new FileTransferEventArgs()
            {
                Context = this.Context,
                Fragment = file
            });
        }

        public event EventHandler<FileTransferEventArgs> OnTransferCompleted = (o, a) => { };
        public void TransferCompleted(FileTransferFragment file)
        {
            this.Client.TransferCompleted(file, this.Context);
            this.OnTransferCompleted(this, new FileTransferEventArgs()
            {
                Context = this.Context,
                Fragment = file
            });
        }

        /// <summary>
        /// Writes into Context and queries the drive of FolderFullPath, so both must be set before
        /// it is called.
        /// </summary>
        private void UpdateTotalSizeAndFreeSpece()
        {
            long totalSpace = 0;
            // The helper returns free space and hands back the drive's total size through the out
            // argument.
            this.Context.AvailableDriveFreeSpace = Utility.GetAvailableFreeSpace(this.FolderFullPath, out totalSpace);
            this.Context.TotalDriveSize = totalSpace;
        }

        #endregion

        #region Ready事象

        /// <summary>
        /// Set once by TransferReady and never cleared.
        /// </summary>
        public bool IsReady { get; private set; }

        private event EventHandler<FileTransferEventArgs> onTransferReady = (o, a) => { };
        /// <summary>
        /// The add accessor runs under the shared lock: the handler is stored and, if the transfer
        /// is already ready, invoked immediately with a null fragment, so late subscribers are not
        /// missed and cannot race with TransferReady.
        /// </summary>
        public event EventHandler<FileTransferEventArgs> OnTransferReady
        {
            add
            {
                lock (this.lockObject)
                {
                    this.onTransferReady += value;
                    if (this.IsReady)
                        value(this, new FileTransferEventArgs()
                        {
                            Context = this.Context,
                            Fragment = null
                        });
                }
            }
            remove
            {
                lock (this.lockObject)
                    this.onTransferReady -= value;
            }
        }

        /// <summary>
        /// Repeated calls return early, so handlers run at most once through this path.
        /// TotalTransferSize is computed before raising so handlers see it. Handlers run while the
        /// lock is held, which blocks other threads that subscribe or change state until they
        /// return.
        /// </summary>
        public void TransferReady()
        {
            lock (this.lockObject)
            {
                if (this.IsReady)
                    return;

                this.IsReady = true;

                this.SetTotalTransferSizeToContext();

                this.onTransferReady(this, new FileTransferEventArgs()
                {
                    Context = this.Context,
                    Fragment = null
                });
            }
        }

        #endregion

        #region 最後の文書送信

        /// <summary>
        /// Set once by TransferAllCompleted; Assign does not forward this event to the client.
        /// </summary>
        public bool IsCompleted { get; private set; }

        private event EventHandler<FileTransferEventArgs> onTransferAllCompleted = (o, a) => { };
        public event EventHandler<FileTransferEventArgs> OnTransferAllCompleted
        {
            add
            {
                lock (this.lockObject)
                {
                    this.onTransferAllCompleted += value;
                    if (this.IsCompleted)
                        value(this, new FileTransferEventArgs()
                        {
                            Context = this.Context,
                            Fragment = null
                        });
                }
            }
            remove
            {
                lock (this.lockObject)
                    this.onTransferAllCompleted -= value;
            }
        }

        /// <summary>
        /// Same once-only pattern as TransferReady, without computing sizes.
        /// </summary>
        public void TransferAllCompleted()
        {
            lock (this.lockObject)
            {
                if (this.IsCompleted)
                    return;

                this.IsCompleted = true;

                this.onTransferAllCompleted(this, new FileTransferEventArgs()
                {
                    Context = this.Context,
                    Fragment = null
                });
            }
        }

        #endregion

        #region キャンセル事象

        public bool IsCanceled { get; private set; }

        private event EventHandler<FileTransferEventArgs> onCanceled = (o, a) => { };
        public event EventHandler<FileTransferEventArgs> OnCanceled
        {
            add
            {
                lock (this.lockObject)
                {
                    this.onCanceled += value;
                    if (this.IsCanceled)
                        value(this, new FileTransferEventArgs()
                        {
                            Context = this.Context,
                            Fragment = null
                        });
                }
            }
            remove
            {
                lock (this.lockObject)
                    this.onCanceled -= value;
            }
        }

        /// <summary>
        /// Once set, IsCanceled stays true; later calls raise nothing.
        /// </summary>
        public void Canceled()
        {
            lock (this.lockObject)
            {
                if (this.IsCanceled)
                    return;

                this.IsCanceled = true;

                this.onCanceled(this, new FileTransferEventArgs()
                {
                    Context = this.Context,
                    Fragment = null
                });
            }
        }

        /// <summary>
        /// Client and server cancel requests keep separate flags and events, so each can fire once
        /// on its own.
        /// </summary>
        private event EventHandler<FileTransferEventArgs> onCancelRequestFromClient = (o, a) => { };
        private event EventHandler<FileTransferEventArgs> onCancelRequestFromServer = (o, a) => { };

        public event EventHandler<FileTransferEventArgs> OnCancelRequestFromClient
        {
            add
            {
                lock (this.lockObject)
                {
                    this.onCancelRequestFromClient += value;
                    if (this.RequestedCancelFromClient)
                        value(this, new FileTransferEventArgs()
                        {
                            Context = this.Context,
                            Fragment = null
                        });
                }
            }
            remove
            {
                lock (this.lockObject)
                    this.onCancelRequestFromClient -= value;
            }
        }

        public event EventHandler<FileTransferEventArgs> OnCancelRequestFromServer
        {
            add
            {
                lock (this.lockObject)
                {
                    this.onCancelRequestFromServer += value;
                    if (this.RequestedCancelFromServer)
                        value(this, new FileTransferEventArgs()
                        {
                            Context = this.Context,
                            Fragment = null
                        });
                }
            }
            remove
            {
                lock (this.lockObject)
                    this.onCancelRequestFromServer -= value;
            }
        }

        /// <summary>
        /// Assign forwards only the server-side request to the client, not this one; only
        /// subscribers to OnCancelRequestFromClient see it.
        /// </summary>
        public void CancelRequestFromClient()
        {
            lock (this.lockObject)
            {
                if (this.RequestedCancelFromClient)
                    return;

                this.RequestedCancelFromClient = true;
                this.onCancelRequestFromClient(this, new FileTransferEventArgs()
                {
                    Context = this.Context,
                    Fragment = null
                });
            }
        }

        public void CancelRequestFromServer()
        {
            lock (this.lockObject)
            {
                if (this.RequestedCancelFromServer)
                    return;

                this.RequestedCancelFromServer = true;
                this.onCancelRequestFromServer(this, new FileTransferEventArgs()
                {
                    Context = this.Context,
                    Fragment = null
                });
            }
        }

        public bool RequestedCancelFromClient { get; private set; }
        public bool RequestedCancelFromServer { get; private set; }

        /// <summary>
        /// True when either side has asked to cancel, whatever the order.
        /// </summary>
        public bool RequestedCancel
        {
            get { return this.RequestedCancelFromClient || this.RequestedCancelFromServer; }
        }

        #endregion

        #region

        /// <summary>
        /// One lock guards the state flags, the four private event lists and the Client swap in
        /// Assign.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Resets TotalTransferSize to zero first, so a missing directory listing yields zero
        /// rather than a stale total. Files listed but no longer present are skipped. Example:
        /// paths "a.bin" of 100 bytes and "b.bin" missing give 100. Path.Combine returns a rooted
        /// relative path unchanged, ignoring FolderFullPath.
        /// </summary>
        private void SetTotalTransferSizeToContext()
        {
            if (this.Context == null)
                return;

            this.Context.TotalTransferSize = 0;
            if (this.Context.DirectoryContents == null ||
                this.Context.DirectoryContents.RelativeFilePathList == null)
                return;

            foreach (string relativeFilePath in this.Context.DirectoryContents.RelativeFilePathList)
            {
                string fileFullPath = Path.Combine(this.FolderFullPath, relativeFilePath);
                if (! File.Exists(fileFullPath))
                    continue;

                FileInfo fi = new FileInfo(fileFullPath);
                this.Context.TotalTransferSize += fi.Length;
            }
        }

        #endregion

        #region ファイル転送クライアント

        /// <summary>
        /// Base folder for the relative paths in DirectoryContents and the location whose drive is
        /// measured for free space.
        /// </summary>
        public string FolderFullPath { get; set; }

        /// <summary>
        /// Changed only by Assign; until then it holds a NullFileTransferClient.
        /// </summary>
        public IFileTransferCallback Client { get; private set; }

        #endregion
    }

    /// <summary>
    /// No-op callback used until Assign; Assign checks for this type to decide whether a real
    /// client is already set.
    /// </summary>
    class NullFileTransferClient :
        IFileTransferCallback
    {
        public void TransferStarted(FileTransferFragment fragment, FileTransferContext context)
        {
            
        }

        public void ProgressChanged(FileTransferFragment fragment, FileTransferContext context)
        {
            
        }

        public void TransferSuccessed(FileTransferFragment fragment, FileTransferContext context)
        {
            
        }

        public void TransferFailed(FileTransferFragment fragment, FileTransferContext context)
        {
            
        }

        public void TransferCompleted(FileTransferFragment fragment, FileTransferContext context)
        {
            
        }

        public void TransferReady(FileTransferContext context)
        {
            
        }

        public void Canceled(FileTransferContext context)
        {
            
        }

        public void CancelRequestFromRemoteServer(FileTransferContext context)
        {
            
        }
    }
}
