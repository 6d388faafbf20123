// AMPluginFragment is what some plugin pages name the base of the AM plugin pages; the alias makes it the
// framework's Pelvedor.AM.AMFragment.
global using AMPluginFragment = Pelvedor.AM.AMFragment;
