/*
 * Event data that carries the email address of a failed password check; only the public
 * constructor sets it, through the private one.
 */
using Pelvedor.Services;
using System;

namespace Pelvedor.Services
{
    internal class InvalidPasswordEventArgs : EventArgs
    {
        internal string EmailAddress
        {
            get;
            private set;
        }
        InvalidPasswordEventArgs()
        {
        }

        public InvalidPasswordEventArgs(string emailAddress) : this()
        {
            EmailAddress = emailAddress;
        }
    }
}
