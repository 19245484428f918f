/*
 * Wraps an HttpClient with credential handling, a fixed timeout and one cancellation source shared
 * by every request it sends. Get, Post and Put each start an asynchronous request and then block
 * the caller. Get waits for the response headers and hands the body stream to a converter. Post
 * and Put wait for completion and call a polling callback after each interval that passes without
 * the request finishing. AggregateExceptions from these waits are unwrapped, so callers see the
 * inner exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
namespace ZenvoNor.Provider.VM.VMware
{
    internal class HttpAccessClient : IDisposable
    {
        internal HttpClient client { get; private set; }
        /// <summary>
        /// Once cancelled, it stays cancelled, so every later request from this instance is
        /// cancelled as well.
        /// </summary>
        internal CancellationTokenSource ticket;

        public HttpAccessClient(string username, string password, int timeout,
                                Dictionary<string, string> headers)
        {
            // Passing true makes disposing the client also dispose the credential handler.
            client = new HttpClient(new NamePasswordHandler(username, password, timeout), true);
            client.Timeout = TimeSpan.FromSeconds(timeout);
            ticket = new CancellationTokenSource();

            if (null != headers)
            {
                foreach (var i in headers)
                {
                    client.DefaultRequestHeaders.Add(i.Key, i.Value);
                }
            }
        }

        public void Dispose()
        {
            if (null != client)
            {
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Cancels the shared token, which aborts any request still in progress through this
        /// instance.
        /// </summary>
        public void Cancel()
        {
            Logger.Out.Trace1("Called.");

            ticket.Cancel();
        }

        /// <summary>
        /// RESTのGet実行
        /// </summary>
        /// <param name="resource">URI</param>
        /// <param name="converter">Http(S)Response.GetStreamedContent()</param>
        public void Get(Uri resource, Action<System.IO.Stream> converter)
        {
            //重くてもタイムアウトはしないのでTask処理にする
            Request(() => client.GetAsync(resource,
                                          HttpCompletionOption.ResponseHeadersRead,
                                          ticket.Token),
                    r => GetContent(r, converter)
                  );
        }

        public void Post(Uri resource, HttpContent content, Action polling, int pollongSec = 60)
        {
            Request(() => client.PostAsync(resource, content, ticket.Token),
                r => UploadContent(r, polling, pollongSec)
              );
        }

        public void Put(Uri resource, HttpContent content, Action polling, int pollongSec = 60)
        {
            Request(() => client.PutAsync(resource, content, ticket.Token),
                r => UploadContent(r, polling, pollongSec)
              );
        }

        /// <summary>
        /// If the calling thread is aborted while waiting, it cancels the request, waits for it to
        /// wind down and logs its failure. The runtime rethrows ThreadAbortException when the catch
        /// block ends, so the abort still propagates.
        /// </summary>
        private void Request(System.Func<System.Threading.Tasks.Task<HttpResponseMessage>> request,
                             Action<System.Threading.Tasks.Task<HttpResponseMessage>> body)
        {
            var task = request();
            try
            {
                body(task);
            }
            catch (ThreadAbortException)
            {
                Cancel();
                try
                {
                    task.Wait();
                }
                catch (AggregateException aggregate)
                {
                    if (null != aggregate.InnerException)
                    {
                        Logger.Out.Exception(aggregate.InnerException);
                    }
                }
            }
        }

        private void GetContent(System.Threading.Tasks.Task<HttpResponseMessage> request,
                                Action<System.IO.Stream> converter)
        {
            // Blocks until the headers arrive and checks the status before any of the body is
            // read.
            request.Result.ThrowIfNotOk();
            WaitAsyncWork(() =>
            {
                using (var stream = request.Result.Content.ReadAsStreamAsync().Result)
                {
                    converter(stream);
                }
            });
        }

        private void UploadContent(System.Threading.Tasks.Task<HttpResponseMessage> request,
                                   Action polling, int pollingSec)
        {
            WaitAsyncWork(() =>
            {
                // Waits in slices of pollingSec seconds and calls polling after each slice that
                // ends with the request unfinished. With 60, a request taking 150 seconds triggers
                // two calls.
                while (!(request.Wait(pollingSec * 1000)))
                {
                    polling();
                }
            });
            request.Result.ThrowIfNotOk();
        }

        /// <summary>
        /// Rethrows the inner exception of an AggregateException, or the aggregate itself when it
        /// has none; other exceptions pass through unchanged.
        /// </summary>
        private void WaitAsyncWork(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (AggregateException e)
            {
                if (null != e.InnerException)
                {
                    throw e.InnerException;
                }
                else
                {
                    throw;
                }
            }
        }

    }
}
