/*
 * Carries the application item before and after an execution, together with a name/value argument
 * collection that starts empty. WithNameValue lets a sender add arguments and returns the same
 * object, so calls can be chained while building the event data.
 */
using System;
using System.Collections.Specialized;

namespace Pelvedor
{
    sealed class ApplicationItemExecutedEventArgs : EventArgs
    {
        private ApplicationItem _oldApplicationItem;
        private ApplicationItem _newApplicationItem;
        private NameValueCollection _arguments;

        /// <summary>
        /// Either item may be null; only the argument collection is created here.
        /// </summary>
        public ApplicationItemExecutedEventArgs(ApplicationItem oldApplicationItem, ApplicationItem newApplicationItem)
        {
            this.OldApplicationItem = oldApplicationItem;
            this.NewApplicationItem = newApplicationItem;
            this.Arguments = new NameValueCollection();
        }

        ///<summary>
        ///Gets the <see cref="ApplicationItem"/> before execution.
        ///</summary>
        internal ApplicationItem OldApplicationItem
        {
            get { return this._oldApplicationItem; }
            private set { this._oldApplicationItem = value; }
        }

        ///<summary>
        ///Gets the <see cref="ApplicationItem"/> after execution.
        ///</summary>
        internal ApplicationItem NewApplicationItem
        {
            get { return this._newApplicationItem; }
            private set { this._newApplicationItem = value; }
        }

        internal NameValueCollection Arguments
        {
            get { return this._arguments; }
            private set { this._arguments = value; }
        }

        /// <summary>
        /// Rejects null or blank keys, then passes the pair to the collection's WithNameValue
        /// extension. It returns these event args rather than the collection, so calls can be
        /// chained.
        /// </summary>
        internal ApplicationItemExecutedEventArgs WithNameValue(string key, object value)
        {
            ExceptionManager.ThrowIfNullOrWhiteSpace("key", key);
            NameValueCollection arguments = this.Arguments.WithNameValue(key, value);
            return this;
        }
    }
}
