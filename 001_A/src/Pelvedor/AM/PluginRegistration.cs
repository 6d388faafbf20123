// PluginRegistration is the name that the framework's AM plug-in screens (ShakeFragment) give to the attribute
// that the copies in A/ call EN (a plug-in's id and name): the alias makes both names one attribute.
global using PluginRegistration = A.EN;
