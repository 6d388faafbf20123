// OAJ is the name that copies of the framework (UFJ, a copy of the radio screen RDActivity; JYJ, JFJ, AppState)
// give to the audio service, Pelvedor.Services.IAudioService, resolved from the ServiceLocator; the alias makes
// both one interface.
global using OAJ = Pelvedor.Services.IAudioService;
