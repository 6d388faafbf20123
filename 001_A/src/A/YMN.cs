/*
 * Value-type outcome pairing a success flag with a failure reason; a default instance reads as
 * unsuccessful with a null reason.
 */
using System.Collections.Concurrent;

namespace A
{
    internal struct YMN
    {
        private bool Q;
        private string N;

        internal bool Success
        {
            get { return this.Q; }
            set { this.Q = value; }
        }

        internal string FailureReason
        {
            get { return this.N; }
            set { this.N = value; }
        }
    }
}
