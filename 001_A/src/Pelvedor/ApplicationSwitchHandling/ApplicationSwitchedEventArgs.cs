#region Using Directives

using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Pelvedor;
using Pelvedor.Framework;

#endregion

namespace Pelvedor.ApplicationSwitchHandling
{
	/// <summary>
	/// Represents the arguments of a switch from one application to another.
	/// </summary>
	internal sealed class ApplicationSwitchedEventArgs : EventArgs
	{
        private ApplicationInfo _oldApplication;

        private ApplicationInfo _newApplication;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSwitchedEventArgs"/> class.
        /// </summary>
        /// <param name="oldApplication">Old application.</param>
        /// <param name="newApplication">New application.</param>
        public ApplicationSwitchedEventArgs(ApplicationInfo oldApplication, ApplicationInfo newApplication)
		{
			OldApplication = oldApplication;
            NewApplication = newApplication;
		}

        /// <summary>
        /// Gets or sets the old application.
        /// </summary>
        /// <value>The old application.</value>
        internal ApplicationInfo OldApplication
        {
            get
            {
                return _oldApplication;
            }

            private set
            {
                _oldApplication = value;
            }
        }

        internal ApplicationInfo NewApplication { get => _newApplication; private set => _newApplication = value; }
    }
}
