using System;

using Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal;

namespace Obrotro.DeliveryServices.Clients.AuthManager
{
    /// <summary>
    /// This delegate is used to get callback notifications for UI Status change.
    /// </summary>
    /// <param name="sender">Object that raised the event, which will always be the Connection object.</param>
    /// <param name="eventArgs">Event specific abouta UI status change.</param>
    public delegate void UIStatusChangeDelegate(object sender, UIStatusEventArgs eventArgs);
}
