/*
 * Drives IAMHttpRequest through the shared connection against local HttpListener servers. The
 * tests check what is sent (method, headers, body, referer, user-agent suffix) and what comes back
 * (status, reason phrase, headers, body). They also check that transport and logon failures become
 * typed exceptions with AuthManagerResult codes, that CancelAllCalls aborts a pending call, and
 * how Content-Encoding layers are decoded. Each server's handler runs on a pool thread, so tests
 * that need to see what arrived record it in captured locals or signal through events. The gzip
 * and deflate helpers build encoded bodies, which lets a test compare undecoded bytes exactly. The
 * last test checks StringEx.HyphenateCamelCaseWords.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;
using Dazzle.Model.Authentication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// AM HTTP requests through the shared connection against an HttpListener on 127.0.0.1.
    /// </summary>
    public class HttpTests
    {
        public HttpTests()
        {
            AuthManager.Initialise();
        }

        /// <summary>
        /// The GZipStream must be disposed before ToArray so that the final block and trailer are
        /// written; ToArray still works after the stream has closed the MemoryStream.
        /// </summary>
        static byte[] Gzip(string text)
        {
            MemoryStream compressed = new MemoryStream();
            using (GZipStream gzip = new GZipStream(compressed, CompressionMode.Compress))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            return compressed.ToArray();
        }

        /// <summary>
        /// Takes raw bytes so it can wrap the output of Gzip for the two-encoding test.
        /// </summary>
        static byte[] Deflate(byte[] bytes)
        {
            MemoryStream compressed = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(compressed, CompressionMode.Compress))
            {
                deflate.Write(bytes, 0, bytes.Length);
            }
            return compressed.ToArray();
        }

        /// <summary>
        /// Sets the exact length before writing the encoded body and names the encoding the client
        /// should undo.
        /// </summary>
        static void AnswerGzip(HttpListenerContext context, string text)
        {
            byte[] body = Gzip(text);
            context.Response.AddHeader("Content-Encoding", "gzip");
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// The caller owns the returned request and disposes it.
        /// </summary>
        static IAMHttpRequest CreateRequest(IAuthManagerConnection connection, string url)
        {
            IAMHttpRequest request = connection.CreateAMHttpRequest();
            request.Uri = new Uri(url);
            return request;
        }

        [Fact]
        public void PostWithHeaderAndBodyGetsGzipBodyDecoded()
        {
            string seen = null;
            // Flattens everything the server received into one string, which is compared once
            // GetResponse has returned.
            using (TestServer server = new TestServer(context =>
            {
                seen = context.Request.HttpMethod + " " + context.Request.ContentType + " " + context.Request.Headers["X-Test"] + " "
                    + new StreamReader(context.Request.InputStream).ReadToEnd() + " " + context.Request.Headers["Referer"] + " "
                    + context.Request.UserAgent.EndsWith("Tests/1");
                context.Response.StatusCode = 201;
                context.Response.AddHeader("X-Reply", "two");
                AnswerGzip(context, "created body");
            }))
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            using (IAMHttpRequest request = CreateRequest(connection, server.Url))
            {
                request.Method = "POST";
                request.ReferenceUri = new Uri("http://127.0.0.1/from");
                request.UserAgentSuffix = "Tests/1";
                request.AddHeader(HttpRequestHeader.ContentType, "text/plain");
                request.AddHeader("X-Test", "one");
                request.Body = Encoding.UTF8.GetBytes("request body");
                // With GZip enabled, the gzip body is decoded before it is read.
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                IAMHttpResponse response = request.GetResponse();

                // Each part in order: the method, content type, X-Test value, body, referer, and
                // the suffix check.
                Assert.Equal("POST text/plain one request body http://127.0.0.1/from True", seen);
                Assert.Equal(HttpStatusCode.Created, response.StatusCode);
                Assert.Equal("Created", response.ReasonPhrase);
                // The header lookup ignores case, so "x-reply" finds "X-Reply".
                Assert.Equal(new[] { "two" }, response.GetHeaderValues("x-reply"));
                Assert.Equal("created body", new StreamReader(response.GetResponseBodyStream()).ReadToEnd());
            }
        }

        [Fact]
        public void RefusedPortGivesHttpCannotConnect()
        {
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            using (IAMHttpRequest request = CreateRequest(connection, "http://127.0.0.1:" + TestServer.FreePort() + "/"))
            {
                HttpException e = Assert.Throws<HttpException>(() => request.GetResponse());
                Assert.Equal(AuthManagerResult.HttpCannotConnect, e.Result);
                Assert.False(String.IsNullOrEmpty(e.Message));
            }
        }

        [Fact]
        public void UnauthorizedWithoutAllowLogonGivesAuthLogonNotAllowed()
        {
            using (TestServer server = TestServer.RequiringLogon())
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            using (IAMHttpRequest request = CreateRequest(connection, server.Url))
            {
                // A 401 answer without AllowLogon becomes AuthLogonNotAllowed instead of a
                // response.
                AuthenticationException e = Assert.Throws<AuthenticationException>(() => request.GetResponse());
                Assert.Equal(AuthManagerResult.AuthLogonNotAllowed, e.Result);
                Assert.StartsWith("AuthManager needed to log the user on", e.Message);

                // DSAuthException keeps the result and prefixes the inner message.
                DSAuthException wrapped = new DSAuthException(AuthenticationResult.LogonNotAllowed, e);
                Assert.Equal(AuthenticationResult.LogonNotAllowed, wrapped.AuthenticationResult);
                Assert.Equal("Exception during authentication: " + e.Message, wrapped.Message);
            }
        }

        [Fact]
        public void CancelAllCallsEndsSlowRequestWithAborted()
        {
            // received shows the request has reached the server, and release holds the handler so
            // the call is still pending when it is cancelled.
            ManualResetEvent received = new ManualResetEvent(false);
            ManualResetEvent release = new ManualResetEvent(false);
            using (TestServer server = new TestServer(context =>
            {
                received.Set();
                // The wait is bounded so the handler thread ends even if release is never set.
                release.WaitOne(TimeSpan.FromSeconds(20));
            }))
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            using (IAMHttpRequest request = CreateRequest(connection, server.Url))
            {
                // GetResponse blocks, so it runs on another task while this thread cancels it.
                Task<IAMHttpResponse> call = Task.Run(() => request.GetResponse());
                Assert.True(received.WaitOne(TimeSpan.FromSeconds(10)));
                connection.CancelAllCalls();
                // GetResult rethrows the original exception rather than an AggregateException, and
                // ThrowsAny accepts subclasses.
                AuthManagerException e = Assert.ThrowsAny<AuthManagerException>(() => call.GetAwaiter().GetResult());
                // Lets the handler finish before the server is disposed.
                release.Set();
                Assert.Equal(AuthManagerResult.Aborted, e.Result);
            }
        }

        [Fact]
        public void ContentEncodingNotEnabledStopsDecoding()
        {
            using (TestServer server = new TestServer(context => AnswerGzip(context, "still compressed")))
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            using (IAMHttpRequest request = CreateRequest(connection, server.Url))
            {
                // Only Deflate is enabled, so the gzip body must pass through byte for byte.
                request.AutomaticDecompression = DecompressionMethods.Deflate;
                MemoryStream body = new MemoryStream();
                request.GetResponse().GetResponseBodyStream().CopyTo(body);
                Assert.Equal(Gzip("still compressed"), body.ToArray());
            }
        }

        [Fact]
        public void TwoContentEncodingsAreUndoneLastFirst()
        {
            using (TestServer server = new TestServer(context =>
            {
                // The header lists encodings in the order they were applied, so the client undoes
                // deflate first and then gzip.
                byte[] body = Deflate(Gzip("twice compressed"));
                context.Response.AddHeader("Content-Encoding", "gzip, deflate");
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }))
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            using (IAMHttpRequest request = CreateRequest(connection, server.Url))
            {
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                Assert.Equal("twice compressed", new StreamReader(request.GetResponse().GetResponseBodyStream()).ReadToEnd());
            }
        }

        [Fact]
        public void HyphenateCamelCaseWordsSplitsOnlyLowerToUpper()
        {
            // A hyphen goes only between a lowercase letter and the uppercase letter after it, so
            // "ETag" and "HTTPHeader" stay whole and "" stays empty.
            Assert.Equal("Content-Type", StringEx.HyphenateCamelCaseWords("ContentType"));
            Assert.Equal("If-Modified-Since", StringEx.HyphenateCamelCaseWords("IfModifiedSince"));
            Assert.Equal("ETag", StringEx.HyphenateCamelCaseWords("ETag"));
            Assert.Equal("HTTPHeader", StringEx.HyphenateCamelCaseWords("HTTPHeader"));
            Assert.Equal("", StringEx.HyphenateCamelCaseWords(""));
        }
    }
}
