// AHR is the name that copies of the location service in this folder give to Android's Location (the user's
// position); the alias makes both one class.
global using AHR = global::Android.Locations.Location;
