using System;
using System.Diagnostics;
using System.Threading;

namespace A
{
    /// <summary>
    ///     <see cref="PXN"/> and <see cref="ZMN"/> represent "pending tasks": client requests that were not
    ///     executed immediately and were either discarded if time expires or stored in the DB and persist
    ///     forever until expected conditions are met.
    /// 
    ///     <see cref="ZMN"/>, part of model layer, exposes the interfaces to clients about storing their
    ///     requests and describes the requests structure.
    /// 
    ///     <see cref="PXN"/>, part of helper layer, exposes method to store item in database, and handles
    ///     processing of those stored items base on regular time interval, which is set in item. The
    ///     processing means checking whether item is subject of being executed: whether he conditions are
    ///     met and executing the remote command related with that item.
    /// </summary>
    [DebuggerDisplay("[{Tag}] {Name}")]
    internal class ZMN : IDisposable
    {
        /// <summary>
        /// When <see cref="PXN"/>'s janitor thread catches this item, it should call the remote
        /// command specified in this property.
        /// </summary>
        private string _Command;
        /// <summary>
        /// Whenever <see cref="PXN"/>'s janitor thread checks this item, it should wait for some
        /// specified interval before proceeding the command.
        /// </summary>
        private TimeSpan _Interval;
        /// <summary>
        /// If remote command specified in <see cref="Command"/> is called and returns non-null result, it
        /// signifies that the queued message need be removed from outgoing queue. However, if null was
        /// returned, but <see cref="IsExpectingResult"/> is set to false, the message also needs to be removed
        /// from queue. If none of above conditions are met, the item is thought of as still pending.
        /// </summary>
        private bool _IsExpectingResult;
        /// <summary>
        /// Denotes last time <see cref="PXN"/>'s janitor thread updated this item's new
        /// check <see cref="DateTime"/>.
        /// </summary>
        private DateTime _LastTry;
        /// <summary>
        /// Represents a friendly name of the task.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Represents a unique way to identify this item.
        /// </summary>
        private object _Tag;
        /// <summary>
        /// Mutex (not Monitor) created unowned; the janitor thread takes it while running the task
        /// and R takes it to dispose, so only one of them holds the item at a time.
        /// </summary>
        private readonly System.Threading.Mutex _LockObject = new System.Threading.Mutex(false);

        public ZMN()
        {
            // Every item starts with a fresh Guid tag and a zero interval, so an item built
            // through any constructor is never tag-less.
            this.Tag = Guid.NewGuid();
            this.Interval = TimeSpan.Zero;
        }

        public ZMN(string name, string command)
            : this(name, command, Guid.NewGuid())
        {
        }

        /// <summary>
        /// Name and command are validated with PEL.N, tag with PEL.Q, before any field is set.
        /// </summary>
        public ZMN(string name, string command, object tag)
            : this()
        {
            // name, command and tag can't be null
            Pelvedor.Guard.NotNullOrEmpty(OJK.N(18023), name);
            Pelvedor.Guard.NotNullOrEmpty(OJK.N(117457), command);
            Pelvedor.Guard.NotNull(OJK.N(88527), tag);

            // setup the fields
            this.Tag = tag;
            // MinValue makes the first interval check pass at once, so a new item runs on its
            // first pickup.
            this.LastTry = DateTime.MinValue;
            this.Command = command;
            this.Name = name;
        }

        internal string Command
        {
            get { return this._Command; }
            private set { this._Command = value; }
        }
        internal TimeSpan Interval
        {
            get { return this._Interval; }
            set { this._Interval = value; }
        }
        internal bool IsExpectingResult
        {
            get { return this._IsExpectingResult; }
            set { this._IsExpectingResult = value; }
        }
        internal DateTime LastTry
        {
            get { return this._LastTry; }
            set { this._LastTry = value; }
        }
        internal string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }
        internal object Tag
        {
            get { return this._Tag; }
            private set { this._Tag = value; }
        }

        /// <summary>
        /// Used only when Command is null; the base version reports success with no work, so such a
        /// plain item is dropped (or requeued if it has an interval) after one pass.
        /// </summary>
        internal virtual bool TryExecuteCommand() => true;

        ~ZMN()
        {
            this.Dispose(false);
        }

        /// <summary>
        ///     Wait for lock object to get released in another thread, or the lock object is released in 
        ///     another thread.
        /// </summary>
        internal bool WaitLockEvent(int waitSeconds = 30)
        {
            // Mutex ownership is per thread: the thread that gets true here must be the one that
            // calls ReleaseLockObject.
            return this._LockObject.WaitOne(TimeSpan.FromSeconds(waitSeconds));
        }

        internal void ReleaseLockObject()
        {
            this._LockObject.ReleaseMutex();
        }

        public override int GetHashCode()
        {
            // Hash depends only on Tag, so two items with the same tag count as one item in the
            // queue.
            var hashValue = new[] { this._Tag.GetHashCode() };
            return Pelvedor.HashHelper.CombineHash(hashValue);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var item = obj as ZMN;
            if (item == null) return false;
            // Equality compares hash values, not tags, so two tags whose hashes collide are
            // treated as the same item.
            return item.GetHashCode() == this.GetHashCode();
        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _DisposeCalled;

        protected virtual void Dispose(bool disposing)
        {
            // Guard makes Dispose idempotent; the finalizer path (disposing false) never touches
            // the mutex.
            if (this._DisposeCalled) return;
            if (disposing) { this._LockObject.Dispose(); }
            this._DisposeCalled = true;
        }
        #endregion
    }
}
