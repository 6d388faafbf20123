// TVN is the name that the detail screens of this folder (AttendeeDetailController, OEN) give to their base class,
// the framework's list detail screen: the alias makes both names one class. Renamed members are named per file.
global using TVN = Pelvedor.Widgets.DataList.DLDetailController;
