// SZL is the command handler of ZZL, a copy in this folder of Pelvedor.LocalWebServer (its W, called with the path
// and the listener context, is HandleCommand, named in place): the alias makes SZL the framework's
// IWebCommandHandler.
global using SZL = Pelvedor.IWebCommandHandler;
