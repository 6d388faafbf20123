// KGI is the name that copies in this folder (VBK, a copy of ApplicationItemChangedEventArgs; SendCodeView's unlock;
// SBI) give to Pelvedor.ArgumentStore; the alias makes both one class.
global using KGI = Pelvedor.ArgumentStore;
