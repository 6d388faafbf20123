/*
 * Decides whether a CMS application item's content is locked, and unlocks it. The constructor
 * rejects any item whose widget id is not CMS. It builds a Crypto from the upper-cased item id and
 * a lazily resolved settings store, and both are passed to every settings read and write. The
 * PinCode, GpsLocation and AuthorizationLevel lock types are handed to a LockImpl created on first
 * use. Any other type uses a stored unlocked flag and a password hash. Locked and Unlock first
 * confirm the item still belongs to the current application, and a successful Unlock raises
 * Updated.
 */
using Pelvedor.IoC;
namespace Pelvedor.CMS.Model
{
    using System;
    using System.Linq;

    /// <summary>
    /// Guards access to a CMS application item whose content can be locked.
    /// </summary>
    internal sealed class SecureApplicationItem
    {
        /// <summary>
        /// These are the settings keys for the unlocked flag and the stored hash. The hash key's
        /// own hash is also mixed into the hash value.
        /// </summary>
        private const string Cont_Password_Unlocked = "__ContentIsUnlocked";
        private const string Cont_Password_Hash = "__ContentPasswordHash";
        private readonly Crypto provider;
        /// <summary>
        /// The lambda runs only on first use, so the store is resolved on the first lock check or
        /// unlock, after applicationManager has been set.
        /// </summary>
        private readonly Lazy<LocalStateAppSettingsItem> appSettings;
        private readonly ApplicationManager applicationManager;
        private LockImpl lockImpl;
        private AppItem applicationItem;

