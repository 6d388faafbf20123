/*
 * Decides whether content behind one lock-widget application item is locked, and unlocks or
 * relocks it. For user-bound lock types, the work goes to a lazily created UserBoundContentLock
 * such as a PIN code, location, authorization or user group lock. Any other type uses an unlocked
 * flag and a password hash, which are stored per item through the application settings service
 * together with a key derived from the item id. Both IsLocked and Unlock first check that the item
 * belongs to the current application. A successful Unlock raises DidUnlock.
 */
using System;
using System.Linq;
using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.DataModel {
    sealed class ContentLock {
        /// <summary>
        /// These are the settings keys for the per-item unlocked flag and for the hash of the
        /// Password value that was current when the content was unlocked.
        /// </summary>
        const string ContentLockValueKey = "__ContentIsUnlocked";
        const string ContentLockPasswordHashKey = "__ContentPasswordHash";

        private CoffeeEncryption crypto;
        private Lazy<IApplicationSettingsService> applicationSettingsService;
        private IApplicationService applicationService;
        private UserBoundContentLock userBoundLock;

        internal ApplicationItem ApplicationItem { get; set; } = null;

        /// <summary>
        /// Being private, this constructor leaves the item-taking constructor as the only way to
        /// build an instance from outside the class.
        /// </summary>
        ContentLock () // dissallow empty ctor
        { }

        public ContentLock (ApplicationItem instance) {
            Arg.NotNull ("instance", instance);
            Arg.NotNullOrWhiteSpace ("instance.WidgetId", instance.WidgetId);
            // Only an item whose WidgetId equals this fixed id, ignoring case, is accepted. Any
            // other item throws InvalidOperationException.
            if (!instance.WidgetId.Equals ("B810A398-1C6D-4E02-A4B6-6A54BFD34EFD", StringComparison.OrdinalIgnoreCase)) {
                throw new InvalidOperationException ("The specified application item instance is not of widget type LockContent.");
            }

            ApplicationItem = instance;
            applicationService = ServiceLocator.Default.Resolve <IApplicationService> ();

            // Resolving the service, and reading CurrentApplication, waits until the first
            // settings access.
            applicationSettingsService = new Lazy <IApplicationSettingsService> (() => {
                return ServiceLocator.Default.Resolve <IApplicationSettingsService> (applicationService.CurrentApplication.Id);
            });
            // The key is built from the upper-cased item id, so the same item always produces the
            // same key across instances.
            crypto = new CoffeeEncryption (ApplicationItem.Id.ToString ().ToUpper ());
        }

        internal bool IsLocked_ {
            get {
                ValidateIntegrity ();
                // An inactive item always reports unlocked. A user-bound lock type returns that
                // lock's own state without looking at the stored flag.
                if (!ApplicationItem.IsActive)
                    return false;

                if (UserBoundLock != null) {
                    return userBoundLock.IsLocked ();
                }
                string passt = string.Empty;
                // pass is the stored hash, and passt is a hash of the current Password combined
                // with the key name. If the flag is set but no hash is stored, the current hash is
                // saved so the two match. The result is locked when the flag is false or the
                // hashes differ, so changing Password relocks content that was unlocked before.
                string pass = MitaDex.Global.DBString (applicationSettingsService.Value.LoadValue (ContentLockPasswordHashKey, string.Empty, ApplicationItem, crypto));
                passt = HashHelper.CombineHash (this ["Password"].GetHashCodeSafe (), ContentLockPasswordHashKey.GetHashCodeSafe ()).ToString ();
                if (MitaDex.Global.DBBool (applicationSettingsService.Value.LoadValue (ContentLockValueKey, false, ApplicationItem, crypto)) && string.IsNullOrEmpty (pass)) {
                    applicationSettingsService.Value.SaveValue (ContentLockPasswordHashKey, passt, ApplicationItem, crypto);
                    pass = passt;
                }

                return !MitaDex.Global.DBBool (applicationSettingsService.Value.LoadValue (ContentLockValueKey, false, ApplicationItem, crypto))
                || !string.Equals (pass, passt);
            }
        }

        internal bool IsLocked {
            get {
                bool ret = IsLocked_;
                Log.Debug ("AppItem: {0} lock:{1} {2}", ret ? "LOCK" : "OPEN", ApplicationItem.Caption.OrWhenNullOrEmpty (ApplicationItem.Id.ToString ()),
                    DebugUtil.CallingMethod (2));
                return ret;

            }
        }

        internal bool IsUserBoundContentLock {
            get {
                // These four lock types go to a UserBoundContentLock. Every other value uses the
                // flag and password path.
                switch (this.LockType) {
                case Environment.ContentLockType.GpsLocation:
                case Environment.ContentLockType.AuthorizationLevel:
                case Environment.ContentLockType.PinCode:
                case Environment.ContentLockType.UserGroups:
                    return true;
                default:
                    return false;
                }
            }
        }

        internal Environment.AuthorizationLevel RequiredAuthorizationLevel {
            get {
                return (Environment.AuthorizationLevel)MitaDex.Global.DBInt (this ["AuthorizationLevel"]);
            }
        }

        internal UserBoundContentLock UserBoundLock {
            get {
                if (!IsUserBoundContentLock)
                    return null;

                // The lock is created once and cached. While the type stays user-bound, a later
                // change of LockType does not replace it. Once the type is no longer user-bound,
                // null is returned.
                if (userBoundLock == null) {
                    switch (LockType) {
                    case Environment.ContentLockType.PinCode:
                        userBoundLock = new PinCodeLock (ApplicationItem);
                        break;
                    case Environment.ContentLockType.GpsLocation:
                        userBoundLock = new GeoLock (ApplicationItem);
                        break;
                    case Environment.ContentLockType.AuthorizationLevel:
                        userBoundLock = new AuthorizationLock (ApplicationItem);
                        break;
                    case Environment.ContentLockType.UserGroups:
                        userBoundLock = new UserGroupLock (ApplicationItem);
                        break;
                    default:
                        break;
                    }
                }
                return userBoundLock;
            }
        }

        internal Environment.ContentLockType LockType {
            get {
                // Enum.ToObject does not check the value, so an undefined integer passes through
                // and falls into the default branches above.
                return (Environment.ContentLockType)Enum.ToObject(typeof(Environment.ContentLockType), MitaDex.Global.DBInt (this["LockType"]));
            }
        }
        /// <summary>
        /// This indexer reads and writes the ApplicationItem's values by key, such as "Password" or
        /// "LockType".
        /// </summary>
        internal string this [string key] {

            get {
                return ApplicationItem [key];
            }
            set {
                ApplicationItem [key] = value;
            }
        }

        #region public api
        /// <summary>
        /// Occurs when this content is unlocked.
        /// </summary>
        internal event EventHandler DidUnlock;

        /// <summary>
        /// Lock this instance.
        /// </summary>
        internal void Lock () {
            // Only the flag is cleared, and the stored hash stays. Because IsLocked_ checks a
            // user-bound lock first, this has no effect on those lock types.
            applicationSettingsService.Value.SaveValue (ContentLockValueKey, false, ApplicationItem, crypto);
        }

        void ValidateIntegrity () {
            // This throws when the current application's items contain no item with this item's
            // id.
            if (!applicationService.CurrentApplication.Items.Any (applicationItem => applicationItem.Id == ApplicationItem.Id))
                throw new InvalidOperationException ("This LockContent widget does not belong to the current application.");
        }

        /// <summary>
        /// Unlock this content.
        /// </summary>
        /// <param name='arguments'>Arguments for a user bound lock.</param>
        internal void Unlock (ArgumentStore arguments = null, TimeSpan duration = default (TimeSpan))
        {
            ValidateIntegrity ();
            // A user-bound unlock that fails returns early without raising DidUnlock. Otherwise
            // the flag is set and the hash of the current Password is stored, so IsLocked_ reports
            // unlocked until Password changes.
            if (UserBoundLock != null) {
                if (UserBoundLock.TryToUnlock (arguments)) {
                } else {
                    return;
                }
            } else {
                applicationSettingsService.Value.SaveValue (ContentLockValueKey, true, ApplicationItem, crypto);
                object passHash = null;
                passHash = HashHelper.CombineHash (this ["Password"].GetHashCodeSafe (), ContentLockPasswordHashKey.GetHashCodeSafe ());
                applicationSettingsService.Value.SaveValue (ContentLockPasswordHashKey, passHash, ApplicationItem, crypto);
            }
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave it null.
            var handler = DidUnlock;
            if (handler != null)
                handler(this,EventArgs.Empty);
        }
        #endregion
    }
}
