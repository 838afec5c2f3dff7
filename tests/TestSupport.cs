/*
 * Provides the local HTTP server and the trace capture the tests rely on, plus the assembly-wide
 * switch that runs tests one at a time. TestServer binds a loopback port, accepts requests on a
 * background thread, and serves each one on a pool thread with the caller's handler. Disposing it
 * closes the listener, which ends the accept loop. TraceCapture joins Trace.Listeners on
 * construction and leaves on disposal, keeping all text written in between for tests to search and
 * count.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// The SDK state and AuthManager's shared connection are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 and a free port that answers each request with the handler.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;

        public TestServer(Action<HttpListenerContext> handler)
        {
            // HttpListener prefixes must end with "/", so Url does too.
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // A background thread does not keep the test process alive.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContext blocks; once the listener closes it throws, and the thread
                        // exits here.
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    // A pool thread per request keeps a slow handler from stopping further
                    // requests from being accepted.
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            handler(context);
                            // Closing sends the response. Exceptions are swallowed so a failed
                            // handler or an aborted client cannot end the process.
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Answers 401 until the request carries the stand-in's session token.
        /// </summary>
        public static TestServer RequiringLogon()
        {
            // Only the presence of the session header decides between 401 and 200.
            return new TestServer(context => context.Response.StatusCode =
                context.Request.Headers["X-AuthManager-Session"] == null ? 401 : 200);
        }

        public static int FreePort()
        {
            // Port 0 lets the operating system choose a free port; stopping releases it so the
            // caller can bind it.
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// Collects what the tracer writes while it is in place.
    /// </summary>
    sealed class TraceCapture : TraceListener
    {
        readonly StringBuilder text = new StringBuilder();

        public TraceCapture()
        {
            Trace.Listeners.Add(this);
        }

        public string Text
        {
            get
            {
                // The lock guards the builder, since Write can be called from several threads.
                lock (text)
                {
                    return text.ToString();
                }
            }
        }

        public int Count(string part)
        {
            string all = Text;
            int count = 0;
            // The search restarts one character after each match, so overlapping matches count:
            // "aa" appears twice in "aaa".
            for (int at = all.IndexOf(part); at >= 0; at = all.IndexOf(part, at + 1))
            {
                count++;
            }
            return count;
        }

        public override void Write(string message)
        {
            lock (text)
            {
                text.Append(message);
            }
        }

        public override void WriteLine(string message)
        {
            Write(message + "\n");
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the listener keeps later trace output out of a disposed capture.
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
