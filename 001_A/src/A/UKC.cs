// UKC is the name that copies of the framework in this folder give to the way a message is shown (the
// dialog service's Show(title, message, UKC, duration), as IMessageService.ShowMessage takes a MessageType):
// the alias makes both names one enum, Pelvedor.Services.MessageType.
global using UKC = Pelvedor.Services.MessageType;
