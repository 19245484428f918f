// Build file (014): the file transfer client's service classes (ApiService, ApiServiceCallback, ServiceFactory)
// build in this library; the WPF program FileTransferClient (build/FileTransferClient) that starts them
// reaches them here.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FileTransferClient")]
