// YCD is the name that copies in this folder (ILocalStore, INotificationPresenter, XBJ) give to Pelvedor.ArgumentStore, the
// arguments handed with a local notification or an opened item; the alias makes both one class.
global using YCD = Pelvedor.ArgumentStore;
