// ELY is the name that the copy A/IAlertPresenter gives to Pelvedor.Services.MessageType, the kind of a message
// shown to the user; the alias makes both one enum.
global using ELY = Pelvedor.Services.MessageType;
