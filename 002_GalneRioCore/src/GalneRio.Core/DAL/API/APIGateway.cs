/*
 * Sends HTTP requests and returns the JSON response deserialized into T, or default(T) on failure.
 * The GET, POST and PUT entry points all go through SendAsync, which builds the URI and body once
 * and then, for each attempt, builds a fresh request with content type and headers and sends it
 * through one shared HttpClient. Transient status codes and exceptions are retried with a growing
 * delay, other failures return at once, and cancellation by the caller stops everything without a
 * retry.
 */
using GalneRio.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GalneRio.Core.DAL.API
{
    public class APIGateway
    {
        /// <summary>
        /// Used when the caller gives no content type or one that does not parse.
        /// </summary>
        private const string DEFAULT_CONTENT_TYPE = "application/json";
        /// <summary>
        /// In seconds, applied to each attempt rather than to the whole call; used when the
        /// caller's timeout is zero or negative.
        /// </summary>
        private const int DEFAULT_TIMEOUT_SECS = 100;
        /// <summary>
        /// Linear backoff base: the wait after attempt n is 100 × n ms, so 100 ms, then 200 ms.
        /// </summary>
        private const int RETRY_DELAY_MS = 100;

        /// <summary>
        /// The client's own timeout is infinite, so each attempt's deadline comes only from the
        /// linked token in SendAsync.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        #region http methods

        /// <summary>
        /// issue a GET request and return the deserialized response, or null when the call fails
        /// </summary>
        /// <typeparam name="T">response type</typeparam>
        /// <param name="requestParameters">base address, action uri, headers, timeout and retries</param>
        /// <returns></returns>
        public static async Task<T> HttpGet<T>(APIRequestParameters requestParameters)
        {
            // A GET never carries a body, even when bodyParameters is set.
            return await SendAsync<T>(HttpMethod.Get, requestParameters);
        }

        /// <summary>
        /// issue a POST request with the body parameters and return the deserialized response, or null when the call fails
        /// </summary>
        /// <typeparam name="T">response type</typeparam>
        /// <param name="requestParameters">base address, action uri, headers, body, timeout and retries</param>
        /// <returns></returns>
        public static async Task<T> HttpPost<T>(APIRequestParameters requestParameters)
        {
            return await SendAsync<T>(HttpMethod.Post, requestParameters);
        }

        /// <summary>
        /// issue a PUT request with the body parameters and return the deserialized response, or null when the call fails
        /// </summary>
        /// <typeparam name="T">response type</typeparam>
        /// <param name="requestParameters">base address, action uri, headers, body, timeout and retries</param>
        /// <returns></returns>
        public static async Task<T> HttpPut<T>(APIRequestParameters requestParameters)
        {
            return await SendAsync<T>(HttpMethod.Put, requestParameters);
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Tries are 1 + Retries, each bounded by its own timeout; the result is default(T) when
        /// the build fails, on a non-transient status, on cancellation or once the tries are used
        /// up.
        /// </summary>
        private static async Task<T> SendAsync<T>(HttpMethod method, APIRequestParameters requestParameters)
        {
            Uri requestUri;
            string body;
            // A URI or body that cannot be built is logged and gives default(T) without sending
            // anything.
            try
            {
                requestUri = GetRequestUri(requestParameters);
                body = await GetBody(requestParameters.bodyParameters);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format("APIGateway {0} {1}: {2}", method, requestParameters.actionUri, ex.Message));
                return default(T);
            }
            int timeout = requestParameters.timeout > 0 ? requestParameters.timeout : DEFAULT_TIMEOUT_SECS;
            // Retries counts extra attempts and a negative value counts as 0: Retries = 2 gives 3
            // tries.
            int tries = 1 + Math.Max(0, requestParameters.Retries);

            for (int attempt = 1; attempt <= tries; attempt++)
            {
                // A new linked source each time fires when either the caller cancels or this
                // attempt's timeout passes; a new request message is also needed, since HttpClient
                // will not send the same message twice.
                using (var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(requestParameters.cancelToken))
                using (var request = new HttpRequestMessage(method, requestUri))
                {
                    timeoutSource.CancelAfter(TimeSpan.FromSeconds(timeout));
                    try
                    {
                        if (body != null && method != HttpMethod.Get)
                        {
                            request.Content = new StringContent(body, Encoding.UTF8);
                            request.Content.Headers.ContentType = GetContentType(requestParameters.contentTypeHeader);
                        }
                        // Added after the content so that headers which belong to the content can
                        // be placed on it.
                        AddHeaders(request, requestParameters.headerParameters);

                        using (HttpResponseMessage response = await client.SendAsync(request, timeoutSource.Token))
                        {
                            // Read before the status check so a failed response's body can be
                            // logged.
                            string content = await response.Content.ReadAsStringAsync();
                            if (response.IsSuccessStatusCode)
                            {
                                //the request went through: a body that cannot be read is not sent again
                                try
                                {
                                    // An empty or whitespace body gives default(T) rather than an
                                    // error.
                                    return string.IsNullOrWhiteSpace(content) ? default(T) : JsonConvert.DeserializeObject<T>(content);
                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteLine(string.Format("APIGateway {0} {1}: {2}", method, requestUri, ex.Message));
                                    return default(T);
                                }
                            }

                            Debug.WriteLine(string.Format("APIGateway {0} {1}: {2} {3}", method, requestUri, (int)response.StatusCode, content));
                            // For example, 404 returns at once, while 503 or 429 moves on to the
                            // next attempt.
                            if (!IsTransient(response.StatusCode))
                            {
                                return default(T);
                            }
                        }
                    }
                    catch (Exception ex) when (!requestParameters.cancelToken.IsCancellationRequested)
                    {
                        Debug.WriteLine(string.Format("APIGateway {0} {1} (try {2} of {3}): {4}", method, requestUri, attempt, tries, ex.Message));
                    }
                    catch (Exception)
                    {
                        // The caller's token was cancelled, so the call stops without retrying.
                        return default(T);
                    }
                }

                // No wait follows the last attempt.
                if (attempt < tries)
                {
                    await Task.Delay(RETRY_DELAY_MS * attempt);
                }
            }

            // Reached only when every attempt failed in a retryable way.
            return default(T);
        }

        private static Uri GetRequestUri(APIRequestParameters requestParameters)
        {
            string actionUri = requestParameters.actionUri ?? string.Empty;
            Uri requestUri;

            // On Unix-like platforms a path that starts with "/" can parse as an absolute file
            // URI, so file URIs are treated as relative.
            if (!Uri.TryCreate(actionUri, UriKind.Absolute, out requestUri) || requestUri.Scheme == "file")
            {
                // A result that is not a valid URI throws UriFormatException, which SendAsync
                // catches.
                requestUri = new Uri((requestParameters.baseAddress ?? string.Empty).TrimEnd('/') + "/" + actionUri.TrimStart('/'));
            }

            if (requestParameters.requestParameters != null && requestParameters.requestParameters.Count > 0)
            {
                // Keys and values are escaped and a null value becomes empty: {a: "x y", b: null}
                // gives "a=x%20y&b=".
                string query = string.Join("&", requestParameters.requestParameters
                    .Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
                requestUri = new Uri(requestUri.ToString() + (string.IsNullOrEmpty(requestUri.Query) ? "?" : "&") + query);
            }

            return requestUri;
        }

        /// <summary>
        /// Strings pass through as already serialized, JTokens become compact JSON, HttpContent is
        /// read as text, and anything else goes through JsonConvert; null means no body.
        /// </summary>
        private static async Task<string> GetBody(object bodyParameters)
        {
            if (bodyParameters == null)
            {
                return null;
            }
            if (bodyParameters is string)
            {
                return (string)bodyParameters;
            }
            if (bodyParameters is JToken)
            {
                return ((JToken)bodyParameters).ToString(Formatting.None);
            }
            if (bodyParameters is HttpContent)
            {
                return await ((HttpContent)bodyParameters).ReadAsStringAsync();
            }
            return JsonConvert.SerializeObject(bodyParameters);
        }

        /// <summary>
        /// Falls back to application/json and adds charset utf-8 when none is given, matching the
        /// UTF-8 StringContent: "text/plain" becomes "text/plain; charset=utf-8".
        /// </summary>
        private static MediaTypeHeaderValue GetContentType(string contentTypeHeader)
        {
            MediaTypeHeaderValue contentType;
            if (string.IsNullOrEmpty(contentTypeHeader) || !MediaTypeHeaderValue.TryParse(contentTypeHeader, out contentType))
            {
                contentType = new MediaTypeHeaderValue(DEFAULT_CONTENT_TYPE);
            }
            if (contentType.CharSet == null)
            {
                contentType.CharSet = "utf-8";
            }
            return contentType;
        }

        /// <summary>
        /// Headers the request refuses, such as Content-Type, go on the content instead; without a
        /// body, as on a GET, they are dropped.
        /// </summary>
        private static void AddHeaders(HttpRequestMessage request, IDictionary<string, string> headerParameters)
        {
            if (headerParameters == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> header in headerParameters)
            {
                if (request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    continue;
                }
                //content headers (e.g. Content-Type) go with the body
                if (request.Content != null)
                {
                    // Replaces the value already set from contentTypeHeader instead of adding a
                    // second one.
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
        }

        private static bool IsTransient(HttpStatusCode statusCode)
        {
            // Server errors (5xx), 408 and 429 are treated as transient.
            return (int)statusCode >= 500 || statusCode == HttpStatusCode.RequestTimeout || (int)statusCode == 429;
        }

        #endregion
    }
}
