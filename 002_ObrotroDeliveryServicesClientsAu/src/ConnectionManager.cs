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
    }
}
