/*
 * Defines the user-bound lock strategies that ContentLock hands work to. Each one is built from an
 * ApplicationItem and answers IsLocked, TryToUnlock and PerformInitialSetup. GeoLock compares the
 * user's distance from a stored point with a radius. PinCodeLock checks a stored code and keeps
 * the unlocked state in the current session. AuthorizationLock and UserGroupLock compare the
 * loaded application user with a required level or a group list. Only PinCodeLock can need initial
 * setup, which it needs while no code is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.IoC;
using Pelvedor.Services;


namespace Pelvedor.DataModel {
    abstract class UserBoundContentLock {
        internal ApplicationItem LockedApplicationItem { get; set; }
        /// <summary>
        /// When this is true, PerformInitialSetup must store user-supplied data before TryToUnlock
        /// can succeed.
        /// </summary>
        internal abstract bool RequiredInitialUserSetup { get; }

        protected UserBoundContentLock () {}

        internal abstract bool IsLocked ();
        internal abstract bool TryToUnlock (ArgumentStore arguments);
        internal abstract bool PerformInitialSetup (ArgumentStore arguments);
    }

    sealed class GeoLock : UserBoundContentLock {
        bool enabled;
        double lat;
        double lng;
        double radius;

        internal override bool PerformInitialSetup(ArgumentStore arguments){
            return false;
        }
        internal override bool RequiredInitialUserSetup {
            get {
                return false;
            }
        }

        public GeoLock (ApplicationItem item) {
            lat = MitaDex.Global.DBDouble (item["Latitude"]);
            lng = MitaDex.Global.DBDouble (item["Longitude"]);
            radius = MitaDex.Global.DBDouble (item["Radius"]);
            // The lock is disabled only when latitude, longitude and radius are all 0. The default
            // radius is applied after that check. For example, lat 48, lng 0 and radius 0.5 gives
            // an enabled lock with radius 50.
            enabled = !(radius == 0 && lat == 0 && lng == 0);
            if (radius < 1)
                radius = 50;
        }

        internal override bool TryToUnlock (ArgumentStore arguments){
            // This only checks the distance and records nothing, so IsLocked recomputes the
            // distance on every call.
            return enabled && AppData.Services.IUserLocationService.DistanceToLocation (lat, lng) < radius;
        }


        internal override bool IsLocked () {
            // A disabled geo lock stays locked, and TryToUnlock also fails for it.
            if (!enabled) {
                return true;
            }
            var dist = AppData.Services.IUserLocationService.DistanceToLocation (lat, lng);
            // The explicit NaN check is needed because any comparison with NaN is false, so a NaN
            // distance would otherwise read as open.
            var locked = double.IsNaN (dist) || dist >= radius;
            Log.TraceWithCategory ("ui", "Locked: {2} {0} >= {1}", dist, radius, locked ? "LOCK" : "OPEN");
            return locked;
        }
    }

    sealed class PinCodeLock : UserBoundContentLock {
        const string PinCodeLockValueKey = "__Protected__PinCode";

        readonly IApplicationSettingsService applicationSettingsService;
        readonly CoffeeEncryption pinCodeCrypto;

        internal override bool RequiredInitialUserSetup {
            get {
                // Setup is required while no code is stored for this item.
                return applicationSettingsService.LoadValue (PinCodeLockValueKey, null, LockedApplicationItem, pinCodeCrypto) == null;
            }
        }

        internal string PassCode {
            get {
                return MitaDex.Global.DBString (applicationSettingsService.LoadValue (PinCodeLockValueKey, null, LockedApplicationItem, pinCodeCrypto));
            }
        }

        internal PinCodeLock (ApplicationItem lockedContentApplicationItem) {
            Arg.NotNull ("lockedContentApplicationItem", lockedContentApplicationItem);
            applicationSettingsService = ServiceLocator.Default.Resolve <IApplicationSettingsService> (AppData.MitaDex.DreamApp.Id);
            LockedApplicationItem = lockedContentApplicationItem;
            // The key combines a fixed prefix with the item id and is passed with every load and
            // save of the code.
            pinCodeCrypto = new CoffeeEncryption (String.Format ("PIN_CODE_KEY_PLACEHOLDER {0}", LockedApplicationItem.Id));
        }

        internal override bool IsLocked () {
            // The unlocked state lives only in Session.Current, under a key built from the item's
            // string form. A missing or false entry means locked.
            var sessionItemKey = String.Format ("__AMLock__{0}_unlocked", LockedApplicationItem);
            return !Session.Current.Contains (sessionItemKey) || !MitaDex.Global.DBBool (Session.Current [sessionItemKey]);
        }

        internal override bool TryToUnlock (ArgumentStore arguments)
        {
            Arg.NotNull ("arguments", arguments);
            if (!arguments.Exists ("PinCode"))
                throw new ArgumentException ("Missing required argument 'PinCode'");

            // The stored value and the supplied string are compared with object.Equals. A match
            // sets the session flag, so IsLocked returns false for the rest of the session.
            if (Equals (applicationSettingsService.LoadValue(PinCodeLockValueKey, null, LockedApplicationItem, pinCodeCrypto), arguments.Get <string> ("PinCode", null))) {
                var sessionItemKey = String.Format ("__AMLock__{0}_unlocked", LockedApplicationItem);
                Session.Current [sessionItemKey] = true;
                return true;
            }

            return false;
        }
        internal override bool PerformInitialSetup (ArgumentStore arguments){
            Arg.NotNull ("arguments", arguments);
            if (!arguments.Exists ("PinCode"))
                throw new ArgumentException ("Missing required argument 'PinCode'");

            string code = arguments.Get <string> ("PinCode", null);
            // A null or empty code is rejected without saving. Any other code overwrites the
            // stored one.
            if (string.IsNullOrEmpty(code)){
                return false;
            }
            applicationSettingsService.SaveValue (PinCodeLockValueKey, code, LockedApplicationItem, pinCodeCrypto);
            return true;
        }

    }
    sealed class AuthorizationLock : UserBoundContentLock {
        int RequiredLevel;

        internal override bool PerformInitialSetup(ArgumentStore arguments){
            return false;
        }

        internal override bool RequiredInitialUserSetup {
            get {
                return false;
            }
        }

        public AuthorizationLock (ApplicationItem item) {
            RequiredLevel = MitaDex.Global.DBInt (item["AuthorizationLevel"]);
        }

        internal override bool TryToUnlock (ArgumentStore arguments){
            return !IsLocked();
        }

        internal override bool IsLocked () {
            ApplicationUser currentUser = AppData.Services.IApplicationSettingsService.LoadApplicationUser ();
            if (currentUser == null) { // an empty session
                return true;
            }

            // For example, with a required level of 3, a user at level 2 is locked and a user at
            // level 3 is open.
            if (currentUser.AuthorizationLevel < RequiredLevel) {
                return true;
            }
        
            return false;
        }
    }
    sealed class UserGroupLock : UserBoundContentLock {
        internal override bool PerformInitialSetup(ArgumentStore arguments){
            return false;
        }

        internal override bool RequiredInitialUserSetup {
            get {
                return false;
            }
        }

        List<Guid> Groups = new List<Guid>();

        public UserGroupLock (ApplicationItem item) {
            string groupstring = MitaDex.Global.DBString (item["UserGroups"]) ?? string.Empty;
            // The string is split on "||" and empty parts are dropped, so "a||||b" gives two
            // entries, each parsed by DBGuid.
            Groups = groupstring.Split (new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries).Select (x => MitaDex.Global.DBGuid (x)).ToList ();
        }

        internal override bool TryToUnlock (ArgumentStore arguments){
            return !IsLocked();
        }

        internal override bool IsLocked () {
            ApplicationUser currentUser = AppData.Services.IApplicationSettingsService.LoadApplicationUser ();
            if (currentUser == null) { // an empty session
                return true;
            }
            // An empty group list always locks. Otherwise the content opens when the user shares
            // at least one group with the list.
            if (Groups == null || !Groups.Any () || Groups.Intersect (currentUser.UserGroups).Count () == 0)
                return true;

            return false;
        }
    }
}
