// AHR is the name that copies of the location service in this folder give to Pelvedor.Services.Location (the user's
// position); the alias makes both one class.
global using AHR = Pelvedor.Services.Location;
