namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// Provides access to the <see cref="Obrotro.DeliveryServices.Clients.AuthManager.Connection"/> class.
    /// </summary>
    public class ConnectionManager
    {
        /// <summary>
        /// Private default constructor so that we stop developers from instantiating an instance of this class.
        /// </summary>
        private ConnectionManager() { }

        /// <summary>
        /// Initializes the AuthManager SDK; throws ConnectionException when it fails, e.g. AlreadyInitialised.
        /// </summary>
        public static void Initialize()
        {
            ThrowOnFailure(ObrotroAuthManagerSDK.ConnectionManager.Initialize());
        }

        /// <summary>
        /// Uninitializes the AuthManager SDK; connections opened before it fail with IPCFailure.
        /// </summary>
        public static void Uninitialize()
        {
            ThrowOnFailure(ObrotroAuthManagerSDK.ConnectionManager.Uninitialize());
        }

        /// <summary>
        /// Opens a new connection to AuthManager for the client named by id.
        /// </summary>
        public static unsafe Connection CreateConnection(string id)
        {
            ObrotroAuthManagerSDK.IConnection* pConnection;
            ThrowOnFailure(ObrotroAuthManagerSDK.ConnectionManager.CreateConnection(id, out pConnection));
            return new Connection(pConnection);
        }

        /// <summary>
        /// A code other than zero becomes a ConnectionException.
        /// </summary>
        internal static void ThrowOnFailure(int result)
        {
            if (result != 0)
            {
                throw new ConnectionException(result);
            }
        }
    }
}
