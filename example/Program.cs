/*
 * Drives one AuthManager connection from the command line for the URL given as the first argument.
 * It sends trace output to the console, initialises AuthManager, prints the logon state, sends a
 * GET that may log on, and prints the status, headers and body. It then prints the logon state
 * again, asks for a trampoline URL with no flags, logs off that URL's service and prints the state
 * a last time. The connection is disposed before Uninitialise runs, and the program returns 0 when
 * it gets to the end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using Obrotro.DeliveryServices.Clients.AuthManager;
using Dazzle.Model.Authentication;

namespace Example
{
    /// <summary>
    /// Uses the libraries as a caller does: one shared connection, an AM HTTP GET of the URL, logon
    /// state and a trampoline URL.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string url = args[0];
            // Trace is added before any call, because the Tracer writes through
            // System.Diagnostics.Trace; the wrapper's AuthMan lines therefore appear on the
            // console among the program's own output.
            Trace.Listeners.Add(new ConsoleTraceListener());
            AuthManager.Initialise();
            using (IAuthManagerConnection connection = AuthManager.CreateConnection())
            {
                connection.StatusChanged += (sender, e) => Console.WriteLine("StatusChanged: {0}, window {1}", e.Status, e.WindowHandle);
                Console.WriteLine("IsLoggedOnToAuthService: {0}", connection.IsLoggedOnToAuthService(url));
                using (IAMHttpRequest request = connection.CreateAMHttpRequest())
                {
                    request.Uri = new Uri(url);
                    request.AuthenticationFlags = AuthenticationFlags.AllowLogon | AuthenticationFlags.Interactive;
                    request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                    try
                    {
                        IAMHttpResponse response = request.GetResponse();
                        Console.WriteLine("Status: {0} {1}", (int)response.StatusCode, response.ReasonPhrase);
                        foreach (string header in response.Headers)
                        {
                            Console.WriteLine(header);
                        }
                        Console.WriteLine();
                        // The body is read to its end as text, using StreamReader's default UTF-8
                        // decoding with byte-order-mark detection.
                        Console.WriteLine(new StreamReader(response.GetResponseBodyStream()).ReadToEnd());
                    }
                    catch (AuthManagerException e)
                    {
                        // Only AuthManagerException is caught here, so the logon checks,
                        // trampoline call and log-off below still run after a failed request; any
                        // other exception ends the program.
                        Console.WriteLine("Request failed: {0} {1}: {2}", e.GetType().Name, e.Result, e.Message);
                    }
                }
                // This is checked again after the request, so the output shows whether the GET
                // changed the logon state for this URL's service.
                Console.WriteLine("IsLoggedOnToAuthService: {0}", connection.IsLoggedOnToAuthService(url));
                string trampolineUrl = null;
                // The variable needs a value because it is passed by ref; starting it at null
                // means the printout shows an empty URL if the call does not set it.
                AuthenticationResult result = connection.GenerateTrampolineUrl(url, AuthenticationFlags.None, null, ref trampolineUrl);
                Console.WriteLine("GenerateTrampolineUrl: {0} {1}", result, trampolineUrl);
                connection.LogOffAuthService(url);
                // This last check shows whether LogOffAuthService cleared the logon for this URL's
                // service.
                Console.WriteLine("IsLoggedOnToAuthService after LogOffAuthService: {0}", connection.IsLoggedOnToAuthService(url));
            }
            AuthManager.Uninitialise();
            return 0;
        }
    }
}
