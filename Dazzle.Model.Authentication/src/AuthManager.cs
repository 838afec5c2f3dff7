/*
 * AuthManager logs and swallows failures from the Auth Manager SDK's ConnectionManager when it
 * initialises or uninitialises. It also hands every caller the same process-wide
 * LazyInitAuthManagerConnection. Each CreateConnection call adds one to that wrapper's usage count
 * and each Dispose takes one away. The wrapper builds its inner
 * AutoReconnectingAuthManagerConnection only when a connection method is first called, and
 * disposes it when the count returns to zero. Every forwarding method and count change holds a
 * lock on the wrapper, so a call cannot overlap the inner connection being torn down.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Dazzle.DB;

namespace Dazzle.Model.Authentication
{
    /// <summary>
    /// Calls to the Authentication manager may be made on different threads.
    /// <para>
    /// For non-root scenarios it is best that all threads use the same connection and thus the
    /// same Authentication Manager process on the machine.
    /// </para>
    /// <para>
    /// The AutoReconnectingAuthManagerConnection will transparently reconnect and retry any
    /// actions after an IPC failure.  However, ConnectionManager.Uninitialize should be called
    /// in one place (AND only one place) to prevent IPC failures from within AuthManager or
    /// undesired reconnects.
    /// </para>
    /// </summary>
    public static class AuthManager
    {
        /// <summary>
        /// Exceptions are logged, not rethrown, so startup goes on even without Auth Manager, and
        /// the caller gets no sign that it failed.
        /// </summary>
        public static void Initialise()
        {
            try
            {
                Tracer.AuthMan.AOLogImportantInfo("Initialising AuthManager");
                ConnectionManager.Initialize();
            }
            catch (Exception e)
            {
                Tracer.AuthMan.Error(e,"The Auth Manager SDK {0} class failed to initialise. Possibly Auth Manager is not installed.",typeof(ConnectionManager));
            }
        }

        /// <summary>
        /// Failures are only logged, as in Initialise; the class summary asks for this to be called
        /// from one place only.
        /// </summary>
        public static void Uninitialise()
        {
            try
            {
                ConnectionManager.Uninitialize();
            }
            catch (Exception e)
            {
                Tracer.AuthMan.Error(e, "Failed to uninitialise " + typeof(ConnectionManager));
            }
        }


        /// <summary>
        /// The one wrapper handed to all callers; once created it is never replaced, even after its
        /// usage falls to zero.
        /// </summary>
        static LazyInitAuthManagerConnection sharedConnection;

        public static IAuthManagerConnection CreateConnection()
        {
            if (sharedConnection == null)
            {
                // Double-checked lazy init: the second check under the lock ensures
                // only one shared connection is created.
                lock (typeof(AuthManager))
                {
                    if (sharedConnection == null)
                    {
                        sharedConnection = new LazyInitAuthManagerConnection(()=> new AutoReconnectingAuthManagerConnection());
                    }
                }                
            }
            // Each call counts as one holder, so each returned reference must be disposed once;
            // for example, two calls give Usage 2, the first Dispose leaves 1, and only the second
            // disposes the inner connection.
            sharedConnection.IncreaseUsage();
            return sharedConnection;
        }

    }

    public class LazyInitAuthManagerConnection : IAuthManagerConnection
    {
        static int _id;

        readonly int id = _id++;
        readonly Func<IAuthManagerConnection> _internalCtor;
        IAuthManagerConnection _internal;

        public LazyInitAuthManagerConnection(Func<IAuthManagerConnection> internalCtor)
        {
            _internalCtor = internalCtor;
        }

        /// <summary>
        /// Builds the inner connection from the factory on first need; callers already hold
        /// lock(this), and Monitor locks are reentrant, so taking the lock again here does not
        /// block.
        /// </summary>
        void EnsureConnection()
        {
            if (_internal == null)
            {
                lock (this)
                {
                    if (_internal == null)
                    {
                        _internal = _internalCtor();
                        // This subscription is undone in DecreaseUsage before disposal, so a
                        // disposed inner connection no longer raises events through this wrapper.
                        _internal.StatusChanged += OnInternalStatusChanged; 
                    }
                }
            }

        }

        public event UIStatusChangeDelegate            StatusChanged;

        public void IncreaseUsage()
        {
            lock (this)
            {
                Usage++;
                Tracer.AuthMan.Trace("LazyInitAuthManagerConnection, IncreaseUsage Usage = {0}", Usage);
            }

        }
        public void DecreaseUsage()
        {
            lock (this)
            {
                Usage--;
                Tracer.AuthMan.Trace("LazyInitAuthManagerConnection, DecreaseUsage Usage = {0}", Usage);
                // If no method ran since the last teardown there is nothing to dispose; clearing
                // _internal lets the next method call rebuild it through EnsureConnection.
                if (Usage == 0 && _internal != null)
                {
                    _internal.StatusChanged -= OnInternalStatusChanged; 
                    _internal.Dispose();
                    _internal = null;

                }
            }
        }

        /// <summary>
        /// Re-raises with this wrapper as sender, so subscribers see the object they hold rather
        /// than the inner connection.
        /// </summary>
        void OnInternalStatusChanged(object sender, UIStatusEventArgs eventargs)
        {            
            if(StatusChanged != null)
                StatusChanged.Invoke(this,eventargs);

        }

        /// <summary>
        /// Number of outstanding holders from CreateConnection; changed only under lock(this).
        /// </summary>
        int Usage;

        /// <summary>
        /// Like the other forwarding methods, this holds the lock for both EnsureConnection and the
        /// call, so DecreaseUsage cannot dispose the inner connection halfway through.
        /// </summary>
        public void ClearAllCredentials()
        {
            lock (this)
            {
                EnsureConnection();
                _internal.ClearAllCredentials();
            }
        }

        public IAuthRequestContext CreateRequestContext(string url, string displayName, AuthenticationFlags authenticationFlags)
        {
            lock (this)
            {
                EnsureConnection();
                return _internal.CreateRequestContext(url, displayName, authenticationFlags);
            }
        }

        public void LogOff()
        {
            lock (this)
            {
                EnsureConnection();
                _internal.LogOff();
            }
        }

        public void LogOffAuthService(string authTokenServiceUrl)
        {
            lock (this)
            {
                EnsureConnection();
                _internal.LogOffAuthService(authTokenServiceUrl);
            }
        }

        public bool IsLoggedOnToAuthService(string authTokenServiceUrl)
        {
            lock (this)
            {
                EnsureConnection();
                return _internal.IsLoggedOnToAuthService(authTokenServiceUrl);
            }

        }

        public AuthenticationResult GenerateTrampolineUrl(string serviceUrl, AuthenticationFlags authenticationFlags, string optionalReferenceUrl, ref string outTrampolineUrl) 
        {
            lock (this)
            {
                EnsureConnection();
                return _internal.GenerateTrampolineUrl(serviceUrl, authenticationFlags, optionalReferenceUrl, ref outTrampolineUrl);
            }
        }

        /// <summary>
        /// Releases one usage only; the wrapper stays usable, and a later method call would build a
        /// fresh inner connection.
        /// </summary>
        public void Dispose()
        {
            DecreaseUsage();
        }

        public void CancelAllCalls()
        {
            lock (this)
            {
                EnsureConnection();
                _internal.CancelAllCalls();
            }

        }

        public IAMHttpRequest CreateAMHttpRequest()
        {
            lock (this)
            {
                EnsureConnection();
                return _internal.CreateAMHttpRequest();
            }
        }

    }

}
