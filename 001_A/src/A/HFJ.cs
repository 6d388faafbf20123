// HFJ is the name that the copy A/QDO (of the location service) gives to Pelvedor.Services.Location (the user's
// position); the alias makes both one class.
global using HFJ = Pelvedor.Services.Location;
