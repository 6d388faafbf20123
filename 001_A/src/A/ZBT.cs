// ZBT is the base of ILiveRequestHandler, a copy of IWebCommandHandler (a command as text or JSON with its
// HttpListenerContext): the alias makes ZBT the framework's Pelvedor.ICommandHandler.
global using ZBT = Pelvedor.ICommandHandler;
