// [UN] marks the command methods of a command library in copies of the framework (as ECU does elsewhere); the alias
// makes UN the framework's CommandMethodAttribute.
global using UN = Pelvedor.Addins.CommandMethodAttribute;
