// QUA is the name that the copy A/IGallerySource gives to the delegate A.DataChangedHandler (a refresh that
// succeeded); the alias makes both one delegate.
global using QUA = A.DataChangedHandler;