        /// <summary>
        /// Prevents the initialization.
        /// </summary>
        private SecureApplicationItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecureApplicationItem"/> class.
        /// </summary>
        /// <param name="applicationItem">The application item.</param>
        public SecureApplicationItem(AppItem applicationItem)
        {
            Tracer.Write("Allocating secure application item {0}", applicationItem);
            Tracer.Check("WidgetId == null", applicationItem.WidgetId);
            // The comparison ignores case, so "cms" is also accepted. Any other widget id throws
            // InvalidOperationException before any field is set.
            if (!applicationItem.WidgetId.Equals("CMS", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("The application item specified is not an Cms.");
            }

            this.ApplicationItem = applicationItem;
            this.applicationManager = ServiceLocator.Current.Resolve<ApplicationManager>();
            this.appSettings = new Lazy<LocalStateAppSettingsItem>(() => this.GetAppSettings());
            this.provider = new Crypto(this.ApplicationItem.Id.ToString().ToUpper());
        }

        /// <summary>
        /// Occurs when an application item has been updated.
        /// </summary>
        internal event EventHandler Updated;

        /// <summary>
        /// Gets or sets the application item.
        /// </summary>
        internal AppItem ApplicationItem
        {
            get { return this.applicationItem; }
            set { this.applicationItem = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="SecureApplicationItem"/> is locked.
        /// </summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        internal bool Locked
        {
            get
            {
                // Throws InvalidOperationException when the item is no longer among the
                // application's items.
                this.ValidateAppItem();

                // An inactive item is never reported as locked, whatever its lock settings are.
                if (!this.ApplicationItem.IsActive)
                {
                    return false;
                }

                // LockInfo is non-null only for the three LockImpl types, and calling it also
                // fills lockImpl, which is used on the next line.
                if (this.LockInfo != null)
                {
                    return this.lockImpl.IsContentLocked();
                }

                string password = TypeConversion.ToStringValue(this.appSettings.Value.Get(Cont_Password_Hash, string.Empty, this.ApplicationItem, this.provider));

                // The expected hash combines the current ContentPassword attribute with the hash
                // key. If the item's password changes, the expected value changes too, and content
                // unlocked under the old password reads as locked again.
                int codedPassword = HashCodes.Combine(new int[] { ObjectHash.Of(this[ContentLockKeys.ContentPassword]), ObjectHash.Of(Cont_Password_Hash) });
                string passwordValue = codedPassword.ToString();

                // When the flag is set but no hash is stored yet, the current hash is written and
                // adopted. The comparison below then passes.
                if (TypeConversion.ToBoolean(this.appSettings.Value.Get(Cont_Password_Unlocked, false, this.ApplicationItem, this.provider)))
                {
                    if (string.IsNullOrEmpty(password))
                    {
                        this.appSettings.Value.Set(Cont_Password_Hash, passwordValue, this.ApplicationItem, this.provider);
                        password = passwordValue;
                    }
                }

                // With the flag set, the item is locked only if the stored hash differs from the
                // current one. Without the flag, it is always locked.
                if (TypeConversion.ToBoolean(this.appSettings.Value.Get(Cont_Password_Unlocked, false, this.ApplicationItem, this.provider)))
                {
                    return !string.Equals(password, passwordValue);
                }

                return true;
            }
        }

        /// <summary>
        /// Gives the same result as Locked and logs it at debug level with the item's caption and
        /// id.
        /// </summary>
        internal bool IsLocked
        {
            get
            {
                bool locked = this.Locked;
                LogEntry.Debug(
                    "IsLocked is '{0}' for AppItem {1}",
                    locked ? "true" : "false",
                    TextFormatting.Describe(this.ApplicationItem.Caption, this.ApplicationItem.Id.ToString()));
                return locked;
            }
        }

        internal bool IsPasswordLocked
        {
            get
            {
                // Returns true for exactly the three types that have a LockImpl. Every other value
                // gives false and selects the password path.
                switch (this.LockType)
                {
                    case ContentLocking.ContentLockType.GpsLocation:
                    case ContentLocking.ContentLockType.AuthorizationLevel:
                    case ContentLocking.ContentLockType.PinCode:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal ContentLocking.AuthorizationLevel LockAuthorizationLevel
        {
            // The attribute's integer is cast directly, with no check that it names a defined
            // level.
            get { return (ContentLocking.AuthorizationLevel)TypeConversion.ToInt32(this[ContentLockKeys.ContentAuthorizationLevel]); }
        }

        internal LockImpl LockInfo
        {
            get
            {
                if (!this.IsPasswordLocked)
                {
                    return null;
                }

                // Created once and cached. If the type attribute later changes between these three
                // types, the cached instance is kept.
                if (this.lockImpl == null)
                {
                    switch (this.LockType)
                    {
                        case ContentLocking.ContentLockType.PinCode:
                            this.lockImpl = new LockPinCode(this.ApplicationItem);
                            break;
                        case ContentLocking.ContentLockType.GpsLocation:
                            this.lockImpl = new LockGps(this.ApplicationItem);
                            break;
                        case ContentLocking.ContentLockType.AuthorizationLevel:
                            this.lockImpl = new ApplicationItemLockAuthorizationLevelImpl(this.ApplicationItem);
                            break;
                    }
                }

                return this.lockImpl;
            }
        }

        internal ContentLocking.ContentLockType LockType
        {
            get
            {
                // Enum.ToObject accepts numbers outside the defined members. Such values reach the
                // default branch of IsPasswordLocked and so take the password path.
                int intValue = TypeConversion.ToInt32(this[ContentLockKeys.ContentLockType]);
                return (ContentLocking.ContentLockType)Enum.ToObject(typeof(ContentLocking.ContentLockType), intValue);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.String"/> with the specified name.
        /// </summary>
        /// <param name="attribute">The name.</param>
        /// <returns></returns>
        internal string this[string attribute]
        {
            get
            {
                // Attribute reads and writes go straight to the wrapped application item.
                return this.ApplicationItem[attribute];
            }

            set
            {
                this.ApplicationItem[attribute] = value;
            }
        }

        private void ValidateAppItem()
        {
            // Matching is by Id alone, through IsThisApplication.
            if (!this.applicationManager.Application.Items.Any(this.IsThisApplication))
            {
                throw new InvalidOperationException("Unable to validate application item for lock.");
            }
        }

        /// <summary>
        /// Unlocks this application item.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="duration">The duration before relocking.</param>
        internal void Unlock(LockedMessageDisplayOptions message = null, TimeSpan duration = default(TimeSpan))
        {
            this.ValidateAppItem();

            // When TryUnlock fails, for example GPS out of range, the method returns early and
            // Updated is not raised.
            if (this.LockInfo != null)
            {
                if (!this.LockInfo.TryUnlock(message))
                {
                    return;
                }
            }
            else
            {
                // On the password path, the flag is set and the current password's hash is stored
                // for Locked to compare against later.
                this.appSettings.Value.Set(Cont_Password_Unlocked, true, this.ApplicationItem, this.provider);
                int codedPassword = HashCodes.Combine(new int[] { ObjectHash.Of(this[ContentLockKeys.ContentPassword]), ObjectHash.Of(Cont_Password_Hash) });
                object passwordValue = codedPassword;

                this.appSettings.Value.Set(Cont_Password_Hash, passwordValue, this.ApplicationItem, this.provider);
            }

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot lead to invoking null.
            EventHandler notifyUpdated = this.Updated;
            if (notifyUpdated != null)
            {
                notifyUpdated(this, EventArgs.Empty);
            }
        }

        private LocalStateAppSettingsItem GetAppSettings()
        {
            // The store is resolved by the application's id, not the item's. The item and the
            // provider are supplied on each Get and Set.
            return ServiceLocator.Current.Resolve<LocalStateAppSettingsItem>(this.applicationManager.Application.Id);
        }

        private bool IsThisApplication(AppItem appItem)
        {
            return appItem.Id == this.ApplicationItem.Id;
        }
    }
}
