using System;
using System.Collections.Generic;
using Foundation;

namespace Pelvedor.Services
{
    /// <summary>
    /// Service class for consuming shakes endpoints
    /// </summary>
    [Preserve(AllMembers = true)]
    internal interface IShakerService
    {
        /// <summary>
        /// Called by widget to prepare dataset on the shake manager
        /// </summary>
        /// <param name="widget">Current widget in build</param>
        void Prepare(ApplicationItem widget);

        /// <summary>
        /// Called by widget to configure service
        /// </summary>
        /// <param name="settings">Settings dictionary from widget</param>
        void Configure(PropertyBag settings);

        /// <summary>
        /// Start monitoring for shake messages
        /// </summary>
        void Startup();

        /// <summary>
        /// Stop monitoring for shake messages
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Confimr other device as partner
        /// </summary>
        /// <param name="other">User to confirm match with</param>
        void ConfirmShake(ShakeInfo other);

        /// <summary>
        /// Gets or sets a value indicating whether this instance is allowed.
        /// </summary>
        /// <value><c>true</c> if this instance is allowed; otherwise, <c>false</c>.</value>
        bool Allowed { get; set; }

        /// <summary>
        /// do not include the introduction anymore
        /// </summary>
        void CloseIntroduction();

        /// <summary>
        /// Sends the shake.
        /// </summary>
        void SendShake();

        /// <summary>
        /// Occurs when a shake has been sent to the server.
        /// </summary>
        event Action ShakeSent;

        #region Callback events

        /// <summary>
        /// Occurs when shake received.
        /// </summary>
        event Action<IEnumerable<ShakeInfo>> ShakeReceived;

        /// <summary>
        /// Occurs when shake confirmed.
        /// </summary>
        event Action<ShakeInfo> ShakeConfirmed;

        #endregion

        /// <summary>
        /// Gets the invitations.
        /// </summary>
        /// <value>The invitations.</value>
        List<ShakeInfo> Invitations { get; }
    }
}
