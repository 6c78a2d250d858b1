/*
 * Runs one HTTP exchange per instance on a thread-pool task through a shared HttpClient, and
 * exposes the outcome as properties that a frame-loop coroutine can poll. Send moves State to
 * Sending once. Run reads the whole body into memory, optionally gunzips it, and either writes it
 * to downloadPath or keeps it as ResponseText. It sets StatusCode and ResultState before posting
 * the switch to Completed. Dispose cancels a running exchange through the request's token.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Valvador.Http
{
    /// <summary>
    /// One HTTP exchange run on a background task. It starts on the first MoveNext (a coroutine
    /// yielding it) or on DownloadTo, and the coroutine waits until State is final, which it turns
    /// on the frame loop.
    /// </summary>
    public class HttpRequest : IEnumerator, IDisposable
    {
        /// <summary>
        /// Shared by every request. Redirects are not followed, so a 3xx reply ends as Redirected.
        /// The client's own timeout is off because each request times out through its own token.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly HttpRequestMessage message;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile HttpRequestStates state;
        private volatile bool aborted;
        private long totalRead;
        private string downloadPath;

        public string Method { get; private set; }
        public string Url { get; private set; }
        public object Tag { get; set; }
        /// <summary>
        /// Milliseconds, read when Run starts. The timeout covers the whole body read, not only the
        /// reply headers, and a value of zero ends the request as TimedOut at once.
        /// </summary>
        public int Timeout = 30000;
        /// <summary>
        /// When true, every reply body, error replies included, goes through GZipStream, so a body
        /// that is not gzip ends as Exception.
        /// </summary>
        public bool DecompressGZip;
        public int StatusCode { get; private set; }
        public string ResponseText { get; private set; }
        public HttpResultStates ResultState { get; private set; }
        public Exception Exception { get; private set; }

        public HttpRequestStates State
        {
            get { return state; }
        }

        public long TotalRead
        {
            get { return Interlocked.Read(ref totalRead); }
        }

        public HttpRequest(string method, string url)
        {
            Method = method;
            Url = url;
            message = new HttpRequestMessage(new HttpMethod(method), url);
        }

        internal void SetHeader(string name, string value)
        {
            message.Headers.TryAddWithoutValidation(name, value);
        }

        internal void SetBody(string json)
        {
            message.Content = new StringContent(json, Encoding.UTF8, "application/json");
        }

        public T ResponseJson<T>()
        {
            // A null ResponseText, as after a file download, parses as empty text, which gives
            // null for a reference type and so raises the exception below.
            T result = JsonConvert.DeserializeObject<T>(ResponseText != null ? ResponseText : string.Empty);

            if (result == null)
            {
                throw new JsonSerializationException("empty response");
            }

            return result;
        }

        public void DownloadTo(string path)
        {
            downloadPath = path;
            Send();
        }

        private void Send()
        {
            if (state == HttpRequestStates.Initialized)
            {
                state = HttpRequestStates.Sending;
                Task.Run(Run);
            }
        }

        private async Task Run()
        {
            try
            {
                cancel.CancelAfter(Timeout);

                using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    StatusCode = (int)response.StatusCode;

                    var raw = new MemoryStream();
                    var buffer = new byte[81920];
                    using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                    {
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            raw.Write(buffer, 0, read);
                            // Counts the raw received bytes, before any gunzip, so another thread
                            // can show progress while the body arrives.
                            Interlocked.Add(ref totalRead, read);
                        }
                    }

                    raw.Position = 0;
                    Stream body = DecompressGZip ? new GZipStream(raw, CompressionMode.Decompress) : raw;
                    // Only a 2xx body goes to the download file; any other reply is kept in
                    // ResponseText instead.
                    bool success = StatusCode >= 200 && StatusCode < 300;

                    using (body)
                    {
                        if (success && downloadPath != null)
                        {
                            using (FileStream file = File.Create(downloadPath))
                            {
                                body.CopyTo(file);
                            }
                        }
                        else
                        {
                            ResponseText = new StreamReader(body, Encoding.UTF8).ReadToEnd();
                        }
                    }

                    // For example, 204 gives OK, 302 gives Redirected, 404 gives ClientError and
                    // 503 gives ServerError; a 1xx code also lands in Redirected.
                    ResultState = success ? HttpResultStates.OK
                        : StatusCode < 400 ? HttpResultStates.Redirected
                        : StatusCode < 500 ? HttpResultStates.ClientError
                        : HttpResultStates.ServerError;
                }
            }
            catch (OperationCanceledException)
            {
                // The timeout and Dispose cancel the same token; the aborted flag, set before
                // Cancel, tells the two apart.
                ResultState = aborted ? HttpResultStates.Aborted : HttpResultStates.TimedOut;
            }
            catch (Exception exception)
            {
                Exception = exception;
                ResultState = HttpResultStates.Exception;
            }

            // Reached on every outcome, since all exceptions are caught. Because the switch to
            // Completed is posted, State turns final only after the results above are written.
            UnityEngine.EngineHost.Post(() => state = HttpRequestStates.Completed);
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            Send();
            return !state.IsFinal();
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Aborts the exchange if it has not finished.
        /// </summary>
        public void Dispose()
        {
            if (state.IsFinal())
            {
                return;
            }

            aborted = true;

            if (state == HttpRequestStates.Initialized)
            {
                // A request that never started has no task to finish it, so it completes here as
                // Aborted.
                ResultState = HttpResultStates.Aborted;
                state = HttpRequestStates.Completed;
            }
            else
            {
                // If Run is still awaiting, it stops and ends as Aborted. State turns final only
                // later, through Run's posted callback.
                cancel.Cancel();
            }
        }
    }
}
