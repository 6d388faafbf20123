// ServiceContainer is the name that other copies (the framework's InternalCCRegisteredUsersFragment, ScreenPaymill2,
// SyroRaLogic, the scanner fragments of AM/, AndroidPushNotificationHandler, A/Pelvedor.sc.Widgets) give to
// Pelvedor.IoC.ServiceLocator: Instance, Default and Current are its one locator, Resolve keeps its name.
global using ServiceContainer = Pelvedor.IoC.ServiceLocator;
