/*
 * Carries the application active before and after an execution. RuntimeState listens for this
 * event and tears down its cached state when the two differ.
 */
using System;

namespace Pelvedor
{
    ///<summary>
    ///Provides data for an <see cref="RuntimeManager.ApplicationExecuted"/> event.
    ///</summary>
    sealed class ApplicationExecutedEventArgs : EventArgs
    {
        private ApplicationInfo _oldApplication;
        private ApplicationInfo _newApplication;

        /// <summary>
        /// Neither argument is checked for null, so a change to or from no application can be
        /// reported.
        /// </summary>
        public ApplicationExecutedEventArgs(ApplicationInfo oldApplication, ApplicationInfo newApplication)
        {
            this.OldApplication = oldApplication;
            this.NewApplication = newApplication;
        }

        ///<summary>
        ///Gets the ApplicationInfo before execution.
        ///</summary>
        internal ApplicationInfo OldApplication
        {
            get { return this._oldApplication; }
            private set { this._oldApplication = value; }
        }

        ///<summary>
        ///Gets the ApplicationInfo after execution.
        ///</summary>
        internal ApplicationInfo NewApplication
        {
            get { return this._newApplication; }
            private set { this._newApplication = value; }
        }
    }
}
