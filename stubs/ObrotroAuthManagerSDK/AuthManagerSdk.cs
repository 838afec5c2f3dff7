// STAND-IN: this is not the native AuthManager SDK, nor the AuthManager service behind it; neither
// can be had here. It keeps the service's state (initialisation, logon per auth service) in this
// process, sends HTTP requests for real through System.Net, and logs on without credentials when a
// server answers 401. It offers only the members that the wrapper in
// Obrotro.DeliveryServices.Clients.AuthManager calls: "native" objects are unmanaged structs that
// hold a GCHandle to a managed object, results are AuthManagerResult numbers with 0 for OK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Threading;

namespace ObrotroAuthManagerSDK
{
    /// <summary>
    /// Result, status and flag numbers shared with the wrapper's enumerations.
    /// </summary>
    static class Codes
    {
        internal const int OK = 0, Aborted = 0xFFF7, IPCFailure = 0xFFF8, BadParameter = 0xFFFB;
        internal const int NotInitialised = 0xFFFD, AlreadyInitialised = 0xFFFE;
        internal const int HttpNameNotResolved = 0xFE7B, HttpCannotConnect = 0xFE7C, HttpTimeout = 0xFE7D;
        internal const int HttpServerCertificateNotTrusted = 0xFE7E, HttpRequestFailed = 0xFE7F;
        internal const int AuthLogonNotAllowed = 0xFEF8;
        internal const int LoggedOff = 0, LoggedOn = 1;
        internal const int AccessSucceeded = 0xD, LogonNotAllowed = 7;
        internal const uint Interactive = 1, AllowLogon = 2;
        internal const uint WindowShown = 1, WindowHidden = 2;
    }

    /// <summary>
    /// Allocates and frees the unmanaged structs whose first field is a GCHandle.
    /// </summary>
    static unsafe class Native
    {
        internal static T* Wrap<T>(object target) where T : unmanaged
        {
            T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
            *(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(target));
            return p;
        }

        internal static object Target(IntPtr handle)
        {
            return GCHandle.FromIntPtr(handle).Target;
        }

