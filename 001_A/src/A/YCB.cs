/*
 * Wraps one application item of a specific widget and decides whether its content is locked. Lock
 * types with a handler (PIN code, GPS, authorization level, user groups) delegate to a lazily
 * created MCB. Password content instead uses two values in per-item storage: an unlocked flag and
 * a token derived from the item's UT value. Both IsLocked and Unlock require the item to be
 * present in the content database. A successful Unlock raises Unlocked.
 */
namespace A
{
	using static Pelvedor.Environment;
	
	using Pelvedor.DataModel;
	using System;
	using System.Linq;

	internal sealed class YCB
	{
		private const string UnlockedKey = "__ContentIsUnlocked";
		private const string PasswordHashKey = "__ContentPasswordHash";

		private C scope;
		private Lazy<EWB> storage;
		private MCB lockHandler;
		private FYB contentDb;

		private YCB() { }
		public YCB(Pelvedor.ApplicationItem applicationItem)
		{
			ILB.C("applicationItem", applicationItem);
			ILB.Z("applicationItem.WidgetId", applicationItem.WidgetId);
			// Only the one widget id is accepted, compared case-insensitively; any other item
			// throws.
			if (!applicationItem.WidgetId.Equals("cb45a844-204a-4495-8fa7-7f879f50d2cd", StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidOperationException("The provided application item is not a valid ApplicationContentViewer widget.");
			}
			this.ApplicationItem = applicationItem;
			this.contentDb = FJB.ct_.R<FYB>();
			// Storage is resolved on first use, for the content database's LC id.
			this.storage = new Lazy<EWB>(() => FJB.ct_.R<EWB>(this.contentDb.LC.Id));
			// Stored values are kept per item under a scope made from the upper-cased item id.
			this.scope = new C(this.ApplicationItem.Id.ToString().ToUpper());
		}

		internal Pelvedor.ApplicationItem ApplicationItem { get; set; }

		internal bool IsLocked
		{
			get
			{
				this.EnsureContained();

				// An inactive item is reported unlocked before any handler or stored value is
				// read.
				if (!this.ApplicationItem.IsActive)
				{
					return false;
				}

				// Reading LockHandler creates and caches the handler in lockHandler, which the
				// next line reads directly.
				if (this.LockHandler != null)
				{
					return this.lockHandler.V();
				}

				string storedHash = PHB.amu(this.storage.Value.V(PasswordHashKey, string.Empty, this.ApplicationItem, this.scope));
				// The expected token combines the UT value with the key name, so changing UT makes
				// a stored token stale and locks the content again.
				string text = FWB.C(new int[] { ZDB.C(this["UT"]), ZDB.C(PasswordHashKey) }).ToString();

				// Content flagged unlocked but with no stored token is given the current one, so
				// it stays unlocked.
				if (PHB.U(this.storage.Value.V(UnlockedKey, false, this.ApplicationItem, this.scope)) && string.IsNullOrEmpty(storedHash))
				{
					this.storage.Value.CC(PasswordHashKey, text, this.ApplicationItem, this.scope);
					storedHash = text;
				}

				if (PHB.U(this.storage.Value.V(UnlockedKey, false, this.ApplicationItem, this.scope)))
				{
					return !string.Equals(storedHash, text);
				}
				// Without the unlocked flag, password content is always locked.
				return true;
			}
		}

		internal bool IsLockedTraced
		{
			get
			{
				bool isLocked = this.IsLocked;
				PJB.FC("{0} → {1}", new object[] { isLocked ? "PASSWORD LOCK" : "NOT LOCKED", YDB.C(this.ApplicationItem.Caption, this.ApplicationItem.Id.ToString()) });
				return isLocked;
			}
		}

		internal bool HasLockHandler
		{
			get
			{
				// Password and any unrecognised type have no handler and fall back to the stored
				// flag and token.
				switch (this.LockType)
				{
					case ContentLockType.GpsLocation:
					case ContentLockType.AuthorizationLevel:
					case ContentLockType.PinCode:
					case ContentLockType.UserGroups:
						return true;
					case ContentLockType.Password:
					default:
						return false;
				}
			}
		}

		internal AuthorizationLevel RequiredAuthorizationLevel { get { return (AuthorizationLevel)PHB.amt(this["AUTH_LEVEL_ID"]); } }
		internal MCB LockHandler
		{
			get
			{
				if (!this.HasLockHandler)
				{
					return null;
				}
				// The handler is built once and kept for the life of this object, even if
				// LOCK_TYPE changes later.
				if (this.lockHandler == null)
				{
					switch (this.LockType)
					{
						case ContentLockType.PinCode: this.lockHandler = new GCB(this.ApplicationItem); break;
						case ContentLockType.GpsLocation: this.lockHandler = new OCB(this.ApplicationItem); break;
						case ContentLockType.AuthorizationLevel: this.lockHandler = new DCB(this.ApplicationItem); break;
						case ContentLockType.UserGroups: this.lockHandler = new ECB(this.ApplicationItem); break;
					}
				}
				return this.lockHandler;
			}
		}

		internal ContentLockType LockType { get { return (ContentLockType)Enum.ToObject(typeof(ContentLockType), PHB.amt(this["LOCK_TYPE"])); } }
		internal string this[string key] { get { return this.ApplicationItem[key]; } set { this.ApplicationItem[key] = value; } }

		internal event EventHandler Unlocked;

		private void EnsureContained()
		{
			if (!this.contentDb.LC.Items.Any(delegate(Pelvedor.ApplicationItem applicationItem) { return applicationItem.Id == this.ApplicationItem.Id; }))
			{
				throw new InvalidOperationException("Applications should have already been contained within the ContentDb.");
			}
		}

		/// <summary>
		/// With a handler, nothing happens unless its J accepts authUser. Without one, the flag and
		/// current token are stored. Either way, success raises Unlocked.
		/// </summary>
		internal void Unlock(KSB authUser = null, TimeSpan forceDelayExpiration = default(TimeSpan))
		{
			this.EnsureContained();
			if (this.LockHandler != null)
			{
				if (!this.LockHandler.J(authUser))
				{
					return;
				}
			}
			else
			{
				this.storage.Value.CC(UnlockedKey, true, this.ApplicationItem, this.scope);
				int unlockToken = FWB.C(new int[] { ZDB.C(this["UT"]), ZDB.C(PasswordHashKey) });
				this.storage.Value.CC(PasswordHashKey, unlockToken, this.ApplicationItem, this.scope);
			}

			// Copying to a local keeps the null check and the call on the same delegate if a
			// subscriber detaches in between.
			EventHandler handler = this.Unlocked;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}

}
