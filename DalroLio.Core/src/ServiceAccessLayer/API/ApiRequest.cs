using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace DalroLio.Core.ServiceAccessLayer.API
{
    /// <summary>
    /// The HTTP layer under every API class. Paths are joined to the base by plain concatenation;
    /// the user, session and two-factor tokens travel as headers on every request. Callbacks and
    /// error handlers run on the synchronization context of the caller (the UI thread in the app).
    /// </summary>
    public static class ApiRequest
    {
        public enum ApiType
        {
            DalroLio
        }

        private static readonly HttpClient _client = new HttpClient();

        public static string Username { get; set; }

        public static string Token { get; set; }

        public static string MfaToken { get; set; }

        /// <summary>
        /// The environment's base URL. While it is null, requests go to the default base: the
        /// BaseUrl app setting when present, else the live or test address by IS_LIVE.
        /// </summary>
        public static string BaseUrl { get; set; }

        public static bool IsLoggedIn => !string.IsNullOrEmpty(Token);

        /// <summary>
        /// Asked before every request; when it returns false it has already given the error
        /// handler its message and the request is not sent.
        /// </summary>
        public static Func<Func<Exception, string, bool>, bool> IsReachable { get; set; }

        private static string DefaultBaseUrl
        {
            get
            {
                var configured = ConfigurationManager.AppSettings?["BaseUrl"];
                if (!string.IsNullOrEmpty(configured))
                {
                    return configured;
                }
                return ServiceConstants.IS_LIVE ? ServiceConstants.DalroLio.BaseUrl : ServiceConstants.DalroLio.TestEnvironmentUrl;
            }
        }

        public static void GetAsync<T>(string url, Action<T> callback, Func<Exception, string, bool> errorHandler, ApiType apiType = ApiType.DalroLio)
        {
            Send("GET", url, null, callback, errorHandler, null);
        }

        public static Task<T> GetAsync<T>(string url, Func<Exception, string, bool> errorHandler, ApiType apiType)
        {
            if (!CheckReachable(errorHandler))
            {
                return Task.FromCanceled<T>(new CancellationToken(true));
            }
            return SendAsync<T>("GET", url, null, null);
        }

        /// <summary>
        /// Blocks until the answer is in; callback or error handler run on the calling thread.
        /// </summary>
        public static void GetSync(string url, Action<string> callback, Func<Exception, string, bool> errorHandler)
        {
            if (!CheckReachable(errorHandler))
            {
                return;
            }
            string result;
            try
            {
                result = Task.Run(() => SendAsync<string>("GET", url, null, null)).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                errorHandler(ex, ex.Message);
                return;
            }
            callback(result);
        }

        public static void PostAsync<T>(string url, object body, Action<T> callback, Func<Exception, string, bool> errorHandler,
            Dictionary<string, string> headers = null, ApiType apiType = ApiType.DalroLio)
        {
            Send("POST", url, body, callback, errorHandler, headers);
        }

        public static void PutAsync<T>(string url, Action<T> callback, Func<Exception, string, bool> errorHandler,
            Dictionary<string, string> headers = null, ApiType apiType = ApiType.DalroLio)
        {
            Send("PUT", url, null, callback, errorHandler, headers);
        }

        public static void DeleteAsync<T>(string url, Action<T> callback, Func<Exception, string, bool> errorHandler,
            Dictionary<string, string> headers = null, ApiType apiType = ApiType.DalroLio)
        {
            Send("DELETE", url, null, callback, errorHandler, headers);
        }

        /// <summary>
        /// Posts the file and its JSON details as one multipart form. The task does not fault on an
        /// HTTP error: the caller reads the status code.
        /// </summary>
        public static Task<HttpResponseMessage> UploadImageFile(string url, FileInfo file, StringContent details)
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(File.ReadAllBytes(file.FullName)), "file", file.Name);
            form.Add(details, "details");
            return _client.SendAsync(CreateRequest(HttpMethod.Post, url, form));
        }

        /// <summary>
        /// Gets the document's bytes; the document id is the last path segment.
        /// </summary>
        public static Task<HttpResponseMessage> DownloadImageFile(string url, int documentId, Func<Exception, string, bool> errorHandler)
        {
            if (!CheckReachable(errorHandler))
            {
                return Task.FromCanceled<HttpResponseMessage>(new CancellationToken(true));
            }
            return _client.SendAsync(CreateRequest(HttpMethod.Get, url + "/" + documentId, null));
        }

        /// <summary>
        /// Calls back with the same array, in the same order, once every task has succeeded; if
        /// any failed, the error handler gets the first failure instead.
        /// </summary>
        public static void ProcessTasks(Task[] tasks, Action<Task[]> onAllDone, Func<Exception, string, bool> errorHandler)
        {
            // WhenAll's first exception is the first failed task's, in array order.
            Deliver(Task.WhenAll(tasks), () => onAllDone(tasks), errorHandler);
        }

        private static bool CheckReachable(Func<Exception, string, bool> errorHandler)
        {
            return IsReachable == null || IsReachable(errorHandler);
        }

        private static void Send<T>(string method, string url, object body, Action<T> callback,
            Func<Exception, string, bool> errorHandler, Dictionary<string, string> headers)
        {
            if (!CheckReachable(errorHandler))
            {
                return;
            }
            var task = SendAsync<T>(method, url, body, headers);
            Deliver(task, () => callback(task.Result), errorHandler);
        }

        /// <summary>
        /// Once the task is done, posts the error handler (on a failure) or onSuccess to the caller's
        /// synchronization context. A cancelled task (an unreachable network, already reported)
        /// calls neither.
        /// </summary>
        private static void Deliver(Task task, Action onSuccess, Func<Exception, string, bool> errorHandler)
        {
            var context = SynchronizationContext.Current;
            task.ContinueWith(done =>
            {
                if (done.IsFaulted)
                {
                    var ex = done.Exception.InnerException;
                    Post(context, () => errorHandler(ex, ex.Message));
                }
                else if (!done.IsCanceled)
                {
                    Post(context, onSuccess);
                }
            }, TaskScheduler.Default);
        }

        private static async Task<T> SendAsync<T>(string method, string url, object body, Dictionary<string, string> headers)
        {
            var request = WebRequest.CreateHttp((BaseUrl ?? DefaultBaseUrl) + url);
            request.Method = method;
            foreach (var header in AllHeaders(headers))
            {
                request.Headers[header.Key] = header.Value;
            }
            if (body != null)
            {
                // A string body goes as it is (an empty string is an empty body); anything else as JSON.
                var text = body as string ?? JsonConvert.SerializeObject(body);
                var bytes = Encoding.UTF8.GetBytes(text);
                request.ContentType = body is string ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
                request.ContentLength = bytes.Length;
                using (var stream = await request.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    await stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                }
            }

            string result;
            try
            {
                using (var response = await request.GetResponseAsync().ConfigureAwait(false))
                {
                    result = ReadBody(response);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
            {
                // The server's message travels as the exception's message.
                var message = ReadBody(errorResponse);
                throw new WebException(string.IsNullOrEmpty(message) ? errorResponse.StatusDescription : message,
                    ex, WebExceptionStatus.ProtocolError, errorResponse);
            }
            catch (WebException ex)
            {
                // The status's name goes into the message, where the login screen looks for it.
                var status = (ex.InnerException as HttpRequestException)?.HttpRequestError switch
                {
                    HttpRequestError.ConnectionError => WebExceptionStatus.ConnectFailure,
                    HttpRequestError.NameResolutionError => WebExceptionStatus.NameResolutionFailure,
                    HttpRequestError.SecureConnectionError => WebExceptionStatus.TrustFailure,
                    _ => ex.Status
                };
                throw new WebException("Error: " + status + " (" + ex.Message + ")", ex, status, null);
            }

            if (typeof(T) == typeof(string))
            {
                return (T)(object)result;
            }
            return JsonConvert.DeserializeObject<T>(result);
        }

        private static string ReadBody(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> AllHeaders(Dictionary<string, string> headers)
        {
            var all = new Dictionary<string, string>
            {
                { "x-username", Username },
                { "x-token", Token },
                { "x-mfa-token", MfaToken }
            };
            return all.Concat(headers ?? new Dictionary<string, string>()).Where(header => header.Value != null);
        }

        private static HttpRequestMessage CreateRequest(HttpMethod method, string url, HttpContent content)
        {
            var request = new HttpRequestMessage(method, (BaseUrl ?? DefaultBaseUrl) + url) { Content = content };
            foreach (var header in AllHeaders(null))
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return request;
        }

        private static void Post(SynchronizationContext context, Action action)
        {
            if (context == null)
            {
                action();
            }
            else
            {
                context.Post(_ => action(), null);
            }
        }
    }
}
