/*
 * Wraps HttpClient for a REST service reached under one base URL, so that subclasses can expose
 * typed calls. Every protected helper goes through DoSend, which builds the URL, runs the
 * PrepareRequest hook and sends with a fresh client from CreateHttpClient. JSON entities are
 * serialized before the send and statuses are checked after it. Typed helpers deserialize a 200
 * body with Json.NET, empty helpers only check the status, and file helpers work with raw content
 * and streams. Failures surface as HttpException carrying the numeric status, and Timeout,
 * ProxyUrl and ContinueOnCapturedContext are read on each request, so changing them affects later
 * calls.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Keysight.Client
{
    /// <summary>
    /// Sends every request through the one configured proxy URL: GetProxy ignores the destination
    /// and IsBypassed never exempts a host. Credentials is only stored, for the handler to read.
    /// </summary>
    internal class DebugProxy : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        private readonly string _proxyUrl;

        public DebugProxy(string proxyUrl)
        {
            _proxyUrl = proxyUrl;
        }
        public Uri GetProxy(Uri destination)
        {
            // A new Uri is made on each call, so a proxy URL that is not absolute throws
            // UriFormatException when the handler asks for the proxy.
            return new Uri(_proxyUrl);
        }

        public bool IsBypassed(Uri host)
        {
            return false;
        }
    }

    /// <summary>
    /// Thrown by the client helpers for unsuccessful statuses and for bodies that cannot be
    /// deserialized.
    /// </summary>
    public class HttpException : Exception
    {
        /// <summary>
        /// Holds the numeric HTTP status, such as 403 or 500, so callers can branch on it without
        /// parsing the message.
        /// </summary>
        public int Status { get; set; }

        public HttpException(string message, int status) : base(message)
        {
            this.Status = status;
        }

        public HttpException(string message, Exception cause, int status) : base(message, cause)
        {
            this.Status = status;
        }
    }

    public class KeysightHttpClient
    {
        /// <summary>
        /// This value is passed to every ConfigureAwait in the class. The constructor sets it to
        /// false, so by default continuations do not return to the caller's synchronization
        /// context.
        /// </summary>
        public bool ContinueOnCapturedContext { get; set; }

        private string _baseUrl = null;
        protected string ProxyUrl { get; private set; }
        /// <summary>
        /// When null, the HttpClient default timeout stays in place.
        /// </summary>
        public TimeSpan? Timeout { get; set; }

        public string BaseUrl
        {
            get { return this._baseUrl; }
            // Removes one trailing slash so DoSend can add its own "/" between base and path. For
            // example, "api/v1/" becomes "api/v1", while "api/v1//" keeps one slash. A null value
            // throws on EndsWith, so the constructor needs a non-null base URL.
            set
            {
                if (value.EndsWith("/"))
                {
                    this._baseUrl = value.Substring(0, value.Length - 1);
                }
                else
                {
                    this._baseUrl = value;
                }
            }
        }

        public KeysightHttpClient(string baseUrl, string proxyUrl = null)
        {
            this.BaseUrl = baseUrl;
            this.ProxyUrl = proxyUrl;
            this.ContinueOnCapturedContext = false;
        }

        /// <summary>
        /// Joins the two parts with a single slash where either side or both have one: ("a/",
        /// "/b"), ("a", "b"), ("a/", "b") and ("a", "/b") all give "a/b". Further slashes on either
        /// side are kept.
        /// </summary>
        internal static string Join(string baseString, string suffix)
        {
            if (baseString.EndsWith("/"))
            {
                if (suffix.StartsWith("/"))
                {
                    return baseString + suffix.Substring(1);
                } else
                {
                    return baseString + suffix;
                }
            }
            if (suffix.StartsWith("/"))
            {
                return baseString + suffix;
            } else
            {
                return baseString + "/" + suffix;
            }
        }

        /// <summary>
        /// Hook for subclasses, for example to add headers. DoSend calls it before setting Method
        /// and RequestUri, so any values an override puts in those two are replaced.
        /// </summary>
        protected virtual void PrepareRequest(HttpRequestMessage requestMessage) { }

        private StringContent SerializeEntity(object entity)
        {
            // StringContent starts as text/plain with a UTF-8 charset. Only the media type is
            // swapped here, so the header becomes application/json and keeps the charset
            // parameter.
            var content = new StringContent(JsonConvert.SerializeObject(entity));
            content.Headers.ContentType.MediaType = "application/json";
            return content;
        }

        /// <summary>
        /// Override point for handler settings. CreateHttpClient sets the proxy on whatever handler
        /// this returns.
        /// </summary>
        protected virtual HttpClientHandler CreateHttpClientHandler()
        {
            return new HttpClientHandler();
        }

        /// <summary>
        /// A new handler and client are made per request and disposed after it; an override can
        /// supply its own handler, and the proxy is applied after it is created.
        /// </summary>
        protected virtual HttpClient CreateHttpClient()
        {
            var handler = this.CreateHttpClientHandler();
            if (this.ProxyUrl != null)
            {
                handler.Proxy = new DebugProxy(this.ProxyUrl);
            }

            var client = new HttpClient(handler);

            if (this.Timeout.HasValue)
            {
                client.Timeout = this.Timeout.Value;
            }

            return client;
        }

        private async Task<HttpResponseMessage> DoSend(string path, HttpMethod method, CancellationToken? cancellationTokenNullable, HttpContent content)
        {
            // With a null token, the request cannot be cancelled from outside; only the client
            // timeout can end it.
            var cancellationToken = cancellationTokenNullable ?? CancellationToken.None;

            // The path is appended after a single "/". BaseUrl has already lost its trailing
            // slash, but a path that starts with "/" still gives a double slash.
            var url = $"{this.BaseUrl}/{path}";
            // The client and its handler live only for this request and are disposed when the
            // method returns.
            using var client = this.CreateHttpClient();
            var message = new HttpRequestMessage();
            this.PrepareRequest(message);
            message.Method = method;
            message.RequestUri = new Uri(url, UriKind.RelativeOrAbsolute);

            if (content != null)
            {
                message.Content = content;
            }

            // ResponseContentRead makes SendAsync complete only once the whole body is buffered,
            // which lets callers read Content after this method's client is disposed. Unsuccessful
            // statuses are returned rather than thrown, and the callers inspect them.
            return await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(this.ContinueOnCapturedContext);
        }

        private async Task<T> DeserializeResponse<T>(HttpResponseMessage response)
        {
            var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(this.ContinueOnCapturedContext);
            var status = response.StatusCode;

            // A 204, or a 200 with an empty body, yields default(T): null for reference types, and
            // zero or false for value types.
            if (status == HttpStatusCode.NoContent || (status == HttpStatusCode.OK && responseBody.Length == 0))
            {
                return default(T);
            }
            
            // Only a 200 is parsed. Any other status, including other 2xx codes such as 201, falls
            // through to an exception below.
            if (status == HttpStatusCode.OK)
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(responseBody);
                }
                catch (Exception exception)
                {
                    // The raw body goes into the message to show what failed to parse, and the
                    // Json.NET exception becomes the inner cause.
                    throw new HttpException("Could not deserialize the response body.  Actual response:\n"
                                            + responseBody, 
                                            exception, 
                                            (int)status);
                }
            }

            // A 403 gets a fixed message, and the body is left out.
            if (status == HttpStatusCode.Forbidden)
            {
                throw new HttpException("You are not allowed to perform that operation", (int)status);
            }

            throw new HttpException("Error received from the server(" + status + "): " + responseBody, (int)status);
        }

        private async Task<T> BasicSend<T>(string path, HttpMethod method, CancellationToken? cancellationToken, object entity)
        {
            // A null entity sends no body at all, rather than the JSON text "null".
            var response = await this.DoSend(path, method, cancellationToken, entity == null ? null : this.SerializeEntity(entity)).ConfigureAwait(this.ContinueOnCapturedContext);
            return await this.DeserializeResponse<T>(response).ConfigureAwait(this.ContinueOnCapturedContext);
        }

        private async Task EmptySend(string path, HttpMethod method, CancellationToken? cancellationToken, object entity)
        {
            var response = await this.DoSend(path, method, cancellationToken, entity == null ? null : this.SerializeEntity(entity)).ConfigureAwait(this.ContinueOnCapturedContext);
            var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(this.ContinueOnCapturedContext);
            var status = response.StatusCode;

            // Success needs only a 200 or a 204. The body is read beforehand so that it can go
            // into the error message.
            if (status == HttpStatusCode.NoContent || status == HttpStatusCode.OK)
            {
                return;
            }

            if (status == HttpStatusCode.Forbidden)
            {
                throw new HttpException("You are not allowed to perform that operation", (int)status);
            }

            throw new HttpException("Error received from the server(" + status + "): " + responseBody, (int)status);
        }

        /// <summary>
        /// As in FileSend, only 200 and 204 count as success; any other status throws with the
        /// response body in the message.
        /// </summary>
        protected async Task<Stream> FileGet(string path, CancellationToken? cancellationToken)
        {
            var response = await this.DoSend(path, HttpMethod.Get, cancellationToken, null).ConfigureAwait(this.ContinueOnCapturedContext);
            var status = response.StatusCode;
            if (status != HttpStatusCode.NoContent && status != HttpStatusCode.OK)
            {
                // Unlike DeserializeResponse, this message leaves the status out of the text; the
                // status is only in the Status property.
                throw new HttpException("Error received from the server: " + await response.Content.ReadAsStringAsync().ConfigureAwait(this.ContinueOnCapturedContext), (int)status);
            }
            // Returns a stream over the body that SendAsync has already buffered.
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(this.ContinueOnCapturedContext);
        }

        protected async Task FileSend(string path, HttpMethod method, HttpContent content, CancellationToken? cancellationToken)
        {
            // The content is passed through as given, with no JSON serialization, so the caller
            // sets its own content type.
            var response = await this.DoSend(path, method, cancellationToken, content == null ? null : content).ConfigureAwait(this.ContinueOnCapturedContext);
            var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(this.ContinueOnCapturedContext);
            var status = response.StatusCode;

            if (status == HttpStatusCode.NoContent || status == HttpStatusCode.OK)
            {
                return;
            }

            // There is no separate 403 case here: a forbidden response gets this generic message
            // along with the body.
            throw new HttpException("Error received from the server: " + responseBody, (int)status);
        }

        /// <summary>
        /// A GET still carries a JSON body when an entity is given.
        /// </summary>
        protected Task<T> BasicGet<T>(string path, CancellationToken? cancellationToken = null, object entity = null)
        {
            return this.BasicSend<T>(path, HttpMethod.Get, cancellationToken, entity);
        }

        protected Task<T> BasicPut<T>(string path, CancellationToken? cancellationToken = null, object entity = null)
        {
            return this.BasicSend<T>(path, HttpMethod.Put, cancellationToken, entity);
        }

        protected async Task<T> BasicMultipart<T>(string path, string boundary, Stream multipartStream, CancellationToken? cancellationToken = null)
        {
            // The stream is sent with PUT as multipart/mixed. Nothing here writes or checks the
            // separators, so the stream must already use this boundary; a boundary of "xyz"
            // expects parts separated by "--xyz" lines.
            var content = new StreamContent(multipartStream);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("multipart/mixed");
            content.Headers.ContentType.Parameters.Add(new System.Net.Http.Headers.NameValueHeaderValue("boundary", boundary));
            var response = await this.DoSend(path, HttpMethod.Put, cancellationToken, content).ConfigureAwait(this.ContinueOnCapturedContext);
            return await this.DeserializeResponse<T>(response).ConfigureAwait(this.ContinueOnCapturedContext);
        }

        protected Task<T> BasicPost<T>(string path, CancellationToken? cancellationToken = null, object entity = null)
        {
            return this.BasicSend<T>(path, HttpMethod.Post, cancellationToken, entity);
        }

        /// <summary>
        /// Sends no body, and any body in a 200 response is discarded.
        /// </summary>
        protected Task EmptyGet(string path, CancellationToken? cancellationToken = null)
        {
            return this.EmptySend(path, HttpMethod.Get, cancellationToken, null);
        }

        protected Task EmptyPost(string path, CancellationToken? cancellationToken = null, object entity = null)
        {
            return this.EmptySend(path, HttpMethod.Post, cancellationToken, entity);
        }

        protected Task EmptyPut(string path, CancellationToken? cancellationToken = null, object entity = null)
        {
            return this.EmptySend(path, HttpMethod.Put, cancellationToken, entity);
        }

        protected Task EmptyDelete(string path, CancellationToken? cancellationToken = null, object entity = null)
        {
            return this.EmptySend(path, HttpMethod.Delete, cancellationToken, entity);
        }

        protected Task FilePost(string path, HttpContent content, CancellationToken? cancellationToken = null)
        {
            return this.FileSend(path, HttpMethod.Post, content, cancellationToken);
        }
    }
}
