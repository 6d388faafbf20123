/*
 * Holds a command string with a name, repeat interval and last-attempt time, plus a process-local
 * mutex that callers take with WaitForLock and give back with ReleaseLock on the same thread.
 * Identity comes from a tag, a fresh Guid unless one is supplied, which feeds hashing and
 * equality, and disposing frees the mutex. An Android view type is declared alongside.
 */
namespace A {
	using CJC.NTZ;
	using CJC.NTZ.E;
	using System;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using System.Threading;
	[DebuggerDisplay("[{Tag}] {Name}")]
	internal class ScheduledCommand : IDisposable {
		private Mutex mutex;
		private Boolean disposed;
		private String command;
		private TimeSpan interval;
		private Boolean isExpectingResult;
		private DateTime lastTry;
		private String name;
		private Object tag;
		/// <summary>
		/// Every overload runs this first, creating the unowned mutex, a fresh Guid tag and a zero
		/// interval.
		/// </summary>
		public ScheduledCommand() {
			this.mutex = new Mutex(false);
			this.Tag = Guid.NewGuid();
			this.Interval = TimeSpan.Zero;
		}
		public ScheduledCommand(String name, String command) : this(name, command, Guid.NewGuid()) {
		}
		public ScheduledCommand(String name, String command, Object tag) : this() {
			IAC.Q(MGB.Q(85636), name);
			IAC.Q(MGB.Q(150752), command);
			IAC.Z(MGB.Q(231910), tag);
			this.Tag  = tag;
			// DateTime.MinValue predates any real attempt time.
			this.LastTry  = DateTime.MinValue;
			this.Command  = command;
			this.Name  = name;
		}
		internal String Command {
			get {
				return this.command;
			}
			private set {
				this.command = value;
			}
		}
		internal TimeSpan Interval {
			get {
				return this.interval;
			}
			set {
				this.interval = value;
			}
		}
		internal Boolean IsExpectingResult {
			get {
				return this.isExpectingResult;
			}
			set {
				this.isExpectingResult = value;
			}
		}
		internal DateTime LastTry {
			get {
				return this.lastTry;
			}
			set {
				this.lastTry = value;
			}
		}
		internal String Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}
		internal Object Tag {
			get {
				return this.tag;
			}
			private set {
				this.tag = value;
			}
		}
		internal virtual Boolean CanRun() {
			return true;
		}
		~ScheduledCommand() {
			this.Dispose(false);
		}
		/// <summary>
		/// Returns false when the mutex is not acquired within timeoutSeconds, which is 30 by
		/// default.
		/// </summary>
		internal Boolean WaitForLock(Int32 timeoutSeconds = 30) {
			return this.mutex.WaitOne(TimeSpan.FromSeconds(timeoutSeconds));
		}
		internal void ReleaseLock() {
			// ReleaseMutex throws unless the calling thread owns the mutex.
			this.mutex.ReleaseMutex();
		}
		public override Int32 GetHashCode() {
			Int32 f = JAC.Z(this.Tag.GetHashCode());
			return f;
		}
		public override Boolean Equals(Object obj) {
			if (obj == null) {
				return false;
			}
			ScheduledCommand a = obj as ScheduledCommand;
			if (a == null) {
				return false;
			}
			// Equality follows hash codes, which derive only from Tag, so Name and Command play no
			// part.
			return a.GetHashCode() == this.GetHashCode();
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The finalizer path skips the mutex, and the disposed flag makes repeated calls no-ops.
		/// </summary>
		protected virtual void Dispose(Boolean disposing) {
			if (!this.disposed) {
				if (disposing) {
					this.mutex.Dispose();
				}
				this.disposed = true;
			}
		}
	}
	[UXQ("InMobi", 0, "systemview")]
	[UXQ("Swelen", 0, "systemview")]
	[AXQ("D6659776-A326-307A-06E4-BCDBF1FB2484", "Swelen")]
	[AXQ("A93BA69C-0C76-4E86-AD8D-0B406B9CA310", "InMobi")]
	[AXQ("B8C2795D-2034-17DD-DF79-727CB2A2C372", "Smaato")]
	[AXQ("016E32A0-0EEC-4149-BB96-32972C1EEB0F", "AmazonMobileAds")]
	[RZQ(AllMembers = true)]
	[AXQ("95B2FF87-0876-43F2-9888-26ECFB727483", "AdMob")]
	[UXQ("Smaato", 0, "systemview")]
	[UXQ("AdMob", 0, "systemview")]
	[UXQ("AmazonMobileAds", 0, "systemview")]
	internal sealed class AdProviderView : MV {
		public AdProviderView() {
		}
		/// <summary>
		/// Used by the Xamarin.Android runtime to wrap an existing Java object handle.
		/// </summary>
		public AdProviderView(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) {
		}
	}
}
