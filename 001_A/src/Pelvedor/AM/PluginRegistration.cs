// PluginRegistration is the name that the framework's AM plug-in screens (ShakeFragment) give to the attribute
// that the copies in A/ call EN (a plug-in's id and name), that is AppmachineIDAttribute: the alias makes the
// names one attribute.
global using PluginRegistration = System.AppmachineIDAttribute;
