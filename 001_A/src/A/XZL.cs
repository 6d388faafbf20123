// XZL is the name that a copy of the location service in this folder gives to Pelvedor.Services.Location (the user's
// position); the alias makes both one class.
global using XZL = Pelvedor.Services.Location;
