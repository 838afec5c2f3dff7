/*
 * Carries one UI status notification from Connection's native callback to OnStatusChanged
 * handlers. It holds the status already mapped by WindowStatusConverter and the window handle
 * built from the native int, both fixed at construction and read-only.
 */
using System;


namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    public class UIStatusEventArgs : EventArgs
    {
        private WindowStatus m_WindowStatus;
        private IntPtr m_WindowHandle;

        internal UIStatusEventArgs(WindowStatus status, IntPtr windowHandle)
        {
            m_WindowStatus = status;
            m_WindowHandle = windowHandle;
        }

        /// <summary>
        /// Gets the status of the window.
        /// </summary>
        public WindowStatus Status
        {
            get
            {
                return m_WindowStatus;
            }
        }

        /// <summary>
        /// Gets the window handle.
        /// </summary>
        public IntPtr WindowHandle
        {
            get
            {
                return m_WindowHandle;
            }
        }
    }
}
