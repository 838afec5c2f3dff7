/*
 * AutoReconnectingAuthManagerConnection wraps one Auth Manager SDK connection. When an operation
 * throws a ConnectionException whose reason is IPCFailure, it disposes that connection, builds a
 * new one and runs the operation once more. Any other ConnectionException goes straight to the
 * caller. New connections come from a factory. The default factory reads a retry count and a delay
 * from the registry, calls ConnectionManager.CreateConnection with an id taken from the process,
 * and waits between failed attempts. If every attempt fails it returns
 * TracedAuthManagerConnection.Null. Status events from the current connection are passed on with
 * this object as sender, and the handler moves to each replacement.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Dazzle.DB;
using Microsoft.Win32;
using AuthManagerFailureReason = Obrotro.DeliveryServices.Clients.AuthManager.ConnectionResult;

namespace Dazzle.Model.Authentication
{
    public sealed class AutoReconnectingAuthManagerConnection : IAuthManagerConnection
    {
        /// <summary>
        /// The live SDK connection, swapped only by DestroyConnection followed by
        /// CreateNewConnection.
        /// </summary>
        IAuthManagerConnection currentConnection;

        /// <summary>
        /// The constructor connects at once, so with the default factory it can block for retries ×
        /// delay seconds, for example 24 × 15 = 360 seconds.
        /// </summary>
        public AutoReconnectingAuthManagerConnection()
            : this(CreateTracedAuthManagerConnection)
        { }

        readonly Func<IAuthManagerConnection> createConnection;

        public AutoReconnectingAuthManagerConnection(Func<IAuthManagerConnection> createConnection)
        {
            this.createConnection = createConnection;
            CreateNewConnection();
        }

        /// <summary>
        /// Detaches the handler from the old connection first, so a replaced connection cannot keep
        /// raising events through this object.
        /// </summary>
        void CreateNewConnection()
        {
            lock(this)
            {                
                if (currentConnection !=null)
                {
                    // only the status event is forwarded
                    currentConnection.StatusChanged -=  OnStatusChanged;                                            
                }
                currentConnection = createConnection();
                // only the status event is forwarded
                currentConnection.StatusChanged            += OnStatusChanged;                

            }
        }

        void OnStatusChanged(object sender, UIStatusEventArgs eventargs)
        {
            if (StatusChanged != null)
                StatusChanged(this,eventargs);
        }

        static IAuthManagerConnection CreateTracedAuthManagerConnection()
        {
            string retriesValue = null;
            string delayValue = null;
            // Defaults give 25 attempts with 15 seconds between them when the registry key or its
            // values are missing.
            uint retries = 24;
            uint delayInSeconds = 15;

            // Retry count and delay may be overridden in the registry
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Obrotro\Dazzle", false))
                {
                    if (key != null)
                    {
                        // A value that is not a string or does not parse throws and is caught
                        // below, and anything not yet parsed keeps its default; "3" for retries
                        // with "x" for delay gives 3 retries at 15 seconds.
                        retriesValue = (string)key.GetValue("AuthManagerCreateConnectionRetries", null);
                        if (retriesValue != null)
                        {
                            retries = uint.Parse(retriesValue);
                        }

                        // The delay is read only when there will be retries, because with zero
                        // retries there is no sleep.
                        if (retries != 0)
                        {
                            delayValue = (string)key.GetValue("AuthManagerCreateConnectionRetryDelaySeconds", null);
                            if (delayValue != null)
                            {
                                delayInSeconds = uint.Parse(delayValue);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Tracer.AuthMan.Error(e, "ERROR.  Accessing AuthManagerCreateConnectionRetries registry key.");
            }


            //if retries = 0, create one connection attempt and then fall out of the retry loop
            //if retries = 1, create 1 + 1 connection attempts
            //if retries = maxuint, create maxuint + 1 connection attempts...
            Tracer.AuthMan.Trace("AuthManager retries: {0}. Seconds delay between retries: {1}.", retries.ToString(), delayInSeconds.ToString());
            for (uint i = 0; i < 1 + retries; i++)
            {
                try
                {
                    // Gives an id such as "app-1234", the process name and id joined by a hyphen,
                    // rebuilt on each attempt.
                    var id = MakeIDBasedOnProcess();
                    Tracer.AuthMan.Trace("Creating AuthManager connection.  Attempt {0}.", i.ToString());
                    var conn = ConnectionManager.CreateConnection(id);
                    Tracer.AuthMan.Trace(TraceKind.NamedEvent, "Successfully Created AuthManager connection");
                    return new TracedAuthManagerConnection(conn);
                }
                catch (Exception e)
                {
                    Tracer.AuthMan.Error(e,"The Auth Manager SDK {0} class threw an exception and did not provide a connection.", typeof(ConnectionManager));
                }

                //only delay if we are NOT on the last loop
                if (i < retries)
                {
                    // Converts to milliseconds, so the default 15 gives a 15000 ms sleep; with
                    // retries 2, attempts 0, 1 and 2 run, with sleeps only after 0 and 1.
                    Thread.Sleep((int) delayInSeconds * 1000);
                }
            }


            Tracer.AuthMan.Error("The Auth Manager SDK {0} class failed to return a connection. Possibly Auth Manager is not installed.", typeof(ConnectionManager));



            // no point passing null around, return the null connection object instead
            return TracedAuthManagerConnection.Null;
        }

        static string MakeIDBasedOnProcess()
        {
            var process = Process.GetCurrentProcess();
            return process.ProcessName + "-" + process.Id;
        }



        #pragma warning disable 67        
        public event UIStatusChangeDelegate StatusChanged;
        #pragma warning restore 67
        

        /// <summary>
        /// Errors are logged and ignored; the handler stays attached and the field is not cleared.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                try
                {
                    if (currentConnection != null)
                    {
                        currentConnection.Dispose();
                    }
                }
                catch (Exception e)
                {
                    Tracer.AuthMan.UninterestingError(e, "Dispose failed (ignore)");
                }

            }
        }

        public void ClearAllCredentials()
        {
            WithNewConnectionAndRetryOnIpcException(connection => connection.ClearAllCredentials());
        }

        /// <summary>
        /// The closure writes the result, so if the first attempt fails with IPCFailure, the
        /// retried call's context is what gets returned.
        /// </summary>
        public IAuthRequestContext  CreateRequestContext(string url, string displayName, AuthenticationFlags authenticationFlags)
        {
            IAuthRequestContext newContext = null;
            WithNewConnectionAndRetryOnIpcException(
                connection => 
                    newContext = connection.CreateRequestContext(url, displayName, authenticationFlags));
            return newContext;
        }

        public void LogOff()
        {
            WithNewConnectionAndRetryOnIpcException(connection => connection.LogOff());
        }

        public void LogOffAuthService(string authTokenServiceUrl)
        {
            WithNewConnectionAndRetryOnIpcException(connection => connection.LogOffAuthService(authTokenServiceUrl));
        }

        /// <summary>
        /// The retry is written out inline because it returns a value; a second failure on the new
        /// connection goes to the caller, so there is one retry at most.
        /// </summary>
        public bool IsLoggedOnToAuthService(string authTokenServiceUrl)
        {
            var loggedOn = false;
            try
            {
                loggedOn = currentConnection.IsLoggedOnToAuthService(authTokenServiceUrl);
            } 
            catch (ConnectionException exception)
            {
                if (exception.ReasonForFailure == AuthManagerFailureReason.IPCFailure)
                {
                    using (Tracer.AuthMan.Block("Attempting to replace connection and retry"))
                    {
                        DestroyConnection();
                        CreateNewConnection();
                        loggedOn =  currentConnection.IsLoggedOnToAuthService(authTokenServiceUrl);
                    }
                }
                else
                    throw;
            }
            return loggedOn;
        }

        public AuthenticationResult GenerateTrampolineUrl(string serviceUrl, AuthenticationFlags authenticationFlags, string optionalReferenceUrl, ref string outTrampolineUrl)
        {
            var result = default(AuthenticationResult); 
            try
            {
                result = currentConnection.GenerateTrampolineUrl(serviceUrl, authenticationFlags, optionalReferenceUrl, ref outTrampolineUrl);
            } 
            catch (ConnectionException exception)
            {
                if (exception.ReasonForFailure == AuthManagerFailureReason.IPCFailure)
                {
                    using (Tracer.AuthMan.Block("Attempting to replace connection and retry"))
                    {
                        DestroyConnection();
                        CreateNewConnection();
                        // The same ref argument is passed again, so only the retried call's write
                        // to outTrampolineUrl counts.
                        result = currentConnection.GenerateTrampolineUrl(serviceUrl, authenticationFlags, optionalReferenceUrl, ref outTrampolineUrl);
                    }
                }
                else
                    throw;
            }
            return result;
        }

        /// <summary>
        /// Makes one attempt on the current connection; on IPCFailure it replaces the connection
        /// and runs the action once more. Other ConnectionException reasons are rethrown, and other
        /// exception types are not caught.
        /// </summary>
        void WithNewConnectionAndRetryOnIpcException(Action<IAuthManagerConnection> action)
        {
            try
            {
                action(currentConnection);
            }
            catch (ConnectionException e)
            {
                if (e.ReasonForFailure == AuthManagerFailureReason.IPCFailure)
                {
                    ReplaceConnectionAndRetry(action);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The lock covers destroy, create and the retried action together, so other threads taking
        /// lock(this) cannot see the gap with no connection; the nested locks inside are reentrant.
        /// Creating a connection may sleep through the factory's retries while the lock is held.
        /// </summary>
        void ReplaceConnectionAndRetry(Action<IAuthManagerConnection> action)
        {
            using (Tracer.AuthMan.Block("Attempting to replace connection and retry"))
            {
                lock (this)
                {
                    DestroyConnection();
                    CreateNewConnection();
                    action(currentConnection);
                }
            }
        }

        /// <summary>
        /// Only ConnectionException from Dispose is logged and passed over, so the replacement can
        /// still go ahead; the handler is removed afterwards so the old connection stops
        /// forwarding.
        /// </summary>
        void DestroyConnection()
        {
            lock (this)
            {
                try
                {
                    currentConnection.Dispose();
                }
                catch (ConnectionException e)
                {
                    Tracer.AuthMan.Error(e, "AuthManager connection dispose failed");
                }

                if (currentConnection != null)
                {
                    currentConnection.StatusChanged -= OnStatusChanged;
                    currentConnection = null;
                }
            }
        }

        public void CancelAllCalls()
        {
            WithNewConnectionAndRetryOnIpcException(connection => connection.CancelAllCalls());
        }

        public IAMHttpRequest CreateAMHttpRequest()
        {
            try
            {
                return currentConnection.CreateAMHttpRequest();
            } catch (ConnectionException exception)
            {
                if (exception.ReasonForFailure == AuthManagerFailureReason.IPCFailure)
                {
                    // The empty action only replaces the connection under the lock; the request is
                    // then made again on the new connection, outside that lock.
                    ReplaceConnectionAndRetry(_ => { });
                    return currentConnection.CreateAMHttpRequest();
                }
                throw;
            }           
        }
    }
}
