/*
 * Shows messages as alerts. The shorter ShowMessage overloads fill in MessageType.Messagebox and a
 * 2000 timeout and pass everything on to the four-argument form, which shows a DWAlertView with
 * the title and message. The overload that takes buttons and a callback resolves IUIService
 * instead.
 */
using System;
using Pelvedor.IoC;

namespace Pelvedor.Services
{
	[IoC.ServiceRegistration(typeof(IMessageService), RegistrationType.Singleton)]
    [MonoTouch.Foundation.Preserve(AllMembers = true)]
    class MessageService : IMessageService
    {
        public void ShowMessage(string title, string message)
        {
            ShowMessage(title, message, MessageType.Messagebox);
        }

        public void ShowMessage(string title, string message, MessageType messageType)
        {
            ShowMessage(title, message, messageType, 2000);
        }
            
        public void ShowMessage(string title, string message, int timeout)
        { 
            ShowMessage(title, message, MessageType.Messagebox, timeout);
        }

        public void ShowMessage(string title, string message, MessageType messageType, int timeout)
        {
            DWAlertView.Show(title, message);
        }

        public void ShowMessage(string title, string message, Action<int> callBack, params string[] buttons)
        {				
            // The callback gets an int from IUIService.ShowAlertMessage, and the final false is
            // passed through unchanged.
            ServiceLocator.Default.Resolve<IUIService>().ShowAlertMessage(title, message, buttons, callBack, false);
        }
    }
}
