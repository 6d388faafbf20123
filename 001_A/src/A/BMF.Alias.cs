// BMF is the name that copies of the framework in this folder (AssignLevelActivity, which opens it to compose a
// message) give to the send-push-message screen; the alias makes both names one class,
// Pelvedor.Widgets.MNGSendPushMessageController (A/BMF.cs, a copy of that class, is left out: README).
global using BMF = Pelvedor.Widgets.MNGSendPushMessageController;