        internal static void Free(void* p)
        {
            GCHandle.FromIntPtr(*(IntPtr*)p).Free();
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    /// <summary>
    /// Entry points of the SDK, and the service's state that all connections of the process share.
    /// </summary>
    public static unsafe class ConnectionManager
    {
        static readonly object s_Lock = new object();
        static bool s_Initialised;
        // Uninitialize moves to a new generation; connections of an older one fail with IPCFailure.
        static int s_Generation;
        // Session token per auth service ("scheme://host:port") that is logged on.
        static readonly Dictionary<string, string> s_Sessions = new Dictionary<string, string>();
        static int s_LastWindowHandle = 0x10000;

        public static int Initialize()
        {
            lock (s_Lock)
            {
                if (s_Initialised)
                {
                    return Codes.AlreadyInitialised;
                }
                s_Initialised = true;
                return Codes.OK;
            }
        }

        public static int Uninitialize()
        {
            lock (s_Lock)
            {
                if (!s_Initialised)
                {
                    return Codes.NotInitialised;
                }
                s_Initialised = false;
                s_Generation++;
                return Codes.OK;
            }
        }

        public static int CreateConnection(string id, out IConnection* connection)
        {
            lock (s_Lock)
            {
                connection = null;
                if (!s_Initialised)
                {
                    return Codes.NotInitialised;
                }
                connection = Native.Wrap<IConnection>(new ServiceConnection(s_Generation));
                return Codes.OK;
            }
        }

        internal static bool IsCurrent(int generation)
        {
            lock (s_Lock)
            {
                return s_Initialised && generation == s_Generation;
            }
        }

        internal static string GetSession(string service)
        {
            lock (s_Lock)
            {
                string token;
                return s_Sessions.TryGetValue(service, out token) ? token : null;
            }
        }

        internal static void LogOn(string service)
        {
            lock (s_Lock)
            {
                s_Sessions[service] = Guid.NewGuid().ToString("N");
            }
        }

        internal static void LogOff(string service)
        {
            lock (s_Lock)
            {
                if (service == null)
                {
                    s_Sessions.Clear();
                }
                else
                {
                    s_Sessions.Remove(service);
                }
            }
        }

        internal static int NewWindowHandle()
        {
            return Interlocked.Increment(ref s_LastWindowHandle);
        }
    }

    /// <summary>
    /// The service's side of one connection.
    /// </summary>
    sealed unsafe class ServiceConnection
    {
        readonly int m_Generation;
        readonly List<HttpWebRequest> m_InFlight = new List<HttpWebRequest>();
        internal IStatusChangeCallback* m_pCallback;

        internal ServiceConnection(int generation)
        {
            m_Generation = generation;
        }

        internal int Check()
        {
            return ConnectionManager.IsCurrent(m_Generation) ? Codes.OK : Codes.IPCFailure;
        }

        /// <summary>
        /// The auth service of a URL: its scheme, host and port; null when the URL is not absolute.
        /// </summary>
        internal static string ServiceOf(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Scheme + "://" + uri.Host + ":" + uri.Port : null;
        }

        /// <summary>
        /// Logs on without credentials; an interactive logon shows and hides the logon window.
        /// </summary>
        internal void LogOn(string service, uint flags)
        {
            int window = ConnectionManager.NewWindowHandle();
            if ((flags & Codes.Interactive) != 0 && m_pCallback != null)
            {
                m_pCallback->Invoke(Codes.WindowShown, window);
            }
            ConnectionManager.LogOn(service);
            if ((flags & Codes.Interactive) != 0 && m_pCallback != null)
            {
                m_pCallback->Invoke(Codes.WindowHidden, window);
            }
        }

        internal int GenerateTrampolineUrl(string serviceUrl, uint flags, string referenceUrl, out int authResult, out string trampolineUrl)
        {
            authResult = Codes.LogonNotAllowed;
            trampolineUrl = null;
            string service = ServiceOf(serviceUrl);
            if (Check() != Codes.OK)
            {
                return Codes.IPCFailure;
            }
            if (service == null)
            {
                return Codes.BadParameter;
            }
            if (ConnectionManager.GetSession(service) == null)
            {
                if ((flags & Codes.AllowLogon) == 0)
                {
                    return Codes.OK;
                }
                LogOn(service, flags);
            }
            authResult = Codes.AccessSucceeded;
            trampolineUrl = service + "/trampoline?token=" + Guid.NewGuid().ToString("N")
                + (referenceUrl != null ? "&reference=" + Uri.EscapeDataString(referenceUrl) : "");
            return Codes.OK;
        }

        internal void CancelAllCalls()
        {
            lock (m_InFlight)
            {
                foreach (HttpWebRequest request in m_InFlight)
                {
                    request.Abort();
                }
            }
        }

        internal int Send(string method, string uri, string referenceUri, string userAgentSuffix, uint flags, int timeoutMilliseconds,
            string[] headers, byte[] body, out IAMHttpResponse* response, out AuthManagerException* exception)
        {
            response = null;
            exception = null;
            string service = ServiceOf(uri);
            if (Check() != Codes.OK)
            {
                return AuthManagerException.Fail(Codes.IPCFailure, "The connection to AuthManager is broken", 0, out exception);
            }
            if (service == null)
            {
                return AuthManagerException.Fail(Codes.BadParameter, "The URI is not absolute", 0, out exception);
            }
            Exchange exchange = new Exchange();
            try
            {
                HttpWebResponse answer = Perform(exchange, method, uri, referenceUri, userAgentSuffix, timeoutMilliseconds, headers, body, service);
                if (answer.StatusCode == HttpStatusCode.Unauthorized && ConnectionManager.GetSession(service) == null)
                {
                    answer.Close();
                    if ((flags & Codes.AllowLogon) == 0)
                    {
                        return AuthManagerException.Fail(Codes.AuthLogonNotAllowed, "The server asked for logon, which the request does not allow", 0, out exception);
                    }
                    LogOn(service, flags);
                    answer = Perform(exchange, method, uri, referenceUri, userAgentSuffix, timeoutMilliseconds, headers, body, service);
                }
                response = Native.Wrap<IAMHttpResponse>(new ServiceResponse(answer, exchange.m_Certificate));
                return Codes.OK;
            }
            catch (Exception e)
            {
                return exchange.Fail(e, out exception);
            }
        }

        HttpWebResponse Perform(Exchange exchange, string method, string uri, string referenceUri, string userAgentSuffix, int timeoutMilliseconds,
            string[] headers, byte[] body, string service)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Referer = referenceUri;
            request.UserAgent = "AuthManager " + userAgentSuffix;
            request.Timeout = timeoutMilliseconds;
            request.ReadWriteTimeout = timeoutMilliseconds;
            request.AutomaticDecompression = DecompressionMethods.None;
            request.ServerCertificateValidationCallback = exchange.Validate;
            foreach (string line in headers)
            {
                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                if (String.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    request.ContentType = value;
                }
                else if (String.Equals(name, "Accept", StringComparison.OrdinalIgnoreCase))
                {
                    request.Accept = value;
                }
                else
                {
                    request.Headers.Add(name, value);
                }
            }
            string token = ConnectionManager.GetSession(service);
            if (token != null)
            {
                request.Headers.Add("X-AuthManager-Session", token);
            }
            lock (m_InFlight)
            {
                m_InFlight.Add(request);
            }
            try
            {
                if (body != null)
                {
                    request.ContentLength = body.Length;
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        requestStream.Write(body, 0, body.Length);
                    }
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                return (HttpWebResponse)e.Response;
            }
            finally
            {
                lock (m_InFlight)
                {
                    m_InFlight.Remove(request);
                }
            }
        }
    }

