using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
    /// <summary>
    /// The licence-server protocol: the token a client holds, the request kinds, and the HTTPS
    /// call that sends one request to https://host:port/v2 with a JSON body.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Client
    {
        /// <summary>Valid(token text), Invalid(why authentication failed) or Unrequested.</summary>
        [Serializable]
        public class Token
        {
            internal readonly int _tag;

            internal Token(int tag) => _tag = tag;

            public static Token NewValid(string item) => new Valid(item);

            public static Token NewInvalid(Exception item) => new Invalid(item);

            public static Token Unrequested { get; } = new Token(2);

            public bool IsValid => _tag == 0;

            public bool IsInvalid => _tag == 1;

            public bool IsUnrequested => _tag == 2;

            [Serializable]
            public class Valid : Token
            {
                internal Valid(string item) : base(0) => Item = item;

                public string Item { get; }
            }

            [Serializable]
            public class Invalid : Token
            {
                internal Invalid(Exception item) : base(1) => Item = item;

                public Exception Item { get; }
            }
        }

        /// <summary>The HTTP method of one request and its JSON body, if it has one.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class HttpRequestData
        {
            public HttpRequestData(string method, FSharpOption<string> body)
            {
                this.method = method;
                this.body = body;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string method { get; }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public FSharpOption<string> body { get; }
        }

        /// <summary>
        /// One request to the licence server. Each kind knows the path under the base URL and the
        /// data it sends.
        /// </summary>
        [Serializable]
        public sealed class RequestType
        {
            internal RequestType(string path, HttpRequestData data)
            {
                Path = path;
                Data = data;
            }

            internal string Path { get; }

            internal HttpRequestData Data { get; }

            public static RequestType NewAuthentication(string clientName) => new RequestType("/authenticate", post(MapModule.OfArray(new[] { Tuple.Create("clientName", clientName) })));

            public static RequestType QueryMessage { get; } = new RequestType("/querymessage", get);

            public static RequestType ServerInfo { get; } = new RequestType("/serverinfo", get);

            public static RequestType LicenseInfo { get; } = new RequestType("/licenseinfo", get);

            public static RequestType LicenseSummary { get; } = new RequestType("/licensesummary", get);

            public static RequestType NewCheckOut(CheckOutRequest request) => new RequestType("/checkout", post(request));

            public static RequestType NewUpdateLicense(string license) => new RequestType("/updatelicense", post(MapModule.OfArray(new[] { Tuple.Create("license", license) })));

            public static RequestType Logs { get; } = new RequestType("/logs", get);

            public static RequestType NewPulse(bool keepAlive) => new RequestType("/pulse", post(MapModule.OfArray(new[] { Tuple.Create("keepAlive", keepAlive) })));

            private static HttpRequestData get => new HttpRequestData("GET", null);

            private static HttpRequestData post<T>(T body) => new HttpRequestData("POST", FSharpOption<string>.Some(FSharp.Json.Json.serialize(body)));
        }

        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Sends one request and yields the reply body. A Valid token goes along as a bearer
        /// token. A refused connection, a failed TLS handshake or a reply other than 2xx throws.
        /// </summary>
        public static FSharpAsync<string> httpRequestString(string url, HttpRequestData data, Token token)
        {
            // The request starts when the async runs; its failure (or a timeout) is passed on as
            // thrown, not wrapped in the task's AggregateException.
            return FSharpAsync.FromContinuations(FSharpFunc<Tuple<FSharpFunc<string, Unit>, FSharpFunc<Exception, Unit>, FSharpFunc<OperationCanceledException, Unit>>, Unit>.FromConverter(continuations =>
            {
                send(url, data, token).ContinueWith(task => task.Status == TaskStatus.RanToCompletion ? continuations.Item1.Invoke(task.Result) : continuations.Item2.Invoke(task.Exception?.InnerException ?? new TaskCanceledException(task)));
                return null;
            }));
        }

        private static async Task<string> send(string url, HttpRequestData data, Token token)
        {
            using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(data.method), url);
            if (token.IsValid)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", ((Token.Valid)token).Item);
            }
            if (data.body != null)
            {
                request.Content = new StringContent(data.body.Value, Encoding.UTF8, "application/json");
            }
            using HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Runs one request through requestFunc at baseUrl plus the request's path. Whatever the
        /// request throws, at once or while it runs, comes back as an Error carrying it as the
        /// inner exception.
        /// </summary>
        public static FSharpAsync<FSharpResult<string, Exception>> tryRequest(FSharpFunc<string, FSharpFunc<HttpRequestData, FSharpFunc<Token, FSharpAsync<string>>>> requestFunc, string baseUrl, RequestType requestType, Token token)
        {
            string url = baseUrl + requestType.Path;
            FSharpAsync<string> request = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<string>>.FromConverter(_ => FSharpFunc<string, HttpRequestData>.InvokeFast(requestFunc, url, requestType.Data, token)));
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(FSharpAsync.Catch(request), FSharpFunc<FSharpChoice<string, Exception>, FSharpAsync<FSharpResult<string, Exception>>>.FromConverter(outcome =>
                ExtraTopLevelOperators.DefaultAsyncBuilder.Return(outcome is FSharpChoice<string, Exception>.Choice1Of2 reply
                    ? FSharpResult<string, Exception>.NewOk(reply.Item)
                    : FSharpResult<string, Exception>.NewError(new ApplicationException(string.Format("Request to '{0}' failed", url), ((FSharpChoice<string, Exception>.Choice2Of2)outcome).Item)))));
        }
    }
}
