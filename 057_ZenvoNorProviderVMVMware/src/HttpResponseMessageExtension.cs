/*
 * Throws an OperationException naming the status unless the code lies in 200–299; 204 passes, 302
 * throws.
 */
using ZenvoNor.Provider;
using System.Net.Http;

namespace ZenvoNor.Provider.VM.VMware
{
  static class HttpResponseMessageExtension
  {
    internal static void ThrowIfNotOk(this HttpResponseMessage self)
    {
      var statusCode = (int)self.StatusCode;
      if (statusCode < 200 || 300 <= statusCode)
      {
        throw new OperationException($"Failed. [{self.StatusCode}]");
      }
    }
  }
}
