/*
 * Decides whether an application item is locked and unlocks it. ContentLock reads its lock type
 * from the item's own key/value data. Pin code, GPS location, authorization level and user group
 * types go to a ContentLockCondition subclass built on first use. The password type and any other
 * value use an unlocked flag and an expected value, both kept in a settings store under a scope
 * made from the item's upper-cased id. IsLocked and Unlock first confirm that the item is still
 * among the current application's items, and throw InvalidOperationException otherwise.
 * ImageMetaData is a separate data object holding one colour flag.
 */
using MJ = Pelvedor.Environment;
namespace A
{
    using global::A;
    using global::Pelvedor.DataModel;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;

    internal sealed class ContentLock
    {
        private const string ContentIsUnlockedKey = "__ContentIsUnlocked";

        private const string ContentPasswordHashKey = "__ContentPasswordHash";

        private JL settingsScope;

        /// <summary>
        /// Lazy, so the store is resolved through CreateSettingsStore only when the flag path or
        /// Relock first needs it; IsLocked and Unlock on condition-based locks never touch it.
        /// </summary>
        private Lazy<XMN> settingsStore;

        private QIN applicationService;

        /// <summary>
        /// Filled and cached by Condition; IsLocked reads the field directly right after calling
        /// Condition, which has set it by then.
        /// </summary>
        private ContentLockCondition lockCondition;

        private GPL applicationItem;

        private ContentLock()
        {
        }