    /// <summary>
    /// What TLS validation saw during one request, and the mapping of its failures to results.
    /// </summary>
    sealed unsafe class Exchange
    {
        internal SslPolicyErrors m_Errors;
        internal byte[] m_Certificate;

        internal bool Validate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
        {
            m_Errors = errors;
            m_Certificate = certificate != null ? certificate.GetRawCertData() : null;
            return errors == SslPolicyErrors.None;
        }

        internal int Fail(Exception e, out AuthManagerException* exception)
        {
            WebExceptionStatus status = e is WebException ? ((WebException)e).Status : WebExceptionStatus.UnknownError;
            int result = Codes.HttpRequestFailed;
            uint trust = 0;
            if (m_Errors != SslPolicyErrors.None)
            {
                result = Codes.HttpServerCertificateNotTrusted;
                trust = ((m_Errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0 ? 0x10u : 0)
                    | ((m_Errors & SslPolicyErrors.RemoteCertificateChainErrors) != 0 ? 0x8u : 0)
                    | ((m_Errors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0 ? 0x2u : 0);
            }
            else if (status == WebExceptionStatus.NameResolutionFailure)
            {
                result = Codes.HttpNameNotResolved;
            }
            else if (status == WebExceptionStatus.ConnectFailure)
            {
                result = Codes.HttpCannotConnect;
            }
            else if (status == WebExceptionStatus.Timeout)
            {
                result = Codes.HttpTimeout;
            }
            else if (status == WebExceptionStatus.RequestCanceled)
            {
                result = Codes.Aborted;
            }
            return AuthManagerException.Fail(result, e.Message, trust, out exception);
        }
    }

    /// <summary>
    /// A response from the server, its body read in chunks.
    /// </summary>
    sealed class ServiceResponse
    {
        internal readonly HttpWebResponse m_Response;
        internal readonly byte[] m_Certificate;
        Stream m_Body;

        internal ServiceResponse(HttpWebResponse response, byte[] certificate)
        {
            m_Response = response;
            m_Certificate = certificate;
        }

        internal Stream Body
        {
            get
            {
                return m_Body ?? (m_Body = m_Response.GetResponseStream());
            }
        }
    }

    public unsafe struct IConnection
    {
        IntPtr m_Target;

        ServiceConnection This
        {
            get
            {
                return (ServiceConnection)Native.Target(m_Target);
            }
        }

        public int SetStatusCallback(IStatusChangeCallback* callback)
        {
            This.m_pCallback = callback;
            return This.Check();
        }

        public int ClearAllCredentials()
        {
            return LogOffService(null);
        }

        public int LogOff()
        {
            return LogOffService(null);
        }

        public int LogOffAuthService(string url)
        {
            string service = ServiceConnection.ServiceOf(url);
            return service == null ? Codes.BadParameter : LogOffService(service);
        }

        int LogOffService(string service)
        {
            int result = This.Check();
            if (result == Codes.OK)
            {
                ConnectionManager.LogOff(service);
            }
            return result;
        }

        public int GetLogonStatus(string url, out int status)
        {
            string service = ServiceConnection.ServiceOf(url);
            status = service != null && ConnectionManager.GetSession(service) != null ? Codes.LoggedOn : Codes.LoggedOff;
            return This.Check() != Codes.OK ? Codes.IPCFailure : service == null ? Codes.BadParameter : Codes.OK;
        }

        public int CreateRequestContext(string url, string displayName, uint flags, out IRequestContext* context)
        {
            context = null;
            int result = This.Check() != Codes.OK ? Codes.IPCFailure : ServiceConnection.ServiceOf(url) == null ? Codes.BadParameter : Codes.OK;
            if (result == Codes.OK)
            {
                context = Native.Wrap<IRequestContext>(Tuple.Create(url, displayName, flags));
            }
            return result;
        }

        public int GenerateTrampolineUrl(string serviceUrl, uint flags, string referenceUrl, out int authResult, out string trampolineUrl)
        {
            return This.GenerateTrampolineUrl(serviceUrl, flags, referenceUrl, out authResult, out trampolineUrl);
        }

        public int CancelAllCalls()
        {
            This.CancelAllCalls();
            return This.Check();
        }

        public int CreateAMHttpRequest(out IAMHttpRequest* request)
        {
            request = null;
            int result = This.Check();
            if (result == Codes.OK)
            {
                request = Native.Wrap<IAMHttpRequest>(This);
            }
            return result;
        }

        public void Release()
        {
            This.m_pCallback = null;
            fixed (IConnection* self = &this)
            {
                Native.Free(self);
            }
        }
    }

    /// <summary>
    /// Native callback signature: window status (1 shown, 2 hidden) and the window's handle.
    /// </summary>
    public delegate void StatusChangeFunction(uint status, int windowHandle);

    /// <summary>
    /// The caller's status callback: a function pointer that the connection calls.
    /// </summary>
    public unsafe struct IStatusChangeCallback
    {
        IntPtr m_Function;

        public static IStatusChangeCallback* Create(IntPtr function)
        {
            IStatusChangeCallback* p = (IStatusChangeCallback*)Marshal.AllocHGlobal(sizeof(IStatusChangeCallback));
            p->m_Function = function;
            return p;
        }

        internal void Invoke(uint status, int windowHandle)
        {
            // Mono hands back the caller's own delegate for a pointer made from one, so call it dynamically.
            Marshal.GetDelegateForFunctionPointer(m_Function, typeof(StatusChangeFunction)).DynamicInvoke(status, windowHandle);
        }

        public void Release()
        {
            fixed (IStatusChangeCallback* self = &this)
            {
                Marshal.FreeHGlobal((IntPtr)self);
            }
        }
    }

    /// <summary>
    /// A request context: the URL, display name and flags it was made with.
    /// </summary>
    public unsafe struct IRequestContext
    {
        IntPtr m_Target;

        public void Release()
        {
            fixed (IRequestContext* self = &this)
            {
                Native.Free(self);
            }
        }
    }

    /// <summary>
    /// A VPN authorization context; nothing in the wrapper makes one.
    /// </summary>
    public unsafe struct IVpnAuthContext
    {
        IntPtr m_Target;

        public void Release()
        {
            fixed (IVpnAuthContext* self = &this)
            {
                Native.Free(self);
            }
        }
    }

    public unsafe struct IAMHttpRequest
    {
        IntPtr m_Target;

        public int Send(string method, string uri, string referenceUri, string userAgentSuffix, uint flags, int timeoutMilliseconds,
            string[] headers, byte[] body, out IAMHttpResponse* response, out AuthManagerException* exception)
        {
            return ((ServiceConnection)Native.Target(m_Target)).Send(method, uri, referenceUri, userAgentSuffix, flags, timeoutMilliseconds,
                headers, body, out response, out exception);
        }

        public void Release()
        {
            fixed (IAMHttpRequest* self = &this)
            {
                Native.Free(self);
            }
        }
    }

    public unsafe struct IAMHttpResponse
    {
        IntPtr m_Target;

        ServiceResponse This
        {
            get
            {
                return (ServiceResponse)Native.Target(m_Target);
            }
        }

        public int GetStatusCode()
        {
            return (int)This.m_Response.StatusCode;
        }

        public string GetReasonPhrase()
        {
            return This.m_Response.StatusDescription;
        }

        /// <summary>
        /// The response's header lines, "Name: value".
        /// </summary>
        public string[] GetHeaders()
        {
            WebHeaderCollection headers = This.m_Response.Headers;
            List<string> lines = new List<string>();
            for (int i = 0; i < headers.Count; i++)
            {
                foreach (string value in headers.GetValues(i))
                {
                    lines.Add(headers.GetKey(i) + ": " + value);
                }
            }
            return lines.ToArray();
        }

        /// <summary>
        /// The server certificate's bytes; null for plain HTTP.
        /// </summary>
        public byte[] GetServerCertificate()
        {
            return This.m_Certificate;
        }

        /// <summary>
        /// Reads the next chunk of the body; 0 bytes read once it has ended.
        /// </summary>
        public int ReadBody(byte[] buffer, int offset, int count, out int bytesRead, out AuthManagerException* exception)
        {
            exception = null;
            bytesRead = 0;
            try
            {
                bytesRead = This.Body.Read(buffer, offset, count);
                return Codes.OK;
            }
            catch (Exception e)
            {
                return new Exchange().Fail(e, out exception);
            }
        }

        public void Release()
        {
            This.m_Response.Close();
            fixed (IAMHttpResponse* self = &this)
            {
                Native.Free(self);
            }
        }
    }

    /// <summary>
    /// Native failure: result code and message. Every one is allocated as an HttpException, so that
    /// a pointer to it may be cast to any of the three.
    /// </summary>
    public unsafe struct AuthManagerException
    {
        public int result;
        public char* message;

        internal static int Fail(int result, string message, uint trustFailureFlags, out AuthManagerException* exception)
        {
            HttpException* p = (HttpException*)Marshal.AllocHGlobal(sizeof(HttpException));
            p->exception.result = result;
            p->exception.message = (char*)Marshal.StringToHGlobalUni(message);
            p->trustFailureFlags = trustFailureFlags;
            exception = &p->exception;
            return result;
        }

        public void Release()
        {
            Marshal.FreeHGlobal((IntPtr)message);
            fixed (AuthManagerException* self = &this)
            {
                Marshal.FreeHGlobal((IntPtr)self);
            }
        }
    }

    public struct AuthenticationException
    {
        public AuthManagerException exception;
    }

    public struct HttpException
    {
        public AuthManagerException exception;
        public uint trustFailureFlags;
    }

    /// <summary>
    /// Server information; nothing in the wrapper asks for it.
    /// </summary>
    public struct AMServerInfo
    {
        public uint serverType;
        public AMString logonPointUrl;
        public AMGatewayInfo gatewayInfo;
    }

    public struct AMGatewayInfo
    {
        public AMString pszGwFriendlyName;
        public uint authenticationMethod;
        public uint edition;
    }

    public unsafe struct AMString
    {
        public char* text;

        public char[] ToCharArray()
        {
            return new string(text).ToCharArray();
        }
    }
}
