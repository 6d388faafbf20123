// ZKA is the name that copies of the framework in this folder (QueryWebService, AuthorizationTokenRequest) give to
// Pelvedor.ServiceProvider, the authorization of a web service made from another provider; the alias makes both one class.
global using ZKA = Pelvedor.ServiceProvider;
