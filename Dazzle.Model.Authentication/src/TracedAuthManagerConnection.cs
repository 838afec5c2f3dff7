/*
 * Wraps an SDK Connection so that each call first writes a line to the AuthMan trace and then
 * forwards to the connection. When the wrapped connection is null, as in the shared Null instance,
 * each call only traces and then answers with null, false or AuthenticationResult.None. The
 * constructor subscribes to the connection's status event, and the handler re-raises it as this
 * wrapper's StatusChanged. Dispose detaches that handler before disposing the connection.
 */
using System;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Dazzle.DB;

namespace Dazzle.Model.Authentication
{
    /// <summary>
    /// Traces each call and forwards it to an SDK connection. Null stands for AuthManager that
    /// can't be reached: it traces and does nothing.
    /// </summary>
    public sealed class TracedAuthManagerConnection : IAuthManagerConnection
    {
        /// <summary>
        /// Because its connection is null, Dispose on this shared instance only writes a trace
        /// line, so disposing it more than once leaves it usable.
        /// </summary>
        public static readonly TracedAuthManagerConnection Null = new TracedAuthManagerConnection(null);

        readonly Connection connection;

        public TracedAuthManagerConnection(Connection connection)
        {
            this.connection = connection;
            if (connection != null)
            {
                connection.OnStatusChanged += OnConnectionStatusChanged;
            }
        }

        public event UIStatusChangeDelegate StatusChanged;

        void OnConnectionStatusChanged(object sender, UIStatusEventArgs eventargs)
        {
            Tracer.AuthMan.Trace("AuthManager window status {0}, handle {1}", eventargs.Status, eventargs.WindowHandle);
            // The SDK's event args are passed on unchanged; only the sender becomes this wrapper,
            // so subscribers never see the SDK connection.
            if (StatusChanged != null)
                StatusChanged(this, eventargs);
        }

        public void ClearAllCredentials()
        {
            Tracer.AuthMan.Trace("ClearAllCredentials");
            if (connection != null)
                connection.ClearAllCredentials();
        }

        public IAuthRequestContext CreateRequestContext(string url, string displayName, AuthenticationFlags authenticationFlags)
        {
            Tracer.AuthMan.Trace("CreateRequestContext({0}, {1}, {2})", url, displayName, authenticationFlags);
            return connection == null ? null : connection.CreateRequestContext(url, displayName, authenticationFlags);
        }

        public void LogOff()
        {
            Tracer.AuthMan.Trace("LogOff");
            if (connection != null)
                connection.LogOff();
        }

        public void LogOffAuthService(string authTokenServiceUrl)
        {
            Tracer.AuthMan.Trace("LogOffAuthService({0})", authTokenServiceUrl);
            if (connection != null)
                connection.LogOffAuthService(authTokenServiceUrl);
        }

        public bool IsLoggedOnToAuthService(string authTokenServiceUrl)
        {
            Tracer.AuthMan.Trace("IsLoggedOnToAuthService({0})", authTokenServiceUrl);
            // With no connection this answers false, so the Null instance reports being logged off
            // from every service.
            return connection != null && connection.IsLoggedOnToAuthService(authTokenServiceUrl);
        }

        public AuthenticationResult GenerateTrampolineUrl(string serviceUrl, AuthenticationFlags authenticationFlags, string optionalReferenceUrl, ref string outTrampolineUrl)
        {
            Tracer.AuthMan.Trace("GenerateTrampolineUrl({0}, {1}, {2})", serviceUrl, authenticationFlags, optionalReferenceUrl);
            // With no connection, outTrampolineUrl keeps whatever value the caller passed in, and
            // the result is None.
            return connection == null ? AuthenticationResult.None
                : connection.GenerateTrampolineUrl(serviceUrl, authenticationFlags, optionalReferenceUrl, ref outTrampolineUrl);
        }

        public void CancelAllCalls()
        {
            Tracer.AuthMan.Trace("CancelAllCalls");
            if (connection != null)
                connection.CancelAllCalls();
        }

        public IAMHttpRequest CreateAMHttpRequest()
        {
            Tracer.AuthMan.Trace("CreateAMHttpRequest");
            return connection == null ? null : connection.CreateAMHttpRequest();
        }

        public void Dispose()
        {
            Tracer.AuthMan.Trace("Dispose");
            if (connection != null)
            {
                // The handler is detached before the connection is disposed, which reverses the
                // constructor's order, so the wrapper's handler is no longer attached when the
                // connection goes.
                connection.OnStatusChanged -= OnConnectionStatusChanged;
                connection.Dispose();
            }
        }
    }
}
