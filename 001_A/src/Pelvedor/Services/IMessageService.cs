using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// Dropdown is the first member, so it is the value of default(MessageType).
    /// </summary>
    internal enum MessageType
    {
        /// <summary>
        /// Message is displayed using the Android Styles.Dropdown
        /// TopDropDown in the top.
        /// </summary>
        Dropdown,

        /// <summary>
        /// Message/alert will be displayed on top of the current
        /// application.
        /// </summary>
        Alert,

        /// <summary>
        /// Message will be displayed using the build-in message
        /// message functionality.
        /// </summary>
        Messagebox
    }

    internal partial interface IMessageService
    {
        void ShowMessage(string title, string message);

        void ShowMessage(string title, string message, MessageType messageType);

        void ShowMessage(string title, string message, int timeout);

        void ShowMessage(string title, string message, MessageType messageType, int timeout);

        /// <summary>
        /// buttons is params, so it may be empty. A call with only title and message binds to the
        /// two-string overload.
        /// </summary>
        void ShowMessage(string title, string message, Action<int> callBack, params string[] buttons);
    }
}
