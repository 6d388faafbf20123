// [LWB] marks the command methods of a command library in copies of the framework in this folder (its
// registry is handed typeof(LWB)); the alias makes LWB the framework's CommandMethodAttribute.
global using LWB = Pelvedor.Addins.CommandMethodAttribute;