        public ContentLock(GPL item)
        {
            PEL.Q(OJK.N(38217), item);
            PEL.N(OJK.N(200374), item.WidgetId);
            // WidgetId must equal one fixed value, ignoring case, or InvalidOperationException is
            // thrown before any field is assigned.
            if (!item.WidgetId.Equals(OJK.N(200409), StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(OJK.N(200482));
            }
            ApplicationItem = item;
            applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
            settingsStore = new Lazy<XMN>(CreateSettingsStore);
            settingsScope = new JL(ApplicationItem.Id.ToString().ToUpper());
        }

        internal GPL ApplicationItem
        {
            get
            {
                return applicationItem;
            }
            set
            {
                applicationItem = value;
            }
        }

        /// <summary>
        /// Inactive items are never locked, and a condition decides whenever one exists. On the
        /// flag path the item reads as unlocked only when the stored flag is true and the stored
        /// value equals the one XEL.Q builds from the item's value under one key plus a fixed
        /// string. A false or missing flag, which loads with default false, always means locked.
        /// </summary>
        internal bool IsLocked
        {
            get
            {
                // Runs before the IsActive check, so an item missing from the application throws
                // even when it is inactive.
                EnsureItemInApplication();
                if (!ApplicationItem.IsActive)
                {
                    return false;
                }
                if (Condition != null)
                {
                    return lockCondition.IsLocked();
                }
                string expectedHash;
                string storedHash = BN.aeo(settingsStore.Value.LoadValue(OJK.N(200053), string.Empty, ApplicationItem, settingsScope));
                expectedHash = XEL.Q(new int[] { WSL.Q(this[OJK.N(200096)]), WSL.Q(OJK.N(200053)) }).ToString();
                // A true flag with nothing stored yet counts as already unlocked: the expected
                // value is saved and used, so the comparison below matches.
                if (BN.W(settingsStore.Value.LoadValue(OJK.N(200113), false, ApplicationItem, settingsScope)) && string.IsNullOrEmpty(storedHash))
                {
                    settingsStore.Value.SaveValue(OJK.N(200053), expectedHash, ApplicationItem, settingsScope);
                    storedHash = expectedHash;
                }
                if (BN.W(settingsStore.Value.LoadValue(OJK.N(200113), false, ApplicationItem, settingsScope)))
                {
                    return !string.Equals(storedHash, expectedHash);
                }
                return true;
            }
        }

        internal bool IsLockedLogged
        {
            get
            {
                bool isLocked = IsLocked;
                string format = OJK.N(200152);
                object[] array = new object[3]
                {
                        (!isLocked) ? OJK.N(200203) : OJK.N(200212),
                        GSL.Q(ApplicationItem.Caption, ApplicationItem.Id.ToString()),
                        PZL.Q(2, null, false)
                };
                YK.H(format, array);
                return isLocked;
            }
        }

        internal bool UsesCondition
        {
            get
            {
                switch (LockType)
                {
                    case MJ.ContentLockType.GpsLocation:
                    case MJ.ContentLockType.AuthorizationLevel:
                    case MJ.ContentLockType.PinCode:
                    case MJ.ContentLockType.UserGroups:
                        return true;
                    case MJ.ContentLockType.Password:
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Reads the same item key that AuthorizationLevelLockCondition uses for its required
        /// level.
        /// </summary>
        internal Pelvedor.Environment.AuthorizationLevel RequiredAuthorizationLevel => (Pelvedor.Environment.AuthorizationLevel)BN.aen(this[OJK.N(199379)]);

        /// <summary>
        /// Null whenever UsesCondition is false. Otherwise the subclass matching LockType is built
        /// once and cached in lockCondition for the life of this ContentLock.
        /// </summary>
        internal ContentLockCondition Condition
        {
            get
            {
                if (!UsesCondition)
                {
                    return null;
                }
                if (lockCondition == null)
                {
                    switch (LockType)
                    {
                        case MJ.ContentLockType.PinCode:
                            lockCondition = new PinCodeLockCondition(ApplicationItem);
                            break;
                        case MJ.ContentLockType.GpsLocation:
                            lockCondition = new GpsLocationLockCondition(ApplicationItem);
                            break;
                        case MJ.ContentLockType.AuthorizationLevel:
                            lockCondition = new AuthorizationLevelLockCondition(ApplicationItem);
                            break;
                        case MJ.ContentLockType.UserGroups:
                            lockCondition = new BTN(ApplicationItem);
                            break;
                    }
                }
                return lockCondition;
            }
        }

        /// <summary>
        /// Enum.ToObject accepts integers not defined in ContentLockType. Such values make
        /// UsesCondition false, so they take the flag path.
        /// </summary>
        internal MJ.ContentLockType LockType => (MJ.ContentLockType)System.Enum.ToObject(typeof(MJ.ContentLockType), BN.aen(this[OJK.N(200221)]));

        internal string this[string key]
        {
            get
            {
                return ApplicationItem[key];
            }
            set
            {
                ApplicationItem[key] = value;
            }
        }

        internal event EventHandler Unlocked;

        /// <summary>
        /// Clears the stored flag, so the flag path then reports an active item as locked.
        /// Condition-based locks don't read this flag and are unaffected. Unlike IsLocked and
        /// Unlock, this doesn't check that the item is in the application.
        /// </summary>
        internal void Relock()
        {
            settingsStore.Value.SaveValue(OJK.N(200113), false, ApplicationItem, settingsScope);
        }

        /// <summary>
        /// Matches by Id through IsSameItem, so a different object carrying the same Id passes.
        /// </summary>
        private void EnsureItemInApplication()
        {
            if (!applicationService.G.Items.Any(IsSameItem))
            {
                throw new InvalidOperationException(OJK.N(200238));
            }
        }

        /// <summary>
        /// With a condition, TryUnlock decides, and a false result returns without saving anything
        /// or raising Unlocked. Without one, the flag is set and the same expected value that
        /// IsLocked computes is saved, so IsLocked then returns false for that item. Credentials
        /// default to null, which the GPS and authorization conditions ignore.
        /// </summary>
        internal void Unlock(VBL credentials = null, TimeSpan duration = default(TimeSpan))
        {
            EnsureItemInApplication();
            if (Condition != null)
            {
                if (!Condition.TryUnlock(credentials))
                {
                    return;
                }
            }
            else
            {
                settingsStore.Value.SaveValue(OJK.N(200113), true, ApplicationItem, settingsScope);
                object hash = XEL.Q(new int[] { WSL.Q(this[OJK.N(200096)]), WSL.Q(OJK.N(200053)) });
                settingsStore.Value.SaveValue(OJK.N(200053), hash, ApplicationItem, settingsScope);
            }
            Unlocked?.Invoke(this, EventArgs.Empty);
        }

        private XMN CreateSettingsStore()
        {
            return Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(applicationService.G.Id);
        }

        private bool IsSameItem(GPL item)
        {
            return item.Id == ApplicationItem.Id;
        }
    }

    /// <summary>
    /// Base for the condition-based lock types. ContentLock calls IsLocked and TryUnlock; the GPS
    /// and authorization conditions return false from RequiresSetup and TrySetUp.
    /// </summary>
    internal abstract class ContentLockCondition
    {
        private GPL lockedApplicationItem;

        protected ContentLockCondition()
        {
        }

        internal abstract bool RequiresSetup { get; }

        internal abstract bool IsLocked();

        internal abstract bool TryUnlock(VBL credentials);

        internal abstract bool TrySetUp(VBL credentials);

        internal GPL LockedApplicationItem
        {
            get
            {
                return lockedApplicationItem;
            }
            set
            {
                lockedApplicationItem = value;
            }
        }
    }

    internal sealed class GpsLocationLockCondition : ContentLockCondition
    {
        private bool hasLocation;

        private double latitude;

        private double longitude;

        private double radius;

        /// <summary>
        /// All three values being exactly zero means nothing was configured, which keeps the lock
        /// closed for good. hasLocation is computed before the radius default, because afterwards a
        /// zero radius would read as 50 and hide that case. Any radius below 1 becomes 50, e.g. 0.5
        /// gives 50 while 1 stays 1.
        /// </summary>
        public GpsLocationLockCondition(GPL item)
        {
            latitude = BN.aev(item[OJK.N(62760)]);
            longitude = BN.aev(item[OJK.N(62777)]);
            radius = BN.aev(item[OJK.N(200677)]);
            hasLocation = !(radius == 0.0 && latitude == 0.0 && longitude == 0.0);
            if (radius < 1.0)
            {
                radius = 50.0;
            }
        }

        internal override bool TrySetUp(VBL credentials)
        {
            return false;
        }

        internal override bool RequiresSetup => false;

        /// <summary>
        /// Succeeds only strictly inside the radius. A NaN distance compares false, so it fails,
        /// which matches IsLocked. Credentials are ignored.
        /// </summary>
        internal override bool TryUnlock(VBL credentials)
        {
            if (hasLocation)
            {
                return ZBL.H.DistanceToLocation(latitude, longitude) < radius;
            }
            return false;
        }

        /// <summary>
        /// A distance equal to the radius counts as locked, e.g. 50 with radius 50. Distance,
        /// radius and state are logged through YK.U.
        /// </summary>
        internal override bool IsLocked()
        {
            if (!hasLocation)
            {
                return true;
            }
            double distance = ZBL.H.DistanceToLocation(latitude, longitude);
            bool isLocked = double.IsNaN(distance) || distance >= radius;
            YK.U(OJK.N(18018), OJK.N(200632), new object[] { distance, radius, isLocked ? OJK.N(200212) : OJK.N(200203) });
            return isLocked;
        }
    }

    internal sealed class PinCodeLockCondition : ContentLockCondition
    {
        private const string PinCodeScopePrefix = "__Protected__PinCode";

        private readonly XMN settingsStore;

        private readonly JL settingsScope;

        /// <summary>
        /// The store is resolved with UBL.MitaDex.QN.Id, not the id ContentLock uses, and the scope
        /// is formatted from the item's Id.
        /// </summary>
        internal PinCodeLockCondition(GPL item)
        {
            PEL.Q(OJK.N(200862), item);
            settingsStore = Pelvedor.IoC.ServiceLocator.Default.Resolve<XMN>(UBL.MitaDex.QN.Id);
            LockedApplicationItem = item;
            settingsScope = new JL(string.Format(OJK.N(200919), LockedApplicationItem.Id));
        }

        internal override bool RequiresSetup => settingsStore.LoadValue(OJK.N(200690), null, LockedApplicationItem, settingsScope) == null;

        internal string StoredPinCode => BN.aeo(settingsStore.LoadValue(OJK.N(200690), null, LockedApplicationItem, settingsScope));

        /// <summary>
        /// The unlocked state lives in YXL.D, not in the settings store. TryUnlock writes true
        /// under the same formatted key, and a missing key means locked.
        /// </summary>
        internal override bool IsLocked()
        {
            string key = string.Format(OJK.N(200731), LockedApplicationItem);
            if (YXL.D.D(key))
            {
                return !BN.W(YXL.D[key]);
            }
            return true;
        }

        /// <summary>
        /// Throws ArgumentException when credentials lack the pin entry. A match with the stored
        /// pin, compared with object.Equals, records true where IsLocked reads it.
        /// </summary>
        internal override bool TryUnlock(VBL credentials)
        {
            PEL.Q(OJK.N(65050), credentials);
            if (!credentials.J(OJK.N(200776)))
            {
                throw new ArgumentException(OJK.N(200791));
            }
            if (object.Equals(settingsStore.LoadValue(OJK.N(200690), null, LockedApplicationItem, settingsScope), credentials.J<string>(OJK.N(200776), null)))
            {
                string key = string.Format(OJK.N(200731), LockedApplicationItem);
                YXL.D[key] = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty pin is refused with false; any other value is saved without checking an
        /// earlier pin.
        /// </summary>
        internal override bool TrySetUp(VBL credentials)
        {
            PEL.Q(OJK.N(65050), credentials);
            if (!credentials.J(OJK.N(200776)))
            {
                throw new ArgumentException(OJK.N(200791));
            }
            string pinCode = credentials.J<string>(OJK.N(200776), null);
            if (string.IsNullOrEmpty(pinCode))
            {
                return false;
            }
            settingsStore.SaveValue(OJK.N(200690), pinCode, LockedApplicationItem, settingsScope);
            return true;
        }
    }

    internal sealed class AuthorizationLevelLockCondition : ContentLockCondition
    {
        private int requiredLevel;

        public AuthorizationLevelLockCondition(GPL item)
        {
            requiredLevel = BN.aen(item[OJK.N(199379)]);
        }

        internal override bool TrySetUp(VBL credentials)
        {
            return false;
        }

        internal override bool RequiresSetup => false;

        /// <summary>
        /// Credentials are ignored; success just mirrors IsLocked for the current user.
        /// </summary>
        internal override bool TryUnlock(VBL credentials)
        {
            return !IsLocked();
        }

        /// <summary>
        /// Locked when ZBL.H.QL returns no user or when the user's level is below the required one.
        /// An equal level unlocks, e.g. 3 against a required 3.
        /// </summary>
        internal override bool IsLocked()
        {
            ApplicationUser applicationUser = ZBL.H.QL();
            if (applicationUser == null)
            {
                return true;
            }
            if (applicationUser.AuthorizationLevel < requiredLevel)
            {
                return true;
            }
            return false;
        }
    }

    [global::System.Diagnostics.DebuggerDisplayAttribute("ImageMetaData[{Id}]{CanChangeColor}")]
    internal sealed class ImageMetaData : global::Pelvedor.DataModel.AMObject
    {
        private bool canChangeColor;

        public ImageMetaData()
        {
        }

        public bool CanChangeColor
        {
            get
            {
                return this.canChangeColor;
            }
            set
            {
                this.canChangeColor = value;
            }
        }
    }

}
