// HIR is the name that copies in this folder (CHR, INotificationScheduler, DataListApplicationItemView) give to
// Pelvedor.ArgumentStore, the arguments handed with a notification or an opened item; the alias makes both one class.
global using HIR = Pelvedor.ArgumentStore;
