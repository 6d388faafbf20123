// [WN("Widgets/...xml")] is the name that ChangePasswordController, AttendeeNotesController and other copies of the
// framework's screens give to the layout template attribute: the alias makes both names one attribute,
// System.WidgetLayoutAttribute. (WN alone names an interface elsewhere, so only the attribute name is aliased.)
global using WNAttribute = System.WidgetLayoutAttribute;
