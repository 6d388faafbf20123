/*
 * Shows alerts as the singleton implementation of HVU. The simpler N overloads fill in the
 * defaults kind ENB.I and duration 2000, then forward to the four-argument N, which shows the
 * title and message through DWAlertView.
 */
using System;
using Android.Webkit;
using Android.App;
using A;
using Android.Support.V7.App;
using Android.OS;
using Pelvedor.IoC;

namespace A
{
    [Pelvedor.IoC.ServiceRegistration(typeof(HVU), RegistrationType.Singleton)]
    [Pelvedor.Preserve(AllMembers = true)]
    sealed class DialogService : HVU
    {
        public DialogService()
        {
        }

        public void N(string title, string message)
        {
            this.N(title, message, ENB.I);
        }

        public void N(string title, string message, ENB kind)
        {
            this.N(title, message, kind, 2000);
        }

        public void N(string title, string message, int duration)
        {
            this.N(title, message, ENB.I, duration);
        }

        public void N(string title, string message, ENB kind, int duration)
        {
            ENB selected = kind;
            switch (selected)
            {
                case ENB.N: break;
                case ENB.U: break;
                case ENB.I: break;
            }
            Pelvedor.DWAlertView.Show(title, message);
        }

        /// <summary>
        /// Resolves the UI service from the default locator on every call and passes title,
        /// message, buttons, callback and false to it.
        /// </summary>
        public void N(string title, string message, System.Action<int> callback, params string[] buttons)
        {
            Pelvedor.Services.IUIService dialog = Pelvedor.IoC.ServiceLocator.Default.Resolve<Pelvedor.Services.IUIService>();
            dialog.O(title, message, buttons, callback, false);
        }
    }
}
