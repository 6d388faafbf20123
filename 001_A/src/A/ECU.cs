// [ECU] marks the command methods of a command library in copies of the framework in this folder (its
// registry is handed typeof(ECU)); the alias makes ECU the framework's CommandMethodAttribute.
global using ECU = Pelvedor.Addins.CommandMethodAttribute;
