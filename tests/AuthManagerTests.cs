/*
 * Tests AuthManager's static start and stop and the connection it hands out. Most checks count
 * phrases in the trace text that TraceCapture collects. A repeated Initialise or Uninitialise is
 * expected to trace a failure rather than throw, which is what lets every test constructor call
 * Initialise safely. Connections are expected to be shared until the last holder disposes. Tests
 * break the underlying connection with ConnectionManager.Uninitialize and Initialize and expect
 * the wrapper to replace it and retry. With registry-configured retries and AuthManager
 * uninitialised, the connection is expected to fall back to one that answers with defaults.
 */
using System;
using Microsoft.Win32;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Dazzle.Model.Authentication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Dazzle side: AuthManager's start and stop, and its shared, auto-reconnecting connection.
    /// </summary>
    public class AuthManagerTests
    {
        /// <summary>
        /// Any well-formed absolute URL serves here; the tests check return values and trace
        /// counts, not served content.
        /// </summary>
        const string Url = "http://127.0.0.1/service";

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and restores
        /// the initialised state after a test that uninitialised.
        /// </summary>
        public AuthManagerTests()
        {
            AuthManager.Initialise();
        }

        [Fact]
        public void InitialiseAndUninitialiseTwiceTraceInsteadOfThrowing()
        {
            using (TraceCapture trace = new TraceCapture())
            {
                // The constructor has already initialised, so this call must only add one "failed
                // to initialise" line.
                AuthManager.Initialise();
                Assert.Contains("failed to initialise", trace.Text);
                // The first call succeeds; the second has nothing left to undo and must trace
                // "Failed to uninitialise".
                AuthManager.Uninitialise();
                AuthManager.Uninitialise();
                Assert.Contains("Failed to uninitialise", trace.Text);
                // Initialising from the uninitialised state succeeds, so the failure count stays
                // at 1.
                AuthManager.Initialise();
                Assert.Equal(1, trace.Count("failed to initialise"));
            }
        }

        [Fact]
        public void CallersShareOneConnectionUntilTheLastDispose()
        {
            using (TraceCapture trace = new TraceCapture())
            {
                IAuthManagerConnection first = AuthManager.CreateConnection();
                IAuthManagerConnection second = AuthManager.CreateConnection();
                // Both callers hold one shared object rather than two connections.
                Assert.Same(first, second);
                first.IsLoggedOnToAuthService(Url);
                second.IsLoggedOnToAuthService(Url);
                // Dropping one holder keeps the connection alive, so the next call creates nothing
                // and the creation count stays at 1.
                first.Dispose();
                second.IsLoggedOnToAuthService(Url);
                Assert.Equal(1, trace.Count("Successfully Created AuthManager connection"));
                second.Dispose();

                // Once the last holder has disposed, a new connection is built, which raises the
                // creation count to 2.
                using (IAuthManagerConnection third = AuthManager.CreateConnection())
                {
                    third.IsLoggedOnToAuthService(Url);
                }
                Assert.Equal(2, trace.Count("Successfully Created AuthManager connection"));
            }
        }

        [Fact]
        public void CallAfterUninitializeReconnectsAndAnswers()
        {
            using (TraceCapture trace = new TraceCapture())
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            {
                // Creates the real connection first, so each reset in the loop breaks a live one.
                connection.IsLoggedOnToAuthService(Url);
                string trampolineUrl = null;
                // One call for each kind of wrapper method; each must recover from a stale
                // connection.
                Action[] calls =
                {
                    () => Assert.False(connection.IsLoggedOnToAuthService(Url)),
                    () => connection.LogOff(),
                    () => connection.CreateAMHttpRequest().Dispose(),
                    () => connection.GenerateTrampolineUrl(Url, AuthenticationFlags.None, null, ref trampolineUrl),
                };
                foreach (Action call in calls)
                {
                    // This reset leaves the held connection stale: its next call fails with
                    // IPCFailure, as ConnectionTests shows.
                    ConnectionManager.Uninitialize();
                    ConnectionManager.Initialize();
                    call();
                }
                // Four calls give four replace-and-retry traces. The five creations are the first
                // one plus one per retry.
                Assert.Equal(4, trace.Count("Start: Attempting to replace connection and retry"));
                Assert.Equal(5, trace.Count("Successfully Created AuthManager connection"));
            }
        }

        [Fact]
        public void WithoutTheSdkTheFirstCallFallsBackToTheNullConnectionAfterTheRetries()
        {
            // Creating a key under HKLM needs write access to the local machine hive; the retry
            // settings are read from here as strings.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Obrotro\Dazzle"))
            using (TraceCapture trace = new TraceCapture())
            {
                // A retry count of 1 means two attempts, which matches the two "Creating" traces
                // checked below. The one-second delay keeps the test short.
                key.SetValue("AuthManagerCreateConnectionRetries", "1");
                key.SetValue("AuthManagerCreateConnectionRetryDelaySeconds", "1");
                // With AuthManager uninitialised, every attempt to create the real connection is
                // expected to fail.
                AuthManager.Uninitialise();
                try
                {
                    using (IAuthManagerConnection connection = AuthManager.CreateConnection())
                    {
                        // The fallback answers false and null instead of throwing.
                        Assert.False(connection.IsLoggedOnToAuthService(Url));
                        Assert.Null(connection.CreateAMHttpRequest());
                    }
                    Assert.Equal(2, trace.Count("Creating AuthManager connection."));
                    Assert.Contains("failed to return a connection", trace.Text);
                }
                finally
                {
                    // Removing the values and reinitialising keeps later tests, which run one at a
                    // time, on the defaults.
                    key.DeleteValue("AuthManagerCreateConnectionRetries");
                    key.DeleteValue("AuthManagerCreateConnectionRetryDelaySeconds");
                    AuthManager.Initialise();
                }
            }
        }

        /// <summary>
        /// Builds the auto-reconnecting wrapper directly, with a factory that wraps a raw SDK
        /// connection in tracing.
        /// </summary>
        [Fact]
        public void FailureOtherThanIpcFailureReachesTheCaller()
        {
            using (TraceCapture trace = new TraceCapture())
            using (AutoReconnectingAuthManagerConnection connection = new AutoReconnectingAuthManagerConnection(
                () => new TracedAuthManagerConnection(ConnectionManager.CreateConnection("test"))))
            {
                // BadParameter is not an IPC failure, so the wrapper must rethrow it without
                // replacing the connection, and no "replace connection" text appears.
                ConnectionException e = Assert.Throws<ConnectionException>(() => connection.LogOffAuthService("not a url"));
                Assert.Equal(ConnectionResult.BadParameter, e.ReasonForFailure);
                Assert.DoesNotContain("replace connection", trace.Text);
            }
        }
    }
}
