/*
 * Declares what the Dazzle side can ask of an AuthManager connection: logon state and log-off, per
 * service or for all, request contexts, trampoline URLs, HTTP requests and cancelling pending
 * calls, with window status changes raised as an event.
 */
using System;
using Obrotro.DeliveryServices.Clients.AuthManager;

namespace Dazzle.Model.Authentication
{
    /// <summary>
    /// A connection to AuthManager as the Dazzle side uses it.
    /// </summary>
    public interface IAuthManagerConnection : IDisposable
    {
        event UIStatusChangeDelegate StatusChanged;

        void ClearAllCredentials();

        IAuthRequestContext CreateRequestContext(string url, string displayName, AuthenticationFlags authenticationFlags);

        void LogOff();

        void LogOffAuthService(string authTokenServiceUrl);

        bool IsLoggedOnToAuthService(string authTokenServiceUrl);

        AuthenticationResult GenerateTrampolineUrl(string serviceUrl, AuthenticationFlags authenticationFlags, string optionalReferenceUrl, ref string outTrampolineUrl);

        void CancelAllCalls();

        IAMHttpRequest CreateAMHttpRequest();
    }
}
