/*
 * Tests ConnectionManager directly and the behaviour callers see through the shared connection:
 * initialisation errors, logon state as requests change it, the logoff methods, trampoline URLs,
 * UI status events, request contexts, and the converters from integer codes to enums. Servers from
 * TestServer.RequiringLogon answer 401 until a request carries a session header, so a 200 or a
 * true logon check shows that the connection logged on. The constructor initialises AuthManager so
 * that ConnectionManager is initialised too. A test that uninitialises restores it in finally, so
 * later tests still work.
 */
using System;
using System.Collections.Generic;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Dazzle.Model.Authentication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wrapper's connection jobs, through the connection a caller gets, on the stand-in.
    /// </summary>
    public class ConnectionTests
    {
        public ConnectionTests()
        {
            AuthManager.Initialise();
        }

        [Fact]
        public void InitializeTwiceAndCreateConnectionBeforeInitializeFail()
        {
            // ConnectionManager is already initialised here, and unlike AuthManager.Initialise a
            // second call throws AlreadyInitialised.
            Assert.Equal(ConnectionResult.AlreadyInitialised, Assert.Throws<ConnectionException>(() => ConnectionManager.Initialize()).ReasonForFailure);
            ConnectionManager.Uninitialize();
            try
            {
                // With nothing initialised, CreateConnection reports NotInitialised.
                Assert.Equal(ConnectionResult.NotInitialised, Assert.Throws<ConnectionException>(() => ConnectionManager.CreateConnection("test")).ReasonForFailure);
            }
            finally
            {
                // Restores initialisation so the shared connection and later tests keep working.
                ConnectionManager.Initialize();
            }
        }

        [Fact]
        public void RequestThatLogsOnChangesLogonStateUntilLogOff()
        {
            using (TestServer server = TestServer.RequiringLogon())
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            {
                // A fresh server starts with no session, so the check is false.
                Assert.False(connection.IsLoggedOnToAuthService(server.Url));
                using (IAMHttpRequest request = connection.CreateAMHttpRequest())
                {
                    request.Uri = new Uri(server.Url + "page");
                    // AllowLogon lets the request log on when the server answers 401; without it
                    // the request fails with AuthLogonNotAllowed, as HttpTests shows.
                    request.AuthenticationFlags = AuthenticationFlags.AllowLogon;
                    Assert.Equal(System.Net.HttpStatusCode.OK, request.GetResponse().StatusCode);
                }
                // Logon applies to the service, so a different path under the same server base
                // also reports logged on.
                Assert.True(connection.IsLoggedOnToAuthService(server.Url + "other"));

                // Ends the logon for this one service.
                connection.LogOffAuthService(server.Url);
                Assert.False(connection.IsLoggedOnToAuthService(server.Url));

                string url = null;
                // Each of these methods must end a logon made by GenerateTrampolineUrl with
                // AllowLogon. The loop logs on again before each one.
                foreach (Action logOff in new Action[] { connection.LogOff, connection.ClearAllCredentials })
                {
                    connection.GenerateTrampolineUrl(server.Url, AuthenticationFlags.AllowLogon, null, ref url);
                    Assert.True(connection.IsLoggedOnToAuthService(server.Url));
                    logOff();
                    Assert.False(connection.IsLoggedOnToAuthService(server.Url));
                }
            }
        }

        [Fact]
        public void CallOnConnectionOpenedBeforeUninitializeFailsWithIpcFailure()
        {
            // Uses a raw SDK Connection, which has no wrapper to reconnect it.
            using (Connection connection = ConnectionManager.CreateConnection("test"))
            {
                // The reset leaves this connection stale, so the call fails with IPCFailure, the
                // code the wrapper treats as reconnectable.
                ConnectionManager.Uninitialize();
                ConnectionManager.Initialize();
                Assert.Equal(ConnectionResult.IPCFailure,
                    Assert.Throws<ConnectionException>(() => connection.IsLoggedOnToAuthService("http://127.0.0.1/")).ReasonForFailure);
            }
        }

        [Fact]
        public void InteractiveLogonRaisesShownThenHiddenWithTheSharedConnectionAsSender()
        {
            List<UIStatusEventArgs> events = new List<UIStatusEventArgs>();
            List<object> senders = new List<object>();
            using (TestServer server = TestServer.RequiringLogon())
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            {
                // Records each sender so the test can check that events arrive with the connection
                // the caller holds, not some inner object.
                connection.StatusChanged += (sender, e) =>
                {
                    senders.Add(sender);
                    events.Add(e);
                };
                using (IAMHttpRequest request = connection.CreateAMHttpRequest())
                {
                    request.Uri = new Uri(server.Url);
                    // Interactive allows a logon window, which raises Shown and then Hidden.
                    request.AuthenticationFlags = AuthenticationFlags.AllowLogon | AuthenticationFlags.Interactive;
                    request.GetResponse();
                }
                Assert.All(senders, sender => Assert.Same(connection, sender));
            }
            // Checked after the connection is disposed; exactly these two events must have
            // arrived, in this order.
            Assert.Equal(new[] { WindowStatus.Shown, WindowStatus.Hidden }, events.ConvertAll(e => e.Status).ToArray());
            // The Shown event carries the logon window's handle.
            Assert.NotEqual(IntPtr.Zero, events[0].WindowHandle);
        }

        [Fact]
        public void TrampolineNeedsLogonOrAllowLogon()
        {
            using (TestServer server = TestServer.RequiringLogon())
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            {
                // The sentinel shows that a failing call leaves the ref argument untouched.
                string url = "unchanged";
                // Without AllowLogon and without a session, no URL can be generated.
                Assert.Equal(AuthenticationResult.LogonNotAllowed, connection.GenerateTrampolineUrl(server.Url, AuthenticationFlags.None, null, ref url));
                Assert.Equal("unchanged", url);

                Assert.Equal(AuthenticationResult.AccessSucceeded,
                    connection.GenerateTrampolineUrl(server.Url, AuthenticationFlags.AllowLogon, "http://reference/", ref url));
                // The generated URL starts with the service URL and carries the escaped reference
                // URL, for example "http%3A%2F%2Freference%2F".
                Assert.StartsWith(server.Url, url);
                Assert.Contains(Uri.EscapeDataString("http://reference/"), url);
                // Generating the trampoline URL also logs the connection on.
                Assert.True(connection.IsLoggedOnToAuthService(server.Url));
            }
        }

        [Fact]
        public void RequestContextForUrlAndBadParameterForRelativeUrl()
        {
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            {
                // An absolute URL gives a RequestContext, and the relative string below gives
                // BadParameter.
                using (IAuthRequestContext context = connection.CreateRequestContext("http://127.0.0.1/store", "Store", AuthenticationFlags.AllowLogon))
                {
                    Assert.IsType<RequestContext>(context);
                }
                Assert.Equal(ConnectionResult.BadParameter, Assert.Throws<ConnectionException>(
                    () => connection.CreateRequestContext("not a url", "Store", AuthenticationFlags.None)).ReasonForFailure);
            }
        }

        [Fact]
        public void UnknownCodesConvertToUnknownOrUnexpected()
        {
            // Codes outside the known sets, such as -1, 7 and 0x1234, map to Unknown or
            // Unexpected, while known codes map to their members.
            Assert.Equal(LogonStatus.Unknown, LogonStatusConverter.Convert(-1));
            Assert.Equal(LogonStatus.Unknown, LogonStatusConverter.Convert(7));
            Assert.Equal(LogonStatus.LoggedOnWithoutRoute, LogonStatusConverter.Convert(3));
            Assert.Equal(AuthenticationResult.Unknown, AuthenticationResultConverter.Convert(0x1234));
            Assert.Equal(AuthenticationResult.AccessSucceeded, AuthenticationResultConverter.Convert(0xD));
            Assert.Equal(ConnectionResult.Unexpected, ConnectionResultConverter.Convert(0x1234));
            Assert.Equal(ConnectionResult.IPCFailure, ConnectionResultConverter.Convert(0xFFF8));
            Assert.Equal(AuthManagerResult.Unexpected, new AuthManagerException(0x1234).Result);
        }
    }
}
