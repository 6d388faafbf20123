// [DBA] marks the command methods of a command library in copies of the framework in this folder (its
// registry is handed typeof(DBA)); the alias makes DBA the framework's CommandMethodAttribute.
global using DBA = Pelvedor.Addins.CommandMethodAttribute;
