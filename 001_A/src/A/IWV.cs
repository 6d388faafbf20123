// IWV is the name that a copy of the location service in this folder gives to Android's Location (the user's
// position); the alias makes both one class.
global using IWV = global::Android.Locations.Location;
