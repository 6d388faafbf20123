/*
 * Event data carrying the application before and after a change; BAK.OnApplicationChanged acts
 * only when the two differ by reference.
 */
namespace A {
	using Pelvedor;
	using System;
	internal sealed class DBK : EventArgs {
		private ApplicationInfo oldApplication;
		private ApplicationInfo newApplication;
		public DBK(ApplicationInfo oldApplication, ApplicationInfo newApplication) {
			OldApplication = oldApplication;
			NewApplication = newApplication;
		}
		internal ApplicationInfo OldApplication {
			get {
				return this.oldApplication;
			}
			private set {
				this.oldApplication = value;
			}
		}
		internal ApplicationInfo NewApplication {
			get {
				return this.newApplication;
			}
			private set {
				this.newApplication = value;
			}
		}
	}
}
