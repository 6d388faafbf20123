// [YLJ("Widgets/...xml")] is the name that CheckoutManualTemplate, LRJ, UBJ and AttendeesNotesController (copies of
// the framework's screens) give to the layout template attribute: the alias makes both names one attribute,
// System.WidgetLayoutAttribute.
global using YLJAttribute = System.WidgetLayoutAttribute;
