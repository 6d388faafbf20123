// [InitUponWoke] is the name that DTStandardCommands (a copy of UICommandMethodLibrary) gives to PelvedorMethodAttribute,
// the mark of a command method; the alias makes both one attribute, so that a CommandHandler given
// typeof(PelvedorMethodAttribute) finds its methods.
global using InitUponWokeAttribute = Pelvedor.PelvedorMethodAttribute;
